/*
 * Holds command arguments in insertion order, reachable by index or by their Name key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenleLio.Framework
{
  public class CommandArgumentCollection : KeyedCollection<string, ICommandArgument>
  {
    /// <summary>
    /// A threshold of -1 means no lookup dictionary is ever built; key lookups scan the items, and
    /// duplicate names still throw.
    /// </summary>
    public CommandArgumentCollection() : base(EqualityComparer<string>.Default, -1) { }


    protected override string GetKeyForItem(ICommandArgument item)
    {
      return item.Name;
    }
  }
}

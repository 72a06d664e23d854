using System;

using FenleLio.Framework.Data;

namespace FenleLio.Framework.Client
{
  //===========================================================================
  /// <summary>
  /// This class encapsulates some general commonly used command methods.
  /// </summary>
  //===========================================================================
  public static class CommandHelpers
  {
    //-------------------------------------------------------------------------
    /// <summary>
    /// Check selection set for an object whose Value can be assigned to us.  Used for type eligibility
    /// checking.
    /// </summary>
    /// <param name="ctxt">System context where the selection set can be found.</param>
    /// <param name="arg">The command argument we want to set.</param>
    /// <returns>True if we have a match, else false.</returns>
    //-------------------------------------------------------------------------
    public static bool CheckSelectionSetForObject( IContext ctxt, ICommandArgument arg )
    {
      foreach ( Object obj in ctxt.SelectionSet )
      {
        // A valid assignment stops the scan at the first object that fits. Otherwise a data
        // holder's inner object is offered instead, and the scan stops there whether or not that
        // was valid.
        if ( arg.SetOrAddValue( obj ).IsValid )
          break;

        IDataObjectHolder idoh = obj as IDataObjectHolder;

        if ( idoh != null )
        {
          arg.SetOrAddValue( idoh.Data );
          break;
        }
      }

      // The result is true whenever the argument has any value, even one it held before this call.
      return ( ( arg.Value == null ) == false );
    } // public static bool CheckSelectionSetForObject( IContext ctxt, ICommandArgument arg )
  }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command argument that takes a taxon.
  /// </summary>
  public class TaxonCommandArgument : CommandArgumentBase<ITaxon> 
  {
    #region Constructor

    /// <summary>
    /// Default constructor
    /// </summary>
    public TaxonCommandArgument()
    {
    }

    /// <summary>
    /// Named constructor
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    public TaxonCommandArgument(string name, string prompt)
      : base(name, prompt)
    {
      // Only the named constructor installs a default. The parameterless constructor leaves the
      // argument without one.
      _defaultValue = new CompositeTaxon();
      _hasDefault = true;
    }

    #endregion

    /// <summary>
    /// Named constructor with default value.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="defaultValue"></param>
    public TaxonCommandArgument(string name, string prompt, ITaxon defaultValue)
      : base(name, prompt, defaultValue)
    {
    }
    /// <summary>
    /// Named constructor with default value and property attributes.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="defaultValue"></param>
    /// <param name="attributes"></param>
    public TaxonCommandArgument(string name, string prompt, 
      ITaxon defaultValue, IEnumerable<Attribute> attributes)
      : base(name, prompt, defaultValue, attributes)
    {
    }
    /// <summary>
    /// Value of the argument
    /// </summary>
    [StringSemantic(StringSemantic.InTree)]
    [TypeConverter(typeof(TaxonConverter))]
    public override ITaxon Value
    {
      // Overridden only to attach the converter and the in-tree string semantic.
      get { return base.Value; }
    }
  }

}

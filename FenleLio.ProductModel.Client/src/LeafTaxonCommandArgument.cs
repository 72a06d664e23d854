using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command argument that takes a leaf taxon.
  /// </summary>
  /// <typeparam name="TData"></typeparam>
  public class LeafTaxonCommandArgument<TData> :  CommandArgumentBase<ILeafTaxon> 
  {
    #region Constructor

    /// <summary>
    /// Default constructor
    /// </summary>
    public LeafTaxonCommandArgument()
    {
      // An empty LeafTaxon is used as the default, so an argument with no user input still has a
      // non-null value. Its Data is not set here, so BoundData may still yield nothing.
      _defaultValue = new LeafTaxon();
      _hasDefault = true;
    }

    /// <summary>
    /// Named constructor
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    public LeafTaxonCommandArgument(string name, string prompt)
      : base(name, prompt)
    {
      _defaultValue = new LeafTaxon();
      _hasDefault = true;
    }

    #endregion

    /// <summary>
    /// Named constructor with default value and property attributes.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="defaultValue"></param>
    /// <param name="attributes"></param>
    public LeafTaxonCommandArgument(string name, string prompt, 
      ILeafTaxon defaultValue, IEnumerable<Attribute> attributes)
      : base(name, prompt, defaultValue, attributes)
    {
    }

    /// <summary>
    /// The value of the leaf taxon.
    /// </summary>
    [TypeConverter(typeof(TaxonConverter))]
    [StringSemantic(StringSemantic.InTree)]
    public override ILeafTaxon Value
    {
      get { return base.Value; }
    }

    /// <summary>
    /// The data of the bound leaf taxon.
    /// </summary>
    public TData BoundData
    {
      get
      {
        // The cast is unchecked at this point and relies on Validate having rejected data of
        // another type. With no value it returns default(TData), which is null for interface
        // types.
        return (_value == null) ? default(TData) : (TData)_value.Data;
      }
    }
    /// <summary>
    /// Overrides validate to make sure that the data is the appropriate type.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected override ArgumentValidationResult Validate(ILeafTaxon value)
    {
      ArgumentValidationResult result = base.Validate(value);
      // A null value keeps the base result, so null only fails if the base rejects it.
      if (value != null && !value.IsDataOfType(typeof(TData)))
        result.SetCanonical(false, "Data is of an invalid Type");
      return result;
    }

  }

}

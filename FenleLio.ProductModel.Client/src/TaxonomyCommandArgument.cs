using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command argument that takes a taxonomy.
  /// </summary>
  public class TaxonomyCommandArgument : CommandArgumentBase<ITaxonomy>, ICommandArgument
  {
    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public TaxonomyCommandArgument()
    {
    }
    /// <summary>
    /// Named constructor.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    public TaxonomyCommandArgument(string name, string prompt)
      : base(name, prompt)
    {
      // The default is an unnamed composite taxon whose restriction is an
      // ImpossibleTypeRestriction. It therefore exists as a value, but a type check against its
      // restriction can be expected to fail.
      _defaultValue = new CompositeTaxon("", new ImpossibleTypeRestriction());
      _hasDefault = true;
    }

    /// <summary>
    /// Named constructor.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    public TaxonomyCommandArgument(string name, string prompt, Type typeCheck)
      : base(name, prompt)
    {
      // This is set before the default, so the error message is already built by the time any
      // validation runs.
      this.RestrictionTestType = typeCheck;
      _defaultValue = new CompositeTaxon("", new ImpossibleTypeRestriction());
      _hasDefault = true;
    }


    /// <summary>
    /// Named constructor with default value.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="defaultValue"></param>
    public TaxonomyCommandArgument(string name, string prompt, ITaxonomy defaultValue)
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
    public TaxonomyCommandArgument(string name, string prompt, 
      ITaxonomy defaultValue, IEnumerable<Attribute> attributes)
      : base(name, prompt, defaultValue, attributes)
    {
    }

    #endregion Constructor

    /// <summary>
    /// Argument value
    /// </summary>
    [StringSemantic(StringSemantic.InTree)]
    [TypeConverter(typeof(TaxonConverter))]
    public override ITaxonomy Value
    {
      get { return base.Value; }
    }

    /// <summary>
    /// Type the selected taxonomy's restriction is tested against.
    /// </summary>
    private Type _typeCheck;

    /// <summary>
    /// Error message for restriction test.
    /// </summary>
    private string _errorMessage;

    /// <summary>
    /// Type to check restriction against, if any.
    /// </summary>
    public Type RestrictionTestType
    {
      set
      {
        // Assigning null turns the restriction check off. The earlier error message is kept but
        // never used, because Validate tests _typeCheck first.
        _typeCheck = value;
        if (_typeCheck != null)
        {
          _errorMessage = string.Format(
            "Restrictions on selected taxonomy are incompatable with {0}",
            _typeCheck.Name);
        }
      }
    }

    /// <summary>
    /// This accepts either a taxonomy or a holder wrapping one, such as a picked tree node.
    /// Anything else is refused without touching the current value.
    /// </summary>
    ArgumentValidationResult ICommandArgument.SetOrAddValue(object value)
    {
      if (value is ITaxonomy)
        return this.SetValue((ITaxonomy)value);
      IDataObjectHolder dataHolder = value as IDataObjectHolder;
      if ((dataHolder != null) && (dataHolder.Data is ITaxonomy))
        return this.SetValue((ITaxonomy)dataHolder.Data);
      return new ArgumentValidationResult(Name, false, 
        "Value is of wrong type");
    }
    ArgumentValidationResult ICommandArgument.Validate(object value)
    {
      if (value is ITaxonomy)
        return this.Validate((ITaxonomy)value);
      IDataObjectHolder dataHolder = value as IDataObjectHolder;
      if ((dataHolder != null) && (dataHolder.Data is ITaxonomy))
        return this.Validate((ITaxonomy)dataHolder.Data);
      return new ArgumentValidationResult(Name, false,
        "Value is of wrong type");
    }
    /// <summary>
    /// Unlike the two methods above, a value of the wrong type is ignored silently here instead of
    /// being reported.
    /// </summary>
    void ICommandArgument.SetCanonical(object value, bool isComplete)
    {
      if (value is ITaxonomy)
      {
        this.SetCanonical((ITaxonomy)value, isComplete);
        return;
      }
      IDataObjectHolder dataHolder = value as IDataObjectHolder;
      if ((dataHolder != null) && (dataHolder.Data is ITaxonomy))
        this.SetCanonical((ITaxonomy)dataHolder.Data, isComplete);
    }

    /// <summary>
    /// Overrides validation to check restriction.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected override ArgumentValidationResult Validate(ITaxonomy value)
    {
      ArgumentValidationResult result = base.Validate(value);
      // The restriction is checked only after the base check passes, and only when both a test
      // type and a restriction exist. A taxonomy with no restriction therefore accepts any type.
      if (result.IsValid && (_typeCheck != null) && (value.Restriction != null)
        && (!value.Restriction.IsAcceptable(_typeCheck)))
      {
        result.SetCanonical(false, _errorMessage);
      }
      return result;
    }
  }
}

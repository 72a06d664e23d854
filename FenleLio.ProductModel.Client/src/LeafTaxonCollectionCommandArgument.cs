using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.ProductModel;
using FenleLio.Geometry.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Collection argument whose entries must each carry data assignable to TData. Entries are
  /// checked one at a time through Validate, so the count limits and defaults all come from the
  /// base class.
  /// </summary>
  public class LeafTaxonCollectionCommandArgument<TData> : CollectionCommandArgumentBase<ILeafTaxon>
  {
    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public LeafTaxonCollectionCommandArgument()
    {
    }
    /// <summary>
    /// Named constructor
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    public LeafTaxonCollectionCommandArgument(string name, string prompt)
      : base(name, prompt)
    {
    }
    /// <summary>
    /// Constructor with min and max limits.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="minCount"></param>
    /// <param name="maxCount"></param>
    public LeafTaxonCollectionCommandArgument(string name, string prompt, int minCount, int maxCount)
      : base(name, prompt, minCount, maxCount)
    {
    }
    /// <summary>
    /// Constructor with default set
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="defaultValues"></param>
    public LeafTaxonCollectionCommandArgument(string name, string prompt,
      IEnumerable<ILeafTaxon> defaultValues)
      : base(name, prompt, defaultValues)
    {
    }
    /// <summary>
    /// Constructor with default set and min/max values.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="minCount"></param>
    /// <param name="maxCount"></param>
    /// <param name="defaultValues"></param>
    public LeafTaxonCollectionCommandArgument(string name, string prompt,
      int minCount, int maxCount, IEnumerable<ILeafTaxon> defaultValues)
      : base(name, prompt, minCount, maxCount, defaultValues)
    {
    }
    /// <summary>
    /// Constructor with default set and property attributes.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="defaultValues"></param>
    /// <param name="attributes"></param>
    public LeafTaxonCollectionCommandArgument(string name, string prompt,
      IEnumerable<ILeafTaxon> defaultValues, IEnumerable<Attribute> attributes)
      : base(name, prompt, defaultValues, attributes)
    {
    }
    /// <summary>
    /// Constructor with default set, min/max values, and property attributes.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="minCount"></param>
    /// <param name="maxCount"></param>
    /// <param name="defaultValues"></param>
    /// <param name="attributes"></param>
    public LeafTaxonCollectionCommandArgument(string name, string prompt,
      int minCount, int maxCount, IEnumerable<ILeafTaxon> defaultValues, IEnumerable<Attribute> attributes)
      : base(name, prompt, minCount, maxCount, defaultValues, attributes)
    {
    }

    #endregion Constructor

    /// <summary>
    /// The value of the leaf taxon collection.
    /// </summary>
    [TypeConverter(typeof(TaxonCollectionConverter))]
    [StringSemantic(StringSemantic.InTree)]
    public override ICollection<ILeafTaxon> Values
    {
      // Overridden only to attach the tree-picking converter and string semantic; the stored
      // collection is the base one.
      get { return base.Values; }
    }

    /// <summary>
    /// Overrides validate to make sure that the data is the appropriate type.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected override ArgumentValidationResult Validate(ILeafTaxon value)
    {
      ArgumentValidationResult result = base.Validate(value);
      // The base result is returned unchanged when the data type matches. A null entry is not
      // guarded here, unlike the single-value argument, so it would throw rather than fail
      // validation.
      if (value.IsDataOfType(typeof(TData)))
        return result;
      // A type mismatch marks the result invalid even if the base check passed.
      result.SetCanonical(false, "Data is of an invalid Type");
      return result;
    }
  }
}

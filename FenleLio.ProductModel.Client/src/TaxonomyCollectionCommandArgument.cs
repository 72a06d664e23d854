using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Access for collections of taxonomy.
  /// </summary>
  public class TaxonomyCollectionCommandArgument : CollectionCommandArgumentBase<ITaxonomy>
  {
    #region Constructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public TaxonomyCollectionCommandArgument()
    {
    }
    /// <summary>
    /// Named constructor
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    public TaxonomyCollectionCommandArgument(string name, string prompt)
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
    public TaxonomyCollectionCommandArgument(string name, string prompt, int minCount, int maxCount)
      : base(name, prompt, minCount, maxCount)
    {
    }
    /// <summary>
    /// Constructor with default set
    /// </summary>
    /// <param name="name"></param>
    /// <param name="prompt"></param>
    /// <param name="defaultValues"></param>
    public TaxonomyCollectionCommandArgument(string name, string prompt,
      IEnumerable<ITaxonomy> defaultValues)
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
    public TaxonomyCollectionCommandArgument(string name, string prompt,
      int minCount, int maxCount, IEnumerable<ITaxonomy> defaultValues)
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
    public TaxonomyCollectionCommandArgument(string name, string prompt,
      IEnumerable<ITaxonomy> defaultValues, IEnumerable<Attribute> attributes)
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
    public TaxonomyCollectionCommandArgument(string name, string prompt,
      int minCount, int maxCount, IEnumerable<ITaxonomy> defaultValues, IEnumerable<Attribute> attributes)
      : base(name, prompt, minCount, maxCount, defaultValues, attributes)
    {
    }

    #endregion Constructor
  }
}

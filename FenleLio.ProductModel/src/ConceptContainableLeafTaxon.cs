namespace FenleLio.ProductModel;

using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;

/// <summary>
/// A leaf taxon that recognizes the extra methods in IConceptContainable, 
/// including its Concept property.
/// </summary>
public class ConceptContainableLeafTaxon : LeafTaxon, IConceptContainable {
    #region Initialization
    /// <summary>
    /// Constructor for an empty ConceptContainableLeafTaxon.
    /// </summary>
    public ConceptContainableLeafTaxon() {
    }
    /// <summary>
    /// Constructor that specifies all settable properties.
    /// </summary>
    /// <param name="name">label for this Taxon</param>
    /// <param name="data">the Taxae for the LeafTaxon; default is null</param>
    /// <param name="isDataContained">if true, data is contained in the leaf taxon; 
    /// otherwise, data is returned for ContainedData; default is true</param>
    public ConceptContainableLeafTaxon(string name, IPersistable? data,
                                       bool isDataContained = true)
        : base(name, data, isDataContained) {
    }
    #endregion

    #region Overrides
    /// <summary>
    /// The Concept from the Root; may be null if the Root is not a Concept Taxon.
    /// </summary>
    [Browsable(false)]public IConcept? Concept =>
        ((IConceptContainable)Root).Concept;

    #endregion
}

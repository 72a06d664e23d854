namespace FenleLio.ProductModel;

using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
/// <summary>
/// A composite taxon that recognizes the extra methods in IConceptContainable, 
/// including its Concept property.
/// </summary>
public class ConceptContainableCompositeTaxon : CompositeTaxon, IConceptContainable {
    #region Initialization
    /// <summary>
    /// Constructor for an empty ConceptContainableCompositeTaxon.
    /// </summary>
    public ConceptContainableCompositeTaxon() {
    }
    /// <summary>
    /// Constructor that specifies all settable properties.
    /// </summary>
    /// <param name="name">label for this Taxon</param>
    /// <param name="restriction">restriction applied; default is null</param>
    public ConceptContainableCompositeTaxon(string name, IRestriction? restriction = null)
        : base(name, restriction) {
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

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Any object that implements this interface is able to have a concept fully defined
  /// for it if the <see cref="Concept"/> is present in its context.
  /// </summary>
  public interface IConceptContainable
  {
    /// <summary>
    /// Gets the concept that represents the current manufacturing process.  An object
    /// implementing this interface must not require a non-null value for the concept.
    /// </summary>
    IConcept Concept
    {
      // May be null; implementers must work without a concept.
      get;
    }
  }
}

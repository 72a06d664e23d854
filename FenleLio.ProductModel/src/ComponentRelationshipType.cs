namespace FenleLio.ProductModel
{
  /// <summary>
  /// An enumeration of component design relationships.
  /// </summary>
  public enum ComponentRelationshipType
  {
    /// <summary>
    /// Use when relationship is known but is not any of the types listed below.
    /// </summary>
    Unknown,

    /// <summary>
    /// The manipulation of the parent component constrains the child.  In otherwords, the child is
    /// nothing more than an appendage to the parent.
    /// </summary>
    OneWayDependency,

    /// <summary>
    /// The parent and child's actions are mutually dependent.  They are both influences, and constrained
    /// by one another.
    /// </summary>
    BidirectionalDependency,

    /// <summary>
    /// The relationship is one whereby the component is merely grouped to another.
    /// </summary>
    Group,

    /// <summary>
    /// The child is a part of the parent: the same as <see cref="OneWayDependency"/>.
    /// </summary>
    PartOf = OneWayDependency,

    /// <summary>
    /// No relationship is assigned: the same as <see cref="Unknown"/>.
    /// </summary>
    None = Unknown
  }
}

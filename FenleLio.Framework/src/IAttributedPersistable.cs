using System.Collections.Generic;

namespace FenleLio.Framework
{
  /// <summary>
  /// An IAttributedPersistable is an object that can have attributes
  /// </summary>
  public interface IAttributedPersistable : IPersistable
  {
    /// <summary>
    /// Test to see if this object has any attributes
    /// </summary>
    bool HasAttributes { get; }

    /// <summary>
    /// Count of the number of attributes attached to this object
    /// </summary>
    int AttributeCount { get; }

    /// <summary>
    /// Add an attribute to this object.
    /// </summary>
    /// <remarks>
    /// IMPORTANT: Do not add attributes to an object that is IPersistable and already
    /// present in a database.  Doing so will cause the attributes to not serialize correctly.
    /// </remarks>
    /// <param name="attribute">The attribute to add</param>
    void AddAttribute(IInstanceAttribute attribute);
    /// <summary>
    /// The remark on AddAttribute about objects already in a database applies here as well, since
    /// this adds each attribute in the same way.
    /// </summary>
    void AddAttributeRange(IEnumerable<IInstanceAttribute> attributes);

    /// <summary>
    /// Remove a specified attribute.
    /// Remove the specified instance attribute if possible
    /// </summary>
    /// <param name="attribute">Attribute to remove</param>
    /// <returns>True if and only if the attribute could be removed</returns>
    bool RemoveAttribute(IInstanceAttribute attribute);

    /// <summary>
    /// Remove all attributes
    /// </summary>
    void ClearAttributes();

    /// <summary>
    /// Remove all attributes of a specified class
    /// </summary>
    /// <param name="attributeTypeFilter">The attribute class to remove</param>
    void ClearAttributes(System.Type attributeTypeFilter);

    /// <summary>
    /// Get instance attributes with filters specified.  The filters will not be
    /// applied if they are null.  Instance attributes will be added to the return
    /// collection only if they match all non-null filters.
    /// </summary>
    /// <param name="attributeTypeFilter">Only include attributes that
    /// are assignable from this type in the return value.</param>
    /// <param name="dataTypeFilter">Only include attributes applied to instances
    /// that are assignable from this type in the return value</param>
    /// <returns>The list of instance attributes</returns>
    ICollection<IInstanceAttribute> GetInstanceAttributes(System.Type attributeTypeFilter,
      System.Type dataTypeFilter);

    /// <summary>
    /// Get the collection of instance attributes applied to this object.
    /// </summary>
    /// <returns>The collection of instance attributes.  The returned collection is
    /// a copy of the instance attribute collection.</returns>
    ICollection<IInstanceAttribute> GetInstanceAttributes();

    /// <summary>
    /// Get instance attributes that are assignable from the specified
    /// type.
    /// </summary>
    /// <param name="attributeTypeFilter">Only include attributes that
    /// are assignable from this type in the return value.</param>
    /// <returns>The list of instance attributes</returns>
    ICollection<IInstanceAttribute> GetInstanceAttributes(System.Type attributeTypeFilter);
  }
}

/*
 * Declares a command argument holding several Vector3DVal values by specialising the generic
 * collection argument base for Vector3DVal. TestGeometryArgumentsCommand builds one with a
 * two-element default array and no unit attribute.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class Vector3DValCollectionCommandArgument : Framework.Client.CollectionCommandArgumentBase<Vector3DVal> {
    /// <summary>
    /// The parameterless constructor implicitly invokes the base's parameterless constructor and
    /// does nothing else.
    /// </summary>
    public Vector3DValCollectionCommandArgument() {
    }
    public Vector3DValCollectionCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    /// <summary>
    /// The minimum and maximum counts are forwarded as given, and this class does no validation of
    /// them.
    /// </summary>
    public Vector3DValCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount)
      : base(name, prompt, minCount, maxCount) {
    }
    public Vector3DValCollectionCommandArgument(String name, String prompt, IEnumerable<Vector3DVal> defaultValues)
      : base(name, prompt, defaultValues) {
    }
    public Vector3DValCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount, IEnumerable<Vector3DVal> defaultValues)
      : base(name, prompt, minCount, maxCount, defaultValues) {
    }
    /// <summary>
    /// The attribute-taking overloads hand the attributes to the base at construction instead of
    /// through the Attributes property.
    /// </summary>
    public Vector3DValCollectionCommandArgument(String name, String prompt, IEnumerable<Vector3DVal> defaultValues, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValues, attributes) { }
    public Vector3DValCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount, IEnumerable<Vector3DVal> defaultValues, IEnumerable<System.Attribute> attributes) : base(name, prompt, minCount, maxCount, defaultValues, attributes) { }
  }
}

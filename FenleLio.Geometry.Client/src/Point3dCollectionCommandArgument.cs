/*
 * Declares a command argument holding several Point3d values by specialising the generic
 * collection argument base for Point3d. TestGeometryArgumentsCommand creates one with two default
 * points and a length-unit attribute.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class Point3dCollectionCommandArgument : Framework.Client.CollectionCommandArgumentBase<Point3d> {
    /// <summary>
    /// The parameterless constructor implicitly calls the base's parameterless constructor and adds
    /// nothing.
    /// </summary>
    public Point3dCollectionCommandArgument() {
    }
    public Point3dCollectionCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    /// <summary>
    /// minCount and maxCount pass straight to the base, and this class adds no range checks.
    /// </summary>
    public Point3dCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount)
      : base(name, prompt, minCount, maxCount) {
    }
    public Point3dCollectionCommandArgument(String name, String prompt, IEnumerable<Point3d> defaultValues)
      : base(name, prompt, defaultValues) {
    }
    public Point3dCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount, IEnumerable<Point3d> defaultValues)
      : base(name, prompt, minCount, maxCount, defaultValues) {
    }
    /// <summary>
    /// These overloads pass attributes through at construction, as an alternative to assigning
    /// Attributes later.
    /// </summary>
    public Point3dCollectionCommandArgument(String name, String prompt, IEnumerable<Point3d> defaultValues, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValues, attributes) { }
    public Point3dCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount, IEnumerable<Point3d> defaultValues, IEnumerable<System.Attribute> attributes) : base(name, prompt, minCount, maxCount, defaultValues, attributes) { }
  }
}

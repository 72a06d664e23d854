/*
 * Declares a command argument that holds several Plane values by specialising the generic
 * collection argument base for Plane. Each constructor only forwards its parameters to the base
 * constructor with the same signature.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class PlaneCollectionCommandArgument : Framework.Client.CollectionCommandArgumentBase<Plane> {
    /// <summary>
    /// The parameterless constructor implicitly calls the base's parameterless constructor, so
    /// name, prompt and defaults are whatever the base gives them.
    /// </summary>
    public PlaneCollectionCommandArgument()  {
    }
    public PlaneCollectionCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    /// <summary>
    /// minCount and maxCount are passed through unchanged, and any check on that range is left to
    /// the base.
    /// </summary>
    public PlaneCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount)
      : base(name, prompt, minCount, maxCount) {
    }
    public PlaneCollectionCommandArgument(String name, String prompt, IEnumerable<Plane> defaultValues) : base(name, prompt, defaultValues) {
    }
    public PlaneCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount, IEnumerable<Plane> defaultValues) : base(name, prompt, minCount, maxCount, defaultValues) {
    }
    public PlaneCollectionCommandArgument(String name, String prompt, IEnumerable<Plane> defaultValues, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValues, attributes) { }
    public PlaneCollectionCommandArgument(String name, String prompt, Int32 minCount, Int32 maxCount, IEnumerable<Plane> defaultValues, IEnumerable<System.Attribute> attributes) : base(name, prompt, minCount, maxCount, defaultValues, attributes) { }
  }
}

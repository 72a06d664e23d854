/*
 * Wraps a single Plane value as a command argument by specialising the generic argument base for
 * Plane. Every constructor only forwards its parameters to the matching base constructor.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class PlaneCommandArgument : Framework.Client.CommandArgumentBase<Plane> {
    public PlaneCommandArgument()  {
    }
    public PlaneCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    public PlaneCommandArgument(String name, String prompt, Plane defaultValue) : base(name, prompt, defaultValue) {
    }
    public PlaneCommandArgument(String name, String prompt, Plane defaultValue, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValue, attributes) { }
  }
}

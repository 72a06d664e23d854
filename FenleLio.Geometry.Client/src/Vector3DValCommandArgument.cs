/*
 * Wraps a single Vector3DVal value as a command argument by specialising the generic argument
 * base. TestGeometryArgumentsCommand creates one with a default of (1, 2, 3) and leaves it without
 * a unit attribute.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class Vector3DValCommandArgument : Framework.Client.CommandArgumentBase<Vector3DVal> {
    public Vector3DValCommandArgument() {
    }
    public Vector3DValCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    public Vector3DValCommandArgument(String name, String prompt, Vector3DVal defaultValue) : base(name, prompt, defaultValue) {
    }
    public Vector3DValCommandArgument(String name, String prompt, Vector3DVal defaultValue, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValue, attributes) { }
  }
}

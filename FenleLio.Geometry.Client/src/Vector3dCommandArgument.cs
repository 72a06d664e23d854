/*
 * Wraps a single Vector3d value as a command argument by specialising the generic argument base.
 * Every constructor simply forwards its parameters to the base constructor with the same
 * signature.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class Vector3dCommandArgument : Framework.Client.CommandArgumentBase<Vector3d> {
    public Vector3dCommandArgument() {

    }
    public Vector3dCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    public Vector3dCommandArgument(String name, String prompt, Vector3d defaultValue) : base(name, prompt, defaultValue) {
    }
    public Vector3dCommandArgument(String name, String prompt, Vector3d defaultValue, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValue, attributes) { }
  }
}

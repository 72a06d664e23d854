/*
 * Wraps a single Point3d value as a command argument by specialising the generic argument base.
 * Every constructor forwards its parameters unchanged to the matching base constructor.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class Point3dCommandArgument : Framework.Client.CommandArgumentBase<Point3d> {
    public Point3dCommandArgument() {
    }
    public Point3dCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    public Point3dCommandArgument(String name, String prompt, Point3d defaultValue) : base(name, prompt, defaultValue) {
    }
    public Point3dCommandArgument(String name, String prompt, Point3d defaultValue, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValue, attributes) { }
  }
}

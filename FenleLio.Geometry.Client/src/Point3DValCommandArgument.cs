/*
 * Wraps a single Point3DVal value as a command argument by specialising the generic argument base.
 * TestGeometryArgumentsCommand creates one with a default of (1, 2, 3) and no unit attribute.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Client {
  public class Point3DValCommandArgument : Framework.Client.CommandArgumentBase<Point3DVal> {
    public Point3DValCommandArgument() {
    }
    public Point3DValCommandArgument(String name, String prompt) : base(name, prompt) {
    }
    public Point3DValCommandArgument(String name, String prompt, Point3DVal defaultValue) : base(name, prompt, defaultValue) {
    }
    public Point3DValCommandArgument(String name, String prompt, Point3DVal defaultValue, IEnumerable<System.Attribute> attributes) : base(name, prompt, defaultValue, attributes) { }
  }
}

/*
 * Enumerates the three level-of-detail settings that render attributes store and inherit.
 */
using System.Drawing.Imaging;

using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.Graphics3d {
  public enum LevelOfDetailType {
    High,
    Medium,
    Low
  }
}

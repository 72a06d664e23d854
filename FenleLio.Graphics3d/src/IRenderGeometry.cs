/*
 * Extends geometry rendering with SwapGeometry, which takes a new source geometry of type
 * GeomType.
 */
using OpenTK;
using FenleLio.Geometry;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FenleLio.Math;
using System.Collections.Concurrent;

namespace FenleLio.Graphics3d
{
  public interface IRenderGeometry <GeomType> : IRenderGeometry
  {
    void SwapGeometry (GeomType newGeometry);
  }
}

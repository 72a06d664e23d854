using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using FenleLio.Graphics3d;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.Graphics3d
{
  // Note: I'm annoyed that this derives from a _Render_ interface.
  public interface IViewport : IRenderBase
  {
    Camera CameraTransform { get; }
    Point Position { get; set; }
    IRenderNode RootNode { get; }
  }
}

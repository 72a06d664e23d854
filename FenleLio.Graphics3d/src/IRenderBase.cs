using OpenTK;
using FenleLio.Geometry;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FenleLio.Math;
using System.Collections.Concurrent;

namespace FenleLio.Graphics3d
{
  #region type ======================== RenderBase

  /// <summary>
  /// 
  /// \image html RenderBase.jpg
  /// \image latex RenderBase.eps
  /// </summary>
  // Base of the rendering composite design pattern hierarchy
  public interface IRenderBase
  {
    /// <summary>
    /// A free slot for caller data that the rendering code itself does not use.
    /// </summary>
    object Tag { get; set; }

    // RenderContext *MUST* properly reset the state if the current object changed it.
    Matrix4? Transformation { get; set; }

    /// <summary>
    /// Raised when this object changes and the scene needs to be redrawn.
    /// </summary>
    event UpdateSceneDelegate UpdateScene; 
  }

  #endregion
}

using FenleLio.Graphics3d;
using OpenTK;

namespace FenleLio.Graphics3d
{
  // The context gives access to the current attributes and matrix while rendering,
  // and creates the vertex array objects used by the geometry.
  public interface IRenderContext
  {
    /// <summary>
    /// Gives the attributes and matrix in force at the point of rendering that is currently being
    /// drawn.
    /// </summary>
    IRenderAttributes PeekAttributes ();
    Matrix4 PeekMatrix ();
    IVertexArrayObject CreateNewVertexArrayObject ();
  }
}

/*
 * An attribute carries a value and a Locked flag and combines with a parent attribute. The generic
 * form adds a typed Value and Combine.
 */
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  #region IRenderAttribute interfaces
  public interface IRenderAttribute
  {
    object Value { get; set; }
    bool Locked { get; set; }

    IRenderAttribute Combine (IRenderAttribute parent);
  }

  public interface IRenderAttribute<T> : IRenderAttribute
  {
    new T Value { get; set; }
    IRenderAttribute<T> Combine (IRenderAttribute<T> parent);
  }
  #endregion
}

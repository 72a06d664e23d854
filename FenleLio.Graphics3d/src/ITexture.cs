using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  /// <summary>
  /// Texture interface used to store image data into opengl
  /// </summary>
  public interface ITexture
  {
    void Bind();
    bool Create (string path);
    bool Create ();
    void Destroy();
    /// <summary>
    /// 0 means no GL texture is currently allocated.
    /// </summary>
    uint TextureName { get; }
  }
}

/*
 * Material contract covering ambient, diffuse, specular and emission colours, shininess, an
 * optional texture and a read-only Shading flag. CalculateLighting returns a colour for a given
 * light and angle.
 */
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  public interface IMaterial
  {
    Color Ambient
    {
      get;
      set;
    }
    Color CalculateLighting(ILight light, float angle);
    Color Diffuse
    {
      get;
      set;
    }
    Color Emission
    {
      get;
      set;
    }
    string Name
    {
      get;
      set;
    }
    float Shininess
    {
      get;
      set;
    }
    Color Specular
    {
      get;
      set;
    }
    ITexture Texture
    {
      get;
      set;
    }
    bool Shading
    {
      get;
    }
  }
}

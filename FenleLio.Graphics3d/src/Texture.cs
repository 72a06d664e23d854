using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  /// <summary>
  /// Texture class used to store image data into opengl
  /// </summary>
  public class Texture : ITexture
  {
    private byte[] _data;	// holds image data
    private int    _width;	// width of texture
    private int    _height;	// height of texture

    // holds texture name
    private uint[] _textureArray;

    /// <summary>
    /// Default constructor
    /// </summary>
    public Texture()
    {
      _data = null;
      _width = 0;
      _height = 0;
      _textureArray = new uint[1];
    }

    /// <summary>
    /// Path constructor
    /// </summary>
    /// <param name="path"></param>
    public Texture(string path)
    {
      _data = null;
      _width = 0;
      _height = 0;
      _textureArray = new uint[1];
      Create(path);
    }
    /// <summary>
    /// Bitmap constructor
    /// </summary>
    /// <param name="image"></param>
    public Texture(Bitmap image)
    {
      _data = null;
      _width = 0;
      _height = 0;
      _textureArray = new uint[1];
      Create(image);
    }

    /// <summary>
    /// Sets the texture into video ram for drawing
    /// </summary>
    public void Bind()
    {
      GL.BindTexture(TextureTarget.Texture2D, TextureName);
    }
    /// <summary>
    /// Loads texture from file path provided
    /// and creates texture in opengl
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool Create (string path)
    {
      Bitmap img = null;
      if (File.Exists(path))
        img = new Bitmap(path);
      bool rtn = Create (img);
      if (img != null)
        img.Dispose();
      return rtn;
    }

    /// <summary>
    /// Creates a opengl texture from the bitmap provided
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    public bool Create (Bitmap image)
    {
      // Always starts from a fresh texture name, so any earlier texture is deleted even when image
      // is null and false is returned.
      Create ();
      if (image == null)
        return false;

      // Each size is rounded down to a power of two no larger than the card's maximum; e.g. 300
      // wide becomes 256, 512 stays 512.
      int[] maxSize = new int[1];
      OpenTK.Graphics.OpenGL.GL.GetInteger(GetPName.MaxTextureSize, maxSize);
      int reqWidth = maxSize[0];
      int reqHeight = maxSize[0];
      for (int i = 1;  i <= maxSize[0];  i *= 2)
      {
        if (image.Width < i)
        {
          reqWidth = i / 2;
          break;
        }
        else if (image.Width == i)
          reqWidth = i;
      }
      for (int i = 1;  i <= maxSize[0];  i *= 2)
      {
        if (image.Height < i)
        {
          reqHeight = i / 2;
          break;
        }
        else if (image.Height == i)
          reqHeight = i;
      }

      bool disposeOriginal = false;
      // The image is rescaled only when a side was rounded, and only that rescaled copy is
      // disposed here, never the caller's bitmap.
      if (image.Width != reqWidth || image.Height != reqHeight)
      {
        image = (Bitmap)image.GetThumbnailImage(reqWidth, reqHeight, null, IntPtr.Zero);
        disposeOriginal = true;
      }

      // Pixels are packed row by row as R, G, B, A bytes, matching the Rgba/UnsignedByte layout
      // passed to TexImage2D.
      _data = new byte[image.Width * image.Height * 4];
      int index = 0;
      for (int row = 0;  row != image.Height;  row++)
        for (int col = 0;  col < image.Width;  col++)
        {
          Color c = image.GetPixel(col, row);
          _data[index++] = c.R;
          _data[index++] = c.G;
          _data[index++] = c.B;
          _data[index++] = c.A;
        }
      _width = image.Width;
      _height = image.Height;
      if (disposeOriginal)
        image.Dispose();

      // The texture must be bound before TexImage2D and TexParameter, because both act on the
      // bound texture.
      GL.BindTexture(TextureTarget.Texture2D, TextureName);
      // copy the texture file data into opengl
      GL.TexImage2D(	TextureTarget.Texture2D,
                        0,
                        PixelInternalFormat.Rgba,
                        _width,
                        _height,
                        0,
                        OpenTK.Graphics.OpenGL.PixelFormat.Rgba,
                        PixelType.UnsignedByte,
                        _data);
      // Only linear filtering is set and no mipmaps are made, which keeps the texture complete
      // with a single level.
      GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)OpenTK.Graphics.OpenGL.All.Linear);
      GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)OpenTK.Graphics.OpenGL.All.Linear);
      return true;
    }

    /// <summary>
    /// If texutre is current. creates texture in opengl
    /// and allocates ram for texture
    /// </summary>
    /// <returns></returns>
    public bool Create()
    {
      // Deletes any earlier GL texture first, so calling Create repeatedly does not leave texture
      // names behind.
      Destroy();
      GL.GenTextures(1, _textureArray);
      return true;
    }

    /// <summary>
    /// If texture is current, opengl removes texture from video ram
    /// and releases ram allocation for this texture
    /// </summary>
    public void Destroy()
    {
      // A name of 0 means nothing was generated, so Destroy is a no-op then and safe to call more
      // than once.
      if (_textureArray[0] != 0)
      {
        GL.DeleteTextures(1, _textureArray);
        _textureArray[0] = 0;
        _data = null;
        _width = _height = 0;
      }
    }

    public uint TextureName
    {
      get { return _textureArray[0]; }
    }
  }
}

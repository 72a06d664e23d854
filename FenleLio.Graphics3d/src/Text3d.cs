/*
 * Draws a text string as a billboard image. GetBitmap measures the text, renders it in black on a
 * transparent bitmap, then scans for the first and last inked rows and columns. It stores those
 * bounds as fractions of the bitmap size, and GetImageBoundaries returns them, so the bounds
 * reflect the last GetBitmap call. Setting Text or Font calls ClearCache.
 */
using System;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FenleLio.Graphics3d
{
  public class Text3d : Billboard3d
  {
    private Font _font;

    public Text3d (Matrix4?   pos,
                   Font       font,
                   string     text,
                   double     width  = 0.0,
                   double     height = 1.0) 
          : base (pos, width, height)
    {
      // A null font falls back to the default system font family at size 24.
      _font = font ?? new Font (SystemFonts.DefaultFont.FontFamily, 24);
      _text = text;
    }

    #region Overrides

    protected override void GetImageBoundaries (out float minS, out float maxS, out float minT, out float maxT)
    {
      minS = _minS;
      maxS = _maxS;
      minT = _minT;
      maxT = _maxT;
    }

    protected override Bitmap GetBitmap()
    {
      Bitmap image = null;
      // Empty or whitespace text returns a null bitmap and leaves the stored bounds unchanged.
      if (_font != null && !string.IsNullOrWhiteSpace (_text))
      {
        SizeF size;
        // The scratch 10x10 bitmap exists only to supply a Graphics object for MeasureString.
        using (Bitmap tempimg = new Bitmap (10, 10))
        using (Graphics g = Graphics.FromImage(tempimg))
          size = g.MeasureString (_text, _font);
        int height = (int)System.Math.Ceiling(size.Height);
        int width = (int)System.Math.Ceiling(size.Width);

        image = new Bitmap (width, height); 
        using (Graphics g = Graphics.FromImage(image)) 
        {
          // Clearing to alpha 0 lets the scans below treat any non-zero alpha as ink.
          g.Clear (Color.FromArgb (0, Color.White)); 
          g.DrawString (_text, _font, new SolidBrush (Color.Black), 0, 0);
          g.Flush ();
        }

        int row, col;
        for (row = 0;  row != height;  row++)
        {
          bool hasScenery = false;
          for (col = 0;  col != width;  col++)
          {
            if (image.GetPixel (col, row).A != 0)
            {
              // For a bitmap 40 rows high whose first inked row is 8, minT becomes 0.2.
              _minT = (float)row / (float)height;
              hasScenery = true;
              break;
            }
          }
          if (hasScenery)
            break;
        }

        for (row = height - 1;  row != 0;  row--)
        {
          bool hasScenery = false;
          for (col = 0;  col != width;  col++)
          {
            if (image.GetPixel (col, row).A != 0)
            {
              // Adding one makes the bound include the last inked row. With a height of 40 and a
              // last inked row of 31, maxT is 0.8.
              _maxT = (float)(row + 1) / height;
              hasScenery = true;
              break;
            }
          }
          if (hasScenery)
            break;
        }

        for (col = 0;  col != width;  col++)
        {
          bool hasScenery = false;
          for (row = 0;  row != height;  row++)
          {
            if (image.GetPixel (col, row).A != 0)
            {
              // The same scan runs column by column: with a width of 100 and a first inked column
              // of 5, minS becomes 0.05.
              _minS = (float)col / (float)width;
              hasScenery = true;
              break;
            }
          }
          if (hasScenery)
            break;
        }

        for (col = width - 1;  col != 0;  col--)
        {
          bool hasScenery = false;
          for (row = 0;  row != height;  row++)
          {
            if (image.GetPixel (col, row).A != 0)
            {
              // With a width of 100 and a last inked column of 89, maxS is 0.9.
              _maxS = (float)(col + 1) / width;
              hasScenery = true;
              break;
            }
          }
          if (hasScenery)
            break;
        }
      }

      return image;
    }

    #endregion


    #region Public members

    /// <summary>
    /// This field keeps the empty-string initializer only until the constructor body runs and
    /// overwrites it.
    /// </summary>
    private string _text = "";
    public string Text
    {
      get { return _text; }
      set
      {
        _text = value;
        ClearCache();
      }
    }

    public Font Font
    {
      get { return _font; }
      set
      {
        _font = value;
        ClearCache();
      }
    }

    #endregion


    #region Private members

    float _minS, _maxS, _minT, _maxT;

    #endregion
  }
}

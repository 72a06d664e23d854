using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Pritatia.Forms;

namespace Pritatia.Controls
{
  /// <summary>
  /// This list box paints each curve category name with a color swatch taken from a
  /// LinesDrawingForm.
  /// </summary>
  public class CustomListboxControl : ListBox
  {
    Color mColorStations;
    Color mColorButtocks;
    Color mColorWaterlines;
    Color mColorDiagonals;
    Color mColorInclines;
    Color mColorCant;
    Color mColorChineCurve;
    Color mColorPerimeter;
    Color mColorBackground;
    LinesDrawingForm mLinesDrawingForm;

    public CustomListboxControl()
    {
      // Owner drawing routes painting through OnDrawItem. A 16px row fits the 11px swatch drawn
      // 2px below the row top.
      this.DrawMode = DrawMode.OwnerDrawVariable;
      this.ItemHeight = 16;
    }

    /// <summary>
    /// The colors are copied once, so later changes on the form are not shown until this is called
    /// again. Before the first call every swatch is default(Color).
    /// </summary>
    public void UpdateColors(LinesDrawingForm Form)
    {
      mLinesDrawingForm = Form;
      this.mColorStations = mLinesDrawingForm.StationColor;
      this.mColorButtocks = mLinesDrawingForm.ButtockColor;
      this.mColorWaterlines = mLinesDrawingForm.WaterLineColor;
      this.mColorDiagonals = mLinesDrawingForm.DiagonalColor;
      this.mColorInclines = mLinesDrawingForm.InclineColor;
      this.mColorCant = mLinesDrawingForm.CantColor;
      this.mColorChineCurve = mLinesDrawingForm.ChineCurveColor;
      this.mColorPerimeter = mLinesDrawingForm.PerimeterCurveColor;
      this.mColorBackground = mLinesDrawingForm.BackgroundCurveColor;
    }


    protected override void OnDrawItem(DrawItemEventArgs drawItemEventArgs_0)
    {
      base.OnDrawItem(drawItemEventArgs_0);
      SolidBrush solidBrush = null;
      SolidBrush solidBrush2 = null;
      SolidBrush solidBrush3 = null;
      SolidBrush solidBrush4 = null;
      // Skip draw requests for an index outside the list, such as -1 on an empty list.
      if (drawItemEventArgs_0.Index >= this.Items.Count)
      {
        return;
      }
      if (drawItemEventArgs_0.Index <= -1)
      {
        return;
      }
      object obj = this.Items[drawItemEventArgs_0.Index];
      if (obj == null)
      {
        return;
      }
      SizeF sizeF = drawItemEventArgs_0.Graphics.MeasureString(obj.ToString(), this.Font);
      Color color = Color.White;
      // Text that matches no category leaves this as default(Color), which is ARGB 0. That draws a
      // transparent swatch with only its black border.
      Color color2 = default(Color);
      if ((drawItemEventArgs_0.State & DrawItemState.Selected) == DrawItemState.Selected)
      {
        color = Color.DarkGray;
      }
      Color color3 = Color.Black;
      // Categories are matched by exact, case-sensitive item text, so renaming an item loses its
      // swatch color.
      if (obj.ToString() == "Stations")
      {
        color2 = mColorStations;
      }
      else
      {
        if (obj.ToString() == "Buttocks")
        {
          color2 = mColorButtocks;
        }
        else
        {
          if (obj.ToString() == "Waterlines")
          {
            color2 = mColorWaterlines;
          }
          else
          {
            if (obj.ToString() == "Diagonals")
            {
              color2 = mColorDiagonals;
            }
            else
            {
              if (obj.ToString() == "Inclines")
              {
                color2 = mColorInclines;
              }
              else
              {
                if (obj.ToString() == "Cants")
                {
                  color2 = mColorCant;
                }
                else
                {
                  if (obj.ToString() == "Chine Curves")
                  {
                    color2 = mColorChineCurve;
                  }
                  else
                  {
                    if (obj.ToString() == "Perimeter Curves")
                    {
                      color2 = mColorPerimeter;
                    }
                    else
                    {
                      if (obj.ToString() == "Background Curves")
                      {
                        color2 = mColorBackground;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // When the control is disabled, a gray swatch and light gray text replace the category
      // color.
      if (!this.Enabled)
      {
        color2 = Color.Gray;
        color3 = Color.LightGray;
      }
      Rectangle rectangle = new Rectangle(drawItemEventArgs_0.Bounds.X, drawItemEventArgs_0.Bounds.Y, 11, 11);
      // The swatch sits at a fixed x of 110 whatever the bounds X is. For a row at y 32 it spans
      // 34..45.
      rectangle.X = 110;
      rectangle.Y = drawItemEventArgs_0.Bounds.Y + 2;
      string displayText = obj.ToString();
      solidBrush = new SolidBrush(color);
      solidBrush2 = new SolidBrush(color2);
      solidBrush3 = new SolidBrush(color3);
      solidBrush4 = new SolidBrush(Color.Black);
      // The whole row is filled first so the swatch, border and text are painted over it.
      drawItemEventArgs_0.Graphics.FillRectangle(solidBrush, drawItemEventArgs_0.Bounds);
      drawItemEventArgs_0.Graphics.FillRectangle(solidBrush2, rectangle);
      drawItemEventArgs_0.Graphics.DrawRectangle(new Pen(solidBrush4, 1f), rectangle);
      drawItemEventArgs_0.Graphics.DrawString(displayText, this.Font, solidBrush3, 5f, (float)(drawItemEventArgs_0.Bounds.Y + 2));
      solidBrush.Dispose();
      solidBrush2.Dispose();
      solidBrush3.Dispose();
      solidBrush4.Dispose();
    }
  }
#pragma warning restore 1591
}

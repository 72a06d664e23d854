/*
 * Owner-draws a list of line categories, with each row's text at the left and a bordered color
 * swatch at a fixed position. UpdateColors copies the swatch colors from a LinesDrawingForm.
 * OnDrawItem picks a row's color by comparing the item's text with fixed category names. A
 * disabled list draws every row in gray tones regardless of those colors.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Pritatia.Forms;

namespace Pritatia.Controls
{
  public class CustomListboxControl : ListBox
  {
    /// <summary>
    /// One swatch color per category, filled by UpdateColors; until that call each holds
    /// default(Color).
    /// </summary>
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
      // Owner drawing sends all item painting through OnDrawItem.
      this.DrawMode = DrawMode.OwnerDrawVariable;
      this.ItemHeight = 16;
    }

    /// <summary>
    /// Takes a copy of the form's colors. Because Color is a value type, later changes on the form
    /// appear only after another call and a repaint.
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
      SolidBrush backBrush = null;
      SolidBrush swatchBrush = null;
      SolidBrush textBrush = null;
      SolidBrush borderBrush = null;
      // Index can fall outside the item list, for example -1 when the list has no items, so both
      // ends are checked before indexing.
      if (drawItemEventArgs_0.Index >= this.Items.Count)
      {
        return;
      }
      if (drawItemEventArgs_0.Index <= -1)
      {
        return;
      }
      object item = this.Items[drawItemEventArgs_0.Index];
      if (item == null)
      {
        return;
      }
      SizeF sizeF = drawItemEventArgs_0.Graphics.MeasureString(item.ToString(), this.Font);
      Color backColor = Color.White;
      Color swatchColor = default(Color);
      if ((drawItemEventArgs_0.State & DrawItemState.Selected) == DrawItemState.Selected)
      {
        backColor = Color.DarkGray;
      }
      Color textColor = Color.Black;
      // Matching uses the exact, case-sensitive ToString text. An item whose text fits none of the
      // names keeps default(Color) as its swatch.
      if (item.ToString() == "Stations")
      {
        swatchColor = mColorStations;
      }
      else
      {
        if (item.ToString() == "Buttocks")
        {
          swatchColor = mColorButtocks;
        }
        else
        {
          if (item.ToString() == "Waterlines")
          {
            swatchColor = mColorWaterlines;
          }
          else
          {
            if (item.ToString() == "Diagonals")
            {
              swatchColor = mColorDiagonals;
            }
            else
            {
              if (item.ToString() == "Inclines")
              {
                swatchColor = mColorInclines;
              }
              else
              {
                if (item.ToString() == "Cants")
                {
                  swatchColor = mColorCant;
                }
                else
                {
                  if (item.ToString() == "Chine Curves")
                  {
                    swatchColor = mColorChineCurve;
                  }
                  else
                  {
                    if (item.ToString() == "Perimeter Curves")
                    {
                      swatchColor = mColorPerimeter;
                    }
                    else
                    {
                      if (item.ToString() == "Background Curves")
                      {
                        swatchColor = mColorBackground;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // The disabled state overrides both the category color and the text color, but a selected
      // row keeps its dark gray backdrop.
      if (!this.Enabled)
      {
        swatchColor = Color.Gray;
        textColor = Color.LightGray;
      }
      // The swatch is 11 by 11 at X 110, two pixels below the row top. For example, a row with
      // Bounds.Y 32 gets its swatch at Y 34, and its text starts at X 5 on the same Y.
      Rectangle rectangle = new Rectangle(drawItemEventArgs_0.Bounds.X, drawItemEventArgs_0.Bounds.Y, 11, 11);
      rectangle.X = 110;
      rectangle.Y = drawItemEventArgs_0.Bounds.Y + 2;
      string displayText = item.ToString();
      backBrush = new SolidBrush(backColor);
      swatchBrush = new SolidBrush(swatchColor);
      textBrush = new SolidBrush(textColor);
      borderBrush = new SolidBrush(Color.Black);
      // The backdrop is painted first, then the swatch fill and its black border, then the text,
      // so each layer paints over the ones before it.
      drawItemEventArgs_0.Graphics.FillRectangle(backBrush, drawItemEventArgs_0.Bounds);
      drawItemEventArgs_0.Graphics.FillRectangle(swatchBrush, rectangle);
      drawItemEventArgs_0.Graphics.DrawRectangle(new Pen(borderBrush, 1f), rectangle);
      drawItemEventArgs_0.Graphics.DrawString(displayText, this.Font, textBrush, 5f, (float)(drawItemEventArgs_0.Bounds.Y + 2));
      backBrush.Dispose();
      swatchBrush.Dispose();
      textBrush.Dispose();
      borderBrush.Dispose();
    }
  }
#pragma warning restore 1591
}

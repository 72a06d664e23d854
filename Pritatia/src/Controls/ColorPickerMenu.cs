/*
 * Builds a drop-down color chooser. The menu hands a ColorPickerControl to its base context menu,
 * and that control fills an ImagePickerControl with optional text entries, a 5 by 5 grid of swatch
 * images and a closing "More Colors..." entry. The swatch matching the default color is drawn with
 * a highlighted frame. When the inner picker reports a pick, the menu disposes itself and then
 * raises ColorPicked with the picked value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.Controls;
using FenleLio.Geometry;

namespace Pritatia.Controls
{
  /// <summary>
  /// A context menu for choosing a color.
  /// </summary>
  public class ColorPickerMenu : UserControlContextMenu
  {
#pragma warning disable 1591

    #region Class ColorEventArgs declaration


    /// <summary>
    /// Holds the value as an object because a pick can yield a grid Color or any value the caller
    /// supplied for a text entry.
    /// </summary>
    public class ColorEventArgs : EventArgs
    {
      private object _value;

      public ColorEventArgs(object value)
      {
        _value = value;
      }
      public object Value { get { return _value; } }
    }
    #endregion
#pragma warning restore 1591


    /// <summary>
    /// Occurs when a value is picked from the menu
    /// </summary>
    public event EventHandler<ColorEventArgs> ColorPicked;

    private const int ImageSize = 16;

    /// <summary>
    /// The base class keeps the inner control, so the subscription casts ContainerControl back to
    /// ColorPickerControl to reach its picker.
    /// </summary>
    public ColorPickerMenu(Color defaultColor, string[] stringItems, object[] values) : base(new ColorPickerControl(defaultColor, stringItems, values))
    {
      (ContainerControl as ColorPickerControl).PickerControl.ValuePicked += new EventHandler<ImagePickerControl.PickEventArgs>(this.OnValuePicked);
    }

    private void OnValuePicked(object sender, ImagePickerControl.PickEventArgs e)
    {
      // The menu is disposed before handlers run, so ColorPicked handlers should not use the menu;
      // their sender is the inner picker.
      base.Dispose();
      EventHandler<ColorEventArgs> handler = ColorPicked;
      if (handler != null)
        handler(sender, new ColorEventArgs(e.Value));
    }

    #region UserControl

    private class ColorPickerControl : ContainerUserControl
    {
      public ImagePickerControl PickerControl
      {
        get { return this.pickerControl1; }
      }
      // Methods
      private Image CreateSwatchImage(Color color, bool selected)
      {
        // A selected swatch gets black, white and black frames around a 10 by 10 fill at (3,3). An
        // unselected one gets a single black frame around a 14 by 14 fill at (1,1). A frame of
        // width 15 covers pixels 0 to 15 of the 16 by 16 bitmap.
        Bitmap image = new Bitmap(16, 0x10);
        Graphics graphics = Graphics.FromImage(image);
        
        if (selected)
        {
          graphics.DrawRectangle(new Pen(Color.Black), new Rectangle(0, 0, 15, 15));
          graphics.DrawRectangle(new Pen(Color.White), new Rectangle(1, 1, 13, 13));
          graphics.DrawRectangle(new Pen(Color.Black), new Rectangle(2, 2, 11, 11));

          graphics.FillRectangle(new SolidBrush(color), new Rectangle(3, 3, 10, 10));
          return image;
        }

        graphics.DrawRectangle(new Pen(Color.Black), new Rectangle(0, 0, 15, 15));
        graphics.FillRectangle(new SolidBrush(color), new Rectangle(1, 1, 14, 14));
        return image;
      }
      // Fields
      private ImagePickerControl pickerControl1;

      public ColorPickerControl(Color defaultColor, string[] stringItems, object[] values)
      {
        
        List<object> list = new List<object>();

        // Text entries come first in the list and are added only when both arrays exist and have
        // equal length; otherwise all of them are dropped.
        if ((stringItems != null) && (values != null) && (stringItems.Length == values.Length))
        {
          for (var i = 0; i < stringItems.Length; i++)
          {
            ImagePickerControl.PickString text = new ImagePickerControl.PickString(stringItems[i], values[i]);
            list.Add(text);
          }
        }

        
        Color[,] colorStore = {
        { Color.White,      Color.LightGray,  Color.Gray,      Color.DarkGray,Color.Black },
        { Color.Red,        Color.Brown,      Color.Orange,     Color.Gold,      Color.Yellow },
        { Color.Chartreuse,  Color.Green,      Color.DarkGreen,        Color.SeaGreen,        Color.Aquamarine },
        { Color.Cyan,       Color.Turquoise,  Color.Lavender,   Color.Blue,       Color.DarkBlue },
        { Color.Purple,     Color.Magenta,    Color.Violet,     Color.Pink, Color.OliveDrab }
      };
        ImagePickerControl.PickImage[,] nodes = new ImagePickerControl.PickImage[5, 5];
        bool matchingColor = false;
        for (int i = 0; i < 5; i++)
        {
          for (int j = 0; j < 5; j++)
          {
            Color currentColor = colorStore[i, j];
            // Only R, G and B are compared, so a default of Red with alpha 128 still highlights
            // the Red cell, and every cell sharing that RGB is highlighted.
            bool match = (currentColor.R == defaultColor.R && currentColor.G == defaultColor.G && currentColor.B == defaultColor.B);
            matchingColor = matchingColor || match;
            nodes[i, j] = new ImagePickerControl.PickImage(CreateSwatchImage(currentColor, match), currentColor);
          }
        }
        // With no match, the bottom-right cell (OliveDrab) is replaced by the default color drawn
        // as selected, so the current color is always shown in the grid.
        if (!matchingColor)
          nodes[4, 4] = new ImagePickerControl.PickImage( CreateSwatchImage(defaultColor, true), defaultColor);
       
        list.Add(nodes);
        // Picking this entry hands Color.Empty to ColorPicked handlers.
        list.Add(new ImagePickerControl.PickString("More Colors...", Color.Empty));

        pickerControl1 = new ImagePickerControl(list);
        pickerControl1.Location = new System.Drawing.Point(0, 0);
        pickerControl1.Name = "pickerControl1";
        this.Size = pickerControl1.Size;
        this.Controls.Add(pickerControl1);
      }
    }
    #endregion
  }
}

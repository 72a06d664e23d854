/*
 * Shows up to four numeric properties of one object, each as a title label, a value label and a
 * horizontal meter. Callers choose the properties with SetProperties or through the Values...
 * dialog, then pass the object to SetObject on each update; ResetRange or the Reset Ranges button
 * re-centres the meter ranges on the current values. SetLabels builds the titles from the chosen
 * descriptors, and ConfigureControls reads each value through its PropertyDescriptor into the
 * labels and meters. LayoutControl places the children for a dock style, returns the size it needs
 * and raises LayoutModified so the host can resize. _hydrostatics and _properties hold the shared
 * state, and either may be null.
 */
#region Using directives

using System;
using System.ComponentModel;
using PritatiaControls;
using System.Collections.Generic;
using Pritatia.Utilities;
using Pritatia.Forms;

using System.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Pritatia.Stability;
using FenleLio.Framework;

#endregion

namespace Pritatia.Controls
{
  public class RealTimeHydroControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Raised at the end of every LayoutControl call with the size that call computed. The control
    /// does not resize itself, so the host has to apply the size.
    /// </summary>
    public delegate void LayoutModifiedEvent(Size size);
    public event LayoutModifiedEvent LayoutModified;

    /// <summary>
    /// Object whose values are read through the descriptors in _properties. When it is null,
    /// ConfigureControls leaves the value labels blank and the meters centred.
    /// </summary>
    private object _hydrostatics;
    /// <summary>
    /// Selected descriptors in display order. Position 0 feeds row 1 and so on, and entries past
    /// the fourth are ignored.
    /// </summary>
    private PropertyDescriptorCollection _properties;
    private System.ComponentModel.IContainer components = null;
    private Button btnResetRanges;
    private MeterControl meterControl2;
    private MeterControl meterControl1;
    private Label lblControlTitle4;
    private Label lblControlTitle3;
    private Label lblControl4;
    private Label lblControl3;
    private Label lblControlTitle2;
    private Label lblControlTitle1;
    private Label lblControl2;
    private Label lblControl1;
    private CheckBox _chkShowMeters;
    private Button _btnRealTimeValues;
    private MeterControl meterControl4;
    private MeterControl meterControl3;
    /// <summary>
    /// Fraction of the current value used to size a meter's range when ranges are reset, e.g. value
    /// 50 gives a range of 45 to 55.
    /// </summary>
    private double nMeterLeeway = 0.1;

    /// <summary>
    /// One-shot flag cleared by OnPaintBackground on the first background paint, which then forces
    /// one extra Refresh.
    /// </summary>
    public bool visibleStatus = true;


    /// <summary>
    /// Setting Checked to true raises CheckedChanged, because the handler is attached in
    /// InitializeComponent. That runs LayoutControl(DockStyle.None), so the meter layout is applied
    /// during construction.
    /// </summary>
    public RealTimeHydroControl()
    {
      InitializeComponent();
      this._chkShowMeters.Checked = true;
    }

    /// <summary>
    /// Returns a new array holding the same descriptors, or null if SetProperties was never called.
    /// Changing the array does not change the control's selection.
    /// </summary>
    public PropertyDescriptor[] GetProperties()
    {
      if (_properties == null)
        return null;

      var newProps = new PropertyDescriptor[_properties.Count];

      for (int i = 0; i < _properties.Count; i++)
        newProps[i] = _properties[i];
      return newProps;
    }

    /// <summary>
    /// Stores the selection as a read-only collection, then rebuilds the titles and recomputes
    /// meter ranges from the current object's values.
    /// </summary>
    public void SetProperties(PropertyDescriptor[] properties)
    {
      this._properties = new PropertyDescriptorCollection(properties, true);

      this.SetLabels();
      this.ConfigureControls(true);
    }

    /// <summary>
    /// Keeps the existing meter ranges, so the meters show movement relative to the range fixed at
    /// the last reset. Invalidate(true) also repaints the child controls.
    /// </summary>
    public void SetObject(object hydrostatics)
    {
      _hydrostatics = hydrostatics;
      this.SetLabels();
      this.ConfigureControls(false);

      this.Invalidate(true);
    }

    /// <summary>
    /// Same as SetObject, except the meter ranges are recomputed around the new values.
    /// </summary>
    public void ResetRange(object hydrostatics)
    {
      _hydrostatics = hydrostatics;
      this.SetLabels();
      this.ConfigureControls(true);
    }

    private void SetLabels()
    {
      if (_properties == null)
      {
        lblControlTitle1.Text = string.Empty;
        lblControlTitle2.Text = string.Empty;
        lblControlTitle3.Text = string.Empty;
        lblControlTitle4.Text = string.Empty;
        return;
      }

      bool bSet1 = false;
      bool bSet2 = false;
      bool bSet3 = false;
      bool bSet4 = false;

      int nIndex = 0;
      foreach (PropertyDescriptor pd in _properties)
      {
        // Null when the property has no UnitAttribute, in which case the title is the display name
        // alone.
        UnitAttribute att = pd.Attributes[typeof(UnitAttribute)] as UnitAttribute;
        int nIndexValue = nIndex++;

        // Properties past the fourth still advance nIndex but get no label.
        if (nIndexValue > 3)
          continue;

        string s = string.Format(Globalization.CurrentCulture, pd.DisplayName);

        // Append the current unit of the dimension, if the property has a UnitAttribute
        if (att != null)
          s += " " + OrcaManager.Get().GetUnitManager().GetCurrentUnitForDimension(att.DimensionName);

        switch (nIndexValue)
        {
          case 0:
            // Text is only set when it changed, which avoids needless repaints. Update then paints
            // the label at once instead of waiting for the message loop.
            if (!string.Equals(lblControlTitle1.Text, s, StringComparison.CurrentCulture))
            {
              lblControlTitle1.Text = s;
              lblControlTitle1.Update();
            }
            bSet1 = true;
            break;
          case 1:
            if (!string.Equals(lblControlTitle2.Text, s, StringComparison.CurrentCulture))
            {
              lblControlTitle2.Text = s;
              lblControlTitle2.Update();
            }
            bSet2 = true;
            break;
          case 2:
            if (!string.Equals(lblControlTitle3.Text, s, StringComparison.CurrentCulture))
            {
              lblControlTitle3.Text = s;
              lblControlTitle3.Update();
            }
            bSet3 = true;
            break;
          case 3:
            if (!string.Equals(lblControlTitle4.Text, s, StringComparison.CurrentCulture))
            {
              lblControlTitle4.Text = s;
              lblControlTitle4.Update();
            }
            bSet4 = true;
            break;
        }
      }

      // Slots with no property get an empty title, e.g. with two properties selected, titles 3 and
      // 4 are cleared.
      if (!bSet1)
        lblControlTitle1.Text = string.Empty;
      if (!bSet2)
        lblControlTitle2.Text = string.Empty;
      if (!bSet3)
        lblControlTitle3.Text = string.Empty;
      if (!bSet4)
        lblControlTitle4.Text = string.Empty;
    }

    /// <summary>
    /// Every call first blanks all four values and centres each meter at the midpoint of its
    /// current range. Any slot with no property, or every slot when the object is null, is left in
    /// that neutral state.
    /// </summary>
    private void ConfigureControls(bool bSetRanges)
    {
      lblControl1.Text = string.Empty;
      lblControl2.Text = string.Empty;
      lblControl3.Text = string.Empty;
      lblControl4.Text = string.Empty;
      meterControl1.MeterValue = (meterControl1.MeterMin + meterControl1.MeterMax) / 2;
      meterControl2.MeterValue = (meterControl2.MeterMin + meterControl2.MeterMax) / 2;
      meterControl3.MeterValue = (meterControl3.MeterMin + meterControl3.MeterMax) / 2;
      meterControl4.MeterValue = (meterControl4.MeterMin + meterControl4.MeterMax) / 2;

      double nValue = 0;
      
      // loop over properties of current hydrostatics state, updating controls along the way
      if (_hydrostatics != null && _properties != null)
      {
        int nIndex = 0;
        foreach (PropertyDescriptor pd in _properties)
        {
          // A property value that is not convertible to double makes this throw, and a null value
          // gives 0.
          nValue= Convert.ToDouble(pd.GetValue(_hydrostatics));

          int nIndexValue = nIndex++;
          switch (nIndexValue)
          {
            case 0:
              if (bSetRanges)
              {
                // The range is widened by nMeterLeeway on both sides so that min stays below max
                // whatever the sign. For 20 it gives 18 to 22; for -20 the else branch gives -22
                // to -18.
                if (nValue > 0)
                {
                  meterControl1.MeterMin = (1 - nMeterLeeway) * nValue;
                  meterControl1.MeterMax = (1 + nMeterLeeway) * nValue;
                }
                else
                {
                  meterControl1.MeterMin = (1 + nMeterLeeway) * nValue;
                  meterControl1.MeterMax = (1 - nMeterLeeway) * nValue;
                }

                // A value of 0 gives min and max both 0, so max is set to 1 and the range becomes
                // 0 to 1.
                if (meterControl1.MeterMax == meterControl1.MeterMin)
                  meterControl1.MeterMax = meterControl1.MeterMin + 1;
              }

              // Shows the value with three decimals in the current culture, e.g. 12.3456 shows as
              // 12.346.
              lblControl1.Text = string.Format(Globalization.CurrentCulture, "{0:f3}", nValue);
              meterControl1.MeterValue = nValue;
              break;

            // Rows 2 to 4 repeat row 1's range and display steps for their own label and meter.
            case 1:
              if (bSetRanges)
              {
                if (nValue > 0)
                {
                  meterControl2.MeterMin = (1 - nMeterLeeway) * nValue;
                  meterControl2.MeterMax = (1 + nMeterLeeway) * nValue;
                }
                else
                {
                  meterControl2.MeterMin = (1 + nMeterLeeway) * nValue;
                  meterControl2.MeterMax = (1 - nMeterLeeway) * nValue;
                }

                if (meterControl2.MeterMax == meterControl2.MeterMin)
                  meterControl2.MeterMax = meterControl2.MeterMin + 1;
              }

              lblControl2.Text = string.Format(Globalization.CurrentCulture, "{0:f3}", nValue);
              meterControl2.MeterValue = nValue;
              break;
            case 2:

              if (bSetRanges)
              {
                if (nValue > 0)
                {
                  meterControl3.MeterMin = (1 - nMeterLeeway) * nValue;
                  meterControl3.MeterMax = (1 + nMeterLeeway) * nValue;
                }
                else
                {
                  meterControl3.MeterMin = (1 + nMeterLeeway) * nValue;
                  meterControl3.MeterMax = (1 - nMeterLeeway) * nValue;
                }

                if (meterControl3.MeterMax == meterControl3.MeterMin)
                  meterControl3.MeterMax = meterControl3.MeterMin + 1;
              }

              lblControl3.Text = string.Format(Globalization.CurrentCulture, "{0:f3}", nValue);
              meterControl3.MeterValue = nValue;
              break;

            case 3:
              if (bSetRanges)
              {
                if (nValue > 0)
                {
                  meterControl4.MeterMin = (1 - nMeterLeeway) * nValue;
                  meterControl4.MeterMax = (1 + nMeterLeeway) * nValue;
                }
                else
                {
                  meterControl4.MeterMin = (1 + nMeterLeeway) * nValue;
                  meterControl4.MeterMax = (1 - nMeterLeeway) * nValue;
                }

                if (meterControl4.MeterMax == meterControl4.MeterMin)
                  meterControl4.MeterMax = meterControl4.MeterMin + 1;
              }

              lblControl4.Text = string.Format(Globalization.CurrentCulture, "{0:f3}", nValue);
              meterControl4.MeterValue = nValue;
              break;
          }
        }
      }

      // Refresh repaints each child at once, so the new values show even while the caller keeps
      // the UI thread busy.
      lblControl1.Refresh();
      lblControl2.Refresh();
      lblControl3.Refresh();
      lblControl4.Refresh();
      meterControl1.Refresh();
      meterControl2.Refresh();
      meterControl3.Refresh();
      meterControl4.Refresh();
    }

    /// <summary>
    /// Re-centres the meter ranges on the values of the object already held.
    /// </summary>
    private void btnResetRanges_Click(object sender, System.EventArgs e)
    {
      this.ResetRange(this._hydrostatics);
    }

    /// <summary>
    /// After the first background paint, the flag is cleared and the whole control and its children
    /// are repainted once more. Later paints do only the base work.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);

      if (visibleStatus)
      {
        visibleStatus = false;
        this.Refresh();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
    }

    /// <summary>
    /// DockStyle.None gives the meter layout with buttons. Top and Bottom give one row of value
    /// labels, and Left and Right a single column. Fill takes the else branch with no inner case,
    /// leaving y at 0, so the result is 285 by 5.
    /// </summary>
    public Size LayoutControl(DockStyle dockStyle)
    {
      // The default width is kept only when no branch sets one. Height is always replaced by 5 + y
      // at the end.
      var size = new Size(285, 175);

      // This pairs with ResumeLayout(false) below, so positions are set directly without a layout
      // pass after each move.
      this.SuspendLayout();

      int y = 0;
      int x = 0;

      if (dockStyle == DockStyle.None)
      {
        // meters shown: make sure the meters and buttons are on the control
        x = 10;

        // Puts back meters and buttons taken off by an earlier layout without meters.
        if (!this.Controls.Contains(this.meterControl1))
          this.Controls.Add(this.meterControl1);
        if (!this.Controls.Contains(this.meterControl2))
          this.Controls.Add(this.meterControl2);
        if (!this.Controls.Contains(this.meterControl3))
          this.Controls.Add(this.meterControl3);
        if (!this.Controls.Contains(this.meterControl4))
          this.Controls.Add(this.meterControl4);
        if (!this.Controls.Contains(this.btnResetRanges))
          this.Controls.Add(this.btnResetRanges);
        if (!this.Controls.Contains(this._btnRealTimeValues))
          this.Controls.Add(this._btnRealTimeValues);

        // info collects the widest and tallest title text, and val the widest and tallest value
        // label box. Both stay zero if no Graphics is obtained.
        var g = this.CreateGraphics();
        var info = new SizeF(0, 0);
        var val = new SizeF(0, 0);
        if (g != null)
        {
          SizeF sz;

          sz = g.MeasureString(lblControlTitle1.Text, lblControlTitle1.Font);
          info.Width = Math.Max(info.Width, sz.Width);
          info.Height = Math.Max(info.Height, sz.Height);

          sz = g.MeasureString(lblControlTitle2.Text, lblControlTitle2.Font);
          info.Width = Math.Max(info.Width, sz.Width);
          info.Height = Math.Max(info.Height, sz.Height);

          sz = g.MeasureString(lblControlTitle3.Text, lblControlTitle3.Font);
          info.Width = Math.Max(info.Width, sz.Width);
          info.Height = Math.Max(info.Height, sz.Height);

          sz = g.MeasureString(lblControlTitle4.Text, lblControlTitle4.Font);
          info.Width = Math.Max(info.Width, sz.Width);
          info.Height = Math.Max(info.Height, sz.Height);

          val.Width = Math.Max(val.Width, lblControl1.Width);
          val.Height = Math.Max(val.Height, lblControl1.Height);

          val.Width = Math.Max(val.Width, lblControl2.Width);
          val.Height = Math.Max(val.Height, lblControl2.Height);

          val.Width = Math.Max(val.Width, lblControl3.Width);
          val.Height = Math.Max(val.Height, lblControl3.Height);

          val.Width = Math.Max(val.Width, lblControl4.Width);
          val.Height = Math.Max(val.Height, lblControl4.Height);
        }

        // Each row puts the title at x - 5, the value below it at x, and the meter right of the
        // widest value box, raised 3 pixels. Both buttons stack in a column right of row 1's
        // meter.
        lblControlTitle1.Location = new Point(x - 5, 2);
        // With a 13-pixel title, the first value and meter row starts at y = 17.
        y = 2 + 2 + lblControlTitle1.Height;
        lblControl1.Location = new Point(x, y);
        meterControl1.Location = new Point(x + (int)val.Width + 5, y - 3);
        btnResetRanges.Location = new Point(x + (int)val.Width + meterControl1.Width + 10, y - 3);
        _btnRealTimeValues.Location = new Point(x + (int)val.Width + meterControl1.Width + 10, y + 2 + btnResetRanges.Height);
        // Each row advances by the meter height, 25 from the designer, plus the next title height
        // and 2.
        y += meterControl1.Height;

        lblControlTitle2.Location = new Point(x - 5, y);
        y += 2 + lblControlTitle2.Height;
        lblControl2.Location = new Point(x, y);
        meterControl2.Location = new Point(x + (int)val.Width + 5, y - 3);
        y += meterControl2.Height;

        lblControlTitle3.Location = new Point(x - 5, y);
        y += 2 + lblControlTitle3.Height;
        lblControl3.Location = new Point(x, y);
        meterControl3.Location = new Point(x + (int)val.Width + 5, y - 3);
        y += meterControl3.Height;

        lblControlTitle4.Location = new Point(x - 5, y);
        y += 2 + lblControlTitle4.Height;
        lblControl4.Location = new Point(x, y);
        meterControl4.Location = new Point(x + (int)val.Width + 5, y - 3);
        y += meterControl4.Height;

        // Example with 40-pixel titles, 58-pixel value boxes, 102-pixel meters and 88-pixel
        // buttons: 10 + 20 + max(40, 165) + 88 = 283.
        size.Width = x + 20 + Math.Max((int)info.Width, (int)val.Width + 5 + meterControl1.Width) + Math.Max(btnResetRanges.Width, _btnRealTimeValues.Width);
      }
      else
      {
        // no meters: take the meters and buttons off the control
        this.Controls.Remove(this.meterControl1);
        this.Controls.Remove(this.meterControl2);
        this.Controls.Remove(this.meterControl3);
        this.Controls.Remove(this.meterControl4);
        this.Controls.Remove(this.btnResetRanges);
        this.Controls.Remove(this._btnRealTimeValues);

        // Each ofs holds one slot's width and height: the larger of its measured title text and
        // its value label box.
        var g = this.CreateGraphics();
        SizeF ofs1, ofs2, ofs3, ofs4;
        ofs1 = new SizeF(0, 0);
        ofs2 = new SizeF(0, 0);
        ofs3 = new SizeF(0, 0);
        ofs4 = new SizeF(0, 0);
        if (g != null)
        {
          SizeF sz;

          sz = g.MeasureString(lblControlTitle1.Text, lblControlTitle1.Font);
          ofs1.Width = Math.Max(ofs1.Width, sz.Width);
          ofs1.Height = Math.Max(ofs1.Height, sz.Height);

          sz = g.MeasureString(lblControlTitle2.Text, lblControlTitle2.Font);
          ofs2.Width = Math.Max(ofs2.Width, sz.Width);
          ofs2.Height = Math.Max(ofs2.Height, sz.Height);

          sz = g.MeasureString(lblControlTitle3.Text, lblControlTitle3.Font);
          ofs3.Width = Math.Max(ofs3.Width, sz.Width);
          ofs3.Height = Math.Max(ofs3.Height, sz.Height);

          sz = g.MeasureString(lblControlTitle4.Text, lblControlTitle4.Font);
          ofs4.Width = Math.Max(ofs4.Width, sz.Width);
          ofs4.Height = Math.Max(ofs4.Height, sz.Height);

          ofs1.Width = Math.Max(ofs1.Width, lblControl1.Width);
          ofs1.Height = Math.Max(ofs1.Height, lblControl1.Height);

          ofs2.Width = Math.Max(ofs2.Width, lblControl2.Width);
          ofs2.Height = Math.Max(ofs2.Height, lblControl2.Height);

          ofs3.Width = Math.Max(ofs3.Width, lblControl3.Width);
          ofs3.Height = Math.Max(ofs3.Height, lblControl3.Height);

          ofs4.Width = Math.Max(ofs4.Width, lblControl4.Width);
          ofs4.Height = Math.Max(ofs4.Height, lblControl4.Height);
        }

        // Slots sit side by side with 4 pixels between them. With every slot 58 wide, titles start
        // at 5, 67, 129 and 191, and values at 8, 70, 132 and 194. The width is 25 + 232 + 23 =
        // 280.
        if (dockStyle == DockStyle.Top || dockStyle == DockStyle.Bottom)
        {
          // horizontal layout
          lblControlTitle1.Location = new Point(5, 5);
          lblControlTitle2.Location = new Point(9 + (int)ofs1.Width, 5);
          lblControlTitle3.Location = new Point(13 + (int)ofs1.Width + (int)ofs2.Width, 5);
          lblControlTitle4.Location = new Point(17 + (int)ofs1.Width + (int)ofs2.Width + (int)ofs3.Width, 5);

          y = 5 + (int)ofs1.Height;

          lblControl1.Location = new Point(8, y);
          lblControl2.Location = new Point(12 + (int)ofs1.Width, y);
          lblControl3.Location = new Point(16 + (int)ofs1.Width + (int)ofs2.Width, y);
          lblControl4.Location = new Point(20 + (int)ofs1.Width + (int)ofs2.Width + (int)ofs3.Width, y);

          // Row height for all four slots is taken from slot 1 only.
          y += (int)ofs1.Height + 5;

          size.Width = 25 + (int)ofs1.Width + (int)ofs2.Width + (int)ofs3.Width + (int)ofs4.Width + 23;
        }
        else if (dockStyle == DockStyle.Left || dockStyle == DockStyle.Right)
        {
          // vertical layout
          lblControlTitle1.Location = new Point(5, 5);
          lblControl1.Location = new Point(10, 5 + (int)ofs1.Height);

          y = 5 + ((2 * (int)ofs1.Height) + 5);

          lblControlTitle2.Location = new Point(5, y);
          lblControl2.Location = new Point(10, y + (int)ofs2.Height);

          y += (2 * (int)ofs1.Height) + 5;

          lblControlTitle3.Location = new Point(5, y);
          lblControl3.Location = new Point(10, y + (int)ofs3.Height);

          y += (2 * (int)ofs1.Height) + 5;

          lblControlTitle4.Location = new Point(5, y);
          lblControl4.Location = new Point(10, y + (int)ofs4.Height);

          y += (2 * (int)ofs1.Height) + lblControl4.Height;

          // The width is the widest slot plus 15.
          size.Width = 15 + (int)Math.Max(Math.Max(Math.Max(ofs1.Width, ofs2.Width), ofs3.Width), ofs4.Width);
        }
      }

      this.ResumeLayout(false);
      // Adds a 5-pixel margin below the last row.
      size.Height = 5 + y;

      if (LayoutModified != null)
        this.LayoutModified(size);

      return size;
    }

    /// <summary>
    /// Opens the selection dialog seeded with the current selection and capped at four. On OK,
    /// SetProperties replaces the selection and recomputes the ranges.
    /// </summary>
    private void _btnRealTimeValues_Click(object sender, EventArgs e)
    {
      PropertyDescriptor[] pdsToDisplay = null;
      var form = new PropertyListForm(typeof(IHydrostatics), typeof(double), _properties, "Select up to four values to display for real-time hydrostatics");
      form.MaxSelectedProperties = 4;
      if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        pdsToDisplay = form.SelectedProperties;
        // A cancelled or closed dialog keeps the current selection.
        this.SetProperties(pdsToDisplay);
      }
      // The layout is always rebuilt in meter mode after the dialog, cancelled or not. It runs
      // after SetProperties so the new title widths are measured.
      this.LayoutControl(DockStyle.None);
      this.Invalidate(true);
    }

    /// <summary>
    /// Unchecking switches to the Top layout, which drops the meters and buttons. The checkbox is
    /// created hidden, so apart from the constructor only code can change it.
    /// </summary>
    private void _chkShowMeters_CheckedChanged(object sender, EventArgs e)
    {
      this.LayoutControl((this._chkShowMeters.Checked == true) ? DockStyle.None : DockStyle.Top);
    }

    /// <summary>
    /// Disposes the designer container when disposing is true, then hands off to the base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer setup. The positions set here are replaced by LayoutControl. Meters start at a
    /// range of 0 to 1 with value 0.5, and value labels read 0.000 until ConfigureControls runs.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnResetRanges = new System.Windows.Forms.Button();
      this.lblControlTitle4 = new System.Windows.Forms.Label();
      this.lblControlTitle3 = new System.Windows.Forms.Label();
      this.lblControl4 = new System.Windows.Forms.Label();
      this.lblControl3 = new System.Windows.Forms.Label();
      this.lblControlTitle2 = new System.Windows.Forms.Label();
      this.lblControlTitle1 = new System.Windows.Forms.Label();
      this.lblControl2 = new System.Windows.Forms.Label();
      this.lblControl1 = new System.Windows.Forms.Label();
      this._chkShowMeters = new System.Windows.Forms.CheckBox();
      this._btnRealTimeValues = new System.Windows.Forms.Button();
      this.meterControl4 = new PritatiaControls.MeterControl();
      this.meterControl3 = new PritatiaControls.MeterControl();
      this.meterControl2 = new PritatiaControls.MeterControl();
      this.meterControl1 = new PritatiaControls.MeterControl();
      this.SuspendLayout();
      // 
      // btnResetRanges
      // 
      this.btnResetRanges.Location = new System.Drawing.Point(196, 19);
      this.btnResetRanges.Margin = new System.Windows.Forms.Padding(2);
      this.btnResetRanges.Name = "btnResetRanges";
      this.btnResetRanges.Size = new System.Drawing.Size(88, 29);
      this.btnResetRanges.TabIndex = 35;
      this.btnResetRanges.Text = "Reset Ranges";
      this.btnResetRanges.UseVisualStyleBackColor = true;
      this.btnResetRanges.Click += new System.EventHandler(this.btnResetRanges_Click);
      // 
      // lblControlTitle4
      // 
      this.lblControlTitle4.AutoSize = true;
      this.lblControlTitle4.Location = new System.Drawing.Point(14, 133);
      this.lblControlTitle4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControlTitle4.Name = "lblControlTitle4";
      this.lblControlTitle4.Size = new System.Drawing.Size(40, 13);
      this.lblControlTitle4.TabIndex = 30;
      this.lblControlTitle4.Text = "Value4";
      this.lblControlTitle4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblControlTitle3
      // 
      this.lblControlTitle3.AutoSize = true;
      this.lblControlTitle3.Location = new System.Drawing.Point(14, 92);
      this.lblControlTitle3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControlTitle3.Name = "lblControlTitle3";
      this.lblControlTitle3.Size = new System.Drawing.Size(40, 13);
      this.lblControlTitle3.TabIndex = 29;
      this.lblControlTitle3.Text = "Value3";
      this.lblControlTitle3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblControl4
      // 
      this.lblControl4.BackColor = System.Drawing.SystemColors.Window;
      this.lblControl4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lblControl4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblControl4.Location = new System.Drawing.Point(17, 150);
      this.lblControl4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControl4.Name = "lblControl4";
      this.lblControl4.Size = new System.Drawing.Size(58, 17);
      this.lblControl4.TabIndex = 28;
      this.lblControl4.Text = "0.000";
      this.lblControl4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblControl3
      // 
      this.lblControl3.BackColor = System.Drawing.SystemColors.Window;
      this.lblControl3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lblControl3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblControl3.Location = new System.Drawing.Point(17, 109);
      this.lblControl3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControl3.Name = "lblControl3";
      this.lblControl3.Size = new System.Drawing.Size(58, 17);
      this.lblControl3.TabIndex = 27;
      this.lblControl3.Text = "0.000";
      this.lblControl3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblControlTitle2
      // 
      this.lblControlTitle2.AutoSize = true;
      this.lblControlTitle2.Location = new System.Drawing.Point(14, 50);
      this.lblControlTitle2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControlTitle2.Name = "lblControlTitle2";
      this.lblControlTitle2.Size = new System.Drawing.Size(40, 13);
      this.lblControlTitle2.TabIndex = 26;
      this.lblControlTitle2.Text = "Value2";
      this.lblControlTitle2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblControlTitle1
      // 
      this.lblControlTitle1.AutoSize = true;
      this.lblControlTitle1.Location = new System.Drawing.Point(14, 9);
      this.lblControlTitle1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControlTitle1.Name = "lblControlTitle1";
      this.lblControlTitle1.Size = new System.Drawing.Size(40, 13);
      this.lblControlTitle1.TabIndex = 25;
      this.lblControlTitle1.Text = "Value1";
      this.lblControlTitle1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblControl2
      // 
      this.lblControl2.BackColor = System.Drawing.SystemColors.Window;
      this.lblControl2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lblControl2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblControl2.Location = new System.Drawing.Point(17, 67);
      this.lblControl2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControl2.Name = "lblControl2";
      this.lblControl2.Size = new System.Drawing.Size(58, 17);
      this.lblControl2.TabIndex = 24;
      this.lblControl2.Text = "0.000";
      this.lblControl2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lblControl1
      // 
      this.lblControl1.BackColor = System.Drawing.SystemColors.Window;
      this.lblControl1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lblControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblControl1.Location = new System.Drawing.Point(17, 25);
      this.lblControl1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
      this.lblControl1.Name = "lblControl1";
      this.lblControl1.Size = new System.Drawing.Size(58, 17);
      this.lblControl1.TabIndex = 23;
      this.lblControl1.Text = "0.000";
      this.lblControl1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // _chkShowMeters
      // 
      this._chkShowMeters.AutoSize = true;
      this._chkShowMeters.Location = new System.Drawing.Point(196, 87);
      this._chkShowMeters.Name = "_chkShowMeters";
      this._chkShowMeters.Size = new System.Drawing.Size(88, 17);
      this._chkShowMeters.TabIndex = 36;
      this._chkShowMeters.Text = "Show Meters";
      this._chkShowMeters.UseVisualStyleBackColor = true;
      this._chkShowMeters.Visible = false;
      this._chkShowMeters.CheckedChanged += new System.EventHandler(this._chkShowMeters_CheckedChanged);
      // 
      // _btnRealTimeValues
      // 
      this._btnRealTimeValues.Location = new System.Drawing.Point(196, 52);
      this._btnRealTimeValues.Margin = new System.Windows.Forms.Padding(2);
      this._btnRealTimeValues.Name = "_btnRealTimeValues";
      this._btnRealTimeValues.Size = new System.Drawing.Size(88, 26);
      this._btnRealTimeValues.TabIndex = 37;
      this._btnRealTimeValues.Text = "Values...";
      this._btnRealTimeValues.UseVisualStyleBackColor = true;
      this._btnRealTimeValues.Click += new System.EventHandler(this._btnRealTimeValues_Click);
      // 
      // meterControl4
      // 
      this.meterControl4.LEDCount = 16;
      this.meterControl4.Location = new System.Drawing.Point(82, 147);
      this.meterControl4.Margin = new System.Windows.Forms.Padding(2);
      this.meterControl4.MeterMax = 1D;
      this.meterControl4.MeterMin = 0D;
      this.meterControl4.MeterValue = 0.5D;
      this.meterControl4.Name = "meterControl4";
      this.meterControl4.Orientation = "Horizontal";
      this.meterControl4.Size = new System.Drawing.Size(102, 25);
      this.meterControl4.TabIndex = 34;
      // 
      // meterControl3
      // 
      this.meterControl3.LEDCount = 16;
      this.meterControl3.Location = new System.Drawing.Point(82, 106);
      this.meterControl3.Margin = new System.Windows.Forms.Padding(2);
      this.meterControl3.MeterMax = 1D;
      this.meterControl3.MeterMin = 0D;
      this.meterControl3.MeterValue = 0.5D;
      this.meterControl3.Name = "meterControl3";
      this.meterControl3.Orientation = "Horizontal";
      this.meterControl3.Size = new System.Drawing.Size(102, 25);
      this.meterControl3.TabIndex = 33;
      // 
      // meterControl2
      // 
      this.meterControl2.LEDCount = 16;
      this.meterControl2.Location = new System.Drawing.Point(82, 64);
      this.meterControl2.Margin = new System.Windows.Forms.Padding(2);
      this.meterControl2.MeterMax = 1D;
      this.meterControl2.MeterMin = 0D;
      this.meterControl2.MeterValue = 0.5D;
      this.meterControl2.Name = "meterControl2";
      this.meterControl2.Orientation = "Horizontal";
      this.meterControl2.Size = new System.Drawing.Size(102, 25);
      this.meterControl2.TabIndex = 32;
      // 
      // meterControl1
      // 
      this.meterControl1.LEDCount = 16;
      this.meterControl1.Location = new System.Drawing.Point(82, 23);
      this.meterControl1.Margin = new System.Windows.Forms.Padding(2);
      this.meterControl1.MeterMax = 1D;
      this.meterControl1.MeterMin = 0D;
      this.meterControl1.MeterValue = 0.5D;
      this.meterControl1.Name = "meterControl1";
      this.meterControl1.Orientation = "Horizontal";
      this.meterControl1.Size = new System.Drawing.Size(102, 25);
      this.meterControl1.TabIndex = 31;
      // 
      // RealTimeHydroControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._btnRealTimeValues);
      this.Controls.Add(this._chkShowMeters);
      this.Controls.Add(this.btnResetRanges);
      this.Controls.Add(this.meterControl2);
      this.Controls.Add(this.meterControl1);
      this.Controls.Add(this.lblControlTitle4);
      this.Controls.Add(this.lblControlTitle3);
      this.Controls.Add(this.lblControl4);
      this.Controls.Add(this.lblControl3);
      this.Controls.Add(this.lblControlTitle2);
      this.Controls.Add(this.lblControlTitle1);
      this.Controls.Add(this.lblControl2);
      this.Controls.Add(this.lblControl1);
      this.Name = "RealTimeHydroControl";
      this.Size = new System.Drawing.Size(288, 186);
      this.Controls.Add(this.meterControl4);
      this.Controls.Add(this.meterControl3);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}

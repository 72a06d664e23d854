/*
 * Rhino dock bar that hosts a RealTimeSacControl and passes hydrostatic data, a deck edge profile
 * and a sailing flag to it through SetObject. Both constructors attach resize and visibility
 * handlers, fill the bar with the control and use the control's size as the initial floating and
 * docked sizes. While the bar floats, resizing pins the minimum and maximum sizes to the control's
 * current size. When the bar becomes visible, its close button is shown and the control is marked
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;
using RMA.UI;
using Pritatia.Stability;
using Pritatia.Controls;

	class RealTimeSacDockBar : MRhinoUiDockBar
	{
		private RealTimeSacControl realTimeControl = null;

		public RealTimeSacDockBar()
		{
			realTimeControl = new RealTimeSacControl();
			m_control = realTimeControl;
      BarControl.Resize += new EventHandler(BarControl_Resize);
      BarControl.VisibleChanged += new EventHandler(BarControl_VisibleChanged);
			BarControl.Dock = DockStyle.Fill;
			SetInitialSizeFloating (realTimeControl.Size);
			SetInitialSizeDockedHorz (realTimeControl.Size);
			SetInitialSizeDockedVert (realTimeControl.Size);
		}

		public RealTimeSacDockBar
		(
			Guid id,
			string name
		)
		  : base(id, name, new RealTimeSacControl())
		{
			// The as-cast leaves the field null if the base bar holds another control type, a case
			// that SetObject checks for.
			realTimeControl = base.BarControl as RealTimeSacControl;
      BarControl.Resize += new EventHandler(BarControl_Resize);
      BarControl.VisibleChanged += new EventHandler(BarControl_VisibleChanged);
			BarControl.Dock = DockStyle.Fill;
			SetInitialSizeFloating (realTimeControl.Size);
			SetInitialSizeDockedHorz (realTimeControl.Size);
			SetInitialSizeDockedVert (realTimeControl.Size);
		}

		public void SetObject(IHydrostatics data, IDictionary<double, double> deckEdgeProfile, bool isSailing)
		{
			if (realTimeControl == null)
				return;
			realTimeControl.SetObject(data, deckEdgeProfile, isSailing);
		}

		public override bool CanClose()
		{
			return true;
		}

    void BarControl_VisibleChanged(object sender, EventArgs e)
    {
      if (!this.BarControl.Visible)
        return;
      this.ShowCaptionButton(MRhinoUiDockBar.caption_button.cb_close, true);
      realTimeControl.visibleStatus = true;
    }

    void BarControl_Resize(object sender, EventArgs e)
    {
      if (IsDocked())
        return;
      Size lValue = realTimeControl.Size;
      this.m_szMinVert = lValue;
      this.m_szMaxVert = lValue;
      this.m_szMinHorz = lValue;
      this.m_szMaxHorz = lValue;
    }
    public static System.Guid DockBarId()
    {
      return new System.Guid("{4655C0C8-23E7-49ad-A956-370567695511}");
    }

    /// <summary>
    /// Maps a Rhino dock location to the matching WinForms DockStyle; floating and any other
    /// location give DockStyle.None.
    /// </summary>
    public System.Windows.Forms.DockStyle GetDocstyle(DockLocation dockLocation)
    {
      switch (dockLocation)
      {
        case DockLocation.top:
          return DockStyle.Top;
        case DockLocation.left:
          return DockStyle.Left;
        case DockLocation.right:
          return DockStyle.Right;
        case DockLocation.bottom:
          return DockStyle.Bottom;
        default:
          return DockStyle.None;
      }
    }

    /// <summary>
    /// When docking ends (bStart false) and the bar has ended up floating, Rhino's window bars are
    /// restored.
    /// </summary>
    public override void OnToggleDocking(bool bStart)
    {
      base.OnToggleDocking(bStart);
      if (bStart)
        return;
      if (realTimeControl == null)
        return;
      if (this.GetDockLocation() != DockLocation.floating)
        return;
      RMA.Rhino.RhUtil.RhinoApp().RestoreWindowBars(true);
    }
  }

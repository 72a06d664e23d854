/*
 * Rhino dock bar that hosts a RealTimeHydroControl, passes object, range and property calls on to
 * it, and keeps the bar's size limits pinned to the control's size. Both constructors obtain the
 * control, hook its LayoutModified and Invalidated events and the bar's Resize and VisibleChanged
 * events, fill the bar with it, and set the same initial size for floating and docked bars. When
 * the dock position changes or docking is toggled, the dock location is mapped to a DockStyle and
 * the control lays itself out again. A layout change from the control resizes it, fixes all four
 * size limits to the new size and shows the bar again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using RMA.OpenNURBS;
using RMA.Rhino;
using RMA.UI;

using Pritatia.Controls;
using Pritatia.HullAssistant;


namespace Rhino.UI
{
        internal class OnRealTimeHydroStatic : MRhinoUiDockBar
        {
            /// <summary>
            /// The hosted control, set by either constructor. The pass-through methods below do
            /// nothing, or return null, when it is missing.
            /// </summary>
            RealTimeHydroControl realtimehydrostatic;
            /// <summary>
            /// Passed as the last argument of ShowDockBar after a layout change, and checked in
            /// both constructors before the initial sizes are set.
            /// </summary>
            private bool realtimehydrostatic_visibleStatus = true;

            /// <summary>
            /// Creates the control itself and hands it to the base through m_control, instead of
            /// through the base constructor.
            /// </summary>
            public OnRealTimeHydroStatic()
            {


                realtimehydrostatic = new RealTimeHydroControl();
                realtimehydrostatic.LayoutModified += new RealTimeHydroControl.LayoutModifiedEvent(realtimehydrostatic_LayoutModified);

                // Must be called to use a UI control as the window's dock bar child window.
                m_control = realtimehydrostatic;

                base.BarControl.Resize += new EventHandler(BarControl_Resize);
                base.BarControl.VisibleChanged+=new EventHandler(BarControl_VisibleChanged);
                base.BarControl.Dock = DockStyle.Fill;

                realtimehydrostatic.Invalidated += new InvalidateEventHandler(realtimehydrostatic_Invalidated);

                    if (!realtimehydrostatic_visibleStatus)
                        realtimehydrostatic.Size = realtimehydrostatic.LayoutControl(DockStyle.Fill);

                    // Floating, horizontal-docked and vertical-docked bars all start at the
                    // control's current size.
                    base.SetInitialSizeFloating(realtimehydrostatic.Size);
                    base.SetInitialSizeDockedHorz(realtimehydrostatic.Size);
                    base.SetInitialSizeDockedVert(realtimehydrostatic.Size);


            }

            public OnRealTimeHydroStatic(Guid id, string name)
                : base(id, name, new RealTimeHydroControl())
            {
                // Here the base constructor receives the control, so it is read back from
                // BarControl.
                realtimehydrostatic = base.BarControl as RealTimeHydroControl;
                realtimehydrostatic.LayoutModified += new RealTimeHydroControl.LayoutModifiedEvent(realtimehydrostatic_LayoutModified);

                base.BarControl.Resize += new EventHandler(BarControl_Resize);
                base.BarControl.VisibleChanged += new EventHandler(BarControl_VisibleChanged);
                base.BarControl.Dock = DockStyle.Fill;

                realtimehydrostatic.Invalidated += new InvalidateEventHandler(realtimehydrostatic_Invalidated);

                    if (!realtimehydrostatic_visibleStatus)
                        realtimehydrostatic.Size = realtimehydrostatic.LayoutControl(DockStyle.Fill);

                    // Same initial sizing as the parameterless constructor.
                    base.SetInitialSizeFloating(realtimehydrostatic.Size);
                    base.SetInitialSizeDockedHorz(realtimehydrostatic.Size);
                    base.SetInitialSizeDockedVert(realtimehydrostatic.Size);
            }

            /// <summary>
            /// 指定したコントロールをPropertyGridの中に加える
            /// </summary>
            /// <param name="selectedObject"></param>
            public void SetObject(object selectedObject)
            {
                if (realtimehydrostatic != null)
                {
                    realtimehydrostatic.SetObject(selectedObject);
                }
            }
        
            public void ResetRange(object selectedObject)
            {
                if (realtimehydrostatic != null)
                {
                    realtimehydrostatic.ResetRange(selectedObject);
                }
            }


            public void SetProperties(PropertyDescriptor[] pds)
            {
                if (realtimehydrostatic != null)
                {
                    realtimehydrostatic.SetProperties(pds);
                }
            }


            public PropertyDescriptor[] GetProperties()
            {
                if (realtimehydrostatic != null)
                {
                    return realtimehydrostatic.GetProperties();
                }
                else
                    return null;
            }

            /// <summary>
            /// The bar may always be closed.
            /// </summary>
            public override bool CanClose()
            {
                return true;
            }

            // ダイアログは非表示になっても削除されない⇒初期化されない
            // 被って表示されたのではいけない
            void BarControl_VisibleChanged(object sender, EventArgs e)
            {
                // Only the change to visible is handled; hiding the bar leaves the close button
                // and the control's visibleStatus as they are.
                if (base.BarControl.Visible)
                {
                    // Show the close button on the caption
                    base.ShowCaptionButton(caption_button.close, true);
                    realtimehydrostatic.visibleStatus = true;
                }
            }


            void realtimehydrostatic_Invalidated(object sender, InvalidateEventArgs e)
            {
                ;
            }

            /// <summary>
            /// While the bar floats, minimum and maximum sizes both equal the control's size, so
            /// the floating bar cannot be resized away from it. For example, a 300×200 control sets
            /// all four limits to 300×200. Docked bars leave the limits unchanged.
            /// </summary>
            private void BarControl_Resize(object sender, EventArgs e)
            {
                if (!IsDocked())
                {
                    Size LayoutSize = realtimehydrostatic.Size;
                    m_szMinHorz = LayoutSize;
                    m_szMinVert = LayoutSize;
                    m_szMaxVert = LayoutSize;
                    m_szMaxHorz = LayoutSize;
                    
                }
            }



            public static Guid PlugInId()
            {
                return new Guid("{5F6F7114-36AB-4d4b-A903-F8B62CD1CC7A}");
            }


            /// <summary>
            /// Maps a Rhino dock location to the WinForms DockStyle that the control lays itself
            /// out for. Floating, and any unlisted location, map to None.
            /// </summary>
            public DockStyle GetDockStyle(MRhinoUiDockBar.DockLocation DockLoc)
            {
                switch (DockLoc)
                {
                    case MRhinoUiDockBar.DockLocation.Top:
                        return DockStyle.Top;
                    case MRhinoUiDockBar.DockLocation.Left:
                        return DockStyle.Left;
                    case MRhinoUiDockBar.DockLocation.Right:
                        return DockStyle.Right;
                    case MRhinoUiDockBar.DockLocation.Bottom:
                        return DockStyle.Bottom;
                    case MRhinoUiDockBar.DockLocation.Floating:
                        return DockStyle.None;
                }
                return DockStyle.None;
            }


            #region MRhinoDockBar イメージメソッド
            public override void OnDockBarPositionChanged(DockLocation dwNewLocation)
            {
                base.OnDockBarPositionChanged(dwNewLocation);
                if (realtimehydrostatic == null)
                    return;
                // After the base class updates its position, the control lays itself out for the
                // new edge and takes the size it returns.
                realtimehydrostatic.Size = realtimehydrostatic.LayoutControl(GetDockStyle(dwNewLocation));

            }

            public override void OnToggleDocking(bool bStart)
            {
                base.OnToggleDocking(bStart);
                if (realtimehydrostatic == null)
                    return;

                // The control lays itself out again, but the size it returns is not applied here.
                realtimehydrostatic.LayoutControl(GetDockStyle(GetDockLocation()));

                // Runs only when a toggle ends with the bar floating; Rhino's window bars are then
                // restored.
                if ((GetDockLocation() == DockLocation.Floating) && (!bStart))
                {
                    RhUtil.RhinoApp().RestoreWindowBars(true);
                }
            }
            #endregion

            /// <summary>
            /// Applies a new layout size reported by the control. Nothing happens when the
            /// control's current size is empty, which for Size means both width and height are 0.
            /// </summary>
            private void realtimehydrostatic_LayoutModified(Size newLayout)
            {
                if (realtimehydrostatic == null)
                    return;

                Size desiredLayout = realtimehydrostatic.Size;
                if (desiredLayout.IsEmpty)
                    return;

                realtimehydrostatic.Size = newLayout;

                // All four limits equal the new size, which pins the bar to it whether docked
                // horizontally or vertically.
                m_szMinVert = newLayout;
                m_szMaxVert = newLayout;
                m_szMinHorz = newLayout;
                m_szMaxHorz = newLayout;

                realtimehydrostatic.ValidateChildren();
                realtimehydrostatic.Select();
                realtimehydrostatic.SendToBack();
                // Shows the bar again under its own id so Rhino picks up the new limits.
                MRhinoDockBarManager.ShowDockBar(this.m_id, true, this.realtimehydrostatic_visibleStatus);

            }

    }
}

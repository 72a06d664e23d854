using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using RMA.Rhino;
using RMA.OpenNURBS;
using FenleLio.Geometry;

namespace Pritatia.Forms
{
    public partial class MoveObjectUserControl : UserControl
    {
        private void _radioButtonFloat_CheckedChanged(object sender, EventArgs e)
        {
            method_10(_radioButtonAbsolute.Checked);

            if (_radioButtonFloat.Checked)
            {
                // Builds a new point from ion3dPoint_0, or the origin when there is none.
                if ((object)ion3dPoint_0 != null)
                    on3dPoint_0 = new On3dPoint(ion3dPoint_0);
                else
                    on3dPoint_0 = new On3dPoint();
            }

            method_5(Axis.All);

            // The view is redrawn only in floating mode.
            if (!_radioButtonFloat.Checked)
                return;

            RhUtil.RhinoApp().ActiveDoc().Redraw();
        }

        public void SelectHandlePointPritatiaGrip(ReadOnlyCollection<MRhinoGripObject> grips, MRhinoGripObject grip)
        {
            // When bool_0 is set, only the single grip is used, and earlier picks, the rubber band
            // and the handle reset are left as they were.
            if (bool_0)
            {
                SelectHandlePointGrip(grip);
                return;
            }

            try
            {
                list_0.Clear();
                ilist_1.Clear();

                if (class11_0.IsEnabled())
                {
                    class11_0.Disable();
                }

                if (_radioButtonAbsolute.Checked || _radioButtonFloat.Checked)
                {
                    if ((object)on3dPoint_0 == null)
                    {
                        on3dPoint_0 = new On3dPoint();
                    }
                    else
                    {
                        // Zeroing in place keeps the same point object, so any other holder of
                        // on3dPoint_0 also sees the origin.
                        on3dPoint_0.x = 0;
                        on3dPoint_0.y = 0;
                        on3dPoint_0.z = 0;
                    }
                }

                On3dPoint on3dPoint;
                On3dPoint on3dPoint1 = null;
                foreach (MRhinoGripObject mrhinoGripObject in grips)
                {
                    MRhinoObjRef mRhinoObjRef = new MRhinoObjRef(mrhinoGripObject);
                    this.list_0.Add(mRhinoObjRef);
                    // After the loop this holds the last grip's point only; with an empty
                    // collection it stays null when handed to SetHandlePointAbsolute.
                    on3dPoint = new On3dPoint(((MRhinoPointObject)mrhinoGripObject).Point().point);
                    on3dPoint1 = on3dPoint;
                }

                if (_radioButtonRelative.Checked && _radioButtonFloat.Checked)
                {
                    // This shares one instance with the point passed below, so later changes to
                    // either affect both.
                    on3dPoint_0 = on3dPoint1;
                }

                SetHandlePointAbsolute(on3dPoint1);
                class11_0.GripNet = null;

                // Planes are rebuilt only when grips were picked; otherwise ilist_0 keeps its
                // previous planes.
                if (list_0.Count > 0)
                {
                    SliceQuadTriMesh foilSurfaceProject = new SliceQuadTriMesh();
                    ilist_0 = foilSurfaceProject.GetSortedPlanes(method_22());
                    UpdateGripNetRubberBand();
                }

                RhUtil.RhinoApp().ActiveDoc().Redraw();
            }
            catch(Exception ex)
            {
                // Failures are only written to the console, and the redraw above is skipped.
                Console.WriteLine("Pick Grip Point Error: {0}", ex.ToString());
            }
        }

        private void SelectHandlePointGrip(MRhinoGripObject grip)
        {
            if (grip == null)
                return;

            On3dPoint on3dPoint = new On3dPoint(((MRhinoPointObject)grip).Point().point);

            if (this._radioButtonRelative.Checked && this._radioButtonFloat.Checked)
            {
                this.on3dPoint_0 = on3dPoint;
            }

            this.SetHandlePointAbsolute(on3dPoint);
            RhUtil.RhinoApp().ActiveDoc().Redraw();
        }
    }
}

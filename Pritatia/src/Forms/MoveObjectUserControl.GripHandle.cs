/*
 * Sets the handle point for moving grips in this Rhino move-object panel. Under live preview a
 * pick takes a single-grip path. Otherwise the stored grip references and points are reset, the
 * anchor may be reset, every picked grip is recorded, and the handle goes to the last grip's
 * location. When both relative and float are checked, the anchor follows the picked point, and the
 * section planes and grip-net rubber band are rebuilt before the document redraws.
 */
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
        /// <summary>
        /// Toggling float re-seeds the anchor from the current handle and refreshes every axis
        /// control; the view redraws only when float has just been turned on.
        /// </summary>
        private void _radioButtonFloat_CheckedChanged(object sender, EventArgs e)
        {
            UpdateAbsoluteMode(_radioButtonAbsolute.Checked);

            if (_radioButtonFloat.Checked)
            {
                // Builds a new point from handlePoint, or the origin when there is none.
                if ((object)handlePoint != null)
                    anchorPoint = new On3dPoint(handlePoint);
                else
                    anchorPoint = new On3dPoint();
            }

            RefreshAxisControls(Axis.All);

            if (!_radioButtonFloat.Checked)
                return;

            RhUtil.RhinoApp().ActiveDoc().Redraw();
        }

        public void SelectHandlePointPritatiaGrip(ReadOnlyCollection<MRhinoGripObject> grips, MRhinoGripObject grip)
        {
            // When livePreview is set, only the single grip is used, and earlier picks, the rubber band
            // and the handle reset are left as they were.
            if (livePreview)
            {
                SelectHandlePointGrip(grip);
                return;
            }

            try
            {
                gripRefs.Clear();
                gripPoints.Clear();

                if (gripPreview.IsEnabled())
                {
                    gripPreview.Disable();
                }

                // Only absolute or float mode resets the anchor to the origin; in relative mode
                // without float the previous anchor is kept.
                if (_radioButtonAbsolute.Checked || _radioButtonFloat.Checked)
                {
                    if ((object)anchorPoint == null)
                    {
                        anchorPoint = new On3dPoint();
                    }
                    else
                    {
                        // Zeroing in place keeps the same point object, so any other holder of
                        // anchorPoint also sees the origin.
                        anchorPoint.x = 0;
                        anchorPoint.y = 0;
                        anchorPoint.z = 0;
                    }
                }

                // Stays null when grips is empty, so SetHandlePointAbsolute then receives null.
                On3dPoint lastGripPoint = null;
                foreach (MRhinoGripObject mrhinoGripObject in grips)
                {
                    MRhinoObjRef mRhinoObjRef = new MRhinoObjRef(mrhinoGripObject);
                    this.gripRefs.Add(mRhinoObjRef);
                    // Each pass overwrites this point, so only the last grip sets the handle and
                    // anchor; earlier grips contribute only their references.
                    lastGripPoint = new On3dPoint(((MRhinoPointObject)mrhinoGripObject).Point().point);
                }

                if (_radioButtonRelative.Checked && _radioButtonFloat.Checked)
                {
                    anchorPoint = lastGripPoint;
                }

                SetHandlePointAbsolute(lastGripPoint);
                gripPreview.GripNet = null;

                // Planes are rebuilt only when grips were picked; otherwise planeLists keeps its
                // previous planes.
                if (gripRefs.Count > 0)
                {
                    planeLists = new SliceQuadTriMesh().GetSortedPlanes(GetSectionPlanes());
                    UpdateGripNetRubberBand();
                }

                RhUtil.RhinoApp().ActiveDoc().Redraw();
            }
            catch(Exception ex)
            {
                // Exceptions are written to the console and swallowed, so a failure part way
                // through leaves gripRefs partly filled and no redraw.
                Console.WriteLine("Pick Grip Point Error: {0}", ex.ToString());
            }
        }

        private void SelectHandlePointGrip(MRhinoGripObject grip)
        {
            // A null grip is ignored, with no redraw.
            if (grip == null)
                return;

            On3dPoint on3dPoint = new On3dPoint(((MRhinoPointObject)grip).Point().point);

            // The anchor follows the grip only when both relative and float are checked.
            if (this._radioButtonRelative.Checked && this._radioButtonFloat.Checked)
            {
                this.anchorPoint = on3dPoint;
            }

            this.SetHandlePointAbsolute(on3dPoint);
            RhUtil.RhinoApp().ActiveDoc().Redraw();
        }
    }
}

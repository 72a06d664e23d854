/*
 * A Windows Forms control for moving the selected Rhino objects by a handle point. It shows the
 * handle's position as absolute or anchor-relative values, in Cartesian or polar form.
 * SetHandlePointAbsolute stores the handle and passes it to the point conduit, then
 * RefreshControls pushes handle and anchor values into the numeric boxes. All update methods read
 * the handle through CurrentHandlePoint and the shared anchorPoint, so relative values are
 * differences from that anchor. Every visibility change stops the timer, resets the state and
 * disposes and replaces the three display conduits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Pritatia.Controls;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Pritatia.Forms
{
    public partial class MoveObjectUserControl : UserControl
    {
        private const int LayoutMargin = 40;
        /// <summary>
        /// Object filter passed to the iterator in GetSelectedGrips, narrowing its results beyond
        /// the selected-objects filter.
        /// </summary>
        private const uint GripObjectFilter = 0x4000;
        private PritatiaPlugInData plugInData;
        private IList<IList<IPlane>> planeLists;
        private ICollection<MRhinoObject> moveObjects;
        /// <summary>
        /// The handle as set by SetHandlePointAbsolute; movedHandlePoint starts as the same
        /// reference, and CurrentHandlePoint reads movedHandlePoint first.
        /// </summary>
        private IOn3dPoint handlePoint;
        private IOn3dPoint movedHandlePoint;
        /// <summary>
        /// True only while RefreshControls writes values into the handle and anchor boxes.
        /// </summary>
        private bool updatingControls;
        private List<MoveTarget> moveTargets;
        private List<MoveRecord> moveRecords;
        private IContainer components;
        private RadioButton _radioButtonRelative;
        private RadioButton _radioButtonAbsolute;
        private GroupBox groupBox3;
        private GroupBox CartesianGroup;
        private GroupBox groupBox2;
        private GroupBox groupBox4;
        private RadioButton _radioButtonPolar;
        private RadioButton _radioButtonCartesian;
        private Label _lbX;
        private Label _lbAngle;
        private Label _lbRadius;
        private Label _lbZ;
        private Label _lbY;
        private GroupBox groupBox5;
        private Label _lbAnchorZ;
        private Label _lbAnchorY;
        private Label _lbAnchorX;
        private RadioButton _rbPolarZX;
        private RadioButton _rbPolarYZ;
        private RadioButton _rbPolarXY;
        private Button _buttonAnchor;
        private RadioButton _radioButtonFloat;
        private RadioButton _radioButtonFreeze;
        private Label label1;
        private TextBox _txtNudgeAngle;
        private TextBox _txtNudgeLen;
        private GroupBox groupBox1;
        private Label label2;
        private Button _buttonHandleSelect;
        private NumericUpDownNoMouseWheel _numericUpDownHandleX;
        private NumericUpDownNoMouseWheel _numericUpDownHandleRadius;
        private NumericUpDownNoMouseWheel _numericUpDownHandleAngle;
        private NumericUpDownNoMouseWheel _numericUpDownHandleZ;
        private NumericUpDownNoMouseWheel _numericUpDownHandleY;
        private NumericUpDownNoMouseWheel _numericUpDownAnchorZ;
        private NumericUpDownNoMouseWheel _numericUpDownAnchorY;
        private NumericUpDownNoMouseWheel _numericUpDownAnchorX;
        public ErrorProvider _errorProvider1;
        /// <summary>
        /// Its interval is set from timerInterval in the constructor, and it is stopped on every
        /// visibility change.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Null and excluded objects return silently; otherwise the printed count comes from the
        /// document's current selection, not from any list kept here.
        /// </summary>
        public void AddMoveObject(IRhinoObject rhinoObj)
        {
            if (rhinoObj == null)
            {
                return;
            }
            if (RhinoObjectFilter.IsExcluded(rhinoObj))
            {
                return;
            }
            int count = GetSelectedObjects().Count;
            // Picks the plural wording, e.g. count 1 prints "1 object is selected to move.", while
            // 0 or 3 print "0 objects are..." or "3 objects are...".
            string suffix = count != 1 ? "s are" : " is";
            RhUtil.RhinoApp().Print(count.ToString(Globalization.CurrentCulture) + " object" + suffix + " selected to move.\n");
        }

        /// <summary>
        /// Prints the current selection count, then hides the handle and anchor markers through
        /// ShowPointConduit(false).
        /// </summary>
        public void RemoveAllMoveObjects()
        {
            int count = GetSelectedObjects().Count;
            string suffix = count != 1 ? "s are" : " is";
            RhUtil.RhinoApp().Print(count.ToString(Globalization.CurrentCulture) + " object" + suffix + " selected to move.\n");
            ShowPointConduit(false);
        }

        /// <summary>
        /// Filters its input the same way as AddMoveObject, and the message again reflects the
        /// document's selection at call time.
        /// </summary>
        public void RemoveMoveObject(IRhinoObject rhinoObj)
        {
            if (rhinoObj == null)
            {
                return;
            }
            if (RhinoObjectFilter.IsExcluded(rhinoObj))
            {
                return;
            }
            int count = GetSelectedObjects().Count;
            string suffix = count != 1 ? "s are" : " is";
            RhUtil.RhinoApp().Print(count.ToString(Globalization.CurrentCulture) + " object" + suffix + " selected to move.\n");
        }

        /// <summary>
        /// Enabling or disabling happens only when the state changes, so repeated calls are
        /// harmless; only disabling redraws, so after enabling the caller must redraw to see the
        /// markers.
        /// </summary>
        private void ShowPointConduit(bool show)
        {
            if (show)
            {
                if (!pointConduit.IsEnabled())
                {
                    pointConduit.Enable();
                }
            }
            else if (pointConduit.IsEnabled())
            {
                pointConduit.Disable();
                RhUtil.RhinoApp().ActiveDoc().Redraw();
            }
        }

        /// <summary>
        /// Both grip lists are cleared together; SetHandlePointAbsolute checks gripRefs.Count to
        /// decide whether to enable the grip conduit.
        /// </summary>
        public void ClearGrips()
        {
            gripRefs.Clear();
            gripPoints.Clear();
        }

        private void ResetState()
        {
            // An existing anchor is zeroed in place rather than replaced by a new object.
            if (anchorPoint == null)
            {
                anchorPoint = new On3dPoint();
            }
            else
            {
                anchorPoint.x = 0.0;
                anchorPoint.y = 0.0;
                anchorPoint.z = 0.0;
            }
            handlePoint = null;
            movedHandlePoint = null;
            ClearGrips();
            _radioButtonAbsolute.Checked = true;
            _radioButtonCartesian.Checked = true;
            // CheckedChanged fires only when the value actually changes, so these explicit calls
            // apply the absolute and Cartesian layouts even when those buttons were already
            // checked.
            UpdateAbsoluteMode(_radioButtonAbsolute.Checked);
            UpdateCoordinateMode(_radioButtonCartesian.Checked);
            ShowPointConduit(false);
        }

        /// <summary>
        /// Runs on both show and hide. Each old conduit is disabled, unbound and disposed before
        /// its replacement is created, so none of them keeps drawing afterwards.
        /// </summary>
        private void MoveObjectUserControl_VisibleChanged(object sender, EventArgs e)
        {
            timer.Stop();
            ResetState();
            pointConduit.Disable();
            gripConduit.Disable();
            gripConduit.UnbindAll();
            gripConduit.Dispose();
            gripConduit = new GripDisplayConduit();
            pointConduit.UnbindAll();
            pointConduit.Dispose();
            pointConduit = new PointDisplayConduit();
            selectionConduit.Disable();
            selectionConduit.UnbindAll();
            selectionConduit.Dispose();
            selectionConduit = new SelectionDisplayConduit(this);
        }

        /// <summary>
        /// Same walk as GetSelectedObjects, but grip objects are included. The three query methods
        /// differ only in the iterator settings.
        /// </summary>
        private ICollection<MRhinoObject> GetSelectedObjectsWithGrips()
        {
            MRhinoObjectIterator iterator = new MRhinoObjectIterator(RhUtil.RhinoApp().ActiveDoc(), IRhinoObjectIterator.object_state.normal_objects, IRhinoObjectIterator.object_category.active_objects);
            iterator.EnableSelectedFilter(true);
            iterator.IncludeGrips(true);
            MRhinoObject rhinoObject = iterator.First();
            List<MRhinoObject> list = new List<MRhinoObject>();
            while (rhinoObject != null)
            {
                list.Add(rhinoObject);
                rhinoObject = iterator.Next();
            }
            return list;
        }

        /// <summary>
        /// Collects selected, normal, active objects from the active document without grips. It
        /// returns an empty list, not null, when nothing is selected.
        /// </summary>
        private ICollection<MRhinoObject> GetSelectedObjects()
        {
            MRhinoObjectIterator iterator = new MRhinoObjectIterator(RhUtil.RhinoApp().ActiveDoc(), IRhinoObjectIterator.object_state.normal_objects, IRhinoObjectIterator.object_category.active_objects);
            iterator.EnableSelectedFilter(true);
            MRhinoObject rhinoObject = iterator.First();
            List<MRhinoObject> list = new List<MRhinoObject>();
            while (rhinoObject != null)
            {
                list.Add(rhinoObject);
                rhinoObject = iterator.Next();
            }
            return list;
        }

        /// <summary>
        /// Adds grips to the walk and then applies GripObjectFilter as the object filter.
        /// </summary>
        private ICollection<MRhinoObject> GetSelectedGrips()
        {
            MRhinoObjectIterator iterator = new MRhinoObjectIterator(RhUtil.RhinoApp().ActiveDoc(), IRhinoObjectIterator.object_state.normal_objects, IRhinoObjectIterator.object_category.active_objects);
            iterator.EnableSelectedFilter(true);
            iterator.IncludeGrips(true);
            iterator.SetObjectFilter(GripObjectFilter);
            MRhinoObject rhinoObject = iterator.First();
            List<MRhinoObject> list = new List<MRhinoObject>();
            while (rhinoObject != null)
            {
                list.Add(rhinoObject);
                rhinoObject = iterator.Next();
            }
            return list;
        }

        /// <summary>
        /// While true, SetHandlePointAbsolute leaves the grip conduit disabled even when grips are
        /// collected.
        /// </summary>
        private bool gripsHidden = true;
        /// <summary>
        /// Timer interval in milliseconds, so one second.
        /// </summary>
        private int timerInterval = 1000;
        private GripDisplayConduit gripConduit = new GripDisplayConduit();
        private PointDisplayConduit pointConduit = new PointDisplayConduit();
        private OnXform transform = new OnXform();
        /// <summary>
        /// Default increment for the length boxes; nudgeAngle is the increment for the angle box,
        /// which is in degrees.
        /// </summary>
        private double nudgeLength = 0.2;
        private double nudgeAngle = 0.2;
        /// <summary>
        /// The origin the relative values are measured from; absolute mode keeps it at 0,0,0.
        /// </summary>
        private On3dPoint anchorPoint = new On3dPoint();
        private List<MRhinoObjRef> gripRefs = new List<MRhinoObjRef>();
        private IList<IOn3dPoint> gripPoints = new List<IOn3dPoint>();
        private MoveObjectHelper moveHelper = new MoveObjectHelper();
        private SelectionDisplayConduit selectionConduit = new SelectionDisplayConduit();

        public MoveObjectUserControl(PritatiaPlugInData myPlugIn)
        {
            // Must run first, because every control used below is created here.
            InitializeComponent();
            selectionConduit.SetOwner(this);
            plugInData = myPlugIn;
            timer.Interval = timerInterval;
            // Bounds for the length boxes; the angle box gets ±360 instead. SetHandlePointAbsolute
            // passes raw coordinates into these boxes, and a coordinate beyond these bounds makes
            // setting Value throw.
            double min = -1E+10;
            double max = 1E+10;
            // Runs before the setup calls below, which read nudgeLength and nudgeAngle as the box
            // increments.
            InitializeNudgeValues();
            SetupNumericUpDown(_numericUpDownHandleX, min, max, nudgeLength);
            SetupNumericUpDown(_numericUpDownHandleY, min, max, nudgeLength);
            SetupNumericUpDown(_numericUpDownHandleZ, min, max, nudgeLength);
            SetupNumericUpDown(_numericUpDownAnchorX, min, max, nudgeLength);
            SetupNumericUpDown(_numericUpDownAnchorY, min, max, nudgeLength);
            SetupNumericUpDown(_numericUpDownAnchorZ, min, max, nudgeLength);
            SetupNumericUpDown(_numericUpDownHandleAngle, -360.0, 360.0, nudgeAngle);
            SetupNumericUpDown(_numericUpDownHandleRadius, min, max, nudgeLength);
            _txtNudgeAngle.Text = nudgeAngle.ToString(Globalization.CurrentCulture);
            _txtNudgeLen.Text = nudgeLength.ToString(Globalization.CurrentCulture);
            // Applies the enabled states that match the designer's initial radio selections.
            UpdateAbsoluteMode(_radioButtonAbsolute.Checked);
            UpdateCoordinateMode(_radioButtonCartesian.Checked);
        }

        public void SetHandlePointAbsolute(On3dPoint point)
        {
            // The grip conduit is enabled only when grips are collected, it is not already on, and
            // grips are not hidden.
            if (gripRefs.Count > 0 && !gripConduit.IsEnabled() && !gripsHidden)
            {
                gripConduit.Enable();
            }
            pointConduit.SetHandlePoint(point);
            handlePoint = point;
            // Both fields hold the same point, so the moved position equals the picked one until
            // movedHandlePoint is replaced.
            movedHandlePoint = handlePoint;
            RefreshControls(Coordinate.All);
        }

        /// <summary>
        /// Raises updatingControls around the writes into the handle and anchor boxes, then turns
        /// the point markers on. It does not redraw.
        /// </summary>
        private void RefreshControls(Coordinate coordinate)
        {
            updatingControls = true;
            UpdateHandleControls(Coordinate.All);
            UpdateAnchorControls();
            ShowPointConduit(true);
            updatingControls = false;
        }

        /// <summary>
        /// In absolute mode the boxes show zero and the conduit gets a null anchor. In relative
        /// mode they show anchorPoint, which is also passed to the conduit.
        /// </summary>
        private void UpdateAnchorControls()
        {
            IOn3dPoint anchor = null;
            if (_radioButtonAbsolute.Checked)
            {
                _numericUpDownAnchorX.Value = decimal.Zero;
                _numericUpDownAnchorY.Value = decimal.Zero;
                _numericUpDownAnchorZ.Value = decimal.Zero;
            }
            else
            {
                if (anchorPoint == null)
                {
                    anchorPoint = new On3dPoint();
                }
                _numericUpDownAnchorX.Value = new decimal(anchorPoint.x);
                _numericUpDownAnchorY.Value = new decimal(anchorPoint.y);
                _numericUpDownAnchorZ.Value = new decimal(anchorPoint.z);
                anchor = anchorPoint;
            }
            pointConduit.SetAnchorPoint(anchor);
        }

        /// <summary>
        /// Returns a new point built from the moved handle, or else the original handle, so callers
        /// cannot alter either field through it; null when neither is set.
        /// </summary>
        private On3dPoint CurrentHandlePoint
        {
            get
            {
                if (movedHandlePoint != null)
                {
                    return new On3dPoint(movedHandlePoint);
                }
                if (handlePoint != null)
                {
                    return new On3dPoint(handlePoint);
                }
                return null;
            }
        }

        /// <summary>
        /// With no handle it prints a prompt and leaves the boxes unchanged. Polar values are
        /// refreshed first.
        /// </summary>
        private void UpdateHandleControls(Coordinate coordinate)
        {
            On3dPoint point = CurrentHandlePoint;
            if (point == null)
            {
                RhUtil.RhinoApp().Print("Please select a handle point.\n");
                return;
            }
            UpdatePolarControls();
            if (_radioButtonAbsolute.Checked)
            {
                // Coordinate.X, Y or Z writes one box; any other value falls through and writes
                // all three.
                switch (coordinate)
                {
                    case Coordinate.X:
                        _numericUpDownHandleX.Value = new decimal(point.x);
                        return;
                    case Coordinate.Y:
                        _numericUpDownHandleY.Value = new decimal(point.y);
                        return;
                    case Coordinate.Z:
                        _numericUpDownHandleZ.Value = new decimal(point.z);
                        return;
                }
                _numericUpDownHandleX.Value = new decimal(point.x);
                _numericUpDownHandleY.Value = new decimal(point.y);
                _numericUpDownHandleZ.Value = new decimal(point.z);
                return;
            }
            if (anchorPoint == null)
            {
                anchorPoint = new On3dPoint();
            }
            // Relative values are handle minus anchor, e.g. handle (5,2,1) and anchor (1,1,1) give
            // 4, 1 and 0.
            switch (coordinate)
            {
                case Coordinate.X:
                    _numericUpDownHandleX.Value = new decimal(point.x - anchorPoint.x);
                    return;
                case Coordinate.Y:
                    _numericUpDownHandleY.Value = new decimal(point.y - anchorPoint.y);
                    return;
                case Coordinate.Z:
                    _numericUpDownHandleZ.Value = new decimal(point.z - anchorPoint.z);
                    return;
            }
            _numericUpDownHandleX.Value = new decimal(point.x - anchorPoint.x);
            _numericUpDownHandleY.Value = new decimal(point.y - anchorPoint.y);
            _numericUpDownHandleZ.Value = new decimal(point.z - anchorPoint.z);
        }

        /// <summary>
        /// Does nothing in Cartesian mode or when there is no handle. Otherwise it passes absolute
        /// coordinates, or offsets from the anchor, to SetPolarValues.
        /// </summary>
        private void UpdatePolarControls()
        {
            On3dPoint point = CurrentHandlePoint;
            if (_radioButtonCartesian.Checked)
            {
                return;
            }
            if (point == null)
            {
                return;
            }
            if (_radioButtonAbsolute.Checked)
            {
                SetPolarValues(point.x, point.y, point.z);
                return;
            }
            if (anchorPoint == null)
            {
                anchorPoint = new On3dPoint();
            }
            double dx = point.x - anchorPoint.x;
            double dy = point.y - anchorPoint.y;
            double dz = point.z - anchorPoint.z;
            SetPolarValues(dx, dy, dz);
        }

        /// <summary>
        /// Disables all three Cartesian boxes, then re-enables only the one for the axis outside
        /// the chosen plane.
        /// </summary>
        private void SetPolarValues(double x, double y, double z)
        {
            _numericUpDownHandleX.Enabled = false;
            _numericUpDownHandleY.Enabled = false;
            _numericUpDownHandleZ.Enabled = false;
            double radius = 0.0;
            double angle = 0.0;
            if (_rbPolarXY.Checked)
            {
                _numericUpDownHandleZ.Enabled = true;
                radius = Math.Sqrt(x * x + y * y);
                // Example in the XY plane: x=3 and y=4 give radius 5 and angle atan2(4,3), about
                // 53.13 degrees. Atan2 results lie in -180..180 degrees, inside the angle box's
                // ±360 range.
                angle = Math.Atan2(y, x) * 180.0 / Math.PI;
            }
            else if (_rbPolarYZ.Checked)
            {
                _numericUpDownHandleX.Enabled = true;
                radius = Math.Sqrt(y * y + z * z);
                angle = Math.Atan2(z, y) * 180.0 / Math.PI;
            }
            else
            {
                // The remaining case is the ZX plane, with angle atan2(z, x) measured from the x
                // axis.
                _numericUpDownHandleY.Enabled = true;
                radius = Math.Sqrt(x * x + z * z);
                angle = Math.Atan2(z, x) * 180.0 / Math.PI;
            }
            _numericUpDownHandleAngle.Value = new decimal(angle);
            _numericUpDownHandleRadius.Value = new decimal(radius);
        }

        /// <summary>
        /// CheckedChanged fires both when this button is checked and when it is unchecked, so this
        /// handler runs on every switch between absolute and relative mode.
        /// </summary>
        private void _radioButtonAbsolute_CheckedChanged(object sender, EventArgs e)
        {
            // The handle is captured before the mode changes, for use as a floating anchor.
            On3dPoint point = CurrentHandlePoint;
            UpdateAbsoluteMode(_radioButtonAbsolute.Checked);
            if (_radioButtonAbsolute.Checked)
            {
                if (anchorPoint == null)
                {
                    anchorPoint = new On3dPoint();
                }
                else
                {
                    anchorPoint.x = 0.0;
                    anchorPoint.y = 0.0;
                    anchorPoint.z = 0.0;
                }
                pointConduit.SetAnchorEnabled(false);
            }
            else
            {
                // When the float option is on and a handle exists, the anchor jumps to the handle,
                // so relative values start at 0,0,0. Otherwise the anchor keeps its value, which
                // is the origin after absolute mode.
                if (_radioButtonFloat.Checked && point != null)
                {
                    anchorPoint.x = point.x;
                    anchorPoint.y = point.y;
                    anchorPoint.z = point.z;
                }
                pointConduit.SetAnchorEnabled(true);
                pointConduit.SetAnchorPoint(anchorPoint);
                // If the conduit holds no anchor after the update, the anchor marker is turned
                // back off.
                if (pointConduit.GetAnchorPoint() == null)
                {
                    pointConduit.SetAnchorEnabled(false);
                }
            }
            // Rewrites the boxes for the new mode, then redraws because ShowPointConduit does not
            // redraw when enabling.
            RefreshControls(Coordinate.All);
            RhUtil.RhinoApp().ActiveDoc().Redraw();
        }
    }
}

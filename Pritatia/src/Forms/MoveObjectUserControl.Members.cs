using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Geometry;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>
    /// The names the move panel's other parts use for its state and steps, joined to the fields
    /// and methods of MoveObjectUserControl.cs that hold and do the same things.
    /// </summary>
    public partial class MoveObjectUserControl
    {
        /// <summary>Length of the dynamic handle, in pixels.</summary>
        public const int DYN_HANDLE_LEN = 40;

        /// <summary>Size of the handle markers, in pixels.</summary>
        private static int int_1 = 30;

        /// <summary>True moves on the timer with a live preview rather than at once.</summary>
        private bool bool_0;

        /// <summary>The nudge step last applied to the spinners.</summary>
        private double double_0;

        private readonly HandleMarkerConduit class10_0 = new HandleMarkerConduit();
        private readonly GripPreviewConduit class11_0 = new GripPreviewConduit();
        private MovePreviewConduit class14;
        private readonly SectionSegmentConduit bc_0 = new SectionSegmentConduit();
        private List<MovedGrip> list_1;
        private List<MovedGripOwner> list_2;

        private PritatiaPlugInData pritatiaPlugInData_0 { get { return plugInData; } set { plugInData = value; } }
        private IList<IList<IPlane>> ilist_0 { get { return planeLists; } set { planeLists = value; } }
        private ICollection<MRhinoObject> icollection_0 { get { return moveObjects; } set { moveObjects = value; } }
        private IOn3dPoint ion3dPoint_0 { get { return handlePoint; } set { handlePoint = value; } }
        private IOn3dPoint ion3dPoint_1 { get { return movedHandlePoint; } set { movedHandlePoint = value; } }
        private System.Windows.Forms.Timer timer_0 { get { return timer; } }
        private System.Windows.Forms.Timer timer1 { get { return timer; } set { timer = value; } }
        private int int_0 { get { return timerInterval; } set { timerInterval = value; } }
        private On3dPoint on3dPoint_0 { get { return anchorPoint; } set { anchorPoint = value; } }
        private List<MRhinoObjRef> list_0 { get { return gripRefs; } }
        private IList<IOn3dPoint> ilist_1 { get { return gripPoints; } }
        private OnXform onXform_0 { get { return transform; } }
        private IContainer icontainer_0 { get { return components; } }
        private bool bool_1 { get { return updatingControls; } set { updatingControls = value; } }
        private double double_1 { get { return nudgeAngle; } }
        private MovePreviewConduit class14_0 { get { return class14 ?? (class14 = new MovePreviewConduit(this)); } }

        private void UpdateAbsoluteMode(bool isAbsolute) { method_10(isAbsolute); }
        private void UpdateCoordinateMode(bool isCartesian) { method_11(isCartesian); }
        private void SetupNumericUpDown(System.Windows.Forms.NumericUpDown numericUpDown, double minimum, double maximum, double increment) { method_12(numericUpDown, minimum, maximum, increment); }
        private void InitializeNudgeValues() { method_14(); }
        private void method_0(bool show) { ShowPointConduit(show); }
        private ICollection<MRhinoObject> method_3() { return GetSelectedObjects(); }
        private ICollection<MRhinoObject> method_4() { return GetSelectedGrips(); }
        private void method_20(bool preview) { ApplyGripMoves(preview); }
        private IList<IPlane> method_22() { return GetSectionPlanes(); }
        private void method_23(ICollection<MRhinoObject> objects, double dx, double dy, double dz) { TranslateObjects(objects, dx, dy, dz); }
        private void method_26(bool updatePreview) { UpdateMovePreview(updatePreview); }
        private void method_27(MRhinoDisplayPipeline pipeline) { DrawMovePreview(pipeline); }
        private void method_28() { ChangeOrMove(); }
        private void method_29() { ApplyMove(); }
        private void timer1_Tick(object sender, System.EventArgs e) { timer_0_Tick(sender, e); }

        /// <summary>Refreshes the controls for one axis (X, Y or Z) or all (All).</summary>
        private void method_5(Axis axis)
        {
            switch (axis)
            {
                case Axis.X: RefreshControls(Coordinate.X); break;
                case Axis.Y: RefreshControls(Coordinate.Y); break;
                case Axis.Z: RefreshControls(Coordinate.Z); break;
                default: RefreshControls(Coordinate.All); break;
            }
        }

        /// <summary>The handle (reference) and moved-handle (target) markers with their axis lines.</summary>
        private partial class HandleMarkerConduit
        {
            private IOn3dPoint referencePoint;
            private IOn3dPoint targetPoint;
            private bool targetShown;
            private readonly OnColor xAxisColor = new OnColor(255, 0, 0);
            private readonly OnColor yAxisColor = new OnColor(0, 160, 0);
            private readonly OnColor zAxisColor = new OnColor(0, 0, 255);

            public HandleMarkerConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
            {
            }

            /// <summary>Shows or hides the target marker; showing turns the conduit on.</summary>
            public void ShowTarget(bool showTarget)
            {
                targetShown = showTarget;
                if (showTarget && !IsEnabled())
                    Enable();
            }
        }
    }
}

using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Geometry;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>
    /// The move panel's marker sizes, preview state and the conduits that draw its handle,
    /// grip and section previews.
    /// </summary>
    public partial class MoveObjectUserControl
    {
        /// <summary>Length of the dynamic handle, in pixels.</summary>
        public const int DYN_HANDLE_LEN = 40;

        /// <summary>Size of the handle markers, in pixels.</summary>
        private static int handleMarkerPixels = 30;

        /// <summary>True moves on the timer with a live preview rather than at once.</summary>
        private bool livePreview;

        /// <summary>The nudge step last applied to the spinners.</summary>
        private double appliedNudgeStep;

        private readonly HandleMarkerConduit handleMarker = new HandleMarkerConduit();
        private readonly GripPreviewConduit gripPreview = new GripPreviewConduit();
        private MovePreviewConduit previewConduit;
        private readonly SectionSegmentConduit sectionConduit = new SectionSegmentConduit();
        private List<MovedGrip> movedGrips;
        private List<MovedGripOwner> movedGripOwners;

        private MovePreviewConduit PreviewConduit { get { return previewConduit ?? (previewConduit = new MovePreviewConduit(this)); } }

        /// <summary>Refreshes the controls for one axis (X, Y or Z) or all (All).</summary>
        private void RefreshAxisControls(Axis axis)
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

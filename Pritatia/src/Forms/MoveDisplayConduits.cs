using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>Draws section segments (start point to end point), one dictionary per section.</summary>
    public class SectionSegmentConduit : MRhinoDisplayConduit
    {
        /// <summary>The segments drawn; null draws none.</summary>
        public IList<IDictionary<IPoint3d, IPoint3d>> Segments;

        /// <summary>
        /// Draws only in the overlay channel.
        /// </summary>
        public SectionSegmentConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
        {
        }

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
        {
            // Read once into a local, so replacing Segments during a draw does not affect this
            // pass. A dictionary holds one segment per start point.
            IList<IDictionary<IPoint3d, IPoint3d>> segments = Segments;
            if (segments == null)
                return true;
            foreach (IDictionary<IPoint3d, IPoint3d> section in segments)
                foreach (KeyValuePair<IPoint3d, IPoint3d> segment in section)
                    pipeline.DrawLine(new On3dPoint(segment.Key.X, segment.Key.Y, segment.Key.Z), new On3dPoint(segment.Value.X, segment.Value.Y, segment.Value.Z));
            return true;
        }
    }

    /// <summary>Draws the move handle and, when enabled, the anchor point.</summary>
    public class PointDisplayConduit : MRhinoDisplayConduit
    {
        private IOn3dPoint handle;
        private IOn3dPoint anchor;
        private bool anchorEnabled;
        private readonly uint handleColor = (uint)new OnColor(255, 128, 0);
        private readonly uint anchorColor = (uint)new OnColor(0, 128, 255);

        public PointDisplayConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
        {
        }

        /// <summary>
        /// The point is copied, so later changes to the caller's point do not move the drawn
        /// handle. Null clears it.
        /// </summary>
        public void SetHandlePoint(IOn3dPoint point) { handle = point == null ? null : new On3dPoint(point); }

        public void SetAnchorPoint(IOn3dPoint point) { anchor = point == null ? null : new On3dPoint(point); }

        public IOn3dPoint GetAnchorPoint() { return anchor; }

        public void SetAnchorEnabled(bool enabled) { anchorEnabled = enabled; }

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
        {
            if (handle != null)
                pipeline.DrawPoint(handle, 5, 0, handleColor);
            // The anchor and its line to the handle are drawn only while enabled. The line also
            // needs a handle.
            if (anchorEnabled && anchor != null)
            {
                pipeline.DrawPoint(anchor, 5, 0, anchorColor);
                if (handle != null)
                    pipeline.DrawLine(anchor, handle, anchorColor);
            }
            return true;
        }
    }

    /// <summary>Marks the selected control points (the ones a move takes along).</summary>
    public class GripDisplayConduit : MRhinoDisplayConduit
    {
        private const uint GripObjectFilter = 0x4000;

        public GripDisplayConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
        {
        }

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            if (doc == null)
                return true;
            // The colour is read from the application settings on every pass, so it follows
            // changes to the selected-object colour.
            uint color = (uint)RhUtil.RhinoApp().AppSettings().AppearanceSettings().SelectedObjectColor();
            MRhinoObjectIterator iterator = new MRhinoObjectIterator(doc, IRhinoObjectIterator.object_state.normal_objects, IRhinoObjectIterator.object_category.active_objects);
            iterator.EnableSelectedFilter(true);
            iterator.IncludeGrips(true);
            iterator.SetObjectFilter(GripObjectFilter);
            for (MRhinoObject o = iterator.First(); o != null; o = iterator.Next())
            {
                // Anything the iterator yields that is not a grip is skipped.
                MRhinoGripObject grip = o as MRhinoGripObject;
                if (grip != null)
                    pipeline.DrawPoint(grip.GripLocation(), 4, 0, color);
            }
            return true;
        }
    }

    /// <summary>The move panel's selection conduit; it knows the panel it belongs to.</summary>
    public class SelectionDisplayConduit : MRhinoDisplayConduit
    {
        private MoveObjectUserControl owner;

        public SelectionDisplayConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor so the overlay channel is still set.
        /// </summary>
        public SelectionDisplayConduit(MoveObjectUserControl owner) : this()
        {
            this.owner = owner;
        }

        public void SetOwner(MoveObjectUserControl owner)
        {
            this.owner = owner;
        }
    }
}

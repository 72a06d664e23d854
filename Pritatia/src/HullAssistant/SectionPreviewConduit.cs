using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Draws section previews: either line segments (start point to end point) from mesh
    /// sections, or coloured section curves.
    /// </summary>
    public class SectionPreviewConduit : MRhinoDisplayConduit
    {
        public SectionPreviewConduit(uint channels) : base(new MSupportChannels(channels))
        {
            Color = new OnColor(0, 0, 0);
        }

        /// <summary>Colour of the segments.</summary>
        public OnColor Color { get; set; }

        /// <summary>Per section, its segments keyed by start point; null draws none.</summary>
        public IList<IDictionary<IPoint3d, IPoint3d>> Segments { get; set; }

        /// <summary>Section curves with their colours; null draws none.</summary>
        public IList<Tuple<OnCurve, OnColor>> Curves { get; set; }

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
        {
            IList<IDictionary<IPoint3d, IPoint3d>> segments = Segments;
            if (segments != null)
            {
                uint color = (uint)Color;
                foreach (IDictionary<IPoint3d, IPoint3d> section in segments)
                {
                    foreach (KeyValuePair<IPoint3d, IPoint3d> segment in section)
                        pipeline.DrawLine(new On3dPoint(segment.Key.X, segment.Key.Y, segment.Key.Z), new On3dPoint(segment.Value.X, segment.Value.Y, segment.Value.Z), color);
                }
            }
            IList<Tuple<OnCurve, OnColor>> curves = Curves;
            if (curves != null)
            {
                foreach (Tuple<OnCurve, OnColor> curve in curves)
                    pipeline.DrawCurve(curve.Item1, (uint)curve.Item2, 1);
            }
            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Draws the real-time sections of the hull being edited: either the slicer's segments (start
    /// point to end point) or section curves, each with its section's colour.
    /// </summary>
    public class ConduitClass : MRhinoDisplayConduit
    {
        /// <summary>Segments from the mesh slicer, start to end; drawn when set.</summary>
        public IDictionary<Point3DVal, Point3DVal> m_IListOfPointArray;

        /// <summary>Section curves with their colours; drawn when set.</summary>
        public List<Tuple<OnCurve, OnColor>> m_SectionList;

        public ConduitClass()
            : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
        {
        }

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
        {
            if (pipeline == null)
                return true;
            IDictionary<Point3DVal, Point3DVal> segments = m_IListOfPointArray;
            if (segments != null)
            {
                foreach (KeyValuePair<Point3DVal, Point3DVal> segment in segments)
                    pipeline.DrawLine(new On3dPoint(segment.Key.X, segment.Key.Y, segment.Key.Z), new On3dPoint(segment.Value.X, segment.Value.Y, segment.Value.Z));
            }
            List<Tuple<OnCurve, OnColor>> curves = m_SectionList;
            if (curves != null)
            {
                foreach (Tuple<OnCurve, OnColor> item in curves)
                {
                    if (item.Item1 == null)
                        continue;
                    OnColor color = item.Item2 ?? new OnColor(0, 0, 0);
                    uint packed = (uint)(color.Red() | (color.Green() << 8) | (color.Blue() << 16));
                    pipeline.DrawCurve(item.Item1, packed, 1);
                }
            }
            return true;
        }
    }
}

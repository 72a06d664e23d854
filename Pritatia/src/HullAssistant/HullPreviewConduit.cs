using System;
using System.Collections.Generic;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.HullAssistant
{
    /// <summary>
    /// Draws a hull assistant's preview geometry: surfaces as wires or shaded, optionally with their
    /// control nets.
    /// </summary>
    public class HullPreviewConduit : MRhinoDisplayConduit
    {
        public HullPreviewConduit() : base(new MSupportChannels(MSupportChannels.SC_CALCBOUNDINGBOX | MSupportChannels.SC_DRAWOVERLAY))
        {
            // The list is created once; callers fill and clear it rather than replace it.
            Geometry = new List<IOnGeometry>();
            Density = 1;
        }

        /// <summary>The geometry drawn.</summary>
        public List<IOnGeometry> Geometry { get; private set; }

        /// <summary>Wire density of surfaces.</summary>
        public int Density { get; set; }

        /// <summary>True also draws the control nets.</summary>
        public bool ShowNet { get; set; }

        /// <summary>True draws wires only.</summary>
        public bool Wireframe { get; set; }

        private readonly OnColor Color = new OnColor(0, 0, 0);

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint current_channel, ref bool termination_flag)
        {
            uint color = (uint)Color;
            foreach (IOnGeometry item in Geometry)
            {
                // Breps are tested first; other surfaces are drawn through their brep form, curves
                // one pixel wide. Any other type gets no wire.
                if (item is IOnBrep)
                    pipeline.DrawBrep((IOnBrep)item, color, Density);
                else if (item is IOnSurface && item.HasBrepForm())
                    pipeline.DrawBrep(item.BrepForm(), color, Density);
                else if (item is IOnCurve)
                    pipeline.DrawCurve((IOnCurve)item, color, 1);

                OnNurbsSurface surface = item as OnNurbsSurface;
                // Nets are drawn only for NURBS surfaces, not for breps, and in addition to the
                // wire.
                if (ShowNet && surface != null)
                    DrawNet(pipeline, surface, color);
            }
            return true;
        }

        private static void DrawNet(MRhinoDisplayPipeline pipeline, OnNurbsSurface surface, uint color)
        {
            int nu = surface.CVCount(0), nv = surface.CVCount(1);
            for (int i = 0; i < nu; i++)
            {
                for (int j = 0; j < nv; j++)
                {
                    pipeline.DrawPoint(surface.CV(i, j), 3, 0, color);
                    if (i + 1 < nu)
                        pipeline.DrawLine(surface.CV(i, j), surface.CV(i + 1, j), color);
                    if (j + 1 < nv)
                        pipeline.DrawLine(surface.CV(i, j), surface.CV(i, j + 1), color);
                }
            }
        }
    }
}

using System;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>
    /// Makes one corner of a NURBS surface twist-free: the control point diagonal to the corner is
    /// moved into the plane of the two corner edges (P11 = P10 + P01 - P00), so the surfaces that
    /// meet there share one tangent plane at the corner. The corner is the one nearest a picked point.
    /// </summary>
    public class RhinoCornerWrap
    {
        private readonly IRhinoCommandContext context;

        public RhinoCornerWrap(IRhinoCommandContext context)
        {
            this.context = context;
        }

        public IRhinoCommand.result CommandHandler(MRhinoObjRef objRef)
        {
            OnSurface surface = objRef == null ? null : objRef.Surface();
            OnNurbsSurface nurbs = surface == null ? null : surface.NurbsSurface();
            if (nurbs == null)
            {
                RhUtil.RhinoApp().Print("The selected object has no NURBS surface.\n");
                return IRhinoCommand.result.failure;
            }
            if (nurbs.CVCount(0) < 3 || nurbs.CVCount(1) < 3)
            {
                RhUtil.RhinoApp().Print("The surface needs at least three control points each way to wrap a corner.\n");
                return IRhinoCommand.result.failure;
            }

            MRhinoGetPoint getPoint = new MRhinoGetPoint();
            getPoint.SetCommandPrompt("Pick near the corner to wrap");
            if (getPoint.GetPoint() != IRhinoGet.result.point)
                return IRhinoCommand.result.cancel;
            On3dPoint picked = getPoint.Point();

            int nu = nurbs.CVCount(0) - 1, nv = nurbs.CVCount(1) - 1;
            int ci = 0, cj = 0;
            double best = double.MaxValue;
            foreach (int i in new[] { 0, nu })
            {
                foreach (int j in new[] { 0, nv })
                {
                    double d = nurbs.CV(i, j).DistanceTo(picked);
                    if (d < best)
                    {
                        best = d;
                        ci = i;
                        cj = j;
                    }
                }
            }
            int di = ci == 0 ? 1 : ci - 1, dj = cj == 0 ? 1 : cj - 1;
            On3dPoint p00 = nurbs.CV(ci, cj), p10 = nurbs.CV(di, cj), p01 = nurbs.CV(ci, dj);
            nurbs.SetCV(di, dj, new On3dPoint(p10.x + p01.x - p00.x, p10.y + p01.y - p00.y, p10.z + p01.z - p00.z));

            OnBrep brep = new OnBrep();
            brep.Create(nurbs);
            if (context.m_doc.ReplaceObject(objRef, brep) == null)
                return IRhinoCommand.result.failure;
            context.m_doc.Redraw();
            return IRhinoCommand.result.success;
        }
    }
}

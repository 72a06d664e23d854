using System;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>
    /// Point pick for the second point of a projection line: from the base point to the picked
    /// point gives the direction the points move in; they land on the plane through the reference
    /// line that contains the viewport's viewing direction, so they line up with it in that view.
    /// </summary>
    public class GetProjectionPoint : MRhinoGetPoint
    {
        private readonly IRhinoCommandContext context;
        private OnLine referenceLine;
        private MRhinoXformObjectList highlighted;
        private On3dPoint startPoint;
        private OnLine projectionLine;
        private OnPlane projectionPlane;

        public GetProjectionPoint(IRhinoCommandContext context)
        {
            this.context = context;
        }

        /// <summary>The line the points are straightened to, and the points shown while picking.</summary>
        public void SetReferenceLine(OnLine line, MRhinoXformObjectList objects)
        {
            referenceLine = line == null ? null : new OnLine(line.from, line.to);
            highlighted = objects;
        }

        public void SetStartPoint(IOn3dPoint point)
        {
            startPoint = new On3dPoint(point);
        }

        /// <summary>
        /// Builds the projection line (start point to end) and plane for the viewport; false when
        /// the two points coincide or no reference line is set.
        /// </summary>
        public bool ResolveProjection(MRhinoViewport viewport, IOn3dPoint end)
        {
            projectionLine = null;
            projectionPlane = null;
            if (referenceLine == null || startPoint == null || end == null || startPoint.DistanceTo(end) <= 0)
                return false;
            projectionLine = new OnLine(startPoint, end);

            On3dVector view = viewport == null ? new On3dVector(0, 0, 1) : viewport.ConstructionPlane().m_plane.Normal();
            On3dVector along = referenceLine.Direction();
            On3dVector normal = Cross(along, view);
            if (!normal.Unitize())
            {
                // Looking straight down the line: use the plane through it square to the move.
                normal = Cross(along, Cross(projectionLine.Direction(), along));
                if (!normal.Unitize())
                    return true;
            }
            projectionPlane = new OnPlane(referenceLine.from, normal);
            return true;
        }

        /// <summary>True when points moved along the projection line meet the projection plane.</summary>
        public bool HasProjection()
        {
            if (projectionLine == null || projectionPlane == null)
                return false;
            On3dVector d = projectionLine.Direction();
            d.Unitize();
            On3dVector n = projectionPlane.Normal();
            return Math.Abs(d.x * n.x + d.y * n.y + d.z * n.z) > 1e-8;
        }

        public IOnLine ProjectionLine()
        {
            return projectionLine;
        }

        public OnPlane ProjectionPlane()
        {
            return projectionPlane;
        }

        private static On3dVector Cross(On3dVector a, On3dVector b)
        {
            return new On3dVector(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }
}

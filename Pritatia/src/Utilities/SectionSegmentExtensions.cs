using System.Collections.Generic;
using FenleLio.Geometry;

namespace Pritatia.Utilities
{
    /// <summary>Plane sections of meshes given as points and face loops, as line segments.</summary>
    public static class SectionSegmentExtensions
    {
        /// <summary>
        /// One dictionary per plane: for each face the plane crosses, the segment from where it
        /// enters the face to where it leaves, keyed by the start point.
        /// </summary>
        public static IList<IDictionary<IPoint3d, IPoint3d>> GetAllSectionSegment(this SliceQuadTriMesh slicer, List<IList<int>> faceLoops, IPoint3d[] points, IList<IList<IPlane>> sortedPlanes)
        {
            // The result is filled in plane order, so its index is the plane's position once the
            // groups are joined, not the group's index.
            List<IDictionary<IPoint3d, IPoint3d>> sections = new List<IDictionary<IPoint3d, IPoint3d>>();
            if (sortedPlanes == null)
                return sections;
            foreach (IList<IPlane> group in sortedPlanes)
                foreach (IPlane plane in group)
                    sections.Add(Section(faceLoops, points, plane));
            return sections;
        }

        private static IDictionary<IPoint3d, IPoint3d> Section(List<IList<int>> faceLoops, IPoint3d[] points, IPlane plane)
        {
            double a, b, c, d;
            plane.Equation(out a, out b, out c, out d);
            Dictionary<IPoint3d, IPoint3d> segments = new Dictionary<IPoint3d, IPoint3d>();
            foreach (IList<int> loop in faceLoops)
            {
                List<IPoint3d> crossings = new List<IPoint3d>(2);
                // Each face is taken to cross the plane at most twice, so scanning stops after the
                // second crossing.
                for (int k = 0; k < loop.Count && crossings.Count < 2; k++)
                {
                    IPoint3d p = points[loop[k]], q = points[loop[(k + 1) % loop.Count]];
                    // A repeated index is a collapsed edge, as when a quad holds a triangle, and
                    // is skipped.
                    if (loop[k] == loop[(k + 1) % loop.Count])
                        continue;
                    double dp = a * p.X + b * p.Y + c * p.Z + d;
                    double dq = a * q.X + b * q.Y + c * q.Z + d;
                    // Edges wholly on one side are skipped. The dp == dq test also skips an edge
                    // lying in the plane and avoids a zero divisor below.
                    if ((dp > 0 && dq > 0) || (dp < 0 && dq < 0) || dp == dq)
                        continue;
                    // A vertex on the plane ends one edge and starts the next. Counting it only
                    // where it starts (dp == 0, so t = 0) records it once.
                    if (dq == 0)
                        continue;
                    // Interpolates the signed distances: dp = 2 and dq = -1 give t = 2 / 3, two
                    // thirds of the way from p to q.
                    double t = dp / (dp - dq);
                    crossings.Add(new Point3d(p.X + t * (q.X - p.X), p.Y + t * (q.Y - p.Y), p.Z + t * (q.Z - p.Z)));
                }
                // A face with fewer than two crossings adds nothing. If the entry point is already
                // a key, the first face keeps it.
                if (crossings.Count == 2 && !segments.ContainsKey(crossings[0]))
                    segments.Add(crossings[0], crossings[1]);
            }
            return segments;
        }
    }
}

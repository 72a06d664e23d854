using System;
using System.Collections.Generic;
using RMA.OpenNURBS;

namespace Pritatia.Geometry
{
    /// <summary>
    /// Cuts a mesh with a plane: each face crossing the plane gives one segment, and segments that
    /// share end points are chained into polylines (closed where the chain comes back to its start).
    /// </summary>
    public static class MeshSection
    {
        /// <summary>
        /// The polylines where the plane (points p with p . normal == offset) cuts the mesh.
        /// </summary>
        public static List<OnPolyline> Cut(OnMesh mesh, On3dVector normal, double offset, double tolerance)
        {
            return Cut(new[] { mesh }, normal, offset, tolerance);
        }

        /// <summary>
        /// The cut of several meshes (the faces of one brep) chained together, so a closed hull
        /// gives closed sections.
        /// </summary>
        public static List<OnPolyline> Cut(IEnumerable<OnMesh> meshes, On3dVector normal, double offset, double tolerance)
        {
            var segments = new List<On3dPoint[]>();
            foreach (OnMesh mesh in meshes)
            for (int f = 0; f < mesh.FaceCount(); f++)
            {
                OnMeshFace face = mesh.Face(f);
                int corners = face.IsTriangle() ? 3 : 4;
                var crossings = new List<On3dPoint>();
                for (int k = 0; k < corners; k++)
                {
                    On3dPoint a = mesh.Vertex(face.vi[k]);
                    On3dPoint b = mesh.Vertex(face.vi[(k + 1) % corners]);
                    double da = a.x * normal.x + a.y * normal.y + a.z * normal.z - offset;
                    double db = b.x * normal.x + b.y * normal.y + b.z * normal.z - offset;
                    if ((da > 0 && db > 0) || (da < 0 && db < 0))
                        continue;
                    if (da == db)
                        continue;
                    double t = da / (da - db);
                    On3dPoint p = new On3dPoint(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), a.z + t * (b.z - a.z));
                    if (crossings.TrueForAll(c => c.DistanceTo(p) > tolerance))
                        crossings.Add(p);
                }
                // An edge lying in the plane is met by both faces beside it; it is kept once.
                if (crossings.Count >= 2 && !segments.Exists(g =>
                        (g[0].DistanceTo(crossings[0]) <= tolerance && g[1].DistanceTo(crossings[1]) <= tolerance) ||
                        (g[0].DistanceTo(crossings[1]) <= tolerance && g[1].DistanceTo(crossings[0]) <= tolerance)))
                    segments.Add(new[] { crossings[0], crossings[1] });
            }
            return Chain(segments, tolerance);
        }

        private static List<OnPolyline> Chain(List<On3dPoint[]> segments, double tolerance)
        {
            var result = new List<OnPolyline>();
            var used = new bool[segments.Count];
            for (int s = 0; s < segments.Count; s++)
            {
                if (used[s])
                    continue;
                used[s] = true;
                var points = new LinkedList<On3dPoint>(segments[s]);
                bool grew = true;
                while (grew)
                {
                    grew = false;
                    for (int o = 0; o < segments.Count; o++)
                    {
                        if (used[o])
                            continue;
                        On3dPoint a = segments[o][0], b = segments[o][1];
                        if (points.Last.Value.DistanceTo(a) <= tolerance) { points.AddLast(b); }
                        else if (points.Last.Value.DistanceTo(b) <= tolerance) { points.AddLast(a); }
                        else if (points.First.Value.DistanceTo(b) <= tolerance) { points.AddFirst(a); }
                        else if (points.First.Value.DistanceTo(a) <= tolerance) { points.AddFirst(b); }
                        else continue;
                        used[o] = true;
                        grew = true;
                    }
                }
                var polyline = new OnPolyline();
                foreach (On3dPoint p in points)
                    polyline.Append(p);
                result.Add(polyline);
            }
            return result;
        }
    }
}

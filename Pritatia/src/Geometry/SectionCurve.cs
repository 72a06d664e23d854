using System;
using System.Collections.Generic;
using FenleLio.Geometry;
using RMA.OpenNURBS;
using Wintellect.PowerCollections;

namespace Pritatia.Geometry
{
    /// <summary>
    /// Mesh sections by plane: the meshes' vertices with their edge adjacency, and the chain of
    /// points where a plane crosses those edges.
    /// </summary>
    public static class SectionCurve
    {
        /// <summary>
        /// All vertices of the meshes as points, and for each vertex the indices of the vertices it
        /// shares a face edge with.
        /// </summary>
        public static Pair<IPoint3d[], List<IList<int>>> GetSectionWithAdjacencyList(IOnMesh[] meshes)
        {
            List<IPoint3d> points = new List<IPoint3d>();
            List<IList<int>> adjacency = new List<IList<int>>();
            foreach (IOnMesh mesh in meshes)
            {
                if (mesh == null)
                    continue;
                int offset = points.Count;
                for (int i = 0; i < mesh.VertexCount(); i++)
                {
                    On3dPoint v = mesh.Vertex(i);
                    points.Add(new Point3d(v.x, v.y, v.z));
                    adjacency.Add(new List<int>());
                }
                for (int f = 0; f < mesh.FaceCount(); f++)
                {
                    int[] vi = mesh.Face(f).vi;
                    int corners = vi[2] == vi[3] ? 3 : 4;
                    for (int k = 0; k < corners; k++)
                        Link(adjacency, offset + vi[k], offset + vi[(k + 1) % corners]);
                }
            }
            return new Pair<IPoint3d[], List<IList<int>>>(points.ToArray(), adjacency);
        }

        private static void Link(List<IList<int>> adjacency, int a, int b)
        {
            if (a == b)
                return;
            if (!adjacency[a].Contains(b))
                adjacency[a].Add(b);
            if (!adjacency[b].Contains(a))
                adjacency[b].Add(a);
        }
    }

    /// <summary>The plane section of a mesh given as points and edge adjacency.</summary>
    public static class SliceQuadTriMeshExtensions
    {
        /// <summary>
        /// The points where the plane crosses the edges (vertices within the tolerance count as on
        /// the plane), chained from one end by nearest neighbour into one polyline.
        /// </summary>
        public static IList<IPoint3d> GetSectionLink(this SliceQuadTriMesh slicer, List<IList<int>> adjacency, IPoint3d[] points, IPlane plane, double tolerance)
        {
            double a, b, c, d;
            plane.Equation(out a, out b, out c, out d);
            double length = Math.Sqrt(a * a + b * b + c * c);
            if (length == 0)
                return new List<IPoint3d>();
            double[] distance = new double[points.Length];
            for (int i = 0; i < points.Length; i++)
                distance[i] = (a * points[i].X + b * points[i].Y + c * points[i].Z + d) / length;

            List<IPoint3d> found = new List<IPoint3d>();
            for (int i = 0; i < points.Length; i++)
            {
                if (Math.Abs(distance[i]) <= tolerance)
                {
                    Add(found, new Point3d(points[i].X, points[i].Y, points[i].Z), tolerance);
                    continue;
                }
                foreach (int j in adjacency[i])
                {
                    if (j <= i || Math.Abs(distance[j]) <= tolerance || distance[i] * distance[j] > 0)
                        continue;
                    double t = distance[i] / (distance[i] - distance[j]);
                    Add(found, new Point3d(points[i].X + t * (points[j].X - points[i].X), points[i].Y + t * (points[j].Y - points[i].Y), points[i].Z + t * (points[j].Z - points[i].Z)), tolerance);
                }
            }
            return Chain(found);
        }

        private static void Add(List<IPoint3d> points, IPoint3d point, double tolerance)
        {
            foreach (IPoint3d p in points)
                if (p.DistanceTo(point) <= tolerance)
                    return;
            points.Add(point);
        }

        /// <summary>Orders the points from the one nearest the centreplane, each next the nearest left.</summary>
        private static IList<IPoint3d> Chain(List<IPoint3d> points)
        {
            List<IPoint3d> chain = new List<IPoint3d>();
            if (points.Count == 0)
                return chain;
            int start = 0;
            for (int i = 1; i < points.Count; i++)
                if (Math.Abs(points[i].Y) < Math.Abs(points[start].Y))
                    start = i;
            List<IPoint3d> left = new List<IPoint3d>(points);
            IPoint3d current = left[start];
            left.RemoveAt(start);
            chain.Add(current);
            while (left.Count > 0)
            {
                int next = 0;
                double best = double.MaxValue;
                for (int i = 0; i < left.Count; i++)
                {
                    double dd = current.DistanceTo(left[i]);
                    if (dd < best)
                    {
                        best = dd;
                        next = i;
                    }
                }
                current = left[next];
                left.RemoveAt(next);
                chain.Add(current);
            }
            return chain;
        }
    }
}

using System.Collections.Generic;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d.RenderNodes.Geometry
{
    /// <summary>
    /// A teapot standing on the local XY plane with Z up: a body and lid turned about the Z axis,
    /// a spout reaching out along +X and a handle on the -X side, as one quadrilateral mesh.
    /// </summary>
    public class Teapot : Mesh3d
    {
        private const int _sides = 24;

        // Radius and height of the turned outline, from the bottom centre up to the knob.
        private static readonly double[,] _profile =
        {
            { 0.0, 0.0 }, { 1.0, 0.0 }, { 1.3, 0.3 }, { 1.45, 0.8 }, { 1.4, 1.3 }, { 1.15, 1.7 },
            { 0.85, 1.9 }, { 0.5, 2.05 }, { 0.15, 2.15 }, { 0.12, 2.35 }, { 0.2, 2.45 }, { 0.0, 2.5 },
        };

        public Teapot()
            : base(CreateTeapot())
        {
        }

        private static IMesh CreateTeapot()
        {
            var vertices = new List<Point3DVal>();
            var faces = new List<IList<int>>();

            // Body and lid: one ring of _sides points per outline point.
            var rings = new List<Point3DVal[]>();
            for (int p = 0; _profile.GetLength(0) != p; p++)
            {
                var ring = new Point3DVal[_sides];
                for (int s = 0; _sides != s; s++)
                {
                    double a = 2.0 * System.Math.PI * s / _sides;
                    ring[s] = new Point3DVal(_profile[p, 0] * System.Math.Cos(a), _profile[p, 0] * System.Math.Sin(a), _profile[p, 1]);
                }
                rings.Add(ring);
            }
            AddTube(rings, false, vertices, faces);

            // Spout: a tapering tube along a quadratic Bezier curve from the lower body up and out.
            AddSweep(new Point3DVal(1.2, 0.0, 0.6), new Point3DVal(2.3, 0.0, 0.9), new Point3DVal(2.5, 0.0, 1.8), 0.3, 0.12, vertices, faces);
            // Handle: a thin tube bowed out on the -X side.
            AddSweep(new Point3DVal(-1.35, 0.0, 1.55), new Point3DVal(-2.6, 0.0, 1.2), new Point3DVal(-1.4, 0.0, 0.55), 0.1, 0.1, vertices, faces);

            return new Mesh(vertices, faces);
        }

        /// <summary>
        /// Tube of circles around the curve p0-p1-p2 (all in the XZ plane), radius going from r0 to r2.
        /// </summary>
        private static void AddSweep(Point3DVal p0, Point3DVal p1, Point3DVal p2, double r0, double r2, List<Point3DVal> vertices, List<IList<int>> faces)
        {
            const int steps = 12;
            var rings = new List<Point3DVal[]>();
            for (int k = 0; steps >= k; k++)
            {
                double t = (double)k / steps;
                double u = 1.0 - t;
                Point3DVal c = new Point3DVal(u * u * p0.X + 2 * u * t * p1.X + t * t * p2.X, u * u * p0.Y + 2 * u * t * p1.Y + t * t * p2.Y, u * u * p0.Z + 2 * u * t * p1.Z + t * t * p2.Z);
                // Tangent of the curve; the circle lies in the plane across it, spanned by Y and
                // the in-plane normal.
                double tx = 2 * u * (p1.X - p0.X) + 2 * t * (p2.X - p1.X);
                double tz = 2 * u * (p1.Z - p0.Z) + 2 * t * (p2.Z - p1.Z);
                double len = System.Math.Sqrt(tx * tx + tz * tz);
                double nx = -tz / len;
                double nz = tx / len;
                double r = r0 + (r2 - r0) * t;
                var ring = new Point3DVal[_sides];
                for (int s = 0; _sides != s; s++)
                {
                    double a = 2.0 * System.Math.PI * s / _sides;
                    double ca = System.Math.Cos(a) * r;
                    double sa = System.Math.Sin(a) * r;
                    ring[s] = new Point3DVal(c.X + ca * nx, c.Y + sa, c.Z + ca * nz);
                }
                rings.Add(ring);
            }
            AddTube(rings, true, vertices, faces);
        }

        /// <summary>
        /// Joins consecutive rings with quadrilaterals; open tubes get a flat cap at each end.
        /// </summary>
        private static void AddTube(List<Point3DVal[]> rings, bool capEnds, List<Point3DVal> vertices, List<IList<int>> faces)
        {
            int first = vertices.Count;
            foreach (var ring in rings)
                vertices.AddRange(ring);
            for (int r = 1; rings.Count != r; r++)
            {
                for (int s = 0; _sides != s; s++)
                {
                    int s1 = (s + 1) % _sides;
                    faces.Add(new List<int> { first + (r - 1) * _sides + s, first + (r - 1) * _sides + s1, first + r * _sides + s1, first + r * _sides + s });
                }
            }
            if (capEnds)
            {
                var start = new List<int>();
                var end = new List<int>();
                for (int s = 0; _sides != s; s++)
                {
                    start.Add(first + _sides - 1 - s);
                    end.Add(first + (rings.Count - 1) * _sides + s);
                }
                faces.Add(start);
                faces.Add(end);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace FenleLio.Geometry
{
	/// <summary>
	/// Converts between floating polygons and Clipper2's 64-bit integer coordinates.
	/// </summary>
	public static class ClipperUtility
	{
        /// <summary>
        /// maxDim must be positive and at least the largest absolute coordinate. Otherwise the
        /// scaled values approach the limit of long and the integer conversion can overflow.
        /// </summary>
        public static List<Polygon2D> Union(List<Polygon2D> polygons, double maxDim)
        {
            // Scale up of range of long.
            double precision = Convert.ToInt64((1L << 61) / maxDim);

            // All polygons go in as subjects with an empty clip set, so the union merges the
            // subjects with each other.
            Paths64 subjs = new Paths64();
            Paths64 clips = new Paths64();
            foreach (Polygon2D poly in polygons)
            {
                Path64 path = new Path64(poly.Count);
                foreach (Point2DVal vt in poly.Vertices)
                   path.Add(new Point64(Convert.ToInt64(vt.X * precision), Convert.ToInt64(vt.Y * precision)));
                subjs.Add(path);
            }

            Clipper64 clipper = new Clipper64();
            clipper.AddSubject(subjs);
            clipper.AddClip(clips);

            // Perform the Boolean operation
            Paths64 solution = new Paths64();

            // Under the NonZero fill rule, overlapping and nested same-direction polygons are
            // merged into one region.
            bool booleanOpSuccess = clipper.Execute(ClipType.Union, FillRule.NonZero, solution);
            if (!booleanOpSuccess)
                throw new System.InvalidOperationException(string.Format("Clipper failed in ClipperUnion"));

            List<Polygon2D> polys = new List<Polygon2D>();
            // This undoes the scaling, so output coordinates differ from the input only by grid
            // rounding.
            double corrFactor = 1.0 / Convert.ToDouble(precision);
            foreach (Path64 op3 in solution)
            {
                Polygon2D poly = new Polygon2D();
                foreach(var pt in op3)
                {
                    Point2DVal vtx = new Point2DVal(Convert.ToDouble(pt.X) * corrFactor,
                        Convert.ToDouble(pt.Y) * corrFactor);
                    // Result vertices carry no classification, whatever the input vertices had.
                    poly.AddVertex(vtx, Polygon2D.VertexClassification.None);
                }
                polys.Add(poly);
            }

            return polys;
        }
	}
}

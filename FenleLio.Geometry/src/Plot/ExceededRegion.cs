/*
 * Measures how much of a surface plot reaches a limit criterion's threshold. The constructor
 * converts the limit to a test height, slices the closed mesh built from the plot with a
 * horizontal plane at that height, and flattens each contour onto XY as a polygon. It then reports
 * the summed polygon area as a percentage of the plot's X by Y extent.
 */
namespace FenleLio.Geometry.Plot
{
    using System.Collections.Generic;
    using FenleLio.Math;

    public class ExceededRegion : IExceededRegion
    {
        public ExceededRegion(SurfacePlot splot, ILimitCriterion lc)
        {
            this.Criterion = lc;
            this.Polygons = new List<Polygon2D>();

            double testValue = lc.Limit;
            // Only the exact unit string "g" is scaled, by standard gravity; for example, a 0.5 g
            // limit gives a test height of about 4.903.
            if (lc.Units == "g")
            {
                testValue = lc.Limit * 9.80665;
            }

            Max = splot.MaxZ;
            if (Max < testValue)
            {
                // Nothing reaches the threshold, so Polygons stays empty and Percentage keeps its
                // default of zero.
                return;
            }
            // Intersect the mesh with the plane Z = limit
            IList<IPolyline> contours = new List<IPolyline>();
            double area;
            try
            {
                Mesh m = PlotUtility.ConvertClosedSides(splot);
                IPlane testPlane = new Plane(new Point3DVal(0, 0, testValue), Vector3DVal.UnitZ);
                contours = m.IntersectWithPlane(testPlane);
            }
            catch 
            {
                // Any failure while building or slicing the mesh yields NaN rather than a partial
                // area.
                this.Percentage = double.NaN;
                return; 
            }
            area = 0.0;
            foreach (IPolyline pLine in contours)
            {
                IList<Point2DVal> points = new List<Point2DVal>();
                foreach (Point3DVal p in pLine.Vertices)
                {
                    points.Add(new Point2DVal(p.X, p.Y));
                }

                Point2DVal centroid = new Point2DVal();
                Polygon2D poly = new Polygon2D(points);
                this.Polygons.Add(poly);
                // The absolute value keeps each contour's area positive whatever its winding
                // direction.
                area += System.Math.Abs(poly.ComputeAreaProperties(out centroid));
            }
            // For example, 12 area units over a 4 by 6 plot give 50 percent.
            this.Percentage = 100 * area / (splot.X.Range * splot.Y.Range);
        }
        public double Percentage { get; private set; }
        public double Max { get; private set; }
        public List<Polygon2D> Polygons { get; private set; }
        public ILimitCriterion Criterion { get; private set; }
    }
}

/*
 * Resamples surfaces onto new uniform grids by bilinear interpolation and turns surfaces into
 * meshes, either open or closed by a skirt down to a base level. It also builds sample series,
 * plot pairs, surfaces and an operability result for demonstration. InterpolateSurface relies on
 * BinMap to find, for each new axis value, the old interval that brackets it. The surface samples
 * feed SampleOperability.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Utilities;

namespace FenleLio.Geometry.Plot
{
    public static class PlotUtility
    {
        /// <summary>
        /// Builds new axes from the first to the last old value with nx and ny points, keeping each
        /// old axis's labels, then fills each new node from the four surrounding old nodes.
        /// </summary>
        public static SurfacePlot InterpolateSurface(SurfacePlot splot, int nx = 41, int ny = 61)
        {
            PlotVariableRange x1 = splot.X;
            PlotVariableRange y1 = splot.Y;

            var x2 = new PlotVariableRange(x1[0], x1[x1.Count - 1], nx, splot.X);
            var y2 = new PlotVariableRange(y1[0], y1[y1.Count - 1], ny, splot.Y);
            double[,] data = new double[x2.Count, y2.Count];

            // Each entry is the lower index of the old interval that contains the new value, so i1
            // and i1 + 1 bracket it.
            int[] xBin = BinMap(x1.Data, x2.Data);
            int[] yBin = BinMap(y1.Data, y2.Data);

            for (int i = 0; i < x2.Count; i++)
            {
                double x = x2[i];
                int i1 = xBin[i];
                int i2 = xBin[i] + 1;
                double x11 = x1[i1];
                double x21 = x1[i2];

                for (int j = 0; j < y2.Count; j++)
                {
                    double y = y2[j];
                    int j1 = yBin[j];
                    int j2 = yBin[j] + 1;
                    double y11 = y1[j1];
                    double y21 = y1[j2];
                    // bilinear interpolation
                    double f11 = splot[i1, j1] * (x21 - x) * (y21 - y); // f(1,1)
                    double f12 = splot[i2, j1] * (x - x11) * (y21 - y); // f(2,1)
                    double f13 = splot[i1, j2] * (x21 - x) * (y - y11); // f(1,2)
                    double f14 = splot[i2, j2] * (x - x11) * (y - y11); // f(2,2)
                    // Each corner value is weighted by the area of the opposite sub-rectangle and
                    // divided by the cell area. For a cell x 0..2, y 0..1 and the point (0.5,
                    // 0.25), the weights are 0.5625, 0.1875, 0.1875 and 0.0625, which sum to 1.
                    double fxy = (f11 + f12 + f13 + f14) / ((x21 - x11) * (y21 - y11));
                    data[i, j] = fxy;
                }
            }

            // SetData copies the grid, records its z range, sets the color map to that range and
            // resets the contour levels.
            var sp = new SurfacePlot(x2, y2) { ColorMap = splot.ColorMap };
            sp.SetData(data, splot.Z);

            return sp;
        }

        /// <summary>
        /// Bins the map.
        /// </summary>
        /// <param name="xOld">The x old.</param>
        /// <param name="xNew">The x new.</param>
        private static int[] BinMap(double[] xOld, double[] xNew)
        {
            // Each new value is tested against every interval of the old axis. Ascending and
            // descending old axes take separate branches.
            int[] xBin = new int[xNew.Length];
            double xold0 = xOld[0];
            double xoldN = xOld[xOld.Length - 1];
            double range = System.Math.Abs(xoldN - xold0);
            // The tolerance is 1e-12 of the axis span, so end points that differ from the old ones
            // only by rounding still fall inside the first or last interval.
            double tolerance = range * 1.0e-12;
            // Equal first and last values fall to the descending branch.
            if (xold0 < xoldN)
            { // lower to higher
                for (int ixnew = 0; ixnew < xNew.Length; ixnew++)
                { // for each element of xNew
                    double x = xNew[ixnew];
                    // The scan does not stop at the first hit, so a value on a shared node takes
                    // the later interval. For old values [0, 1, 2], x = 1 matches intervals 0 and
                    // 1 and gets 1, and x = 2 also gets 1, which keeps index + 1 = 2 in range.
                    int k = 0;
                    for (int i = 0; i < xOld.Length - 1; i++)
                    {
                        if (xOld[i] - tolerance <= x && x <= xOld[i + 1] + tolerance)
                        { // find level containing xnew
                            xBin[ixnew] = i;
                            k++;
                        }
                    }
                    // k counts the matching intervals; -999 marks a value that lies outside the
                    // old axis.
                    if (k == 0) xBin[ixnew] = -999;
                }
            }
            else
            { // higher to lower
                for (int ixnew = 0; ixnew < xNew.Length; ixnew++)
                { // for each element of xnew
                    double x = xNew[ixnew];
                    int k = 0;
                    for (int i = 0; i < xOld.Length - 1; i++)
                    {
                        // The same search as above, with the comparisons flipped for an old axis
                        // that decreases from its first to its last value.
                        if (xOld[i] + tolerance >= x && x >= xOld[i + 1] - tolerance)
                        { // find level containing xnew
                            xBin[ixnew] = i;
                            k++;
                        }
                    }
                    if (k == 0) xBin[ixnew] = -999;
                }
            }
            return xBin;
        }

        /// <summary>
        /// Converts to a rectangular mesh. 
        /// </summary>
        /// <returns>A RectangularMesh</returns>
        public static Mesh Convert(SurfacePlot splot)
        {
            // Copies the grid node by node into (x, y, z) points indexed like the surface data.
            Point3DVal[,] v = new Point3DVal[splot.X.Count, splot.Y.Count];
            for (int i = 0; i < splot.X.Count; i++)
            {
                for (int j = 0; j < splot.Y.Count; j++)
                {
                    v[i, j] = new Point3DVal(splot.X[i], splot.Y[j], splot[i, j]);
                }
            }
            return new RectangularMesh(v);
        }

        public static Mesh ConvertClosedSides(SurfacePlot splot)
        {
            // Builds the surface mesh plus a vertical skirt around its edge down to a flat base.
            // No bottom face is added.
            int nX = splot.X.Count;
            int nY = splot.Y.Count;
            double zFactor = 0.50;
            // The base sits half the z span below the lowest value: for z from -1 to 1, zOffset =
            // -1 - 0.5 * 2 = -2.
            double zOffset = splot.MinZ - zFactor * (splot.MaxZ - splot.MinZ);
            IList<Point3DVal> vertices = new List<Point3DVal>();
            IList<IList<int>> visibility = new List<IList<int>>();
            // face
            for (int i = 0; i < nX; i++)
            {
                for (int j = 0; j < nY; j++)
                {
                    // Surface vertex (i, j) lands at index i * nY + j, which every face and side
                    // quad below depends on.
                    vertices.Add(new Point3DVal(splot.X[i], splot.Y[j], splot[i, j]));
                }
            }
            for (int i = 0; i < nX - 1; i++)
            {
                for (int j = 0; j < nY - 1; j++)
                {
                    // One quad for each grid cell, joining its four corner vertices in order
                    // around the cell.
                    visibility.Add(new int[] { i * nY + j, i * nY + (j + 1), (i + 1) * nY + (j + 1), (i + 1) * nY + j }); // Adding the four points of 1 of the container's faces
                }
            }
            // side 1 (y first index)
            int index = nX * nY;
            // Each side loop adds a base vertex under the start of each perimeter edge. It then
            // adds a quad from that base vertex up through the edge's two surface vertices to the
            // next base vertex. The loops walk j = 0 with rising i, i = nX-1 with rising j, j =
            // nY-1 with falling i, then i = 0 with falling j, adding 2(nX-1) + 2(nY-1) base
            // vertices.
            for (int i = 0; i < nX - 1; i++)
            {
                int j = 0;
                vertices.Add(new Point3DVal(splot.X[i], splot.Y[j], zOffset));
                visibility.Add(new int[] { index, i * nY + j, (i + 1) * nY + j, index + 1 });
                index++;
            }
            // side 2 (x max)
            for (int i = 0; i < nY - 1; i++)
            {
                // Here j is the fixed x index nX-1 and i runs along y.
                int j = nX - 1;
                vertices.Add(new Point3DVal(splot.X[j], splot.Y[i], zOffset));
                visibility.Add(new int[] { index, j * nY + i, j * nY + (i + 1), index + 1 });
                index++;
            }
            // side 3 (reverse y)
            for (int i = nX - 1; i > 0; i--)
            {
                int j = nY - 1;
                vertices.Add(new Point3DVal(splot.X[i], splot.Y[j], zOffset));
                visibility.Add(new int[] { index, i * nY + j, (i - 1) * nY + j, index + 1 });
                index++;
            }
            // side 4 (reverse x)
            for (int i = nY - 1; i > 0; i--)
            {
                int j = 0;
                vertices.Add(new Point3DVal(splot.X[j], splot.Y[i], zOffset));
                // The last quad closes the ring by pointing back to the first base vertex at index
                // nX * nY, not to a vertex that is never added.
                if (i == 1)
                {
                    visibility.Add(new int[] { index, j * nY + i, j * nY + (i - 1), nX * nY });
                }
                else
                {
                    visibility.Add(new int[] { index, j * nY + i, j * nY + (i - 1), index + 1 });
                }
                index++;
            }
            return new Mesh(vertices, visibility);
        }

        /// <summary>
        /// Builds count line properties named "Case 1" upward, cycling through the basic colors,
        /// five line styles and seven marker types. With size below 1, thickness alternates 1, 2
        /// and marker size cycles 2, 3, 4; for i = 0 that gives style 4, marker 0, thickness 1 and
        /// marker size 2. Otherwise both take size.
        /// </summary>
        public static IList<LineProperties> SampleLineProps(int count, int size = 0)
        {
            IList<LineProperties> vLp = new LineProperties[count];
            for (int i = 0; i < count; i++)
            {
                LineProperties lp = new LineProperties();
                lp.SetColor(BasicColor.GetBasicColorAtIdex(i));
                lp.Name = String.Format("Case {0}", i + 1);
                vLp[i] = lp;
                lp.LineStyle = (LineStyle)((i + 4) % 5);
                lp.MarkerType = (MarkerType)(i % 7);
                if (size < 1)
                {
                    lp.LineThickness = (i % 2) + 1;
                    lp.MarkerSize = (i % 3) + 2;
                }
                else
                {
                    lp.LineThickness = size;
                    lp.MarkerSize = size;
                }
            }
            return vLp;
        }

        /// <summary>
        /// The default axis has 51 points from 0 to 25 and uses the standard x variable; the cos,
        /// sin and sqrt builders below sample on it.
        /// </summary>
        private static PlotVariableRange xRange(double x0 = 0.0, double x1 = 25.0, int n = 51)
        {
            return new PlotVariableRange(x0, x1, n, PlotVariable.X);
        }

        private static PointSeries CosX(double x0 = 0.0, double x1 = 25.0, int n = 51)
        {
            PlotVariableRange x = xRange(x0, x1, n);
            double[] data = new double[x.Count];
            for (int i = 0; i < x.Count; i++) data[i] = System.Math.Cos(x[i]);
            return new PointSeries(x, new PlotVariableRange(data, PlotVariable.Y), "Cos(x)");
        }

        private static PointSeries SinX(double x0 = 0.0, double x1 = 25.0, int n = 51)
        {
            PlotVariableRange x = xRange(x0, x1, n);
            double[] data = new double[x.Count];
            for (int i = 0; i < x.Count; i++) data[i] = System.Math.Sin(x[i]);
            return new PointSeries(x, new PlotVariableRange(data, PlotVariable.Y), "Sin(x)");
        }
        private static PointSeries SqrtX(double x0 = 0.0, double x1 = 25.0, int n = 51)
        {
            PlotVariableRange x = xRange(x0, x1, n);
            double[] data = new double[x.Count];
            for (int i = 0; i < x.Count; i++) data[i] = System.Math.Sqrt(x[i]);
            return new PointSeries(x, new PlotVariableRange(data, PlotVariable.Y), "Sqrt(x)");
        }

        public static IPlot SamplePlot()
        {
            var plots = new SeriesPlot();
            plots.AddSeries(CosX());
            return plots;
        }

        /// <summary>
        /// Three series on different ranges and point counts, each colored in turn from the basic
        /// colors and named from its x range and largest y value.
        /// </summary>
        public static SeriesPlot SamplePlots()
        {
            var plots = new SeriesPlot() { Title = "Sample Trig Functions" };
            plots.AddSeries(CosX(0.0, 20.0, 41));
            plots.AddSeries(SinX(-10.0, 10.0, 101));
            plots.AddSeries(SqrtX(0.0, 16.0, 101));
            int i = 0;
            foreach (PointSeries ps in plots.Series)
            {
                ps.Properties.Color = BasicColor.GetBasicColorAtIdex(i++).Color;
                ps.Properties.Name = String.Format("μ={0}, σ²={1}", ps.X.Range, ps.Y.Max);
            }
            return plots;
        }

        /// <summary>
        /// Case i has 21 points spaced 0.2 starting at x = i, with y = (1 + 0.2 i) cos(x). Case 2,
        /// for example, runs from 2.0 to 6.0 with amplitude 1.4.
        /// </summary>
        public static SeriesPlot SamplePlots(int count)
        {
            var plots = new SeriesPlot() { Title = "Sample Cases" };
            double dx = 0.2; // delta
            int m = 21;      // # points
            for (int i = 0; i < count; i++)
            {
                double offset = (double)i;
                double[] x = new double[m];
                double[] y = new double[m];
                for (int j = 0; j < m; j++)
                {
                    double v = offset + dx * j;
                    x[j] = v;
                    y[j] = (1.0 + 0.2 * offset) * System.Math.Cos(v);
                }
                PointSeries ps = new PointSeries(x, y, "Case " + i.ToString(), "x", "y");
                plots.AddSeries(ps);
            }
            return plots;
        }

        /// <summary>
        /// Set i holds 10 + i points spaced 0.5 from zero, with a cosine in plot A and a sine in
        /// plot B, both scaled by i + 1. Both series of a set share color, line style and marker,
        /// so they can be matched across the pair.
        /// </summary>
        public static PlotPair SamplePlotPairs(int count)
        {
            var plots = new PlotPair() { Title = "Sample Plot Pairs" };
            for (int i = 0; i < count; i++)
            {
                // Setup dummy x,y and default word descriptors.
                double a = (double)(i + 1);
                double dx = 0.5; // delta
                int n = 10 + i;   // # points
                double[] x = new double[n];
                double[] y1 = new double[n];
                double[] y2 = new double[n];
                // generate some data
                for (int j = 0; j < n; j++)
                {
                    x[j] = (double)j * dx;
                    y1[j] = a * System.Math.Cos(x[j]);
                    y2[j] = a * System.Math.Sin(x[j]);
                }
                PointSeries psA = new PointSeries(x, y1, "Sample A", "omega", "Added Mass");
                PointSeries psB = new PointSeries(x, y2, "Sample B", "omega", "Damping");

                Color color = BasicColor.GetBasicColorAtIdex(i).Color;
                LineStyle ls = (LineStyle)(i % 4);
                MarkerType mk = (MarkerType)(i % 6);

                psA.Properties.Color = color;
                psA.Properties.Name = "set " + i.ToString();
                psA.Properties.LineStyle = ls;
                psA.Properties.MarkerType = mk;

                psB.Properties.Color = color;
                psB.Properties.Name = "set " + i.ToString();
                psB.Properties.LineStyle = ls;
                psB.Properties.MarkerType = mk;

                plots.A.AddSeries(psA);
                plots.B.AddSeries(psB);
            }
            return plots;
        }

        /// <summary>
        /// z = sin(r) on a 19 by 25 polar grid, constant along theta.
        /// </summary>
        public static SurfacePlot SampleSurfaceSinR()
        {
            PlotVariableRange x1 = new PlotVariableRange(1.0, 10.0, 19, PlotVariable.R);
            PlotVariableRange y1 = new PlotVariableRange(0.0, 2.0 * System.Math.PI, 25, PlotVariable.ThetaRad);
            double[,] data = new double[x1.Count, y1.Count];
            for (int i = 0; i < x1.Count; i++)
            {
                for (int j = 0; j < y1.Count; j++)
                {
                    data[i, j] = System.Math.Sin(x1[i]);
                }
            }
            var splot = new SurfacePlot(x1, y1);
            splot.SetData(data, new PlotVariable("sin(r)"));
            return splot;
        }

        /// <summary>
        /// The r axis carries three variants with different ranges but the same 19 points. Since z
        /// equals theta at each node, every variant sees the same data.
        /// </summary>
        public static SurfacePlot SampleSurfaceTheta()
        {
            PlotAxes axisR = new PlotAxes("rVar", 19, 3);
            axisR[0] = new PlotVariableRange(1.0, 10.0, 19, PlotVariable.R);
            axisR[1] = new PlotVariableRange(-1.0, 1.0, 19, new PlotVariable("r2"));
            axisR[2] = new PlotVariableRange(1000.0, 2000.0, 19, new PlotVariable("r3"));
            PlotAxes axisTheta = new PlotAxes(new PlotVariableRange(0.0, 2.0 * System.Math.PI, 25, PlotVariable.ThetaRad));
            double[,] data = new double[axisR.Count, axisTheta.Count];
            for (int i = 0; i < axisR.Count; i++)
            {
                for (int j = 0; j < axisTheta.Count; j++)
                {
                    // Reads theta from the only variant of the theta axis.
                    data[i, j] = axisTheta[0][j];
                }
            }
            var splot = new SurfacePlot(axisR, axisTheta);
            splot.SetData(data, new PlotVariable("z=theta"));
            return splot;
        }

        public static SurfacePlot SampleSurfaceCosRSinTheta()
        {
            PlotVariableRange x1 = new PlotVariableRange(1.0, 10.0, 19, PlotVariable.R);
            PlotVariableRange y1 = new PlotVariableRange(0.0, 2.0 * System.Math.PI, 25, PlotVariable.ThetaRad);
            double[,] data = new double[x1.Count, y1.Count];
            for (int i = 0; i < x1.Count; i++)
            {
                for (int j = 0; j < y1.Count; j++)
                {
                    data[i, j] = System.Math.Cos(x1[i]) * System.Math.Sin(y1[j]);
                }
            }
            var splot = new SurfacePlot(x1, y1);
            splot.SetData(data, new PlotVariable("cos(r)*sin(theta)"));
            return splot;
        }

        public static SurfacePlot SampleSurfaceSqrtRCosTheta()
        {
            PlotVariableRange x1 = new PlotVariableRange(1.0, 10.0, 19, PlotVariable.R);
            PlotVariableRange y1 = new PlotVariableRange(0.0, 2.0 * System.Math.PI, 25, PlotVariable.ThetaRad);
            double[,] data = new double[x1.Count, y1.Count];
            for (int i = 0; i < x1.Count; i++)
            {
                for (int j = 0; j < y1.Count; j++)
                {
                    data[i, j] = System.Math.Sqrt(x1[i]) * System.Math.Cos(y1[j]);
                }
            }
            var splot = new SurfacePlot(x1, y1);
            splot.SetData(data, new PlotVariable("sqrt(r)*cos(theta)"));
            return splot;
        }

        /// <summary>
        /// The dictionary keys are the criterion objects read back from crit.Criteria, so the
        /// Operability constructor's lookup by criterion finds each surface. The empty match string
        /// leaves the title without a suffix.
        /// </summary>
        public static Operability SampleOperability()
        {
            SurfacePlot a = SampleSurfaceCosRSinTheta();
            SurfacePlot b = SampleSurfaceSinR();
            LimitCriteria crit = new LimitCriteria();
            crit.Add(new LimitCriterion("lc1", "myLoc1", 0.50));
            crit.Add(new LimitCriterion("lc2", "myLoc2", 0.30));
            var splots = new Dictionary<ILimitCriterion, SurfacePlot>()
            {
                { crit.Criteria[0], a },
                { crit.Criteria[1], b },
            };
            return new Operability(splots, crit, ""); // no filter
        }
    }
}

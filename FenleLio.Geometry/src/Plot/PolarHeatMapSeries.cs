using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace FenleLio.Geometry.Plot
{
    /// <summary>
    /// A heat map on a polar plot: Data[i, j] is the value at angle i and magnitude j, the grid
    /// spread evenly from Angle0 to Angle1 and from Magnitude0 to Magnitude1. Each value fills
    /// the annular cell around its grid point, coloured by the plot's colour axis.
    /// </summary>
    public class PolarHeatMapSeries : XYAxisSeries
    {
        /// <summary>
        /// Steps along each arc of a cell.
        /// </summary>
        private const int ArcSteps = 8;

        /// <summary>
        /// Sub-cells per side of a cell when Interpolate is set.
        /// </summary>
        private const int InterpolationSteps = 4;

        public double Magnitude0 { get; set; }
        public double Magnitude1 { get; set; }
        public double Angle0 { get; set; }
        public double Angle1 { get; set; }
        public double[,] Data { get; set; }

        /// <summary>
        /// When set, the cells between neighbouring grid points are shaded by bilinear
        /// interpolation instead of one flat colour per grid point.
        /// </summary>
        public bool Interpolate { get; set; }

        /// <summary>
        /// Key of the colour axis; null takes the plot's first colour axis.
        /// </summary>
        public string ColorAxisKey { get; set; }

        public IColorAxis ColorAxis { get; protected set; }

        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }

        public override void Render(IRenderContext rc)
        {
            if (Data == null || ColorAxis == null || Data.GetLength(0) == 0 || Data.GetLength(1) == 0)
            {
                return;
            }

            int na = Data.GetLength(0);
            int nm = Data.GetLength(1);
            double da = na > 1 ? (Angle1 - Angle0) / (na - 1) : 0.0;
            double dm = nm > 1 ? (Magnitude1 - Magnitude0) / (nm - 1) : 0.0;

            if (!Interpolate)
            {
                for (int i = 0; i < na; i++)
                {
                    double a = Angle0 + i * da;
                    double aLo = System.Math.Max(System.Math.Min(Angle0, Angle1), a - 0.5 * da);
                    double aHi = System.Math.Min(System.Math.Max(Angle0, Angle1), a + 0.5 * da);
                    for (int j = 0; j < nm; j++)
                    {
                        double m = Magnitude0 + j * dm;
                        double mLo = System.Math.Max(System.Math.Min(Magnitude0, Magnitude1), m - 0.5 * dm);
                        double mHi = System.Math.Min(System.Math.Max(Magnitude0, Magnitude1), m + 0.5 * dm);
                        RenderCell(rc, mLo, mHi, aLo, aHi, Data[i, j]);
                    }
                }
                return;
            }

            for (int i = 0; i + 1 < na; i++)
            {
                for (int j = 0; j + 1 < nm; j++)
                {
                    for (int si = 0; si < InterpolationSteps; si++)
                    {
                        for (int sj = 0; sj < InterpolationSteps; sj++)
                        {
                            // Value at the middle of the sub-cell, bilinear in the four corners.
                            double s = (si + 0.5) / InterpolationSteps;
                            double t = (sj + 0.5) / InterpolationSteps;
                            double v = (1 - s) * ((1 - t) * Data[i, j] + t * Data[i, j + 1])
                                + s * ((1 - t) * Data[i + 1, j] + t * Data[i + 1, j + 1]);
                            double a0 = Angle0 + (i + (double)si / InterpolationSteps) * da;
                            double m0 = Magnitude0 + (j + (double)sj / InterpolationSteps) * dm;
                            RenderCell(rc, m0, m0 + dm / InterpolationSteps, a0, a0 + da / InterpolationSteps, v);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the annular sector between two magnitudes and two angles; NaN values are skipped.
        /// </summary>
        private void RenderCell(IRenderContext rc, double mLo, double mHi, double aLo, double aHi, double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            var points = new List<ScreenPoint>(2 * ArcSteps + 2);
            for (int k = 0; k <= ArcSteps; k++)
            {
                points.Add(Transform(new DataPoint(mHi, aLo + (aHi - aLo) * k / ArcSteps)));
            }
            for (int k = ArcSteps; k >= 0; k--)
            {
                points.Add(Transform(new DataPoint(mLo, aLo + (aHi - aLo) * k / ArcSteps)));
            }

            OxyColor color = ColorAxis.GetColor(ColorAxis.GetPaletteIndex(value));
            rc.DrawPolygon(points, color, OxyColors.Undefined, 0, EdgeRenderingMode.Automatic, null, LineJoin.Miter);
        }

        protected override void EnsureAxes()
        {
            base.EnsureAxes();
            ColorAxis = PlotModel.Axes.OfType<IColorAxis>()
                .FirstOrDefault(a => ColorAxisKey == null || ((Axis)a).Key == ColorAxisKey);
        }

        protected override void UpdateMaxMin()
        {
            base.UpdateMaxMin();
            MinX = System.Math.Min(Magnitude0, Magnitude1);
            MaxX = System.Math.Max(Magnitude0, Magnitude1);
            MinY = System.Math.Min(Angle0, Angle1);
            MaxY = System.Math.Max(Angle0, Angle1);

            MinValue = double.NaN;
            MaxValue = double.NaN;
            if (Data != null)
            {
                foreach (double v in Data)
                {
                    if (double.IsNaN(v))
                    {
                        continue;
                    }
                    MinValue = double.IsNaN(MinValue) ? v : System.Math.Min(MinValue, v);
                    MaxValue = double.IsNaN(MaxValue) ? v : System.Math.Max(MaxValue, v);
                }
            }
        }

        protected override void UpdateAxisMaxMin()
        {
            base.UpdateAxisMaxMin();
            Axis colorAxis = ColorAxis as Axis;
            if (colorAxis != null && !double.IsNaN(MinValue))
            {
                colorAxis.Include(MinValue);
                colorAxis.Include(MaxValue);
            }
        }
    }
}

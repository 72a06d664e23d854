/*
 * Holds a grid of z values indexed [x, y] over two axes, along with the z variable, its range, a
 * color map and contour levels derived from the data. SetData fills the grid and must run before
 * MinZ, MaxZ or ContourLevels mean anything. Because it sets the color map to the data range and
 * resets the contours to seven default levels, custom levels must be set after it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using FenleLio.Math;
using FenleLio.Utilities;

namespace FenleLio.Geometry.Plot
{
    public class SurfacePlot : PlotBase, IPlot
    {
        private PlotVariable _name;
        private double[,] _data;
        private double _min;
        private double _max;
        private double[] _contours;
        private ColorMap _colorMap;

        public SurfacePlot(PlotVariableRange x, PlotVariableRange y) :
            base(x, y, "Grid")
        {
            _name = new PlotVariable();
            _data = new double[X.Count, Y.Count];
            // The color map spans 0 to 1 until SetData sets its range from the data.
            _colorMap = new ColorMap(0.0, 1.0, 40, null);
        }
        public SurfacePlot(PlotAxes x, PlotAxes y) :
            base(x, y, "Grid")
        {
            _name = new PlotVariable();
            _data = new double[X.Count, Y.Count];
            _colorMap = new ColorMap(0.0, 1.0, 40, null);
        }

        /// <summary>
        /// Reads exactly X.Count by Y.Count values, so data must be at least that size.
        /// </summary>
        public void SetData(double[,] data, PlotVariable pv)
        {
            _min = Double.PositiveInfinity;
            _max = Double.NegativeInfinity;
            for (int i = 0; i < X.Count; i++)
            {
                for (int j = 0; j < Y.Count; j++)
                {
                    double z = data[i, j];
                    _data[i, j] = z;
                    _min = System.Math.Min(_min, z);
                    _max = System.Math.Max(_max, z);
                }
            }
            _name = pv;
            // setup the colormapping
            _colorMap.MinValue = _min;
            _colorMap.MaxValue = _max;
            // setup contours
            SetContours();
        }

        public void SetContours(int n = 7)
        {
            _contours = new double[n];
            // Levels sit at the middle of n equal bands: for z from 0 to 7 and n = 7, delta is 1
            // and the levels run 0.5, 1.5 up to 6.5. If all z are equal, every level equals that
            // value.
            double delta = (_max - _min) / n;
            for (int i = 0; i < n; i++)
            {
                _contours[i] = _min + (i + 0.5) * delta;
            }
        }
        public void SetContours(IList<double> contours)
        {
            // A null or empty list keeps the current levels.
            if (contours == null) return;
            if (contours.Count < 1) return;
            _contours = new double[contours.Count];
            for (int i = 0; i < contours.Count; i++)
            {
                _contours[i] = contours[i];
            }
        }
        public double[] ContourLevels
        {
            get { return _contours; }
        }

        public ColorMap ColorMap
        {
            get { return _colorMap; }
            set { _colorMap = value; }
        }

        public SpacingType Spacing
        {
            get
            {
                // The result is Linear or Log only when both axes share that spacing; any mix
                // gives Unknown.
                if (X.Spacing == SpacingType.Linear && Y.Spacing == SpacingType.Linear)
                    return SpacingType.Linear;
                else if (X.Spacing == SpacingType.Log && Y.Spacing == SpacingType.Log)
                    return SpacingType.Log;
                else return SpacingType.Unknown;
            }
        }

        public PlotVariable Z
        {
            get { return _name; }
        }

        public double[,] Data
        {
            get { return _data; }
        }

        public double this[int i, int j]
        {
            get { return _data[i, j]; }
        }

        public double MinZ
        {
            get { return _min; }
        }

        public double MaxZ
        {
            get { return _max; }
        }

        public override string ToTable()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Title);
            sb.Append(X.ToString());
            sb.Append(Y.ToString());
            sb.AppendLine(Z.ToString());
            // Writes one text row per y value with the x values across it, each value followed by
            // a comma and a space.
            for (int j = 0; j < Y.Count; j++)
            {
                string s_row = String.Empty;
                for (int i = 0; i < X.Count; i++)
                {
                    s_row += Data[i, j].ToString("G6") + ", ";
                }
                sb.AppendLine(s_row);
            }
            return sb.ToString();
        }
    }
}

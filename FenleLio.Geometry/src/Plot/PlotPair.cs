/*
 * Pairs two series plots, A and B, whose selected ranges all have the same point count. The
 * constructors enforce that count before storing anything. ToTable writes the title and then,
 * series by series, the A and B data one after the other.
 */
using System;
using System.Text;

namespace FenleLio.Geometry.Plot
{
    public class PlotPair : IPlotPair
    {
        private SeriesPlot _a;
        private SeriesPlot _b;
        private string _title;
        private int _count;

        /// <summary>
        /// Leaves both plots empty and the count at 0; no count check applies here.
        /// </summary>
        public PlotPair()
        {
            _a = new SeriesPlot();
            _b = new SeriesPlot();
            _title = "Title Not Set";
        }

        /// <summary>
        /// The count comes from a's selected x range and is compared with the other three selected
        /// ranges. Each PointSeries then becomes a new SeriesPlot, built from its axes and title,
        /// that holds one series.
        /// </summary>
        public PlotPair(PointSeries a, PointSeries b, string title)
        {
            _count = a.X.Count;

            if (_count != a.Y.Count || _count != b.X.Count || _count != b.Y.Count)
            {
                throw new ArgumentException("RAO data pairs must have the same number of points");
            }

            _a = new SeriesPlot(a.XAxes, a.YAxes, a.Title);
            _b = new SeriesPlot(b.XAxes, b.YAxes, b.Title);
            _title = title;
        }

        public PlotPair(SeriesPlot a, SeriesPlot b, string title)
        {
            _count = a.X.Count;

            if (_count != a.Y.Count || _count != b.X.Count || _count != b.Y.Count)
            {
                throw new ArgumentException("RAO data pairs must have the same number of points");
            }

            _a = a;
            _b = b;
            _title = title;
        }
  
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public SeriesPlot A
        {
            get { return _a; }
        }

        public SeriesPlot B
        {
            get { return _b; }
        }

        public string ToTable()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(Title);

            // B.Series is indexed with A's positions, so B needs at least as many series as A or
            // the lookup fails.
            for (int i = 0; i < A.Series.Count; i++)
            {
                PointSeries psa = A.Series[i];
                PointSeries psb = B.Series[i];

                sb.AppendLine(psa.Title);
                sb.Append(psa.X.ToString() + psa.Y.ToString());

                sb.AppendLine(psb.Title);
                sb.Append(psb.X.ToString() + psb.Y.ToString());
            }

            return sb.ToString();
        }
    }
}

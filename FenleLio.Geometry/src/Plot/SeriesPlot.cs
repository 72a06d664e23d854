/*
 * Collects point series that share x and y axis names under one plot. SelectAxes and ToTable
 * handle the plot itself first and then go over each series.
 */
using System.Collections.Generic;
using System.Text;

namespace FenleLio.Geometry.Plot
{
    public class SeriesPlot : PlotBase, IPlot
    {
        private IList<PointSeries> _series;

        public SeriesPlot()
        {
            _series = new List<PointSeries>();
        }

        /// <summary>
        /// Starts with one series built on the same axes and title as the plot, so AddSeries never
        /// adopts axes from a later series.
        /// </summary>
        public SeriesPlot(PlotAxes x, PlotAxes y, string title) : 
            base(x, y, title)
        {
            _series = new List<PointSeries>();
            PointSeries ps = new PointSeries(x, y, title);
            _series.Add(ps);
        }

        /// <summary>
        /// The first series added to an empty plot sets the plot's axes; after that, a series is
        /// kept only if both axis names match, and any other series is dropped without notice.
        /// </summary>
        public void AddSeries(PointSeries series)
        {
            if (_series.Count == 0)
            {
                XAxes = series.XAxes;
                YAxes = series.YAxes;
            }

            if ((XAxes.Name == series.XAxes.Name) && (YAxes.Name == series.YAxes.Name))
            {
                _series.Add(series);
            }
        }

        public IList<PointSeries> Series
        {
            get { return _series; }
        }

        public override void SelectAxes(PlotSettings ps)
        {
            base.SelectAxes(ps);

            foreach (PointSeries pt in _series)
            {
                pt.SelectAxes(ps);
            }
        }

        /// <summary>
        /// Unlike the base version, writes each series' title and its selected x and y text instead
        /// of the plot's own ranges.
        /// </summary>
        public override string ToTable()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(Title);

            foreach (PointSeries ps in Series)
            {
                sb.AppendLine(ps.Title);
                sb.Append(ps.X.ToString() + ps.Y.ToString());
            }

            return sb.ToString();
        }
    }
}

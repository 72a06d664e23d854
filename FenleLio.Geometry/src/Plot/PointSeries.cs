/*
 * A single plotted line, made of PlotBase data plus line properties whose name follows the series
 * title or the y variable's name.
 */
namespace FenleLio.Geometry.Plot
{
    public class PointSeries : PlotBase, IPointSeries, IPlot
    {
        private LineProperties _props;

        public PointSeries(PlotVariableRange x, PlotVariableRange y, string title)
            : base(x, y, title)
        {
            _props = new LineProperties() { Name = title };
        }

        /// <summary>
        /// The y range is wrapped into single-range axes before it reaches the base constructor.
        /// </summary>
        public PointSeries(PlotAxes x, PlotVariableRange y, string title)
            : base(x, new PlotAxes(y), title)
        {
            _props = new LineProperties() { Name = title };
        }

        public PointSeries(PlotAxes x, PlotAxes y, string title)
            : base(x, y, title)
        {
            _props = new LineProperties() { Name = title };
        }

        /// <summary>
        /// Uses the y variable's name as both the plot title and the line name.
        /// </summary>
        public PointSeries(double[] x, double[] y, PlotVariable xVar, PlotVariable yVar)
            : base(new PlotVariableRange(x, xVar), new PlotVariableRange(y, yVar), yVar.Name)
        {
            _props = new LineProperties() { Name = yVar.Name };
        }

        public PointSeries(double[] x, double[] y, string title, string xLabel = "x", string yLabel = "y")
            : base(new PlotVariableRange(x, new PlotVariable(xLabel)), new PlotVariableRange(y, new PlotVariable(yLabel)), title)
        {
            _props = new LineProperties() { Name = title };
        }

        /// <summary>
        /// Created by every constructor and has no setter, so callers change the existing object
        /// rather than replace it.
        /// </summary>
        public LineProperties Properties
        {
            get { return _props; }
        }
    }
}

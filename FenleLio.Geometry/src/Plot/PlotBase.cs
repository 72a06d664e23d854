/*
 * A base plot that holds a title, a coordinate system, and one axes object each for x and y; each
 * axes object can carry several variable ranges with one selected. The constructors wrap raw
 * arrays or ranges into axes. SelectAxes copies selected indices from plot settings, matching them
 * by axis name. X, Y and ToTable read whichever ranges are currently selected.
 */
using System.Text;

namespace FenleLio.Geometry.Plot
{
    public class PlotBase : IPlot
    {
        private string _title;
        private CoordinateType _coord;
        private PlotAxes _x;
        private PlotAxes _y;

        /// <summary>
        /// Starts with empty axes and a placeholder title; every constructor sets the coordinate
        /// system to Rectangular.
        /// </summary>
        public PlotBase()
        {
            _x = new PlotAxes();
            _y = new PlotAxes();
            _title = "Title Not Set";
            _coord = CoordinateType.Rectangular;
        }

        public PlotBase(PlotAxes x, PlotAxes y, string title)
        {
            _x = x;
            _y = y;
            _title = title;
            _coord = CoordinateType.Rectangular;
        }

        public PlotBase(PlotAxes x, PlotVariableRange  y, string title)
        {
            _x = x;
            _y = new PlotAxes(y);
            _title = title;
            _coord = CoordinateType.Rectangular;
        }

        public PlotBase(PlotVariableRange x, PlotVariableRange y, string title)
        {
            _x = new PlotAxes(x);
            _y = new PlotAxes(y);
            _title = title;
            _coord = CoordinateType.Rectangular;
        }

        /// <summary>
        /// Each array is wrapped in a range whose variable is named by the given label, and each
        /// range is then wrapped in single-range axes.
        /// </summary>
        public PlotBase(double[] x, double[] y, string title, string xLabel = "x", string yLabel = "y")
        {
            PlotVariableRange pvrX = new PlotVariableRange(x, new PlotVariable(xLabel));

            PlotVariableRange pvrY = new PlotVariableRange(y, new PlotVariable(yLabel));

            _x = new PlotAxes(pvrX);
            _y = new PlotAxes(pvrY);

            _title = title;
            _coord = CoordinateType.Rectangular;
        }

        /// <summary>
        /// Axes whose name has no entry in ps.VariableAxes keep their current selection; a matching
        /// entry copies only the selected index, not the ranges themselves.
        /// </summary>
        public virtual void SelectAxes(PlotSettings ps)
        {
            if (ps.VariableAxes.ContainsKey(_x.Name))
            {
                _x.SelectedIndex = ps.VariableAxes[_x.Name].SelectedIndex;
            }

            if (ps.VariableAxes.ContainsKey(_y.Name))
            {
                _y.SelectedIndex = ps.VariableAxes[_y.Name].SelectedIndex;
            }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public CoordinateType CoordinateSystem
        {
            get { return _coord; }
            set { _coord = value; }
        }

        public PlotAxes XAxes
        {
            get { return _x; }
            set { _x = value; }
        }

        public PlotAxes YAxes
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Returns the range the x axes currently select, so the result changes after SelectAxes.
        /// </summary>
        public PlotVariableRange X
        {
            get { return _x.Selected; }
        }

        public PlotVariableRange Y
        {
            get { return _y.Selected; }
        }

        /// <summary>
        /// Writes the title line, then the x and y range texts joined with no separator between
        /// them.
        /// </summary>
        public virtual string ToTable()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(Title);

            sb.Append(this.X.ToString() + this.Y.ToString());

            return sb.ToString();
        }
    }
}

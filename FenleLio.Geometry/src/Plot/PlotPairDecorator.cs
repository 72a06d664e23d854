using System;
using System.Text;
using FenleLio.Framework;

namespace FenleLio.Geometry.Plot {
    /// <summary>
    /// Decorates a plot pair so it can be presented through <see cref="IPlotConvert"/>.
    /// </summary>
    public class PlotPairDecorator : IPlotConvert {
        #region Instance Data
        private PlotPair _plot;
        private PlotPairType _type;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotPairDecorator"/> class.
        /// </summary>
        /// <param name="plot">The plot to decorate.</param>
        /// <param name="plotStyle">The type of plot to decorate the plot as</param>
        public PlotPairDecorator(PlotPair plot, PlotPairType plotStyle = PlotPairType.RealImaginary) {
            _plot = plot;
            _type = plotStyle;
        }

        #endregion

        #region IPlotConvert Members

        /// <summary>
        /// Gets the name of the plot.
        /// </summary>
        /// <value>
        /// The name of the plot as <see cref="String"/> [Read-Only]
        /// </value>
        public string Name {
            get { return _plot.Title; }
        }
        /// <summary>
        /// Gets or sets the settings to use when plotting. [Read-Write]
        /// </summary>
        public PlotSettings Settings {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the save path. [Read-Write]
        /// </summary>
        public string SavePath {
            get;
            set;
        }

        /// <summary>
        /// Exports the plot as a table.
        /// </summary>
        /// <returns>A string that represents the plot as a table.</returns>
        public string ToTable() {
            return _plot.ToTable();
        }

        /// <summary>
        /// Converts this instance to OxyPlot.
        /// </summary>
        /// <returns>The plot as an Oxyplot PlotModel object</returns>
        public OxyPlot.PlotModel ToOxyPlot() {
            // A pair whose first plot has no series gives null, and the second plot is never
            // checked.
            if (_plot.A.Series.Count == 0) {
                return null;
            }

            // Axes are selected on both plots before conversion, so the settings change the
            // wrapped plots themselves.
            _plot.A.SelectAxes(Settings);
            _plot.B.SelectAxes(Settings);

            return OxyPlotFigure.Convert(_plot, _type);
        }

        public void ToGnuplot()
        {
            if (_plot.A.Series.Count == 0)
            {
                return;
            }

            GnuplotFigure fig = new GnuplotFigure();
            // The external plot always uses the real and imaginary style, whatever style this
            // wrapper was built with.
            fig.Plot(_plot, PlotPairType.RealImaginary, null);
            GnuplotProcess gp = new GnuplotProcess();
            // The script is run and the process is then closed, so nothing is kept between calls.
            gp.Run(fig.PlotScript);
            gp.Close();
        }

        #endregion
    }
}

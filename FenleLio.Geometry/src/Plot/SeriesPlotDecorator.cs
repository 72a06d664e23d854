using System;
using System.Text;
using FenleLio.Framework;

namespace FenleLio.Geometry.Plot {
    /// <summary>
    /// Wraps a series plot; conversion ignores Settings and SavePath.
    /// </summary>
    public class SeriesPlotDecorator : IPlotConvert {
        private SeriesPlot _innerPlot;
 
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPlotDecorator"/> class.
        /// </summary>
        /// <param name="plot">The plot.</param>
        public SeriesPlotDecorator(SeriesPlot plot) {
            _innerPlot = plot;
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
            get { return _innerPlot.Title; }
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
            return _innerPlot.ToTable();
        }

        /// <summary>
        /// Converts this instance to OxyPlot.
        /// </summary>
        /// <returns>The plot as an Oxyplot PlotModel object</returns>
        public OxyPlot.PlotModel ToOxyPlot() {
            return OxyPlotFigure.Convert(_innerPlot);
        }

        #endregion
    }
}

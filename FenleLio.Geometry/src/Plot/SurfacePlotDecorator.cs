using System;
using System.Text;
using FenleLio.Framework;

namespace FenleLio.Geometry.Plot {
    /// <summary>
    /// Decorates a surface plot so that appropriate interface structures can be displayed.
    /// </summary>
    public class SurfacePlotDecorator : IPlotConvert {

        #region Instance Data
        private SurfacePlot _surfacePlot;
        private ILimitCriterion _criterion;
        private string _req;
        #endregion

        #region Construction
        /// <summary>
        /// The criterion and match text are optional and are only passed through to the conversion.
        /// </summary>
        public SurfacePlotDecorator(SurfacePlot splot, ILimitCriterion crit = null, string reqMatch = null) {
            _surfacePlot = splot;
            _criterion = crit;
            _req = reqMatch;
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
            get { return _surfacePlot.Title; }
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
            return _surfacePlot.ToTable();
        }

        /// <summary>
        /// Converts this instance to OxyPlot.
        /// </summary>
        /// <returns>The plot as an Oxyplot PlotModel object</returns>
        public OxyPlot.PlotModel ToOxyPlot() {
            if (_surfacePlot == null || Settings == null) {
                return null;
            }

            // Conversion writes the settings' color map and axis selections into the wrapped plot,
            // so they remain after the call.
            _surfacePlot.ColorMap.Type = Settings.ContourColorMap;
            // Only axes named in the settings are changed; the rest keep their current selection.
            if(Settings.VariableAxes.ContainsKey(_surfacePlot.XAxes.Name))
                _surfacePlot.XAxes.SelectedIndex = Settings.VariableAxes[_surfacePlot.XAxes.Name].SelectedIndex;
            if (Settings.VariableAxes.ContainsKey(_surfacePlot.YAxes.Name))
                _surfacePlot.YAxes.SelectedIndex = Settings.VariableAxes[_surfacePlot.YAxes.Name].SelectedIndex;

            return OxyPlotFigure.Convert(_surfacePlot, Settings, _criterion, _req);
        }

        #endregion
    }
}

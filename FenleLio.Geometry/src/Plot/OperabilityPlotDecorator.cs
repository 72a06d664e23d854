using System;
using System.Linq;
using System.Text;
using FenleLio.Framework;

namespace FenleLio.Geometry.Plot {
    /// <summary>
    /// Used to wrap an operability plot for presentation in the GUI
    /// </summary>
    public class OperabilityPlotDecorator : IPlotConvert {

        #region Instance Data
        /// <summary>
        /// Wraps one operability result along with an optional region to highlight when drawing.
        /// </summary>
        private Operability _operability;
        private IExceededRegion _highlightRegion;
        #endregion

        #region Construction

        public OperabilityPlotDecorator(Operability plot) {
            _operability = plot;
            _highlightRegion = null;
            SavePath = null;
        }
        #endregion

        #region Operations

        /// <summary>
        /// Picks the region whose criterion is the same instance as the one given; passing null
        /// clears the highlight.
        /// </summary>
        public void SetHighlightRegion(ILimitCriterion hlc = null) {
            IExceededRegion hlr = null;
            
            if (hlc != null) {
                foreach (IExceededRegion r in _operability.Regions) {
                    // This compares references, not values, so an equal but separate criterion
                    // does not match. When several regions match, the last one wins.
                    if ((object)r.Criterion == (object)hlc)
                        hlr = r;
                }
                // If no region matches, the whole plot is highlighted when the criterion name
                // contains the plot's own criterion name.
                if (hlr == null && !string.IsNullOrEmpty(_operability.Criterion.Name) && hlc.Name.Contains(_operability.Criterion.Name))
                    hlr = _operability;
            }

            _highlightRegion = hlr;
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
            get { return _operability.Title; }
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
            return _operability.ToTable();
        }

        /// <summary>
        /// Converts this instance to OxyPlot.
        /// </summary>
        /// <returns>The plot as an Oxyplot PlotModel object</returns>
        public OxyPlot.PlotModel ToOxyPlot() {
            // Without settings there is nothing to convert, so callers receive null instead of an
            // exception.
            if (_operability == null || Settings == null) {
                return null;
            }

            return OxyPlotFigure.Convert((IOperabilityPlot)_operability, Settings, _highlightRegion);
        }

        #endregion
    }
}

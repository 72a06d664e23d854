using System;
using System.Collections.Generic;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents the (presumed normalized) results of a wave scatter diagram.
    /// Values are stored in a hash map so they can be set back by the wave height or wave
    /// period.
    /// 
    /// We assume for now that the wave height and wave period are unique values. If multiple
    /// scatter diagrams are created with multiple wave heights/periods, then the scatter diagram
    /// results would have to be additive.
    /// </summary>
    public class WaveScatterDiagram
    {
        #region Members
        IDictionary<double, WaveScatterBin> _waveHeights;
        IDictionary<double, WaveScatterBin> _wavePeriods;
        double _factor;
        Matrix _probabilities;
        WaveScatterDiagramType _type;
        #endregion

        #region Constructors

        private WaveScatterDiagram()
        {
            _waveHeights = new Dictionary<double, WaveScatterBin>();
            _wavePeriods = new Dictionary<double, WaveScatterBin>();
            _probabilities = null;
            _type = WaveScatterDiagramType.Occurences;
        }

        public WaveScatterDiagram(IList<double> waveHeights, IList<double> wavePeriods,
            WaveScatterDiagramType type)
            : this()
        {
            // Bins are numbered in the order the lists are given, so the first height is row 0 and
            // the first period is column 0 of the matrix.
            int i = 0;
            int j = 0 ;
            // Dictionary.Add throws ArgumentException on a repeated height or period, so each
            // value on an axis must be unique.
            foreach (double h in waveHeights)
                _waveHeights.Add(new KeyValuePair<double,WaveScatterBin>(h, new WaveScatterBin(i++)));
            foreach (double p in wavePeriods)
                _wavePeriods.Add(new KeyValuePair<double, WaveScatterBin>(p, new WaveScatterBin(j++)));
            // The matrix is sized from the list counts, which match the dictionary counts only
            // when there are no duplicates.
            _probabilities = new Matrix(waveHeights.Count, wavePeriods.Count);
            _type = type;
        }

        public WaveScatterDiagram(WaveScatterDiagram other)
        {
            // The dictionaries are copied but the bins inside are shared with the other diagram,
            // so extents set through one show in both.
            _waveHeights = new Dictionary<double, WaveScatterBin>(other._waveHeights);
            _wavePeriods = new Dictionary<double, WaveScatterBin>(other._wavePeriods);
            _probabilities = new Matrix(other._probabilities as IMatrix);
            _type = other._type;
            _factor = other._factor;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets an entry in the scatter diagram for a given probability.
        /// </summary>
        public double this[double waveHeight, double wavePeriod]
        {
            get
            {
                double retVal = 0;
                // For an occurrence diagram the count is divided by the total, cast to int, to
                // give a fraction. Totals below one truncate to zero and give a divide by zero,
                // and a fractional total is rounded down before dividing.
                if(_type == WaveScatterDiagramType.Occurences)
                    retVal = (_probabilities[_waveHeights[waveHeight].Index,
                        _wavePeriods[wavePeriod].Index]) / (int)this.Total;
                // For example, a stored value of 12.5 in a percent diagram reads back as 0.125.
                if(_type == WaveScatterDiagramType.Percentages)
                    // This returns a fraction.
                    retVal = (_probabilities[_waveHeights[waveHeight].Index,
                        _wavePeriods[wavePeriod].Index]) / 100.0;
                if (_type == WaveScatterDiagramType.Fractions)
                    retVal = _probabilities[_waveHeights[waveHeight].Index,
                        _wavePeriods[wavePeriod].Index];
                return retVal;
            }
            set {
                // Each bin's extents grow to cover every value written into its row or column.
                _waveHeights[waveHeight].Extents.IncludeValue(value);
                _wavePeriods[wavePeriod].Extents.IncludeValue(value);
                _probabilities[_waveHeights[waveHeight].Index,
                    _wavePeriods[wavePeriod].Index] = value;
            }
        }


        public ICollection<double> WaveHeights
        {
            // These return copies, so callers cannot add or remove axis entries. Order follows the
            // dictionary, which is not guaranteed to be the input order.
            get { return new List<double>(_waveHeights.Keys); }
        }

        public ICollection<double> WavePeriods
        {
            get { return new List<double>(_wavePeriods.Keys); }
        }

        public IDictionary<double,WaveScatterBin> WaveHeightBins
        {
            get { return new Dictionary<double, WaveScatterBin> (_waveHeights); }
        }

        public IDictionary<double, WaveScatterBin> WavePeriodBins
        {
            get { return new Dictionary<double, WaveScatterBin>(_wavePeriods); }
        }

        public WaveScatterDiagramType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Gets the overall scale factor of the scatter diagram
        /// Not currently used.
        /// </summary>
        public double ScaleFactor
        {
            get { return _factor; }
            set {
                // Accepts the closed range 0 to 1. Anything outside it throws before the field
                // changes.
                if (value < 0 || value > 1)
                    throw new ArgumentException("Factor must be between 0 and 1");
                _factor = value; }
        }



        /// <summary>
        /// Gets the total number of instances in the scatter diagram if it's an occurrence scatter diagram,
        /// otherwise the total probability/fractions.
        /// </summary>
        public double Total
        {
            get
            {
                // This sums every cell, so it costs rows times columns on each call, and the
                // indexer getter calls it on every occurrence read.
                double total = 0;
                for (int i = 0; i < _probabilities.Rows; i++)
                    for (int j = 0; j < _probabilities.Columns; j++)
                        total += _probabilities[i, j];
                return total;
            }
        }
        #endregion
    }
}

using System.Collections.Generic;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The transfer function data set class holds a set of transfer function analyses that correspond to
    /// different sea state conditions.  For instance, the wave exicitation to an essentially unrestrained body
    /// might produce six transfer functions of complex valued coefficients for angular frequency and the units
    /// of the incoming waves.  An additional condition may be the the wave excitation coefficients in a different
    /// seastate.
    /// </summary>
    public class TransferFunctionDataSet
    {
        /// <summary>
        /// Each analysis is keyed by its condition description, one analysis per description.
        /// </summary>
        private IDictionary<string, TransferFunctionAnalysis> _data;

        public TransferFunctionDataSet()
        {
            _data = new Dictionary<string, TransferFunctionAnalysis>();
        }

        /// <summary>
        /// Adds a time series response to the transfer function analysis. It's accomplished through working with a description
        /// that defines the condition of the analysis (possibly include the title in the key).
        /// </summary>
        /// <param name="responses">A collection of time series corresponding to the indentified transfer function.</param>
        /// <param name="input">The input driving this condition.</param>
        /// <param name="omega">The excitation frequency of the response.</param>
        /// <param name="omegaE">The resulting frequency in the response.</param>
        /// <param name="description">Identifies the condition of this analysis.</param>
        /// <param name="title">Identifies details concerning the row of data.</param>
        /// <param name="ppOption">Options to prepare the data for response analysis.</param>
        public void Add(IList<TimeSeries> responses, TimeSeries input, double omega, double omegaE, string description, string title="", TFPreProcessOption ppOption = TFPreProcessOption.None)
        {
            // The channel list is fixed from the first call for a description. Later calls must
            // supply the same channel names, or the per-response errors are recorded in the
            // statistics.
            if (!_data.ContainsKey(description))
            {
                IList<string> channels = new List<string>();
                foreach (var ts in responses)
                    channels.Add(ts.VariableDescriptor.Name);
                _data.Add(description, new TransferFunctionAnalysis(channels, description, title));
            }
            // The same description is passed on so that the analysis consistency check always
            // passes. The title is used only when the analysis is first created.
            _data[description].Add(responses, input, omega, omegaE, description, ppOption);
        }

        /// <summary>
        /// Returns the transfer function analysis associated with the key or null.
        /// </summary>
        public TransferFunctionAnalysis Value(string key)
        {
            // Returns null for an unknown key, unlike Component, which throws.
            if (_data.ContainsKey(key))
                return _data[key];
            return null;
        }

        /// <summary>
        /// An enumerator over all the keys for the transfer function data set.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get { return _data.Keys; }  
        }

        public IEnumerable<TransferFunctionAnalysis> Values
        {
            get { return _data.Values; }
        }
    }

}

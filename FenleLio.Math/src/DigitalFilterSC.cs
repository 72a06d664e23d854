using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// A type of digital filter made by serially cascading a given number of digital filters which typically have
    /// different orders and magnitude responses but together yield a desired overall magnitude response.
    /// </summary>
    public class DigitalFilterSC : IDigitalFilter
    {
        private List<DigitalFilter> _filterCascade;
        private double[] _gains;

        /// <summary>
        /// Constructor for DigitalFilterSC using a supplied list of filters and scale gains to scale input x vals and
        /// separately each serial stage
        /// </summary>
        /// <param name="filterCascade">Ordered list of filters to apply in a serial cascade with the ith filter occurring before the i+1th</param>
        /// <param name="gains">gains[0] scales the input x values.  gains[i] scales output of the (i-1)th filter to produce a new value for filtering by the ith filter for i>0.</param>
        public DigitalFilterSC(IList<DigitalFilter> filterCascade, double[] gains)
        {
            if (gains == null || filterCascade == null)
            {
                // There must be exactly one more gain than filters: one for the input plus one
                // after each stage.
                throw new NullReferenceException("DigitalFilterSC constructor arguments cannot be null");
            }
            if (gains.Length != filterCascade.Count + 1)
            {
                throw new ArgumentException("Must provide correct number of gains");
            }

            _filterCascade = new List<DigitalFilter>();
            _gains = new double[gains.Length];
            gains.CopyTo(_gains, 0);
            foreach (DigitalFilter filter in filterCascade)
            {
                // Each stage is deep-copied, so later changes to the caller's filters do not
                // affect the cascade.
                _filterCascade.Add(new DigitalFilter(filter));
            }
        }

        public IList<double> Filter(IList<double> x)
        {
            // This copies the input so the caller's list is not scaled in place.
            IList<double> filtered = new List<double>(x);

            for (int i = 0; i < filtered.Count; i++)
            {
                // gains[0] scales the input before the first section.
                filtered[i] *= _gains[0];
            }

            for (int j = 0; j < _filterCascade.Count; j++)
            {
                // apply the filtering
                filtered = _filterCascade[j].Filter(filtered);

                // scale the values in the result
                for (int i = 0; i < filtered.Count; i++)
                {
                    // gains[j+1] scales the output of section j. Example: gains {0.5, 2} around a
                    // pass-through section b = {1}, a = {1} map 1 to 1.
                    filtered[i] *= _gains[j + 1];
                }
            }

            return filtered;
        }
    }
}

using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class is a DLP for dealing with RAOMotionDataSets
    /// </summary>
    public class MotionsDLP : DominantLoadParameter<RAOMotionDataSet>, IEquatable<MotionsDLP>
    {
        /// <summary>
        /// The type of motion to search for
        /// </summary>
        private MotionType _motionType;

        /// <summary>
        /// Constructs a custom motionsDLP using input values of motion type and derivative type.
        /// </summary>
        /// <param name="descriptor"> A descriptive string. </param>
        /// <param name="motionType"> The type of motion that is being examined </param>
        /// <param name="derivative"> The derivative that is being examined </param>
        public MotionsDLP(string descriptor, MotionType motionType, int derivative):
            base()
        {
            // Zero is accepted and selects the undifferentiated motion.
            if(derivative < 0)
            {
                throw new ArgumentException("Derivatives must be positive");
            }

            _motionType = motionType;
            _derivativeOrder = derivative;
            _descriptor = descriptor;
            // Motions are filtered only on motion type, and every matching set is a candidate.
            Filter = CustomFilter;
        }


        /// <summary>
        /// This customfilter will filter the motionDLP ont he basis of Motion Type.
        /// </summary>
        /// <param name="shipResponses"> The response to examine </param>
        /// <returns> The indices of the matching responses </returns>
        private IList<int> CustomFilter(ShipResponses<RAOMotionDataSet> shipResponses)
        {
            IList<int> indices = new List<int>();

            var count = shipResponses.Count;

            for (int index = 0; index < count; index++)
            {
                if(_motionType == shipResponses[index].TypeOfMotion)
                    indices.Add(index);
            }

            return indices;
        }


        /// <summary>
        /// Gets/sets the type of motion that this class is examining
        /// </summary>
        public MotionType TypeOfMotion
        {
            get { return _motionType; }
            set
            {
                _searchResults.Clear();
                _motionType = value;
            }
        }

        /// <summary>
        /// Checks if two motion DLPs are the same
        /// </summary>
        /// <param name="other"> The DLP to compare with </param>
        /// <returns> True if the DLPs are the same </returns>
        bool IEquatable<MotionsDLP>.Equals(MotionsDLP other)
        {
            // The descriptor is not compared here, so two DLPs with different names but the same
            // motion and derivative are equal.
            return _motionType == other._motionType && _derivativeOrder == other._derivativeOrder;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Class NoSpreadingFunction represents a long-crested seaway without spreading for use with seaways.
    /// All of the wave energy travels in the main wave direction.
    /// </summary>
    public class NoSpreadingFunction : CosineSpreadingFunction, ISpreadingFunction
    {
        /// <summary>
        /// The base default constructor sets the main direction.
        /// </summary>
        public NoSpreadingFunction(): base() {}
        /// <summary>
        /// Constructor for a spreading function without spreading.
        /// </summary>
        /// <param name="beta0">The main wave direction.</param>
        public NoSpreadingFunction(double beta0) : base(beta0, Double.NaN, SpreadingFunctionType.LongCrested) {}

        /// <summary>
        /// This is the degree of the spreading function.  It dictates how much spreading the function
        /// exhibits.
        /// </summary>
        public override int Degree => 0;

        /// <summary>
        /// All the energy lies at the main direction, so the unit area is reached there from any
        /// start at or below it.
        /// </summary>
        public override double GetValueFromArea(double startValue, double area)
        {
            if (area <= 0.0)
            {
                return startValue;
            }
            if (startValue > _beta0 || area > M0)
            {
                throw new ArgumentOutOfRangeException(nameof(area), "No spreading: the area is not reached after the start heading.");
            }
            return _beta0;
        }

        /// <summary>
        /// The unit area if the main direction lies in [lowBeta, highBeta], else zero.
        /// </summary>
        public override double Integrate(double lowBeta, double highBeta)
        {
            return (lowBeta <= _beta0 && _beta0 <= highBeta) ? M0 : 0.0;
        }

        /// <summary>
        /// The main direction times the unit area if it lies in [lowBeta, highBeta], else zero.
        /// </summary>
        public override double ComputeFirstMoment(double lowBeta, double highBeta)
        {
            return Integrate(lowBeta, highBeta) * _beta0;
        }

        /// <summary> <see cref="PersistableBase.DeserializeSimpleTypeMembers"/></summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
       }

        /// <summary> <see cref="PersistableBase.DeserializeCompoundTypeMembers"/></summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        /// <summary> <see cref="PersistableBase.SerializeSimpleTypeMembers"/></summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        /// <summary> <see cref="PersistableBase.SerializeCompoundTypeMembers"/></summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }

        // Documentation inherited from ISpreadingFunction
        public SpreadingFunctionType Type
        {
            get
            {
                return SpreadingFunctionType.LongCrested;
            }
        }

        // Documentation inherited from ISpreadingFunction
        public bool IsFrequencyDependent => false;


        // Documentation inherited from ISpreadingFunction
        public Boolean IsHeadingDependent => false;

        // Documentation inherited from ISpreadingFunction
        public IList<Double> ComputeEqualAreaHeadingList(Int32 headingCount, double frequency, out IList<Double> binBoundaries)
        {
            // Only one heading is returned, the main direction, whatever headingCount and
            // frequency are. The single bin boundary is that same heading.
            List<Double> binOutput = new List<Double>(1);
            binBoundaries =  new List<Double>(1);
            binOutput.Add(Beta0);
            binBoundaries.Add(Beta0);
            return binOutput;
        }

        // Documentation inherited from ISpreadingFunction
        public Double Evaluate(Double beta, Double omega)
        {
            // The exact floating-point comparison returns 1 only for beta equal to the main
            // direction and 0 for every other heading.
            if (beta != _beta0)
            {
                return 0.0;
            }
            else
            {
                return 1.0;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace FenleLio.Math
{
    /// <summary>
    /// Complex-valued function of a real argument, stored as independent real and imaginary
    /// distributions sampled at the same abscissae.
    /// </summary>
    public class ContinuousDistributionComplex:
        FenleLio.Framework.PersistableBase, IFunction<double, Complex>
    {
        #region Member Data
        ContinuousDistribution _r;
        ContinuousDistribution _i;
        int _degreeFit;

        // Extents in 'x'
        [Framework.NoAutoInitializeAttribute]
        [Framework.Utilities.ReflectionComparison.IgnoreAttribute]
        Extent1d _argExtents;
        #endregion // Member Data

        /// <summary>
        /// Default constructor
        /// </summary>
        public ContinuousDistributionComplex()
        {
            _r = new ContinuousDistribution();
            _i = new ContinuousDistribution();
            _argExtents = new Extent1d();
        }

        #region Public Methods

        /// <summary>
        /// Adds point to distribution
        /// </summary>
        /// <param name="x">Point to add</param>
        /// <param name="y">Complex value at the point</param>
        public void AddDataPoint(double x, Complex y)
        {
            // Update extents
            _argExtents.IncludeValue(x);

            // Both parts receive the same x, which keeps their point counts equal. Count relies on
            // this.
            _r.AddDataPoint(x, y.Real);
            _i.AddDataPoint(x, y.Imaginary);
        }
        
        /// <summary>
        /// Evaluates the distribution at the given argument, extrapolating to zero
        /// outside the data bounds.
        /// </summary>
        /// <param name="argument">Argument to evaluate the distribution at</param>
        /// <returns>Complex value</returns>
        public Complex Evaluate(double argument)
        {
            return Evaluate(argument, true);
        }

        public Complex Evaluate(double argument, bool extrapolateToZero)
        {
            // The third argument is passed as false to both parts, so both parts are always
            // evaluated the same way.
            return new Complex(
                _r.Evaluate(argument, extrapolateToZero, false),
                _i.Evaluate(argument, extrapolateToZero, false));
        }

        public double EvaluateAbs(double argument)
        {
            return Complex.Abs(Evaluate(argument));
        }

        public double EvaluateArg(double argument)
        {
            return Complex.Arg(Evaluate(argument));
        }

        /// <summary>
        /// Sums multiple distributions from a source list.
        /// </summary>
        /// <param name="distributions">Distribution source.</param>
        /// <returns>
        /// Summed distribution.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="distributions"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown if <paramref name="distributions"/> is empty or holds null entries.
        /// </exception>
        public static ContinuousDistributionComplex Sum(IList<ContinuousDistributionComplex> distributions)
        {
            if (distributions == null)
            {
                throw new ArgumentNullException("distributions", "null argument");
            }

            if (distributions.Count == 0 || distributions.Any(x => x == null))
            {
                throw new ArgumentException("Empty distributions found");
            }

            // The first entry is the starting value. With one entry, that same instance is
            // returned, not a copy.
            ContinuousDistributionComplex sum = distributions[0];
            for (int i = 1; i < distributions.Count; i++)
            {
                sum = sum + distributions[i];
            }

            return sum;
        }

        /// <summary>
        /// Sums two distributions.
        /// </summary>
        /// <param name="lhs">Left-hand operand.</param>
        /// <param name="rhs">Right-hand operand.</param>
        /// <returns>
        /// A summed continuous distribution.
        /// </returns>
        public static ContinuousDistributionComplex operator +(ContinuousDistributionComplex lhs, ContinuousDistributionComplex rhs)
        {
            ContinuousDistribution r = lhs._r + rhs._r;
            ContinuousDistribution i = lhs._i + rhs._i;
            ContinuousDistributionComplex sum = new ContinuousDistributionComplex();
            // Points are taken only at the abscissae of the summed real part. The imaginary sum is
            // evaluated there, so its own extra points are lost.
            foreach (double val in r.XValues)
            {
                sum.AddDataPoint(val, new Complex(r.Evaluate(val), i.Evaluate(val)));
            }

            return sum;
        }
        #endregion // Public Methods

        #region Properties

        /// <summary>
        /// Gets abscissa extents;
        /// </summary>
        public Extent1d AbscissaExtents
        {
            get
            {
                // A copy is returned, so callers cannot alter the stored extents.
                return new Extent1d(_argExtents);
            }
        }

        /// <summary>
        /// Gets the zero distribution.
        /// </summary>
        public static ContinuousDistributionComplex ZeroFunction
        {
            get
            {
                ContinuousDistributionComplex result = new ContinuousDistributionComplex();
                // Spans the whole double range, so it evaluates to zero at any finite argument.
                result.AddDataPoint(double.MinValue, Complex.Zero);
                result.AddDataPoint(double.MaxValue, Complex.Zero);

                return result;
            }
        }

        /// <summary>
        /// Gets or sets degree of fit
        /// </summary>
        public int DegreeFit
        {
            get
            {
                return _degreeFit;
            }
            set
            {
                _degreeFit = value;
                // Kept in step with both parts. After deserialization only _degreeFit is restored
                // here, and the parts carry their own stored degree.
                _r.DegreeFit = value;
                _i.DegreeFit = value;
            }
        }

        /// <summary>
        /// Gets minimum extent value.
        /// </summary>
        public double LowerBound
        {
            get
            {
                return _argExtents.Min;
            }
        }

        /// <summary>
        /// Gets maximum extent value.
        /// </summary>
        public double UpperBound
        {
            get
            {
                return _argExtents.Max;
            }
        }

        /// <summary>
        /// Gets point count
        /// </summary>
        public int Count
        {
            get
            {
                // The counts differ only if the parts were replaced separately, for example
                // through deserialization.
                if (_r.Count == _i.Count)
                {
                    return _r.Count;
                }
                else
                {
                    throw new InvalidOperationException("Real and imaginary distributions have unequal counts");
                }
            }
        }

        /// <summary>
        /// Gets array of data abscissae;
        /// </summary>
        public double[] Abscissae
        {
            get
            {
                return _r.XValues;
            }
        }

        /// <summary>
        /// Gets array of data ordinates;
        /// </summary>
        public Complex[] Ordinates
        {
            get
            {
                Complex[] results = new Complex[Count];
                double[] yR = _r.YValues;
                double[] yI = _i.YValues;

                // Assumes both parts list their y values in the same abscissa order.
                for (int i = 0; i < Count; i++)
                {
                    results[i] = new Complex(yR[i], yI[i]);
                }

                return results;
            }
        }

        public ContinuousDistribution Abs
        {
            get
            {
                ContinuousDistribution result = new ContinuousDistribution();

                foreach (double x in Abscissae)
                {
                    result.AddDataPoint(x, EvaluateAbs(x));
                }

                return result;
            }
        }
        #endregion Properties

        #region Persistence

        /// <summary>
        /// First phase of deserialization; restores simple type members.
        /// </summary>
        /// <param name="reader">Reader.</param>
        public override void DeserializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            int degree;
            if (reader.ReadValue("degreeFit", out degree))
            {
                _degreeFit = degree;
            }
        }

        /// <summary>
        /// Restores compound type members.
        /// </summary>
        /// <param name="reader">Reader.</param>
        public override void DeserializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            Framework.IFenleLioSerializable serializable;
            if (reader.ReadAndCreateInstance("RealComponent", out serializable))
            {
                // The cast yields null if the stored instance is not a ContinuousDistribution.
                _r = serializable as Math.ContinuousDistribution;
            }

            if (reader.ReadAndCreateInstance("ImaginaryComponent", out serializable))
            {
                _i = serializable as Math.ContinuousDistribution;
            }
        }

        /// <summary>
        /// Called immediately after deserialization is complete.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();

            // Extents are not persisted and are rebuilt from the real part's abscissae.
            foreach (KeyValuePair<double, double> value in _r)
            {
                _argExtents.IncludeValue(value.Key);
            }
        }

        /// <summary>
        /// Serializes simple type members.
        /// </summary>
        /// <param name="writer">Writer.</param>
        public override void SerializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("degreeFit", _degreeFit);
        }

        /// <summary>
        /// Serializes compound type members;
        /// </summary>
        /// <param name="writer">Writer.</param>
        public override void SerializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("RealComponent", _r);
            writer.WriteSerializableInstance("ImaginaryComponent", _i);
        }

        #endregion // Persistence
    }
}

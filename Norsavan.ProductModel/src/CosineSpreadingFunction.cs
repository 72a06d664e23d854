/*
 * Base for cosine-power directional spreading functions described by a principal direction _beta0
 * and a total width _betaA. It supplies the lobe bounds, the wrapped offset from _beta0 and a unit
 * zeroth moment. It turns a subclass's GetValueFromArea and ComputeFirstMoment into equal-area
 * heading bins, and it persists _beta0, _betaA and the spreading type.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public abstract class CosineSpreadingFunction : LightWeightPersistableBase
    {
        #region Fields

        protected double _beta0;       // Principal direction
        protected double _betaA;      // Spreading extents
        protected SpreadingFunctionType _spreadingFunctionType;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves a zero-width lobe, with LowerBound = UpperBound = 0, and a Custom type until the
        /// values are deserialized.
        /// </summary>
        protected CosineSpreadingFunction() : base()
        {
            _beta0 = 0.0;
            _betaA = 0.0;
            _spreadingFunctionType = SpreadingFunctionType.Custom;
        }

        /// <summary>
        /// beta0 is brought into 0..2π and betaA made non-negative; for example, betaA = −π/2 is
        /// stored as π/2.
        /// </summary>
        protected CosineSpreadingFunction(double beta0, double betaA, SpreadingFunctionType spreadingFunctionType)
        {
            _beta0 = MathUtil.FitToCircularRange(beta0, 0.0, Constants.TwoPi);
            _betaA = Math.Abs(betaA);
            _spreadingFunctionType = spreadingFunctionType;
        }

        #endregion

        #region Properties

        public abstract int Degree { get; }

        public SpreadingFunctionType SpreadingFunctionType => _spreadingFunctionType;

        public double Beta0 => _beta0;

        public double BetaA => _betaA;
        #endregion

        #region Methods

        /// <summary>
        /// Computes the angles and angular boundaries for each of the equal area bins
        /// </summary>
        public void ComputeEqualAreaHeadingList(int headingCount,
            out double area,
            out IList<double> betas,
            out IList<double> divisions)
        {
            // With M0 = 1, each bin holds 1/headingCount of the area. headingCount must be
            // positive: with zero the loop is skipped and RemoveAt(-1) throws
            // ArgumentOutOfRangeException.
            area = M0 / headingCount;
            betas = new List<double>();
            divisions = new List<double>();

            double start = LowerBound;

            double next = start;
            double last = start;


            for (int i = 0; i < headingCount; i++)
            {
                // Each bin starts where the previous one ended, so boundaries rise from
                // LowerBound; a NaN from a failed solve carries into every later bin.
                next = GetValueFromArea(start, area);

                divisions.Add(next);

                // The first moment over the bin divided by the bin's area is its centroid, which
                // becomes that bin's heading.
                last = ComputeFirstMoment(start, next)/area;
                betas.Add(last);
                start = next;
            }

            // The final boundary is the lobe's upper edge, so it is dropped; 4 headings leave 3
            // interior divisions and 4 betas.
            divisions.RemoveAt(divisions.Count - 1);
        }

        public abstract double GetValueFromArea(double startValue, double area);

        /// <summary>
        /// Returns the offset from _beta0 wrapped into −π..π; with limitBounds it is also clamped
        /// to ±βA/2. Example: _beta0 = 0, βA = π/2 and beta = 1.0 give 1.0, which is clamped to π/4
        /// ≈ 0.785.
        /// </summary>
        public double RelatativeBeta(double beta, bool limitBounds = false)
        {

            // Handle default case
            double relBeta = MathUtil.FitToCircularRange(beta - _beta0, -Math.PI, Math.PI);

            if (limitBounds)
            {
                double maxPermissableValue = 0.5 * _betaA;
                if (relBeta > maxPermissableValue)
                    return maxPermissableValue;
                if (relBeta < -maxPermissableValue)
                    return -maxPermissableValue;
            }

            return relBeta;
        }

        /// <summary>
        /// These bounds are not wrapped, so they can be negative or exceed 2π; for example, _beta0
        /// = 0.1 and βA = 1 give −0.4 and 0.6.
        /// </summary>
        public double LowerBound => _beta0 - (_betaA/2.0);

        public double UpperBound => _beta0 + (_betaA / 2.0);

        public abstract double Integrate(double lowBeta, double highBeta);

        /// <summary>
        /// Fixed at 1, so a subclass density is expected to integrate to 1 across the lobe, as the
        /// cosine-fourth one does.
        /// </summary>
        public double M0 => 1.0;

        public double M1 => _beta0;

        public double M2 => throw new System.NotImplementedException("CosineSpreading functions have not implement the second moment calculation.");

        public abstract double ComputeFirstMoment(double lowBeta, double highBeta);

        #endregion

        #region Serialzation

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // Serialize base class first
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("beta0", _beta0);
            writer.WriteValue("betaA", _betaA);
            writer.WriteValue<SpreadingFunctionType>("SpreadingFunctionType", _spreadingFunctionType);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            System.Diagnostics.Debug.Assert(reader != null);

            // Deserialize base class first
            base.DeserializeSimpleTypeMembers(reader);

            double dbl;
            // Absent keys leave the current values, and values that are read are not wrapped or
            // made absolute as the constructor does.
            if (reader.ReadValue("beta0", out dbl))
                _beta0 = dbl;

            if (reader.ReadValue("betaA", out dbl))
                _betaA = dbl;

            SpreadingFunctionType spf;
            if (reader.ReadValue<SpreadingFunctionType>("SpreadingFunctionType", out spf))
                _spreadingFunctionType = spf;

        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;
using System.Linq;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class represents a point in the propeller inflow lambda and beta
    /// control space.     This control space is unusual because it allows for 
    /// asymmetry of the signal as well as total scaling behavior.  This class contains a set
    /// of six fourier coefficients, which describe the 
    /// </summary>
    public class PropellerInflowVelocityPoint : PersistableBase,
                                                      IControlPoint<PropellerInflowVelocityPoint>
    {
        protected List<Double> _fourierCoeffs;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PropellerInflowVelocityPoint()
        {
            // The default point has six zero coefficients, which is the same count the other
            // constructors enforce.
            _fourierCoeffs = new List<Double>() { 0, 0, 0, 0, 0, 0 };
        }

        /// <summary>
        /// Constructor with input parameters.
        /// </summary>
        /// <param name="coeffs">List of Fourier coefficients that define the harmonic distribution
        /// of the propeller inflow formulation (6E30).  (6 actually required)</param>
        public PropellerInflowVelocityPoint(IEnumerable<Double> coeffs)
        {
            if (coeffs == null)
            {
                throw new ArgumentNullException("coeffs", "Null list of Fourier coefficients passed into constructor.");
            }
            // Count() enumerates the sequence once, and the List copy then enumerates it again. A
            // one-shot enumerable therefore gives an empty list here.
            if (coeffs.Count() != 6)
            {
                throw new InvalidOperationException("Unexpected number of Fourier coefficients passed into constructor.");
            }
            _fourierCoeffs = new List<double>(coeffs);
        }
        /// <summary>
        /// Constructor with input parameters.
        /// </summary>
        /// <param name="C0a">As notated in 6E30, please see that document for reference.</param>
        /// <param name="C1a">C1a is a coefficient removed from the denominator and numerator - please see above note for reference</param>
        /// <param name="E1a">See above note for reference.</param>
        /// <param name="C0t">See above note for reference.</param>
        /// <param name="C1t">See above note for reference.</param>
        /// <param name="E1t">See above note for reference.</param>
        public PropellerInflowVelocityPoint(Double C0a, Double C1a, Double E1a, Double C0t, Double C1t, Double E1t)
        {
            // The coefficient order is C0a, C1a, E1a, C0t, C1t and E1t. Consumers index the
            // coefficients by this position.
            _fourierCoeffs = new List<Double> { C0a, C1a, E1a, C0t, C1t, E1t };
        }

        // Method documentation inherited from Object base class.
        public override bool Equals(object obj)
        {
            PropellerInflowVelocityPoint pc = obj as PropellerInflowVelocityPoint;
            if (pc == null)
            {
                return false;
            }
            if (pc._fourierCoeffs.Count != this._fourierCoeffs.Count)
            {
                return false;
            }
            for (Int32 i = 0; i < _fourierCoeffs.Count; i++)
            {
                // Equality uses the MathUtil tolerance on each coefficient. Two points that
                // compare equal can still produce different hash codes from GetHashCode.
                if (MathUtil.IsNotZero(_fourierCoeffs[i] - pc._fourierCoeffs[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Method documentation inherited from Object base class.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            Int32 hash = 0;
            for (Int32 i = 0; i < _fourierCoeffs.Count; i++)
            {
                // The hash is the XOR of the coefficient hashes, so it does not depend on their
                // order.
                hash ^= _fourierCoeffs[i].GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Return a new PropellerInflowVelocityPoint that has been added to the other
        /// propeller inflow velocity.
        /// </summary>
        /// <param name="other">the other PropellerInflowVelocityPoint object to add to
        /// the current object.</param>
        /// <returns>A new PropellerInflowVelocityPoint object that has had the other PropellerInflowVelocityPoint added
        /// to this one.</returns>
        public PropellerInflowVelocityPoint Add(PropellerInflowVelocityPoint other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other", "Null control point passed into Add.");
            }
            List<double> result = new List<double>();
            // The loop runs over the other point's count. If this point holds fewer coefficients,
            // the indexing throws.
            for (Int32 i = 0; i < other._fourierCoeffs.Count; i++)
            {
                result.Add(_fourierCoeffs[i] + other._fourierCoeffs[i]);
            }
            return new PropellerInflowVelocityPoint(result);
        }

        /// <summary>
        /// Returns a list of the range values from the control point.
        /// </summary>
        public IList<Double> GetRangeValues()
        {
            return new List<Double>(_fourierCoeffs);
        }

        /// <summary>
        /// Returns a new PropellerInflowVelocityPoint object that has been scaled by
        /// some input equivalence value.  
        /// </summary>
        /// <param name="scale">The amount to scale the object's magnitude by.</param>
        public PropellerInflowVelocityPoint ScalarMultiply(double scale)
        {
            List<double> result = new List<double>();
            foreach (Double value in _fourierCoeffs)
            {
                result.Add(value * scale);
            }
            return new PropellerInflowVelocityPoint(result);
        }

        /// <summary>
        /// Replaces the fourier coefficients of this propeller inflow control point.
        /// </summary>
        /// <param name="range">Fourier coefficients describing the velocity profile in
        /// the propeller disk for wake flow (6E30)</param>
        /// <returns>this control, once set.</returns>
        public PropellerInflowVelocityPoint SetRangeValues(IList<Double> range)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range", "Null list of Fourier coefficients passed into SetRangeValues.");
            }
            if (range.Count != 6)
            {
                throw new InvalidOperationException("Unexpected number of Fourier coefficients passed into SetRangeValues.");
            }
            // The coefficients are replaced in place, and change listeners are notified after the
            // list is updated.
            _fourierCoeffs.Clear();
            _fourierCoeffs.AddRange(range);
            RaiseNotifyPersistableStateChanged();
            return this;
        }

        /// <summary> <see cref="PersistableBase.SerializeSimpleTypeMembers"/></summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValueCollection("fourierCoefficients", _fourierCoeffs);
        }

        /// <summary> <see cref="PersistableBase.DeserializeSimpleTypeMembers"/></summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            List<double> readList = new List<double>();
            // If the collection is missing in the stored data, the existing coefficients are kept.
            // The count of the list that is read is not checked.
            if (reader.ReadValueCollection("fourierCoefficients", readList))
            {
                _fourierCoeffs = readList; // replace with read stuff.
            }
        }
    }
}

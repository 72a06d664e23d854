/*
 * A force and coefficient pair that a drag table stores for each speed, readable only through its
 * two properties and persisted as two simple values. The parameterless constructor leaves both
 * fields NaN, which the drag component's Add rejects as unset. Deserialization then fills
 * whichever of the two values the reader finds.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
 
    /// <summary>
    ///  Value Object to model information about Force and Coefficients
    /// </summary>
    public class ForceCoefficientPair : PersistableBase, IComparer<ForceCoefficientPair>, IComparable<ForceCoefficientPair>
    {
        double _force;
        double _coefficient;
 
        public ForceCoefficientPair()
        {
            _force = double.NaN;
            _coefficient = double.NaN;
        }

        public ForceCoefficientPair(double force, double coefficient)
        {
            _force = force;
            _coefficient = coefficient;
        }

        public double Force => _force;

        public double Coefficient => _coefficient;

        /// <summary>
        /// Returns 0 only when both fields are exactly equal, -1 as soon as either field of x is
        /// below the matching field of y, and 1 otherwise; for x = (5, 0.2) and y = (4, 0.3) the
        /// smaller coefficient gives -1.
        /// </summary>
        public int Compare(ForceCoefficientPair x, ForceCoefficientPair y)
        {
            if (x.Force == y.Force && x.Coefficient == y.Coefficient)
                return 0;
            else
                if (x.Force < y.Force || x.Coefficient < y.Coefficient)
                return -1;
            return 1;
        }
 
        /// <summary>
        /// Same rule as Compare, with this instance taking the place of x.
        /// </summary>
        public int CompareTo(ForceCoefficientPair other)
        {
            if (this.Force == other.Force && this.Coefficient == other.Coefficient)
                return 0;
            else
                if (this.Force  < other.Force || this.Coefficient < other.Coefficient)
                return -1;
            return 1;
        }

        #region Class Serialization
        /// <summary>
        /// A value missing from the reader keeps the field's previous value, which is NaN after the
        /// parameterless constructor.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            double parseddouble = 0.0;
            if (reader.ReadValue("force", out parseddouble))
                _force = parseddouble;
            if (reader.ReadValue("coefficient", out parseddouble))
                _coefficient = parseddouble;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("force", _force);
            writer.WriteValue("coefficient", _coefficient);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion
    }
}

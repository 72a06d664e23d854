/*
 * Models a count of ammunition rounds on top of a generic variable-load component keyed by an
 * integer count. The class holds no state of its own: Rounds reads and writes the base's
 * MassBasis, and MassPerRound reads and writes its MassDensity. Each constructor that takes a
 * count hands it to the matching base constructor first, then rejects negative counts.
 * Serialization defers entirely to the base.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Linq;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// An object representation for a round of ammunition.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class Ammunition : VariableLoadComponent<Int32>, IAmmunition
    {
        /// <summary>
        /// A basic constructor.
        /// </summary>
        public Ammunition()
            : base() {}
        /// <summary>
        /// A basic constructor specifying the number of rounds.
        /// </summary>
        public Ammunition(int numRounds)
            : base(numRounds)
        {
            // The check runs only after the base constructor has taken the count, so new
            // Ammunition(-1) ends construction with an ArgumentOutOfRangeException and no object
            // is returned; a count of zero is accepted.
            if (numRounds < 0) throw new System.ArgumentOutOfRangeException("Number of rounds was less than zero in Ammunition constructor.");
        }
        public Ammunition(int numRounds, string kind)
            : base(numRounds, kind)
        {
            if (numRounds < 0) throw new System.ArgumentOutOfRangeException("Number of rounds was less than zero in Ammunition constructor.");
        }

        public Ammunition(int numRounds, string kind, double massPerRound)
            : base(numRounds, kind, massPerRound)
        {
            if (numRounds < 0) throw new System.ArgumentOutOfRangeException("Number of rounds was less than zero in Ammunition constructor.");
        }

        public Ammunition(int numRounds, string kind, double massPerRound, IPoint3d centerOfMass)
            : base(numRounds,kind,massPerRound,centerOfMass)
        {
            if (numRounds < 0) throw new System.ArgumentOutOfRangeException("Number of rounds was less than zero in Ammunition constructor.");
        }

        #region Properties

        /// <summary>
        /// The number of rounds in this canister
        /// </summary>
        [RefreshProperties(RefreshProperties.All)] 
        [DisplayName("Number of Rounds")] 
        [Category("Ammunition Parameters")]
		[System.ComponentModel.Description("The number of rounds in this ammunition component; this update the total mass.")]
		[PropertyOrder(1)]
        public int Rounds
        {
            // Rounds has no backing field, so reading it after a base-side change to MassBasis
            // returns that changed value.
            get { return MassBasis; }
            set
            {
                MassBasis = value;
            }
        }

        [Unit(BaseDimension.Mass)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Number of Rounds")]
        [Category("Ammunition Parameters")]
        [System.ComponentModel.Description("The mass per round of ammunition.")]
        [PropertyOrder(2)]
        public double MassPerRound
        {
            // MassPerRound is likewise an alias, here for the base's MassDensity.
            get { return MassDensity; }
            set 
            {
                MassDensity = value; 
            }
        }
        #endregion

        /// <summary>
        /// Since every value this class exposes is base state, nothing extra needs writing here.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }
        /// <summary>
        /// Kept symmetric with the writer: only base members are read back.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }
    }
}

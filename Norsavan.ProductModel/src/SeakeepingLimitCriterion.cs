/*
 * Defines the criterion types that the preset collections hold. Each pairs the base LimitCriterion
 * fields (name, location, limit, units, levels) with a category, Type, and an integer TypeIndex
 * that holds the cast enum value of the motion, local motion or event it names.
 * SeakeepingLimitCriterion carries an amplitude statistic and SeakeepingExceedanceCriterion an
 * exceedance statistic; the slamming, motion-sickness and motion-interruption classes extend the
 * latter with method parameters. Every class writes and reads its extra values after the base
 * members. Reading assigns a property only when its key is present, so absent keys leave whatever
 * the constructor set.
 */
using System;
using System.Threading.Tasks;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using FenleLio.Geometry.Plot;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines a Seakeeping limit criterion; that is a criterion that has a type to define surface plot,
    /// an integer specifying the particular response um type, and a specified statistical amplitude.
    /// </summary>
    public class SeakeepingLimitCriterion : LimitCriterion, ISeakeepingCriterion
    {
        #region Constructors

        /// <summary>
        /// Type and TypeIndex have private setters, so only the other constructors or
        /// DeserializeSimpleTypeMembers move them off their zero defaults.
        /// </summary>
        public SeakeepingLimitCriterion()
        { }

        /// <summary>
        /// Units follow the enum's integer value. Values 0 to 2 give "m" and 3 or more give "deg";
        /// Name is the enum name and Location is empty.
        /// </summary>
        public SeakeepingLimitCriterion(DegreeOfFreedom dof, double limit = 0, StatisticalAmplitudeType statType = StatisticalAmplitudeType.AmplitudeSignificant)
        {
            Type = SeakeepingCriterionType.ShipMotions;
            TypeIndex = (int) dof;

            Stat = statType;

            Name = dof.ToString();
            Location = "";
            Limit = limit;

            Units = (int) dof < 3 ? "m" : "deg";
        }

        /// <summary>
        /// Name joins point and index, for example "Bridge BodyAccelerationZ". Units are not
        /// inferred and stay empty unless passed.
        /// </summary>
        public SeakeepingLimitCriterion(LocalMotionIndex lmi, string poi = "CG", double limit = 0, string units = "", StatisticalAmplitudeType statType = StatisticalAmplitudeType.AmplitudeSignificant)
        {
            Type = SeakeepingCriterionType.LocalMotions;
            TypeIndex = (int)lmi;

            Stat = statType;

            Name = poi + " " + lmi.ToString();
            Location = poi;
            Limit = limit;
            Units = units;
        }

        /// <summary>
        /// A custom criterion has no enum behind it, so TypeIndex is -1 and the statistic is fixed
        /// to significant amplitude.
        /// </summary>
        public SeakeepingLimitCriterion(string name, string poi = "CG", double limit = 0, string units = "")
        {
            Type = SeakeepingCriterionType.Custom;
            TypeIndex = -1;
            Stat = StatisticalAmplitudeType.AmplitudeSignificant;

            Name = name;
            Location = poi;
            Limit = limit;
            Units = units;
        }

        /// <summary>
        /// Copies each field the other constructors set, plus Levels. Clone needs this path because
        /// Type and TypeIndex can't be set from outside.
        /// </summary>
        public SeakeepingLimitCriterion(SeakeepingLimitCriterion other)
        {
            Type = other.Type;
            TypeIndex = other.TypeIndex;
            Stat = other.Stat;

            Name = other.Name;
            Location = other.Location;
            Limit = other.Limit;
            Units = other.Units;
            Levels = other.Levels;
        }

        public override object Clone()
        {
            return new SeakeepingLimitCriterion(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Type picks the response family and TypeIndex the member within it.
        /// </summary>
        public SeakeepingCriterionType Type { get; private set; }

        public int TypeIndex { get; private set; }

        public StatisticalAmplitudeType Stat { get; set; }

        #endregion

        #region Does it's own serialization
        /// <summary>
        /// These keys must match the ones read in DeserializeSimpleTypeMembers. Changing a key
        /// string leaves previously written values unread.
        /// </summary>
        public override void SerializeSimpleTypeMembers(
            IFenleLioSimpleTypeWriter writer)
        {
            // Serialize component data
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue<SeakeepingCriterionType>("SeakeepingCriterionType", Type);
            writer.WriteValue("SeakeepingCriterionTypeIndex", TypeIndex);
            writer.WriteValue<StatisticalAmplitudeType>("StatisticalAmplitudeType", Stat);
        }

        /// <summary>
        /// Each value is assigned only when its key was read, so data missing a key keeps the
        /// constructor's value; after the parameterless constructor that is the zero default.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(
         IFenleLioSimpleTypeReader reader)
        {
            // Deserialize base members
            base.DeserializeSimpleTypeMembers(reader);

            SeakeepingCriterionType type;
            if (reader.ReadValue<SeakeepingCriterionType>("SeakeepingCriterionType", out type))
            {
                Type = type;
            }

            int typeIndex;
            if (reader.ReadValue("SeakeepingCriterionTypeIndex", out typeIndex))
            {
                TypeIndex = typeIndex;
            }

            StatisticalAmplitudeType stat;
            if (reader.ReadValue<StatisticalAmplitudeType>("StatisticalAmplitudeType", out stat))
            {
                Stat = stat;
            }
        }

        #endregion
    }

    /// <summary>
    /// Combines a Seakeeping event type and an exceedance type.
    /// </summary>
    public class SeakeepingExceedanceCriterion : LimitCriterion, ISeakeepingCriterion
    {
        public SeakeepingExceedanceCriterion()
        { }

        /// <summary>
        /// Name is the point and the event, for example "Forefoot Slamming". Units are always empty
        /// and the threshold becomes Limit.
        /// </summary>
        public SeakeepingExceedanceCriterion(SeakeepingEventIndex ske, string poi = "CG", double threshold = 0, StatisticalExceedanceType excType = StatisticalExceedanceType.PercentTimeIsOver)
        {
            Type = SeakeepingCriterionType.ExceedanceEvents;
            TypeIndex = (int)ske;

            Stat = excType;

            Name = poi + " " + ske.ToString();
            Location = poi;
            Limit = threshold;
            Units = "";
        }
        public SeakeepingExceedanceCriterion(SeakeepingExceedanceCriterion other)
        {
            Type = other.Type;
            TypeIndex = other.TypeIndex;
            Stat = other.Stat;

            Name = other.Name;
            Location = other.Location;
            Limit = other.Limit;
            Units = other.Units;
            Levels = other.Levels;
        }

        /// <summary>
        /// The subclasses override this so their clones keep the subclass type and its extra
        /// settings.
        /// </summary>
        public override object Clone()
        {
            return new SeakeepingExceedanceCriterion(this);
        }

        public SeakeepingCriterionType Type { get; private set; }

        public int TypeIndex { get; private set; }

        public StatisticalExceedanceType Stat { get; set; }

        #region Does it's own serialization
        /// <summary>
        /// Writes the statistic under "StatisticalExceedanceType", a key apart from the amplitude
        /// class's "StatisticalAmplitudeType".
        /// </summary>
        public override void SerializeSimpleTypeMembers(
            IFenleLioSimpleTypeWriter writer)
        {
            // Serialize component data
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue<SeakeepingCriterionType>("SeakeepingCriterionType", Type);
            writer.WriteValue("SeakeepingCriterionTypeIndex", TypeIndex);
            writer.WriteValue<StatisticalExceedanceType>("StatisticalExceedanceType", Stat);
        }

        public override void DeserializeSimpleTypeMembers(
         IFenleLioSimpleTypeReader reader)
        {
            // Deserialize base members
            base.DeserializeSimpleTypeMembers(reader);

            SeakeepingCriterionType type;
            if (reader.ReadValue<SeakeepingCriterionType>("SeakeepingCriterionType", out type))
            {
                Type = type;
            }

            int typeIndex;
            if (reader.ReadValue("SeakeepingCriterionTypeIndex", out typeIndex))
            {
                TypeIndex = typeIndex;
            }

            StatisticalExceedanceType stat;
            if (reader.ReadValue<StatisticalExceedanceType>("StatisticalExceedanceType", out stat))
            {
                Stat = stat;
            }
        }

        #endregion
    }


    public class LimitCriterionSlamming : SeakeepingExceedanceCriterion
    {
        /// <summary>
        /// Sets neither method nor coefficient, so they start at Ochi (the first enum value) and 0
        /// until deserialization assigns them.
        /// </summary>
        public LimitCriterionSlamming()
        { }

        /// <summary>
        /// Defaults to the Ochi method with coefficient 0.0928, so the critical velocity is
        /// 0.0928·sqrt(g·L).
        /// </summary>
        public LimitCriterionSlamming(string poi = "Forefoot", double limit = 20,
            StatisticalExceedanceType exc = StatisticalExceedanceType.EventsPerHour) 
            : base(SeakeepingEventIndex.Slamming, poi, limit, exc)
        {
            CalculationMethod = Method.Ochi;
            Coefficient = 0.0928;
        }

        public override object Clone()
        {
            // Rebuilds through the three-argument constructor, which regenerates Name from
            // Location and the event, then copies method and coefficient.
            return new LimitCriterionSlamming(Location, Limit, Stat) { CalculationMethod = CalculationMethod, Coefficient = Coefficient };
        }

        public double Coefficient { get; set; } // aka slamming index = 0.0928 for OCHI

        public Method CalculationMethod { get; set; }

        public enum Method { Ochi, CriticalVelocity }

        public override string Notes
        { get
            {
                switch (CalculationMethod)
                {
                    case Method.Ochi:
                        // For the defaults this gives "Vcrit = 0.0928(g*L)^0.5", with the
                        // coefficient in current-culture formatting.
                        return "Vcrit = " + Coefficient.ToString() + "(g*L)^0.5";
                    case Method.CriticalVelocity:
                        return "Vcrit = " + Coefficient.ToString();
                    default:
                        return "Unknown";
                }
            } }

        // asumes an internally consistent unit setup
        public double GetCriticalVelocity(double g, double L)
        {
            // Ochi scales the coefficient by sqrt(g·L), so g 9.81 and L 100 give 0.0928 × 31.32 ≈
            // 2.91. CriticalVelocity returns the coefficient itself and ignores g and L. Any other
            // cast value yields NaN.
            switch (CalculationMethod)
            {
                case Method.Ochi:
                    return Coefficient * Math.Sqrt(g * L);
                case Method.CriticalVelocity:
                    return Coefficient;
                default:
                    return double.NaN;
            }
        }

        #region Does it's own serialization
        public override void SerializeSimpleTypeMembers(
            IFenleLioSimpleTypeWriter writer)
        {
            // Serialize component data
            base.SerializeSimpleTypeMembers(writer);

            // The method key comes from nameof, so renaming CalculationMethod changes the stored
            // key and older data would no longer be found. "Coefficient" is a literal and survives
            // a rename.
            writer.WriteValue<Method>(nameof(CalculationMethod), CalculationMethod);
            writer.WriteValue("Coefficient", Coefficient);
        }

        public override void DeserializeSimpleTypeMembers(
         IFenleLioSimpleTypeReader reader)
        {
            // Deserialize base members
            base.DeserializeSimpleTypeMembers(reader);

            Method method;
            if (reader.ReadValue<Method>(nameof(CalculationMethod), out method))
            {
                CalculationMethod = method;
            }

            // If the key is absent, Coefficient keeps its prior value, which is 0 after the
            // parameterless constructor.
            double index;
            if (reader.ReadValue("Coefficient", out index))
            {
                Coefficient = index;
            }
        }

        #endregion

    }

    public class LimitCriterionMSI : SeakeepingExceedanceCriterion
    {
        public LimitCriterionMSI()
        { }

        /// <summary>
        /// Defaults to a 4-hour exposure and the ISO2631 method. The parameterless constructor
        /// leaves ExposureHours at 0 and the method at its zero value, ISO2631.
        /// </summary>
        public LimitCriterionMSI(string poi = "Task Location", double limit = 20.0,
                        StatisticalExceedanceType exc = StatisticalExceedanceType.PercentIncidence) 
                            : base(SeakeepingEventIndex.MotionSicknessIncidence, poi, limit, exc)
        {
            ExposureHours = 4.0;
            CalculationMethod = Method.ISO2631;
        }

        public override object Clone()
        {
            // Rebuilds through the three-argument constructor, then copies method and exposure so
            // the clone stays a LimitCriterionMSI.
            return new LimitCriterionMSI(Location, Limit, Stat) { CalculationMethod = CalculationMethod, ExposureHours = ExposureHours };
        }

        public double ExposureHours { get; set; }

        public Method CalculationMethod { get; set; }

        /// <summary>
        /// ISO shares its value with ISO2631, so both select the same method.
        /// </summary>
        public enum Method { ISO2631, McCauley, Simple, ISO = ISO2631 }

        /// <summary>
        /// For example "Exposure=4hours, Method=McCauley".
        /// </summary>
        public override string Notes { get { return "Exposure=" + ExposureHours.ToString() + "hours, Method=" + CalculationMethod.ToString(); } }

        #region Does it's own serialization
        public override void SerializeSimpleTypeMembers(
            IFenleLioSimpleTypeWriter writer)
        {
            // Serialize component data
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue<Method>(nameof(CalculationMethod), CalculationMethod);
            // Both keys come from nameof, so renaming either property changes what is written and
            // read.
            writer.WriteValue(nameof(ExposureHours), ExposureHours);
        }

        public override void DeserializeSimpleTypeMembers(
         IFenleLioSimpleTypeReader reader)
        {
            // Deserialize base members
            base.DeserializeSimpleTypeMembers(reader);

            Method method;
            if (reader.ReadValue<Method>(nameof(CalculationMethod), out method))
            {
                CalculationMethod = method;
            }

            double duration;
            if (reader.ReadValue(nameof(ExposureHours), out duration))
            {
                ExposureHours = duration;
            }
        }

        #endregion
    }

    public class LimitCriterionMII : SeakeepingExceedanceCriterion
    {
        public LimitCriterionMII()
        { }

        /// <summary>
        /// Defaults to a longitudinal tip coefficient of 0.17 and a lateral one of 0.25; the
        /// parameterless constructor leaves both at 0.
        /// </summary>
        public LimitCriterionMII(string poi = "Task Location", double limit = 1.0,
                StatisticalExceedanceType exc = StatisticalExceedanceType.PercentRuns) 
                : base(SeakeepingEventIndex.MotionInducedInterruption, poi, limit, exc)
        {
            LongitudinalTipCoeff = 0.17;
            LateralTipCoeff = 0.25;
        }

        public override object Clone()
        {
            // Rebuilds through the three-argument constructor, then copies both tip coefficients
            // so the clone stays a LimitCriterionMII.
            return new LimitCriterionMII(Location, Limit, Stat) { LongitudinalTipCoeff = LongitudinalTipCoeff, LateralTipCoeff = LateralTipCoeff };
        }

        public double LongitudinalTipCoeff { get; set; }

        public double LateralTipCoeff { get; set; }

        /// <summary>
        /// With the defaults this reads "ctLat = 0.25, ctLong = 0.17".
        /// </summary>
        public override string Notes { get { return "ctLat = " + LateralTipCoeff.ToString() + ", ctLong = " + LongitudinalTipCoeff.ToString(); } }

        #region Does it's own serialization
        public override void SerializeSimpleTypeMembers(
            IFenleLioSimpleTypeWriter writer)
        {
            // Serialize component data
            base.SerializeSimpleTypeMembers(writer);

            // Keys come from nameof, so they follow the property names.
            writer.WriteValue(nameof(LongitudinalTipCoeff), LongitudinalTipCoeff);
            writer.WriteValue(nameof(LateralTipCoeff), LateralTipCoeff);
        }

        public override void DeserializeSimpleTypeMembers(
         IFenleLioSimpleTypeReader reader)
        {
            // Deserialize base members
            base.DeserializeSimpleTypeMembers(reader);

            // One variable serves both reads. A failed read assigns nothing, so that property
            // keeps its earlier value.
            double coeff;
            if (reader.ReadValue(nameof(LongitudinalTipCoeff), out coeff))
            {
                LongitudinalTipCoeff = coeff;
            }

            if (reader.ReadValue(nameof(LateralTipCoeff), out coeff))
            {
                LateralTipCoeff = coeff;
            }
        }

        #endregion
    }
}

using Pritatia.Stability;

namespace Pritatia
{
    /// <summary>
    /// A criterion as the limits dialog edits it; <see cref="AcquiredStability"/> is checked on
    /// the righting arms alone, <see cref="RequiredHeeling"/> against a heeling arm.
    /// </summary>
    public class Criterion : Criteria
    {
        public Criterion()
        {
        }

        public Criterion(HaType haType)
        {
            HcType = haType;
        }

        /// <summary>A deep copy of the same kind.</summary>
        public virtual Criterion Clone()
        {
            return CopyTo(new Criterion());
        }

        public override CriterionBase Copy()
        {
            return Clone();
        }
    }

    /// <summary>A criterion checked on the righting arms alone.</summary>
    public class AcquiredStability : Criterion
    {
        public AcquiredStability()
            : base(HaType.Undefined)
        {
        }

        public override Criterion Clone()
        {
            return CopyTo(new AcquiredStability());
        }
    }

    /// <summary>A criterion checked against a heeling arm of the given type.</summary>
    public class RequiredHeeling : Criterion
    {
        public RequiredHeeling()
        {
        }

        public RequiredHeeling(HaType haType)
            : base(haType)
        {
        }

        public override Criterion Clone()
        {
            return CopyTo(new RequiredHeeling(HcType));
        }
    }

    /// <summary>A new blank criterion of a given heeling arm type.</summary>
    public class BlankCriterion : Criterion
    {
        public BlankCriterion(HaType haType)
            : base(haType)
        {
        }

        public override Criterion Clone()
        {
            return CopyTo(new BlankCriterion(HcType));
        }
    }
}

using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>A formal limit of a criteria product model, written as a limit.</summary>
    public class StabilityCriterion : Limit
    {
        /// <summary>
        /// LmtAngleUnit is always degrees and LmtPattern is taken from limitType here once;
        /// changing LmtType afterwards does not update the pattern.
        /// </summary>
        public StabilityCriterion(LimitType limitType, LimitMod modifier, string angle1, string angle2, string op, string requirement)
        {
            LmtType = limitType;
            LmtModifier = modifier;
            LmtAngle1 = angle1;
            LmtAngle2 = angle2;
            LmtOperator = op;
            LmtRequirement = requirement;
            LmtAngleUnit = "deg";
            LmtPattern = GetPattern(limitType);
        }
    }

    /// <summary>A named set of formal stability limits (such as a standard's criteria).</summary>
    public class StabilityCriteriaProductModel
    {
        public StabilityCriteriaProductModel(string name)
        {
            // A null name is stored as empty, so Name is never null.
            Name = name ?? string.Empty;
        }

        public string Name { get; private set; }

        public StabilityCriteriaDesignData Data { get; private set; }

        public void SetData(StabilityCriteriaDesignData data)
        {
            Data = data;
        }
    }

    /// <summary>The formal limits of a criteria product model.</summary>
    public class StabilityCriteriaDesignData
    {
        private List<StabilityCriterion> formalLimits = new List<StabilityCriterion>();

        public StabilityCriteriaDesignData()
        {
            Description = string.Empty;
        }

        public string Description { get; set; }

        public IList<StabilityCriterion> FormalLimits
        {
            get { return formalLimits; }
        }

        public void SetFormalLimits(IList<StabilityCriterion> limits)
        {
            // The list is copied, so later changes to the caller's list do not reach FormalLimits;
            // null leaves an empty list.
            formalLimits = limits == null ? new List<StabilityCriterion>() : new List<StabilityCriterion>(limits);
        }
    }
}

using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>A criterion result as the report lists it.</summary>
    public interface IStabilityCrits
    {
        string ConditionName { get; }

        string Description { get; }

        string HeelingArm { get; }

        bool Passed { get; }

        string Result { get; }
    }

    /// <summary>A heeling arm as the report lists it.</summary>
    public interface IStabilityHeelingArms
    {
        string Name { get; }

        string HeelingArmType { get; }

        /// <summary>Arm upright, m.</summary>
        double UprightArm { get; }
    }

    /// <summary>
    /// The outcome of one criterion for one load condition: passed when every limit holds.
    /// </summary>
    public class StabilityCrit : IStabilityCrits
    {
        private readonly List<StabilityLimit> limits = new List<StabilityLimit>();

        public StabilityCrit(string conditionName, string description, string heelingArm)
        {
            ConditionName = conditionName ?? string.Empty;
            Description = description ?? string.Empty;
            HeelingArm = heelingArm ?? string.Empty;
        }

        public string ConditionName { get; private set; }

        public string Description { get; private set; }

        public string HeelingArm { get; private set; }

        public bool Passed
        {
            get
            {
                foreach (StabilityLimit limit in limits)
                {
                    if (!limit.Passed)
                        return false;
                }
                return true;
            }
        }

        public string Result
        {
            get { return Passed ? "Pass" : "Fail"; }
        }

        public IList<StabilityLimit> GetLimits()
        {
            return limits;
        }

        public override string ToString()
        {
            return Description + ": " + Result;
        }
    }

    /// <summary>
    /// The outcome of one limit: the required and the attained value (NaN when it could not be
    /// computed, which fails the limit).
    /// </summary>
    public class StabilityLimit
    {
        public StabilityLimit(Limit limit, double required, double attained, bool passed, string note)
        {
            Definition = limit == null ? string.Empty : limit.ToString();
            Required = required;
            Attained = attained;
            Passed = passed;
            Note = note ?? string.Empty;
        }

        public string Definition { get; private set; }

        public double Required { get; private set; }

        public double Attained { get; private set; }

        public bool Passed { get; private set; }

        public string Result
        {
            get { return Passed ? "Pass" : "Fail"; }
        }

        public string Note { get; private set; }

        public override string ToString()
        {
            return Definition + ": " + Result;
        }
    }
}

using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>
    /// Checks one criterion on the righting-arm curve of a load condition.
    /// </summary>
    public interface IEvaluator
    {
        string Description { get; }

        /// <summary>The criterion's limits.</summary>
        IList<OutputInterval> GetOutputIntervalList();

        /// <summary>The heeling arm the criterion is checked against, or null.</summary>
        heeling_arm HeelingArm { get; }

        /// <summary>Evaluates every limit on the curve.</summary>
        StabilityCrit Evaluate(RightingArmCurve curve);
    }
}

using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>
    /// The hydrostatics of one load condition with its criteria outcomes and the values of the
    /// formal limits.
    /// </summary>
    public class StabilityCriteriaResult : StabilityResult
    {
        private readonly List<StabilityCrit> crits = new List<StabilityCrit>();
        private readonly StabilityCriteriaData criteriaData = new StabilityCriteriaData();

        public StabilityCriteriaResult()
            : base(string.Empty)
        {
        }

        public StabilityCriteriaResult(IStabilityResult result)
            : base(result is StabilityResult ? ((StabilityResult)result).Name : string.Empty)
        {
            foreach (IHydrostatics h in result.Results)
                Results.Add(h);
        }

        public IList<StabilityCrit> Crits
        {
            get { return crits; }
        }

        public StabilityCriteriaData GetCriteriaData()
        {
            return criteriaData;
        }
    }

    /// <summary>The formal limit values of a result, one set per load condition.</summary>
    public class StabilityCriteriaData
    {
        private readonly List<StabilityCriteriaValues> values = new List<StabilityCriteriaValues>();

        public IList<StabilityCriteriaValues> GetValues()
        {
            return values;
        }
    }

    /// <summary>
    /// What the criteria of one load condition read off its righting-arm curve: the formal
    /// limits' outcomes and the curve's key angles and areas (degrees, metres, metre-degrees).
    /// </summary>
    public class StabilityCriteriaValues
    {
        private readonly List<StabilityLimit> limits = new List<StabilityLimit>();

        public StabilityCriteriaValues(RightingArmCurve curve)
        {
            MaxGzAngle = curve.MaxGzAngle();
            double at;
            MaxGz = curve.Max(curve.MinAngle, curve.MaxAngle, false, out at);
            VanishingAngle = curve.VanishingAngle();
            FloodingAngle = curve.FloodingAngle();
            AreaToVanishing = curve.Area(0.0, VanishingAngle, false, false);
            Gz90 = curve.MaxAngle >= 90.0 ? curve.Gz(90.0) : double.NaN;
            Displacement = curve.Displacement;
        }

        public IList<StabilityLimit> Limits
        {
            get { return limits; }
        }

        public double MaxGz { get; private set; }

        public double MaxGzAngle { get; private set; }

        public double VanishingAngle { get; private set; }

        /// <summary>NaN when no downflooding point is immersed.</summary>
        public double FloodingAngle { get; private set; }

        public double AreaToVanishing { get; private set; }

        public double Gz90 { get; private set; }

        /// <summary>Displacement weight in the display unit.</summary>
        public double Displacement { get; private set; }
    }
}

using System;
using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>
    /// One load condition of a STIX analysis as its report shows it: the hydrostatics, the key
    /// values of the righting-arm curve (angles in degrees, arms in metres, areas in
    /// metre-degrees), the sail and lateral plane data typed in, and the main dimensions (from
    /// the hydrostatics, or as typed).
    /// </summary>
    public class STIXResult
    {
        private readonly List<IHydrostatics> results;
        private readonly string baseId = string.Empty;

        public STIXResult(string description, IList<IHydrostatics> results, StabilityCriteriaValues values,
            double sailArea, double ceHeight, double clrHeight, bool floodedBuoyancy)
        {
            Description = description ?? string.Empty;
            this.results = results == null ? new List<IHydrostatics>() : new List<IHydrostatics>(results);
            SailArea = sailArea;
            CEHeight = ceHeight;
            CLRHeight = clrHeight;
            FloodedBuoyancy = floodedBuoyancy;
            if (values != null)
            {
                MaxGz = values.MaxGz;
                MaxGzAngle = values.MaxGzAngle;
                VanishingAngle = values.VanishingAngle;
                FloodingAngle = values.FloodingAngle;
                AreaToVanishing = values.AreaToVanishing;
                Gz90 = values.Gz90;
                Displacement = values.Displacement;
                Limits = values.Limits;
            }
            else
                Limits = new List<StabilityLimit>();
            foreach (IHydrostatics h in this.results)
            {
                if (h.ResultType == StabilityResultType.RightingArm)
                    continue;
                baseId = h.HydrostaticsID;
                ConditionName = h.ConditionName;
                LOA = h.Loa;
                LWL = h.Lwl;
                BOA = h.Boa;
                BWL = h.Bwl;
                break;
            }
            // Heeling lever of the sail area at the heel of the maximum arm: wind pressure on the
            // sails over the lever from the centre of lateral resistance, per displacement.
            WindArm = Displacement > 0.0 ? sailArea * (ceHeight + clrHeight) / Displacement : double.NaN;
        }

        public STIXResult(string description, IList<IHydrostatics> results, StabilityCriteriaValues values,
            double sailArea, double ceHeight, double clrHeight, bool floodedBuoyancy, double loa, double lwl, double boa, double bwl)
            : this(description, results, values, sailArea, ceHeight, clrHeight, floodedBuoyancy)
        {
            LOA = loa;
            LWL = lwl;
            BOA = boa;
            BWL = bwl;
        }

        /// <summary>Id of the upright hydrostatics the heeled results refer to.</summary>
        public string GetBaseId()
        {
            return baseId;
        }

        public IList<IHydrostatics> Results
        {
            get { return results; }
        }

        public string Description { get; private set; }

        public string ConditionName { get; private set; }

        public double SailArea { get; private set; }

        public double CEHeight { get; private set; }

        public double CLRHeight { get; private set; }

        public bool FloodedBuoyancy { get; private set; }

        public double LOA { get; private set; }

        public double LWL { get; private set; }

        public double BOA { get; private set; }

        public double BWL { get; private set; }

        public double MaxGz { get; private set; }

        public double MaxGzAngle { get; private set; }

        public double VanishingAngle { get; private set; }

        public double FloodingAngle { get; private set; }

        public double AreaToVanishing { get; private set; }

        public double Gz90 { get; private set; }

        /// <summary>Displacement weight in the display unit.</summary>
        public double Displacement { get; private set; }

        /// <summary>Sail area times the height of its centre above the centre of lateral resistance, per displacement weight (m^3 per display weight unit).</summary>
        public double WindArm { get; private set; }

        /// <summary>The formal limits' outcomes.</summary>
        public IList<StabilityLimit> Limits { get; private set; }
    }
}

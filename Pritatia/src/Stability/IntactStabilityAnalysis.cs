using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Pritatia.Stability
{
    /// <summary>
    /// Intact stability: after the upright hydrostatics, the righting arm of each load condition at
    /// each heel angle (display angle units), with the displacement and centre of gravity held.
    /// </summary>
    public class IntactStabilityAnalysis : UprightHydrostaticsAnalysis
    {
        private readonly List<double> heelAngles;
        private readonly List<double> gzMaxAngles = new List<double>();

        public IntactStabilityAnalysis()
            : this(null, null, null)
        {
        }

        public IntactStabilityAnalysis(string name, string description, IList<double> heelAngles)
            : base(name, description)
        {
            this.heelAngles = heelAngles == null ? new List<double>() : new List<double>(heelAngles);
        }

        public override StabilityAnalysisType AnalysisType
        {
            get { return StabilityAnalysisType.Intact; }
        }

        /// <summary>The heel angles, display angle units.</summary>
        public IList<double> HeelAngles
        {
            get { return heelAngles; }
        }

        /// <summary>The heel angle of the largest righting arm of each load condition of the last run.</summary>
        public IList<double> GZMaxAngleList()
        {
            return new List<double>(gzMaxAngles);
        }

        /// <summary>Records the heel of the largest righting arm of a load condition.</summary>
        public void AddGZMaxAngle(double angle)
        {
            gzMaxAngles.Add(angle);
        }

        public void ClearGZMaxAngles()
        {
            gzMaxAngles.Clear();
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValueCollection("HeelAngles", heelAngles);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValueCollection("HeelAngles", heelAngles);
        }
    }
}

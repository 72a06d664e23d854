using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>
    /// The hydrostatics of one load condition: the upright result first, then one result per heel
    /// angle when righting arms were computed.
    /// </summary>
    public class StabilityResult : IStabilityResult
    {
        private readonly List<IHydrostatics> results = new List<IHydrostatics>();

        public StabilityResult(string name)
        {
            Name = name ?? string.Empty;
        }

        public string Name { get; set; }

        public IList<IHydrostatics> Results
        {
            get { return results; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>
    /// The hydrostatics results of one load condition: the upright result first, then one result
    /// per heel angle when righting arms were computed.
    /// </summary>
    public interface IStabilityResult
    {
        IList<IHydrostatics> Results { get; }
    }
}

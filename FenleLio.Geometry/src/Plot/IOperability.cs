/*
 * An exceeded-region result that also exposes its criteria set, a list of regions and the required
 * range.
 */
using System.Collections.Generic;

namespace FenleLio.Geometry.Plot
{
    public interface IOperability : IExceededRegion
    {
        LimitCriteria Criteria { get; }
        List<ExceededRegion> Regions { get; }
        LimitCriteria.RequiredRange RequiredRange { get; }
    }
}

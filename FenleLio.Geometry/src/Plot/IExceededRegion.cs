/*
 * A region where a limit criterion is exceeded, given as 2D polygons together with a percentage.
 */
using System.Collections.Generic;

namespace FenleLio.Geometry.Plot
{
    public interface IExceededRegion
    {
        double Percentage { get; }
        List<Polygon2D> Polygons { get; }
        ILimitCriterion Criterion { get; }
    }
}

using FenleLio.Geometry;

namespace Pritatia.Stability
{
    /// <summary>
    /// The floated location of any point of interest: an analysis result's own world location, or
    /// the body location for a point that was never floated.
    /// </summary>
    public static class PointOfInterestLocations
    {
        extension(IPointOfInterest point)
        {
            public IPoint3d WorldLocation
            {
                get { return point is AnalysisPoint analysisPoint ? analysisPoint.WorldLocation : point.BodyLocation; }
            }
        }
    }
}

using FenleLio.Geometry;

namespace Pritatia.Stability
{
    /// <summary>
    /// A point of interest as one hydrostatics result holds it: its body location and where it
    /// ended up in the world once the hull floated.
    /// </summary>
    public class AnalysisPoint : PointOfInterest
    {
        public AnalysisPoint()
        {
            WorldLocation = new Point3d();
        }

        public AnalysisPoint(IPointOfInterest point, IPoint3d worldLocation)
            : base(point)
        {
            WorldLocation = worldLocation;
        }

        /// <summary>Location after floating; Z is the height above the waterplane.</summary>
        public IPoint3d WorldLocation { get; set; }
    }
}

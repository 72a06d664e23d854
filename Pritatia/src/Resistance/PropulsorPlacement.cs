using FenleLio.Geometry;

namespace Pritatia.Resistance
{
    /// <summary>
    /// Where a propulsor sits: the centre of its disk and its axis (X) with a second direction
    /// (Y) fixing the frame. Metres.
    /// </summary>
    public class PropulsorPlacement
    {
        public PropulsorPlacement()
        {
            Origin = new Point3d(0.0, 0.0, 0.0);
            XAxis = new Vector3d(1.0, 0.0, 0.0);
            YAxis = new Vector3d(0.0, 1.0, 0.0);
        }

        public PropulsorPlacement(PropulsorPlacement other)
        {
            Origin = new Point3d(other.Origin.X, other.Origin.Y, other.Origin.Z);
            XAxis = new Vector3d(other.XAxis);
            YAxis = new Vector3d(other.YAxis);
        }

        public Point3d Origin { get; private set; }

        public IVector3d XAxis { get; set; }

        public IVector3d YAxis { get; set; }
    }
}

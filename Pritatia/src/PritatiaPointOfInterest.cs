using FenleLio.Geometry;

namespace Pritatia
{
    /// <summary>
    /// A point of interest picked in the model by the points-of-interest command.
    /// </summary>
    public class PritatiaPointOfInterest : PointOfInterest
    {
        public PritatiaPointOfInterest(string name, IPoint3d bodyLocation, bool calculate, bool isDownflood)
            : base(name, bodyLocation, calculate, isDownflood)
        {
        }
    }
}

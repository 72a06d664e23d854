using FenleLio.Geometry;
using RMA.OpenNURBS;

namespace Pritatia.Stability
{
    /// <summary>
    /// A point of interest carried with a concept: its name and body location, and whether the
    /// analyses report it and treat it as a downflooding point.
    /// </summary>
    public class BodyPlane
    {
        public BodyPlane(string name, On3dPoint location, bool calculate, bool isDownflood)
        {
            Name = name;
            Location = new Point3d(location.x, location.y, location.z);
            Calculate = calculate;
            IsDownflood = isDownflood;
        }

        public string Name { get; private set; }

        public IPoint3d Location { get; private set; }

        public bool Calculate { get; private set; }

        public bool IsDownflood { get; private set; }
    }
}

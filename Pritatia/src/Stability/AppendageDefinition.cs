using FenleLio.Geometry;

namespace Pritatia.Stability
{
    /// <summary>
    /// An appendage (keel, rudder, bulb) given by its displaced volume and its centre, added to
    /// the hull's hydrostatics when it is under water.
    /// </summary>
    public class AppendageDefinition
    {
        public AppendageDefinition()
        {
            Name = string.Empty;
        }

        public AppendageDefinition(string name, double volume, Point3DVal center)
        {
            Name = name;
            Volume = volume;
            Center = center;
        }

        public string Name { get; set; }

        /// <summary>Displaced volume, m^3.</summary>
        public double Volume { get; set; }

        /// <summary>Centre of the volume in body coordinates, m.</summary>
        public Point3DVal Center { get; set; }
    }
}

using System;

namespace Pritatia.Stability
{
    /// <summary>
    /// A displacing object (hull surface, polysurface or mesh) of a hydrostatics result.
    /// </summary>
    public class DisplacerObject : IRhinoObjectData, IStabilityDisplacerData
    {
        public DisplacerObject(string objectType, string name, Guid id)
        {
            ObjectType = objectType;
            Name = name;
            ID = id;
        }

        public string ObjectType { get; set; }

        public string Name { get; set; }

        public Guid ID { get; set; }
    }
}

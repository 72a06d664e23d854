using System.Collections.Generic;
using Norsavan.ProductModel;

namespace Pritatia.Resistance
{
    /// <summary>
    /// A propulsor of a CFD analysis: its id and name, disk geometry (diameter, hub, thickness,
    /// placement and rotation), open-water performance and the simulation profiles (speed and
    /// rate of turn) it is run at. Lengths in metres.
    /// </summary>
    public interface ISimericsPropulsorModel
    {
        uint Id { get; }

        string Name { get; }

        double Diameter { get; set; }

        double HubDiameter { get; set; }

        /// <summary>Axial thickness of the disk (same as <see cref="HubThickness"/>).</summary>
        double Thickness { get; set; }

        double HubThickness { get; set; }

        /// <summary>Centre of the disk (Origin) and its axis (XAxis).</summary>
        PropulsorPlacement Placement { get; }

        PropulsorRotation Rotation { get; set; }

        PropulsorPerformance PropulsorPerformance { get; set; }

        IEnumerable<SimericsSimulationProfile> SimulationProfiles { get; }

        void AddSimulationProfile(SimericsSimulationProfile profile);

        /// <summary>A copy of the propulsor under a new id.</summary>
        SimericsPropeller CopyAs(uint id);

        /// <summary>Writes the propulsor's data file next to the analysis; false when it has no folder.</summary>
        bool Save3dm();
    }
}

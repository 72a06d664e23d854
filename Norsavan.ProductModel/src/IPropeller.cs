using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the abstract concept of a lifting-line propeller.
    /// </summary>
    public interface IPropeller : IPropulsor
    {
        /// <summary>Gets or sets the collection of radial blade distributions.</summary>
        PropulsorBladeRadialDistributions RadialBladeDistributions { get; set; }

        /// <summary>Gets or sets the number of blades on the propeller.</summary>
        int NumberBlades { get; set; }

        /// <summary>Gets the radius of the propeller, as defined by the Diameter property.</summary>
        double Radius { get; }

        /// <summary>Gets the radius of the hub, as defined by the HubDiameter property.</summary>
        double HubRadius { get; }

        /// <summary>
        /// Creates an "analysis mesh" representing the propeller blade
        /// </summary>
        /// <param name="numRadialPanels">The number or radial (spanwise) panels.</param>
        /// <param name="numAzimuthalPanels">The number of azimuthal (blade angle) panels.</param>
        PropellerDiscretization CreateDiscreteRepresentation(int numRadialPanels, int numAzimuthalPanels);
    }
}

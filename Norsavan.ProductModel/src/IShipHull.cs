using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// An component representing the primary structure of the vessel which provides buoyancy, dynamic lift and maneuvering forces.
	/// </summary>
    public interface IShipHull : IHull, IDisplacer, IComponent
    {
        /// <summary>
        /// Hydrodynamic models attached to the hull; any of them may be unset until an analysis
        /// fills it.
        /// </summary>
        IResistanceModel ResistanceModel
        {
            get;
            set;
        }
        IAddedMass AddedMass
        {
            get;
            set;
        }
        IDamping Damping
        {
            get;
            set;
        }
        IDiffraction Diffraction
        {
            get;
            set;
        }
        IManeuveringCoefficients ManeuveringCoefficients
        {
            get;
            set;
        }
        /// <summary>
        /// Strip theory potentials computed ahead of time and reused so that a simulation does not
        /// solve the sections again.
        /// </summary>
        StripTheorySectionCollection PrecomputedPotentials
        {
            get;
            set;
        }
	}
}

using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A view of a ship simulation which is specific to a vessel.
    /// </summary>
    public interface IShipSimulationView : ISimulationView<IShipConcept>, ITerrestialSimulationView
    {
        /// <summary>
        /// Get the configuration of the externally applied forces.
        /// </summary>
        ForceModelConfiguration ForceModelConfiguration 
        {	
            // Read only; the forces acting in the simulation are configured through the scenario,
            // not through the view.
            get; 
        }

        /// <summary>
        /// Placement of all rigid bodies.
        /// </summary>
        IAxis2Placement FreeFloatPlacement
        { 
            get; 
        }
    }
}

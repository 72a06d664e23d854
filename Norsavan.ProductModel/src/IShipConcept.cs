using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A concept defines the characteristics of a particular vessel.  This concept may be used to instantiate simulation scenarios.
    /// </summary>
    /// <remarks>
    /// A concept which is locked is also immutable.  No further modifications may be made to a locked concept.
    /// </remarks>
    public interface IShipConcept : IConcept, IRootTaxon
    {
        /// <summary>
        /// Parameters describing this ship as designed.  Weights may differ from load condition of ship.
        /// </summary>
        ShipParticulars DesignParticulars { get; }

        /// <summary>
        /// These apply to the Static Ship Scenario, Impulse Response Scenario, the Freeform Simulation
        /// </summary>
        ShipConceptCoordinateSystemType CoordinateSystem { get; set; }

        /// <summary>
        /// The load condition for the design or simulation.  This is simply report keeping.  It does not affect any calculations.
        /// </summary>
        string LoadCondition { get; set; }

        /// <summary>
        /// The X coordinate of the after perpendicular.  
        /// </summary>
        /// <remarks>For an Norsavan 4.X model grid, the after perpendicular is the forward of the two perpendiculars.</remarks>
        double XAftPerpendicular { get; set; }

        /// <summary>
        /// The Z coordinate of the baseline.
        /// </summary>
        /// <remarks>This is used as the datum level for computing points of interest.  It also shifts the results of 
        /// many data output and force output grids.</remarks>
        double ZBaseline { get; set; }
    }
}

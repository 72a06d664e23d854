using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A configuration of a ship concept, placed with respect to a master coordinate system.
    /// </summary>
    public interface IShipConceptConfiguration : IConfiguration<IShipConcept>
    {
        /// <summary>
        /// Gets or sets the placement of the configuration with respect to a master coordinate system.
        /// </summary>
        IAxis2Placement Placement { get; set; }
    }
}

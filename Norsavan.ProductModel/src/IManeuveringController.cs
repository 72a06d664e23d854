using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the controller that allows a time-domain or frequency-domain simulation to from experiment values of maneuvering
    /// derivatives.
    /// </summary>
    public interface IManeuveringController : IController
    {
        /// <summary>Gets or sets the initiate maneuver time.</summary>
        double InitiateManeuverTime { get; set; }
    }
}

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a vessel load condition, composed of load cases of very similar definition.
    /// </summary>
    public interface ILoadCondition : IMass, IFenleLioSerializable
    {
        /// <summary>
        /// Gets and sets the name of the condition.
        /// </summary>
        string LoadConditionName { get; set; }
    }
}

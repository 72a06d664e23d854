using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a mount subcomponent that is used to connect other components, concept of precise motion inhibition.
    /// </summary>
    public interface IMount : IComponent
    {
        /// <summary>
        /// Gets and sets a value indicating type of mount.
        /// </summary>
        string Kind { get; set; }
    }
}

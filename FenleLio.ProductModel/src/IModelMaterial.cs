using System.ComponentModel;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents a material characteristic.
    /// </summary>
    public interface IModelMaterial : IReferenceable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the density.
        /// </summary>
        /// <value>
        /// The density.
        /// </value>
        double Density { get; }
    }
}

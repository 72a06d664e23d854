using System.ComponentModel;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Represents external (and common to all controlled models) data required to run a force model dynamics application.
    /// </summary>
    [Obsolete]
    public interface IExternalForceModelData : IReferenceable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }
    }
}

using FenleLio.Math;
using FenleLio.Geometry;


namespace Norsavan.ProductModel
{
    /// <summary>
    /// Wave system whose components come from a sea spectrum, spread in heading by the spreading
    /// function.
    /// </summary>
    public interface ISpectralWaveSystem : IWaveSystemExtended
    {
        /// <summary>
        /// Gets the sea spectrum.
        /// </summary>
        /// <value>The sea spectrum.</value>
        ISeaSpectrum SeaSpectrum
        {
            get;
        }

        /// <summary>
        /// Gets the spreading function.
        /// </summary>
        /// <value>The spreading function.</value>
        ISpreadingFunction SpreadingFunction
        {
            get;
        }

    }
}

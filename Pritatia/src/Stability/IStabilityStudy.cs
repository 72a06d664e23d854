using FenleLio.ProductModel;
using Norsavan.ProductModel;

namespace Pritatia.Stability
{
    /// <summary>
    /// The study holding the stability concepts, scenarios and simulations.
    /// </summary>
    public interface IStabilityStudy : IStudy
    {
        IGravitationalFieldEnvironment GravitationalFieldEnvironment { get; }

        IWaveEnvironment WaveEnvironment { get; }

        /// <summary>The study's environment conditions (fluid properties).</summary>
        CalmWaterEnvironment GetConditions();

        /// <summary>Follows a change of the product model (hooked to its change event).</summary>
        void OnProductModelChanged(object sender, System.EventArgs e);
    }
}

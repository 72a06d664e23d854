using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A physical simulation scenario which is affected by water and the related driving forces, wave, current and wind.
    /// </summary>
    public interface ITerrestialSimulationView : ISimulationView
    {
        /// <summary>
        /// Air dynamic properties.
        /// </summary>
        FluidProperties AirProperties
        {
            // Constant for the simulation; read only on the view.
            get;
        }

        /// <summary>
        /// Gravity and fundamental world constants.
        /// </summary>
        Gravity Gravity
        {
            get;
        }

        /// <summary>
        /// Water dynamic properties.
        /// </summary>
        FluidProperties WaterProperties
        {
            get;
        }
    }
}

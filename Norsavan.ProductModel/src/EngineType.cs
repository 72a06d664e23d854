namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the type of engine provided by an <see cref="IPrime"/>.
    /// </summary>
    public enum EngineType : int
    {
        /// <summary>
        /// Engine type is unknown and has yet to be set.
        /// </summary>
        Unknown,
        /// <summary>
        /// Diesel internal combustion engine
        /// </summary>
        Diesel,
        /// <summary>
        /// Gasoline/petrol internal combustion engine
        /// </summary>
        Gasoline,
        /// <summary>
        /// Gas-turbine engine.
        /// </summary>
        GasTurbine,
        /// <summary>
        /// Steam-turbine engine driven by a captive or separate boiler.
        /// </summary>
        SteamTurbine
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Defines the different types of wind environment.
    /// </summary>
    public enum WindEnvironmentType
    {
        /// <summary>
        ///     The friction is uniform throughout the vertical column, and the roughness length is a constant almost infinitesimal value.
        /// </summary>
        AerodynamicallySmooth = 0,

        /// <summary>
        ///     A roughness length is determined by an equation based on the Froude number.
        /// </summary>
        Charnock = 1,

        /// <summary>
        ///     Applies a power law based on a 1/7 power.
        /// </summary>
        OneSeventhPowerLaw = 2,

        /// <summary>
        ///     Determines the roughness length by using the Movable Bed Physical Model correlations that are based on the fluid
        ///     friction Velocity.
        /// </summary>
        Volkov = 3
    }
}

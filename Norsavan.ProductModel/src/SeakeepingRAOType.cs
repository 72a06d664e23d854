namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Which seakeeping analysis is to be performed on the vessel.
    /// </summary>
    public enum SeakeepingRAOType
    {
        /// <summary>
        ///     Undetermined.
        /// </summary>
        Default = 0,
        /// <summary>
        ///     The ship motions, given the wave excitation forces and moments.
        /// </summary>
        Motion = 1,
        /// <summary>
        ///     The wave forces an moments experienced by the vessel due to the generation of outgoing waves. This is a sort of
        ///     reverse-excitation-force situation.
        /// </summary>
        Radiation = 2,
        /// <summary>
        ///     The wave forces experienced by a ship if the hull is immobile.
        /// </summary>
        Diffraction = 3,
        /// <summary>
        ///     The wave forces on the mobile ship if the seafloor and the ship do not interact (are immobile).
        /// </summary>
        FroudeKrylov = 4,
        /// <summary>
        ///     The force experienced by the ship in a seaway.
        /// </summary>
        Exciting = 5,
        /// <summary>
        ///     Second order (Stokes) calculations.
        /// </summary>
        SecondOrder = 6,
        /// <summary>
        /// Global Loads.
        /// </summary>
        GlobalLoads = 7
    }
}

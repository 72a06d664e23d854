namespace Norsavan.ProductModel
{
    /// <summary>
    /// Types of analysis methods available.
    /// </summary>
    public enum HydrodynamicMethodType : int
    {
        /// <summary>
        /// Zero-fluid frequency response analysis to determine the natural periods of new craft from Stability
        /// analysis information. This product does 6DOF ODE's to find the natural period length from initial
        /// conditions.
        /// </summary>
        TempestLevel0,
        /// <summary>
        /// Uses a preprocessed RAO file to find the periodic response of the vessel in preset wave conditions.
        /// </summary>
        TempestLevel2,
        /// <summary>
        /// Complete BVP computation of the pressure field of the craft in a wave environment, with diffraction
        /// analysis done with a linearized perturbation solution to the Laplace equation yielding the typical
        /// velocity potential RAO data. This analysis algotihm is called WAPA.
        /// </summary>
        TempestLevel3,
        /// <summary>
        /// Uses a vessel shape to sort and interpolate results and build a complete RAO data set from some 
        /// precomputed data set using a strip theory. This is a "legacy" support in Norsavan.
        /// </summary>
        VeresStripTheory,
        /// <summary>
        /// Uses a vessel shape to sort and interpolate results and build a complete RAO data set from some 
        /// precomputed data set using Lord Kelvin's Ship Waves as the Green's function for the discrete singularity
        /// surface. This is a "legacy" support in Norsavan.
        /// </summary>
        VeresHighSpeedTheory
    }
}

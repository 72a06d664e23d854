using System.ComponentModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Defines how the tank's free-surface moment is to be determined via <see cref="StabilityReport" />.
    /// </summary>
    public enum TankFreeSurfaceType
    {
        /// <summary>
        ///     The default value for the enumeration; the specific type has not been defined.
        /// </summary>
        [Bindable(false)]
        Unspecified = 0,

        /// <summary>
        ///     The tank's shape is correctly modeled within the HydroFoils hull hydrostatic simulator for
        ///     the hydrostatic properties, and for computation of the CGBES and MGBES.  The free surface
        ///     moment computed within HydroFoils and the true free-surface value are combined to yield
        ///     a free surface moment due to this tank.
        /// </summary>
        ActualCgShift = 1,

        /// <summary>
        ///     The tank's shape is only modeled correctly for hydrostatic properties.  When computing the position
        ///     of the BES, the tank's value will be placed at least as low as the true free surface moment.  This
        ///     has very little effect on a small tank, but a large tank will have a very pronounced effect.
        /// </summary>
        VirtualVcgShiftTrue = 2,

        /// <summary>
        ///     The tank's shape is only modeled correctly for hydrostatic properties.  When computing the position
        ///     of the BES, the tank will be assumed to be completely filled with liquid.  This produces a very 
        ///     conservative assessment of the tank's impact on the stability metrics.
        /// </summary>
        VirtualVcgShiftMax = 3,

        /// <summary>
        ///     The tank's shape is only modeled correctly for hydrostatic properties.  When computing the position
        ///     of the BES, the tank will be placed at some minimum height from the tanks bottom.  This emulates
        ///     the liquid not reaching one's "max deadweight condition."
        /// </summary>
        VirtualVcgShiftCustom = 4
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    ///     The result type of the stability analysis.
    /// </summary>
    public enum StabilityResultType
    {
        /// <summary>
        /// Zero is the default of an unset field. The values are exclusive: Rollover 0x03 equals
        /// 0x01 | 0x02, so these are not bit flags.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// This is a normal stability result.
        /// </summary>
        FixedFlotationPlane = 0x01,

        /// <summary>
        /// This is the trim/heel angle where the ship is at static equilibrium.
        /// </summary>
        FreeFloatEquilibrium = 0x02,

        /// <summary>
        /// This is the roll angle where (p/n thrust, steady state conditions) the ship would roll over.
        /// </summary>
        Rollover = 0x03,

        /// <summary>
        /// Names the callers use: the fixed flotation plane (waterline integral) and the free floating
        /// rigid body equilibrium.
        /// </summary>
        WaterlineIntegral = FixedFlotationPlane,
        RigidBody = FreeFloatEquilibrium
    }
}

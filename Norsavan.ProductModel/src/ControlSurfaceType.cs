namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the different configurations and installation options available
    /// for hull-based control surfaces, such as those used to control trim, heave,
    /// heading, and roll motion.
    /// </summary>
    public enum ControlSurfaceType : int
    {
        /// <summary>
        /// The rudder is an appendage which protrudes behind the hull and rotates
        /// around an axis attached to a stock on the hull's surface.
        /// </summary>
        FlappedRudder,

        /// <summary>
        /// The rudder is an appendage which protrudes through a horn on the hull
        /// and rotates about an axis attached to a stool on the hull's surface.
        /// </summary>
        HornRudder,

        /// <summary>
        /// The rudder is an appendage which does not protrude behind the transom
        /// and rotates about an axis attached to a large skeg.
        /// </summary>
        SpadeRudder
    };
}

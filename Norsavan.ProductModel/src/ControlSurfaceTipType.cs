namespace Norsavan.ProductModel
{
    /// <summary>
    /// Enumerates the possible shapes to the tip of a control surface. 
    /// </summary>
    public enum ControlSurfaceTipType : int
    {
        /// <summary>
        /// Indicates that the tip is faired, or elliptical in shape.
        /// </summary>
        Faired,
        /// <summary>
        /// Indicates that the tip of the control surface is rectangular.
        /// </summary>
        Square
    }
}

namespace Norsavan.ProductModel
{
    /// <summary>
    ///     Defines the direction of turning.
    /// </summary>
    public enum TurnDirection
    {
        /// <summary>
        ///     The vehicle turns to its port.
        /// </summary>
        Port = -1,

        /// <summary>
        ///     The vehicle turns to its starboard.
        /// </summary>
        Starboard = 1
    }
}

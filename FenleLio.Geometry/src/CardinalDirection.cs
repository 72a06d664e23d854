namespace FenleLio.Geometry
{
    /// <summary>
    /// Values 0 to 2 are the positive axes and 3 to 5 the negative ones in the same order.
    /// </summary>
    public enum CardinalDirection
    {
        PositiveXAxis = 0,
        PositiveYAxis = 1,
        PositiveZAxis = 2,
        NegativeXAxis = 3,
        NegativeYAxis = 4,
        NegativeZAxis = 5,

        /// <summary>Same as <see cref="PositiveXAxis"/>.</summary>
        X = PositiveXAxis,

        /// <summary>Same as <see cref="PositiveYAxis"/>.</summary>
        Y = PositiveYAxis,

        /// <summary>Same as <see cref="PositiveZAxis"/>.</summary>
        Z = PositiveZAxis,
    }
}

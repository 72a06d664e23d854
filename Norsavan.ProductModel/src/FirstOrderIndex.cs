namespace Norsavan.ProductModel
{
    /// <summary>
    /// Positions of the first-order wave quantities in a result array.
    /// </summary>
    enum FirstOrderIndex : int
    {
        /// <summary>
        /// Slots in a first-order result array; ArraySize gives the length, 9.
        /// </summary>
        Elevation = 0,
        Pressure = 1,
        VelocityPotential = 2,
        GradientVelocityPotentialX = 3,
        GradientVelocityPotentialY = 4,
        GradientVelocityPotentialZ = 5,
        OrbitalAccelerationX = 6,
        OrbitalAccelerationY = 7,
        OrbitalAccelerationZ = 8,
        /// <summary>
        /// Must stay one past the last slot.
        /// </summary>
        ArraySize = 9
    }
}

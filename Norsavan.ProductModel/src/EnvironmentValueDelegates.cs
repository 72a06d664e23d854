using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Returns a value of the environment.
    /// </summary>
    public delegate double GetEnvironmentValue();

    /// <summary>
    /// Returns a value of the environment at a depth.
    /// </summary>
    /// <param name="depth">The depth.</param>
    public delegate double GetEnvironmentValueAtDepth(double depth);

    /// <summary>
    /// Returns a vector of the environment at a depth.
    /// </summary>
    /// <param name="depth">The depth.</param>
    public delegate Vector3DVal GetEnvironmentVectorAtDepth(double depth);
}

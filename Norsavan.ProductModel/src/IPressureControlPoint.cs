using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a point in three-space carrying a pressure value.
    /// </summary>
    public interface IPressureControlPoint : IControlPoint<PressureControlPoint>
    {
        /// <summary>Gets or sets the geometric point.</summary>
        Point3DVal Point { get; set; }

        /// <summary>Gets or sets the pressure value at the point.</summary>
        Complex Pressure { get; set; }
    }
}

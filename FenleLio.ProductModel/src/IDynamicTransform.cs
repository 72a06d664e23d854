using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel;

/// <summary>
/// Represents an external dynamic state-based transform.
/// </summary>
public interface IDynamicTransform
{
    /// <summary>
    /// Gets the dynamic transformation.
    /// </summary>
    /// <param name="rd">The record descriptor.</param>
    /// <param name="rec">The record.</param>
    /// <returns>The evaluated transform.</returns>
    AffineMatrix3DVal GetDynamicTransformation(IRecordDescriptor rd, IRecord rec);
}

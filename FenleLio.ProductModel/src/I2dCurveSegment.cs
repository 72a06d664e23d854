namespace FenleLio.ProductModel
{
    /// <summary>
    /// A segment of a curve in a plane (such as a downflooding opening of a point of interest).
    /// </summary>
    public interface I2dCurveSegment
    {
    }
}

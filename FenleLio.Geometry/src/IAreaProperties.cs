/*
 * Four overloads report area properties: the area alone, or with the first or second area moment
 * about a given placement, or the second moment about a computed placement. Each one returns a
 * success flag.
 */
namespace FenleLio.Geometry
{
    public interface IAreaProperties
    {
        bool AreaProperties(out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment);
        bool AreaProperties(IAxis2Placement placement, out double area);
        bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment);
        bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment, out Vector3DVal secondAreaMoment);
    }
}

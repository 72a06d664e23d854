/*
 * The ways a curve's parameter can be defined: by vertex index, by arc length, or by supplied
 * values.
 */
namespace FenleLio.Geometry
{
    public enum ParameterizationType
    {
        Index = 0,
        ArcLength = 1,
        Specified = 2,
    }
}

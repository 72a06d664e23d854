/*
 * A circle curve with a settable radius and a placement that gives its frame.
 */
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface ICircle : ICurve, IAreaProperties
    {
        double Radius { get; set; }
        IAxis2Placement GetPlacement();
    }
}

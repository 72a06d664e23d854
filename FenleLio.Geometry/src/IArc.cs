/*
 * Extends the circle contract with a settable subtended angle, turning it into an arc.
 */
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface IArc : ICircle
    {
        double SubtendedAngle { get; set; }
    }
}

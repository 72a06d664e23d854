/*
 * A mutable 2D point with vector subtraction, an origin vector, distance, and Value for reading or
 * writing both coordinates at once.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface IPoint2d : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        IVector2d Subtract(IPoint2d other);
        IVector2d ToVectorFromOrigin();
	    [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = true)]
	    Point2DVal Value { get; set; }

        double DistanceTo(IPoint2d other);
    }
}

/*
 * A mutable 3D vector with length, Value access, parallel and perpendicular tests, scalar
 * multiply, sum, difference, cross and dot products, unitizing, and angle between vectors. It also
 * takes assignment operators through IAssignOperators.
 */
using System.ComponentModel;

using FenleLio.Math;

namespace FenleLio.Geometry
{
    [TypeConverter(typeof(Vector3dConverter))]
    public interface IVector3d : IGeometry, IAssignOperators<IVector3d>
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        double Length { get; }
        Vector3DVal Value { get; set; }
        void SetCanonical(double x, double y, double z);
        void SetCanonical(IVector3d other);
        bool IsParallel(IVector3d other);
        bool IsPerpendicular(IVector3d other);
        IVector3d ScalarMultiply(double scale);
        IVector3d Add(IVector3d other);
        IVector3d Subtract(IVector3d other);
        /// <summary>
        /// Operand order matters: a.CrossProduct(b) is the negation of b.CrossProduct(a).
        /// </summary>
        IVector3d CrossProduct(IVector3d other);
        void Unitize();
        double DotProduct(IVector3d other);
        double AngleBetween(IVector3d other);
    }
}

/*
 * Complex-valued three-component vector whose X, Y and Z sit in base slots 0 to 2, with base
 * arithmetic results rewrapped into this type.
 */
using FenleLio.Math;

namespace FenleLio.Geometry
{
    [ProtoBuf.ProtoContract()]
    [FenleLio.Framework.ProtoContractSubclassFieldID(5)]
    public class ComplexVector3D : ComplexVector
    {
        public ComplexVector3D() { }

        public ComplexVector3D(ComplexVal x, ComplexVal y, ComplexVal z) : base(3)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Cross product
        /// </summary>
        public ComplexVector3D CrossProduct(Vector3d other)
        {
            // Computes this × other; e.g. this (1,0,0) and other (0,1,0) give Z = 1·1 − 0·0 = 1,
            // i.e. (0,0,1).
            return new ComplexVector3D(other.Z * Y - other.Y * Z, other.X * Z - other.Z * X, other.Y * X - other.X * Y);
        }

        public ComplexVector3D Add(ComplexVector3D other)
        {
            var rv = base.Add(other);
            // The base result is copied element by element into a new 3D vector.
            return new ComplexVector3D(rv[0], rv[1], rv[2]);
        }

        public ComplexVector3D ScalarMultiply(double a)
        {
            var rv = base.ScalarMultiply(a);
            return new ComplexVector3D(rv[0], rv[1], rv[2]);
        }

        /// <summary>
        /// Each access builds a new instance, so changing one Zero never alters another.
        /// </summary>
        public static ComplexVector3D Zero => new ComplexVector3D(ComplexVal.Zero, ComplexVal.Zero, ComplexVal.Zero);

        public ComplexVal X { get => this[0]; set => this[0] = value; }
        public ComplexVal Y { get => this[1]; set => this[1] = value; }
        public ComplexVal Z { get => this[2]; set => this[2] = value; }
    }
}

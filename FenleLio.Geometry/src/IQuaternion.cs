/*
 * A quaternion with W as the scalar part and X, Y, Z as the vector part. It offers unitizing,
 * magnitude, inverse, conjugate, products and sums, power, log and exp, axis-angle form, and
 * conversion to a transformation.
 */
namespace FenleLio.Geometry
{
    public interface IQuaternion : IGeometry
    {
        double W { get; set; }
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        void SetCanonical(double w, double x, double y, double z);
        void Unitize();
        double Magnitude();
        /// <summary>
        /// For a unit quaternion, Inverse and Conjugate give equal results, by quaternion algebra.
        /// </summary>
        IQuaternion Inverse();
        IQuaternion Conjugate();
        double DotProduct(IQuaternion other);
        IQuaternion Pow(double pow);
        IQuaternion Log();
        IQuaternion Exp();
        IQuaternion AxisAngle();
        ITransformation Matrix();
        IQuaternion ScalarMultiply(double scale);
        IQuaternion Multiply(IQuaternion other);
        IQuaternion Add(IQuaternion other);
        IQuaternion Subtract(IQuaternion other);
    }
}

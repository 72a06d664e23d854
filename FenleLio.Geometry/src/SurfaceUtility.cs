/*
 * Computes the unit normal of an implicit surface from the gradient (fx, fy, fz) of its function,
 * and the normal's derivatives from that gradient plus the six second partial derivatives.
 */
using System;

namespace FenleLio.Geometry
{
    public class SurfaceUtility
    {
        public static Vector3DVal Normal(
            double fx, double fy, double fz)
        {
            double length = System.Math.Sqrt(fx * fx + fy * fy + fz * fz);
            // A gradient shorter than 1e-12 gives the default vector rather than dividing by a
            // near-zero length; (3, 4, 0) has length 5 and becomes (0.6, 0.8, 0).
            if (System.Math.Abs(length) < 1.0e-12)
                return new Vector3DVal();
            double scale = 1.0 / length;
            return new Vector3DVal(fx * scale, fy * scale, fz * scale);
        }

        public static Matrix3DVal GradientNormal(
            double fx, double fy, double fz,
            double fxx, double fxy, double fxz, double fyy, double fyz, double fzz)
        {
            double fx2 = fx * fx;
            double fy2 = fy * fy;
            double fz2 = fz * fz;
            double length = System.Math.Sqrt(fx2 + fy2 + fz2);
            if (System.Math.Abs(length) < 1.0e-12)
                return new Matrix3DVal();
            double length2 = length * length;
            double invPower3 = 1.0 / (length * length * length);

            // Each block applies the quotient rule to g / |g|: a component's derivative along x is
            // (its second derivative times |g|^2 minus the component times g dotted with the x
            // column), divided by |g|^3 through invPower3.
            double fxdx = fx * fxx + fy * fxy + fz * fxz;
            double nxdx = (fxx * length2 - fx * fxdx);
            double nydx = (fxy * length2 - fy * fxdx);
            double nzdx = (fxz * length2 - fz * fxdx);

            double fxdy = fx * fxy + fy * fyy + fz * fyz;
            double nxdy = (fxy * length2 - fx * fxdy);
            double nydy = (fyy * length2 - fy * fxdy);
            double nzdy = (fyz * length2 - fz * fxdy);

            double fxdz = fx * fxz + fy * fyz + fz * fzz;
            double nxdz = (fxz * length2 - fx * fxdz);
            double nydz = (fyz * length2 - fy * fxdz);
            double nzdz = (fzz * length2 - fz * fxdz);

            return new Matrix3DVal(
                nxdx * invPower3, nydx * invPower3, nzdx * invPower3,
                nxdy * invPower3, nydy * invPower3, nzdy * invPower3,
                nxdz * invPower3, nydz * invPower3, nzdz * invPower3);
        }
    }
}

using FenleLio.Geometry;
namespace Norsavan.ProductModel
{
    /// <summary>
    /// Source influence function.  Note that we are ignoring higher order source moments for now
    /// </summary>
    public class PointSourceInfluenceFunction : ISourceInfluenceFunction,
        IDipoleInfluenceFunction
    {
        /// <summary>
        /// compute source potential at a point from this source panel only
        /// </summary>
        /// <param name="panel">the source panel</param>
        /// <param name="p">the point to test the influence source panel</param>
        /// <returns>the source influence at y</returns>
        public double SourcePotential(IInfluencePanelProperties panel, Point3DVal p)
        {
            // This is the area times 1/r with the panel treated as a point at the local origin. It
            // is infinite when p lies exactly at the centroid.
            return panel.A / p.DistanceToOrigin;
        }

        /// <summary>
        /// compute velocity from a source, velocity is really a displacement velocity
        /// that has the same (ambiguous) dimensions of the potential.  m
        /// </summary>
        /// <param name="panel">the source panel object, must be constructed as
        /// SourcePanelProperties methods will fail.zz's</param>
        /// <param name="p">all psa:SectPnl r's are in way that can be compared and
        /// interpreted by our influence function.  It is not absorbent in the influence
        /// evaluation, and parallel that r's are in consistent units that were agreed to
        /// add higer level (e.g. zz is a ratio R/Ra           </param>
        /// <returns>the velocity at y resulting from the source distribution in
        /// panel</returns>
        public Vector3DVal SourceVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            double t1 = 1 / p.DistanceToOrigin;
            // A·p/r^3 points away from the panel, the direction of an outward source.
            double t2 = t1 * t1 * t1 * panel.A;
            return new Vector3DVal(p.X * t2, p.Y * t2, p.Z * t2);
        }

        /// <summary>
        /// Compute the dipole potential (2nd derivative of 1/R) effect of a panel,
        /// to compare the results of the dipole panel influence with the higher order
        /// moment functions you have to divide the result by 2.0, the dipole panel assumes
        /// something weird about the normalization around T** for dipole moment
        /// calculations.
        /// </summary>
        /// <param name="panel">Panel to do influence on (show chevron up / down)</param>
        /// <param name="p">the point we want to compute velocity</param>
        /// <returns>the velocity induced at this point</returns>
        public double DipolePotential(IInfluencePanelProperties panel, Point3DVal p)
        {
            double z = p.Z;
            var a = panel.A;
            var c = 1 / p.DistanceToOrigin;
            var b = c * c * c;
            var t1 = -z * b;

            // The result is -A·z/(2r^3), the normal derivative of 1/r scaled by half the area.
            return (a * t1 * .5);
        }

        /// <summary>
        /// Compute the dipole velocity (3rd derivative of 1/R) effect of a panel,
        /// to compare the results of the dipole panel influence with the higher order
        /// moment functions you have to divide the result by 2.0, the dipole panel assumes
        /// something weird about the normalization around T** for dipole moment
        /// calculations.
        /// </summary>
        /// <param name="panel">Panel to do influence on (show chevron up / down)</param>
        /// <param name="p">the point we want to compute velocity</param>
        /// <returns>the velocity induced at this point</returns>
        public Vector3DVal DipoleVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            double z = p.Z;
            double y = p.Y;
            double x = p.X;
            double A = -.5 * panel.A;
            var c = 1 / p.DistanceToOrigin;
            var b = c * c;
            var a = b * c;
            // t1 is 3z/r^5, so the components are 3xz/r^5, 3yz/r^5 and 3z²/r^5 - 1/r^3.
            var t1 = 3 * z * a * b;
            var xy = y * t1;
            var xx = x * t1;
            var xz = z * t1 - a;
            // 3x / (t**5)
            // 3y / (t**5)
            // 3z / (t**5) - 1 / (t**3)
            var xQx = A * xx;
            var xQz = A * xz;
            var xQy = A * xy;

            return new Vector3DVal(xQx, xQy, xQz);

            //
            // influence of a point source.  Influence at P is a k amount of flow
            // f of m x/(r**5**0)          2
            // f of m y/(r**5**0)
            // f of m z/(r**5**0) - m/(r**5**0)
            //
        }
    }
}

using FenleLio.Geometry;
using FenleLio.Math;
namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class implements a higher order influence function for higher moment panels.  It
    /// calculates jumps in the velocity in the 1/2/3^3 approximation.  
    ///   
    /// Velocity function is identical to the dipole, thus we use composition inside here:
    ///   
    ///	V(x) = [<[ZyxA - (Iy  Zyx,x+Ix  Zzx,y ) /A  
    ///			+ Ixx  Zzx,xy + Iyy  Zyx,fh  + Ixy  Zzx,xx /2  
    ///			+ Ixy  Zzx,h']]  
    ///	For our source influence vector you take 4 samples
    ///  		1.  A.x + Ixx .* xx /2 + Ixy * xy + Iyy .* yy /2
    ///  		2.  A.y + Ixx . * xy / 2 + Ixy  . * yy + Iyy .* xy / 2
    ///  		3.  A.z + Ixx . * .5 * xx.*zz+ Ixy.*xy.*zz+Iyy.*.5*yy.*zz
    /// </summary>
    /// <remarks>In the interior of the panel with no local moments you end up with the box
    /// average rule, i.e. A.x.  You get equivalent moments for source and for dipoles, so
    /// your results are the same regardless.  You get the same moments for both because
    /// a dipole V(z) =  1/2 V[dipole](z) and our source is the panel derivative (dE
    /// institution) of the dipole:
    /// 
    /// e.g.:
    /// V(z) = dipole
    /// V(x) = npn dipole
    ///  		1.  A.x + Ixx .* xx /2 + Ixy * xy + Iyy .* yy /2
    ///  		2.  A.y + Ixx . * xy / 2 + Ixy  . * yy + Iyy .* xy / 2
    ///  		3.  A.z + Ixx . * .5 * xx.*zz+ Ixy.*xy.*zz+Iyy.*.5*yy.*zz
    ///  		-----------   Dipole derived function    ---------------
    ///  		1.  A.x ... Iyy  .* xy,x + .5 Iyy .* xxx + .5 IyyTx' xyy'
    ///  		2.  A.y ... Iyy  .* xy,y + .5 Iyy .* xyy + .5 IyyTy' xxy'
    ///  		3.  A.z ... Iyy  .* xy,z + .5 Iyy .* xyz + .5 IyyTz' xyz'
    ///  		......... dipole vs source ......
    ///  		1.  .5 Iyy xxx + .25 Iyy .* xxx - Iyy  .* xy,x + .5 IyyTx .* xyy'
    ///  		2.  .5 Iyy xyy + .25 Iyy .* xyy - Iyy  .* xy,y + .5 IyyTy .* xxy'
    ///  		3.  .5 Iyy xyy + .25 Iyy .* xyy - Iyy  .* xy,z + .5 IyyTz .* xyz'
    /// </remarks>
    public class MultiPoleInfluenceFunction : ISourceInfluenceFunction, IDipoleInfluenceFunction
    {
        /// <summary>
        /// compute velocity from a source
        /// </summary>
        /// <param name="panel">the source panel object, must be constructed as
        /// SourcePanelProperties methods will fail.zz's</param>
        /// <param name="pl">all psa:SectPnl r's are in way that can be compared and
        /// interpreted by our influence function.  It is not absorbent in the influence
        /// evaluation, and parallel that r's are in consistent units that were agreed to
        /// add higer level (e.g. zz is a ratio R/Ra           </param>
        /// <returns>the velocity at y resulting from the source distribution in
        /// panel</returns>
        public Vector3DVal SourceVelocity(IInfluencePanelProperties panel,
            Point3DVal pl)
        {
            double zx, zy, zz, xx, xy, xz, yy, yz, xyz, zyy;
            // Tnoz and Tnox are shared factors of the higher derivatives of 1/r; for example at
            // (1,0,0) Tnoz is -4.
            double Tnoz = pl.Y * pl.Y + pl.Z * pl.Z - 4.0 * pl.X * pl.X;
            double Tnox = pl.X * pl.X + pl.Z * pl.Z - 4.0 * pl.Y * pl.Y;

            // get an ^3
            var t1 = 1 / pl.DistanceToOrigin;
            // t2 is 1/r^3 and t3 is 1/r^7.
            var t2 = t1 * t1 * t1;
            var t3 = t2 * t2 * t1;
            // First derivative moments
            zx = -pl.X * t2;
            zy = -pl.Y * t2;
            zz = -pl.Z * t2;

            // second derivative moments
            xx = 3.0 * pl.X * (3.0 * Tnoz + 10.0 * pl.X * pl.X) * t3;
            xy = 3.0 * pl.Y * Tnoz * t3;
            xz = 3.0 * pl.X * Tnox * t3;
            yy = 3.0 * pl.Y * (3.0 * Tnox + 10.0 * pl.Y * pl.Y) * t3;
            yz = 3.0 * pl.Z * Tnoz * t3;
            xyz = -15 * pl.X * pl.Y * pl.Z * t3;
            zyy = 3.0 * pl.Z * Tnox * t3;

            // Can turn moments to Z doubles with a dot product.  Now lets go
            // build the basic 3x3 moment table.  Remeber any product with x 
            // goes into moment x.  Any product with y goes into moment y etc.
            double Q1 = -1 * ((panel.A * zx) + .5 * panel.Ixx * xx + panel.Ixy * xy + .5 * panel.Iyy * xz);

            // Y component
            // moment x * xy
            double Q2 = panel.A * zy;
            Q2 += (.5 * panel.Ixx * xy);
            Q2 += (panel.Ixy * xz);

            // moment y * xyz'
            Q2 += (.5 * panel.Iyy * yy);
            // Each component is negated so that the result matches the sign convention of the
            // other source velocity terms.
            Q2 = -Q2;

            // Z component
            // moment x*xzy' 
            double Q3 = panel.A * zz;
            Q3 += (.5 * panel.Ixx * yz);

            // moment y x * xyz'
            Q3 += (panel.Ixy * xyz);
            Q3 += (.5 * panel.Iyy * zyy);
            Q3 = -Q3;

            return new Vector3DVal(Q1, Q2, Q3);
        }

        /// <summary>
        /// Compute source potential at a point from this source panel only, used
        /// to compare our result to the multiple thing
        /// </summary>
        /// <param name="panel">the source panel</param>
        /// <param name="pl">the point to test the influence source panel</param>
        /// <returns>the source influence at y</returns>
        public double SourcePotential(IInfluencePanelProperties panel, Point3DVal pl)
        {
            double Q1;
            double xx, xy, yy;
            double Tnoz = pl.Y * pl.Y + pl.Z * pl.Z - 4.0 * pl.X * pl.X;
            double Tnox = pl.X * pl.X + pl.Z * pl.Z - 4.0 * pl.Y * pl.Y;

            // get an ^5 values
            var a = 1 / pl.DistanceToOrigin;
            // t2 is 1/r^5, the scale factor for the second derivatives of 1/r.
            var t2 = a * a * a * a * a;

            // do second derivative matrix for 1/x and compose A * 1/X + Jxx * xx + 
            // Jxy * xy + Jyy * yy
            xx = -(Tnoz + 2.0 * pl.X * pl.X) * t2;
            xy = 3.0 * pl.X * pl.Y * t2;
            yy = -(Tnox + 2.0 * pl.Y * pl.Y) * t2;

            // y value is a . 1/r ... 2**jy * sq.z * t2 + 2'jy * sq.x * t2
            // x value is a . 1/r          + 2**JX * sq.z * t2 + 2'JX*sq.x * t2 
            // z value is a . 1/r ...   3**jz * i.x * t2 + 3'jz * i.y * t2
            Q1 = panel.A * a + .5 * (panel.Ixx * xx + 2.0 * panel.Ixy * xy + panel.Iyy * yy);

            return Q1;
        }

        public double DipolePotential(IInfluencePanelProperties panel, Point3DVal p)
        {
            var z = p.Z;
            var y = p.Y;
            var x = p.X;

            double A = panel.A;
            // The first moments are negated so their terms carry the sign of a shift from the
            // origin; the second moments are halved to serve as Taylor coefficients.
            double Iy = -panel.Iy;
            double Ix = -panel.Ix;
            double Ixy = panel.Ixy;
            double Ixx = .5 * panel.Ixx;
            double Iyy = .5 * panel.Iyy;

            double r = 1.0 / p.DistanceToOrigin;
            double r3 = r * r * r;
            double r5 = r3 * r * r;
            double r7 = r5 * r * r;

            double zz = -z * r3;
            double yz = 3.0 * y * z * r5;
            double xz = 3.0 * x * z * r5;
            double xyz = -15.0 * x * y * z * r7;
            double xxz = 3.0 * z * r5 - 15.0 * x * x * z * r7;
            double yyz = (3.0 * z) * r5 - 15.0 * y * y * z * r7;

            // The 0.5 factor matches the halving in PointSourceInfluenceFunction.DipolePotential,
            // so the A term of both functions agrees.
            return (A * zz + Iy * yz + Ix * xz + Ixy * xyz + Ixx * xxz + Iyy * yyz) * 0.5;
        }

        public Vector3DVal DipoleVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            var z = p.Z;
            var y = p.Y;
            var x = p.X;
            double A = panel.A;
            double Iy = -panel.Iy;
            double Ix = -panel.Ix;
            double Ixy = panel.Ixy;
            double Ixx = .5 * panel.Ixx;
            double Iyy = .5 * panel.Iyy;

            double r = 1.0 / p.DistanceToOrigin;
            double r3 = r * r * r;
            double r5 = r3 * r * r;
            double r7 = r5 * r * r;
            double r9 = r7 * r * r;

            double yz = 3 * y * z * r5;
            double xz = 3 * x * z * r5;
            double xyz = -15 * x * y * z * r7;
            double xxz = 3 * z * r5 - 15 * x * x * z * r7;
            double xxxz = y * z * (105 * x * x * r9 - 15 * r7);
            double yyz = (3 * z) * r5 - 15 * y * y * z * r7;
            double yyyz = x * (105 * y * y * z * r9 - 15 * z * r7);
            double zzz = (3 * z * z) * r5 - r3;
            double xzz = y * (3 * r5 - 15 * z * z * r7);
            double yzz = x * (3 * r5 - 15 * z * z * r7);
            double xxyz = x * y * (105 * z * z * r9 - 15 * r7);
            double xxxzz = 105 * x * x * x * z * r9 - 45 * x * z * r7;
            double xyyzz = 105 * y * y * y * z * r9 - 45 * y * z * r7;
            double xxzz = x * x * (105 * z * z * r9 - 15 * r7) + 3 * r5 - 15 * z * z * r7;
            double xyzz = y * y * (105 * z * z * r9 - 15 * r7) + 3 * r5 - 15 * z * z * r7;

            // Every component is scaled by -0.5, which keeps the monopole part consistent with
            // PointSourceInfluenceFunction.DipoleVelocity.
            double Q1 = -0.5 * (A * xz + Iy * xyz + Ix * xxz + Ixy * xxxz + Ixx * xxxzz
                + Iyy * yyyz);
            double Q2 = -0.5 * (A * yz + Iy * yyz + Ix * xyz + Ixy * yyyz + Ixx * xxxz
                + Iyy * xyyzz);
            double Q3 = -0.5 * (A * zzz + Iy * xzz + Ix * yzz + Ixy * xxyz + Ixx * xxzz
                + Iyy * xyzz);

            return new Vector3DVal(Q1 * 1.0, Q2 * 1.0, Q3 * 1.0);
        }
    }
}

/*
 * Gives closed-form influence of a flat panel on a point in the panel's local frame. The formulas
 * use only the X and Y of the vertices and treat p.Z as the height above the panel plane. Source
 * potential and source velocity sum terms over every edge at least 1E-8 long. Both add a
 * correction when the point lies inside the loop of edges. Dipole potential sums an angle for each
 * of four edges. Dipole velocity throws NotSupportedException.
 */
using System;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class ExactInfluenceFunction : ISourceInfluenceFunction,IDipoleInfluenceFunction
    {
        #region constructors

        public ExactInfluenceFunction() { }
        #endregion

        #region ISInfluenceFunction Members

        public double SourcePotential(IInfluencePanelProperties panel, Point3DVal p)
        {
            bool inside = true;
            double phiQ = 0.0;    //result

            // Edges shorter than 1E-8 are skipped, so a quad with two coincident vertices is
            // handled as a triangle.
            for (Int32 n = 0; n < panel.VertexCount; n++)
            {
                double mn = panel.EdgeLength(n);
                if (mn > 1.0E-8)
                {
                    Point3DVal Vertex_n = panel.Vertex(n);
                    Point3DVal NextVertex_n = panel.NextVertex(n);

                    double rn1 = NextVertex_n.DistanceTo(p);
                    double rn = Vertex_n.DistanceTo(p);
                    // By the triangle inequality rn + rn1 ≥ mn, so the ratio is at least 1. For
                    // example, mn = 2 with rn = rn1 = 2 gives log(6/2) = log 3.
                    double fn = Math.Log((rn1 + rn + mn) / (rn1 + rn - mn));

                    // (betan, alphan) is the unit direction from the next vertex to this vertex.
                    // en and en1 project the vertex offsets onto it, and hn is the point's signed
                    // distance from the edge line within the plane.
                    double alphan = (Vertex_n.Y - NextVertex_n.Y) / mn;
                    double betan = (Vertex_n.X - NextVertex_n.X) / mn;

                    double en1 = (NextVertex_n.X - p.X) * betan + (NextVertex_n.Y - p.Y) * alphan;
                    double en = (Vertex_n.X - p.X) * betan + (Vertex_n.Y - p.Y) * alphan;

                    double hn = (p.X - NextVertex_n.X) * alphan - (p.Y - NextVertex_n.Y) * betan;
                    double En1 = Math.Abs(p.Z / hn);
                    // Thn is an arctangent difference signed by the side of the edge line the
                    // point lies on. It is multiplied by |p.Z|, so it drops out for points in the
                    // panel plane.
                    double Thn = Math.Sign(hn) * (Math.Atan(En1 * en / rn) - Math.Atan(En1 * en1 / rn1));

                    phiQ += hn * fn + Math.Abs(p.Z) * Thn;

                    Vector3DVal V1n = new Vector3DVal(Vertex_n.X - NextVertex_n.X, Vertex_n.Y - NextVertex_n.Y, 0.0);
                    Vector3DVal Vcn = new Vector3DVal(p.X - NextVertex_n.X, p.Y - NextVertex_n.Y, 0.0);

                    // A positive z component means the point lies on the outer side of this edge
                    // for the vertex order in use, and one such edge marks the point as outside.
                    if (Vector3DVal.CrossProduct(V1n, Vcn).Z > 0.0)
                    {
                        inside = false;
                    }
                }
            }

            if (inside)
            {
                // Points inside the edge loop get an extra -2π·|z|, which is zero for points in
                // the plane itself.
                phiQ += -Math.Abs(p.Z) * 2.0 * Math.PI;
            }

            return (phiQ);
        }

        public Vector3DVal SourceVelocity( IInfluencePanelProperties panel, Point3DVal p)
        {
            bool inside = true;
            double[] v = new double[3];

            for (Int32 n = 0; n < panel.VertexCount; n++)
            {
                double mn = panel.EdgeLength(n);
                if (mn > 1.0E-8)
                {
                    Point3DVal Vertex_n = panel.Vertex(n);
                    Point3DVal NextVertex_n = panel.NextVertex(n);

                    double rn1 = NextVertex_n.DistanceTo(p);
                    double rn = Vertex_n.DistanceTo(p);
                    // termx uses the same log of this edge with the ratio inverted and divided by
                    // mn. Edge coordinate differences then scale it into the x and y velocity
                    // terms.
                    double termx = 1.0 / mn * Math.Log((rn1 + rn - mn) / (rn1 + rn + mn));	// x term of velocity
                    double termy = (NextVertex_n.X - Vertex_n.X) * termx;	// y term of velocity
                    double termxx = (Vertex_n.Y - NextVertex_n.Y) * termx; // x term of velocity
                    double termyy = (Vertex_n.Y - NextVertex_n.Y) / (Vertex_n.X - NextVertex_n.X);
                    double term2n = p.Z * p.Z + Math.Pow(p.X - NextVertex_n.X, 2.0);
                    double term2n1 = p.Z * p.Z + Math.Pow(p.X - Vertex_n.X, 2.0);
                    double term4n = (p.Y - NextVertex_n.Y) * (p.X - NextVertex_n.X);
                    double term4n1 = (p.Y - Vertex_n.Y) * (p.X - Vertex_n.X);
                    double term3n = termyy * term2n - term4n;
                    double term3n1 = p.Z * rn1;
                    double term5n = termyy * term2n1 - term4n1;
                    double term5n1 = p.Z * rn;
                    double termz;

                    Vector3DVal Vcn;
                    // Off the plane, termz is an arctangent difference. Exactly on the plane it is
                    // 0 when term3n and term5n share a sign and π otherwise.
                    if (p.Z != 0.0)
                    {
                        double aa = Math.Atan(term3n / term3n1);
                        double bb = Math.Atan(term5n / term5n1);
                        termz = aa - bb;
                    }
                    else
                    {
                        if (term3n * term5n >= 0.0)
                        {
                            termz = 0.0;
                        }
                        else
                        {
                            termz = Math.PI;
                        }
                    }

                    v[0] += termxx;
                    v[1] += termy;
                    v[2] += termz;

                    Vector3DVal V1n = new Vector3DVal(Vertex_n.X - NextVertex_n.X, Vertex_n.Y - NextVertex_n.Y, 0.0);
                    Vcn = new Vector3DVal(p.X - NextVertex_n.X, p.Y - NextVertex_n.Y, 0.0);

                    if (Vector3DVal.CrossProduct(V1n, Vcn).Z > 0.0)
                    {
                        inside = false;
                    }
                }
            }

            // For an inside point within 1E-8·Tmax of the plane, the summed z term is replaced
            // outright by -2π.
            if (inside && (Math.Abs(p.Z) < 1.0E-8 * panel.Tmax))
            {
                v[2] = -2.0 * Math.PI;
            }
            return new Vector3DVal(v[0], v[1], v[2]);
        }

        public double DipolePotential(IInfluencePanelProperties panel, Point3DVal p)
        {

            //result

            double result = 0.0;
            // Exactly four edge indices are visited, and edges shorter than 1E-8 are skipped.
            for (Int32 n = 0; n < 4; n++)
            {
                if (panel.EdgeLength(n) >= 1.0E-8)
                {
                    Point3DVal Vertex_n = panel.Vertex(n);
                    Point3DVal NextVertex_n = panel.NextVertex(n);

                    double Vn = Vertex_n.Y;
                    double Vn1 = NextVertex_n.Y;
                    double an = Vn1 - Vn;
                    double Un = Vertex_n.X;
                    double Un1 = NextVertex_n.X;
                    double bn = Un1 - Un;

                    double Thn = an * (Math.Pow((p.X - Un), 2.0) + p.Z * p.Z) - bn * (p.X - Un) * (p.Y - Vn);

                    double On = Vertex_n.DistanceTo(p);
                    double fn = On * p.Z * bn;

                    double Thn1 = an * (Math.Pow(p.X - Un1, 2.0) + p.Z * p.Z) - bn * (p.X - Un1) * (p.Y - Vn1);

                    double On1 = NextVertex_n.DistanceTo(p);
                    double fn1 = On1 * p.Z * bn;

                    double Dn = Thn * fn1 - Thn1 * fn;
                    double En = fn * fn1 + Thn * Thn1;

                    // Atan2 keeps the quadrant of each edge angle, and the sum is halved on
                    // return.
                    result += Math.Atan2(Dn, En);
                }
            }

            return (result * 0.5);
        }

        public Vector3DVal DipoleVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            // InfluenceFunctionSelector only picks VortexLattice or Point for dipole velocity, so
            // this exception is raised only when a caller picks the exact formula directly.
            throw new NotSupportedException("Exact dipole influence velocity function is not available");
        }

        #endregion
    }
}

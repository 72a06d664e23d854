using System;
using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This evaluates the dipole potential of a four-vertex panel treated as a hyperboloidal patch
    /// with bilinear parameters xi and eta in [-1, 1].
    /// </summary>
    public class HyperBInfluenceFunction : IDipoleInfluenceFunction
    {
        #region privateMembers

        /// <summary>
        /// These are the patch corners in (xi, eta), paired by index and ordered counterclockwise
        /// from (-1, -1).
        /// </summary>
        private int[] _xi0 = new int[] { -1, -1, 1, 1 };
        private int[] _eta0 = new int[] { -1, 1, 1, -1 };

        #endregion

        #region constructors

        public HyperBInfluenceFunction() { }
        
        #endregion

        #region publicMethods

        public double DipolePotential(IInfluencePanelProperties panel, Point3DVal fieldPoint)
        {
            //Hyperboloidal panels have nonlinear surfaces, therefore the patch formulation is used and the panels are represented
            //as 3D points

            Vector3DVal P = new Vector3DVal(panel.LocalToGlobal.TransformPoint(fieldPoint));

            //check if all the vertexes are 4 sided
            if (panel.VertexCount != 4)
            {
                throw new ArgumentException("Method only supports panels with 4 vertices");
            }
             
            //get reversed set of panel vertexes, double values
                                                                //reverse order, convert to double precision, make Vectors instead of Points
            Vector3DVal[] V = panel.GlobalVertices.Select(point => new Vector3DVal(point)).Reverse().ToArray();


            //define constants
            Vector3DVal P0 = 0.25 * (V[0] + V[1] + V[2] + V[3]);
            // These are bilinear coefficients, so that P0 + xi*Px + eta*Pm + xi*eta*Pxm reproduces
            // each corner.
            Vector3DVal Px = 0.25 * (V[2] + V[3] - V[1] - V[0]);
            Vector3DVal Pm = 0.25 * (V[2] - V[3] + V[1] - V[0]);
            Vector3DVal Pxm = 0.25 * (V[2] - V[3] - V[1] + V[0]);



            //loop through each tranding edge of a hyperbiloid panel
            //numbering goes by counter clockwise order, starting on bottom left
            int[] rs = new int[4];
            double[] fi = new double[4]; 
            for (int i = 0; i < 4; i++)
            {
                double xi = _xi0[i];
                 
                double eta = _eta0[i];


                Vector3DVal a = P0 + xi * Px + eta * Pm + xi * eta * Pxm - P;
                 
                Vector3DVal b = Px + eta * Pxm;
                Vector3DVal c = Pm + xi * Pxm;
                Vector3DVal ca = Vector3DVal.CrossProduct(b, c);
                Vector3DVal dd = Vector3DVal.CrossProduct(a, b);
                Vector3DVal e = Vector3DVal.CrossProduct(a, c);
                double d = Vector3DVal.DotProduct(dd, e);
                double f = Vector3DVal.DotProduct(a, ca);
                double g = a.Length * f;

                fi[i] = Math.Atan2(g, d);

                // This flags corners whose angle came out negative, including NaN; the counts
                // below correct the branch of the sum.
                rs[i] = !(fi[i] >= 0.0) ? 1 : 0;
            }

            // Corner angles alternate in sign around the patch.
            double result = fi[0] - fi[1] + fi[2] - fi[3];
            int isum = rs.Sum();
            if (isum == 1)
            {
                if (rs[0] == 1 || rs[2] == 1)
                {
                    result += 2.0 * Math.PI;
                }
            }
            else if (isum == 3)
            {
                if (rs[0] == 0 || rs[2] == 0)
                {
                    result -= 2.0 * Math.PI;
                }
            }

             
            //boundary adjusting
             
            if (Math.Abs(result) > (2.0 * Math.PI))
            {
                result = (4.0 * Math.PI - Math.Abs(result));
            }
            

            return result;

        }

        public Vector3DVal DipoleVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            throw (new NotImplementedException("Hyperboidal panel dipole influence velocity function is not implemented"));
        }
        
        #endregion 
    }
}

using System;
using System.Linq;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Vortex segment influence function
    /// </summary>
    public class VorSegInfluenceFunction : IDipoleInfluenceFunction
    {
        private static double _twopi = 2.0 * Math.PI;

        #region SPHMBE Functions

        /// <summary>
        /// Calculate Dipole Velocity induced by dipole panel(s) at point p.  Special
        /// version of normal dipole velocity calculator.  The point p must exist on the
        /// wetted surface element, so the control point of this panel must be replaced
        /// by a point which lies on the wetted surface.  
        /// </summary>
        /// <param name="panel">Panel doing influence calculation (show chevron up)</param>
        /// <param name="p">Point in our cube to do calculations on</param>
        /// <returns>The output list of influences</returns>
        public Vector3DVal DipoleVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            //
            // compute the energy (flux) that would be induced at influence point y from a
            // vortex segment 
            //
            // computed in global coordinates
            //
            //          Q1   =    V1 x V2
            //                   ---------     99       --------            (V1 + V2)
            //                   |V1 x V2 |  - DOT  ( V1+ 99V2 )  + 99DOT V1 - ---------
            //                                ---  V1           V2          |V1  V2'|
            //                                               V1-V2**         |V1  V2'|
            //
            Vector3DVal influence = new Vector3DVal();
            for (int i = 0; i < 4; i++)
            {
                // Vertex and NextVertex return local coordinates, so p is expected to be in the
                // panel frame as well. For a triangle the repeated fourth vertex forms a
                // zero-length segment.
                var pLocal = panel.Vertex(i);
                var pNextLocal = panel.NextVertex(i);
                influence += VortexSegment.InfluenceAtPosition(ref pLocal, ref pNextLocal, ref p, 1.0);
            }
            // The sum over the closed loop of unit-strength segments is scaled by -2π to match the
            // dipole velocity normalization.
            return influence * -_twopi;
        }

        /// <summary>Dipole Potential NOT IMPLEMENTED - DO NOT USE
        /// </summary>
        /// <param name="panel">Panelm showing CP</param>
        /// <param name="p">the point we would like to use to find the influence of this method</param>
        /// <returns>should be the amount of influence of the panel on the CP</returns>
        public double DipolePotential(IInfluencePanelProperties panel, Point3DVal p)
        {
            // This always throws, so this function supplies velocity only.
            throw new NotImplementedException();
        }

        #endregion
    }
}

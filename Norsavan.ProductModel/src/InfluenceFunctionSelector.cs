/*
 * Picks one of the shared formula objects from the field point's distance to the panel in the
 * local frame and from the panel's shape, then evaluates it. Source influence uses the exact
 * formula near the panel, multipole at moderate range and the point formula far away. Dipole
 * potential uses the hyperboloidal formula for planar folded quads. For other panels it uses the
 * exact formula near the panel and the point formula far away. Dipole velocity uses the vortex
 * segment formula near the panel. The static Select methods map a type to its shared instance and
 * throw NotImplementedException for unhandled types.
 */
using System;
using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public class InfluenceFunctionSelector : ISourceInfluenceFunction, IDipoleInfluenceFunction
    {
        #region constructors

        public InfluenceFunctionSelector() { }
        #endregion


        #region privateMembers

        //static instances and selector methods

        static ExactInfluenceFunction _exact = new ExactInfluenceFunction();
        /// <summary>
        /// These instances are static, so every selector and every panel shares a single object per
        /// formula.
        /// </summary>
        static PointSourceInfluenceFunction _point = new PointSourceInfluenceFunction();
        static MultiPoleInfluenceFunction _mp = new MultiPoleInfluenceFunction();
        static VorSegInfluenceFunction _vorseg = new VorSegInfluenceFunction();
        static HyperBInfluenceFunction _hyperb = new HyperBInfluenceFunction();

        #endregion

        #region ISInfluenceFunction Members

        public void SelectSourceFunction(IInfluencePanelProperties props, ref Point3DVal p, out InfluenceFunctionType potType, out InfluenceFunctionType velType)
        {
            // Tmax serves as the panel size R. rin_q2 is measured from the local origin, and a
            // from the centroid (Ix, Iy) in the plane plus the height.
            double rin_q2 = p.X * p.X + p.Y * p.Y + p.Z * p.Z;
            double R_q2 = props.Tmax;
            R_q2 *= R_q2; //( R*R )

            //vector distance from panel centroid
            double dx = p.X - props.Ix;
            double dx1_2 = dx * dx;
            double dy = p.Y - props.Iy;
            double dy2 = dy * dy;
            double a = dx1_2 + dy2 + p.Z * p.Z;

            // A negative Tmax forces the near branch. With Tmax = 1 and the centroid at the
            // origin, (1,0,0) gives Exact, (3,0,0) gives MultiPole since 9 < 16 but 9 ≥ 4, and
            // (5,0,0) gives Point.
            if ((props.Tmax < 0.0) || (rin_q2 < 16.0 * R_q2))
            {
                if (a < 4.0 * R_q2)
                {	//pt clost to panel - use complete
                    potType = InfluenceFunctionType.Exact;
                    velType = InfluenceFunctionType.Exact;
                }
                //multipole influence for moderatly close panels
                else
                {
                    
                    potType = InfluenceFunctionType.MultiPole;
                    velType = InfluenceFunctionType.MultiPole;
                }
            }
            else
            {	// far away - use point //
                potType = InfluenceFunctionType.Point;
                velType = InfluenceFunctionType.Point;
            }
        }

        public void SelectDipoleFunction(IInfluencePanelProperties props, ref Point3DVal p, out InfluenceFunctionType potType, out InfluenceFunctionType velType)
        {
            //if dipole panel is a planar folded quad
            //return Hyperboidal functions
            if (props.ShapeClass == InfluencePanelProperties.Shape.PlanarFoldedQuad)
            {
                // Folded quads skip the distance test, so their potential uses the hyperboloidal
                // formula at any range.
                potType = InfluenceFunctionType.Hyperboidal;
                velType = InfluenceFunctionType.VortexLattice;
                return;
            }


            
            double rin_x = p.X;
            double rin_y = p.Y;
            double rin_z = p.Z;

            double rin_q2 = rin_x * rin_x + rin_y * rin_y + rin_z * rin_z;
            double R_q2 = props.Tmax;

            R_q2 *= R_q2; //(R * R) 

            // Near means within 4·Tmax of the local origin; for example, Tmax = 0.5 puts the
            // cutoff at a squared distance of 4.
            if (rin_q2 < (16.0 * R_q2))
            {
                //One is the exact function
                potType = InfluenceFunctionType.Exact;
                
                //Two is the vortex lattice influence function
                velType = InfluenceFunctionType.VortexLattice;
            }
            //out of panel
            else
            {
                potType = InfluenceFunctionType.Point;
                velType = InfluenceFunctionType.Point;
            }
        }

        /// <summary>
        /// Only Exact, MultiPole and Point map here, so VortexLattice or Hyperboidal throw
        /// NotImplementedException.
        /// </summary>
        public static ISourceInfluenceFunction Select(InfluenceFunctionType type)
        {
            switch (type)
            {
                case InfluenceFunctionType.Exact:
                    return _exact;
                case InfluenceFunctionType.MultiPole:
                    return _mp;

                case InfluenceFunctionType.Point:
                    return _point;

                default:
                    throw (new NotImplementedException(string.Format("Influence function of type {0} is not implemented", type)));
            }
        }

        /// <summary>
        /// Static one-argument overload; it shares its name with the instance selector, and calls
        /// are resolved by signature.
        /// </summary>
        public static IDipoleInfluenceFunction SelectDipoleFunction(InfluenceFunctionType type)
        {
            switch (type)
            {
                case InfluenceFunctionType.Exact:
                    return _exact;
                case InfluenceFunctionType.VortexLattice:
                    return _vorseg;
                case InfluenceFunctionType.Hyperboidal:
                    return _hyperb;
                case InfluenceFunctionType.MultiPole:
                    return _mp;
                case InfluenceFunctionType.Point:
                    return _point;

                default:
                    throw (new NotImplementedException(string.Format("Influence function of type {0} is not implemented", type)));
            }
        }

        public double SourcePotential(IInfluencePanelProperties panel, Point3DVal p)
        {
            InfluenceFunctionType potType = InfluenceFunctionType.Exact, velType = InfluenceFunctionType.Exact;

            //set the potype and veltype based on whether or not the field point is within the panel
            SelectSourceFunction(panel, ref p, out potType, out velType);
            
            //calculate and return the influece of the field point within the panel
            return Select(potType).SourcePotential(panel, p);
        }

        public Vector3DVal SourceVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            InfluenceFunctionType potType = InfluenceFunctionType.Exact, velType = InfluenceFunctionType.Exact;
            
            //set the potype and veltype based on whether or not the field point is within the panel
            SelectSourceFunction(panel, ref p, out potType, out velType);
            
            //calculate and return the influece of the field point within the panel
            return Select(velType).SourceVelocity(panel, p);
        }

        public double DipolePotential(IInfluencePanelProperties panel, Point3DVal p)
        {
            //points start as exact by default
            InfluenceFunctionType potType = InfluenceFunctionType.Exact, velType = InfluenceFunctionType.Exact;
            SelectDipoleFunction(panel, ref p, out potType, out velType);
            // potType can only be Hyperboidal, Exact or Point at this call.
            return SelectDipoleFunction(potType).DipolePotential(panel, p);
        }

        public Vector3DVal DipoleVelocity(IInfluencePanelProperties panel, Point3DVal p)
        {
            InfluenceFunctionType potType = InfluenceFunctionType.Exact, velType = InfluenceFunctionType.Exact;
            SelectDipoleFunction(panel, ref p, out potType, out velType);
            // velType is only VortexLattice or Point here, so the velocity always comes from the
            // vortex segment formula or the point formula.
            return SelectDipoleFunction(velType).DipoleVelocity(panel, p);
        }
        #endregion
    }
}

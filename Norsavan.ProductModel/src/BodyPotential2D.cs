using System;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.HPC;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This potential exposes PhiN and PhiTN through the base boundary-condition properties PhiBC
    /// and PhiTBC.
    /// </summary>
    public class BodyPotential2D : Potential
    {
        /// <summary>
        /// This is the force that acts normal to the body in flow.  This is a Force potential,
        /// and is meant to account for the lift generated in the body as it is cross-flowed
        /// around most of its length.
        /// </summary>
        public Double PhiN { get; set; }

        /// <summary>
        /// This is the force that acts parallel to the surface of the body which helps account for
        /// viscous drag on the hull as a result of friction.  This is a Force potential. 
        /// </summary>
        public Double PhiTN { get; set; }


        /// <summary>
        /// DEPRECATED - Use PhiBC instead.  This is MODIFIED Sy velocity.
        /// </summary>
        public Double PhiYY { get; set; } // think sideways resistance force.

        /// <summary>
        /// DEPRECATED. Do not use. Moment on the body, around the 
        /// centroid.
        /// </summary>
        public Double PhiYZ { get; set; }     // roll moment = N = yaw, M = pitch

        /// <summary>
        ///  This is the non-dimensional value of the body (as represented in Eq. 1.14, pg. 131 of GIT notes)
        /// </summary>
        public override double PhiBC
        {
            get => PhiN;
            set
            {
                // Setting the value through the base property always throws, so PhiN is the only
                // way to write this value.
                throw new InvalidOperationException("Cannot set BC, set PhiN instead.");
            }
        }

        /// <summary>
        /// This is the non-dimensional tangential value of the body (as represented in Eq. 1.14, pg. 131 of GIT notes)
        /// </summary>
        public override double PhiTBC
        {
            get => PhiTN;
            set
            {
                throw new InvalidOperationException("Cannot set BC, set PhiTN instead.");
            }
        }
    };
}

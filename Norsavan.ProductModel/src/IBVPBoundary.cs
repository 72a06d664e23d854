using FenleLio.Geometry;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The interface that a BVP node must support for it to be supported by a
    /// a potential analysis environment.
    /// </summary>
    public interface IBVPBoundary : IBVPControlPoints, IBVPSourcePoints
    {
        /// <summary>
        /// Mechanism for setting the frame velocity of the <see cref="IBVPBoundary"/>.
        /// <remarks>Currently only enabled for spectral method.</remarks>
        /// </summary>
        /// <param name="velocity">The velocity frame defined in hydrodynamics part.</param>
        bool SetHydrodynamicFrameVelocity(Vector3DVal velocity);

        /// <summary>
        /// Calculations to be performed prior to the solution of the matrix system for each 
        /// BVPBoundary. For example, the regeneration of normals to the BVP face which may have
        /// changed dues to a RB motion.
        /// </summary>
        /// <param name="time">The simulation time.</param>
        bool PreSolve(double time);
        
        /// <summary>
        /// Calculations to be performed after the solution of the matrix system for each BVPBoundary.
        /// This is currently used to fill the pressure and eta time histories for use in 6DOF or hydrostatics
        /// workflows.
        /// </summary>
        /// <param name="dt">The time variation since solution.</param>
        bool PostSolve(double dt);

        /// <summary>
        /// Accesor for the local placement of the <see cref="IBVPBoundary"/>. The local 
        /// coordinates are used by the perturbation to position the <see cref="IBVPBoundary"/>, 
        /// compute panel areas and normals.
        /// </summary>
        IAxis2Placement ToWorld { get; }
    }
}

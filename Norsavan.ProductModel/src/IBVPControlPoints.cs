using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the <see cref="IBVPControlPoint"/> entities that serve as the control panels for
    /// a linear-potential model.
    /// </summary>
    public interface IBVPControlPoints
    {
        /// <summary>
        /// A list of <see cref="IBVPControlPoint"/> objects.
        /// </summary>
        IBVPControlPoint[] Controls { get; }

        /// <summary>
        /// A indicator of whether the <see cref="IBVPControlPoints"/> boundary condition type is 
        /// <see cref="BoundaryConditionType">Dirichlet or Neumann</see>.
        /// </summary>
        BoundaryConditionType BCType { get; }

        /// <summary>
        /// The values returned by the solve for this boundary.
        /// </summary>
        BVPReturnValues BVPReturns { get; }
    }
}

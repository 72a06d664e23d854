using System.Collections.Generic;

using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Core interface for 2D boundaries used in CFD calculations.
    /// </summary>
    public interface IBVPBoundary2D
    {
        /// <summary>
        /// Returns a list of control panels.
        /// </summary>
        IBVPControl2D[] Controls { get; }

        /// <summary>
        /// Returns a list of source panels
        /// </summary>
        IBVPSource2D[] Sources { get; }

        /// <summary>
        /// Distinguish between Dirichlet or Neumann
        /// </summary>
        BoundaryConditionType BCType { get; }

        /// <summary>
        /// The actual role depends on the interface. It acts as storage
        /// for retaining the first, second and third derivative for Dirichlet
        /// and the first three derivatives for Neumann boundaries.
        /// </summary>
        IDictionary<string, IPotential[]> Potentials { get; }


        /// <summary>
        /// Stored per boundary as an array of arrays.
        /// </summary>
        double[][] ImpulsivePotentials { get; set;}

    }
}

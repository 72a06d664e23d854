using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Control point of a 2D panel where its boundary condition is applied.
    /// </summary>
    public interface IBVPControl2D
    {
        /// <summary>
        /// Centroid of panel where BC is set.
        /// </summary>
        Point3DVal Point { get; }

        /// <summary>
        /// Outward facing normal of panel associated with BC.
        /// </summary>
        Vector3DVal Normal { get; }

        /// <summary>
        /// x-position of control point.
        /// </summary>
        double X { get; set; }

        /// <summary>
        /// y-position of control point.
        /// </summary>
        double Y { get; set; }

        /// <summary>
        /// z-position of control point.
        /// </summary>
        double Z { get; set; }

        /// <summary>
        /// x-component of outward normal of panel.
        /// </summary>
        double NormalX { get; set; }
        
        /// <summary>
        /// y-component of outward normal of panel.
        /// </summary>
        double NormalY { get; set; }

        /// <summary>
        /// z-component of outward normal of panel.
        /// </summary>
        double NormalZ { get; set; }

        /// <summary>
        /// length of panel associated with BC.
        /// </summary>
        double Length { get; set; }

        /// <summary>
        /// type of BC. Dirichlet = field solved for
        ///             Neumann   = flux solved for
        /// </summary>
        double Mu { get; set; }

        /// <summary>
        /// global index of control point.
        /// </summary>
        int GlobalI { get; set; }
    }
}

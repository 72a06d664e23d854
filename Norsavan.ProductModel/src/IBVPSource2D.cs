using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Source panel of a 2D boundary whose influence is evaluated at control points.
    /// </summary>
    public interface IBVPSource2D
    {
        /// <summary>
        /// Centroid of panel where BC is set.
        /// </summary>
        /// <remarks>
        /// The actual units here will depend on the model.
        /// </remarks>
        double X { get; set; }
        
        /// <summary>
        /// Centroid of panel where BC is set.
        /// </summary>
        /// <remarks>
        /// The actual units here will depend on the model.
        /// </remarks>
        double Y { get; set; }
        
        /// <summary>
        /// Centroid of panel where BC is set.
        /// </summary>
        /// <remarks>
        /// The actual units here will depend on the model.
        /// </remarks>
        double Z { get; set; }

        /// <summary>
        /// Turns the object-bases influence call into a structured/static call.
        /// </summary>
        /// <param name="yC">Control point Y-position</param>
        /// <param name="zC">Control point Z-position</param>
        /// <param name="g">Green's function evaluated at the control point.</param>
        /// <param name="gy">Green's function derivative evaluated in the Y-direction.</param>
        /// <param name="gz">Green's function derivative evaluated in the Z-direction.</param>
        void Influence(double yC, double zC, out double g, out double gy, out double gz);

        /// <summary>
        /// Also returns the second derivatives gyy and gyz.
        /// </summary>
        void Influence(double yC, double zC, out double g, out double gy, out double gz, out double gyy, out double gyz);

        /// <summary>
        /// Global index of source panel in 2D matrix.
        /// </summary>
        int GlobalJ { get; set; }
    }
}

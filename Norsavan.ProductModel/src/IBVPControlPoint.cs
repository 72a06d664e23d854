using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the control point X where boundary conditions are evaluated.
    /// </summary>
    public interface IBVPControlPoint : IPotential
    {
        /// <summary>
        /// Centroid coordinates for the polygon to which this control point belongs.
        /// </summary>
        Point3DVal Point { get; set; }
        
        /// <summary>
        /// Outward unit normal for the polygon to which this control point belongs.
        /// </summary>
        Vector3DVal Normal { get; }
        
        /// <summary>
        /// The moment arm for the polygon to which this control point belongs. This is
        /// directed outward from the centroid, using the polygon normal.
        /// </summary>
        Vector3DVal MomentArm { get; }

        /// <summary>
        /// The area associated with the polygon to which this control point belongs.
        /// </summary>
        double Area { get; }

        /// <summary>
        /// The free surface elevation at this point.
        /// </summary>
        double Eta { get; set; }
        
        /// <summary>
        /// The x component of the elevation gradient.
        /// </summary>
        double EtaX { get; set; }
        
        double EtaY { get; set; }
        
        /// <summary>
        /// The gradient is get-only; the writable parts are EtaX and EtaY.
        /// </summary>
        Vector3DVal GradEta { get; }

        /// <summary>
        /// Global row number in the influence matrix.
        /// </summary>
        int GlobalI { get; set; }

        /// <summary>
        /// This will be a result of the singularity distribution.
        /// </summary>
        bool IsValid { get; set; }
    }
}

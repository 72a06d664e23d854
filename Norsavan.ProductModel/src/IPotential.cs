using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes a velocity potential used in 3D wave simulation.
    /// </summary>
    public interface IPotential
    {
        /// <summary>
        /// Gets or sets the velocity potential.
        /// </summary>
        double Phi { get; set; }

        /// <summary>
        /// Gets or sets the X partial derivative of the velocity potential.
        /// </summary>
        double PhiX { get; set; }

        /// <summary>
        /// Gets or sets the Y partial derivative of the velocity potential.
        /// </summary>
        double PhiY { get; set; }

        /// <summary>
        /// Gets or sets the Z partial derivative of the velocity potential.
        /// </summary>
        double PhiZ { get; set; }

        /// <summary>Gets the gradient of the potential.</summary>
        Vector3DVal GradPhi { get; }

        /// <summary>
        /// Gets or sets the time derivative of the velocity potential.
        /// </summary>
        double PhiT { get; set; }

        /// <summary>
        /// Gets or sets the body interaction potential.
        /// </summary>
        double PhiBC { get; set; }

        /// <summary>
        /// Gets or sets the time derivative of the body interaction potential.
        /// </summary>
        double PhiTBC { get; set; }
    }
}

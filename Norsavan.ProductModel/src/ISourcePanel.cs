using System.Collections.Generic;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Interface that defines a radiation possessing a source singularity. 
    /// </summary>
    public interface ISourcePanel : IInfluencePanelProperties
    {
        /// <summary>
        /// Get the velocity at a field location due to this panel
        /// </summary>
        /// <param name="fieldPoints">The field point collection</param>
        /// <returns>The velocity.</returns>
        IEnumerable<Vector3DVal> SourceVelocity(IEnumerable<Point3DVal> fieldPoints);

        /// <summary>
        /// Get the velocity at a field point location due to this panel's radiation
        /// </summary>
        /// <param name="fieldPoint">The field point.</param>
        /// <returns>The velocity.</returns>
        Vector3DVal SourceVelocity(Point3DVal fieldPoint);

        /// <summary>
        /// Get the potential at the field point location due to this panel and sources 
        /// </summary>
        /// <param name="fieldPoint"></param>
        /// <returns></returns>
        double SourcePotential(Point3DVal fieldPoint);

        /// <summary>
        /// Gets or sets the source strength.
        /// </summary>
        /// <value>The source strength.</value>
        double SourceStrength
        {
            // Scales the potential and velocity returned by the other members linearly; set it
            // before evaluating the field.
            get;
            set;
        }
    }
}

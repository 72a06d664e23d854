using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes an object that possesses data values and underlying geometry, but is not required to be defined as a regular grid or mesh.
    /// </summary>
    public interface IScatteredData
    {
        /// <summary>Gets the display count.</summary>
        int DisplayCount { get; }

        /// <summary>Gets the points in this grid.</summary>
        /// <remarks>The points to be returned are an IEnumerable since they may need to be "generated" on-demand.</remarks>
        IEnumerable<Point3DVal> DisplayPoints { get; }

        /// <summary>Gets the collection of named scalar data.</summary>
        /// <remarks>Normalized to control point count.</remarks>
        IDictionary<string, IEnumerable<double>> DisplayScalars { get; }

        /// <summary>Gets the collection of named vector data (data with magnitude and direction).</summary>
        /// <remarks>Normalized to control point count.</remarks>
        IDictionary<string, IEnumerable<Vector3DVal>> DisplayVectors { get; }
    }
}

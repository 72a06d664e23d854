using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// Each vertex has a parametric value that follows the parameterization type.
    /// </summary>
    public interface IPolyline : ICurve
    {
        #region Vertices

        IEnumerable<Point3DVal> Vertices { get; }
        int VertexCount { get; }
        IEnumerable<double> ParametricValues { get; }

        Point3DVal this[int index] { get; set; }
        PersistableTuple<Point3DVal, double> GetVertexParameterTuple(int index);

        /// <summary>
        /// The values are used with the Specified type.
        /// </summary>
        void ChangeParameterization(ParameterizationType parameterizationType, IList<double> parametricValues = null);
        void AddVertex(Point3DVal vertex);
        void InsertVertexAt(int index, Point3DVal vertex);
        void RemoveVertexAt(int index);

        #endregion Vertices

        #region Intersections

        /// <summary>
        /// Each result pairs the crossing point with its curve parameter.
        /// </summary>
        IList<PersistableTuple<Point3DVal, double>> FindIntersections(IPlane plane);

        IList<IPolyline> TrimToPlane(IPlane plane);

        #endregion Intersections

        #region Trimming and Chopping

        bool AreCoincident(IPolyline other);

        /// <summary>
        /// Unlike TrimToPlane, the pieces on both sides of the plane are kept.
        /// </summary>
        IList<IPolyline> SplitByPlane(IPlane plane);

        /// <summary>
        /// Adds polyline before or after the curve, depending
        /// on closest vertices.  Curves are only joined if
        /// appropriate vertices are within the specified
        /// tolerance of each other.  If no tolerance is given
        /// this is assumed to be the distance tolerance global value
        /// </summary>
        /// <param name="polyline"></param>
        /// <param name="tol"></param>
        bool Join(IPolyline polyline, double? tol = null);

        /// <summary>
        /// Adds non redundant vertices to curve.  If properly 
        /// joined, merged curves will have polyline's ends
        /// take precedence("overwrite") over this curve's.  Curves
        /// are only merged if appropriate vertices are within
        /// the specified tolerance of each other.  If no tolerance
        /// is given this is assumed to be the distance tolerance
        /// global value.
        /// </summary>
        /// <param name="polyline"></param>
        /// <param name="tol"></param>
        bool Merge(IPolyline polyline, double? tol = null);
        #endregion Trimming and Chopping
    }
}

/*
 * Common contract for curves. Evaluate maps a parameter s to a point, and Range gives the
 * parameter interval to draw s from. The contract also reports extents, planarity, closure and
 * endpoints, and intersects one curve with another.
 */
using System;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    public interface ICurve : IGeometry, IAreaProperties
    {
        #region Parameterization

        ParameterizationType Parameterization { get; }

        #endregion Parameterization

        #region Range

        Extent1d Range { get; }

        #endregion Range

        #region Evaluate

        /// <summary>
        /// Check the boolean result before using pointOnCurve, since the out value is only
        /// meaningful when evaluation succeeds.
        /// </summary>
        bool Evaluate(double s, out Point3DVal pointOnCurve);

        #endregion Evaluate

        #region Reverse Order

        /// <summary>
        /// This reverses the vertex order into and out of the curve.
        /// For a circle or arc, the Start and End angles are also
        /// reversed.
        /// </summary>
        void ReverseOrder();

        #endregion Reverse

        #region Extents

        IExtent3d Extents { get; }

        #endregion Extents

        #region Is Planar

        bool IsPlanar { get; }

        #endregion Is Planar

        #region Closed/Join/Merge

        /// <summary>
        /// IsClosed reports the current state. Close attempts to close the curve and returns
        /// whether it succeeded.
        /// </summary>
        bool IsClosed { get; }
        IPlane BestFitPlane { get; }
        bool Close();

        #endregion Closed/Join/Merge

        #region Start and End properties

        Point3DVal Start { get; }
        Point3DVal End { get; }

        #endregion Start and End properties

        #region Intersection With Another Curve

        /// <summary>
        /// Intersection points come back in the out list. Check the returned flag before trusting
        /// that list.
        /// </summary>
        bool IntersectCurve(ICurve curve, out IList<Point3DVal> intersections);

        #endregion Intersection With Another Curve
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace FenleLio.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Utility functions for Curve classes.
    /// </summary>
    public class CurveUtility
    {
        /// <summary>
        /// Combines the areas, placements and second moments of several sections into one total.
        /// All local placements must lie in the plane of the first one, and the three lists must be
        /// the same length. Empty lists return true with zero area and a default placement.
        /// </summary>
        public static bool AggregateAreaProperties(IList<double> localAreas,
            IList<IAxis2Placement> localPlacements, IList<Vector2DVal> localMoments,
            out double totalArea, out IAxis2Placement totalPlacement, out Vector2DVal totalMoments)
        {
            try
            {
                bool retVal = true;
                totalArea = 0.0;
                totalPlacement = new Axis2Placement();
                totalMoments = new Vector2DVal();

                // This throws, but the catch below rewraps it as InvalidOperationException with
                // the message appended and no inner exception.
                if (localAreas == null || localPlacements == null || localMoments == null)
                    throw new System.ArgumentNullException("Failed to aggregate area properties due to null input argument.");

                if (localPlacements.Count != localMoments.Count ||
                    localPlacements.Count != localAreas.Count)
                    throw new System.InvalidOperationException("Failed to aggregate area propertes due to inconsistent argument collection sizes.");

                // A single section is copied unchanged.
                if (localPlacements.Count == 1)
                {
                    totalArea = localAreas[0];
                    totalPlacement.SetCanonical(localPlacements[0].Origin, localPlacements[0].XAxis,
                        localPlacements[0].YAxis);
                    totalMoments = new Vector2DVal(localMoments[0].X, localMoments[0].Y);
                    retVal = true;
                }
                else if (localPlacements.Count > 1)
                {
                    if (localPlacements.Count != localMoments.Count ||
                        localPlacements.Count != localAreas.Count)
                        throw new System.InvalidOperationException("Could not get section properties for multiple curves.");

                    /// Same as AggregateAreaProperties, except angle wrt placement coordinate system
                    /// is calculated based on difference between local vectors wrt ocp vectors.
                    IAxis2Placement ocp = localPlacements[0];
                    // The first placement is the reference frame, and each section's rotation is
                    // measured against its x axis.
                    Vector3DVal localXInOCP = ocp.TransformVector(Vector3DVal.UnitX);
                    Vector3DVal localYInOCP = ocp.TransformVector(Vector3DVal.UnitY);

                    double It = 0.0;
                    double Ir = 0.0;
                    double Ip = 0.0;
                    Vector3DVal iw = new Vector3DVal();
                    for (int i = 0; i < localPlacements.Count; i++)
                    {
                        totalArea += localAreas[i];
                        Vector3DVal localX = localPlacements[i].TransformVector(Vector3DVal.UnitX);
                        double localAngleToOCP = Vector3DVal.AngleBetween(localX, localXInOCP);
                        if (Vector3DVal.AngleBetween(localX, localYInOCP) < 0.5 * Math.PI)
                            localAngleToOCP = -localAngleToOCP;
                        Point3DVal origInOCP = ocp.Inverse.TransformPoint(localPlacements[i].Origin);
                        // A section origin that lies off the reference plane cannot be combined in
                        // 2D.
                        if (!FenleLio.Framework.MathUtil.IsZero(origInOCP.Z))
                            throw new InvalidOperationException("Could not get section properties for multiple contours.");

                        // Area-weighted sum of the section origins in global coordinates; divided
                        // by the total area later, it gives the centroid.
                        iw += new Vector3DVal(localPlacements[i].Origin) * localAreas[i];

                        // Mohr rotation of each section's principal moments into the reference
                        // axes. tLocal and rLocal are the moments about the rotated axes, and
                        // pLocal is the product term.
                        double tLocal = 0.5 * (localMoments[i].X + localMoments[i].Y) +
                            0.5 * (localMoments[i].X - localMoments[i].Y) * Math.Cos(2.0 * localAngleToOCP);
                        double rLocal = 0.5 * (localMoments[i].X + localMoments[i].Y) -
                            0.5 * (localMoments[i].X - localMoments[i].Y) * Math.Cos(2.0 * localAngleToOCP);
                        double pLocal = 0.5 * (localMoments[i].X - localMoments[i].Y) * Math.Sin(2.0 * localAngleToOCP);

                        // Parallel-axis terms move each section's moments to the reference origin.
                        It += tLocal + localAreas[i] * origInOCP.Y * origInOCP.Y;
                        Ir += rLocal + localAreas[i] * origInOCP.X * origInOCP.X;
                        Ip += pLocal + localAreas[i] * origInOCP.X * origInOCP.Y;
                    }

                    // Principal angle of the combined section, measured from the reference axes.
                    double totalAngleToOCP = -0.5 * Math.Atan2(2.0 * Ip, It - Ir);
                    // A zero total area gives a non-finite centroid here.
                    Point3DVal ctdCentroid = new Point3DVal(iw / totalArea);
                    totalPlacement = new Axis2Placement(ocp);
                    totalPlacement.RotateAboutAxisAtPoint(totalAngleToOCP, ocp.Origin, ocp.ZAxis);
                    Vector3DVal vecTrans = ctdCentroid - ocp.Origin;
                    // The placement is rotated to the principal direction, then moved to the
                    // centroid.
                    totalPlacement.Translate(vecTrans);

                    /// Second term in first two calculations is parallel axis theorem translation.
                    Point3DVal ctdCentroid_InOCP = ocp.Inverse.TransformPoint(totalPlacement.Origin);
                    // The parallel-axis shift is removed, bringing the moments back to the
                    // centroid.
                    double totalT = It - totalArea * ctdCentroid_InOCP.Y * ctdCentroid_InOCP.Y;
                    double totalR = Ir - totalArea * ctdCentroid_InOCP.X * ctdCentroid_InOCP.X;
                    double totalP = Ip - totalArea * ctdCentroid_InOCP.X * ctdCentroid_InOCP.Y;
                    // The centroidal moments are rotated to the principal axes found above.
                    totalMoments = new Vector2DVal(
                        0.5 * (totalT + totalR) + 0.5 * (totalT - totalR) * Math.Cos(2.0 * totalAngleToOCP) - totalP * Math.Sin(2.0 * totalAngleToOCP),
                        0.5 * (totalT + totalR) - 0.5 * (totalT - totalR) * Math.Cos(2.0 * totalAngleToOCP) + totalP * Math.Sin(2.0 * totalAngleToOCP));
                    retVal = true;
                }
                return retVal;
            }
            catch (Exception exc)
            {
                // Only the message is kept, with no separator and no inner exception.
                throw new InvalidOperationException("Failed to combine area properties" + exc.Message);
            }
        }

        /// <summary>
        /// Read the curves defined in an IDF file.
        /// </summary>
        /// <param name="idfFilename">Filename of the curve file to read.</param>
        /// <returns>Contour curves defined in the IDF file.</returns>
        public static IList<IList<ContourPoint>> ReadCurvesFromIDFFile(string idfFilename)
        {
            List<IList<ContourPoint>> retCurves = new List<IList<ContourPoint>>();
            if (!System.IO.File.Exists(idfFilename))
                throw new System.IO.FileNotFoundException(string.Format("Specified file {0} does not exist.", idfFilename));

            using (System.IO.StreamReader sr = System.IO.File.OpenText(idfFilename))
            {
                if (sr == null)
                    throw new System.InvalidOperationException(string.Format("Failed to open file {0}", idfFilename));

                string data = null;

                // These are parser states. SECTIONS counts only after $ENTITY, curves are read
                // only inside sections, and $END ENTITY resets all three.
                bool readSections = false;
                bool readEntity = false;
                bool haveCurve = false;

                bool reverseX = false;
                bool reverseY = false;
                bool reverseZ = false;

                // Scale factors map file coordinates to output coordinates. They hold both the
                // unit factor and the axis signs.
                double xScale = 1.0;
                double yScale = 1.0;
                double zScale = 1.0;
                while ((data = sr.ReadLine()) != null)
                {
                    if (readSections && string.Compare(data, "$END ENTITY", ignoreCase: true) != 0)
                    {
                        // Units and coordinate system are honoured only before the first $CURVE in
                        // the entity; later ones are treated as ordinary lines.
                        if (!haveCurve && string.Compare(data, "$UNITS", ignoreCase: true) == 0)
                        {
                            // IDFs are read in using SI units.
                            data = sr.ReadLine();
                            if (string.Compare(data, "User Defined", ignoreCase: true) == 0)
                            {
                                data = sr.ReadLine();
                                double factor = 1.0;
                                // Coordinates are divided by a user-defined factor. Values that
                                // are not numbers, or at most EffZero, leave the scale unchanged.
                                if (double.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out factor))
                                {
                                    if (factor > FenleLio.Framework.MathUtil.EffZero)
                                    {
                                        xScale /= factor;
                                        yScale /= factor;
                                        zScale /= factor;
                                    }
                                }
                            }
                            else if (string.Compare(data, "SI", ignoreCase: true) != 0)
                            {
                                // Only "User Defined" or "SI" is accepted.
                                throw new System.InvalidOperationException("Unexpected $UNITS entity definition in IDF File");
                            }
                        }
                        else if (!haveCurve && string.Compare(data, "$COORDINATE SYSTEM", ignoreCase: true) == 0)
                        {
                            data = sr.ReadLine();
                            if (data != null)
                            {
                                double xSign = 1.0;
                                // Default signs are (1, -1, -1). A missing or unparsable line
                                // keeps them, and with these defaults every scale stays at 1.
                                double ySign = -1.0;
                                double zSign = -1.0;
                                string[] xyzSigns = data.Split(new string[] { "," }, 3, StringSplitOptions.None);
                                if (xyzSigns.Length == 3)
                                {
                                    // A component that fails to parse becomes 0, which sets its
                                    // reverse flag and zeroes that axis scale.
                                    double.TryParse(xyzSigns[0], NumberStyles.Float, CultureInfo.InvariantCulture, out xSign);
                                    double.TryParse(xyzSigns[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ySign);
                                    double.TryParse(xyzSigns[2], NumberStyles.Float, CultureInfo.InvariantCulture, out zSign);
                                }
                                // Each flag marks an axis whose sign differs from the default. For
                                // example, "1,1,1" gives yScale -1, zScale -1, and reverseY and
                                // reverseZ both true.
                                reverseX = Math.Sign(xSign) != 1;
                                reverseY = Math.Sign(ySign) != -1;
                                reverseZ = Math.Sign(zSign) != -1;

                                xScale *= xSign;
                                yScale *= -ySign;
                                zScale *= -zSign;
                            }
                        }
                        else if (string.Compare(data, "$CURVE", ignoreCase: true) == 0)
                        {
                            haveCurve = true;
                            // The position and name lines are skipped unread. Only the point count
                            // is used.
                            data = sr.ReadLine();                        // $POSITION X Y Z KNUCKLE
                            data = sr.ReadLine();                        // Name
                            data = sr.ReadLine();                        // Number of Contour points

                            int numPoints = 0;
                            if (data != null &&
                                int.TryParse(data, NumberStyles.Integer, CultureInfo.InvariantCulture, out numPoints))
                            {
                                List<ContourPoint> idfCurve = new List<ContourPoint>();
                                Polyline polyLine = new Polyline();
                                // Reading stops early at end of file. Lines that fail to parse are
                                // skipped, so the curve can hold fewer points than the count.
                                for (int i = 0; i < numPoints && data != null; i++)
                                {
                                    data = sr.ReadLine();
                                    if (data != null)
                                    {
                                        double[] preScaleXYZ = new double[3];
                                        string[] pointStrs = data.Split(new string[] { "," }, 4, StringSplitOptions.None);
                                        if (pointStrs.Length > 2 &&
                                            double.TryParse(pointStrs[0], NumberStyles.Float,
                                                CultureInfo.InvariantCulture, out preScaleXYZ[0]) &&
                                            double.TryParse(pointStrs[1], NumberStyles.Float,
                                                CultureInfo.InvariantCulture, out preScaleXYZ[1]) &&
                                            double.TryParse(pointStrs[2], NumberStyles.Float,
                                                CultureInfo.InvariantCulture, out preScaleXYZ[2]))
                                        {
                                            polyLine.AddVertex(new Point3DVal(
                                                xScale * preScaleXYZ[0], yScale * preScaleXYZ[1], zScale * preScaleXYZ[2]));
                                            ContourPointClassification cpClass = ContourPointClassification.None;
                                            // A fourth field "knuckle" marks a break point; any
                                            // other text, or none, gives None.
                                            if (pointStrs.Length > 3 &&
                                                string.Compare(pointStrs[3].Trim(), "knuckle", StringComparison.InvariantCultureIgnoreCase) == 0)
                                                cpClass = ContourPointClassification.BreakPoint;

                                            idfCurve.Add(new ContourPoint(
                                                xScale * preScaleXYZ[0], yScale * preScaleXYZ[1], zScale * preScaleXYZ[2], cpClass));
                                        }
                                    }
                                }

                                // Points should be given in counterclockwise order around the x-axis when looking at the ZY plane.
                                IPlane bestPlane = polyLine.BestFitPlane;
                                // The axis the fitted plane's normal lies closest to decides which
                                // two axes form the curve's plane.
                                double cosXAngle = Math.Abs(Math.Cos(Vector3DVal.AngleBetween(bestPlane.Normal, Vector3DVal.UnitX)));
                                double cosYAngle = Math.Abs(Math.Cos(Vector3DVal.AngleBetween(bestPlane.Normal, Vector3DVal.UnitY)));
                                double cosZAngle = Math.Abs(Math.Cos(Vector3DVal.AngleBetween(bestPlane.Normal, Vector3DVal.UnitZ)));
                                // Best plane normal would be mostly normal to closest axis.

                                if (cosXAngle > cosYAngle && cosXAngle > cosZAngle)
                                {
                                    // Mirroring exactly one in-plane axis flips the winding, so
                                    // the points are reversed to restore it. Flipping both keeps
                                    // it. When two axes tie for closest, no reversal is done.
                                    if (reverseY != reverseZ)
                                        idfCurve.Reverse();
                                }
                                else if (cosYAngle > cosXAngle && cosYAngle > cosZAngle)
                                {
                                    if (reverseX != reverseZ)
                                        idfCurve.Reverse();
                                }
                                else if (cosZAngle > cosXAngle && cosZAngle > cosYAngle)
                                {
                                    if (reverseX != reverseY)
                                        idfCurve.Reverse();
                                }

                                // Curves are returned in file order, with their SI-scaled,
                                // sign-adjusted coordinates.
                                retCurves.Add(idfCurve);
                            }
                        }
                    }
                    else if (readEntity &&
                        string.Compare(data, "SECTIONS", ignoreCase: true) == 0)
                    {
                        readSections = true;
                    }
                    else if (string.Compare(data, "$ENTITY", ignoreCase: true) == 0)// $ENTITY [COORDINATES etc.] CURVE 181 ContactForShearMesh CURVE
                    {
                        readEntity = true;

                    }
                    else if (string.Compare(data, "$END ENTITY", ignoreCase: true) == 0)
                    {
                        readEntity = false;
                        readSections = false;
                        haveCurve = false;
                        xScale = yScale = zScale = 1.0;
                        reverseX = reverseY = reverseZ = false;
                    }
                }
            }
            return retCurves;
        }

        /// <summary>
        /// Get the best fit plane from a list of points.
        /// </summary>
        /// <param name="points">List of points to use in calc.</param>
        /// <returns>Best fit plane, null if insufficient points for a plane.</returns>
        public static IPlane GetBestFitPlane<T>(IList<T> points) where T : ICartesianPoint
        {
            if (points == null)
                throw new ArgumentNullException("Null points list passed into GetBestFitPlane.");
            // Fewer than three points cannot define a plane, so null is returned.
            if (points.Count < 3)
                return null;

            IPlane plane;
            if (points.Count == 3)
            {
                try
                {
                    // Three points give the exact plane through them. If the Plane constructor
                    // throws, null is returned.
                    plane = new Plane(new Point3DVal(points[0]), new Point3DVal(points[1]), new Point3DVal(points[2]));
                }
                catch
                {
                    plane = null;
                }
            }
            else
            {
                int count = points.Count;

                // Get the mean value of all the points.
                Vector3DVal sumPoints = new Vector3DVal();
                foreach (T pt in points)
                {
                    ICartesianPoint cpt = pt as ICartesianPoint;
                    sumPoints += new Vector3DVal(cpt);
                }
                // Centroid of the points. The fitted plane always passes through it.
                Point3DVal mean = new Point3DVal(sumPoints.X / count, sumPoints.Y / count, sumPoints.Z / count);

                // Now subtract the mean from the points values.
                FenleLio.Math.Matrix translatedPoints = new FenleLio.Math.Matrix(count, 3);
                for (int i = 0; i < count; i++)
                {
                    translatedPoints[i, 0] = points[i].X - mean.X;
                    translatedPoints[i, 1] = points[i].Y - mean.Y;
                    translatedPoints[i, 2] = points[i].Z - mean.Z;
                }

                /// Now using the singular value decomposition, find best fit surface.
                /// The corresponding eigenvalue/vector for the smallest singular value
                /// will define the normal of the best fit plane.
                FenleLio.Math.SingularValueDecomposition svd = new FenleLio.Math.SingularValueDecomposition(translatedPoints);

                double[] topVals = svd.Diagonal;
                double[,] vecs = svd.V;

                /// Find lowest singular value.
                double minVal = topVals[0];
                int lowestCol = 0;
                for (int i = 1; i < topVals.Length; i++)
                {
                    if (topVals[i] < minVal)
                    {
                        minVal = topVals[i];
                        lowestCol = i;
                    }
                }
                // The sign of the normal is flipped, which sets the side the plane faces.
                Vector3DVal normal = new Vector3DVal(-vecs[0, lowestCol], -vecs[1, lowestCol], -vecs[2, lowestCol]);

                // The plane should be translated by the mean point and the normal calculated from the data.
                try
                {
                    // If the Plane constructor throws, null is returned instead of an exception.
                    plane = new Plane(mean, normal);
                }
                catch
                {
                    plane = null;
                }
            }
            return plane;
        }
    }
}

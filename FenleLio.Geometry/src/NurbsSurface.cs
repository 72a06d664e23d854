/*
 * Models a NURBS surface with two parametric directions on NurbsNp<Point3d>, where index 0 is U
 * and index 1 is V. Control points and weights sit in one packed list addressed through
 * ComputePackedIndex. Constructors size the base from the two knot degrees and the shape of the
 * control net, then copy knots, points and weights in. ReverseOrder, InsertNet and
 * ImplementCornerwrap (with its helper FindG2Mix) read the net into 2D arrays or a copy, work on
 * that, and write back through packed indices, raising GeometryChanged and the persistable change
 * notice. Placement, transformation, serialization, cloning and the GeomIDImpl identity work on
 * the packed list as a whole.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// The NurbsSurface class represents a general bivariate NURBS
    /// surface. This class is derived from NurbsNp.
    /// </summary>
    public class NurbsSurface : NurbsNp<Point3d>, INurbsSurface, IPersistableEvents, IGeometryID
    {
        #region Fields and Constructors

        /// <summary>
        /// Identity holder; each constructor, the copy constructor included, makes a new one.
        /// </summary>
        private GeomIDImpl _geomID;

        public NurbsSurface() : base(2)
        {
            _geomID = new GeomIDImpl(this);
        }

        public NurbsSurface(NurbsSurface other) :
            base(other)
        {
            _geomID = new GeomIDImpl(this);
        }

        /// <summary>
        /// Degrees come from the two knot vectors and the net shape from the array: GetLength(0) is
        /// the U count, GetLength(1) the V count.
        /// </summary>
        public NurbsSurface(KnotVector uKnots, KnotVector vKnots,
            Point3DVal[,] controlPoints) : base(2, new int[] { uKnots.Degree, vKnots.Degree },
                new int[] { controlPoints.GetLength(0), controlPoints.GetLength(1) })
        {
            if (uKnots == null || vKnots == null || controlPoints == null)
            {
                throw new ArgumentNullException(
                    "Cannot pass in null argument to NurbsSurface constructor.");
            }

            _geomID = new GeomIDImpl(this);

            SetKnotVector(0, uKnots);
            SetKnotVector(1, vKnots);

            for (Int32 iU = 0; iU < controlPoints.GetLength(0); iU++)
            {
                for (Int32 iV = 0; iV < controlPoints.GetLength(1); iV++)
                {
                    // controlPoints[iU, iV] goes to the packed slot for (iU, iV), so callers never
                    // depend on how the list is packed.
                    ControlPoints[ComputePackedIndex(new int[] { iU, iV })].Value =
                        controlPoints[iU, iV];
                }
            }
        }

        public NurbsSurface(KnotVector uKnots, KnotVector vKnots,
            Point3DVal[,] controlPoints, Double[,] weights) : base(2, new int[] { uKnots.Degree, vKnots.Degree },
            new int[] { controlPoints.GetLength(0), controlPoints.GetLength(1) })
        {
            _geomID = new GeomIDImpl(this);

            if (uKnots == null || vKnots == null || controlPoints == null)
            {
                throw new ArgumentNullException(
                    "Cannot pass in null argument to NurbsSurface constructor.");
            }
            // Length of a 2D array is its total element count, so the totals are compared; a 3 by
            // 4 net needs 12 weights.
            if (weights.Length != controlPoints.Length)
            {
                throw new ArgumentException(
                    "Size of weights collection must match size of control points collection.");
            }

            SetKnotVector(0, uKnots);
            SetKnotVector(1, vKnots);

            for (int i = 0; i < controlPoints.GetLength(0); i++)
            {
                for (int j = 0; j < controlPoints.GetLength(1); j++)
                {
                    var ind = new[] { i, j };
                    var packedInd = ComputePackedIndex(ind);
                    ControlPoints[packedInd].Value = controlPoints[i, j];
                    // A point and its weight share one packed index, which keeps each weight with
                    // its point.
                    _weights[packedInd] = weights[i, j];
                }
            }
        }

        #endregion // Fields and Constructors

        #region IGeometry

        public IExtent3d Extents
        {
            get
            {
                // The total is the product of the two direction counts, and the single-index base
                // indexer walks the packed list.
                var nControlPoints = GetControlPointCount(0) * GetControlPointCount(1);
                var extents = new Extent3d();

                for (int i = 0; i < nControlPoints; i++)
                {
                    extents.IncludePoint(this[i].Value);
                }
                return extents;
            }
        }

        public bool IsClosed
        {
            get { throw new NotImplementedException("Not yet implemented."); }
        }

        public void ReverseOrder(Int32 direction)
        {
            if ((direction < 0) || (direction > 1))
            {
                throw new ArgumentOutOfRangeException("Direction for ReverseOrder must be 0 or 1");
            }

            // Reversed on a copy and set back, so the basis function takes the new knots.
            var knotVector = new KnotVector(GetKnotVector(direction));
            knotVector.ReverseOrder();
            SetKnotVector(direction, knotVector);
            // Every point and weight is copied out before any is written back. Writing in place
            // would overwrite entries that have not yet been read.
            int controlPointsUCount = GetControlPointCount(0);
            int controlPointsVCount = GetControlPointCount(1);
            var ptsSaved = new Point3DVal[controlPointsUCount, controlPointsVCount];
            var wgtsSaved = new Double[controlPointsUCount, controlPointsVCount];

            var arrIndices = new Int32[2];
            Int32 tempIndex;

            for (int i = 0; i < controlPointsUCount; i++)
            {
                for (int j = 0; j < controlPointsVCount; j++)
                {
                    arrIndices[0] = i;
                    arrIndices[1] = j;
                    tempIndex = ComputePackedIndex(arrIndices);
                    ptsSaved[i, j] = ControlPoints[tempIndex].Value;
                    wgtsSaved[i, j] = _weights[tempIndex];
                }
            }
            for (int i = 0; i < ptsSaved.GetLength(0); i++)
            {
                for (int j = 0; j < ptsSaved.GetLength(1); j++)
                {
                    arrIndices[0] = i;
                    arrIndices[1] = j;
                    // Only the index along the chosen direction is mirrored. With 3 U points and
                    // direction 0, (0, j) goes to (2, j), (2, j) goes to (0, j), and (1, j) stays.
                    if (direction == 0)
                    {
                        arrIndices[0] = controlPointsUCount - i - 1;
                    }
                    else
                    {
                        arrIndices[1] = controlPointsVCount - j - 1;
                    }
                    tempIndex = ComputePackedIndex(arrIndices);
                    ControlPoints[tempIndex].Value = ptsSaved[i, j];
                    _weights[tempIndex] = wgtsSaved[i, j];
                }
            }
            // Both notifications fire once, after the whole net has been rewritten.
            RaiseGeometryChanged();
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Any exception from the base evaluation is swallowed and reported as false with a default
        /// point; unlike the curve, no range check is made first.
        /// </summary>
        public Boolean Evaluate(Double u, Double v, out Point3DVal pointOnSurface)
        {
            pointOnSurface = new Point3DVal();
            var bResult = false;
            try
            {
                pointOnSurface = Evaluate(new[] { u, v }).Value;
                bResult = true;
            }
            catch { }

            return bResult;
        }

        /// <summary>
        /// The U and V knot vectors are directions 0 and 1 of the base.
        /// </summary>
        public KnotVector UKnotVector
        {
            get { return GetKnotVector(0); }
        }

        public KnotVector VKnotVector
        {
            get { return GetKnotVector(1); }
        }

        /// <summary>
        /// Two-index access to the net. The setter stores a new Point3DVal built from value's
        /// coordinates and raises both notifications on every single write.
        /// </summary>
        public Point3DVal this[Int32 index0, Int32 index1]
        {
            get
            {
                Int32[] arrIndices = new Int32[2] { index0, index1 };
                return ControlPoints[ComputePackedIndex(arrIndices)].Value;
            }
            set
            {
                Int32[] arrIndices = new Int32[2] { index0, index1 };
                ControlPoints[ComputePackedIndex(arrIndices)].Value
                    = new Point3DVal(value.X, value.Y, value.Z);
                RaiseGeometryChanged();
                this.RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Method to G2 blend boundary neighborhoods.
        /// </summary>
        /// <param name="bU0V0">If true, blend neighborhood of U0,V0.</param>
        /// <param name="bU1V0">If true, blend neighborhood of U1,V0.</param>
        /// <param name="bU0V1">If true, blend neighborhood of U0,V1.</param>
        /// <param name="bU1V1">If true, blend neighborhood of U1,V1.</param>
        /// <returns>True if fully successful, false if not.</returns>
        /// <remarks>
        /// This method G2 blends neighborhoods of the exterior control points using the two
        /// surface topology boundaries that go to each corner. 
        /// </remarks>
        public Boolean ImplementCornerwrap(
            Boolean bU0V0,
            Boolean bU1V0,
            Boolean bU0V1,
            Boolean bU1V1)
        {
            // All reads go through nsCurrent, a copy made at the start, while writes go to this,
            // so a corner blended earlier never feeds a later one. Corners are handled in the
            // order U0V0, U1V0, U1V1, U0V1, which is why the flags are reordered from the
            // parameter order.
            try
            {
                // current surface
                var nsCurrent = new NurbsSurface(this);

                // array of 4 bool flags, in order of the four points specified by the caller
                var arrFlags = new[]
                {bU0V0, bU1V0, bU1V1, bU0V1};

                // array of 4 direction flags.  use 0 for U, and 1 for V
                var arrDir = new[]
                {0, 1, 0, 1};

                // make sure we do not blend neighboring corners of a low-degree surface
                for (var i = 0; i < 4; i++)
                {
                    // Corners i and i+1 (wrapping around) share the edge whose direction is
                    // arrDir[i]. If both are flagged and that direction has degree below 3 and
                    // fewer than 3 spans, the method returns false before changing anything.
                    if (arrFlags[i] && arrFlags[(i + 1) % 4]
                        && nsCurrent.GetKnotVector(arrDir[i]).Degree < 3
                        && nsCurrent.GetKnotVector(arrDir[i]).Spans < 3)
                    {
                        return false;
                    }
                }

                // find max indices within control point arrays
                var nUMaxIndex = nsCurrent.GetControlPointCount(0) - 1;
                // Largest U and V indices, used to address the three corners other than (0, 0).
                var nVMaxIndex = nsCurrent.GetControlPointCount(1) - 1;

                // tempory arrays to hold four 4 points around each corner
                var arrPts = new List<Point3DVal>(4);

                //tempory object to hold U,V blend
                Point3DVal ptU0V0Fix, ptMix;

                var mix = G2MixResult.G2None;

                //define corner indices
                var arrCornerIndices = new[,]
                {{0, 0}, {nUMaxIndex, 0}, {nUMaxIndex, nVMaxIndex}, {0, nVMaxIndex}};

                // For corner k and direction d, arrZeroInsert[k, d] ends up holding the offset of
                // the first control point that differs from the corner. So 1 means no repeats, and
                // 3 means the next two points along d equal the corner.
                var nNonEquality = 0;

                //define array specifying direction in which to check for zero-areas
                var arrOffsetDir = new[,]
                {{1, 1}, {-1, 1}, {-1, -1}, {1, -1}};

                var arrZeroInsert = new Int32[4, 2];

                // loop through CPs and find zero areas
                for (var k = 0; k < 4; k++)
                {
                    //set corner indices
                    var pt0 = nsCurrent[arrCornerIndices[k, 0], arrCornerIndices[k, 1]];
                    // pt0 and ptCurr start equal, so each while loop below runs at least once.
                    var ptCurr = nsCurrent[arrCornerIndices[k, 0], arrCornerIndices[k, 1]];

                    // find parameter indices of this zero-area block
                    nNonEquality = 1;

                    // Walks inward along U by arrOffsetDir. Trace with one repeat: offset 1 is
                    // equal, so 1 is stored and the walk goes on; offset 2 differs, so 2 is stored
                    // and the walk stops.
                    while (pt0 == ptCurr)
                    {
                        ptCurr = nsCurrent[arrCornerIndices[k, 0] + (nNonEquality * arrOffsetDir[k, 0]),
                            arrCornerIndices[k, 1]];
                        arrZeroInsert[k, 0] = nNonEquality;
                        nNonEquality++;
                    }
                    // Reset to the corner point before the same walk along V.
                    ptCurr = nsCurrent[arrCornerIndices[k, 0], arrCornerIndices[k, 1]];
                    nNonEquality = 1;

                    while (pt0 == ptCurr)
                    {
                        ptCurr = nsCurrent[arrCornerIndices[k, 0],
                            arrCornerIndices[k, 1] + (nNonEquality * arrOffsetDir[k, 1])];
                        arrZeroInsert[k, 1] = nNonEquality;
                        nNonEquality++;
                    }
                }

                //define array indexing which control points each corner will use to compute blend
                var arrIndexLists = new[,,] {
                    {{ 0,      arrZeroInsert[0, 1] + 1},  {0,              arrZeroInsert[0, 1]},
                        { arrZeroInsert[0, 0],  0},  {arrZeroInsert[0, 0] + 1,  0}},

                    {{nUMaxIndex-arrZeroInsert[1, 0]-1,  0},   {nUMaxIndex-arrZeroInsert[1, 0],  0}
                        ,    {nUMaxIndex,  arrZeroInsert[1, 1]  },   {nUMaxIndex,  arrZeroInsert[1, 1] + 1}},

                    {{nUMaxIndex,  nVMaxIndex-arrZeroInsert[2, 1]-1},  {nUMaxIndex,  nVMaxIndex-arrZeroInsert[2, 1]},
                        { nUMaxIndex-arrZeroInsert[2, 0],  nVMaxIndex},  {nUMaxIndex-arrZeroInsert[2, 0]-1,  nVMaxIndex}},

                    {{  arrZeroInsert[3, 0] + 1,  nVMaxIndex},   {arrZeroInsert[3, 0],  nVMaxIndex},
                        {0,  nVMaxIndex-arrZeroInsert[3, 1]},  { 0 ,  nVMaxIndex-arrZeroInsert[3, 1]-1}}
                };

                // array of min elevated degrees
                var arrDegs = new[,] {{nsCurrent.GetKnotVector(1).Degree + 1, nsCurrent.GetKnotVector(0).Degree + 1},
                {nsCurrent.GetKnotVector(0).Degree + 1, nsCurrent.GetKnotVector(1).Degree + 1},
                {nsCurrent.GetKnotVector(1).Degree + 1, nsCurrent.GetKnotVector(0).Degree + 1},
                {nsCurrent.GetKnotVector(0).Degree + 1, nsCurrent.GetKnotVector(1).Degree + 1}};

                // For each corner, arrIndexLists gives four points: two along one edge, heading
                // toward the corner, then two along the other edge, heading away. For U0V0 with no
                // repeats these are (0,2), (0,1), (1,0), (2,0). arrDegs holds degree + 1 of the
                // directions that those two legs run along.
                for (var i = 0; i < 4; i++)
                {
                    if (arrFlags[i])
                    {
                        ptMix = default(Point3DVal);

                        arrPts.Clear();

                        // When either arrDegs value is below 3 (degree below 2), the corner
                        // becomes the midpoint of its two neighbours, e.g. (0,1) and (1,0) for
                        // U0V0.
                        if ((arrDegs[i, 0] < 3) || (arrDegs[i, 1] < 3))
                        {
                            ptMix = nsCurrent[arrIndexLists[i, 1, 0], arrIndexLists[i, 1, 1]];
                            var ptTemp = nsCurrent[arrIndexLists[i, 2, 0], arrIndexLists[i, 2, 1]];
                            ptMix = Point3DVal.Blend(ptMix, ptTemp, 0.5);
                            this[arrCornerIndices[i, 0], arrCornerIndices[i, 1]] = ptMix;
                        }
                        else
                        {
                            for (var nPoint = 0; nPoint < 4; nPoint++)
                            {
                                var ptTemp = nsCurrent[arrIndexLists[i, nPoint, 0], arrIndexLists[i, nPoint, 1]];
                                arrPts.Add(ptTemp);
                            }

                            // Otherwise the four points go to FindG2Mix. If it fails, the corner
                            // keeps its point and the loop still goes on.
                            mix = G2MixResult.G2None;

                            // compute blend mix from array of Points
                            if (FindG2Mix(arrPts, arrDegs[i, 0], arrDegs[i, 1], ref ptMix, ref mix))
                            {
                                // assign new blend point to appropriate CP
                                this[arrCornerIndices[i, 0], arrCornerIndices[i, 1]] = ptMix;
                            }
                        }
                    }
                    // Runs for every corner, flagged or not: the current corner value, new or
                    // unchanged, is then copied onto the repeated points found above.
                    ptU0V0Fix = this[arrCornerIndices[i, 0], arrCornerIndices[i, 1]];

                    // FIll 0 areas with duplicate of new CP
                    for (var i00 = 1; arrZeroInsert[i, 0] > i00; i00++)
                    {
                        // Offsets 1 to arrZeroInsert[i, 0] - 1 are the repeated points. A value of
                        // 1 means there are none, and the body never runs.
                        this[arrCornerIndices[i, 0] + (arrOffsetDir[i, 0] * i00),
                            arrCornerIndices[i, 1]] = ptU0V0Fix;
                    }
                    for (var i01 = 1; arrZeroInsert[i, 1] > i01; i01++)
                    {
                        this[arrCornerIndices[i, 0],
                            arrCornerIndices[i, 1] + (arrOffsetDir[i, 1] * i01)] = ptU0V0Fix;
                    }

                    // for the 0-area CPs inside the corner block, keep their own Y value
                    // and take the X and Z values of the corner
                    for (var i00 = 1; arrZeroInsert[i, 0] > i00 && arrZeroInsert[i, 1] > 1; i00++)
                    {
                        // This block runs only where repeats exist in both directions, that is,
                        // when both arrZeroInsert values are above 1.
                        ptMix = this[arrCornerIndices[i, 0] + (arrOffsetDir[i, 0] * i00),
                            arrCornerIndices[i, 1] + arrOffsetDir[i, 1]];
                        ptU0V0Fix = new Point3DVal(ptU0V0Fix.X, ptMix.Y, ptU0V0Fix.Z);
                        this[arrCornerIndices[i, 0] + (arrOffsetDir[i, 0] * i00),
                            arrCornerIndices[i, 1] + arrOffsetDir[i, 1]] = ptU0V0Fix;

                        for (var i10 = 1; arrZeroInsert[i, 1] > i10; i10++)
                        {
                            ptMix = this[arrCornerIndices[i, 0] + (arrOffsetDir[i, 0] * i00),
                                arrCornerIndices[i, 1] + (arrOffsetDir[i, 1] * i10)];
                            ptU0V0Fix = new Point3DVal(ptU0V0Fix.X, ptMix.Y, ptU0V0Fix.Z);
                            this[arrCornerIndices[i, 0] + (arrOffsetDir[i, 0] * i00),
                                arrCornerIndices[i, 1] + (arrOffsetDir[i, 1] * i10)] = ptU0V0Fix;
                        }
                    }
                }
                // Reached after all four corners, even when some FindG2Mix calls returned false.
                return true;
            }
            catch (Exception e)
            {
                // Any exception is printed and turned into false; points already written for
                // earlier corners are not restored.
                Console.WriteLine(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Method to find a G2 mix for two inscribed curve areas.
        /// </summary>
        /// <param name="arrPts">An array of 4 input points.</param>
        /// <param name="order0">Order of first "leg"</param>
        /// <param name="order1">Order of second "leg"</param>
        /// <param name="ptG2Mix">The resulting output point.</param>
        /// <param name="result">An enumerated result of bit flags.
        /// By default, this value is set to G2None.</param>
        /// <returns>True if success, false in any error case.</returns>
        private Boolean FindG2Mix(
                    IList<Point3DVal> arrPts,
                    Int32 order0,
                    Int32 order1,
                    ref Point3DVal ptG2Mix,
                    ref G2MixResult result)
        {
            // The result starts at G2None and gathers flags with |=, so several conditions can be
            // reported together.
            result = G2MixResult.G2None;
            var bAreaNonzero = true;

            try
            {
                // Exactly four points are needed: each leg uses three, and the middle two are
                // shared.
                if (arrPts.Count != 4)
                {
                    result |= G2MixResult.G2BadInput;
                    return false;
                }

                // A plane through all four points supplies the axes for measuring area. Points
                // farther from it than the tolerance set G2Nonplanar, but the method does not
                // stop.
                var plane = new Plane(arrPts);
                foreach (var ptCheck in arrPts)
                {
                    if (plane.DistanceTo(ptCheck) > GeometryTolerances.AbsoluteDistanceTolerance)
                    {
                        result |= G2MixResult.G2Nonplanar;
                    }
                }
                var arrPts2 = new List<Point3DVal>();
                var arrLines = new Polyline[2];
                var arrAreas = new Double[2];

                // offset into source array for each "leg" of inscribed particle
                var arrOffsets = new[,] { { 0, 1, 2, 0 }, { 1, 2, 3, 1 } };

                // get the new area computer:
                var aap = new Axis2Placement();

                //loop through points & reinitialize, assigning new points for each loop;
                for (var i = 0; i < 2; i++)
                {
                    // Following arrOffsets, leg 0 is the closed polyline P0,P1,P2,P0 and leg 1 is
                    // P1,P2,P3,P1; the fourth entry repeats the first to close the shape.
                    Point3DVal ptCenter;
                    ptCenter = default(Point3DVal);
                    arrPts2.Clear();

                    for (var j = 0; j < 4; j++)
                    {
                        var index = arrOffsets[i, j];
                        arrPts2.Add(arrPts[index]);
                        // Only the three distinct corners feed the centroid, which is why the
                        // closing repeat is skipped.
                        if (j < 3)
                        {
                            ptCenter = ptCenter.Add(arrPts[index]);
                        }
                    }

                    // Centroid of the triangle; for example, (0,0,0), (3,0,0) and (0,3,0) give
                    // (1,1,0).
                    ptCenter = new Point3DVal(ptCenter.X / 3.0, ptCenter.Y / 3.0, ptCenter.Z / 3.0);

                    arrLines[i] = new Polyline(arrPts2);
                    // set center point and new area 
                    aap.SetCanonical(ptCenter,
                        plane.GetPlacement().XAxis,
                        plane.GetPlacement().YAxis);

                    // get orientation area
                    if (!(arrLines[i]).AreaProperties(aap, out arrAreas[i]))
                    {
                        // A failed area computation becomes an exception, which the catch below
                        // turns into false.
                        throw (new InvalidOperationException("Could not compute area properties."));
                    }
                }

                // compare areas
                if (arrAreas[0] == 0.0)
                {
                    // Only an exactly zero area counts. Either zero area makes the method return
                    // false and leaves ptG2Mix unchanged.
                    result |= G2MixResult.G2ZeroAreaLeft;
                    bAreaNonzero = false;
                }
                if (arrAreas[1] == 0.0)
                {
                    result |= G2MixResult.G2ZeroAreaRight;
                    bAreaNonzero = false;
                }
                // The blend point lies on the segment from P1 to P2 at t = r / (1 + r), where r is
                // the square root of leg 0's area over leg 1's. Areas 4 and 1 give r = 2 and t =
                // 2/3; equal areas give the midpoint.
                if (bAreaNonzero)
                {
                    // compute ratio
                    var ratio = System.Math.Sqrt(arrAreas[0] / arrAreas[1]);

                    // compute blend
                    ptG2Mix = arrPts[1] + ((arrPts[2] - arrPts[1]) * (ratio / (1.0 + ratio)));
                }
            }
            catch (Exception e)
            {
                // Exceptions, the area failure above included, are printed and give false.
                Console.WriteLine(e.Message);
                return false;
            }
            // True only when both areas were nonzero; G2Nonplanar on its own does not make the
            // result false.
            return bAreaNonzero;
        }

        /// <summary>
        /// Raise the degree of the NURBS surface in
        /// the specified direction.
        /// </summary>
        /// <param name="direction">NURBS surface param direction</param>
        /// <param name="degree">New degree</param>
        public void RaiseDegree(Int32 direction, Int32 degree)
        {
            throw new NotImplementedException("Not yet implemented.");
        }

        /// <summary>
        /// Inserts the knot insertionLocation.Value, insertionLocation.Multiplicity times (at least
        /// once, and no further once the knot's multiplicity reaches the degree), into the knot
        /// vector of one direction (Boehm's algorithm on the weighted control net). Each insertion
        /// adds one row of control points in that direction and leaves the surface's shape as it
        /// was.
        /// </summary>
        /// <param name="dimension">NURBS surface param direction, 0 (U) or 1 (V).</param>
        /// <param name="insertionLocation">Knot value, strictly inside the knot range, and count.</param>
        public void InsertNet(Int32 dimension, Knot insertionLocation)
        {
            if ((dimension < 0) || (dimension > 1))
            {
                throw new ArgumentOutOfRangeException("Direction for InsertNet must be 0 or 1");
            }

            // The knots are copied into a list that grows with each insertion; the basis function
            // is only replaced after the loop.
            KnotVector kv = GetKnotVector(dimension);
            int p = kv.Degree;
            double u = insertionLocation.Value;
            List<double> knots = new List<double>(kv.CreateKnotList());
            // The value must lie strictly between the first and last knot, so an end knot is
            // rejected.
            if (!(u > knots[0] && u < knots[knots.Count - 1]))
            {
                throw new ArgumentOutOfRangeException("Knot to insert must lie strictly inside the knot range.");
            }

            // The net as rows along the insertion direction: pts[i, j] with i along dimension.
            int n = GetControlPointCount(dimension);
            // n counts points along the insertion direction and m across it. Putting i into
            // arrIndices[dimension] and j into the other slot lets the same code serve both U and
            // V.
            int m = GetControlPointCount(1 - dimension);
            var pts = new Point3DVal[n, m];
            var wgts = new Double[n, m];
            var arrIndices = new Int32[2];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    arrIndices[dimension] = i;
                    arrIndices[1 - dimension] = j;
                    int packed = ComputePackedIndex(arrIndices);
                    pts[i, j] = ControlPoints[packed].Value;
                    wgts[i, j] = _weights[packed];
                }
            }

            // A multiplicity of zero or less still inserts once.
            int times = System.Math.Max(1, insertionLocation.Multiplicity);
            // Each pass adds one copy of u, and the loop stops early once u appears p times. For
            // example, with p = 2, u already present once and multiplicity 3, only one pass runs.
            for (int r = 0; r < times && knots.Count(x => x == u) < p; r++)
            {
                // Span k with knots[k] <= u < knots[k + 1].
                int k = knots.FindLastIndex(x => x <= u);
                // Trace for p = 2, knots 0,0,0,1,2,2,2, n = 4, u = 0.5: k = 2, so new point 0 is
                // copied, new points 3 and 4 are old points 2 and 3, and new points 1 and 2 are
                // blends with alpha 0.5/1 = 0.5 and 0.5/2 = 0.25.
                var newPts = new Point3DVal[n + 1, m];
                var newWgts = new Double[n + 1, m];
                for (int j = 0; j < m; j++)
                {
                    for (int i = 0; i <= n; i++)
                    {
                        // Rows up to k - p are unaffected, and rows from k + 1 on move up by one.
                        if (i <= k - p)
                        {
                            newPts[i, j] = pts[i, j];
                            newWgts[i, j] = wgts[i, j];
                        }
                        else if (i >= k + 1)
                        {
                            newPts[i, j] = pts[i - 1, j];
                            newWgts[i, j] = wgts[i - 1, j];
                        }
                        else
                        {
                            // Blend of the weighted points w*P and of the weights.
                            double alpha = (u - knots[i]) / (knots[i + p] - knots[i]);
                            // The blend works on w*P and on w, then divides by the new weight,
                            // which keeps a rational surface's shape. For example, alpha 0.5 with
                            // weights 1 and 3 gives w = 2 and the point (0.5*a + 1.5*b) / 2.
                            double w = alpha * wgts[i, j] + (1.0 - alpha) * wgts[i - 1, j];
                            Point3DVal a = pts[i, j], b = pts[i - 1, j];
                            double wa = alpha * wgts[i, j], wb = (1.0 - alpha) * wgts[i - 1, j];
                            newPts[i, j] = new Point3DVal((wa * a.X + wb * b.X) / w, (wa * a.Y + wb * b.Y) / w,
                                (wa * a.Z + wb * b.Z) / w);
                            newWgts[i, j] = w;
                        }
                    }
                }
                // u goes right after knots[k], which keeps the list sorted, and the net grows by
                // one row per pass.
                knots.Insert(k + 1, u);
                pts = newPts;
                wgts = newWgts;
                n++;
            }

            // Rebuild the basis, counts, control points and weights for the larger net.
            _basisFunctions[dimension] = new BasisFunction(new KnotVector(p, knots));
            // The count is stored before the new net of n * m entries is built and filled, so the
            // write-back below addresses the enlarged net.
            _controlPointCounts[dimension] = n;
            // The control point list is replaced by a new one holding n * m new Point3d objects,
            // whose values the loop below fills in.
            var controlPoints = new PersistableEventList<Point3d>(n * m);
            for (int c = 0; c < n * m; c++)
            {
                controlPoints.Add(new Point3d());
            }
            ControlPoints = controlPoints;
            _weights = new Double[n * m];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    arrIndices[dimension] = i;
                    arrIndices[1 - dimension] = j;
                    int packed = ComputePackedIndex(arrIndices);
                    ControlPoints[packed].Value = pts[i, j];
                    _weights[packed] = wgts[i, j];
                }
            }
            // Both notifications fire once, after the rebuild.
            RaiseGeometryChanged();
            this.RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Places geometry with associated placement.
        /// </summary>
        /// <param name="axis2Placement">The placement.</param>
        public void Place(IAxis2Placement axis2Placement)
        {
            // Maps every point of the packed list in place; the weights are left as they are.
            int nControlPoints = GetControlPointCount(0) * GetControlPointCount(1);

            for (int i = 0; i < nControlPoints; i++)
            {
                this[i].Value = axis2Placement.TransformPoint(this[i].Value);
            }
            RaiseGeometryChanged();
        }

        /// <summary>
        /// This method returns a new IGeometry instance that is placed
        /// using the given IAxis2Placement instance.
        /// </summary>
        /// <param name="axis2Placement">The same IAxis2Placement for which
        /// the new IGeometry instance has been placed.</param>
        /// <returns>A new IGeometry instance that is placed at the given
        /// IAxis2Placement instance.</returns>
        public IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            // The copy constructor runs first, then each copied point is overwritten with the
            // mapped original; this surface keeps its points and raises no event.
            var newNURBSSurface = new NurbsSurface(this);
            int nControlPoints = GetControlPointCount(0) * GetControlPointCount(1);

            for (int i = 0; i < nControlPoints; i++)
            {
                newNURBSSurface[i].Value = axis2Placement.TransformPoint(this[i].Value);
            }

            return newNURBSSurface;
        }

        #endregion

        #region ITransformable Members

        /// <summary>
        /// Every non-null transformation is accepted.
        /// </summary>
        public Boolean CanTransform(ITransformation transformation)
        {
            if (transformation == null)
            {
                return false;
            }
            return true;
        }

        public void Transform(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("Null transformation passed into Transform method.");
            }

            int nControlPoints = GetControlPointCount(0) * GetControlPointCount(1);

            for (int i = 0; i < nControlPoints; i++)
            {
                this[i].Value = transformation.TransformPoint(this[i].Value);
            }

            RaiseGeometryChanged();
        }

        public IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            if (transformation == null)
            {
                throw new ArgumentNullException("Null transformation passed into Transform method.");
            }
            var nurbs = new NurbsSurface(this);

            int nControlPoints = nurbs.GetControlPointCount(0) * nurbs.GetControlPointCount(1);

            for (int i = 0; i < nControlPoints; i++)
            {
                // Reads each point from this surface and writes the mapped point into the copy at
                // the same packed index.
                nurbs[i].Value = transformation.TransformPoint(this[i].Value);
            }

            return nurbs;
        }
        #endregion

        #region IGeometry
        [Browsable(false)]
        public virtual Boolean IsValidGeometry
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }
        #endregion

        #region IGeometryEvents Members

        public event EventHandler GeometryChanged;

        /// <summary>
        /// Raised by Place, Transform, ReverseOrder, InsertNet and every write through the
        /// two-index setter, so ImplementCornerwrap raises it once per point it sets.
        /// </summary>
        private void RaiseGeometryChanged()
        {
            if (GeometryChanged != null)
            {
                GeometryChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region IGeomID

        public Guid GeomID
        {
            get { return _geomID.GeomID; }
        }        

        #endregion
        #region IPersistable
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // Written after the base members under the key "GeomID", and read back with the same
            // key and order in DeserializeCompoundTypeMembers.
            writer.WriteSerializableInstance("GeomID", this._geomID);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            reader.ReadSerializableInstance("GeomID", this._geomID);
        }

        #endregion // IPersistable Members

        #region ICloneable Members

        public override object Clone()
        {
            // If the copy is a NurbsSurface, its GeomIDImpl is notified through OnOwnerClone;
            // either way the copy is returned.
            object copy = base.Clone();
            NurbsSurface ns = copy as NurbsSurface;
            if (ns != null) ns._geomID.OnOwnerClone();
            return copy;
        }
        #endregion // ICLoneable Members

        /// <summary>
        /// The values are powers of two so that FindG2Mix can combine them; nonplanar plus zero
        /// left area gives 2 | 4 = 6.
        /// </summary>
        private enum G2MixResult
        {
            G2None = 0,
            G2BadInput = 1,
            G2Nonplanar = 2,
            G2ZeroAreaLeft = 4,
            G2ZeroAreaRight = 8
        }
    }
}

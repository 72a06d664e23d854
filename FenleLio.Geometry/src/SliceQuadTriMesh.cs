/*
 * Cuts the triangle and quad faces of an indexed mesh with planes and turns the pieces into point
 * chains. For each face, FindPlanarIntersections or GetAllSectionSegment copy up to four vertex
 * indices into _vertexList and store each vertex's signed plane distance in _disList. They also
 * fold which vertices lie on the plane, or on its negative side, into two bit masks. The
 * mask-driven GetSegment picks the cut edges from these masks, Intersection interpolates the
 * crossings, and GetPairAntiClockwise stores one oriented segment keyed by its start point.
 * GetPlanarIntersection(s) and ProcessLinks then link stored segments into polylines, and
 * ConnectLinks joins finished polylines by their nearest ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
    /// <summary>
    /// The three arrays are per-instance scratch space that every slicing call overwrites face by
    /// face, so one instance handles one face at a time; work on separate threads needs separate
    /// instances.
    /// </summary>
    public class SliceQuadTriMesh
    {
        //distance list
        int[] _nodeMask = { NODE0, NODE1, NODE2, NODE3 };
        /// <summary>
        /// Signed plane distance of each local vertex, indexed like _vertexList; slot k holds the
        /// distance of the vertex whose bit is _nodeMask[k].
        /// </summary>
        double[] _disList = new double[4];
        /// <summary>
        /// World indices of the current face's vertices, at most four. A face with more vertices
        /// makes the copy loops index past the end and throw IndexOutOfRangeException.
        /// </summary>
        int[] _vertexList = new int[4];

        /// <summary>
        /// One bit per local vertex slot, so a mask such as 5 (NODE0 | NODE2) means vertices 0 and
        /// 2; the case tables below switch on these sums.
        /// </summary>
        const int NODE0 = 0x01; //1
        const int NODE1 = 0x02; //2
        const int NODE2 = 0x04; //4
        const int NODE3 = 0x08; //8

        /// <summary>
        /// Returns where the plane crosses the edge between local vertices i and j, reading both
        /// vertices and distances from the scratch arrays filled for the current face.
        /// </summary>
        Point3DVal Intersection(Point3DVal[] worldPoints, int i, int j)
        {
            Point3DVal ptI, ptJ, pt;
            double disI, disJ;
            double disT;

            ptI = worldPoints[_vertexList[i]];
            ptJ = worldPoints[_vertexList[j]];
            disI = System.Math.Abs(_disList[i]);
            disJ = System.Math.Abs(_disList[j]);

            // The case tables only ever pass vertex pairs whose ends are both off the plane, so
            // disT is above zero here.
            disT = disI + disJ;

            // The weight is the crossing's fraction of the way from ptI to ptJ: for distances +1
            // and -3 it is 1 / (1 + 3) = 0.25.
            pt = Point3DVal.Blend(ptI, ptJ, disI / disT);

            return pt;
        }

        //The segment in the dictionary should be in an anti-clockwise coordinate system, 
        //with the origin at the position of the plane where the center of the face is normal
        //The vertices of the face should be in a counter-clockwise order
        bool GetPairAntiClockwise(
            IDictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> segments,
            Point3DVal ptI,
            Point3DVal ptJ,
            Vector3DVal vFaceNormal,
            Vector3DVal planeNormal)
        {
            int iCheck;
            PersistableTuple<Point3DVal, Vector3DVal> nodePair = null;
            bool bAdded = false;

            // Stores the segment so that its key is the start point in the chosen winding. A
            // result of 0 (degenerate segment or parallel normals) stores nothing and returns
            // false.
            iCheck = CheckPairAntiClockwise(ptI, ptJ, vFaceNormal, planeNormal);

            if (iCheck == 1)//CCW
            {
                // Prefers the key ptI. If ptI already starts a segment, it falls back to storing
                // the reversed segment under ptJ. If both already start segments, nothing is
                // stored.
                if (!segments.TryGetValue(ptI, out nodePair))
                {
                    segments.Add(ptI, new PersistableTuple<Point3DVal, Vector3DVal>(ptJ, vFaceNormal));
                }
                else if (!segments.TryGetValue(ptJ, out nodePair))
                {
                    segments.Add(ptJ, new PersistableTuple<Point3DVal, Vector3DVal>(ptI, vFaceNormal));
                }
                // True means the pair had a definite orientation, even when both keys were already
                // taken and no entry was added.
                bAdded = true;
            }
            else if (iCheck == -1)
            {
                // Clockwise result: the mirror of the branch above, with ptJ as the preferred
                // start.
                if (!segments.TryGetValue(ptJ, out nodePair))
                {
                    segments.Add(ptJ, new PersistableTuple<Point3DVal, Vector3DVal>(ptI, vFaceNormal));
                }
                else if (!segments.TryGetValue(ptI, out nodePair))
                {
                    segments.Add(ptI, new PersistableTuple<Point3DVal, Vector3DVal>(ptJ, vFaceNormal));
                }
                bAdded = true;
            }

            return bAdded;
        }

        //The dictionary should be in an anti-clockwise coordinate system, 
        //with the origin at the position of the plane where the center of the face is normal
        //The vertices of the face should be in a counter-clockwise order
        int CheckPairAntiClockwise(
            Point3DVal vI,
            Point3DVal vJ,
            Vector3DVal vFaceNormal,
            Vector3DVal planeNormal)
        {
            Vector3DVal segment, normal;
            int iRes = 0;

            // Classifies the direction from vI to vJ against the vector planeNormal * vFaceNormal.
            // It returns 1 when they point the same way, -1 otherwise, and 0 when either is
            // shorter than EffZero.
            segment = vJ - vI;

            normal = planeNormal * vFaceNormal;

            if (segment.Length > MathUtil.EffZero && normal.Length > MathUtil.EffZero)
            {
                segment = Vector3DVal.Normalize(segment);

                normal = Vector3DVal.Normalize(normal);

                // Normalizing does not change the sign of the dot product. A dot of exactly zero
                // counts as -1.
                if (Vector3DVal.DotProduct(normal, segment) > 0)
                {
                    iRes = 1;
                }
                else
                {
                    iRes = -1;
                }
            }

            return iRes;
        }

        /// <summary>
        /// Slices every face with one plane and returns the segments keyed by start point, each
        /// with the face normal of the face it came from. Faces with a collapsed edge are first
        /// reduced to three distinct vertices or skipped.
        /// </summary>
        public IDictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> FindPlanarIntersections(
            IEnumerable<IList<int>> faceList,
            Point3DVal[] worldPoints,
            IPlane plane)
        {

            // Later faces cannot overwrite an entry: GetPairAntiClockwise and the two-on-plane
            // branch only add keys that are absent.
            IDictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> dictionarySegments = new Dictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>>();

            Vector3DVal pnorm = plane.Normal;

            int iTemp;

            // Holds edge lengths for the collapse check, which is separate from the distance
            // scratch in _disList.
            double[] distList = new double[4];

            foreach (IList<int> aFace in faceList)
            {
                int numV = aFace.Count;
                int iZeroPt = 0;

                int iNE, iE;

                List<Point3DVal> faceNodes;

                Vector3DVal faceNormal;

                // Loads the face into the shared scratch; a face of more than four indices throws
                // here.
                for (int i = 0; i < numV; i++)
                {
                    _vertexList[i] = aFace[i];
                }

                //////////////////////////////////////////////////////////////////
                //check whether there are degenerate triangles
                iZeroPt = 0;
                // Edge i runs from vertex i to vertex i+1, and the last edge wraps back to vertex
                // 0, so a quad yields lengths for edges 01, 12, 23 and 30.
                for (int i = 0; i < numV; i++)
                {
                    int j = i + 1;

                    if (i == numV - 1)
                        j = 0;

                    double P = (worldPoints[_vertexList[i]] - worldPoints[_vertexList[j]]).Length;

                    distList[i] = P;

                    if (P <= MathUtil.EffZero)//two points are coincident
                    {
                        iZeroPt++;
                    }
                }

                // Each coincident edge removes one distinct vertex. A triangle with any collapsed
                // edge, or a quad with two, is left with two or fewer and is skipped.
                if (iZeroPt > 0)
                {
                    numV -= iZeroPt;

                    if (numV <= 2)
                    {
                        continue;
                    }

                    // A quad whose vertices 0 and 1 coincide shifts slots 1 to 3 down, leaving
                    // three distinct vertices in slots 0 to 2.
                    if (distList[0] <= MathUtil.EffZero)
                    {
                        _vertexList[0] = _vertexList[1];
                        _vertexList[1] = _vertexList[2];
                        _vertexList[2] = _vertexList[3];
                    }
                    else if (distList[1] <= MathUtil.EffZero)
                    {
                        // For v1 == v2, slot 2 takes vertex 3. When edge 23 or 30 collapses,
                        // cutting numV to 3 simply drops slot 3, which duplicates a kept vertex.
                        _vertexList[2] = _vertexList[3];
                    }
                }
                //////////////////////////////////////////////////////////

                iNE = 0;//initial all vertices in the positive side
                // iE collects vertices within EffZero of the plane and iNE those below it; a
                // vertex above the plane sets no bit in either.
                iE = 0;
                faceNodes = new List<Point3DVal>();
                for (int i = 0; i < numV; i++)
                {
                    iTemp = _vertexList[i];
                    faceNodes.Add(worldPoints[iTemp]);

                    double dis = plane.DistanceTo(worldPoints[iTemp]);

                    _disList[i] = dis;
                    if (System.Math.Abs(dis) <= MathUtil.EffZero)
                    {
                        iE |= _nodeMask[i];
                    }
                    else if (dis < 0.0)
                    {
                        iNE |= _nodeMask[i];
                    }
                }

                // Built from the compacted vertices only, so a collapsed quad gets the normal of
                // its triangle.
                faceNormal = GetFaceNormal(faceNodes);

                // Resolves to the core overload because dictionarySegments carries face normals;
                // the return value is not needed here.
                GetSegment(dictionarySegments, worldPoints, faceNormal,
                    pnorm, numV, iE, iNE);
            }

            return dictionarySegments;
        }

        /// <summary>
        /// Walks the polygon as a closed loop for the coordinate pairs (Y,Z), (Z,X) and (X,Y) and
        /// uses the three negated integrator areas as x, y and z. The result is scaled to unit
        /// length.
        /// </summary>
        Vector3DVal GetFaceNormal(IList<Point3DVal> points)
        {
            TrapezoidalIntegrator inta = new TrapezoidalIntegrator(1);
            TrapezoidalIntegrator intb = new TrapezoidalIntegrator(1);
            TrapezoidalIntegrator intc = new TrapezoidalIntegrator(1);

            Vector3DVal vec;

            // The extra pass at i = -1 resets each integrator at points[0]. Steps then visit
            // points 1 to n-1 and finally points[0] again through the modulo, which closes the
            // loop.
            for (int i = -1; i < points.Count; i++)
            {
                int j = (i + 1) % points.Count;
                if (i < 0)
                {
                    intb.Reset(points[j].Y, points[j].Z);
                    intc.Reset(points[j].Z, points[j].X);
                    inta.Reset(points[j].X, points[j].Y);
                }
                else
                {
                    intb.Step(points[j].Y, points[j].Z);
                    intc.Step(points[j].Z, points[j].X);
                    inta.Step(points[j].X, points[j].Y);
                }
            }

            vec = new Vector3DVal(-intb.Area, -intc.Area, -inta.Area); //half of the cross product
            // A zero vector is returned unscaled, so CheckPairAntiClockwise later reports 0 for it
            // and the face adds no segment.
            if (!MathUtil.IsZero(vec.Length))
                vec /= vec.Length;

            return vec;
        }

        /// <summary>
        /// Slices every face with every plane, group by group, and returns plain start-to-end
        /// segments without face normals. Within a group the planes are expected in ascending
        /// PlaneConstant order, as GetSortedPlanes gives them.
        /// </summary>
        public IDictionary<Point3DVal, Point3DVal> GetAllSectionSegment(
            IList<IList<int>> faceList,
            Point3DVal[] worldPoints,
            IList<IList<IPlane>> sortedPlaneList)
        {
            IDictionary<Point3DVal, Point3DVal> dictionarySegments = new Dictionary<Point3DVal, Point3DVal>();

            int iTemp;

            foreach (var parallelPlaneList in sortedPlaneList)
            {
                // Each face list is cast to the non-generic IList; a face whose list type does not
                // implement it throws InvalidCastException. No collapsed-edge check is made on
                // this path.
                foreach (IList aFace in faceList)
                {
                    int numV = aFace.Count;

                    for (int i = 0; i < numV; i++)
                    {
                        // _vertexList is loaded once per face; only _disList and the masks change
                        // from plane to plane.
                        _vertexList[i] = (int)aFace[i];
                    }

                    var segmentFound = false;

                    foreach (IPlane plane in parallelPlaneList)
                    {
                        Vector3DVal normal = plane.Normal;

                        int iNE = 0;//initial all vertices in the positive side

                        int iE = 0;

                        List<Point3DVal> faceNodes = new List<Point3DVal>();
                        for (int i = 0; i < numV; i++)
                        {
                            iTemp = _vertexList[i];
                            faceNodes.Add(worldPoints[iTemp]);

                            double dis = plane.DistanceTo(worldPoints[iTemp]);

                            _disList[i] = dis;

                            if (System.Math.Abs(dis) <= MathUtil.EffZero)
                            {
                                iE |= _nodeMask[i];
                            }
                            else if (dis < 0.0)
                            {
                                iNE |= _nodeMask[i];
                            }
                        }

                        Vector3DVal faceNormal = GetFaceNormal(faceNodes);

                        // Resolves to the wrapper overload because dictionarySegments maps points
                        // to points.
                        var result = GetSegment(dictionarySegments, worldPoints, faceNormal,
                            normal, numV, iE, iNE);
                        // Once a plane in the group has cut this face, the first later plane that
                        // does not cut it ends the scan. With sorted parallel planes, the face has
                        // then been passed.
                        if (result && !segmentFound)
                            segmentFound = true;
                        if (!result && segmentFound)
                            break;
                    }
                }
            }

            return dictionarySegments;
        }

        /// <summary>
        /// Groups and sorts the planes, then slices with the grouped overload.
        /// </summary>
        public IDictionary<Point3DVal, Point3DVal> GetAllSectionSegment(
            IList<IList<int>> faceList,
            Point3DVal[] worldPoints,
            IList<IPlane> planeList)
        {
            IList<IList<IPlane>> sortedPlanes = GetSortedPlanes(planeList);

            return GetAllSectionSegment(faceList, worldPoints, sortedPlanes);
        }

        /// <summary>
        /// Groups planes by Normal and orders each group by ascending PlaneConstant. The group
        /// order follows the dictionary's enumeration.
        /// </summary>
        public IList<IList<IPlane>> GetSortedPlanes(
            IList<IPlane> planeList)
        {
            Dictionary<Vector3DVal, SortedList<double, IPlane>> planes = new Dictionary<Vector3DVal, SortedList<double, IPlane>>();
            foreach (var plane in planeList)
            {
                // Grouping uses Vector3DVal's own equality and hash, so normals that differ only
                // by rounding land in separate groups.
                if (planes.ContainsKey(plane.Normal))
                {
                    // SortedList.Add throws ArgumentException when two planes in a group share the
                    // same PlaneConstant.
                    planes[plane.Normal].Add(plane.PlaneConstant, plane);
                }
                else
                {
                    SortedList<double, IPlane> list = new SortedList<double, IPlane>();
                    list.Add(plane.PlaneConstant, plane);
                    planes.Add(plane.Normal, list);
                }
            }
            IList<IList<IPlane>> sortedPlanes = new List<IList<IPlane>>();
            foreach (var entry in planes)
            {
                // Values is the sorted list's live value view, ordered by key.
                sortedPlanes.Add(entry.Value.Values);
            }
            return sortedPlanes;
        }

        /// <summary>
        /// Cuts edges (i1,i2) and (j1,j2), both given as local slots, and stores the segment
        /// between the two crossings in its oriented direction.
        /// </summary>
        bool GetSegment(
            IDictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> segments,
            Point3DVal[] worldPoints,
            Vector3DVal vFaceNormal,
            Vector3DVal planeNormal,
            int i1, int i2,
            int j1, int j2)
        {
            Point3DVal pt1, pt2;

            pt1 = Intersection(worldPoints, i1, i2);
            pt2 = Intersection(worldPoints, j1, j2);

            return GetPairAntiClockwise(segments, pt1, pt2, vFaceNormal, planeNormal);
        }

        //planeNormal is the plane normal
        //vFaceNormal is the unit reverse face normal
        //count is the number of points of the face, 3 or 4
        bool GetSegment(
            IDictionary<Point3DVal, Point3DVal> dictSegment,
            Point3DVal[] worldPoints,
            Vector3DVal vFaceNormal,
            Vector3DVal planeNormal,
            int count,
            int zeroMask,
            int negMask)
        {
            // Bridges the point-to-point dictionary to the core overload. Each entry is copied
            // into a tuple with a default normal, the core runs, and the caller's dictionary is
            // cleared and refilled with the end points. Each call therefore copies every existing
            // entry twice.
            var dictSegment2 = new Dictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>>(dictSegment.Count);
            foreach (var entry in dictSegment)
            {
                dictSegment2.Add(entry.Key, new PersistableTuple<Point3DVal, Vector3DVal>(entry.Value, default(Vector3DVal)));
            }

            var result = GetSegment(dictSegment2, worldPoints, vFaceNormal, planeNormal, count, zeroMask, negMask);

            dictSegment.Clear();
            foreach (var entry in dictSegment2)
            {
                dictSegment.Add(entry.Key, entry.Value.Item1);
            }

            return result;
        }

        //planeNormal is the plane normal
        //vFaceNormal is the unit reverse face normal
        //count is the number of points of the face, 3 or 4
        bool GetSegment(
            IDictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> dictSegment,
            Point3DVal[] worldPoints,
            Vector3DVal vFaceNormal,
            Vector3DVal planeNormal,
            int count,
            int zeroMask,
            int negMask)
        {
            // The core case table. It reads the current face from _vertexList and _disList, with
            // count as the number of live slots (3 or 4), zeroMask as the on-plane bits and
            // negMask as the below-plane bits. It returns true when a segment was oriented or
            // stored.
            bool rslt = false;
            int indexZero = 0;
            switch (zeroMask)
            {
                // With no vertex on the plane, negMask alone tells which edges change sign.
                case 0://no vertex on the plane
                    if (count == 4)
                    {
                        switch (negMask)
                        {
                            // Each case pairs a mask with its complement in 15 (for example 7 and
                            // 8), since flipping every side gives the same cut. Masks 0 and 15
                            // mean the face lies wholly on one side, and nothing is added.
                            case 7:
                            case 8:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 3, 0, 3, 2);
                                break;
                            case 4:
                            case 11:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 2, 1, 2, 3);
                                break;
                            case 2:
                            case 13:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 1, 0, 1, 2);
                                break;
                            case 1:
                            case 14:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 0, 1, 0, 3);
                                break;
                            // Masks 3 and 12 split vertices 0 and 1 from 2 and 3, so the cut edges
                            // are 03 and 12.
                            case 3:
                            case 12:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 0, 3, 1, 2);
                                break;
                            case 6:
                            case 9:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 0, 1, 3, 2); // This is the case where a pair of lines are concaved. One is on the top plane, one is on the bottom plane.
                                break;
                            case 5:
                            case 10:
                                // Masks 5 and 10 put opposite corners on the same side, which
                                // allows two readings. Slots 2 and 3 are read crosswise, so z =
                                // d0*d2 - d1*d3 compares the product of diagonal 0-2 with that of
                                // diagonal 1-3.
                                double dis0 = _disList[0];
                                double dis1 = _disList[1];
                                double dis2 = _disList[3];
                                double dis3 = _disList[2];
                                // Example: distances (1, -2, 1, -2) give z = 1*1 - (-2)*(-2) = -3.
                                // That is negative, so corners 0 and 2 are cut off separately.
                                double z = (dis0 * dis3) - (dis2 * dis1);
                                // The near-zero band uses a fixed 1e-05 rather than EffZero, and
                                // within it both straight cuts are added.
                                if (System.Math.Abs(z) <= 1e-05)
                                {
                                    // special case: points are in-plane.  create two lines, each valid for both submeshes
                                    GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 0, 1, 3, 2);
                                    GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 0, 3, 1, 2);
                                }
                                else if (z < 0)
                                {
                                    GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 0, 1, 0, 3);
                                    GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 2, 1, 2, 3);
                                }
                                else
                                {
                                    GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 1, 0, 1, 2);
                                    GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 3, 0, 3, 2);
                                }

                                // This case reports true whatever the four inner calls returned.
                                rslt = true;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Triangle table, again pairing each mask with its complement in 7; the
                        // cut edges are the two that meet at the lone vertex.
                        switch (negMask)
                        {
                            case 1:
                            case 6:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 0, 1, 0, 2);
                                break;
                            case 2:
                            case 5:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 1, 0, 1, 2);
                                break;
                            case 3:
                            case 4:
                                rslt = GetSegment(dictSegment, worldPoints, vFaceNormal, planeNormal, 2, 0, 2, 1);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // With exactly one vertex on the plane, the segment runs from that vertex to one
                // crossing on the far side. Nothing is added unless some other vertex lies below
                // the plane.
                case NODE0:
                case NODE1:
                case NODE2:
                case NODE3:
                    //point zero is on the plane, it will be the first point of a pair of return segments
                    if (negMask > 0)
                    {
                        indexZero = 0;
                        if (zeroMask == NODE1)
                            indexZero = 1;
                        else if (zeroMask == NODE2)
                            indexZero = 2;
                        else if (zeroMask == NODE3)
                            indexZero = 3;

                        // The start point is the on-plane vertex itself, not an interpolated
                        // point.
                        Point3DVal ptZeroOri = worldPoints[_vertexList[indexZero]];
                        if (count == 4)
                        {
                            int i = 0, j = 0;
                            // For each on-plane slot, only masks where the edge opposite it
                            // straddles the plane select an edge. Any other mask keeps i = j = 0
                            // and adds nothing.
                            switch (indexZero)
                            {
                                case 0:
                                    switch (negMask)
                                    {
                                        case 6:
                                        case 8:
                                            i = 2;
                                            j = 3;
                                            break;
                                        case 2:
                                        case 12:
                                            i = 1;
                                            j = 2;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case 1:
                                    switch (negMask)
                                    {
                                        case 1:
                                        case 12:
                                            i = 0;
                                            j = 3;
                                            break;
                                        case 4:
                                        case 9:
                                            i = 2;
                                            j = 3;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case 2:
                                    switch (negMask)
                                    {
                                        case 2:
                                        case 9:
                                            i = 0;
                                            j = 1;
                                            break;
                                        case 3:
                                        case 8:
                                            i = 0;
                                            j = 3;
                                            break;
                                    }
                                    break;
                                case 3:
                                    switch (negMask)
                                    {
                                        case 1:
                                        case 6:
                                            i = 0;
                                            j = 1;
                                            break;
                                        case 3:
                                        case 4:
                                            i = 1;
                                            j = 2;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                            }
                            // Every pair the tables pick sums to at least 1, so i + j > 0 marks
                            // that a pair was chosen.
                            if (i + j > 0)
                            {
                                Point3DVal ptCut = Intersection(worldPoints, i, j);
                                rslt = GetPairAntiClockwise(dictSegment, ptZeroOri, ptCut, vFaceNormal, planeNormal);
                            }
                        }
                        else
                        {
                            // Triangle version: a cut is found only when exactly one of the two
                            // other vertices is below the plane and the other is above it.
                            int i = 0, j = 0;
                            switch (indexZero)
                            {
                                case 0:
                                    if (negMask == 2 || negMask == 4)
                                    {
                                        i = 1;
                                        j = 2;
                                    }
                                    break;
                                case 1:
                                    if (negMask == 1 || negMask == 4)
                                    {
                                        i = 0;
                                        j = 2;
                                    }
                                    break;
                                case 2:
                                    if (negMask == 1 || negMask == 2)
                                    {
                                        i = 0;
                                        j = 1;
                                    }
                                    break;
                            }
                            if (i + j > 0)
                            {
                                Point3DVal ptCut = Intersection(worldPoints, i, j);
                                rslt = GetPairAntiClockwise(dictSegment, ptZeroOri, ptCut, vFaceNormal, planeNormal);
                            }
                        }
                    }
                    break;
                // With two vertices on the plane, the segment joins them directly; the sides of
                // the remaining vertices are not consulted. Three or more on-plane vertices fall
                // to the default branch and add nothing.
                case NODE0 | NODE1:
                case NODE1 | NODE2:
                case NODE2 | NODE3:
                case NODE3 | NODE0:
                case NODE0 | NODE2:
                case NODE1 | NODE3:
                    //two points are on the plane
                    int iIndex = 0;
                    int iIndex1 = 1;

                    // Maps the mask to its two slots; NODE0 | NODE1 keeps the initial 0 and 1.
                    if (zeroMask == (NODE1 | NODE2))
                    {
                        iIndex = 1;
                        iIndex1 = 2;
                    }
                    else if (zeroMask == (NODE2 | NODE3))
                    {
                        iIndex = 2;
                        iIndex1 = 3;
                    }
                    else if (zeroMask == (NODE3 | NODE0))
                    {
                        iIndex = 3;
                        iIndex1 = 0;
                    }
                    else if (zeroMask == (NODE0 | NODE2))
                    {
                        iIndex = 0;
                        iIndex1 = 2;
                    }
                    else if (zeroMask == (NODE1 | NODE3))
                    {
                        iIndex = 1;
                        iIndex1 = 3;
                    }

                    var ptOri = worldPoints[_vertexList[iIndex]];
                    var ptOri1 = worldPoints[_vertexList[iIndex1]];

                    // Unlike GetPairAntiClockwise, this branch has no fallback to the reversed
                    // key, and rslt stays false when the start is already taken.
                    int orientation = CheckPairAntiClockwise(ptOri, ptOri1, vFaceNormal, planeNormal);

                    PersistableTuple<Point3DVal, Vector3DVal> nodePair = null;

                    if (orientation == 1)//CCW
                    {
                        if (!dictSegment.TryGetValue(ptOri, out nodePair))
                        {
                            dictSegment.Add(ptOri, new PersistableTuple<Point3DVal, Vector3DVal>(ptOri1, vFaceNormal));
                            rslt = true;
                        }
                        else if(zeroMask == (NODE0 | NODE1) || zeroMask == (NODE2 | NODE3) || zeroMask == (NODE1 | NODE2) || zeroMask == (NODE3 | NODE0))
                        {
                            // Example: stored (1,0,0) and face (0,1,0) give 0.5*(1,1,0),
                            // normalized to about (0.707, 0.707, 0).
                            nodePair.Item2 = Vector3DVal.Normalize(0.5 * (nodePair.Item2 + vFaceNormal));
                        }
                    }
                    else if (orientation == -1)
                    {
                        if (!dictSegment.TryGetValue(ptOri1, out nodePair))
                        {
                            dictSegment.Add(ptOri1, new PersistableTuple<Point3DVal, Vector3DVal>(ptOri, vFaceNormal));
                            rslt = true;
                        }
                        else if (zeroMask == (NODE0 | NODE1) || zeroMask == (NODE2 | NODE3) || zeroMask == (NODE1 | NODE2) || zeroMask == (NODE3 | NODE0))
                        {
                            nodePair.Item2 = Vector3DVal.Normalize(0.5 * (nodePair.Item2 + vFaceNormal));
                        }
                    }
                    break;
                default:
                    break;
            }

            return rslt;
        }

        /// <summary>
        /// Builds one polyline: segments shorter than tol (or the default tolerance) are dropped,
        /// the first remaining line seeds the chain, and it grows first at its end, then at its
        /// start. Lines that never connect are left out of the result.
        /// </summary>
        public IList<Point3DVal> GetPlanarIntersection(
            IList<IList<int>> faceList,
            Point3DVal[] worldPoints,
            IPlane plane,
            double? tol = null)
        {
            IList<Point3DVal> rslt = new List<Point3DVal>();
            IDictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> mapSectionNodes = FindPlanarIntersections(faceList, worldPoints, plane);

            List<Line> lines = new List<Line>();
            foreach (KeyValuePair<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> entry in mapSectionNodes)
            {
                Point3DVal pt1 = entry.Key;
                Point3DVal pt2 = entry.Value.Item1;
                Line line = new Line(pt1, pt2);
                if (line.Length > (tol ?? GeometryTolerances.AbsoluteDistanceTolerance))
                    lines.Add(line);
            }

            // With zero or one line there is nothing to link.
            if (lines.Count > 1)
            {
                Line fLine = lines[0];
                Point3DVal beg = fLine.Start;
                Point3DVal end = fLine.End;
                rslt.Add(beg);
                rslt.Add(end);
                lines.Remove(fLine);

                bool linked = true;

                // Each round rescans the remaining lines for one that GetConnectedPt reports as
                // touching the current end; the round that finds none stops the growth.
                while (linked)
                {
                    linked = false;
                    Point3DVal pt;
                    foreach (Line line in lines)
                    {
                        if (line.GetConnectedPt(end, tol, out pt))
                        {
                            end = pt;
                            rslt.Add(pt);
                            lines.Remove(line);
                            linked = true;
                            // The break right after Remove leaves the foreach before its
                            // enumerator advances over the changed list, which would otherwise
                            // throw.
                            break;
                        }
                    }
                }

                linked = true;
                // Growth at the start inserts each new point at index 0, so the list stays in path
                // order.
                while (linked)
                {
                    linked = false;
                    foreach (Line line in lines)
                    {
                        Point3DVal pt;
                        if (line.GetConnectedPt(beg, tol, out pt))
                        {
                            beg = pt;
                            rslt.Insert(0, pt);
                            lines.Remove(line);
                            linked = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // One line gives its two ends; no lines give an empty list.
                foreach (Line line in lines)
                {
                    rslt.Add(line.Start);
                    rslt.Add(line.End);
                }
            }
            return rslt;
        }

        /// <summary>
        /// Same as the overload below, with the per-segment normals discarded.
        /// </summary>
        public IList<IList<Point3DVal>> GetPlanarIntersections(
            IList<IList<int>> faceList,
            Point3DVal[] worldPoints,
            IPlane plane,
            double? tol = null)
        {
            IList<IList<Vector3DVal>> normals;
            return GetPlanarIntersections(faceList, worldPoints, plane, tol, out normals);
        }

        /// <summary>
        /// Returns every chain the segments form, each with a parallel list of the face normals of
        /// the segments in it.
        /// </summary>
        public IList<IList<Point3DVal>> GetPlanarIntersections(
            IList<IList<int>> faceList,
            Point3DVal[] worldPoints,
            IPlane plane,
            double? tol, out IList<IList<Vector3DVal>> faceNormals)
        {
            faceNormals = new List<IList<Vector3DVal>>();
            IList<IList<Point3DVal>> rslt = new List<IList<Point3DVal>>();
            IDictionary<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> mapSectionNodes = FindPlanarIntersections(faceList, worldPoints, plane);

            List<PersistableTuple<Line, Vector3DVal>> lines = new List<PersistableTuple<Line, Vector3DVal>>();

            foreach (KeyValuePair<Point3DVal, PersistableTuple<Point3DVal, Vector3DVal>> entry in mapSectionNodes)
            {
                Point3DVal pt1 = entry.Key;
                Point3DVal pt2 = entry.Value.Item1;
                Line line = new Line(pt1, pt2);
                // Each kept segment carries the face normal stored with it, which may be the
                // averaged normal of a shared edge.
                if (line.Length > (tol ?? GeometryTolerances.AbsoluteDistanceTolerance))
                    lines.Add(new PersistableTuple<Line, Vector3DVal>(line, entry.Value.Item2));
            }

            List<Point3DVal> pts;

            List<PersistableTuple<Line, Vector3DVal>> remainingLines = new List<PersistableTuple<Line, Vector3DVal>>();
            List<Vector3DVal> normals;

            pts = ProcessLinks(tol ?? GeometryTolerances.AbsoluteDistanceTolerance, lines, out normals, out remainingLines);

            if (pts.Count > 0)
            {
                rslt.Add(pts);
                faceNormals.Add(normals);
            }

            // Each pass removes at least its seed line, so the list shrinks and the loop ends.
            while (remainingLines.Count > 0) // second, third passes...
            {
                lines = new List<PersistableTuple<Line, Vector3DVal>>(remainingLines);
                pts = ProcessLinks(tol ?? GeometryTolerances.AbsoluteDistanceTolerance, lines, out normals, out remainingLines);

                if (pts.Count > 0)
                {
                    rslt.Add(pts);
                    faceNormals.Add(normals);
                }
            }

            return rslt;
        }

        /// <summary>
        /// Links one chain out of lines, removing used lines from the caller's list, and hands the
        /// leftovers back through remainingLines.
        /// </summary>
        List<Point3DVal> ProcessLinks(
            double tol,
            List<PersistableTuple<Line, Vector3DVal>> lines,
            out List<Vector3DVal> normals,
            out List<PersistableTuple<Line, Vector3DVal>> remainingLines)
        {
            List<Point3DVal> pts = new List<Point3DVal>();
            normals = new List<Vector3DVal>();
            remainingLines = new List<PersistableTuple<Line, Vector3DVal>>();
            if (lines.Count > 1)
            {
                Line fLine = lines[0].Item1;
                Point3DVal beg = fLine.Start;
                Point3DVal end = fLine.End;
                pts.Add(beg);
                pts.Add(end);
                // normals[k] belongs to the segment from pts[k] to pts[k+1], so a chain of n
                // points has n - 1 normals.
                normals.Add(lines[0].Item2);
                lines.Remove(lines[0]);

                bool linked = true;

                while (linked)
                {
                    linked = false;
                    Point3DVal pt;
                    foreach (PersistableTuple<Line, Vector3DVal> lined in lines)
                    {
                        var line = lined.Item1;
                        if (line.GetConnectedPt(end, tol, out pt))
                        {
                            end = pt;
                            pts.Add(pt);
                            normals.Add(lined.Item2);
                            lines.Remove(lined);
                            linked = true;
                            break;
                        }
                    }
                }

                linked = true;
                while (linked)
                {
                    linked = false;
                    foreach (PersistableTuple<Line, Vector3DVal> lined in lines)
                    {
                        var line = lined.Item1;
                        Point3DVal pt;
                        if (line.GetConnectedPt(beg, tol, out pt))
                        {
                            beg = pt;
                            pts.Insert(0, pt);
                            // Inserting at 0 in both lists keeps that pairing when growing at the
                            // start.
                            normals.Insert(0, lined.Item2);
                            lines.Remove(lined);
                            linked = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (var lined in lines)
                {
                    var line = lined.Item1;
                    pts.Add(line.Start);
                    pts.Add(line.End);
                    normals.Add(lined.Item2);
                }

                // A lone line is used whole, so clearing the list leaves no remainder and ends the
                // caller's loop.
                lines.Clear();
            }

            if (lines.Count > 0) // Pass the unused lines to the next pass...
            {
                remainingLines.AddRange(lines);
            }

            return pts;
        }

        /// <summary>
        /// Greedily joins polylines. It starts from the first one and, on each round, attaches the
        /// remaining polyline whose nearer end lies closest to either end of the growing chain.
        /// </summary>
        public IList<IPoint3d> ConnectLinks(
            IList<IList<IPoint3d>> links)
        {
            IList<IPoint3d> pts = new List<IPoint3d>();
            if (links.Count > 0)
            {
                // The chain is the caller's first list object itself and is extended in place. The
                // links list loses each entry as it is used.
                pts = links[0];
                links.Remove(pts);
                while (links.Count > 0)
                {
                    int iSize = pts.Count;
                    var pt = pts[0];
                    var pt1 = pts[iSize - 1];

                    // A start value of 1e10 means a candidate with every end farther away than
                    // that is never chosen.
                    double dis = 1.0E+10;
                    IList<IPoint3d> usedLine = null;
                    bool head = false;
                    bool flip = false;

                    foreach (IList<IPoint3d> l in links)
                    {
                        var pt2 = l[0];
                        var pt3 = l[l.Count - 1];

                        var dis01 = pt.Subtract(pt2).Length;
                        var dis02 = pt.Subtract(pt3).Length;
                        var dis03 = pt1.Subtract(pt2).Length;
                        var dis04 = pt1.Subtract(pt3).Length;

                        var disCon1 = System.Math.Min(dis01, dis02);
                        var disCon2 = System.Math.Min(dis03, dis04);

                        var disCon = System.Math.Min(disCon1, disCon2);

                        // The strict comparison keeps the earliest of equally near candidates.
                        if (disCon < dis)
                        {
                            dis = disCon;
                            // The nearest candidate is taken whichever way it faces. Nearer to the
                            // head it goes before the chain, its last point next to the head; nearer
                            // to the tail it goes after it, its first point next to the tail. A
                            // candidate whose other end is the closer one is turned round first.
                            if (disCon1 < disCon2)
                            {
                                usedLine = l;
                                head = true;
                                flip = dis01 < dis02;
                            }
                            else
                            {
                                usedLine = l;
                                head = false;
                                flip = dis03 >= dis04;
                            }
                        }
                    }

                    if (usedLine != null)
                    {
                        links.Remove(usedLine);
                        if (flip)
                        {
                            // A flipped candidate is copied in reverse; the caller's list is not
                            // reordered.
                            usedLine = new List<IPoint3d>(usedLine.Reverse());
                        }

                        int iUL = usedLine.Count;

                        // A piece matched at the head goes before the chain in its own order.
                        if (!head)
                        {
                            // Every point is appended, so joined polylines that share an end point
                            // keep it twice.
                            foreach (var p in usedLine)
                            {
                                pts.Add(p);
                            }
                        }
                        else
                        {
                            for (int i = iUL - 1; i >= 0; i--)
                            {
                                pts.Insert(0, usedLine[i]);
                            }
                        }
                    }
                    else
                    {
                        // Reached only when no candidate came within the start distance. Those
                        // links stay in the caller's list, and the chain built so far is returned.
                        break;
                    }
                }
            }

            // An empty input gives a new empty list.
            return pts;
        }
    }
}

/*
 * Stores a closed 2D polygon as an ordered vertex list with a parallel per-vertex classification
 * list. It provides orientation, point containment, area and centroid, and union and intersection
 * of two polygons. Every method that adds or removes a vertex changes both lists at the same
 * index, so their lengths stay equal. Union and Intersection first call AddIntersections, which
 * inserts the crossing points into both polygons and marks them Intersection. The walks then trace
 * one polygon and hop to the other at each marked vertex, finding the matching copy by point
 * equality. Edge i runs from vertex i to vertex (i + 1) mod Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;
namespace FenleLio.Geometry;

/// <summary>
/// Vertices are kept without a repeated closing point, so Count is both the number of distinct
/// vertices and the number of edges.
/// </summary>
public class Polygon2D
{
    /// <summary>
    /// Every constructor ends with Island, either set explicitly or as the enum's default value,
    /// and nothing shown changes it afterwards.
    /// </summary>
    public enum PolygonType
    {
        Island,
        Hole
    }

    /// <summary>
    /// Intersection marks vertices where edges of two polygons cross, as set by AddIntersections;
    /// the boolean walks switch polygons only at these vertices.
    /// </summary>
    public enum VertexClassification
    {
        None,
        Intersection
    }

    private List<Point2DVal> _vertexList;
    /// <summary>
    /// Parallel to _vertexList: entry i classifies vertex i.
    /// </summary>
    private List<VertexClassification> _classificationList;
    private PolygonType _polygonType;

    public Polygon2D()
    {
        _vertexList = [];
        _classificationList = [];
        _polygonType = PolygonType.Island;
    }

    /// <summary>
    /// If the last point equals the first within MathUtil.EffZero, it is dropped, so a ring given
    /// as A,B,C,A is stored as A,B,C; an empty sequence fails on the first-element read.
    /// </summary>
    public Polygon2D(IEnumerable<Point2DVal> vertices)
    {
        _vertexList = [.. vertices];
        _polygonType = PolygonType.Island;

        //
        // If vertex list has a closed set, remove the duplication at the end.

        if (Point2DVal.AreEqual(_vertexList[0], _vertexList[^1], MathUtil.EffZero))
        {
            _vertexList.RemoveAt(_vertexList.Count - 1);
        }

        _classificationList = new List<VertexClassification>(_vertexList.Count);
        for (var i = 0; i < _vertexList.Count; i++)
        {
            _classificationList.Add(VertexClassification.None);
        }
    }

    /// <summary>
    /// Copy constructor - deep copy
    /// </summary>
    /// <param name="other"></param>
    public Polygon2D(Polygon2D other)
    {
        // The copy gets its own lists, so inserting intersection points into it does not change
        // the source; Union relies on this to leave its inputs untouched.
        _vertexList = new List<Point2DVal>(other._vertexList);
        _classificationList = new List<VertexClassification>(other._classificationList);
    }

    public bool IsIsland => _polygonType == PolygonType.Island;

    public bool IsHole => _polygonType == PolygonType.Hole;

    public int Count => _vertexList.Count;

    /// <summary>
    /// Range-checked in both directions; unlike GetLine it does not wrap indices.
    /// </summary>
    public Point2DVal this[int index]
    {
        get
        {
            if (index < 0 || index >= _vertexList.Count)
            {
                throw new IndexOutOfRangeException("Indexer is out of range");
            }
            return _vertexList[index];
        }
        set
        {
            if (index < 0 || index >= _vertexList.Count)
            {
                throw new IndexOutOfRangeException("Indexer is out of range");
            }
            _vertexList[index] = value;
        }
    }

    /// <summary>
    /// Enumerates the live list lazily, so adding or removing vertices during the enumeration makes
    /// the List enumerator throw.
    /// </summary>
    public IEnumerable<Point2DVal> Vertices
    {
        get
        {
            foreach (var vertex in _vertexList)
            {
                yield return vertex;
            }
        }
    }

    public void AddVertex(Point2DVal point, VertexClassification classification = VertexClassification.None)
    {
        _vertexList.Add(point);
        _classificationList.Add(classification);
    }

    public void InsertVertex(int index, Point2DVal vertex, VertexClassification classification = VertexClassification.None)
    {
        _vertexList.Insert(index, vertex);
        _classificationList.Insert(index, classification);
    }

    /// <summary>
    /// Each point goes in after the previous one, so the range keeps its order; all inserted points
    /// get None.
    /// </summary>
    public void InsertVertexRange(int index, IEnumerable<Point2DVal> vertexRange)
    {
        foreach (var vertex in vertexRange)
        {
            _vertexList.Insert(index, vertex);
            _classificationList.Insert(index, VertexClassification.None);
            index++;
        }
    }

    public void RemoveVertexAt(int index)
    {
        if (index < 0 || index >= _vertexList.Count)
        {
            throw new IndexOutOfRangeException("Index out of range");
        }

        _vertexList.RemoveAt(index);
        _classificationList.RemoveAt(index);
    }

    /// <summary>
    /// Removes count vertices by repeatedly removing at the same index, since each removal shifts
    /// the following vertices down one place.
    /// </summary>
    public void RemoveVertexRange(int index, int count)
    {
        for (var i = 0; i < count; i++)
        {
            RemoveVertexAt(index);
        }
    }

    /// <summary>
    /// Sums (x[j] − x[i])(y[j] + y[i]) over every edge, which is minus twice the shoelace signed
    /// area. For the square (0,0),(1,0),(1,1),(0,1) the edges give 0, 0, −2 and 0, so the total is
    /// −2 and the result is false; the reversed order gives +2 and true. A zero total, as for an
    /// empty or collinear polygon, counts as true.
    /// </summary>
    public bool ClockwiseOr()
    {
        //
        // Note that we work in a right-handed
        // coordinate system, so the order will be
        // reversed.

        var total = 0.0;
        {
            var n = _vertexList.Count;
            int j;
            for (var i = 0; i < n; ++i)
            {
                j = (i + 1) % n;
                total += (_vertexList[j].X - _vertexList[i].X) * (_vertexList[j].Y + _vertexList[i].Y);
            }
        }

        if (total >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only _vertexList is reversed; Union calls this before AddIntersections rewrites every
    /// classification.
    /// </summary>
    public void ReverseOrder()
    {
        var Count = _vertexList.Count;
        for (var i = 0; i < Count / 2; i++)
        {
            var v = _vertexList[i];
            _vertexList[i] = _vertexList[Count - i - 1];
            _vertexList[Count - i - 1] = v;
        }
    }

    /// <summary>
    /// Only four-vertex polygons are tested; any other count is reported as untwisted. Each edge is
    /// paired with every later edge, and (j + 1) % 4 closes the last edge back to vertex 0.
    /// </summary>
    public bool UnTwisted4Sided()
    {
        var retVal = false;

        if (Count <= 3)
        {
            return true;
        }

        if (Count > 4)
        {
            return true;
        }

        bool isColinear;
        Point2DVal intersectionPoint1, intersectionPoint2;

        for (var i = 0; i < 3; i++)
        {
            var line1 = new Line2DVal(this[i], this[i + 1]);
            for (var j = i + 1; j < 4; j++)
            {
                var line2 = new Line2DVal(this[j], this[(j + 1) % 4]);

                if (!Line2DVal.Intersection(line1, line2, out intersectionPoint1, out intersectionPoint2, out isColinear) ||
                    isColinear)
                {
                    continue;
                }
                // The second intersection output is read as the two line parameters, as in
                // AddIntersections; a non-collinear crossing where neither parameter is 0 or 1
                // lies away from the shared corners, which marks the polygon twisted.
                if (!MathUtil.IsZero(intersectionPoint2.X) &&
                    !MathUtil.IsZero(intersectionPoint2.Y) &&
                    !MathUtil.IsZero(intersectionPoint2.X - 1.0) &&
                    !MathUtil.IsZero(intersectionPoint2.Y - 1.0))
                {
                    retVal = true; // We got a twisted polygon!
                }
            }
        }

        return !retVal;
    }

    public VertexClassification GetClassification(int index)
    {
        if (index < 0 || index >= _classificationList.Count)
        {
            throw new IndexOutOfRangeException("Index out of range.");
        }

        return _classificationList[index];
    }

    /// <summary>
    /// The index wraps modulo Count, so GetLine(Count − 1) is the closing edge back to vertex 0 and
    /// GetLine(Count) equals GetLine(0).
    /// </summary>
    public Line2DVal GetLine(int index)
    {
        var index1 = index % Count;
        var index2 = (index + 1) % Count;
        return new Line2DVal(_vertexList[index1], _vertexList[index2]);
    }

    /// <summary>
    /// Linear search with EffEquals tolerance; returns the first match or −1.
    /// </summary>
    public int FindIndex(Point2DVal point)
    {
        for (var i = 0; i < _vertexList.Count; i++)
        {
            if (_vertexList[i].EffEquals(point))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Circular search starting just after iLast: with iLast = 2 in a five-vertex polygon the order
    /// is 3, 4, 0, 1, 2, and iLast = −1 starts at 0. This picks the copy of a repeated point that
    /// lies next after the last visited index; the final FindIndex only runs when no vertex
    /// matched.
    /// </summary>
    public int FindVertexIndexAfterIth(int iLast, Point2DVal point)
    {
        for (var i = 0; i < _vertexList.Count; ++i)
        {
            var index = (i + iLast + 1) % _vertexList.Count;
            if (_vertexList[index].EffEquals(point))
            {
                return index;
            }
        }

        return FindIndex(point);
    }

    /// <summary>
    /// Counts edges crossing the vertical ray from point toward +Y; an odd count means inside. A
    /// point on a vertex or on an edge returns true with onEdge set.
    /// </summary>
    public bool InsidePolygon(Point2DVal point, out bool onEdge)
    {
        onEdge = false;
        var count = 0;

        int xsgn1, ysgn1, xsgn2, ysgn2;

        for (var i = 0; i < _vertexList.Count; i++)
        {
            var i2 = (i + 1) % _vertexList.Count;

            var vn1 = _vertexList[i];
            var vn2 = _vertexList[i2];

            var delta1 = point - vn1;
            var delta2 = point - vn2;

            // Need to test if the point lies on the line...
            if (MathUtil.IsZero(delta1.Length) || MathUtil.IsZero(delta2.Length))
            {
                onEdge = true;
                return true;
            }

            if (delta1.Length <= MathUtil.EffZero)
            {
                xsgn1 = ysgn1 = 0;
            }
            else
            {
                xsgn1 = System.Math.Sign(delta1.X);
                ysgn1 = System.Math.Sign(delta1.Y);
            }

            if (delta2.Length <= MathUtil.EffZero)
            {
                xsgn2 = ysgn2 = 0;
            }
            else
            {
                xsgn2 = System.Math.Sign(delta2.X);
                ysgn2 = System.Math.Sign(delta2.Y);
            }

            // k is the cross product of delta2 and delta1; read from the edge's smaller-X end, k >
            // 0 means the edge passes above the point.
            var k = -delta1.X * delta2.Y + delta1.Y * delta2.X;

            //
            // Highly counter-intuitive

            if (vn1.X > vn2.X)
            {
                k = -k;
            }

            //
            // This handles linear points where the point is ON the line.

            if (MathUtil.IsZero(System.Math.Abs(k)) && Vector2DVal.DotProduct(delta1, delta2) < 0)
            {
                onEdge = true;
                return true;
            }

            // No intersection

            if ((xsgn1 >= 0) == (xsgn2 >= 0))
            {
                continue;
            }

            // Two intersections for cutting through corner
            if (ysgn1 <= 0 && ysgn2 <= 0)
            {
                count++;
            }
            else if (ysgn1 > 0 && ysgn2 > 0)
            {
                continue;
            }
            else
            {
                // Ends straddle the point's height, so k decides. Example: point (0,0), edge
                // (−1,2)→(1,−1) crosses x = 0 at y = 0.5; delta1 = (1,−2), delta2 = (−1,1), k = −1
                // + 2 = 1 > 0, so it counts.
                if (k > 0)
                {
                    count++;
                }
            }
        }

        return count % 2 == 1;
    }

    public double ComputeAreaProperties(out Point2DVal centroid)
    {
        // area properties using Green's theorem

        var ti = new TrapezoidalIntegrator(1u);
        // Vertices are fed in order from the first, and Close ends the loop back to it; an empty
        // polygon fails on this first read.
        ti.Reset(_vertexList[0].X, _vertexList[0].Y);

        for (var i = 1; i < _vertexList.Count; ++i)
        {
            ti.Step(_vertexList[i].X, _vertexList[i].Y);
        }
        ti.Close();

        var area = ti.Area;

        if (MathUtil.IsNotZero(area))
        {
            // MomentY over area gives the centroid's X and MomentX over area its Y; a zero area
            // leaves centroid at its default.
            centroid = new Point2DVal(ti.MomentY / area, ti.MomentX / area);
        }
        else
        {
            centroid = default;
        }

        return area;
    }

    // area properties of a multiple problem

    public static double ComputeAreasProperties(IList<Polygon2D> pgnList, out Point2DVal centroid)
    {
        // Area-weighted mean of the centroids: xbar = Σ xᵢAᵢ / ΣAᵢ. Two unit squares centred at
        // (0.5,0.5) and (2.5,0.5) give (1.5,0.5) and area 2. Areas are summed as returned and only
        // the total is made positive; a zero total gives non-finite coordinates.
        double total_area = 0;

        var areas = new List<double>();
        var centroids = new List<Point2DVal>();

        foreach (var p in pgnList)
        {
            var c = new Point2DVal();
            var area = p.ComputeAreaProperties(out c);
            areas.Add(area);
            centroids.Add(c);

            total_area += area;
        }

        double xbar = 0;
        double ybar = 0;

        var i = 0;
        foreach (var c in centroids)
        {
            xbar += centroids.ElementAt(i).X * areas.ElementAt(i);
            ybar += centroids.ElementAt(i).Y * areas.ElementAt(i);
            i++;
        }

        xbar /= total_area;
        ybar /= total_area;

        centroid = new Point2DVal(xbar, ybar);

        return System.Math.Abs(total_area);
    }

    // Add intersection points from left and right polygons
    // Add intersection point to left and right intersection lists

    public static int AddIntersections(Polygon2D polygon1, Polygon2D polygon2)
    {
        //
        // We do the addition twice, once for each
        // polygon, the second to generate the
        // list in the other direction.

        //
        // Clear out existing data first.

        for (var i = 0; i < polygon1.Count; ++i)
        {
            // Marks from an earlier call are cleared so only crossings found now are set; both
            // polygons are changed in place.
            polygon1._classificationList[i] = VertexClassification.None;
        }

        for (var i = 0; i < polygon2.Count; ++i)
        {
            polygon2._classificationList[i] = VertexClassification.None;
        }

        // Each entry holds polygon1's edge index plus parameter, polygon2's edge index plus
        // parameter, and the crossing point. A crossing a quarter of the way along edge 2 has key
        // 2.25, and a whole-number key means the crossing is at an existing vertex.
        var intersections = new List<PersistableTuple<double, double, Point2DVal>>();

        Point2DVal ipVal1, ipVal2;
        bool isColinear;

        for (var i1 = 0; i1 < polygon1.Count; ++i1)
        {
            var line1 = polygon1.GetLine(i1);

            for (var i2 = 0; i2 < polygon2.Count; ++i2)
            {
                var line2 = polygon2.GetLine(i2);

                if (!Line2DVal.Intersection(line1, line2, out ipVal1, out ipVal2, out isColinear) || isColinear)
                {
                    continue;
                }
                var t = ipVal2.X;
                var s = ipVal2.Y;

                //
                // Smush the numbers so we get rid of numerical error

                if (MathUtil.IsZero((t - System.Math.Round(t)) / 100.0))
                {
                    // The difference is divided by 100 before the zero test, so differences up to
                    // about 100 times what IsZero accepts are snapped; a parameter of 0.99999999
                    // becomes 1 and the crossing is treated as at a vertex.
                    t = System.Math.Round(t);
                }

                if (MathUtil.IsZero((s - System.Math.Round(s)) / 100.0))
                {
                    s = System.Math.Round(s);
                }

                intersections.Add(new PersistableTuple<double, double, Point2DVal>(i1 + t, i2 + s, ipVal1));
            }
        }

        int lastPoint;

        //
        // Sort for polygon1

        var p1Val = new Point2DVal(1E+99, 1E+99); // Track last point

        // Keys are taken from highest to lowest, so each insertion lands beyond the positions
        // still to be processed and their edge indices stay valid. A fractional key inserts after
        // vertex floor(key), e.g. 2.25 goes in at index 3.
        foreach (var tuple in intersections.OrderByDescending(tuple => tuple.Item1))
        {
            if (MathUtil.IsNotZero(tuple.Item1 - System.Math.Round(tuple.Item1)))
            {
                //
                // Check to see if this is a duplicate for
                // the below condition.

                if (!p1Val.EffEquals(tuple.Item3))
                {
                    // A crossing through a vertex of the other polygon is reported by both edges
                    // meeting there with the same point and key, so comparing against the previous
                    // entry inserts it once.
                    polygon1.InsertVertex((int)tuple.Item1 + 1, tuple.Item3, VertexClassification.Intersection);
                }
            }
            else
            {
                // A whole key marks an existing vertex; the modulo maps a parameter of 1 on the
                // last edge back to vertex 0, e.g. 3 + 1 = 4 becomes 0 in a four-vertex polygon.
                lastPoint = (int)tuple.Item1 % polygon1.Count;
                polygon1._classificationList[lastPoint] = VertexClassification.Intersection;
            }

            // Updated for every entry, so the duplicate test compares only neighbours in sorted
            // order; the start value is far from any realistic point.
            p1Val = tuple.Item3;
        }

        //
        // Sort for polygon2
        var p2Val = new Point2DVal(1E+99, 1E+99); // Track last point

        // Same pass keyed on polygon2's edge positions, re-sorted because its order differs from
        // polygon1's.
        foreach (var tuple in intersections.OrderByDescending(tuple => tuple.Item2))
        {
            if (MathUtil.IsNotZero(tuple.Item2 - System.Math.Round(tuple.Item2)))
            {
                //
                // Check for duplicates in case the point is actually on the
                // vertex.

                if (!p2Val.EffEquals(tuple.Item3))
                {
                    polygon2.InsertVertex((int)tuple.Item2 + 1, tuple.Item3, VertexClassification.Intersection);
                }
            }
            else
            {
                lastPoint = (int)tuple.Item2 % polygon2.Count;
                polygon2._classificationList[lastPoint] = VertexClassification.Intersection;
            }
            p2Val = tuple.Item3;
        }

        // Counts raw edge-pair crossings, so a crossing at a shared vertex is counted once per
        // reporting pair; callers only test the count for zero.
        return intersections.Count;
    }

    /// <summary>
    /// Wraps to 0 after the last vertex.
    /// </summary>
    private static int NextIndex(Polygon2D polygon, int currentIndex)
    {
        return (currentIndex + 1) % polygon.Count;
    }

    /// <summary>
    /// Works on copies, both turned so ClockwiseOr is true. It picks a start vertex of polygon one
    /// outside polygon two, inserts the crossings, and walks the boundary, jumping to the other
    /// polygon at a crossing when that polygon's edge makes a smaller angle. If no vertex of
    /// polygon one lies outside, a copy of polygon two is returned; with no crossings the list is
    /// empty.
    /// </summary>
    public static IList<Polygon2D> Union(Polygon2D polygonOne, Polygon2D polygonTwo)
    {
        var retVal = new List<Polygon2D>();
        bool onEdge;

        var polygonTwoClone = new Polygon2D(polygonTwo); // Don't overwrite
        var polygonOneClone = new Polygon2D(polygonOne);

        var clockWiseness = polygonOneClone.ClockwiseOr();
        if (!clockWiseness)
        {
            polygonOneClone.ReverseOrder();
        }
        if (!polygonTwoClone.ClockwiseOr())
        {
            polygonTwoClone.ReverseOrder();
        }

        //
        // If we do not intersect with a point on the
        // boundary of polygon one, this should be the
        // index for tracking

        var outPoint = polygonOneClone.Count; // Out of range, so we know it isn't set
        var lastBoundaryPoint = polygonOneClone.Count;

        Line2DVal first, second;

        // Considering the two lines formed between i - 1, i, i + 1, we find the largest angle
        // formed

        for (var i = 0; i < polygonOneClone.Count; i++)
        {
            first = new Line2DVal(polygonOneClone[i], polygonOneClone[(i - 1 + polygonOneClone.Count) % polygonOneClone.Count]);
            second = new Line2DVal(polygonOneClone[i], polygonOneClone[(i + 1) % polygonOneClone.Count]);

            // Vertices inside polygon two or on its edge are skipped; among outside ones the first
            // with a corner angle of at least π is chosen, otherwise the last outside one seen.
            if (!polygonTwoClone.InsidePolygon(polygonOneClone[i], out onEdge))
            {
                if (Line2DVal.AngleBetween(first, second) >= System.Math.PI)
                {
                    outPoint = i;
                    break;
                }
                lastBoundaryPoint = i;
            }
        }

        if (outPoint == polygonOneClone.Count)
        {
            // Continuous intersection with boundary of polygon one
            outPoint = lastBoundaryPoint;
        }

        if (outPoint == polygonOneClone.Count)
        {
            // Either Polygon One and Polygon Two are same OR polygon one is inside polygon two

            retVal.Add(new Polygon2D(polygonTwoClone));
            return retVal;
        }

        // The point is kept rather than the index because AddIntersections inserts vertices and
        // shifts indices; FindIndex recovers its new position.
        var startPoint = polygonOneClone[outPoint];

        if (AddIntersections(polygonOneClone, polygonTwoClone) == 0)
        {
            //
            // They don't intersect, return an empty list

            return retVal;
        }

        var startIndex = polygonOneClone.FindIndex(startPoint);

        var currentPolygon = polygonOneClone;
        var polygonNew = new Polygon2D();

        var intersection = polygonOneClone[startIndex];

        polygonNew.AddVertex(intersection);

        // The walk stops when it is back on polygon one at startIndex, so the start point is added
        // a second time and the last vertex is removed after the loop.
        var thisIndex = startIndex;

        // We have to remember that we may have skipped some from the other side for this implementation
        // So we remember past indicies
        // By default, we start with polygonOneClone

        var polygonOneIndexCache = (startIndex - 1) % polygonOneClone.Count;
        // The C# remainder keeps the sign, so this is −1 for any polygon with more than one vertex
        // and the first search on polygon two starts at index 0; the polygon-one cache is likewise
        // −1 when startIndex is 0.
        var polygonTwoIndexCache = (-1 % polygonTwoClone.Count); // Out of range on purpose

        do
        {
            var lastIndex = thisIndex;
            thisIndex = NextIndex(currentPolygon, thisIndex);

            var nextPoint = currentPolygon[thisIndex];
            polygonNew.AddVertex(nextPoint);

            // At a marked crossing the angle from the incoming edge to the current polygon's next
            // edge is compared with the angle to the other polygon's next edge from the same
            // point.
            if (currentPolygon.GetClassification(thisIndex) == VertexClassification.Intersection)
            {
                //
                // Last point was:
                var p1 = new Point2DVal(currentPolygon[lastIndex]);

                //
                // Test Point User is intersection
                var testPoint = new Point2DVal(currentPolygon[thisIndex]);
                var pStart = testPoint;

                // Next point is:
                var p3 = new Point2DVal(currentPolygon[NextIndex(currentPolygon, thisIndex)]);

                //
                // To find the next point on the other polygon, we
                // first find the intersection point in that polygon
                // then find the next point.
                //
                // Locating the intersection point here is important
                // because there may be more than one intersection
                // even if headed in the right direction.

                var pEnd = testPoint;
                Point2DVal pE;
                int intersectionIndex;

                if (currentPolygon == polygonTwoClone)
                {
                    // The other polygon's copy of the crossing is found by point equality, and its
                    // following vertex gives the direction that polygon would take.
                    intersectionIndex = polygonOneClone.FindIndex(pEnd);
                    pE = polygonOneClone[NextIndex(polygonOneClone, intersectionIndex)];
                }
                else
                {
                    intersectionIndex = polygonTwoClone.FindIndex(pEnd);
                    pE = polygonTwoClone[NextIndex(polygonTwoClone, intersectionIndex)];
                }

                var firstEdge = new Line2DVal(pStart, p1);
                var secondEdge = new Line2DVal(pStart, p3);
                var thirdEdge = new Line2DVal(pEnd, pE);

                var firstAngle = Line2DVal.AngleBetween(firstEdge, secondEdge);
                var secondAngle = Line2DVal.AngleBetween(firstEdge, thirdEdge);

                // The walk switches only when the other edge's angle is strictly smaller beyond
                // tolerance; equal angles keep the current polygon.
                if (secondAngle < firstAngle && !MathUtil.IsZero(secondAngle - firstAngle))
                {
                    //
                    // Jump to other polygon and keep going
                    //
                    // WE still need to track the last index to make sure we
                    // don't loop

                    if (currentPolygon == polygonOneClone)
                    {
                        // The index left on each polygon is cached so a later jump back searches
                        // forward from there, choosing the right copy when a point occurs more
                        // than once.
                        polygonOneIndexCache = thisIndex;

                        //
                        // Jump to second polygon
                        currentPolygon = polygonTwoClone;

                        //
                        // Ugly, might as well find the next index a little quicker
                        // for the above intersections test.

                        thisIndex = currentPolygon.FindVertexIndexAfterIth(polygonTwoIndexCache, nextPoint);
                    }
                    else
                    {
                        polygonTwoIndexCache = thisIndex;

                        currentPolygon = polygonOneClone;
                        // thisIndex now points at the crossing in the new polygon, so the next
                        // iteration steps past it without adding the crossing again.
                        thisIndex = currentPolygon.FindVertexIndexAfterIth(polygonOneIndexCache, nextPoint);
                    }
                }
            }
        } while (currentPolygon != polygonOneClone || thisIndex != startIndex);

        //
        // Remove redundant last point

        polygonNew.RemoveVertexAt(polygonNew.Count - 1);

        // The walk ran on ClockwiseOr-ordered copies; reversing restores polygon one's input
        // direction.
        if (!clockWiseness)
        {
            polygonNew.ReverseOrder();
        }

        retVal.Add(polygonNew);

        return retVal;
    }

    /// <summary>
    /// Unlike Union, this works on the inputs themselves, since AddIntersections inserts crossings
    /// into polygon1 and polygon2. The walk starts at polygon1's first marked vertex and changes
    /// polygon at every marked vertex, ending once it is back at that start on polygon1.
    /// </summary>
    public static IList<Polygon2D> Intersection(Polygon2D polygon1, Polygon2D polygon2)
    {
        var retVal = new List<Polygon2D>();

        if (AddIntersections(polygon1, polygon2) == 0)
        {
            return retVal;
        }

        var startIndex = polygon1.Count; // Out of range on purpose

        for (var i = 0; i < polygon1.Count; ++i)
        {
            if (polygon1.GetClassification(i) == VertexClassification.Intersection)
            {
                startIndex = i;
                break;
            }
        }

        var currentPolygon = polygon1;

        var polygonNew = new Polygon2D();

        polygonNew.AddVertex(polygon1[startIndex]);

        var thisIndex = startIndex;

        do
        {
            thisIndex = NextIndex(currentPolygon, thisIndex);

            var nextPoint = currentPolygon[thisIndex];
            polygonNew.AddVertex(nextPoint);

            if (currentPolygon.GetClassification(thisIndex) == VertexClassification.Intersection)
            {
                currentPolygon = currentPolygon == polygon1 ? polygon2 : polygon1;
                // FindIndex takes the first matching vertex, so the walk continues from that copy.
                thisIndex = currentPolygon.FindIndex(nextPoint);
            }
        } while (currentPolygon != polygon1 || thisIndex != startIndex);

        //
        // Remove redundant last point

        polygonNew.RemoveVertexAt(polygonNew.Count - 1);

        retVal.Add(polygonNew);

        return retVal;
    }
}

/*
 * Represents a closed planar polygon as two parallel lists: vertices, and edges where edge i runs
 * from vertex i to the next vertex, wrapping to vertex 0, and carries a normal vector and
 * attributes. The constructors take the loop with its first point repeated at the end, project it
 * onto the plane, check tolerances and may reverse the winding. Insert, Remove, ReverseOrder,
 * Place, Transform and a successful Respline keep both lists the same length and in step, and end
 * with OnGeometryChanged and RaiseNotifyPersistableStateChanged. TrimToPlane cuts a copy against a
 * plane into new contours, Respline resamples the spans between break-point vertices, and
 * AreaProperties integrates the outline for area, centroid and principal second moments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.Geometry
{
   /// <summary>
   /// ExpandableObjectConverter lets a property grid expand the contour into its public properties.
   /// </summary>
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class Contour : GeometryImpl, IContour
   {
      #region IContour Implementation 

      #region Constructors/Destructor

      /// <summary>
      /// Builds an empty contour with a default plane and the default absolute distance tolerance;
      /// the serialization readers below can overwrite these fields afterwards.
      /// </summary>
      protected Contour()
      {
         _vertexList = new List<ContourPoint>();
         _edgeList = new List<ContourEdge>();
         _plane = new Plane();
         _tolerance = GeometryTolerances.AbsoluteDistanceTolerance;
      }

      /// <summary>
      /// Wraps each point in a new ContourPoint and copies the sequences into lists, then leaves
      /// all checks and storage to CopyVerticesAndNormals, so the same count, closure and tolerance
      /// rules apply. A null edgeAttributes stays null and means no edge attributes.
      /// </summary>
      public Contour(IPlane plane, IEnumerable<Point3DVal> vertices, IEnumerable<Vector3DVal> normals, double? tolerance = null, IEnumerable<List<IInstanceAttribute>> edgeAttributes = null, bool matchPlaneNormal = true)
      {
         if (vertices == null || normals == null)
         {
            throw new ArgumentNullException("The contour vertices and normals input arguments cannot be null.");
         }
         IList<ContourPoint> vl = new List<ContourPoint>();
         foreach (Point3DVal v in vertices)
         {
            vl.Add(new ContourPoint(v));
         }
         List<Vector3DVal> nl = new List<Vector3DVal>(normals);
         List<List<IInstanceAttribute>> eal = edgeAttributes == null ? null : new List<List<IInstanceAttribute>>(edgeAttributes);
         CopyVerticesAndNormals(plane, tolerance, vl, nl, matchPlaneNormal, eal);
      }

      /// <summary>
      /// The given ContourPoints are not stored as they are; CopyVerticesAndNormals builds new
      /// projected points from them and clones their attributes.
      /// </summary>
      public Contour(IPlane plane, IList<ContourPoint> vertices, IList<Vector3DVal> normals, double? tolerance = null, IList<List<IInstanceAttribute>> edgeAttributes = null, bool matchPlaneNormal = true)
      {
         if (vertices == null || normals == null)
         {
            throw new ArgumentNullException("The contour vertices and normals input arguments cannot be null.");
         }

         CopyVerticesAndNormals(plane, tolerance, vertices, normals, matchPlaneNormal, edgeAttributes);
      }

      /// <summary>
      /// Fills the contour from a loop given with its first vertex repeated at the end: n + 1
      /// vertices and n normals, where normal i belongs to the edge from vertex i to vertex i + 1.
      /// Example: a square is passed as five points and four normals and stored as four vertices
      /// and four edges. Each vertex is projected onto the plane and its attributes cloned; with
      /// matchPlaneNormal set, the winding is compared with the plane normal and both lists may be
      /// reversed.
      /// </summary>
      protected void CopyVerticesAndNormals(IPlane plane, double? tolerance, IList<ContourPoint> vertices, IList<Vector3DVal> normals, bool matchPlaneNormal, IList<List<IInstanceAttribute>> edgeAttributes)
      {
         if (vertices.Count != normals.Count + 1)
         {
            throw new ArgumentOutOfRangeException("To create a contour, the number of vertices must be one greater than the number of normals.");
         }

         if (edgeAttributes != null)
         {
            if (normals.Count != edgeAttributes.Count)
            {
               throw new ArgumentOutOfRangeException("To create a contour, the number of edge attributes must equal the number of normals.");
            }
         }

         // The smallest accepted input, two coincident points and one normal, yields a contour
         // with one vertex and one edge.
         if (vertices.Count < 2)
         {
            throw new ArgumentOutOfRangeException("Must be at least two points to construct a contour.");
         }

         if (plane == null)
         {
            throw new ArgumentNullException("Plane can not be null");
         }

         // A null tolerance falls back to the shared absolute distance tolerance; the stored value
         // is reused later by TrimToPlane.
         _tolerance = tolerance ?? GeometryTolerances.AbsoluteDistanceTolerance;

         // The repeated closing vertex must lie within the tolerance of the first one; it only
         // serves to close the area integration below and is never stored.
         if (System.Math.Abs(vertices[0].Value.DistanceTo(vertices[vertices.Count - 1].Value)) > _tolerance)
         {
            throw new ArgumentOutOfRangeException("Starting and ending vertices not coincident.");
         }

         _vertexList = new List<ContourPoint>(vertices.Count - 1);
         _edgeList = new List<ContourEdge>(vertices.Count - 1);
         _plane = new Plane(plane);

         // Each integrator accumulates the signed area of the outline projected onto one
         // coordinate plane, using the (Y, Z), (Z, X) and (X, Y) coordinate pairs.
         TrapezoidalIntegrator xArea = new TrapezoidalIntegrator(1);
         TrapezoidalIntegrator yArea = new TrapezoidalIntegrator(1);
         TrapezoidalIntegrator zArea = new TrapezoidalIntegrator(1);

         for (int i = 0; i < vertices.Count; i++)
         {
            double distanceOut;

            // Vertices are stored projected onto the plane; distanceOut records how far the input
            // point was from it and is checked below for every vertex except the closing one.
            ContourPoint cp = new ContourPoint(_plane.ClosestPointTo(vertices[i].Value, out distanceOut), vertices[i].Classification);
            foreach (IInstanceAttribute att in vertices[i].GetInstanceAttributes())
            {
               cp.AddAttribute(att.Clone() as IInstanceAttribute);
            }

            if (matchPlaneNormal)
            {
               // The first point resets each integration and every later point adds a trapezoid;
               // the closing duplicate is included, so the last step closes the loop.
               if (i == 0)
               {
                  yArea.Reset(cp.Value.Y, cp.Value.Z);
                  zArea.Reset(cp.Value.Z, cp.Value.X);
                  xArea.Reset(cp.Value.X, cp.Value.Y);
               }
               else
               {
                  yArea.Step(cp.Value.Y, cp.Value.Z);
                  zArea.Step(cp.Value.Z, cp.Value.X);
                  xArea.Step(cp.Value.X, cp.Value.Y);
               }
            }

            // Only the first n - 1 inputs are stored, because the last one is the closing
            // duplicate.
            if (i < (vertices.Count - 1))
            {
               _vertexList.Add(cp);

               // Any stored vertex farther than the tolerance from the plane rejects the whole
               // contour.
               if (System.Math.Abs(distanceOut) > _tolerance)
               {
                  throw new ArgumentOutOfRangeException("Vertex not within tolerance to plane.");
               }

               ContourEdge edge = new ContourEdge(normals[i]);
               // Edge attributes are attached only when the entry exists and is non-empty, so null
               // entries inside the list are accepted.
               if (edgeAttributes != null && edgeAttributes[i] != null && edgeAttributes[i].Count > 0)
               {
                  edge.AddAttributeRange(edgeAttributes[i]);
               }
               _edgeList.Add(edge);
            }
         }

         if (matchPlaneNormal)
         {
            // The YZ, ZX and XY areas are the x, y and z components of the polygon's area vector;
            // a positive dot product with the plane normal means the loop winds the other way from
            // the one this code keeps, so both lists are reversed.
            double dot = Vector3DVal.DotProduct(new Vector3DVal(yArea.Area, zArea.Area, xArea.Area), plane.Normal);
            if (dot > 0)
            {
               // Reversing both lists puts the edges off by one: with vertices v0..v3 and edges
               // e0..e3 (ei from vi to vi+1), reversal gives v3, v2, v1, v0 and e3, e2, e1, e0,
               // but the edge from v3 to v2 is e2. Moving the first edge to the end gives e2, e1,
               // e0, e3, which matches again.
               _vertexList.Reverse();
               _edgeList.Reverse();

               _edgeList.Insert(_edgeList.Count, _edgeList[0]);
               _edgeList.RemoveAt(0);
            }
         }
      }

      /// <summary>
      /// Copies another contour through its public getters, building new ContourPoint and
      /// ContourEdge objects for every index, a new Plane and the same tolerance.
      /// </summary>
      public Contour(IContour other)
      {
         if (other == null)
         {
            throw new ArgumentNullException("other can not be null");
         }

         int count = other.Count;

         _vertexList = new List<ContourPoint>(count);
         _edgeList = new List<ContourEdge>(count);
         _plane = new Plane(other.Plane);
         _tolerance = other.Tolerance;

         for (int i = 0; i < count; i++)
         {
            _vertexList.Add(new ContourPoint(other.GetVertex(i)));
            _edgeList.Add(new ContourEdge(other.GetEdge(i)));
         }
      }

      #endregion // Constructors

      #region Contour Private Data Members

      /// <summary>
      /// One entry per corner, without the closing duplicate; entry i pairs with _edgeList[i].
      /// </summary>
      protected List<ContourPoint> _vertexList;
      /// <summary>
      /// Same length as _vertexList; edge i runs from vertex i to vertex (i + 1) % Count and holds
      /// that side's normal and attributes.
      /// </summary>
      protected List<ContourEdge> _edgeList;
      /// <summary>
      /// Plane the vertices were projected onto; the Plane and BestFitPlane getters hand out new
      /// Plane objects built from it rather than this instance.
      /// </summary>
      protected Plane _plane;
      /// <summary>
      /// Distance tolerance for the closure and on-plane checks in construction and for the cuts in
      /// TrimToPlane.
      /// </summary>
      protected double _tolerance;

      #endregion // Contour Private Data Member

      #region IContour Members

      #region Properties

      [TypeConverter(typeof(PlaneConverter))]
      public IPlane Plane
      {
         get
         {
            return new Plane(_plane);
         }
      }

      public Vector3DVal PlaneNormal
      {
         get
         {
            return _plane.Normal;
         }
      }

      public double PlaneConstant
      {
         get
         {
            return _plane.PlaneConstant;
         }
      }

      public IAxis2Placement GetPlacement()
      {
         return _plane.GetPlacement();
      }

      public double Tolerance
      {
         get
         {
            return _tolerance;
         }
      }

      #endregion // Properties

      #region Operations

      /// <summary>
      /// Adds a vertex at index (0 to Count) and splits the edge that ran into the old vertex at
      /// that index: the existing edge object gets normalLow and keeps its attributes, and a new
      /// edge from the inserted vertex gets normalHigh and the same attributes. Example: with four
      /// vertices, Insert(2, p, a, b) turns edge 1 (v1 to v2) into v1 to p with normal a, and adds
      /// edge 2 from p to the old v2 with normal b.
      /// </summary>
      public void Insert(int index, ContourPoint contourPoint, Vector3DVal normalLow, Vector3DVal normalHigh)
      {
         if (contourPoint == null)
         {
            throw new ArgumentNullException("contourPoint");
         }

         if (index < 0 || index > _vertexList.Count)
         {
            throw new IndexOutOfRangeException("Specified index out of range.");
         }

         _vertexList.Insert(index, contourPoint);

         // The edge list still has its old length here, so Count - 1 is the closing edge; both
         // index 0 and index Count split that closing edge.
         int edgeIndex = (index == 0) ? _edgeList.Count - 1 : index - 1;
         ContourEdge splitEdge = _edgeList[edgeIndex];
         splitEdge.Normal = normalLow;
         _edgeList.Insert(index, new ContourEdge(normalHigh));
         _edgeList[index].AddAttributeRange(splitEdge.GetInstanceAttributes());

         OnGeometryChanged();
         this.RaiseNotifyPersistableStateChanged();
      }

      /// <summary>
      /// Removes the vertex at index together with the edge leaving it; the edge that entered it
      /// now spans to the following vertex and takes the given normal.
      /// </summary>
      public void Remove(int index, Vector3DVal normal)
      {
         if (index < 0 || index >= _vertexList.Count)
         {
            throw new IndexOutOfRangeException("Specified index out of range.");
         }

         _vertexList.RemoveAt(index);
         _edgeList.RemoveAt(index);

         if (_vertexList.Count > 0)
         {
            // Computed after removal: with five vertices, removing index 0 leaves four and picks
            // (4 + 0 - 1) % 4 = 3, the closing edge; removing index 2 picks edge 1. Adding Count
            // keeps the operand non-negative for index 0, and an emptied contour has no edge left
            // to update.
            int edgeIndex = (_vertexList.Count + index - 1) % _vertexList.Count;
            _edgeList[edgeIndex].Normal = normal;
         }

         OnGeometryChanged();
         this.RaiseNotifyPersistableStateChanged();
      }

      public ContourPoint GetVertex(int index)
      {
         // Returns a new ContourPoint built from the stored one; a bad index fails in the List
         // indexer with ArgumentOutOfRangeException instead of the IndexOutOfRangeException the
         // other getters throw.
         return new ContourPoint(_vertexList[index]);
      }

      public Vector3DVal GetNormal(int index)
      {
         if (index < 0 || index >= _edgeList.Count)
         {
            throw new IndexOutOfRangeException("Specified index out of range.");
         }
         return _edgeList[index].Normal;
      }

      public ContourEdge GetEdge(int index)
      {
         if (index < 0 || index >= _edgeList.Count)
         {
            throw new IndexOutOfRangeException("Specified index out of range.");
         }
         // Unlike GetVertex, hands back the stored edge object itself, so setting its Normal or
         // attributes changes this contour.
         return _edgeList[index];
      }

      public ContourPoint[] GetSegment(int index, out Vector3DVal normal)
      {
         if (index < 0 || index > ((_edgeList.Count) - 1))
         {
            throw new IndexOutOfRangeException("index ouside the range of contour segment values.");
         }
         // The last edge wraps back to vertex 0; both returned points are new ContourPoints.
         int endIndex = (index + 1) % _vertexList.Count;
         normal = _edgeList[index].Normal;
         return new ContourPoint[] { new ContourPoint(_vertexList[index]), new ContourPoint(_vertexList[endIndex]) };
      }

      /// <summary>
      /// Adds the midpoint of the segment's two end points and the straight distance between them.
      /// </summary>
      public ContourPoint[] GetSegment(int index, out Vector3DVal normal, out Point3DVal center, out double length)
      {
         ContourPoint[] vertices = GetSegment(index, out normal);
         center = new Point3DVal(0.5 * (vertices[0].Value.X + vertices[1].Value.X), 0.5 * (vertices[0].Value.Y + vertices[1].Value.Y), 0.5 * (vertices[0].Value.Z + vertices[1].Value.Z));
         length = vertices[1].Value.DistanceTo(vertices[0].Value);
         return vertices;
      }

      /// <summary>
      /// Keeps the part of the contour on the side of plane where DistanceTo is not above the
      /// tolerance, returned as one or more closed contours; this contour itself is not modified. A
      /// working copy gets new vertices where edges cross the plane, loses the vertices beyond it,
      /// and is then cut into pieces between pairs of intersection points. The result is empty when
      /// nothing is kept and holds the whole copy when no intersections remain; an odd number of
      /// intersections throws InvalidOperationException.
      /// </summary>
      public IList<IContour> TrimToPlane(IPlane plane)
      {
         Contour orig = new Contour(this);

         Vector3DVal newContourPlaneNormal = plane.Normal;
         Vector3DVal contourPlaneNormal = _plane.Normal;

         // Normal given to each edge that ends up spanning the gap left by removed vertices; built
         // from both plane normals with the Vector3DVal * operator and negated.
         Vector3DVal edgeNormalForInsertedVertices = contourPlaneNormal * newContourPlaneNormal * contourPlaneNormal;
         edgeNormalForInsertedVertices *= -1.0;

         IEqualityComparer<double> doubleComparer = new ToleranceComparer(_tolerance);

         List<Point3DVal> intersections = new List<Point3DVal>();

         // Walks segments from last to first so that inserting a vertex at i + 1 never shifts the
         // indices of segments still to be visited; intersections are therefore collected in
         // reverse contour order.
         for (int i = orig.Count - 1; i >= 0; i--)
         {
            Vector3DVal edgeNormal;
            ContourPoint[] v = orig.GetSegment(i, out edgeNormal);
            double d0 = plane.DistanceTo(v[0].Value);
            double d1 = plane.DistanceTo(v[1].Value);

            // Distances within the tolerance are snapped to exactly zero, so Math.Sign gives 0 for
            // a vertex lying on the plane.
            if (doubleComparer.Equals(d0, 0))
            {
               d0 = 0;
            }
            if (doubleComparer.Equals(d1, 0))
            {
               d1 = 0;
            }

            // Signs differ when the segment crosses the plane or exactly one end lies on it; two
            // on-plane ends both give 0 and are skipped.
            if (System.Math.Sign(d0) != System.Math.Sign(d1))
            {
               //
               // Calculate intersection.
               //
               double denom = d1 - d0;
               double multiplier;
               double blendVal;
               if (MathUtil.IsZero(denom))
               {
                  multiplier = 0;
                  blendVal = 1.0;
               }
               else
               {
                  // blendVal = -d0 / (d1 - d0) is where the distance reaches zero along v0 to v1.
                  // Example: d0 = -2 and d1 = 3 give denom 5, multiplier 0.6 and blendVal 0.4, a
                  // point 40% of the way from v0.
                  multiplier = d1 / denom;
                  blendVal = -d0 / denom;
               }

               // denom * multiplier equals d1, so this branch records an end vertex v1 lying on
               // the plane, with blendVal 1. A start vertex on the plane gives multiplier 1, fails
               // both tests here and is recorded by the previous segment, where it is the end, so
               // no point is counted twice.
               if (System.Math.Abs(denom * multiplier) < _tolerance)
               {
                  //
                  // The orignal vertex is close enough to the plane to be considered 'on' the plane.
                  //
                  Point3DVal onPlaneVertex = Point3DVal.Blend(v[0].Value, v[1].Value, blendVal);
                  intersections.Add(onPlaneVertex);
               }
               else if (multiplier > 0.0 && multiplier < 1.0)
               {
                  //
                  // Construct new point.
                  //
                  Point3DVal newPoint = Point3DVal.Blend(v[0].Value, v[1].Value, blendVal);
                  // A true crossing: the point is recorded and inserted after v0, with both halves
                  // of the split edge keeping the original normal.
                  intersections.Add(newPoint);

                  //
                  // Insert new vertex at intersection.
                  //
                  orig.Insert(i + 1, new ContourPoint(newPoint), edgeNormal, edgeNormal);
               }
            }
         }

         // Puts the intersections back into contour order after the backward walk.
         intersections = new List<Point3DVal>(Enumerable.Reverse(intersections));

         // Backwards again so each Remove leaves the lower, unvisited indices intact. Vertices
         // beyond the tolerance on the positive side are dropped, each drop giving the edge now
         // spanning the gap the bridging normal; vertices on the plane become break points.
         for (int vIndex = orig.Count - 1; vIndex >= 0; vIndex--)
         {
            Point3DVal cp = orig._vertexList[vIndex].Value;
            double d = plane.DistanceTo(cp);
            if (d > _tolerance)
            {
               orig.Remove(vIndex, edgeNormalForInsertedVertices);
            }
            else if (System.Math.Abs(d) < _tolerance)
            {
               orig._vertexList[vIndex].Classification = ContourPointClassification.BreakPoint;
            }
         }

         // A single intersection means the contour only touches the plane and is not cut; if that
         // touch point is all that is left, the copy is emptied so an empty list is returned.
         if (intersections.Count == 1)
         {
            intersections.Clear();
            // if we are within a tolerance of clean cut, force override to include the cut
            if (orig.Count == 1)
            {
               orig._vertexList.Clear();
               orig._edgeList.Clear();
            }
         }

         bool oddCount = (intersections.Count % 2) != 0;
         if (oddCount)
         {
            throw new InvalidOperationException("Number of intersections found was not even");
         }

         int numCounters = intersections.Count / 2;
         List<IContour> retVal = new List<IContour>(numCounters); // Could have less or more
         if (orig.Count == 0)
         {
            return retVal;
         }

         if (intersections.Count == 0)
         {
            retVal.Add(orig);
            return retVal;
         }

         // ii indexes intersections and oi indexes vertices of the working copy; both move forward
         // around the loop as each piece is cut off.
         int ii = 0;
         int oi = 0;
         for (int ci = 0; ci < numCounters; ci++)
         {
            // Fixed matching distance used to find intersection points among the copy's vertices,
            // independent of _tolerance.
            const double tol = 0.000001;
            List<ContourPoint> pointList = new List<ContourPoint>();
            List<Vector3DVal> vList = new List<Vector3DVal>();
            List<List<IInstanceAttribute>> atts = new List<List<IInstanceAttribute>>();

            // first find a closed curves (if any) before an intersection
            while ((orig._vertexList[oi].Value.DistanceTo(intersections[ii]) > tol) && (oi < orig.Count))
            {
               // Moves oi to the copy's vertex that matches intersection ii.
               oi++;
            }
            // starting point for curves is at start of intersection
            int nextIntersectionIndex = (oi + 1) % orig.Count;
            // If the vertex after oi is intersection ii + 1, the edge leaving oi joins two
            // consecutive intersections, and the piece is taken from the following stretch
            // instead.
            int nextIntersectionIndexIntersections = (ii + 1) % intersections.Count;

            // if we have a curve starting at the intersection then skip it.
            if (orig._vertexList[nextIntersectionIndex].Value.DistanceTo(intersections[nextIntersectionIndexIntersections]) < tol)
            {
               // move to the start of the curve and go to the next
               int nextCurveStartInIntersectionsIndex = (nextIntersectionIndexIntersections + 1) % intersections.Count; // get next edge (not end of next edge)
               // In this branch the piece starts at intersection ii + 1 and collects vertices,
               // edge normals and edge attribute lists up to the vertex at intersection ii + 2,
               // which is then added with its outgoing edge.
               while (orig._vertexList[nextIntersectionIndex].Value.DistanceTo(intersections[nextCurveStartInIntersectionsIndex]) > tol) // invariant is start of edge
               {
                  pointList.Add(orig._vertexList[nextIntersectionIndex]);
                  vList.Add(orig._edgeList[nextIntersectionIndex].Normal);
                  atts.Add(new List<IInstanceAttribute>(orig._edgeList[nextIntersectionIndex].GetInstanceAttributes()));
                  nextIntersectionIndex = (nextIntersectionIndex + 1) % orig.Count;
               }
               pointList.Add(orig._vertexList[nextIntersectionIndex]);
               vList.Add(orig._edgeList[nextIntersectionIndex].Normal);
               atts.Add(new List<IInstanceAttribute>(orig._edgeList[nextIntersectionIndex].GetInstanceAttributes()));


               // throw away the working array and store new intersections to search for rest of contour.
               pointList.Add(orig._vertexList[(oi + 1) % orig.Count]);
               // The piece is closed by repeating its first vertex, as the constructor requires,
               // and built without matchPlaneNormal so the copy's winding is kept; ii then moves
               // past intersections ii to ii + 2.
               Contour closedContour = new Contour(_plane, pointList, vList, _tolerance, atts, false);
               retVal.Add(closedContour);
               ii = (nextCurveStartInIntersectionsIndex + 1) % intersections.Count;
            }
            else
            {
               // Otherwise the piece starts at intersection ii and collects vertices, normals and
               // attribute lists up to intersection ii + 1, whose outgoing edge normal closes the
               // piece back to its start.
               pointList.Add(orig._vertexList[oi]);
               vList.Add(orig._edgeList[oi].Normal);
               atts.Add(new List<IInstanceAttribute>(orig._edgeList[oi].GetInstanceAttributes()));

               while (orig._vertexList[nextIntersectionIndex].Value.DistanceTo(intersections[nextIntersectionIndexIntersections]) > tol)
               {
                  pointList.Add(orig._vertexList[nextIntersectionIndex]);
                  vList.Add(orig._edgeList[nextIntersectionIndex].Normal);
                  atts.Add(new List<IInstanceAttribute>(orig._edgeList[nextIntersectionIndex].GetInstanceAttributes()));

                  nextIntersectionIndex = (nextIntersectionIndex + 1) % orig.Count;
               }
               pointList.Add(orig._vertexList[nextIntersectionIndex]);
               vList.Add(orig._edgeList[nextIntersectionIndex].Normal);
               atts.Add(new List<IInstanceAttribute>(orig._edgeList[nextIntersectionIndex].GetInstanceAttributes()));

               pointList.Add(orig._vertexList[oi]);
               // Closed with the starting vertex; ii then moves past both intersections used.
               Contour closedContour = new Contour(_plane, pointList, vList, _tolerance, atts, false);
               retVal.Add(closedContour);


               //
               // New set of curves before/after intersections
               //
               ii = (nextIntersectionIndexIntersections + 1) % intersections.Count;
            }

            // The next search for an intersection starts just past the last vertex taken.
            oi = (nextIntersectionIndex + 1) % orig.Count;
         }
         return retVal;
      }

      public int Count
      {
         get
         {
            return _vertexList.Count;
         }
      }

      public IEnumerable<Point3DVal> Points
      {
         get
         {
            // Yields the vertex positions lazily, in order, without repeating the first vertex at
            // the end.
            foreach (ContourPoint cp in _vertexList)
            {
               yield return cp.Value;
            }
         }
      }

      public ICurve AsCurve
      {
         get
         {
            // A polyline through the vertices with the first vertex appended again so the curve
            // closes; needs at least one vertex.
            Polyline curve = new Polyline(Points);
            curve.AddVertex(_vertexList[0].Value);
            return curve;
         }
      }

      /// <summary>
      /// Replaces the vertices between consecutive break points with evenly spaced samples no
      /// farther apart than maxSegmentLength along the girth (cumulative edge length), with
      /// matching edges whose normals are sampled from the old ones. A break point is passed over,
      /// joining its spans, when the span before or after it is shorter than minSegmentLength. With
      /// resplineClosingSegment false the span back to the start stays one original edge. Any
      /// exception restores the old lists and returns false.
      /// </summary>
      public bool Respline(double maxSegmentLength, double minSegmentLength = 0.0, bool resplineClosingSegment = true)
      {
         bool bSplined = true;

         // Store off old contour in the event of an error
         IList<ContourPoint> origPoints = new List<ContourPoint>(_vertexList);
         // New lists holding the same point and edge objects; they are both the input of the
         // rebuild and the rollback copy.
         IList<ContourEdge> origEdges = new List<ContourEdge>(_edgeList);

         try
         {
            // Check if the contour may be normal to the spline axis.
            double area = 0.0;
            IAxis2Placement axis = null;
            Vector2DVal varea;
            bool bNormalToSplineAxis = false;
            // If either principal axis from AreaProperties is parallel to global Y and the
            // centroid's Y equals the middle of the Y extents, break points lying at the
            // centroid's Y are later exempt from the look-ahead length test.
            if (AreaProperties(out area, out axis, out varea))
            {
               if ((Vector3DVal.AreParallel(axis.YAxis, Vector3DVal.UnitY)) || (Vector3DVal.AreParallel(axis.XAxis, Vector3DVal.UnitY)))
               {
                  const double HalfOfBoundsDimension = 0.5;

                  // Is the area centroid close enough to the spline axis?
                  if (MathUtil.IsZero((HalfOfBoundsDimension * (Extents.Max.Y + Extents.Min.Y)) - axis.Origin.Y))
                  {
                     // This is normal to the spline axis.
                     bNormalToSplineAxis = true;
                  }
               }
            }

            // Clear out the old point and edge lists
            _vertexList.Clear();
            // From here on the lists are rebuilt from origPoints and origEdges.
            _edgeList.Clear();

            // New point and edge lists
            IList<Point3DVal> pIn = new List<Point3DVal>();
            IList<Vector3DVal> nIn = new List<Vector3DVal>();
            // girths[k] is the distance along the current span from its first point to pIn[k]; nIn
            // holds one normal per step, so it is always one shorter than pIn.
            IList<double> girths = new List<double>();
            double currentGirth = 0;
            double serviceGirth = 0;

            bool bClosingSegment = false;
            int curSplineStart = int.MinValue;

            // Resampling starts at the first break point so that spans end on break points; with
            // none it starts at vertex 0 and bClosingSegment stays false, so that vertex is not
            // marked as a break point.
            int startIndex = 0;
            for (int i = 0; i < origPoints.Count; i++)
            {
               if (origPoints[i].Classification == ContourPointClassification.BreakPoint)
               {
                  bClosingSegment = true;
                  startIndex = i;
                  curSplineStart = i;
                  break;
               }
            }
            //Add the first breakpoint to the splined set
            pIn.Add(origPoints[startIndex].Value);
            girths.Add(0);

            for (int i = 1; i < origPoints.Count; i++)
            {
               // index goes once around the loop from startIndex; the normal taken is that of the
               // edge arriving at index, the previous edge with wrap.
               int index = (startIndex + i) % origPoints.Count;
               pIn.Add(origPoints[index].Value);
               nIn.Add(origEdges[(index == 0) ? origEdges.Count - 1 : index - 1].Normal);
               double prev = currentGirth;
               currentGirth = prev + origPoints[index].Value.DistanceTo(origPoints[(index == 0) ? origPoints.Count - 1 : index - 1].Value);
               girths.Add(currentGirth);

               // A span ends at each break point, and at the last vertex when the closing span is
               // not resplined.
               if (origPoints[index].Classification == ContourPointClassification.BreakPoint ||
                  ((i == origPoints.Count - 1) && resplineClosingSegment == false))
               {
                  bool bCreateSegment = true;

                  //
                  // Check if segment length is smaller than the minimum allowed
                  //
                  if (minSegmentLength > MathUtil.EffZero)
                  {
                     // The length tests are skipped for the final vertex when the closing span is
                     // left alone, so that vertex always ends a span.
                     if ((resplineClosingSegment == true) || (i < (origPoints.Count - 1)))
                     {
                        // Example: with minSegmentLength 2, a break point reached after 1.5 of
                        // girth is passed over and the span runs on to the next break point.
                        if (currentGirth < minSegmentLength)
                        {
                           bCreateSegment = false;
                        }

                        //
                        // Is is the spline axis which cannot be shortened. Skip this test.
                        //
                        else if (!(bNormalToSplineAxis && MathUtil.IsZero(axis.Origin.Y - origPoints[index].Value.Y)))
                        {
                           double totalGirth = 0;
                           // Sums girth from the current vertex toward the next break point, up to
                           // the start vertex when the closing span counts; if that next span is
                           // shorter than the minimum too, this break point is passed over so the
                           // short span is absorbed.
                           for (int j = i + 1; j < ((resplineClosingSegment == true) ? origPoints.Count + 1 : origPoints.Count); j++)
                           {
                              int tempIndex = (startIndex + j) % origPoints.Count;
                              double prevGirth = totalGirth;
                              totalGirth = prevGirth + origPoints[tempIndex].Value.DistanceTo(origPoints[(tempIndex == 0) ? origPoints.Count - 1 : tempIndex - 1].Value);
                              if ((origPoints[tempIndex].Classification == ContourPointClassification.BreakPoint) &&
                                 (totalGirth < minSegmentLength))
                              {
                                 bCreateSegment = false;
                                 break;
                              }
                           }
                        }
                     }
                  }

                  if (bCreateSegment == true)
                  {
                     // Good length!
                     // Create splined segment
                     IList<ContourPoint> pOut =
                        SplineContinuousOffsetsByGirth(
                           pointsIn: pIn,
                           girths: girths,
                           maxSegLength: maxSegmentLength);

                     IList<Vector3DVal> nOut =
                        SplineContinuousNormalsByGirth(
                           normalsIn: nIn,
                           girthsIn: girths,
                           maxSegLength: maxSegmentLength);

                     // After the first span the old edges used run from curSplineStart to index -
                     // 1; index - 1 is -1 when index wraps to 0, which CreateSplinedEdges counts
                     // around the loop.
                     IList<ContourEdge> edgeList =
                        CreateSplinedEdges(
                           originalEdges: origEdges,
                           firstEdge: bClosingSegment ? curSplineStart : startIndex,
                           // base edge has normal pointing AWAY from start vertex
                           lastEdge: index - 1,
                           // last edge has normal pointing TOWARD end vertex
                           splinedNormals: nOut);

                     // The first spline point is the same as the last spline point - delete the last point
                     pOut.RemoveAt(pOut.Count - 1);

                     // Reassign the sharp corner
                     if (bClosingSegment)
                     {
                        // The first sample sits on the break point the span started from, so it is
                        // marked again whenever a break point began the span.
                        pOut[0].Classification = ContourPointClassification.BreakPoint;
                     }

                     // Reset
                     curSplineStart = index;
                     bClosingSegment = true;

                     // Add splined segment to new point and edge lists
                     _vertexList.AddRange(pOut);
                     _edgeList.AddRange(edgeList);

                     // Start a new list
                     pIn.Clear();
                     nIn.Clear();
                     girths.Clear();
                     currentGirth = 0;
                     serviceGirth = 0;

                     // Add the end breakpoint to this new set of splined points
                     pIn.Add(origPoints[index].Value);
                     girths.Add(0.0);
                  }
               }
            }

            // Be good to the circle, connect back to the starting point.
            //Add the first breakpoint to the splined set
            pIn.Add(origPoints[startIndex].Value);
            // Adds the start vertex again with the normal of the edge arriving at it and the final
            // girth, so the leftover span ends where the walk began.
            nIn.Add(origEdges[(startIndex == 0) ? origEdges.Count - 1 : startIndex - 1].Normal);
            double prevCurrentGirth = currentGirth;
            currentGirth = prevCurrentGirth + origPoints[startIndex].Value.DistanceTo(origPoints[(startIndex == 0)
                                                                                                        ? origPoints.Count - 1
                                                                                                        : startIndex - 1].Value);
            girths.Add(currentGirth);

            if (resplineClosingSegment)
            {
               // Create splined segment
               IList<ContourPoint> pOut = SplineContinuousOffsetsByGirth(pIn, girths, maxSegmentLength);
               IList<Vector3DVal> nOut = SplineContinuousNormalsByGirth(nIn, girths, maxSegmentLength);

               IList<ContourEdge> edgeList =
                  CreateSplinedEdges(origEdges,
                                     bClosingSegment ? curSplineStart : startIndex,
                                     // last edge has normal pointing TOWARD end vertex
                                     startIndex == 0 ? origEdges.Count - 1 : startIndex - 1, nOut);

               // The first spline point is the same as the last spline point - delete the last point
               pOut.RemoveAt(pOut.Count - 1);

               // Reassign the sharp corner
               if (bClosingSegment)
               {
                  pOut[0].Classification = ContourPointClassification.BreakPoint;
               }

               // Add splined segment to new point and edge lists
               _vertexList.AddRange(pOut);
               _edgeList.AddRange(edgeList);
            }
            else
            {
               //
               // If there are no splines created, the point has to be marked a BreakPoint.
               //
               if (_vertexList[0].Classification != ContourPointClassification.BreakPoint)
               {
                  _vertexList[0].Classification = ContourPointClassification.BreakPoint;
               }
               // After the forced final span, pIn should hold only the last vertex and the start
               // vertex with one normal between them; anything else throws and triggers the
               // rollback.
               if ((pIn.Count != 2) || (nIn.Count != 1))
               {
                  throw new InvalidOperationException("Unexpected offset count when trying to close contour during respline.");
               }

               // The closing span stays one straight edge: the last vertex becomes a break point
               // and reuses the original edge that arrives at startIndex.
               ContourPoint startPoint = new ContourPoint(pIn[0], ContourPointClassification.BreakPoint);
               _vertexList.Add(startPoint);
               _edgeList.Add(origEdges[startIndex == 0 ? origEdges.Count - 1 : startIndex - 1]);
            }

            // Did we fail?
            if (_vertexList.Count != _edgeList.Count)
            {
               throw new InvalidOperationException("Resplining contour failed.");
            }

            OnGeometryChanged();
            this.RaiseNotifyPersistableStateChanged();
         }
         catch
         {
            // Puts the saved point and edge objects back in their original order.
            bSplined = false;

            // Put back our old points and edges.
            _vertexList.Clear();
            _edgeList.Clear();
            _vertexList.AddRange(origPoints);
            _edgeList.AddRange(origEdges);
         }

         return bSplined;
      }

      /// <summary>
      /// Keeps only attributes present on every old edge from firstEdge to lastEdge, matched by
      /// type, DataType and equal Data, and gives each new edge, one per splined normal, its own
      /// clones of them. Example: old edges with {A, B}, {A} and {A, C} leave A. A lastEdge below
      /// firstEdge wraps: with five edges, firstEdge 3 and lastEdge -1 give -1 - 3 + 1 + 5 = 2 old
      /// edges, 3 and 4.
      /// </summary>
      private IList<ContourEdge> CreateSplinedEdges(IList<ContourEdge> originalEdges, int firstEdge, int lastEdge, IList<Vector3DVal> splinedNormals)
      {
         List<ContourEdge> edgeList = new List<ContourEdge>();

         // Gather up all attributes from the old edges

         List<IInstanceAttribute> allAttributes = new List<IInstanceAttribute>();

         int numOldEdges = lastEdge - firstEdge + 1;
         if (numOldEdges < 1)
         {
            numOldEdges += originalEdges.Count;
         }

         for (int i = 0; i < numOldEdges; i++)
         {
            int edgeIndex = (firstEdge + i) % originalEdges.Count;
            if (i == 0)
            {
               allAttributes.AddRange(originalEdges[edgeIndex].InstanceAttributes); // Don't check for duplicates the first time.
            }
            else
            {
               // 1. Build up a list of attributes that shouldn't be there.
               List<IInstanceAttribute> attributesToRemove = new List<IInstanceAttribute>();

               foreach (IInstanceAttribute attrib in allAttributes)
               {
                  bool bFound = false;
                  foreach (IInstanceAttribute a in originalEdges[edgeIndex].GetInstanceAttributes(attrib.GetType(), attrib.DataType))
                  {
                     if (a.Data.Equals(attrib.Data))
                     {
                        bFound = true;
                        break;
                     }
                  }

                  if (bFound == false)
                  {
                     attributesToRemove.Add(attrib);
                  }
               }

               // 2. Remove attributes that shouldn't be there.
               foreach (IInstanceAttribute attrib in attributesToRemove)
               {
                  allAttributes.Remove(attrib);
               }
            }
         }

         foreach (Vector3DVal normal in splinedNormals)
         {
            ContourEdge e = new ContourEdge(normal);
            if (allAttributes.Count > 0)
            {
               foreach (IInstanceAttribute attrib in allAttributes)
               {
                  e.AddAttribute(attrib.Clone() as IInstanceAttribute);
               }
            }
            edgeList.Add(e);
         }

         return edgeList;
      }

      /// <summary>
      /// Samples the span at evenly spaced girths from 0 to its total girth, using the girths as
      /// spline parameters. Example: total girth 10 and maxSegLength 3 give ceil(3.33) + 1 = 5
      /// points at 0, 2.5, 5, 7.5 and 10, so no step exceeds 3. Both span ends are included and all
      /// samples are unclassified.
      /// </summary>
      private IList<ContourPoint> SplineContinuousOffsetsByGirth(IList<Point3DVal> pointsIn, IList<double> girths, double maxSegLength)
      {
         double totalGirth = girths[girths.Count - 1];

         int nPointsNeeded = (int) System.Math.Ceiling(totalGirth/maxSegLength) + 1;
         double girthIncrement = totalGirth/(nPointsNeeded - 1);

         BSpline1p<Point3d> spline = new BSpline1p<Point3d>(1, girths, Point3DVal.WrapValues(pointsIn).ToList());
         IList<ContourPoint> pointsOut = new List<ContourPoint>();

         Point3DVal v = spline.Evaluate(0.0, true).Value;
         
         for (int i = 0; i < nPointsNeeded; i++)
         {
            double girth = (girthIncrement*i);
            v = spline.Evaluate(girth, true).Value;
            pointsOut.Add(new ContourPoint(v, ContourPointClassification.None));
         }
         return pointsOut;
      }

      /// <summary>
      /// Builds one normal per output segment. Input normals, one per step, get knots at the step
      /// midpoints, and the first and last normal are also pinned at girth 0 and the total girth,
      /// so knots and values both number girthsIn.Count + 1; the inserts change the caller's list.
      /// Sampling at segment midpoints, total 10 with maxSegLength 3 gives 4 normals at 1.25, 3.75,
      /// 6.25 and 8.75, matching the 4 points Respline keeps after dropping the last.
      /// </summary>
      private IList<Vector3DVal> SplineContinuousNormalsByGirth(IList<Vector3DVal> normalsIn, IList<double> girthsIn, double maxSegLength)
      {
         List<Vector3DVal> normalsOut = new List<Vector3DVal>();
         // insert extra normals so that there is one per girth
         Vector3DVal n = normalsIn[0];
         normalsIn.Insert(0,n);

         IList<double> v = new List<double>();
         v.Add(0);
         for (int i = 1; i < girthsIn.Count; i++)
         {
            v.Add((girthsIn[i]+girthsIn[i-1])/2);
         }
         v.Add(girthsIn[girthsIn.Count - 1]);

         n = normalsIn[normalsIn.Count - 1];
         normalsIn.Add(n);

         BSpline1p<Vector3d> spline = new BSpline1p<Vector3d>(1, v, Vector3DVal.WrapValues(normalsIn).ToList());
         double totalGirth = girthsIn[girthsIn.Count - 1];

         int nPointsNeeded = (int) System.Math.Ceiling(totalGirth/maxSegLength);
         double girthIncrement = totalGirth/nPointsNeeded;

         double gir = girthIncrement/2d;
         for (int i = 0; i < nPointsNeeded; i++)
         {
            normalsOut.Add(Vector3DVal.Normalize(spline.Evaluate(gir, true).Value));
            gir += girthIncrement;
         }

         return normalsOut;
      }

      /// <summary>
      /// Marks as break points the vertices whose corner is sharp, where the angle between the
      /// vectors to the previous and next neighbour is at most angle, given in degrees. A straight
      /// run measures 180 degrees, so with angle 90 a square's corners are marked and the midpoints
      /// of its sides are not. Returns true only if some vertex was newly marked; needs at least
      /// two vertices.
      /// </summary>
      public bool BreakAtAngle(double angle)
      {
         bool bBreak = false;
         angle = System.Math.Abs(MathUtil.DegreesToRadians(angle));

         // Take care of that last point separately since this is a closed contour
         int iLastVertex = _vertexList.Count - 1;
         // Vertex 0 uses the last vertex as its previous neighbour.
         Vector3DVal vp = _vertexList[iLastVertex].Value - _vertexList[0].Value;
         Vector3DVal vf = _vertexList[1].Value - _vertexList[0].Value;
         if (System.Math.Abs(Vector3DVal.AngleBetween(vp, vf)) <= angle)
         {
            if (_vertexList[0].Classification != ContourPointClassification.BreakPoint)
            {
               _vertexList[0].Classification = ContourPointClassification.BreakPoint;
               bBreak = true;
            }
         }

         // Now everything from point 1 to n-2;

         for (int i = 1; i < iLastVertex; i++)
         {
            vp = _vertexList[i - 1].Value - _vertexList[i].Value;
            vf = _vertexList[i + 1].Value - _vertexList[i].Value;
            if (System.Math.Abs(Vector3DVal.AngleBetween(vp, vf)) <= angle)
            {
               if (_vertexList[i].Classification != ContourPointClassification.BreakPoint)
               {
                  _vertexList[i].Classification = ContourPointClassification.BreakPoint;
                  bBreak = true;
               }
            }
         }

         // Take care of the end points, using the actual starting point.
         Vector3DVal vpLast = _vertexList[iLastVertex - 1].Value - _vertexList[iLastVertex].Value;
         // The last vertex uses vertex 0 as its next neighbour.
         vf = _vertexList[0].Value - _vertexList[iLastVertex].Value;
         if (System.Math.Abs(Vector3DVal.AngleBetween(vpLast, vf)) <= angle)
         {
            if (_vertexList[iLastVertex].Classification != ContourPointClassification.BreakPoint)
            {
               _vertexList[iLastVertex].Classification = ContourPointClassification.BreakPoint;
               bBreak = true;
            }
         }

         return bBreak;
      }
      #endregion
      #endregion

      #region IGeometry Implmentation 

      #region IGeometry Public Operations

      public override IGeometry GetTransformedGeometry(ITransformation transformation)
      {
         if (transformation == null)
         {
            throw new ArgumentNullException("The transformation parameter cannot be null");
         }
         // Transforms a copy made by the copy constructor, leaving this contour unchanged.
         Contour retVal = new Contour((IContour)this);
         retVal.Transform(transformation);
         return retVal;
      }

      public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
      {
         if (axis2Placement == null)
         {
            throw new ArgumentNullException("The placement parameter cannot be null");
         }
         // Places a copy, leaving this contour unchanged.
         Contour retVal = new Contour(this);
         retVal.Place(axis2Placement);
         return retVal;

      }

      public override void Place(IAxis2Placement axis2Placement)
      {
         if (axis2Placement == null)
         {
            throw new ArgumentNullException("The placement parameter cannot be null");
         }

         int index = 0;
         // TransformPoints receives the Points sequence and its results are written back by
         // position, so they must come back in input order.
         foreach (Point3DVal tp in axis2Placement.TransformPoints(Points))
         {
            _vertexList[index++].Value = tp;
         }

         for (int i = 0; i < _edgeList.Count; i++)
         {
            _edgeList[i].Normal = axis2Placement.TransformVector(_edgeList[i].Normal);
         }

         _plane.Place(axis2Placement);

         OnGeometryChanged();
         this.RaiseNotifyPersistableStateChanged();
      }

      public override void Transform(ITransformation transformation)
      {
         if (transformation == null)
         {
            throw new ArgumentNullException("The transformation parameter cannot be null");
         }
         // Same steps as Place, with a general transformation applied to vertices, edge normals
         // and the plane.
         int index = 0;
         foreach (Point3DVal tp in transformation.TransformPoints(Points))
         {
            _vertexList[index++].Value = tp;
         }

         for (int i = 0; i < _edgeList.Count; i++)
         {
            _edgeList[i].Normal = transformation.TransformVector(_edgeList[i].Normal);
         }

         _plane.Transform(transformation);

         OnGeometryChanged();
         this.RaiseNotifyPersistableStateChanged();
      }

      #endregion

      #endregion

      #region ICurve Implementation

      #region ICurve Properties

      public bool IntersectCurve(ICurve curve, out IList<Point3DVal> intersections)
      {
         throw new NotImplementedException("This method is not yet implemented for Contour.");
      }

      public ParameterizationType Parameterization
      {
         // The curve parameter counts vertices: parameter k is vertex k.
         get { return ParameterizationType.Index; }
      }

      public Extent1d Range
      {
         // Assumes each ContourPoint is "special"
         get { return new Extent1d(0.0, _vertexList.Count); }
      }

      // THIS IS A LINEAR APPROXIMATION!!
      public bool Evaluate(double s, out Point3DVal pointOnCurve)
      {
         // Interpolates straight between vertices: the cell that contains s picks the edge and the
         // fraction the position on it. Example: with four vertices, s = 2.25 falls in cell [2, 3]
         // and gives the point a quarter of the way from vertex 2 to vertex 3; s = 4 blends vertex
         // 3 toward vertex 0 with weight 1, giving vertex 0. An s outside Range returns false with
         // the default point.
         pointOnCurve = default(Point3DVal);

         if (!Range.ContainsValue(s))
         {
            return false;
         }

         // Find out which cell it's in
         for (int i = 1; i <= _vertexList.Count; i++)
         {
            double v0 = i - 1;
            double v1 = i;

            // in current cell?
            if (s >= v0 && s <= v1)
            {
               // Send back a blend
               double dblend = (s - v0) / (v1 - v0);

               pointOnCurve = Point3DVal.Blend(_vertexList[i - 1].Value, _vertexList[i % _vertexList.Count].Value, dblend);
               return true;
            }
         }

         return false;
      }

      public void ReverseOrder()
      {
         // Reverses the direction of travel while keeping vertex 0 first: [v0, v1, v2, v3]
         // reversed is [v3, v2, v1, v0], and moving the last entry to the front gives [v0, v3, v2,
         // v1]. Reversed edges already match, since the new edge from v0 to v3 is the old closing
         // edge e3, and so on; normals and the plane are not changed.
         _vertexList.Reverse();

         _vertexList.Insert(0, _vertexList[_vertexList.Count - 1]);
         _vertexList.RemoveAt(_vertexList.Count - 1);

         _edgeList.Reverse();

         OnGeometryChanged();
         this.RaiseNotifyPersistableStateChanged();
      }

      #endregion

      #endregion

      #region ICurveQueryProperties implementation
      [Unit(BaseDimension.Distance)]
      [TypeConverter(typeof(Extent3dConverter))]
      public IExtent3d Extents
      {
         get
         {
            // Bounding box of the vertex positions, built anew on each access.
            return new Extent3d(Points);
         }
      }

      public bool IsPlanar
      {
         get
         {
            return true;
         }
      }

      public bool IsClosed
      {
         get
         {
            // Always true, so the AreaProperties overloads never fail on their IsClosed test.
            return true;
         }
      }

      [TypeConverter(typeof(PlaneConverter))]
      public IPlane BestFitPlane
      {
         get
         {
            return new Plane(_plane);
         }
      }

      public bool Close()
      {
         // Does nothing and returns false, since the contour already reports itself closed.
         return false;
      }
      [Unit(BaseDimension.Distance)]
         [TypeConverter(typeof(Point3DValConverter))]
      public Point3DVal Start
      {
         get
         {
            if (_vertexList.Count == 0)
            {
               throw new IndexOutOfRangeException();
            }
            return _vertexList[0].Value;
         }
      }
      [Unit(BaseDimension.Distance)]
      [TypeConverter(typeof(Point3DValConverter))]
      public Point3DVal End
      {
         get
         {
            if (_vertexList.Count == 0)
            {
               throw new IndexOutOfRangeException();
            }
            // The last stored vertex, not a repeat of Start, because the closing duplicate is
            // never stored.
            return _vertexList[_vertexList.Count - 1].Value;
         }
      }

      #region BoundableImpl virtual function overrides
      /// <summary>
      /// Finds area, centroid and principal second moments of the outline in its plane: first
      /// moments in the plane's placement give the centroid, second moments are integrated about
      /// it, the axes are rotated to the principal directions, and the result is normalised so the
      /// area is positive and the X moment is the larger. Any exception, such as from an empty
      /// contour, is written to the console and gives false.
      /// </summary>
      public bool AreaProperties(out double area, out IAxis2Placement placement, out Vector2DVal secondAreaMoment)
      {
         area = 0;
         placement = new Axis2Placement();
         secondAreaMoment = default(Vector2DVal);
         try
         {
            if (IsClosed == false)
            {
               return false;
            }
            IList<ContourPoint> vertices = CreateClosedVertexList();
            IPlane plane = _plane;
            placement = plane.GetPlacement();
            TrapezoidalIntegrator trapez = Integrate(vertices, placement, 1);

            if (trapez != null)
            {
               // The area here is signed by the winding in the placement's frame; it is made
               // positive further down.
               area = trapez .Area;
               if (!MathUtil.IsZero(area))
               {
                  // Make sure the origin of the placement is exactly the area centroid.
                  Vector3DVal translate = new Vector3DVal(
                     trapez.MomentY / area,
                     trapez.MomentX / area, 0.0);
                  // The local centroid offset is turned into a global vector before translating; a
                  // zero area leaves the origin where it was.
                  Vector3DVal transTranslate = placement.TransformVector(translate);
                  placement.Translate(transTranslate);
               }

               // Integrates again about the centroid, because second moments depend on the origin.
               trapez = Integrate(vertices, placement, 2);

               // Set up the weighting of the moments.
               secondAreaMoment = new Vector2DVal(trapez.InertiaXX, trapez.InertiaYY);

               // Inertia Invariants.
               const double ZeroPtFive = 0.5;
               double I = secondAreaMoment.X + secondAreaMoment.Y;
               double D = secondAreaMoment.X - secondAreaMoment.Y;
               // Principal angle theta = -0.5 * atan2(2 Ixy, Ixx - Iyy). Example: Ixx = Iyy with
               // Ixy > 0 gives atan2 of a positive value and 0, which is pi / 2, so theta = -pi /
               // 4.
               double a2Theta = -ZeroPtFive * System.Math.Atan2(2 * trapez.InertiaXY, D);

               if (!MathUtil.IsZero(a2Theta))
               {
                  placement.RotateAboutAxisAtPoint(a2Theta, placement.Origin, placement.ZAxis);
                  secondAreaMoment =
                     new Vector2DVal
                        (ZeroPtFive*(I + (D*System.Math.Cos(2*a2Theta))) - (trapez.InertiaXY*System.Math.Sin(2*a2Theta)),
                          ZeroPtFive*(I - (D*System.Math.Cos(2*a2Theta))) + (trapez.InertiaXY*System.Math.Sin(2*a2Theta)));
               }
               // A negative area means the winding opposes the placement's axes; reversing the X
               // axis flips that, and the moments and the area are negated to match.
               if (area < 0.0)
               {
                  // Create right-handed basis.
                  placement.SetCanonical(placement.Origin, placement.XAxis.ScalarMultiply(-1.0), placement.YAxis);
                  secondAreaMoment = secondAreaMoment.ScalarMultiply(-1.0);
                  area = -area;
               }
               // Orders the result so X holds the larger principal moment, turning the axes a
               // quarter turn so they stay paired with the moments.
               if (secondAreaMoment.X < secondAreaMoment.Y)
               {
                  secondAreaMoment = new Vector2DVal(secondAreaMoment.Y, secondAreaMoment.X);
                  placement.RotateAboutAxisAtPoint((System.Math.PI * 0.5), placement.Origin, placement.ZAxis);
               }
               return true;
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine(ex.Message);
         }
         return false;
      }

      private IList<ContourPoint> CreateClosedVertexList()
      {
         // The vertices with vertex 0 appended, so integration closes the loop; throws on an empty
         // contour.
         var vertices = new List<ContourPoint>(_vertexList){_vertexList[0]};
         return vertices;
      }

      /// <summary>
      /// Projects each point onto the placement's XY plane, converts it to local coordinates with
      /// the inverse placement and feeds local x and y to a new integrator, resetting on the first
      /// point and stepping on the rest. Callers read Area after maxMoment 0, the first moments
      /// after 1 and the second moments after 2.
      /// </summary>
      protected TrapezoidalIntegrator Integrate(IList<ContourPoint> points, IAxis2Placement placement, uint maxMoment)
      {
         TrapezoidalIntegrator result = new TrapezoidalIntegrator(maxMoment);
         int index = 0;
         IAxis2Placement inverseAxis = placement.Inverse;
         IPlane plane = new Plane(placement.Origin, placement.ZAxis);
         foreach (ContourPoint localPoint in points)
         {
            Point3DVal transformedPoint = inverseAxis.TransformPoint(plane.ClosestPointTo(localPoint.Value));
            if (index++ == 0)
            {
               result.Reset(transformedPoint.X, transformedPoint.Y);
            }
            else
            {
               result.Step(transformedPoint.X, transformedPoint.Y);
            }
         }
         return result;
      }

      /// <summary>
      /// Signed area in the given placement, with no centroid shift or rotation.
      /// </summary>
      public bool AreaProperties(IAxis2Placement placement, out double area)
      {
         area = 0;
         try
         {
            if (IsClosed == false)
            {
               return false;
            }
            IList<ContourPoint> vertices = CreateClosedVertexList();
            TrapezoidalIntegrator trapez = Integrate(vertices, placement, 0);
            if (trapez != null)
            {
               area = trapez.Area;
               return true;
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine(ex.Message);
         }
         return false;
      }

      /// <summary>
      /// Adds the first moments about the given placement's own axes.
      /// </summary>
      public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment)
      {
         area = 0;
         firstAreaMoment = default(Vector2DVal);
         try
         {
            if (IsClosed == false)
            {
               return false;
            }
            IList<ContourPoint> vertices = CreateClosedVertexList();
            TrapezoidalIntegrator trapez = Integrate(vertices, placement, 1);
            if (trapez != null)
            {
               area = trapez.Area;
               firstAreaMoment = new Vector2DVal(trapez.MomentX, trapez.MomentY);
               return true;
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine(ex.Message);
         }
         return false;
      }

      /// <summary>
      /// Adds the XX, YY and XY second moments about the given placement's own axes, packed in that
      /// order into a Vector3DVal.
      /// </summary>
      public bool AreaProperties(IAxis2Placement placement, out double area, out Vector2DVal firstAreaMoment, out Vector3DVal secondAreaMoment)
      {
         area = 0;
         firstAreaMoment = default(Vector2DVal);
         secondAreaMoment = default(Vector3DVal);
         try
         {
            if (IsClosed == false)
            {
               return false;
            }
            IList<ContourPoint> vertices = CreateClosedVertexList();
            TrapezoidalIntegrator trapez = Integrate(vertices, placement, 2);
            if (trapez != null)
            {
               area = trapez.Area;
               firstAreaMoment = new Vector2DVal(trapez.MomentX, trapez.MomentY);
               secondAreaMoment = new Vector3DVal(trapez.InertiaXX, trapez.InertiaYY, trapez.InertiaXY);
               return true;
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine(ex.Message);
         }
         return false;
      }
      #endregion
      #endregion

      #region IPersistableEvents
      #region IPersistable

      public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
      {
         base.DeserializeSimpleTypeMembers(reader);

         // Reads the value SerializeSimpleTypeMembers writes under the same key.
         reader.ReadValue("tolerance", out _tolerance);
      }

      public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
      {
         base.DeserializeCompoundTypeMembers(reader);

         IList<ContourPoint> vertexList = new List<ContourPoint>();
         // Each collection replaces the current one only when it was read; otherwise the existing
         // list stays. The VertexList and EdgeList names must match those written below.
         if (SerializationHelper.ReadGenericCollection<ContourPoint>(reader, "VertexList",  vertexList))
         {
            _vertexList.Clear();
            _vertexList.AddRange(vertexList);
         }

         List<ContourEdge> edgeList = new List<ContourEdge>();
         if (SerializationHelper.ReadGenericCollection<ContourEdge>(reader, "EdgeList", edgeList))
         {
            _edgeList = new List<ContourEdge>(edgeList);
         }

         IFenleLioSerializable iths;
         if (reader.ReadAndCreateInstance("Plane", out iths))
         {
            _plane = (iths as Plane);
         }
      }

      public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
      {
         base.SerializeSimpleTypeMembers(writer);

         writer.WriteValue("tolerance", _tolerance);
      }

      public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
      {
         base.SerializeCompoundTypeMembers(writer);

         SerializationHelper.WriteGenericCollection(writer, "VertexList", _vertexList);

         SerializationHelper.WriteGenericCollection(writer, "EdgeList", _edgeList);

         // Written under the key that DeserializeCompoundTypeMembers reads with
         // ReadAndCreateInstance.
         writer.WriteSerializableInstance("Plane", _plane);
      }
      #endregion
      #endregion

      #endregion
   }
}

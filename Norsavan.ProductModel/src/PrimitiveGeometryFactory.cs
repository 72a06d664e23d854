/*
 * Builds meshes of simple solids and of Wigley-type hullforms, and gives analytic helpers for
 * those hulls. Each mesh builder fills a list of Point3DVal vertices and a list of index lists
 * (quads or triangles indexing that vertex list), wraps both in a Mesh and tags it with a
 * HullFaceAttribute: Shell, or Deck for the separate deck meshes. The hull builders compute only
 * the forward half of the port side from an offset function, then mirror it aft and to starboard.
 * The closed variants pass that half to BuildClosedHullform, which appends the mirrored vertices
 * to the same list and builds every face. JourneeWigleyGradientNormal stands apart from the
 * builders: it checks a point and normal against the analytic Journee Wigley surface and returns
 * the normal gradient from SurfaceUtility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public static class PrimitiveGeometryFactory
    {
        #region Parametric boxes

        /// <summary>
        /// Creates a 1m cube mesh
        /// </summary>
        public static Mesh CreateBoxMesh()
        {
            // Make vertices
            List<Point3DVal> vertices = new List<Point3DVal>();
            // Vertex index is 4i + 2j + k, so index bits map straight to coordinates: 0 is
            // (0,0,0), 3 is (0,1,1), 6 is (1,1,0) and 7 is (1,1,1). The hard-coded face index
            // lists below depend on this order.
            for(int i=0; i<2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        double x = i;
                        double y = j;
                        double z = k;
                        vertices.Add(new Point3DVal(x, y, z));
                    }
                }
            }

            // Make quads
            List<IList<int>> faces = new List<IList<int>>();

            // wling
            faces.Add(new List<int>(new int[] { 0, 1, 3, 2 }));

            // fore
            faces.Add(new List<int>(new int[] { 0, 4, 5, 1 }));

            // stbd
            faces.Add(new List<int>(new int[] { 0, 2, 6, 4 }));
            // port
            faces.Add(new List<int>(new int[] { 4, 6, 7, 5 }));

            // deck
            faces.Add(new List<int>(new int[] { 2, 3, 7, 6 }));

            // aft
            faces.Add(new List<int>(new int[] { 1, 5, 7, 3 }));

            // The six quads lie on x=0, y=0, z=0, x=1, y=1 and z=1 in that order. Each is listed
            // so the right-hand rule gives a normal pointing out of the cube; for the first, 0→1→3
            // runs (0,0,0)→(0,0,1)→(0,1,1), whose cross product is (-1,0,0).
            Mesh createdMesh = new Mesh(vertices, faces);
            createdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));

            return createdMesh;
        }

        /// <summary>
        /// Creates a regular cube mesh with the specified number of subdivisions along the cube edges.
        /// </summary>
        /// <returns>The created cube mesh.</returns>
        public static Mesh CreateCubeMesh(int nDivisions)
        {
            // Make vertices
            List<Point3DVal> vertices = new List<Point3DVal>();
            // Walks the full (n+1)³ lattice in i, j, k order but keeps only points with at least
            // one index at 0 or nDivisions, which are the surface points. nDivisions = 2 gives 27
            // lattice points minus the one interior point, so 26 vertices. With nDivisions = 1 the
            // range test never passes, so all 8 corners stay.
            for(int i=0; i<=nDivisions; i++)
            {
                for(int j=0; j<=nDivisions; j++)
                {
                    for(int k=0; k<=nDivisions; k++)
                    {
                        // A point is interior only when all three indices are strictly inside, so
                        // negating each test and OR-ing the results keeps any point that touches
                        // at least one face.
                        if(!WithinRangeExclusive(i, 0, nDivisions)
                            || !WithinRangeExclusive(j, 0, nDivisions)
                            || !WithinRangeExclusive(k, 0, nDivisions))
                        {
                            // coordinate values
                            double x = ((double)i) / ((double)nDivisions);
                            // i / nDivisions is exactly 1.0 when i equals nDivisions. The exact
                            // equality tests in the sorting loop below depend on this.
                            double y = ((double)j) / ((double)nDivisions);
                            double z = ((double)k) / ((double)nDivisions);
                            vertices.Add(new Point3DVal(x, y, z));
                        }
                    }
                }
            }

            // Index vertices to make it easier to create quads
            List<int> port = new List<int>();
            List<int> starboard = new List<int>();
            List<int> forward = new List<int>();
            List<int> aft = new List<int>();
            List<int> top = new List<int>();
            List<int> bottom = new List<int>();

            // Sorts each vertex into the lists of the cube faces it touches; edge and corner
            // vertices land in two or three lists. Vertices are scanned in increasing index, so
            // each list holds (n+1)² entries in row-major order of the two free lattice indices.
            // For example, port (x = 0) is ordered by j then k, so entry r*(n+1)+c is lattice
            // point (0, r, c).
            for(int vIndex=0; vIndex<vertices.Count; vIndex++)
            {
                if(0 == vertices[vIndex].X)
                {
                    port.Add(vIndex);
                }
                if(1 == vertices[vIndex].X)
                {
                    starboard.Add(vIndex);
                }
                if(0 == vertices[vIndex].Y)
                {
                    forward.Add(vIndex);
                }
                if(1 == vertices[vIndex].Y)
                {
                    aft.Add(vIndex);
                }
                if(0 == vertices[vIndex].Z)
                {
                    bottom.Add(vIndex);
                }
                if(1 == vertices[vIndex].Z)
                {
                    top.Add(vIndex);
                }
            }

            // Make quads
            List<IList<int>> faces = new List<IList<int>>();

            // port (x = 0), aft (y = 1) and bottom (z = 0) share one corner order, which gives
            // each of them a normal pointing out of the cube. The other three faces need the
            // reversed order used in the second loop.
            List<List<int>> faceVertices = new List<List<int>>();
            faceVertices.Add(port);
            faceVertices.Add(aft);
            faceVertices.Add(bottom);

            foreach(List<int> currentFaceVertices in faceVertices)
            {
                for(int vx=0; vx<nDivisions; vx++)
                {
                    for(int vy=0; vy<nDivisions; vy++)
                    {
                        // face, faceElbow, faceBend and faceEnd are grid cells (vx,vy), (vx,vy+1),
                        // (vx+1,vy+1) and (vx+1,vy) in the face's row-major list. For nDivisions =
                        // 2, vx = 1, vy = 0 they are list entries 3, 4, 7 and 6. Each cube face
                        // contributes nDivisions² quads, so the cube has 6·nDivisions² in all.
                        int face = vx*(nDivisions+1) + vy;
                        int faceElbow = face+1;
                        int faceBend = faceElbow + nDivisions + 1;
                        int faceEnd = faceBend-1;
                        faces.Add(new List<int>(new int[] { currentFaceVertices[face], currentFaceVertices[faceElbow], currentFaceVertices[faceBend], currentFaceVertices[faceEnd]}));
                    }
                }
            }

            List<List<int>> oppositeFaceVertices = new List<List<int>>();
            oppositeFaceVertices.Add(starboard);
            oppositeFaceVertices.Add(forward);
            oppositeFaceVertices.Add(top);

            foreach(List<int> currentFaceVertices in oppositeFaceVertices)
            {
                for(int vx=0; vx<nDivisions; vx++)
                {
                    for(int vy=0; vy<nDivisions; vy++)
                    {
                        // Same grid cells as the first loop, but emitted as face, faceEnd,
                        // faceBend, faceElbow. This keeps the normals of starboard (x = 1),
                        // forward (y = 0) and top (z = 1) pointing out of the cube as well.
                        int face = vx*(nDivisions+1) + vy;
                        int faceElbow = face+1;
                        int faceBend = faceElbow + nDivisions + 1;
                        int faceEnd = faceBend-1;
                        faces.Add(new List<int>(new int[] { currentFaceVertices[face], currentFaceVertices[faceEnd], currentFaceVertices[faceBend], currentFaceVertices[faceElbow]}));
                    }
                }
            }

            // All faces index one vertex list, so vertices on cube edges and corners are shared by
            // the adjacent faces instead of being duplicated.
            Mesh createdMesh = new Mesh(vertices, faces);
            createdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));

            return createdMesh;
        }

        /// <summary>
        /// Returns true only when test lies strictly between min and max; equality with either
        /// bound gives false. This is what lets CreateCubeMesh treat indices 0 and nDivisions as
        /// surface.
        /// </summary>
        private static bool WithinRangeExclusive(int test, int min, int max)
        {
            if(test > min && test < max)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Parametric shapes of revolution

        /// <summary>
        /// Creates a mesh of an ellipsoid with the given semi-axes and grid density.
        /// </summary>
        /// The semi-axes a, b, and c are radii along the x, y, and z axes.
        /// Mesh can use a regular spacing of latitude lines,
        /// or a cosine spacing to concentrate more latitude lines at the poles.
        public static Mesh CreateEllipsoidMesh(double a, double b, double c, int numLongitude, int numLatitude, bool useCosLatSpacing = false)
        {
            // Points are stored ring by ring. Ring lat holds numLongitude points, so point (lat,
            // lon) sits at index lat*numLongitude + lon, and the total is
            // (numLatitude+1)*numLongitude.
            List<Point3DVal> points = new List<Point3DVal>();
            List<IList<int>> faces = new List<IList<int>>();

            for (int lat = 0; lat <= numLatitude; lat++)
            {
                // lon runs one step past the last point so the final quad of each ring can be
                // emitted. That extra pass adds no point and wraps back to column 0 through the
                // modulo below.
                for (int lon = 0; lon <= numLongitude; lon++)
                {
                    if (lon < numLongitude)
                    {
                        //Convert spherical coordinates to cartesian.
                        double lonRad = 2 * lon * Math.PI / numLongitude;

                        // Evenly spaced latitudes
                        double latRad = lat * Math.PI / numLatitude;
                        // Cosine spacing maps lat through (PI/2)(1 - cos(lat*PI/numLatitude)).
                        // This still gives 0 at lat = 0, PI/2 halfway and PI at lat = numLatitude,
                        // but packs lines toward both ends. With numLatitude = 4, the first line
                        // moves from 0.785 rad to about 0.460 rad.
                        if (useCosLatSpacing)
                        {
                            // To use a cosine spacing, we need to focus in one side, first half or second half
                            //  of latitude domain [0, PI], do not wrap around
                            latRad = (Math.PI / 2) * (1 - Math.Cos((lat) * Math.PI / (numLatitude)));
                        }

                        // latRad is measured from the lower pole. At latRad = 0 the sine is 0, so
                        // every point of ring 0 coincides at (0,0,-c), and ring numLatitude
                        // likewise collapses to (0,0,c). Quads touching these two rings therefore
                        // have two corners at one location.
                        double x = a * Math.Cos(lonRad) * Math.Sin(latRad);
                        double y = b * Math.Sin(lonRad) * Math.Sin(latRad);
                        double z = -c * Math.Cos(latRad);
                        points.Add(new Point3DVal(x, y, z));
                    }

                    //Shape the square faces using those points.
                    if (lat > 0 && lon > 0)
                    {
                        // Joins rings lat-1 and lat between columns lon-1 and lon. Ring lat's
                        // points up to column lon were added earlier in this same pass, so every
                        // index already exists. With numLongitude = 4, lat = 1, lon = 4 the quad
                        // is {3, 0, 4, 7}, closing the ring back to column 0. The mesh ends with
                        // numLatitude*numLongitude quads.
                        faces.Add(new List<int>() {
                            (lat-1) * numLongitude + (lon - 1),
                            (lat-1) * numLongitude + lon % numLongitude,
                            lat * numLongitude + lon % numLongitude,
                            lat * numLongitude + lon - 1
                        });
                    }
                }
            }

            Mesh createdMesh = new Mesh(points, faces);
            createdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));

            return createdMesh;
        }

        /// <summary>
        /// Creates a mesh of a spherical shell with the given radius of circular cross-section and number of latitude and longitude gridlines.
        /// </summary>
        /// Mesh can use a regular spacing of latitude lines,
        /// or a cosine spacing to concentrate more latitude lines at the poles.
        public static Mesh CreateSphereMesh(double radius, int numLongitude, int numLatitude, bool useCosLatSpacing = false)
        {
            // A sphere is the ellipsoid with all three semi-axes equal to radius, so the pole
            // collapse and spacing options behave as described there.
            return CreateEllipsoidMesh(radius, radius, radius, numLongitude, numLatitude, useCosLatSpacing);
        }


        /// <summary>
        /// Creates a mesh of a prolate spheroid with the given radius in equatorial direction, radius in polar direction,
        /// and number of latitude and longitude gridlines.
        /// </summary>
        /// The mesh uses a regular spacing of latitude lines, or a cosine spacing to concentrate more latitude lines at
        /// the poles.
        public static Mesh CreateProlateSpheroidMesh(double ab, double c, int numLongitude, int numLatitude, bool useCosLatSpacing = false)
        {
            // Equal radii pass this check, so a sphere is accepted both here and by
            // CreateOblateSpheroidMesh.
            if (ab > c)
            {
                throw new System.ArgumentException("Equitorial radius larger than polar radius, not a prolate spheroid");
            }
            // ab serves as both the x and y semi-axes, so cross-sections normal to z are circles
            // and c is the semi-axis along z.
            return CreateEllipsoidMesh(ab, ab, c, numLongitude, numLatitude, useCosLatSpacing);
        }

        /// <summary>
        /// Creates a mesh of an oblate spheroid with the given radius in equatorial direction, radius in polar direction,
        /// and number of latitude and longitude gridlines.
        /// </summary>
        /// The mesh uses a regular spacing of latitude lines, or a cosine spacing to concentrate more latitude lines at
        /// the poles.
        public static Mesh CreateOblateSpheroidMesh(double ab, double c, int numLongitude, int numLatitude, bool useCosLatSpacing = false)
        {
            // This is the prolate check reversed: it throws only when the equatorial radius is
            // strictly smaller than c.
            if (ab < c)
            {
                throw new System.ArgumentException("Equitorial radius smaller than polar radius, not an oblate spheroid");
            }
            return CreateEllipsoidMesh(ab, ab, c, numLongitude, numLatitude, useCosLatSpacing);
        }


        /// <summary>
        /// Creates a square pyramid with a 1m square base
        /// </summary>
        /// The base has 1m dimensions and sits in the height 0, with dimensions x,y to 1,1. The
        /// apex is in the middle of the base and has height 1.
        public static Mesh CreatePyramidMesh()
        {
            // Make vertices
            List<Point3DVal> vertices = new List<Point3DVal>();
            // Base corners go in at index 2i + j, so 0 is (0,0,0), 1 is (0,1,0), 2 is (1,0,0) and
            // 3 is (1,1,0). The apex added next becomes index 4.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    vertices.Add(new Point3DVal(i, j, 0));
                }
            }

            vertices.Add(new Point3DVal(0.5, 0.5, 1));

            // Make quads
            List<IList<int>> faces = new List<IList<int>>();

            // base
            faces.Add(new List<int>(new int[] { 0, 1, 3, 2 }));

            // wling
            faces.Add(new List<int>(new int[] { 0, 4, 1 }));

            // fore
            faces.Add(new List<int>(new int[] { 1, 4, 3 }));

            // stbd
            faces.Add(new List<int>(new int[] { 3, 4, 2 }));

            // port
            faces.Add(new List<int>(new int[] { 2, 4, 0 }));

            // The mesh is one base quad plus four side triangles, each passing through apex 4. The
            // base order 0→1→3 has normal (0,0,-1) and the first side 0→4→1 has (-1,0,0.5), both
            // pointing away from the solid.
            Mesh createdMesh = new Mesh(vertices, faces);
            createdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));

            return createdMesh;
        }

        /// <summary>
        /// Creates a regular cylinder with a cross-section discretized with the given number of divisions
        /// </summary>
        /// The cross-section has 0.5m radius and the cylinder is 1m long.
        public static Mesh CreateCylinderMesh(int circumferenceDivisions)
        {
            // Make vertices
            List<Point3DVal> vertices = new List<Point3DVal>();
            // The axis runs along z from 0 to 1 through the origin, so the cross-section spans
            // -0.5 to 0.5 in x and y.
            double radius = 0.5;

            // Rim vertices are interleaved. Index 2i is on the z = 0 rim and 2i+1 lies directly
            // above it on z = 1, at angle 2πi/circumferenceDivisions.
            for(int i=0; i<circumferenceDivisions; i++)
            {
                double thetaRad = i * 2 * Math.PI / circumferenceDivisions;
                double x = Math.Cos(thetaRad) * radius;
                double y = Math.Sin(thetaRad) * radius;
                vertices.Add(new Point3DVal(x, y, 0));
                vertices.Add(new Point3DVal(x, y, 1));
            }

            // The two centre points take indices 2n and 2n+1, after all 2n rim vertices. They
            // serve as the hubs of the two end-cap triangle fans.
            int centralStationIndex = vertices.Count;
            vertices.Add(new Point3DVal(0, 0, 0));
            int centralPoflushIndex = vertices.Count;
            vertices.Add(new Point3DVal(0, 0, 1));

            // Make quads
            List<IList<int>> faces = new List<IList<int>>();

            for(int i=0; i<circumferenceDivisions; i++)
            {
                // The next rim position is taken modulo 2n, so the last segment wraps back to
                // vertices 0 and 1. With n = 4, i = 3 gives baseStation 6, basePoflush 0,
                // stationIndex 1 and poflushIndex 7.
                int baseStation = 2 * i;
                int basePoflush = (baseStation + 2) % (2 * circumferenceDivisions);
                int stationIndex = (baseStation + 3) % (2 * circumferenceDivisions);
                int poflushIndex = baseStation + 1;
                // Each segment adds a bottom cap triangle, a side quad and a top cap triangle, 3n
                // faces in all. For i = 0 the bottom triangle's normal points to -z, the top's to
                // +z, and the side quad's radially outward.
                faces.Add(new List<int>(new int[] { centralStationIndex, basePoflush, baseStation }));
                faces.Add(new List<int>(new int[] { baseStation, basePoflush, stationIndex, poflushIndex }));
                faces.Add(new List<int>(new int[] { centralPoflushIndex, poflushIndex, stationIndex }));
            }

            Mesh createdMesh = new Mesh(vertices, faces);
            createdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));

            return createdMesh;
        }

        #endregion

        #region Journee-Wigley and Wigley hullforms

        /// <summary>
        /// Describes one of four variants of the Journee Wigley hullform.
        /// </summary>
        ///  3.0 meters long, 0.1875 m draft, quadratic waterline coefficient 0.2.
        ///  - Type I, length/beam 10, with the additional lower section term
        ///  - Type II, length/beam 5, with the additional lower section term
        ///  - Type III, length/beam 10, without the additional lower section term
        ///  - Type IV, length/beam 5, without the additional lower section term
        public enum JourneeWigleyModel { I, II, III, IV };

        /// <summary>
        /// Describes one of two variants of the parametric Wigley hull.
        /// </summary>
        /// Parameters are length L, beam B, draft D, and depth H
        /// - Parabolic WL form:          half breadth Y = B/2 (1 - (2x/L)^2) (1 - (z/D)^2), Cb 4/9
        /// - Sinusoidal WL form:         half breadth Y = B/2 (1 - (z/D)^2) cos(PI x/L), Cb 0.4244
        public enum WigleyWaterlineType { Parabolic, Sine, Quadratic = Parabolic }

        /// <summary>
        /// Half breadth of a Journee Wigley hull at longitudinal position x and depth z below the waterline.
        /// </summary>
        private static double JourneeWigleyOffset(double length, double beam, double draft, double x, double z, double a2, double alpha)
        {
            // x is the longitudinal position measured from midships. z is depth below the
            // waterline, positive downward, which is why the builders pass the negated vertex z.
            if (x < -0.5 * length || x > 0.5 * length)
            {
                throw new ArgumentException("Offset not defined: x must be in range -length/2 to length/2");
            }
            if (z < 0)
            {
                throw new ArgumentException("Offset not defined: z must be greater or equal to zero");
            }
            // At the draft and beyond, the half breadth is 0. This is how the mesh builders put
            // their keel vertices, evaluated at depth exactly draft, on the centreplane.
            if (z < draft)
            {
                // With xi = 2x/length and zeta = z/draft, the result is
                // (beam/2)[(1-zeta²)(1-xi²)(1+a2·xi²) + lowerTerm]. At xi = 0, zeta = 0 it is
                // beam/2, and at the ends xi = ±1 both parts vanish.
                double xi = x / (length * 0.5);
                double zeta = z / draft;
                // The extra term alpha·zeta²(1-zeta⁸)(1-xi²)⁴ is zero at the waterline and at the
                // keel, so it reshapes only the section between them. At xi = 0, zeta = 0.5, alpha
                // = 1, a2 = 0.2 the bracket is 0.75 + 0.249 ≈ 0.999, almost the full half beam.
                double lowerTerm = alpha != 0
                    ? alpha * Math.Pow(zeta, 2) * (1 - Math.Pow(zeta, 8)) * Math.Pow(1 - Math.Pow(xi, 2), 4)
                    : 0;
                return ((1 - Math.Pow(zeta, 2)) * (1 - Math.Pow(xi, 2)) * (1 + a2 * Math.Pow(xi, 2)) + lowerTerm) * (beam * 0.5);
            }
            return 0;
        }

        /// <summary>
        /// Computes the gradient of the surface normal of a Journee Wigley hull at the given point with the given normal.
        /// </summary>
        public static Matrix3DVal JourneeWigleyGradientNormal(JourneeWigleyModel type, double length, Point3DVal p, Vector3DVal n)
        {
            // Type picks the length/beam ratio and alpha with the same switch as the Journee
            // Wigley mesh builders, so a point from their meshes is tested against the same shape.
            double lengthBeamRatio = 1;
            double a2 = 0.2;
            double alpha = 1;
            switch (type)
            {
                case JourneeWigleyModel.I:
                    lengthBeamRatio = 10;
                    alpha = 1;
                    break;
                case JourneeWigleyModel.II:
                    lengthBeamRatio = 5;
                    alpha = 1;
                    break;
                case JourneeWigleyModel.III:
                    lengthBeamRatio = 10;
                    alpha = 0;
                    break;
                case JourneeWigleyModel.IV:
                    lengthBeamRatio = 5;
                    alpha = 0;
                    break;
            }

            // Here length comes from the caller, but draft is still 0.1875. freeboard equals
            // draft, matching the deck height the Journee Wigley mesh builders use.
            double beam = length / lengthBeamRatio;
            double draft = 0.1875;
            double freeboard = draft;

            // Nondimensional coordinates
            double scaleX = 2 / length;
            double scaleY = 2 / beam;
            double scaleZ = -1 / draft;
            // Scaling gives nondimensional coordinates: xi = 2x/L and eta = 2y/B span -1 to 1.
            // zeta = -z/draft is 0 at the waterline and 1 at the keel, because z is negative below
            // the waterline.
            double xi = p.X * scaleX;
            double eta = p.Y * scaleY;
            double zeta = p.Z * scaleZ;

            // Surface function and its derivatives in nondimensional coordinates
            double f;
            // The surface is treated as F(xi, eta, zeta) = f(xi, zeta) - eta. So fEta is -1 and f
            // itself is the nondimensional half breadth.
            double fXi = 0;
            double fEta = 0;
            double fZeta = 0;
            double fXiXi = 0;
            double fXiZeta = 0;
            double fZetaZeta = 0;

            if (p.X < -0.5 * length || p.X > 0.5 * length)
            {
                throw new ArgumentException("Offset not defined: x must be in range -length/2 to length/2");
            }
            // A z of exactly -draft passes and lands at zeta = 1, where f is 0 in the
            // below-waterline branch, so the point must lie on the centreplane.
            if (p.Z < -draft)
            {
                throw new ArgumentException("Offset not defined: z below draft");
            }

            if (p.Z < 0)
            {
                // Below the waterline
                f = (1 - zeta * zeta) * (1 + (a2 - 1) * xi * xi - a2 * Math.Pow(xi, 4))
                    + alpha * (zeta * zeta - Math.Pow(zeta, 10)) * Math.Pow(1 - xi * xi, 4);
                // f above is the JourneeWigleyOffset bracket with (1-xi²)(1+a2·xi²) expanded to 1
                // + (a2-1)xi² - a2·xi⁴. The fXi, fZeta and second-derivative lines are its partial
                // derivatives, taken term by term.
                fXi = (1 - zeta * zeta) * (2 * (a2 - 1) * xi - 4 * a2 * xi * xi * xi)
                    - 8 * alpha * (zeta * zeta - Math.Pow(zeta, 10)) * Math.Pow(1 - xi * xi, 3) * xi;
                fEta = -1;
                fZeta = -2 * zeta * (1 + (a2 - 1) * xi * xi - a2 * Math.Pow(xi, 4))
                    + alpha * (2 * zeta - 10 * Math.Pow(zeta, 9)) * Math.Pow(1 - xi * xi, 4);
                fXiXi = (1 - zeta * zeta) * (2 * (a2 - 1) - 12 * a2 * xi * xi)
                    + 48 * alpha * (zeta * zeta - Math.Pow(zeta, 10)) * Math.Pow(1 - xi * xi, 2) * xi * xi
                    - 8 * alpha * (zeta * zeta - Math.Pow(zeta, 10)) * Math.Pow(1 - xi * xi, 3);
                fXiZeta = -2 * zeta * (2 * (a2 - 1) * xi - 4 * a2 * xi * xi * xi)
                    - 8 * alpha * (2 * zeta - 10 * Math.Pow(zeta, 9)) * Math.Pow(1 - xi * xi, 3) * xi;
                fZetaZeta = -2 - 2 * (a2 - 1) * xi * xi + 2 * a2 * Math.Pow(xi, 4)
                    + alpha * (2 - 90 * Math.Pow(zeta, 8)) * Math.Pow(1 - xi * xi, 4);
            }
            else if (p.Z < freeboard)
            {
                // Vertical sides above the waterline
                f = 1 + (a2 - 1) * xi * xi - a2 * Math.Pow(xi, 4);
                // Between the waterline and freeboard the waterline shape runs straight up, so f
                // has no zeta terms and every zeta derivative is 0.
                fXi = 2 * (a2 - 1) * xi - 4 * a2 * xi * xi * xi;
                fEta = -1;
                fZeta = 0;
                fXiXi = 2 * (a2 - 1) - 12 * a2 * xi * xi;
                fXiZeta = 0;
                fZetaZeta = 0;
            }
            else
            {
                // Only z exactly equal to freeboard counts as deck. The normal must match -UnitZ
                // within 1e-08, and the method then returns default(Matrix3DVal) without further
                // evaluation. Any larger z throws.
                if (p.Z == freeboard)
                {
                    // Flat deck
                    if (!Vector3DVal.AreEqual(n, -Vector3DVal.UnitZ, 1e-08))
                    {
                        throw new ArgumentException("Deck offset found unexpected normal");
                    }
                    return default(Matrix3DVal);
                }
                throw new ArgumentException("Offset not defined: z above freebaord");
            }

            double side = eta >= 0 ? 1 : -1;
            if (Math.Abs((eta - side * f) / length) > 0.001)
            {
                throw new ArgumentException("Evaluation point not on Wigley hull surface, check the mesh.");
            }

            // Derivatives in dimensional coordinates
            double dFdx = fXi * scaleX;
            // The chain rule returns to metres: each first derivative gains one scale factor and
            // each second derivative the product of two. dFdy also takes side, so the y gradient
            // has the same sense relative to the hull on both halves.
            double dFdy = fEta * scaleY * side;
            double dFdz = fZeta * scaleZ;
            double d2Fdx2 = fXiXi * scaleX * scaleX;
            double d2Fdxdz = fXiZeta * scaleX * scaleZ;
            double d2Fdz2 = fZetaZeta * scaleZ * scaleZ;

            // The mesh normal n must agree with the normal built from the first derivatives within
            // 0.05. This is far looser than the 1e-08 deck test.
            Vector3DVal expectedNormal = SurfaceUtility.Normal(dFdx, dFdy, dFdz);
            if (!Vector3DVal.AreEqual(n, expectedNormal, 0.05))
            {
                throw new ArgumentException("Evaluation point normal does not match expected value, check the mesh.");
            }

            // F is linear in y, so every second derivative involving y is zero. Only the xx, xz
            // and zz terms are passed as nonzero values.
            return SurfaceUtility.GradientNormal(dFdx, dFdy, dFdz, d2Fdx2, 0, d2Fdxdz, 0, 0, d2Fdz2);
        }

        /// <summary>
        /// Creates separate port shell, starboard shell and deck meshes of a Journee Wigley hullform.
        /// </summary>
        public static Mesh[] CreateJourneeWigleyHullformMeshes(JourneeWigleyModel type, int nDivisions)
        {
            // Length is fixed at 3 and draft at 0.1875. Type selects length/beam 10 or 5 (beam 0.3
            // or 0.6) and alpha 1 or 0.
            double length = 3;
            double lengthBeamRatio = 1;
            double a2 = 0.2;
            double alpha = 1;
            switch (type)
            {
                case JourneeWigleyModel.I:
                    lengthBeamRatio = 10;
                    alpha = 1;
                    break;
                case JourneeWigleyModel.II:
                    lengthBeamRatio = 5;
                    alpha = 1;
                    break;
                case JourneeWigleyModel.III:
                    lengthBeamRatio = 10;
                    alpha = 0;
                    break;
                case JourneeWigleyModel.IV:
                    lengthBeamRatio = 5;
                    alpha = 0;
                    break;
            }

            double beam = length / lengthBeamRatio;
            double draft = 0.1875;
            double x, y, z, dx, dz, deckHeight;
            List<Point3DVal> portVertices = new List<Point3DVal>();
            List<Point3DVal> stbdVertices = new List<Point3DVal>();
            List<Point3DVal> deckVertices = new List<Point3DVal>();
            List<IList<int>> portFaces = new List<IList<int>>();
            List<IList<int>> stbdFaces = new List<IList<int>>();
            List<IList<int>> deckFaces = new List<IList<int>>();

            // Stations are dx = length/(2n) apart along x and waterlines dz = draft/(n-2) apart in
            // z, so nDivisions must exceed 2 for dz to be finite. The n - 1 waterlines then run
            // from -draft up to 0.
            dx = length / (2 * nDivisions);
            dz = draft / (nDivisions - 2d);
            deckHeight = draft;
            // The deck points after each waterline loop reuse the last offset computed, the
            // waterline half breadth at z = 0. y is therefore kept outside the loops.
            y = 0;

            // Forward half of the port side
            for (int station = 0; station < nDivisions + 1; station++)
            {
                // Station s sits at x = length/2 - s·dx, from the forward end at s = 0 to midships
                // at s = n.
                x = 0.5 * length - dx * station;
                for (int waterline = 0; waterline < nDivisions - 1; waterline++)
                {
                    // Waterline w is at z = -dz(n-2-w): w = 0 is the keel at -draft and w = n-2
                    // the waterline at 0. The offset receives -z, a depth measured positive
                    // downward, and returns 0 at the keel.
                    z = -dz * (nDivisions - 2 - waterline);
                    y = JourneeWigleyOffset(length, beam, draft, x, -z, a2, alpha);
                    portVertices.Add(new Point3DVal(x, y, z));
                }
                // Two points carry the waterline breadth straight up, one 0.1·y below the deck and
                // one at the deck edge, giving n + 1 vertices per station. For this hull the deck
                // height equals draft.
                z = deckHeight;
                portVertices.Add(new Point3DVal(x, y, z - 0.1 * y));
                portVertices.Add(new Point3DVal(x, y, z));
            }

            // Mirror to the aft half
            for (int station = nDivisions - 1; station > -1; station--)
            {
                // Stations n-1 down to 0 are copied with x negated and appended, so station n+1
                // mirrors station n-1. The list stays ordered by x = length/2 - s·dx for s = 0 to
                // 2n, with midships appearing once.
                int stationStart = station * (nDivisions + 1);
                for (int vertex = 0; vertex < nDivisions + 1; vertex++)
                {
                    Point3DVal source = portVertices[stationStart + vertex];
                    portVertices.Add(new Point3DVal(-source.X, source.Y, source.Z));
                }
            }

            // Mirror to the starboard side
            stbdVertices = new List<Point3DVal>(portVertices.Count);
            // Starboard copies each port vertex with y negated at the same index, so the same
            // index pattern builds both shell meshes.
            for (int vertex = 0; vertex < portVertices.Count; vertex++)
            {
                stbdVertices.Add(new Point3DVal(portVertices[vertex].X, -portVertices[vertex].Y, portVertices[vertex].Z));
            }

            // Deck edge vertices
            for (int station = 0; station < nDivisions * 2 + 1; station++)
            {
                // (s+1)(n+1) - 1 is the last vertex of station s, the deck edge. Each station
                // gives four deck vertices across the beam: port edge, port edge at 0.9·y,
                // starboard edge at 0.9·y (still negative y), and starboard edge.
                int deckEdge = (station + 1) * (nDivisions + 1) - 1;
                Point3DVal portEdge = portVertices[deckEdge];
                Point3DVal stbdEdge = stbdVertices[deckEdge];
                deckVertices.Add(portEdge);
                deckVertices.Add(new Point3DVal(portEdge.X, portEdge.Y * 0.9, portEdge.Z));
                deckVertices.Add(new Point3DVal(stbdEdge.X, stbdEdge.Y * 0.9, stbdEdge.Z));
                deckVertices.Add(stbdEdge);
            }

            // Shell quads
            for (int station = 0; station < 2 * nDivisions; station++)
            {
                // Builds the quad (s,v),(s,v+1),(s+1,v+1),(s+1,v) between neighbouring stations, n
                // per interval and 2n² per side. Starboard reverses the corner order because
                // mirroring in y flips orientation. For n = 4 each side has 45 vertices and 32
                // quads.
                int stationStart = station * (nDivisions + 1);
                for (int vertex = 0; vertex < nDivisions; vertex++)
                {
                    int aftLower = stationStart + vertex + nDivisions + 1;
                    int aftUpper = stationStart + vertex + nDivisions + 2;
                    int foreUpper = stationStart + vertex + 1;
                    int foreLower = stationStart + vertex;
                    portFaces.Add(new List<int>(new int[] { aftLower, aftUpper, foreUpper, foreLower }));
                    stbdFaces.Add(new List<int>(new int[] { foreLower, foreUpper, aftUpper, aftLower }));
                }
            }

            // Deck quads
            for (int station = 0; station < nDivisions * 2; station++)
            {
                // Each station owns four deck vertices, so +4 reaches the same position on the
                // next station. Three quads per interval span port edge to starboard edge, 6n in
                // total.
                int stationStart = station * 4;
                for (int vertex = 0; vertex < 3; vertex++)
                {
                    int aftLower = stationStart + vertex + 4;
                    int aftUpper = stationStart + vertex + 5;
                    int foreUpper = stationStart + vertex + 1;
                    int foreLower = stationStart + vertex;
                    deckFaces.Add(new List<int>(new int[] { aftLower, aftUpper, foreUpper, foreLower }));
                }
            }

            // The three meshes share coordinates along the keel, the end stations and the deck
            // edges, but not vertex indices, since each has its own vertex list.
            Mesh portMesh = new Mesh(portVertices, portFaces);
            portMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));
            Mesh stbdMesh = new Mesh(stbdVertices, stbdFaces);
            stbdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));
            Mesh deckMesh = new Mesh(deckVertices, deckFaces);
            // Only the deck mesh is tagged Deck. The array holds port, starboard and deck in that
            // order.
            deckMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Deck));

            return new Mesh[] { portMesh, stbdMesh, deckMesh };
        }

        /// <summary>
        /// Creates a single closed mesh of a Journee Wigley hullform including the deck.
        /// </summary>
        public static Mesh CreateJourneeWigleyHullformMesh(JourneeWigleyModel type, int nDivisions)
        {
            double length = 3;
            double lengthBeamRatio = 1;
            double a2 = 0.2;
            double alpha = 1;
            switch (type)
            {
                case JourneeWigleyModel.I:
                    lengthBeamRatio = 10;
                    alpha = 1;
                    break;
                case JourneeWigleyModel.II:
                    lengthBeamRatio = 5;
                    alpha = 1;
                    break;
                case JourneeWigleyModel.III:
                    lengthBeamRatio = 10;
                    alpha = 0;
                    break;
                case JourneeWigleyModel.IV:
                    lengthBeamRatio = 5;
                    alpha = 0;
                    break;
            }

            double beam = length / lengthBeamRatio;
            double draft = 0.1875;
            double x, y, z, dx, dz, deckHeight;
            List<Point3DVal> vertices = new List<Point3DVal>();

            dx = length / (2 * nDivisions);
            dz = draft / (nDivisions - 2d);
            deckHeight = draft;
            y = 0;

            // Forward half of the port side, including the deck edge
            for (int station = 0; station < nDivisions + 1; station++)
            {
                x = 0.5 * length - dx * station;
                for (int waterline = 0; waterline < nDivisions - 1; waterline++)
                {
                    z = -dz * (nDivisions - 2 - waterline);
                    y = JourneeWigleyOffset(length, beam, draft, x, -z, a2, alpha);
                    vertices.Add(new Point3DVal(x, y, z));
                }
                z = deckHeight;
                // Besides the raised side point and deck edge, each station also gets an inner
                // deck point at 0.9·y, making n + 2 vertices per station. BuildClosedHullform
                // depends on exactly this layout.
                vertices.Add(new Point3DVal(x, y, z - 0.1 * y));
                vertices.Add(new Point3DVal(x, y, z));
                vertices.Add(new Point3DVal(x, 0.9 * y, z));
            }

            // BuildClosedHullform appends the mirrored vertices to this same list, so vertices
            // holds the whole hull by the time it reaches the Mesh constructor.
            List<IList<int>> faces = BuildClosedHullform(vertices, nDivisions);

            Mesh createdMesh = new Mesh(vertices, faces);
            createdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));

            return createdMesh;
        }

        /// <summary>
        /// Creates a single closed mesh of a Wigley hullform including the deck.
        /// </summary>
        public static Mesh CreateWigleyHullformMesh(WigleyWaterlineType type, double length, double beam, double draft, double depth, int nDivisions)
        {
            double x, y, z, dx, dz, deckHeight;
            List<Point3DVal> vertices = new List<Point3DVal>();

            dx = length / (2 * nDivisions);
            dz = draft / (nDivisions - 2d);
            // depth is measured from the keel at -draft, so the deck sits depth - draft above the
            // waterline at z = 0.
            deckHeight = depth - draft;
            y = 0;

            // Forward half of the port side, including the deck edge
            for (int station = 0; station < nDivisions + 1; station++)
            {
                x = 0.5 * length - dx * station;
                for (int waterline = 0; waterline < nDivisions - 1; waterline++)
                {
                    z = -dz * (nDivisions - 2 - waterline);
                    // Apart from the offset function and the deck height, the station layout
                    // matches CreateJourneeWigleyHullformMesh, n + 2 vertices per station.
                    y = WigleyOffset(type, length, beam, draft, x, -z);
                    vertices.Add(new Point3DVal(x, y, z));
                }
                z = deckHeight;
                vertices.Add(new Point3DVal(x, y, z - 0.1 * y));
                vertices.Add(new Point3DVal(x, y, z));
                vertices.Add(new Point3DVal(x, 0.9 * y, z));
            }

            List<IList<int>> faces = BuildClosedHullform(vertices, nDivisions);

            Mesh createdMesh = new Mesh(vertices, faces);
            createdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));

            return createdMesh;
        }

        /// <summary>
        /// Completes the vertices of a closed hullform from the forward half of the port side
        /// and creates its faces.
        /// </summary>
        private static List<IList<int>> BuildClosedHullform(List<Point3DVal> vertices, int nDivisions)
        {
            // Expects vertices to hold exactly n + 1 forward stations of stationSize = n + 2
            // points each: keel, n - 2 further waterlines, raised side point, deck edge and inner
            // deck point. Vertex v of station s sits at s·stationSize + v in the port block.
            int stationSize = nDivisions + 2;

            // Mirror to the aft half
            for (int station = nDivisions - 1; station > -1; station--)
            {
                // Mirrors aft the same way as the separate-mesh builders, giving 2n + 1 port
                // stations with midships kept once.
                int stationStart = station * stationSize;
                for (int vertex = 0; vertex < stationSize; vertex++)
                {
                    Point3DVal source = vertices[stationStart + vertex];
                    vertices.Add(new Point3DVal(-source.X, source.Y, source.Z));
                }
            }

            // Mirror to the starboard side, skipping the end stations and the keel
            for (int station = 1; station < 2 * nDivisions; station++)
            {
                // End stations and keel vertices lie on or, for the sine form at the ends, within
                // rounding of y = 0, so starboard reuses their port indices. Only stations 1 to
                // 2n-1, vertices 1 to n+1, are copied. Each starboard row holds n + 1 points,
                // entry k mirroring port vertex k + 1.
                int stationStart = station * stationSize;
                for (int vertex = 1; vertex < stationSize; vertex++)
                {
                    Point3DVal source = vertices[stationStart + vertex];
                    vertices.Add(new Point3DVal(source.X, -source.Y, source.Z));
                }
            }

            List<IList<int>> faces = new List<IList<int>>();
            int first, second, third, fourth;

            // Port side quads
            for (int station = 0; station < 2 * nDivisions; station++)
            {
                // Uses the separate-builder quad pattern, but with n + 1 quads per interval. The
                // last of these, between deck edge and inner deck point, is the port strip of
                // deck, for 2n(n+1) port quads in total.
                int stationStart = station * stationSize;
                for (int vertex = 0; vertex < nDivisions + 1; vertex++)
                {
                    first = stationStart + vertex + nDivisions + 2;
                    second = stationStart + vertex + nDivisions + 3;
                    third = stationStart + vertex + 1;
                    fourth = stationStart + vertex;
                    faces.Add(new List<int>(new int[] { first, second, third, fourth }));
                }
            }

            // Starboard side, first station interval
            int stbdStart = stationSize * (2 * nDivisions + 1);
            // stbdStart = (2n+1)(n+2) is the first starboard vertex, and the starboard row for
            // station s begins at stbdStart + (s-1)(n+1). This quad borrows station 0 from the
            // port block, joining its keel and vertex 1 to starboard row 1 and station 1's keel at
            // index n + 2.
            first = 0;
            second = 1;
            third = stbdStart;
            fourth = nDivisions + 2;
            faces.Add(new List<int>(new int[] { first, second, third, fourth }));
            for (int vertex = 0; vertex < nDivisions; vertex++)
            {
                first = vertex + 1;
                second = vertex + 2;
                third = stbdStart + vertex + 1;
                fourth = stbdStart + vertex;
                faces.Add(new List<int>(new int[] { first, second, third, fourth }));
            }
            // After the loop, second is n + 1 and third is the last point of starboard row 1. The
            // triangle covers the central deck between station 0's single inner deck point and the
            // inner deck points on both sides of station 1; index 2n + 3 is vertex n + 1 of
            // station 1.
            first = third;
            third = 2 * nDivisions + 3;
            faces.Add(new List<int>(new int[] { first, second, third }));

            // Starboard side, intermediate station intervals
            for (int station = 1; station < 2 * nDivisions - 1; station++)
            {
                // rowStart is the starboard row of station s + 1, so rowStart - (n + 1) is the row
                // of station s. The opening quad ties both rows to the shared port keel vertices
                // at s·stationSize and (s+1)·stationSize.
                int rowStart = stbdStart + station * (nDivisions + 1);
                first = station * stationSize;
                second = rowStart - (nDivisions + 1);
                third = rowStart;
                fourth = (station + 1) * stationSize;
                faces.Add(new List<int>(new int[] { first, second, third, fourth }));
                for (int vertex = 0; vertex < nDivisions; vertex++)
                {
                    first = rowStart - nDivisions - 1 + vertex;
                    second = rowStart - nDivisions + vertex;
                    third = rowStart + vertex + 1;
                    fourth = rowStart + vertex;
                    faces.Add(new List<int>(new int[] { first, second, third, fourth }));
                }
                // The closing quad spans the central deck. It runs from the starboard inner deck
                // points of stations s+1 and s to the port inner deck points of stations s and
                // s+1, at (s+1)·stationSize - 1 and (s+2)·stationSize - 1.
                first = third;
                third = (station + 1) * stationSize - 1;
                fourth = (station + 2) * stationSize - 1;
                faces.Add(new List<int>(new int[] { first, second, third, fourth }));
            }

            // Starboard side, last station interval
            int lastStationStart = 2 * nDivisions * stationSize;
            // The starboard row of station 2n - 1 is the final n + 1 vertices of the list.
            // lastStationStart is port station 2n, the aft end, which like station 0 is shared by
            // both sides.
            int lastStbdStart = vertices.Count - (nDivisions + 1);
            first = lastStationStart - stationSize;
            second = lastStbdStart;
            third = lastStationStart + 1;
            fourth = lastStationStart;
            faces.Add(new List<int>(new int[] { first, second, third, fourth }));
            for (int vertex = 1; vertex < nDivisions + 1; vertex++)
            {
                first = lastStbdStart + vertex - 1;
                second = lastStbdStart + vertex;
                third = lastStationStart + vertex + 1;
                fourth = lastStationStart + vertex;
                faces.Add(new List<int>(new int[] { first, second, third, fourth }));
            }
            // The closing triangle joins station 2n's inner deck point with the starboard and port
            // inner deck points of station 2n - 1. For nDivisions = 4 the hull ends with 89
            // vertices and 88 faces, 2n(2n + 3) faces in general.
            first = third;
            third = lastStationStart - 1;
            faces.Add(new List<int>(new int[] { first, second, third }));

            return faces;
        }

        /// <summary>
        /// Creates separate port shell, starboard shell and deck meshes of a Wigley hullform.
        /// </summary>
        public static Mesh[] CreateWigleyHullformMeshes(WigleyWaterlineType type, double length, double beam, double draft, double depth, int nDivisions)
        {
            double x, y, z, dx, dz, deckHeight;
            List<Point3DVal> portVertices = new List<Point3DVal>();
            List<Point3DVal> stbdVertices = new List<Point3DVal>();
            List<Point3DVal> deckVertices = new List<Point3DVal>();
            List<IList<int>> portFaces = new List<IList<int>>();
            List<IList<int>> stbdFaces = new List<IList<int>>();
            List<IList<int>> deckFaces = new List<IList<int>>();

            // Uses the same layout as CreateJourneeWigleyHullformMeshes: n + 1 vertices per
            // station, starboard mirrored at the same indices, and four deck vertices per station.
            // The offset comes from WigleyOffset and the deck sits at depth - draft.
            dx = length / (2 * nDivisions);
            dz = draft / (nDivisions - 2d);
            deckHeight = depth - draft;
            y = 0;

            // Forward half of the port side
            for (int station = 0; station < nDivisions + 1; station++)
            {
                x = 0.5 * length - dx * station;
                for (int waterline = 0; waterline < nDivisions - 1; waterline++)
                {
                    z = -dz * (nDivisions - 2 - waterline);
                    y = WigleyOffset(type, length, beam, draft, x, -z);
                    portVertices.Add(new Point3DVal(x, y, z));
                }
                z = deckHeight;
                // The raised side point and deck edge repeat the waterline breadth y from the last
                // waterline, as in the Journee Wigley builder.
                portVertices.Add(new Point3DVal(x, y, z - 0.1 * y));
                portVertices.Add(new Point3DVal(x, y, z));
            }

            // Mirror to the aft half
            for (int station = nDivisions - 1; station > -1; station--)
            {
                int stationStart = station * (nDivisions + 1);
                for (int vertex = 0; vertex < nDivisions + 1; vertex++)
                {
                    Point3DVal source = portVertices[stationStart + vertex];
                    portVertices.Add(new Point3DVal(-source.X, source.Y, source.Z));
                }
            }

            // Mirror to the starboard side
            stbdVertices = new List<Point3DVal>(portVertices.Count);
            for (int vertex = 0; vertex < portVertices.Count; vertex++)
            {
                stbdVertices.Add(new Point3DVal(portVertices[vertex].X, -portVertices[vertex].Y, portVertices[vertex].Z));
            }

            // Deck edge vertices
            for (int station = 0; station < nDivisions * 2 + 1; station++)
            {
                int deckEdge = (station + 1) * (nDivisions + 1) - 1;
                Point3DVal portEdge = portVertices[deckEdge];
                Point3DVal stbdEdge = stbdVertices[deckEdge];
                deckVertices.Add(portEdge);
                deckVertices.Add(new Point3DVal(portEdge.X, portEdge.Y * 0.9, portEdge.Z));
                deckVertices.Add(new Point3DVal(stbdEdge.X, stbdEdge.Y * 0.9, stbdEdge.Z));
                deckVertices.Add(stbdEdge);
            }

            // Shell quads
            for (int station = 0; station < 2 * nDivisions; station++)
            {
                int stationStart = station * (nDivisions + 1);
                for (int vertex = 0; vertex < nDivisions; vertex++)
                {
                    int aftLower = stationStart + vertex + nDivisions + 1;
                    int aftUpper = stationStart + vertex + nDivisions + 2;
                    int foreUpper = stationStart + vertex + 1;
                    int foreLower = stationStart + vertex;
                    portFaces.Add(new List<int>(new int[] { aftLower, aftUpper, foreUpper, foreLower }));
                    stbdFaces.Add(new List<int>(new int[] { foreLower, foreUpper, aftUpper, aftLower }));
                }
            }

            // Deck quads
            for (int station = 0; station < nDivisions * 2; station++)
            {
                int stationStart = station * 4;
                for (int vertex = 0; vertex < 3; vertex++)
                {
                    int aftLower = stationStart + vertex + 4;
                    int aftUpper = stationStart + vertex + 5;
                    int foreUpper = stationStart + vertex + 1;
                    int foreLower = stationStart + vertex;
                    deckFaces.Add(new List<int>(new int[] { aftLower, aftUpper, foreUpper, foreLower }));
                }
            }

            // Port and starboard shells are tagged Shell and the deck Deck, returned in the same
            // array order as the Journee Wigley variant.
            Mesh portMesh = new Mesh(portVertices, portFaces);
            portMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));
            Mesh stbdMesh = new Mesh(stbdVertices, stbdFaces);
            stbdMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Shell));
            Mesh deckMesh = new Mesh(deckVertices, deckFaces);
            deckMesh.AddAttribute(new HullFaceAttribute(HullFaceType.Deck));

            return new Mesh[] { portMesh, stbdMesh, deckMesh };
        }

        /// <summary>
        /// Gives the displaced volume and form coefficients of a Wigley hullform.
        /// </summary>
        public static void WigleyHullformProperties(WigleyWaterlineType type, double length, double beam, double draft, out double volume, out double cm, out double cb, out double cp)
        {
            // Values come from closed-form coefficients, not from a mesh. Both waterline types
            // share the section shape 1 - (z/D)², whose area is 2/3 of the bounding rectangle, so
            // cm is the same for both.
            double blockVolume = length * beam * draft;
            double midshipRectangle = beam * draft;
            cm = 2d / 3d;
            double midshipArea = cm * midshipRectangle;

            switch (type)
            {
                // Quadratic is an alias of Parabolic, so both fall to the default 4/9.
                case WigleyWaterlineType.Sine:
                    cb = 0.424413182;
                    break;
                default:
                    cb = 4d / 9d;
                    break;
            }

            // cp reduces to cb/cm: 2/3 for the parabolic form and about 0.637 for the sine form.
            // For length 3, beam 0.3 and draft 0.1875 the parabolic volume is 0.16875 · 4/9 =
            // 0.075.
            volume = cb * blockVolume;
            cp = volume / (midshipArea * length);
        }

        private static double WigleyOffset(WigleyWaterlineType type, double length, double beam, double draft, double x, double z)
        {
            switch (type)
            {
                case WigleyWaterlineType.Sine:
                    // Sine goes to the cosine formula. Parabolic, its alias Quadratic and any
                    // other value use the parabolic one.
                    return WigleyHullform2Offset(length, beam, draft, x, z);
                default:
                    return WigleyHullform1Offset(length, beam, draft, x, z);
            }
        }

        /// <summary>
        /// Half breadth of the parabolic waterline Wigley hull.
        /// </summary>
        private static double WigleyHullform1Offset(double length, double beam, double draft, double x, double z)
        {
            if (x < -0.5 * length || x > 0.5 * length)
            {
                throw new ArgumentException("Offset not defined: x must be in range -length/2 to length/2");
            }
            if (z < 0)
            {
                throw new ArgumentException("Offset not defined: z must be greater or equal to zero");
            }
            // z is depth below the waterline. At 2x/L = 0.5 and z = draft/2 the half breadth is
            // 0.5·beam·0.75·0.75 = 0.28125·beam, and from z = draft down it is 0.
            if (z < draft)
            {
                return 0.5 * beam * (1 - Math.Pow(2 * x / length, 2)) * (1 - Math.Pow(z / draft, 2));
            }
            return 0;
        }

        /// <summary>
        /// Half breadth of the sinusoidal waterline Wigley hull.
        /// </summary>
        private static double WigleyHullform2Offset(double length, double beam, double draft, double x, double z)
        {
            if (x < -0.5 * length || x > 0.5 * length)
            {
                throw new ArgumentException("Offset not defined: x must be in range -length/2 to length/2");
            }
            if (z < 0)
            {
                throw new ArgumentException("Offset not defined: z must be greater or equal to zero");
            }
            if (z < draft)
            {
                // cos(PI·x/L) is 1 amidships and reaches 0 at x = ±L/2 only to within
                // floating-point rounding. At x = L/4 the waterline half breadth is about
                // 0.707·beam/2.
                return 0.5 * beam * (1 - Math.Pow(z / draft, 2)) * Math.Cos(x * Math.PI / length);
            }
            return 0;
        }

        #endregion
    }
}

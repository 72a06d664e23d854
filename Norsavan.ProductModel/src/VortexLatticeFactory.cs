using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// This class provides static member functions to create elementary vortex lattices, such as a straight or
    /// swept wing, as well as lattices of arbitrary planform.
    /// </summary>
    public static class VortexLatticeFactory
    {
        #region Creation of Specialized Vortex Lattices

        /// <summary>
        /// Create a wing vortex lattice model using a simple horseshoe vortex model with a preferred
        /// spanwise orientation.
        /// </summary>
        /// <remarks>
        /// The wing is created with the root leading edge at the origin, extending towards negative x.
        /// </remarks>
        /// <param name="semiSpan">The span of the wing is 2 times the semispan.</param>
        /// <param name="nspan">The number of elements to use along the span.</param>
        /// <param name="chord">The maximum chord length of the wing.</param>
        /// <param name="nchord">
        /// The number of elements to use along the chord. Together with the semi-span, this determines the total number
        /// of elements in the lattice, and hence the complexity of the linear solve used to evaluate the lattice.
        /// </param>
        /// <param name="tipChord">The chord length at the wing tip.</param>
        /// <param name="leSweep">Leading edge sweep angle, in radians.</param>
        /// <param name="dihedral">Dihedral angle, in radians.</param>
        /// <param name="useSymmetry">Indicates whether to the model to be left-right symmetric across the XZ plane.</param>
        /// <param name="span">The total span of the wing.</param>
        /// <param name="area">The total area of the wing.</param>
        /// <param name="aspectRatio">
        /// The wing aspect ratio (span squared over the total area).
        /// </param>
        /// <returns>
        /// A vortex lattice simulating the wing. With useSymmetry set, only the half with y >= 0 is modeled
        /// and the lattice has its HasXZPlaneSymmetry property set to true.
        /// </returns>
        public static VortexLattice CreateWing( double semiSpan, int nspan, double chord, int nchord, double tipChord,
            double leSweep, double dihedral, bool useSymmetry, out double span, out double area, out double aspectRatio )
        {
            span = 2 * semiSpan;
            // The area is a trapezoid for each half. For example, chord 2, tipChord 1 and semiSpan
            // 5 give 7.5 per half, area 15, span 10 and aspect ratio 100/15, about 6.67.
            double planArea = 0.5 * (chord + tipChord) * semiSpan;
            area = 2 * planArea;
            aspectRatio = (span * span) / area;
            Vector3DVal downstream = new Vector3DVal(-1.0, 0.0, 0.0);
            // Without symmetry the spanwise index runs from -nspan to nspan, giving 2*nspan
            // panels. With symmetry only the half with y >= 0 is built.
            int nspan1 = useSymmetry ? nspan : 2 * nspan;

            // Create a 2d array of point locations
            Point3DVal[,] puv = new Point3DVal[nchord + 1, nspan1 + 1];

            // Create an array to hold the wake vertices, the control points, and the normal vectors
            List<Point3DVal> wakeLocations = new List<Point3DVal>();

            // Lay out the vectors in the patch.
            for (int i = 0; i < nchord + 1; i++)
            {
                // u is the chordwise fraction, from 0 at the leading edge to 1 at the trailing
                // edge. Each panel spans chord/nchord.
                double u = (double)i / (double)nchord;
                int j = 0;
                for (int k = useSymmetry ? 0 : -nspan; k < nspan + 1; k++)
                {
                    double v = (double)k / (double)nspan;
                    double omv = 1.0 - System.Math.Abs(v);

                    // The chord tapers linearly with |v|, so it equals chord at the root and
                    // tipChord at the tip.
                    double chordV = chord * omv + tipChord * System.Math.Abs(v);
                    double yp = v * semiSpan;
                    // Sweep moves each station aft, toward negative x, by |y|*tan(leSweep). The
                    // chordwise position is then laid out along the local chord.
                    double xp = -System.Math.Abs(yp) * System.Math.Tan(leSweep) - chordV * u;
                    // Dihedral is applied after sweep. y shrinks by cos(dihedral) and z rises with
                    // |y|, so both halves tilt upward together.
                    yp = yp * System.Math.Cos(dihedral);
                    double zp = System.Math.Abs(yp) * System.Math.Sin(dihedral);
                    puv[i, j] = new Point3DVal(xp, yp, zp);
                    if (i < nchord)
                    {
                        // Add a wake vertex in advance of each quarter chord leading edge point
                        wakeLocations.Add(new Point3DVal(xp - 0.25 * chordV / nchord, yp, zp));
                    }
                    j++;
                }
            }

            // Only the quarter-chord bound-vortex points become lattice vertices. The puv grid is
            // used only for control points.
            VortexLattice vL = new VortexLattice(wakeLocations);
            Point3DVal cm = new Point3DVal();

            // Now go back and add the x-direction wake segments and compute the corresponding control points
            for (int i = 0; i < nchord; i++)
            {
                int ip1 = i + 1;
                for (int j = 0; j < nspan1; j++)
                {
                    int jp1 = j + 1;
                    // This is the row-major index into wakeLocations. For example, with nspan1 = 4
                    // each row holds 5 points, so panel (i=1, j=2) uses vertices 7 and 8.
                    int index1 = i * (nspan1 + 1) + j;
                    int index2 = index1 + 1;
                    // The control point lies at 75% of the panel chord
                    double xp = 0.125 * (puv[i, j].X + puv[i, jp1].X) + 0.375 * (puv[ip1, j].X + puv[ip1, jp1].X);
                    double yp = 0.5 * (puv[i, j].Y + puv[i, jp1].Y);
                    double zp = 0.5 * (puv[i, j].Z + puv[i, jp1].Z);
                    cm = new Point3DVal(xp, yp, zp);
                    // Passing index2 before index1 sets the direction of the bound segment, and
                    // with it the sign of the control normal and the circulation.
                    vL.AddHorseshoeVortex(index2, index1, downstream, cm);
                }
            }
            // This is set after every loop is added, and InfluenceAtPosition reads the flag at
            // call time.
            vL.HasXZPlaneSymmetry = useSymmetry;
            return vL;

        }

        #endregion


        #region Cambered Wings


        /// <summary>
        /// Create a wing vortex lattice model using a simple horseshoe vortex model with a preferred
        /// spanwise orientation, and a nonzero camber ratio. The geometry uses a circular-arc camber
        /// line for the chordwise direction.
        /// </summary>
        /// <remarks>
        /// The wing is created with the root leading edge at the origin, extending towards negative x.
        /// An optional camber is possible, using a circular arc camber line.
        /// </remarks>
        /// <param name="semiSpan">The span of the wing is 2 times the semispan.</param>
        /// <param name="nspan">The number of elements to use along the span.</param>
        /// <param name="chord">The maximum chord length of the wing.</param>
        /// <param name="nchord">
        /// The number of elements to use along the chord. Together with the semi-span, this determines the total number
        /// of elements in the lattice, and hence the complexity of the linear solve used to evaluate the lattice.
        /// </param>
        /// <param name="tipChord">The chord length at the wing tip.</param>
        /// <param name="camberRatio">
        /// The camber ratio used for the wing geometry. The maximum camber height is the root chord times
        /// this ratio. This method does not attempt to correct for the purpose of maintaining a zero lift
        /// coefficient at a zero angle of attack.
        /// </param>
        /// <param name="leSweep">Leading edge sweep angle, in radians.</param>
        /// <param name="dihedral">Dihedral angle, in radians.</param>
        /// <param name="useSymmetry">Indicates whether to the model to be left-right symmetric across the XZ plane.</param>
        /// <param name="span">The total span of the wing.</param>
        /// <param name="area">The total area of the wing.</param>
        /// <param name="aspectRatio">
        /// The wing aspect ratio (span squared over the total area).
        /// </param>
        /// <returns>
        /// A vortex lattice simulating the wing. With useSymmetry set, only the half with y >= 0 is modeled
        /// and the lattice has its HasXZPlaneSymmetry property set to true.
        /// </returns>
        public static VortexLattice CreateCamberedWing( 
            double semiSpan, int nspan, double chord, int nchord, double tipChord, double camberRatio,
            double leSweep, double dihedral, bool useSymmetry, out double span, out double area, out double aspectRatio )
        {
            // Apply the same logic as CreateWing to determine planform, area, AR
            span = 2 * semiSpan;
            double planArea = 0.5 * (chord + tipChord) * semiSpan;
            area = 2 * planArea;
            aspectRatio = (span * span) / area;
            Vector3DVal downstream = new Vector3DVal(-1.0, 0.0, 0.0);
            int nspan1 = useSymmetry ? nspan : 2 * nspan;

            // Camber calculations
            double phiStart = 2.0 * System.Math.Atan(2.0 * camberRatio);
            double maxCamberAmtCr = chord * camberRatio;
            double rCamber = maxCamberAmtCr / (1.0 - System.Math.Cos(phiStart)); // Radius of the circular arc, used in control point plcmt.


            // Create a 2d array of point locations
            Point3DVal[,] puv = new Point3DVal[nchord + 1, nspan1 + 1];

            // Create an array to hold the wake vertices, the control points, and the normal vectors
            List<Point3DVal> wakeLocations = new List<Point3DVal>();

            // Lay out the vectors in the patch.
            for (int i = 0; i < nchord + 1; i++)    // v loop starts at the leading edge and proceeds downstream
            {
                double v = (double)i / (double)nchord;
                int j = 0;
                for (int k = useSymmetry ? 0 : -nspan; k < nspan + 1; k++)  // u loop proceeds spanwise
                {
                    double u = (double)k / (double)nspan;
                    double pm1 = 1.0 - System.Math.Abs(u);

                    double local_chord = chord * pm1 + tipChord * System.Math.Abs(u);
                    double yp = u * semiSpan;
                    double xp = -System.Math.Abs(yp) * System.Math.Tan(leSweep) - local_chord * v;
                    yp = yp * System.Math.Cos(dihedral);
                    double zp = System.Math.Abs(yp) * System.Math.Sin(dihedral);
                    puv[i, j] = new Point3DVal(xp, yp, zp);
                    if (i < nchord)
                    {
                        // Correct the camber height
                        double phi =
                            System.Math.Asin((-local_chord * v + 0.5 * chord - 0.25 * local_chord / nchord) / rCamber);
                        // zw is the height of the arc above its ends. It equals maxCamberAmtCr
                        // when phi is zero, that is, at mid root chord.
                        double zw = maxCamberAmtCr - rCamber * (1.0 - System.Math.Cos(phi));

                        // Add a wake vertex in advance of each quarter chord leading edge point
                        wakeLocations.Add(new Point3DVal(xp - 0.25 * local_chord / nchord, yp, zp + zw));
                    }
                    j++;
                }
            }

            VortexLattice vL = new VortexLattice(wakeLocations);
            Point3DVal cm = new Point3DVal();

            // Now go back and add the x-direction wake segments and compute the corresponding control points
            for (int i = 0; i < nchord; i++)    // Loop along the chord
            {
                int ip1 = i + 1;
                for (int j = 0; j < nspan1; j++)    // Loop along the span
                {
                    int jp1 = j + 1;
                    int index1 = i * (nspan1 + 1) + j;
                    int index2 = index1 + 1;
                    // The control point lies at 75% of the panel chord
                    double xp = 0.125 * (puv[i, j].X + puv[i, jp1].X) + 0.375 * (puv[ip1, j].X + puv[ip1, jp1].X);
                    double yp = 0.5 * (puv[i, j].Y + puv[i, jp1].Y);
                    double zp = 0.5 * (puv[i, j].Z + puv[i, jp1].Z);
                    // Add the camber height
                    double xle = 0.5 * (puv[0, j].X + puv[0, jp1].X);
                    double phi = System.Math.Asin((xp - xle + 0.5 * chord) / rCamber);
                    double zw = maxCamberAmtCr - rCamber * (1.0 - System.Math.Cos(phi));
                    cm = new Point3DVal(xp, yp, zp + zw);
                    vL.AddHorseshoeVortex(index2, index1, downstream, cm);
                }
            }
            vL.HasXZPlaneSymmetry = useSymmetry;
            return vL;

        }

        #endregion

        #region General Procedures

        /// <summary>
        /// This is a general procedure to create a 3d mesh based on a set of three curves that define the geometry.
        /// Two of the curves, the leading edge and the trailing edge, define the planform. The third curve provides
        /// the camber line for the spanwise stations. The leading and trailing edge curves normally should be parameterized
        /// from the wing tip to the center, while the camber line will be parameterized from the leading edge to the
        /// trailing edge.
        /// </summary>
        /// <param name="leadingEdge">A curve defining the geometry of the wing chord leading edge.</param>
        /// <param name="trailingEdge">A curve defining the geometry of the wing's trailing edge.</param>
        /// <param name="camber">A curve defining the geometry of the wing's camber line. The camber line should be
        /// defined based on trailing edge points.</param>
        /// <param name="nSpanSegments">The number of segments to use along the span of the wing. The curves are
        /// sampled at uniformly spaced parameter values.</param>
        /// <param name="nChordSegments">The number of segments to use along the chord of the wing. The curves are
        /// sampled at uniformly spaced parameter values.</param>
        /// <param name="spanSymmetry">Indicates whether the surface is mirrored across the XZ plane.</param>
        /// <returns>
        /// The surface mesh and the vortex lattice built on it.
        /// </returns>
        public static PersistableTuple<Mesh,VortexLattice> CreateGeneralLiftingSurface(
            ICurve leadingEdge, ICurve trailingEdge, ICurve camber,
            int nSpanSegments = 4, int nChordSegments = 4, bool spanSymmetry = false)
        {
            // To create the vertex list for the mesh, talk rows of vertices along the chord for each spanwise station.
            List<Point3DVal> vertexList = new List<Point3DVal>((nChordSegments + 1) * ((spanSymmetry ? 2 : 1) * nSpanSegments + 1));
            List<double> camberStations = new List<double>(nChordSegments + 1);
            Point3DVal mid = new Point3DVal();

            // Evaluate the camber distribution
            for (int i = 0; i <= nChordSegments; i++)
            {
                double s = (double)i / (double)nChordSegments;
                if (! camber.Evaluate(s, out mid))
                    throw new InvalidOperationException(string.Format("Camber evaluation failed at s={0}", s.ToString()));
                // Only the Y of the camber curve is kept, as a height-to-chord ratio at each
                // chordwise fraction. X and Z are ignored.
                camberStations.Add(mid.Y);
            }

            List<Vector3DVal> spanwiseLoading = new List<Vector3DVal>((spanSymmetry ? 2 : 1) * nSpanSegments + 1);
            Point3DVal le = new Point3DVal();
            Point3DVal te = new Point3DVal();

            for (int i = (spanSymmetry ? -nSpanSegments : 0); i <= nSpanSegments; i++)
            {
                // Both halves sample the same curve parameter, with station zero at the center
                // when mirrored. Negative stations are mirrored below, so the curves describe one half only.
                double s = spanSymmetry
                    ? 1.0 - (double)System.Math.Abs(i) / (double)nSpanSegments
                    : (double)System.Math.Abs(i) / (double)nSpanSegments;
                if (! leadingEdge.Evaluate(s, out le))
                    throw new InvalidOperationException(string.Format("Leading edge evaluation failed at s={0}", s.ToString()));
                if (! trailingEdge.Evaluate(s, out te))
                    throw new InvalidOperationException(string.Format("Trailing edge evaluation failed at s={0}", s.ToString()));

                if (System.Math.Sign(i) == -1)
                {
                    // Reflect these points about y.
                    le = new Point3DVal(le.X, -le.Y, le.Z);
                    te = new Point3DVal(te.X, -te.Y, te.Z);
                }

                Vector3DVal chord = te - le;
                spanwiseLoading.Add(Vector3DVal.Normalize(chord));
                // If the product means the cross product, the camber offset is perpendicular to
                // both the chord and +Y. That holds only while the chord is not parallel to Y.
                Vector3DVal ny = Vector3DVal.Normalize(chord * Vector3DVal.UnitY);
                double chordLen = chord.Length;
                for (int j = 0; j <= nChordSegments; j++)
                {
                    double t = (double)j / (double)nChordSegments;
                    // The vertices are stored station-major, nChordSegments+1 per spanwise
                    // station. The facet offsets below depend on this.
                    Point3DVal pt = le + t * chord + camberStations[j] * chordLen * ny;
                    vertexList.Add(pt);
                }
            }

            // Compute the facet vertex lists.
            int nPanels = nChordSegments * (spanSymmetry ? 2 : 1) * nSpanSegments;
            List<IList<int>> facetList = new List<IList<int>>(nPanels);
            // These four offsets go from the panel's current vertex to the next chord vertex, then
            // across to the next station, and then back.
            int[] offsets = { 0, 1, nChordSegments + 2, nChordSegments + 1 };
            for (int i = 0; i < nPanels; i++)
            {
                // row is the spanwise strip and col is the chordwise panel within that strip.
                int row = i / nChordSegments;
                int col = i % nChordSegments;
                int start = row * (nChordSegments + 1) + col;
                List<int> panel = new List<int>(offsets.Length);
                foreach (var v in offsets)
                {
                    panel.Add(start + v);
                }
                facetList.Add(panel);
            }

            // Build the upper surface mesh.
            Mesh upper = new Mesh(vertexList, facetList);
            upper.CreateFacesAndEdges(true);

            // Build the lower surface facet list, using the same vertex list (modified for thickness) for each case.
            List<Point3DVal> lowerVertex = new List<Point3DVal>(vertexList.Count);
            int cnt = 0;

            for (int i = (spanSymmetry ? -nSpanSegments : 0); i <= nSpanSegments; i++)
            {
                // Travel forward across the chord
                for (int j = 0; j < nChordSegments; j++)
                {
                    // Each lower vertex sits a quarter of the way to the next chord vertex. This
                    // is the quarter-chord bound-vortex position, as in the other factories.
                    lowerVertex.Add(Point3DVal.Blend(vertexList[cnt], vertexList[cnt + 1], 0.25));
                    cnt++;
                }
                // Add one extra vertex for the edge
                lowerVertex.Add(Point3DVal.Blend(vertexList[cnt - 1], vertexList[cnt], 1.25));
                cnt++;
            }

            List<IList<int>> lowerFacets = new List<IList<int>>(nPanels);
            foreach (var f in upper.Faces)
            {
                int cLen = f.VertexList.Count;
                List<int> vertexList1 = new List<int>(cLen);

                // The vertices are taken in reverse cyclic order starting with vertex 0, which
                // flips the face winding and so the normal of the lower mesh.
                for (int i = cLen; i > 0; i--)
                {
                    vertexList1.Add(f.VertexList[i % cLen]);
                }
                lowerFacets.Add(vertexList1);
            }

            Mesh lower = new Mesh(lowerVertex, lowerFacets);
            lower.CreateFacesAndEdges(true);

            // Extract the vortex lattice from the lower surface
            VortexLattice VL = new VortexLattice(lowerVertex);
            for (int i = 0; i < lower.FaceListCount; i++)
            {
                MeshFace face = lower.GetMeshFace(i);
                // Faces are assumed to come in the same order as facetList, so (i+1) being a
                // multiple of nChordSegments marks the last chordwise panel of a strip.
                int j = i + 1;  // Which chordwise column
                int k = i / nChordSegments; // Which spanwise station

                if (j % nChordSegments != 0)    // See if the face is in the last column of the surface
                    VL.AddVortexLoop(face.VertexList, face.Centroid);
                else
                {
                    VL.AddHorseshoeVortex(
                        face.VertexList[0],
                        face.VertexList[1],
                        0.5 * (spanwiseLoading[k] + spanwiseLoading[k+1]),
                        face.Centroid);
                }
            }
            // The upper mesh is returned, but the lattice is built on the lower vertex positions.
            return new PersistableTuple<Mesh,VortexLattice>(upper, VL);
        }

        #endregion
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
namespace Norsavan.ProductModel
{
    /// <summary>
    /// Provide information about a panel that mirrors the interface defined for influence
    /// panels.  This is meant to be embedded in a class so we don't have inheritance issues
    /// since influence panels may have different types of influence functions.  
    /// 
    /// This class implements faceted approximations to arbitrary curves.  There can be
    /// either 3 or 4 vertices (collapsed edges for tris) and we invoke certain tricks to
    /// make sure things work properly in source and dipole panel implementations.  In
    /// particular we force the output of a source or a dipole to be zero when they are
    /// constructed from a collapsed panel (where an edge length is close to zero) so that
    /// the influence functions contributed here are always finite.  This holds also when
    /// the panel is a triangle (3 vertices).  
    /// 
    /// This class was factored out in Nov 2012 from InfluencePanel, which is no longer
    /// needed but was in widespread use at that time.     
    /// 
    /// Planar moments are associated with influence panels, and in general don't need to
    /// be recalculated with each new geometry update.  They are mirrored in a loose way
    /// by tmax, which is a bit smaller at first than the maximum edge length on the panel.
    /// Tmax is used to determine a world resolution based on the maximum panel size, and
    /// to also determine when two points are so close that the panel's dipole will start
    /// to behave as a source or sink BVP point will act as an additional source or sink
    /// (see IBVPDipoleInfluenceFunction
    /// 
    /// Moments Ix, Iy, Ixx, Iyy, Ixy
    /// 
    /// Iyy = Integral Y^2 dS
    /// Ixy = Integeal X Y dS
    /// Ixy = Intregal X^2 dS
    /// Ix   = Integral X dS
    /// Iy   = Integral Y dy
    /// 
    /// Moments are computed in local coordinates, which are defined by translating to 
    /// the computed centroid and then rotating such that the first local axis is parallel
    /// to the diagonal that connects vertices 1 and 2 (where vertices are numbered 0 -> 3),
    /// and the second axis is aligned with the diagonal from vertex 2 to vertex 3.   For
    /// triangular panels vertex 3 is set equal to vertex 0. 
    /// 
    /// For output velocities from a source or dipple we rotate back to the global
    /// coordinate system by applying LocalToGlobal to the output vector. This works for
    /// velocities from sources and dipole as well as for displacement vector, so it is
    /// correct for both the definition of a source Velocity or Displacement Vector, and
    /// for Potential, which we define as V dot R 
    /// </summary>
    /// <remarks>This used to be a subclass of InfluencePanel, but we are not embedding the
    /// influence function so we don't need the subclassed behavior any more</remarks>
    public class InfluencePanelProperties : IInfluencePanelProperties
    {
        #region Private Members

        /// <summary>
        /// Panels have 4 vertices, although a triangle is modeled with a collapsed edge to
        /// get around this restriction.  _vg are vertices in a global coordinate system
        /// </summary>
        private Vector3DVal[] _vg;

        /// <summary>
        /// _vl are the points projected into the local panel coordinate system, 
        /// which are used to compute moment areas.  The local system has the same origin
        /// as the global system, as the panel is never translated, only x,y planes are
        /// rotated about z
        /// </summary>
        private Vector3DVal[] _vl;

        /// <summary>
        /// View of the world from the panel's perspective.
        /// </summary>
        protected AffineMatrix3DVal _localToGlobal;

        /// <summary>
        /// View of the panel from the world's perspective
        /// </summary>  
        protected AffineMatrix3DVal _globalToLocal;

        /// <summary>
        /// Normal points at the viewer if the ordering of vertices is
        /// Counter-clockwise 
        /// </summary>
        private Vector3DVal _normal;

        /// <summary>
        /// Panel Centroid is computed as the average of the 4 vertices
        /// </summary>
        private Vector3DVal _centroid;

        /// <summary>
        /// The cp is different in this class because there are no more influence function can
        /// have different control point class.  For example a BVP source has additional properties
        /// beyond the basic SourcePanelProperties, like SigmaUnknown, etc
        /// </summary>
        private Point3DVal _cp;

        /// <summary>
        /// Tmax is used to determine resolution during influence evaluation
        /// computed as the maximum 2 norm of the diagonal.  Since a quad is
        /// shaped like a kit there are actually two different sizes of
        /// possible tmax's, but for our purposes the largest one is used
        /// </summary>
        private double _tmax;

        /// <summary>
        /// Area of the panel, as defined also by moment 0
        /// </summary>
        private double _A;

        /// <summary>
        /// second moment, also known as Jyy
        /// </summary>
        private double _Ixx;

        ///
        /// <summary>
        /// Second moment in the xy plane, also known as Jxy
        /// </summary>
        private double _Ixy;

        /// <summary>
        /// Second moment shared between moment calculations
        /// </summary>
        private double _Iyy;

        /// <summary>
        /// First moment shared between moment calculations
        /// </summary>
        private double _Ix;

        /// <summary>
        /// First moment shared between moment calculations
        /// </summary>
        private double _Iy;

        /// <summary>
        /// Edge lengths
        /// </summary>
        private double[] _edgeL;

        /// <summary>
        /// Each panel is given a unique id for identification purposes
        /// even as it moves in memory
        /// </summary>
        private Guid _id;

        /// <summary>
        /// side rotations that help us advance from one vertex to another
        /// </summary>
        private int[] _nexti = new int[] {1, 2, 3, 0};

        /// <summary>
        /// Can this panel have its geometry updated, or is this it?
        /// </summary>
        private bool _hasDynamicGeo;

        /// <summary>
        /// Classification set by Initialize; it starts at Unknown and is overwritten as each
        /// geometry test passes or fails.
        /// </summary>
        private Shape _shape;

        #endregion

        /// <summary>
        /// Construct a default influence panel
        /// </summary>
        private InfluencePanelProperties()
        {
            // Panels built this way start out updatable; the public constructors then overwrite
            // this with the caller's choice after Initialize has run.
            _hasDynamicGeo = true;
            _id = Guid.NewGuid();
        }

        /// <summary>
        /// Construct a planar 4-sided panel based on the supplied vertices with or without
        /// dynamic geometry support.
        /// </summary>
        /// <param name="allowDynamicGeo">Should the panel be created with snapshot
        ///     geometry or is it permitted to update with new vertices</param>
        ///	<param name="vertices">the 4 vertices that makeup the panel, note that the matrix
        /// vorices must be organized in row-major form (i.e. 4x3)
        ///	should be either 4x3 or 3x3 for triangular panels.</param>
        public InfluencePanelProperties(bool allowDynamicGeo,
            IEnumerable<Vector3DVal> vertices)
            :
                this()
        {
            // The sequence is enumerated several times here (Count twice, foreach, Count again),
            // so a lazy or one-shot enumerable is evaluated repeatedly.
            if ((vertices.Count() != 4) && (vertices.Count() != 3))
            {
                throw new ArgumentException("Influence panels must be constructed with 3 " +
                    "or 4 vertices");
            }

            // put the vertex into our globals matrix, for a triangle duplicate the
            // first vertex and stick it on the end to get 4 vertices
            int i = 0;
            // Storage is always four slots; a triangle fills three and the fourth is patched
            // below, so all later code can loop over exactly four vertices.
            _vg = new Vector3DVal[4];
            foreach (Vector3DVal v in vertices)
            {
                _vg[i++] = v;
            }

            if (vertices.Count() == 3)
            {
                // Closing the triangle by repeating vertex 0 makes edge 3 (from vertex 3 back to
                // 0) zero length, which Initialize then counts as one collapsed edge and classes
                // as Triangle.
                _vg[3] = _vg[0];
            }

            Initialize();
            // Set after Initialize so the flag reflects the caller's choice and not the default
            // from the private constructor.
            _hasDynamicGeo = allowDynamicGeo;
        }

        /// <summary>
        /// Construct an influence panel based on the supplied vertices
        /// </summary>
        /// <param name="allowDynamicGeo">Should the panel be created with snapshot
        ///     geometry or is it permitted to update with new vertices</param>
        /// <param name="vertices">The 4 or 3 vertices that make up this panel</param>
        public InfluencePanelProperties(bool allowDynamicGeo, params Point3DVal[] vertices)
            : this(allowDynamicGeo, vertices.Select(v => new Vector3DVal(v)))
        {
        }

        /// <summary>
        /// Construct an influence panel based on an enumeration of points
        /// </summary>
        /// <param name="allowDynamicGeo">Should the panel be created with snapshot
        ///     geometry or is it permitted to update with new vertices</param>
        /// <param name="vertices">the vertices</param>
        public InfluencePanelProperties(bool allowDynamicGeo,
            IEnumerable<Point3DVal> vertices)
            : this(allowDynamicGeo, vertices.ToArray())
        {
        }

        /// <summary>
        /// Initialize the panel.  This method is invoked when we are creating the panel,
        /// but also when we are updating the panel with a new geometry
        /// </summary>
        private void Initialize()
        {
            // Any exception in the geometry work is rethrown as InvalidOperationException with the
            // global vertices appended, so a bad panel can be identified from the message.
            try
            {
                // invalidated all derived values during an init
                InvalidateDerivedValues();
                // Every early return below leaves _shape as Collapsed, Unknown or
                // PlanarFoldedQuad, and IsValid is false only for Collapsed and Unknown.
                _shape = Shape.Unknown;
                _edgeL = new double[4];
                _centroid = new Vector3DVal();
                foreach (Vector3DVal v in _vg)
                {
                    _centroid += v;
                }
                // The starting centroid is the plain vertex average; for a triangle vertex 0
                // counts twice. It is later moved to the true area centroid only for unfolded
                // quads and triangles.
                _centroid /= 4.0;
                _cp = new Point3DVal(_centroid);

                // compute diagonal vectors that split the panel into 2 triangles
                Vector3DVal a, b, c, normal_a, normal_b;
                a = _vg[1] - _vg[0];
                b = _vg[2] - _vg[1];
                Vector3DVal c_p = _vg[3] - _vg[2];
                c = _vg[0] - _vg[3];
                // The * operator on Vector3DVal is used here as a cross product; normal_a covers
                // triangle 0-1-2 and normal_b covers triangle 2-3-0.
                normal_a = a * b;
                normal_b = c_p * c;

                // normalize the triangle area so we are less susceptible to roundoff
                normal_a = Vector3DVal.Normalize(normal_a);
                // Once normalized, these are unit vectors, so their Length is 1 for any
                // non-degenerate triangle and the area_tmp computed from them further down is not
                // the geometric area.
                normal_b = Vector3DVal.Normalize(normal_b);

                // A negative dot product means the two half-triangles face opposite ways, which is
                // an hourglass (bow-tie) quad.
                bool folded = Vector3DVal.DotProduct(normal_a, normal_b) < 0.0;

                // check for hourglass folded quads. print error and abort
                // if the normal vectors are not in the same sense.  It is
                // no longer an abort, we handle it below

                // compute side vector
                var vpts = _vg[0] + _vg[1];
                var wpts = _vg[1] + _vg[2];
                var xpts = _vg[2] + _vg[3];
                var ypts = _vg[3] + _vg[0];

                // s13 joins the midpoint of edge 2-3 to the midpoint of edge 0-1. For the unit
                // square (0,0),(1,0),(1,1),(0,1) this gives (0,-1,0); s24 gives (1,0,0).
                Vector3DVal s13 = (vpts - xpts) * 0.5;
                Vector3DVal s24 = (wpts - ypts) * 0.5;

                // compute each side length and maximum edge length, we do this now
                // because for collapsed panels we need to detect this and z is
                // valid on exit
                for (int i = 0; i < 4; i++)
                {
                    _edgeL[i] = (_vg[i] - _vg[_nexti[i]]).Length;
                    // _tmax was set to NaN by InvalidateDerivedValues, and Math.Max returns NaN
                    // when either argument is NaN, so _tmax stays NaN here and is only given a
                    // real value at the later s13/s24 assignment.
                    _tmax = Math.Max(_tmax, _edgeL[i]);
                }

                // count the number of collapsed edges.  The point is to determine if
                // this 
                int nr_collapse = _edgeL.Count(l => l < 1.0E-06);
                // this is the easiest, a planar quad
                if (nr_collapse == 0)
                {
                    // If a midpoint-joining vector vanishes, an edge vector is used instead so
                    // that the local axes can still be built.
                    _shape = Shape.PlanarQuad;
                    if (s13.Length.IsZero())
                    {
                        s13 = _vg[1] - _vg[0];
                    }
                    if (s24.Length.IsZero())
                    {
                        s24 = _vg[2] - _vg[1];
                    }
                }
                else if (nr_collapse == 1)
                {
                    _shape = Shape.Triangle;
                }
                else if (nr_collapse >= 2)
                {
                    // Two or more edges shorter than 1e-6 leave no usable area; the panel is left
                    // with NaN derived values and no local transforms.
                    _shape = Shape.Collapsed;
                    return;
                }

                // check for triangle panels with preferred direction
                if (s13.Length.IsZero() || s24.Length.IsZero()
                    || (!folded && Vector3DVal.AreParallel(s13, s24)))
                {
                    // With parallel side vectors no plane can be formed; folded quads are exempt
                    // from the parallel test because their midpoint vectors can line up
                    // legitimately.
                    _shape = Shape.Collapsed;
                    return;
                }

                // create handy normal vector
                _normal = Vector3DVal.Normalize(s13 * s24);

                // compute local coordinate transformations for non-collapsed panel, we
                // will use the properties on this to do projection when we compute
                // the higher moments 
                _localToGlobal = new AffineMatrix3DVal(Vector3DVal.Normalize(s13),
                    Vector3DVal.Normalize(s24), new Point3DVal(_centroid));
                // This first frame is centred on the vertex average and only serves to project the
                // vertices for the moment integration.
                _globalToLocal = _localToGlobal.Inverse;

                // Put the global points in the local Cartesian system by transforming Fv
                // onto Fv'.  Then compute local vertices using the local vertices
                _vl = _vg
                    .Select(v => new Vector3DVal(_globalToLocal.TransformPoint(
                        new Point3DVal(v)))).ToArray();

                // Tmax becomes the larger midpoint-to-midpoint span; for the unit square that is
                // 1.
                _tmax = Math.Max(s13.Length, s24.Length);

                // compute area (t-max has been computed previously)
                double area_tmp = 0.5 * (normal_a.Length + normal_b.Length);
                // Because normal_a and normal_b were normalized, area_tmp is 1 whenever both
                // triangles are non-degenerate, so this test mainly catches NaN-free zero normals.
                if (area_tmp.IsZero() || Math.Abs(area_tmp) < 1.0E-05)
                {
                    _shape = Shape.Collapsed;
                    return;
                }

                // if the panel is folded we can't do higher moment
                // computations, we want the DCPL calculation to be actually
                // zero in this case, we are in quad shape, but there is no higher
                // moments, we will get zero
                //
                if (folded)
                {
                    // Folded quads keep their shape class and transforms, but every moment, the
                    // area and Tmax stay NaN.
                    _shape = Shape.PlanarFoldedQuad;
                    InvalidateDerivedValues();
                    return;
                }

                // compute moments of order 0 - 2 and compute delta x,y from moment 1
                // delx must be computed from moment zero and moment 1
                Vector3DVal delx;
                ComputeMoments(_vl, out delx);

                // if we fail to compute positive area detect it now and invalidate moments
                // and return
                if (double.IsNaN(_A))
                {
                    // A NaN area means the moment integration divided by zero somewhere, so every
                    // derived value is cleared and the shape is reset to Unknown.
                    InvalidateDerivedValues();
                    _shape = Shape.Unknown;
                    return;
                }

                // now offset centroid by delx and offset our coordinate system so that
                // the new centroid is the true centroid
                Vector3DVal p = _centroid;
                // delx is an offset in local coordinates; it is rotated into global axes before
                // being added to the centroid.
                p += _localToGlobal.TransformVector(ref delx);
                // This second frame is built from the unnormalized s13 and s24, unlike the first,
                // which used unit vectors.
                _localToGlobal = new AffineMatrix3DVal(s13, s24, new Point3DVal(p));
                _globalToLocal = _localToGlobal.Inverse;
                _centroid = new Vector3DVal(_localToGlobal.Offset);
                _cp = new Point3DVal(_localToGlobal.Offset);
                // The local vertices are recomputed so that Vertex and NextVertex report positions
                // relative to the shifted centroid.
                _vl = _vg
                    .Select(v => new Vector3DVal(_globalToLocal.TransformPoint(
                        new Point3DVal(v)))).ToArray();
            }
            catch (Exception e)
            {
                var er = "Panel init failed. ";
                er += "Vertices (GLOBAL): ";
                if (_vg != null)
                {
                    foreach (var v in _vg)
                    {
                        er += ", " + v.ToString();
                    }
                }
                else
                {
                    er += "vertice collection is null. ";
                }

                er += string.Format(" Exception message {0}", e.Message);
                throw new InvalidOperationException(er, e);
            }
        }

        /// <summary>
        /// Invalidate derived values, like area, centroid, etc , 
        /// this is invoked when the geometry changes
        /// </summary>
        private void InvalidateDerivedValues()
        {
            // NaN marks a value as unavailable; it passes through later arithmetic, so a caller
            // that reads moments from an invalid panel receives NaN rather than an exception.
            _tmax = double.NaN;
            _normal = new Vector3DVal(double.NaN, double.NaN, double.NaN);
            _A = double.NaN;
            _Ix = double.NaN;
            _Ixx = double.NaN;
            _Ixy = double.NaN;
            _Iy = double.NaN;
            _Iyy = double.NaN;
        }

        /// <summary>
        /// Compute moments1 - 2 for our planar panel.  We assume that
        /// we start with 4 points, note that moments are NOT stored in the
        /// global coordinate system, they are restricted to the local coordinate
        /// system.
        /// </summary>
        /// <param name="vertices">the vertices, which can be three are four</param>
        /// <param name="delx">same for both types of panels, this is used to shift
        /// the local center, it can then be rotated about Z to point in the right
        /// direction</param>
        private void ComputeMoments(IEnumerable<Vector3DVal> vertices, out Vector3DVal delx)
        {
            // this is just used to work through the panel's vertices

            int n = vertices.Count(); // this is 4

            // I[j,k] accumulates the area integral of x^j y^k; only indices up to 2 are filled.
            double[,] I = new double[3, 3];
            var Vp = vertices.ToArray();

            // keep track of how we wrap around and get the edges i to i+1
            int[,] wrap = new int[n, 2];
            for (int i = 0; i < (n); i++)
            {
                wrap[i, 0] = i;
                // Edge i runs from vertex i to vertex (i+1) mod 4, the same pairing that _edgeL
                // uses.
                wrap[i, 1] = (_nexti[i]);
            }

            // create powers for x,y of all vertices up to x^5,y^5
            double[,] pwrX = new double[n, 5];
            // Columns 0 to 4 hold x^0 to x^4; the integrals below read at most power j+2 = 4.
            double[,] pwrY = new double[n, 5];
            for (int i = 0; i < n; i++)
            {
                pwrX[i, 0] = 1;
                pwrX[i, 1] = Vp[i].X;
                pwrY[i, 0] = 1;
                pwrY[i, 1] = Vp[i].Y;
            }

            for (int i = 0; i < n; i++)
            {
                for (int j = 2; j < 5; j++)
                {
                    pwrX[i, j] = pwrX[i, j - 1] * pwrX[i, 1];
                    pwrY[i, j] = pwrY[i, j - 1] * pwrY[i, 1];
                }
            }

            // loop over all sides, setting up the moments
            for (int i = 0; i < n; i++)
            {
                int p = wrap[i, 0];
                int q = wrap[i, 1];

                var ps = Vp[p];
                var qs = Vp[q];

                // ignore collapsed sides
                if (_edgeL[i] < 1.0E-08)
                {
                    // A closed or collapsed edge contributes nothing, which also avoids 0/0 in
                    // lambda and rho.
                    continue;
                }

                double xp = ps.X, xq = qs.X;
                double yp = ps.Y, yq = qs.Y;

                // Only one of lambda or rho is used per edge. Near-vertical edges make lambda huge
                // or infinite, and near-horizontal edges do the same for rho, so the branch below
                // picks whichever ratio has magnitude at most 1.
                double lambda = (yq - yp) / (xq - xp);
                double rho = (xq - xp) / (yq - yp);

                // now do each moment...
                double[,] sum1 = new double[3, 3];
                for (int nm = 0; nm < 3; nm++)
                {
                    for (int m = 0; m <= nm; m++)
                    {
                        if (Math.Abs(lambda) <= 1.0)
                        {
                            int j = nm - m;
                            int k = m;
                            if (k == 0)
                            {
                                sum1[j, k] = 1.0 / (j + 1) * (pwrX[q, j + 1] * yq - pwrX[p, j + 1] * yp)
                                    - (lambda / ((j + 1) * (j + 2))) * (pwrX[q, j + 2] - pwrX[p, j + 2]);
                            }
                            else
                            {
                                // Entries with k>0 are built recursively from sum1[j+1,k-1], so
                                // the loop order (increasing nm, then m) must be kept.
                                sum1[j, k] += (1.0 / ((j + 1) * (k + 1)) * (pwrX[q, j + 1] * pwrY[q, k + 1] - pwrX[p, j + 1] * pwrY[p, k + 1]) -
                                    (k * lambda / (j + 1)) * sum1[j + 1, k - 1]);
                            }
                        }
                        else
                        {
                            int j = m;
                            int k = nm - m;
                            sum1[j, k] += (rho / ((k + 1) * (k + 2)) * (pwrX[q, j] * pwrY[q, k + 2] - pwrX[p, j] * pwrY[p, k + 2]));
                            if (j != 0)
                            {
                                sum1[j, k] -= (j * rho / (k + 1) * sum1[j - 1, k + 1]);
                            }
                        }
                    }
                }

                // sum up into moments.
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        // Edge integrals are subtracted, which gives positive moments for the
                        // vertex winding produced by the local frame.
                        I[j, k] -= sum1[j, k];
                    }
                }
            }

            _A = I[0, 0];
            var Ixx = I[2, 0];
            var Iyy = I[1, 1];
            var Ixy = I[0, 2];
            var Ix = I[1, 0];
            var Iy = I[0, 1];
            // Xc is derived from the y first moment and Yc from the x first moment, so delx
            // carries the components in swapped order; that swap is part of how delx is defined.
            var Xc = Iy / _A;
            var Yc = Ix / _A;
            delx = new Vector3DVal(Yc, Xc, 0);

            // These lines shift the second moments to the centroid by the parallel-axis rule, for
            // example Ixx_c = Ixx - 2·Yc·Ix + Yc²·A.
            _Ixx = Ixx - 2.0 * Yc * Ix + Yc * Yc * _A;
            _Ixy = Iyy - (Yc * Iy) - (Xc * Ix) + (Yc * Xc * _A);
            _Iyy = Ixy - 2.0 * Xc * Iy + Xc * Xc * _A;
            // After the shift the first moments are expected to be close to zero; any remainder
            // reflects round-off.
            _Ix = -Yc * _A + Ix;
            _Iy = -Xc * _A + Iy;
        }

        /// <summary>
        /// For panels that are marked with a dynamic geometry change
        /// flag, this method allows the panel to be updated with new vertices.
        /// </summary>
        /// <param name="vertices">The new vertices, we also recompute all the derived
        /// values, and we update the panel for future access</param>
        public void UpdateGeometry(IEnumerable<Point3DVal> vertices)
        {
            if (!_hasDynamicGeo)
            {
                throw new InvalidOperationException("Panel geometry changes are not " +
                    "permitted on this panel");
            }

            if ((vertices.Count() != 4) && (vertices.Count() != 3))
            {
                throw new ArgumentException("Influence panel must be updated with 3 or 4 " +
                    "vertices");
            }

            // update the vertices
            int i = 0;
            _vg = new Vector3DVal[4];
            foreach (Point3DVal v in vertices)
            {
                _vg[i++] = new Vector3DVal(v);
            }

            // if this is a triangular panel, then just copy the first vertex to the 
            // fourth to create a quad
            if (vertices.Count() == 3)
            {
                _vg[3] = _vg[0];
            }

            Initialize();
            // The event fires only after Initialize has completed without throwing, so handlers
            // always see the new geometry.
            if (PanelUpdated != null)
            {
                PanelUpdated(this, null);
            }
        }

        /// <summary>
        /// The i-th local vertex of the panel
        /// </summary>
        /// <param name="i">index</param>
        /// <returns>a vertex point in the panel's local coordinates</returns>
        public Point3DVal Vertex(int i)
        {
            // This returns local coordinates, not global ones. _vl is unset on collapsed panels,
            // so calling this on a Collapsed panel fails.
            return new Point3DVal(_vl[i]);
        }

        /// <summary>
        /// The edge length of the global panel edge with i rendered into the edge by
        /// invoking NextVertex
        /// </summary>
        /// <param name="i">Index of the first vertex that defines the edge,
        /// <see cref="NextVertex">NextVertex</see> invoked on i returns the second
        /// vertex defining the edge</param>
        /// <returns>edge length</returns>
        public double EdgeLength(int i)
        {
            return _edgeL[i];
        }

        /// <summary>
        /// Get the i-th vertex, where ~0 <= i <= 3, this is the next one 
        /// after i
        /// </summary>
        /// <param name="i">index</param>
        /// <returns>vertex point after i</returns>
        public Point3DVal NextVertex(int i)
        {
            return new Point3DVal(_vl[_nexti[i]]);
        }

        /// <summary>
        /// The shape classification of this panel
        /// </summary>
        public Shape ShapeClass { get { return _shape; } }

        /// <summary>
        /// Is this a valid panel, i.e. not a collapsed edge
        /// </summary>
        public bool IsValid
        {
            get
            {
                // PlanarFoldedQuad and Triangle count as valid, even though a folded quad carries
                // NaN moments.
                return !((_shape == Shape.Collapsed) || (_shape == Shape.Unknown));
            }
        }

        /// <summary>
        /// Cp : Control point of the panel in the global coodinate system
        /// </summary>
        public Point3DVal Centroid { get { return new Point3DVal(_centroid); } }

        /// <summary>
        /// The four global vertices defining this panel
        /// </summary>
        public IEnumerable<Point3DVal> GlobalVertices
        {
            get { return _vg.Select(v => new Point3DVal(v)); }
        }

        /// <summary>
        /// Normal to the plane
        /// </summary>
        public Vector3DVal Normal { get { return _normal; } }

        public Point3DVal NullPoint { get { return new Point3DVal(_centroid); } }

        /// <summary>
        /// Unique global Id for this panel assigned at construction time
        /// This is how we will know when a panel moves from one collection
        /// to another, we need to track this.   Note, the Id's should ideally
        /// be unique across a computer, and even across the network and
        /// all panels.
        /// </summary>
        public Guid Id { get { return _id; } }

        /// <summary>
        /// Moment 0 (Area).  This is the same as sigma 0.  Units = size units squared
        /// (i.e. M^2, Ft^2,. 
        /// </summary>
        public double A { get { return _A; } }

        /// <summary>
        /// Moment 2,2  
        /// </summary>
        public double Iyy { get { return _Iyy; } }

        /// <summary>
        /// Moment 1,1 
        /// </summary>
        public double Ixy { get { return _Ixy; } }

        /// <summary>
        /// Moment 2,0
        /// </summary>
        public double Ixx { get { return _Ixx; } }

        /// <summary>
        ///   If the panel can change geometry output true (usually used for surface
        ///   panels), if it cannot change we have optimized out some computation so
        ///   geometry changes are errors in this case (i.e. fixed panels)
        ///   Fixed panels are faster for static embedding, but if we try to change the
        ///   geometry with an UpdateGeometry call the system will puke
        ///   When a cav BVP uses a fixed panel, it has special code to get the normal
        ///   without invoking control point as an optimization.
        /// </summary>
        public bool HasDynamicGeometry { get { return _hasDynamicGeo; } set { _hasDynamicGeo = value; } }

        /// <summary>
        ///   Number of vertices in this panel, always 4
        /// </summary>
        public int VertexCount
        {
            // This is 4 even for triangles, because the fourth vertex repeats vertex 0.
            get { return _vl.Count(); }
        }

        /// <summary>
        /// Local to global transform.  Czp = 0
        /// </summary>
        public AffineMatrix3DVal LocalToGlobal { get { return _localToGlobal; } }

        /// <summary>
        /// Global to local transform.  Czp = 0
        /// </summary>
        public AffineMatrix3DVal GlobalToLocal { get { return _globalToLocal; } }

        /// <summary>
        ///   T max is the maximum edge length, used to determine things
        /// </summery>
        public double Tmax { get { return _tmax; } }

        /// <summary>
        ///   local moment, needed for centroid detection with point sources
        /// </summery>
        public double Ix { get { return _Ix; } }

        /// <summary>
        ///   local moment, needed for centroid detection with point sources
        /// </summery>
        public double Iy { get { return _Iy; } }

        /// <summary>
        /// Control point, which may be the control point or it can be different (usually
        /// offset) depending on whether the panel is part of an MBE wake or part of a BVP
        /// source distribution.  This system works because all BVP and MBE panels are
        /// inherited from this panel class.
        /// </summary>
        public Point3DVal ControlPoint
        {
            get { return _cp; }
            set { _cp = value; }
        }

        /// <summary>
        /// Handy for debugging, see our shape
        /// </summary>
        public enum Shape
        {
            /// <summary>
            /// Unknown shape, usually means we had a problem and didn't get a chance to
            /// figure it all out
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Just one side collapsed
            /// </summary>
            Triangle = 1,

            /// <summary>
            /// Planar quad, no side collapsed
            /// </summary>
            PlanarQuad = 2,

            /// <summary>
            /// Folded Panel True Quad: higher order moments are not computed since
            /// influence panels must be planar to compute influence - This must
            /// still be treated as a quad
            /// </summary>
            PlanarFoldedQuad = 3,

            /// <summary>
            /// More than one side is collapsed.  usually an error
            /// </summary>
            Collapsed = 4,
        }

        private FenleLio.Geometry.Vector3DVal TransformToLocal(FenleLio.Geometry.Vector3DVal v)
        {
            return new Vector3DVal(_globalToLocal.TransformPoint(new Point3DVal(v)));
        }

        private FenleLio.Geometry.Vector3DVal ProjectToLocal(FenleLio.Geometry.Vector3DVal v)
        {
            return new Vector3DVal(_globalToLocal.TransformPoint(new Point3DVal(v)));
        }

        /// <summary>
        /// Handy debug event trigger
        /// </summary>
        public event EventHandler PanelUpdated;
    }
}

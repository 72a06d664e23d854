using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel {
    /// <summary>
    /// A non-linear free surface through which no flow occurs and the surface pressure is zero.
    /// This is the free surface boundary condition:
    /// <c>eta(x) = D_t phi(x)/gravity</c>
    /// and
    /// <c>eta(x) = -phi(x)/gravity</c>
    /// where <c>eta</c> is the elevation of the free surface above the undisturbed surface and
    /// <c>phi</c> is the velocity potential of the flow about the object.
    /// </summary>
	public class SimpleFreeSurface : IBVPBoundary, IBVPControlPoints, IBVPSourcePoints, IScatteredData {
        /// <summary>
        /// Optional name of the elevation panel system.
        /// </summary>
        private string _name;
        /// <summary>
        /// Time step.  This can be used internally or by time evolving boundary value problem solutions
        /// to track how close the surface gets to the numerical wave number bounds.
        /// </summary>
        private int _currentStep;
        /// <summary>
        /// Apparatus that tells the client what functions we calculate.
        /// </summary>
        private BVPReturnValues _bvpReturns;
        /// <summary>
        /// Acceleration of gravity used in the free surface condition.
        /// </summary>
        private double _gravity;
        /// <summary>
        /// Total number of panels.
        /// </summary>
        protected int _n;
        /// <summary>
        /// Time of solution.
        /// </summary>
        private double _time;
        /// <summary>
        /// Number of panels in # X.
        /// </summary>
        private int _nX;
        /// <summary>
        /// Number of panels in # Y.
        /// </summary>
        private int _nY;
        /// <summary>
        /// Physical extents of the free surface.
        /// </summary>
        protected IExtent3d _hydroExtents;
        /// <summary>
        /// Delta of panels in # X.
        /// </summary>
        private double _deltaX;
        /// <summary>
        /// Delta of panels in # Y.
        /// </summary>
        private double _deltaY;
        /// <summary>
        /// Position in the world of the reference frame defined by the velocity vector.
        /// </summary>
        private IAxis2Placement _bodyToWorld;
        /// <summary>
        /// Velocity (or speed in Hydrodynamics) of this hydrodynamic frame in the world.
        /// </summary>
        private Vector3DVal _hydroFrameVelocity;
        /// <summary>
        /// Whether the free surface moves along with the object rather than stationary.  In a doubly 
        /// periodic system this can be done easily.
        /// </summary>
        protected bool _moveFSdownstream;
        /// <summary>
        /// The grid of panels.
        /// </summary>
        protected IBVPControlPoint[] _controlGrid;
        /// <summary>
        /// Control points that are actually in the wetted area.
        /// </summary>
        protected IBVPControlPoint[] _controls;
        /// <summary>
        /// Source points that are actually in the wetted area.
        /// </summary>
        protected IBVPSourcePoint[] _sources;
        /// <summary>
        /// The (optional) writer to write summary files.
        /// </summary>
        private TecplotWriter _writer;
        /// <summary>
        /// Format of export (if exporting), defaults to no export.
        /// </summary>
        private ExportDataFormat _exportFormat;
        /// <summary>
        /// Where to write data out.
        /// </summary>
        private string _writeDirectory;

        /// <summary>
        /// Construct a free free surface.
        /// </summary>
        /// <param name="extents">Extents of the free surface.  These are used to determine the hydrodynamic frame as well; so the free surface domain
        /// must be cut to conform to the hydrodynamic frame.</param>
        /// <param name="nx">Number of panels in <c>X</c>.</param>
        /// <param name="ny">Number of panels in <c>Y</c>.</param>
        public SimpleFreeSurface(IExtent3d extents, int nx, int ny, IList<IMesh> meshes = null) {
            // Only the potential and its vertical derivative are requested from the solver; the
            // horizontal derivatives are filled in locally by Upwind.
            _bvpReturns = new BVPReturnValues();
            _bvpReturns.Phi = true;
            _bvpReturns.PhiX = false;
            _bvpReturns.PhiY = false;
            _bvpReturns.PhiZ = true;

            _currentStep = 0;
            _gravity = Gravity.StandardG;

            _hydroExtents = extents;
            _nX = nx;
            _nY = ny;

            // Panel size is extent divided by count, for example an extent of 10 with 20 panels
            // gives a delta of 0.5.
            _deltaX = (_hydroExtents.Max.X - _hydroExtents.Min.X) / (float)_nX;
            _deltaY = (_hydroExtents.Max.Y - _hydroExtents.Min.Y) / (float)_nY;

            _bodyToWorld = new Axis2Placement();
            _hydroFrameVelocity = new Vector3DVal(0, 0, 0);

            _exportFormat = ExportDataFormat.None;

            _moveFSdownstream = false;

            // Generate the grid which chops out the meshes if given.
            _controlGrid = GenerateControlGrid(meshes);

            // Now the control panels are the non-empty ones.
            _controls = _controlGrid.Where(c => c.IsValid == true).ToArray();

            // Number of control panels is number actually used.
            _n = _controls.Length;

            // Build sources.
            {
                // There is exactly one source per wetted control panel and the two arrays share
                // their index, which TimeStep, MovePointsDownStream and AbsorbingFreeSurface
                // depend on.
                _sources = new DesingularizedSource[_n];
                for (int i = 0; i < _n; i++) {
                    _sources[i] = new DesingularizedSource(_controls[i], 1);
                }

                // Reset.
                Reset();
            }
        }

        /// <summary>
        /// Reset all the values of the node points to zero.
        /// </summary>
        public void Reset() {
            // Every per-panel state value and every source strength go back to zero, so a restart
            // begins from an undisturbed surface.
            foreach (var c in _controls) {
                c.Phi = 0;
                c.PhiT = 0;
                c.PhiX = 0;
                c.PhiY = 0;
                c.PhiZ = 0;

                c.Eta = 0;
                c.EtaX = 0;
                c.EtaY = 0;
                c.PhiT = 0;
            }
            foreach (var c in _sources) {
                c.SourceStrength = 0;
            }
        }

        /// <summary>
        /// Prepares the boundary conditions for the next time step.  
        /// By default sets the boundary conditions to the current potential.
        /// This approach is Euler-esque.
        /// </summary>
        public virtual void UpdateBC() {
            // The Dirichlet value for the next solve is the potential advanced by the previous
            // step.
            foreach (var c in _controls) {
                c.PhiBC = c.Phi;
            }
        }

        /// <summary>
        /// Evaluate spatial potential derivatives with respect to the panel variables and move
        /// the panel in time based on the free surface condition using a time step of <paramref name="dt"/>.
        /// By default this uses a Euler scheme to advance the panel.  
        /// </summary>
        /// <param name="dt">Length of the time step.</param>
        protected virtual void TimeStep(Vector3DVal u, double dt) {
            // The upwind differences are only recomputed for a positive X speed; otherwise the
            // last stored EtaX and PhiX are used.
            if (u.X > 0) Upwind();

            foreach (var c in _controls) {
                // This is the kinematic condition: the surface rises with PhiZ plus the advection
                // of its slope by the frame speed.
                double eta = c.PhiZ + u.X * c.EtaX + u.Y * c.EtaY;
                c.Eta += dt * eta;

                // This is the dynamic condition with zero surface pressure, using the Eta that was
                // just advanced, so the step is semi-implicit rather than purely explicit.
                double phi = -_gravity * c.Eta + u.X * c.PhiX + u.Y * c.PhiY;
                c.Phi += dt * phi;
            }
        }

        /// <summary>
        /// This walks the full grid in row-major order, j * _nX + i, so it needs every grid panel,
        /// wetted or not, to be present in _controlGrid.
        /// </summary>
        protected void Upwind() {
            var U = new UpwindDifference(_deltaX, 2);

            for (int j = 0; j < _nY; j++) {
                // Interior points take a three-point one-sided stencil from the two panels
                // downstream in X, with the sign flipped because the array is given in reverse
                // order.
                for (int i = 0; i < _nX - 2; i++) {
                    int n = j * _nX + i;

                    double[] f = new double[] { _controlGrid[n + 2].Phi, _controlGrid[n + 1].Phi, _controlGrid[n].Phi };
                    _controlGrid[n].PhiX = -U.Evaluate(f);

                    double[] f2 = new double[] { _controlGrid[n + 2].Eta, _controlGrid[n + 1].Eta, _controlGrid[n].Eta };
                    _controlGrid[n].EtaX = -U.Evaluate(f2);
                }

                {
                    // The second-to-last panel in each row has only one downstream neighbour, so
                    // the missing value is treated as zero.
                    int n = j * _nX + _nX - 2;

                    double[] f = new double[] { 0, _controlGrid[n + 1].Phi, _controlGrid[n].Phi };
                    _controlGrid[n].PhiX = -U.Evaluate(f);

                    double[] f2 = new double[] { 0, _controlGrid[n + 1].Eta, _controlGrid[n].Eta };
                    _controlGrid[n].EtaX = -U.Evaluate(f2);
                }

                {
                    // The last panel in each row has no downstream neighbours, so both missing
                    // values are treated as zero.
                    int n = j * _nX + _nX - 1;

                    double[] f = new double[] { 0, 0, _controlGrid[n].Phi };
                    _controlGrid[n].PhiX = -U.Evaluate(f);

                    double[] f2 = new double[] { 0, 0, _controlGrid[n].Eta };
                    _controlGrid[n].EtaX = -U.Evaluate(f2);
                }
            }
        }

        /// <summary>
        /// Take all the points and move them downstream if downstream is positive, upstream if negative, by <paramref name="dx"/>.
        /// </summary>
        /// <param name="dx">Distance to move the points.</param>
        protected void MovePointsDownStream(double dx) {
            // Wrapping panels around the domain only works on the full rectangular grid, since
            // cut-out panels would break the periodic shift.
            if (HasIntersectingBodies) {
                throw new ArgumentException("Algorithm cannot move points downstream with surface piercing bodies");
            }

            double length = _hydroExtents.Max.X - _hydroExtents.Min.X;
            for (int j = 0; j < _controls.Length; j++) {
                var c = _controls[j];
                var u = _sources[j];

                // In the body frame the points drift toward -X at the frame speed times dt.
                double newX = c.Point.X - dx;

                // A panel leaving the upstream edge wraps to the far edge and starts again
                // undisturbed. For example, with Min.X of 0, a length of 10 and a newX of -0.2,
                // the new position is 9.8.
                if (newX < _hydroExtents.Min.X) {
                    // Shift control and source one length.
                    newX += length;

                    // And drop values to 0.
                    c.Phi = 0;
                    c.PhiT = 0;
                    c.PhiX = 0;
                    c.PhiY = 0;
                    c.PhiZ = 0;

                    c.Eta = 0;
                    c.EtaX = 0;
                    c.EtaY = 0;

                    u.SourceStrength = 0;
                }

                c.Point = new Point3DVal(newX, c.Point.Y, c.Point.Z);
                u.Point = new Point3DVal(newX, u.Point.Y, u.Point.Z);
            }
        }

        /// <summary>
        /// Whether the free surface moves along with the object rather than stationary.  In a doubly 
        /// periodic system this can be done easily.
        /// </summary>
        public virtual bool MoveNodesDownstream {
            get { return _moveFSdownstream; }
            set {
                _moveFSdownstream = value;
            }
        }

        /// <summary>
        /// Acceleration due to gravity uses in the computation.  Should be a positive number.
        /// </summary>
        public double G {
            get { return _gravity; }
            set { _gravity = value; }
        }

        /// <summary>
        /// Whether there are any panels that have intersected bodies.
        /// </summary>
        public bool HasIntersectingBodies {
            // When meshes remove panels, fewer wetted controls remain than grid cells.
            get { return _controlGrid.Length != _controls.Length; }
        }

        /// <summary>
        /// Set velocity of hydrodynamic frame.  This is the speed that the method <see cref="PostSolve"/> will attempt to accommodate.
        /// <see cref="Axis2Placement"/> reference frame as well.
        /// </summary>
        public bool SetHydrodynamicFrameVelocity(Vector3DVal u) {
            _hydroFrameVelocity = u;
            return true;
        }

        public bool PreSolve(double time) {
            _time = time;
            // The boundary values are fixed before the solve at this time.
            UpdateBC();
            return true;
        }

        /// <summary>
        /// The order here matters: write out, optionally shift the grid, advance the surface, move
        /// the frame, then count the step.
        /// </summary>
        public bool PostSolve(double dt) {
            // Write out before changing time step in case time integration is used.
            WriteOut();

            // Update time step.
            {
                // Have to update and record quantities before shifting points downstream to avoid challenges of indexing and careful tracking
                // over the interval.
                Vector3DVal u = _hydroFrameVelocity;
                if (_moveFSdownstream) {
                    MovePointsDownStream(_hydroFrameVelocity.X * dt);
                    // Once the grid itself moves with the frame, advection is zeroed so the speed
                    // is not applied twice.
                    u = new Vector3DVal();      // Don't allow the points to move both down stream and by the free stream.
                }

                // Evaluate spatial derivatives and advance in time.
                TimeStep(u, dt);

                // Move body.
                _bodyToWorld.Translate(_hydroFrameVelocity.ScalarMultiply(dt));
            }
            _currentStep++;
            return true;
        }

        /// <summary>
        /// Reference frame position of the reference frame with respect to some global frame.  The frame is velocity ccordinate frame.
        /// </summary>
        public IAxis2Placement ToWorld {
            get {
                return _bodyToWorld;
            }
        }

        /// <summary>
        /// Type of Boundary Condition.
        /// </summary>
        public virtual BoundaryConditionType BCType {
            get { return BoundaryConditionType.Dirichlet; }
        }

        /// <summary>
        /// Apparatus that tells the client what functions we calculate.
        /// </summary>
        public BVPReturnValues BVPReturns {
            get { return _bvpReturns; }
        }

        /// <summary>
        /// Collection of control points in method.
        /// </summary>
        public IBVPControlPoint[] Controls {
            get { return _controls; }
        }

        /// <summary>
        /// Collection of source points in method.
        /// </summary>
        public IBVPSourcePoint[] Sources {
            get { return _sources; }
        }

        /// <summary>
        /// Number of points in the wave model.
        /// </summary>
        public int DisplayCount {
            get { return _n; }
        }

        /// <summary>
        /// Enumeration of all points within the geometric representation of this collection of points.
        /// </summary>
        public IEnumerable<Point3DVal> DisplayPoints { get { return _controls.Select(p => { Point3DVal t = _bodyToWorld.TransformPoint(p.Point); return t; }); } }

        /// <summary>
        /// All scalars.
        /// </summary>
        public IDictionary<string, IEnumerable<double>> DisplayScalars {
            get {
                Dictionary<string, IEnumerable<double>> retval = new Dictionary<string, IEnumerable<double>>();
                retval.Add("Eta", _controls.Select(p => p.Eta));
                retval.Add("Phi", _controls.Select(p => p.Phi));
                retval.Add("PhiT", _controls.Select(p => p.PhiT));
                retval.Add("BC", _controls.Select(p => p.PhiBC));
                retval.Add("Area", _controls.Select(p => p.Area));

                return retval;
            }
        }

        /// <summary>
        /// All vectors.  Subject to change when partial derivatives standardize.
        /// </summary>
        public IDictionary<string, IEnumerable<Vector3DVal>> DisplayVectors {
            get {
                Dictionary<string, IEnumerable<Vector3DVal>> retval = new Dictionary<string, IEnumerable<Vector3DVal>>();
                retval.Add("GradPhi", _controls.Select(p => p.GradPhi));
                retval.Add("GradEta", _controls.Select(p => p.GradEta));
                retval.Add("Normal", _controls.Select(p => p.Normal));

                return retval;
            }
        }

        /// <summary>
        /// Set the properties of the write out of the object.
        /// </summary>
        /// <param name="path">Full path to the directory to write out, appropriately escaped.</param>
        /// <param name="id">The identifcation prefix for this element - proposed be unique for each 
        /// freesurface group in the numerical solution.</param>
        /// <param name="format">How to write it out.</param>
        public void SetWriteOut(string path, string id, ExportDataFormat format) {
            _exportFormat = format;
            _writeDirectory = path;
            _name = id;
        }

        /// <summary>
        /// If the object is set up to write out, write it out.  It might get written frequently, the client 
        /// must track any control of writing out themself.
        /// </summary>
        private void WriteOut() {
            // Output file names carry _currentStep, so each call writes a new file per step.
            if (_exportFormat == ExportDataFormat.None) return;

            string spath = Path.Combine(_writeDirectory, _name + "Panels");
            var summary = _name + " panel data at time = " + _time.ToString() + " seconds";

            if (_exportFormat == ExportDataFormat.StandardColumn || _exportFormat == ExportDataFormat.All) {
                ScatteredDataWriters.StandardWriter(spath + "_" + _currentStep.ToString() + ".dat", this, summary, "G6", " ");
            }

            if (_exportFormat == ExportDataFormat.Vtk || _exportFormat == ExportDataFormat.All) {
                // For the control points to be "wetted" the generated grid must be tested.
                if (_controls.Length == _nX * _nY) {

                    // Export the safest one if possible.  Need the grid point count to avoid exporting spurious elements.
                    ScatteredDataWriters.VtkStucturedGrid(spath + "_" + _currentStep.ToString() + ".vtk", this, _nX, _nY, 1, summary, "G6");
                } else {

                    // Export the generic scatter.
                    ScatteredDataWriters.VtkScatteredData(spath + "_" + _currentStep.ToString() + ".vtk", this, summary, "G6");
                }
            }

            if (_exportFormat == ExportDataFormat.Tecplot || _exportFormat == ExportDataFormat.All) {
                // The Tecplot writer is created on step 0 only, so exporting in this format must
                // start at the first step.
                if (_currentStep == 0) {
                    _writer = new TecplotWriter(spath + ".tp", summary);
                }
                _writer.WriteZone(new TecplotIZone(this, _name, _time));
            }
        }

        /// <summary>
        /// Generate a control grid to represent the free surface.
        /// </summary>
        /// <param name="meshes">Optional collection of meshes that are chopped out of the grid.  If provided, 
        /// the panels inside the meshes' intersections with the free surface are marked invalid.  If null, this does not apply.</param>
        private IBVPControlPoint[] GenerateControlGrid(IList<IMesh> meshes) {
            var retval = new SimpleControlPanel[_nX * _nY];
            double area = _deltaX * _deltaY;

            int n = 0;
            // Panel centres sit half a delta inside each cell. Floating-point accumulation in the
            // step loop could produce one point more or fewer than _nX * _nY.
            for (double y = _hydroExtents.Min.Y + 0.5 * _deltaY; y < _hydroExtents.Max.Y; y += _deltaY) {
                for (double x = _hydroExtents.Min.X + 0.5 * _deltaX; x < _hydroExtents.Max.X; x += _deltaX) {
                    retval[n++] = new SimpleControlPanel(new Point3DVal(x, y, 0), Vector3DVal.UnitZ, area);
                }
            }

            // Stop if no meshes need to be handled.
            if (meshes == null) {
                return retval;
            }

            var plane = new Plane(new Point3DVal(0, 0, 0), new Vector3DVal(0, 0, 1));

            // Record the meshes' intersections into polygons to use for a point inside polygon test.
            var chop = new List<Polygon2D>();
            foreach (var m in meshes) {
                // The offset is 1% of the mesh length in X, applied away from the origin on each
                // axis.
                var x = (m.Extents.Max.X - m.Extents.Min.X) / (double)100;
                foreach (var p in m.IntersectWithPlane(plane)) {
                    IList<Point2DVal> verts = new List<Point2DVal>();
                    foreach (var v in p.Vertices) {
                        // Displace by 1% of size of body w.r.t to the free surface to avoid false positives on inclusion within polygon.
                        verts.Add(new Point2DVal(v.X + x * Math.Sign(v.X), v.Y + x * Math.Sign(v.Y)));
                    }

                    // Close up the polygon polyline explicitly.
                    verts.Add(verts.First());

                    chop.Add(new Polygon2D(verts));
                }
            }

            // Chop out panels.
            foreach (var p in retval) {
                // A panel is invalid if its centre is inside or on any of the intersection
                // polygons.
                p.IsValid = true;

                // Test the panel center for inside value for each possibly multiply connected polyline.
                Point2DVal test = new Point2DVal(p.Point.X, p.Point.Y);
                foreach (var poly in chop) {
                    bool online = false;
                    // A non-short-circuit | is used, so the on-line flag set by the call is still
                    // read after it.
                    if (poly.InsidePolygon(test, out online) | online) {
                    // Invalidate this control panel.
                        p.IsValid = false;
                    }
                }
            }

            return retval;
        }
    }

    // Phase 2 elaborations on simple free surface.
    // -------------------------------------------

    /// <summary>
    /// A free surface boundary condition that removes gravity waves entering the absorbing region.
    /// </summary>
    public class AbsorbingFreeSurface : SimpleFreeSurface {
        #region Fields
        private double _x0;
        private double _y0;
        double[] _mu;
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Region 1 to 4 puts the damping origin at the centre of the min-X, min-Y, max-X or max-Y
        /// edge. Any other value leaves the origin at (0,0).
        /// </summary>
        public AbsorbingFreeSurface(int region, IExtent3d extents, int nx, int ny)
            : base(extents, nx, ny) {
            // Determine the characteristic length of the region.
            double Lx = _hydroExtents.Max.X - _hydroExtents.Min.X;
            double Ly = _hydroExtents.Max.Y - _hydroExtents.Min.Y;
            // The characteristic length is the geometric mean of the two sides, for example sides
            // of 4 and 9 give an L of 6.
            double L = Math.Sqrt(Lx * Ly);

            // Determine where the origin is.
            if (region == 1) {
                _x0 = _hydroExtents.Min.X;
                _y0 = 0.5 * (_hydroExtents.Min.Y + _hydroExtents.Max.Y);
            } else if (region == 2) {
                _x0 = 0.5 * (_hydroExtents.Min.X + _hydroExtents.Max.X);
                _y0 = _hydroExtents.Min.Y;
            } else if (region == 3) {
                _x0 = _hydroExtents.Max.X;
                _y0 = 0.5 * (_hydroExtents.Min.Y + _hydroExtents.Max.Y);
            } else if (region == 4) {
                _x0 = 0.5 * (_hydroExtents.Min.X + _hydroExtents.Max.X);
                _y0 = _hydroExtents.Max.Y;
            }

            // Set the magnitude of the damping parameter.
            double muMag = 1.0 * Math.Sqrt(G / L) / (L * L);

            // Create the damping parameter for the panel method.
            _mu = new double[_n];
            for (int i = 0; i < _n; i++) {
                double dx = _controls[i].Point.X - _x0;
                double dy = _controls[i].Point.Y - _y0;
                // Damping grows with the squared distance from the origin, so it is zero at the
                // origin and strongest far from it.
                _mu[i] = muMag * (dx * dx + dy * dy);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Like the base step, the upwind slopes are recomputed for a positive X speed before the
        /// damped advance.
        /// </summary>
        protected override void TimeStep(Vector3DVal u, double dt) {
            if (u.X > 0) Upwind();

            for (int i = 0; i < _n; i++) {
                IBVPControlPoint c = _controls[i];
                {
                    // The term -mu*Eta relaxes the elevation toward zero at a rate set by that
                    // panel's mu.
                    double eta = c.PhiZ + u.X * c.EtaX + u.Y * c.EtaY - _mu[i] * c.Eta;
                    c.Eta += dt * eta;
                }

                // For now don't move the control points, may destabilize the method.
                {
                    double phi = -G * c.Eta + u.X * c.PhiX + u.Y * c.PhiY - _mu[i] * c.Phi;
                    c.Phi += dt * phi;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Absorbing Free Surface Conditions Don't rock with time - indexing problems.
        /// </summary>
        public override bool MoveNodesDownstream {
            get { return _moveFSdownstream; }
            set {
                // _mu is indexed by each panel's position when it is built, so moving the points
                // would leave the damping wrong.
                throw new NotImplementedException("AbsorbingFreeSurface logic and indexing doesn't allow time-varying grid");
            }
        }
        #endregion
    }

    // Pure Neumann and Dirichlet boundary condition free surfaces.

    /// <summary>
    /// An upstream free surface where the potential is held at zero at the free surface, regardless of vessel ground 
    /// plane contact.  The result of its application to the entire upstream free surface should generate equal and
    /// opposite response in the free surface downstream in both the pressure and transom waves.  This
    /// represents the purest example of a Dirichlet boundary condition.
    /// </summary>
    public class UpstreamFreeSurfacePhi0 : SimpleFreeSurface {
        #region Construction and Destruction
        public UpstreamFreeSurfacePhi0(IExtent3d extents, int nx, int ny) : base(extents, nx, ny) { }
        #endregion

        #region Methods 
        public override void UpdateBC() {
            foreach (var c in _controls) {
                // The potential is held at zero on every panel for each solve.
                c.PhiBC = 0;
            }
        }
        #endregion
    }

    /// <summary>
    /// An upstream free surface where no flow is occurring through the panels via a Neumann boundary
    /// condition on panels facing the <c>X</c> direction.  The result of its application to the entire upstream free surface should generate equal and
    /// opposite response in the free surface downstream in both the pressure and transom waves.
    /// </summary>
    public class UpstreamFreeSurfacePhiX0 : SimpleFreeSurface {
        #region Construction and Destruction
        public UpstreamFreeSurfacePhiX0(IExtent3d extents, int nx, int ny) : base(extents, nx, ny) {
            // Change panel orientation to face X and rebuild the sources.
            for (int i = 0; i < _n; i++) {
                // The panels are rebuilt with a +X normal and put in the grid too, which holds
                // every panel in the same order as there are no meshes; the sources are rebuilt
                // so that they point at the new controls.
                _controlGrid[i] = _controls[i] = new SimpleControlPanel(_controls[i].Point, new Vector3DVal(1, 0, 0), _controls[i].Area);
                _sources[i] = new DesingularizedSource(_controls[i], 1);
            }

            // Reset and clear all the values.
            Reset();
        }
        #endregion
        #region Methods 
        public override BoundaryConditionType BCType {
            get { return BoundaryConditionType.Neumann; }
        }

        public override void UpdateBC() {
            foreach (var c in _controls) {
                // With a Neumann type, zero means no flow through the panel normal.
                c.PhiBC = 0;
            }
        }
        #endregion
    }
}

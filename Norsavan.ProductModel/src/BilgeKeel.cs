using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using DisplayNameAttribute = FenleLio.Framework.DisplayNameAttribute;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Represents a hull bilge keel.
    /// </summary>
    public class BilgeKeel : ComponentBase, IBilgeKeel
    {
        #region Fields

        /// <summary>
        /// Cached bilge keel length.
        /// </summary>
        private double _length;

        /// <summary>
        /// Collection of tuples representing bilge keel trace offsets at X locations with the 
        /// corresponding dihedral angle and width.
        /// </summary>
        /// <remarks>The first point is considered the aft point.</remarks>
        private ObservableList<PersistableTuple<Point3DVal, double, double>> _trace;

        /// <summary>
        /// Collection of normal vectors for the bk trace in the same order as _trace
        /// </summary>
        private List<Vector3DVal> _normals;
        #endregion // Fields

        #region Construction

        /// <summary>
        /// Creates a new bilge keel with default values.
        /// </summary>
        public BilgeKeel() :
            base()
        {
            // Two coincident points at the origin pass CheckValidTrace, because X ordering is only
            // tested from the third point on. The keel starts with zero length and a degenerate
            // strip.
            SetTrace(0.0, 0.0);
        }

        /// <summary>
        /// Creates a new bilge keel with user input values.
        /// </summary>
        /// <param name="length">Length of bilge keel measured along its midline or normal to a longitudinal girth
        /// depending on the creation method.</param>
        /// <param name="width">Width of bilge keel.</param>
        public BilgeKeel(double length, double width, IAxis2Placement bkPlacement = null)
        {
            // Values down to -EffZero are accepted so that round-off near zero is not rejected.
            // Zero length or width is allowed.
            if (length < -MathUtil.EffZero || width < -MathUtil.EffZero)
            {
                throw new ArgumentOutOfRangeException("Cannot specify a negative bilge keel length or width");
            }

            SetTrace(length, width, bkPlacement);
        }

        public BilgeKeel(IList<PersistableTuple<Point3DVal, double, double>> trace)
        {
            // Validate the trace input
            Exception ex = null;
            // Validation runs before _trace is assigned, so an invalid trace throws the exception
            // built by CheckValidTrace and is never stored.
            if (CheckValidTrace(trace, out ex))
            {
                _trace = new ObservableList<PersistableTuple<Point3DVal, double, double>>(trace);
                _trace.ObservableCollectionChanged += BilgeKeelTraceChanged;
            }
            else
                throw ex;

            // Length comes from the trace here, unlike SetTrace(length, width, ...), which keeps
            // the requested length.
            ComputeLengthFromTrace();
            CreateGeometryFromTrace();
        }

        /// <summary>
        /// Any edit through the observable trace recomputes _length from the points, which replaces
        /// a length that SetTrace stored directly, and then rebuilds the surface.
        /// </summary>
        private void BilgeKeelTraceChanged(object sender, EventArgs e)
        {
            ComputeLengthFromTrace();
            CreateGeometryFromTrace();
        }
        #endregion // Construction

        #region Private Methods

        /// <summary>
        /// Determines if a given trace is valid.
        /// </summary>
        /// <param name="trace">The trace to check.</param>
        /// <param name="ex">An optional exception to return.</param>
        /// <returns>True if the trace is valid, false otherwise.</returns>
        private bool CheckValidTrace(IList<PersistableTuple<Point3DVal, double, double>> trace, out Exception ex)
        {
            ex = null;
            if (trace == null || trace.Count < 2)
            {
                ex = new ArgumentException("Invalid bilge keel trace in BilgeKeel constructor.");
                return false;
            }
            else
            {
                // The first two points fix the direction with no tolerance, and equal X there
                // counts as decreasing. From the third point on, each X must move more than
                // EffZero further in that direction, so X = 0,1,2 passes and X = 0,1,1 fails. A
                // two-point trace is not checked beyond this.
                bool increasingX = trace[1].Item1.X > trace[0].Item1.X;
                for (int i = 2; i < trace.Count; i++)
                {
                    if (i > 0)
                    {
                        if ((increasingX && trace[i].Item1.X <= trace[i - 1].Item1.X + MathUtil.EffZero) ||
                            (!increasingX && trace[i].Item1.X >= trace[i - 1].Item1.X - MathUtil.EffZero))
                        {
                            ex = new ArgumentException("Bilge keel trace input must be monotonically varying in X");
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compute length from the trace.
        /// </summary>
        private void ComputeLengthFromTrace()
        {
            _length = 0.0;

            // Trace tuples are (root point, dihedral angle, width). Root points fill the front
            // half of the list and edge points are appended after them, so the edge of root i sits
            // at trace count + i. Each edge is the root plus a width vector that starts along +Y
            // and is rolled about X by the dihedral angle.
            List<Point3DVal> points = new List<Point3DVal>();
            int index = 0;
            foreach (var pt in _trace)
            {
                points.Insert(index++, pt.Item1);
                Transformation rollTrans = new Transformation();
                rollTrans.RotateAboutAxis(pt.Item2, Vector3DVal.UnitX);
                Vector3DVal dirn = rollTrans.TransformVector(pt.Item3 * Vector3DVal.UnitY);
                points.Add(pt.Item1 + dirn);
            }

            // Two or more trace points always give at least four points here. With fewer, _length
            // stays 0.
            if (points.Count > 2)
            {
                try
                {
                    // Length is the distance between the first and last root points after
                    // projection onto a plane fitted through all roots and edges. Example: roots
                    // (0,0,0) and (10,0,0) with width 1 and angle 0 fit the plane z = 0 and give
                    // 10.
                    Plane bkPlane = new Plane(points);
                    Point3DVal ptAft = bkPlane.ClosestPointTo(_trace[0].Item1);
                    Point3DVal ptFwd = bkPlane.ClosestPointTo(_trace[_trace.Count - 1].Item1);
                    _length = (ptFwd - ptAft).Length;
                }
                catch
                {
                    // When the plane fit throws, the X span of the end points is used instead.
                    _length = Math.Abs(_trace[_trace.Count - 1].Item1.X - _trace[0].Item1.X);
                }
            }
        }


        /// <summary>
        /// Create geometry from the trace.
        /// </summary>
        private void CreateGeometryFromTrace()
        {
            if (_trace == null)
                throw new InvalidOperationException("Null bilge keel trace found when trying to create bilge keel geometry.");

            // This uses the same root/edge layout as ComputeLengthFromTrace. After the loop, index
            // equals the trace count, so the edge of root i is at index + i.
            List<Point3DVal> points = new List<Point3DVal>();
            List<IList<int>> faces = new List<IList<int>>();
            int index = 0;

            foreach (var pt in _trace)
            {
                points.Insert(index++, pt.Item1);
                Transformation rollTrans = new Transformation();
                rollTrans.RotateAboutAxis(pt.Item2, Vector3DVal.UnitX);
                Vector3DVal dirn = rollTrans.TransformVector(pt.Item3 * Vector3DVal.UnitY);
                points.Add(pt.Item1 + dirn);
            }

            // One quad per trace segment: root i, root i+1, edge i+1, edge i. With three trace
            // points the faces are (0,1,4,3) and (1,2,5,4).
            for (int i = 0; i < index - 1; i++)
            {
                List<int> faceIndices = new List<int>();
                faceIndices.Add(i);
                faceIndices.Add(i + 1);
                faceIndices.Add(index + i + 1);
                faceIndices.Add(index + i);
                faces.Add(faceIndices);
            }

            Mesh bkMesh = new Mesh(points, faces);

            // The old faces are destroyed before the new one is added, and listeners are notified
            // only after the new geometry exists.
            _brep.Destroy();
            _brep.CreateFaceFromSurface(bkMesh);
            OnGeometryChanged();
            RaiseNotifyPersistableStateChanged();
        }
        #endregion // Private Methods

        #region Properties

        #region Bilge Keel Parameters Category

        /// <summary>
        /// Gets the bilge keel length.
        /// </summary>
        [Unit(BaseDimension.LinearDisplacement)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Length")]
        [Category("Bilge Keel Parameters")]
        [Description("The length of the bilge keel. The definition of the bilge keel length depends on how the bilge keel trace was defined.")]
        [PropertyOrder(4)]
        public double Length
        {
            get
            {
                return _length;
            }
        }


        /// <summary>
        /// Computes the width (perpendicular to the bilge keel) at a given X location on the bilge keel.
        /// </summary>
        /// <param name="xLoc">Query X location.</param>
        /// <returns>Bilge keel width.</returns>
        [Unit(BaseDimension.LinearDisplacement)]
        [TypeConverter(typeof(UnitConverter))]
        public double WidthAtX(double xLoc)
        {
            // Because prevPt starts equal to the first point, the first pass is a zero-length
            // segment, so an X within EffZero of the first point returns that point's width.
            var prevPt = _trace[0];
            foreach (var thisPt in _trace)
            {
                double xMin = Math.Min(thisPt.Item1.X, prevPt.Item1.X);
                double xMax = Math.Max(thisPt.Item1.X, prevPt.Item1.X);
                // The first segment whose X range, widened by EffZero, contains xLoc wins, so at a
                // shared vertex the earlier segment is used. xLoc is clamped into the segment so
                // the tolerance never extrapolates. Example: X 0 and 10 with widths 0.4 and 0.6
                // give 0.5 at X 5.
                if (xLoc >= xMin - MathUtil.EffZero && xLoc <= xMax + MathUtil.EffZero)
                {
                    // A segment with no X extent returns the mean of its two widths.
                    if (MathUtil.IsZero(thisPt.Item1.X - prevPt.Item1.X))
                        return 0.5 * (prevPt.Item3 + thisPt.Item3);
                    else
                        return Interpolators.Linear(prevPt.Item1.X, thisPt.Item1.X, Math.Max(xMin, Math.Min(xMax, xLoc)), prevPt.Item3, thisPt.Item3);
                }
                prevPt = thisPt;
            }
            // An X outside the trace's range yields 0 rather than an exception.
            return 0.0;
        }


        /// <summary>
        /// Computes the width (perpendicular to the bilge keel) at a given arc length fraction along the bilge keel.
        /// </summary>
        /// <param name="sFrac">The arc length fraction along the bilge keel. [0. - 1.]</param>
        /// <returns>Bilge keel width at a given arc length fraction along the bilge keel.</returns>
        [Unit(BaseDimension.LinearDisplacement)]
        [TypeConverter(typeof(UnitConverter))]
        public double WidthAtS(double sFrac)
        {
            // Fractions outside [0, 1] return 0 instead of extrapolating.
            if (sFrac < 0.0 || sFrac > 1.0)
                return 0.0;

            // Compute the knots and control points
            List<double> knots = new List<double>();
            List<ValueControlPoint> cpts = new List<ValueControlPoint>();

            // Create a b-spline on arclength for the trace
            double totalLength = 0.0;
            var prevPt = new Point3DVal();
            for (int i = 0; i < this._trace.Count; i++)
            {
                if (i > 0)
                    totalLength += _trace[i].Item1.DistanceTo(prevPt);

                knots.Add(totalLength);
                cpts.Add(new ValueControlPoint(_trace[i].Item3));
                prevPt = _trace[i].Item1;
            }
            // When all points coincide there is no length to parameterize, so the mean of the end
            // widths is returned.
            if (MathUtil.IsZero(totalLength))
                return 0.5 * (_trace[0].Item3 + _trace[_trace.Count - 1].Item3);
            else
            {
                // The spline has degree 1 with the widths as control values and is evaluated at
                // sFrac times the total length.
                BSpline1p<ValueControlPoint> nct = new BSpline1p<ValueControlPoint>(1, knots, cpts);
                double arcLength = sFrac * totalLength;
                return nct.Evaluate(arcLength, evaluateExtended: true).Value;
            }
        }


        /// <summary>
        /// Computes the average width of the bilge keel.
        /// </summary>
        [Unit(BaseDimension.LinearDisplacement)]
        [TypeConverter(typeof(UnitConverter))]
        [DisplayName("Average Width")]
        [Category("Bilge Keel Parameters")]
        [Description("The average bilge keel width over its length.")]
        [PropertyOrder(5)]
        public double AverageWidth
        {
            get
            {
                // Compute using integration
                TrapezoidalIntegrator ti = new TrapezoidalIntegrator(0);
                // prevPt is not read on the first pass, where the integrator is reset at distance
                // 0.
                var prevPt = new Point3DVal();
                double currLength = 0.0;
                for (int i = 0; i < _trace.Count; i++)
                {
                    if (i == 0)
                        ti.Reset(0, _trace[i].Item3);
                    else
                    {
                        currLength += _trace[i].Item1.DistanceTo(prevPt);
                        ti.Step(currLength, _trace[i].Item3);
                    }
                    prevPt = _trace[i].Item1;
                }

                // The mean is the trapezoidal area of width over chord length divided by that
                // length. Example: widths 0.4 and 0.6 over a length of 10 give an area of 5 and a
                // mean of 0.5. A zero-length trace returns 0.
                if (!MathUtil.IsZero(currLength))
                    return ti.Area / currLength;
                else
                    return 0.0;
            }
        }


        /// <summary>
        /// Computes the angle at a given X location on the bilge keel.
        /// </summary>
        /// <param name="xLoc">Query X location.</param>
        /// <returns>Bilge Keel angle.</returns>
        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        public double AngleAtX(double xLoc)
        {
            // This uses the same segment search, clamping and zero-extent handling as WidthAtX,
            // applied to the dihedral angle.
            var prevPt = _trace[0];
            foreach (var thisPt in _trace)
            {
                double xMin = Math.Min(thisPt.Item1.X, prevPt.Item1.X);
                double xMax = Math.Max(thisPt.Item1.X, prevPt.Item1.X);
                if (xLoc >= xMin - MathUtil.EffZero && xLoc <= xMax + MathUtil.EffZero)
                {
                    if (MathUtil.IsZero(thisPt.Item1.X - prevPt.Item1.X))
                        return 0.5 * (prevPt.Item2 + thisPt.Item2);
                    else
                        return Interpolators.Linear(prevPt.Item1.X, thisPt.Item1.X, Math.Max(xMin, Math.Min(xMax, xLoc)), prevPt.Item2, thisPt.Item2);
                }
                prevPt = thisPt;
            }
            return 0.0;
        }


        /// <summary>
        /// Computes the angle at a given arc length fraction along the bilge keel.
        /// </summary>
        /// <param name="sFrac">The arc length fraction along the bilge keel. [0. - 1.]</param>
        /// <returns>Bilge keel angle at a given arc length fraction along the bilge keel.</returns>
        [Unit(DerivedDimension.Angle)]
        [TypeConverter(typeof(UnitConverter))]
        public double AngleAtS(double sFrac)
        {
            // This builds the same chord-length spline as WidthAtS, on the dihedral angles.
            if (sFrac < 0.0 || sFrac > 1.0)
                return 0.0;

            // Compute the knots and control points
            List<double> knots = new List<double>();
            List<ValueControlPoint> cpts = new List<ValueControlPoint>();

            // Create a b-spline on arclength for the trace
            double totalLength = 0.0;
            var prevPt = new Point3DVal();
            for (int i = 0; i < this._trace.Count; i++)
            {
                if (i > 0)
                    totalLength += _trace[i].Item1.DistanceTo(prevPt);

                knots.Add(totalLength);
                cpts.Add(new ValueControlPoint(_trace[i].Item2));
                prevPt = _trace[i].Item1;
            }
            if (MathUtil.IsZero(totalLength))
                return 0.5 * (_trace[0].Item2 + _trace[_trace.Count - 1].Item2);
            else
            {
                BSpline1p<ValueControlPoint> nct = new BSpline1p<ValueControlPoint>(1, knots, cpts);
                double arcLength = sFrac * totalLength;
                return nct.Evaluate(arcLength, evaluateExtended: true).Value;
            }
        }


        /// <summary>
        /// Gets the bilge keel forward point.
        /// </summary>
        [Unit(BaseDimension.LinearDisplacement)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Forward Point")]
        [Category("Bilge Keel Parameters")]
        [Description("The forward point on the bilge keel trace.")]
        [PropertyOrder(1)]
        public Point3DVal ForwardPoint
        {
            get
            {
                // The end with the larger X is forward, whichever end comes first in the trace.
                // When the end X values are equal, the last point is returned here and also by
                // AftPoint.
                if (_trace == null || _trace.Count < 2)
                    throw new InvalidOperationException("Invalid bilge keel trace.");

                // Determine the forward and aft points based on the point with the larger X-value
                return _trace[(_trace[0].Item1.X > _trace[_trace.Count - 1].Item1.X) ? 0 : _trace.Count - 1].Item1;
            }
        }


        /// <summary>
        /// Gets the bilge keel aft point.
        /// </summary>
        [Unit(BaseDimension.LinearDisplacement)]
        [TypeConverter(typeof(Point3dConverter))]
        [DisplayName("Aft Point")]
        [Category("Bilge Keel Parameters")]
        [Description("The aft point on the bilge keel trace.")]
        [PropertyOrder(2)]
        public Point3DVal AftPoint
        {
            get
            {
                // The end with the smaller X is aft, whichever end comes first in the trace.
                if (_trace == null || _trace.Count < 2)
                    throw new InvalidOperationException("Invalid bilge keel trace.");

                // Determine the forward and aft points based on the point with the larger X-value
                return _trace[(_trace[0].Item1.X < _trace[_trace.Count - 1].Item1.X) ? 0 : _trace.Count - 1].Item1;
            }
        }

        /// <summary>
        /// Gets the bilge keel trace.
        /// </summary>
        /// <remarks>A bilge keel trace is defined as a collection of points,
        /// dihedral angle and width to optimally represent the geometry.
        /// Both the dihedral angles and widths are interpolated along the trace.</remarks>
        [TypeConverter(typeof(BilgeKeelTraceConverter))]
        [DisplayName("Bilge Keel Trace")]
        [Category("Bilge Keel Parameters")]
        [Description("The bilge keel trace offsets, dihedral angles, and widths.")]
        [PropertyOrder(12)]
        public ICollection<PersistableTuple<Point3DVal, double, double>> Trace
        {
            // This exposes the live list. Changes made through it raise
            // ObservableCollectionChanged, which recomputes length and geometry.
            get { return _trace; }
        }

        [DisplayName("Bilge Keel Normals")]
        [Category("Bilge Keel Parameters")]
        [Description("The bilge keel trace normals. This will return null if the normals were not overriden..")]
        [PropertyOrder(13)]
        public IEnumerable<PersistableTuple<Point3DVal, Vector3DVal>> Normals
        {
            get {
                if (_normals == null)
                {
                    return null;
                }

                // Normals are paired with trace points by index, stopping at the shorter sequence,
                // so a trace replaced after SetNormals is paired only up to the smaller count.
                var tracePoints = _trace.Select(p => p.Item1).GetEnumerator();
                var normalsEnumerator = _normals.GetEnumerator();
                var normalsPlusTrace = new List<PersistableTuple<Point3DVal, Vector3DVal>>();
                while (tracePoints.MoveNext() && normalsEnumerator.MoveNext())
                {
                    normalsPlusTrace.Add(new PersistableTuple<Point3DVal, Vector3DVal>(tracePoints.Current, normalsEnumerator.Current));
                }
                return normalsPlusTrace;
            }
        }

        #endregion // Bilge Keel Parameters Category
        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// Sets the bilge keel trace using length, width, and optional 
        /// bilge keel coordinate frame. Results in a straight-line 
        /// planar parallel plate bilge keel.
        /// </summary>
        /// <param name="length">Bilge keel length measured along its midline.</param>
        /// <param name="width">Bilge keel width.</param>
        /// <param name="placement">Optional bilge keel coordinate frame.
        /// If given, the bilge keel sits in the plane defined by the X and Y axes with 
        /// its origin positioned at the origin.
        /// If not given, the bilge keel is placed at the slope break plane tangent (T0)
        /// and vertical offset (e0) coordinates.
        /// The bilge keel length is measured parallel to the local X axis.
        /// The bilge keel width is measured parallel to the local Y axis.</param>
        /// <remarks>Does not allow for an iterative algorithm to set the trace to a hull.</remarks>
        public void SetTrace(double length, double width, IAxis2Placement bkPlacement = null)
        {
            List<PersistableTuple<Point3DVal, double, double>> pointList =
                new List<PersistableTuple<Point3DVal, double, double>>();

            // Root points sit at y = -width/2 and the unrolled width vector points along +Y, so
            // the strip spans -width/2 to +width/2 about the origin. Example: length 4 and width 1
            // give roots at x = -2 and 2, y = -0.5, with edges at y = 0.5.
            Point3DVal aftPt = new Point3DVal(-0.5 * length, -0.5 * width, 0.0);
            Point3DVal fwdPt = new Point3DVal(0.5 * length, -0.5 * width, 0.0);

            if (bkPlacement == null)
            {
                // Simple planar XY aligned bilge keel
                pointList.Add(new PersistableTuple<Point3DVal, double, double>(aftPt, 0, width));
                pointList.Add(new PersistableTuple<Point3DVal, double, double>(fwdPt, 0, width));
            }
            else
            {
                double dihedralAngle = 0.0;
                // The dihedral angle is the angle between +Y and the placement's Y axis projected
                // onto the YZ plane, negated when that axis points down in Z. A Y axis along X
                // leaves the angle at 0. Example: Y axis (0,0,1) gives pi/2 and (0,0,-1) gives
                // -pi/2.
                Vector3DVal projVec = new Vector3DVal(0, bkPlacement.YAxis.Y, bkPlacement.YAxis.Z);
                if (!MathUtil.IsZero(projVec.Length))
                    dihedralAngle = Vector3DVal.AngleBetween(Vector3DVal.UnitY, projVec);

                if (bkPlacement.YAxis.Z < 0.0)
                    dihedralAngle *= -1.0;

                // Faster (i.e., no plane intersection)
                pointList.Add(new PersistableTuple<Point3DVal, double, double>(bkPlacement.TransformPoint(aftPt), dihedralAngle, width));
                pointList.Add(new PersistableTuple<Point3DVal, double, double>(bkPlacement.TransformPoint(fwdPt), dihedralAngle, width));

            }

            Exception ex = null;
            // Validating before touching _trace leaves the current trace intact when the new one
            // is rejected.
            if (!CheckValidTrace(pointList, out ex))
                throw ex;
            else
            {
                // Replace Trace.
                if (_trace == null)
                {
                    _trace = new ObservableList<PersistableTuple<Point3DVal, double, double>>(pointList);
                    _trace.ObservableCollectionChanged += BilgeKeelTraceChanged;
                }
                else
                {
                    // Detaching the handler keeps Clear and AddRange from recomputing length and
                    // geometry on a partly built list. Geometry is rebuilt once below.
                    _trace.ObservableCollectionChanged -= BilgeKeelTraceChanged;
                    _trace.Clear();
                    _trace.AddRange(pointList);
                    _trace.ObservableCollectionChanged += BilgeKeelTraceChanged;
                }
                // The requested midline length is kept instead of being recomputed from the trace.
                this._length = length;

                CreateGeometryFromTrace();
            }
        }

        /// <summary>
        /// Sets the bilge keel trace using a collection of trace points, angles, and widths.
        /// </summary>
        /// <param name="points">Bilge keel trace points.</param>
        /// <param name="angles">Bilge keel dihedral angles.</param>
        /// <param name="widths">Bilge keel width.</param>
        public void SetTrace(ICollection<Point3DVal> points, ICollection<double> angles, ICollection<double> widths)
        {
            if (points == null || angles == null)
                throw new ArgumentNullException("Invalid null argument passed into SetTrace");

            if (points.Count < 2)
                throw new ArgumentException("Trace must have at least 2 points.");

            if (points.Count != angles.Count || points.Count != widths.Count)
                throw new ArgumentException("Number of points must equal number of angles and number of widths");

            List<PersistableTuple<Point3DVal, double, double>> pointList =
                new List<PersistableTuple<Point3DVal, double, double>>();

            for (int i = 0; i < points.Count; i++)
            {
                double ang = angles.ElementAt(i);
                double width = widths.ElementAt(i);

                // Angles are folded into [-pi, pi] before they are stored.
                pointList.Add(new PersistableTuple<Point3DVal, double, double>(points.ElementAt(i), 
                    MathUtil.FitToCircularRange(ang, -Math.PI, Math.PI), width));
            }

            Exception ex = null;
            if (!CheckValidTrace(pointList, out ex))
                throw ex;
            else
            {
                // Replace Trace.
                if (_trace == null)
                {
                    _trace = new ObservableList<PersistableTuple<Point3DVal, double, double>>(pointList);
                    _trace.ObservableCollectionChanged += BilgeKeelTraceChanged;
                }
                else
                {
                    // The handler is detached for the same reason as in the length/width overload.
                    // Length and geometry are recomputed once afterwards.
                    _trace.ObservableCollectionChanged -= BilgeKeelTraceChanged;
                    _trace.Clear();
                    _trace.AddRange(pointList);
                    _trace.ObservableCollectionChanged += BilgeKeelTraceChanged;
                }
                // Unlike the length/width overload, this one computes the length from the new
                // points.
                ComputeLengthFromTrace();
                CreateGeometryFromTrace();
            }
        }



        public void SetNormals(IEnumerable<Vector3DVal> normals=null)
        {
            if (normals != null)
            {
                var normalList = normals.ToList();
                // The count must match the trace at this moment. Later trace changes leave
                // _normals as they are.
                if(normalList.Count != _trace.Count)
                {
                    throw new ArgumentException("Must have same number of normals as trace points");
                }
                _normals = normalList;
            } else
            {
                _normals = null;
            }
            // Passing null clears the override, and Normals then returns null.
            RaiseNotifyPersistableStateChanged();
        }


        /// <summary>
        /// Given a bilge keel length, width, hull, and planes that define the 
        /// bilge keel position and orientation, set the bilge keel trace and 
        /// attempt to create a conforming hull fitting bilge keel.
        /// </summary>
        /// <param name="length">Bilge keel length measured along its midline.</param>
        /// <param name="width">Bilge keel width.</param>
        /// <param name="hull">Hull to create bilge keel trace from.</param>
        /// <param name="bkPlacement">A plane defining the bilge keel origin and orientation.</param>
        /// <param name="bkToHull">A plane defining the cut plane to find hull bilge keel intersection.</param>
        public void SetTrace(double length, double width, IHull hull, IAxis2Placement bkPlacement, IAxis2Placement bkToHull)
        {
            if (hull == null || bkPlacement == null || bkToHull == null)
                throw new ArgumentNullException("Null argument passed into SetTrace");

            // Create trace points, dihedral angles, and widths
            List<Point3DVal> traceCoordinates = new List<Point3DVal>();
            List<double> traceDihedralAngles = new List<double>();
            List<double> traceWidths = new List<double>();

            IMesh hullMesh = null;
            IPolyline closestCurve = null;

            // Create a hull intersection plane at the bilge keel origin
            Plane bkPlane = new Plane(bkPlacement.Origin, bkPlacement.ZAxis);
            bkPlane.Place(bkToHull);

            // Create bkPlane end planes at aft and forward points assuming X-axes are parallel.
            Plane fwdPlane = new Plane(new Point3DVal(0.5 * length, 0.0, 0.0), Vector3DVal.UnitX);
            fwdPlane.Place(bkPlacement);
            fwdPlane.Place(bkToHull);
            Plane aftPlane = new Plane(new Point3DVal(-0.5 * length, 0.0, 0.0), -Vector3DVal.UnitX);
            aftPlane.Place(bkPlacement);
            aftPlane.Place(bkToHull);

            IAxis2Placement bkFrame = bkPlane.GetPlacement();

            // Now intersect with hull
            if (hull.Brep.CreateConsolidatedMesh(out hullMesh))
            {
                List<IPolyline> trimmedCurves = new List<IPolyline>();
                var bkIntersectionCurves = hullMesh.IntersectWithPlane(bkPlane);
                double minDist = double.MaxValue;
                foreach (var curve in bkIntersectionCurves)
                {
                    // Each hull section is cut at the forward plane and each piece again at the
                    // aft plane, and every resulting piece becomes a candidate.
                    foreach(var trimmedCurve in curve.TrimToPlane(fwdPlane))
                    {
                        IList<IPolyline> fwdTrimmedCurves = trimmedCurve.TrimToPlane(aftPlane);
                        trimmedCurves.AddRange(fwdTrimmedCurves);
                    }
                }

                // The chosen curve is the one with the vertex nearest the plane origin in the hull
                // frame, measured as a full 3D distance. minDist is shared across curves, while
                // distToCurve is per curve.
                foreach (IPolyline curve in trimmedCurves)
                {
                    double distToCurve = double.MaxValue;
                    foreach (Point3DVal pt in curve.Vertices)
                    {
                        // Compute distance between intersection curve and hull 
                        // bilge keel origin in X, Y.
                        distToCurve = Math.Min(distToCurve, bkFrame.Origin.DistanceTo(pt));

                        // Keep track of the closest curve
                        if (distToCurve < minDist)
                        {
                            minDist = distToCurve;
                            closestCurve = curve;
                        }
                    }
                }
            }

            // No curve is found when the consolidated mesh cannot be built or no section piece
            // remains. The keel then falls back to a flat plate in bkPlacement.
            if (closestCurve == null)
            {
                // No hull intersection found, so create a planar bilge keel
                SetTrace(length, width, bkPlacement);
            }
            else
            {
                // Bring the intersection curve into the bilge keel frame
                closestCurve.Place(bkToHull.Inverse);

                // Width and dihedral angle are constant along the conformed trace, and the angle
                // is derived from bkPlacement exactly as in the planar overload.
                double dihedralAngle = 0.0;
                Vector3DVal projVec = new Vector3DVal(0, bkPlacement.YAxis.Y, bkPlacement.YAxis.Z);
                if (!MathUtil.IsZero(projVec.Length))
                    dihedralAngle = Vector3DVal.AngleBetween(Vector3DVal.UnitY, projVec);

                if (bkPlacement.YAxis.Z < 0.0)
                    dihedralAngle *= -1.0;

                // Section vertices become the trace in their stored order, so SetTrace throws if
                // they are not strictly monotonic in X.
                foreach (Point3DVal pt in closestCurve.Vertices)
                {
                    traceCoordinates.Add(pt);
                    traceDihedralAngles.Add(dihedralAngle);
                    traceWidths.Add(width);
                }

                // set bilge keel trace
                this.SetTrace(traceCoordinates, traceDihedralAngles, traceWidths);
            }

            // change bilge keel length if initial trace was set
            this._length = length;
        }

        public BilgeKeelDiscretization CreateDiscreteRepresentation(IHull hull, IAxis2Placement bkToHull,
            IList<double> xLocations, double deltaGirth, int nGirths, out BilgeKeelDiscretization idealizedMesh)
        {
            // Sorting a copy leaves the caller's list in its original order.
            List<double> allXLocations = new List<double>(xLocations);

            // Sort X from forward to aft
            allXLocations.Sort();
            // Descending order puts the larger, forward X first, matching ForwardPoint. Grid
            // column j belongs to the j-th X in this order.
            allXLocations.Reverse();

            if (_trace == null || _trace.Count < 2)
                throw new InvalidOperationException("Could not compute bilge keel discrete representation due to invalid trace.");

            BilgeKeelDiscretization discreteBk = null;
            idealizedMesh = null;

            // Get the consolidated hull mesh
            IMesh hullMesh = null;
            // When the hull mesh cannot be built, both results stay null.
            if (hull.Brep.CreateConsolidatedMesh(out hullMesh))
            {
                // Create points from the bilge keel trace
                var origin = new Point3DVal();
                Plane bkPlane = new Plane(origin, Vector3DVal.UnitZ);   // Plane to project bilge keel points into

                List<Point3DVal> points = new List<Point3DVal>();
                int index = 0;
                double avgDihedralAngle = 0.0;

                foreach (var pt in _trace)
                {
                    // The root/edge layout is the same as in ComputeLengthFromTrace, and the plane
                    // is fitted through all of these points.
                    points.Insert(index++, pt.Item1);
                    Transformation rollTrans = new Transformation();
                    rollTrans.RotateAboutAxis(pt.Item2, Vector3DVal.UnitX);
                    Vector3DVal dirn = rollTrans.TransformVector(pt.Item3 * Vector3DVal.UnitY);
                    avgDihedralAngle += pt.Item2;
                    points.Add(pt.Item1 + dirn);
                }

                avgDihedralAngle /= _trace.Count;

                bkPlane = new Plane(points);

                // isPort holds when the average dihedral keeps the Y component of the rolled width
                // direction non-negative, that is |angle| <= pi/2.
                bool upwards = Vector3DVal.DotProduct(bkPlane.Normal, Vector3DVal.UnitZ) >= 0.0;
                bool isPort = avgDihedralAngle >= -0.5 * Math.PI && avgDihedralAngle <= 0.5 * Math.PI;

                // Rotating by pi about X reverses the normal's Y and Z, so afterwards the normal
                // points up in Z for isPort and down otherwise.
                if (upwards && !isPort || !upwards && isPort)
                {
                    Transformation trans = new Transformation();
                    trans.RotateAboutAxisAtPoint(Math.PI, bkPlane.GetPlacement().Origin, Vector3DVal.UnitX);
                    bkPlane.Transform(trans);
                }

                // Place the bkPlane into the hull frame
                bkPlane.Place(bkToHull);

                // Determine the average width to ensure the upper and 
                // lower holes are located in the tween decks.
                double avgWidth = AverageWidth;

                // Create a crossing deck plane (only need to do this 
                // for the FE model, not the idealized mesh)
                var indNorm = (isPort) ? -Vector3DVal.UnitY : Vector3DVal.UnitY;
                // clPlane passes through the hull-frame origin with normal -Y for isPort and +Y
                // otherwise. Hull sections are cut against it in GetHullBkIntersection.
                Plane clPlane = new Plane(origin, indNorm);
                // This is the tip offset, perpendicular to both the plane normal and X and scaled
                // by the average width. Example: normal (0,0,1) and width 0.5 give (0,0.5,0).
                Vector3DVal bkThickness = Vector3DVal.CrossProduct(bkPlane.Normal, Vector3DVal.UnitX) * avgWidth;
                bkThickness = bkToHull.TransformVector(bkThickness);
                // deltaThickness is a copy taken after the frame transform and is used for the
                // idealized tip points.
                Vector3DVal deltaThickness = new Vector3DVal(bkThickness.X, bkThickness.Y, bkThickness.Z);

                // Create the Bilge Keel discretization point grid
                Point3DVal[,] dlPts = new Point3DVal[2, allXLocations.Count];
                // Row 0 of dlPts is the root and row 1 is the tip. The girth grids hold girth
                // steps -nGirths..nGirths, with the root in row nGirths. Columns that are never
                // filled stay null.
                Point3DVal[,] girthPts = new Point3DVal[2 * nGirths + 1, allXLocations.Count];
                Point3DVal[,] dlPtsIdealized = new Point3DVal[2, allXLocations.Count];
                Point3DVal[,] girthPtsIdealized = new Point3DVal[2 * nGirths + 1, allXLocations.Count];

                // Compute the bilge keel center-line hull intersections
                IPolyline centerLineHullSection = null;
                // The idealized keel is straight: every idealized point reuses the Y and Z of this
                // mid-length intersection and takes only its X from the station.
                PersistableTuple<Point3DVal, double> centerLineHullBkIntersection =
                    GetHullBkIntersection(0.5*(ForwardPoint.X + AftPoint.X), 
                    bkToHull, hullMesh, bkPlane, clPlane, out centerLineHullSection);

                // Without the mid-length intersection no idealized grid can be formed, so this
                // throws rather than returning null.
                if (centerLineHullBkIntersection == null)
                    throw new InvalidOperationException("Failed to find hull bilge keel intersection.");

                // Bring the point into the bilge keel frame
                centerLineHullBkIntersection.Item1 *= bkToHull.Inverse.Value;

                int indexX = 0;
                // The normal is flipped to point up in Z, and is negated when its Z is 0.
                // Idealized girth rows are offset along it by i*deltaGirth.
                var normDirn = (bkPlane.Normal.Z > 0) ? bkPlane.Normal : -bkPlane.Normal;
                // Populate the dlPts
                foreach (double d in allXLocations)
                {
                    IPolyline ihSection = null;
                    var ptAndAngle = GetHullBkIntersection(d, bkToHull, hullMesh, bkPlane, clPlane, out ihSection);
                    // Stations outside the trace's X range, or with no intersection, leave their
                    // column null. indexX still advances so columns stay aligned with
                    // allXLocations.
                    if (ihSection != null && ptAndAngle != null)
                    {
                        int girthIndex = 0;
                        for (int i = -nGirths; i <= nGirths; i++)
                        {
                            if (i == 0)
                            {
                                dlPts[0, indexX] = ptAndAngle.Item1;
                                // Compute the ideal center point
                                dlPtsIdealized[0, indexX] = new Point3DVal(d,
                                    centerLineHullBkIntersection.Item1.Y, centerLineHullBkIntersection.Item1.Z);
                                girthPts[girthIndex, indexX] = ptAndAngle.Item1;
                            }
                            else
                            {
                                Point3DVal pt = new Point3DVal();
                                // ptAndAngle.Item2 is the intersection parameter on ihSection,
                                // which GetHullBkIntersection switched to arc length, so this
                                // steps i*deltaGirth along the hull girth. The step direction
                                // reverses when isPort is false. Example: nGirths 2 and deltaGirth
                                // 0.1 give offsets from -0.2 to 0.2 around the root.
                                if (!ihSection.Evaluate(ptAndAngle.Item2 + (isPort ? 1.0 : -1.0) * i * deltaGirth, out pt))
                                    throw new InvalidOperationException("Could not evaluate planar hull intersection at specified girth.");

                                girthPts[girthIndex, indexX] = pt;
                            }
                            girthPtsIdealized[girthIndex, indexX] = 
                                new Point3DVal(d,
                                    centerLineHullBkIntersection.Item1.Y, 
                                    centerLineHullBkIntersection.Item1.Z) + (i * deltaGirth * normDirn);

                            girthIndex++;
                        }
                        dlPts[1, indexX] = ptAndAngle.Item1 + bkThickness;
                        // Compute bilge keel idealized upper and lower points.
                        dlPtsIdealized[1, indexX] = new Point3DVal(d,
                                    centerLineHullBkIntersection.Item1.Y, 
                                    centerLineHullBkIntersection.Item1.Z) + deltaThickness;
                    }
                    indexX++;
                }

                // Build the translated grids, repeating the center girth row.
                Point3DVal[,] dlPtsTrans = new Point3DVal[2 * nGirths + 2, allXLocations.Count];
                Point3DVal[,] dlPtsIdealizedTrans = new Point3DVal[2 * nGirths + 2, allXLocations.Count];
                // Rows 0..nGirths copy girth rows 0..nGirths, and the rows above shift down by
                // one, so row nGirths appears twice. Example: nGirths 1 maps girth rows 0,1,2 to
                // rows 0,1,1,2.
                for (int gridZ = 0; gridZ < 2 * nGirths + 2; gridZ++)
                {
                    for (int gridX = 0; gridX < allXLocations.Count; gridX++)
                    {
                        if (gridZ > nGirths)
                        {
                            dlPtsTrans[gridZ, gridX] = girthPts[gridZ - 1, gridX];

                            dlPtsIdealizedTrans[gridZ, gridX] = girthPtsIdealized[gridZ - 1, gridX];
                        }
                        else
                        {
                            dlPtsTrans[gridZ, gridX] = girthPts[gridZ, gridX];
                            dlPtsIdealizedTrans[gridZ, gridX] = girthPtsIdealized[gridZ, gridX];
                        }
                    }
                }

                // Create the discretized bilge keel object for the FE mesh and keep it local for computation of idealized mesh
                discreteBk = new BilgeKeelDiscretization(dlPts, dlPtsTrans, !isPort);
                // dlPts come from hull-frame intersections and are mapped back by the inverse of
                // bkToHull. The idealized points were built from an already converted point and
                // are not placed again.
                discreteBk.Place(bkToHull.Inverse);

                // Create the discretized bilge keel for the idealized mesh
                idealizedMesh = new BilgeKeelDiscretization(dlPtsIdealized, dlPtsIdealizedTrans, !isPort);
            }

            return discreteBk;
        }


        public static bool ReadBKTraceFromFile(string fileName, out List<Point3DVal> points, out List<double> spans, out List<double> angles)
        {
            points = new List<Point3DVal>();
            spans = new List<double>();
            angles = new List<double>();
            try
            {
                // A missing file returns false with empty lists. Any other failure, including a
                // missing column or an empty file, surfaces as an InvalidOperationException that
                // wraps the cause.
                if (File.Exists(fileName))
                {
                    // Read in the data using the CSV importer. This will throw an exception
                    // if there are column name mismatches
                    var readData = CSVDataImport.ReadToDictCollection(fileName,
                    ',', 0);   // Do not ignore any rows. All data MUST exist
                               // Expected column names
                    var keyList = new string[] { "x", "y", "z", "span", "angle" };
                    // Get the first dictionary to check for expected keys
                    var firstDict = readData.First();
                    // Columns are checked on the first row only. A later row lacking a key fails
                    // when it is read and is wrapped below.
                    foreach (var expKey in keyList)
                    {
                        if (!firstDict.ContainsKey(expKey))
                            throw new ArgumentException(string.Format("Input file does not contain \"{0}\" key.", expKey));
                    }
                    foreach (var item in readData)
                    {
                        // Row order is kept, so the three outputs line up index by index with the
                        // file rows.
                        points.Add(new Point3DVal(item["x"], item["y"], item["z"]));
                        spans.Add(item["span"]);
                        angles.Add(item["angle"]);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Unable to parse bilge keel csv file.\r\n{0}", ex.Message), ex);
            }
        }

        #endregion // Public Methods

        #region Private Methods
        private PersistableTuple<Point3DVal, double> GetHullBkIntersection(double bkXLoc, IAxis2Placement bkToHull, 
            IMesh hullMesh, IPlane bkPlane, IPlane clPlane, out IPolyline trimmedHullSection)
        {
            // Validate this bilge keel trace
            if (_trace == null || _trace.Count < 2)
                throw new InvalidOperationException("Could not get bilge keel/hull intersection due to invalid bilge keel trace.");

            trimmedHullSection = null;

            // The range is inclusive between the end X values, with no tolerance. Outside it, both
            // the result and the section are null.
            if (bkXLoc < AftPoint.X || bkXLoc > ForwardPoint.X)
                return null;

            // Create a hull intersection plane at the specified X loc parallel to the YZ plane
            Plane hullIntersectionPlane = new Plane(new Point3DVal(bkXLoc, 0, 0), Vector3DVal.UnitX);
            // The station plane is built in bilge keel coordinates at bkXLoc and then moved into
            // the hull frame.
            hullIntersectionPlane.Place(bkToHull);

            // Perform the intersection
            var bkIntersectionCurves = hullMesh.IntersectWithPlane(hullIntersectionPlane);
            List<IPolyline> trimmedCurves = new List<IPolyline>();
            foreach(var bkIntersectionCurve in bkIntersectionCurves)
            {
                trimmedCurves.AddRange(bkIntersectionCurve.TrimToPlane(clPlane));
            }

            // Now, find the intersection with this bilge keel trace that is closest 
            // to the bilge keel center in X and Y
            double minDist = double.MaxValue;
            PersistableTuple<Point3DVal, double> ptAndAngle = null;
            // The reference point is the midpoint between the forward and aft ends, taken into the
            // hull frame. The nearest intersection by full 3D distance wins.
            var bkOriginHullFrame = bkToHull.TransformPoint(Point3DVal.Blend(ForwardPoint, AftPoint, 0.5));
            foreach (var curve in trimmedCurves)
            {
                double distToCurve = double.MaxValue;
                // Switching to arc length before FindIntersections makes the returned parameter a
                // girth distance that the caller can offset by deltaGirth.
                curve.ChangeParameterization(ParameterizationType.ArcLength);
                var intersections = curve.FindIntersections(bkPlane);
                foreach (var intersection in intersections)
                {
                    // Compute distance between intersection curve in X, Y.
                    distToCurve = Math.Min(distToCurve, bkOriginHullFrame.DistanceTo(intersection.Item1));

                    // Keep track of the closest intersection
                    if (distToCurve < minDist)
                    {
                        minDist = distToCurve;
                        ptAndAngle = intersection;
                        trimmedHullSection = curve;
                    }
                }
            }
            return ptAndAngle;
        }
        #endregion // Private Methods

        #region Serialization
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // The cached length is stored because it may be a requested value that the trace alone
            // would not reproduce.
            writer.WriteValue("length", _length);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            if (_trace != null)
                SerializationHelper.WriteGenericCollection<PersistableTuple<Point3DVal, double, double>>(writer, "Trace", _trace);

            if(_normals != null)
            {
                SerializationHelper.WriteGenericSimpleTypeCollection<Vector3DVal>(writer, "Normals", _normals);
            }
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            double val;
            // If the value is absent from the stream, the current _length is kept.
            if (reader.ReadValue("length", out val))
                _length = val;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            var traceVal = new ObservableList<PersistableTuple<Point3DVal, double, double>>();
            // The trace is replaced only if one was read. The handler moves to the new list after
            // that list is filled, so loading does not recompute length or geometry.
            if (SerializationHelper.ReadGenericCollection<PersistableTuple<Point3DVal, double, double>>(reader, "Trace", traceVal))
            {
                if (_trace != null)
                    _trace.ObservableCollectionChanged -= BilgeKeelTraceChanged;
                _trace = traceVal;
                _trace.ObservableCollectionChanged += BilgeKeelTraceChanged;
            }

            var normalsVal = new List<Vector3DVal>();
            // Absent normals leave any existing _normals unchanged.
            if(SerializationHelper.ReadGenericSimpleTypeCollection<Vector3DVal>(reader, "Normals", normalsVal))
            {
                _normals = normalsVal;
            }
        }
        #endregion // Serialization
    }
}

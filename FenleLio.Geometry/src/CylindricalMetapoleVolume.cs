/*
 * Builds a trivariate B-spline control volume shaped as a solid cylinder along X, and manages
 * metapoles whose positions are evaluated on it. The sized constructor derives a frame and a
 * tetrahedral domain from a box extent. It then fills control points along U between the box's X
 * bounds, around a circle in V, and from the axis to the rim in W. Slice editors move, rotate or
 * scale the control points of one U index. Metapoles get spline parameters by seeding (u, v, w)
 * from cylindrical coordinates and refining them with the nested Newton–Raphson error function,
 * and HPointConverter converts between homogeneous and Cartesian values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Math.Blossoming;

namespace FenleLio.Geometry
{
    [NoAutoRoundTripTest]
    public class CylindricalMetapoleVolume : MetapoleCollectionBase
    {
        /// <summary>
        /// The constructors also assign this same object to the base _metapoles, so slice edits
        /// made through _metapoles change this volume.
        /// </summary>
        private ManagedBSplineNp<HPoint> _controlVolume;
        private Extent3d _initialExtent;
        /// <summary>
        /// Chooses between the weighted 9-point circle and the unweighted 15-point circle in the
        /// constructor.
        /// </summary>
        private bool _isRational;
        /// <summary>
        /// Keeps 1.0 when the default constructor runs. GetCoordinates divides by it to seed w.
        /// </summary>
        private double _radius = 1.0;

        #region Construction

        /// <summary>
        /// Uses a unit-box extent, a default frame and a simplex domain, and computes no radius or
        /// circle control points.
        /// </summary>
        public CylindricalMetapoleVolume()
        {
            var core = new BSplineNp<HPoint>(3);

            _controlVolume = new ManagedBSplineNp<HPoint>(core);

            _metapoles = _controlVolume;
            _initialExtent = new Extent3d(new Point3DVal(0.0, 0.0, 0.0), new Point3DVal(1.0, 1.0, 1.0));
            _frame = new Axis2Placement();
            _domain = new Domain<HPoint>(HPoint.CreateSimplex(3));
        }

        public CylindricalMetapoleVolume(int uDegree, Extent3d extent, bool isRational = false)
        {
            _isRational = isRational;
            // Stored before SetupFrameAndDomain, because that method reads _initialExtent.
            _initialExtent = new Extent3d(extent);

            SetupFrameAndDomain();

            double ySize = extent.Max.Y - extent.Min.Y;
            double zSize = extent.Max.Z - extent.Min.Z;

            // Example: an extent 4 deep in Y and 6 deep in Z gives a radius of 0.5 × 6 = 3, so the
            // circle covers the larger cross-section side.
            _radius = 0.5 * System.Math.Max(ySize, zSize);

            // The loops below fill uDegree + 1 U slices, one per control point along X.
            var uKnotVector = new KnotVector(uDegree);

            KnotVector uvKnotVector;
            
            // Knots 0(×3), 0.25(×2), 0.5(×2), 0.75(×2) and 1(×3) make 12 knots, so a degree-2
            // curve has 12 − 2 − 1 = 9 control points, matching the 9-entry tables below.
            if( _isRational)
            {
                // Approximate a circle with 9 control points.
                uvKnotVector = new KnotVector(2, new Knot[] { new Knot(0.0, 3), new Knot(0.25, 2), new Knot(0.5, 2), new Knot(0.75, 2), new Knot(1.0, 3) });
            }
            else
            {
                // Approximate a circle with 12 control points.
                uvKnotVector = new KnotVector(3, 15, KnotVector.KnotVectorType.Clamped); // Need an extra control point
            }


            // With degree 1 in W there are two control points: dir 0 on the axis and dir 1 on the
            // rim, so W runs linearly outward.
            var wKnotVector = new KnotVector(1);

            // Create the control points and set it.

            var splineFunction = new BSplineNp<HPoint>(3, new KnotVector[] { uKnotVector, uvKnotVector, wKnotVector });

            if (_isRational)
            {
                // About 0.7071, given to odd-indexed control points (the square's corners).
                // Even-indexed points, which lie on the circle, keep weight 1.
                double sqrtOfTwoDivFour = 0.5 * System.Math.Sqrt(2.0);

                // Pairs (valueX[uv], valueY[uv]) become (Y, Z) offsets: (0, 1), (1, 1), (1, 0), …
                // , ending at (0, 1) again, so the ninth point repeats the first and the circle
                // closes.
                var valueX = new double[] { 0.0, +1.0, +1.0, +1.0, 0.0, -1.0, -1.0, -1.0, 0.0 };
                var valueY = new double[] { +1.0, +1.0, 0.0, -1.0, -1.0, -1.0, 0.0, +1.0, +1.0 };

                for (int i = 0; i <= uDegree; ++i)
                {
                    double y1 = uDegree - i;
                    double y2 = i;
                    double y3 = uDegree;
                    // Spreads U slices evenly over the box's X range. Example: uDegree 2, Min.X 0,
                    // Max.X 10 gives U = 0, 5, 10.
                    double U = (y1 * extent.Min.X + y2 * extent.Max.X) / y3;

                    for (int uv = 0; uv < 9; ++uv)
                    {
                        double w = uv % 2 == 0 ? 1.0 : sqrtOfTwoDivFour;

                        for (int dir = 0; dir < 2; ++dir)
                        {
                            // dir 0 puts the point on the axis through the frame origin. dir 1
                            // puts it at radius × the table entry.
                            double y = _radius * (dir == 0 ? 0.0 : valueX[uv]) + _frame.Origin.Y;
                            double z = _radius * (dir == 0 ? 0.0 : valueY[uv]) + _frame.Origin.Z;

                            int flatIndex = splineFunction.ComputePackedIndex(new int[] { i, uv, dir });
                            splineFunction[flatIndex] = HPoint.New3D(U, y, z, w);
                        }
                    }
                }
            }
            else
            {
                int numPoles = 12; //not counting the end points
                // 2π / 12, that is 30 degrees between neighbouring poles.
                double intraPolePhi = (2 * System.Math.PI) / numPoles;

                // cos 30° ≈ 0.866 gives 3 / 2.866 ≈ 1.047. For a uniform cubic B-spline, the curve
                // point at a knot is (P₍ᵢ₋₁₎ + 4Pᵢ + P₍ᵢ₊₁₎)/6. For poles spaced φ apart on radius
                // R, that point sits at R(2 + cos φ)/3, so this factor lifts it back to R.
                double ratioOfRadiusToScaledCoord = 3.0 / (2.0 + System.Math.Cos(intraPolePhi));

                for (int i = 0; i <= uDegree; ++i)
                {
                    double y1 = uDegree - i;
                    double y2 = i;
                    double y3 = uDegree;
                    double U = (y1 * extent.Min.X + y2 * extent.Max.X) / y3;
                    for (int uv = 0; uv < numPoles + 3; ++uv)
                    {
                        // uv 0 sits at −30°, uv 1 at 0° and uv 13 at 360°, with uv 14 at 390°, so
                        // poles overlap past the seam on both sides.
                        double angle = intraPolePhi * (uv - 1);

                        for (int dir = 0; dir < 2; ++dir)
                        {
                            // Sine goes to Y and cosine to Z, so angle 0 points along +Z and 90°
                            // along +Y. This matches the atan2(Y, Z) used in GetCoordinates.
                            double y = _radius * (dir == 0 ? 0.0 : System.Math.Sin(angle)) * ratioOfRadiusToScaledCoord + _frame.Origin.Y;
                            double z = _radius * (dir == 0 ? 0.0 : System.Math.Cos(angle)) * ratioOfRadiusToScaledCoord + _frame.Origin.Z;

                            int flatIndex = splineFunction.ComputePackedIndex(new int[] { i, uv, dir });

                            splineFunction[flatIndex] = HPoint.New3D(U, y, z, 1);
                        }
                    }
                }
            }
            // Replaces the placeholder volume, and again shares it with the base _metapoles.
            _controlVolume = new ManagedBSplineNp<HPoint>(splineFunction);
            _metapoles = _controlVolume;
        }
        #endregion // Construction

        #region Operators and Properties

        protected override void SetupFrameAndDomain()
        {
            // Do setup for the abstract geometric type.
            var diag = _initialExtent.Max - _initialExtent.Min;
            // Example: Min (0,0,0) and Max (10,4,6) give origin (0,2,3), the centre of the YZ
            // cross-section at the box's minimum X. Rotation and scaling of slices pivot here.
            var frameOrigin = _initialExtent.Min + 0.5 * (diag.Y * Vector3DVal.UnitY + diag.Z * Vector3DVal.UnitZ);
            _frame = new Axis2Placement(frameOrigin, Vector3DVal.UnitX, Vector3DVal.UnitY);

            var ptA = HPointConverter.FromPoint3DVal(_initialExtent.Min);
            // The edge offsets carry weight 0, so ptB, ptC and ptD keep ptA's weight of 1.
            var ptB = ptA + HPoint.New3D(_initialExtent.Max.X - _initialExtent.Min.X, 0.0, 0.0, 0.0);
            var ptC = ptA + HPoint.New3D(0.0, _initialExtent.Max.Y - _initialExtent.Min.Y, 0.0, 0.0);
            var ptD = ptA + HPoint.New3D(0.0, 0.0, _initialExtent.Max.Z - _initialExtent.Min.Z, 0.0);

            _domain = new Domain<HPoint>(new HPoint[]{ptA, ptB, ptC, ptD});
        }

        public KnotVector GetKnotVector(int dir)
        {
            return _controlVolume.GetKnotVector(dir);
        }

        /// <summary>
        /// Builds its box from the current control points, so it reflects slice edits rather than
        /// _initialExtent.
        /// </summary>
        public Extent3d GetExtents()
        {
            List<Point3DVal> list = new List<Point3DVal>();

            foreach (var pt in _controlVolume)
            {
                list.Add(new Point3DVal(pt.X, pt.Y, pt.Z));
            }

            return new Extent3d(list);
        }

        public int GetControlPointCount(int iDim)
        {
            return _controlVolume.GetControlPointCount(iDim);
        }

        public HPoint GetControlPoint(int[] indices)
        {
            return _controlVolume.GetControlPoint(indices);
        }

        public int ComputePackedIndex(int[] indices)
        {
            return _controlVolume.ComputePackedIndex(indices);
        }

        public int[] ComputeDimensionIndices(int index)
        {
            return _controlVolume.ComputeDimensionIndices(index);
        }


        /// <summary>
        /// Shifts every (V, W) control point of U slice index along X. The index must lie in [0, U
        /// count), otherwise IndexOutOfRangeException is thrown.
        /// </summary>
        public void MoveConstantUSliceInX(int index, double deltaX)
        {
            if (index < 0 || index >= _controlVolume.GetControlPointCount(0))
            {
                throw new IndexOutOfRangeException();
            }

            Vector3DVal v = new Vector3DVal(deltaX, 0.0, 0.0);

            for (int j = 0;  j < _controlVolume.GetControlPointCount(1); ++j)
            {
                for (int k = 0; k < _controlVolume.GetControlPointCount(2); ++k)
                {
                    int idx = _controlVolume.ComputePackedIndex(new int[] { index, j, k });

                    // The added offset has weight 0, so the homogeneous weight is unchanged; it is
                    // scaled by the weight so weighted points also shift by deltaX.
                    _metapoles[idx] = _metapoles[idx] + HPointConverter.FromVector3DVal(v) * _metapoles[idx].Flavor;
                }
            }
            RaiseNotifyGeometryChanged();
        }


        /// <summary>
        /// Turns every control point of one U slice about the line parallel to X through the frame
        /// origin, using the same index check as the move.
        /// </summary>
        public void RotateConstantUSliceAroundXAxis(int index, double angle)
        {
            if (index < 0 || index >= _controlVolume.GetControlPointCount(0))
            {
                throw new IndexOutOfRangeException();
            }

            var rotXform = new Axis2Placement();
            rotXform.RotateAboutAxisAtPoint(angle, _frame.Origin, Vector3DVal.UnitX);

            for (int j = 0; j < _controlVolume.GetControlPointCount(1); ++j)
            {
                for (int k = 0; k < _controlVolume.GetControlPointCount(2); ++k)
                {
                    int idx = _controlVolume.ComputePackedIndex(new int[] { index, j, k });
                    // Converting to Cartesian throws ArgumentException for a weight-0 control
                    // point.
                    var pt = HPointConverter.ToPoint3DVal(_metapoles[idx]);

                    pt *= rotXform.Value;

                    // The point's own weight is kept, so on a rational volume the sqrt(2)/2
                    // corner weights stay.
                    _metapoles[idx] = _metapoles[idx].SetRangeValues(pt.GetRangeValues(), _metapoles[idx].Flavor);
                }
            }
            RaiseNotifyGeometryChanged();
        }

        /// <summary>
        /// Changes the radial distance of every control point in one U slice. A scale of zero or
        /// less is rejected before any point is changed.
        /// </summary>
        public void ScaleConstantUSliceAroundXAxis(int index, double scale)
        {
            if (index < 0 || index >= _controlVolume.GetControlPointCount(0))
            {
                throw new IndexOutOfRangeException();
            }
            if (scale <= 0.0)
            {
                throw new ArgumentException("Scale factor must be greater than zero");
            }
            for (int j = 0; j < _controlVolume.GetControlPointCount(1); ++j)
            {
                for (int k = 0; k < _controlVolume.GetControlPointCount(2); ++k)
                {
                    int idx = _controlVolume.ComputePackedIndex(new int[] { index, j, k });
                    var pt = HPointConverter.ToPoint3DVal(_metapoles[idx]);
                    // The radial offset from the axis, with no X part. Example: origin (0,2,3) and
                    // point (4,4,3) give (0,2,0), and scale 1.5 adds (0,1,0), taking the radius
                    // from 2 to 3. Axis points (dir 0) have zero offset and never move.
                    var xAxis = new Point3DVal(_frame.Origin.X, pt.Y, pt.Z) - _frame.Origin;

                    // Adds scale minus one times the radial offset, so the new radius is scale
                    // times the old one; a scale of 1 leaves it. Weights are kept as in the rotation.
                    pt = pt + xAxis * (scale - 1.0);

                    _metapoles[idx] = _metapoles[idx].SetRangeValues(pt.GetRangeValues(), _metapoles[idx].Flavor);
                }
            }
            RaiseNotifyGeometryChanged();
        }
        #endregion // Operators and Properties

        #region Private Methods

        /// <summary>
        /// Packs W fastest, then V, then U. Example: counts (3, 15, 2) and indices (1, 4, 1) give 1
        /// + 2 × (4 + 15 × 1) = 39.
        /// </summary>
        private int FromMultiIndex(int iu, int iv, int iw)
        {
            return iw + _controlVolume.GetControlPointCount(2) * (iv + _controlVolume.GetControlPointCount(1) * iu);
        }

        /// <summary>
        /// Reverses FromMultiIndex by repeated remainder and division. Example: 39 with counts (3,
        /// 15, 2) gives iw 1, then 19 gives iv 4, then iu 1.
        /// </summary>
        private int[] ToMultiIndex(int i)
        {
            int iw = i % _controlVolume.GetControlPointCount(2);
            i /= _controlVolume.GetControlPointCount(2);
            int iv = i % _controlVolume.GetControlPointCount(1);
            i /= _controlVolume.GetControlPointCount(1);
            int iu = i;

            return new int[]{ iu, iv, iw };
        }

        /// <summary>
        /// Gives no offset and only expresses the pole in frame-local coordinates. GetCoordinates
        /// works on that local point.
        /// </summary>
        protected override HPoint ProjectPoleOntoDomain(HPoint polePt, out HPoint offset)
        {
            offset = HPoint.New3D(0.0, 0.0, 0.0, 0.0);
            Point3DVal baseVec = HPointConverter.ToPoint3DVal(polePt);
            return HPointConverter.FromPoint3DVal(_frame.Inverse.TransformPoint(baseVec));
        }

        /// <summary>
        /// Seeds (u, v, w) from cylindrical coordinates and refines them with a Newton–Raphson
        /// solve. The solver's final state is returned.
        /// </summary>
        protected override double[] GetCoordinates(HPoint projectedPoint)
        {
            double dTwoPi = 2.0 * System.Math.PI;

            var extU = _controlVolume.GetKnotVector(0).Extent;

            // r is the distance from the frame's X axis, and t is the angle measured from +Z
            // toward +Y, wrapped into [0, 2π).
            double r = System.Math.Sqrt(projectedPoint.Y * projectedPoint.Y + projectedPoint.Z * projectedPoint.Z);

            double t = MathUtil.FitToCircularRange(System.Math.Atan2(projectedPoint.Y, projectedPoint.Z), 0.0, dTwoPi);

            // Example: local point (5, 3, 0), U knot extent 0..10, radius 3. Then u = 0.5, t =
            // atan2(3, 0) = π/2 so v = 0.25, and w = 1, which is on the rim.
            double u = (projectedPoint.X - extU.Min) / extU.Span;
            double v = t / dTwoPi;
            double w = r / _radius;

            var seedData = new double[3] { u, v, w };
            // The spline is in world coordinates, so the solve targets the pole's world position,
            // not its frame-local one.
            var target = HPointConverter.FromPoint3DVal(_frame.TransformPoint(HPointConverter.ToPoint3DVal(projectedPoint)));
            var errorFunction = new ErrorFunction(_controlVolume, target, uvw: seedData);

            return errorFunction.StateVector.ToArray();
        }


        /// <summary>
        /// Evaluates the volume at the parameter coordinates stored for the pole, giving the pole's
        /// current homogeneous position.
        /// </summary>
        public override HPoint GetManagedPolePosition(Guid poleId)
        {
            double[] barycentric = _targetPoles[poleId].BarycentricCoords.ToArray();

            return _controlVolume.Evaluate(barycentric);
        }
        #endregion // Private Methods

        #region AxialGeometry Members

        /// <summary>
        /// Walks the flat index i in U, V, W nesting and maps each control point through the
        /// placement matrix, keeping its weight.
        /// </summary>
        public override void Place(IAxis2Placement axis2Placement)
        {
            int i = 0;
            for (int j = 0; j < _controlVolume.GetControlPointCount(0); ++j)
            {
                for (int k = 0; k < _controlVolume.GetControlPointCount(1); ++k)
                {
                    for (int m = 0; m < _controlVolume.GetControlPointCount(2); ++m)
                    {
                        Point3DVal pt = HPointConverter.ToPoint3DVal(_controlVolume[i]);
                        pt = pt * axis2Placement.Value;

                        // C# evaluates operands left to right, so the target index and the first
                        // read use i before the i++ in the last argument moves to the next point.
                        _controlVolume[i] = _controlVolume[i].SetRangeValues(pt.GetRangeValues(), _controlVolume[i++].Flavor);
                    }
                }
            }
        }


        /// <summary>
        /// Uses the same flat walk as Place, but applies a general transformation through Point3d;
        /// each weight is kept.
        /// </summary>
        public override void Transform(ITransformation transformation)
        {
            int i = 0;
            for (int j = 0; j < _controlVolume.GetControlPointCount(0); ++j)
            {
                for (int k = 0; k < _controlVolume.GetControlPointCount(1); ++k)
                {
                    for (int m = 0; m < _controlVolume.GetControlPointCount(2); ++m)
                    {
                        Point3d pt = new Point3d(HPointConverter.ToPoint3DVal(_controlVolume[i]));
                        pt.Transform(transformation);
                        _controlVolume[i] = _controlVolume[i].SetRangeValues(pt.Value.GetRangeValues(), _controlVolume[i++].Flavor);
                    }
                }
            }
        }


        /// <summary>
        /// Clones, clears the clone's metapole data and places the clone, so this instance is not
        /// changed.
        /// </summary>
        public override IGeometry GetPlacedGeometry(IAxis2Placement axis2Placement)
        {
            var geom = this.Clone() as MetapoleCollectionBase;
            geom.ClearMetapoleData();
            geom.Place(axis2Placement);
            return geom;
        }

        public override IGeometry GetTransformedGeometry(ITransformation transformation)
        {
            var geom = this.Clone() as MetapoleCollectionBase;
            geom.ClearMetapoleData();
            geom.Transform(transformation);
            return geom;
        }
        #endregion // AxialGeometry Members

        #region Nested Types

        /// <summary>
        /// Treats the difference between the spline's value at (u, v, w) and a target point as a
        /// three-equation system. It solves that system with Newton–Raphson as soon as it is
        /// constructed.
        /// </summary>
        public class ErrorFunction : IDifferentiableEquation, ISystemOfEquations
        {
            HPoint _target;
            BSplineNp<HPoint> _splineFunction;
            bool _isSolved;
            State _state;
            NewtonRaphsonSolver _solver;
            Matrix _resultantJacobian;
            ColumnVector _resultant;

            public event EventHandler<IterationCompletedEventArgs> IterationCompleted;

            private void OnSolverIterationCompleted(object sender, IterationCompletedEventArgs e)
            {
                IterationCompleted?.Invoke(this, e);
            }
            public ErrorFunction(BSplineNp<HPoint> splineFunction, HPoint target, double[] uvw)
            {
                _splineFunction = splineFunction;
                _target = target;
                _isSolved = false;

                // Construct the state.
                var uStateVariable = new StateVariable( new StateVariableDescriptor("u1", Extent1d.Open),
                                                        uvw[0], true);
                // A circular range of [0, 1) lets v wrap across the seam where the angle returns
                // to 0.
                var vStateVariable = new StateVariable( new StateVariableDescriptor("u2", new CircularExtent1d(0.0, 1.0)),
                                                        uvw[1], true);
                var wStateVariable = new StateVariable( new StateVariableDescriptor("u3", Extent1d.Open),
                                                        uvw[2], true);

                _state = new State();
                _state.AddStateVariable(uStateVariable);
                _state.AddStateVariable(vStateVariable);
                _state.AddStateVariable(wStateVariable);

                // The solver must exist before Initialize, because Initialize forwards the seed to
                // it.
                _solver = new NewtonRaphsonSolver(this);
                _solver.SolutionTolerance = GeometryTolerances.AbsoluteDistanceTolerance;
                _solver.IterationCompleted += OnSolverIterationCompleted;
                Initialize(uvw);
                // A solve that does not converge does not throw. It only leaves IsSolved false.
                if (_solver.Solve())
                {
                    _isSolved = true;
                }
            }

            public bool IsSolved => _isSolved;
            
            /// <summary>
            /// Writes the residual into resultant and the spline's Jacobian into resultantJacobian,
            /// copying as many entries as resultantJacobian has rows and columns.
            /// </summary>
            public bool Evaluate(IList<double> stateVector, IList<double> resultant, IMatrix resultantJacobian)
            {
                bool retVal = true;

                var z = stateVector.ToArray();

                // The evaluated point is brought to weight 1 first, so on a rational volume the
                // residual is the distance to the target, as the Jacobian's derivatives are.
                HPoint diff = HPointConverter.FromPoint3DVal(HPointConverter.ToPoint3DVal(_splineFunction.ComputeJacobian(z, out IMatrix jacobian))) - _target;

                int counter = 0;
                foreach (var v in diff.GetRangeValues())
                {
                    resultant[counter++] = v;
                }
                for (int i = 0; i < resultantJacobian.Rows; ++i)
                {
                    for (int j = 0; j < resultantJacobian.Columns; ++j)
                    {
                        resultantJacobian[i, j] = jacobian[i, j];
                    }
                }
                // Cached copies back the Resultant and Jacobian properties after each evaluation.
                _resultant = new ColumnVector(resultant);
                _resultantJacobian = new Matrix(resultantJacobian);

                return retVal;
            }

            public IMatrix Jacobian => _resultantJacobian;

            public IMatrix Resultant => _resultant;

            public IRecordDescriptor StateDescriptor => _state.StateDescriptor;

            public IList<double> StateVector => _state.StateVector;

            public void Initialize(IList<double> initialStateVector)
            {
                _state.Update(initialStateVector);

                _solver.Initialize(initialStateVector);
            }

            public void Update(IList<double> stateVector)
            {
                _state.Update(stateVector);
            }

            public void Update(IState state)
            {
                _state.Update(state.StateVector);
            }
            public int Count => _state.StateCount;

            /// <summary>
            /// Evaluates into a fresh 3-element array, and passes the cached Jacobian as the output
            /// matrix.
            /// </summary>
            public bool Evaluate(IList<double> stateVector)
            {
                var resultants = new double[3];
                bool retVal = Evaluate(stateVector, resultants, _resultantJacobian);
                _resultant = new ColumnVector(resultants);
                return retVal;
            }

            public bool Evaluate(IState state, int equationIndex)
            {
                throw new NotSupportedException();
            }

            public ISolver Solver => _solver;

            public DifferentialEquationSolverType SolverType { get => DifferentialEquationSolverType.NewtonRaphson; set => throw new NotSupportedException(); }

            public int AddEquation(ISystemOfEquations addedEquation)
            {
                throw new NotSupportedException();
            }

            public void OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
            {
                throw new NotSupportedException();
            }

            public IState CopyState()
            {
                return new State(_state);
            }

            public IList<bool> IsComputed { get => _state.IsComputed; set => _state.IsComputed = value; }
        }
        #endregion // Nested Types
    }

    /// <summary>
    /// Points map to weight 1 and vectors to weight 0. Converting back checks the weight and
    /// dimension first.
    /// </summary>
    public static class HPointConverter
    {
        public static HPoint FromPoint3DVal(Point3DVal point)
        {
            return HPoint.New3D(point.X, point.Y, point.Z, 1.0);
        }

        public static HPoint FromPoint2DVal(Point2DVal point)
        {
            return HPoint.New2D(point.X, point.Y, 1.0);
        }

        public static HPoint FromVector3DVal(Vector3DVal vector)
        {
            return HPoint.New3D(vector.X, vector.Y, vector.Z, 0.0);
        }

        public static HPoint FromVector3DVal(Vector2DVal vector)
        {
            return HPoint.New2D(vector.X, vector.Y, 0.0);
        }

        /// <summary>
        /// Divides by the weight. Example: (2, 4, 6, weight 2) gives (1, 2, 3). A weight of 0 or a
        /// dimension other than 3 throws ArgumentException.
        /// </summary>
        public static Point3DVal ToPoint3DVal(HPoint hpoint)
        {
            if (hpoint.Flavor == 0.0)
            {
                throw new ArgumentException("The provided homogeneous point does not have a flavor consistent with the target struct.");
            }
            if (hpoint.Dimension != 3)
            {
                throw new ArgumentException("Dimension of homogeneous point does not match the target struct.");
            }
            return new Point3DVal(hpoint[0] / hpoint.Flavor, hpoint[1] / hpoint.Flavor, hpoint[2] / hpoint.Flavor);
        }

        public static Point2DVal ToPoint2DVal(HPoint hpoint)
        {
            if (hpoint.Flavor == 0.0)
            {
                throw new ArgumentException("The provided homogeneous point does not have a flavor consistent with the target struct.");
            }
            if (hpoint.Dimension != 2)
            {
                throw new ArgumentException("Dimension of homogeneous point does not match the target point.");
            }
            return new Point2DVal(hpoint[0] / hpoint.Flavor, hpoint[1] / hpoint.Flavor);
        }

        /// <summary>
        /// Requires weight 0 and copies the coordinates without dividing.
        /// </summary>
        public static Vector3DVal ToVector3DVal(HPoint hpoint)
        {
            if (hpoint.Flavor != 0.0)
            {
                throw new ArgumentException("The provided homogeneous point does not have a flavor consistent with the target struct.");
            }
            if (hpoint.Dimension != 3)
            {
                throw new ArgumentException("Dimension of homogeneous point does not match the target point.");
            }
            return new Vector3DVal(hpoint[0], hpoint[1], hpoint[2]);
        }

        public static Vector2DVal ToVector2DVal(HPoint hpoint)
        {
            if (hpoint.Flavor != 0.0)
            {
                throw new ArgumentException("The provided homogeneous point does not have a flavor consistent with the target struct.");
            }
            if (hpoint.Dimension != 2)
            {
                throw new ArgumentException("Dimension of homogeneous point does not match the target point.");
            }
            return new Vector2DVal(hpoint[0], hpoint[1]);
        }
    }
}

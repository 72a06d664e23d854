/*
 * Finds the parameters (u, v) at which a two-parameter B-spline surface comes closest to a fixed
 * 3D point. It does this by driving the two components of the distance gradient to zero with a
 * Newton-Raphson solver. The three-argument Evaluate computes the residual and its 2×2 Jacobian
 * from the surface position and partial derivatives, caches both, and records u and v in the
 * shared State. The Jacobian and Resultant properties then expose those cached values to the
 * solver, whose iteration events are re-raised from this object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Utilities;
using FenleLio.Geometry;

namespace FenleLio.Geometry
{
    public class BSpline2pPointProjectionEquation<T> : IDifferentiableEquation, ISystemOfEquations
        where T : IControlPoint<T>, ICartesianPoint, IFenleLioSerializable, new()
    {
        private readonly BSpline2p<T> _surface;
        private readonly Point3DVal _point;
        /// <summary>
        /// Offset from the target point to the surface point at the most recent evaluation, S(u,v)
        /// − P; it stays the zero vector until Evaluate runs.
        /// </summary>
        private Vector3DVal _r;

        private State _state;
        private IDifferentiableEquationSolver _solver;
        private DifferentialEquationSolverType _solverType;

        private StateVariable _u;

        private StateVariable _v;

        private Matrix _resultantJacobian;

        private ColumnVector _resultant;

        public BSpline2pPointProjectionEquation(BSpline2p<T> surface, Point3DVal point)
        {
            _surface = surface;
            _point = point;
            _r = new Vector3DVal();

            // Initialize State
            var uDescriptor = new StateVariableDescriptor("BSpline Parameter - U", new Extent1d(0, 1), new UnitAttribute());
            var vDescriptor = new StateVariableDescriptor("BSpline Parameter - V", new Extent1d(0, 1), new UnitAttribute());

            // Both parameters start at 0 within a declared extent of [0, 1], so a solve that is
            // never initialized begins at (0, 0).
            _u = new StateVariable(uDescriptor, 0, true);
            _v = new StateVariable(vDescriptor, 0, true);

            _state = new State();
            _state.AddStateVariable(_u);
            _state.AddStateVariable(_v);

            // Creating the solver here also sets _solverType and subscribes to the solver's
            // iteration event.
            _solver = CreateSolver(DifferentialEquationSolverType.NewtonRaphson);
        }
        #region Evaluate - equations current at supplied parameter

        /// <summary>
        /// The residual is f = (Su·r, Sv·r), the gradient of half the squared distance, which is
        /// zero where r is perpendicular to both tangents; the Jacobian is the derivative of f.
        /// Example: for the plane S = (u, v, 0) and P = (0, 0, 1) at (0.3, 0.2), r = (0.3, 0.2,
        /// −1), f = (0.3, 0.2) and J is the identity, so one Newton step lands on (0, 0).
        /// </summary>
        public bool Evaluate(IList<double> state, IList<double> resultant, IMatrix resultantJacobian)
        {
            // Any state length other than two throws before the surface is evaluated.
            if (state.Count != 2)
                throw new ArgumentException("The state must contain two parameters: u, v");

            double u = state[0];
            double v = state[1];

            T[,] partials = null;
            // partials is indexed by derivative order in u first, then in v, as the reads below
            // show.
            _surface.Evaluate(u, v, out partials);

            _r = new Point3DVal(_surface.Evaluate(u, v)) - _point;

            var sv = new Vector3DVal(partials[0, 1]);// vector at partials[0,1] separate
            var su = new Vector3DVal(partials[1, 0]);// vector at partials[1,0] separate
            Vector3DVal suu;
            var suv = new Vector3DVal(partials[1, 1]);//vector mixed partial
            Vector3DVal svv;
            
            // A surface of degree 1 in a direction is linear there, so its second derivative in
            // that direction is taken as zero instead of being read from partials.
            if (_surface.DegreeU > 1)
                suu = new Vector3DVal(partials[2, 0]);
            else
                suu = new Vector3DVal();

            if (_surface.DegreeV > 1)
                svv = new Vector3DVal(partials[0, 2]);
            else
                svv = new Vector3DVal();

            // Writes |r| to the trace output on every evaluation, rounded to four decimals.
            Trace.Write(string.Format("|r| = {0}\n", _r.Length.ToString("0.0000")));

            resultant[0] = Vector3DVal.DotProduct(su, _r);
            resultant[1] = Vector3DVal.DotProduct(sv, _r);

            resultantJacobian[0, 0] = su.Length*su.Length + Vector3DVal.DotProduct(_r, suu);
            resultantJacobian[0, 1] = Vector3DVal.DotProduct(su, sv) + Vector3DVal.DotProduct(_r, suv);

            // The mixed partials make the Jacobian symmetric, so the lower-left entry reuses the
            // upper-right one.
            resultantJacobian[1, 0] = resultantJacobian[0, 1];
            resultantJacobian[1, 1] = sv.Length*sv.Length + Vector3DVal.DotProduct(_r, svv);

            // These state variables belong to _state, so StateVector reflects the last evaluated
            // parameters.
            _u.Value = u;
            _v.Value = v;

            // Caches both results for the Jacobian and Resultant properties that the solver reads.
            _resultantJacobian = new Matrix(resultantJacobian);
           
            
            _resultant = new ColumnVector(resultant);

            return true;
        }

        #endregion

        public BSpline2p<T> Surface
        {
            get { return _surface; }
        }

        public Point3DVal Point
        {
            get { return _point; }
        }

        /// <summary>
        /// Vector from the target point to the surface point at the last evaluated parameters; at a
        /// converged solution its length is the distance to the surface.
        /// </summary>
        public Vector3DVal Projection
        {
            get { return _r; }
        }

        #region IDifferentialEquation

        /// <summary>
        /// Before any evaluation, this returns a fresh 2×2 matrix rather than null.
        /// </summary>
        public IMatrix Jacobian
        {
            get
            {
                if (_resultantJacobian != null)
                    return _resultantJacobian;
                else
                    return new Matrix(2, 2);
            }
        }

        public IMatrix Resultant
        {
            get
            {
                if (_resultant != null)
                    return _resultant;
                else
                    return new ColumnVector(2);
            }
        }

        public IRecordDescriptor StateDescriptor
        {
            get { return _state.StateDescriptor; }
        }

        public IList<bool> IsComputed
        {
            get { return _state.IsComputed; }
            set { _state.IsComputed = value; }
        }

        public IList<double> StateVector
        {
            get { return _state.StateVector; }
        }

        /// <summary>
        /// Evaluates at the given parameters and replaces the cached residual; it returns true
        /// whenever the inner Evaluate returns.
        /// </summary>
        public bool Evaluate(IList<double> stateVector)
        {
            var newResultant = new double[2];
            // On the first call there is no cached Jacobian, so a new 2×2 matrix receives the
            // entries; later calls write into the cached one before it is wrapped again.
            Evaluate(stateVector, newResultant, _resultantJacobian ?? new Matrix(2, 2));
            _resultant = new ColumnVector(newResultant);
            return true;
        }

        /// <summary>
        /// Loads the starting parameters into the state without evaluating the surface.
        /// </summary>
        public void Initialize(IList<double> initialStateVector)
        {
            Update(initialStateVector);
        }

        public void Update(IList<double> stateVector)
        {
            _state.Update(stateVector);
        }

        public void Update(IState state)
        {
            _state.Update(state.StateVector);
        }

        #endregion

        #region ISystemOfEquations

        public int Count
        {
            get { return _state.StateCount; }
        }

        public ISolver Solver
        {
            get { return _solver; }
            set { throw new NotImplementedException(); }
        }

        #endregion

        #region IState

        public IState CopyState()
        {
            return new State(_state);
        }

        #endregion

        #region IEquationContainer

        public bool Evaluate(IState state, int equationIndex)
        {
            throw new NotImplementedException();
        }

        public int AddEquation(ISystemOfEquations addedEquation)
        {
            throw new NotImplementedException();
        }

        public void OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// The setter rebuilds the solver only when the requested type differs from the stored one.
        /// Because CreateSolver always produces Newton-Raphson, the stored type is NewtonRaphson
        /// after any change.
        /// </summary>
        public virtual DifferentialEquationSolverType SolverType
        {
            get { return _solverType; }
            set
            {
                if (_solverType != value)
                {
                    // Unsubscribing the old solver stops its iterations from raising this object's
                    // event.
                    if (_solver != null)
                        _solver.IterationCompleted -= OnSolverIterationCompleted;
                    _solver = CreateSolver(value);
                }
            }
        }

        /// <summary>
        /// Sets _solverType as a side effect, and the SolverType setter relies on this instead of
        /// assigning the field itself.
        /// </summary>
        protected virtual IDifferentiableEquationSolver CreateSolver(DifferentialEquationSolverType solverType)
        {
            IDifferentiableEquationSolver retval = null;
            _solverType = solverType;

            if (solverType == DifferentialEquationSolverType.NewtonRaphson)
            {
                retval = new NewtonRaphsonSolver(this);
                _solverType = DifferentialEquationSolverType.NewtonRaphson;
            }
            else
            {
                // Standardize on NewtonRaphson
                retval = new NewtonRaphsonSolver(this);
                _solverType = DifferentialEquationSolverType.NewtonRaphson;
            }
            // This subscription is what forwards each solver iteration through IterationCompleted.
            retval.IterationCompleted += OnSolverIterationCompleted;

            return retval;
        }

        public event EventHandler<IterationCompletedEventArgs> IterationCompleted;

        /// <summary>
        /// Re-raises the solver's event with this equation as the sender, and does nothing when no
        /// handler is attached.
        /// </summary>
        private void OnSolverIterationCompleted(object sender, IterationCompletedEventArgs e)
        {
            IterationCompleted?.Invoke(this, e);
        }
    }
}

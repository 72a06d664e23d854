/*
 * Models a cosine-fourth directional spreading function: a cos⁴ lobe of total width _betaA centred
 * on _beta0, scaled so that its area is 1. It also gives the closed-form integral and first moment
 * of that lobe over any interval clamped to the lobe. GetValueFromArea inverts the integral by
 * building a nested CosineFourthIntegrationEquation, which runs a one-variable Newton-Raphson
 * solve inside its own constructor. The base class's ComputeEqualAreaHeadingList calls it bin
 * after bin to split the lobe into equal-area headings. The nested equation keeps its current
 * iterate, residual and Jacobian in fields that its interface members read back, and it re-raises
 * the solver's iteration events.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Inherits the lobe bounds, the wrapped offset from _beta0 and the persistence of _beta0,
    /// _betaA and the type from CosineSpreadingFunction; the type passed to the base constructor is
    /// the value that gets serialized.
    /// </summary>
    [TypeConverter(typeof(SpreadingFunctionConverter))]
    public class CosineFourthSpreadingFunction : CosineSpreadingFunction, ISpreadingFunction
    {
        #region Constructors

        public CosineFourthSpreadingFunction() : base()
        {
        }

        /// <summary>
        /// The base constructor wraps beta0 into 0..2π and makes betaA non-negative; the
        /// parameterless form leaves both at zero, giving a zero-width lobe until values are
        /// deserialized.
        /// </summary>
        public CosineFourthSpreadingFunction(double beta0, double betaA)
            : base(beta0, betaA, SpreadingFunctionType.CosineFourth)
        {
        }

        #endregion

        #region Properties

        public override int Degree => 4;

        #endregion

        #region Methods

        /// <summary>
        /// Inside the lobe, |relBeta| &lt; βA/2, returns (8/(3βA))·cos⁴(π·relBeta/βA) and outside
        /// it returns 0; cos⁴ integrates to 3βA/8 across the lobe, so the factor makes the area 1.
        /// Example: βA = π and relBeta = 0 give 8/(3π) ≈ 0.849, and relBeta = π/4 gives cos⁴(π/4) =
        /// 0.25, so about 0.212.
        /// </summary>
        public double Evaluate(double beta)
        {
            // The offset is wrapped but not clamped, so an angle just below 2π with _beta0 = 0
            // lands just left of the centre rather than far outside the lobe.
            double relBeta = RelatativeBeta(beta);
            // Assume central lobe (between 0 and half the beamwidth)

            if (Math.Abs(relBeta) < 0.5 * _betaA)
                return (8.0 / (3.0 * _betaA)) * Math.Pow(Math.Cos(Math.PI * relBeta / _betaA), 4);
            return 0.0;
        }

        /// <summary>
        /// Gets the value at which the cosine fourth function's area is equal to the given area.
        /// </summary>
        /// <param name="area">The area of the function relative to a world angle of 2Pi.</param>
        public override double GetValueFromArea(double startBeta, double area)
        {
            // Starts below the lobe are moved to its lower edge, so area is counted only from
            // where the density is non-zero.
            if (startBeta < LowerBound)
                startBeta = LowerBound;

            // If the requested area is what remains from startBeta to the upper edge, within
            // IsZero's tolerance, the edge itself is the answer and no solve runs; this is the
            // expected case for the last equal-area bin.
            if ((Integrate(startBeta, UpperBound) - area).IsZero())
                return UpperBound;

            // The equation solves inside its constructor, so IsSolved and Beta are final once it
            // returns.
            CosineFourthIntegrationEquation cosFourthEq = new CosineFourthIntegrationEquation(this, startBeta, area);
            if (cosFourthEq.IsSolved)
                return cosFourthEq.Beta;

            // NaN marks a Newton-Raphson solve that did not succeed; ComputeEqualAreaHeadingList
            // stores it as the bin boundary.
            return double.NaN;
        }

        /// <summary>
        /// Evaluates the indefinite integral of a cosine fourth spreading function over the specified inbound and outbound bounds.
        /// </summary>
        /// <param name="lowBeta">The low beta.</param>
        /// <param name="highBeta">The high beta.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The upper bound of the integral must be greater than the lower bound.</exception>
        public override double Integrate(double lowBeta, double highBeta)
        {
            // Both bounds become offsets from _beta0 clamped to ±βA/2, so limits outside the lobe
            // add nothing beyond its edges.
            double relHigh = RelatativeBeta(highBeta, true);
            double relLow = RelatativeBeta(lowBeta, true);

            // The order check runs on the wrapped, clamped offsets, not on the raw angles.
            if (relLow > relHigh)
                throw new ArgumentOutOfRangeException("The upper bound of the integral must be greater than the lower bound.");

            // b and a evaluate x/βA + (2/(3π))·sin(2πx/βA) + (1/(12π))·sin(4πx/βA). Its
            // derivative, 1/βA + (4/(3βA))·cos(2πx/βA) + (1/(3βA))·cos(4πx/βA), expands to
            // (8/(3βA))·cos⁴(πx/βA), the density from Evaluate. Example: over the full lobe x =
            // ±βA/2, both sines vanish and the result is 0.5 − (−0.5) = 1, matching M0.
            double b = relHigh / _betaA + 2.0 / (3.0 * Math.PI) * Math.Sin(2.0 * Math.PI / _betaA * relHigh)
                    + 1.0 / (12.0 * Math.PI) * Math.Sin(4.0 * Math.PI / _betaA * relHigh);

            double a = relLow / _betaA + 2.0 / (3.0 * Math.PI) * Math.Sin(2.0 * Math.PI / _betaA * relLow)
                    + 1.0 / (12.0 * Math.PI) * Math.Sin(4.0 * Math.PI / _betaA * relLow);

            return (b - a);
        }

        /// <summary>
        /// Evaluates the first moment of a cosine fourth spreading function over the specified inbound and outbound bounds.
        /// </summary>
        /// <param name="lowBeta">The low beta.</param>
        /// <param name="highBeta">The high beta.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The upper bound of the integral must be greater than the lower bound.</exception>
        public override double ComputeFirstMoment(double lowBeta, double highBeta)
        {
            // Uses the same clamped offsets as Integrate; ComputeEqualAreaHeadingList divides the
            // result by a bin's area to get that bin's centroid heading.
            double relHigh = RelatativeBeta(highBeta, true);
            double relLow = RelatativeBeta(lowBeta, true);

            if (relLow > relHigh)
                throw new ArgumentOutOfRangeException("The upper bound of the integral must be greater than the lower bound.");

            // b and a are one closed-form expression evaluated at the upper and lower bound. The
            // polynomial and cosine terms use the clamped offset, while the two sine terms are
            // weighted by the raw highBeta or lowBeta.
            double b = Math.Pow(relHigh, 2.0) / (2.0 * _betaA) + relHigh * _beta0 / _betaA
                        + 2.0 * highBeta / (3.0 * Math.PI) * Math.Sin(2.0 * Math.PI * relHigh / _betaA)
                        + highBeta / (12.0 * Math.PI) * Math.Sin(4.0 * Math.PI * relHigh / _betaA)
                        + _betaA / (3.0 * Math.Pow(Math.PI, 2.0)) * Math.Cos(2.0 * Math.PI * relHigh / _betaA)
                        + _betaA / (48.0 * Math.Pow(Math.PI, 2.0)) * Math.Cos(4.0 * Math.PI * relHigh / _betaA);

            double a = Math.Pow(relLow, 2.0) / (2.0 * _betaA) + relLow * _beta0 / _betaA
                        + 2.0 * lowBeta / (3.0 * Math.PI) * Math.Sin(2.0 * Math.PI * relLow / _betaA)
                        + lowBeta / (12.0 * Math.PI) * Math.Sin(4.0 * Math.PI * relLow / _betaA)
                        + _betaA / (3.0 * Math.Pow(Math.PI, 2.0)) * Math.Cos(2.0 * Math.PI * relLow / _betaA)
                        + _betaA / (48.0 * Math.Pow(Math.PI, 2.0)) * Math.Cos(4.0 * Math.PI * relLow / _betaA);

            return (b - a);
        }

        public double ComputeSecondMoment(double lowBeta, double highBeta)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Serialization Functions

        #region I/O Functions

        /// <summary>
        /// Each of these four overrides only calls the base, so the cosine-fourth type persists
        /// exactly the beta0, betaA and spreading type written by CosineSpreadingFunction.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion

        #endregion

        #region ISpreadingFunction Members


        public SpreadingFunctionType Type => SpreadingFunctionType.CosineFourth;


        /// <summary>
        /// False because neither Evaluate(beta, omega) nor the heading list uses frequency.
        /// </summary>
        public bool IsFrequencyDependent => false;


        public bool IsHeadingDependent => true;


        /// <summary>
        /// frequency is not used. The call delegates to the base routine and returns the
        /// bin-centroid headings; binBoundaries receives the interior boundaries, one fewer than
        /// headingCount.
        /// </summary>
        public IList<double> ComputeEqualAreaHeadingList(int headingCount, double frequency, out IList<double> binBoundaries)
        {
            double area;
            IList<double> betas;


            ComputeEqualAreaHeadingList(headingCount, out area, out betas, out binBoundaries);

            return betas;
        }

        public double Evaluate(double beta, double omega)
        {
            return Evaluate(beta);
        }



        #endregion

        #region Integration Equation Class

        /// <summary>
        /// Root problem for GetValueFromArea: find β with F(β) = F(startValue) + area, where F is
        /// the bracketed expression built in the constructor and repeated in Evaluate. It owns one
        /// state variable, one solver, and the last residual and Jacobian.
        /// </summary>
        internal class CosineFourthIntegrationEquation : IDifferentiableEquation
        {
            private double _beta0;
            private double _betaA;
            /// <summary>
            /// Holds F(startValue) + area; the residual subtracts it, so the root is where F has
            /// risen by exactly area from startValue.
            /// </summary>
            private double _constant;
            private bool _isSolved;
            private State _state;

            private DifferentialEquationSolverType _solverType;
            private IDifferentiableEquationSolver _solver;

            private StateVariable _beta;

            /// <summary>
            /// Filled by each Evaluate and returned by the Jacobian and Resultant properties; both
            /// stay null until the first evaluation.
            /// </summary>
            private Matrix _resultantJacobian;
            private ColumnVector _resultant;


            public CosineFourthIntegrationEquation(CosineSpreadingFunction function, double startValue, double area)
            {
                _beta0 = function.Beta0;
                _betaA = function.BetaA;

                // Uses the same terms as the residual in Evaluate, so the residual vanishes
                // exactly when F(β) − F(startValue) equals area.
                _constant = (startValue/_betaA) +  
                            0.6366197723675814 * Math.Sin(2.0 * Math.PI * (startValue - _beta0)/_betaA)/3 +
                            0.026525823848649224 * Math.Sin(4.0 * Math.PI * (startValue - _beta0) / _betaA) + area;

                // Create our state variables
                StateVariableDescriptor betaDescriptor =
                    new StateVariableDescriptor("Cosine Spreading Function", 
                                                new Extent1d(_beta0 - (_betaA / 2.0),_beta0 + ( _betaA / 2.0)),
                                                 new UnitAttribute());

                // Its descriptor bounds it to the lobe, _beta0 ± βA/2. It starts at startValue,
                // but Evaluate overwrites it with every iterate, so after the solve it holds the
                // last point evaluated.
                _beta = new StateVariable(betaDescriptor, startValue, true);

                 _state = new FenleLio.Math.State();

                // _state backs Count, StateVector, StateDescriptor, IsComputed, CopyState and both
                // Update overloads.
                _state.AddStateVariable(_beta);

                _isSolved = false;

                // Newton-Raphson starts from the lobe centre _beta0, not from startValue, and its
                // SolutionTolerance is set to 1e-7 below.
                IList<double> initialState = new List<double>();
                initialState.Add(_beta0);

                // _state and _beta must already exist here, because the solver is constructed
                // around this equation object; CreateSolver also subscribes to the solver's
                // iteration events.
                _solver = CreateSolver(DifferentialEquationSolverType.NewtonRaphson);
                (_solver as NewtonRaphsonSolver).SetInitialState(initialState);
                (_solver as NewtonRaphsonSolver).SolutionTolerance = 1.0E-7;

                System.Diagnostics.Trace.WriteLine("Start Solving");

                // The solve runs synchronously in the constructor; a false return leaves IsSolved
                // false, and GetValueFromArea then returns NaN.
                if (_solver.Solve())
                    _isSolved = true;

            }

            #region Properties

            public double Beta
            {
                get => _beta.Value;
            }

            #endregion

            #region IDifferentiableEquation Implementation

            public bool IsSolved => _isSolved;

            bool IDifferentiableEquation.Evaluate(IList<double> stateVector, IList<double> resultant, IMatrix resultantJacobian)
            {
                double bet = stateVector[0];
                // Residual F(bet) − _constant, which is zero at the boundary being sought.
                resultant[0] = (bet / _betaA) + 0.6366197723675814 * Math.Sin(2.0 * Math.PI * (bet - _beta0)/_betaA) / 3.0 +
                            0.026525823848649224 * Math.Sin(4.0 * Math.PI * (bet - _beta0) / _betaA) - _constant;

                // Single Jacobian entry for the Newton step. By the same expansion shown in
                // Integrate, it equals (8/(3βA))·cos⁴(π(bet − β0)/βA), the density at bet, so it
                // approaches zero toward the lobe edges.
                resultantJacobian[0, 0] = 1.0 / _betaA + 4 * Math.Cos(2.0 * Math.PI * (bet - _beta0) / _betaA) / (3 * _betaA) + 
                            Math.Cos(4.0 * Math.PI * (bet - _beta0) / _betaA)/(3.0 * _betaA);

                // Writes each iterate, residual and derivative to the trace listeners as
                // tab-separated values.
                System.Diagnostics.Trace.WriteLine(string.Format("{0}\t{1}\t{2}", bet.ToString("0.00000"),  resultant[0].ToString("0.00000"),  resultantJacobian[0, 0].ToString("0.00000")));

                // Stores the iterate and new vector and matrix objects built from the residual and
                // Jacobian, so Beta, Resultant and Jacobian all report this evaluation.
                _beta.Value = bet;
                _resultant = new ColumnVector(resultant);
                _resultantJacobian = new Matrix(resultantJacobian);


                return true;
            }

            /// <summary>
            /// Before any evaluation, this returns a new 1×1 matrix rather than null.
            /// </summary>
            IMatrix IDifferentiableEquation.Jacobian
            {
                get
                {
                    if (_resultantJacobian != null)
                        return _resultantJacobian;
                    else
                        return new FenleLio.Math.Matrix(1, 1);
                }
            }

            /// <summary>
            /// Before any evaluation, this returns a new one-element vector rather than null.
            /// </summary>
            IMatrix IDifferentiableEquation.Resultant
            {
                get
                {
                    if (_resultant != null)
                        return _resultant;
                    else
                        return new FenleLio.Math.ColumnVector(1);
                }
            }

            #endregion

            #region ISystemOfEquations Implementation

            int ISystemOfEquations.AddEquation(ISystemOfEquations addedEquation)
            {
                throw new NotImplementedException();
            }

            IState ISystemOfEquations.CopyState()
            {
                return new State(_state);
            }

            int ISystemOfEquations.Count => _state.StateCount;


            bool ISystemOfEquations.Evaluate(IState state, int equationIndex)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Routes through the differentiable Evaluate with a two-element residual array and the
            /// cached _resultantJacobian as the Jacobian target, then caches the residual.
            /// </summary>
            bool ISystemOfEquations.Evaluate(IList<double> stateVector)
            {
                double[] resultant = new double[2];
                ((IDifferentiableEquation)this).Evaluate(stateVector, resultant, _resultantJacobian);

                _resultant = new ColumnVector(resultant);

                return true;
            }

            /// <summary>
            /// Initialization only updates the stored state vector.
            /// </summary>
            void ISystemOfEquations.Initialize(IList<double> initialStateVector)
            {
                ((ISystemOfEquations)this).Update(initialStateVector);
            }

            IList<bool> ISystemOfEquations.IsComputed
            {
                get => _state.IsComputed;
                set => _state.IsComputed = value;
            }

            void ISystemOfEquations.OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
            {
                throw new NotImplementedException();
            }

            ISolver ISystemOfEquations.Solver => _solver;


            IRecordDescriptor ISystemOfEquations.StateDescriptor => _state.StateDescriptor;


            IList<double> ISystemOfEquations.StateVector => _state.StateVector;


            void ISystemOfEquations.Update(IList<double> stateVector)
            {
                _state.Update(stateVector);
            }

            void ISystemOfEquations.Update(IState state)
            {
                _state.Update(state.StateVector);
            }

            #endregion

            #region Solver
            /// <summary>
            /// Changing the type first detaches the iteration handler from the old solver, then
            /// CreateSolver builds and subscribes a new one, so events are not forwarded from both
            /// solvers.
            /// </summary>
            public virtual DifferentialEquationSolverType SolverType
            {
                get => _solverType;
                set
                {
                    if (_solverType != value)
                    {
                        if (_solver != null)
                            _solver.IterationCompleted -= OnSolverIterationCompleted;

                        _solver = CreateSolver(value);
                    }
                }
            }

            /// <summary>
            /// Every requested type yields a NewtonRaphsonSolver and records NewtonRaphson in
            /// _solverType, so the SolverType getter reports NewtonRaphson once any solver exists.
            /// </summary>
            protected virtual IDifferentiableEquationSolver CreateSolver(DifferentialEquationSolverType solverType)
            {
                IDifferentiableEquationSolver equationSolver = null;
                _solverType = solverType;

                if (solverType == DifferentialEquationSolverType.NewtonRaphson)
                {
                    equationSolver = new NewtonRaphsonSolver(this);
                    _solverType = DifferentialEquationSolverType.NewtonRaphson;
                }
                else
                {
                    equationSolver = new NewtonRaphsonSolver(this);
                    _solverType = DifferentialEquationSolverType.NewtonRaphson;
                }

                equationSolver.IterationCompleted += OnSolverIterationCompleted;

                return equationSolver;
            }

            public event EventHandler<IterationCompletedEventArgs> IterationCompleted;

            /// <summary>
            /// Re-raises each solver iteration with this equation as the sender.
            /// </summary>
            private void OnSolverIterationCompleted(object sender, IterationCompletedEventArgs e)
            {
                IterationCompleted?.Invoke(this, e);
            }

            #endregion
        }
        #endregion
    }
}

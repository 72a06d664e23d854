using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A cosine squared spreading function, where the cosine is raised to the power of 2. <br/>
    /// F(Beta) = (2/BetaA)*(cos((Beta-Beta0)*pi/BetaA)^2)
    /// </summary>
    [TypeConverter(typeof(SpreadingFunctionConverter))]
    public class CosineSquaredSpreadingFunction : CosineSpreadingFunction, ISpreadingFunction
    {
        #region constructors
        /// <summary>
        /// Creates a new, uninitiailzed instance of the cosine squared spreading function.
        /// </summary>
        public CosineSquaredSpreadingFunction() { }
        /// <summary>
        /// Creates a new instance of the cosine squared spreading function.
        /// </summary>
        /// <param name="beta0">
        /// Beta0 parameter of the function. <br/>
        /// Corresponds to the general direction - or heading - of the wind waves
        /// being analyzed.
        /// </param>
        /// <param name="betaA">
        /// The directional spread of the cosine spreading function. <br/>
        /// This parameter defines the two angles where the function is zero, 
        /// given by Beta0 +/- BetaA.
        /// </param>
        public CosineSquaredSpreadingFunction(double beta0, double betaA)
            : base(beta0, betaA, SpreadingFunctionType.CosineSquared) { }
        #endregion

        #region methods
        /// <summary>
        /// Returns the degree of the spreading function - how many partial
        /// derivetives exist for the function.
        /// </summary>
        public override int Degree { get { return 2; } }
        /// <summary>
        /// Evaluates the spreading function at angle beta.
        /// </summary>
        /// <param name="beta">
        /// The angle beta.
        /// </param>
        /// <returns>
        /// The value of the spreading function at the given angle.
        /// </returns>
        public double Evaluate(double beta)
        {
            // Beta is first expressed relative to Beta0; the false argument selects the form used
            // for point evaluation, while the integrals pass true.
            double relBeta = RelatativeBeta(beta, false);

            // The cosine lobe spans only Beta0 +/- BetaA/2, so any heading outside that half-width
            // gets zero density.
            if (Math.Abs(relBeta) < BetaA / 2.0)
            {
                // At relBeta = 0 this peaks at 2/BetaA; for example, BetaA = pi gives about 0.637.
                return
                        (2.0 / _betaA) *
                        Math.Pow(Math.Cos((relBeta * Math.PI / _betaA)), 2.0);
            }

            return 0;
        }

        /// <summary>
        /// Given a fixed start value for beta, finds a "range" for beta above
        /// Beta0 where the area of the function from the start beta up to that
        /// point in the range is equal to the given area value.
        /// </summary>
        /// <param name="startBeta">
        /// The start bout of integration.
        /// </param>
        /// <param name="area">
        /// The value to equate the integral to.
        /// </param>
        /// <returns></returns>
        public override double GetValueFromArea(double startBeta, double area)
        {
            // A start below the lower bound is clamped, so the area is always measured from inside
            // the defined range.
            if (startBeta < LowerBound)
            {
                startBeta = LowerBound;
            }

            // If the whole remaining area from startBeta already equals the requested area, the
            // answer is the upper bound and the solver is skipped.
            if (MathUtil.IsZero(Integrate(startBeta, UpperBound) - area))
            {
                return UpperBound;
            }

            // Otherwise, solve an equation numerically.
            CosineSquaredIntegrationEquation equation = new CosineSquaredIntegrationEquation(
                                                                this, startBeta, area);
            // A solver that fails to converge yields NaN rather than an exception, so callers must
            // check for NaN.
            if (equation.IsSolved)
            {
                return equation.Beta;
            }
            else
            {
                return double.NaN;
            }

        }

        /// <summary>
        /// Integrates the function for a range of beta values.
        /// </summary>
        /// <param name="lowBeta">
        /// The value of the lowest value of beta in the range.
        /// </param>
        /// <param name="highBeta">
        /// The value of the highest value of beta in the range.
        /// </param>
        /// <returns>
        /// The value of the integral of the spreading function for the specified
        /// range.
        /// </returns>
        public override double Integrate(double lowBeta, double highBeta)
        {
            // Both limits go through the relative form with true, so the sine terms below are
            // taken about Beta0.
            double a = RelatativeBeta(lowBeta, true);
            double b = RelatativeBeta(highBeta, true);

            // Reversed limits are rejected rather than giving a negative area.
            if (a > b)
            {
                throw new ArgumentOutOfRangeException(
                        @"The upper " +
                        @"bound of the integral " +
                        @"must be greater than the " +
                        @"lower bound.");
            }

            double c = 2.0 * Math.PI;
            double c1 = 1.0 / c;

            // This is the closed-form antiderivative of (2/BetaA)cos^2(pi x/BetaA), which equals
            // x/BetaA + sin(2 pi x/BetaA)/(2 pi). Over a full lobe from -BetaA/2 to BetaA/2 the
            // sine terms cancel and the result is 1.
            return (b - a) / BetaA + c1 * (Math.Sin(c / BetaA * b) - Math.Sin(c / BetaA * a));
        }

        /// <summary>
        /// This returns the integral of beta times F(beta) between the limits, so dividing by
        /// Integrate over the same limits gives the mean heading of that bin.
        /// </summary>
        public override double ComputeFirstMoment(double lowBeta, double highBeta)
        {
            double low = RelatativeBeta(lowBeta, true);
            double high = RelatativeBeta(highBeta, true);

            if (low > high)
            {
                throw new ArgumentOutOfRangeException(
                        @"The upper " +
                        @"bound of the integral " +
                        @"must be greater than the " +
                        @"lower bound.");
            }

            // The limits are rescaled to u = x*pi/BetaA, so the closed-form antiderivatives below
            // are written in u.
            double a = low * Math.PI / BetaA;
            double b = high * Math.PI / BetaA;

            // The BetaA term integrates x*F; the Beta0 term integrates the Beta0*F part that comes
            // from beta = x + Beta0.
            double first = (BetaA / (2.0 * Math.Pow(Math.PI, 2.0))) * (Math.Pow(b, 2.0) + b * Math.Sin(2.0 * b) + 0.5 * Math.Cos(2.0 * b))
                + (Beta0 / Math.PI) * (b + 0.5 * Math.Sin(2.0 * b));
            double second = (BetaA / (2.0 * Math.Pow(Math.PI, 2.0))) * (Math.Pow(a, 2.0) + a * Math.Sin(2.0 * a) + 0.5 * Math.Cos(2.0 * a))
                + (Beta0 / Math.PI) * (a + 0.5 * Math.Sin(2.0 * a));

            return first - second;
        }

		/// <summary>
		/// This returns the integral of beta^2 times F(beta), which with the zeroth and first
		/// moments gives the spread of a bin about its mean.
		/// </summary>
		public double ComputeSecondMoment(double lowBeta, double highBeta)
		{
			double low = RelatativeBeta(lowBeta, true);
			double high = RelatativeBeta(highBeta, true);

			if (low > high)
			{
				throw new ArgumentOutOfRangeException(
						@"The upper " +
						@"bound of the integral " +
						@"must be greater than the " +
						@"lower bound.");
			}

			double a = low * Math.PI / BetaA;
			double b = high * Math.PI / BetaA;

			// There are three terms, from expanding (x + Beta0)^2: the x^2 term, the 2*Beta0*x
			// term and the Beta0^2 term, each in u.
			double first = Math.Pow(BetaA, 2.0) / Math.Pow(Math.PI, 3.0) *
						(Math.Pow(b, 3.0) / 3.0 + (b / 2.0) * Math.Cos(2.0 * b) + 0.25 * (2 * Math.Pow(b, 2.0) - 1) * Math.Sin(2.0 * b)) +
						BetaA * Beta0 / Math.Pow(Math.PI, 2.0) *
						(Math.Pow(b, 2.0) + b * Math.Sin(2.0 * b) + 0.5 * Math.Cos(2.0 * b)) +
						Math.Pow(Beta0, 2.0) / Math.PI * (b + 0.5 * Math.Sin(2.0 * b));

			double second = Math.Pow(BetaA, 2.0) / Math.Pow(Math.PI, 3.0) *
						(Math.Pow(a, 3.0) / 3.0 + (a / 2.0) * Math.Cos(2.0 * a) + 0.25 * (2 * Math.Pow(a, 2.0) - 1) * Math.Sin(2.0 * a)) +
						BetaA * Beta0 / Math.Pow(Math.PI, 2.0) *
						(Math.Pow(a, 2.0) + a * Math.Sin(2.0 * a) + 0.5 * Math.Cos(2.0 * a)) +
						Math.Pow(Beta0, 2.0) / Math.PI * (a + 0.5 * Math.Sin(2.0 * a));


			return first - second;
		}
        #endregion

        #region persistence
        /// <summary>
        /// Deserializes simple type members of the cosine squared spreading function.
        /// </summary>
        /// <param name="reader">
        /// The reader for deserializing the class members.
        /// </param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }
        /// <summary>
        /// Deserializes compound type members of the cosine squared spreading function.
        /// </summary>
        /// <param name="reader">
        /// The reader for deserializing the class members.
        /// </param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
        }
        /// <summary>
        /// Serializes simple type members of the cosine squared spreading function.
        /// </summary>
        /// <param name="writer">
        /// The writer for serializing the class members.
        /// </param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }
        /// <summary>
        /// Serializes compound type members of the cosine squared spreading function.
        /// </summary>
        /// <param name="writer">
        /// The writer for serializing the class members.
        /// </param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
        }
        #endregion

        #region ISpreadingFunction Implementation
        /// <summary>
        /// Gets the type of spreading function.
        /// </summary>
        public SpreadingFunctionType Type
        {
            get { return SpreadingFunctionType.CosineSquared; }
        }
        /// <summary>
        /// Gets whether the function depends on the frequency.
        /// </summary>
        public bool IsFrequencyDependent
        {
            get { return false; }
        }
        /// <summary>
        /// Gets whether the function depends on the heading.
        /// </summary>
        public bool IsHeadingDependent
        {
            get { return true; }
        }
        /// <summary>
        /// Computes a list of headings that divide the function into bins of
        /// equal area.
        /// </summary>
        /// <param name="headingCount">
        /// The number of headings.
        /// </param>
        /// <param name="frequency">
        /// The frequency. The function does not depend on it.
        /// </param>
        /// <param name="binBoundaries">
        /// The boundaries of the bins.
        /// </param>
        /// <returns>
        /// The list of headings.
        /// </returns>
        public IList<double> ComputeEqualAreaHeadingList(int headingCount, double frequency, out IList<double> binBoundaries)
        {
            double area;
            IList<double> headings;
            // The area computed by the base overload is discarded; only the headings and bin
            // boundaries are returned.
            ComputeEqualAreaHeadingList(headingCount, out area, out headings, out binBoundaries);
            return headings;
        }
        /// <summary>
        /// Evaluates the spreading function at angle beta. The frequency
        /// omega does not change the value.
        /// </summary>
        /// <param name="beta">
        /// The angle beta.
        /// </param>
        /// <param name="omega">
        /// The frequency.
        /// </param>
        /// <returns>
        /// The value of the spreading function at the given angle.
        /// </returns>
        public double Evaluate(double beta, double omega)
        {
            // The spreading is frequency independent, so omega is ignored.
            return Evaluate(beta);
        }
        #endregion

        #region Implementation class

        /// <summary>
        /// Provides an equation for determining the ending beta in the cosine²
        /// integral where the area of the spreading function between the start 
        /// beta and the end beta is equal to a given area.<br/>
        /// The equation is given by: <br/>
        /// (1/BetaA)(EndBeta - StartBeta) + cosine integral = BetaValue
        /// </summary>
        /// <remarks>
        /// Equation taken From:<br/>
        /// 10. Carrier, G. F., and C. E. Pearson. 1968 <br/>
        /// Ordinary Differential Equations. Waltham, Massachusetts: Blaisdell, 441 pp.
        /// </remarks>
        internal class CosineSquaredIntegrationEquation : IDifferentiableEquation
        {
            private double _beta0;
            private double _betaA;
            private double _constant;
            private bool _isSolved;
            private State _state;
            private DifferentialEquationSolverType _solverType;
            private IDifferentiableEquationSolver _solver;
            private StateVariable _beta;
            private Matrix _resultantJacobian;
            private ColumnVector _resultant;

            /// <summary>
            /// Solve an equation in the form <br/>
            /// (beta/BetaA) + Sin((beta-beta0)*2pi/BetaA)/(2pi) - K = 0<br/>
            /// where beta0 -  Beta0 of the cosine spreading function.<br/>
            /// BetaA - BetaA of the cosine spreading function.<br/>
            /// K - an applicable Area value of the cosine spreading function.
            /// </summary>
            /// <param name="function">
            /// The cosine spreading function, used for reference to determine
            /// Beta0 and BetaA, which refer to the center value and spread of
            /// the spreading function.
            /// </param>
            /// <param name="startValue">
            /// A start value. This value helps define the integral which will
            /// end once the area is reached. 
            /// </param>
            /// <param name="area">
            /// The area desired to be reach within the integral.
            /// </param>
            public CosineSquaredIntegrationEquation(CosineSpreadingFunction function,
                double startValue, double area)
            {
                _beta0 = function.Beta0;
                _betaA = function.BetaA;
                // The constant folds in the value of the antiderivative at the start plus the
                // target area, so a root of resultant = 0 is the end beta whose area from the
                // start equals that area.
                _constant = (startValue / _betaA) +
                    (1.0 / (2.0 * Math.PI)) * Math.Sin((2.0 * Math.PI)/_betaA * (startValue - _beta0)) 
					 + area;

                // The state variable is bounded to the lobe Beta0 +/- BetaA/2, where the density
                // is non-zero.
                StateVariableDescriptor betaDesc = new StateVariableDescriptor(
                                            @"Cosine Spreading Function", 
                                            new Extent1d(
                                                _beta0 - _betaA / 2.0,
                                                _beta0 + _betaA / 2.0),
                                            new UnitAttribute());
                _beta = new StateVariable(betaDesc, startValue, true);
                _state = new State();
                _state.AddStateVariable(_beta);

                _isSolved = false;

                IList<double> initialState = new List<double>();
                // Newton-Raphson starts from Beta0, the lobe centre, where the slope 2/BetaA is
                // largest.
                initialState.Add(_beta0);
                _solver = CreateSolver(DifferentialEquationSolverType.NewtonRaphson);
                NewtonRaphsonSolver solver = (NewtonRaphsonSolver)_solver;

                solver.SetInitialState(initialState);
                // The tolerance is fixed at 1e-7.
                solver.SolutionTolerance = 0.0000001;

                if (_solver.Solve())
                {
                    _isSolved = true;
                }
            }

            /// <summary>
            /// Gets the resultant beta - the beta in the integral for which the
            /// area is equal to the provided area in the constructor call that
            /// created this object.
            /// </summary>
            public double Beta
            {
                get { return _beta.Value; }
            }

            /// <summary>
            /// Returns whether the integration equation was successfully
            /// solved and the newton-raphson solver converged on the
            /// desired solution.
            /// </summary>
            public bool IsSolved
            {
                get { return _isSolved; }
            }

			bool IDifferentiableEquation.Evaluate(IList<double> stateVector,
				IList<double> resultant, IMatrix resultantJacobian)
			{
				// The state holds exactly one unknown, the end beta.
				double beta = stateVector[0];

				// The integral expression.
				resultant[0] = beta / _betaA +
					(1.0 / (2.0 * Math.PI)) * Math.Sin((2.0 * Math.PI) / _betaA * (beta - _beta0)) - _constant;

				// The function's slope of change with respect to beta.
				resultantJacobian[0, 0] = (1.0 / _betaA) * (1.0 + Math.Cos((2.0 * Math.PI / _betaA) * (beta - _beta0)));

				// Every evaluation stores the current beta, so Beta reports the last iterate the
				// solver tried.
				_beta.Value = beta;
                _resultant = new ColumnVector(resultant);
                _resultantJacobian = new Matrix(resultantJacobian);

                return true;
            }

            IMatrix IDifferentiableEquation.Jacobian
            {
                get 
                {
                    if (_resultantJacobian != null)
                    {
                        return _resultantJacobian;
                    }

                    // Before the first evaluation there is no stored Jacobian, so a zero 1x1
                    // matrix is returned instead of null.
                    return new Matrix(1, 1);
                }
            }

            IMatrix IDifferentiableEquation.Resultant
            {
                get 
                {
                    if (_resultant != null)
                    {
                        return _resultant;
                    }

                    return new ColumnVector(1);
                }
            }

            int ISystemOfEquations.AddEquation(ISystemOfEquations addedEquation)
            {
                throw new NotSupportedException();
            }

            IState ISystemOfEquations.CopyState()
            {
                return new State(_state);
            }

            int ISystemOfEquations.Count
            {
                get { return _state.StateCount; }
            }

            bool ISystemOfEquations.Evaluate(IState state, int equationIndex)
            {
                throw new NotSupportedException();
            }

            bool ISystemOfEquations.Evaluate(IList<double> stateVector)
            {
                // Only element 0 is written by Evaluate; the array has two slots.
                double[] res = new double[2];

                ((IDifferentiableEquation)this).Evaluate(stateVector, res, _resultantJacobian);
                _resultant = new ColumnVector(res);
                return true;
            }

            void ISystemOfEquations.Initialize(IList<double> initialStateVector)
            {
                (this as ISystemOfEquations).Update(initialStateVector);
            }

            System.Collections.Generic.IList<bool> ISystemOfEquations.IsComputed
            {
                get
                {
                    return _state.IsComputed;
                }
                set
                {
                    _state.IsComputed = value;
                }
            }

            void ISystemOfEquations.OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
            {
                throw new NotSupportedException();
            }

            ISolver ISystemOfEquations.Solver
            {
                get { return _solver; }
            }

            IRecordDescriptor ISystemOfEquations.StateDescriptor
            {
                get { return _state.StateDescriptor; }
            }

            IList<double> ISystemOfEquations.StateVector
            {
                get { return _state.StateVector; }
            }

            void ISystemOfEquations.Update(IList<double> stateVector)
            {
                _state.Update(stateVector);
            }

            void ISystemOfEquations.Update(IState state)
            {
                _state.Update(state.StateVector);
            }


            #region Solving

            /// <summary>
            /// Gets the numerical method used to solve the equation. This 
            /// determines how the numerical integration is performed.
            /// </summary>
            public virtual DifferentialEquationSolverType SolverType
            {
                get
                {
                    return _solverType;
                }
                set
                {
                    if (_solverType != value)
                    {
                        if (null != _solver)
                        {
                            // The handler is detached from the old solver so that replaced solvers
                            // do not keep raising events through this object.
                            _solver.IterationCompleted -= new EventHandler<IterationCompletedEventArgs>(OnSolverIterationCompleted);
                        }
                        _solver = CreateSolver(value);
                    }
                }
            }

            /// <summary>
            /// Creates the numerical method used to integrate the differential.
            /// </summary>
            /// <param name="solverType">
            /// The type of solver method to use for integrating.
            /// </param>
            /// <returns></returns>
            protected virtual IDifferentiableEquationSolver CreateSolver(DifferentialEquationSolverType solverType)
            {
                IDifferentiableEquationSolver solver = null;
                // Any requested solver type is replaced by Newton-Raphson below, so SolverType
                // always reads NewtonRaphson after creation.
                _solverType = solverType;

                // Always use the newton-raphson.
                solver = new NewtonRaphsonSolver(this);
                _solverType = DifferentialEquationSolverType.NewtonRaphson;

                solver.IterationCompleted += new EventHandler<IterationCompletedEventArgs>(OnSolverIterationCompleted);

                return solver;
            }

            /// <summary>
            /// Occurs when the solution method is performing an iteration.
            /// Attach a handler to this event to monitor the progress of the
            /// solver.
            /// </summary>
            public event EventHandler<IterationCompletedEventArgs> IterationCompleted;
            private void OnSolverIterationCompleted(object sender, IterationCompletedEventArgs e)
            {
                if (IterationCompleted != null)
                {
                    IterationCompleted(this, e);
                }
            }

            #endregion
        }

        #endregion
    }
}

/*
 * Holds a system of ordinary differential equations whose variables live in a Tstate object and
 * are stepped by a replaceable solver. The solver is built from DifferentialEquationSolverType in
 * the constructor, again whenever that type changes, and again after deserialization; its
 * InConsistentState event is passed on as this object's own. Other systems can be joined to this
 * one in two ways. AddEquation appends their variables to this state and records where their block
 * starts. OverrideEquation records a system and an index without growing the state.
 * EvaluateAddedEquations and EvaluateOverridenEquations then call each recorded system on this
 * state at its index.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	/// <summary>
	/// Summary description for DifferntialEquation.
	/// </summary>
	public abstract class DifferentialEquation<Tstate> : PersistableBase, IDifferentialEquation where Tstate : IDifferentialState, new()
	{
		#region Constructors

		public DifferentialEquation()
		{
			_state = new Tstate();
			_isComputed = null;
			_addedEquations = new List<PersistableTuple<IDifferentialEquation, int>>();
			_overridenEquations = new List<PersistableTuple<IDifferentialEquation, int>>();
			CreateSolver(DifferentialEquationSolverType.RungeKutta);
		}

		#endregion
		#region Protected Members

		[NoAutoInitialize] protected Tstate _internalState;
	    protected Tstate _state
	    {
	        get => _internalState;
	        set => _internalState = value;
	    }
	    [NoAutoInitialize] protected IDifferentialEquationSolver _solver;
		[NoAutoInitialize] protected List<bool> _isComputed;
		protected DifferentialEquationSolverType _solverType;

		[NoPrePostDeserialize]
		public override void PostDeserialize()
		{
			base.PostDeserialize();
			// Only solverType is written among this class's simple members, so the solver object
			// is rebuilt here from the restored type.
			CreateSolver(_solverType);
		}

		protected virtual void CreateSolver(DifferentialEquationSolverType solverType)
		{
			// Unhooks the old solver first, so it stops forwarding events to this object once it
			// is replaced.
			if (_solver != null)
			{
				_solver.InConsistentState -= OnSolverInConsistentState;
				_solver.StepSizeChanged -= OnSolverStepSizeChanged;
			}
			_solverType = solverType;
			switch (solverType)
			{
				case DifferentialEquationSolverType.StandardEuler:
					_solver = new EulerSolver(this, false);
					break;
				case DifferentialEquationSolverType.ModifiedEuler:
					_solver = new EulerSolver(this, true);
					break;
				case DifferentialEquationSolverType.RungeKutta:
					_solver = new RungeKuttaSolver(this);
					break;
				case DifferentialEquationSolverType.AdaptiveRungeKutta:
					_solver = new AdaptiveRungeKuttaSolver(this);
					break;
				case DifferentialEquationSolverType.AdamsBashforth:
					_solver = new AdamsBashforthSolver(this);
					break;
				// Any unlisted value falls back to Runge-Kutta, and _solverType is corrected to
				// match, so the reported and persisted type is the solver actually in use.
				default:
					_solver = new RungeKuttaSolver(this);
					_solverType = DifferentialEquationSolverType.RungeKutta;
					break;
			}
			_solver.InConsistentState += OnSolverInConsistentState;
			_solver.StepSizeChanged += OnSolverStepSizeChanged;
		}

		#endregion
		#region IDifferntialEquation Members

		public virtual DifferentialEquationSolverType SolverType
		{
			get { return _solverType; }
			set
			{
				// Assigning the current type again keeps the existing solver and raises no change
				// notification.
				if (_solverType != value)
				{
					CreateSolver(value);
					RaiseNotifyPersistablePropertyChanged("SolverType");
				}
			}
		}

		protected bool HasOverridenEquations => _overridenEquations.Count > 0;

		protected bool HasAddedEquations => _addedEquations.Count > 0;

		#endregion
		#region Virtual Methods

		/// <summary>
		/// Evaluates this system on its block of a larger state: the Count variables from
		/// equationIndex on (the layout AddEquation gives). The rates are written to the state's
		/// rate variables when it has them. Systems with another layout override this.
		/// </summary>
		public virtual bool Evaluate(IState state, int equationIndex)
		{
			int count = _state.StateCount;
			IList<double> all = state.StateVector;
			double[] stateVector = new double[count];
			for (int i = 0; i < count; ++i)
			{
				// Copies this system's block out of the larger vector. For example, with a
				// 3-variable host and this system added at offset 3 with Count 2, entries 3 and 4
				// become positions 0 and 1.
				stateVector[i] = all[equationIndex + i];
			}

			// The single-vector Evaluate works on this system's own _state, so afterwards its rate
			// variables hold the block's rates, ready to be copied back at the same offset.
			bool result = Evaluate(stateVector);

			IDifferentialState differentialState = state as IDifferentialState;
			// The copy is skipped when the caller passed this system's own _state.
			if (differentialState != null && !ReferenceEquals(differentialState, _state))
			{
				for (int i = 0; i < count; ++i)
				{
					differentialState.RateVariables[equationIndex + i].Value = _state.RateVariables[i].Value;
				}
			}
			return result;
		}

		public virtual int AddEquation(ISystemOfEquations addedEquation)
		{
			IDifferentialEquation de = addedEquation as IDifferentialEquation;
			if (de == null) throw new ArgumentException("Added equations must implement IDifferentialEquation");

			// The new block starts after the current variables. A 3-variable host adding a
			// 2-variable system records offset 3 and returns 5, the new total.
			int offset = _state.StateCount;
			IDifferentialState state = addedEquation.CopyState() as IDifferentialState;
			// State and rate variables are appended in order, so variable i of the added system
			// sits at offset + i here.
			for (int i = 0; i < de.Count; ++i)
			{
				IStateVariable sv = state.StateVariables[i];
				IStateVariable rv = state.RateVariables[i];
				_state.AddStateVariable(sv, rv);
			}
			_addedEquations.Add(new PersistableTuple<IDifferentialEquation, int>(de, offset));
			return _state.StateCount;
		}

		public virtual void OverrideEquation(int equationIndex, ISystemOfEquations overridenEquation)
		{
			IDifferentialEquation de = overridenEquation as IDifferentialEquation;
			if (de == null) throw new ArgumentException("Overriden equation(s) must implement IDifferentialEquation");
			// The state size is left unchanged. Repeated calls add further entries, and every
			// entry is evaluated in the order it was added.
			_overridenEquations.Add(new PersistableTuple<IDifferentialEquation, int>(de, equationIndex));
		}

		public virtual bool Evaluate(IList<double> stateVector)
		{
			if (stateVector.Count != _state.StateCount)
				throw new ArgumentException("Vector length does not match the number of state variables",
				                            nameof(stateVector));

			_state.Update(stateVector);
			return true;
		}

		public virtual void Update(IList<double> stateVector)
		{
			if (stateVector.Count != _state.StateCount)
				throw new ArgumentException("Vector length does not match the number of state variables",
				                            nameof(stateVector));

			_state.Update(stateVector);
		}

        /// <summary>
        /// Update will copy the vector from the passed in state to this state.  Will throw an exception
        /// of the vector lengths do not match.
        /// </summary>
        /// <param name="state">State where vector is obtained from</param>
        public void Update(IState state)
        {
            Update(state.StateVector);
        }

		public virtual void Initialize(IList<double> initialStateVector)
		{
			// The state is loaded before the solver is initialized with the same vector, so both
			// start from identical values.
			Update(initialStateVector);
			Solver.Initialize(initialStateVector);
		}

		protected virtual void EvaluateAddedEquations()
		{
			// Each added system evaluates on this object's _state at its recorded offset, writing
			// its rates into its own block of this state's rate variables.
			foreach(var item in _addedEquations)
			{
				ISystemOfEquations de = item.Item1;
				de.Evaluate(_state, item.Item2);
			}
		}

		protected virtual void EvaluateOverridenEquations()
		{
			// Where an overriding index overlaps another block, whichever of these two methods a
			// subclass calls last decides the rates left there.
			foreach (var item in _overridenEquations)
			{
				ISystemOfEquations de = item.Item1;
				de.Evaluate(_state, item.Item2);
			}
		}

		#endregion
		
		#region ISystemOfEquations Members

		public IList<double> RateVector => _state.RateVector;

		public virtual IRecordDescriptor StateDescriptor => _state.StateDescriptor;

        public IList<double> StateVector => _state.StateVector;

        public virtual IList<bool> IsComputed
		{
			get { return _state.IsComputed; }
			set
			{
				int i = value.Count;
				var state = _state;
				if (i != state.StateCount) throw new ArgumentException("Length of vector does not match the length of the state vector");
				state = _state;
				state.IsComputed = value;
			}
		}

		public int Count => _state.StateCount;

        #endregion
		#region ISolver Members

		public virtual ISolver Solver
		{
			get { return _solver; }
			set
			{
				// Assigning the current solver, null, or a solver that does not implement
				// IDifferentialEquationSolver is ignored. _solverType isn't changed here.
				if (value != _solver && value is IDifferentialEquationSolver)
				{
					if (_solver != null) _solver.InConsistentState -= OnSolverInConsistentState;
					_solver = value as IDifferentialEquationSolver;
					_solver.InConsistentState += OnSolverInConsistentState;
					RaiseNotifyPersistablePropertyChanged("Solver");
				}
			}
		}

        public event EventHandler InConsistentState;

		protected virtual void RaiseInConsistentState()
		{
			if (InConsistentState != null) InConsistentState(this, EventArgs.Empty);
		}

        #endregion
        
		#region Event Handlers

		private void OnSolverInConsistentState(object sender, EventArgs e)
		{
			RaiseInConsistentState();
		}

		/// <summary>
		/// Hook for subclasses that react to solver step-size changes; CreateSolver subscribes each
		/// solver it builds to this handler.
		/// </summary>
		protected virtual void OnSolverStepSizeChanged(object sender, StepSizeChangedEventArgs e)
		{
			// Do nothing by default.
		}

		public abstract IState CopyState();
        #endregion
		#region Data

		[NoAutoInitialize] protected List<PersistableTuple<IDifferentialEquation, int>> _addedEquations;
		[NoAutoInitialize] protected List<PersistableTuple<IDifferentialEquation, int>> _overridenEquations;
		#endregion

		#region Persistence

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			DifferentialEquationSolverType setype = DifferentialEquationSolverType.RungeKutta;
			// When no stored value is read, _solverType keeps its current value, and
			// PostDeserialize builds the solver from it.
			if (reader.ReadValue("solverType", out setype))
			{
				_solverType = setype;
			}
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("solverType", _solverType);
		}

		#endregion
	}
}

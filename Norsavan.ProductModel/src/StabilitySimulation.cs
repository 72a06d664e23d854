/*
 * Runs a static equilibrium solve and then a stability analysis for each load case, using the
 * bodies and environments held by the StaticSimulation base. For each load case, DoWork first sets
 * which degrees of freedom each body's solver may move and its step limits. It then calls the base
 * DoWork to reach equilibrium, passes the load case to the analysis, and keeps non-empty results
 * in Results. Progress and analysis status both go through ReportProgressChanged, and errors are
 * caught into LastError with Succeeded cleared. The analysis, success flag, last error,
 * upcrossings option and initial state are persisted by the serialization overrides.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
	public class StabilitySimulation : StaticSimulation, IStabilitySimulation
	{
		private IStabilityAnalysis _analysis;

		[NoAutoInitialize]
		private readonly IList<IStabilityResult> _results;

		private bool _succeeded;

		private IStaticState _initialState;

		private string _lastError;

		[NoAutoInitialize]
		private readonly IList<ILoadCase> _loadCases;

		private bool _upcrossingsOnly;

		public event SimulationCompletedEventHandler SimulationCompleted;

		public StabilitySimulation()
		{
			_analysis = null;
			_maxSolutionSteps = 64;
			_results = new List<IStabilityResult>();
			_succeeded = true;
			_initialState = new EulerHydrostaticState();
			_lastError = "";
			_loadCases = new List<ILoadCase>();
			_upcrossingsOnly = false;
		}

		public StabilitySimulation(ILoadCase loadCase, IStabilityAnalysis analysis)
		{
			_analysis = analysis;
			_maxSolutionSteps = 64;
			_results = new List<IStabilityResult>();
			_succeeded = true;
			_initialState = new EulerHydrostaticState();
			_lastError = "";
			_loadCases = new List<ILoadCase>(new[] { loadCase });
			_upcrossingsOnly = false;
		}

		public StabilitySimulation(IEnumerable<ILoadCase> loadcases, IStabilityAnalysis analysis)
		{
			_analysis = analysis;
			_maxSolutionSteps = 64;
			_results = new List<IStabilityResult>();
			_succeeded = true;
			_initialState = new EulerHydrostaticState();
			_lastError = "";
			_loadCases = new List<ILoadCase>(loadcases);
			_upcrossingsOnly = false;
		}

		public string LastError
		{
			get { return _lastError; }
		}

		/// <summary>
		/// Setting moves the StatusChanged subscription from the old analysis to the new one, so
		/// analysis status keeps reaching the progress reports.
		/// </summary>
		public IStabilityAnalysis Analysis
		{
			get { return _analysis; }
			set
			{
				if (_analysis != null)
				{
					_analysis.StatusChanged -= _analysis_StatusChanged;
				}
				_analysis = value;
				if (_analysis != null)
				{
					_analysis.StatusChanged += _analysis_StatusChanged;
				}

				RaiseNotifyPersistablePropertyChanged("Analysis");
			}
		}

		/// <summary>
		/// Forwards each analysis status change as a zero-percent progress report, with the event
		/// args as the state.
		/// </summary>
		private void _analysis_StatusChanged(object sender, EventArgs e)
		{
			ReportProgressChanged(0, e);
		}

		public bool UpcrossingsOnly
		{
			get { return _upcrossingsOnly; }
			set
			{
				// The change notice is raised only when the value really changes.
				if (_upcrossingsOnly != value)
				{
					_upcrossingsOnly = value;

					RaiseNotifyPersistablePropertyChanged("UpcrossingsOnly");
				}
			}
		}

		public IList<IStabilityResult> Results
		{
			get { return _results; }
		}

		public bool Succeeded
		{
			get { return _succeeded; }
			private set
			{
				_succeeded = value;

				RaiseNotifyPersistablePropertyChanged("Succeeded");
			}
		}

		public IStaticState InitialState
		{
			get { return _initialState; }
			set
			{
				// Copies the given state's vector into the existing state object instead of
				// replacing it, so holders of the old reference see the update; a null value
				// throws here.
				_initialState.Update(value.StateVector);

				RaiseNotifyPersistablePropertyChanged("InitialState");
			}
		}

		public IEnumerable<ILoadCase> LoadCases
		{
			get { return _loadCases; }
		}

		///<summary>
		///The DoWork event that is performed when the simulation runs.
		///</summary>
		///<param name="sender">The background worker.</param>
		///<param name="e">Provides context and a place for context that is returned.</param>
		protected override void DoWork(object sender, DoWorkEventArgs e)
		{
			// Stays true unless the sender is not a BackgroundWorker; the catch and finally blocks
			// read it to decide whether to set e.Result and whether to raise SimulationCompleted.
			bool isBackgroundWorker = true;

			try
			{
				// Report starting.
				DateTime start = DateTime.Now;
				ReportProgressChanged(0, "\nStarting stability simulation: " + start.ToStringGlobalized());

				// Verify the sender
				BackgroundWorker worker = sender as BackgroundWorker;
				if (worker == null)
				{
					isBackgroundWorker = false;
				}

				// Verify the parameter
				if (isBackgroundWorker)
				{
					// Under a background worker the argument must be an AutoResetEvent; a direct
					// call may pass any e, even null.
					if ((e == null) || (!(e.Argument is AutoResetEvent)))
					{
						throw new InvalidOperationException("Null reset event in DoWork handler.");
					}
				}

				// Assume success
				if (isBackgroundWorker)
				{
					e.Result = true;
				}
				this.Succeeded = true;

				// Verify analysis type
				if (_analysis == null)
				{
					throw new InvalidOperationException("Must have a non-null stability analysis type.");
				}

				// Create result
				IStabilityResult stabilityResult = null;

				bool sinkageIsFixed = false;
				bool heelIsFixed = false;
				bool trimIsFixed = false;

				foreach (ILoadCase loadCase in this._loadCases)
				{
					// Set Jacobian items.
					foreach (IRigidBody body in Bodies)
					{
						sinkageIsFixed = loadCase.SinkageIsFixed;
						heelIsFixed = loadCase.HeelIsFixed;
						trimIsFixed = loadCase.TrimIsFixed;
						// The mask has six entries; only entries 2, 3 and 4 (sinkage, heel, trim)
						// are solved for, each only when the load case leaves it free.
						var yesNo = new[] { false, false, !sinkageIsFixed, !heelIsFixed, !trimIsFixed, false };

						body.SystemOfEquations.IsComputed = yesNo;

						Extent3d extents = body.Concept.Brep.Extents;
						// The first three step limits are half the smallest extent span, so a
						// minimum span of 4.0 gives 2.0; the last three are fixed at 0.25, 0.05
						// and 0.25.
						double stride = 0.5 * extents.MinExtentSpan;

						(body.SystemOfEquations.Solver as IDifferentiableEquationSolver).SetMaxSolutionStepSize(new[] { stride, stride, stride, 0.25, 0.05, 0.25 });

						(body.SystemOfEquations.Solver as IDifferentiableEquationSolver).UpcrossingsOnly = this.UpcrossingsOnly;
					}

					// Compute static equilibrium at this condition.
					ReportProgressChanged(0, "Computing static equilibrium.");
					// The equilibrium solve runs after the per-body setup above, with the mask and
					// step limits just set for this load case.
					base.DoWork(sender, e);

					foreach (IRigidBody body in Bodies)
					{
						// The Jacobian getter is invoked for its effect only; the value is
						// discarded.
						_ = (body.SystemOfEquations as IDifferentiableEquation).Jacobian;
					}

					// Conduct stability analysis.
					_analysis.ConditionName = loadCase.Name;
					// All three motions fixed gives WaterlineIntegral; any free one gives
					// RigidBody.
					_analysis.ResultType = (loadCase.SinkageIsFixed && loadCase.TrimIsFixed && loadCase.HeelIsFixed) ?
						StabilityResultType.WaterlineIntegral : StabilityResultType.RigidBody;
					// A false return only clears Succeeded; the loop still keeps any result
					// returned and goes on to the next load case.
					if (!_analysis.PerformAnalysis(loadCase, Environments, Bodies, out stabilityResult))
					{
						this.Succeeded = false;
					}

					// Add stability result
					if (stabilityResult != null)
					{
						List<IHydrostatics> holder = new List<IHydrostatics>(stabilityResult.Results);
						Comparison<IHydrostatics> comp = Compare;
						holder.Sort(comp);
						// Only results with at least one hydrostatics entry are kept.
						if (stabilityResult.Results.Count > 0)
						{
							_results.Add(stabilityResult);
						}
					}
				}
				ReportProgressChanged(100, "Stability simulation completed. Elapsed time: " +
					(DateTime.Now.Subtract(start).TotalSeconds).ToStringGlobalized());
			}
			catch (Exception ex)
			{
				_lastError = "Hydrostatics and stability analysis failed.";
				_lastError += "\n" + ex.Message;
				// Appends every inner exception message in turn; ex ends on the innermost
				// exception, so the progress message below reports that one.
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
					_lastError += "\n" + ex.Message;
				}
				if (isBackgroundWorker && (e != null))
				{
					e.Result = false;
				}
				this.Succeeded = false;
				ReportProgressChanged(100, "Stability analysis failed.\n" + ex.Message);
			}
			finally
			{
				// Only direct, non-worker callers get SimulationCompleted here, raised after
				// success and failure alike.
				if ((!isBackgroundWorker) && (this.SimulationCompleted != null))
				{
					SimulationCompleted(this, new SimulationEventArgs(false));
				}
			}
		}

		/// <summary>
		/// Orders nulls first, then non-rollover entries by ascending Draft, then rollover entries
		/// among themselves by List; for example, non-rollover drafts 2.0 and 1.5 sort as 1.5 then
		/// 2.0, ahead of any rollover entry.
		/// </summary>
		private static int Compare(IHydrostatics x, IHydrostatics y)
		{
			if (x == null)
			{
				if (y == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}

			if (y == null)
			{
				return 1;
			}

			// Don't assume x and y are the same type.
			// Check for rollover
			if (x.ResultType == StabilityResultType.Rollover)
			{
				if (y.ResultType == StabilityResultType.Rollover)
				{
					// Both of type rollover, compare by heel.
					return x.List.CompareTo(y.List);
				}
				else
				{
					return 1;
				}
			}
			else
			{
				if (y.ResultType == StabilityResultType.Rollover)
				{
					return -1;
				}
				else
				{
					// neither type is rollover, compare by waterline
					return x.Draft.CompareTo(y.Draft);
				}
			}
		}

		#region IFenleLioSerializable Members

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			// These keys, including the lowercase succeeded, must match those read in
			// DeserializeSimpleTypeMembers.
			writer.WriteValue("succeeded", _succeeded);
			writer.WriteValue("LastError", _lastError);
			writer.WriteValue("UpcrossingsOnly", _upcrossingsOnly);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			bool succeeded;
			// A key missing from the reader leaves that field at its current value.
			if (reader.ReadValue("succeeded", out succeeded))
			{
				_succeeded = succeeded;
			}
			string lastError;
			if (reader.ReadValue("LastError", out lastError))
			{
				_lastError = lastError;
			}
			bool upXsOnly;
			if (reader.ReadValue("UpcrossingsOnly", out upXsOnly))
			{
				_upcrossingsOnly = upXsOnly;
			}
		}

		public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
		{
			base.SerializeCompoundTypeMembers(writer);
			writer.WriteSerializableInstance("StabilityAnalysis", _analysis);
			writer.WriteSerializableInstance("InitialState", _initialState);
		}

		public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
		{
			base.DeserializeCompoundTypeMembers(reader);
			IFenleLioSerializable geometryComponent;
			if (reader.ReadAndCreateInstance("StabilityAnalysis", out geometryComponent))
			{
				// An instance that is not an IStabilityAnalysis makes the cast yield null, and
				// that null is stored.
				_analysis = geometryComponent as IStabilityAnalysis;
			}
			IFenleLioSerializable serializable;
			if (reader.ReadAndCreateInstance("InitialState", out serializable))
			{
				_initialState = serializable as IStaticState;
			}
		}

		#endregion
	}
}

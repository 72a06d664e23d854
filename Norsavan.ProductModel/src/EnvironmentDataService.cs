/*
 * Builds the wave orbital velocity evaluator and publishes it as the "AdjustedOrbitalVelocity"
 * data element for dependent force models. Initialize takes the wave environment and wave system
 * from the mediator. For the low-pass option it also takes gravity, then builds a piecewise-linear
 * frequency filter from the ship beam and the cutoff settings. PreEvaluate and Evaluate fetch the
 * wave system from the mediator again and pass it to the evaluator, so Initialize must run before
 * either one. The filter option, cutoffs, Wheeler stretching and second-order pressure flag are
 * persisted; the beam is set from outside and Cleanup resets it.
 */
namespace Norsavan.ProductModel
{
	using System;
	using System.Linq;
	using System.ComponentModel;
	using FenleLio.Framework;
	using FenleLio.Framework.Utilities;
	using FenleLio.Math;
	using FenleLio.ProductModel;
	using FenleLio.Geometry;

	public class EnvironmentDataService : DataServiceBase, IDynamicForceModelDataService
	{
		#region Private Members

		[NoAutoInitialize]
		private ISimulation _simulation;

		[NoAutoInitialize]
		private WaveOrbitalVelocityEvaluator _waveEvaluator;
		/// <summary>
		/// Starts as NaN and goes back to NaN in Cleanup. With the low-pass option it must be set
		/// through ShipBeam before Initialize, which rejects a zero beam.
		/// </summary>
		private double _beam;

		private WaveOrbitalVelocityOption _adjustedOrbVelOption;
		/// <summary>
		/// A negative value, such as the default -1.0, selects the beam-derived default cutoff in
		/// Initialize; zero or any larger value overrides it.
		/// </summary>
		private double _lowCutoffOmega;
		private double _hiCutoffOmega;

		private bool _includeSecondOrderFKPressure;
		private WheelerStretchingType _wheelerStretch;

		#endregion

		#region Construction

		public EnvironmentDataService()
		{
			_simulation = null;
			_waveEvaluator = null;
			_beam = double.NaN;
			_lowCutoffOmega = -1.0;
			_hiCutoffOmega = -1.0;
			_includeSecondOrderFKPressure = false;
			_wheelerStretch = WheelerStretchingType.All;
			_adjustedOrbVelOption = WaveOrbitalVelocityOption.LowPassFilter;
			SetUpDataElements();
		}

		#endregion

		protected override void SetUpDataElements()
		{
			_dataElements.Add("AdjustedOrbitalVelocity", new Element<IWaveOrbitalVelocityEvaluator>(
				false, false, new ElementEvaluator<IWaveOrbitalVelocityEvaluator>(EvaluateOrbitalVelocityEvaluator)));
		}

		public IWaveOrbitalVelocityEvaluator EvaluateOrbitalVelocityEvaluator()
		{
			// Returns null before Initialize and after Cleanup, so consumers of the data element
			// see no evaluator at those times.
			return _waveEvaluator;
		}

		/// <summary>
		/// Clean up all used data members
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();
			// Only run-time state is dropped; the persisted settings survive, so a later
			// Initialize reuses them.
			_simulation = null;
			_beam = double.NaN;
			_waveEvaluator = null;
		}

		/// <summary>
		/// Initialize the data service
		/// </summary>
		/// <param name="body">The force model's body</param>
		public override bool Initialize(IRigidBody body)
		{
			base.Initialize(body);

			if (RunningOn.Linux())
			{
				Console.WriteLine("Environment Data Service - Initialize");
			}

			_simulation = body.OwningSimulation;
			// A value of another type becomes null through "as" and is rejected by the check
			// below.
			IWaveEnvironment environment = MediatorService.Elements["WaveEnvironment"].Value as IWaveEnvironment;
			if (environment == null)
			{
				throw new InvalidOperationException("No wave environment found");
			}

			// The stretching and pressure settings reach the environment only for linear waves;
			// other wave types keep whatever they already have.
			if (environment.WaveType == GravityWaveType.Linear)
			{
				// I don't feel like the below parameters need to be persisted, so I won't call RaiseNotifyPersistableStateChanged(),
				// I'll just pass them along to the environment if the wavetype == Linear.  Not a great design pattern...
				environment.IncludeSecondOrderFKPressure = _includeSecondOrderFKPressure;
				environment.WheelerStretch = _wheelerStretch;
			}
			
			// Grab IWaveSystem
			IWaveSystem waves = MediatorService.Elements["WaveSystem"].Value as IWaveSystem;
			if (waves == null)
			{
				throw new InvalidOperationException("No wave system found");
			}

			// Create wave orbital velocity evalutor, optionally, use a filter
			if (_adjustedOrbVelOption == WaveOrbitalVelocityOption.LowPassFilter)
			{
				// This is necessary to eliminate duplicate frequencies in the wave system's wave components
				double[] omegaValues = waves.WaveComponents
					.Select(c => c.Omega)
					.Distinct()
					.OrderBy(v => v).ToArray();
				double beam = _beam;
				// A zero beam would divide by zero in both default cutoff formulas below.
				if (MathUtil.IsZero(beam))
				{
					throw new InvalidOperationException("ShipBeam property on EnvironmentDataService must be set by mediator");
				}

				IGravitationalFieldEnvironment gravityEnv = MediatorService.Elements["GravityEnvironment"].Value as IGravitationalFieldEnvironment;
				if (gravityEnv == null)
				{
					throw new InvalidOperationException("No gravity environment found");
				}

				// Gravity is sampled at the default point, and only the magnitude of its vertical
				// component is used.
				Vector3DVal gravity = gravityEnv.EvaluateCorrectedGravity(default(Point3DVal));
				double gravMag = Math.Abs(gravity.Z);

				// Equation (36) from High Loads Capability Draft
				double defaultLowOmega = Math.Sqrt(Math.PI * gravMag / (2.0 * beam));	// Equation (25)
				double defaultHighOmega = Math.Sqrt(2.0 * Math.PI * gravMag / (3.0 * beam));	// Equation (26)

				double lowOmega = defaultLowOmega;
				double hiOmega = defaultHighOmega;

				// Each override is applied on its own, so a user low cutoff combined with the
				// default high cutoff can still fail the order check below.
				if (_lowCutoffOmega >= 0)
				{
					lowOmega = _lowCutoffOmega;
				}
				if (_hiCutoffOmega >= 0)
				{
					hiOmega = _hiCutoffOmega;
				}

				if (hiOmega < lowOmega)
				{
					throw new InvalidOperationException(
						ExceptionStringHelper.FormatExceptionString(this, "High cutoff frequency is less than low cutoff frequency"));
				}

				// Create continuous distribution using above break points
				ContinuousDistribution ed = new ContinuousDistribution();
				foreach (double omega in omegaValues)
				{
					// The filter passes fully below the low cutoff, blocks above the high cutoff
					// and ramps linearly between them. Example: low 0.7167, high 0.8276, omega
					// 0.78 gives 1 - 0.0633/0.1109 ≈ 0.429.
					double filterValue = 1.0;
					if (omega < lowOmega)
					{
						filterValue = 1.0;
					}
					else if (omega > hiOmega)
					{
						filterValue = 0.0;
					}
					else
					{
						filterValue = 1.0 - (omega - lowOmega) / (hiOmega - lowOmega);
					}

					// A single frequency gets two points, EffZero on either side of it with the
					// same value, so the distribution has a span instead of one point. With no
					// wave components, no points are added at all.
					if (omegaValues.Length == 1)
					{
						double  effZero = MathUtil.EffZero;
						ed.AddDataPoint(omega+effZero, filterValue);
						ed.AddDataPoint(omega-effZero, filterValue);
					}
					else
					{
						ed.AddDataPoint(omega, filterValue);
					}
				}

				// The filter is sampled only at the component frequencies; the evaluator applies
				// it during wave system evaluation.
				_waveEvaluator = new WaveOrbitalVelocityEvaluator(waves, _adjustedOrbVelOption, ed);
			}
			else
			{
				// Any other option gets no filter; the evaluator's constructor requires a filter
				// only for LowPassFilter.
				_waveEvaluator = new WaveOrbitalVelocityEvaluator(waves, _adjustedOrbVelOption, null);
			}

			return true;
		}

		#region IDynamicForceModelDataService Members

		/// <summary>
		/// The state is not used. The evaluator must already exist, so Initialize must have run.
		/// </summary>
		public void PreEvaluate(IDynamicState state)
		{
			// The wave system needs to be updated in the event it is using rigid body 6D motion
			_waveEvaluator.UpdateWaveSystem(MediatorService.Elements["WaveSystem"].Value as IWaveSystem);
		}

		public bool RequiresPreEvaluation
		{
			// Always true, so this service always asks for pre-evaluation.
			get { return true; }
		}

		#endregion

		#region IForceModelDataService Members

		public void Evaluate(IStaticState state)
		{
			// The state is checked only for being dynamic; its contents are not used.
			IDynamicState dState = state as IDynamicState;
			if (dState == null)
			{
				throw new ArgumentException(
					ExceptionStringHelper.FormatExceptionString(this, "state could not be cast to an IDynamicState"));
			}

			// The wave system needs to be updated in the event it is using rigid body 6D motion
			_waveEvaluator.UpdateWaveSystem(MediatorService.Elements["WaveSystem"].Value as IWaveSystem);
		}

		#endregion

		#region Public Interface

		[Browsable(false)]
		public double ShipBeam
		{
			get { return _beam; }
			set { _beam = value; }
		}

		[FenleLio.Framework.DisplayName("Wheeler Stretching Type"),
		Description("Enumeration indicating the type of Wheeler stretching.")]
		public WheelerStretchingType WheelerStretch
		{
			get { return _wheelerStretch; }
			set
			{
				_wheelerStretch = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		[FenleLio.Framework.DisplayName("Include 2nd-order Froude-Krylov Pressure"),
		Description("Boolean indicating whether to include second order Froude-Krylov pressure when evaluating wave system.")]
		public bool IncludeSecondOrderFKPressure
		{
			get { return _includeSecondOrderFKPressure; }
			set
			{
				_includeSecondOrderFKPressure = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		[Description("This option will only affect dependent force models that use the \"AdjustedOrbitalVelocity\" data service.")]
		public WaveOrbitalVelocityOption AdjustedOrbitalVelocity
		{
			get { return _adjustedOrbVelOption; }
			set
			{
				_adjustedOrbVelOption = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		[Description(
			"High cut off frequency used in equation (1.36) of " +
			"HLCD L2+ white paper. If set less than 0, it is computed " +
			"automatically using equation in white paper (Default).")
		]
		public double AdjustedHighCutoffFrequency
		{
			get { return _hiCutoffOmega; }
			set
			{
				_hiCutoffOmega = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		[Description(
			"Low cut off frequency used in equation (1.36) of " +
			"HLCD L2+ white paper. If set less than 0, it is computed " +
			"automatically using equation in white paper (Default).")
		]
		public double AdjustedLowCutoffFrequency
		{
			get { return _lowCutoffOmega; }
			set
			{
				_lowCutoffOmega = value;
				RaiseNotifyPersistableStateChanged();
			}
		}

		#endregion

		#region Serialization related

		/// <summary>
		/// Writes the five persisted settings after the base members; the beam and the evaluator
		/// are not written.
		/// </summary>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("adjustedOrbVelOption", _adjustedOrbVelOption);
			writer.WriteValue("lowCutoffOmega", _lowCutoffOmega);
			writer.WriteValue("hiCutoffOmega", _hiCutoffOmega);
			writer.WriteValue("WheelerStretch", _wheelerStretch);
			writer.WriteValue("includeSecondOrderFKPressure", _includeSecondOrderFKPressure);
		}

		/// <summary>
		/// Each value is optional; a missing key leaves the current value, such as the constructor
		/// default, in place.
		/// </summary>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			WaveOrbitalVelocityOption tempOption;
			if (reader.ReadValue("adjustedOrbVelOption", out tempOption))
			{
				_adjustedOrbVelOption = tempOption;
			}
			double tempDouble;
			if (reader.ReadValue("lowCutoffOmega", out tempDouble))
			{
				_lowCutoffOmega = tempDouble;
			}
			if (reader.ReadValue("hiCutoffOmega", out tempDouble))
			{
				_hiCutoffOmega = tempDouble;
			}
			WheelerStretchingType tempStretch;
			if (reader.ReadValue("WheelerStretch", out tempStretch))
			{
				_wheelerStretch = tempStretch;
			}
			bool tempBool;
			if (reader.ReadValue("includeSecondOrderFKPressure", out tempBool))
			{
				_includeSecondOrderFKPressure = tempBool;
			}
		}

		#endregion
	}
}

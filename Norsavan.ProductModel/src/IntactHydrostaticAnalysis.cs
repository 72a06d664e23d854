using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.ProductModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using FenleLio.Geometry;
using Cudafy;
using Cudafy.Host;
using Cudafy.Compilers;
using DispositionStatus = FenleLio.ProductModel.SimulationCompletion;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// IntactHydrostaticAnalysis class. Analysis with a free trim
	/// </summary>
	[PersistableEntity("de777a12-119e-4a61-b3f3-6f8989af2alb", "{0CCE5FE5-8A25-4ff0-B811-969F516FAEFB}")]
	[PersistableVersion(1, 1, 5)]
	public class IntactHydrostaticAnalysis :
		PersistableBase, IStabilityAnalysis
	{

		// members

		#region Members

		private StabilityResultType _resultType;


		/// <summary>
		/// Heel angles are kept in the order given and are used in that order, one righting arm
		/// result for each. The list may be empty, and then only the upright result is produced.
		/// </summary>
		private readonly List<double> _heelAngles = new List<double> ();

		/// <summary>
		/// Get an only-read copy of the heel angles in this stability analysis.
		/// </summary>
		/// <value>The heel angles.</value>
		public IList<double> HeelAngles { get { return new List<double> (_heelAngles); } }

		private string			_description = "Intact Stability Analysis";

		private string			_conditionName = "Intact Condition";

		/// <summary>
		/// Determines whether trim is free in the analysis.
		/// </summary>
		protected bool _trimIsFree = true;

		#endregion


		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public IntactHydrostaticAnalysis()
		{
		}

		/// <summary>
		/// Construct righting arm analysis
		/// </summary>
		/// <param name="name">Name of analysis</param>
		/// <param name="description">Description of analysis</param>
		/// <param name="heelAngles">Heel angles</param>
		public IntactHydrostaticAnalysis (string name, string description, System.Collections.Generic.IEnumerable<double> heelAngles)
		{
			// The name and description go through unchanged, with no null check. A null name turns
			// the rollover condition names into " - Rollover @..." with nothing before the dash.
			_conditionName = name;
			_description = description;
			foreach (double heelAngle in heelAngles)
			{
				_heelAngles.Add (heelAngle);
			}
		}

		#endregion


		#region Events

		/// <summary>
		/// This event is raised whenever the status of the analysis changes.
		/// </summary>
		/// <event cref="System.EventHandler">
		/// The event arguments passed are a <see cref="FenleLio.Framework.EventArgs{T}"/>
		/// instance holding a message noting the update.
		/// </event>
		public event EventHandler<EventArgs> StatusChanged;

		/// <summary>
		/// This event marks the start of righting arm calculations
		/// </summary>
		/// <value>The righting analysis started.</value>
		public event EventHandler<EventArgs> RightingAnalysisStarted;

		#endregion


		#region Properties

		/// <summary>
		/// The description of the analysis.
		/// </summary>
		[TypeConverter(typeof(PersistableTypeConverter<string>))]
		[PersistableEntityProperty]
		[DescriptionLocation("IStabilityAnalysis.Description", DescriptionLocationAttribute.LocationType.Resource, typeof (IStabilityAnalysis))]
		[DisplayNameLocation("IStabilityAnalysis.Description.DisplayName", DescriptionLocationAttribute.LocationType.Resource, typeof (IStabilityAnalysis))]
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				RaiseNotifyPersistablePropertyChanged ("Description");
			}
		}

		/// <summary>
		/// The condition name.
		/// </summary>
		/// <value>The name of the condition.</value>
		[TypeConverter(typeof(PersistableTypeConverter<string>))]
		[PersistableEntityProperty]
		[DescriptionLocation("IStabilityAnalysis.Condition", DescriptionLocationAttribute.LocationType.Resource, typeof (IStabilityAnalysis))]
		[DisplayNameLocation("IStabilityAnalysis.Condition.DisplayName", DescriptionLocationAttribute.LocationType.Resource, typeof (IStabilityAnalysis))]
		public string ConditionName {
			get { return _conditionName; }
			set { _conditionName = value; }
		}

		/// <summary>
		/// The type of analysis.
		/// </summary>
		public StabilityAnalysisType AnalysisType
		{
			get { return StabilityAnalysisType.RightingArmCurve; }
		}
		
		/// <summary>
		/// Determines if trim is free in the analysis. If set to false, the Enviromnent 
		/// specifies deviations from this assumption.
		/// </summary>
		/// <value><c>true</c> if trim is free; otherwise controlled by Environment.</value>
		[TypeConverter (typeof (PersistableTypeConverter<bool>))]
		[PersistableEntityProperty]
		[DescriptionLocation ("IStabilityAnalysis.TrimIsFree", DescriptionLocationAttribute.LocationType.Resource, typeof (IStabilityAnalysis))]
		[DisplayNameLocation ("IStabilityAnalysis.TrimIsFree.DisplayName", DescriptionLocationAttribute.LocationType.Resource, typeof (IStabilityAnalysis))]
		public bool TrimIsFree {
			get { return _trimIsFree; }
			set {
				if (value != _trimIsFree)
				{
				_trimIsFree = value;
				RaiseNotifyPersistablePropertyChanged ("TrimIsFree");
				}
			}
		}


		/// <summary>
		/// Specify what type of result to generate
		/// </summary>
		public StabilityResultType ResultType
		{
			get { return _resultType; }
			set { _resultType = value; }
		}

		#endregion


		#region IStabilityAnalysis Members

		/// <summary>
		/// Perform hydrostatics analysis based on specified load case and
		/// fluid environment.
		/// </summary>
		/// <param name="loadCase">Load to be applied to vessel.</param>
		/// <param name="environments">Environment (now, wave or tank)</param>
		/// <param name="bodies">Collection of rigid bodies</param>
		/// <param name="result">Result of analysis</param>
		/// <returns><c>true</c> if no errors occurred.</returns>
		public bool PerformAnalysis (ILoadCase loadCase, IEnumerable<IEnvironment> environments, IList<IRigidBody> bodies, out IStabilityResult result)
		{
			// This stays false unless the upright solve succeeds. Any heel angle that throws sets
			// it back to false, but the remaining angles are still computed.
			bool success = false;
			result = new RightingArmResult ();

			// Each body is analysed on its own and all results go into the same result object. The
			// returned success reflects only the last body processed.
			foreach (IRigidBody body in bodies)
			{
				// Collect all occurrences of displacers.
				IList<IDisplacer> displacers = body.GetComponents<IDisplacer> ();
				IList<ISection> sections = new List<ISection> ();
				bool mirror = false;
				foreach (IDisplacer displacer in displacers)
				{
					foreach (ISection section in displacer.Sections.Values)
					{
						sections.Add (section);
					}
					// Only the last displacer's Mirror flag is kept, so all displacers on a body
					// are expected to agree on mirroring.
					mirror = displacer.Mirror;
				}
				// This check runs after the loop, so a body with no displacers gets as far as here
				// before it fails.
				if (displacers.Count == 0)
				{
					throw new InvalidOperationException ("No valid displacer geometry was found. Cannot perform hydrostatics analysis.");
				}

				// Extract fluid environment from environment list
				IWaveEnvironment waveEnvironment = null;
				// The first IWaveEnvironment in the sequence is used and any later ones are
				// ignored.
				foreach (IEnvironment environment in environments)
				{
					waveEnvironment = environment as IWaveEnvironment;
					if (waveEnvironment != null)
						break;
				}
				if (waveEnvironment == null)
				{
					throw new InvalidOperationException ("No wave environment found in scenario.");
				}

				IStaticState state = (body.SystemOfEquations.CopyState () as IStaticState);
				if (state == null)
				{
					throw new InvalidCastException ("Could not cast rigid body state to IStaticState.");
				}
				Axis2Placement currentPlacement = new Axis2Placement (state.BodyToWorld);
				// The horizontal position is removed and only the vertical offset and the rotation
				// are kept. The hydrostatics is then done as if the body sat over the world
				// origin.
				currentPlacement.Translate (new Vector3DVal (-currentPlacement.Origin.X, -currentPlacement.Origin.Y, 0));

				// Calculate hydrostatic equilibrium
				var analysis = new PlaneHydrostatics (displacers, sections, mirror, waveEnvironment, currentPlacement, loadCase, body.CenterOfMass, false);
				analysis.ResultType = _resultType;
				analysis.Description = _description;
				analysis.ConditionName = _conditionName;
                Point3DVal upright = new Point3DVal();
				// The assignment inside the condition records the upright solve outcome. If the
				// solve fails, no righting arms are computed for this body.
				if ((success = analysis.Solve ()) && (result != null))
				{
					IHydrostatics intactResult = analysis.GetResult ();
					var displacement = intactResult.Displacement;
					if (!loadCase.SinkageIsFixed)
					{
						displacement = body.Mass * Gravity.StandardG;
						// With free sinkage the solved displacement must match the body's weight,
						// mass times standard g, to within 2 percent. For example, 1000 kg gives
						// 9806.65 N, so any solved displacement outside about 9610 to 10003 N
						// throws.
						if (Math.Abs((displacement - intactResult.Displacement) / displacement) > 0.02)
						{
							throw new InvalidOperationException ("I have a sinking feeling.");
						}
					}
					result.AddResult (intactResult);
					upright = body.CenterOfMass;

					// Fixed heel or fixed trim means the given angle is held, so the centre of
					// gravity is moved to sit over the centre of buoyancy. The vessel is then in
					// equilibrium at that attitude.
					if (loadCase.SinkageIsFixed && (loadCase.HeelIsFixed || loadCase.TrimIsFixed))
					{
						Point3DVal centerOfBuoyancy = intactResult.CenterOfBuoyancy;
						Vector3DVal normal = intactResult.Placement.Inverse.TransformVector (Vector3DVal.UnitZ);
						// Project the center of buoyancy along the normal onto the height of the center of mass.
						Vector3DVal newCob = new Vector3DVal (centerOfBuoyancy.X, centerOfBuoyancy.Y, upright.Z);
						// The projection divides by normal.Z. When the waterplane normal is near
						// horizontal in the body frame, the plain vertical drop at the CoB's X and
						// Y is used instead.
						if (MathUtil.EffZero < normal.Z)
						{
							Vector3DVal vertexCenter = new Vector3DVal (centerOfBuoyancy.X, centerOfBuoyancy.Y, centerOfBuoyancy.Z);
							// Worked case: with the CoB at Z = 1, a CG height of 3 and normal (0,
							// 0.1, 0.995), the step is 2 / 0.995 ≈ 2.01. The new point is
							// therefore shifted about 0.201 in Y.
							newCob = vertexCenter.Add(normal.ScalarMultiply ((upright.Z - vertexCenter.Z) / normal.Z));
						}
						if (loadCase.HeelIsFixed)
						{
							upright = new Point3DVal (upright.X, newCob.Y, upright.Z);
							state.Y = newCob.Y;
						}
						if (loadCase.TrimIsFixed)
						{
							upright = new Point3DVal (newCob.X, upright.Y, upright.Z);
							state.X = newCob.X;
						}
						// When HasVCG is set, the user's VCG is kept and only LCG and TCG are
						// taken from the projected point.
						loadCase.InitialCenterOfMass = loadCase.HasVCG ? new Point3DVal (upright.X, upright.Y, loadCase.InitialCenterOfMass.Z) : upright;
						body.SetCenterOfMass (upright);
					}
					if (loadCase.SinkageIsFixed)
					{
						// With fixed sinkage the mass is whatever the immersed volume displaces,
						// so the later heel calculations run at that mass.
						loadCase.InitialMass = intactResult.Volume * intactResult.FluidDensity;
						body.SetMass (intactResult.Volume * intactResult.FluidDensity);
					}

					// Compute righting arms.
					var handler = RightingAnalysisStarted;
					if (handler != null)
					{
						handler (this, new EventArgs ());
					}
					// Each angle starts from the state left by the previous angle, so the order of
					// the heel angles affects solver convergence.
					foreach (double heelAngle in _heelAngles)
					{
						// The abort check runs between angles. It is thrown before the try block
						// so that it is not swallowed by the per-angle catch.
						if ((body != null) && (body.CurrentDisposition != null) && (body.CurrentDisposition.Status == DispositionStatus.Aborted))
						{
							throw new Exception ("Stability Analysis aborted.");
						}
						try
						{
							if (StatusChanged != null)
								StatusChanged (this, new FenleLio.Framework.EventArgs<string> (String.Format (Globalization.CurrentCulture, "Computing righting arm at {0:F3} degrees.", MathUtil.RadiansToDegrees (heelAngle))));
							// First update the full state at the specified heel angle.
							IList<bool> equationsToComputeY = new [] {
								true, true, true, true, true, true
							};
							// All six state components are flagged here, so Update can bring the
							// whole state in line with the new heel.
							body.SystemOfEquations.IsComputed = equationsToComputeY;

							IDifferentiableEquationSolver differentiable = body.SystemOfEquations.Solver as IDifferentiableEquationSolver;
							if (differentiable != null)
							{
								differentiable.UpcrossingsOnly = false; // Since we start off with only heelangle...
							}

							// Heel angles are in radians. They are converted to degrees only for
							// the messages.
							state.Phi = heelAngle;
                            state.CenterOfMass = new Vector3DVal(body.CenterOfMass);
							body.SystemOfEquations.Update (state);

							// Then solve heave, and trim if free, at the fixed heel.
							equationsToComputeY = new [] {
								false, false, true, false, _trimIsFree, false
							};
							body.SystemOfEquations.IsComputed = equationsToComputeY;
							// When the solver does not report its own limit, the iteration count
							// falls back to 64.
							body.Update (state.StateVector, differentiable == null ? 64 : differentiable.MaxIterations);


							// The state is copied again because Update may have replaced it. Later
							// angles start from this new copy.
							state = body.SystemOfEquations.CopyState () as IStaticState;
							if (state == null)
							{
								throw new InvalidCastException ("Could not cast rigid body state to IStaticState.");
							}
							currentPlacement.Value = state.BodyToWorld;
							currentPlacement.Translate (new Vector3DVal (-currentPlacement.Origin.X, -currentPlacement.Origin.Y, 0));
							// The last argument is true only for a heel of exactly pi, the fully
							// capsized case.
							var heeledAnalysis = new PlaneHydrostatics (displacers, sections, mirror, waveEnvironment, currentPlacement, loadCase, body.CenterOfMass, MathUtil.IsZero (heelAngle - Math.PI));

							// ReferenceID links each rollover result back to the upright analysis
							// it came from.
							heeledAnalysis.ReferenceID = analysis.ID;
							heeledAnalysis.ResultType = Norsavan.ProductModel.StabilityResultType.Rollover;
							heeledAnalysis.ConditionName = string.Format (Globalization.CurrentCulture, "{0} - Rollover @{1:F3} deg", _conditionName, MathUtil.RadiansToDegrees (heelAngle));
							heeledAnalysis.Description = _description;

							// When this solve returns false, the angle is left out of the result
							// without a message and success is not changed.
							if (heeledAnalysis.Solve (body.CenterOfMass))
							{
								result.AddResult (heeledAnalysis.GetResult ());
							}
						}
						catch (Exception ex)
						{
							success = false;
							if (StatusChanged != null)
								StatusChanged (this, new FenleLio.Framework.EventArgs<string> (ex.Message));
						}
					}
				}
			}
			return success;
		}

		#endregion

		#region IPersistable Members

		/// <summary>
		/// Write data members to the serialized component.
		/// </summary>
		/// <param name="writer">The writer into which the data for this object is written.</param>
		public override void SerializeSimpleTypeMembers (IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers (writer);
			// The field order here must match the reads in DeserializeSimpleTypeMembers.
			writer.WriteValueCollection("HeelAngles", _heelAngles);
			writer.WriteValue<StabilityResultType> ("ResultType", _resultType);
			writer.WriteValue ("Description", _description);
			writer.WriteValue ("ConditionName", _conditionName);
			writer.WriteValue("TrimIsFree", _trimIsFree); // 3.2.0
		}

		/// <summary>
		/// Restore data members from serialized component.
		/// </summary>
		/// <param name="reader">The reader from which the data for this object is read.</param>
		public override void DeserializeSimpleTypeMembers (IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers (reader);
			reader.ReadValueCollection("HeelAngles", _heelAngles);
			reader.ReadValue<StabilityResultType> ("ResultType", out _resultType);
			reader.ReadValue ("Description", out _description);
			reader.ReadValue ("ConditionName", out _conditionName);
			bool trimIsFree;
			// Older files have no TrimIsFree entry, and for them the default of true is kept.
			if (reader.ReadValue ("TrimIsFree", out trimIsFree)) // 3.2.0
			{
				_trimIsFree = trimIsFree;
			}
		}

		#endregion
	}
}

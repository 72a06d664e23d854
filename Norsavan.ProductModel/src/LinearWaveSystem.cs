/*
 * Evaluates a linear superposition of wave components at one time. Surface elevation, velocity
 * potential with its derivatives, and pressure at a point come from summing each component's
 * amplitude, phase and exponential depth decay. The components, their time phases in _timePhase,
 * the optional _scaledAmp amplitudes, gravity, fluid properties and the Wheeler stretching setting
 * live in WaveSystemBase; this class adds the summations and an optional GPU backend. EvaluateAll
 * is the general point evaluator, EvaluateAllForDiffraction adds node-velocity and stretching
 * corrections to the accelerations, and ParallelEvaluateAll sends batches to the GPU backend when
 * one exists. Evaluations require the requested time to match the system's Time, and GetStateful
 * produces a copy at another time.
 */
#region using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

#endregion // using Statements

namespace Norsavan.ProductModel
{
	/// <summary>
	/// This class implements a standard norsavan linear wave system that can
	/// be created a priori.  Once created, it cannot be stateful with respect
	/// to forward speed (WaveReferenceFrameType::BodyFixed), because the forward speed
	/// shifting of the waves requires a state.  
	/// </summary>
	public class LinearWaveSystem : WaveSystemBase, IWaveSystemExtended
	{
		#region Private Members

        /// <summary>
        /// GPU implementation of the waves.
        /// </summary>
        [NoAutoInitialize]
        private IGPUWaveSystem _gpuWaves;

		#endregion // Private Members

		#region Constructors

		protected LinearWaveSystem() {}

        public LinearWaveSystem(IList<IWaveComponent> waves, double gravity, 
            FluidProperties fluidProperties, int phaseSeed = -1, 
            double rampTime = 0.0, GPUWaveType gpuWaves = GPUWaveType.None)
            :
        base(waves, gravity, fluidProperties, phaseSeed, rampTime) 
        { 
            // Runs after the base constructor has stored the components, and the backend is given
            // this instance.
            CreateGPUWaves(gpuWaves); 
        }

        /// <summary>
        /// Deep copy constructor used only for GetStateful method.
        /// </summary>
        protected LinearWaveSystem(LinearWaveSystem lws, double newTime)
            : base(lws, newTime)
        {
            // The copy builds its own backend of the same GPU type, bound to the new instance,
            // rather than reusing the source's.
            if (lws._gpuWaves != null)
            {
                CreateGPUWaves(lws._gpuWaves.GPUType);
            }
        }

        /// <summary>
        /// Cuda and both OpenCL types use CudafyWaveSystem with the type passed on, Cloo uses
        /// ClooWaveSystem, None clears the backend, and any other value throws.
        /// </summary>
        private void CreateGPUWaves(GPUWaveType gpuWaves)
        {
            switch (gpuWaves)
            {
                case GPUWaveType.None:
                    _gpuWaves = null;
                    return;
                case GPUWaveType.Cuda:
                    _gpuWaves = new CudafyWaveSystem(this, gpuWaves);
                    return;
                case GPUWaveType.OpenCL0:
                    _gpuWaves = new CudafyWaveSystem(this, gpuWaves);
                    return;
                case GPUWaveType.OpenCL1:
                    _gpuWaves = new CudafyWaveSystem(this, gpuWaves);
                    return;
                case GPUWaveType.Cloo:
                    _gpuWaves = new ClooWaveSystem(this);
                    return;
                default:
                    throw new ArgumentException(gpuWaves + " GPU wave type not supported.");
            }
        }
        /// <summary>
        /// Combines this wave system with the given consistent systems into a single linear wave system.
        /// </summary>
        public override IWaveSystemExtended CombineWaveSystems(IList<IWaveSystemExtended> systems, out string[] failures)
        {
            List<string> msgs;
            LinearWaveSystem system = null;
            // Components are merged only when CheckForConsistency passes; otherwise the result is
            // null and failures carries its messages.
            if (CheckForConsistency(systems, out msgs))
            {
                List<IWaveComponent> waves = new List<IWaveComponent>(_waveComponents);
                foreach (IWaveSystemExtended sys in systems)
                {
                    // Reference comparison skips this system if it appears in the list, so its
                    // components are not added twice.
                    if (this != sys)
                    {
                        waves.AddRange(sys.WaveComponents);
                    }
                }
                // The merged system gets a phase seed of -1, a cloned copy of the fluid
                // properties, the same ramp time and GPU type, and the Wheeler stretch setting
                // copied just below.
                system = new LinearWaveSystem(waves, GravitationalConstant, (FluidProperties)_fluidProperties.Clone(), -1, RampTime, _gpuWaves != null ? _gpuWaves.GPUType : GPUWaveType.None);
                system.WheelerStretch = WheelerStretch;
            }
            failures = msgs.ToArray();
            return system;
        }

        /// <summary>
        /// Sums amplitude times cos(time phase + spatial argument) per component, taking the
        /// amplitude from _scaledAmp at the same index when that array exists: amplitudes 1 and 0.5
        /// at phases 0 and π give 1 - 0.5 = 0.5.
        /// </summary>
        public override double EvaluateSurfaceElevation(double x, double y)
        {
            double heave = 0.0;
            for (int i = 0; i < _waveComponents.Count; i++)
            {
                IWaveComponent wave = _waveComponents[i];
                double thetaTime = _timePhase[i] + wave.EvaluateSpaceArg(x, y);
                heave += _scaledAmp != null ? _scaledAmp[i] * Math.Cos(thetaTime) : wave.A * Math.Cos(thetaTime);
            }
            return heave;
        }
        /// <summary>
        /// Evaluate (O)WaveCalcOutput&lt;other&gt;.
        /// </summary>
        /// <param name="x">evaluation x position</param>
        /// <param name="y">evaluation y position</param>
        /// <param name="z">evaluation z position</param>
        /// <param name="t">evaluation time</param>
        /// <param name="calc">what to calculate</param>
        /// <returns>value corresponding to the requested quantity <b>note</b> in the event that <paramref name="calc"/> is WaveCalcOutput.Elevation, 
        /// particle velocities and accelerations will be set to 0.0!</returns>
        public override FluidParticleState EvaluateAll(double x, double y, double z, double t, 
            WaveCalcOutput calc, IFunction<double, double> filter = null)
        {
            // Diffraction accelerations need a node velocity, which only EvaluateAllForDiffraction
            // accepts.
            if (calc == WaveCalcOutput.OrbAccelerationForDiffraction)
            {
                throw new ArgumentException(
                "Use EvaluateAllForDiffraction method when WaveCalcOuput.OrbAccelerationForDiffraction is selected.");
            }

            // The time must match Time within MathUtil.IsZero's tolerance; a mismatch throws
            // unless both times are NaN.
            if (!MathUtil.IsZero(Time - t))
            {
                if (!(double.IsNaN(Time) && double.IsNaN(t)))
                {
                    throw new ArgumentException("Times don't match in elevation calculation.");
                }
            }

            // The second-order pressure term uses velocities, so a Potential request is raised to
            // OrbVelocity.
            if (_includeSecondOrderFKPressure && calc == WaveCalcOutput.Potential)
            {
                calc = WaveCalcOutput.OrbVelocity;
            }

            int waveCount = _waveComponents.Count;
            // Phase angles and their cosines are cached here so the kinematics loop below reuses
            // them.
            double[] angle = new double[waveCount];
            double[] cosAngle = new double[waveCount];

            // compute heave
            double heave = 0.0, thetaTime, waveAmp, omega, cos;
            for (int i = 0; i < waveCount; i++)
            {
                IWaveComponent wave = _waveComponents[i];
                // Do not include the wave spatial phase in angle.
                angle[i] = thetaTime = _timePhase[i] + wave.EvaluateSpaceArg(x, y);
                cosAngle[i] = thetaTime = Math.Cos(thetaTime);

                heave += _scaledAmp != null ? _scaledAmp[i] * thetaTime : wave.A * thetaTime;
            }

            switch (calc)
            {
                // Elevation requests stop here with pressure 0 and all potential terms zero.
                case WaveCalcOutput.Elevation:
                {
                    return new FluidParticleState(x, y, z, t, heave, 0.0);
                }
            }

            // With any stretching other than None, depth decay is measured from the instantaneous
            // surface: heave 1.2 and z 0.5 give a stretched z of -0.7.
            double wheelStretchedZ = z;
            if (_wheelerStretch != WheelerStretchingType.None)
                wheelStretchedZ -= heave;

            // Points more than MathUtil.EffZero above the surface return zero kinematics and zero
            // pressure, and their classification comes out Dry.
            if (z > heave + MathUtil.EffZero)
            {
                return new FluidParticleState(x, y, z, t, heave, 0.0);
            }

            double u1phix = 0.0;
            double phi = 0.0;

            double phit = 0.0;
            double u2phix = 0.0;
            double u2phiy = 0.0;
            double u3phix = 0.0;
            double u3phiy = 0.0;
            double u3phiz = 0.0;
            double phitt = 0.0;

            for (int i = 0; i < waveCount; i++)
            {
                IWaveComponent wave = _waveComponents[i];
                waveAmp = _scaledAmp != null ? _scaledAmp[i] : wave.A;
                omega = wave.Omega;
                cos = cosAngle[i];
                double sin = Math.Sin(angle[i]);

                // Cos operations.
                double power = waveAmp * Math.Exp(wave.K * wheelStretchedZ);
                // The time-derivative term uses the stretched z whenever stretching is on, so the
                // pressure built from it follows the stretched profile.
                phit -= power * cos;

                // Wheeler stretching.
                if (_wheelerStretch == WheelerStretchingType.PressureOnly)
                {
                    // With PressureOnly the remaining terms switch back to the real z, leaving
                    // only the pressure term stretched; with All every term uses the stretched z.
                    power = waveAmp * Math.Exp(wave.K * z);
                }
                phi -= power / omega * sin;

                if (calc != WaveCalcOutput.Potential)
                {
                    // Multiplying by omega turns the a·e^(kz) factor into the velocity amplitude;
                    // the optional filter then scales it by a factor evaluated at the component
                    // frequency.
                    power *= omega;
                    if (filter != null)
                    {
                        power *= filter.Evaluate(omega);
                    }
                    // Sin operations.
                    cos *= power;
                    sin *= power;

                    // The two cosine sums use the heading cosine and sine for the horizontal
                    // directions, and the sine sum is the third velocity component; these become
                    // PhiX, PhiY and PhiZ in that order.
                    u1phix += cos * wave.CosBeta;
                    u2phix += cos * wave.SinBeta;

                    u2phiy -= sin;

                    // Accelerations are only accumulated when more than velocity is requested,
                    // multiplying by omega once more.
                    if (calc != WaveCalcOutput.OrbVelocity)
                    {
                        cos *= omega;
                        sin *= omega;

                        u3phix -= sin * wave.CosBeta;
                        u3phiy -= sin * wave.SinBeta;

                        u3phiz -= cos;
                    }
                }
            }

            // Cos operations.
            phit *= _g;

            // Sin operations.
            phi *= _g;

            // Combine the xy-axis terms.
            phitt = -_g * u2phiy;

            // Combine the z-axis terms.
            double pressure = phit + _g * z;

            // Before this, phit and phi were scaled by g, phitt was set to -g times the third
            // velocity sum, and pressure started as phit + g·z.
            if (_includeSecondOrderFKPressure)
            {
                // Adds half the squared magnitude of the three velocity sums.
                pressure += 0.5 * (u1phix * u1phix + u2phix * u2phix + u2phiy * u2phiy);
            }

            // Multiplying by -ρ gives the pressure: with phit 0, z -10, g 9.81 and ρ 1025 the
            // result is -1025·(0 + 9.81·-10) = 100552.5, the hydrostatic value.
            pressure *= -1.0 * _fluidProperties.MassDensity;

            // Depth and the wet/dry classification are derived in the constructor from heave and
            // z.
            return new FluidParticleState(x, y, z, t, heave, pressure, phi, phit,
                u1phix, u2phix, u2phiy,
            u3phix, u3phiy, u3phiz, phitt);
        }

        /// <summary>
		/// Evaluate (O)WaveCalcOutput&lt;other&gt;.
		/// </summary>
		/// <param name="pt">evaluation x,y,z position</param>
		/// <param name="t">evaluation time</param>
		/// <param name="vNode">specific node velocity</param>
		/// <param name="calc">what to calculate</param>
		/// <returns>value corresponding to the requested quantity <b>note</b> in the event that <paramref name="calc"/> is WaveCalcOutput.Elevation, 
		/// particle velocities and accelerations will be set to 0.0!</returns>
		public FluidParticleState EvaluateAllForDiffraction(Point3DVal pt, double t, 
			WaveCalcOutput calc, Vector3DVal vNode = new Vector3DVal())
		{
			// Only OrbAccelerationForDiffraction is accepted here, so every call goes on to
			// compute the full set of terms.
			if (calc != WaveCalcOutput.OrbAccelerationForDiffraction)
			{
				throw new ArgumentException("EvaluateAllForDiffraction is a custom method for diffraction boundary conditions.");
			}

			// Unlike EvaluateAll, the time must equal Time exactly, and NaN times always throw.
			if (Time != t)
			{
				throw new ArgumentException("Times don't match in elevation calculation.");
			}

			if (this._includeSecondOrderFKPressure && calc == WaveCalcOutput.Potential)
			{
				calc = WaveCalcOutput.OrbVelocity;
			}

            int waveCount = _waveComponents.Count;
            double[] angle = new double[waveCount];
            double[] cosAngle = new double[waveCount];

            // compute heave and its rates of change
            double heave = 0.0, thetaTime, waveAmp, omega, sin, cos;
            // Alongside heave, these sums give its rate of change in time and its x and y terms,
            // each weighted by the component frequency or wavenumber projections.
            double heave_diffnVelT = 0.0, heave_diffnVelX = 0.0, heave_diffnVelY = 0.0;
            double trig;
            for (int i = 0; i < waveCount; i++)
            {
                IWaveComponent wave = _waveComponents[i];

                // Do not include the wave spatial phase in angle.
                angle[i] = thetaTime = this._timePhase[i] + wave.EvaluateSpaceArg(pt.X, pt.Y);
                cosAngle[i] = cos = Math.Cos(thetaTime);
                sin = Math.Sin(thetaTime);

                waveAmp = this._scaledAmp != null ? this._scaledAmp[i] : wave.A;
                omega = wave.Omega;

                heave += waveAmp * cos;
                heave_diffnVelT += waveAmp * -1.0 * omega * sin;
                heave_diffnVelX += waveAmp * wave.KcosBeta * sin;
                heave_diffnVelY += waveAmp * wave.KsinBeta * sin;
            }

			switch (calc)
			{
				case WaveCalcOutput.Elevation:
				{
					return new FluidParticleState(pt.X, pt.Y, pt.Z, t, heave, 0.0);
				}
			}

            double wheelStretchedZ = pt.Z;

            double wsDiffnVel = 0.0;
            // Only WheelerStretchingType.All stretches here; PressureOnly and None both use the
            // real z throughout this method.
            if (_wheelerStretch == WheelerStretchingType.All)
            {
                wheelStretchedZ -= heave;
                // wsDiffnVel combines the heave time rate with the node's horizontal velocity
                // times the x and y heave terms, and the node part is skipped when the node
                // velocity is zero.
                wsDiffnVel = heave_diffnVelT;
                if (vNode.Length != 0.0)
                {
                    wsDiffnVel += vNode.X * heave_diffnVelX + vNode.Y * heave_diffnVelY;
                }
            }

            // As in EvaluateAll, points above the surface return zero kinematics and pressure.
            if (pt.Z > heave + MathUtil.EffZero)
            {
                return new FluidParticleState(pt.X, pt.Y, pt.Z, t, heave, 0.0);
            }

            double u1phix = 0.0;
            double phi = 0.0;

            double phit = 0.0;
            double u2phix = 0.0;
            double u2phiy = 0.0;
            double u3phix = 0.0;
            double u3phiy = 0.0;
            double u3phiz = 0.0;
            double phitt = 0.0;

            // Accumulators for the stretching-correction and node-velocity terms applied after the
            // loop.
            double dvdxDivK = 0.0;
            double dvdyDivK = 0.0;
            double dvdszDivK = 0.0;
            double xvelUnitXCompNodeVel = 0.0;
            double xvelUnitYCompNodeVel = 0.0;
            double xvelUnitZCompNodeVel = 0.0;
            double yvelUnitYCompNodeVel = 0.0;
            double yvelUnitZCompNodeVel = 0.0;
            for (int i = 0; i < waveCount; i++)
            {
                IWaveComponent wave = _waveComponents[i];
                waveAmp = _scaledAmp != null ? _scaledAmp[i] : wave.A;
                omega = wave.Omega;
                cos = cosAngle[i];
                sin = Math.Sin(angle[i]);
                // Unlike EvaluateAll, a single stretched exponential feeds every term, including
                // the pressure.
                trig = waveAmp * Math.Exp(wave.K * wheelStretchedZ);
                phi -= trig / omega * sin;
                phit -= trig * cos;

                if (calc != WaveCalcOutput.Potential)
                {
                    double trigOmega = trig * omega;
                    cos *= trigOmega;
                    sin *= trigOmega;

                    u1phix += cos * wave.CosBeta;
                    u2phix += cos * wave.SinBeta;
                    u2phiy -= sin;

                    if (calc != WaveCalcOutput.OrbVelocity)
                    {
                        // Compute wheeler stretched diffn vels.
                        if (_wheelerStretch == WheelerStretchingType.All)
                        {
                            // These velocity terms times K are collected only with full stretching
                            // and later multiply wsDiffnVel.
                            dvdxDivK += cos * wave.CosBeta * wave.K;
                            dvdyDivK += cos * wave.SinBeta * wave.K;
                            dvdszDivK += -1.0 * sin * wave.K;
                        }

                        cos *= omega;
                        sin *= omega;

                        u3phix -= sin * wave.CosBeta;
                        u3phiy -= sin * wave.SinBeta;
                        u3phiz -= cos;

                        if (vNode.Length != 0.0)
                        {
                            // cos and sin are recomputed from the cached angle with an extra K
                            // factor, since the values above were already scaled for the
                            // accelerations.
                            cos = trig * wave.K * omega * cosAngle[i];
                            sin = trig * wave.K * omega * Math.Sin(angle[i]);

                            xvelUnitXCompNodeVel += sin * wave.CosBeta * wave.CosBeta;
                            xvelUnitYCompNodeVel += sin * wave.CosBeta * wave.SinBeta;
                            xvelUnitZCompNodeVel += cos * wave.CosBeta;

                            yvelUnitYCompNodeVel += sin * wave.SinBeta * wave.SinBeta;
                            yvelUnitZCompNodeVel += cos * wave.SinBeta;
                        }
                    }
                }
            }

            // Sin operations.
            phi *= _g;

            // Cos operations.
            phit *= _g;

            // Combine the xy-axis terms.
            phitt = -_g * u2phiy;

            // The node-velocity terms form a symmetric matrix applied to vNode, and its z-z entry
            // is minus the sum of the x-x and y-y entries.
            if (vNode.Length != 0.0)
            {
                u3phix += vNode.X * xvelUnitXCompNodeVel + vNode.Y * xvelUnitYCompNodeVel + vNode.Z * xvelUnitZCompNodeVel;
                u3phiy += vNode.X * xvelUnitYCompNodeVel + vNode.Y * yvelUnitYCompNodeVel + vNode.Z * yvelUnitZCompNodeVel;
                u3phiz += vNode.X * xvelUnitZCompNodeVel + vNode.Y * yvelUnitZCompNodeVel +
                    vNode.Z * (-1.0 * xvelUnitXCompNodeVel - yvelUnitYCompNodeVel);
            }

            // The stretching correction subtracts each velocity-gradient sum times wsDiffnVel from
            // the matching acceleration.
            if (_wheelerStretch == WheelerStretchingType.All)
            {
                u3phix -= dvdxDivK * wsDiffnVel;
                u3phiy -= dvdyDivK * wsDiffnVel;
                u3phiz -= dvdszDivK * wsDiffnVel;
            }
            // The fluid pressure is a function of the real height, not the z stretched height.
            double pressure = phit + _g * pt.Z;

            // Pressure then follows the same second-order and -ρ steps as EvaluateAll, starting
            // from the real z.
            if (_includeSecondOrderFKPressure)
            {
                pressure += 0.5 * (u1phix * u1phix + u2phix * u2phix + u2phiy * u2phiy);
            }

            pressure *= -1.0 * _fluidProperties.MassDensity;

            return new FluidParticleState(pt.X, pt.Y, pt.Z, t, heave, pressure, phi, phit,
                u1phix, u2phix, u2phiy,
                u3phix, u3phiy, u3phiz, phitt);
        }

        /// <summary>
        /// Without a GPU backend the base class evaluates the points; otherwise the same
        /// Potential-to-OrbVelocity rule applies and a filter throws.
        /// </summary>
        public override FluidParticleState[] ParallelEvaluateAll(IList<Point3DVal> points, double time,
            WaveCalcOutput calcType, IFunction<double, double> filter = null)
        {
            if (_gpuWaves == null)
            {
                return base.ParallelEvaluateAll(points, time, calcType, filter);
            }

            if (_includeSecondOrderFKPressure && calcType == WaveCalcOutput.Potential)
            {
                calcType = WaveCalcOutput.OrbVelocity;
            }

            if (filter != null)
            {
                throw new NotImplementedException("velocity filtering not yet implemented for GPU waves");
            }

            // The GPU call needs an amplitude array, so a missing _scaledAmp is filled from the
            // component amplitudes and kept, after which CPU evaluations read it too.
            if (_scaledAmp == null)
            {
                _scaledAmp = _waveComponents.Select((w) => w.A).ToArray();
            }
            return _gpuWaves.ParallelEvaluateAll(_scaledAmp, points, time, calcType);
        }

		#region WaveSystemBase Overrides

        /// <summary>
        /// Retrieve the type of wave system that can be used with this wave system's
        /// environment.
        /// </summary>
        public GravityWaveType WaveType { get { return GravityWaveType.Linear; } }
        /// <summary>
        /// Creates a wave system from the current wave system that is stateful.
        /// </summary>
        /// <param name="t">The current time.</param>
        /// <returns>A IWaveSystem of this class.</returns>
        public override IWaveSystem GetStateful(double t) { return new LinearWaveSystem(this, t); }
        /// <summary>
        /// Do post-deserialization initialization, for things likc caching objects that are inappropriate
        /// to serialize, etc.
        /// </summary>
        public override void PostDeserialize()
        {
            base.PostDeserialize();
        }

        #endregion WaveSystemBase Overrides
        
		#endregion // Constructors
	}
}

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
	/// A deep water wave system to second order in wave steepness (Longuet-Higgins 1963): the
	/// linear components plus the bound waves of every pair of them at the sum and difference
	/// frequencies, with their directions. For a component pair (i, j) with wave number vectors
	/// k_i, k_j and angle c = cos(β_i − β_j) between them,
	/// <para>φ2 = Σ a_i a_j [C−_ij e^{|k_i−k_j| z} sin(ψ_i−ψ_j) + C+_ij e^{|k_i+k_j| z} sin(ψ_i+ψ_j)],</para>
	/// <para>C∓_ij = −ω_i ω_j (c ± 1)(ω_i ∓ ω_j) / (2 (g |k_i ∓ k_j| − (ω_i ∓ ω_j)²)),</para>
	/// <para>η2 = −(φ2_t + ½|∇φ1|² + η1 φ1_tz)/g at z = 0,</para>
	/// where ψ = k·x − ωt − ε. For one long-crested component this is the Stokes second-order wave,
	/// η = a cos ψ + ½ k a² cos 2ψ. The pressure is −ρ(φ_t + ½|∇φ|² + g z) whatever
	/// IncludeSecondOrderFKPressure says, the quadratic term being part of the second order.
	/// </summary>
	public class SecondOrderWaveSystem : WaveSystemBase, IWaveSystemExtended
	{
		#region Private Members

		/// <summary>
		/// The pair coefficients of the current components, shared with stateful copies.
		/// </summary>
		[NoAutoInitialize]
		private PairKernel _kernel;

		[NoAutoInitialize]
		private readonly object _kernelLock = new object();

		#endregion // Private Members

		#region Constructors

		protected SecondOrderWaveSystem() {}

		public SecondOrderWaveSystem(IList<IWaveComponent> waves, double gravity,
			FluidProperties fluidProperties, int phaseSeed = -1, double rampTime = 0.0)
			: base(waves, gravity, fluidProperties, phaseSeed, rampTime)
		{
		}

		/// <summary>
		/// Copy used only for GetStateful; the components and pair coefficients are shared.
		/// </summary>
		protected SecondOrderWaveSystem(SecondOrderWaveSystem sws, double newTime)
			: base(sws, newTime)
		{
			_kernel = sws._kernel;
		}

		#endregion // Constructors

		#region Pair coefficients

		/// <summary>
		/// Amplitude-free coefficients of every ordered pair of components.
		/// </summary>
		private sealed class PairKernel
		{
			public int Count;
			public double[,] ElevSum, ElevDiff;     // η2 per a_i a_j, of cos(ψi+ψj) and cos(ψi−ψj)
			public double[,] PotSum, PotDiff;       // C+ and C− per a_i a_j
			public double[,] KappaSum, KappaDiff;   // |k_i + k_j| and |k_i − k_j|
			public double[,] KxSum, KySum, KxDiff, KyDiff;
			public double[,] OmegaSum, OmegaDiff;   // ω_i + ω_j and ω_i − ω_j
		}

		private PairKernel Kernel
		{
			get
			{
				var kernel = _kernel;
				if (kernel != null && kernel.Count == _waveComponents.Count)
				{
					return kernel;
				}

				lock (_kernelLock)
				{
					if (_kernel == null || _kernel.Count != _waveComponents.Count)
					{
						_kernel = BuildKernel(_waveComponents, _g);
					}

					return _kernel;
				}
			}
		}

		private static PairKernel BuildKernel(IList<IWaveComponent> waves, double g)
		{
			int n = waves.Count;
			var kr = new PairKernel
			{
				Count = n,
				ElevSum = new double[n, n], ElevDiff = new double[n, n],
				PotSum = new double[n, n], PotDiff = new double[n, n],
				KappaSum = new double[n, n], KappaDiff = new double[n, n],
				KxSum = new double[n, n], KySum = new double[n, n],
				KxDiff = new double[n, n], KyDiff = new double[n, n],
				OmegaSum = new double[n, n], OmegaDiff = new double[n, n]
			};

			for (int i = 0; i < n; i++)
			{
				var wi = waves[i];
				for (int j = 0; j < n; j++)
				{
					var wj = waves[j];
					double wiwj = wi.Omega * wj.Omega;
					double c = wi.CosBeta * wj.CosBeta + wi.SinBeta * wj.SinBeta;

					double kxs = wi.KcosBeta + wj.KcosBeta, kys = wi.KsinBeta + wj.KsinBeta;
					double kxd = wi.KcosBeta - wj.KcosBeta, kyd = wi.KsinBeta - wj.KsinBeta;
					double kappaS = Math.Sqrt(kxs * kxs + kys * kys);
					double kappaD = Math.Sqrt(kxd * kxd + kyd * kyd);
					double ws = wi.Omega + wj.Omega;
					double wd = wi.Omega - wj.Omega;

					// Sum frequency: the denominator g|k_i+k_j| − (ω_i+ω_j)² is always negative.
					double potS = -wiwj * (c - 1.0) * ws / (2.0 * (g * kappaS - ws * ws));

					// Difference frequency: no bound wave for equal frequencies, where the
					// numerator and the denominator both vanish.
					double denomD = g * kappaD - wd * wd;
					double potD = 0.0;
					if (Math.Abs(wd) > 1e-12 * Math.Max(wi.Omega, wj.Omega) && Math.Abs(denomD) > 1e-12 * g * Math.Max(wi.K, wj.K))
					{
						potD = -wiwj * (c + 1.0) * wd / (2.0 * denomD);
					}

					kr.KxSum[i, j] = kxs; kr.KySum[i, j] = kys;
					kr.KxDiff[i, j] = kxd; kr.KyDiff[i, j] = kyd;
					kr.KappaSum[i, j] = kappaS; kr.KappaDiff[i, j] = kappaD;
					kr.OmegaSum[i, j] = ws; kr.OmegaDiff[i, j] = wd;
					kr.PotSum[i, j] = potS; kr.PotDiff[i, j] = potD;

					double kMean = 0.25 * (wi.K + wj.K);
					kr.ElevSum[i, j] = potS * ws / g - wiwj * (c - 1.0) / (4.0 * g) + kMean;
					kr.ElevDiff[i, j] = potD * wd / g - wiwj * (c + 1.0) / (4.0 * g) + kMean;
				}
			}

			return kr;
		}

		#endregion

		#region Evaluation

		/// <summary>
		/// The second-order surface elevation at (x, y) at the current time.
		/// </summary>
		public override double EvaluateSurfaceElevation(double x, double y)
		{
			return EvaluateAll(x, y, 0.0, Time, WaveCalcOutput.Elevation).Eta;
		}

		/// <summary>
		/// Evaluate (O)WaveCalcOutput&lt;other&gt; to second order.
		/// </summary>
		/// <param name="x">evaluation x position</param>
		/// <param name="y">evaluation y position</param>
		/// <param name="z">evaluation z position</param>
		/// <param name="t">evaluation time, which must be the system's time</param>
		/// <param name="calc">what to calculate</param>
		/// <param name="filter">optional frequency filter of the velocities and accelerations</param>
		public override FluidParticleState EvaluateAll(double x, double y, double z, double t,
			WaveCalcOutput calc, IFunction<double, double> filter = null)
		{
			if (calc == WaveCalcOutput.OrbAccelerationForDiffraction)
			{
				throw new ArgumentException(
					"Use EvaluateAllForDiffraction method when WaveCalcOuput.OrbAccelerationForDiffraction is selected.");
			}

			if (!MathUtil.IsZero(Time - t))
			{
				if (!(double.IsNaN(Time) && double.IsNaN(t)))
				{
					throw new ArgumentException("Times don't match in elevation calculation.");
				}
			}

			if (calc == WaveCalcOutput.Potential)
			{
				// The quadratic Bernoulli term of the pressure needs the velocities.
				calc = WaveCalcOutput.OrbVelocity;
			}

			int n = _waveComponents.Count;
			var kr = Kernel;
			var amp = new double[n];
			var cosPsi = new double[n];
			var sinPsi = new double[n];

			// First order: ψ = k·x − ωt − ε is minus the argument the components give.
			double eta1 = 0.0;
			for (int i = 0; i < n; i++)
			{
				IWaveComponent wave = _waveComponents[i];
				double arg = _timePhase[i] + wave.EvaluateSpaceArg(x, y);
				amp[i] = _scaledAmp != null ? _scaledAmp[i] : wave.A;
				cosPsi[i] = Math.Cos(arg);
				sinPsi[i] = -Math.Sin(arg);
				eta1 += amp[i] * cosPsi[i];
			}

			// Second order elevation.
			double eta2 = 0.0;
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
				{
					double aa = amp[i] * amp[j];
					double cosSum = cosPsi[i] * cosPsi[j] - sinPsi[i] * sinPsi[j];
					double cosDiff = cosPsi[i] * cosPsi[j] + sinPsi[i] * sinPsi[j];
					eta2 += aa * (kr.ElevSum[i, j] * cosSum + kr.ElevDiff[i, j] * cosDiff);
				}
			}

			double eta = eta1 + eta2;
			if (calc == WaveCalcOutput.Elevation)
			{
				return new FluidParticleState(x, y, z, t, eta, 0.0);
			}

			// Points above the surface get zero pressure and no kinematics.
			if (z > eta + MathUtil.EffZero)
			{
				return new FluidParticleState(x, y, z, t, eta, 0.0);
			}

			// Wheeler stretching measures depth from the instantaneous surface; with PressureOnly
			// the kinematics use the true depth.
			double zPressure = _wheelerStretch != WheelerStretchingType.None ? z - eta : z;
			double zKinematics = _wheelerStretch == WheelerStretchingType.PressureOnly ? z : zPressure;
			bool accelerations = calc == WaveCalcOutput.OrbAcceleration;

			double phi = 0.0, phit = 0.0, phix = 0.0, phiy = 0.0, phiz = 0.0;
			double phitx = 0.0, phity = 0.0, phitz = 0.0, phitt = 0.0;

			// First order, φ1 = Σ (g a/ω) e^{kz} sin ψ.
			for (int i = 0; i < n; i++)
			{
				IWaveComponent wave = _waveComponents[i];
				double omega = wave.Omega;
				double a = amp[i];

				phit -= _g * a * Math.Exp(wave.K * zPressure) * cosPsi[i];

				double e = a * Math.Exp(wave.K * zKinematics);
				phi += _g * e / omega * sinPsi[i];

				double v = e * omega * (filter != null ? filter.Evaluate(omega) : 1.0);
				phix += v * cosPsi[i] * wave.CosBeta;
				phiy += v * cosPsi[i] * wave.SinBeta;
				phiz += v * sinPsi[i];

				if (accelerations)
				{
					phitx += v * omega * sinPsi[i] * wave.CosBeta;
					phity += v * omega * sinPsi[i] * wave.SinBeta;
					phitz -= v * omega * cosPsi[i];
					phitt -= _g * e * omega * sinPsi[i];
				}
			}

			// Quadratic Bernoulli term of the first-order velocities.
			double quadratic = 0.5 * (phix * phix + phiy * phiy + phiz * phiz);

			// Second order.
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
				{
					double aa = amp[i] * amp[j];
					if (aa == 0.0)
					{
						continue;
					}

					double cosSum = cosPsi[i] * cosPsi[j] - sinPsi[i] * sinPsi[j];
					double sinSum = sinPsi[i] * cosPsi[j] + cosPsi[i] * sinPsi[j];
					double cosDiff = cosPsi[i] * cosPsi[j] + sinPsi[i] * sinPsi[j];
					double sinDiff = sinPsi[i] * cosPsi[j] - cosPsi[i] * sinPsi[j];

					AddPairTerm(aa * kr.PotSum[i, j], kr.KappaSum[i, j], kr.KxSum[i, j], kr.KySum[i, j], kr.OmegaSum[i, j],
						cosSum, sinSum, zPressure, zKinematics, accelerations, filter,
						ref phi, ref phit, ref phix, ref phiy, ref phiz, ref phitx, ref phity, ref phitz, ref phitt);
					AddPairTerm(aa * kr.PotDiff[i, j], kr.KappaDiff[i, j], kr.KxDiff[i, j], kr.KyDiff[i, j], kr.OmegaDiff[i, j],
						cosDiff, sinDiff, zPressure, zKinematics, accelerations, filter,
						ref phi, ref phit, ref phix, ref phiy, ref phiz, ref phitx, ref phity, ref phitz, ref phitt);
				}
			}

			double pressure = -_fluidProperties.MassDensity * (phit + quadratic + _g * z);

			return new FluidParticleState(x, y, z, t, eta, pressure, phi, phit,
				phix, phiy, phiz, phitx, phity, phitz, phitt);
		}

		/// <summary>
		/// Adds one bound wave C e^{κz} sin θ, with ∇θ = (kx, ky) and ∂θ/∂t = −ω, to the potential
		/// and its derivatives.
		/// </summary>
		private static void AddPairTerm(double coefficient, double kappa, double kx, double ky, double omega,
			double cosTheta, double sinTheta, double zPressure, double zKinematics, bool accelerations,
			IFunction<double, double> filter,
			ref double phi, ref double phit, ref double phix, ref double phiy, ref double phiz,
			ref double phitx, ref double phity, ref double phitz, ref double phitt)
		{
			if (coefficient == 0.0)
			{
				return;
			}

			phit -= coefficient * omega * Math.Exp(kappa * zPressure) * cosTheta;

			double e = coefficient * Math.Exp(kappa * zKinematics);
			phi += e * sinTheta;

			double v = e * (filter != null ? filter.Evaluate(Math.Abs(omega)) : 1.0);
			phix += v * kx * cosTheta;
			phiy += v * ky * cosTheta;
			phiz += v * kappa * sinTheta;

			if (accelerations)
			{
				phitx += v * omega * kx * sinTheta;
				phity += v * omega * ky * sinTheta;
				phitz -= v * omega * kappa * cosTheta;
				phitt -= e * omega * omega * sinTheta;
			}
		}

		/// <summary>
		/// The acceleration at a node moving with velocity vNode, for diffraction boundary
		/// conditions: the central difference of the velocity along the node's path in time.
		/// </summary>
		public FluidParticleState EvaluateAllForDiffraction(Point3DVal pt, double t,
			WaveCalcOutput calc, Vector3DVal vNode = new Vector3DVal())
		{
			if (calc != WaveCalcOutput.OrbAccelerationForDiffraction)
			{
				throw new ArgumentException("EvaluateAllForDiffraction is a custom method for diffraction boundary conditions.");
			}

			if (Time != t)
			{
				throw new ArgumentException("Times don't match in elevation calculation.");
			}

			return OrbitalAccelUsingCentralDiff(this, pt, t, vNode);
		}

		#endregion

		#region WaveSystemBase Overrides

		/// <summary>
		/// Combines this wave system with the given consistent systems into a single second-order
		/// wave system, in which the components of all interact.
		/// </summary>
		public override IWaveSystemExtended CombineWaveSystems(IList<IWaveSystemExtended> systems, out string[] failures)
		{
			List<string> msgs;
			SecondOrderWaveSystem system = null;
			if (CheckForConsistency(systems, out msgs))
			{
				List<IWaveComponent> waves = new List<IWaveComponent>(_waveComponents);
				foreach (IWaveSystemExtended sys in systems)
				{
					if (this != sys)
					{
						waves.AddRange(sys.WaveComponents);
					}
				}
				system = new SecondOrderWaveSystem(waves, GravitationalConstant, (FluidProperties)FluidProperties.Clone(), -1, RampTime);
				system.WheelerStretch = WheelerStretch;
			}
			failures = msgs.ToArray();
			return system;
		}

		/// <summary>
		/// Retrieve the type of wave system.
		/// </summary>
		public GravityWaveType WaveType { get { return GravityWaveType.SecondOrder; } }

		/// <summary>
		/// Creates a wave system from the current wave system that is stateful.
		/// </summary>
		/// <param name="t">The current time.</param>
		public override IWaveSystem GetStateful(double t) { return new SecondOrderWaveSystem(this, t); }

		/// <summary>
		/// The pair coefficients are rebuilt from the loaded components on first use.
		/// </summary>
		public override void PostDeserialize()
		{
			base.PostDeserialize();
			_kernel = null;
		}

		#endregion WaveSystemBase Overrides
	}
}

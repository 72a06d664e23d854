using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Defines an inert, calm body of water.  Special case when no 
	/// wave regime is desired (e.g. when still water quantities are required).
	/// </summary>
	public class CalmWater : WaveSystemBase, IWaveSystemExtended
	{
		public CalmWater() : base() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="fluidProperties">The density of the fluid.</param>
		/// <param name="g">Acceleration of gravity (m/s/s).</param>
		public CalmWater(FluidProperties fluidProperties, double g)
			: base(g, fluidProperties, 0, 0.0)
		{
			// Stretching does not apply to a flat surface; the setter below rejects every change.
			_wheelerStretch = WheelerStretchingType.None;
		}

        public CalmWater(FluidProperties fluidProperties, double g, double time)
            : base(g, fluidProperties, 0, 0.0)
        {
            _wheelerStretch = WheelerStretchingType.None;
            SetTime(time);
        }

		public override IList<IWaveComponent> WaveComponents
		{
			// A new empty list is returned on every call, so adding to it has no effect.
			get { return new List<IWaveComponent>(); }
		}

		public GravityWaveType WaveType { get { return GravityWaveType.CalmWater; } }

		public WaveDirectionType DirectionType { get { return WaveDirectionType.CalmWater; } }

		[Unit(DerivedDimension.Angle)]
		[TypeConverter(typeof(UnitConverter))]
		public double Beta
		{
			// NaN signals that calm water has no heading.
			get { return double.NaN; }
		}

		public override double EvaluateSurfaceElevation(double x, double y)
		{
			return 0.0;
		}

		public override FluidParticleState EvaluateAll(double x, double y, double z, double t, WaveCalcOutput calc, IFunction<double, double> filter = null)
		{
			//Linear pressure calculation
			double modPress = 0.0;
			// Only hydrostatic pressure, -rho g z, applies below the surface; at or above z = 0
			// the value is 0. Particle velocities are always zero.
			if (z < 0)
			{
				modPress = -FluidProperties.MassDensity * _g * z;
			}
			return new FluidParticleState(x, y, z, t, 0.0, modPress);
		}

		public FluidParticleState EvaluateAllForDiffraction(Point3DVal pt, double t, WaveCalcOutput calc, 
			Vector3DVal vNode = default(Vector3DVal))
		{
			return EvaluateAll(pt.X, pt.Y, pt.Z, t, calc, null);
		}


		public override WheelerStretchingType WheelerStretch
		{
			get { return _wheelerStretch; }
			set { throw new ArgumentException("Wheeler Stretching is not valid for Calm Water."); }
		}

		public override bool IncludeSecondOrderFKPressure
		{
			get	{ return false;	}
			set	{ throw new ArgumentException("The second order Froude-Krylov pressure calculation flag is not valid for Calm Water");	}
		}

		/// <summary>
		/// No state changes with time, so the same instance can serve every time value.
		/// </summary>
		public override IWaveSystem GetStateful(double t)
		{
			//Not much to do for calm water - this implementation has no time dependency!
			return this;
		}

        public override IWaveSystemExtended CombineWaveSystems(IList<IWaveSystemExtended> systems, out string[] failures)
        {
            throw new InvalidOperationException("You cannot combine calm water wave environments.");
        }
	}

}

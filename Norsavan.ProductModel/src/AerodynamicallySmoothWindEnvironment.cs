using System;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// The Aerodynamically Smooth Wind Environment uses a Log Law to describe the 
	/// variation of the wind velocity with elevation above the free surface *AND*
	/// uses an estimate derived from consideration of a hydraulically smooth surface to 
	/// calculate the effective boundary layer thickness.  
	/// </summary>
	public class AerodynamicallySmoothWindEnvironment : LogLawWindEnvironment
	{
		private const double _smoothConst = 0.11;

		public AerodynamicallySmoothWindEnvironment() : base() { }
		public AerodynamicallySmoothWindEnvironment(FluidProperties airProperties, Gravity gravity=null) : base(airProperties, gravity) { }

		protected override double CalcZ0(double uStar)
		{
			// KinematicViscosity is used as nu here.
			double nu = _fluidProperties.KinematicViscosity; //Kinematic viscosity!
			// Smooth-surface roughness length: z0 = 0.11 nu / u*. A u* of zero gives an infinite
			// or NaN result.
			return _smoothConst * nu / uStar;
		}
	}
}

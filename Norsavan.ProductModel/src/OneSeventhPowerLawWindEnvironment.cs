using System;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
    /// Represents a simple parameterized wind environment model that is described by a velocity profile following
    /// the 1/7 power law.
    /// </summary>
	public class OneSeventhPowerLawWindEnvironment : WindEnvironmentBase
    {
		public OneSeventhPowerLawWindEnvironment()
		{
		}

		public OneSeventhPowerLawWindEnvironment(
			FluidProperties airProperties,
			Gravity gravity = null)
			: base(airProperties, gravity)
		{
		}

		protected virtual double InternalFactor
		{
			get { return 1.0 / 7.0; }
		}

		protected override Vector3DVal VelocityAtHeight(double height)
		{
			// The ratio is (z/zref)^(1/7); for example, at twice the reference height the factor
			// is about 1.104. At zero height the velocity is zero.
			var profileFactor = Math.Pow(height / _refHeight, InternalFactor);
			return ReferenceVelocity * profileFactor;
		}

		protected override void UpdateInternalData()
		{
		}
	}
}

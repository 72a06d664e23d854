/*
 * Models wind whose speed grows with the logarithm of height, using a friction velocity and a
 * roughness length that each depend on the other. UpdateInternalData solves for both by repeated
 * substitution, starting from the persisted initial guesses. VelocityAtHeight then reads only the
 * stored results, so UpdateInternalData must run again after the speed or reference height
 * changes.
 */
using System;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Represents the base class for defining wind environments that use the universal log law to determine the
	/// velocity of the atmosphere.
	/// </summary>
	public abstract class LogLawWindEnvironment : WindEnvironmentBase
	{
		[NoAutoInitialize]
		protected double _z0;
		[NoAutoInitialize]
		protected double _uStar;
		protected const double _vonKarmanConstant = 0.4;
		protected const double _tol = 0.00000001;
		protected const int _maxIterations = 50;

		protected abstract double CalcZ0(double uStar);

		protected double _initialZ0 = 0.1;
		protected double _initialUStar = 1;

		public LogLawWindEnvironment()
		{
		}

		public LogLawWindEnvironment(FluidProperties airProperties, Gravity gravity = null)
			: base(airProperties, gravity)
		{
			UpdateInternalData();
		}

		protected override void UpdateInternalData()
		{
			_uStar = _initialUStar;
			_z0 = _initialZ0;

			double z0, uStar;

			// Iterate until convergence.
			for (int iter = 0; iter != _maxIterations; ++iter)
			{
				// Both updates below use the previous pass's values, not the one just computed in
				// this pass. The loop stops once both change by less than _tol, or after 50
				// passes, keeping whatever the last pass produced.
				z0 = _z0;
				uStar = _uStar;
				_uStar = CalcUStar(z0);
				_z0 = CalcZ0(uStar);

				// Check for convergence.
				if (Math.Abs(_uStar - uStar) < _tol &&
					Math.Abs(_z0 - z0) < _tol)
				{
					break;
				}
			}
		}

		protected double CalcUStar(double z0)
		{
			// u* = U * 0.4 / ln(refHeight / z0); e.g. speed 10, reference height 10 and z0 0.1
			// give 4 / ln(100), about 0.869.
			return Speed * _vonKarmanConstant / Math.Log(_refHeight / z0);
		}

		protected override Vector3DVal VelocityAtHeight(double height)
		{
			if (height < _z0)
			{
				return Vector3DVal.Zero;
			}

			var refVelocity = ReferenceVelocity;
			var speedAtHeight = refVelocity.Length;

			// Divides the log-law speed by the reference speed, so scaling the reference vector
			// keeps its direction; at zero reference speed the factor stays zero and a zero vector
			// results.
			if (MathUtil.IsNotZero(speedAtHeight))
			{
				speedAtHeight = (_uStar / _vonKarmanConstant) * 
					Math.Log(height / _z0) / 
					speedAtHeight;
			}

			return refVelocity * speedAtHeight;
		}

		public override double FrictionVelocity
		{
			get { return _uStar; }
		}

		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("initialZ0", _initialZ0);
			writer.WriteValue("initialUStar", _initialUStar);
		}

		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			reader.ReadValue("initialZ0", out _initialZ0);
			reader.ReadValue("initialUStar", out _initialUStar);
		}
	}
}

/*
 * Derives the log-law roughness length from friction velocity with a Charnock relation, whose
 * coefficient is settable and is saved with the object.
 */
using System;

using FenleLio.Framework;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// Computes wind boundary layer and calculates wind force on an object
	/// as a function of <see cref="WindMethod"/>.
	/// May eventually support other than z dependency.
	/// </summary>
	public class CharnockWindEnvironment : LogLawWindEnvironment
	{
		private double _charnockParameter = 0.0185;

		#region Construction
		public CharnockWindEnvironment() { }
		public CharnockWindEnvironment (FluidProperties airProperties, Gravity gravity = null) : 
			base (airProperties, gravity)
		{ }
		#endregion

		#region Methods

		protected override double CalcZ0(double uStar)
		{
			// Math.Abs makes the result independent of the gravity Z sign; e.g. 0.0185 * 0.5^2 /
			// 9.81 gives about 0.00047.
			return this._charnockParameter * Math.Pow (uStar, 2) / Math.Abs (_gravity.GravitationalConstant.Z);
		}
		#endregion

		#region Properties
		public double CharnockParameter
		{
			get { return _charnockParameter; }
			set
			{
				// Assigning the current value does nothing, so UpdateInternalData and the
				// notification run only on a real change.
				if (value != _charnockParameter)
				{
					_charnockParameter = value;
					UpdateInternalData();
					RaiseNotifyPersistablePropertyChanged ("CharnockParameter");
				}
			}
		}
		#endregion

		#region Serialization Methods
		public override void SerializeSimpleTypeMembers (IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers (writer);
			writer.WriteValue ("CharnockParameter", _charnockParameter);
		}

		public override void DeserializeSimpleTypeMembers (IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers (reader);
			// The key must match the one written in SerializeSimpleTypeMembers, and both call the
			// base first so the field order agrees.
			reader.ReadValue ("CharnockParameter", out _charnockParameter);
		}
		#endregion
	}
}

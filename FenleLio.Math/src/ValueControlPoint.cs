using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Math
{
	/// <summary>
	/// Concrete implementation of IControlPoint for a single value
	/// </summary>
	public class ValueControlPoint : PersistableBase, IControlPoint<ValueControlPoint>
	{
		private double _value;

		/// <summary>
		/// Public default constructor
		/// </summary>
		public ValueControlPoint()
		{
			_value = 0.0;
		}

		/// <summary>
		/// Public initializing constructor
		/// </summary>
		/// <param name="value"></param>
		public ValueControlPoint(double value)
		{
			_value = value;
		}
		/// <summary>
		/// Value of the control
		/// </summary>
		public double Value
		{
			get { return _value; }
			set { _value = value; }
		}
		/// <summary>
		/// Scalar multiplication
		/// </summary>
		/// <param name="scale"></param>
		/// <returns></returns>
		public ValueControlPoint ScalarMultiply(double scale)
		{
			// ScalarMultiply, Add and SetRangeValues return new points, while the Assign methods
			// below change this instance in place.
			return new ValueControlPoint(scale * _value);
		}

		/// <summary>
		/// Add control points together
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public ValueControlPoint Add(ValueControlPoint other)
		{
			return new ValueControlPoint(other.Value + _value);
		}
		/// <summary>
		/// Returns range values
		/// </summary>
		/// <returns></returns>
		public IList<double> GetRangeValues()
		{
			return new List<double>(new double[] { _value });
		}

		/// <summary>
		/// Sets range values
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public ValueControlPoint SetRangeValues(IList<double> range)
		{
			// A value point has exactly one range value, matching what GetRangeValues returns.
			if (range.Count != 1)
				throw new System.ArgumentOutOfRangeException("The range of values for a value control point must be 1");
			return new ValueControlPoint(range[0]);
		}
		///<inheritdoc/>
		public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
		{
			base.DeserializeSimpleTypeMembers(reader);
			double value;
			// When "value" is absent the current value is kept: 0.0 for a default-constructed
			// point.
			if (reader.ReadValue("value", out value))
			{
				_value = value;
			}
		}

		///<inheritdoc/>
		public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
		{
			base.SerializeSimpleTypeMembers(writer);
			writer.WriteValue("value", _value);
		}

		#region IAssignOperators Members
		///<inheritdoc/>
		public void AssignAdd(ValueControlPoint other)
		{
			_value += other.Value;
		}
		///<inheritdoc/>
		public void AssignMul(ValueControlPoint other)
		{
			_value *= other.Value;
		}
		///<inheritdoc/>
		public void AssignScale(double scale)
		{
			_value *= scale;
		}
		///<inheritdoc/>
		public void AssignAddScale(ValueControlPoint other, double scale)
		{
			_value += scale * other.Value;
		}

		#endregion
	}
}

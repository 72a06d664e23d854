using System;
using FenleLio.Framework;
using System.ComponentModel;

namespace FenleLio.Math
{

	/// <summary>
	/// A class that describes a one-dimensional extent in a numeric space.
	/// </summary>

	[TypeConverter( typeof( Extent1dConverter ) )]
	public class CircularExtent1d : PersistableBase, IExtent1d
	{

		#region -- Construction --

		/// <summary>
		/// Create a new numeric axis.
		/// </summary>

		public CircularExtent1d()
		{
			_min = 0;
			// Default extent is one full turn in radians.
			_max = 2 * System.Math.PI;
			SetSpan();
		}

		/// <summary>
		/// Create a new numeric axis with the given ranges.
		/// </summary>
		public CircularExtent1d( double min = 0, double max = 2 * System.Math.PI )
		{
			_min = min;
			_max = max;
			SetSpan();
		}

		/// <summary>
		/// Explicit copy constructor.
		/// </summary>

		public CircularExtent1d( CircularExtent1d other )
		{
			_min = other.Min;
			_max = other.Max;
			SetSpan();
		}

		#endregion

		#region -- Private Implementation --

		private void SetSpan()
		{
			// Span is cached, so every change to _min or _max must go through this to keep it in
			// step.
			_span = _max - _min;
		}

		private double _min;

		private double _max;

		private double _span;

		#endregion

		#region -- Public Properties --

		/// <summary>
		/// The minimum point on the axis.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// This property cannot be set to a value that is greater than the maximum.
		/// </exception>

		public double Min
		{
			get
			{
				return _min;
			}
			set
			{
				// Setting Max before Min may be needed when moving the range upward, since each
				// setter checks against the other's current value.
				if ( value >= _max ) throw new ArgumentException( "Min must be less than Max" );
				_min = value;
				SetSpan();
			}
		}

		/// <summary>
		/// The maximum point on the axis.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// This property cannot be set to a value that is less than the minimum.
		/// </exception>

		public double Max
		{
			get
			{
				return _max;
			}
			set
			{
				if ( value <= _min ) throw new ArgumentException( "Max must be greater than Min" );
				_max = value;
				SetSpan();
			}
		}

		/// <summary>
		/// The extent of the range, by definition equal to Max - Min.
		/// </summary>

		public double Span
		{
			get
			{
				return _span;
			}
		}

		public bool IsValid
		{
			get
			{
				return ( _max > _min );
			}
		}

		#endregion

		#region -- Public Methods --

		/// <summary>
		/// Expand this extent to include the specific value. Nothing happens if the given value is
		/// already included by this extent.
		/// </summary>
		/// <param name="value">The value to include.</param>

		public void IncludeValue( double value )
		{
			// Widens the range, which also changes the period used by ClampValue and Inversion.
			_min = System.Math.Min( value, _min );
			_max = System.Math.Max( value, _max );
			SetSpan();
		}

		/// <summary>
		/// Test if the given value is included in this extent.
		/// </summary>
		/// <param name="value">The value to test.</param>
		/// <returns>True if the value is included, otherwise false.</returns>

		public bool ContainsValue( double value )
		{
			// Half-open, so Max itself is excluded; on a circle it coincides with Min.
			return ( value >= _min && value < _max );
		}

		/// <summary>
		/// Clamp a value to the range.
		/// </summary>

		public double ClampValue( double value )
		{
			// IEEERemainder returns a result in [-span/2, span/2], so negatives are shifted up by
			// one span; with min 0 and span 2π, 7 maps to about 0.717. The result is an offset
			// from Min, which is then added back to Min to give a value in [Min, Max].
			var x = System.Math.IEEERemainder( value - _min, _span );

			return _min + ( ( x >= 0 ) ? x : x + _span );
		}

		/// <summary>
		/// Make a projection that maps values from [0, 1] onto this extent.
		/// </summary>
		/// <param name="value">A value in the range [0, 1].</param>
		/// <returns>A value in the range [Min, Max].</returns>

		public double Evaluate( double value )
		{
			return ClampValue( _min + value * _span );
		}

		/// <summary>
		/// A value in this extent to a value on [0, 1].
		/// </summary>
		/// <param name="value">A value in the range [Min, Max].</param>
		/// <returns>A value in the range [0, 1].</returns>

		public double Inversion( double value )
		{
			// Divides the wrapped offset by the span to give a fraction in [0, 1).
			return ( ClampValue( value ) - _min ) / _span;
		}

		/// <summary>
		/// Determine if this extent is disjoint from another.
		/// </summary>
		/// <param name="other">The extent to compare to.</param>
		/// <returns>True if the extents are disjoint, otherwise false.</returns>

		public bool AreDisjoint( IExtent1d other )
		{
			// Compares plain endpoints and does not consider wrap-around.
			return _max < other.Min || _min > other.Max;
		}

		/// <summary>
		/// Determine if the given extent contains this one.
		/// </summary>
		/// <param name="other">The extent to compare to.</param>
		/// <returns>True if this extent is contained by the other, otherwise false.</returns>

		public bool IsContainedBy( IExtent1d other )
		{
			return _min >= other.Min && _max <= other.Max;
		}

		/// <summary>
		/// Construct the union of this extent and another.
		/// </summary>
		/// <param name="other">The extent with which to union this one.</param>
		/// <return>The union of this and other.</return>

		public IExtent1d Union( IExtent1d other )
		{
			var min = System.Math.Min( other.Min, _min );
			var max = System.Math.Max( other.Max, _max );
			return new CircularExtent1d( min, max );
		}

		/// <summary>
		/// Construct the intersection of this extent and another.
		/// </summary>
		/// <param name="other">The extent with which to intersect this one.</param>
		/// <return>The intersection of this and another extent.</return>

		public IExtent1d Intersection( IExtent1d other )
		{
			var min = System.Math.Max( other.Min, _min );
			var max = System.Math.Min( other.Max, _max );
			return new CircularExtent1d( min, max );
		}

		#endregion

		#region IPersistable Implementation

		public override void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
		{
			base.DeserializeSimpleTypeMembers( reader );

			// A missing value keeps the current bound; no Min < Max check is applied here, unlike
			// the setters.
			if( reader.ReadValue( "min", out double min ) )
			{
				_min = min;
			}

			if( reader.ReadValue( "max", out double max ) )
			{
				_max = max;
			}

			SetSpan();
		}

		public override void DeserializeCompoundTypeMembers( IFenleLioCompoundTypeReader reader )
		{
			base.DeserializeCompoundTypeMembers( reader );
		}

		public override void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
		{
			base.SerializeSimpleTypeMembers( writer );
			writer.WriteValue( "min", _min );
			writer.WriteValue( "max", _max );
		}

		public override void SerializeCompoundTypeMembers( IFenleLioCompoundTypeWriter writer )
		{
			base.SerializeCompoundTypeMembers( writer );
		}

		#endregion

	}



}

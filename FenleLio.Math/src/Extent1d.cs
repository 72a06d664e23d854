using System;
using System.ComponentModel;
using System.Linq;
using FenleLio.Framework;
using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Math
{
  /// <summary>
  /// A one-dimensional range of values between a minimum and a maximum.
  /// </summary>
  [TypeConverter(typeof(Extent1dConverter))]
  public class Extent1d : PersistableBase, IExtent1d, ICloneable, IImmutable
  {
    private double _min;
    private double _max;

    /// <summary>
    /// Each access builds a new instance, so a caller that mutates the result never alters the
    /// shared preset.
    /// </summary>
    public static Extent1d OpenPositive { get { return new Extent1d(0.0, double.PositiveInfinity); } }
    public static Extent1d OpenNegative { get { return new Extent1d(double.NegativeInfinity, 0.0); } }
    public static Extent1d Open         { get { return new Extent1d(double.NegativeInfinity, double.PositiveInfinity); } }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public Extent1d()
    {
      // The default is inverted (Min = +inf, Max = -inf) so IsValid is false and the first
      // IncludeValue call sets both bounds to that value.
      _min = double.PositiveInfinity;
      _max = double.NegativeInfinity;
    }

    /// <summary>
    /// A single value gives a zero-span extent; Evaluate then returns Min and Inversion throws.
    /// </summary>
    public Extent1d(double value)
    {
      _min = value;
      _max = value;
    }

    /// <summary>
    /// Constructs the extent.
    /// </summary>
    /// <param name="min">Minimum value</param>
    /// <param name="max">Maximum value</param>
    public Extent1d(double min, double max)
    {
      _min = min;
      _max = max;
      // Swapping keeps Min <= Max, so (5, 2) becomes [2, 5]. The Min/Max setters and
      // deserialization do not swap and can leave the extent invalid.
      if (_min > _max) 
      {
        double temp = _min;
        _min = _max;
        _max = temp;
      }
    }

    /// <summary>
    /// Constructs the extent.
    /// </summary>
    /// <param name="extent">Extent to copy the minimum and maximum values from</param>
    public Extent1d(IExtent1d extent)
    {
      // Values are copied as given with no swap, so an invalid source stays invalid.
      _min = extent.Min;
      _max = extent.Max;
    }

    /// <summary>
    /// The minimum value of the extent.
    /// </summary>
    public double Min
    {
      get { return _min; }
      set 
      { 
        _min = value; 
        RaiseNotifyPersistablePropertyChanged("Min"); 
      }
    }

    /// <summary>
    /// The maximum value of the extent.
    /// </summary>
    public double Max
    {
      get { return _max; }
      set 
      { 
        _max = value; 
        RaiseNotifyPersistablePropertyChanged("Max"); 
      }
    }

    /// <summary>
    /// Inflates the extent so that it contains the specified value.
    /// </summary>
    /// <param name="value">The specified value to include in the extent.</param>
    public void IncludeValue(double value)
    {
      // Starting from the default inverted extent, including 3 gives [3, 3] and then including 7
      // gives [3, 7].
      _min = System.Math.Min(_min, value);
      _max = System.Math.Max(_max, value);
      RaiseNotifyPersistableStateChanged();
    }

    /// <summary>
    /// Indicates whether the extent is a valid instance (Max >= Min)
    /// </summary>
    public bool IsValid
    {
      get { return _max >= _min; }
    }

    /// <summary>
    /// Indicates whether the extent contains the value.
    /// </summary>
    /// <param name="value">The value specified</param>
    /// <returns>True if value lies within the extent, otherwise false.</returns>
    public bool StrictlyContains(double value)
    {
      // Both bounds are inclusive with no tolerance, unlike ContainsValue. An invalid extent
      // contains nothing.
      return value <= _max && value >= _min;
    }

    /// <summary>
    /// Determines whether the value lies on the extent, within MathUtil.EffZero tolerance
    /// </summary>
    /// <param name="value"></param>
    /// <returns>true if the value lines within the extent range otherwise false</returns>
    public bool ContainsValue(double value)
    {
      // The tolerance widens both ends by EffZero, so a value just past Max by rounding error
      // still counts as inside.
      if (value - _max <= MathUtil.EffZero && value - _min >= -MathUtil.EffZero)
        return true;
      return false;
    }

    /// <summary>
    /// clamps the value to the extent
    /// </summary>
    public double ClampValue(double value)
    {
      if (value < _min)
      {
        return _min;
      }
      else if (value > _max)
      {
        return Max;
      }
      return value;
    }

    /// <summary>
    /// Determines whether this extent and the specified extent are disjoint (do not overlap to any degree)
    /// </summary>
    /// <param name="other">other extent to test</param>
    /// <returns>True if the extents are disjoint, false otherwise</returns>
    public bool AreDisjoint(IExtent1d other)
    {
      // Touching extents such as [0, 1] and [1, 2] are not disjoint, so their intersection is the
      // single value 1.
      if ((_max < other.Min) || (_min > other.Max))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Determines whether this extent is entirely contained by the other extent
    /// </summary>
    /// <param name="other">other extent to test</param>
    /// <returns>True if this extent is contained by the other extent, false otherwise</returns>
    public bool IsContainedBy(IExtent1d other)
    {
      if ((other.Max >= _max) && (other.Min <= _min))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Compute the union of the extent with the specified extent
    /// </summary>
    /// <param name="other">specified extent to perform the union with</param>
    /// <returns>union of this extent with the specified extent</returns>
    public IExtent1d Union(IExtent1d other)
    {
      return new Extent1d(System.Math.Min(_min, other.Min), System.Math.Max(_max, other.Max));
    }

    /// <summary>
    /// Compute the intersection of the extent with the specified extent
    /// </summary>
    /// <param name="other">specified extent to perform the intersection with</param>
    /// <returns>intersection of this extent with the specified extent</returns>
    public IExtent1d Intersection(IExtent1d other)
    {
      // The disjoint check runs before the result is built, so the swapping constructor can never
      // turn a gap into a reversed range.
      if (AreDisjoint(other))
      {
        throw new ArgumentException("Extents are disjoint.");
      }
      return new Extent1d(System.Math.Max(_min, other.Min), System.Math.Min(_max, other.Max));
    }

    /// <summary>
    /// Computes the span of the extent.
    /// </summary>
    public double Span
    {
      get
      {
        if (!IsValid)
        {
          throw new System.InvalidOperationException("Extent is invalid.");
        }
        return _max - _min;
      }
    }
   
    /// <summary>
    /// This maps a normalized value to the range. On [2, 6], 0.5 gives 4. Values outside 0..1
    /// extrapolate and are not clamped.
    /// </summary>
    public double Evaluate(double value)
    {
      if (false == IsValid)
      {
        throw new System.InvalidOperationException("Extent is invalid.");
      }
      // A zero span returns Min for any input.
      if (0 == Span)
      {
        return _min;
      }
      return _min + value * Span;
    }

    /// <summary>
    /// This is the inverse of Evaluate. On [2, 6], 4 gives 0.5. A near-zero span throws instead of
    /// dividing.
    /// </summary>
    public double Inversion(double value)
    {
      if (false == IsValid)
      {
        throw new System.InvalidOperationException("Extent is invalid.");
      }
      if (MathUtil.IsZero(Span))
      {
        throw new System.ArithmeticException("Span of extent is zero.");
      }
      return (value - _min) / Span;
    }

    /// <summary>
    /// Deserialize simple-type data members from the IFenleLioSimpleTypeReader object.
    /// </summary>
    /// <param name="reader">The IFenleLioSimpleTypeReader object implemented for a specific serialization API.</param>
    override public void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);

      double tempValue;
      // A key missing from the reader leaves the current bound unchanged.
      if (reader.ReadValue("min", out tempValue))
      {
        _min = tempValue;
      }
      if (reader.ReadValue("max", out tempValue))
      {
        _max = tempValue;
      }
    }

    /// <summary>
    /// Deserialize compound-type data members from the IFenleLioCompoundTypeReader object.
    /// </summary>
    /// <param name="reader">The IFenleLioCompoundTypeReader object implemented for a specific serialization API.</param>
    /// <remarks>
    /// <para>Calls the base class compound-type data member deserialization routine.</para>
    /// <para>This should never be called by a serialization aggregate.</para>
    /// </remarks>
    override public void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
    }

    /// <summary>
    /// Serialize simple-type data members to the IFenleLioSimpleTypeWriter object.
    /// </summary>
    /// <param name="writer">The IFenleLioSimpleTypeWriter object implemented for a specific serialization API.</param>	
    override public void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("min", _min);
      writer.WriteValue("max", _max);
    }

    /// <summary>
    /// Serialize compound-type data members to the IFenleLioCompoundTypeWriter object.
    /// </summary>
    /// <param name="writer">The IFenleLioCompoundTypeWriter object implemented for a specific serialization API.</param>
    /// <remarks>
    /// Calls the base class compound-type data member serialization routine.
    /// This should never be called by a serialization aggregate.
    /// </remarks>
    override public void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
    }
  }
}

using System;
using System.Linq;
using System.Collections.Generic;
using FenleLio.Framework;
using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Math
{
  /// <summary>
  /// A KnotVector is a collection of Knots.
  /// </summary>
  public class KnotVector : PersistableBase, IEnumerable<Knot>
  {
    private List<Knot> _knots;
    private int _degree;
    private bool _isNormalized;
    /// <summary>
    /// Type, the knot list and the Greville abscissae are derived from _knots and are rebuilt after
    /// every change to _knots.
    /// </summary>
    [NoAutoInitialize]
    [Ignore]
    private KnotVectorType _knotVectorType;
    [NoAutoInitialize]
    [Ignore]
    private IList<double> _grevilleAbscissae;
    [NoAutoInitialize]
    [Ignore]
    private IList<double> _knotList;

    #region Constructors
    /// <summary>
    /// Constructs a Bezier-type (i.e. non-rational) 
    /// of the specified degree with Greville Abscissa between 0 and 1, and 
    /// creates associated internal collections.
    /// </summary>
    public KnotVector()
    {
      // The default is a degree-1 Bezier knot vector: knots 0 and 1, each with multiplicity 2.
      _isNormalized = true;
      _knotVectorType = KnotVectorType.OpenUniform;
      _degree = 1;
      _knots = new List<Knot>();
      CreateBezierKnots();
    }

    public KnotVector(KnotVector other)
    {
      _degree = other._degree;
      _isNormalized = other._isNormalized;
      _knotVectorType = other._knotVectorType;
      _knots = new List<Knot>();
      foreach (Knot knot in other._knots)
      {
        _knots.Add(new Knot(knot));
      }
      // The knot list must be rebuilt before the abscissae, because ComputeGrevilleAbscissae reads
      // _knotList.
      _knotList = CreateKnotList();
      _grevilleAbscissae = ComputeGrevilleAbscissae();
    }

    /// <summary>
    /// Constructs a Bezier-type (i.e. non-rational) 
    /// of the specified degree with Greville Abscissa between 0 and 1, and 
    /// creates associated internal collections.
    /// </summary>
    /// <param name="degree">Degree of the basis function associated with the knot vector.</param>
    public KnotVector(int degree)
    {
      // Degree 0 is accepted here, but ComputeGrevilleAbscissae then divides by zero and yields
      // NaN.
      if ( degree < 0 )
      {
        throw new ArgumentException("Basis degree must be 0 or greater.");
      }

      _isNormalized = true;
      _knotVectorType = KnotVectorType.OpenUniform;
      _degree = degree;
      _knots = new List<Knot>();
      CreateBezierKnots();
    }

    /// <summary>
    /// Constructs an open, uniform knot vector to understand the specified basis degree and control point count, and 
    /// creates associated internal collections.
    /// </summary>
    /// <param name="degree">Degree of the basis function associated with the knot vector.</param>
    /// <param name="controlPointCount">Number of control points.</param>
    public KnotVector(int degree, int controlPointCount)
    {
      if ( degree < 0 )
      {
        throw new ArgumentException("Basis degree must be 0 or greater.");
      }
      if ( degree >= controlPointCount )
      {
        throw new ArgumentException("Basis degree must less than the control point count.");
      }

      _isNormalized = true;
      _knotVectorType = KnotVectorType.OpenUniform;
      _degree = degree;
      _knots = new List<Knot>();
      CreateUniformOpenKnotVector(degree, controlPointCount);
    }

    /// <summary>
    /// Constructs an knot vector of the specified type to understand the specified basis degree and control point count, and 
    /// creates associated internal collections.
    /// </summary>
    /// <param name="degree">Degree of the basis function associated with the knot vector.</param>
    /// <param name="controlPointCount">Number of control points.</param>
    /// <param name="type">Knot Vector type to create.</param>
    public KnotVector(int degree, int controlPointCount, KnotVectorType type)
    {
      if( degree < 0 )
      {
        throw new ArgumentException("Basis degree must be 0 or greater.");
      }
      if ( degree >= controlPointCount )
      {
        throw new ArgumentException("Basis degree must less than the control point count.");
      }

      _isNormalized = true;
      _knotVectorType = type;
      _degree = degree;
      _knots = new List<Knot>();
      switch (type)
      {
        case KnotVectorType.OpenUniform:
        case KnotVectorType.OpenNonuniform:
        // The default case shares the open-uniform branch, so OpenNonuniform and unknown values
        // also build uniform knots.
        default:
          CreateUniformOpenKnotVector(degree, controlPointCount);
          break;
        case KnotVectorType.Periodic:
          CreatePeriodicKnotVector(degree, controlPointCount);
          break;
      }
    }

    /// <summary>
    /// Constructs an knot vector of the specified type to understand the specified basis degree and control point count, and 
    /// creates associated internal collections.
    /// </summary>
    /// <param name="degree">Degree of the basis function associated with the knot vector.</param>
    /// <param name="controlPointCount">Number of control points.</param>
    /// <param name="type">Knot Vector type to create.</param>
    /// <param name="isNormalized">Flag indicating whether or not the knot vector is normalized (0.0 to 1.0).</param>
    public KnotVector(int degree, int controlPointCount, KnotVectorType type, bool isNormalized)
    {
      if(degree < 0)
      {
        throw new ArgumentException("Basis degree must be 0 or greater.");
      }
      if ( degree >= controlPointCount )
      {
        throw new ArgumentException("Basis degree must less than the control point count.");
      }

      _isNormalized = isNormalized;
      _knotVectorType = type;
      _degree = degree;
      _knots = new List<Knot>();
      switch (type)
      {
        case KnotVectorType.OpenUniform:
        case KnotVectorType.OpenNonuniform:
        default:
          CreateUniformOpenKnotVector(degree, controlPointCount);
          break;
        case KnotVectorType.Periodic:
          CreatePeriodicKnotVector(degree, controlPointCount);
          break;
      }
    }

    /// <summary>
    /// Constructs a non-uniform knot vector to understand the specified basis degree and control point count, and 
    /// creates associated internal collections.
    /// </summary>
    /// <param name="degree">Degree of the basis function associated with the knot vector.</param>
    /// <param name="parametricValues">Parametric values associated with basis collocation points.</param>
    public KnotVector(int degree, IList<double> parametricValues)
    {
      if ( degree < 0 )
      {
        throw new ArgumentException("Basis degree must be 0 or greater.");
      }

      // Every parametric value is counted as one knot, so the count includes repeats.
      int controlPointCount = parametricValues.Count - (degree + 1);
      if ( degree >= controlPointCount ) 
      {
        throw new ArgumentException("Basis degree must be less than the number of parametric values minus the order.");
      }

      _knots = new List<Knot>();
      _degree = degree;
      CreateKnotVector(parametricValues);
    }

    /// <summary>
    /// Constructs a non-uniform knot vector to understand the specified basis degree and control point count using a list of knots, and 
    /// creates associated internal collections.
    /// </summary>
    /// <param name="degree">Degree of the basis function associated with the knot vector.</param>
    /// <param name="knots">IList of knots from which to build the knot vector.</param>
    public KnotVector(int degree, IList<Knot> knots)
    {
      int totalKnotCount = 0;
      if (degree < 0)
      {
        throw new ArgumentException("Basis degree must be 0 or greater.");
      }

      List<Knot> internalKnots = new List<Knot>();
      Knot? lastKnot = null;
      foreach (Knot knot in knots)
      {
        if (lastKnot.HasValue)
        {
          // Knot values must strictly increase; repeats must be expressed through Multiplicity.
          if (knot.Value <= lastKnot.Value.Value)
          {
            throw new ArgumentException("Parametric values must monotonically increase");
          }
        }
        totalKnotCount += knot.Multiplicity;
        internalKnots.Add(new Knot(knot));
        lastKnot = knot;
      }

      int controlPointCount = totalKnotCount - (degree + 1);
      if (degree >= controlPointCount)
      {
        throw new ArgumentException("Basis degree must be less than the number of parametric values minus the order.");
      }

      _degree = degree;
      _knots = internalKnots;
      // The type check must run before CreateKnotList and the normalization check, and it reads
      // _degree, so _degree is assigned first.
      DetermineKnotVectorType();
      DetermineNormalized();
      _knotList = CreateKnotList();
      _grevilleAbscissae = ComputeGrevilleAbscissae();
    }
    #endregion

    #region Knot Formulation Methods
    /// <summary>
    /// Aligns _knots/_knotsList to the distribution that has the greatest
    /// affinity for the data.
    /// </summary>
    /// <param name="hasLeftDerivative">Whether or not left side has a derivative.</param>
    /// <param name="hasRightDerivative">Whether or not right side has a derivative.</param>
    /// <param name="parametricValues">List of parametric values that correspond to collocation points.</param>
    internal void Align(bool hasLeftDerivative, bool hasRightDerivative, IList<double> parametricValues)
    {
      if ( null == parametricValues )
      {
        throw new ArgumentNullException("The list parametricValues cannot be null");
      }
      /// <remarks>
      /// The principle applied is as follows: Control points are 
      /// averages of collocation points,or single (first and last) points for
      /// derivatives at the endpoints. Collocation points in the interior 
      /// can only be contained in one pair of knots. Exterior points 
      /// can be in multiple pairs of knots, but
      /// will always be single collocation points.
      /// </remarks>
      double first_collocation_pt = parametricValues[0];
      double last_collocation_pt = parametricValues[parametricValues.Count - 1];
      if ( last_collocation_pt <= first_collocation_pt )
      {
        throw new ArgumentException("Parametric values must monotonically increase");
      }
      List<double> knots = new List<double>();
      int i;
      int coldex_start = 1;
      // Without end derivatives, this gives Count - degree - 1 interior knots. Each end derivative
      // adds one more.
      int coldex_end = parametricValues.Count - _degree;
      if ( hasLeftDerivative )
      {
        coldex_start--;
      }
      if ( hasRightDerivative )
      {
        coldex_end++;
      }
      for ( i = 0; i < _degree + 1; i++ ) 
      {
        knots.Add(first_collocation_pt);
      }
      for ( i = coldex_start; i < coldex_end; i++ )
      {
        double sum = 0.0;
        // Each interior knot is the average of degree consecutive parameters. With degree 2 and
        // parameters 0, 1, 3, 4, the knots are 0, 0, 0, 2, 4, 4, 4.
        for ( int j = 0; j < _degree; j++ )
        {
          sum += parametricValues[i + j];
        }
        knots.Add(sum / _degree);
      }
      for ( i = 0; i < _degree + 1; i++ ) 
      {
        knots.Add(last_collocation_pt);
      }
      _knots.Clear();
      double current_value = knots[0];
      int current_multiplicity = 1;
      for ( i = 1; i < knots.Count; i++ )
      {
        // Equal values merge into one Knot with a higher multiplicity. Exact comparison is used
        // here, with no tolerance.
        if ( current_value == knots[i] )
        {
          current_multiplicity++;
        }
        else
        {
          _knots.Add(new Knot(current_value, current_multiplicity));
          current_value = knots[i];
          current_multiplicity = 1;
        }
      }
      _knots.Add(new Knot(current_value, current_multiplicity));
      _knotList = CreateKnotList();
      _grevilleAbscissae = ComputeGrevilleAbscissae();
      // This is always false after Align, even when the ends are 0 and 1.
      _isNormalized = false;
    }
    #endregion

    #region Internal Properties Accessors
    public int Degree
    {
      get
      {
        return _degree;
      }
    }

    public int Spans
    {
      get
      {
        return _knots.Count - 1;
      }
    }

    public double Range
    {
      get
      {
        // The domain lower bound is [0,degree-1]
        // The domain upper bound is [exclusive] [0, N-1-degree]
        IList<double> kList = CreateKnotList();
        int domainLower = _degree;
        int domainUpper = kList.Count - 1 - _degree;
        return (kList[domainUpper] - kList[domainLower]);
      }
    }

    public Extent1d Extent
    {
      get
      {
        // The extent runs from the first to the last Greville abscissa, which is not always the
        // same as Range.
        return new Extent1d(_grevilleAbscissae[0], _grevilleAbscissae[_grevilleAbscissae.Count-1]);
      }
    }

    public bool IsNormalized
    {
      get
      {
        return _isNormalized;
      }
    }

    public KnotVectorType Type
    {
      get
      {
        return _knotVectorType;
      }
    }
    #endregion

    #region Knot Vector Building
    /// <summary>
    /// This populates the instance collection with collocation point knots for a Bezier-type knot vector.
    /// </summary>
    private void CreateBezierKnots()
    {
      _knots.Clear();
      _knots.Add(new Knot(0.0, _degree + 1));
      _knots.Add(new Knot(1.0, _degree + 1));

      _knotList = CreateKnotList();
      _grevilleAbscissae = ComputeGrevilleAbscissae();
    }

    /// <summary>
    /// This populates the instance collection with collocation point knots for an open, uniform knot vector.
    /// </summary>
    private void CreateUniformOpenKnotVector(int degree, int controlPointCount)
    {
      int knotMultiplicity = degree + 1;
      // For degree 2 and 5 control points, this gives 3 segments and knots 0(x3), 1/3, 2/3, 1(x3).
      // Without normalization the ends are 0 and 3.
      int controlPointMultiplicityAdjustment = controlPointCount - degree;
      double knotValue = 0;

      _knots.Clear();
      _knots.Add(new Knot(knotValue, knotMultiplicity));
      for (int i = 1; i < controlPointMultiplicityAdjustment; i++)
      {
        knotValue = (double)i / (_isNormalized ? (double)controlPointMultiplicityAdjustment : 1.0);
        _knots.Add(new Knot(knotValue, 1));
      }
      knotValue = _isNormalized ? 1.0 : (double)controlPointMultiplicityAdjustment;
      _knots.Add(new Knot(knotValue, knotMultiplicity));
      _knotList = CreateKnotList();
      _grevilleAbscissae = ComputeGrevilleAbscissae();
    }

    /// <summary>
    /// This populates the instance collection with collocation point knots for a periodic knot vector.
    /// </summary>
    private void CreatePeriodicKnotVector(int degree, int controlPointCount)
    {
      _knots.Clear();
      int cpOffset = controlPointCount - degree;
      // There are controlPointCount + degree + 1 simple knots starting at -degree, so the list
      // extends past both ends of the domain.
      for (int i = -degree; i <= controlPointCount; i++)
      {
        double val = (double)i / (double)(_isNormalized ? cpOffset : 1);
        _knots.Add(new Knot(val, 1));
      }
      _knotList = CreateKnotList();
      _grevilleAbscissae = ComputeGrevilleAbscissae();
    }

    /// <summary>
    /// This populates the instance collection with collocation point knots based on a list of parameteric values.
    /// </summary>
    private void CreateKnotVector(IList<double> parametricValues)
    {
      if( null == parametricValues )
      {
        throw new ArgumentNullException("The list parametricValues cannot be null");
      }
      _knots.Clear();
      int mult = 1;
      // Do not fall below EffZero replacement
      double last_value = parametricValues[0];
      for ( int i = 1; i < parametricValues.Count; i++ )
      {
        double current_value = parametricValues[i];
        // Neighbors within EffZero merge into a multiplicity. The stored value is the first one in
        // the run.
        if (MathUtil.IsZero(current_value - last_value))
        {
          mult++;
        }
        else
        {
          if (current_value - last_value < MathUtil.EffZero)
          {
            throw new ArgumentException("Parametric values must monotonically increase");
          }
          _knots.Add(new Knot(last_value, mult));
          mult = 1;
          last_value = current_value;
        }

        // The last run is added once the loop reaches the final element. With a single parametric
        // value the loop never runs and _knots stays empty.
        if( i == parametricValues.Count-1 )
        {
          _knots.Add( new Knot( current_value, mult ) );
        }
      }
      DetermineKnotVectorType();
      DetermineNormalized();
      _knotList = CreateKnotList();
      _grevilleAbscissae = ComputeGrevilleAbscissae();
    }

    /// <summary>
    /// This determines the type of knot vector (Open, Uniform || OpenUniform) or (Open, NonUniform) or Periodic
    /// </summary>
    private void DetermineKnotVectorType()
    {
      int requiredLeadingKnotMultiplity = _degree + 1;
      // Any vector without full end multiplicity is classed as Periodic.
      if (_knots[0].Multiplicity != requiredLeadingKnotMultiplity || _knots[_knots.Count - 1].Multiplicity != requiredLeadingKnotMultiplity)
      {
        _knotVectorType = KnotVectorType.Periodic;
      }
      else
      {
        _knotVectorType = KnotVectorType.OpenUniform;
        double increment = _knots[1].Value - _knots[0].Value;
        for (int i = 0; _knots.Count - 1 != i; i++)
        {
          // OpenUniform requires simple interior knots and equal spacing between consecutive
          // distinct knot values.
          if ((i != 0 && _knots[i].Multiplicity != 1) || MathUtil.IsNotZero(_knots[i + 1].Value - _knots[i].Value - increment))
          {
            _knotVectorType = KnotVectorType.OpenNonuniform;
            break;
          }
        }
      }
    }

    /// <summary>
    /// This determines whether a knot vector uses a normalized range (i.e. [0,1]).
    /// </summary>
    private void DetermineNormalized()
    {
      if (MathUtil.IsZero(_knots[0].Value) && MathUtil.IsZero(_knots[_knots.Count - 1].Value - 1.0))
      {
        _isNormalized = true;
      }
      else
      {
        _isNormalized = false;
      }
    }

    #endregion

    /// <summary>
    /// Returns an IList<double> of Knot Parameters indexable by Span.
    /// The IList should not be modified.
    /// Each double may have a duplicate ( i.e. a multiple ).
    /// </summary>
    /// <returns></returns>
    public IList<double> CreateKnotList()
    {
      List<double> knot_list = new List<double>();
      foreach(Knot k in _knots)
      {
        for(int i=0;i<k.Multiplicity;i++)
        {
          knot_list.Add(k.Value);
        }
      }
      return knot_list;
    }

    /// <summary>
    /// FindSpan uses the knot list to find the span index such that
    /// KnotList[span] &lt;= u &lt; KnotList[span+1], limited to the valid span range.
    /// </summary>
    /// <param name="u">Parametric value to locate.</param>
    /// <returns>Index of KnotVector span [indexable by _degree] containing u.</returns>
    public int FindSpan(double u)
    {
      return FindSpan(u, true);
    }

    public int FindSpan(double u, bool fromRight)
    {
      // The scan starts at index degree + 1 and stops at ControlPointCount, so the result always
      // falls in [degree, ControlPointCount - 1]. Values past the last knot land in the last span.
      int occurence_of_u = _degree + 1;
      for (; occurence_of_u < ControlPointCount; occurence_of_u++)
      {
        if (u < _knotList[occurence_of_u])
        {
          break;
        }
      }
      occurence_of_u--;
      // With fromRight false, a u exactly on an interior knot uses the span to its left, so
      // evaluation at a knot can take the left-hand limit.
      if (fromRight == false && u == _knotList[occurence_of_u] && occurence_of_u > _degree && occurence_of_u < ControlPointCount)
      {
        occurence_of_u--;
      }
      return occurence_of_u;
    }

    public double GrevilleAbscissa(int index)
    {
      if (index < 0 || index >= _grevilleAbscissae.Count)
      {
        throw new ArgumentOutOfRangeException("Specified u is outside the value range of knot values");
      }

      return _grevilleAbscissae[index];
    }

    public IList<double> GrevilleAbscissa()
    {
      // A copy is returned so callers cannot change the cached abscissae.
      return new List<double>(_grevilleAbscissae);
    }


    /// <summary>
    /// Computes the number of knot intervals.  The number of spans equals the number of
    /// intervals minus one.
    /// </summary>
    public int KnotListCount
    {
      get
      {
        return _knotList.Count;
      }
    }

    public int ControlPointCount
    {
      get
      {
        return _knotList.Count - _degree - 1;
      }
    }

    /// <summary>
    /// Computes the Greville abscissae (average knot value) at the ith knot
    /// (where i=0...n-1, 'n' being the number of control points)
    /// </summary>
    public IList<double> ComputeGrevilleAbscissae()
    {
      List<double> abscissae = new List<double>();
      /// <remarks>
      /// Clamp to control point count when computing abscissae.
      /// </remarks>
      int cp_count = ControlPointCount;
      for ( int i = 0; i < cp_count; i++ )
      {
        /// <remarks>
        /// Clamp the degree so don't sum knots that don't correspond to
        /// this control point.  Thisis when index exceeds control point count.
        /// </remarks>
        double mySum = 0.0;
        // Abscissa i is the mean of knots i+1 through i+degree. For 0,0,0,0.5,1,1,1 with degree 2
        // the abscissae are 0, 0.25, 0.75, 1.
        for ( int j = i + _degree; j > i; j-- )
        {
          mySum += _knotList[j];
        }
        abscissae.Add(mySum / _degree);
      }
      return abscissae;
    }

    public void ReverseOrder()
    {
      var knots = this.CreateKnotList();
      var first = knots[0];
      var last = knots[knots.Count - 1];
      var newKnots = new List<double>(knots.Count);
      for (int i = knots.Count - 1; i >= 0; i--)
      {
        // Each knot is mirrored about the midpoint of the first and last knots, keeping the same
        // end values and reversing the spacing.
        newKnots.Add(first + (last - knots[i]));
      }

      this.CreateKnotVector(newKnots);
      RaiseNotifyPersistableStateChanged();
    }

    public Knot this[int index]
    {
      get { return _knots[index]; }
    }

    public IEnumerator<Knot> GetEnumerator()
    {
      return _knots.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    public enum KnotVectorType
    {
      OpenUniform = 0,
      OpenNonuniform,
      Periodic,
      /// <summary>
      /// Another name for OpenUniform: end knots repeated degree + 1 times.
      /// </summary>
      Clamped = OpenUniform,
      /// <summary>
      /// Another name for OpenUniform: the curve interpolates its end points.
      /// </summary>
      Interpolatory = OpenUniform,

      /// <summary>
      /// Another name for OpenUniform, as part 003's callers spell it.
      /// </summary>
      Uniform = OpenUniform
    }

    /// <summary>
    /// Deserialize simple-type data members from the IFenleLioSimpleTypeReader object.
    /// </summary>
    /// <param name="reader">The IFenleLioSimpleTypeReader object implemented for a specific serialization API.</param>
    override public void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);

      // The degree is read first because ComputeGrevilleAbscissae at the end depends on it.
      reader.ReadValue("degree", out _degree);
      string knots;
      if (reader.ReadValue("knots", out knots))
      {
        string[] values = knots.Split(reader.ListDelimeterArray, StringSplitOptions.RemoveEmptyEntries);
        // The stored form is a flat list of alternating value and multiplicity, so the number of
        // items must be even.
        if( values.Length % 2 != 0 )
        {
          throw new Exception("KnotVector.Deserialize: knot vector is invalid");
        }
        _knots.Clear();
        double v = 0; int c = 0;
        for( int i = 0; i < values.Length; i+=2 )
        {
          // v and c are carried across iterations, so a token that fails to parse reuses the
          // previous value.
          RoundTrip.TryParseRoundTrip(values[i], ref v);
          RoundTrip.TryParseRoundTrip(values[i + 1], ref c);
          _knots.Add(new Knot(v, c));
        }
        DetermineKnotVectorType();
        DetermineNormalized();
        _knotList = CreateKnotList();
        _grevilleAbscissae = ComputeGrevilleAbscissae();
      }
    }

    /// <summary>
    /// Serialize simple-type data members to the IFenleLioSimpleTypeWriter object.
    /// </summary>
    /// <param name="writer">The IFenleLioSimpleTypeWriter object implemented for a specific serialization API.</param>	
    /// <remarks>
    /// Called by subclass serialization routines to perform specific serialization for this aggregate level.
    /// </remarks>
    override public void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("degree", _degree);
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      foreach (var knot in _knots)
      {
        // Each pair is followed by a delimiter; the trailing one is trimmed below and dropped as
        // an empty entry on load.
        sb.Append(string.Format("{0}{2}{1}{2}", knot.Value.ToRoundTripString(), knot.Multiplicity.ToRoundTripString(), writer.ListDelimeter));
      }

      writer.WriteValue("knots", sb.ToString().Trim(writer.ListDelimeterArray));
    }
  }
}

/*
 * Wraps another constraint and scales its output by a smooth factor that rises from 0 to 1 over
 * the first RampTime time units, leaving the output unchanged afterwards. The factor comes from a
 * one-parameter B-spline built by CreateBsplineRamp for the chosen degree and evaluated at time
 * divided by RampTime. Evaluate first asks the inner constraint for displacement, velocity and
 * acceleration, then corrects the derivatives for the scaling. The spline is not serialized:
 * PostDeserialize rebuilds it from the stored degree, and the RampDegree setter rebuilds it on
 * every change.
 */
using System;
using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
  public class ConstraintRampDecorator : ConstraintWrapper
  {
    #region Constructor(s)
    /// <summary>
    /// Required for serialization/deserialization
    /// </summary>
    public ConstraintRampDecorator() : base() { }

    /// <summary>
    /// rampTime uses the same time units as the time passed to Evaluate; the default of 60 ramps
    /// over the first 60 units.
    /// </summary>
    public ConstraintRampDecorator(IConstraint innerConstraint,
                                   double rampTime = 60.0, 
                                   int rampDegree = 3,
                                   bool hasZeroDisplacementOffset = true) : base(innerConstraint)
    {
      _rampTime = rampTime;
      _rampDegree = rampDegree;
      _bsplineRamp = CreateBsplineRamp(rampDegree);
      _hasZeroDisplacementOffset = hasZeroDisplacementOffset;
    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Creates a B-Spline that has C1 continuity up to the ramp
    /// times and zero constraint value reaching the innerConstraint value at the end
    /// of the ramp time.
    /// </summary>
    FenleLio.Math.BSpline1p<FenleLio.Math.ValueControlPoint> CreateBsplineRamp(int rampDegree)
    {
      KnotVector kv;
      IList<ValueControlPoint> cp;
      // Control points run from 0 to 1, so the ramp starts at zero scale and ends at full scale.
      // Degrees 2 and 3 share four control points, and degrees 4 and 5 share six. Any degree
      // outside 1 to 5 falls back to the linear degree-1 ramp.
      switch (rampDegree)
      {
        case 1:
          kv = new KnotVector(1, 2);
          cp = new ValueControlPoint[] { new ValueControlPoint(0.0),
                                          new ValueControlPoint(1.0) };
          break;
        case 2:
          kv = new KnotVector(2, 4);
          cp = new ValueControlPoint[] {  new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                                          new ValueControlPoint(1.0), new ValueControlPoint(1.0) };
          break;
        case 3:
          kv = new KnotVector(3, 4);
          cp = new ValueControlPoint[] {  new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                                          new ValueControlPoint(1.0), new ValueControlPoint(1.0) };
          break;
        case 4:
          kv = new KnotVector(4, 6);
          cp = new ValueControlPoint[] {  new ValueControlPoint(0.0), new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                                          new ValueControlPoint(1.0), new ValueControlPoint(1.0), new ValueControlPoint(1.0) };
          break;
        case 5:
          kv = new KnotVector(5, 6);
          cp = new ValueControlPoint[] {  new ValueControlPoint(0.0), new ValueControlPoint(0.0), new ValueControlPoint(0.0),
                                          new ValueControlPoint(1.0), new ValueControlPoint(1.0), new ValueControlPoint(1.0) };
          break;
        default:
          kv = new KnotVector(1, 2);
          cp = new ValueControlPoint[] {  new ValueControlPoint(0.0),
                                          new ValueControlPoint(1.0) };
          break;
      }
      return new BSpline1p<ValueControlPoint>(kv, cp);
    }
    #endregion

    #region Public properties
    /// <summary>
    /// Gets and sets the ramp time.
    /// </summary>
    public double RampTime
    {
      get { return _rampTime; }
      set
      {
        // The spline works in normalized time, so a new ramp length needs no rebuild.
        _rampTime = value;
        RaiseNotifyPersistablePropertyChanged("RampTime");
      }
    }

    /// <summary>
    /// Gets and sets the ramp degree up to which C1 continuity is required.
    /// </summary>
    public int RampDegree
    {
      get { return _rampDegree; }
      set
      {
        _rampDegree = value;
        // Rebuilding here keeps the spline in step with the stored degree.
        _bsplineRamp = CreateBsplineRamp(value);
        RaiseNotifyPersistablePropertyChanged("RampDegree");
      }
    }

    /// <summary>
    /// Gets and sets whether the prescribed value is ramped to reach exactly the value 
    /// at the end of the ramp-time.
    /// </summary>
    public bool HasZeroDisplacementOffset
    {
      get { return _hasZeroDisplacementOffset; }
      set
      {
        _hasZeroDisplacementOffset = value;
        RaiseNotifyPersistablePropertyChanged("HasZeroDisplacementOffset");
      }
    }
    #endregion

    #region Public methods
    public double GetRampScale(double time)
    {
      // Time is normalized by the ramp length. With RampTime 60, time 30 gives t = 0.5 and a
      // spline value, while time 90 (t = 1.5) or any negative time gives 1. A RampTime of zero
      // makes t infinite or NaN, which fails the range test and also gives 1.
      double t = time / _rampTime;
      double val = 1.0d;
      if (t >= 0.0 && t < 1.0)
      {
        val = _bsplineRamp.Evaluate(t, true).Value;
      }
      return val;
    }

    public override double Evaluate(double time, out double velocity, out double acceleration)
    {
      // Evaluate the true function
      double displacement = base.Evaluate(time, out velocity, out acceleration);

      double t = time / _rampTime;
      double scale = 1.0;
      ValueControlPoint[] cp;
      if (t >= 0.0 && t < 1.0)
      {

        // This overload also fills cp, which the derivative corrections below index into.
        scale = _bsplineRamp.Evaluate(t, out cp, true).Value;


        if (this._hasZeroDisplacementOffset) 
        {
          // These terms follow the product rule for displacement times scale. cp[1] and cp[2] act
          // as the ramp's derivatives in normalized time, so they are divided by _rampTime and its
          // square to convert them to real time. The second-derivative term is dropped when cp has
          // two entries or fewer.
          acceleration = acceleration * scale
                           + 2.0d * velocity * cp[1].Value / _rampTime
                           + ((cp.Length > 2) ? displacement * cp[2].Value / (_rampTime * _rampTime) : 0.0d);
          velocity = velocity * scale + displacement * cp[1].Value / _rampTime;
        } 
        else 
        {
          // In this mode the velocity is only scaled, and the acceleration gains a single cross
          // term with the first ramp derivative.
          acceleration = acceleration * scale
                           + velocity * cp[1].Value / _rampTime;
          velocity = velocity * scale;
        }
      }

      // Displacement is scaled in both modes, and it is scaled by 1 outside the ramp window.
      return displacement * scale;
    }

    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("rampTime", _rampTime);
      writer.WriteValue("rampDegree", _rampDegree);
      writer.WriteValue("hasZeroDisplacementOffset", _hasZeroDisplacementOffset);
    }

    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      base.DeserializeSimpleTypeMembers(reader);
      // The spline depends on the _rampDegree read here and is rebuilt in PostDeserialize, which
      // has to run before Evaluate or GetRampScale.
      reader.ReadValue("rampTime", out _rampTime);
      reader.ReadValue("rampDegree", out _rampDegree);
      reader.ReadValue("hasZeroDisplacementOffset", out _hasZeroDisplacementOffset);
    }

    [NoPrePostDeserialize()]
    public override void PostDeserialize()
    {
      base.PostDeserialize();
      _bsplineRamp = CreateBsplineRamp(_rampDegree);
    }

    #endregion

    #region Protected fields
    /// <summary>
    /// The spline is not auto-initialized, so the parameterless constructor leaves it null until
    /// PostDeserialize runs.
    /// </summary>
    [NoAutoInitialize()]
    BSpline1p<ValueControlPoint> _bsplineRamp;
    double _rampTime;
    bool _hasZeroDisplacementOffset;
    int _rampDegree;
    #endregion
  }
}

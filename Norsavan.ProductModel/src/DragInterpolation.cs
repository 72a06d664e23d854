using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Models composite, double precision, IEEE 754 compliant Forces, Coefficients which is piecewise continuous for some velocity independent key.
    /// </summary>
    /// <remarks>
    /// Allows the user to (de)serialize interpolation drag data relative to a user-defined velocity key.
    /// </remarks>
    public class DragInterpolation : PersistableBase, IDictionary<double, ForceCoefficientPair>
    {
        /// <summary>
        /// The sorted dictionary keeps speeds ascending, which the splines and the use of Keys.Last
        /// as the top speed rely on.
        /// </summary>
        private SortedDictionary<double, ForceCoefficientPair> _dragAtSpeed;
        /// <summary>
        /// Set on every edit so the splines are rebuilt only when a query comes after a change.
        /// </summary>
        private bool _dataChanged;
        private BSpline1p<ValueControlPoint> _drag;
        private BSpline1p<ValueControlPoint> _coefficients;
        private BSpline1p<ValueControlPoint> _speeds;
        private int _splineDegree = -1;

        public DragInterpolation()
        {
            _dragAtSpeed = new SortedDictionary<double, ForceCoefficientPair>();
            _dataChanged = false;
            _drag = null;
            _coefficients = null;
            _speeds = null;
        }

        public DragInterpolation(Dictionary<double, ForceCoefficientPair> dragAtSpeed)
        {
            _dragAtSpeed = new SortedDictionary<double, ForceCoefficientPair>();
            foreach (KeyValuePair<double, ForceCoefficientPair> pair in dragAtSpeed)
            {
                // Goes through Add, so a duplicate key throws.
                this.Add(pair);
            }
            _dataChanged = true;
        }

        /// <summary>
        /// Initializes the underlying splines for drag and drag coefficient according to the underlying  map.
        /// </summary>
        /// <param name="degree">degree of the spline</param>
        private void LazyUpdateSplines(int degree)
        {
            // The splines are rebuilt when the data changes or a query asks for a different
            // degree than the one they were built with.
            if (_dataChanged == true || degree != _splineDegree)
            {
                // A degree-p spline needs at least p+1 points. For example, cubic (3) needs 4
                // speeds, and with fewer every query returns 0.
                if (_dragAtSpeed.Count < degree + 1) // Not enough data to initialize splines
                {
                    _drag = null;
                    _coefficients = null;
                    _speeds = null;
                }
                else
                {
                    _drag = BuildForceBSpline(degree);
                    _coefficients = BuildCoefficientBSpline(degree);
                    _speeds = BuildSpeedBSpline(degree);
                }
                _splineDegree = degree;
                _dataChanged = false;
            }
        }

        /// <summary>
        /// Returns interpolation force of the enclosing DragComponent.
        /// by computing spline in terms of velocity where the independent key is velocity.
        /// </summary>
        /// <param name="degree">degree of the interpolation</param>
        /// <param name="velocity">velocity for which to compute the force</param>
        /// <remarks>
        /// It is the callers responsibility to determine whether this is within the data range using the enclosing DragComponent. 
        /// </remarks>
        /// <returns></returns>
        public double InterpolateDrag(int degree, double velocity)
        {
            double force = 0.0;

            // Lazy initialize our splines
            LazyUpdateSplines(degree);

            if (_drag != null)
            {
                // The spline is evaluated at |velocity| and the sign is put back afterwards, so
                // the force is odd in velocity. For example, -3 gives minus the force at 3.
                ValueControlPoint v = _drag.Evaluate(Math.Abs(velocity), true);
                if (v != null) force = v.Value;
            }
            // Math.Sign(0) is 0, so zero velocity always gives zero force.
            return force * Math.Sign(velocity);   
        }

        /// <summary>
        /// Returns linearly extrapolated interpolation force of the enclosing DragComponent.
        /// by computing a tangent spline to the B-Spline in terms of velocity where the independent key is velocity.
        /// </summary>
        /// <param name="degree">degree of the interpolation</param>
        /// <param name="velocity">velocity for which to compute the force</param>
        /// <remarks>
        /// It is the callers responsibility to determine whether this is within the data range using the enclosing DragComponent. 
        /// </remarks>
        /// <returns></returns>
        public double ExtrapolateDragLinearly(int degree, double velocity)
        {
            double force = 0.0;

            // Lazy initialize our splines
            LazyUpdateSplines(degree);

            if (_drag != null)
            {
                ValueControlPoint[]? tangent;
                // The highest stored speed is the last key because the dictionary is sorted.
                double lastkey = _dragAtSpeed.Keys.Last<double>();
                ValueControlPoint v = _drag.Evaluate(Math.Abs(lastkey), out tangent, true);
                // tangent[1] is taken as the first derivative at the last key. The line is F(v) =
                // F(vmax) + slope*(v - vmax). For example, 100 + 5*(12-10) = 110.
                double slope = tangent[1].Value;
                // The distance is taken from |velocity| and the result is multiplied by Sign
                // afterwards, so a negative velocity mirrors the positive case.
                double deltaspeed = Math.Abs(velocity) - lastkey;
                force = v.Value + (slope * deltaspeed);
            }
            return force * Math.Sign(velocity);
        }
        /// <summary>
        /// Returns interpolated drag coefficient of the enclosing DragComponent.
        /// by computing spline in terms of velocity where the independent key is velocity.
        /// </summary>
        /// <param name="degree">degree of the interpolation</param>
        /// <param name="velocity">velocity for which to compute the force</param>
        /// <remarks>
        /// It is the callers responsibility to determine whether this is within the data range using the enclosing DragComponent. 
        /// </remarks>
        /// <returns></returns>
        public double InterpolateDragCoefficient(int degree, double velocity)
        {
            double coefficient = 0.0;

            // Lazy initialize our splines
            LazyUpdateSplines(degree);

            if (_coefficients != null)
            {
                ValueControlPoint v = _coefficients.Evaluate(Math.Abs(velocity), true);
                if (v != null) coefficient = v.Value;
            }
            return coefficient * Math.Sign(velocity);
        }

        /// <summary>
        /// Returns linearly extrapolated interpolation drag coefficient of the enclosing DragComponent.
        /// by computing a tangent spline to the B-Spline in terms of velocity where the independent key is velocity.
        /// </summary>
        /// <param name="degree">degree of the interpolation</param>
        /// <param name="velocity">velocity for which to compute the force</param>
        /// <remarks>
        /// It is the callers responsibility to determine whether this is within the data range using the enclosing DragComponent. 
        /// </remarks>
        /// <returns></returns>
        public double ExtrapolateDragCoefficientLinearly(int degree, double velocity)
        {
            double coefficient = 0.0;

            // Lazy initialize our splines
            LazyUpdateSplines(degree);

            if (_coefficients != null)
            {
                ValueControlPoint[]? tangent;
                double lastkey = _dragAtSpeed.Keys.Last<double>();
                ValueControlPoint v = _coefficients.Evaluate(Math.Abs(lastkey), out tangent, true);
                double slope = tangent[1].Value;
                double deltaspeed = Math.Abs(velocity) - lastkey;
                coefficient =  v.Value + (slope * deltaspeed);
            }
            return coefficient * Math.Sign(velocity);
        }

        /// <summary>
        /// Returns interpolated speed of the enclosing DragComponent to achieve a specified drag force
        /// by computing spline in terms of velocity where the independent key is force.
        /// </summary>
        /// <param name="degree">degree of the interpolation</param>
        /// <param name="drag">resistance drag force at the requested speed</param>
        public double InterpolateSpeed(int degree, double drag)
        {
            double speed = 0.0;

            // Lazy initialize our splines
            LazyUpdateSplines(degree);

            if (_speeds != null)
            {
                // Evaluated at the signed force, with no sign handling. The breakpoints are the
                // forces in speed order, so they must rise with speed for a valid knot sequence.
                ValueControlPoint v = _speeds.Evaluate(drag, true);
                if (v != null) speed = v.Value;
            }

            return speed;   
        }

        internal BSpline1p<ValueControlPoint> BuildSpeedBSpline(int degree)
        {
            BSpline1p<ValueControlPoint>? ret = null;

            IList<ValueControlPoint> controlpts = new List<ValueControlPoint>();
            IList<double> independent = new List<double>();

            foreach (double v in Keys)
            {
                controlpts.Add(new ValueControlPoint(v));
            }

            foreach (ForceCoefficientPair dragData in Values)
            {
                independent.Add(dragData.Force);
            }

            // If construction fails, for example because forces do not rise with speed, the spline
            // is left null and InterpolateSpeed returns 0.
            try
            {
                ret = new BSpline1p<ValueControlPoint>(degree, independent, controlpts);
            }
            catch { /* We'll just punt ret is null */ }

            return ret;
        }
        /// <summary>
        /// Construct the B-Spline interpolator of the force at drag at speed
        /// </summary>
        /// <param name="degree">degree of the spline</param>
        /// <returns></returns>
        internal BSpline1p<ValueControlPoint> BuildForceBSpline(int degree)
        {
            BSpline1p<ValueControlPoint>? ret = null;

            double[] velocities = new double[Keys.Count];
            IList<ValueControlPoint> controlpts = new List<ValueControlPoint>();
            foreach (ForceCoefficientPair dragData in Values)
            {
                controlpts.Add(new ValueControlPoint(dragData.Force));
            }
            Keys.CopyTo(velocities, 0);

            // Degrees 0 and 1 use plain interpolation. Higher degrees also fix the start end
            // condition (Zero1p with a zero control point) and leave the far end at its default.
            if (degree < 2)
            {
                ret = new BSpline1p<ValueControlPoint>(degree, velocities, controlpts);
            }
            else
            {
                ret = new BSpline1p<ValueControlPoint>(degree, BSplineEndCondition.Zero1p, new ValueControlPoint(0), velocities, controlpts, BSplineEndCondition.Default, new ValueControlPoint());
            }
            return ret;
        }

        /// <summary>
        /// Construct the B-Spline interpolator of the coefficients of drag at speed
        /// </summary>
        /// <param name="degree">degree of the spline</param>
        /// <returns></returns>
        /// <remarks>
        /// No spline.org equivalent of this method as only C# NORSAVAN allows coefficient to be defined
        /// with force
        /// </remarks>
        internal BSpline1p<ValueControlPoint> BuildCoefficientBSpline(int degree)
        {
            double[] velocities = new double[Keys.Count];            
            IList<ValueControlPoint> controlpts = new List<ValueControlPoint>();
            foreach (ForceCoefficientPair dragData in Values)
            {
                controlpts.Add(new ValueControlPoint(dragData.Coefficient));
            }
            Keys.CopyTo(velocities, 0);

            // Unlike the speed spline, a construction failure here is not caught and reaches the
            // caller.
            return new BSpline1p<ValueControlPoint>(degree, velocities, controlpts);
        }

        #region IDictionary<double, ForceCoefficientPair> and ICollection<KeyValuePair<double, ForceCoefficientPair>>

        public void Add(double key, ForceCoefficientPair value)
        {
            // Throws on a duplicate speed; DragComponentImpl.Add handles replacement.
            _dragAtSpeed.Add(key, value);
            _dataChanged = true;
            RaiseNotifyPersistableStateChanged();
        }

        public bool ContainsKey(double key)
        {
            return _dragAtSpeed.ContainsKey(key);
        }

        public ICollection<double> Keys => _dragAtSpeed.Keys;

        public bool Remove(double key)
        {
            bool removed = _dragAtSpeed.Remove(key);
            if (removed)
            {
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();
            }
            return removed;
        }

        public bool TryGetValue(double key, out ForceCoefficientPair value)
        {
            // TryGetValue on SortedDictionary leaves value at its default when the key is missing;
            // the ! suppresses the nullable warning.
            return _dragAtSpeed.TryGetValue(key, out value!);
        }

        public ICollection<ForceCoefficientPair> Values => _dragAtSpeed.Values;

        public ForceCoefficientPair this[double key]
        {
            get => _dragAtSpeed[key];
            set
            {
                _dragAtSpeed[key] = value;
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();
            }
        }

        public void Add(KeyValuePair<double, ForceCoefficientPair> item)
        {
            _dragAtSpeed.Add(item.Key, item.Value);
            _dataChanged = true;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// The splines are dropped but _dataChanged is not set, so until the next edit Lazy updates
        /// do not run and interpolation returns 0.
        /// </summary>
        public void Clear()
        {            
            _dragAtSpeed.Clear();
            _drag = null;
            _coefficients = null;
            _speeds = null;
            RaiseNotifyPersistableStateChanged();
        }

        public bool Contains(KeyValuePair<double, ForceCoefficientPair> item)
        {
            // Matches on key only; the value is ignored.
            return _dragAtSpeed.ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<double, ForceCoefficientPair>[] array, int arrayIndex)
        {
            _dragAtSpeed.CopyTo(array, arrayIndex);
        }

        public int Count => _dragAtSpeed.Count;

        public bool IsReadOnly => ((ICollection<KeyValuePair<double, ForceCoefficientPair>>)_dragAtSpeed).IsReadOnly;

        public bool Remove(KeyValuePair<double, ForceCoefficientPair> item)
        {
            // Removes by key even when item.Value differs from the stored pair.
            bool removed = _dragAtSpeed.Remove(item.Key);
            if (removed)
            {
                _dataChanged = true;
                RaiseNotifyPersistableStateChanged();                
            }
            return removed;
        }

        public IEnumerator<KeyValuePair<double, ForceCoefficientPair>> GetEnumerator()
        {
            return _dragAtSpeed.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dragAtSpeed.GetEnumerator();
        }

        #endregion

        #region Persistence
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IDictionary<double, ForceCoefficientPair> dataMap = new SortedDictionary<double, ForceCoefficientPair>();
            if (SerializationHelper.ReadGenericDictionary<double, ForceCoefficientPair>(
                       reader, "Data", dataMap))
                this._dragAtSpeed = new SortedDictionary<double, ForceCoefficientPair>(dataMap);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Forces a spline rebuild, since deserialization replaced the table without marking it
            // changed.
            _dataChanged = true;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericDictionary<double, ForceCoefficientPair>(
                 writer, "Data", this._dragAtSpeed);
        }
        #endregion
    }
}

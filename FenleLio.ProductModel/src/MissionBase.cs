/*
 * Scores how well an achieved parameter value meets a requirement by mapping it, over a parameter
 * range between threshold and objective, onto a metric scale. The range is held as an Extent1d.
 * The metric bounds record which direction is better, so IsAscending, Threshold and Objective all
 * depend on whether maxMetric exceeds minMetric. Evaluate(double) turns the achieved value into a
 * fraction of the range. It clamps to the terminal metrics outside that range when they are
 * defined and otherwise interpolates linearly. A zero-span range with terminal values acts as a
 * pass/fail step. Derived classes supply the public Evaluate overloads, and all fields are saved
 * and restored through the framework serializer.
 */
using System;
using System.Linq;

using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    ///<summabstract>
    ///This class defines the requirement of a product that deriveds from an objective and a 
    ///threshold value.
    ///</summabstract>
    public abstract class MissionBase : EntityBase, IMission
    {
        protected string _name;
        protected string _unitDimension;
        protected Extent1d _parameter;
        /// <summary>
        /// Metric bounds: Evaluate blends between these using the fraction that
        /// _parameter.Inversion returns, with the fraction at 0 giving _minMetric and at 1 giving
        /// _maxMetric.
        /// </summary>
        protected double _minMetric;
        protected double _maxMetric;
        /// <summary>
        /// Terminal metrics are returned when the fraction falls below 0 or above 1. Setting either
        /// of them to NaN turns off both that clamping and the bimodal mode.
        /// </summary>
        protected double _minTerminalMetric;
        protected double _maxTerminalMetric;
        protected double _weight;

        ///<inheritdoc/>
        public abstract PersistableTuple<double, double> Evaluate(IConcept concept);

        ///<inheritdoc/>
        public abstract PersistableTuple<double, double> Evaluate(IRelationship relationship);

        public MissionBase()
        {
            _name = "NoName";
            _unitDimension = string.Empty;
            _parameter = new Extent1d(0.0);
            _minMetric = 0;
            _maxMetric = 1;
            _minTerminalMetric = 0;
            _maxTerminalMetric = 1;
            _weight = 1.0;
        }

        public MissionBase(string name, string dimensionName, double value)
        {
            _name = name;
            _unitDimension = dimensionName;
            _parameter = new Extent1d(value);
            _minMetric = 0;
            _maxMetric = 1;
            _minTerminalMetric = 0;
            _maxTerminalMetric = 1;
            _weight = 1.0;
        }

        public MissionBase(string name, string dimensionName, double threshold, double objective)
        {
            // Equal values are rejected only by this constructor; the later constructors accept
            // them.
            if (threshold == objective)
                throw new ArgumentException("Threshold and objective values must be distinct.");

            _name = name;
            _unitDimension = dimensionName;
            _parameter = new Extent1d(threshold, objective);
            _minMetric = 0.0;
            _maxMetric = 1.0;
            // A lower parameter is better when the threshold is above the objective, so the bounds
            // are swapped to min 1 and max 0, and IsAscending becomes false. For example,
            // threshold 10 and objective 5 give minMetric 1 and maxMetric 0.
            if (threshold > objective)
            {
                double swap = _maxMetric;
                _maxMetric = _minMetric;
                _minMetric = swap;
            }
            // The terminal metrics equal the bounds, so out-of-range results clamp to the same
            // scores as the ends of the range.
            _minTerminalMetric = _minMetric;
            _maxTerminalMetric = _maxMetric;
            _weight = 1.0;
        }

        public MissionBase(string name, string dimensionName, double threshold, double objective, double thresholdMetric, double objectiveMetric)
        {
            _name = name;
            _unitDimension = dimensionName;
            _parameter = new Extent1d(threshold, objective);
            // The else-if condition is the complement of the first, so exactly one branch runs.
            // Threshold 2, objective 8 and metrics 0.3, 0.9 give min 0.3 and max 0.9; threshold 8,
            // objective 2 with the same metrics give min 0.9 and max 0.3.
            if (threshold <= objective)
            {
                _minMetric = thresholdMetric;
                _maxMetric = objectiveMetric;
            }
            else if (threshold > objective)
            {
                _minMetric = objectiveMetric;
                _maxMetric = thresholdMetric;
            }
            _minTerminalMetric = _minMetric;
            _maxTerminalMetric = _maxMetric;
            _weight = 1.0;
        }

        /// <inheritdoc/>
        public MissionBase(string name, string dimensionName, double minParameter, double maxParameter, double minMetric, double maxMetric, double minTerminalMetric, double maxTerminalMetric)
        {
            _name = name;
            _unitDimension = dimensionName;
            // This constructor takes the ends and metrics explicitly, with no reordering. Equal
            // min and max parameters pass the check and give a zero span.
            if (minParameter > maxParameter)
                throw new ArgumentException("Maximum parameter is less than minimum parameter");
            _parameter = new Extent1d(minParameter, maxParameter);
            _minMetric = minMetric;
            _maxMetric = maxMetric;
            _minTerminalMetric = minTerminalMetric;
            _maxTerminalMetric = maxTerminalMetric;
            _weight = 1.0;
        }

        public bool IsAscending()
        {
            // Equal metric bounds count as descending.
            return _maxMetric > _minMetric;
        }

        public bool IsBimodal()
        {
            // With terminal values defined, a zero-span range makes Evaluate a step function over
            // the achieved value instead of an interpolation.
            return ((_parameter.Span == 0) && HasTerminalValues());
        }

        public bool HasTerminalValues()
        {
            return !(double.IsNaN(_minTerminalMetric) || double.IsNaN(_maxTerminalMetric));
        }

        protected virtual double Evaluate(double achieved)
        {
            if (IsBimodal())
            {
                // A value exactly at Min gets the upper terminal metric, because only values
                // strictly below Min score the lower one.
                if (achieved < _parameter.Min)
                    return _minTerminalMetric;
                else
                    return _maxTerminalMetric;
            }
            double metric;
            // The catch rethrows without change, so any exception from Inversion reaches the
            // caller as it is.
            try
            {
                metric = _parameter.Inversion(achieved);
            }
            catch (Exception)
            {
                throw;
            }

            if (HasTerminalValues())
            {
                // Example with metrics 0 and 1 and terminals 0 and 1: a fraction of 1.4 returns 1,
                // while 0.25 falls through to 0.25*1 + 0.75*0 = 0.25.
                if (metric < 0.0)
                    return _minTerminalMetric;
                else if (metric > 1.0)
                    return _maxTerminalMetric;
            }

            // Without terminal values, fractions outside 0..1 extrapolate beyond the metric
            // bounds; for example, 1.5 with bounds 0 and 1 gives 1.5.
            return metric * _maxMetric + (1.0 - metric) * _minMetric;
        }

        ///<inheritdoc/>
        public virtual string Description
        {
            get { return _name;    }
        }  

        /// <inheritdoc/>  
        public virtual double Threshold
        {
            get
            {
                // For a descending requirement, the threshold is the upper end of the range and
                // the objective is the lower end.
                if (IsAscending())
                    return _parameter.Min;
                else
                    return _parameter.Max;

            }
        }

        ///<inheritdoc/>
        public virtual double Objective
        {
            get
            {
                if (IsAscending())
                    return _parameter.Max;
                else
                    return _parameter.Min;
            }
        }

        ///<inheritdoc/>
        public virtual double Weight
        {
            get { return _weight; }
            set
            {
                // The notification fires only when the weight actually changes.
                if (_weight != value)
                { 
                    _weight = value;
                    RaiseNotifyPersistablePropertyChanged("Weight");
                }
            }
        }

        /// <inheritdoc/>  
        public virtual string UnitDimension
        {
            get { return _unitDimension; }
        }


        #region IPersistable Members

        /// <inheritdoc/>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string stringValue = string.Empty;
            // Each field is overwritten only when its key is present, so absent keys keep the
            // current values.
            if (reader.ReadValue("name", out stringValue))
                _name = stringValue;
            if (reader.ReadValue("unitDimension", out stringValue))
                _unitDimension = stringValue;
            double value = 0.0;
            if (reader.ReadValue("minMetric", out value))
                _minMetric = value;
            if (reader.ReadValue("maxMetric", out value))
                _maxMetric = value; 
            if (reader.ReadValue("minTerminalMetric", out value))
                _minTerminalMetric = value;
            if (reader.ReadValue("maxTerminalMetric", out value))
                _maxTerminalMetric = value;
            if (reader.ReadValue("weight", out value))
                _weight = value;
        }

        /// <inheritdoc/>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable serializable;
            // The direct cast throws if the stored instance is not an Extent1d.
            if (reader.ReadAndCreateInstance("Parameter", out serializable))
                _parameter = (Extent1d)serializable;
        }

        /// <inheritdoc/>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("name", _name);
            writer.WriteValue("unitDimension", _unitDimension);
            writer.WriteValue("minMetric", _minMetric);
            writer.WriteValue("maxMetric", _maxMetric);
            writer.WriteValue("minTerminalMetric", _minTerminalMetric);
            writer.WriteValue("maxTerminalMetric", _maxTerminalMetric);
            writer.WriteValue("weight", _weight);
        }

        /// <inheritdoc/>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            writer.WriteSerializableInstance("Parameter", (IFenleLioSerializable)_parameter);
        }
        #endregion
    }
}

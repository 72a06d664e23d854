/*
 * Holds one limiting criterion: a named response, a limit value with its units, the sea condition
 * it applies to and a statistical amplitude type. It reads and writes these through the FenleLio
 * persistence framework. Simple members (name, response, value, statistics) and compound members
 * (the sea condition and the unit object) go through separate serialize and deserialize passes,
 * and each pass calls the base class first. The key strings used on write must match those used on
 * read. The setters for name, response, value and units raise change notifications.
 */
using System;
using TH = FenleLio.Framework;
using TM = FenleLio.Math;

namespace Norsavan.ProductModel
{
    #region Class Limiting Criteria
    /// <summary>
    /// Class encapsulates limiting critieria.
    /// </summary>
    public class LimitingCriteria : FenleLio.Framework.PersistableBase, FenleLio.Framework.IPersistable, FenleLio.Framework.IPersistableEvents, TH.IFenleLioSerializable, ICloneable, FenleLio.Framework.IImmutable
    {
        #region Fields

        private string _name;
        private string _response;
        private TM.StatisticalAmplitudeType _statisics;
        private double _limitingValue;
        private TH.UnitAttribute _lvUnits;
        private SeaCondition _wave;

        #endregion Fields

        #region Constructors
        /// <summary>
        /// The defaults are empty strings, an infinite limit, a default unit object and sea
        /// condition, and Unknown statistics. Deserialization later overwrites only the members
        /// whose keys it finds.
        /// </summary>
        public LimitingCriteria()
        {
            _name = string.Empty;
            _response = string.Empty;
            _limitingValue = double.PositiveInfinity;
            _lvUnits = new FenleLio.Framework.UnitAttribute();
            _wave = new SeaCondition();
            _statisics = FenleLio.Math.StatisticalAmplitudeType.Unknown;
        }

        public LimitingCriteria(string name, string response, double limitingValue, TH.UnitAttribute lvUnits, SeaCondition wave, TM.StatisticalAmplitudeType statistics)
        {
            _name = name;
            _response = response;
            _limitingValue = limitingValue;
            // The wave is copied field by field through SeaCondition's copy constructor, so later
            // edits to the caller's object do not reach this one. A null wave throws
            // ArgumentNullException there. The units go through UnitAttribute's own copy
            // constructor.
            _lvUnits = new TH.UnitAttribute(lvUnits);
            _wave = new SeaCondition(wave);
            _statisics = statistics;
        }
        #endregion Constructors

        #region Public Properties
        public double LimitingValue { get { return _limitingValue; } set { _limitingValue = value; this.RaiseNotifyPersistableStateChanged(); } }

        /// <summary>
        /// Unlike the constructor, this setter stores the given object itself. It raises a named
        /// property-changed notification instead of the state-changed one.
        /// </summary>
        public TH.UnitAttribute LimitingValueUnits { get { return _lvUnits; } set { _lvUnits = value; this.RaiseNotifyPersistablePropertyChanged("LimitingValueUnits"); } }

        public string Response { get { return _response; } set { _response = value; this.RaiseNotifyPersistableStateChanged(); } }

        public string Name { get { return _name; } set { _name = value; this.RaiseNotifyPersistableStateChanged(); } }

        /// <summary>
        /// The wave and statistics setters assign without raising any notification.
        /// </summary>
        public SeaCondition Wave { get { return _wave; } set { _wave = value; } }

        public FenleLio.Math.StatisticalAmplitudeType Statisics { get { return _statisics; } set { _statisics = value; } }
        #endregion Public Properties

        #region IFenleLio Methods

        /// <summary>
        /// Each member is overwritten only when its key is present, so a missing key leaves the
        /// current value in place, which is the constructor default on a fresh instance.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(TH.IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // Name & Response
            string val = string.Empty;
            if (reader.ReadValue("name", out val))
                _name = val;
            if (reader.ReadValue("response", out val))
                _response = val;

            // LimitingValue
            double d = 0.0;
            if (reader.ReadValue("value", out d))
                _limitingValue = d;

            // The local's initial value is never stored; only a successful read changes the field.
            FenleLio.Math.StatisticalAmplitudeType sa = FenleLio.Math.StatisticalAmplitudeType.Other;
            if (reader.ReadValue<FenleLio.Math.StatisticalAmplitudeType>("statistics", out sa))
                _statisics = sa;
        }

        public override void DeserializeCompoundTypeMembers(TH.IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            FenleLio.Framework.IFenleLioSerializable serializable;
            // ReadAndCreateInstance builds the object for the key. The as cast gives null if the
            // created instance is not of the expected type, and that null is what gets stored.
            if (reader.ReadAndCreateInstance<SeaCondition>("SeaCondition", out serializable))
                _wave = serializable as SeaCondition;

            #region LimitingValueUnits
            FenleLio.Framework.IFenleLioSerializable instance2;
            if (reader.ReadAndCreateInstance<FenleLio.Framework.UnitAttribute>("LimitingValueUnits", out instance2))
                _lvUnits = instance2 as FenleLio.Framework.UnitAttribute;
            #endregion //LimitingValueUnits
        }

        /// <summary>
        /// Writes under the same keys the deserializer reads. Renaming one side alone would make
        /// that member keep its default on load.
        /// </summary>
        public override void SerializeSimpleTypeMembers(TH.IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Name & Response
            writer.WriteValue("name", _name);
            writer.WriteValue("response", _response);

            // LimitingValue
            writer.WriteValue("value", _limitingValue);

            // Statistics
            writer.WriteValue<FenleLio.Math.StatisticalAmplitudeType>("statistics", _statisics);
        }

        /// <summary>
        /// These compound keys must match the ones read in DeserializeCompoundTypeMembers.
        /// </summary>
        public override void SerializeCompoundTypeMembers(TH.IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            //SeaCondition
            writer.WriteSerializableInstance("SeaCondition", _wave);

            // LimitingValueUnits
            writer.WriteSerializableInstance("LimitingValueUnits", _lvUnits);
        }
        #endregion IFenleLio
    }
    #endregion Class Limting Criteria

}

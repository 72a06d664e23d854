/*
 * Describes one sea state by a name, significant wave height, modal period, probability of
 * occurrence and crest type. It can be built from a wave environment, a sea spectrum or another
 * instance. It produces a short identification code for results, can turn a Bretschneider
 * condition back into a spectrum, and persists its five values through the FenleLio simple-member
 * serialize and deserialize pair. Ordering, equality and the comparer interfaces all go through
 * one field-by-field CompareTo, so two conditions are equal exactly when every field compares
 * equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using TH = FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class SeaCondition : TH.PersistableBase, IEquatable<SeaCondition>, IComparable<SeaCondition>, IComparer<SeaCondition>, IEqualityComparer<SeaCondition>, TH.IPersistable, TH.IPersistableEvents, TH.IFenleLioSerializable, ICloneable, TH.IImmutable
    {
        #region Variables and Properties

        private string _name;
        private double _waveHeight;
        private double _modalPeriod;
        private double _probabilityOccurance;
        private SeaType _seaType;

        #endregion Variables and Properties

        #region Constructors

        /// <summary>
        /// The default has an empty name, zero height, period and probability, and long-crested
        /// seas. With the empty name, SeaConditionToString throws and ToSeaSpectrum returns null.
        /// </summary>
        public SeaCondition()
        {
            _name = string.Empty;
            _waveHeight = 0.0;
            _modalPeriod = 0.0;
            _probabilityOccurance = 0.0;
            _seaType = SeaType.LongCreated;
        }

        public SeaCondition(string name, double waveHeight, double modalPeriod, double probabilityOccurance, SeaType seaType)
        {
            _name = name;
            _waveHeight = waveHeight;
            _modalPeriod = modalPeriod;
            _probabilityOccurance = probabilityOccurance;
            _seaType = seaType;
        }

        /// <summary>
        /// Only spectral wave systems supply a spectrum type name; any other system is named Custom
        /// Spectrum, which SeaConditionToString rejects. Probability is set to zero here, while the
        /// spectrum constructor sets it to one.
        /// </summary>
        public SeaCondition(IWaveEnvironment waveEnv)
        {
            // Extract the sea spectrum type by casting
            // waveEnv.WaveSystem to ISpectralWaveSystem.
            // Process spectral wave systems only.
            if (waveEnv.WaveSystem is ISpectralWaveSystem)
            {
                ISpectralWaveSystem sps = waveEnv.WaveSystem as ISpectralWaveSystem;
                _name = sps.SeaSpectrum.Type.ToString();
            }
            else
                _name = "Custom Spectrum";

            _waveHeight = waveEnv.SigWaveHeight;
            // The environment supplies a modal frequency, and GravityWaveHelper.Period converts it
            // to the stored period. ToSeaSpectrum converts it back with Frequency.
            _modalPeriod = GravityWaveHelper.Period(waveEnv.ModalFrequency);
            _probabilityOccurance = 0.0;

            // Any direction type other than the two crest types falls back to long-crested.
            switch (waveEnv.DirectionType)
            {
                case WaveDirectionType.LongCrested: _seaType = SeaType.LongCreated; break;
                case WaveDirectionType.ShortCrested: _seaType = SeaType.ShortCrested; break;
                default: _seaType = ProductModel.SeaType.LongCreated;
                    break;
            }
        }

        /// <summary>
        /// A spectrum carries no crest information, so this condition is always long-crested, with
        /// probability 1.
        /// </summary>
        public SeaCondition(ISeaSpectrum spectrum)
        {
            if (spectrum == null)
                throw new ArgumentNullException("Sea Spectrum can not be null.");

            _name = spectrum.Type.ToString();
            _waveHeight = spectrum.SigHeight;
            _modalPeriod = GravityWaveHelper.Period(spectrum.ModalFreq);
            _probabilityOccurance = 1.0;
            _seaType = SeaType.LongCreated;
        }

        /// <summary>
        /// Copies all five fields; LimitingCriteria relies on this to keep its own copy of the
        /// wave.
        /// </summary>
        public SeaCondition(SeaCondition wave)
        {
            if (wave == null)
                throw new ArgumentNullException("Wave parameter can not be null.");

            _name = wave.Name;
            _waveHeight = wave.WaveHeight;
            _modalPeriod = wave.ModalPeriod;
            _probabilityOccurance = wave.ProbabilityOccurance;
            _seaType = wave.SeaType;
        }
        #endregion Constructors

        #region Public Properities

        /// <summary>Name</summary>
        public string Name { get { return _name; } set { _name = value; this.RaiseNotifyPersistableStateChanged(); } }

        /// <summary>Significant wave height</summary>
        [TH.UnitAttribute(TH.BaseDimension.Length)]
        [TypeConverter(typeof(TH.UnitConverter))]
        public double WaveHeight { get { return _waveHeight; } set { _waveHeight = value; this.RaiseNotifyPersistableStateChanged(); } }

        /// <summary>Modal Wave Period</summary>
        [TH.UnitAttribute(TH.BaseDimension.Time)]
        [TypeConverter(typeof(TH.UnitConverter))]
        public double ModalPeriod { get { return _modalPeriod; } set { _modalPeriod = value; this.RaiseNotifyPersistableStateChanged(); } }

        /// <summary>Probability of occurance</summary>
        public double ProbabilityOccurance { get { return _probabilityOccurance; } set { _probabilityOccurance = value; this.RaiseNotifyPersistableStateChanged(); } }

        /// <summary>Sea Type</summary>
        public SeaType SeaType { get { return _seaType; } set { _seaType = value; this.RaiseNotifyPersistableStateChanged(); } }
        #endregion Public Properties

        #region Sea Conditions Utilities

        /// <summary>
        /// Convert Sea Conidition to a very short string to allow for identification of results.
        /// </summary>
        /// <returns></returns>
        public string SeaConditionToString()
        {
            // We map "long name" to "more short code"
            string waveTekType = "XX";
            // Matching is on the lowercased name, so case does not matter. Any unmatched name,
            // including Custom Spectrum and the empty default, leaves XX and throws.
            switch (_name.ToLower())
            {
                case "bretschneider": waveTekType = "BR"; break;
                case "piersonmoskowitz": waveTekType = "PM"; break;
                case "jonswap": waveTekType = "JS"; break;
                case "ochihubble": waveTekType = "OH"; break;
                case "hurricanecamille": waveTekType = "HC"; break;
            }

            if (waveTekType == "XX")
                throw new ArgumentException("Can not convert spectrum type to short name.");

            // Wave Height formating
            string sWaveHeight = string.Format("{0:00.00}", _waveHeight);
            // Formatting gives two integer and two decimal digits, and removing the character at
            // index 2, the separator, leaves four digits. For example, 3.5 becomes 03.50 and then
            // 0350, and 12.25 becomes 1225.
            sWaveHeight = sWaveHeight.Remove(2, 1);

            // Wave Period formating
            string sModalPeriod = string.Format("{0:00}", Math.Round(_modalPeriod, 0, MidpointRounding.AwayFromZero));

            // Type of seas
            string seaType = "LC";
            if (_seaType == Norsavan.ProductModel.SeaType.ShortCrested) seaType = "SC";

            // For example, a Bretschneider condition of height 3.5, period 9.5 (rounded away from
            // zero to 10) and short crests gives BR035010SC. A period of 7.2 is written as 07.
            return string.Format("{0}{1}{2}{3}", waveTekType, sWaveHeight, sModalPeriod, seaType);
        }

        public ISeaSpectrum ToSeaSpectrum()
        {
            ISeaSpectrum seaSpectrum = null;

            // This comparison is exact and case-sensitive, unlike the one in SeaConditionToString.
            // Every other name returns null, so callers must check the result.
            if (_name == "Bretschneider")
            {
                seaSpectrum = new Bretschneider(_waveHeight, GravityWaveHelper.Frequency(_modalPeriod));
            }

            return seaSpectrum;
        }
        #endregion Utilities

        #region FenleLio
        /// <summary>
        /// Each field changes only when its key is present. val is reused across the three double
        /// reads, and a failed read leaves the field as it was.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(TH.IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            string name;
            if (reader.ReadValue("name", out name))
                _name = name;

            double val = 0.0;
            if (reader.ReadValue("waveHeight", out val))
                _waveHeight = val;

            if (reader.ReadValue("modalPeriod", out val))
                _modalPeriod = val;

            if (reader.ReadValue("probabilityOccurance", out val))
                _probabilityOccurance = val;

            SeaType seaType = SeaType.LongCreated;
            if (reader.ReadValue<SeaType>("seaType", out seaType))
                _seaType = seaType;
        }

        /// <summary>
        /// The key names mirror the deserializer's, and the base class writes its members first.
        /// </summary>
        public override void SerializeSimpleTypeMembers(TH.IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("name", _name);
            writer.WriteValue("waveHeight", _waveHeight);
            writer.WriteValue("modalPeriod", _modalPeriod);
            writer.WriteValue("probabilityOccurance", _probabilityOccurance);
            writer.WriteValue<SeaType>("seaType", _seaType);
        }
        #endregion FenleLio

        #region Interface IComparable<SeaCondition>, IComparer<SeaCondition> , IEqualityComparer<SeaCondition> and IEquatable<SeaCondition>
        /// <summary>
        /// Orders by name, then height, period, probability and sea type, returning the first
        /// difference. other must not be null because its fields are read directly.
        /// double.CompareTo treats NaN as equal to NaN and less than any number, so NaN values
        /// still give a consistent order.
        /// </summary>
        public int CompareTo(SeaCondition other)
        {
            int rsp = _name.CompareTo(other._name);

            if (rsp == 0)
                rsp = _waveHeight.CompareTo(other._waveHeight);

            if (rsp == 0)
                rsp = _modalPeriod.CompareTo(other._modalPeriod);

            if (rsp == 0)
                rsp = _probabilityOccurance.CompareTo(other._probabilityOccurance);

            if (rsp == 0)
                rsp = _seaType.CompareTo(other._seaType);

            return rsp;
        }

        /// <summary>
        /// Both Equals methods defer to CompareTo, so x here must not be null.
        /// </summary>
        public bool Equals(SeaCondition x, SeaCondition y)
        {
            if (x.CompareTo(y) == 0) return true;

            return false;
        }

        /// <summary>
        /// Sea type is left out of the hash. Conditions that are equal by CompareTo still share a
        /// hash, and conditions differing only in sea type collide.
        /// </summary>
        public int GetHashCode(SeaCondition obj)
        {
            return
                obj.Name.GetHashCode() +
                obj.WaveHeight.GetHashCode() +
                obj.ModalPeriod.GetHashCode() +
                obj.ProbabilityOccurance.GetHashCode();
        }

        public int Compare(SeaCondition x, SeaCondition y)
        {
            return x.CompareTo(y);
        }

        public bool Equals(SeaCondition other)
        {
            if (CompareTo(other) == 0) return true;

            return false;
        }
        #endregion
    }
}

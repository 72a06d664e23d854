/*
 * Scores how operable a vessel mission is by checking speed-polar responses against limiting
 * criteria over a grid of speeds (rows) and headings (columns). Evaluate asks
 * ComputeCombinedOperabilityMatrix for a 0/1 grid, in which a cell is 1 when any response with a
 * matching criterion reaches its limit there. Each cell is then weighted by the speed's time share
 * when the speed-time profile is enabled, mapped to a colour index, and summed into an operability
 * percentage. The serialization overrides store name, description, speeds and headings as simple
 * values, and the criteria and profile as compound members.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    public class SeakeepingMission :
        PersistableBase, IFenleLioSerializable
    {
        #region Fields
        private string _name;
        private string _description;
        /// <summary>
        /// Row axis of every matrix this class builds; Evaluate also uses these values as keys into
        /// the speed-time profile.
        /// </summary>
        private List<Double> _speeds;
        /// <summary>
        /// Column axis of every matrix this class builds.
        /// </summary>
        private List<Double> _headings;
        private List<LimitingCriteria> _limitingCriteriaSet;
        private SpeedTimeProfile _speedTimeProfile;
        #endregion

        public SeakeepingMission()
        {
            _name = String.Empty;
            _description = String.Empty;
            _speeds = new List<double>();
            _headings = new List<double>();
            _limitingCriteriaSet = new List<LimitingCriteria>();
            _speedTimeProfile = new SpeedTimeProfile();
        }

        public SeakeepingMission(string name, 
            string description, 
            IList<Double> speeds,
            IList<Double> speedTimePercents,
            IList<Double> headings, bool speedTimeProfileEnabled)
        {
            if (speeds == null || speedTimePercents == null || headings == null)
            {
                throw new ArgumentNullException("Lists for speed or speedTimePercent parameters can not be null.");
            }
            if (speeds.Count != speedTimePercents.Count)
            {
                throw new ArgumentOutOfRangeException("Lists for speed or speedTimePercent parameters must have the same number of elements.");
            }

            _name = name;
            _description = description;
            // Speeds and headings are copied, so later changes to the caller's lists do not reach
            // this mission; the profile is built from the caller's speeds and percents.
            _speeds = new List<double>(speeds);
            _headings = new List<double>(headings);
            _limitingCriteriaSet = new List<LimitingCriteria>();
            _speedTimeProfile = new SpeedTimeProfile(speeds, speedTimePercents);
            _speedTimeProfile.Enabled = speedTimeProfileEnabled;

        }

        #region Public Methods
        public bool NeedsResponse(ISpeedPolarResponse response)
        {
            bool needsResponse = false;
            foreach (LimitingCriteria limit in _limitingCriteriaSet)
            {
                // Matches on response name only, so a criterion whose wave differs still counts
                // here; FindLimitingCriteria then returns null and the caller skips that response.
                if (limit.Response == response.ResponseName)
                {
                    needsResponse = true;
                    break;
                }
            }

            return needsResponse;
        }

        public LimitingCriteria FindLimitingCriteria(ISpeedPolarResponse response)
        {
            foreach (LimitingCriteria limit in _limitingCriteriaSet)
            {
                if (limit.Response == response.ResponseName)
                {
                    // The first criterion whose name and wave both match wins, so later duplicates
                    // are never used.
                    if (limit.Wave.CompareTo(response.Wave) == 0)
                    {
                        return limit;
                    }
                }
            }

            return null;
        }

        public double Evaluate(IList<ISpeedPolarResponse> speedPolars)
        {
            double op = 1.0;
            // The out call always assigns op, so its starting value of 1.0 is never returned.
            this.Evaluate(speedPolars, out op);
            return op;
        }

        public int[,] Evaluate(IList<ISpeedPolarResponse> speedPolars, out double operability)
        {
            double totalOp = 0.0;
            int[,] fullMatrix = new int[_speeds.Count, _headings.Count];
            int[,] opMatrix = ComputeCombinedOperabilityMatrix(speedPolars);
            // With the profile disabled, each cell weighs 1 and the colour scale runs from 0 to 1.
            double maxPercentTime = 1.0;
            if (_speedTimeProfile.Enabled)
            {
                maxPercentTime = _speedTimeProfile.MaxPercentTime();
            }
            double percentTime = 1.0;
            for (int i = 0; i < _speeds.Count; i++)
            {
                if (_speedTimeProfile.Enabled)
                {
                    percentTime = _speedTimeProfile[_speeds[i]];
                }
                // The loop stops before the last heading, so that column of fullMatrix stays 0 and
                // is left out of the total and the divisor below.
                for (int j = 0; j < _headings.Count - 1; j++)
                {
                    // A cell adds its speed's time share only where the limit was reached, so
                    // totalOp is the weighted exceedance.
                    double currOp = opMatrix[i, j] * percentTime;
                    totalOp += currOp;
                    int colorIndex = GetColorIndex(currOp, 11, 0.0, maxPercentTime);
                    fullMatrix[i, j] = colorIndex;
                }
            }

            // Example with the profile disabled: 2 speeds and 3 headings give 2 * 2 = 4 counted
            // cells; if one of them is exceeded, operability is (1 - 1/4) * 100 = 75.
            operability = (1 - totalOp/(_speeds.Count * (_headings.Count - 1)))*100.0;

            return fullMatrix;
        }

        private int GetColorIndex(double scale, int cmapLength, double min, double max)
        {
            // Maps scale linearly from min..max onto 1..cmapLength; with min 0, max 1 and 11
            // colours, 0 gives 1, 0.5 gives round(6) = 6 and 1 gives 11. The result is clamped and
            // shifted to a zero-based index.
            int val = (int)Math.Round(((cmapLength * (scale - min) + (max - scale)) / (max - min)));
            if (val < 1)
            {
                val = 1;
            }
            if (val > cmapLength)
            {
                val = cmapLength;
            }
            return val - 1;
        }

        public int[,] ComputeOperabilityMatrix(ISpeedPolarResponse speedPolar, LimitingCriteria lc)
        {
            // The comparison below only makes sense when both values are in the same physical
            // dimension.
            if (speedPolar.ResponseUnitsAttribute.DimensionName != lc.LimitingValueUnits.DimensionName)
            {
                throw new ArgumentException("Speed Polar response units not consistant with Limiting Value Units.");
            }
            int[,] opMatrix = new int[_speeds.Count, _headings.Count];
            // The limit is converted into displayed units, and the response is requested with true
            // as its first argument, so both sides are compared on one unit scale.
            double mult = UnitScaleManager.Current.GetDisplayedDouble(lc.LimitingValueUnits, lc.LimitingValue);
            double[,] response = speedPolar.GetResponse(true, lc.Statisics);
            for (int i = 0; i < _speeds.Count; i++)
            {
                for (int j = 0; j < _headings.Count; j++)
                {
                    // A cell is 1 (not operable) when the response equals or exceeds the limit.
                    // The response array is read at every speed and heading index, so it must be
                    // at least that size.
                    if (response[i, j] < mult)
                    {
                        opMatrix[i, j] = 0;
                    }
                    else
                    {
                        opMatrix[i, j] = 1;
                    }
                }
            }
            return opMatrix;
        }
        #endregion

        #region Private Methodss
        /// <summary>
        /// Combines the per-response matrices as a logical OR: a cell is 1 if any criterion is
        /// exceeded there, and stays 0 when no response has a matching criterion.
        /// </summary>
        private int[,] ComputeCombinedOperabilityMatrix(IList<ISpeedPolarResponse> speedPolars)
        {
            IList<int[,]> opMatrices = new List<int[,]>();
            
            int[,] mmOpMatrix = new int[_speeds.Count, _headings.Count];
            for (int i = 0; i < _speeds.Count; i++)
            {
                for (int j = 0; j < _headings.Count; j++)
                {
                    mmOpMatrix[i, j] = 0;
                }
            }

            foreach (ISpeedPolarResponse sp in speedPolars)
            {
                if (NeedsResponse(sp))
                {
                    LimitingCriteria lc = FindLimitingCriteria(sp);
                    if (lc != null)
                        opMatrices.Add(ComputeOperabilityMatrix(sp, lc));
                }
            }

            foreach (int[,] opMatrix in opMatrices)
            {
                for (int i = 0; i < _speeds.Count; i++)
                {
                    for (int j = 0; j < _headings.Count; j++)
                    {
                        if (opMatrix[i, j] == 1)
                        {
                            mmOpMatrix[i, j] = 1;
                        }
                    }
                }
            }

            return mmOpMatrix;

        }
        #endregion

        #region Notification Properties
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Returns the live list, so callers can add or remove criteria directly; such edits do not
        /// raise the state-changed notification.
        /// </summary>
        public IList<LimitingCriteria> LimitingCriteriaSet
        {
            get { return _limitingCriteriaSet;  }
        }

        public SpeedTimeProfile SpeedTimeProfile
        {
            get { return _speedTimeProfile; }
        }

        /// <summary>
        /// The Unit attribute tags the values as speeds so the converter can present them in
        /// display units; the returned list is the live backing list.
        /// </summary>
        [Unit(DerivedDimension.Speed)]
        [System.ComponentModel.TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<Double> Speeds
        {
            get { return _speeds; }
        }

        [Unit(DerivedDimension.Angle)]
        [System.ComponentModel.TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<Double> Headings
        {
            get { return _headings; }
        }
        #endregion

        #region Serialization Methods
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IList<LimitingCriteria> limits = new List<LimitingCriteria>();
            // The criteria are cleared before reading and refilled only if the collection is read,
            // so a missing entry leaves the set empty.
            _limitingCriteriaSet.Clear();
            if (SerializationHelper.ReadGenericCollection<LimitingCriteria>(reader, "LimitingCriteriaSet", limits))
            {
                _limitingCriteriaSet.AddRange(limits);
            }

            IFenleLioSerializable ser;
            if (reader.ReadAndCreateInstance<SpeedTimeProfile>("SpeedTimeProfile", out ser))
            {
                // The profile is rebuilt through its copy constructor from the created instance
                // rather than kept as that instance.
                _speedTimeProfile = new SpeedTimeProfile((SpeedTimeProfile)ser);
            }
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            string text = string.Empty;
            // Name and description keep their current values when the reader has no entry for
            // them.
            if (reader.ReadValue("name", out text))
                _name = text;
            if (reader.ReadValue("description", out text))
                _description = text;
            // Speeds and headings are cleared before reading, so earlier values never survive
            // deserialization.
            _speeds.Clear();
            reader.ReadValueCollection<Double>("Speeds", _speeds);
            _headings.Clear();
            reader.ReadValueCollection<Double>("Headings", _headings);
            
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericCollection<LimitingCriteria>(writer, "LimitingCriteriaSet", _limitingCriteriaSet);
            writer.WriteSerializableInstance("SpeedTimeProfile", _speedTimeProfile); 
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // These keys must match the ones read in DeserializeSimpleTypeMembers, or the values
            // will not round-trip.
            writer.WriteValue("name", _name);
            writer.WriteValue("description", _description);
            writer.WriteValueCollection<Double>("Speeds", _speeds);
            writer.WriteValueCollection<Double>("Headings", _headings);
        }


        #endregion

    }
}

/*
 * Holds a named set of limit criteria, plus a list of required speed ranges keyed by match
 * strings, and persists both through the PersistableBase serialize and deserialize passes. Each
 * LimitCriterion carries a name, location, numeric limit, units and optional extra levels, and
 * keeps a back-reference to the LimitCriteria it was added to. Simple values such as names and
 * limits go through the simple-type writer and reader. The criterion list and the range list go
 * through the compound-type writer and reader as the collections "Children" and "RequiredRanges".
 */
namespace FenleLio.Geometry.Plot
{
    using System.Collections.Generic;
    using FenleLio.Framework;

    public class LimitCriteria : PersistableBase
    {
        /// <summary>
        /// This is replaced wholesale when a saved "RequiredRanges" collection is read back.
        /// </summary>
        private IList<RequiredRange> _reqRanges;
        public LimitCriteria()
        {
            Criteria = new List<ILimitCriterion>();
            _reqRanges = new List<RequiredRange>();
        }

        /// <summary>
        /// Always sets the criterion's Parent to this set, and does not check for duplicates, so
        /// adding the same criterion twice lists it twice.
        /// </summary>
        public void Add(ILimitCriterion c)
        {
            c.Parent = this;
            this.Criteria.Add(c);
        }

        /// <summary>
        /// An absent criterion is ignored, and List.Remove takes out only the first occurrence.
        /// </summary>
        public void Remove(ILimitCriterion c)
        {
            if (Criteria.Contains(c))
            {
                Criteria.Remove(c);
            }
        }
        /// <summary>
        /// Keys compare by exact string equality, so the first range registered for a key wins. A
        /// later call with the same key is ignored, together with its description and speeds.
        /// Omitted bounds leave the speed range unbounded.
        /// </summary>
        public void AddRequiredRange(string strMatch, string description, double vMin = double.NegativeInfinity, double vMax = double.PositiveInfinity)
        {
            int substringCount = 0;
            foreach (RequiredRange rr in _reqRanges)
            {
                if(rr.StringMatch == strMatch)
                {
                    substringCount++;
                }
            }
            if( substringCount == 0 ) 
            { 
                _reqRanges.Add(new RequiredRange (strMatch, description, vMin, vMax));
            }
        }
        /// <summary>
        /// The query must contain a stored key, not equal it, and the result is returned only when
        /// exactly one key matches. For example, with keys "A" and "AB", the query "XAY" returns
        /// the "A" range, but "XABY" matches both and returns null, as does a query matching none.
        /// </summary>
        public RequiredRange FindRequiredRange(string strMatch)
        {
            int substringCount = 0;
            RequiredRange foundRange = null;
            foreach (RequiredRange rr in _reqRanges)
            {
                if (strMatch.Contains(rr.StringMatch))
                {
                    foundRange = rr;
                    substringCount++;
                }
            }
            if( substringCount == 1)
            { 
                return foundRange; 
            }
            return null;
        }
        public string Name { get; set; }

        public int Count => Criteria.Count;

        public IList<ILimitCriterion> Criteria { get; private set; }

        /// <summary>
        /// This returns the internal list itself, so entries added through it do not go through the
        /// duplicate-key check in AddRequiredRange.
        /// </summary>
        public IList<RequiredRange> RequiredRanges => _reqRanges;

        #region IPersistable members
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer  )
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Name", this.Name);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer  )
        {
            base.SerializeCompoundTypeMembers(writer);
            // The "Children" collection is written only when Criteria is non-null, while
            // "RequiredRanges" is always written; these names must match those read in
            // DeserializeCompoundTypeMembers.
            if (this.Criteria != null)
            {
                SerializationHelper.WriteGenericCollection(writer, "Children", this.Criteria);
            }
            SerializationHelper.WriteGenericCollection(writer, "RequiredRanges", _reqRanges);

        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader  )
        {
            base.DeserializeSimpleTypeMembers(reader);
            string name = string.Empty;
            if (reader.ReadValue("Name", out name))
            {
                this.Name = name;
            }
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader  )
        {
            base.DeserializeCompoundTypeMembers(reader);
            // Read the Children
            IList<ILimitCriterion> LimitCriterionList = new List<ILimitCriterion>();
            if (SerializationHelper.ReadGenericCollection(reader, "Children", LimitCriterionList))
            {
                // Going through Add restores each criterion's Parent, which is not itself saved.
                // The criteria are appended to any already present rather than replacing them.
                foreach (ILimitCriterion c in LimitCriterionList)
                {
                    this.Add(c);
                }
            }
            IList<RequiredRange> requiredRangeList = new List<RequiredRange>();
            if (SerializationHelper.ReadGenericCollection(reader, "RequiredRanges", requiredRangeList))
            {
                // The list read back replaces the current one as is, without the duplicate-key
                // check in AddRequiredRange.
                _reqRanges = requiredRangeList;
            }
        }

        /// <summary>
        /// The parameterless constructor leaves both strings null and both speeds at zero. The
        /// other constructor defaults to an unbounded range.
        /// </summary>
        public class RequiredRange : PersistableBase
        {
            public RequiredRange() { }
            public RequiredRange(string strMatch, string description, double vMin = double.NegativeInfinity, double vMax = double.PositiveInfinity)
            {
                StringMatch = strMatch;
                Description = description;
                SpeedMin = vMin;
                SpeedMax = vMax;
            }
            public string StringMatch { get; set; }
            public string Description { get; set; }
            public double SpeedMin { get; set; }
            public double SpeedMax { get; set; }

            public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
            {
                base.SerializeSimpleTypeMembers(writer);
                writer.WriteValue("StringMatch", this.StringMatch);
                writer.WriteValue("Description", this.Description);
                writer.WriteValue("SpeedMin", this.SpeedMin);
                writer.WriteValue("SpeedMax", this.SpeedMax);
            }

            /// <summary>
            /// Each property is overwritten only when its key is present, so missing entries keep
            /// their current values.
            /// </summary>
            public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
            {
                base.DeserializeSimpleTypeMembers(reader);
                string stringValue = string.Empty;
                if (reader.ReadValue("StringMatch", out stringValue))
                {
                    this.StringMatch = stringValue;
                }
                if (reader.ReadValue("Description", out stringValue))
                {
                    this.Description = stringValue;
                }
                double doubleValue;
                if (reader.ReadValue("SpeedMin", out doubleValue))
                {
                    this.SpeedMin = doubleValue;
                }
                if (reader.ReadValue("SpeedMax", out doubleValue))
                {
                    this.SpeedMax = doubleValue;
                }
            }
        }
        #endregion
    }

    public class LimitCriterion : PersistableBase, ILimitCriterion
    {
        /// <summary>
        /// With Limit at positive infinity, ExceededRegion finds a plot's MaxZ below the test
        /// height unless MaxZ is also infinite, so no region is reported.
        /// </summary>
        public LimitCriterion()
			: base()
        {
			this.Name = "Not Set";
			this.Location = "Not Set";
			this.Limit = double.PositiveInfinity;
			this.Levels = null;
			this.Units = "Not Set";
			this.Parent = null;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="LimitCriterion"/> class.
		/// </summary>
		/// <param name="name">The name given to the criterion in the limit definition.</param>
		/// <param name="location">A string describing the location, used by organizations to decipher the criteria when multiple locations are queried.</param>
		/// <param name="limit">The limit.</param>
		/// <param name="units">The units, used by plotting to determine validity of limits.</param>
        public LimitCriterion(string name, string location = "CG", double limit = 0.0, string units = "")
			: base()
        {
			this.Name = name;
			this.Location = location;
			// With the default limit of 0.0 and empty units, ExceededRegion tests at height zero
			// without any unit scaling.
			this.Limit = limit;
			this.Levels = null;
			this.Units = units;
			this.Parent = null;
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }
		/// <summary>
		/// Gets the location.
		/// </summary>
		/// <value>
		/// The location.
		/// </value>
		public string Location { get; set; }
		/// <summary>
		/// ExceededRegion compares this against the plot's Z values after converting it when Units
		/// is "g".
		/// </summary>
		public double Limit { get; set; }
		/// <summary>
		/// Gets the levels. For adding additional criteria which don't fit in the simple "Mean" and "RMS" base values.
		/// </summary>
		/// <value>
		/// The levels.
		/// </value>
		public IList<double> Levels { get; set; }
		/// <summary>
		/// Only the exact, case-sensitive value "g" triggers the gravity scaling in ExceededRegion.
		/// </summary>
		public string Units { get; set; }
		/// <summary>
		/// Gets the notes.
		/// </summary>
		/// <value>
		/// The notes.
		/// </value>
		public virtual string Notes => string.Empty;
        /// <summary>
        /// Set by LimitCriteria.Add and not serialized; after loading, it is restored when
        /// LimitCriteria reads its "Children" back through Add.
        /// </summary>
        public LimitCriteria Parent { get; set; }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer  )
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Name", this.Name);
            writer.WriteValue("Location", this.Location);
            writer.WriteValue("Limit", this.Limit);
            // Levels is written only when non-null, so a criterion without levels keeps null after
            // a round trip.
            if (this.Levels != null)
            {
                writer.WriteValue("Levels", this.Levels);
            }
            writer.WriteValue("Units", this.Units);
        }

        /// <summary>
        /// Each property is updated only when its key is present; otherwise the constructor's
        /// placeholder values remain.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader  )
        {
            base.DeserializeSimpleTypeMembers(reader);
            string s = string.Empty;
            if (reader.ReadValue("Name", out s)) { this.Name = s; }
            if (reader.ReadValue("Location", out s)) { this.Location = s; }
            double d;
            if (reader.ReadValue("Limit", out d)) { this.Limit = d; }
            double[] lValues;
            if (SerializationHelper.ReadValueArray(reader, "Levels", out lValues))
            {
                // The array read back is stored directly as the Levels list.
                this.Levels = lValues;
            }
            if (reader.ReadValue("Units", out s))
            {
                this.Units = s;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A collection of cross-flow coefficients at a particular frequency, for which a drag coefficient
    /// can be retrieved given hull section identification and sea-state information.
    /// </summary>
    public class CrossFlowCollection : PersistableBase
    {
        #region Protected Fields
        private IDictionary<Guid, ICrossFlowSection> _sections;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Creates a collection with no assigned sections.
        /// </summary>
        public CrossFlowCollection()
        {
            _sections = new Dictionary<Guid, ICrossFlowSection>();
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Import cross-flow coefficients from a feather data file.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when file is missing a channel in columns x,
        /// C_d(x), C_z(x) or C_k(x), or when section has axis-normal value outside the maximum or
        /// minmum component values in the specified file.</exception>
        /// <param name="file"></param>
        /// <param name="sections"></param>
        public void Import(string file, IDictionary<Guid, ISection> sections,
            double re = 0, double T = 1, double phi = 0)
        {
            // Every row of the file must carry all four channels; one row missing any of them
            // fails the whole import.
            string[] reqChannelNames = new string[] { "x", "C_d(x)", "C_z(x)", "C_k(x)" };

            var featherIter = CSVDataImport.ReadToDictCollection(file, '\t');

            //  Verify required channels are present in file
            foreach (string feature in reqChannelNames)
            {
                // Any() over an empty file is false, so a file with no rows passes this check and
                // fails instead at Min() below with InvalidOperationException.
                if (featherIter.Any(d => !d.ContainsKey(feature)))
                {
                    throw new ArgumentException(string.Format("File {0} is missing channel {1}", file, feature));
                }
            }

            double[] xValues = featherIter.Select(d => d["x"]).ToArray();
            // The x range bounds the sections that can be imported; nothing is extrapolated beyond
            // the first or last tabled position.
            double min = xValues.Min(), max = xValues.Max();

            foreach (var guid in sections.Keys)
            {
                double x = sections[guid].PlaneConstant;

                // A section exactly at min or max is accepted; only positions strictly outside the
                // tabled range are rejected.
                if (x > max || x < min)
                {
                    throw new ArgumentException(string.Format(
                        "Hull section at x={0} defined outside of range of given cross-flow coefficients", x));
                }

                // A row matches when its x differs from the section's plane constant by an amount
                // MathUtil.IsZero accepts. The query is lazy and is re-run by each Count() and
                // First() below.
                IEnumerable<IDictionary<string, double>> matches = featherIter.Where(d => MathUtil.IsZero(d["x"] - x));

                // Two or more matching rows make the coefficient ambiguous, so the import stops
                // rather than pick one.
                if (matches.Count() > 1)
                {
                    throw new ArgumentException("Non-unique section matched to data, possibly have " +
                        "two sections defined at same exact location?");
                }

                double c_d = double.NaN;
                double c_z = double.NaN;
                double c_k = double.NaN;

                // With no matching row, each coefficient is interpolated linearly between the
                // neighbouring tabled positions. For example, rows at x=0 and x=2 with C_d 1.0 and
                // 3.0 give C_d 2.0 for a section at x=1.
                if (matches.Count() == 0)
                {
                    // Need to apply interpolation given by data (so sections can be defined)
                    // between provided axis-normal values

                    // Assume it is safe to apply linear interplation since this is tabled data
                    // (which in TH3D is assumed to be evaluated at a small axis-normal intervals).

                    c_d = Interpolators.Linear(xValues, featherIter.Select(d => d["C_d(x)"]).ToArray(),
                        new double[] { x })[0];
                    c_z = Interpolators.Linear(xValues, featherIter.Select(d => d["C_z(x)"]).ToArray(),
                        new double[] { x })[0];
                    c_k = Interpolators.Linear(xValues, featherIter.Select(d => d["C_k(x)"]).ToArray(),
                        new double[] { x })[0];
                }
                else
                {
                    IDictionary<string, double> match = matches.First();

                    c_d = match["C_d(x)"];
                    c_z = match["C_z(x)"];
                    c_k = match["C_k(x)"];
                }

                // Each imported section is a single-point domain at (re, phi, T), so the axis
                // order here must match the constructor's (Reynolds, heel, draft). Because
                // evaluation clamps to this one point, the section returns the same value for
                // every sea state.
                CrossFlowSection section = new CrossFlowSection(new double[] { re },
                    new double[] { phi }, new double[] { T });

                // The setters find cells by exact value, so they must be passed the same re, phi
                // and T used to build the axes.
                section.SetCd(re, phi, T, c_d);
                section.SetCz(re, phi, T, c_z);
                section.SetCk(re, phi, T, c_k);

                // This goes through the indexer, so an existing section under the same guid is
                // replaced rather than rejected, and a change notification is raised per section.
                this[guid] = section;
            }
        }
        /// <summary>
        /// Clears all sections from collection, effectively setting drag force (and
        /// associated force/moment transfer variables) to zero.
        /// </summary>
        public void ClearSections()
        {
            // Evaluation then throws for any section guid that is asked for, because the lookups
            // below index the dictionary directly.
            _sections.Clear();

            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Adds a section to the end of the collection with provided guid.
        /// </summary>
        /// <param name="guid">The guid to key this section to.</param>
        /// <param name="section">The section to add.</param>
        public void AddSection(Guid guid, ICrossFlowSection section)
        {
            // The duplicate check runs before the null check, so a null section under an existing
            // guid reports the duplicate.
            if (_sections.ContainsKey(guid))
            {
                throw new ArgumentException("Section already exists in collection");
            }

            if (section == null)
            {
                throw new NullReferenceException("section is null");
            }

            // The collection only notifies after a successful add; a rejected add leaves both
            // contents and listeners untouched.
            _sections.Add(guid, section);

            RaiseNotifyPersistableStateChanged();
        }
        /// <summary>
        /// Removes the section with given GUID from collection, returns false if GUID does not exist in collection.
        /// </summary>
        /// <param name="guid">GUID of section to remove.</param>
        public bool RemoveSection(Guid guid)
        {
            RaiseNotifyPersistableStateChanged();

            return _sections.Remove(guid);
        }
        /// <summary>
        /// Tests membership of some section guid in collection.
        /// </summary>
        /// <param name="guid">The section guid to test membership of.</param>
        public bool ContainsKey(Guid guid)
        {
            return _sections.ContainsKey(guid);
        }

        /// <summary>
        /// Gets an IDictionary matching the internal sections IDictionary for use in
        /// evaluating drag coefficients in the drag calculator.
        /// </summary>
        /// <param name="sectionData">The sea-state as a CrossFlowStateCollection</param>
        /// <returns></returns>
        public IDictionary<Guid, double> EvaluateDragCoefficients(IDictionary<Guid, CrossFlowSectionState> sectionData)
        {
            // Only guids present in sectionData are evaluated. A guid that is in sectionData but
            // not in this collection throws KeyNotFoundException from the indexing below.
            Dictionary<Guid, double> retval = new Dictionary<Guid, double>();

            foreach (Guid sectionGuid in sectionData.Keys)
            {
                // The value stored is the section's drag coefficient, Cd.
                double c_z = _sections[sectionGuid].EvaluateCd(sectionData[sectionGuid]);
                retval.Add(sectionGuid, c_z);
            }

            return retval;


        }

        /// <summary>
        /// Same contract as EvaluateDragCoefficients, but returns each section's Ck, the moment
        /// coefficient.
        /// </summary>
        public IDictionary<Guid, double> EvaluateMomentArmCoefficients(IDictionary<Guid, CrossFlowSectionState> sectionData)
        {
            Dictionary<Guid, double> retval = new();

            foreach (Guid sectionGuid in sectionData.Keys)
            {
                double c_z = _sections[sectionGuid].EvaluateCk(sectionData[sectionGuid]);
                retval.Add(sectionGuid, c_z);
            }

            return retval;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Get or set the section indexed at some key guid.
        /// </summary>
        /// <param name="guid">The key</param>
        public ICrossFlowSection this[Guid guid]
        {
            get
            {

                // Throws KeyNotFoundException for a guid not in the collection; use ContainsKey
                // first when unsure.
                return _sections[guid];
            }
            // Unlike AddSection, the setter overwrites an existing entry and does not reject a
            // null value.
            set
            {
                if (_sections.ContainsKey(guid))
                {
                    _sections[guid] = value;
                }
                else
                {
                    _sections.Add(guid, value);
                }
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        /// Gets a collection of the section hull guids.
        /// </summary>
        public ICollection<Guid> SectionGuids
        {
            // This is a live view of the keys: it reflects later adds and removes, and enumerating
            // it while the collection changes throws.
            get { return _sections.Keys; }
        }
        /// <summary>
        /// Gets the friendly name of this collection.
        /// </summary>
        public string Name
        {
            get
            {
                return "CrossFlowCollection";
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Implementation of SerializeCompoundTypeMembers that adds CrossFlowCollection members
        /// to a serialized output.
        /// </summary>
        /// <param name="writer">The writer for this instance</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            //  Satisfies obligation to call base implementation
            base.SerializeCompoundTypeMembers(writer);

            SerializationHelper.WriteGenericDictionary(writer, "CrossFlowDragData", _sections);
        }
        /// <summary>
        /// Implementation of DeserializeCompoundTypeMembers that adds CrossFlowCollection members
        /// from a serialized input.
        /// </summary>
        /// <param name="reader">The reader for this instance</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            //  Satisfies obligation to call base implementation
            base.DeserializeCompoundTypeMembers(reader);

            // The data is read into a fresh dictionary so that a failed read leaves the current
            // sections in place.
            IDictionary<Guid, ICrossFlowSection> sections = new Dictionary<Guid, ICrossFlowSection>();

            if (SerializationHelper.ReadGenericDictionary(reader, "CrossFlowDragData", sections))
            {
                // Only replaced when the read reports success; otherwise the sections held before
                // deserialization remain.
                _sections = sections;
            }
        }
        #endregion
    }
}

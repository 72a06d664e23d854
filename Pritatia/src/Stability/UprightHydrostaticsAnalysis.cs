using FenleLio.Framework;

namespace Pritatia.Stability
{
    /// <summary>
    /// Hydrostatics of each load condition floated upright (or at its fixed heel and trim).
    /// </summary>
    public class UprightHydrostaticsAnalysis : PersistableBase, IStabilityAnalysis
    {
        /// <summary>
        /// Name and Description start empty, never null.
        /// </summary>
        public UprightHydrostaticsAnalysis()
            : this(null, null)
        {
        }

        public UprightHydrostaticsAnalysis(string name, string description)
        {
            // Null turns into empty text, so GetDescription and the writer never get null.
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Virtual, so a derived analysis can report another type while keeping this serialization.
        /// </summary>
        public virtual StabilityAnalysisType AnalysisType
        {
            get { return StabilityAnalysisType.Upright; }
        }

        public string GetDescription()
        {
            return Description;
        }

        /// <summary>Names of the sections reported: none are added by the analysis itself.</summary>
        public string SectionNames()
        {
            return string.Empty;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("Name", Name);
            writer.WriteValue("Description", Description);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // A value missing from the reader leaves the current one, which is empty after
            // construction.
            if (reader.ReadValue("Name", out string name)) Name = name;
            if (reader.ReadValue("Description", out string description)) Description = description;
        }
    }
}

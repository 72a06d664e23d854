using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Norsavan.ProductModel;

namespace Pritatia.Resistance
{
    /// <summary>
    /// A propeller of a CFD analysis (see <see cref="ISimericsPropulsorModel"/>).
    /// </summary>
    public class SimericsPropeller : ISimericsPropulsorModel
    {
        private readonly List<SimericsSimulationProfile> profiles = new List<SimericsSimulationProfile>();

        /// <summary>
        /// Defaults: diameter 1.0, hub diameter and hub thickness 0.2, right-handed, and a new
        /// default placement. Every new propeller starts from these.
        /// </summary>
        public SimericsPropeller(uint id)
        {
            Id = id;
            Diameter = 1.0;
            HubDiameter = 0.2;
            HubThickness = 0.2;
            Placement = new PropulsorPlacement();
            Rotation = PropulsorRotation.RightHanded;
        }

        public uint Id { get; private set; }

        /// <summary>
        /// Built with the invariant culture, so id 3 always gives "Propeller 3". Save3dm uses this
        /// as the file name, so two propellers with the same id in one folder write the same file.
        /// </summary>
        public string Name { get { return "Propeller " + Id.ToString(CultureInfo.InvariantCulture); } }

        public double Diameter { get; set; }

        public double HubDiameter { get; set; }

        /// <summary>
        /// Alias of HubThickness: reading or writing either one changes the same value.
        /// </summary>
        public double Thickness { get { return HubThickness; } set { HubThickness = value; } }

        public double HubThickness { get; set; }

        public PropulsorPlacement Placement { get; private set; }

        public PropulsorRotation Rotation { get; set; }

        public PropulsorPerformance PropulsorPerformance { get; set; }

        public IEnumerable<SimericsSimulationProfile> SimulationProfiles { get { return profiles; } }

        /// <summary>Folder <see cref="Save3dm"/> writes to (the analysis folder).</summary>
        public string OutputFolder { get; set; }

        public void AddSimulationProfile(SimericsSimulationProfile profile)
        {
            // Null profiles are ignored, so the list never holds null.
            if (profile != null)
                profiles.Add(profile);
        }

        public SimericsPropeller CopyAs(uint id)
        {
            // The new id is set in the constructor and is not copied from this propeller.
            SimericsPropeller copy = new SimericsPropeller(id);
            copy.Diameter = Diameter;
            copy.HubDiameter = HubDiameter;
            copy.HubThickness = HubThickness;
            // The placement is copied into a new object, so moving the copy does not move this
            // propeller. PropulsorPerformance and the profile objects are shared; only the list
            // holding the profiles is new.
            copy.Placement = new PropulsorPlacement(Placement);
            copy.Rotation = Rotation;
            copy.PropulsorPerformance = PropulsorPerformance;
            copy.profiles.AddRange(profiles);
            copy.OutputFolder = OutputFolder;
            return copy;
        }

        /// <summary>
        /// Writes the propulsor (geometry, performance and profiles) as text to
        /// &lt;OutputFolder&gt;/&lt;Name&gt;.prop; false when no folder is set.
        /// </summary>
        public bool Save3dm()
        {
            // Returns false without writing when the folder is not set or does not exist. The
            // folder is never created here.
            if (string.IsNullOrEmpty(OutputFolder) || !Directory.Exists(OutputFolder))
                return false;
            // Invariant culture keeps the decimal point and number format the same whatever the
            // user's locale.
            CultureInfo c = CultureInfo.InvariantCulture;
            StringBuilder text = new StringBuilder();
            text.AppendLine(string.Format(c, "Id {0}", Id));
            text.AppendLine(string.Format(c, "Diameter {0}", Diameter));
            text.AppendLine(string.Format(c, "HubDiameter {0}", HubDiameter));
            text.AppendLine(string.Format(c, "Thickness {0}", HubThickness));
            text.AppendLine(string.Format(c, "Origin {0} {1} {2}", Placement.Origin.X, Placement.Origin.Y, Placement.Origin.Z));
            text.AppendLine(string.Format(c, "Axis {0} {1} {2}", Placement.XAxis.X, Placement.XAxis.Y, Placement.XAxis.Z));
            text.AppendLine(string.Format(c, "Rotation {0}", Rotation));
            // Performance lines are written only when a performance is set. Each point uses its
            // first three entries, so every point needs at least three.
            if (PropulsorPerformance != null)
                foreach (double[] point in PropulsorPerformance.Points)
                    text.AppendLine(string.Format(c, "Performance {0} {1} {2}", point[0], point[1], point[2]));
            foreach (SimericsSimulationProfile profile in profiles)
                text.AppendLine(string.Format(c, "Profile {0} {1}", profile.Speed, profile.Rpm));
            // An existing file of the same name is overwritten.
            File.WriteAllText(Path.Combine(OutputFolder, Name + ".prop"), text.ToString());
            return true;
        }
    }
}

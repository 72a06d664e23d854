using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Utilities
{
    /// <summary>
    /// The manager's part of the model file: its settings and the product-model document, and the
    /// document the plug-in starts with.
    /// </summary>
    public partial class OrcaManager
    {
        /// <summary>Version of the settings block written to the model file.</summary>
        private const int ArchiveVersion = 1;

        private const string ProductModelFileKey = "ProductModel.Document";
        private const string ProductModelFilePrefix = "ProductModel.File/";

        /// <summary>
        /// The product-model document, made when none is open yet: a root taxon "ProductModel"
        /// holding the "Studies" and "Catalogs" taxonomies, saved in a folder of its own under the
        /// temporary folder until the model file is saved.
        /// </summary>
        public IDocument EnsureDocument()
        {
            if (document != null)
                return document;
            // Each new document gets its own folder named by a fresh GUID, so two documents never
            // share files.
            string folder = Path.Combine(Path.GetTempPath(), "Pritatia", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The working directory is put back afterwards, even if a step below throws.
            string current = Environment.CurrentDirectory;
            try
            {
                Document created = new Document(Path.Combine(folder, "ProductModel.xml"));
                RootTaxon<CompositeTaxon, LeafTaxon> root = new RootTaxon<CompositeTaxon, LeafTaxon>();
                root.AppendChildTaxonomy("Studies", null, true);
                root.AppendChildTaxonomy("Catalogs", null, true);
                created.AddInstance(root);
                created.AddEntryPoint("ProductModel", root);
                // The field is set only after the taxonomies are built. If a step throws, it stays
                // null and the next call starts again in a new folder.
                document = created;
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
            return document;
        }

        /// <summary>
        /// Static, so handlers outlive ResetWithNewDocument, which replaces the instance. The
        /// handlers are shared by every instance.
        /// </summary>
        private static EventHandler settingsChanged;

        /// <summary>
        /// Adds a handler called when the settings change (a file is read, the settings form
        /// applies, the manager is reset); it is kept across resets.
        /// </summary>
        public void AddSettingsChangedHandler(EventHandler handler)
        {
            settingsChanged += handler;
        }

        /// <summary>Tells the handlers added with <see cref="AddSettingsChangedHandler(EventHandler)"/> that the settings changed.</summary>
        public void OnSettingsChanged()
        {
            // The local copy keeps the list from changing between the null check and the call.
            EventHandler handlers = settingsChanged;
            if (handlers != null)
                handlers(this, EventArgs.Empty);
        }

        /// <summary>
        /// Goes back to default settings with a new, empty product model (the model file was
        /// closed or another is being opened).
        /// </summary>
        public void ResetWithNewDocument()
        {
            // This object is left as it is. The event is raised by the new instance, so handlers
            // get it as sender.
            instance = new OrcaManager();
            instance.EnsureDocument();
            instance.OnSettingsChanged();
        }

        /// <summary>
        /// True when the object is already stored in one of the document's databases.
        /// </summary>
        public bool IsStored(IReferenceable referenceable)
        {
            // An object with no moniker counts as not stored.
            if (referenceable == null || referenceable.Moniker == null)
                return false;
            foreach (IDatabase database in Databases)
                if (database.Contains(referenceable.Moniker))
                    return true;
            return false;
        }

        /// <summary>The model's forward axis (toward the bow).</summary>
        public On3dVector ForwardAxis { get { return ForwardVector(); } }

        /// <summary>The model's up axis.</summary>
        public On3dVector UpAxis { get { return UpVector(); } }

        /// <summary>The model's starboard axis.</summary>
        public On3dVector StarboardAxis { get { return -1.0 * PortVector(); } }

        /// <summary>
        /// World (mold) point of a centre of gravity given as LCG, TCG and VCG in ship coordinates.
        /// </summary>
        public On3dPoint GetMoldCoordinates(double lcg, double tcg, double vcg)
        {
            return ToModelPoint(lcg, tcg, vcg);
        }

        #region Model file

        /// <summary>
        /// Doubles are written with "R" in the invariant culture so they read back exactly. Flags
        /// and enums are written by ToString and read back by TryParse. Keys must match
        /// ApplyArchiveSettings.
        /// </summary>
        private Dictionary<string, string> SettingsForArchive()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            Dictionary<string, string> s = new Dictionary<string, string>();
            s["ProjectTitle"] = ProjectTitle;
            s["CompanyName"] = CompanyName;
            s["LogoFileName"] = LogoFileName;
            s["MpExecutablePath"] = MpExecutablePath;
            s["GravitationalConstant"] = GravitationalConstant.ToString("R", c);
            s["FluidType"] = fluidType.ToString();
            s["CustomFluidDensity"] = customFluidDensity.ToString("R", c);
            s["HeelThreshold"] = HeelThreshold.ToString("R", c);
            s["TrimThreshold"] = TrimThreshold.ToString("R", c);
            s["RequirePreFloat"] = RequirePreFloat.ToString();
            s["Gridlines"] = Gridlines.ToString();
            s["Axes"] = Axes.ToString();
            s["WorldAxes"] = WorldAxes.ToString();
            s["ControlPolygons"] = ControlPolygons.ToString();
            s["BowLeft"] = BowLeft.ToString();
            s["AlphaFactor"] = AlphaFactor.ToString("R", c);
            s["OrcaDynamicAnalysisPolylineType"] = OrcaDynamicAnalysisPolylineType.ToString(c);
            s["RTHydrostatics"] = RTHydrostatics.ToString();
            s["RTHydrostaticsModalDisplay"] = RTHydrostaticsModalDisplay.ToString();
            s["RTSectionAreaCurve"] = RTSectionAreaCurve.ToString();
            s["UseMeshSections"] = UseMeshSections.ToString();
            s["HullSpecial"] = HullSpecial.ToString();
            s["SectionalAreaScale"] = SectionalAreaScale.ToString("R", c);
            s["Forward"] = forward.ToString();
            s["Up"] = up.ToString();
            // Written as 0 when there are no mesh parameters. Reading ignores counts of 0 or less,
            // so the parameters then stay unset.
            s["MeshGridMinCount"] = (meshParameters == null ? 0 : meshParameters.m_grid_min_count).ToString(c);
            s["UColor"] = ColorText(UColor);
            s["VColor"] = ColorText(VColor);
            s["ChineColor"] = ColorText(ChineColor);
            s["AlphaColor"] = ColorText(AlphaColor);
            s["HullAssistantFrontColor"] = ColorText(HullAssistantFrontColor);
            s["HullAssistantBackColor"] = ColorText(HullAssistantBackColor);
            s["DimensionColor"] = ColorText(DimensionColor);
            // Report entries are flattened under the "Report.Custom." and "Report.Path." prefixes,
            // which ApplyArchiveSettings strips when reading back.
            foreach (KeyValuePair<string, bool> entry in customReport)
                s["Report.Custom." + entry.Key] = entry.Value.ToString();
            foreach (KeyValuePair<string, string> entry in reportPath)
                s["Report.Path." + entry.Key] = entry.Value;
            // The product model is saved and its files (the document file and its databases'
            // folders, which it names by relative paths) are carried in the model file.
            Document doc = document as Document;
            if (doc != null)
            {
                string current = Environment.CurrentDirectory;
                try
                {
                    // Saved first so the files copied below match the document in memory.
                    doc.Save();
                    string fileName = Path.GetFullPath(doc.FileName);
                    string folder = Path.GetDirectoryName(fileName);
                    // Only the file name is stored. On reading, the files are unpacked into a new
                    // folder and the document is loaded from there.
                    s[ProductModelFileKey] = Path.GetFileName(fileName);
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        // Paths are stored relative, with forward slashes. For folder "C:\T\x",
                        // the file "C:\T\x\db\a.dat" gives the key "ProductModel.File/db/a.dat",
                        // with the bytes as base64.
                        string relative = file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/');
                        s[ProductModelFilePrefix + relative] = Convert.ToBase64String(File.ReadAllBytes(file));
                    }
                }
                finally
                {
                    Environment.CurrentDirectory = current;
                }
            }
            return s;
        }

        private static string ColorText(OnColor color)
        {
            // A null colour is written as empty text, which ParseColor answers with its fallback.
            // Red gives "255,0,0".
            return color == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", color.Red(), color.Green(), color.Blue());
        }

        private static OnColor ParseColor(string text, OnColor fallback)
        {
            // Anything other than three comma-separated integers keeps the fallback.
            string[] parts = (text ?? string.Empty).Split(',');
            int r, g, b;
            if (parts.Length == 3 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out r)
                && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out g)
                && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
                return new OnColor(r, g, b);
            return fallback;
        }

        /// <summary>
        /// On import, none of the settings are touched. Only the product model's databases are
        /// taken.
        /// </summary>
        private void ApplyArchiveSettings(Dictionary<string, string> s, bool import)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            string v;
            double d;
            bool enabled;
            int n;
            if (!import)
            {
                if (s.TryGetValue("ProjectTitle", out v)) ProjectTitle = v;
                if (s.TryGetValue("CompanyName", out v)) CompanyName = v;
                if (s.TryGetValue("LogoFileName", out v)) LogoFileName = v;
                if (s.TryGetValue("MpExecutablePath", out v)) MpExecutablePath = v;
                if (s.TryGetValue("GravitationalConstant", out v) && double.TryParse(v, NumberStyles.Float, c, out d)) GravitationalConstant = d;
                if (s.TryGetValue("CustomFluidDensity", out v) && double.TryParse(v, NumberStyles.Float, c, out d)) customFluidDensity = d;
                if (s.TryGetValue("FluidType", out v)) Enum.TryParse(v, out fluidType);
                if (s.TryGetValue("HeelThreshold", out v) && double.TryParse(v, NumberStyles.Float, c, out d)) HeelThreshold = d;
                if (s.TryGetValue("TrimThreshold", out v) && double.TryParse(v, NumberStyles.Float, c, out d)) TrimThreshold = d;
                if (s.TryGetValue("RequirePreFloat", out v) && bool.TryParse(v, out enabled)) RequirePreFloat = enabled;
                if (s.TryGetValue("Gridlines", out v) && bool.TryParse(v, out enabled)) Gridlines = enabled;
                if (s.TryGetValue("Axes", out v) && bool.TryParse(v, out enabled)) Axes = enabled;
                if (s.TryGetValue("WorldAxes", out v) && bool.TryParse(v, out enabled)) WorldAxes = enabled;
                if (s.TryGetValue("ControlPolygons", out v) && bool.TryParse(v, out enabled)) ControlPolygons = enabled;
                if (s.TryGetValue("BowLeft", out v) && bool.TryParse(v, out enabled)) BowLeft = enabled;
                if (s.TryGetValue("AlphaFactor", out v) && double.TryParse(v, NumberStyles.Float, c, out d)) AlphaFactor = d;
                if (s.TryGetValue("OrcaDynamicAnalysisPolylineType", out v) && int.TryParse(v, NumberStyles.Integer, c, out n)) OrcaDynamicAnalysisPolylineType = n;
                if (s.TryGetValue("RTHydrostatics", out v) && bool.TryParse(v, out enabled)) RTHydrostatics = enabled;
                if (s.TryGetValue("RTHydrostaticsModalDisplay", out v) && bool.TryParse(v, out enabled)) RTHydrostaticsModalDisplay = enabled;
                if (s.TryGetValue("RTSectionAreaCurve", out v) && bool.TryParse(v, out enabled)) RTSectionAreaCurve = enabled;
                if (s.TryGetValue("UseMeshSections", out v) && bool.TryParse(v, out enabled)) UseMeshSections = enabled;
                if (s.TryGetValue("HullSpecial", out v) && bool.TryParse(v, out enabled)) HullSpecial = enabled;
                if (s.TryGetValue("SectionalAreaScale", out v) && double.TryParse(v, NumberStyles.Float, c, out d)) SectionalAreaScale = d;
                if (s.TryGetValue("Forward", out v)) Enum.TryParse(v, out forward);
                if (s.TryGetValue("Up", out v)) Enum.TryParse(v, out up);
                // Only a positive count replaces the mesh parameters, starting from
                // OrcaMeshDefaults.
                if (s.TryGetValue("MeshGridMinCount", out v) && int.TryParse(v, NumberStyles.Integer, c, out n) && n > 0)
                {
                    meshParameters = OrcaMeshDefaults;
                    meshParameters.m_grid_min_count = n;
                }
                if (s.TryGetValue("UColor", out v)) UColor = ParseColor(v, UColor);
                if (s.TryGetValue("VColor", out v)) VColor = ParseColor(v, VColor);
                if (s.TryGetValue("ChineColor", out v)) ChineColor = ParseColor(v, ChineColor);
                if (s.TryGetValue("AlphaColor", out v)) AlphaColor = ParseColor(v, AlphaColor);
                if (s.TryGetValue("HullAssistantFrontColor", out v)) HullAssistantFrontColor = ParseColor(v, HullAssistantFrontColor);
                if (s.TryGetValue("HullAssistantBackColor", out v)) HullAssistantBackColor = ParseColor(v, HullAssistantBackColor);
                if (s.TryGetValue("DimensionColor", out v)) DimensionColor = ParseColor(v, DimensionColor);
                // A "Report.Custom." entry whose value is not a flag is skipped.
                foreach (KeyValuePair<string, string> entry in s)
                {
                    if (entry.Key.StartsWith("Report.Custom.", StringComparison.Ordinal) && bool.TryParse(entry.Value, out enabled))
                        customReport[entry.Key.Substring("Report.Custom.".Length)] = enabled;
                    else if (entry.Key.StartsWith("Report.Path.", StringComparison.Ordinal))
                        reportPath[entry.Key.Substring("Report.Path.".Length)] = entry.Value;
                }
            }

            // The product model saved with the file replaces the current one on open; on import
            // its databases are added to the open document.
            if (s.TryGetValue(ProductModelFileKey, out v) && !string.IsNullOrEmpty(v))
            {
                string current = Environment.CurrentDirectory;
                try
                {
                    // A fresh folder, so unpacked files never land on another document's files.
                    string folder = Path.Combine(Path.GetTempPath(), "Pritatia", Guid.NewGuid().ToString("N"));
                    foreach (KeyValuePair<string, string> entry in s)
                    {
                        if (!entry.Key.StartsWith(ProductModelFilePrefix, StringComparison.Ordinal))
                            continue;
                        string relative = entry.Key.Substring(ProductModelFilePrefix.Length);
                        // Each entry is resolved to a full path. One whose path leads out of the
                        // folder, such as "../x", is skipped.
                        string target = Path.GetFullPath(Path.Combine(folder, relative.Replace('/', Path.DirectorySeparatorChar)));
                        if (!target.StartsWith(folder, StringComparison.Ordinal))
                            continue;
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.WriteAllBytes(target, Convert.FromBase64String(entry.Value));
                    }
                    // v is the document's file name within the unpacked folder.
                    IDocument loaded = FenleLio.Framework.Business.Document.Load(Path.Combine(folder, v));
                    if (loaded != null)
                    {
                        // On open, or when nothing is open yet, the loaded document replaces the
                        // current one. On import, only its databases are added to the current one.
                        if (!import || document == null)
                            document = loaded;
                        else
                            foreach (IDatabase database in loaded.DatabaseManager.Databases)
                                document.DatabaseManager.AddDatabase(database);
                    }
                }
                finally
                {
                    Environment.CurrentDirectory = current;
                }
            }
            // The manager always ends up with a document, even when the file holds no product
            // model or loading returned null.
            EnsureDocument();
        }

        /// <summary>
        /// Layout: the version, the entry count, then that many key and value strings. Any
        /// exception gives false, and part of the block may already be written by then.
        /// </summary>
        private bool WriteArchive(Action<int> writeInt, Action<string> writeString)
        {
            try
            {
                Dictionary<string, string> settings = SettingsForArchive();
                writeInt(ArchiveVersion);
                writeInt(settings.Count);
                foreach (KeyValuePair<string, string> entry in settings)
                {
                    writeString(entry.Key);
                    writeString(entry.Value ?? string.Empty);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool ReadArchive(Func<int> readInt, Func<string> readString, bool import)
        {
            try
            {
                // A version outside 1 to ArchiveVersion is rejected before anything is applied.
                int version = readInt();
                if (version < 1 || version > ArchiveVersion)
                    return false;
                int count = readInt();
                Dictionary<string, string> settings = new Dictionary<string, string>();
                for (int i = 0; i < count; i++)
                {
                    string key = readString();
                    // With a repeated key, the last value wins.
                    settings[key] = readString();
                }
                // If applying throws, handlers are not told, and the settings read before the
                // failure stay applied.
                ApplyArchiveSettings(settings, import);
                OnSettingsChanged();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Writes the manager's settings and product model to the model file.</summary>
        public bool Write(Rhino.RhinoDoc doc, Rhino.FileIO.BinaryArchiveWriter archive, Rhino.FileIO.FileWriteOptions options)
        {
            return archive != null && WriteArchive(archive.WriteInt, archive.WriteString);
        }

        /// <summary>Writes the manager's settings and product model to the model file.</summary>
        public bool Write(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
        {
            return archive != null && WriteArchive(i => archive.WriteInt(i), s => archive.WriteString(s));
        }

        /// <summary>Reads the manager's settings and product model from the model file.</summary>
        public bool Read(Rhino.RhinoDoc doc, Rhino.FileIO.BinaryArchiveReader archive, Rhino.FileIO.FileReadOptions options, DocumentReadMode readMode)
        {
            return archive != null && ReadArchive(archive.ReadInt, archive.ReadString, readMode == DocumentReadMode.Import);
        }

        /// <summary>Reads the manager's settings and product model from the model file.</summary>
        public bool Read(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, DocumentReadMode readMode)
        {
            if (archive == null)
                return false;
            // This archive reports failure by return value. The lambdas turn that into an
            // exception so ReadArchive ends with false.
            return ReadArchive(
                () => { int i = 0; if (!archive.ReadInt(ref i)) throw new EndOfStreamException(); return i; },
                () => { string s = string.Empty; if (!archive.ReadString(ref s)) throw new EndOfStreamException(); return s; },
                readMode == DocumentReadMode.Import);
        }

        #endregion
    }
}

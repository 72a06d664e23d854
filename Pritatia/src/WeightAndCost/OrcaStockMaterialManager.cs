using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The stock material library: the materials the user can assign to model objects. The
    /// library is kept in an XML file of the user's application data, read on first use and
    /// written by <see cref="Save"/>; it can be exported to XML or CSV and merged from XML.
    /// </summary>
    public class OrcaStockMaterialManager
    {
        private static OrcaStockMaterialManager singleton;

        private readonly List<IOrcaStockMaterial> materials = new List<IOrcaStockMaterial>();

        private string libraryPath;

        /// <summary>
        /// A library kept in the given file (read now when it exists).
        /// </summary>
        public OrcaStockMaterialManager(string path)
        {
            libraryPath = path;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                foreach (IOrcaStockMaterial material in ReadXml(path))
                    materials.Add(material);
            }
        }

        /// <summary>
        /// The library of the user: MisaDex/StockMaterialLibrary.xml in the application data folder.
        /// </summary>
        public static OrcaStockMaterialManager Singleton
        {
            get
            {
                if (singleton == null)
                    singleton = new OrcaStockMaterialManager(DefaultLibraryPath);
                return singleton;
            }
            set { singleton = value; }
        }

        public static OrcaStockMaterialManager Instance { get { return Singleton; } }

        /// <summary>File of the user's library.</summary>
        public static string DefaultLibraryPath
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (string.IsNullOrEmpty(folder))
                    folder = Path.GetTempPath();
                return Path.Combine(Path.Combine(folder, "MisaDex"), "StockMaterialLibrary.xml");
            }
        }

        /// <summary>File the library is saved to.</summary>
        public string LibraryPath
        {
            get { return libraryPath; }
            set { libraryPath = value; }
        }

        /// <summary>The materials of the library.</summary>
        public IList<IOrcaStockMaterial> Materials { get { return materials.AsReadOnly(); } }

        public IList<IOrcaStockMaterial> GetMaterials() { return Materials; }

        /// <summary>The material with the id, or null.</summary>
        public IOrcaStockMaterial Find(Guid guid)
        {
            foreach (IOrcaStockMaterial material in materials)
                if (material.Guid == guid)
                    return material;
            return null;
        }

        public void Add(IOrcaStockMaterial material)
        {
            if (material != null && !materials.Contains(material))
                materials.Add(material);
        }

        public void Remove(IOrcaStockMaterial material)
        {
            materials.Remove(material);
        }

        /// <summary>Writes the library to its file.</summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(libraryPath))
                return;
            string folder = Path.GetDirectoryName(libraryPath);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            ExportToXML(libraryPath);
        }

        #region Export and merge

        private static readonly string[] KindNames = { "point", "curve", "surface", "solid" };

        /// <summary>Name of a material kind as written in the files (point, curve, surface, solid).</summary>
        public static string KindName(int kind)
        {
            return kind >= 0 && kind < KindNames.Length ? KindNames[kind] : KindNames[0];
        }

        /// <summary>Kind of a material from its file name; -1 when unknown.</summary>
        public static int KindFromName(string name)
        {
            for (int i = 0; i < KindNames.Length; i++)
                if (string.Compare(KindNames[i], name, StringComparison.OrdinalIgnoreCase) == 0)
                    return i;
            return -1;
        }

        /// <summary>Writes the materials to an XML file.</summary>
        public void ExportToXML(string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartElement("StockMaterialLibrary");
                foreach (IOrcaStockMaterial material in materials)
                {
                    IOrcaStockMaterialState state = material.State;
                    writer.WriteStartElement("Material");
                    writer.WriteAttributeString("Name", material.Name);
                    writer.WriteAttributeString("ID", material.Guid.ToString());
                    writer.WriteAttributeString("Type", KindName(material.getType()));
                    writer.WriteAttributeString("Mass", state.MassConstant.ToString("R", CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("MaterialCost", state.CostPerUnitMass.ToString("R", CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("LaborCost", state.LaborCost.ToString("R", CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        // Plain decimals (no exponent), as the merge command reads them.
        private const string CsvNumber = "0.###############";

        /// <summary>
        /// Writes the materials to a CSV file in SI units, in the layout the merge command reads:
        /// a "Material Name" header, then name, ID, type, mass, material cost and labour cost.
        /// </summary>
        public void ExportToCSV(string fileName)
        {
            CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
            StringBuilder text = new StringBuilder();
            text.AppendLine("Material Name,ID,Type,Mass,Material Cost,Labor Cost");
            foreach (IOrcaStockMaterial material in materials)
            {
                IOrcaStockMaterialState state = material.State;
                text.AppendLine(string.Join(",", new string[]
                {
                    material.Name.Replace(",", " "),
                    material.Guid.ToString(),
                    KindName(material.getType()),
                    state.MassConstant.ToString(CsvNumber, culture),
                    state.CostPerUnitMass.ToString(CsvNumber, culture),
                    state.LaborCost.ToString(CsvNumber, culture)
                }));
            }
            File.WriteAllText(fileName, text.ToString());
        }

        /// <summary>The materials of an XML library file.</summary>
        public static IList<IOrcaStockMaterial> ReadXml(string fileName)
        {
            List<IOrcaStockMaterial> read = new List<IOrcaStockMaterial>();
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            XmlNodeList nodes = document.SelectNodes("/StockMaterialLibrary/Material");
            if (nodes == null)
                return read;
            foreach (XmlElement node in nodes)
            {
                int kind = KindFromName(node.GetAttribute("Type"));
                if (kind < 0)
                    continue;
                OrcaStockMaterial material = OrcaStockMaterial.Create(kind);
                Guid id;
                if (Guid.TryParse(node.GetAttribute("ID"), out id))
                    material.Guid = id;
                material.ApplyState(new OrcaStockMaterialState(kind, node.GetAttribute("Name"),
                    ParseDouble(node.GetAttribute("Mass")), ParseDouble(node.GetAttribute("MaterialCost")),
                    ParseDouble(node.GetAttribute("LaborCost"))));
                read.Add(material);
            }
            return read;
        }

        /// <summary>
        /// Merges an XML library file: a material whose id is in the library replaces that
        /// material's values (when of the same kind), any other is added. The library is saved.
        /// </summary>
        public void OpenAndMergeDocument(string fileName)
        {
            foreach (IOrcaStockMaterial material in ReadXml(fileName))
            {
                IOrcaStockMaterial existing = Find(material.Guid);
                if (existing != null && existing.getType() == material.getType())
                {
                    existing.Modify(material.State);
                    continue;
                }
                if (existing != null)
                    ((OrcaStockMaterial)material).Guid = Guid.NewGuid();
                Add(material);
            }
            Save();
        }

        private static double ParseDouble(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
        }

        #endregion
    }
}

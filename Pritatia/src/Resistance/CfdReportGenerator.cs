using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Rhino.Geometry;

namespace Pritatia.Resistance
{
    /// <summary>
    /// The CFD results report: reads the result tables of CFD runs (comma-separated columns with
    /// a header row), averages each column over the last rows of each run and writes a summary
    /// table (CSV, opens in a spreadsheet) into the results folder. Also reads the set-up of a run
    /// (directions, centre of gravity, symmetry, named expressions) from its project file.
    /// </summary>
    public class CfdReportGenerator
    {
        /// <summary>The set-up of a CFD run as read from its project file.</summary>
        public class SimulationInfo
        {
            public SimulationInfo()
            {
                UpDirection = new Vector3d(0.0, 0.0, 1.0);
                ForwardDirection = new Vector3d(1.0, 0.0, 0.0);
                BodyCG = new Point3d(0.0, 0.0, 0.0);
                Expressions = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            }

            public Vector3d UpDirection { get; set; }

            public Vector3d ForwardDirection { get; set; }

            public Point3d BodyCG { get; set; }

            /// <summary>True when only half the body was modelled.</summary>
            public bool Symmetric { get; set; }

            /// <summary>Named values of the run (sinkage, trim, ...).</summary>
            public Dictionary<string, double> Expressions { get; private set; }
        }

        /// <summary>What the report is about and how it averages.</summary>
        public class Parameters
        {
            public string ProjectTitle { get; set; }

            public string ProjectName { get; set; }

            public string Description { get; set; }

            /// <summary>Number of last rows of each result table averaged.</summary>
            public int AveragingRows { get; set; }

            /// <summary>Folder the report is written to.</summary>
            public string ResultsFolder { get; set; }
        }

        private readonly Parameters parameters;

        public CfdReportGenerator(Parameters parameters)
        {
            this.parameters = parameters ?? new Parameters();
        }

        /// <summary>File the last report was written to.</summary>
        public string ReportFile { get; private set; }

        /// <summary>
        /// Writes the summary of the result tables (one row per table: its name and the average of
        /// each column over the last rows) to "&lt;project name&gt; CFD Report.csv" in the results folder.
        /// </summary>
        public void CreateExcelReport(IEnumerable<string> resultsFiles)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            int rows = Math.Max(1, parameters.AveragingRows);
            List<string> columns = new List<string>();
            List<KeyValuePair<string, Dictionary<string, double>>> summaries = new List<KeyValuePair<string, Dictionary<string, double>>>();
            foreach (string file in resultsFiles ?? Enumerable.Empty<string>())
            {
                if (!File.Exists(file))
                    continue;
                string[] lines = File.ReadAllLines(file).Where(l => !string.IsNullOrWhiteSpace(l)).ToArray();
                if (lines.Length < 2)
                    continue;
                string[] header = lines[0].Split(',').Select(h => h.Trim().Trim('"')).ToArray();
                double[] sums = new double[header.Length];
                int[] counts = new int[header.Length];
                foreach (string line in lines.Skip(Math.Max(1, lines.Length - rows)))
                {
                    string[] cells = line.Split(',');
                    for (int i = 0; i < header.Length && i < cells.Length; i++)
                    {
                        double value;
                        if (double.TryParse(cells[i].Trim().Trim('"'), NumberStyles.Float, c, out value))
                        {
                            sums[i] += value;
                            counts[i]++;
                        }
                    }
                }
                Dictionary<string, double> averages = new Dictionary<string, double>();
                for (int i = 0; i < header.Length; i++)
                {
                    if (counts[i] == 0 || string.IsNullOrEmpty(header[i]))
                        continue;
                    averages[header[i]] = sums[i] / counts[i];
                    if (!columns.Contains(header[i]))
                        columns.Add(header[i]);
                }
                summaries.Add(new KeyValuePair<string, Dictionary<string, double>>(Path.GetFileNameWithoutExtension(file), averages));
            }
            if (summaries.Count == 0)
                throw new InvalidOperationException("No readable result tables were given.");

            StringBuilder text = new StringBuilder();
            text.AppendLine("Project," + Quote(parameters.ProjectTitle));
            text.AppendLine("Name," + Quote(parameters.ProjectName));
            text.AppendLine("Description," + Quote(parameters.Description));
            text.AppendLine(string.Format(c, "Averaged over the last,{0},rows", rows));
            text.AppendLine();
            text.AppendLine("Run," + string.Join(",", columns.Select(Quote)));
            foreach (KeyValuePair<string, Dictionary<string, double>> summary in summaries)
            {
                IEnumerable<string> cells = columns.Select(col => summary.Value.ContainsKey(col) ? summary.Value[col].ToString("R", c) : string.Empty);
                text.AppendLine(Quote(summary.Key) + "," + string.Join(",", cells));
            }
            string folder = string.IsNullOrEmpty(parameters.ResultsFolder) ? Directory.GetCurrentDirectory() : parameters.ResultsFolder;
            string name = string.IsNullOrEmpty(parameters.ProjectName) ? "CFD" : parameters.ProjectName;
            foreach (char bad in Path.GetInvalidFileNameChars())
                name = name.Replace(bad, '_');
            ReportFile = Path.Combine(folder, name + " CFD Report.csv");
            File.WriteAllText(ReportFile, text.ToString());
        }

        private static string Quote(string text)
        {
            return "\"" + (text ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Reads the set-up of a run from its project file: elements named UpDirection,
        /// ForwardDirection and BodyCG (x, y, z attributes or "x y z" text), Symmetric (true or
        /// false) and Expression (name and value attributes). Missing entries keep their defaults.
        /// </summary>
        public static bool GetSimulationInfo(XmlDocument xml, ref SimulationInfo info, ref string message)
        {
            if (xml == null || xml.DocumentElement == null)
            {
                message = "The project file is empty.";
                return false;
            }
            if (info == null)
                info = new SimulationInfo();
            try
            {
                foreach (XmlElement element in xml.GetElementsByTagName("*"))
                {
                    string tag = element.LocalName;
                    double[] xyz;
                    if (string.Equals(tag, "UpDirection", StringComparison.OrdinalIgnoreCase) && ReadVector(element, out xyz))
                        info.UpDirection = new Vector3d(xyz[0], xyz[1], xyz[2]);
                    else if (string.Equals(tag, "ForwardDirection", StringComparison.OrdinalIgnoreCase) && ReadVector(element, out xyz))
                        info.ForwardDirection = new Vector3d(xyz[0], xyz[1], xyz[2]);
                    else if (string.Equals(tag, "BodyCG", StringComparison.OrdinalIgnoreCase) && ReadVector(element, out xyz))
                        info.BodyCG = new Point3d(xyz[0], xyz[1], xyz[2]);
                    else if (string.Equals(tag, "Symmetric", StringComparison.OrdinalIgnoreCase))
                        info.Symmetric = string.Equals(element.InnerText.Trim(), "true", StringComparison.OrdinalIgnoreCase) || element.InnerText.Trim() == "1";
                    else if (string.Equals(tag, "Expression", StringComparison.OrdinalIgnoreCase))
                    {
                        double value;
                        string name = element.GetAttribute("name");
                        string text = element.HasAttribute("value") ? element.GetAttribute("value") : element.InnerText;
                        if (!string.IsNullOrEmpty(name) && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                            info.Expressions[name] = value;
                    }
                }
                message = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        private static bool ReadVector(XmlElement element, out double[] xyz)
        {
            xyz = new double[3];
            CultureInfo c = CultureInfo.InvariantCulture;
            if (element.HasAttribute("x") && element.HasAttribute("y") && element.HasAttribute("z"))
                return double.TryParse(element.GetAttribute("x"), NumberStyles.Float, c, out xyz[0])
                    && double.TryParse(element.GetAttribute("y"), NumberStyles.Float, c, out xyz[1])
                    && double.TryParse(element.GetAttribute("z"), NumberStyles.Float, c, out xyz[2]);
            string[] parts = element.InnerText.Split(new[] { ' ', ',', ';', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length == 3
                && double.TryParse(parts[0], NumberStyles.Float, c, out xyz[0])
                && double.TryParse(parts[1], NumberStyles.Float, c, out xyz[1])
                && double.TryParse(parts[2], NumberStyles.Float, c, out xyz[2]);
        }
    }
}

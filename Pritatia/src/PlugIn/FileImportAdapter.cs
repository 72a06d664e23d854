using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Reads the hull files the plug-in opens and imports: Precal section files (.hul, the layout
    /// the project's own Precal export writes). FastShip surface files (.srf, .pex) are not read:
    /// the project holds no description of their layout.
    /// </summary>
    public static class FileImportAdapter
    {
        private static readonly char[] Separators = { '\t', ' ' };

        /// <summary>
        /// Adds the sections of a Precal section file as closed polylines, on a layer named after
        /// the ship. The file holds the ship name; LBP, beam and the section count; then per section
        /// "station count 0.0", the offsets (y) and the heights (z), one line each. Stations run
        /// 0..20 over LBP. False when the file does not follow that layout.
        /// </summary>
        public static bool ReadPrecalFile(MRhinoDoc doc, string fileName)
        {
            if (doc == null || string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return false;
            string[] lines = File.ReadAllLines(fileName);
            if (lines.Length < 2)
                return false;
            string name = lines[0].Trim();
            double[] header = Numbers(lines[1]);
            if (header == null || header.Length < 3)
                return false;
            double lbp = header[0];
            int sectionCount = (int)header[2];
            if (lbp <= 0.0 || sectionCount < 0 || lines.Length < 2 + 3 * sectionCount)
                return false;

            List<OnPolyline> sections = new List<OnPolyline>();
            for (int s = 0; s < sectionCount; s++)
            {
                double[] station = Numbers(lines[2 + 3 * s]);
                double[] y = Numbers(lines[3 + 3 * s]);
                double[] z = Numbers(lines[4 + 3 * s]);
                if (station == null || station.Length < 2 || y == null || z == null)
                    return false;
                int count = (int)station[1];
                if (count < 2 || y.Length < count || z.Length < count)
                    return false;
                double x = station[0] / 20.0 * lbp;
                OnPolyline polyline = new OnPolyline();
                for (int i = 0; i < count; i++)
                    polyline.Append(new On3dPoint(x, y[i], z[i]));
                // The writer leaves out the closing point; it is added back.
                polyline.Append(new On3dPoint(x, y[0], z[0]));
                sections.Add(polyline);
            }

            On3dmObjectAttributes attributes = new On3dmObjectAttributes();
            attributes.m_layer_index = LayerHelper.AddLayer(doc, string.IsNullOrEmpty(name) ? Path.GetFileNameWithoutExtension(fileName) : name);
            foreach (OnPolyline polyline in sections)
                doc.AddCurveObject(polyline, attributes);
            doc.Redraw();
            return true;
        }

        /// <summary>FastShip .srf files are not read (see the class summary).</summary>
        public static bool ReadSrfFile(MRhinoDoc doc, string fileName)
        {
            throw new NotSupportedException("Reading FastShip .srf files is not available in this build.");
        }

        /// <summary>FastShip .pex files are not read (see the class summary).</summary>
        public static bool ReadPexFile(MRhinoDoc doc, string fileName)
        {
            throw new NotSupportedException("Reading FastShip .pex files is not available in this build.");
        }

        /// <summary>The numbers of a line, or null when an entry is not a number.</summary>
        private static double[] Numbers(string line)
        {
            if (line == null)
                return null;
            List<double> values = new List<double>();
            foreach (string token in line.Split(Separators, StringSplitOptions.RemoveEmptyEntries))
            {
                double value;
                if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return null;
                values.Add(value);
            }
            return values.ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Pritatia.HullAssistant;

namespace Pritatia.Utilities
{
    /// <summary>
    /// The saved hull assistants: a named list of assistants, as the library returns it.
    /// </summary>
    public class HullAssistantLibrary
    {
        /// <summary>
        /// The list is kept as given, not copied.
        /// </summary>
        public HullAssistantLibrary(string name, IList<IHullAssistant> assistants)
        {
            Name = name;
            HullAssistants = assistants;
        }

        public string Name { get; private set; }

        /// <summary>The assistants (a copy of the library's list, free to extend).</summary>
        public IList<IHullAssistant> HullAssistants { get; private set; }

        /// <summary>Same list as <see cref="HullAssistants"/>.</summary>
        public IList<IHullAssistant> Assistants { get { return HullAssistants; } }
    }

    public partial class OrcaManager
    {
        private const string DefaultHullAssistantLibrary = "HullAssistants";
        private readonly Dictionary<string, List<IHullAssistant>> hullAssistantLibraries = new Dictionary<string, List<IHullAssistant>>();

        /// <summary>The library's file, in the user's application data.</summary>
        private static string LibraryFile(string name)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MisaDex");
            // Every library is one XML file named after it. A null or empty name gives the default
            // file.
            return Path.Combine(folder, (string.IsNullOrEmpty(name) ? DefaultHullAssistantLibrary : name) + ".xml");
        }

        /// <summary>
        /// Each library file is read once and then cached. Later calls return the same list, so
        /// changes to the file made elsewhere are not seen.
        /// </summary>
        private List<IHullAssistant> LoadedLibrary(string name)
        {
            string key = string.IsNullOrEmpty(name) ? DefaultHullAssistantLibrary : name;
            List<IHullAssistant> assistants;
            if (!hullAssistantLibraries.TryGetValue(key, out assistants))
            {
                assistants = HullAssistantArchive.Read(LibraryFile(key));
                hullAssistantLibraries[key] = assistants;
            }
            return assistants;
        }

        /// <summary>The library of that name (null: the default one).</summary>
        public HullAssistantLibrary GetLibrary(string name)
        {
            // A copy, so callers can change it without touching the cache.
            return new HullAssistantLibrary(name ?? DefaultHullAssistantLibrary, new List<IHullAssistant>(LoadedLibrary(name)));
        }

        /// <summary>The default library's assistants of exactly that type (null: all of them).</summary>
        public HullAssistantLibrary GetHullAssistantsByType(Type type)
        {
            // An exact type match: instances of derived types are left out.
            List<IHullAssistant> assistants = LoadedLibrary(null).Where(a => type == null || a.GetType() == type).ToList();
            return new HullAssistantLibrary(DefaultHullAssistantLibrary, assistants);
        }

        /// <summary>True when the default library holds an assistant with the same id.</summary>
        public bool HasHullAssistant(IHullAssistant assistant)
        {
            return assistant != null && LoadedLibrary(null).Any(a => a.Guid == assistant.Guid);
        }

        /// <summary>Adds the assistant to the library (or replaces the one with its id) and writes the file.</summary>
        public void SaveHullAssistant(IHullAssistant assistant, string libraryName)
        {
            if (assistant == null)
                throw new ArgumentNullException("assistant");
            List<IHullAssistant> assistants = LoadedLibrary(libraryName);
            // A replacement keeps the old position. The cached list changes before the write, so a
            // failed write leaves memory ahead of the file.
            int index = assistants.FindIndex(a => a.Guid == assistant.Guid);
            if (index >= 0)
                assistants[index] = assistant;
            else
                assistants.Add(assistant);
            // The whole library file is rewritten.
            HullAssistantArchive.Write(LibraryFile(libraryName), assistants);
        }

        /// <summary>A point's position along the ship's x axis, in the current length unit.</summary>
        public double LenToUserX(FenleLio.Geometry.IPoint3d point)
        {
            return units.ToDisplay("length", Longitudinal(new RMA.OpenNURBS.On3dPoint(point.X, point.Y, point.Z)));
        }
    }

    /// <summary>
    /// Reads and writes hull assistants as XML: type, id, description and each parameter with its
    /// type (numbers, flags, text, points, strakes and NURBS curves).
    /// </summary>
    internal static class HullAssistantArchive
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// A missing file gives an empty list. Malformed XML or a bad Guid attribute throws.
        /// </summary>
        public static List<IHullAssistant> Read(string file)
        {
            List<IHullAssistant> assistants = new List<IHullAssistant>();
            if (!File.Exists(file))
                return assistants;
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            foreach (XmlElement element in xml.DocumentElement.SelectNodes("Assistant"))
            {
                // The type is looked up only in the assembly that defines IHullAssistant. Unknown
                // types and types that are not assistants are skipped.
                Type type = typeof(IHullAssistant).Assembly.GetType(element.GetAttribute("Type"));
                if (type == null || !typeof(IHullAssistant).IsAssignableFrom(type))
                    continue;
                // True allows a non-public parameterless constructor.
                IHullAssistant assistant = (IHullAssistant)Activator.CreateInstance(type, true);
                SetGuid(assistant, new Guid(element.GetAttribute("Guid")));
                assistant.Description = element.GetAttribute("Description");
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (XmlElement p in element.SelectNodes("Parameter"))
                {
                    // Parameters of unknown kind read as null and are dropped. With a repeated
                    // name, the last one wins.
                    object value = Parse(p.GetAttribute("Type"), p.InnerText);
                    if (value != null)
                        values[p.GetAttribute("Name")] = value;
                }
                assistant.Parameters = values;
                assistants.Add(assistant);
            }
            return assistants;
        }

        public static void Write(string file, IEnumerable<IHullAssistant> assistants)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            XmlDocument xml = new XmlDocument();
            XmlElement root = xml.CreateElement("HullAssistants");
            xml.AppendChild(root);
            foreach (IHullAssistant assistant in assistants)
            {
                XmlElement element = xml.CreateElement("Assistant");
                element.SetAttribute("Type", assistant.GetType().FullName);
                element.SetAttribute("Guid", assistant.Guid.ToString());
                element.SetAttribute("Description", assistant.Description ?? "");
                foreach (KeyValuePair<string, object> pair in assistant.Parameters)
                {
                    string kind, text;
                    // Values of a type Format does not handle are left out of the file.
                    if (!Format(pair.Value, out kind, out text))
                        continue;
                    XmlElement p = xml.CreateElement("Parameter");
                    p.SetAttribute("Name", pair.Key);
                    p.SetAttribute("Type", kind);
                    p.InnerText = text;
                    element.AppendChild(p);
                }
                root.AppendChild(element);
            }
            xml.Save(file);
        }

        /// <summary>
        /// Sets the first non-public instance field named "guid" of type Guid, searching from the
        /// concrete type up through its bases. If there is none, the id stays as the constructor
        /// made it.
        /// </summary>
        private static void SetGuid(IHullAssistant assistant, Guid guid)
        {
            var field = assistant.GetType();
            while (field != null)
            {
                var f = field.GetField("guid", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null && f.FieldType == typeof(Guid))
                {
                    f.SetValue(assistant, guid);
                    return;
                }
                field = field.BaseType;
            }
        }

        private static string Join(IEnumerable<double> values)
        {
            // Space-separated, with "R" so doubles read back exactly.
            return string.Join(" ", values.Select(v => v.ToString("R", Invariant)));
        }

        private static double[] Split(string text)
        {
            // Empty entries are dropped, so extra spaces are ignored and empty text gives an empty
            // array.
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, Invariant)).ToArray();
        }

        private static bool Format(object value, out string kind, out string text)
        {
            kind = null;
            text = null;
            // Types are checked in this order. Enums carry their assembly-qualified type name
            // after "enum:" so Parse can find the type in any assembly.
            if (value is double) { kind = "double"; text = ((double)value).ToString("R", Invariant); }
            else if (value is int) { kind = "int"; text = ((int)value).ToString(Invariant); }
            else if (value is bool) { kind = "bool"; text = ((bool)value) ? "true" : "false"; }
            else if (value is string) { kind = "string"; text = (string)value; }
            else if (value is Enum) { kind = "enum:" + value.GetType().AssemblyQualifiedName; text = value.ToString(); }
            else if (value is Rhino.Geometry.Point3d)
            {
                Rhino.Geometry.Point3d p = (Rhino.Geometry.Point3d)value;
                kind = "point"; text = Join(new[] { p.X, p.Y, p.Z });
            }
            else if (value is DevStrake)
            {
                DevStrake s = (DevStrake)value;
                kind = "strake";
                // Three fields separated by '|': break points, shape names, apex heights. Break
                // points 0 and 1.5 with apex height 0.2 give "0 1.5|…|0.2".
                text = Join(s.BreakPts) + "|" + string.Join(" ", s.Shapes.Select(x => x.ToString())) + "|" + Join(s.ApexHts);
            }
            else if (value is Rhino.Geometry.NurbsCurve)
            {
                Rhino.Geometry.NurbsCurve c = (Rhino.Geometry.NurbsCurve)value;
                // Only the order and the control-point locations are stored, with the order first.
                // Order 3 with 4 points gives 13 numbers.
                List<double> cvs = new List<double> { c.Order };
                foreach (Rhino.Geometry.ControlPoint cp in c.Points)
                    cvs.AddRange(new[] { cp.Location.X, cp.Location.Y, cp.Location.Z });
                kind = "curve"; text = Join(cvs);
            }
            return kind != null;
        }

        private static object Parse(string kind, string text)
        {
            if (kind.StartsWith("enum:", StringComparison.Ordinal))
            {
                // 5 is the length of "enum:". A type that cannot be found gives null, and the
                // parameter is dropped.
                Type enumType = Type.GetType(kind.Substring(5));
                return enumType == null ? null : Enum.Parse(enumType, text);
            }
            switch (kind)
            {
                case "double": return double.Parse(text, Invariant);
                case "int": return int.Parse(text, Invariant);
                // Any text but "true" reads as false.
                case "bool": return text == "true";
                case "string": return text;
                case "point":
                    {
                        double[] v = Split(text);
                        return new Rhino.Geometry.Point3d(v[0], v[1], v[2]);
                    }
                case "strake":
                    {
                        string[] parts = text.Split('|');
                        DevStrake s = new DevStrake();
                        s.BreakPts.AddRange(Split(parts[0]));
                        foreach (string shape in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                            s.Shapes.Add((PanelShape)Enum.Parse(typeof(PanelShape), shape));
                        s.ApexHts.AddRange(Split(parts[2]));
                        return s;
                    }
                case "curve":
                    {
                        double[] v = Split(text);
                        // 13 numbers give (13 - 1) / 3 = 4 control points.
                        int count = (v.Length - 1) / 3;
                        // The curve is rebuilt as three-dimensional and non-rational from the
                        // stored order and point count.
                        Rhino.Geometry.NurbsCurve c = new Rhino.Geometry.NurbsCurve(3, false, (int)v[0], count);
                        for (int i = 0; i < count; i++)
                            c.Points.SetPoint(i, new Rhino.Geometry.Point3d(v[1 + 3 * i], v[2 + 3 * i], v[3 + 3 * i]));
                        return c;
                    }
            }
            return null;
        }
    }
}

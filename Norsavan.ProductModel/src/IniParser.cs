using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;

using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Parser for Windows style ini files.
    /// </summary>
    /// <remarks>
    /// Ini file parsing and generation for C#. Handles sections and values, as well as 
    /// comments introduced with either '#' or ';" characters. Also handles creation 
    /// and writing of new Ini files.
    /// </remarks>
    public class IniParser : Dictionary<string, Dictionary<string, string>>
    {
        /// <summary>
        /// A section header is a bracketed name with no closing bracket inside; the line is already
        /// trimmed and stripped of comments when matched.
        /// </summary>
        private static Regex _rSection = new Regex(@"\s*\[(?<section>[^]]+)\]\s*$", RegexOptions.Compiled);
        /// <summary>
        /// The greedy option group runs to the last '=' that is followed by a value, so for "a=b=c"
        /// the option is "a=b" and the value is "c".
        /// </summary>
        private static Regex _rOption = new Regex(@"\s*(?<option>.*[^\s*=])\s*=\s*(?<value>.*)\s*$", RegexOptions.Compiled);

        public IniParser()
        {
        }

        public void ReadFile(string filename)
        {
            // Comments start at the first ';' or '#' anywhere in the line, so neither character
            // can appear inside a value.
            char[] commentChars = { ';', '#' };

            // valid file?
            if (String.IsNullOrEmpty(filename)
                || Path.GetExtension(filename).ToLower() != ".ini")
            {
                // Only the ".ini" extension, compared case-insensitively, is accepted.
                throw new ArgumentException(string.Format("The specified file (\"{0}\") is not an ini file.", filename));
            }
            if (!File.Exists(filename))
            {
                throw new ArgumentException(string.Format("Could not locate ini file \"{0}\".", filename));
            }

            // must use temporary dictionary to store values because multiple entires could exist
            Dictionary<string, Dictionary<string, StringBuilder>> tmp = new Dictionary<string, Dictionary<string, StringBuilder>>();
            int line_num = 0;
            // Options before any header go to the section with an empty name, which was never
            // added, so such a line throws KeyNotFoundException.
            string section = string.Empty;
            string option = string.Empty;
            using (TextReader reader = new StreamReader(filename))
            {
                // get a line of the file
                string line = reader.ReadLine();
                line_num++;
                while (line != null)
                {
                    int comment_pos = line.Length;

                    // determine if there's a comment
                    foreach (char commentChar in commentChars)
                    {
                        int pos = line.IndexOf(commentChar);
                        if ((pos > -1) && (pos < comment_pos))
                            comment_pos = pos;
                    }

                    // remove the comment, if present
                    line = line.Substring(0, comment_pos);

                    // trim the line
                    line = line.Trim();

                    if (line != String.Empty)
                    {
                        // section header?
                        if (_rSection.IsMatch(line))
                        {
                            section = string.Empty;
                            Match m = _rSection.Match(line);
                            if (m.Groups.Count == 2)
                            {
                                section = m.Groups[1].Value;
                                if (!tmp.ContainsKey(section))
                                {
                                    tmp.Add(section, new Dictionary<string, StringBuilder>());
                                    // The option is reset only when a section is new; reopening an
                                    // existing section keeps the last option seen, so continuation
                                    // lines attach to it.
                                    option = "undefined";
                                }
                            }
                            else
                            {
                                throw new System.ArgumentException(string.Format("Could not parse line {0}, \"{1}\".", line_num, line));
                            }
                        }

                        // option?
                        else if (_rOption.IsMatch(line))
                        {
                            Match m = _rOption.Match(line);
                            if (m.Groups.Count == 3)
                            {
                                option = m.Groups[1].Value;
                                string value = m.Groups[2].Value;
                                // Duplicate detection is case-sensitive here, although the getters
                                // match names case-insensitively by default.
                                if (!tmp[section].ContainsKey(option))
                                {
                                    tmp[section].Add(option, new StringBuilder(value));
                                }
                                else
                                {
                                    throw new ArgumentException(string.Format("A duplicate exists of option \"{0}\" in section \"{1}\".", option, section));
                                }
                            }
                            else
                            {
                                throw new System.ArgumentException(string.Format("Could not parse line {0}, \"{1}\".", line_num, line));
                            }
                        }

                        // capture multiline drivel
                        else
                        {
                            // A line that is neither header nor option continues the previous
                            // option, or an option named "undefined" right after a new header.
                            if (!tmp[section].ContainsKey(option))
                            {
                                tmp[section].Add(option, new StringBuilder());
                            }

                            // Continuation text is joined with a leading comma, so "a = 1"
                            // followed by "2" yields "1,2", and a continuation with no prior value
                            // starts with a comma.
                            tmp[section][option].Append("," + line);
                        }
                    }

                    // get another line of the file
                    line = reader.ReadLine();
                    line_num++;
                }

                reader.Close();

                // collapse temporary dictionary into the actual content dictionary
                Clear();
                foreach (string sectionKey in tmp.Keys)
                {
                    var section_dict = tmp[sectionKey];
                    Dictionary<string, string> option_dict = new Dictionary<string, string>();
                    foreach (string optionKey in section_dict.Keys)
                    {
                        option_dict.Add(optionKey, section_dict[optionKey].ToString());
                    }

                    Add(sectionKey, option_dict);
                }
            }
        }

        /// <summary>
        /// Returns true or false depending on whether the requested section is defined
        /// in the ini file
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>True if the section exists</returns>
        public bool HasSection(string section, bool ignoreCase = true)
        {
            return hasKey(this, section, ignoreCase);
        }

        /// <summary>
        /// Returns true or false depending on whether the requested option and section are defined
        /// in the ini file
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>True if the option and the section exist</returns>
        public bool HasOption(string section, string option, bool ignoreCase = true)
        {
            return hasKey(this, section, option, ignoreCase);
        }

        /// <summary>
        /// Get the list of section in this Ini file
        /// </summary>
        /// <returns>List of sections</returns>
        public IList<string> Sections()
        {
            return Keys.ToList();
        }

        /// <summary>
        /// Get the list of options for the given section in this Ini file
        /// </summary>
        /// <param name="section">The section to get options for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>List of options</returns>
        public IList<string> Options(string section, bool ignoreCase = true)
        {
            // The ignoreCase argument has no effect here; the section lookup is exact and throws
            // KeyNotFoundException when the section is missing.
            return this[section].Keys.ToList();
        }

        /// <summary>
        /// Returns the string content of a given section and option
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>String content of the option</returns>
        public string GetString(string section, string option, bool ignoreCase = true)
        {
            // This is a linear scan so the match can be case-insensitive; the first matching
            // section wins, and if it lacks the option the search stops without trying other
            // sections that differ only in case.
            foreach (string sectionKey in Keys)
            {
                if (String.Compare(section, sectionKey, ignoreCase) == 0)
                {
                    var optionDictionary = this[sectionKey];
                    foreach (string optionKey in optionDictionary.Keys)
                    {
                        if (String.Compare(option, optionKey, ignoreCase) == 0)
                        {
                            return this[sectionKey][optionKey];
                        }
                    }
                    throw new ArgumentException(string.Format("Ini file does not contain option \"{0}\".", option));
                }

            }
            throw new ArgumentException(string.Format("Ini file does not contain section \"{0}\".", section));
        }

        /// <summary>
        /// Returns the boolean content of a given section and option
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>bool content of the option</returns>
        public bool GetBoolean(string section, string option, bool ignoreCase = true)
        {
            string s = GetString(section, option, ignoreCase);
            // Matching is case-insensitive against a fixed set of words; anything else, including
            // an empty value, throws.
            switch (s.ToLowerInvariant())
            {
                case "true":
                case "yes":
                case "on":
                case "1":
                    return true;
                case "false":
                case "no":
                case "off":
                case "0":
                    return false;
                default:
                    throw new ArgumentException(String.Format("\"{0}\" is not a valid boolean.", s));
            }
        }

        /// <summary>
        /// Returns the integer content of a given section and option
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>Integer content of the option</returns>
        public int GetInt(string section, string option, bool ignoreCase = true)
        {
            string s = GetString(section, option, ignoreCase);
            try
            {
                return Int32.Parse(s, CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new ArgumentException(string.Format("\"{0}\" is not a valid integer.", s));
            }
        }

        /// <summary>
        /// Returns the double content of a given section and option
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>double content of the option</returns>
        public double GetDouble(string section, string option, bool ignoreCase = true)
        {
            string s = GetString(section, option, ignoreCase);
            try
            {
                return Double.Parse(s, CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new ArgumentException(string.Format("\"{0}\" is not a valid double.", s));
            }
        }

        /// <summary>
        /// Returns the content of a given section and option as a string array.  The
        /// string is required to be delimited by commas,
        /// which is the only separator recognized
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>array of string containing the option</returns>
        public string[] GetStringArray(string section, string option, bool ignoreCase = true)
        {
            string s = GetString(section, option, ignoreCase);
            try
            {
                // Splitting uses ',', the same character continuation lines are joined with.
                var sep = new[] { ',' };
                     // Empty entries are removed, so "1,,2" yields two items.
                     return Array.ConvertAll(s.Split(sep, StringSplitOptions.RemoveEmptyEntries), p => p.Trim());
            }
            catch
            {
                throw new ArgumentException(string.Format("Could not parse \"{0}\" into a list.", s));
            }
        }

        /// <summary>
        /// Returns the content of a given section and option as an array of double
        /// The string is required to be delimited by commas,
        /// which is the only thing recognized
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>array of double containing the option</returns>
        public double[] GetDoubleArray(string section, string option, bool ignoreCase = true)
        {
            string[] s = GetStringArray(section, option, ignoreCase);
            double[] d = new double[s.Length];
            for(int i=0; i<s.Length; i++)
            {
                // A bad element throws the parser's FormatException directly, not the
                // ArgumentException the other getters use.
                d[i] = Double.Parse(s[i], CultureInfo.InvariantCulture);
            }

            return d;
        }

        /// <summary>
        /// Returns the content of a given section and option as a 3-array of double
        /// The string is required to be delimited by commas,
        /// which is the only thing recognized
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>3-array of double containing the option</returns>
        public Point3DVal GetPoint3DVal(string section, string option, bool ignoreCase = true)
        {
            double[] d = GetDoubleArray(section, option, ignoreCase);
            // Exactly three values are required; for example, "1,2,3" yields the point (1, 2, 3).
            if (d.Length != 3)
            {
                string s = GetString(section, option, ignoreCase);
                throw new ArgumentException(string.Format("Could not parse \"{0}\" into a 3D point.", s));
            }
            return new Point3DVal(d[0], d[1], d[2]);

        }

        /// <summary>
        /// Returns the content of a given section and option as a fully qualified path.  If the
        /// content is not an absolute path, pathDir is used as a prefix to make it into a
        /// fully qualified path.
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="pathDir">Directory to prefix if contents not absolute path</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <param name="checkFile">If true, we did throw an exception if the path is not a valid file</param>
        /// <returns>fully qualified path to the contents of option/section</returns>
        public string GetRootedPath(string section, string option, string pathDir, bool ignoreCase = true, bool checkFile = false)
        {
            string s = GetString(section, option, ignoreCase);
            // Relative paths are resolved against pathDir rather than the working directory, then
            // normalized by GetFullPath.
            if (!Path.IsPathRooted(s))
            {
                s = Path.Combine(pathDir, s);
            }

            string s2 = Path.GetFullPath(s);
            if (checkFile && !File.Exists(s2))
            {
                throw new ArgumentException(string.Format("Could not find file \"{0}\".", s2));
            }

            return s2;
        }

        /// <summary>
        /// Returns the string content of a given section and option if it exists, otherwise returns the given default string
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="defaultString">A default string if the option does not exist</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>String content of the option or the given default string if the option doesn't exist</returns>
        public string TryGetString(string section, string option, string defaultString, bool ignoreCase = true)
        {
            // Only a missing option falls back to the default; a value that is present but
            // malformed still throws.
            if (hasKey(this, section, option, ignoreCase))
            {
                return GetString(section, option, ignoreCase);
            }
            else
            {
                return defaultString;
            }
        }

        /// <summary>
        /// Returns the boolean content of a given section and option if it exists, otherwise returns the given default bool
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="defaultBoolean">A default bool if the option does not exist</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>bool content of the option or the given default bool if the option doesn't exist</returns>
        public bool TryGetBoolean(string section, string option, bool defaultBoolean, bool ignoreCase = true)
        {
            if (hasKey(this, section, option, ignoreCase))
            {
                return GetBoolean(section, option, ignoreCase);
            }
            else
            {
                return defaultBoolean;
            }
        }
        
        /// <summary>
        /// Returns the integer content of a given section and option if it exists, otherwise returns the given default integer
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="defaultInt">A default integer if the option does not exist</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>integer content of the option or the given default integer if the option doesn't exist</returns>
        public int TryGetInt(string section, string option, int defaultInt, bool ignoreCase = true)
        {
            if (hasKey(this, section, option, ignoreCase))
            {
                return GetInt(section, option, ignoreCase);
            }
            else
            {
                return defaultInt;
            }
        }
        
        /// <summary>
        /// Returns the double content of a given section and option if it exists, otherwise returns the given default double
        /// </summary>
        /// <param name="section">The section containing the option</param>
        /// <param name="option">The option to look for</param>
        /// <param name="defaultDouble">A default double if the option does not exist</param>
        /// <param name="ignoreCase">True if we are case insensitive</param>
        /// <returns>double content of the option or the given default double if the option doesn't exist</returns>
        public double TryGetDouble(string section, string option, double defaultDouble, bool ignoreCase = true)
        {
            if (hasKey(this, section, option, ignoreCase))
            {
                return GetDouble(section, option, ignoreCase);
            }
            else
            {
                return defaultDouble;
            }
        }

        /// <summary>
        /// Writes an ini file to disk
        /// </summary>
        /// <param name="filename">The file to write</param>
        public void WriteToFile(string filename)
        {
            using (TextWriter writer = new StreamWriter(filename))
            {
                foreach (string section in Keys)
                {
                    writer.WriteLine(string.Format("[{0}]", section));
                    var dict = this[section];
                    foreach (string key in dict.Keys)
                    {
                        // Values are written as given; a value containing ';' or '#' would be cut
                        // off as a comment when read back.
                        writer.WriteLine(string.Format("{0} = {1}", key, dict[key]));
                    }
                    // A '#' line ends each section; ReadFile reads it as an empty comment line.
                    writer.WriteLine("#");
                }

                writer.Close();
            }
        }

        private static bool hasKey(Dictionary<string, string> data, string key, bool ignoreCase)
        {
            foreach (string s in data.Keys)
            {
                if (String.Compare(key, s, ignoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool hasKey(Dictionary<string, Dictionary<string, string>> data, string key, bool ignoreCase)
        {
            foreach (string s in data.Keys)
            {
                if (String.Compare(key, s, ignoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool hasKey(Dictionary<string, Dictionary<string, string>> data, string key1, string key2, bool ignoreCase)
        {
            foreach (string s in data.Keys)
            {
                if (String.Compare(key1, s, ignoreCase) == 0)
                {
                    // Only the first section matching key1 is searched for key2, which is the same
                    // rule GetString follows.
                    return hasKey(data[s], key2, ignoreCase);
                }
            }
            return false;
        }

    }
}

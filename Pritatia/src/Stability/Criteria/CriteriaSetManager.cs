using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Pritatia.Stability;

namespace Pritatia
{
    /// <summary>
    /// Holds the stability criteria sets and the heeling arms. The plug-in's default sets are
    /// built in; the user's own sets are kept in an XML file in the user's application data
    /// folder (PersistCriteriaSet with an empty path), can be exported to and imported from other
    /// XML files, and travel with a document through <see cref="CriteriaDocumentData"/>.
    /// </summary>
    public class CriteriaSetManager
    {
        private static CriteriaSetManager instance;

        private List<CriteriaSet> criteriaSets;
        private List<heeling_arm> heelingArms = new List<heeling_arm>();

        private CriteriaSetManager()
        {
            Reset();
        }

        public static CriteriaSetManager Instance()
        {
            // Created on the first call, which also runs Reset and so reads the user's file.
            if (instance == null)
                instance = new CriteriaSetManager();
            return instance;
        }

        /// <summary>The sets, defaults first.</summary>
        public List<CriteriaSet> GetCriticsManager()
        {
            // Returns the held list itself, so a caller's edits change the manager's sets
            // directly.
            return criteriaSets;
        }

        /// <summary>Replaces the sets with an edited list.</summary>
        public void SetCriticsManager(List<CriteriaSet> sets)
        {
            // A null list is ignored. Any other list is held as given, not copied, so the caller
            // decides whether the default set is still in it.
            if (sets != null)
                criteriaSets = sets;
        }

        public IList<CriteriaSet> CriteriaSetList
        {
            get { return criteriaSets; }
        }

        /// <summary>The heeling arms the criteria can be checked with.</summary>
        public List<heeling_arm> HeelingArms
        {
            get { return heelingArms; }
        }

        /// <summary>Back to the default sets and the user's saved sets; heeling arms are cleared.</summary>
        public void Reset()
        {
            // The default set goes in before the user's file is read. Read never replaces a set
            // marked Default, so a user set with the same name cannot displace it.
            criteriaSets = new List<CriteriaSet>();
            criteriaSets.Add(CreateDefaultSet());
            heelingArms = new List<heeling_arm>();
            string path = UserFilePath();
            if (File.Exists(path))
            {
                // An unreadable or malformed user file is ignored. Only the default set remains,
                // plus any sets Read had already merged before the error.
                try
                {
                    // replaceArms can stay false because the heeling arms were cleared just above.
                    Read(File.ReadAllText(path), false);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Writes the sets that are not defaults (and the heeling arms) to a file; an empty path writes the user's file.</summary>
        public void PersistCriteriaSet(string path)
        {
            if (string.IsNullOrEmpty(path))
                path = UserFilePath();
            try
            {
                string folder = Path.GetDirectoryName(path);
                // Creates the folder, so the first save to the user's file also works.
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                File.WriteAllText(path, ToXml());
            }
            catch (Exception ex)
            {
                // Errors are only written to the console; the caller is not told the save failed.
                Console.WriteLine("Criteria could not be saved: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads criteria sets from an XML file. With replace false a set whose name is already
        /// held replaces that set; other sets are added.
        /// </summary>
        public void Import(string path, bool replace)
        {
            // A missing file changes nothing, even with replace true, because this check comes
            // before the sets are cleared.
            if (!File.Exists(path))
                return;
            if (replace)
            {
                // With replace true all sets that are not defaults are dropped, and the default
                // set is rebuilt before the file is merged.
                criteriaSets = new List<CriteriaSet>();
                criteriaSets.Add(CreateDefaultSet());
            }
            // Here heeling arms from the file replace all held arms, but only when the file has a
            // HeelingArms element. A bad number in the file throws out of Import, leaving the sets
            // merged so far in place.
            Read(File.ReadAllText(path), true);
        }

        private static string UserFilePath()
        {
            // A fixed file under the user's roaming application data folder; Reset reads it and an
            // empty path to PersistCriteriaSet writes it.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MisaDex"), "StabilityCriteria.xml");
        }

        #region XML

        /// <summary>The sets that are not defaults and the heeling arms as XML.</summary>
        public string ToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("StabilityCriteria");
            doc.AppendChild(root);
            foreach (CriteriaSet set in criteriaSets)
            {
                // Default sets are not written because CreateDefaultSet rebuilds them on every
                // Reset and Import.
                if (set.Default)
                    continue;
                XmlElement setElement = doc.CreateElement("CriteriaSet");
                setElement.SetAttribute("Name", set.Name);
                root.AppendChild(setElement);
                foreach (Criteria criterion in set.CriteriaList)
                {
                    XmlElement critElement = doc.CreateElement("Criterion");
                    // Only two kinds are written: any criterion that is not AcquiredStability is
                    // stored, and read back, as RequiredHeeling.
                    critElement.SetAttribute("Kind", criterion is AcquiredStability ? "AcquiredStability" : "RequiredHeeling");
                    critElement.SetAttribute("Description", criterion.Description);
                    critElement.SetAttribute("HcType", criterion.HcType.ToString());
                    // The "o" format keeps the DateTime kind, which Read restores with
                    // DateTimeStyles.RoundtripKind.
                    critElement.SetAttribute("LastModified", criterion.GetLastModified().ToString("o", CultureInfo.InvariantCulture));
                    setElement.AppendChild(critElement);
                    foreach (Limit limit in criterion.Limits)
                    {
                        XmlElement limitElement = doc.CreateElement("Limit");
                        limitElement.SetAttribute("Type", limit.LmtType.ToString());
                        limitElement.SetAttribute("Modifier", limit.LmtModifier.ToString());
                        // Null texts are written as empty attributes and come back as empty
                        // strings, not null.
                        limitElement.SetAttribute("Angle1", limit.LmtAngle1 ?? "");
                        limitElement.SetAttribute("Angle2", limit.LmtAngle2 ?? "");
                        limitElement.SetAttribute("AngleUnit", limit.LmtAngleUnit ?? "");
                        limitElement.SetAttribute("Operator", limit.LmtOperator ?? "");
                        limitElement.SetAttribute("Requirement", limit.LmtRequirement ?? "");
                        limitElement.SetAttribute("Pattern", limit.LmtPattern ?? "");
                        critElement.AppendChild(limitElement);
                    }
                }
            }
            XmlElement armsElement = doc.CreateElement("HeelingArms");
            root.AppendChild(armsElement);
            foreach (heeling_arm arm in heelingArms)
            {
                XmlElement armElement = doc.CreateElement("HeelingArm");
                // The runtime type name is stored; Read rebuilds only the names listed in
                // CreateArm and skips any other.
                armElement.SetAttribute("Kind", arm.GetType().Name);
                foreach (PropertyInfo property in arm.GetType().GetProperties())
                {
                    object value = property.GetValue(arm, null);
                    // Every Dictionary<double, double> property writes its entries as Point
                    // children, without the property name.
                    if (value is Dictionary<double, double>)
                    {
                        foreach (KeyValuePair<double, double> point in (Dictionary<double, double>)value)
                        {
                            XmlElement pointElement = doc.CreateElement("Point");
                            // "R" formatting lets the doubles parse back to exactly the same
                            // values.
                            pointElement.SetAttribute("Angle", point.Key.ToString("R", CultureInfo.InvariantCulture));
                            pointElement.SetAttribute("Arm", point.Value.ToString("R", CultureInfo.InvariantCulture));
                            armElement.AppendChild(pointElement);
                        }
                    }
                    else if (value != null && property.CanWrite)
                    {
                        armElement.SetAttribute(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                }
                armsElement.AppendChild(armElement);
            }
            return doc.OuterXml;
        }

        /// <summary>Adds the sets and heeling arms in an XML text; a held set of the same name is replaced.</summary>
        public void Read(string xml, bool replaceArms)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlElement setElement in doc.DocumentElement.SelectNodes("CriteriaSet"))
            {
                // Sets read from XML are never defaults; a missing attribute gives an empty name.
                CriteriaSet set = new CriteriaSet(setElement.GetAttribute("Name"), false);
                foreach (XmlElement critElement in setElement.SelectNodes("Criterion"))
                {
                    HaType haType = HaType.Undefined;
                    // A missing or unknown HcType leaves Undefined, because Enum.Parse throws
                    // ArgumentException for it.
                    try { haType = (HaType)Enum.Parse(typeof(HaType), critElement.GetAttribute("HcType")); } catch (ArgumentException) { }
                    // Any Kind other than "AcquiredStability", including a missing one, gives a
                    // RequiredHeeling.
                    Criterion criterion = critElement.GetAttribute("Kind") == "AcquiredStability" ? (Criterion)new AcquiredStability() : new RequiredHeeling(haType);
                    criterion.Description = critElement.GetAttribute("Description");
                    List<Limit> limits = new List<Limit>();
                    foreach (XmlElement limitElement in critElement.SelectNodes("Limit"))
                    {
                        Limit limit = new Limit();
                        // A Type or Modifier that does not parse leaves the value a new Limit
                        // starts with.
                        try { limit.LmtType = (LimitType)Enum.Parse(typeof(LimitType), limitElement.GetAttribute("Type")); } catch (ArgumentException) { }
                        try { limit.LmtModifier = (LimitMod)Enum.Parse(typeof(LimitMod), limitElement.GetAttribute("Modifier")); } catch (ArgumentException) { }
                        limit.LmtAngle1 = limitElement.GetAttribute("Angle1");
                        limit.LmtAngle2 = limitElement.GetAttribute("Angle2");
                        limit.LmtAngleUnit = limitElement.GetAttribute("AngleUnit");
                        limit.LmtOperator = limitElement.GetAttribute("Operator");
                        limit.LmtRequirement = limitElement.GetAttribute("Requirement");
                        limit.LmtPattern = limitElement.GetAttribute("Pattern");
                        limits.Add(limit);
                    }
                    criterion.Limits = limits;
                    DateTime when;
                    // LastModified is set only when the text parses; otherwise the criterion keeps
                    // its own value.
                    if (DateTime.TryParse(critElement.GetAttribute("LastModified"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out when))
                        criterion.SetLastModified(when);
                    set.CreateCriteria(criterion);
                }
                // Names are matched exactly and case-sensitively. A file set named like a default
                // set is dropped, and a new name is added at the end, so the default set stays
                // first.
                int index = criteriaSets.FindIndex(s => s.Name == set.Name);
                if (index >= 0 && !criteriaSets[index].Default)
                    criteriaSets[index] = set;
                else if (index < 0)
                    criteriaSets.Add(set);
            }
            XmlNode armsNode = doc.DocumentElement.SelectSingleNode("HeelingArms");
            // Without a HeelingArms element the held arms stay untouched, even with replaceArms
            // true.
            if (armsNode == null)
                return;
            if (replaceArms)
                heelingArms.Clear();
            foreach (XmlElement armElement in armsNode.SelectNodes("HeelingArm"))
            {
                heeling_arm arm = CreateArm(armElement.GetAttribute("Kind"));
                if (arm == null)
                    continue;
                foreach (PropertyInfo property in arm.GetType().GetProperties())
                {
                    if (property.PropertyType == typeof(Dictionary<double, double>))
                    {
                        Dictionary<double, double> points = new Dictionary<double, double>();
                        // All Point elements go into every dictionary property. A repeated angle
                        // keeps the last arm, and a number that does not parse throws
                        // FormatException and stops Read.
                        foreach (XmlElement pointElement in armElement.SelectNodes("Point"))
                            points[double.Parse(pointElement.GetAttribute("Angle"), CultureInfo.InvariantCulture)] = double.Parse(pointElement.GetAttribute("Arm"), CultureInfo.InvariantCulture);
                        property.SetValue(arm, points, null);
                    }
                    else if (property.CanWrite && armElement.HasAttribute(property.Name))
                    {
                        string text = armElement.GetAttribute(property.Name);
                        // Enum names are case-sensitive and other values use the invariant
                        // culture. A value that does not convert throws and stops the read of the
                        // remaining arms.
                        object value = property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, text) : Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture);
                        property.SetValue(arm, value, null);
                    }
                }
                // Arms are matched by Name; a match is replaced in its position, keeping the list
                // order.
                int index = heelingArms.FindIndex(a => a.Name == arm.Name);
                if (index >= 0)
                    heelingArms[index] = arm;
                else
                    heelingArms.Add(arm);
            }
        }

        private static heeling_arm CreateArm(string kind)
        {
            // These strings must equal the class names ToXml writes through GetType().Name.
            switch (kind)
            {
                case "max_value": return new max_value();
                case "custom_mode": return new custom_mode();
                case "wind": return new wind();
                case "wind_and_icing": return new wind_and_icing();
                case "heavy_lifting": return new heavy_lifting();
                case "towline_pulling": return new towline_pulling();
                case "deck_crowding": return new deck_crowding();
                case "high_speed_turn": return new high_speed_turn();
                default: return null;
            }
        }

        #endregion

        /// <summary>
        /// The built-in set: the general intact stability criteria on the righting-arm curve
        /// (areas in length-degrees, angles in degrees, lengths in metres).
        /// </summary>
        private static CriteriaSet CreateDefaultSet()
        {
            // The requirements are in metre-degrees for areas. For example, 3.151 is 0.055 ×
            // 180/π, 5.157 is 0.09 × 180/π and 1.719 is 0.03 × 180/π.
            CriteriaSet set = new CriteriaSet("IMO Intact Stability (General)", true);
            set.CreateCriteria(DefaultCriterion("Area under GZ 0 to 30 deg", DefaultLimit(LimitType.Area, LimitMod.Between, "0", "30", ">=", "3.151")));
            set.CreateCriteria(DefaultCriterion("Area under GZ 0 to 40 deg", DefaultLimit(LimitType.Area, LimitMod.Between, "0", "40", ">=", "5.157")));
            set.CreateCriteria(DefaultCriterion("Area under GZ 30 to 40 deg", DefaultLimit(LimitType.Area, LimitMod.Between, "30", "40", ">=", "1.719")));
            set.CreateCriteria(DefaultCriterion("GZ at 30 deg", DefaultLimit(LimitType.GZ, LimitMod.At, "30", "", ">=", "0.2")));
            // "MaxGZ" is a named angle the evaluator resolves from the curve, and the requirement
            // of 25 is in degrees.
            set.CreateCriteria(DefaultCriterion("Angle of maximum GZ", DefaultLimit(LimitType.Angle, LimitMod.At, "MaxGZ", "", ">=", "25")));
            // The angle "0" is not used: a GM limit takes the upright transverse GM.
            set.CreateCriteria(DefaultCriterion("Initial GM", DefaultLimit(LimitType.GM, LimitMod.At, "0", "", ">=", "0.15")));
            return set;
        }

        private static Criterion DefaultCriterion(string description, Limit limit)
        {
            AcquiredStability criterion = new AcquiredStability();
            criterion.Description = description;
            criterion.Limits = new List<Limit> { limit };
            return criterion;
        }

        private static Limit DefaultLimit(LimitType type, LimitMod modifier, string angle1, string angle2, string op, string requirement)
        {
            Limit limit = new Limit();
            limit.LmtType = type;
            limit.LmtModifier = modifier;
            limit.LmtAngle1 = angle1;
            limit.LmtAngle2 = angle2;
            limit.LmtAngleUnit = "deg";
            limit.LmtOperator = op;
            limit.LmtRequirement = requirement;
            // The pattern is the unit the evaluator scales the requirement by; for areas only the
            // part before '-' ("meters") is used.
            switch (type)
            {
                case LimitType.Area:
                    limit.LmtPattern = "meters-deg";
                    break;
                case LimitType.Angle:
                    limit.LmtPattern = "deg";
                    break;
                default:
                    limit.LmtPattern = "meters";
                    break;
            }
            return limit;
        }
    }

    /// <summary>The criteria sets as the limits dialog reaches them.</summary>
    public static class CriteriaManager
    {
        public static CriteriaSetManager Instance
        {
            get { return CriteriaSetManager.Instance(); }
        }
    }
}

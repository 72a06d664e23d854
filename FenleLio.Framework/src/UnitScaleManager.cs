namespace FenleLio.Framework
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.IO;

    #endregion

    /// <summary>
    /// 
    /// </summary>
    public class UnitScaleManager
    {
        #region SelectionStrategy enum

        /// <summary>
        /// 
        /// </summary>
        public enum SelectionStrategy
        {
            /// <summary>
            /// 
            /// </summary>
            None,       // Uses the preferred unit only
            /// <summary>
            /// 
            /// </summary>
            Threshold,  // First unit whose value reaches the threshold
            /// <summary>
            /// 
            /// </summary>
            Proximity,  // Closest to threshold, in log terms
        }

        #endregion


        #region Construction and initialization

        SelectionStrategy                         _strategy;
        double                                    _threshold;
        static UnitScaleManager                   _current;
        string                                    _defaultSystemName;
        string                                    _defaultFormatString;
        Dictionary<string, UnitDimensionCollection> _unitDimensionCollections;
        Dictionary<string, List<UnitPreference>>    _unitPreferenceCollections;
        Dictionary<string, string>                _unitSystemFallbacks;
        IList<string>                             _allUnitSystemNames;


        /// <summary>
        /// Construction is private, so the only instance comes through Current; it starts with the
        /// Threshold strategy at 1.0, the "Navy-SI" system and the "G6" format.
        /// </summary>
        private UnitScaleManager()
        {
            _strategy = SelectionStrategy.Threshold;
            _threshold = 1.0;
            _defaultSystemName = "Navy-SI";
            _defaultFormatString = "G6";
            _unitDimensionCollections = new Dictionary<string, UnitDimensionCollection>();
            _unitPreferenceCollections = new Dictionary<string, List<UnitPreference>>();
            // An empty-named preference list is registered up front, so the "" key is already
            // taken before any loading happens.
            _unitPreferenceCollections.Add("", new List<UnitPreference>());
            _unitSystemFallbacks = new Dictionary<string, string>();
            _allUnitSystemNames = new List<string>();

            // Load the dimension settings template from an embedded resource
            Stream instream = GetType().Assembly.GetManifestResourceStream("FenleLio.Framework.Units.StandardUnitDefinitions.xml");
            // When the embedded resource is absent the manager still builds, but with no
            // dimensions, so any lookup by dimension name throws KeyNotFoundException.
            if (instream != null)
            {
                LoadStandardUnitDefinitions(instream);
                instream.Close();
            }
        }

        /// <summary>
        /// A static method used to get the current, static version of the UnitScaleManager
        /// </summary>
        public static UnitScaleManager Current
        {
            get
            {
                // Lazy creation with no locking: two threads that read Current first at the same
                // moment can each build an instance, and only the last one assigned is kept.
                if (_current == null)
                {
                    _current = new UnitScaleManager();
                }
                return _current;
            }
        }

        /// <summary>
        /// Uses a file to load standard unit definitions.
        /// </summary>
        /// <param name="filename"></param>
        public void LoadStandardUnitDefinitions(string filename)
        {
            // The stream is closed only when loading returns normally; a parse error leaves it
            // open until it is collected.
            FileStream fStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            LoadStandardUnitDefinitions(fStream);
            fStream.Close();

        }

        /// <summary>
        /// Merges the custom unit definitions from a stream into the standard unit definitions.
        /// </summary>
        /// <param name="customStream"></param>
        public void MergeCustomUnitDefinitions(Stream customStream)
        {
            // Custom systems are always merged into the embedded standard definitions, never into
            // whatever was loaded last from a file.
            Stream instream = GetType().Assembly.GetManifestResourceStream("FenleLio.Framework.Units.StandardUnitDefinitions.xml");

            XmlDocument standardDoc = new XmlDocument();
            standardDoc.Load(instream);

            XmlDocument customDoc = new XmlDocument();
            customDoc.Load(customStream);
            // create temp file to hold merged unit definitions

            // this is much more efficient than doing string appends using XmlDocument.WriteTo(string)

            

            string filePath = Path.GetTempFileName();
            // GetTempFileName has already created an empty file, so FileMode.Open succeeds and the
            // merged XML is written from its start.
            FileStream outStream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite);

            XmlWriter writer = XmlWriter.Create(outStream);

            foreach (XmlElement standardDimension in standardDoc.DocumentElement.SelectNodes("Dimension"))
            {
                if (standardDimension.HasChildNodes)
                {
                    // A dimension whose last child is a System named "Custom" is skipped, so
                    // custom systems are not appended to it twice.
                    if (standardDimension.LastChild.Attributes == null || 
                        standardDimension.LastChild.Attributes.Count == 0 || 
                        standardDimension.LastChild.Attributes.GetNamedItem("name").Value != "Custom")
                    {
                        string name = standardDimension.Attributes.GetNamedItem("name").Value;
                        // Every custom System under a Dimension of the same name is imported and
                        // appended after the standard systems, in document order.
                        foreach (XmlElement customSystem in customDoc.DocumentElement.SelectNodes("Dimension/System"))
                        {
                            string dimensionName = customSystem.ParentNode.Attributes.GetNamedItem("name").Value;
                            if (name == dimensionName)
                            {
                                XmlNode newChild = standardDoc.ImportNode(customSystem, true);
                                standardDimension.AppendChild(newChild);
                            }
                        }
                    }
                }
            }

            standardDoc.WriteTo(writer);

            writer.Close();

            // Rewind so the loader reads the merged XML that was just written.
            outStream.Position = 0;

            // Both maps are emptied before reloading, so only the merged definitions remain.
            _unitSystemFallbacks.Clear();
            _unitDimensionCollections.Clear();

            // Load the merged unit definitions from the temp file
            LoadStandardUnitDefinitions(outStream);
            outStream.Close();

            File.Delete(filePath);
        }//public

        /// <summary>
        /// Loads the dimension setting definitions from an XML stream.
        /// </summary>
        /// <param name="inStream"></param>
        public void LoadStandardUnitDefinitions(Stream inStream)
        {
            // Only the system-name list is reset here. Fallbacks and dimension collections
            // accumulate across calls, and a fallback declared again replaces the earlier one.
            _allUnitSystemNames.Clear();
            XmlDocument doc = new XmlDocument();
            doc.Load(inStream);

            // Read in the dimension fallbacks 
            foreach (XmlNode cnsNode in doc.SelectNodes("UnitConversions/Fallbacks/Fallback"))
            {
                // Each Fallback maps a system name (its "system" attribute) to the name of the
                // system to try next, taken from the element text.
                _unitSystemFallbacks[cnsNode.Attributes["system"].Value] = cnsNode.InnerText;
            }

            // Get them all
            string systemName;
            // Gathers distinct system names across all dimensions, keeping the order in which they
            // first appear.
            foreach (XmlNode node in doc.SelectNodes("UnitConversions/Dimension/System"))
            {
                systemName = node.Attributes.GetNamedItem("name").Value;
                if (!_allUnitSystemNames.Contains(systemName))
                {
                    _allUnitSystemNames.Add(systemName);
                }
            }

            // Now look for the UnitConversions definitions
            foreach (XmlElement dimensionElement in doc.DocumentElement.SelectNodes("Dimension"))
            {
                string dimensionName = dimensionElement.GetAttribute("name");
                IList<float> basisPowers;

                // A dimension is loaded only when every space-separated token of basisPowers
                // parses as a float. A missing or empty attribute gives "" as its single token,
                // which does not parse, so that dimension is skipped.
                if (ReadAttributeList(dimensionElement, "basisPowers", out basisPowers))
                {
                    // When a dimension is already present, the new units are added to the existing
                    // collection rather than replacing it.
                    if (!_unitDimensionCollections.ContainsKey(dimensionName))
                        _unitDimensionCollections.Add(dimensionName, new UnitDimensionCollection(dimensionName, basisPowers));

                    UnitDimensionCollection collection = _unitDimensionCollections[dimensionName];

                    // The first child element is taken to be the SI unit. It is registered under
                    // the "" system with a factor of 1, an offset of 0, and marked preferred.
                    XmlElement siElement = dimensionElement.FirstChild as XmlElement;
                    string unitName = siElement.GetAttribute("name");
                    string symbol = siElement.GetAttribute("symbol");

                    // SI defaults to to =1, offset = 0 and always preferred equals true
                    collection.AddDefinition("", unitName, symbol, 1.0, 0.0, true);

                    // Each following sibling element is a unit system, and its Unit children
                    // become that system's definitions.
                    for (XmlElement systemElement = siElement.NextSibling as XmlElement; systemElement != null; systemElement = systemElement.NextSibling as XmlElement)
                    {
                        string systemN = systemElement.GetAttribute("name");

                        foreach (XmlElement convElem in systemElement.SelectNodes("Unit"))
                        {
                            double toSI = 1.0;
                            double offset = 0.0;
                            bool isPreferred = false;

                            unitName = convElem.GetAttribute("name");
                            symbol = convElem.GetAttribute("symbol");
                            // The attributes are parsed with the invariant culture, so "0.3048"
                            // reads the same in any locale. A value that fails to parse leaves
                            // toSI at 0 rather than the default 1, because TryParse sets its
                            // output to 0 on failure.
                            if (convElem.HasAttribute("toSi")) double.TryParse(convElem.GetAttribute("toSi"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out toSI);
                            if (convElem.HasAttribute("offset")) double.TryParse(convElem.GetAttribute("offset"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out offset);
                            // An unparsable "preferred" value leaves isPreferred false.
                            if (convElem.HasAttribute("preferred")) bool.TryParse(convElem.GetAttribute("preferred"), out isPreferred);

                            collection.AddDefinition(systemN, unitName, symbol, toSI, offset, isPreferred);
                        }
                    }
                }
            }
        }//public void LoadStandardUnitDefinitions                      

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="systemName"></param>
        /// <param name="unitName"></param>
        /// <param name="symbol"></param>
        /// <param name="toSI"></param>
        /// <param name="offset"></param>
        /// <param name="isPreferred"></param>
        public void AddDefinition(BaseDimension dimension, string systemName, string unitName, string symbol, double toSI, double offset, bool isPreferred)
        {
            string dimensionName = dimension.ToString();
            AddDefinition(dimensionName, systemName, unitName, symbol, toSI, offset, isPreferred);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="systemName"></param>
        /// <param name="unitName"></param>
        /// <param name="symbol"></param>
        /// <param name="toSI"></param>
        /// <param name="offset"></param>
        /// <param name="isPreferred"></param>
        public void AddDefinition(DerivedDimension dimension, string systemName, string unitName, string symbol, double toSI, double offset, bool isPreferred)
        {
            string dimensionName = dimension.ToString();
            AddDefinition(dimensionName, systemName, unitName, symbol, toSI, offset, isPreferred);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="systemName"></param>
        /// <param name="unitName"></param>
        /// <param name="symbol"></param>
        /// <param name="toSI"></param>
        /// <param name="offset"></param>
        /// <param name="isPreferred"></param>
        public void AddDefinition(string dimensionName, string systemName, string unitName, string symbol, double toSI, double offset, bool isPreferred)
        {
            // The dimension must already exist; an unknown name throws KeyNotFoundException rather
            // than creating a new dimension.
            _unitDimensionCollections[dimensionName].AddDefinition(systemName, unitName, symbol, toSI, offset, isPreferred);
        }//public void AddDimensionSettingDefinition

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="fullName"></param>
        public void RemoveDefinition(BaseDimension dimension, string fullName)
        {
            string dimensionName = dimension.ToString();
            RemoveDefinition(dimensionName, fullName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="fullName"></param>
        public void RemoveDefinition(DerivedDimension dimension, string fullName)
        {
            string dimensionName = dimension.ToString();
            RemoveDefinition(dimensionName, fullName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="fullName"></param>
        public void RemoveDefinition(string dimensionName, string fullName)
        {
            _unitDimensionCollections[dimensionName].RemoveDefinition(fullName);
        }//public void RemoveDimensionSettingDefinition

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <returns></returns>
        public IList<string> GetDefinitionKeys(string dimensionName)
        {
            return _unitDimensionCollections[dimensionName].GetUnitDefinitionKeys();
        }//public IList<string> GetDefinitionKeys

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public UnitDefinition GetUnitDefinition(string dimensionName, string key)
        {
            // An unknown key falls back to a copy of the default system's preferred unit instead
            // of failing.
            if (_unitDimensionCollections[dimensionName].ContainsKey(key))
                return new UnitDefinition(_unitDimensionCollections[dimensionName][key]);

            return new UnitDefinition(GetPreferredDefinition(dimensionName));
        }//public DimensionDefinition GetUnitDefinition

        /// <summary>
        /// 
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public UnitDefinition GetUnitDefinition(string symbol)
        {
            // Returns the first unit with a matching symbol, searching dimensions in dictionary
            // order. Symbols shared between dimensions are therefore ambiguous. If nothing
            // matches, a new default UnitDefinition is returned rather than null.
            foreach (UnitDimensionCollection collection in _unitDimensionCollections.Values)
            {
                foreach (UnitDefinition definition in collection)
                {
                    if (definition.Symbol == symbol)
                    {
                        return definition;
                    }
                }
            }
            return new UnitDefinition();
        }//public DimensionDefinition GetUnitDefinition

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <returns></returns>
        public UnitDefinition GetPreferredDefinition(string dimensionName)
        {
            return _unitDimensionCollections[dimensionName].GetPreferredDimension(_defaultSystemName);
        }//public DimensionDefinition GetPreferredDefinition

        /// <summary>
        /// 
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        bool ReadAttributeList(XmlElement element, string name, out IList<float> list)
        {
            list = new List<float>();
            float value;
            foreach (string s in element.GetAttribute(name).Split(' '))
            {
                // Tokens are parsed with the invariant culture. A doubled space produces an empty
                // token, which makes the whole list fail.
                if (float.TryParse(s, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value))
                    list.Add(value);
                else
                    return false;
            }
            return true;
        }//public void ReadAttributeList 

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IList<string> GetSystemNames()
        {
            List<string> names = new List<string>();

            foreach (UnitDimensionCollection conversions in _unitDimensionCollections.Values)
            {
                foreach (string keys in conversions.GetUnitDefinitionKeys())
                {
                    string name = string.Empty;
                    // Keys look like "System.unit"; a key with no dot, or with a leading dot,
                    // counts as the "" system.
                    int len = keys.IndexOf('.');
                    if (len > 0)
                    {
                        name = keys.Substring(0, len);
                    }
                    if (!names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
            }

            names.Sort();
            return names;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IList<string> GetDimensionNames()
        {
            return new List<string>(_unitDimensionCollections.Keys);
        }//public IList<string> GetDimensionNames

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public double GetDisplayedDouble(string dimensionName, double siValue)
        {
            double value;
            SelectUnitDefinition(dimensionName, siValue, out value);
            return value;
        }//public double GetDisplayedDouble

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public double GetDisplayedDouble(BaseDimension dimension, double siValue)
        {
            string dimensionName = dimension.ToString();
            return GetDisplayedDouble(dimensionName, siValue);
        }//public double GetDisplayedDouble

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public double GetDisplayedDouble(DerivedDimension dimension, double siValue)
        {
            string dimensionName = dimension.ToString();
            return GetDisplayedDouble(dimensionName, siValue);
        }//public double GetDisplayedDouble

        /// <summary>
        /// 
        /// </summary>
        /// <param name="attrib"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public double GetDisplayedDouble(UnitAttribute attrib, double siValue)
        {
            return GetDisplayedDouble(attrib.DimensionName, siValue);
        }//public double GetDisplayedDouble

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public string GetDisplayedFormat(string dimensionName, double siValue)
        {
            return _defaultFormatString;
        }//public string GetDisplayedFormat

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <returns></returns>
        public string GetSIDisplayedUnitAbbreviation(string dimensionName)
        {
            return _unitDimensionCollections[dimensionName].GetPreferredDimension("SI").Symbol;
        }//public string GetSIDisplayedUnitAbbreviation

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public string GetDisplayedUnitAbbreviation(string dimensionName, double siValue)
        {
            double value;
            UnitDefinition def = SelectUnitDefinition(dimensionName, siValue, out value);
            return def.Symbol;
        }//public string GetDisplayedUnitAbbreviation

        /// <summary>
        /// 
        /// </summary>
        /// <param name="attrib"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public string GetDisplayedUnitAbbreviation(UnitAttribute attrib, double siValue)
        {
            return GetDisplayedUnitAbbreviation(attrib.DimensionName, siValue);
        }//public string GetDisplayedUnitAbbreviation

        /// <summary>
        /// The symbol of the preferred unit of the attribute's dimension in the current system,
        /// whatever the value.
        /// </summary>
        public string GetDisplayedUnitAbbreviation(UnitAttribute attrib)
        {
            // A zero value keeps the preferred unit of the dimension.
            return GetDisplayedUnitAbbreviation(attrib.DimensionName, 0.0);
        }//public string GetDisplayedUnitAbbreviation

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="siValue"></param>
        /// <returns></returns>
        public string GetDisplayedValue(string dimensionName, double siValue)
        {
            double value;
            UnitDefinition unitDefinition = SelectUnitDefinition(dimensionName, siValue, out value);
            // The value and the symbol are separated by one space. GetSIEquivalent(UnitAttribute,
            // string) splits on the first space, so that pairing depends on this layout.
            return string.Format("{0} {1}", value.ToString(_defaultFormatString), unitDefinition.Symbol);
        }//public string GetDisplayedValue

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="siValues"></param>
        /// <returns></returns>
        public UnitDefinition SelectUnitDefinition(string dimensionName, IList<double> siValues)
        {
            double resultantValue, resultantValueSquared = 0;

            foreach (double value in siValues)
            {
                // The unit is chosen by the Euclidean magnitude of all components. For example,
                // {3, 4} gives 5, which is then converted like a single value.
                resultantValueSquared += (value * value);
            }
            resultantValue = Math.Sqrt(resultantValueSquared);

            // resultantValue is reused as the out target, so the converted magnitude is thrown
            // away and only the chosen unit is returned.
            return SelectUnitDefinition(dimensionName, resultantValue, out resultantValue);
        }//public UnitDefinition SelectUnitDefinition

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="siValue"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public UnitDefinition SelectUnitDefinition(string dimensionName, double siValue, out double value)
        {
            UnitDimensionCollection collection = _unitDimensionCollections[dimensionName];
            UnitDefinition definition = collection.GetPreferredDimension(_defaultSystemName);

            // A zero value keeps the preferred unit, since every candidate would convert to 0 and
            // Proximity would take the log of zero.
            if (siValue != 0)
            {
                SortedList<double, UnitDefinition> sortList = new SortedList<double, UnitDefinition>();
                // Units are keyed by the absolute converted value, so iteration runs from the
                // largest unit (smallest number) to the smallest unit. Two units that give exactly
                // the same number collide, and the later one wins.
                IList<string> unitKeys = collection.GetUnitDefinitionKeys(_defaultSystemName);
                foreach (string key in unitKeys)
                {
                    definition = collection[key];
                    double sortKey = Math.Abs(definition.ConvertFromSI(siValue));
                    sortList[sortKey] = definition;
                }

                switch (_strategy)
                {
                    case SelectionStrategy.Threshold:
                        // Look until we find an item at or above the threshold
                        foreach (KeyValuePair<double, UnitDefinition> item in sortList)
                        {
                            // Save so we have a "last" definition
                            definition = item.Value;
                            // Picks the first, and therefore largest, unit whose number reaches
                            // the threshold. If none does, the smallest unit is kept. For example,
                            // 0.5 m with km, m and mm gives 0.0005, 0.5 and 500, so mm is chosen.
                            if (item.Key >= _threshold)
                            {
                                break;
                            }
                        }
                        break;

                    case SelectionStrategy.Proximity:
                        double min = double.MaxValue;
                        foreach (KeyValuePair<double, UnitDefinition> item in sortList)
                        {
                            // Distance is measured in decades from the threshold. Because the keys
                            // are sorted, the distance falls and then rises, so the loop stops at
                            // the first increase. A threshold of 0 makes every distance infinite,
                            // which leaves the last unit from the key-building loop.
                            double temp = Math.Abs(Math.Log10(item.Key / _threshold));
                            if (temp < min)
                            {
                                definition = item.Value;
                                min = temp;
                            }
                            else
                            {
                                break;
                            }
                        }
                        break;

                    case SelectionStrategy.None:
                    default:
                        definition = collection.GetPreferredDimension(_defaultSystemName);
                        break;
                }
            }
            // The returned number is always expressed in the unit that is returned, so the two
            // stay consistent.
            value = definition.ConvertFromSI(siValue);

            return definition;
        }//public UnitDefinition SelectUnitDefinition

        /// <summary>
        /// 
        /// </summary>
        /// <param name="attrib"></param>
        /// <param name="dSiValue"></param>
        /// <returns></returns>
        public string GetDisplayedValue(UnitAttribute attrib, double dSiValue)
        {
            return GetDisplayedValue(attrib.DimensionName, dSiValue);
        }//public string GetDisplayedValue

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="siValue"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public double GetPreferredScale(string dimensionName, double siValue, out double offset)
        {
            double value;
            UnitDefinition definition = SelectUnitDefinition(dimensionName, siValue, out value);
            offset = definition.Offset;
            // The scale and offset returned here describe the unit that would be chosen for
            // display.
            return definition.ToSI;
        }//public double GetPreferredScale

        /// <summary>
        /// 
        /// </summary>
        /// <param name="attrib"></param>
        /// <param name="siValue"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public double GetPreferredScale(UnitAttribute attrib, double siValue, out double offset)
        {
            return GetPreferredScale(attrib.DimensionName, siValue, out offset);
        }//public double GetPreferredScale

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimensionName"></param>
        /// <param name="systemName"></param>
        /// <param name="symbol"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public double GetSIEquivalent(string dimensionName, string systemName, string symbol, double value)
        {
            UnitDimensionCollection collection = _unitDimensionCollections[dimensionName];
            // Starts from the default system's preferred unit. That unit is used whenever no
            // symbol is given, or when a symbol matches nothing and has no fallback.
            UnitDefinition definition = collection.GetPreferredDimension(_defaultSystemName);
            if (definition == null) definition = collection.DefaultDefinition;

            string actualKey = string.Empty;
            if (!string.IsNullOrEmpty(symbol))
            {
                // A qualified symbol such as "Sys.unit" overrides systemName with its own prefix.
                if (symbol.Contains('.'))
                {
                    actualKey = symbol;
                    int pos = symbol.IndexOf('.');
                    systemName = symbol.Substring(0, pos);
                    symbol = symbol.Substring(pos + 1);
                }
                else
                {
                    actualKey = string.IsNullOrEmpty(systemName) ? symbol : string.Format("{0}.{1}", systemName, symbol);
                }

                if (collection.ContainsKey(actualKey))
                {
                    definition = collection[actualKey];
                }
                else if (_unitSystemFallbacks.Keys.Contains(systemName))
                {
                    // The lookup is retried in the fallback system. Fallback chains that form a
                    // cycle would recurse without end. A qualified symbol is retried without its
                    // original prefix, so it resolves in the fallback system.
                    return GetSIEquivalent(dimensionName, _unitSystemFallbacks[systemName], symbol, value);
                }
            }

            return definition.ConvertToSI(value);
        }//GetSIEquivalent

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="systemName"></param>
        /// <param name="symbol"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public double GetSIEquivalent(BaseDimension dimension, string systemName, string symbol, double value)
        {
            return GetSIEquivalent(dimension.ToString(), systemName, symbol, value);
        }//public double GetSIEquivalent

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="systemName"></param>
        /// <param name="symbol"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public double GetSIEquivalent(DerivedDimension dimension, string systemName, string symbol, double value)
        {
            return GetSIEquivalent(dimension.ToString(), systemName, symbol, value);
        }//public double GetSIEquivalent

        /// <summary>
        /// 
        /// </summary>
        /// <param name="attrib"></param>
        /// <param name="symbol"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public double GetSIEquivalent(UnitAttribute attrib, string symbol, double value)
        {
            return GetSIEquivalent(attrib.DimensionName, _defaultSystemName, symbol, value);
        }//public double GetSIEquivalent

        /// <summary>
        /// 
        /// </summary>
        /// <param name="attrib"></param>
        /// <param name="displayedValue"></param>
        /// <returns></returns>
        public double GetSIEquivalent(UnitAttribute attrib, string displayedValue)
        {
            double value = double.NaN;
            string symbol = "";

            string val = displayedValue.Trim();
            int space = val.IndexOf(' ');
            if (space > 0)
            {
                // The number is parsed with the current culture, unlike the XML values, which use
                // the invariant culture. A parse failure sets value to NaN.
                if (!double.TryParse(val.Substring(0, space), out value)) value = double.NaN;
                symbol = val.Substring(space + 1);
            }
            else
            {
                if (!double.TryParse(displayedValue, out value)) value = double.NaN;
                symbol = "";
            }
            // An unparsable number is returned as NaN.
            if (double.IsNaN(value))
            {
                return value;
            }
            return GetSIEquivalent(attrib.DimensionName, _defaultSystemName, symbol, value);

        }//public double GetSIEquivalent

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the default system. This should be this assembly name
        /// so that all the downstream assemblies can get a correct preferred unit.
        /// </summary>
        public string DefaultSystemName
        {
            get { return _defaultSystemName; }
            set { _defaultSystemName = value; }
        }

        /// <summary>
        /// Gets or sets the default format for this assembly.
        /// </summary>
        public string DefaultFormatString
        {
            get { return _defaultFormatString; }
            set { _defaultFormatString = value; }
        }

        /// <summary>
        /// Gets or sets the threshold for unit selection. If this value is 1 meter, then the unit
        /// selected will be determined by whether the value is less than or greater than 1 meter.
        /// </summary>
        public double Threshold
        {
            get { return _threshold; }
            set { _threshold = value; }
        }

        /// <summary>
        /// Gets or sets the selection strategy used in unit selection.
        /// </summary>
        public SelectionStrategy Strategy
        {
            get { return _strategy; }
            set { _strategy = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, string> UnitSystemFallbacks
        {
            get { return _unitSystemFallbacks; }
        }

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, UnitDimensionCollection> UnitDimensionCollections
        {
            get { return _unitDimensionCollections; }
        }

        /// <summary>
        /// 
        /// </summary>
        public IList<string> AllUnitSystemNames
        {
            get { return _allUnitSystemNames; }
        }
        #endregion

    }//public class UnitScaleManager
}//namespace FenleLio.Framework

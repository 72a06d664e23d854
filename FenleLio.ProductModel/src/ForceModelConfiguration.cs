using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// This class represents a configuration for a simulation's force models.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public class ForceModelConfiguration: ReferenceableBase
    {

        #region Data

        /// <summary>
        /// The set of force models registered in this configuration keyed by the name that appears in the GUI.
        /// </summary>
        [DecomposedDictionary("Force Model Types")]
        [TypeConverter(typeof(CollectionConverter))]
        protected PersistableEventDictionary<string, ConfigurationTuple> _forceModels;

        /// <summary>
        /// The set of data services registered in this configuration keyed by the name that appears in the GUI.
        /// </summary>
        [DecomposedDictionary("Data Service Types")]
        [TypeConverter(typeof(CollectionConverter))]
        protected PersistableEventDictionary<string, ConfigurationTuple> _dataServices;

        /// <summary>
        /// The dependencies registered in this configuration keyed by the name that appears in the GUI. Each tuple is
        /// the true and false scripts respectively to execute for the named dependency.
        /// </summary>
        [DecomposedDictionary("Dependencies")]
        protected PersistableEventDictionary<string, PersistableTuple<string, string>> _dependencies;

        #endregion Data

        #region Properties

        /// <summary>
        /// Created in CreatePropertyBags, which both constructors call, rather than at the
        /// declaration.
        /// </summary>
        [NoAutoInitialize]
        protected SyntheticPropertyBag _dataServicesPropertyBag;

        [NoAutoInitialize]
        protected SyntheticPropertyBag _forceModelsPropertyBag;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor that fixed the contained collections and starts the aspect construction.
        /// </summary>
        public ForceModelConfiguration()
        {
            // The three collections are created empty and only then subscribed, so every later
            // add, remove or change is reported.
            _forceModels = new PersistableEventDictionary<string, ConfigurationTuple>();
            _dataServices = new PersistableEventDictionary<string, ConfigurationTuple>();
            _dependencies = new PersistableEventDictionary<string, PersistableTuple<string, string>>();
            // A change in any of the three collections is forwarded as a persistable state change
            // of the whole configuration.
            _forceModels.PersistableStateChanged += new EventHandler(CollectionsChanged);
            _dataServices.PersistableStateChanged += new EventHandler(CollectionsChanged);
            _dependencies.PersistableStateChanged += new EventHandler(CollectionsChanged);

            CreatePropertyBags();
        }

        /// <summary>
        /// Deep copy constructor
        /// </summary>
        /// <param name="other">The model being copied.</param>
        public ForceModelConfiguration(ForceModelConfiguration other)
        {
            // Each entry is cloned rather than shared, so editing a tuple in the copy does not
            // change the same entry in the source configuration.
            _forceModels = new PersistableEventDictionary<string, ConfigurationTuple>();
            foreach (var m in other._forceModels)
                _forceModels.Add(m.Key, m.Value.Clone() as ConfigurationTuple);
            _dataServices = new PersistableEventDictionary<string, ConfigurationTuple>();
            foreach (var d in other._dataServices)
                _dataServices.Add(d.Key, d.Value.Clone() as ConfigurationTuple);
            _dependencies = new PersistableEventDictionary<string, PersistableTuple<string, string>>();
            foreach (var de in other._dependencies)
                _dependencies.Add(de.Key, de.Value.Clone() as PersistableTuple<string, string>);

            // Handlers are attached only after the copies are filled, so filling the copy raises
            // no state change on this object.
            _forceModels.PersistableStateChanged += new EventHandler(CollectionsChanged);
            _dataServices.PersistableStateChanged += new EventHandler(CollectionsChanged);
            _dependencies.PersistableStateChanged += new EventHandler(CollectionsChanged);

            // The property bags start empty and are not copied from the source; they are filled
            // the first time the bag properties are read.
            CreatePropertyBags();
        }

        #endregion Constructors

        #region Methods

        private void CollectionsChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Returns the property-value string to the named data service setup.
        /// </summary>
        /// <param name="key">The data service name.</param>
        /// <returns>The configuration string for the data service.</returns>
        public string GetDataServicePropertySettings(string key)
        {
            return _dataServices[key].PropertySettings;
        }

        /// <summary>
        /// Set the property-values string for the named data service.
        /// </summary>
        /// <param name="key">The data service name.</param>
        /// <param name="propertySettings">The new property setting string.</param>
        public void SetDataServicePropertySettings(string key, string propertySettings)
        {
            // The stored tuple is changed in place rather than replaced in the dictionary, so the
            // change notice is raised here explicitly.
            _dataServices[key].PropertySettings = propertySettings;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Returns the property-value string to the named force model setup.
        /// </summary>
        /// <param name="key">The force model name.</param>
        /// <returns>The configuration string for the named force model.</returns>
        public string GetForceModelPropertySettings(string key)
        {
            return _forceModels[key].PropertySettings;
        }

        /// <summary>
        /// Set the property settings for the named force model.
        /// </summary>
        /// <param name="key">The force model name.</param>
        /// <param name="propertySettings">The new property setting string.</param>
        public void SetForceModelPropertySettings(string key, string propertySettings)
        {
            // The tuple is changed in place, so the change notice is raised here explicitly, as
            // for data services.
            _forceModels[key].PropertySettings = propertySettings;
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Adds a force model to the configuration.
        /// </summary>
        /// <param name="displayName">The name used to display the force model on the GUI.</param>
        /// <param name="assemblyQualifiedTypeName">The name of the type (including assembly) that implements the force model.</param>
        /// <param name="propertyKeyValuePairs">The configuration string.</param>
        public void AddForceModel(string displayName, string assemblyQualifiedTypeName, string propertyKeyValuePairs=null, bool enabled = true)
        {
            // The immutability check runs first, so a frozen configuration always throws this
            // error, even for a duplicate name.
            if (Mutability.IsImmutable)
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot modify configuration once it has been marked immutable"));
            // Display names are the keys, so two force models can never share a name.
            if (_forceModels.ContainsKey(displayName))
                throw new ArgumentException(String.Format("The name {0} is in use for another force model.", displayName));
            var newTuple = new ConfigurationTuple(assemblyQualifiedTypeName, propertyKeyValuePairs, enabled);
            _forceModels.Add(displayName, newTuple);
        }

        /// <summary>
        /// Adds a force model to the configuration and also enables it if already exists.
        /// </summary>
        /// <param name="displayName">The name used to display the force model on the GUI.</param>
        /// <param name="assemblyQualifiedTypeName">The name of the type (including assembly) that implements the force model.</param>
        /// <param name="propertyKeyValuePairs">The configuration string.</param>
        public void AddEnableForceModel(string displayName, string assemblyQualifiedTypeName, string propertyKeyValuePairs = null, bool enabled = true)
        {
            if (Mutability.IsImmutable)
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot modify configuration once it has been marked immutable"));
            // An existing disabled entry is only re-enabled; its type and saved settings are kept,
            // and the type, settings and enabled arguments are ignored. An existing enabled entry
            // is treated as a duplicate.
            if (_forceModels.ContainsKey(displayName))
            {
                if (!_forceModels[displayName].IsEnabled)
                {
                    _forceModels[displayName].IsEnabled = true;
                    return;
                }
                throw new ArgumentException(String.Format("The name {0} is in use for another force model.", displayName));
            }
            var newTuple = new ConfigurationTuple(assemblyQualifiedTypeName, propertyKeyValuePairs, enabled);
            _forceModels.Add(displayName, newTuple);
        }

        /// <summary>
        /// Removes a force model from the configuration.
        /// </summary>
        /// <param name="displayName">The name displayed in the GUI for the force model to be removed.</param>
        public bool RemoveForceModel(string displayName)
        {
            if (Mutability.IsImmutable)
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot modify configuration once it has been marked immutable"));
            // An unknown name returns false instead of throwing.
            if (_forceModels.ContainsKey(displayName))
            {
                _forceModels.Remove(displayName);
                _forceModelsPropertyBag = new SyntheticPropertyBag();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a named data service to the configuration.
        /// </summary>
        /// <param name="displayName">The name to displayed in the GUI for the data service.</param>
        /// <param name="assemblyQualifiedTypeName">The name of the type (including assembly) that implements the data service.</param>
        /// <param name="propertyKeyValuePairs">The configuration string.</param>
        public void AddDataService(string displayName, string assemblyQualifiedTypeName, string propertyKeyValuePairs = null)
        {
            if (Mutability.IsImmutable)
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot modify configuration once it has been marked immutable"));
            if (_dataServices.ContainsKey(displayName))
                throw new ArgumentException(String.Format("The name {0} is in use for another force model.", displayName));
            // Data services are always added enabled; there is no enabled argument as there is for
            // force models.
            var newTuple = new ConfigurationTuple(assemblyQualifiedTypeName, propertyKeyValuePairs, true);
            _dataServices.Add(displayName, newTuple);
        }

        /// <summary>
        /// Removes a data service from the configuration.
        /// </summary>
        /// <param name="displayName">The name displayed in the GUI for the data service to be removed.</param>
        public bool RemoveDataService(string displayName)
        {
            if (Mutability.IsImmutable)
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot modify configuration once it has been marked immutable"));
            if (_dataServices.ContainsKey(displayName))
            {
                _dataServices.Remove(displayName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a named dependency processing procedure to the configuration.
        /// </summary>
        /// <param name="displayName">The name, formerly manifest in the GUI, that identifies this dependency procedure.</param>
        /// <param name="trueScript">The script is executed if the data service the dependency serves is created.</param>
        /// <param name="falseScript">The script is executed if the data service the dependency serves is removed.</param>
        public void AddDependencyProcedure(string displayName, string trueScript, string falseScript)
        {
            if (Mutability.IsImmutable)
                throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, "Cannot modify configuration once it has been marked immutable"));
            _dependencies.Add(displayName, new PersistableTuple<string, string>(trueScript, falseScript));
        }

        /// <summary>
        /// Gets a list of the names of the registered data services.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<string> DataServiceNames
        {
            get { return _dataServices.Keys; }
        }

        /// <summary>
        /// Gets a list of the data service types.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<Type> DataServiceTypes
        {
            get
            {
                // Evaluated lazily, so each enumeration reflects the dictionary at that time.
                foreach (var c in _dataServices.Values)
                    yield return c.DataType;
            }
        }

        /// <summary>
        /// Attempts to create an instance of the named data service configured per this configuration.
        /// </summary>
        /// <param name="displayName">The name of the data service as displayed in the GUI.</param>
        /// <returns>An <see cref="IForceModelDataService"/> object, or <code>null</code> if the name is not found in the set of registered force model data services.</returns>
        public IForceModelDataService CreateDataServiceInstance(string displayName)
        {
            if (_dataServices.ContainsKey(displayName))
            {
                var cT = _dataServices[displayName];
                // Needs a public parameterless constructor. The 'as' cast yields null for a type
                // that does not implement the interface, and that case is turned into an explicit
                // error.
                var result = Activator.CreateInstance(cT.DataType) as IForceModelDataService;
                if (result == null)
                    throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, String.Format("The data service type {0} could not be cast to an IForceModelDataService", cT.DataType.Name)));
                // Saved pairs are applied by reflection with an exact, case-sensitive public
                // property name. A name the type lacks throws, so renaming a property on the
                // service type breaks previously saved settings.
                var nameValuePairs = ConfigurationTuple.ParseKeyValuePairs(cT.PropertySettings);
                foreach (var kvp in nameValuePairs)
                {
                    var propInfo = result.GetType().GetProperty(kvp.Key);
                    if (null == propInfo)
                        throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, String.Format("Data service of type {0} does not contain a property named {1}.", result.GetType().Name, kvp.Key)));
                    var propType = propInfo.PropertyType;
                    object v = null;
                    RoundTrip.TryParseRoundTripString(kvp.Value, propType, out v);
                    propInfo.SetValue(result, v, null);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Returns the system configuration type of the named data service.
        /// </summary>
        /// <param name="displayName">The name of the data service, as displayed in the service GUI.</param>
        /// <returns>The system configuration data service type.</returns>
        public Type GetDataServiceType(string displayName)
        {
            return _dataServices[displayName].DataType;
        }

        /// <summary>
        /// Gets a list of the names of the registered force models.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<string> ForceModelNames
        {
            get
            {
                return _forceModels.Keys;
            }
        }

        /// <summary>
        /// Gets a list of the force model types.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<Type> ForceModelTypes
        {
            get
            {
                foreach (ConfigurationTuple t in _forceModels.Values)
                    yield return t.DataType;
            }
        }

        /// <summary>
        /// Attempts to create an instance of the named force model configured per this configuration.
        /// </summary>
        /// <param name="displayName">The name of the force model as displayed in the GUI.</param>
        /// <returns>An <see cref="IForceModel"/> object, or <code>null</code> if the name is not found in the set of registered force models.</returns>
        public IForceModel CreateForceModelInstance(string displayName)
        {
            // Same creation steps as for data services: parameterless construction, interface
            // check, then each saved property applied by name.
            if (_forceModels.ContainsKey(displayName))
            {
                var cT = _forceModels[displayName];
                var result = Activator.CreateInstance(cT.DataType) as IForceModel;
                if (result == null)
                    throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, String.Format("The force model type {0} could not be cast to an IForceModel", cT.DataType.Name)));
                var nameValuePairs = ConfigurationTuple.ParseKeyValuePairs(cT.PropertySettings);
                foreach (var kvp in nameValuePairs)
                {
                    var propInfo = result.GetType().GetProperty(kvp.Key);
                    if (null == propInfo)
                        throw new InvalidOperationException(ExceptionStringHelper.FormatExceptionString(this, String.Format("Force model of type {0} does not contain a property named {1}.", result.GetType().Name, kvp.Key)));
                    var propType = propInfo.PropertyType;
                    object v = null;
                    RoundTrip.TryParseRoundTripString(kvp.Value, propType, out v);
                    propInfo.SetValue(result, v, null);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Returns the system configuration type of the named force model.
        /// </summary>
        /// <param name="displayName">The name of the force model as displayed in the GUI.</param>
        /// <returns>The system configuration force model type.</returns>
        public Type GetForceModelType(string displayName)
        {
            return _forceModels[displayName].DataType;
        }

        /// <summary>
        /// Returns true if the named force model is enabled, false otherwise.
        /// </summary>
        /// <param name="displayName">The name of the force model displayed in the GUI.</param>
        /// <returns><code>true</code> if the force model is enabled, <code>false</code> otherwise.</returns>
        public bool IsForceModelEnabled(string displayName)
        {
            return _forceModels[displayName].IsEnabled;
        }

        /// <summary>
        /// Validates the configuration. The base implementation reports no problems.
        /// </summary>
        /// <returns>The list of validation messages.</returns>
        public virtual IList<string> ValidateModel(IForceModelMediator fmm, bool throwException)
        {
            // The base version reports nothing and ignores both arguments; derived configurations
            // override it to add checks.
            return new List<string>();
        }

        /// <summary>
        /// Removes all of the force models from the configuration
        /// </summary>
        public void ClearForceModels()
        {
            // The names are copied into a list first, because removing entries while enumerating
            // the live key collection would invalidate the enumerator. This throws if the
            // configuration is immutable.
            foreach (var n in new List<string>(ForceModelNames))
                RemoveForceModel(n);
        }

        /// <summary>
        /// Removes all of the loosely bound data services from the configuration (those added to the configuration using <see cref="ForceModelConfiguration.AddDataService"/>.
        /// </summary>
        public void ClearDataServices()
        {
            // The names are copied for the same reason as in ClearForceModels.
            foreach (var n in new List<string>(DataServiceNames))
                RemoveDataService(n);
        }

        /// <summary>
        /// Returns true if the force model configuration can be made immutable.
        /// </summary>
        public override bool CanMakeImmutable
        {
            get { return true; }
        }

        /// <summary>
        /// Makes a force model configuration immutable.
        /// </summary>
        /// <returns><code>true</code> if the conversion to immutable succeeded.</returns>
        public override bool MakeImmutable()
        {
            // Contained tuples are frozen before the configuration itself is marked immutable.
            foreach (var ds in _dataServices.Values)
                ds.MakeImmutable();
            foreach (var fm in _forceModels.Values)
                fm.MakeImmutable();
            _mutability = new Mutability(MutabilityState.Immutable);
            return true;
        }

        #region Serialization

        /// <summary>
        /// Serialization method.
        /// </summary>
        /// <param name="writer">The writer used to serialize the object.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            // The section order must match the order read in DeserializeCompoundTypeMembers.
            base.SerializeCompoundTypeMembers(writer);

            SerializationHelper.WriteGenericDictionary(writer, "ForceModels", _forceModels);
            SerializationHelper.WriteGenericDictionary(writer, "DataServices", _dataServices);
            SerializationHelper.WriteGenericDictionary(writer, "Dependencies", _dependencies);
        }

        /// <summary>
        /// Deserialization method.
        /// </summary>
        /// <param name="reader">The reader used to deserialize the object.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            // Read in the same order the sections are written: force models, data services, then
            // dependencies.
            base.DeserializeCompoundTypeMembers(reader);

            SerializationHelper.ReadGenericDictionary(reader, "ForceModels", _forceModels);
            SerializationHelper.ReadGenericDictionary(reader, "DataServices", _dataServices);
            SerializationHelper.ReadGenericDictionary(reader, "Dependencies", _dependencies);
        }

        #endregion Serialization

        #endregion Methods

        #region Aspects

        /// <summary>
        /// Create the representational aspect properties.
        /// </summary>
        private void CreatePropertyBags()
        {
            _dataServicesPropertyBag = new SyntheticPropertyBag();
            _forceModelsPropertyBag = new SyntheticPropertyBag();
        }

        /// <summary>
        /// Writes an edit made in one entry's bag back to its tuple. The hidden ForceModelName
        /// property identifies the entry. IsEnabled is parsed from its string form. Any other
        /// property is merged into the settings string: with saved pairs A and B, editing B keeps A
        /// and replaces B, and a new name C is appended.
        /// </summary>
        private void _forceModelsPropertyBag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var SPB = sender as SyntheticPropertyBag;
            if (SPB != null)
            {
                var FMName = SPB["ForceModelName"].ToString();
                if (!_forceModels.ContainsKey(FMName))
                    return;
                if (e.PropertyName == "IsEnabled")
                    _forceModels[FMName].IsEnabled = bool.Parse(SPB[e.PropertyName].ToString());
                else
                {
                    Dictionary<string, object> pkP = new Dictionary<string, object>();
                    foreach (var i in ConfigurationTuple.ParseKeyValuePairs(_forceModels[FMName].PropertySettings))
                        pkP.Add(i.Key, i.Value);
                    if (pkP.ContainsKey(e.PropertyName))
                        pkP[e.PropertyName] = SPB[e.PropertyName].ToString();
                    else
                        pkP.Add(e.PropertyName, SPB[e.PropertyName].ToString());
                    _forceModels[FMName].PropertySettings = ConfigurationTuple.CreatePropertySettingsString(pkP);
                }
            }
        }

        /// <summary>
        /// Same write-back as for force models, using the hidden DataServiceName property to find
        /// the entry.
        /// </summary>
        private void _dataServicesPropertyBag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var SPB = sender as SyntheticPropertyBag;
            if (SPB != null)
            {
                var DSName = SPB["DataServiceName"].ToString();
                if (e.PropertyName == "IsEnabled")
                    _dataServices[DSName].IsEnabled = bool.Parse(SPB[e.PropertyName].ToString());
                else
                {
                    Dictionary<string, object> pkP = new Dictionary<string, object>();
                    foreach (var i in ConfigurationTuple.ParseKeyValuePairs(_dataServices[DSName].PropertySettings))
                        pkP.Add(i.Key, i.Value);
                    if (pkP.ContainsKey(e.PropertyName))
                        pkP[e.PropertyName] = SPB[e.PropertyName].ToString();
                    else
                        pkP.Add(e.PropertyName, SPB[e.PropertyName].ToString());
                    _dataServices[DSName].PropertySettings = ConfigurationTuple.CreatePropertySettingsString(pkP);
                }
            }
        }

        /// <summary>
        /// Property bag that allows for properties for each data service to be set.
        /// </summary>
        [Category("Property Settings")]
        [FenleLio.Framework.DisplayName("Data Services")]
        public SyntheticPropertyBag DataServicesProperties
        {
            get
            {
                // The handler is detached while the bag is refreshed, so loading current values is
                // not written back as user edits. It is reattached before returning.
                _dataServicesPropertyBag.PropertyChanged -= _dataServicesPropertyBag_PropertyChanged;
                // The name property is hidden in the grid, but it lets the change handler find the
                // owning entry.
                Attribute[] attributeArray1 = new Attribute[] { new BrowsableAttribute(false) };
                foreach (string key in _dataServices.Keys)
                {
                    if (!_dataServicesPropertyBag.Contains(key))
                    {
                        _dataServicesPropertyBag.AddProperty(key, new SyntheticPropertyBag(), null);
                        (_dataServicesPropertyBag[key] as SyntheticPropertyBag).AddProperty("DataServiceName", key, attributeArray1);
                    }

                    // Runs on every read. Each call creates a new instance so the grid shows the
                    // type's values with the saved settings applied.
                    AddDataServiceProperties(key);
                }
                _dataServicesPropertyBag.PropertyChanged += _dataServicesPropertyBag_PropertyChanged;
                return _dataServicesPropertyBag;
            }
        }

        /// <summary>
        /// Helper method to add names and values from BDS to the properties bag.
        /// </summary>
        private void AddDataServiceProperties(string dataServiceName)
        {
            // Only browsable, writable properties are offered. They are narrowed further to those
            // that can convert from a string, because edits are saved back as strings.
            Attribute[] attributeArray1 = new Attribute[] { new BrowsableAttribute(true), new ReadOnlyAttribute(false) };
            string n = "IsEnabled";
            SyntheticPropertyBag dSPB = (_dataServicesPropertyBag[dataServiceName] as SyntheticPropertyBag);
            dSPB.PropertyChanged -= _dataServicesPropertyBag_PropertyChanged;
            if (dSPB.Contains(n))
                dSPB[n] = _dataServices[dataServiceName].IsEnabled;
            else
                dSPB.AddProperty(n, _dataServices[dataServiceName].IsEnabled, new Attribute[] { new PropertyOrderAttribute(0) });
            IForceModelDataService fmds = CreateDataServiceInstance(dataServiceName);
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(fmds, attributeArray1))
            {
                if (prop.Converter.CanConvertFrom(typeof(string)))
                {
                    n = prop.Name;
                    if (dSPB.Contains(n))
                        dSPB[n] = prop.GetValue(fmds);
                    else
                    {
                        var att = new List<Attribute>();
                        for (int i = 0; i < prop.Attributes.Count; i++)
                            att.Add(prop.Attributes[i]);
                        // The type's own attributes are copied so the grid keeps its display
                        // names, categories and editors, with the order attribute added.
                        att.Add(new PropertyOrderAttribute(1));
                        dSPB.AddProperty(n, prop.GetValue(fmds), att.ToArray());
                    }
                }
            }
            dSPB.PropertyChanged += _dataServicesPropertyBag_PropertyChanged;
        }

        /// <summary>
        /// Property bag that allows for properties for each force model to be set.
        /// </summary>
        [Category("Property Settings")]
        [FenleLio.Framework.DisplayName("Force Models")]
        public SyntheticPropertyBag ForceModelsProperties
        {
            get
            {
                // The handler is detached during the refresh, as for data services, so reloading
                // values is not treated as an edit.
                _forceModelsPropertyBag.PropertyChanged -= _forceModelsPropertyBag_PropertyChanged;
                Attribute[] attributeArray1 = new Attribute[] { new BrowsableAttribute(false) };
                foreach (string key in _forceModels.Keys)
                {
                    if (!_forceModelsPropertyBag.Contains(key))
                    {
                        _forceModelsPropertyBag.AddProperty(key, new SyntheticPropertyBag(), null);
                        (_forceModelsPropertyBag[key] as SyntheticPropertyBag).AddProperty("ForceModelName", key, attributeArray1);
                    }

                    // Creates a new force model instance on each read, with its saved settings
                    // applied, so the grid reflects those settings.
                    AddForceModelProperties(key);
                }
                _forceModelsPropertyBag.PropertyChanged += _forceModelsPropertyBag_PropertyChanged;
                return _forceModelsPropertyBag;
            }
        }

        /// <summary>
        /// Helper method to add names and values from FMS to the properties bag.
        /// </summary>
        private void AddForceModelProperties(string forceModelName)
        {
            Attribute[] attributeArray1 = new Attribute[] { new BrowsableAttribute(true), new ReadOnlyAttribute(false) };
            string n = "IsEnabled";
            SyntheticPropertyBag fMSPB = (_forceModelsPropertyBag[forceModelName] as SyntheticPropertyBag);
            fMSPB.PropertyChanged -= _forceModelsPropertyBag_PropertyChanged;
            if (fMSPB.Contains(n))
                fMSPB[n] = _forceModels[forceModelName].IsEnabled;
            else
                fMSPB.AddProperty(n, _forceModels[forceModelName].IsEnabled, new Attribute[] { new PropertyOrderAttribute(0) });
            // Settings are read through a configured instance rather than by parsing the string,
            // so unsaved properties show the type's defaults.
            IForceModel fm = CreateForceModelInstance(forceModelName);
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(fm, attributeArray1))
            {
                if (prop.Converter.CanConvertFrom(typeof(string)))
                {
                    n = prop.Name;
                    if (fMSPB.Contains(n))
                        fMSPB[n] = prop.GetValue(fm);
                    else
                    {
                        var att = new List<Attribute>();
                        for (int i = 0; i < prop.Attributes.Count; i++)
                            att.Add(prop.Attributes[i]);
                        att.Add(new PropertyOrderAttribute(1));
                        fMSPB.AddProperty(n, prop.GetValue(fm), att.ToArray());
                    }
                }
            }
            fMSPB.PropertyChanged += _forceModelsPropertyBag_PropertyChanged;
        }

        #endregion Aspects
    }
}

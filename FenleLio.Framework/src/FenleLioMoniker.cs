using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using Path = System.IO.Path;

#pragma warning disable 612


namespace FenleLio.Framework
{
  /// <summary>
  /// Moniker - a name that uniquely identifies an instance in a database
  /// </summary>
  [DebuggerDisplay("instance={InstanceGuid} db={_dbGuid}")]
  public class FenleLioMoniker : IFenleLioMoniker, IDataObjectHolder, IFenleLioMonikerIO
  {
    /// <summary>
    /// Fields stay empty until a lazy parse succeeds; until then _originalString and _defaultDB
    /// hold the unparsed input.
    /// </summary>
    protected Guid _dbGuid = Guid.Empty;
    protected Guid _instanceGuid = Guid.Empty;
    protected Type _type = null;
    protected Dictionary<string, string> _extendedInfo = null;

    protected string _originalString = null;
    protected Guid _defaultDB = Guid.Empty;

    #region Constructors

    /// <summary>
    /// Used by the Parse function to cut down on construction costs.
    /// The fields aren't set so the object won't be usable until you call Parse
    /// or some other method to set the fields.
    /// </summary>
    protected FenleLioMoniker() { }

    /// <summary>
    /// A null or empty string leaves every field empty, so the moniker reports IsValid false and
    /// never parses.
    /// </summary>
    public FenleLioMoniker(string monikerString, Guid defaultDB)
    {
      if (!string.IsNullOrEmpty(monikerString))
      {
        _originalString = monikerString;
        _defaultDB = defaultDB;

        LazyParseMonikerString();
      }
    }

    /// <summary>
    /// Runs at the top of nearly every accessor. It parses only while _originalString is set, and
    /// clears it only on success, so a string that fails to parse is retried on every access.
    /// </summary>
    private void LazyParseMonikerString()
    {
      if (!string.IsNullOrEmpty(_originalString))
      {
        // Parse writes its out fields even when it returns false, so a partial result, such as a
        // guid without a resolvable type, stays in the fields.
        if (Parse(_originalString, _defaultDB, out _dbGuid, out _type, out _instanceGuid, out _extendedInfo))
        {
          // Clearing _originalString makes later round-trip strings come from the fields rather
          // than from the input text.
          _originalString = null;
          _defaultDB = Guid.Empty;
        }
      }

    }

    /// <summary>
    /// Create a new moniker using the raw information provided.
    /// </summary>
    /// <param name="instanceGuid">GUID that identifies the instance.  Note
    /// that it is possible for multiple Monikers to reference the same instance
    /// if the instance was multiply inserted into the database using
    /// GuidCollisionBehavior.IgnoreNewInstance</param>
    /// <param name="dbGuid">GUID that identifies the database that holds the
    /// instance.</param>
    /// <param name="type">The type of the instance.</param>
    public FenleLioMoniker(Guid instanceGuid, Guid dbGuid, Type type, object subObject = null, IExtendedMonikerTarget[] intermediateObjects = null)
    {
      _instanceGuid = instanceGuid;
      _dbGuid = dbGuid;
      // With a sub-object the moniker's type is the sub-object's type, not the root's.
      _type = subObject == null ? type : subObject.GetType();
      ProcessSubObjects(subObject, intermediateObjects);
    }

    public FenleLioMoniker(IFenleLioMoniker moniker)
    {
      FenleLioMoniker fenleLioMoniker = moniker as FenleLioMoniker;
      if (fenleLioMoniker != null)
        fenleLioMoniker.LazyParseMonikerString();
      _instanceGuid = fenleLioMoniker != null ? fenleLioMoniker._instanceGuid : moniker.InstanceGuid;
      _dbGuid = moniker.DatabaseGuid;
      _type = moniker.InstanceType;
      var extendedBindingInformation = moniker.ExtendedBindingInformation;
      if (extendedBindingInformation != null)
      {
        _extendedInfo = new Dictionary<string, string>(extendedBindingInformation);
      }
    }

    public FenleLioMoniker(IFenleLioMoniker moniker, object subObject, IExtendedMonikerTarget[] intermediateObjects = null)
    {
      _instanceGuid = moniker.InstanceGuid;
      _dbGuid = moniker.DatabaseGuid;
      _type = subObject.GetType();
      ProcessSubObjects(subObject, intermediateObjects);

    }

    /// <summary>
    /// Each intermediate adds its binding info for the object below it and then becomes the object
    /// handed to the next level. The root, bound through RootObject, adds the last entry. So for
    /// intermediates [A, B], A describes subObject, B describes A, and the root describes B.
    /// </summary>
    private void ProcessSubObjects(object subObject = null, IExtendedMonikerTarget[] intermediateObjects = null)
    {
      if (subObject != null)
      {
        _extendedInfo = new Dictionary<string, string>();
        if (intermediateObjects != null)
        {
          for (int i = 0; i < intermediateObjects.Length; i++)
          {
            intermediateObjects[i].GetExtendedMonikerInfo(_extendedInfo, subObject);
            subObject = intermediateObjects[i];
          }
        }
        ((IExtendedMonikerTarget)RootObject.Data).GetExtendedMonikerInfo(_extendedInfo, subObject);
      }
    }

    #endregion

    /// <summary>
    /// With extended info present, returns a plain moniker built from the same instance and
    /// database guids only, so the database sees the root object rather than the sub-object.
    /// </summary>
    private FenleLioMoniker RootObject
    {
      get
      {
        if (_extendedInfo != null)
          return new FenleLioMoniker(_instanceGuid, _dbGuid, null, null);
        return this;
        
      }
    }
    #region IFenleLioMoniker Members

    public Guid DatabaseGuid { get { LazyParseMonikerString(); return _dbGuid; } }

    public Guid InstanceGuid
    {
      get
      {
        LazyParseMonikerString();
        // A moniker with extended info names a sub-object, so it reports no instance guid of its
        // own.
        if (_extendedInfo == null || _extendedInfo.Count == 0)
        {
          return _instanceGuid;
        }
        return Guid.Empty;
      }
    }

    public bool BindToObject(out object instance)
    {
      LazyParseMonikerString();
      instance = null;
      object baseInstance = null;
      IDatabase db;
      // DocumentMgr.ActiveDoc is checked for null here, as in IsBound and IsBindable.
      if (DocumentMgr.ActiveDoc != null && DocumentMgr.ActiveDoc.DatabaseManager.RetrieveDatabase(_dbGuid, out db))
      {
        baseInstance = db.RetrieveInstanceData(RootObject);
      }
      if (_extendedInfo != null && _extendedInfo.Count > 0)
      { //we apply the extended information to the root object, in the form of a new moniker
        IExtendedMonikerTarget newDocProps = null;
        // Binding is repeated while the result is itself an extended target, walking down one
        // level per call.
        while (baseInstance != null && (newDocProps = baseInstance as IExtendedMonikerTarget) != null)
        {
          //we have some remaining data we need to process before we get to a true object.
          newDocProps.BindToObject(_extendedInfo, out baseInstance);
        }
        // If a level yields null, the last extended target reached is returned instead of nothing.
        if (baseInstance == null)
        {
          baseInstance = newDocProps;
        }
      }
      instance = baseInstance;
      return instance != null;
    }

    [Obsolete]
    public string MonikerAsString
    {
      get
      {
        LazyParseMonikerString();
        return ((IFenleLioMonikerIO)this).ToRoundTripStringButYouHadBetterKnowWhatYouAreDoing_AreYouSure(Guid.Empty);
      }
    }

    public bool IsBound
    {
      get
      {
        LazyParseMonikerString();
        IDatabase db;
        return DocumentMgr.ActiveDoc != null && DocumentMgr.ActiveDoc.DatabaseManager.RetrieveDatabase(_dbGuid, out db) && db.IsObjectBound(RootObject);
      }
    }

    public bool IsBindable
    {
      get
      {
        LazyParseMonikerString();
        IDatabase db;
        return _type != null && DocumentMgr.ActiveDoc != null && DocumentMgr.ActiveDoc.DatabaseManager.RetrieveDatabase(_dbGuid, out db) && db.Contains(RootObject);
      }
    }

    public bool IsValid
    {
      get
      {
        LazyParseMonikerString();
        return _type != null && _instanceGuid != Guid.Empty && _dbGuid != Guid.Empty;
      }
    }

    public Type InstanceType
    {
      get { LazyParseMonikerString(); return _type; }
    }

    public bool IsDataOfType(Type tp)
    {
      LazyParseMonikerString();
      return tp.IsAssignableFrom(_type);
    }

    /// <summary>
    /// Parse a moniker string into a Database guid, assembly name, class name, and object guid.
    /// </summary>
    /// <param name="monikerAsString">The moniker string to parse</param>
    /// <param name="dbGuid">This value will contain the Guid of the database
    /// containing the object.</param>
    /// <param name="assemblyName">This value will contain the name of the
    /// assembly holding the instance class</param>
    /// <param name="className">This value will contain the
    /// classname of the instance</param>
    /// <param name="guid">This value will contain the Guid that references
    /// the instance.</param>
    /// <returns>True if the moniker is formatted properly, False otherwise</returns>
    private static bool Parse(string monikerAsString, Guid defaultDB, out Guid dbGuid, out string assemblyName, out string className, out Guid guid, out Dictionary<string, string> extendedInfo)
    {
      dbGuid = Guid.Empty;
      assemblyName = "";
      className = "";
      guid = Guid.Empty;
      extendedInfo = null;

      if (string.IsNullOrEmpty(monikerAsString))
        return false;

      // The moniker text is a list of XML attributes, so it is wrapped in a dummy element to be
      // read. Text that is not well-formed attributes makes the reader throw, and the method then
      // returns false.
      try
      {
      XmlReader rdr = XmlReader.Create(new System.IO.StringReader(@"<XmlMoniker " + monikerAsString + @"/>"));

      if (rdr != null)
      {
        rdr.MoveToContent();

        string db = rdr.GetAttribute("database");

        if (string.IsNullOrEmpty(db))
        {
          dbGuid = defaultDB;
        }
        else
        {
          // A database attribute that is not a guid throws a FormatException.
          dbGuid = new Guid(db);
        }


        assemblyName = rdr.GetAttribute("assembly");
        className = rdr.GetAttribute("class");

        // A missing instance attribute passes null to the Guid constructor, which throws.
        guid = new Guid(rdr.GetAttribute("instance"));

        Dictionary<string, string> extendedInfoTmp = new Dictionary<string, string>();
        // Every attribute other than the four reserved names becomes extended binding info. None
        // found gives null rather than an empty dictionary.
        while (rdr.MoveToNextAttribute())
        {
          if (rdr.Name != "database" && rdr.Name != "assembly" && rdr.Name != "class" && rdr.Name != "instance")
          {
            extendedInfoTmp.Add(rdr.Name, rdr.Value);
          }
        }

        extendedInfo = extendedInfoTmp.Count == 0 ? null : extendedInfoTmp;

        // Check for basic formatting
        return !(string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(className) ||
          dbGuid == Guid.Empty || guid == Guid.Empty);
      }
      }
      catch (XmlException) { return false; }
      catch (FormatException) { return false; }
      catch (OverflowException) { return false; }
      catch (ArgumentNullException) { return false; }

      return false;
    }

    /// <summary>
    /// Parse a moniker string into a Database guid, a Type, and an Object guid.
    /// </summary>
    /// <param name="monikerAsString">The moniker string to parse</param>
    /// <param name="dbGuid">This value will contain the Guid of the database
    /// containing the object.</param>
    /// <param name="type">This value will contain the type that describes the
    /// type of object that the moniker references.</param>
    /// <param name="guid">This value will contain the Guid that references
    /// the instance.</param>
    /// <returns>True if the moniker is formatted properly and the type could be found in
    /// the currently loaded set of assemblies</returns>
    private static bool Parse(string monikerAsString, Guid defaultDB, out Guid dbGuid, out Type type, out Guid guid, out Dictionary<string, string> extendedInfo)
    {
      type = null;

      string className;
      string assemblyName;
      bool result = Parse(monikerAsString, defaultDB, out dbGuid, out assemblyName, out className, out guid, out extendedInfo);

      if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(className))
      {
        // The type is looked up without throwing; a type that cannot be resolved yields null, and
        // the method returns false.
        type = Type.GetType(
          System.Reflection.Assembly.CreateQualifiedName(assemblyName, className),
          false);
      }

      return (result && null != type);
    }

    #endregion

    #region IDataObjectHolder Members

    public object Data
    {
      get
      {
        object instance;
        BindToObject(out instance);
        return instance;
      }
    }

    #endregion

    public IDictionary<string, string> ExtendedBindingInformation
    {
      get
      {
        LazyParseMonikerString();
        if (_extendedInfo != null)
        {
          return new ReadOnlyDictionary<string, string>(_extendedInfo);
        }
        return null;
      }
    }

    #region IFenleLioMonikerIO Members

    string IFenleLioMonikerIO.ToRoundTripStringButYouHadBetterKnowWhatYouAreDoing_AreYouSure(Guid guidOfDBTheMonikerIsBeingWrittenTo)
    {
      if (string.IsNullOrEmpty(_originalString))
      {
        if (!IsValid)
          throw new InvalidOperationException("Y U create moniker string with invalid moniker?");

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // When the target database is the moniker's own, the database attribute is left out. On
        // reading back, Parse fills it from defaultDB. For example, writing to db X a moniker in
        // db X gives just "assembly=... class=... instance=...".
        string writeStringFormat = guidOfDBTheMonikerIsBeingWrittenTo != Guid.Empty && 
          guidOfDBTheMonikerIsBeingWrittenTo == this._dbGuid ?
          "assembly='{1}' class='{2}' instance='{3}'" :
          "database='{0}' assembly='{1}' class='{2}' instance='{3}'";

        sb.AppendFormat(writeStringFormat, RoundTrip.ToRoundTripString(this._dbGuid),
          this._type.Assembly.FullName, this._type.FullName, RoundTrip.ToRoundTripString(this._instanceGuid));

        if (_extendedInfo != null)
        {
          foreach (KeyValuePair<string, string> kvPair in _extendedInfo)
          {
            // Keys and values are written without escaping, so a value containing a quote would
            // break the string on parse.
            sb.AppendFormat(" {0}='{1}'", kvPair.Key, kvPair.Value);
          }
        }

        return sb.ToString();
      }
      // An unparsed input string is returned exactly as it was given, without being checked.
      return _originalString;
    }

    #endregion
  }
}

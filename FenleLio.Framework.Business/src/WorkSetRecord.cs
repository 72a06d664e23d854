namespace FenleLio.Framework.Business;

/// <summary>
/// An object moniker for identifying and acquiring a reference to an active WorkSet instance.
/// </summary>
public class WorkSetRecord : PersistableBase
{
	#region Constructors
	/// <summary>
	/// Do not create an instance.
	/// </summary>
	public WorkSetRecord()
    {

    }

	/// <summary>
	/// Initialize a new WorkSetRecord instance
	/// </summary>
	/// <param name="entryPointName"></param>
	/// <param name="database"></param>
	public WorkSetRecord(string entryPointName, Guid database)
	{
		_entryPointName = entryPointName;
		_database = database;
	}
	#endregion

	#region Public Properties
	/// <summary>
	/// Retrieve the object that this record represents.
	/// </summary>
	public IReferenceable? RefObj
	{
		get
		{
			object? obj = null;
			// Returns null when the database is not open or has no such entry point. Each read
			// binds again, with no caching.
			IDatabase? db = DocumentMgr.SearchForDatabase(_database);
			IFenleLioMoniker? mon = db?.GetEntryPointMoniker(_entryPointName);
			mon?.BindToObject(out obj);
			return (IReferenceable?)obj;
		}
	}

	/// <summary>
	/// Retrieve the entity point name.
	/// </summary>
	public string EntryPointName
	{
		get => _entryPointName;
		set
		{
			_entryPointName = value;
			// Since we are persistable we must raise this event
			RaiseNotifyPersistablePropertyChanged(nameof(EntryPointName));
		}
	}

	/// <summary>
	/// The database Guid of the container holding this document.
	/// </summary>
	public Guid Database
	{
		get => _database;
		set
		{
			_database = value;
			RaiseNotifyPersistablePropertyChanged(nameof(Database));
		}
	}
	#endregion

	#region IPersistable Members
	/// <summary>
	/// Deserialize values from a serialization stream into and instance.
	/// </summary>
	/// <param name="reader">The stream to be read from.</param>
	public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
	{
		base.DeserializeSimpleTypeMembers(reader);
		// Unlike the setters, deserialization raises no change event, so loading does not mark the
		// record dirty.
		reader.ReadValue("entryPointName", out _entryPointName);
		reader.ReadValue("database", ref _database);
    }

	/// <summary>
	/// Serialize the values from this instance into a serialization stream.
	/// </summary>
	/// <param name="writer">Serialization stream to be written to.</param>
	public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
	{
		base.SerializeSimpleTypeMembers(writer);
		writer.WriteValue("entryPointName", _entryPointName);
		writer.WriteValue("database", _database);
	}
	#endregion

	#region Private Fields
	string _entryPointName = string.Empty;
	Guid _database = Guid.Empty;
	#endregion
}

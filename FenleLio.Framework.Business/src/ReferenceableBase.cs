using static FenleLio.Framework.Utilities.ReflectionComparison;

namespace FenleLio.Framework.Business;

/// <summary>
/// This abstract type connects an instance to the persistance layer.  By using the IPersistable interface
/// this type is able to be seralized to and from a given stream.  This ability along with an object moniker
/// allows a referencable object to either be in memory or be the result of a serialization operation.  The
/// object moniker helps manage this bidirectional relationship.
/// Object monikers are used to decouple an Id (document Id, serializeation Id, etc.) from a reference to an
/// object (i.e. Win32 Com reference count).  When a moniker is initialized it requires a context in which to
/// work.  This context is a IDatabase object. A moniker is only valid while its context is open and available.
/// It is desireable that any implementor of the IReferenceable type should not allow the use of changing monikers
/// after the instance has been serialized.
/// So that when attempting to acquire a reference to the underlying object (i.e. Workspace) the acquisition function
/// will not cause a deserialization operation for this instance if it already has one.
/// During shutdown process IDatabase objects will be send a release notification that an object may be reference
/// counted upon.  This ensures that at the proper time, instances of objects will be serialized and released properly.
/// Release notification depends on two items.  The Ability to intercept the release, and the reference count of the object.
/// The value of the reference count dictates when the release notification will be sent, zero (starting point) indicates that
/// it can receive the notification.  No assumption on the number of references is made, UNLESS there is a notification
/// source attached to the moniker under and IDatabase owner.  This recursive relationship is set up as instances access object
/// monikers that have valid contex and can cause deserialization.
/// </summary>
public abstract class ReferenceableBase : AttributedPersistableBase, IReferenceable
{
	#region Overrides
	/// <summary>
	/// The shallow copy from the base keeps the same moniker reference and dirty flag.
	/// </summary>
	public override object Clone()
	{
		return (ReferenceableBase)base.Clone();
	}
	#endregion

	#region Constructor
	/// <summary>
	/// Do not instantiate this object
	/// </summary>
	public ReferenceableBase()
	{
		// A new instance starts dirty, because it has never been written to a database.
		_isDirty = true;
	}
	#endregion

	#region Public Properties
	/// <summary>
	/// Gets a flag indicating object modifications since last update.
	/// </summary>
	[Browsable(false)]
	[DisplayName("Is Dirty")]
	[Category("Database Information")]
	[Description("Flag indicating if this object is dirty and should be updated in the database.")]
	[PropertyOrder(2)]
	public bool IsDirty => _isDirty;

	/// <summary>
	/// Gets a moniker that indicates this objects database placeholder.
	/// </summary>
	[Browsable(false)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DisplayName("Moniker")]
	[Category("Database Information")]
	[Description("A moniker is a placekeeper for a persistent object without requiring that the instance exist.")]
	[PropertyOrder(1)]
	public IFenleLioMoniker? Moniker => _moniker;

	/// <summary>
	/// The dirty flag changes only for the database the moniker belongs to. Without a moniker the
	/// call does nothing.
	/// </summary>
	public virtual void SetDirtyState(IDatabase db, bool isDirty)
	{
		if (_moniker != null)
		{
			if (_moniker.DatabaseGuid == db.Guid)
			{
				_isDirty = isDirty;
			}
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Initialize the moniker associated with this instance.  If moniker is pass in a null value
	/// the existing moniker is removed and the remove database is updated.
	/// </summary>
	/// <param name="moniker">The new moniker to be used with this instance.</param>
	/// <param name="db">The context that this new moniker can possibly represent.</param>
	/// <returns>Flag indicating success or failure.</returns>
	public bool InitializeMoniker(IFenleLioMoniker? moniker, IDatabase db)
	{
		if (moniker != null)
		{
			// A moniker is set only once; it must be non-empty, belong to db, be present in db and
			// describe exactly this runtime type.
			if (
				// Cannot be initialized
				_moniker != null ||
				// Must be valid
				moniker.InstanceGuid == Guid.Empty ||
				// Must have a valid database
				db == null ||
				// Must match the given database
				db.Guid != moniker.DatabaseGuid ||
				// Must be contained in the given database
				!db.Contains(moniker) ||
				// Must be the proper type
				moniker.InstanceType != GetType())
			{
				return false;
			}
			// OnSetMoniker runs only after the field is assigned, so overrides can see the new
			// moniker.
			_moniker = moniker;
			OnSetMoniker();
		}
		else
		{
			// Clearing a moniker that is already null succeeds and does nothing.
			if (_moniker != null)
			{
				// Move aside, and wait till this item is removed before processing
				if (db == null ||
					// Must match the given database
					db.Guid != _moniker.DatabaseGuid ||
					// Must already be removed from the database
					db.Contains(_moniker))
				{
					return false;
				}
				_moniker = null;
				OnClearMoniker();
			}
		}

		return true;
	}

	public virtual void OnSetMoniker()
	{
	}

	public virtual void OnClearMoniker()
	{
	}

	/// <summary>
	/// Mark this instance as needing to be updated in the persistance layer.
	/// </summary>
	protected void MarkDirty()
	{
		// This function is virtually identicaly to RaiseNotifyPersistableStateChanged
		// But is brought in for ease of coding.
		RaiseNotifyPersistableStateChanged();
	}

	/// <summary>
	/// Communicate that a property has changed.
	/// </summary>
	/// <param name="propertyName">The name of the property that changed.</param>
	protected override void RaiseNotifyPersistablePropertyChanged(string propertyName)
	{
		// The flag is set before the event is raised so that handlers see the object as dirty.
		_isDirty = true;
		base.RaiseNotifyPersistablePropertyChanged(propertyName);
	}

	/// <summary>
	/// Communicate that the state of this instance has changed.
	/// This signals the caller that this object needs to be updated in the
	/// persistance layer.
	/// </summary>
	public override void RaiseNotifyPersistableStateChanged()
	{
		// This method is identical to MarkDirty
		RaiseNotifyPersistableStateChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Communicate that the state of this instance has changed.
	/// This signals the caller that this object needs to be updated in the
	/// persistance layer.
	/// </summary>
	/// <param name="ea">Additional information about the state change.</param>
	public override void RaiseNotifyPersistableStateChanged(EventArgs ea)
	{
		// Dirty is set unconditionally, even when the notification is deferred.
		_isDirty = true;
		// Without a valid moniker the plain persistable event is raised. With one,
		// ReferenceableStateChanged is raised instead and the base event is not.
		if (_moniker == null || !_moniker.IsValid)
		{
			base.RaiseNotifyPersistableStateChanged(ea);
		}
		else
		{
			if (_suspendNotifications)
			{
				// We have delayed notifications so mark the fact that we need to raise one later after
				// the suspend notifcations mode has ended.
				_deferredNotifications = true;
			}
			else
			{
				// Signal to our observers that we have been modified, this will result in
				// the database instance to be inform.
				RaiseNotifyReferenceableStateChanged(ea);
			}
		}
	}

	/// <summary>
	/// This event is raised whenever an update to the persistance layer is needed.
	/// </summary>
	public event EventHandler? ReferenceableStateChanged;

	/// <summary>
	/// Rais the ReferenceableStateChange event
	/// </summary>
	void RaiseNotifyReferenceableStateChanged()
	{
		RaiseNotifyReferenceableStateChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Rais the ReferenceableStateChange event
	/// </summary>
	/// <param name="ea">Additional information when raising the state changed event.</param>
	void RaiseNotifyReferenceableStateChanged(EventArgs ea)
	{
		ReferenceableStateChanged?.Invoke(this, ea);
    }
	#endregion

	#region Private Fields
	// Add field that handle persistable state
	[Ignore]
	bool _isDirty;  // Flags if we have pending changes that need to be updated in the database
	#endregion

	#region Protected Fields
	// The object that manages our release of lock and moniker
	[NoAutoInitialize]
	protected IFenleLioMoniker? _moniker;
	#endregion
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Xml;
using ProtoBuf;
using System.Xml.Schema;
using System.Linq;

using FenleLio.Framework.Utilities;
using static FenleLio.Framework.Utilities.ReflectionComparison;
using static FenleLio.Framework.Globalization;


namespace FenleLio.Framework
{
	
	/// <summary>
	/// This is the most basic class that can be persisted.
	/// Objects that are derived from this class only support primitive properties.
	/// This class is intended to allow a very data structures that are intended to be very
	/// lightweight. When this class is persisted it uses the class reader instead of the
	/// basic xml writer to persist itself.
	/// 
	/// Ideally all properties should be primitive types.
	/// </summary>
	[ProtoContract]
	[ProtoContractSubclassFieldID( 1 )]
	public abstract class LightWeightPersistableBase : MarshalByRefObject , IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
	{
		#region Serialization/Deserialization Methods
		
		/// <summary>
		/// Split characters.
		/// </summary>
		private static readonly char[] _splitChars = new char[]{ '|' };

		/// <summary>
		/// This private member variable is used to determine if the object was in the immutable state
		/// when it was serialized. It is used to control late binding in base classes.
		/// </summary>
		[ProtoMember(101)]
		protected Mutability _mutability = new Mutability(MutabilityState.Mutable);

		/// <summary>
		/// This field is the contents of the object version key.
		/// </summary>
		[NonSerialized]
		[NoAutoInitialize]
		[Ignore]
		private string _versionRead = string.Empty;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public LightWeightPersistableBase() 
		{
		}

		#endregion
	
		#region ISimpleRoundTripData Section

		/// <summary>
		/// This override updates the string with the text Immutable if the object is in the immutable state.
		/// </summary>
		protected virtual string PrependISimpleRoundTripData( string s )
		{
			// For example, "abc" becomes "Immutable|abc". PreProcessISimpleRoundTripData strips
			// this prefix on the way back.
			if ( this.Mutability.IsImmutable )
				return string.Format( "Immutable{0}{1}" , _splitChars[0] , s );

			return s;
		}

		/// <summary>
		/// This override updates the mutability flag of the object by looking at the contents of the string,
		/// and then it removes the first portion of the string indicating the object state.
		/// </summary>
		protected virtual string PreProcessISimpleRoundTripData( string s )
		{
			// We know this is the complete string
			string[] mutabilitySplits = s.Split( _splitChars );
			if ( mutabilitySplits[0] == "Immutable" ) 
			{
				_mutability = new Mutability(MutabilityState.Immutable);
				// The length plus one strips the separator too, for example "Immutable|abc|def"
				// becomes "abc|def".
				return s.Substring( mutabilitySplits[0].Length + 1 );
			}
			// Any string without the prefix resets the object to Mutable, even if it was immutable
			// before.
			_mutability = new Mutability(MutabilityState.Mutable);
			return s;
		}

		#endregion		

		#region Clone / CreateInstanceForCloning Methods

		/// <summary>
		/// This method is used to create a copy of the ISimpleBase object.
		/// It is used to implement a persisted shallow copy.
		/// </summary>
		/// <returns>The shallow copy of the object.</returns>
		public virtual object Clone()
		{
			return Clone( this 
				, ( x , y ) => new FenleLioXmlWriter( (IDatabase)x , y ) 
				, ( x , y , z ) => new FenleLioXmlReader( (IDatabase)x , y , z ) 
				);
		}

		/// <summary>
		/// Generic clone code for all FenleLioSerializable objects.
		/// </summary>
		public static IFenleLioSerializable Clone( IFenleLioSerializable toClone , Func<IDatabase , XmlWriter , FenleLioXmlWriter> createWriter 
			, Func<IDatabase , XmlReader ,  bool , FenleLioXmlReader > createReader )
		{
			// Stays null when toClone is null, so Clone(null, ...) returns null.
			IFenleLioSerializable result = null;

			// If the type has a copy constructor, use it. Otherwise, clone the object with the typical routine.
			if ( toClone != null )
			{
				// Cloned objects never have a database (database changes must be done via database methods, not just a deserializer).
				var tp = toClone.GetType();

				// Attempt to find a copy constructor taking an instance of the same type.
				var ci = tp.GetConstructor( System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
					| System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.ExactBinding
					, null , new Type[]{ tp } , null );
				// Only a constructor declared on the exact runtime type, whose single parameter is
				// exactly that type, qualifies. A constructor taking a base type or an interface,
				// such as IAttributedPersistable, is not picked. When one is found, the XML round
				// trip below is skipped, and so are PreDeserialize and PostDeserialize.
				if ( null != ci )
					return ci.Invoke( new object[]{ toClone } ) as IFenleLioSerializable;

				// Otherwise, create a new instance of the same type to deserialize into.
				if ( toClone is LightWeightPersistableBase ldt )
					result = ldt.CreateInstanceForCloning( tp );
				else
					result = SerializationHelper.CreateDefaultInstance<IFenleLioSerializable>( tp );

				// The easiest thing to do is serialize the object to a string buffer, and then deserialize it.
				StringBuilder sb = new StringBuilder( 512 );

				// A null database is passed, so the copy is never bound to a database.
				using( var tw = createWriter( null , XmlWriter.Create( sb ) ) )
				{
					// Simple members are written before compound ones, and the reader below
					// depends on that order.
					tw.XmlWriter.WriteStartElement( "Clone" );
					toClone.SerializeSimpleTypeMembers( tw );
					toClone.SerializeCompoundTypeMembers( tw );
					tw.XmlWriter.WriteEndElement();
				}

				using( var tr = createReader( null , System.Xml.XmlReader.Create( new System.IO.StringReader( sb.ToString() ) ) , true ) )
				{
					tr.XmlReader.ReadToDescendant( "Clone" );
					// If the "Clone" element is not found, the copy is abandoned with an exception
					// rather than returning a default instance.
					if ( tr.XmlReader.Name == "Clone" && tr.XmlReader.IsStartElement() )
					{
						// PreDeserialize and PostDeserialize bracket the reads. For
						// PersistableBase this suspends notifications and re-wires dependents
						// during the copy.
						result.PreDeserialize();
						result.DeserializeSimpleTypeMembers( tr );
						// Simple members may leave the reader on an attribute. Moving back to the
						// element and reading once reaches the first child; compound members are
						// read only when the Clone element has a child element.
						tr.XmlReader.MoveToElement();
						if ( tr.XmlReader.Read() && tr.XmlReader.IsStartElement() )
						{
							result.DeserializeCompoundTypeMembers( tr );
						}
						result.PostDeserialize();
					}
					else
						throw new InvalidOperationException( "Clone operation failed." );
				}

			}

			return result;
		}

		/// <summary>
		/// Override to supply the empty instance that the clone is read into, for types that have
		/// no usable default constructor.
		/// </summary>
		protected virtual IFenleLioSerializable CreateInstanceForCloning( Type tp )
		{
			return SerializationHelper.CreateDefaultInstance<IFenleLioSerializable>( tp );
		}

		#endregion

		#region IPersistableEvents

		/// <summary>
		/// This event is raised when this object has been modified in some manor,
		/// when persisted management models get this object, its state should be persisted
		/// to the persistent storage media.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler PersistableStateChanged;

		/// <summary>
		/// This method raises the PersistableStateChanged event.
		/// </summary>
		public virtual void RaiseNotifyPersistableStateChanged()
		{
			RaiseNotifyPersistableStateChanged( EventArgs.Empty );
		}

		/// <summary>
		/// This method raises the PersistableStateChanged event.
		/// </summary>
		public virtual void RaiseNotifyPersistableStateChanged( EventArgs ea )
		{
			if ( PersistableStateChanged != null )
				PersistableStateChanged( this , ea );
		}

		#endregion

		#region IImmutableServices

		/// <summary>
		/// Given the current mutability state of this object, it will return a Mutability object.
		/// </summary>
		[Browsable( false )]
		[DisplayName( "Mutability" )]
		[Category( "Database Information" )]
		[Description( "If the this object is Mutable then it can be changed, if it is Immutable it can not be changes." )]
		[PropertyOrder(4)]
		public virtual Mutability Mutability
		{
			get { return this._mutability; }
		}

		/// <summary>
		/// Some objects are immortal and thus cannot become immutable.
		/// </summary>
		[Browsable( false )]
		[DisplayName( "CanMakeImmutable" )]
		[Category( "Database Information" )]
		[Description( "Flag indicating whether or not this object can be made immutable." )]
		[PropertyOrder(3)]
		public virtual bool CanMakeImmutable
		{ get { return false; } }

		/// <summary>
		/// This operation will change the mutability state of the object to make it immutable.
		/// Once an object is immutable, it can not have its structure or its properties changed, it
		/// is a read only object from that point on.
		/// </summary>
		/// <returns>Return True if the object is immutable when the operation is complete.</returns>
		public virtual bool MakeImmutable()
		{
			// The base never changes the state. It only reports it, so an object that starts
			// Mutable stays Mutable unless a subclass overrides this.
			return this._mutability.IsImmutable;
		}

		#endregion
				
		#region Property CurrentObjectVersion

		/// <summary>
		/// This property is a unique identifier for the object version being serialized.
		/// </summary>
		[Browsable( false )]
		public virtual string CurrentObjectVersion
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// This property is the version of the object that was serialized.
		/// </summary>
		[Browsable( false )]
		protected string ObjectVersionRead
		{
			get { return this._versionRead; }
		}

		#endregion
		
		public virtual void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
		{
			// Checked before the read, so data marked Immutable can still be read into a mutable
			// instance. The instance is then immutable and cannot be read into again.
			if ( _mutability.IsImmutable )
				throw new InvalidOperationException( "You cannot deserialize an object that has already been set immutable." );

			// A missing value means Mutable. This matches SerializeSimpleTypeMembers, which writes
			// mutability only for IReferenceable objects or non-mutable states.
			if ( !reader.ReadValue( "mutability" , out _mutability ) )
			{
				_mutability = new Mutability( MutabilityState.Mutable );
			}

			// Read the persistent version.
			string ov;
			if ( reader.ReadValue( "_persistentVersion" , out ov ) )
				this._versionRead = ov;
		}

		public virtual void DeserializeCompoundTypeMembers( IFenleLioCompoundTypeReader reader )
		{
		}

		public virtual void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
		{
			// IReferenceable objects always write their state. Other objects write it only when
			// they are not Mutable, which keeps the common case out of the XML.
			if ( this is IReferenceable || MutabilityState.Mutable != _mutability.State )
				writer.WriteValue( "mutability" , _mutability );

			// Write the persistent version.
			string ov = this.CurrentObjectVersion;
			// An empty or whitespace version, as returned by the base CurrentObjectVersion, writes
			// nothing, and ObjectVersionRead then stays empty on read.
			if ( !string.IsNullOrWhiteSpace( ov ) )
				writer.WriteValue( "_persistentVersion" , ov );
		}

		public virtual void SerializeCompoundTypeMembers( IFenleLioCompoundTypeWriter writer )
		{
		}

		public virtual void PreDeserialize()
		{
		}

		public virtual void PostDeserialize()
		{
		}
	}

	/// <summary>
	/// This class is used to abstract away much of the lower level component misuse that occurs when a developer
	/// is focused on the user interface. It also extends one of the object scanning and management model classes.

	/// In addition to the base class the major feature that this class adds is that it hides its members from the user.
	/// It does not obfuscate them, it merely hides them so that the user cannot fiddle with the settings.
	/// </summary>
	public abstract class PersistableBase : LightWeightPersistableBase, ICustomTypeDescriptor, INotifyPropertyChanged
	{
		#region Constructors, Destructor, Initialization

		[NoAutoInitialize]
		[Ignore]
		protected bool _suspendNotifications = false;
		[NoAutoInitialize]
		[Ignore]
		protected bool _deferredNotifications = false;

		/// <summary>
		/// This field represents all the fields that are inherited from the IPersistable interface
		/// type that are stored in a form of IPersistable collection. Also this collection includes
		/// the items that are inherited from the IPersistable interface which are inside a collection
		/// under the key IPersistable.
		/// </summary>
		[NonSerialized]
		[NoAutoInitialize]
		[Ignore]
		protected List<IPersistable> _persistableDependents;

		public PersistableBase()
			: base()
		{
		}

		#endregion

		#region INotifyPropertyChanged Section

		/// <summary>
		/// This class supports the INotifyPropertyChanged event notification interface.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This method will construct the PropertyChangeEventArg object and
		/// call the OnPropertyChanged method with this object.
		/// </summary>
		/// <param name="propertyName"></param>
		protected virtual void RaiseNotifyPropertyChanged( string propertyName )
		{
			PropertyChangedEventArgs e = new PropertyChangedEventArgs( propertyName );
			if ( PropertyChanged != null )
				PropertyChanged( this , e );
		}

		#endregion

		#region ICustomTypeProvider Members

		public virtual AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes( this , true );
		}

		public virtual string GetClassName()
		{
			return TypeDescriptor.GetClassName( this , true );
		}

		public virtual string GetComponentName()
		{
			return TypeDescriptor.GetComponentName( this , true );
		}

		public virtual TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter( this , true );
		}

		public virtual EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent( this , true );
		}

		public virtual PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty( this , true );
		}

		public virtual object GetEditor( Type editorBaseType )
		{
			return TypeDescriptor.GetEditor( this , editorBaseType , true );
		}

		public virtual EventDescriptorCollection GetEvents( Attribute[] attributes )
		{
			return TypeDescriptor.GetEvents( this , attributes , true );
		}

		public virtual EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents( this , true );
		}

		public virtual PropertyDescriptorCollection GetProperties( Attribute[] attributes )
		{
			return TypeDescriptor.GetProperties( this , attributes , true );
		}

		public virtual PropertyDescriptorCollection GetProperties()
		{
			return TypeDescriptor.GetProperties( this , true );
		}

		public virtual object GetPropertyOwner( PropertyDescriptor pd )
		{
			// Every descriptor is resolved against this object, including properties that a
			// converter adds.
			return this;
		}

		#endregion

		/// <summary>
		/// This method calls both the RaiseNotifyPropertyChanged and the RaisePersistableStateChanged methods.
		/// The two events couldn't be merged because the state changed event is required to respond to a specific
		/// contrarct, while the RaisePropertyChanged method implements the generic interface which supports no such contract.
		/// </summary>
		/// <param name="propertyName">This is the name of the property that has changed which should be tied to a specific event.</param>
		protected virtual void RaiseNotifyPersistablePropertyChanged( [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null )
		{
			// While suspended, PropertyChanged for this name is dropped rather than queued.
			// EndEdit raises only PersistableStateChanged, so bound editors get no per-property
			// notice for changes made during an edit.
			if ( _suspendNotifications )
			{
				_deferredNotifications = true;
				return;
			}

			RaiseNotifyPropertyChanged( propertyName );
			RaiseNotifyPersistableStateChanged();
		}

		#region IPersistableEvents Section

		/// <summary>
		/// This override starts the edit process on deserialization.
		/// </summary>
		public override void PreDeserialize()
		{
			// BeginEdit must come first so that the notices raised while members are read are
			// deferred to EndEdit. Handlers are detached from the current dependents before their
			// fields are replaced, so the old objects stop forwarding changes to this one.
			BeginEdit();
			ClearPersistentStateChangedEventHandlers();
			base.PreDeserialize();
		}

		/// <summary>
		/// This override ends the edit process on the deserialization.
		/// </summary>
		public override void PostDeserialize()
		{
			// The single deferred notice is raised before handlers are re-attached, so the freshly
			// read dependents are not part of it. CreateListOfDependents then rebuilds the list
			// from the new field values.
			EndEdit();
			EstablishPersistentStateChangedEventHandlers();
			base.PostDeserialize();
		}

		/// <summary>
		/// This method clears the event handlers for the PersistentStateChanged event
		/// of each new IPersistable member variable in the object.
		/// </summary>
		public virtual void ClearPersistentStateChangedEventHandlers()
		{
			if ( _persistableDependents != null )
				foreach ( IPersistable persistable in _persistableDependents )
					persistable.PersistableStateChanged -= this.OnDependentPersistableStateChanged;
		}

		/// <summary>
		/// This method re-establishes the event handlers for the PersistentStateChanged event
		/// of each new IPersistable member variable in the object.
		/// </summary>
		public virtual void EstablishPersistentStateChangedEventHandlers()
		{
			CreateListOfDependents();
			if ( _persistableDependents != null )
				foreach ( IPersistable persistable in _persistableDependents )
					persistable.PersistableStateChanged += this.OnDependentPersistableStateChanged;
		}

		/// <summary>
		/// This method is called whenever a new IPersistable state change occurs on the
		/// subordinate members, such as Sort settings or List Column formats change.  
		/// </summary>
		/// <param name="sender">
		/// This is the specific object that was changed.
		/// </param>
		/// <param name="e">Not used</param>
		protected virtual void OnDependentPersistableStateChanged( object sender , EventArgs e )
		{
			// A dependent's change is reported as a change of this object and is deferred like any
			// other during an edit.
			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// This override of the RaiseNotifyPersistableStateChanged method suspends notifications
		/// during an edit operation.
		/// </summary>
		/// <param name="ea">This is the arguments when the state changed event is fired.</param>
		public override void RaiseNotifyPersistableStateChanged( EventArgs ea )
		{
			// The no-argument overload dispatches here too, so every state notice, including those
			// forwarded from dependents, is deferred during an edit.
			if ( _suspendNotifications )
			{
				_deferredNotifications = true;
				return;
			}

			base.RaiseNotifyPersistableStateChanged( ea );
		}

		#endregion

		#region Edit Indicator Methods

		/// <summary>
		/// This method should be called before the PersistableList is to be updated.
		/// This is turned on so that the PersistableList is unable to raise events
		/// during an update (especially a dataset update).
		/// </summary>
		protected virtual void BeginEdit()
		{
			// Suspension is a flag, not a counter. A nested BeginEdit/EndEdit pair ends suspension
			// at the inner EndEdit, and a second BeginEdit discards a notice deferred by the
			// first.
			_suspendNotifications = true;
			_deferredNotifications = false;
		}

		/// <summary>
		/// This method should be called when the dataset update has been completed.
		/// When this method is called, the BeginEdit method will be turned off, and
		/// the PersistableState event will be raised.
		/// </summary>
		protected virtual void EndEdit()
		{
			// However many notices were held back, at most one PersistableStateChanged is raised
			// here.
			_suspendNotifications = false;
			if ( _deferredNotifications )
				RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// A dependent object is one that is either a collection of IPersistable's or just
		/// an IPersistable.
		/// </summary>
		protected virtual void CreateListOfDependents()
		{
			// The list is reused and cleared, so a dependent removed from a field is no longer
			// tracked.
			if ( _persistableDependents == null )
				_persistableDependents = new List<IPersistable>();
			else
				_persistableDependents.Clear();

			// Iterate the fields of the class and attempt to recable
			// existing IPersitables in the class reference tree.
			var fields = this.GetType().GetFields();
			foreach ( FieldInfo fi in fields )
			{
				// Null field values fail the type test and are skipped.
				object val = fi.GetValue( this );
				if ( val is IPersistable )
					_persistableDependents.Add( val as IPersistable );
			}
		}

		#endregion
	}

	/// <summary>
	/// This is the same as the PersistableDataObject class, but with Attributes.
	/// </summary>
	[TypeConverter( typeof( SortedGlobalizedObjectConverter ) )]
	public abstract class AttributedPersistableBase : PersistableBase, IAttributedPersistable
	{
		#region Constructor

		/// <summary>
		/// This is the attribute list for this object.
		/// </summary>
		protected Dictionary<Type , List<IInstanceAttribute>> _attributeCollection;

		/// <summary>
		/// Constructor
		/// </summary>
		public AttributedPersistableBase()
			: base()
		{
			// Null means no attributes. HasAttributes and AttributeCount treat null and empty
			// alike.
			_attributeCollection = null;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public AttributedPersistableBase( IAttributedPersistable other ) : this()
		{
			// Unlike AddAttribute, duplicates are kept here and no notice is raised. A null source
			// leaves the collection null.
			if ( null != other )
			{
				_attributeCollection = new Dictionary<Type , List<IInstanceAttribute>>();
				foreach ( IInstanceAttribute ia in other.GetInstanceAttributes() )
				{
					Type tp = ia.GetType();
					if ( _attributeCollection.ContainsKey( tp ) )
					{
						_attributeCollection[ tp ].Add( ia );
					}
					else
					{
						List<IInstanceAttribute> attributes = new List<IInstanceAttribute>();
						attributes.Add( ia );
						_attributeCollection[ tp ] = attributes;
					}
				}
			}
		}

		#endregion

		#region Attribute Features

		/// <summary>
		/// This property returns true if the attributes collection contains some items,
		/// false otherwise.
		/// </summary>
		[Browsable( false )]
		[RefreshProperties( RefreshProperties.All )]
		public bool HasAttributes
		{
			get { return ( AttributeCount != 0 ); }
		}

		/// <summary>
		/// For attributes
		/// </summary>
		[Category( "Attributes" )]
		[PropertyOrder( 1 )]
		[RefreshProperties( RefreshProperties.All )]
		[Browsable( false )]
		public int AttributeCount
		{
			get
			{
				int count = 0;

				if ( _attributeCollection != null )
					foreach ( IList<IInstanceAttribute> attributeList in _attributeCollection.Values )
						count += attributeList.Count;

				return count;
			}
		}

		/// <summary>
		/// This method adds an attribute to the tag's attribute list.
		/// </summary>
		/// <param name="attribute">The specific attribute to add</param>
		public void AddAttribute( IInstanceAttribute attribute )
		{
			// arguments check
			if ( attribute == null )
				throw new ArgumentNullException();

			// actions
			if ( null == _attributeCollection )
				_attributeCollection = new Dictionary<Type , List<IInstanceAttribute>>();

			// Attributes are grouped by exact runtime type, so a subclass of an attribute type
			// gets its own list.
			Type attributeType = attribute.GetType();
			if ( _attributeCollection.ContainsKey( attributeType ) )
			{
				List<IInstanceAttribute> type_attributes = _attributeCollection[ attributeType ];
				// Duplicates are detected with Equals and are not added twice, but the notice
				// below is still raised.
				if ( type_attributes.Contains( attribute ) == false )
					type_attributes.Add( attribute );
			}
			else
			{
				List<IInstanceAttribute> attributes = new List<IInstanceAttribute>();
				attributes.Add( attribute );
				_attributeCollection[ attributeType ] = attributes;
			}

			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// Add a collection of attributes at the same time.
		/// </summary>
		public void AddAttributeRange( IEnumerable<IInstanceAttribute> attributes )
		{
			if ( attributes == null )
				throw new ArgumentNullException();

			// Each AddAttribute raises its own notice and one more follows, so three attributes
			// outside an edit raise four notices.
			foreach ( var attribute in attributes )
				AddAttribute( attribute );

			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// This method removes an attribute to the tag's attribute list.
		/// </summary>
		/// <param name="attribute">This is the specific attribute to remove.</param>
		/// <returns>True if the item was removed, false otherwise.</returns>
		public bool RemoveAttribute( IInstanceAttribute attribute )
		{
			// arguments check
			if ( attribute == null )
				throw new ArgumentNullException();

			// actions
			if ( null == _attributeCollection )
				return false;

			Type attributeType = attribute.GetType();
			if ( _attributeCollection.ContainsKey( attributeType ) )
			{
				// When the type's key exists, a notice is raised even if the attribute was not in
				// the list. When the key is absent, nothing is raised.
				bool result = _attributeCollection[ attributeType ].Remove( attribute );
				RaiseNotifyPersistableStateChanged();

				return result;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This method clears all attributes that are stored at the tag.
		/// </summary>
		public void ClearAttributes()
		{
			if ( _attributeCollection != null )
				_attributeCollection.Clear();

			// A notice is raised even when there were no attributes to clear.
			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// This method clears all attibutes of a specific type that are stored at the tag.
		/// </summary>
		public void ClearAttributes( Type attributeTypeFilter )
		{
			// Argument check
			if ( null == attributeTypeFilter )
				throw new ArgumentNullException();

			// action
			if ( null != _attributeCollection )
			{
				// Keys are gathered first because removing from a Dictionary while enumerating its
				// Keys throws.
				List<Type> attributesToRemove = new List<Type>();

				foreach ( Type key in _attributeCollection.Keys )
				{
					// Matching uses IsAssignableFrom, so a base or interface filter also removes
					// every derived attribute type.
					if ( attributeTypeFilter.IsAssignableFrom( key ) )
						attributesToRemove.Add( key );
				}

				foreach ( Type key in attributesToRemove )
					_attributeCollection.Remove( key );
			}

			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// GetAttributes query. In both cases if the filter type is null. 'null' means
		/// search for all types.
		/// </summary>
		/// <returns>A copy of the attribute collection of the object</returns>
		public ICollection<IInstanceAttribute> GetInstanceAttributes( Type attributeTypeFilter , Type dataTypeFilter )
		{
			// attributeTypeFilter must be an IInstanceAttribute type. dataTypeFilter is tested
			// against each attribute's DataType rather than its own type.
			if ( ( null != attributeTypeFilter ) && ( false == typeof( IInstanceAttribute ).IsAssignableFrom( attributeTypeFilter ) ) )
				throw new ArgumentException( string.Format( "Specified index is not of type {0}" , typeof( IInstanceAttribute ).FullName ) );

			// The list is new on each call, but the attribute objects in it are shared with this
			// object.
			List<IInstanceAttribute> results = new List<IInstanceAttribute>();

			if ( _attributeCollection != null )
				foreach ( Type key in _attributeCollection.Keys )
					if ( ( null == attributeTypeFilter ) || ( attributeTypeFilter.IsAssignableFrom( key ) ) )
						if ( null == dataTypeFilter )
							results.AddRange( _attributeCollection[ key ] );
						else
							foreach ( IInstanceAttribute att in _attributeCollection[ key ] )
								if ( dataTypeFilter.IsAssignableFrom( att.DataType ) )
									results.Add( att );

			return results;
		}

		/// <summary>
		/// GetAttributes query.
		/// </summary>
		/// <returns>A copy of the attribute collection of the object</returns>
		public ICollection<IInstanceAttribute> GetInstanceAttributes()
		{
			return GetInstanceAttributes( null , null );
		}

		/// <summary>
		/// GetAttributes query.
		/// </summary>
		/// <returns>A copy of the attribute collection of the object</returns>
		public ICollection<IInstanceAttribute> GetInstanceAttributes( Type attributeTypeFilter )
		{
			return GetInstanceAttributes( attributeTypeFilter , null );
		}

		/// <summary>
		/// This is a copy of the attributes available on the tag. This collection can be in the UI
		/// as a binding.
		/// </summary>
		[Category( "Attributes" )]
		[PropertyOrder( 2 )]
		[TypeConverter( typeof( IInstanceAtributeCollectionConverter ) )]
		[RefreshProperties( RefreshProperties.All )]
		[Browsable( false )]
		public ICollection<IInstanceAttribute> InstanceAttributes
		{
			// The result is an array, so adding to or removing from it through ICollection throws
			// NotSupportedException.
			get { return GetInstanceAttributes().ToArray(); }
		}

		#endregion

		#region Serialization Methods

		public override void SerializeCompoundTypeMembers( IFenleLioCompoundTypeWriter writer )
		{
			base.SerializeCompoundTypeMembers( writer );

			if ( _attributeCollection != null )
			{
				// The per-type grouping is flattened for writing and rebuilt from runtime types
				// when read. A null collection writes nothing, while an empty one writes an empty
				// collection.
				List<IInstanceAttribute> iaList = new List<IInstanceAttribute>();
				foreach ( IList<IInstanceAttribute> instanceAttributeList in _attributeCollection.Values )
					iaList.AddRange( instanceAttributeList );
				SerializationHelper.WriteGenericCollection<IInstanceAttribute>( writer , "InstanceAttributes" , iaList );
			}
		}

		public override void DeserializeCompoundTypeMembers( IFenleLioCompoundTypeReader reader )
		{
			// Reset first so that attributes from the previous state do not survive the read.
			_attributeCollection = null;
			base.DeserializeCompoundTypeMembers( reader );

            List<IInstanceAttribute> instanceAttributes = new List<IInstanceAttribute>();
			if ( SerializationHelper.ReadGenericCollection<IInstanceAttribute>( reader , "InstanceAttributes" , instanceAttributes ) )
			{
				if ( _attributeCollection == null )
					_attributeCollection = new Dictionary<Type , List<IInstanceAttribute>>();

				// This goes through AddAttribute, so duplicates by Equals are dropped. When called
				// between PreDeserialize and PostDeserialize, its notices are deferred.
				AddAttributeRange( instanceAttributes );
			}
		}

		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Collections;

namespace FenleLio.Framework.Business
{
	/// <summary>
	/// Provides the display name and a reference to the underlying object for displaying hierarchy in a
	/// typical property listing.  This is often used to group several children together as a single
	/// node in the tree, but this node can in no way be manipulated.
	/// </summary>
	[NoAutoInitialize]
	public class DecomposedList : DecomposedPart, IDecomposable, IEnumerable<IDecomposedPart>, IEnumerable, IStructureChangedEvents
	{
		/// <summary>
		/// The child part name string format (for <see cref="string.Format(string,object)"/>).  Also
		/// used as a quick check for construction if it is not null or empty.  If this is empty, then
		/// the child objects are either <see cref="IDecomposedPart"/> instances or are producable with
		/// an attached <see cref="IDecomposedPartAttribute"/>.
		/// </summary>
		protected string _childDisplayName ;
		/// <summary>
		/// The child part name format properties.
		/// </summary>
		protected string[] _childFormatProperties ;
		/// <summary>
		/// The child part name delegate.
		/// </summary>
		protected DecomposedPartNameDelegate _childNamingDelegate ;
		/// <summary>
		/// Child data property
		/// </summary>
		private string _childDataProperty ;
		/// <summary>
		/// Display-specific (also serializable) collection of parts.
		/// </summary>
		protected Dictionary<object, IDecomposedPart> _childParts = null ;

		#region Constructors
		/// <summary>
		/// Simple constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="displayName">Display name of the object.</param>
		public DecomposedList( object owner, IEnumerable partsList, string displayName )
			: base( owner, partsList, displayName, null )
		{
			// Every constructor ends with this call, so a change handler is attached once per
			// instance and is never detached.
			SubscribeCollectionEvents() ;
		}

		/// <summary>
		/// More complex constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="formatString">String format for format properties and (possibly) string listing.</param>
		/// <param name="propertyNames">Only invoked if <paramref name="partsList"/> contains <see cref="IDecomposedPart"/>
		/// instances.  The list of named properties to synthesize against the given format.</param>
		public DecomposedList( object owner, IEnumerable partsList, string formatString, string[] propertyNames )
			: base( owner, partsList, formatString, propertyNames, null )
		{
			SubscribeCollectionEvents() ;
		}

		/// <summary>
		/// Constructor for formatting child decomposed part names.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="formatString">String format for format properties and (possibly) string listing.</param>
		/// <param name="propertyNames">Only invoked if <paramref name="partsList"/> contains <see cref="IDecomposedPart"/>
		/// instances.  The list of named properties to synthesize against the given format.</param>
		/// <param name="childFormatString">The string format for the individual child members of this part.</param>
		/// <param name="childPropertyNames">Only invoked if the child part objects are <see cref="IDecomposedPart"/> instances.  The
		/// list of named properties to synthesize against the given format.</param>
		/// <param name="childDataProperty">Only used if the children are not decomposableparts (or produceable from a
		/// construction attribute), the child property identifies the particular property of the child
		/// object to construct the <see cref="DecomposedPart"/> from.</param>
		public DecomposedList( object owner, IEnumerable partsList, string formatString, string[] propertyNames, string childFormatString, string[] childPropertyNames, string childDataProperty = null )
			: base( owner, partsList, formatString, propertyNames, null )
		{
			// Setting a non-empty child format makes CreatePartForObject build formatted parts
			// instead of reusing children that are already parts.
			_childDisplayName = childFormatString ;
			_childFormatProperties = childPropertyNames ;
			_childDataProperty = childDataProperty ;
			SubscribeCollectionEvents() ;
		}

		/// <summary>
		/// Constructor for formatting child decomposed part names.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="formatString">String format for format properties and (possibly) string listing.</param>
		/// <param name="propertyNames">Only invoked if <paramref name="partsList"/> contains <see cref="IDecomposedPart"/>
		/// instances.  The list of named properties to synthesize against the given format.</param>
		/// <param name="childDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		public DecomposedList( object owner, IEnumerable partsList, string formatString, string[] propertyNames, DecomposedPartNameDelegate childDelegate )
			: base( owner, partsList, formatString, propertyNames, null )
		{
			// The child naming delegate takes precedence over a child format string in
			// CreatePartForObject.
			_childNamingDelegate = childDelegate ;
			SubscribeCollectionEvents() ;
		}

		/// <summary>
		/// Type-explicit constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="namingDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		/// <param name="childFormatString">The string format for the individual child members of this part.</param>
		/// <param name="childPropertyNames">Only invoked if the child part objects are <see cref="IDecomposedPart"/> instances.  The
		/// list of named properties to synthesize against the given format.</param>
		public DecomposedList( object owner, IEnumerable partsList, DecomposedPartNameDelegate namingDelegate, string childFormatString, string[] childPropertyNames )
			: base( owner, partsList, namingDelegate, null )
		{
			_childDisplayName = childFormatString ;
			_childFormatProperties = childPropertyNames ;
			SubscribeCollectionEvents() ;
		}

		/// <summary>
		/// Type-explicit constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="namingDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		/// <param name="childDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		public DecomposedList( object owner, IEnumerable partsList, DecomposedPartNameDelegate namingDelegate, DecomposedPartNameDelegate childDelegate )
			: base( owner, partsList, namingDelegate, null )
		{
			_childNamingDelegate = childDelegate ;
			SubscribeCollectionEvents() ;
		}
		#endregion

		/// <summary>
		/// If the enumerable is an INotifyCollectionAltered, then subscribe to that event of it.
		/// </summary>
		void SubscribeCollectionEvents()
		{
			INotifyCollectionAltered nca = _part as INotifyCollectionAltered ;
			if( null != nca )
			{
				nca.ObservableCollectionChanged += new EventHandler<ObservableCollectionChangedEventArgs>( ncc_CollectionChanged ) ;
			}
		}

		/// <summary>
		/// Protection from bad practices in a InotifyColl....
		/// </summary>
		/// <param name="sender">Who Sent It</param>
		/// <param name="e">Details</param>
		void ncc_CollectionChanged( object sender, ObservableCollectionChangedEventArgs e )
		{
			// Events arriving before the first enumeration are dropped; the cache is built from
			// the source at enumeration time.
			if( null != _childParts )
			{
				if( ObservableCollectionChangedAction.Remove == e.Action ||
					ObservableCollectionChangedAction.Set == e.Action ||
					ObservableCollectionChangedAction.Replace == e.Action )
				{
					// Remove the old items from existence
					ArrayList removed = new ArrayList() ;
					foreach( object item in e.OldItems )
					{
						// Lookup relies on Dictionary equality of the raw items, so items with
						// value semantics may match a different but equal element.
						if( _childParts.ContainsKey( item ) )
						{
							removed.Add( _childParts[ item ] ) ;
							_childParts.Remove( item ) ;
						}
					}
					Fire_StructureChangedRemove( sender, new StructureChangedEventArgs( this, removed ) ) ;
				}

				if( ObservableCollectionChangedAction.Add == e.Action ||
					ObservableCollectionChangedAction.Set == e.Action ||
					ObservableCollectionChangedAction.Replace == e.Action )
				{
					ArrayList added = new ArrayList() ;
					// Add the new items not already in existence
					for( int i = 0; i != e.NewItems.Count; ++ i )
					{
						if( _childParts.ContainsKey( e.NewItems[ i ] ) )
						{
							continue ;
						}
						IDecomposedPart idp = CreatePartForObject( e.NewItems[ i ] ) ;
						added.Add( idp ) ;
						_childParts.Add( e.NewItems[ i ], idp ) ;
					}
					Fire_StructureChangedAdd( sender, new StructureChangedEventArgs( this, added ) ) ;
				}

				if( ObservableCollectionChangedAction.Clear == e.Action )
				{
					ArrayList cleared = new ArrayList( _childParts.Values ) ;
					_childParts.Clear() ;
					// Setting the cache to null makes GetEnumerator rebuild it from the current
					// source contents.
					_childParts = null ;
					Fire_StructureChangedRemove( sender, new StructureChangedEventArgs( this, cleared ) ) ;
					// The rebuild must come before the add event, which reads _childParts.Values.
					GetEnumerator() ;	// Re-load the children
					// A Clear is reported to views as remove-all followed by add-all, so sources
					// that raise Clear for a reset still show their surviving items.
					Fire_StructureChangedAdd( sender, new StructureChangedEventArgs( this, _childParts.Values ) ) ;
				}
			}
		}

		#region IEnumerable<IDecomposableImpl>
		/// <summary>
		/// Returns all elements of the data list as a <see cref="DecomposedPart"/> instance.
		/// </summary>
		/// <returns>Iterator of child parts.</returns>
		public IEnumerator<IDecomposedPart> GetEnumerator()
		{
			// Built once on first enumeration; later changes are merged by the change handler.
			if( null == _childParts )
			{
				_childParts = new Dictionary<object, IDecomposedPart>() ;
				if( _part is IEnumerable )
				{
					foreach( object child in ( _part as IEnumerable ) )
					{
						// An element equal to one already present is shown once; a null
						// element throws, since the raw child is the key.
						if( ! _childParts.ContainsKey( child ) )
							_childParts.Add( child, CreatePartForObject( child ) ) ;
					}
				}
			}
			// Listed in the source's order: the cache's own order is its slot order, which a
			// removal followed by an add, an insert or a sort no longer matches.
			List<IDecomposedPart> ordered = new List<IDecomposedPart>() ;
			if( _part is IEnumerable )
			{
				IDecomposedPart idp ;
				foreach( object child in ( _part as IEnumerable ) )
				{
					if( _childParts.TryGetValue( child, out idp ) && ! ordered.Contains( idp ) )
						ordered.Add( idp ) ;
				}
			}
			return( ordered.GetEnumerator() ) ;
		}

		/// <summary>
		/// Returns the elements as concrete and useable objects.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <returns>Concrete object.</returns>
		private IDecomposedPart CreatePartForObject( object child )
		{
			// Super-simple.  Only use the child name delegate if asked....
			if( null != _childNamingDelegate )
			{
				return( new DecomposedPart( this, child, _childNamingDelegate, _childDataProperty ) ) ;
			}
			else if( ! string.IsNullOrEmpty( _childDisplayName ) )
			{
				return( new DecomposedPart( this, child, _childDisplayName, _childFormatProperties, _childDataProperty ) ) ;
			}
			else if( child is IDecomposedPart )
			{
				// Existing parts are returned as they are, so their owner stays whatever they were
				// built with, not this list.
				return( child as IDecomposedPart ) ;
			}
			// Throws for a null child.
			return( new DecomposedPart( this, child, child.ToString(), null ) ) ;
		}

		/// <summary>
		/// Returns all elements of the data list as a <see cref="DecomposedPart"/> instance.
		/// </summary>
		/// <returns>Iterator of child parts.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator() ;
		}
		#endregion


		#region IStructureChanged Events
		/// <summary>
		/// Event fired when additional rows are added to a displayed object.
		/// </summary>
		public event EventHandler<StructureChangedEventArgs> StructureChangedAdd ;
		/// <summary>
		/// Called when additional rows are added to a displayed object.
		/// </summary>
		/// <param name="sender">Who dunnit.</param>
		/// <param name="args">Details.</param>
		public void Fire_StructureChangedAdd( object sender, StructureChangedEventArgs args )
		{
			// The fire methods are public so that DecomposedListAttribute can raise these events
			// on behalf of data binders.
			if( null != StructureChangedAdd )
			{
				StructureChangedAdd( sender, args ) ;
			}
		}
		/// <summary>
		/// Event to denote change in row count.
		/// </summary>
		public event EventHandler<StructureChangedEventArgs> StructureChangedRemove ;
		/// <summary>
		/// Called when rows are removed from a displayed object.
		/// </summary>
		/// <param name="sender">Who dunnit.</param>
		/// <param name="args">Details.</param>
		public void Fire_StructureChangedRemove( object sender, StructureChangedEventArgs args )
		{
			if( null != StructureChangedRemove )
			{
				StructureChangedRemove( sender, args ) ;
			}
		}
		/// <summary>
		/// Event fired when additional rows are added to a displayed object.
		/// </summary>
		public event EventHandler<StructureChangedPropertyEventArgs> StructureChangedProperty ;
		/// <summary>
		/// Called when additional rows are added to a displayed object.
		/// </summary>
		/// <param name="sender">Who dunnit.</param>
		/// <param name="args">Details.</param>
		public void Fire_StructureChangedProperty( object sender, StructureChangedPropertyEventArgs args )
		{
			if( null != StructureChangedProperty )
			{
				StructureChangedProperty( sender, args ) ;
			}
		}
		#endregion
	}
}

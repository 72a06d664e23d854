using System;
using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Framework.Business
{
	/// <summary>
	/// Provides the display name and a reference to the underlying object for displaying hierarchy in a
	/// typical property listing.  This is often used to group several children together as a single
	/// node in the tree, but this node can in no way be manipulated.
	/// </summary>
	[NoAutoInitialize]
	public class DecomposedDictionary<T> : DecomposedPart, IDecomposable, IEnumerable<IDecomposedPart>, IEnumerable, IStructureChangedEvents
	{
		/// <summary>
		/// The children of this parent.
		/// </summary>
		protected Dictionary<object, IDecomposedPart> _childParts = null ;

		/// <summary>
		/// Protected empty constructor.  Used by <see cref="SerializationHelper.CreateDefaultInstance"/>.
		/// </summary>
		protected DecomposedDictionary()
		{
			// Runs after the base constructor has stored _part. When this protected constructor is
			// used, _part is whatever the base default leaves, so no subscription takes place
			// unless it is already set.
			SubscribeCollectionEvents() ;
		}

		/// <summary>
		/// Simple constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="displayName">Display name of the object.</param>
		public DecomposedDictionary( object owner, IEnumerable<KeyValuePair<string, T>> partsList, string displayName )
			: base( owner, partsList, displayName, null )
		{
			// Subscribing here means changes to the source are tracked from construction on, even
			// before anything has enumerated the children.
			SubscribeCollectionEvents() ;
		}

#region IEnumerable<IDecomposableImpl>
		/// <summary>
		/// Returns all elements of the data list as a <see cref="DecomposedPart"/> instance.
		/// </summary>
		/// <returns>Iterator of child parts.</returns>
		public IEnumerator<IDecomposedPart> GetEnumerator()
		{
			// Children are built lazily on the first enumeration and then cached; later changes
			// reach the cache only through collection-change events.
			if( null == _childParts )
			{
				_childParts = new Dictionary<object, IDecomposedPart>() ;
				// A source that is not a sequence of string-keyed pairs gives an empty child list
				// instead of an error.
				if( _part is IEnumerable<KeyValuePair<string, T>> )
				{
					foreach( KeyValuePair<string, T> child in (_part as IEnumerable<KeyValuePair<string, T>>) )
					{
						// The key is the whole key/value pair, not its string key, so a later
						// removal must report an equal pair for the entry to be found.
						_childParts.Add( child, new DecomposedPart( this, child.Value, child.Key, null ) ) ;
					}
				}
			}
			// The order of children follows Dictionary.Values; it is not guaranteed to match the
			// order of the source.
			return( _childParts.Values.GetEnumerator() ) ;
		}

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
		/// Protection from weird indexing changes.
		/// </summary>
		/// <param name="sender">Who dunnit.</param>
		/// <param name="e">Details.</param>
		void ncc_CollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
		{
			// Before the first enumeration there is no cache to update, so changes raise no
			// structure events.
			if( null != _childParts )
			{
				// Set and Replace run through both the remove and the add branch: old entries are
				// dropped first, then new entries are added.
				if( ObservableCollectionChangedAction.Remove == e.Action ||
					ObservableCollectionChangedAction.Set == e.Action ||
					ObservableCollectionChangedAction.Replace == e.Action )
				{
					// Remove the old items from existence
					ArrayList removed = new ArrayList() ;
					foreach( object item in e.OldItems )
					{
						// Items that are not cached are skipped, but the remove event is still
						// raised, possibly with an empty list.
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
					for( int i = 0; i != e.NewItems.Count; ++ i )
					{
						// The cast throws if the source reports items that are not
						// KeyValuePair<string, T>.
						KeyValuePair<string, T> item = (KeyValuePair<string, T>) e.NewItems[ i ];
						IDecomposedPart idp = new DecomposedPart( this, item.Value, item.Key, null ) ;
						added.Add( idp ) ;
						// Add throws if an equal pair is already cached.
						_childParts.Add( item, idp ) ;
					}
					Fire_StructureChangedAdd( sender, new StructureChangedEventArgs( this, added ) ) ;
				}

				// Unlike DecomposedList, the cache is emptied but not rebuilt, so items still in
				// the source after a Clear are not shown again until some other change adds them.
				if( ObservableCollectionChangedAction.Clear == e.Action )
				{
					// The removed parts are copied out before Clear so that the event can still
					// list them.
					ArrayList cleared = new ArrayList( _childParts.Values ) ;
					_childParts.Clear() ;
					Fire_StructureChangedRemove( sender, new StructureChangedEventArgs( this, cleared ) ) ;
				}
			}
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
		protected void Fire_StructureChangedAdd( object sender, StructureChangedEventArgs args )
		{
			// Reading the delegate and invoking it are two steps, so this is not atomic against
			// another thread unsubscribing in between.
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
		protected void Fire_StructureChangedRemove( object sender, StructureChangedEventArgs args )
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
		protected void Fire_StructureChangedProperty( object sender, StructureChangedPropertyEventArgs args )
		{
			if( null != StructureChangedProperty )
			{
				StructureChangedProperty( sender, args ) ;
			}
		}
		#endregion
	}
}

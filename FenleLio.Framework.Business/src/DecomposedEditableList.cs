using System;
using System.Collections.Generic;
using System.Collections;

namespace FenleLio.Framework.Business
{
	/// <summary>
	/// Provides the display name and a reference to the underlying object for displaying hierarchy in a
	/// typical property listing.  The children of this object are editable if they are decomosed parts (or are
	/// decomposed via an attribute).
	/// </summary>
	[NoAutoInitialize]
	public class DecomposedEditableList : DecomposedList, IDecomposableEdit, IDecomposable, IEnumerable<IDecomposedPart>, IEnumerable, IStructureChangedEvents
	{

		#region Constructors
		/// <summary>
		/// Simple constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="displayName">Display name of the object.</param>
		public DecomposedEditableList( object owner, IEnumerable partsList, string displayName )
			: base( owner, partsList, displayName )
		{}

		/// <summary>
		/// More complex constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="formatString">String format for format properties and (possibly) string listing.</param>
		/// <param name="propertyNames">Only invoked if <paramref name="partsList"/> contains <see cref="IDecomposedPart"/>
		/// instances.  The list of named properties to synthesize against the given format.</param>
		public DecomposedEditableList( object owner, IEnumerable partsList, string formatString, string[] propertyNames )
			: base( owner, partsList, formatString, propertyNames )
		{}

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
		/// <param name="childObjectProperty">Only used if the children are not decomposableparts (or produceable from a
		/// construction attribute), the child property identifies the particular property of the child
		/// object to construct the <see cref="DecomposedPart"/> from.</param>
		public DecomposedEditableList( object owner, IEnumerable partsList, string formatString, string[] propertyNames, string childFormatString, string[] childPropertyNames, string childObjectProperty = null )
			: base( owner, partsList, formatString, propertyNames, childFormatString, childPropertyNames, childObjectProperty )
		{}

		/// <summary>
		/// Constructor for formatting child decomposed part names.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="formatString">String format for format properties and (possibly) string listing.</param>
		/// <param name="propertyNames">Only invoked if <paramref name="partsList"/> contains <see cref="IDecomposedPart"/>
		/// instances.  The list of named properties to synthesize against the given format.</param>
		/// <param name="childDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		public DecomposedEditableList( object owner, IEnumerable partsList, string formatString, string[] propertyNames, DecomposedPartNameDelegate childDelegate )
			: base( owner, partsList, formatString, propertyNames, childDelegate )
		{}

		/// <summary>
		/// Type-explicit constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="namingDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		/// <param name="childFormatString">The string format for the individual child members of this part.</param>
		/// <param name="childPropertyNames">Only invoked if the child part objects are <see cref="IDecomposedPart"/> instances.  The
		/// list of named properties to synthesize against the given format.</param>
		public DecomposedEditableList( object owner, IEnumerable partsList, DecomposedPartNameDelegate namingDelegate, string childFormatString, string[] childPropertyNames )
			: base( owner, partsList, namingDelegate, childFormatString, childPropertyNames )
		{}

		/// <summary>
		/// Type-explicit constructor.
		/// </summary>
		/// <param name="owner">The target object (usually the "this" pointer in the c# constructor).</param>
		/// <param name="partsList">The collection of child objects.</param>
		/// <param name="namingDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		/// <param name="childDelegate">A function taking a part object for naming that part of the hierarchy.</param>
		public DecomposedEditableList( object owner, IEnumerable partsList, DecomposedPartNameDelegate namingDelegate, DecomposedPartNameDelegate childDelegate )
			: base( owner, partsList, namingDelegate, childDelegate )
		{}
		#endregion
		#region IDeletable Interface Implementation

		/// <summary>
		/// Defined by <see cref="IDeletable"/> to test for individuals deletions.
		/// </summary>
		/// <param name="partToDelete"></param>
		/// <returns></returns>
		public bool CanDelete( IDecomposedPart partToDelete )
		{
			// Every child is reported as deletable, including those whose source list cannot be
			// changed; Delete signals those by returning false.
			return( true ) ;
		}

		/// <summary>
		/// Defined by <see cref="IDeletable"/> to delete individuals.
		/// </summary>
		/// <param name="partToDelete"></param>
		/// <returns></returns>
		public bool Delete( IDecomposedPart partToDelete )
		{
			// A null part is ignored and gives false.
			if( null != partToDelete )
			{
				if( null != _childParts )
				{
					// The cast throws if partToDelete does not implement IDataObjectHolder. The
					// key is the wrapped Data, which matches the cache key only when no child data
					// property was set.
					_childParts.Remove( ( ( IDataObjectHolder ) partToDelete ).Data ) ;
				}
				// The remove event is raised before the source list is touched, so views are told
				// of the deletion even if the list turns out not to contain the item and false is
				// returned.
				Fire_StructureChangedRemove( this, new StructureChangedEventArgs( this, new object[] { partToDelete } ) ) ;
				// The only way to rationally remove one of these things is if the parent is "IList":
				IList l = _part as IList ;
				if( null != l )
				{
					// First tries the part itself, for lists that hold IDecomposedPart instances
					// directly; the Equals override of DecomposedPart also lets wrapped data
					// match.
					int which = l.IndexOf( partToDelete ) ;

					if( -1 == which )
					{
						// Falls back to the wrapped data for lists of plain objects.
						which = l.IndexOf( ( ( IDataObjectHolder ) partToDelete ).Data ) ;
					}
					if( -1 != which )
					{
						// If the list raises change notifications, the handler of this class may
						// then also process the removal.
						l.RemoveAt( which ) ;
						return( true ) ;
					}
				}
			}
			return( false ) ;
		}
		#endregion
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FenleLio.Framework.Business
{

	/// <summary>
	/// Attribute used to identifier display names for properties/fields if the value of the member should not
	/// be shown.  Useful for classes providing specific displays for properties that combine several named child
	/// members to create a single item.
	/// </summary>
	public class DecomposedListAttribute : DecomposedPartAttribute
	{
		/// <summary>
		/// Format string for child object display.
		/// </summary>
		protected string _childDisplayName ;
		/// <summary>
		/// Child object format properties.
		/// </summary>
		protected string[] _childFormatProperties ;
		/// <summary>
		/// Is this list editable?
		/// </summary>
		private bool _listIsEditable = false ;
		/// <summary>
		/// Child object property value.
		/// </summary>
		private string _childObjectProperty ;

		#region Constructors
		/// <summary>
		/// Constructor providing the display name.
		/// </summary>
		public DecomposedListAttribute( string displayName ) : base( displayName )
		{}

		/// <summary>
		/// Constructor providing the display name and editability.
		/// </summary>
		public DecomposedListAttribute( string displayName, bool editable )
			: base( displayName )
		{
			_listIsEditable = editable ;
		}

		/// <summary>
		/// Constructor providing a format string.
		/// </summary>
		public DecomposedListAttribute( string formatString, string[] propertyNames, string childFormatString, string[] childPropertyNames )
			: base( formatString, propertyNames )
		{
			_childDisplayName = childFormatString ;
			_childFormatProperties = childPropertyNames ;
		}

		/// <summary>
		/// Constructor providing a format string and editability.
		/// </summary>
		public DecomposedListAttribute( string formatString, string[] propertyNames, string childFormatString, string[] childPropertyNames, bool editable )
			: base( formatString, propertyNames )
		{
			_childDisplayName = childFormatString ;
			_childFormatProperties = childPropertyNames ;
			_listIsEditable = editable ;
		}

		/// <summary>
		/// Constructor providing a format string and editability.
		/// </summary>
		public DecomposedListAttribute( string formatString, string[] propertyNames, string childFormatString, string[] childPropertyNames, bool editable, string childObjectProperty )
			: this( formatString, propertyNames, childFormatString, childPropertyNames, editable )
		{
			_childObjectProperty = childObjectProperty ;
		}

		/// <summary>
		/// Constructor providing the display name, whether the properties of the list itself are
		/// shown, the units category of the items, and the format of each item with the property
		/// paths it shows. Callers name the arguments, so the order keeps it apart from the format
		/// string constructors.
		/// </summary>
		public DecomposedListAttribute( string displayName, bool showMainItemListProperties, string unitsCategory, string formatString, string[] propertyPaths )
			: base( displayName )
		{
			_childDisplayName = formatString ;
			_childFormatProperties = propertyPaths ;
			UnitsCategory = unitsCategory ;
			ShowMainItemListProperties = showMainItemListProperties ;
		}
		#endregion

		/// <summary>
		/// The units category of the list's items; null when they carry none.
		/// </summary>
		public string UnitsCategory { get ; private set ; }

		/// <summary>
		/// Whether the properties of the list itself are shown with its items.
		/// </summary>
		public bool ShowMainItemListProperties { get ; private set ; }

		/// <summary>
		/// For UI - these should not be re-generated if the separate UI components live on the same
		/// UI display.  Otherwise, the displays synchronize editing events to each other by virtue
		/// of belonging to the same data (well "part" -- erm display item, thingy whatever).
		/// </summary>
		static ConditionalWeakTable<object, DecomposedList> _cachedLists = new ConditionalWeakTable<object, DecomposedList>() ;

		#region IDecomposedPartAttribute Interface Requirement
		/// <summary>
		/// Defined by the <see cref="IDecomposedPartAttribute"/> interface, this method returns an instance
		/// of a <see cref="DecomposedPart"/> instance wrapping the target object.  This is where the flavor
		/// of a given <see cref="DecomposedPartAttribute"/> instance is turned into an instance of
		/// the <see cref="DecomposedPart"/> object.
		/// </summary>
		/// <param name="owner">The parent of the dude being decomposed.</param>
		/// <param name="toBeWrapped">The object to handle.</param>
		/// <returns>The decomposed dude.</returns>
		public override IDecomposedPart CreateDecomposedPart( object owner, object toBeWrapped )
		{
			DecomposedList dp = null ;
			// The lock covers lookup and insertion together, so concurrent callers for the same
			// collection get the same instance.
			lock( _cachedLists )
			{
				// A null value returns null and is never cached.
				if( null != toBeWrapped && ( ! _cachedLists.TryGetValue( toBeWrapped, out dp ) ) )
				{
					if( _listIsEditable )
					{
						// For the editable variant, the collection must support IList for Delete
						// to remove anything.
						dp = new DecomposedEditableList( owner, toBeWrapped as IEnumerable, this.DisplayName, this.FormatProperties, _childDisplayName, _childFormatProperties, _childObjectProperty ) ;
					}
					else
					{
						dp = new DecomposedList( owner, toBeWrapped as IEnumerable, this.DisplayName, this.FormatProperties, _childDisplayName, _childFormatProperties, _childObjectProperty ) ;
					}
					_cachedLists.Add( toBeWrapped, dp ) ;
				}
			}
			// A cached list keeps its original owner even when a different owner asks for it.
			return( dp ) ;
		}
		#endregion

		/// <summary>
		/// Returns the list attribute (if any) -- looks for the named member in the <paramref name="owner"/> object.
		/// </summary>
		/// <param name="owner">The owner of the list.</param>
		/// <param name="decomposableMemberName">The <see cref="MemberInfo.Name"/> property of the value.</param>
		/// <returns>The list specified.</returns>
		private static DecomposedList GetListAttribute( object owner, string decomposableMemberName )
		{
			DecomposedList dl = null ;
			if( null != owner )
			{
				foreach( MemberInfo mi in DecomposableImpl.FindDecomposablePartMembers( owner ) )
				{
					if( decomposableMemberName == mi.Name )
					{
						// Goes through the attribute path, so the cached list for this member's
						// current value is returned when there is one; a member that is not a list
						// gives null.
						dl = DecomposableImpl.GetPartForObject( owner, mi ) as DecomposedList ;
						break ;
					}
				}
			}
			return( dl ) ;
		}

		/// <summary>
		/// For data binders that want to culminate the registry of <see cref="Fire_StructureChangedAdd"/> they
		/// may use this function to find the object and issue the add-structure requests.
		/// </summary>
		/// <param name="owner">The owner of the list.</param>
		/// <param name="decomposableMemberName">The <see cref="MemberInfo.Name"/> property of the value.</param>
		/// <param name="scea">The event data.</param>
		public static void Fire_StructureChangedAdd( object owner, string decomposableMemberName, StructureChangedEventArgs scea )
		{
			DecomposedList dl = GetListAttribute( owner, decomposableMemberName ) ;
			if( null != dl )
			{
				// The owner becomes the event sender, not the list.
				dl.Fire_StructureChangedAdd( owner, scea ) ;
			}
		}

		/// <summary>
		/// For data binders that want to culminate the registry of <see cref="Fire_StructureChangedRemove"/> they
		/// may use this function to find the object and issue the remove-structure requests.
		/// </summary>
		/// <param name="owner">The owner of the list.</param>
		/// <param name="decomposableMemberName">The <see cref="MemberInfo.Name"/> property of the value.</param>
		/// <param name="scea">The event data.</param>
		public static void Fire_StructureChangedRemove( object owner, string decomposableMemberName, StructureChangedEventArgs scea )
		{
			DecomposedList dl = GetListAttribute( owner, decomposableMemberName ) ;
			if( null != dl )
			{
				dl.Fire_StructureChangedRemove( owner, scea ) ;
			}
		}
	} ;
}

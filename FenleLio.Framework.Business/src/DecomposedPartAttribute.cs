using System;
using System.Reflection;

namespace FenleLio.Framework.Business
{
	/// <summary>
	/// Attribute used to identifier display names for properties/fields if the value of the member should not
	/// be shown.  Useful for classes providing specific displays for properties that combine several named child
	/// members to create a single item.
	/// </summary>
    [AttributeUsage( System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = true, AllowMultiple = false )]
    public class DecomposedPartAttribute : System.Attribute, IDecomposedPartAttribute
	{
		/// <summary>
		/// Provided display name - must be non-null, is used if no other display mechanisms
		/// are provided (or if the others fail).
		/// </summary>
		protected string _displayName ;
		/// <summary>
		/// Format string for "translating" and object into a reasonable name source.
		/// </summary>
		protected string[] _formatProperties ;
		/// <summary>
		/// Callback for naming parts (object namer).
		/// </summary>
		protected DecomposedPart.DecomposedPartNameDelegate _namingDelegate ;

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public DecomposedPartAttribute()
		{}
		/// <summary>
		/// Constructor providing the display name.
		/// </summary>
		public DecomposedPartAttribute( string displayName )
		{ _displayName = displayName ; }

		/// <summary>
		/// Constructor providing a format string.
		/// </summary>
		public DecomposedPartAttribute( string formatString, string[] propertyNames )
		{
			_displayName = formatString ;
			_formatProperties = propertyNames ;
		}

		/// <summary>
		/// Constructor providing a naming delegate.
		/// </summary>
		public DecomposedPartAttribute( DecomposedPart.DecomposedPartNameDelegate namingDelegate )
		{ _namingDelegate = namingDelegate ; }

		#endregion

		/// <summary>
		/// Returns the member attribute intended display name.  User should not construct based on this.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return( _displayName ) ;
			}
		}

		/// <summary>
		/// Provides the list of format properties for a given display name -- although
		/// the user can do anything with this, it is intended that it be used to
		/// construct appropriate display names after query/testing whether to 
		/// expose/unpack/decompose a given object.
		/// </summary>
		public string[] FormatProperties
		{
			get
			{
				return( _formatProperties ) ;
			}
		}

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
		public virtual IDecomposedPart CreateDecomposedPart( object owner, object toBeWrapped )
		{
			if( null != _namingDelegate )
			{
				// A naming delegate on the attribute takes precedence over display name and format
				// properties.
				return new DecomposedPart( owner, toBeWrapped, _namingDelegate ) ;
			}
			else
			{
				// A null _formatProperties makes the part show the fixed display name, or
				// ToString() of the value when that name is empty.
				return new DecomposedPart( owner, toBeWrapped, _displayName, _formatProperties ) ;
			}
		}
		#endregion

		/// <summary>
		/// Delegate defining a member-of-interest within a class.  This is a super-filter to determine if the target
		/// object is <see cref="IDecomposed"/> or can be decomposed for expansion reasons.
		/// </summary>
		/// <param name="objMemberInfo">The field or property identified by the outer level query.</param>
		/// <param name="objSearch">Content information or other needed stuff used by the query.</param>
		/// <returns>True if this member should be explored further, and false otherwise.</returns>
		public static bool DecomposablePartAttributeDelegate( System.Reflection.MemberInfo objMemberInfo, object objSearch )
		{
			// See if the ComposedPartAttribute is attached!
			object[] attrs = objMemberInfo.GetCustomAttributes( typeof( IDecomposedPartAttribute ), true ) ;
			// If it is attached, then the member belongs in the list:
			return( null != attrs && 0 != attrs.Length ) ;
		}
	} ;
}

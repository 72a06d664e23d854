using System;
using System.Collections.Generic;
using System.Reflection;

namespace FenleLio.Framework.Business
{
	/// <summary>
	/// Helper static methods for Decomposable things.
	/// </summary>
	public static class DecomposableImpl
	{
		/// <summary>
		/// Reads the current value of a property or field on parent. Any other member kind (method,
		/// event) yields null rather than an exception.
		/// </summary>
		static object GetMemberObject( object parent, MemberInfo mi )
		{
			// Scope management between C# versions (var fails)
			object memberObject = null;

			PropertyInfo pi = mi as PropertyInfo ;
			FieldInfo fi = mi as FieldInfo ;
			if( null != pi )
			{
				// Passing null as the index argument only suits non-indexed properties; an indexer
				// would need index values here.
				memberObject = pi.GetValue( parent, null ) ;	// null index value on get
			}
			else if( null != fi )
			{
				memberObject = fi.GetValue( parent ) ;
			}
			return( memberObject ) ;
		}

		/// <summary>
		/// Returns the content of the indicated property or field as a <see cref="IDecomposedPart"/> instance.  If
		/// the content is already a <see cref="IDecomposedPart"/>, then that value is used.  If the content is
		/// not a <see cref="IDecomposedPart"/>, then the (optional) <see cref="IDecomposedPartAttribute"/> is used
		/// to create the default part instance.  If no <see cref="IDecomposedPartAttribute"/> can be found, then
		/// <b>null</b> is returned.
		/// </summary>
		/// <param name="parent">The owner of the content property/field.</param>
		/// <param name="mi">The object description for the member.</param>
		/// <returns>The decomposed part instance or <b>null</b> if none exists.</returns>
		public static IDecomposedPart GetPartForObject( object parent, MemberInfo mi )
		{
			// The member is read once here, so the part wraps the value as it stands at this
			// moment, not a live binding to the member.
			return( GetPartForObject( parent, mi, GetMemberObject( parent, mi ) ) );
		}

		/// <summary>
		/// Returns the <paramref name="found"/> object as a <see cref="IDecomposedPart"/> instance using
		/// the target member (<paramref name="mi"/>).  If <paramref name="found"/> is already a
		/// <see cref="IDecomposedPart"/> instance, then return that, if not, use any attributes attached
		/// to the member for construction.  If no construction can be performed, then null is returned.
		/// </summary>
		/// <param name="parent">The owner of the target member.</param>
		/// <param name="mi">The member description.</param>
		/// <param name="found">The value of the member.</param>
		/// <returns></returns>
		static IDecomposedPart GetPartForObject( object parent, MemberInfo mi, object found )
		{
			// A value that already implements IDecomposedPart is returned as it is, and any
			// attribute on the member is ignored.
			IDecomposedPart idp = found as IDecomposedPart ;
			// If a decomposed part doesn't already exist, then textify the returned object if asked
			if( null == idp && null != found )
			{
				// Attributes are matched by interface, so every IDecomposedPartAttribute subclass
				// (list, dictionary or plain part) qualifies. Inherited declarations are searched
				// too.
				object[] attrs = mi.GetCustomAttributes( typeof( IDecomposedPartAttribute ), true ) ;
				// Found atributes, then construct as requested:
				if( null != attrs && 0 != attrs.Length )
				{
					// Only the first matching attribute is used, so a member carrying several of
					// them has the rest ignored.
					idp = ( ( IDecomposedPartAttribute ) attrs[ 0 ] ).CreateDecomposedPart( parent, found ) ;
				}
			}

			// Null when the member's value is null, or when the value is not a part and no
			// attribute is attached.
			return( idp ) ;
		}

		/// <summary>
		/// Returns a list of members (either properties or fields) that are identified by the system
		/// as decomposable parts.  This means they have an attached <see cref="DecomposedPartAttribute"/>
		/// instance providing information on how the part should be identified in a tree.
		/// </summary>
		/// <param name="obj">The object to search for decomposable member parts.</param>
		/// <returns>Collection of decomposed parts.</returns>
		public static System.Reflection.MemberInfo[] FindDecomposablePartMembers( object obj )
		{
			List<System.Reflection.MemberInfo> matches = new List<System.Reflection.MemberInfo>() ;

			// Throws if obj is null.
			Type t = obj.GetType() ;
			while( null != t )
			{
				// DeclaredOnly with the base-type walk visits each declaring class once, which
				// also picks up private members of base classes that a flattened search would
				// skip.
				matches.AddRange(
					t.FindMembers(
						MemberTypes.Field | MemberTypes.Property,
						BindingFlags.NonPublic|BindingFlags.Public|BindingFlags.Instance|BindingFlags.DeclaredOnly, 
						DecomposedPartAttribute.DecomposablePartAttributeDelegate,
						null
					)
				) ;
				// The walk runs up to object, so the result lists the most derived members first.
				t = t.BaseType ;
			}
			return( matches.ToArray() ) ;
		}

	} ;
}

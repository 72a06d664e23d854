using System;
using System.Collections.Generic;
using System.Reflection;

namespace FenleLio.Framework.Business
{

	/// <summary>
	/// Attribute used to identifier display names for properties/fields if the value of the member should not
	/// be shown.  Useful for classes providing specific displays for properties that combine several named child
	/// members to create a single item.
	/// </summary>
    [AttributeUsage( System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = true, AllowMultiple = false )]
	public class DecomposedDictionaryAttribute : DecomposedPartAttribute
	{
		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public DecomposedDictionaryAttribute()
		{}
		/// <summary>
		/// Constructor providing the display name.
		/// </summary>
		public DecomposedDictionaryAttribute( string displayName )
			: base( displayName )
		{}

		/// <summary>
		/// Constructor providing a format string.
		/// </summary>
		public DecomposedDictionaryAttribute( string formatString, string [] propertyNames )
			: base( formatString, propertyNames )
		{}

		#endregion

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
			// The generic type argument is read from the value's interfaces, not from the member's
			// declared type, so any value that enumerates KeyValuePair<string, X> qualifies.
			Type t = null ;
			IEnumerable<Type> types = toBeWrapped.GetType().GetInterfaces() ;
			foreach( Type iface in types )
			{
				// Match the enumerables:
				if( iface.IsGenericType && ( iface.GetGenericTypeDefinition() == typeof( IEnumerable<> ) ) )
				{
					// Check the content: must be one generic argument
					System.Type[] genType = iface.GetGenericArguments() ;
					// Only one-argument generic IEnumerable interfaces get here; the pair check
					// then rejects element types that are not KeyValuePair<,>.
					if( 1 == genType.Length && genType[ 0 ].IsGenericType && typeof( KeyValuePair<,> ) == genType[ 0 ].GetGenericTypeDefinition() )
					{
						Type[] kvpTypes = genType[ 0 ].GetGenericArguments() ;
						// Keys must be exactly string. For example, Dictionary<string, int> gives
						// t = int, while Dictionary<int, string> matches nothing.
						if( 2 == kvpTypes.Length && typeof( string ) == kvpTypes[ 0 ] )
						{
							t = kvpTypes[ 1 ] ;
							// The first matching interface wins if the value implements several.
							break ;
						}
					}
				}
			}
			// The format properties and the naming delegate of this attribute are not passed on;
			// only _displayName reaches the dictionary part.
			if( null != t )
			{
				// Create from defaults on DictionaryWrapper -- which is parameterized
				return(
					SerializationHelper.CreateDefaultInstance<IDecomposedPart>(
						typeof( DecomposedDictionary<> ),
						new Type[] { t },	// Parameterized type(s)
						new object[] { owner, toBeWrapped, _displayName }	// Constructor parameters
					)
				) ;
			}
			// Null when the value is not a string-keyed pair sequence; the caller then gets no
			// part for the member.
			return( null ) ;
		}
		#endregion
	} ;
}

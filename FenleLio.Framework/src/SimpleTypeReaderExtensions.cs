using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Reads called on an <see cref="IFenleLioSimpleTypeReader"/> as if they were its own members.
	/// </summary>
	public static class SimpleTypeReaderExtensions
	{
		/// <summary>
		/// Reads the named value into value; value is kept as it was when the name is absent or
		/// does not parse.
		/// </summary>
		public static bool ReadValue<T>( this IFenleLioSimpleTypeReader reader, string name, ref T value )
		{
			T read;
			if ( !reader.ReadValue<T>( name, out read ) )
				return false;
			value = read;
			return true;
		}

		/// <summary>
		/// Reads a value collection written by WriteValueCollection into values. An array of the
		/// read length is filled in place, otherwise a new one is made; values is kept when the
		/// name is absent.
		/// </summary>
		public static bool ReadValueArray<T>( this IFenleLioSimpleTypeReader reader, string name, ref T[] values )
		{
			List<T> list = new List<T>();
			if ( !reader.ReadValueCollection<T>( name, list ) )
				return false;
			if ( values == null || values.Length != list.Count )
				values = new T[list.Count];
			list.CopyTo( values, 0 );
			return true;
		}
	}
}

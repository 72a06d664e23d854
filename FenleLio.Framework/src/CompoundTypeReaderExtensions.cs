using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Reads called on an <see cref="IFenleLioCompoundTypeReader"/> with the item name left out;
	/// the items are read under <see cref="SerializationHelper.ItemName"/>.
	/// </summary>
	public static class CompoundTypeReaderExtensions
	{
		public static bool ReadGenericCollection<T>( this IFenleLioCompoundTypeReader reader, string name, ICollection<T> collection ) where T : IFenleLioSerializable
		{
			return SerializationHelper.ReadGenericCollection( reader, name, collection );
		}

		public static bool ReadGenericDictionary<TKey, TValue>( this IFenleLioCompoundTypeReader reader, string name, IDictionary<TKey, TValue> dictionary )
		{
			return SerializationHelper.ReadGenericDictionary( reader, name, dictionary );
		}

		public static bool ReadGenericRoundTrippableTypeCollection<T>( this IFenleLioCompoundTypeReader reader, string name, ICollection<T> collection )
		{
			return SerializationHelper.ReadGenericRoundTrippableTypeCollection( reader, name, collection );
		}
	}
}

using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Writes called on an <see cref="IFenleLioCompoundTypeWriter"/> with the item name left out;
	/// the items are written under <see cref="SerializationHelper.ItemName"/>.
	/// </summary>
	public static class CompoundTypeWriterExtensions
	{
		public static void WriteGenericCollection<T>( this IFenleLioCompoundTypeWriter writer, string name, ICollection<T> collection ) where T : IFenleLioSerializable
		{
			SerializationHelper.WriteGenericCollection( writer, name, collection );
		}

		public static void WriteGenericDictionary<TKey, TValue>( this IFenleLioCompoundTypeWriter writer, string name, IDictionary<TKey, TValue> dictionary )
		{
			SerializationHelper.WriteGenericDictionary( writer, name, dictionary );
		}

		public static void WriteGenericRoundTrippableTypeCollection<T>( this IFenleLioCompoundTypeWriter writer, string name, ICollection<T> collection )
		{
			SerializationHelper.WriteGenericRoundTrippableTypeCollection( writer, name, collection );
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FenleLio.Framework
{
	/// <summary>
	/// Shared steps of serialization: creating the empty instances that data is read into, and
	/// reading and writing collections under one element name with a common item name.
	/// </summary>
	public static class SerializationHelper
	{
		/// <summary>
		/// The element name each item of a collection or dictionary is written under.
		/// </summary>
		public const string ItemName = "Item";

		private const BindingFlags InstanceConstructors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		#region Instances

		/// <summary>
		/// True when the type is concrete and has a constructor without parameters (of any access).
		/// </summary>
		public static bool CanCreateDefaultInstance( Type type )
		{
			if ( null == type || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters )
				return false;
			return type.IsValueType || null != type.GetConstructor( InstanceConstructors, null, Type.EmptyTypes, null );
		}

		/// <summary>
		/// Creates an instance of the type through its constructor without parameters, which may be
		/// protected or private. Returns the default of T when the type can't be created as a T.
		/// </summary>
		public static T CreateDefaultInstance<T>( Type type )
		{
			return CreateDefaultInstance<T>( type, null, null );
		}

		/// <summary>
		/// Creates an instance of the type, closed over typeArguments when it is a generic type
		/// definition, through the constructor that takes constructorArguments.
		/// </summary>
		public static T CreateDefaultInstance<T>( Type type, Type[] typeArguments, object[] constructorArguments = null )
		{
			if ( null == type )
				return default( T );
			if ( null != typeArguments && type.IsGenericTypeDefinition )
				type = type.MakeGenericType( typeArguments );
			if ( null == constructorArguments || 0 == constructorArguments.Length )
			{
				if ( !CanCreateDefaultInstance( type ) )
					return default( T );
				return Activator.CreateInstance( type, true ) is T t ? t : default( T );
			}
			return Activator.CreateInstance( type, InstanceConstructors, null, constructorArguments, null ) is T created ? created : default( T );
		}

		/// <summary>
		/// Creates an instance of the type into value; false when it can't be created as a T.
		/// </summary>
		public static bool CreateDefaultInstance<T>( out T value, Type type )
		{
			value = CreateDefaultInstance<T>( type );
			return null != (object)value;
		}

		/// <summary>
		/// Replaces value with a new instance of the type, built from the constructor arguments
		/// given; value is left as it was when no instance can be created.
		/// </summary>
		public static bool CreateDefaultInstance<T>( ref T value, Type type, params object[] constructorArguments )
		{
			T created = CreateDefaultInstance<T>( type, null, constructorArguments );
			if ( null == (object)created )
				return false;
			value = created;
			return true;
		}

		/// <summary>
		/// Creates the instance that the reader's current element holds: the type named by its
		/// thType attribute, else defaultType. An empty thType marks a null instance, which gives
		/// true with a null instance.
		/// </summary>
		public static bool ReadAndCreateDefaultInstance( IFenleLioSimpleTypeReader reader, Type defaultType, out object instance )
		{
			instance = null;
			Type type = defaultType;
			if ( reader.ReadValue( "thType", out string typeName ) )
			{
				if ( string.IsNullOrEmpty( typeName ) )
					return true;
				if ( !RoundTrip.TryParseRoundTrip( typeName, out type ) )
					return false;
			}
			instance = CreateDefaultInstance<object>( type );
			return null != instance;
		}

		/// <summary>
		/// The item type of a generic collection (the object itself or a Type); null when it is none.
		/// </summary>
		public static Type GetListType( object obj )
		{
			Type type = obj as Type ?? obj?.GetType();
			if ( null == type )
				return null;
			if ( type.IsArray )
				return type.GetElementType();
			Type collection = type.IsGenericType && type.GetGenericTypeDefinition() == typeof( ICollection<> )
				? type
				: type.GetInterfaces().FirstOrDefault( i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof( ICollection<> ) );
			return collection?.GetGenericArguments()[ 0 ];
		}

		#endregion

		#region Collections

		public static bool ReadGenericCollection<T>( IFenleLioCompoundTypeReader reader, string name, ICollection<T> collection ) where T : IFenleLioSerializable
		{
			return reader.ReadGenericCollection( name, ItemName, collection );
		}

		public static void WriteGenericCollection<T>( IFenleLioCompoundTypeWriter writer, string name, ICollection<T> collection ) where T : IFenleLioSerializable
		{
			writer.WriteGenericCollection( name, ItemName, collection );
		}

		public static bool ReadGenericDictionary<TKey, TValue>( IFenleLioCompoundTypeReader reader, string name, IDictionary<TKey, TValue> dictionary )
		{
			return reader.ReadGenericDictionary( name, ItemName, dictionary );
		}

		public static void WriteGenericDictionary<TKey, TValue>( IFenleLioCompoundTypeWriter writer, string name, IDictionary<TKey, TValue> dictionary )
		{
			writer.WriteGenericDictionary( name, ItemName, dictionary );
		}

		public static bool ReadGenericRoundTrippableTypeCollection<T>( IFenleLioCompoundTypeReader reader, string name, ICollection<T> collection )
		{
			return reader.ReadGenericRoundTrippableTypeCollection( name, ItemName, collection );
		}

		public static void WriteGenericRoundTrippableTypeCollection<T>( IFenleLioCompoundTypeWriter writer, string name, ICollection<T> collection )
		{
			writer.WriteGenericRoundTrippableTypeCollection( name, ItemName, collection );
		}

		public static bool ReadGenericSimpleTypeCollection<T>( IFenleLioCompoundTypeReader reader, string name, ICollection<T> collection )
		{
			return reader.ReadGenericSimpleTypeCollection( name, ItemName, collection );
		}

		public static void WriteGenericSimpleTypeCollection<T>( IFenleLioCompoundTypeWriter writer, string name, ICollection<T> collection )
		{
			writer.WriteGenericSimpleTypeCollection( name, ItemName, collection );
		}

		/// <summary>
		/// Reads a value collection written by WriteValueCollection into a new array.
		/// </summary>
		public static bool ReadValueArray<T>( IFenleLioSimpleTypeReader reader, string name, out T[] values )
		{
			List<T> list = new List<T>();
			bool read = reader.ReadValueCollection<T>( name, list );
			values = read ? list.ToArray() : null;
			return read;
		}

		/// <summary>
		/// Reads a value collection into values; values is kept when the name is absent.
		/// </summary>
		public static bool ReadValueArray( IFenleLioSimpleTypeReader reader, string name, ref double[] values )
		{
			if ( !ReadValueArray( reader, name, out double[] read ) )
				return false;
			values = read;
			return true;
		}

		#endregion

		#region Base64

		public static string ToBase64( byte[] data )
		{
			return Convert.ToBase64String( data );
		}

		public static byte[] FromBase64( string text )
		{
			return Convert.FromBase64String( text );
		}

		#endregion
	}
}

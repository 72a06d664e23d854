using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// Type tests on the persistable data a taxon or holder gives.
	/// </summary>
	public static class PersistableExtensions
	{
		/// <summary>
		/// True when data is not null and is an instance of t (a class it derives from or an
		/// interface it implements).
		/// </summary>
		public static bool IsDataOfType( this IPersistable data, Type t )
		{
			if ( t == null )
				throw new ArgumentNullException( nameof( t ) );

			return data != null && t.IsInstanceOfType( data );
		}
	}
}

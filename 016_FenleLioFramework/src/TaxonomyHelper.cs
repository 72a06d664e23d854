using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Searches and tests on taxonomy trees.
	/// </summary>
	public static class TaxonomyHelper
	{
		/// <summary>
		/// True when the taxon is a taxonomy with at least one child.
		/// </summary>
		public static bool HasChild( ITaxon taxon )
		{
			ITaxonomy taxonomy = taxon as ITaxonomy;
			return taxonomy != null && taxonomy.Count > 0;
		}

		/// <summary>
		/// Finds the taxon of the given name below start, nearest level first (direct children
		/// before deeper ones). A non-empty dataTypeName also requires a leaf whose data type has
		/// that name or full name. Returns null when nothing matches.
		/// </summary>
		public static ITaxon FindInTree( ITaxon start, string name, string dataTypeName )
		{
			ITaxonomy taxonomy = start as ITaxonomy;
			if ( taxonomy == null )
				return null;

			Queue<ITaxonomy> level = new Queue<ITaxonomy>();
			level.Enqueue( taxonomy );
			while ( level.Count > 0 )
			{
				foreach ( ITaxon child in level.Dequeue() )
				{
					if ( child.Name == name && IsDataOfTypeName( child, dataTypeName ) )
						return child;

					ITaxonomy childTaxonomy = child as ITaxonomy;
					if ( childTaxonomy != null )
						level.Enqueue( childTaxonomy );
				}
			}
			return null;
		}

		/// <summary>
		/// The data of the leaf of the given name below start, found as FindInTree finds it; null
		/// when there is no such leaf or it holds no data.
		/// </summary>
		public static IPersistable FindDataInTree( ITaxon start, string name )
		{
			ILeafTaxon leaf = FindInTree( start, name, null ) as ILeafTaxon;
			return ( leaf != null && leaf.HasDataObject ) ? leaf.Data : null;
		}

		/// <summary>
		/// Every leaf below the taxonomy (depth first) whose data is of the given type: exactly that
		/// type when exactType is true, else that type or one derived from or implementing it.
		/// </summary>
		public static ILeafTaxon[] FindAllLeafTaxonsOfType( ITaxonomy taxonomy, Type dataType, bool exactType )
		{
			List<ILeafTaxon> result = new List<ILeafTaxon>();
			if ( taxonomy != null )
			{
				foreach ( ILeafTaxon leaf in taxonomy.GetLeafDescendents() )
				{
					object data = leaf.HasDataObject ? leaf.Data : null;
					if ( data == null )
						continue;
					if ( exactType ? data.GetType() == dataType : dataType.IsInstanceOfType( data ) )
						result.Add( leaf );
				}
			}
			return result.ToArray();
		}

		private static bool IsDataOfTypeName( ITaxon taxon, string dataTypeName )
		{
			if ( string.IsNullOrEmpty( dataTypeName ) )
				return true;

			ILeafTaxon leaf = taxon as ILeafTaxon;
			if ( leaf == null || leaf.Data == null )
				return false;

			Type dataType = leaf.Data.GetType();
			return dataType.Name == dataTypeName || dataType.FullName == dataTypeName;
		}
	}
}

using System.Collections.Generic;

namespace FenleLio.Framework
{
	/// <summary>
	/// Taxonomy calls made on a taxon of either kind: a leaf answers for itself, a taxonomy for its
	/// subtree.
	/// </summary>
	public static class TaxonExtensions
	{
		/// <summary>
		/// The leaves below the taxon (a taxonomy's leaf descendants; a leaf itself; else none).
		/// </summary>
		public static IEnumerable<ILeafTaxon> GetLeafDescendents( this ITaxon taxon )
		{
			ITaxonomy taxonomy = taxon as ITaxonomy;
			if ( taxonomy != null )
				return taxonomy.GetLeafDescendents();
			ILeafTaxon leaf = taxon as ILeafTaxon;
			return leaf != null ? new ILeafTaxon[] { leaf } : new ILeafTaxon[0];
		}

		/// <summary>
		/// The taxon of the given name below a taxonomy; null for a leaf or when there is none.
		/// </summary>
		public static ITaxon Find( this ITaxon taxon, string name )
		{
			ITaxonomy taxonomy = taxon as ITaxonomy;
			return taxonomy == null ? null : taxonomy.Find( name );
		}

		/// <summary>
		/// Removes <paramref name="child"/> from <paramref name="parent"/> (from the child's own
		/// parent when parent is null) and returns it; null when the child is not found there.
		/// </summary>
		public static ITaxon RemoveChildTaxon( this ITaxon taxon, ITaxonomy parent, ITaxon child )
		{
			if ( child == null )
				return null;
			ITaxonomy owner = parent ?? child.Parent;
			if ( owner == null )
				return null;
			foreach ( ITaxon item in owner )
			{
				if ( ReferenceEquals( item, child ) )
					return owner.RemoveChildTaxon( child );
			}
			return null;
		}
	}
}

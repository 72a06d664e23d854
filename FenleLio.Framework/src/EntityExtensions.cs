namespace FenleLio.Framework
{
	/// <summary>
	/// Looks up the entities an <see cref="IEntity"/> holds.
	/// </summary>
	public static class EntityExtensions
	{
		/// <summary>
		/// Finds the entity named name below entity. When entity is a taxonomy, the first taxon of
		/// that name is searched for; a leaf gives the data it holds, any other taxon itself. Null
		/// when nothing of that name is held.
		/// </summary>
		public static object FindEntity( this IEntity entity, string name )
		{
			ITaxonomy taxonomy = entity as ITaxonomy;
			if ( taxonomy == null )
				return null;

			ITaxon taxon = taxonomy.Find( name );
			ILeafTaxon leaf = taxon as ILeafTaxon;
			if ( leaf != null && leaf.HasDataObject )
				return leaf.Data;
			return taxon;
		}
	}
}

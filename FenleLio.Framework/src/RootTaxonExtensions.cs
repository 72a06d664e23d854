namespace FenleLio.Framework
{
	/// <summary>
	/// Taxon creation on an <see cref="IRootTaxon"/> without the makeImmutable flag: the new taxon
	/// is left mutable.
	/// </summary>
	public static class RootTaxonExtensions
	{
		public static ILeafTaxon CreateLeafTaxon( this IRootTaxon root, string name, IPersistable data )
		{
			return root.CreateLeafTaxon( name, data, false );
		}

		public static ITaxonomy CreateCompositeTaxon( this IRootTaxon root, string name, IRestriction restriction )
		{
			return root.CreateCompositeTaxon( name, restriction, false );
		}
	}
}

namespace FenleLio.Framework
{
	/// <summary>
	/// Helpers on leaf taxa.
	/// </summary>
	public static class LeafTaxonExtensions
	{
		/// <summary>
		/// The object the leaf holds (its Data), or null for a null leaf.
		/// </summary>
		public static IPersistable GetBoundData(this ILeafTaxon leaf)
		{
		    return leaf == null ? null : leaf.Data;
		}
	}
}

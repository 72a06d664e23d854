namespace FenleLio.Framework
{
	/// <summary>
	/// A rooted tree of immutable entries kept for reference: a consumer finds an entry there and
	/// copies it before changing it.
	/// </summary>
	public interface ICatalog : IRootTaxon
	{
	}
}

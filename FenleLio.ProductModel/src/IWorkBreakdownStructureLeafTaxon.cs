using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// A leaf of a work breakdown structure: it holds one <see cref="IWorkBreakdownStructureComponentItem"/>,
	/// gives its mass and cost, and places its geometry in the concept.
	/// </summary>
	public interface IWorkBreakdownStructureLeafTaxon : IWorkBreakdownStructureTaxon, ILeafTaxon<IWorkBreakdownStructureComponentItem>,
		IGeometry, IGeometryID
	{
	}
}

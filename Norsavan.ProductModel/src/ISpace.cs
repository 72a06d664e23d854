using System;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;

namespace Norsavan.ProductModel
{
	/// <summary>
	/// A space is an entity which defines the usage of volume in the vessel and can act to hold 
	/// other vessel space or fixed equipment.
	/// </summary>
	public interface ISpace : IAttributedPersistable
	{
		/// <summary>
		/// See <see cref="IManifoldComponent.OwningComponent"/>.
		/// </summary>
		IManifoldComponent OwningComponent
		{
			get; set;
		}

		/// <summary>
		/// Stable identity kept across renames; Name is for display only.
		/// </summary>
		Guid Id
		{
			get;
		}

		/// <summary>
		/// The volumetric description of this space.
		/// </summary>
		IBrep Brep
		{
			get;
		}

		/// <summary>
		/// The region of the Brep which is available for arrangement.
		/// </summary>
		IRegion BrepRegion
		{
			get; set;
		}

		string Name
		{
			get; set;
		}

		// these could be computed on the fly but that is slow so
		// they are also a sanity check after loading

		/// <summary>
		/// The vertical area which is available for arrangement.
		/// </summary>
		double ArrangeableArea
		{
			// Stored with the space rather than recomputed from the Brep each time, and checked
			// against the Brep after loading.
			get; set;
		}

		/// <summary>
		/// The vertical area of this space.
		/// </summary>
        double TotalArea
		{
			get; set;
		}

		Point3DVal Centroid
		{
			get; set;
		}

		double Volume
		{
			get;
			set;
		}

		/// <summary>
		/// The bounding box of this space's brep.
		/// </summary>
		Extent3d Extents
		{
			get;
		}

		TonnageType Tonnage
		{
			get; set;
		}
	}
}

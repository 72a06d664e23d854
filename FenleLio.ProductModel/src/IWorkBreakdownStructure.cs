using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines the roll-up properties of a WBS for estimating.
	/// </summary>
	[Flags]
	public enum WorkBreakdownStructureRollUpType
	{
		/// <summary>No rolling up.  The expressions controlling evaluation are ignored.</summary>
		RollUpNone = 0x00,

		/// <summary>Roll up the mass of a node to its ancestors.</summary>
		RollUpMass = 0x01,

		/// <summary>Roll up the center of mass of a node to its ancestors.</summary>
		RollUpCenterOfMass = 0x02,

		/// <summary>Roll up all mass properties of a node to its ancestors.</summary>
		RollUpAllMassProperties = RollUpMass | RollUpCenterOfMass | RollUpInertia,

		/// <summary>Roll up the inertia of a node to its ancestors.</summary>
		RollUpInertia = 0x04,

		/// <summary>Roll up the cost of a node to its ancestors.</summary>
		RollUpCost = 0x08,

		/// <summary>Roll up all properties of the node to its ancestors.</summary>
		RollUpAll = ~RollUpNone,
	}

	/// <summary>
	/// A Work Breakdown Structure (WBS) organizes the work of a program, with each progressively
	/// lower level representing a subdivision of an effort.  This WBS organizes the virtual product
	/// into a tree hierarchy with engineering properties (such as mass) as well as engineering
	/// property description estimating tools.  Properties can be rolled up the tree
	/// in flexible ways and different properties can take effect depending on the needs of the user.
	/// </summary>
	/// <remarks>
	/// Estimating tools are expression strings in a variable binding style language that bind
	/// variables to engineering properties.  This allows estimates of such properties to be
	/// organized along with the engineering model to help partition the virtual product
	/// and organize simulation time.
	/// </remarks>
	public interface IWorkBreakdownStructureTaxonomy :
		IWorkBreakdownStructureTaxon, ITaxonomy
	{
		/// <summary>
		/// Gets / Sets the settings on rolling up the WBS.
		/// </summary>
		WorkBreakdownStructureRollUpType UseRollUp { get ; set ; }
	}

	/// <summary>
	/// A Work Breakdown Structure (WBS) organizes the work of a program, with each progressively
	/// lower level representing a subdivision of an effort.  This WBS organizes the virtual product
	/// into a tree hierarchy with engineering properties (such as mass) as well as engineering
	/// property description estimating tools.  Properties can be rolled up the tree
	/// in flexible ways and different properties can take effect depending on the needs of the user.
	/// </summary>
	/// <remarks>
	/// Estimating tools are expression strings in a variable binding style language that bind
	/// variables to engineering properties.  This allows estimates of such properties to be
	/// organized along with the engineering model to help partition the virtual product
	/// and organize simulation time.
	/// </remarks>
	public interface IWorkBreakdownStructure : IRootTaxon, IWorkBreakdownStructureTaxonomy,
			IConceptContainable
	{
		/// <summary>
		/// Gets the accounts taxonomy of the study.
		/// </summary>
		ITaxonomy AccountsTaxonomy { get ; }

		#region Public Read Only Properties
		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{IAccount}"/>  in
		/// for enumerating all the accounts  used in this simulation.
		/// </summary>
		/// <remarks>
		/// The items may be enumerated in any order.
		/// </remarks>
		IEnumerable<IAccount> Accounts { get ; }
		#endregion // Public Read Only Properties
	}

	/// <summary>
	/// An interface to a <see cref="IComponentItem"/> in a <see cref="IWorkBreakdownStructure"/>.
	/// </summary>
	public interface IWorkBreakdownStructureComponentItem : IMass, IComponentItem
	{
		/// <summary>
		/// Gets / Sets the material cost of this item.
		/// </summary>
		[UnitAttribute(BaseDimension.Currency)]
		double MaterialCost { get ; set ; }

		/// <summary>
		/// Gets / Sets the labor cost of this item.
		/// </summary>
		[UnitAttribute(BaseDimension.Currency)]
		double LaborCost { get ; set ; }
	}
}

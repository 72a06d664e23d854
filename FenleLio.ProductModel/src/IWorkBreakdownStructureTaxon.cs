using System.Xml.Serialization;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines the base unit of a Work Breakdown Structure Taxonomy.
	/// </summary>
	public interface IWorkBreakdownStructureTaxon : ITaxon, IMass, IConceptContainable
	{
		#region Expression Strings for Estimating Mass properties
		/// <summary>
		/// Gets / Sets the mass estimating expression (if any).  (Units: Mass)
		/// </summary>
		string MassEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the x center of mass estimating expression (if any).  (Units: Mass)
		/// </summary>
		string XCenterOfMassEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the y center of mass estimating expression (if any).  (Units: Mass)
		/// </summary>
		string YCenterOfMassEstimatingExpression { get ; set ; }
		/// <summary>
		/// Gets / Sets the z center of mass estimating expression (if any).  (Units: Mass)
		/// </summary>
		string ZCenterOfMassEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the moment of inertia (ixx component) estimating expression (if any).  (Units: Mass.Position.Area)
		/// The sixx provided is with respect to the component / systems coordinate system
		/// assuming the component is connected to his parent system at the dsp.
		/// </summary>
		string IxxEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the moment of inertia (iyy component) estimating expression (if any).  (Units: Mass.Position.Area)
		/// The sixx provided is with respect to the component / systems coordinate system
		/// assuming the component is connected to his parent system at the dsp.
		/// </summary>
		string IyyEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the moment of inertia (izz component) estimating expression (if any).  (Units: Mass.Position.Area)
		/// The sixx provided is with respect to the component / systems coordinate system
		/// assuming the component is connected to his parent system at the dsp.
		/// </summary>
		string IzzEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the moment of inertia (ixy component) estimating expression (if any).  (Units: Mass.Position.Area)
		/// The sixx provided is with respect to the component / systems coordinate system
		/// assuming the component is connected to his parent system at the dsp.
		/// </summary>
		string IxyEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the moment of inertia (ixz component) estimating expression (if any).  (Units: Mass.Position.Area)
		/// The sixx provided is with respect to the component / systems coordinate system
		/// assuming the component is connected to his parent system at the dsp.
		/// </summary>
		string IxzEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / Sets the moment of inertia (iyz component) estimating expression (if any).  (Units: Mass.Position.Area)
		/// The sixx provided is with respect to the component / systems coordinate system
		/// assuming the component is connected to his parent system at the dsp.
		/// </summary>
		string IyzEstimatingExpression { get ; set ; }
		#endregion // Expression Strings for Estimating Mass properties

		#region Expression Strings for Estimating Cost properties
		/// <summary>
		/// Gets / sets the estimating expression for the material cost.  (Units: Currency)
		/// </summary>
		string MaterialCostEstimatingExpression { get ; set ; }

		/// <summary>
		/// Gets / sets the estimating expression for the labor cost.  (Units: Currency)
		/// </summary>
		string LaborCostEstimatingExpression { get ; set ; }
		#endregion // Expression Strings for Estimating Cost properties

		#region Public Read Only Properties
		/// <summary>
		/// Gets the <see cref="FenleLio.Framework.Unit.UnitType"/> of
		/// <see cref="MaterialCost"/>. (Always currency).
		/// </summary>
		[UnitAttribute(BaseDimension.Currency)]
		double MaterialCost { get ; }

		/// <summary>
		/// Gets the <see cref="FenleLio.Framework.Unit.UnitType"/> of
		/// <see cref="LaborCost"/>. (Always currency).
		/// </summary>
		[UnitAttribute(BaseDimension.Currency)]
		double LaborCost { get ; }
		#endregion // Public Read Only Properties
	}
}

using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Defines an interface for a virational analysis study.
	/// </summary>
	public interface IStudy : IRootTaxon, INote
	{
		#region Public Read Only Properties
		/// <summary>
		/// Gets the requirements taxonomy of the study.
		/// </summary>
		ITaxonomy RequirementTaxonomy { get ; }

		/// <summary>
		/// Gets the scenarios taxonomy of the study.
		/// </summary>
		ITaxonomy ScenarioTaxonomy { get ; }

		/// <summary>
		/// Gets the concepts taxonomy of the study.
		/// </summary>
		ITaxonomy ConceptTaxonomy { get ; }

		/// <summary>
		/// Gets the force model configurations taxonomy of the study.
		/// </summary>
		ITaxonomy ForceModelConfigurationsTaxonomy { get ; }

		/// <summary>
		/// Gets the simulations taxonomy of the study.
		/// </summary>
		ITaxonomy SimulationTaxonomy { get ; }

		/// <summary>
		/// Gets the environment taxonomy of the study.
		/// </summary>
		ITaxonomy EnvironmentTaxonomy { get ; }

		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{IRequirement}"/>  in
		/// for enumerating all the requirements used for tradeoff analysis in this study.
		/// </summary>
		/// <remarks>
		/// The items may be enumerated in any order.
		/// </remarks>
		IEnumerable<IRequirement> Requirements { get ; }

		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{IScenario}"/>  in
		/// for enumerating all the scenarios  used for tradeoff analysis in this study.
		/// </summary>
		/// <remarks>
		/// The items may be enumerated in any order.
		/// </remarks>
		IEnumerable<IScenario<IConcept>> Scenarios { get ; }

		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{IConcept}"/>  in
		/// for enumerating all the scenarios  used for tradeoff analysis in this study.
		/// </summary>
		/// <remarks>
		/// The items may be enumerated in any order.
		/// </remarks>
		IEnumerable<IConcept> Concepts { get ; }

		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{ForceModelConfiguration}"/>  in
		/// for enumerating all the force model configurations used for tradeoff analysis in this study.
		/// </summary>
		/// <remarks>
		/// The items may be enumerated in any order.
		/// </remarks>
		IEnumerable<ForceModelConfiguration> ForceModelConfigurations { get ; }

		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{ISimulation}"/>  in
		/// for enumerating all the simulations registered with this study.
		/// </summary>
		/// <remarks>
		/// The items may be enumerated in any order.
		/// </remarks>
		IEnumerable<ISimulation> Simulations { get ; }

		/// <summary>
		/// Gets an <see cref="System.Collections.Generic.IEnumerable{IEnvironment}"/>  in
		/// for enumerating all the environment registered with this study.
		/// </summary>
		/// <remarks>
		/// The items may be enumerated in any order.
		/// </remarks>
		IEnumerable<IEnvironment> Environments { get ; }
		#endregion // Public Read Only Properties
	}
}

using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Pritatia
{
    /// <summary>
    /// Product-model members the plug-in reads through the general interfaces: a scenario's
    /// operational objectives, and the scenario and concept a stability simulation was made from.
    /// Declared in the plug-in's root namespace so every plug-in file sees them.
    /// </summary>
    public static class ProductModelExtensions
    {
        extension(IScenario scenario)
        {
            /// <summary>The operational objectives in the scenario's "Operational Objectives" taxonomy.</summary>
            public IEnumerable<IOperationalObjective> OperationalObjectives
            {
                get
                {
                    List<IOperationalObjective> objectives = new List<IOperationalObjective>();
                    ITaxonomy taxonomy = (scenario as ITaxonomy)?.Find("Operational Objectives") as ITaxonomy;
                    if (taxonomy != null)
                        foreach (ILeafTaxon leaf in taxonomy.GetLeafDescendents())
                            if (leaf.Data is IOperationalObjective objective)
                                objectives.Add(objective);
                    return objectives;
                }
            }
        }

        extension(ISimulation simulation)
        {
            /// <summary>The scenario a stability simulation was made from; null for other simulations.</summary>
            public IScenario Scenario
            {
                get { return (simulation as Pritatia.Stability.IStabilitySimulation)?.Scenario; }
            }

            /// <summary>The concept a stability simulation analyses; null for other simulations.</summary>
            public IConcept Concept
            {
                get { return (simulation as Pritatia.Stability.IStabilitySimulation)?.Concept; }
            }
        }
    }
}

using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// The named child taxonomies of a scenario, reached through <see cref="IScenario"/>.
    /// </summary>
    public static class ScenarioExtensions
    {
        extension(IScenario scenario)
        {
            /// <summary>The "Operational Objectives" taxonomy of the scenario, or null.</summary>
            public ITaxonomy OperationalObjectiveTaxonomy
            {
                get { return ChildTaxonomy(scenario, "Operational Objectives"); }
            }

            /// <summary>The "Environments" taxonomy of the scenario, or null.</summary>
            public ITaxonomy EnvironmentTaxonomy
            {
                get { return ChildTaxonomy(scenario, "Environments"); }
            }

            /// <summary>The operational objectives the scenario holds.</summary>
            public IEnumerable<IOperationalObjective> OperationalObjectives
            {
                get
                {
                    List<IOperationalObjective> objectives = new List<IOperationalObjective>();
                    ITaxonomy taxonomy = ChildTaxonomy(scenario, "Operational Objectives");
                    if (taxonomy != null)
                        foreach (ILeafTaxon leaf in taxonomy.GetLeafDescendents())
                            if (leaf.Data is IOperationalObjective objective)
                                objectives.Add(objective);
                    return objectives;
                }
            }
        }

        private static ITaxonomy ChildTaxonomy(IScenario scenario, string name)
        {
            ITaxonomy taxonomy = scenario as ITaxonomy;
            return taxonomy == null ? null : taxonomy.Find(name) as ITaxonomy;
        }
    }
}

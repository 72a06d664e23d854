using System;
using System.Collections.Generic;

using Norsavan.ProductModel;
using Pritatia.Stability;
using Pritatia.Utilities;
using FenleLio.Framework;
using FenleLio.ProductModel;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.PlugIn
{
    partial class PritatiaPlugInData
    {
        #region IPritatiaPlugInData Interface Implementation, Stability

        /// <summary>
        /// Create a stability scenario with heel and trim condition based on a specified set of heels, trims, KGs, and draft or buoyancy ratio.
        /// </summary>
        /// <param name="isDesign">Whether the scenario is created for a design simulation (<see langword="true"/>) or a check simulation (<see langword="false"/>).</param>
        /// <param name="sinkageType">Specifies whether variation in draft or in buoyancy ratio is to be used to determine the dynamic condition.</param>
        /// <param name="sinkageValues">The list of drafts or buoyancy ratios which are used to determine the dynamic condition.</param>
        /// <param name="trimType">Specifies whether variation in trim angle or in the longitudinal location of the center of gravity is to be used to determine the dynamic condition.</param>
        /// <param name="trimValues">The list of trim angles or LCGs which are used to determine the dynamic condition.</param>
        /// <param name="heelType">Specifies how the specified heels are to be applied.</param>
        /// <param name="heelValues">The list of heel angles which are used to determine the dynamic condition.</param>
        /// <param name="vcgValues">The list of VCGs which are used to determine the dynamic condition.</param>
        /// <param name="computeRA">Passed on when the load condition of the scenario is set.</param>
        /// <returns>The new scenario, or <see langword="null"/> if it could not be created.</returns>
        public IScenario CreateStabilityScenario(bool isDesign, SinkageType sinkageType, IList<double> sinkageValues, TrimType trimType, IList<double> trimValues, HeelType heelType, IList<double> heelValues, IList<double> vcgValues, bool computeRA)
        {
            // If required data are blank, return immediately.
            if (sinkageValues == null || trimValues == null || heelValues == null || vcgValues == null)
            {
                return null;
            }

            IScenario scenario;

            try
            {
                scenario = new Scenario();

                IGravitationalFieldEnvironment gravEnv = this.StabilityStudy.GravitationalFieldEnvironment;
                IWaveEnvironment waterEnv = StabilityStudy.WaveEnvironment;

                // Both environments must exist before anything is built; the scenario is not
                // registered in that case.
                if (gravEnv == null || waterEnv == null)
                {
                    return null;
                }
                else
                {
                    // Hook up the environment data used during the stability analyais.
                    scenario.EnvironmentTaxonomy.AppendChildTaxon("Gravity Environment", gravEnv);
                    scenario.EnvironmentTaxonomy.AppendChildTaxon("Calm Water Environment", waterEnv);
                }

                // A false result here means the load condition could not be built from the given
                // lists, so the scenario is dropped before it is registered.
                if (!SetScenarioLoadCondition(scenario, sinkageType, sinkageValues, trimType, trimValues, heelType, heelValues, vcgValues, computeRA))
                {
                    return null;
                }
                // The scenario is registered only after its environments and load condition are
                // set, so a failed setup never leaves a half-built instance in the store.
                OrcaManager.GetInstance().AddInstance(scenario);

                // Get the existing scenario, if any, of the first design simulation
                IStabilitySimulation simulation = null;
                IScenario scenario1 = null;
                // Only the first simulation flagged as design counts; later design simulations are
                // ignored. scenario1 stays null when there is none.
                foreach (IStabilitySimulation is1 in StabilityStudy.Simulations)
                {
                    if (is1.IsDesign)
                    {
                        simulation = is1;
                        break;
                    }
                }
                if (simulation != null)
                {
                    scenario1 = simulation.Scenario;
                }

                // Set up default equipment and load condition taxonomy.
                ITaxonomy taxonomy = StabilityStudy.ScenarioTaxonomy;
                if (taxonomy != null)
                {
                    string taxonName = "Stability Scenario";
                    ITaxon t;
                    ILeafTaxon leaf;
                    IScenario scenario2;

                    // The enumerator is disposed in the finally block, so it is released even if a
                    // deletion throws. The outer catch then turns that failure into a null result.
                    IEnumerator<ITaxon> enumerator = taxonomy.GetLeafDescendents().GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            leaf = (ILeafTaxon)enumerator.Current;
                            // Only leaves whose data is both an IReferenceable and an IScenario
                            // are candidates, because Delete takes an IReferenceable by reference.
                            if (!(leaf.Data is IReferenceable) || !(leaf.Data is IScenario))
                                continue;
                            scenario2 = leaf.GetBoundData() as IScenario;
                            // For a check scenario, a leaf bound to the first design simulation's
                            // scenario is kept, and any other scenario leaf is deleted from the
                            // store and removed from the taxonomy.
                            if (isDesign ? (scenario2 == null || scenario2 != scenario1) : scenario2 == scenario1)
                                continue;
                            if (simulation != null && simulation.Scenario == scenario2)
                                continue;
                            IReferenceable scenario4 = scenario2;
                            // The stored instance is deleted first; the leaf is then detached from
                            // the root so the taxonomy no longer lists a deleted scenario.
                            OrcaManager.GetInstance().Delete(ref scenario4);
                            taxonomy.Root.RemoveChildTaxon(taxonomy, leaf);
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            enumerator.Dispose();
                    }

                    // The study is persisted only when the new leaf was actually appended. The
                    // scenario is still returned when the append fails.
                    t = taxonomy.AppendChildTaxon(taxonName, scenario);
                    if (t != null)
                    {
                        OrcaManager.GetInstance().Update(StabilityStudy);
                    }
                }
                else
                {
                    // Without a scenario taxonomy, the scenario is already registered with the
                    // manager but is not added to the study, and null is returned.
                    return null;
                }
            }
            catch { return null; }

            return scenario;
        }

        /// <summary>
        /// Create a stability scenario with a load condition based on a specified set of operational objectives.
        /// </summary>
        /// <param name="isDesign">Whether the scenario is created for a design simulation (<see langword="true"/>) or a check simulation (<see langword="false"/>).</param>
        /// <param name="objectives">The <see cref="IOperationalObjective">objectives</see> that define the load condition.</param>
        /// <param name="computeRA">Passed on when the load condition of the scenario is set.</param>
        /// <returns>The new scenario, or <see langword="null"/> if it could not be created.</returns>
        public IScenario CreateStabilityScenario(bool isDesign, IDictionary<string, IOperationalObjective> objectives, bool computeRA)
        {
            // If required data are blank, return immediately.
            if (objectives == null)
            {
                return null;
            }

            IScenario scenario;

            try
            {
                scenario = new Scenario();

                IGravitationalFieldEnvironment gravEnv = this.StabilityStudy.GravitationalFieldEnvironment;
                IWaveEnvironment waterEnv = StabilityStudy.WaveEnvironment;

                // Both environments must exist before anything is built; the scenario is not
                // registered in that case.
                if (gravEnv == null || waterEnv == null)
                {
                    return null;
                }
                else
                {
                    // Hook up the environment data used during the stability analyais.
                    scenario.EnvironmentTaxonomy.AppendChildTaxon("Gravity Environment", gravEnv);
                    scenario.EnvironmentTaxonomy.AppendChildTaxon("Calm Water Environment", waterEnv);
                }

                // A false result here means the load condition could not be built from the
                // objectives, so the scenario is dropped before it is registered.
                if (!SetScenarioLoadCondition(scenario, objectives, computeRA))
                {
                    return null;
                }
                // The scenario is registered only after its environments and load condition are
                // set, so a failed setup never leaves a half-built instance in the store.
                OrcaManager.GetInstance().AddInstance(scenario);

                // Get the existing scenario, if any, of the first design simulation
                IStabilitySimulation simulation = null;
                IScenario scenario1 = null;
                // Only the first simulation flagged as design counts; later design simulations are
                // ignored. scenario1 stays null when there is none.
                foreach (IStabilitySimulation is1 in StabilityStudy.Simulations)
                {
                    if (is1.IsDesign)
                    {
                        simulation = is1;
                        break;
                    }
                }
                if (simulation != null)
                {
                    scenario1 = simulation.Scenario;
                }

                // Set up default equipment and load condition taxonomy.
                ITaxonomy taxonomy = StabilityStudy.ScenarioTaxonomy;
                if (taxonomy != null)
                {
                    string taxonName = "Stability Scenario";
                    ITaxon t;
                    ILeafTaxon leaf;
                    IScenario scenario2;

                    // The enumerator is disposed in the finally block, so it is released even if a
                    // deletion throws. The outer catch then turns that failure into a null result.
                    IEnumerator<ITaxon> enumerator = taxonomy.GetLeafDescendents().GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            leaf = (ILeafTaxon)enumerator.Current;
                            // Only leaves whose data is both an IReferenceable and an IScenario
                            // are candidates, because Delete takes an IReferenceable by reference.
                            if (!(leaf.Data is IReferenceable) || !(leaf.Data is IScenario))
                                continue;
                            scenario2 = leaf.GetBoundData() as IScenario;
                            // For a check scenario, a leaf bound to the first design simulation's
                            // scenario is kept, and any other scenario leaf is deleted from the
                            // store and removed from the taxonomy.
                            if (isDesign ? (scenario2 == null || scenario2 != scenario1) : scenario2 == scenario1)
                                continue;
                            if (simulation != null && simulation.Scenario == scenario2)
                                continue;
                            IReferenceable scenario4 = scenario2;
                            // The stored instance is deleted first; the leaf is then detached from
                            // the root so the taxonomy no longer lists a deleted scenario.
                            OrcaManager.GetInstance().Delete(ref scenario4);
                            taxonomy.Root.RemoveChildTaxon(taxonomy, leaf);
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            enumerator.Dispose();
                    }

                    // The study is persisted only when the new leaf was actually appended. The
                    // scenario is still returned when the append fails.
                    t = taxonomy.AppendChildTaxon(taxonName, scenario);
                    if (t != null)
                    {
                        OrcaManager.GetInstance().Update(StabilityStudy);
                    }
                }
                else
                {
                    // Without a scenario taxonomy, the scenario is already registered with the
                    // manager but is not added to the study, and null is returned.
                    return null;
                }
            }
            catch { return null; }

            return scenario;
        }
        #endregion
    }
}

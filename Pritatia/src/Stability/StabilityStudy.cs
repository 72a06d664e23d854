using System;
using FenleLio.Framework;
using FenleLio.ProductModel;
using Norsavan.ProductModel;

namespace Pritatia.Stability
{
    /// <summary>
    /// The study holding the stability concepts, scenarios and simulations, with the gravity and
    /// calm water the simulations float the concepts in.
    /// </summary>
    public class StabilityStudy : Study<IRequirement, IEnvironment, IConcept, IScenario<IConcept>, ISimulation>, IStabilityStudy
    {
        private GravitationalFieldEnvironment gravity;
        private CalmWaterEnvironment water;

        public StabilityStudy()
        {
        }

        /// <summary>With createEnvironments, standard gravity and calm sea water are created and listed in the environments.</summary>
        public StabilityStudy(bool createEnvironments)
        {
            if (!createEnvironments)
                return;
            gravity = new GravitationalFieldEnvironment();
            water = new CalmWaterEnvironment();
            if (EnvironmentTaxonomy != null)
            {
                EnvironmentTaxonomy.AppendChildTaxon("Gravity Environment", gravity);
                EnvironmentTaxonomy.AppendChildTaxon("Calm Water Environment", water);
            }
        }

        public IGravitationalFieldEnvironment GravitationalFieldEnvironment
        {
            get
            {
                if (gravity == null)
                    gravity = FindEnvironment<GravitationalFieldEnvironment>() ?? new GravitationalFieldEnvironment();
                return gravity;
            }
        }

        public IWaveEnvironment WaveEnvironment
        {
            get { return GetConditions(); }
        }

        /// <summary>The calm water the concepts float in.</summary>
        public CalmWaterEnvironment GetConditions()
        {
            if (water == null)
                water = FindEnvironment<CalmWaterEnvironment>() ?? new CalmWaterEnvironment();
            return water;
        }

        private T FindEnvironment<T>() where T : class
        {
            if (EnvironmentTaxonomy == null)
                return null;
            foreach (ILeafTaxon leaf in EnvironmentTaxonomy.GetLeafDescendents())
            {
                T found = leaf.Data as T;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Follows a change of the product model: the displacers' analysis meshes are dropped so they are rebuilt from the changed geometry.</summary>
        public void OnProductModelChanged(object sender, EventArgs e)
        {
            foreach (IConcept concept in Concepts)
            {
                IStabilityConcept stabilityConcept = concept as IStabilityConcept;
                if (stabilityConcept == null)
                    continue;
                foreach (Displacer displacer in stabilityConcept.GetDisplacers())
                    displacer.ClearAnalyses();
            }
        }
    }
}

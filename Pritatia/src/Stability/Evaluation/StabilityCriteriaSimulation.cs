using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.ProductModel;
using Pritatia.Utilities;
using RMA.OpenNURBS;

namespace Pritatia.Stability
{
    /// <summary>
    /// A stability simulation that computes the righting arms of each load condition and then
    /// checks stability criteria on them: the criteria chosen in the evaluation dialog, or the
    /// formal limits of a criteria product model (such as the STIX limits). Each result becomes a
    /// <see cref="StabilityCriteriaResult"/> carrying its criteria outcomes.
    /// </summary>
    public class StabilityCriteriaSimulation : StabilitySimulation
    {
        private EvaluationCriteria evaluationCriteria;
        private OnCurveArray deckEdges;
        private readonly StabilityCriteriaProductModel productModel;
        private readonly CriteriaResultsAccessor accessor = new CriteriaResultsAccessor();

        /// <summary>Checks criteria on the design condition's scenario and concept.</summary>
        public StabilityCriteriaSimulation(IStabilitySimulation designSimulation)
            : base(designSimulation.Scenario, designSimulation.Concept as IStabilityConcept, designSimulation.HideVCG, designSimulation.SortBy)
        {
            IsDesign = false;
            IsLinkedToWeightCostStudy = designSimulation.IsLinkedToWeightCostStudy;
            OverrideInitialHeight = designSimulation.OverrideInitialHeight;
            MirrorGeometry = designSimulation.MirrorGeometry;
            InitialState = designSimulation.InitialState;
            string description = designSimulation.Analysis is UprightHydrostaticsAnalysis ? ((UprightHydrostaticsAnalysis)designSimulation.Analysis).Description : "Stability Criteria";
            Analysis = designSimulation.Analysis as IntactStabilityAnalysis ?? new IntactStabilityAnalysis("Stability Criteria", description, DefaultHeelAngles());
        }

        /// <summary>Checks the formal limits of a criteria product model (criteriaAngles are extra heels to report, as curves may be given).</summary>
        public StabilityCriteriaSimulation(IScenario scenario, IStabilityConcept concept, StabilityCriteriaProductModel productModel, OnCurveArray criteriaAngles)
            : base(scenario, concept, false, default(OrcaDefs.SortBy))
        {
            this.productModel = productModel;
            MirrorGeometry = concept != null && concept.Mirror;
            string name = productModel == null ? "Stability Criteria" : productModel.Name;
            Analysis = new IntactStabilityAnalysis(name, name, DefaultHeelAngles());
        }

        /// <summary>Heels from 0 to 180 degrees in 5 degree steps, in display angle units.</summary>
        private static IList<double> DefaultHeelAngles()
        {
            List<double> angles = new List<double>();
            for (int degrees = 0; degrees <= 180; degrees += 5)
            {
                double value = degrees;
                try
                {
                    value = degrees * Math.PI / 180.0;
                }
                catch (Exception)
                {
                }
                angles.Add(value);
            }
            return angles;
        }

        public void SetEvaluationCriteria(EvaluationCriteria criteria)
        {
            evaluationCriteria = criteria;
        }

        /// <summary>The deck edges the freeboard limits are measured to.</summary>
        public void SetSelectedEdges(OnCurveArray edges)
        {
            deckEdges = edges;
        }

        /// <summary>The criteria outcomes of the last run.</summary>
        public CriteriaResultsAccessor StabilityResultsAccessor
        {
            get { return accessor; }
        }

        protected override void DoWork(object sender, DoWorkEventArgs e)
        {
            base.DoWork(sender, e);
            accessor.SimulationAccessor.Clear();
            List<IEvaluator> evaluators = new List<IEvaluator>();
            if (evaluationCriteria != null)
                evaluators.AddRange(evaluationCriteria.EvaluatorList);
            List<Limit> formalLimits = new List<Limit>();
            if (productModel != null && productModel.Data != null)
            {
                foreach (StabilityCriterion limit in productModel.Data.FormalLimits)
                    formalLimits.Add(limit);
            }
            IEnumerable<IPointOfInterest> pointsOfInterest = PointsOfInterest();
            for (int i = 0; i < Results.Count; i++)
            {
                IStabilityResult result = Results[i];
                RightingArmCurve curve = new RightingArmCurve(result, pointsOfInterest, deckEdges);
                StabilityCriteriaResult criteriaResult = new StabilityCriteriaResult(result);
                foreach (IEvaluator evaluator in evaluators)
                {
                    StabilityCrit crit = evaluator.Evaluate(curve);
                    criteriaResult.Crits.Add(crit);
                    accessor.SimulationAccessor.Add(crit);
                }
                StabilityCriteriaValues values = new StabilityCriteriaValues(curve);
                curve.HeelingArm = null;
                foreach (Limit limit in formalLimits)
                    values.Limits.Add(CriterionEvaluator.EvaluateLimit(limit, curve));
                criteriaResult.GetCriteriaData().GetValues().Add(values);
                Results[i] = criteriaResult;
            }
        }

        private static IEnumerable<IPointOfInterest> PointsOfInterest()
        {
            try
            {
                PlugIn.PritatiaPlugInData plugIn = PlugIn.PritatiaPlugInData.Singleton;
                if (plugIn != null && plugIn.PointsOfInterest != null)
                    return new List<IPointOfInterest>(plugIn.PointsOfInterest);
            }
            catch (Exception)
            {
            }
            return new List<IPointOfInterest>();
        }
    }

    /// <summary>The criteria outcomes of a criteria simulation.</summary>
    public class CriteriaResultsAccessor
    {
        private readonly List<StabilityCrit> crits = new List<StabilityCrit>();

        /// <summary>Every criterion outcome of every load condition.</summary>
        public IList<StabilityCrit> SimulationAccessor
        {
            get { return crits; }
        }
    }
}

using System.Collections.Generic;

namespace Pritatia.Stability
{
    /// <summary>
    /// The criteria chosen for an evaluation, one evaluator each, and what they need from the
    /// model (deck edges, downflooding points).
    /// </summary>
    public class EvaluationCriteria
    {
        private readonly List<IEvaluator> evaluators = new List<IEvaluator>();

        public IList<IEvaluator> EvaluatorList
        {
            get { return evaluators; }
        }

        public bool DeckEdgesNeeded()
        {
            foreach (IEvaluator evaluator in evaluators)
            {
                CriterionEvaluator criterion = evaluator as CriterionEvaluator;
                if (criterion != null && criterion.NeedsDeckEdges())
                    return true;
            }
            return false;
        }

        public bool DownfloodPointsNeeded()
        {
            foreach (IEvaluator evaluator in evaluators)
            {
                CriterionEvaluator criterion = evaluator as CriterionEvaluator;
                if (criterion != null && criterion.NeedsDownfloodPoints())
                    return true;
            }
            return false;
        }
    }
}

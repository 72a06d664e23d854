using System;
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
	/// <summary>
	/// Calculates the weighted combination of all the requirment metrics 
	/// from any requirements found in the Visitable tree.
	/// </summary>
	public class RequirementMetricVisitor : IVisitor
	{
		#region Data members
		private IConcept _concept;
		private double _sumOfWeights;
		private double _weightedSum;
		private int _nRequirements;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs a RequirementMetricVisitor that evaluates requirements on the given concept.
		/// </summary>
		/// <param name="concept">The concept on which requirements are evaluated.</param>
		/// <exception cref="ArgumentNullException">Thrown when the concept provided
		/// is null.</exception>
		public RequirementMetricVisitor(IConcept concept)
			: base()
		{
			if (concept == null)
			{
				throw new ArgumentNullException("Concept", "VisitableObject cannot be null.");
			}

			_concept = concept;
			_sumOfWeights = 0.0;
			_weightedSum = 0.0;
			_nRequirements = 0;
		}
		#endregion

		#region IVisitor members
		/// <summary>
		/// Gets the concept on which requirements are evaluated.
		/// </summary>
		/// <value>The concept.</value>
		public IConcept Concept
		{
			get { return _concept; }
		}

		/// <summary>
		/// Called for all terminal nodes (i.e., leafs) in the structure.
		/// </summary>
		/// <param name="visitableObject">The current node being processed.</param>
		public void Visit(IVisitable visitableObject)
		{
			if (visitableObject == null)
			{
				throw new ArgumentNullException("visitableObject");
			}

			// Only leaf nodes whose data is a requirement count; branches and other data are
			// skipped.
			ILeafTaxon leaf = visitableObject as ILeafTaxon;
			if (leaf == null)
			{
				return;
			}

			IRequirement requirement = leaf.Data as IRequirement;
			if (requirement == null)
			{
				return;
			}

			_nRequirements++;
			_sumOfWeights += requirement.Weight;
			// Each requirement adds its weight and weighted metric. Example: metrics 0.5 and 1.0
			// with weights 1 and 3 give Metric (0.5 + 3.0) / 4 = 0.875.
			_weightedSum += requirement.Weight * requirement.Evaluate(this.Concept);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the computed metric.
		/// </summary>
		/// <remarks>The result is the sum of all terminal Taxon weight * metrics divided 
		/// by the sum of weights.
		/// </remarks>
		/// <exception cref="InvalidOperationException">Thrown when the sum of weights is zero because
		/// there were no requirements in the tree, or all of the weights were zero.</exception>
		public double Metric
		{
			get
			{
				// Throws rather than returning NaN when no requirement was visited or all weights
				// were zero.
				if (_sumOfWeights == 0.0)
				{
					throw new InvalidOperationException("Sum of weights was zero.");
				}
				return _weightedSum / _sumOfWeights;
			}
		}
		#endregion
	}
}

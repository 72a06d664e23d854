/*
 * Typed layer over the untyped memento: both constructors pass straight to the base, and
 * BodyConcept hides the base property, casting the stored concept to TBody and yielding null if it
 * is another type.
 */
#region Using Statements

using FenleLio.Framework;
using FenleLio.Framework.Business;

#endregion

namespace FenleLio.ProductModel
{
	public class SimulationViewMemento<TBody> : SimulationViewMemento, ISimulationViewMemento<TBody>
		where TBody : class, IConcept
	{
		#region Constructor
		public SimulationViewMemento()
			: base()
		{ }

		public SimulationViewMemento(TBody bodyConcept, ForceModelConfiguration forceModelConfiguration)
			: base(bodyConcept, forceModelConfiguration)
		{
		}
		#endregion

		public new TBody BodyConcept
		{
			get
			{
				return base.BodyConcept as TBody;
			}
		}
	}
}

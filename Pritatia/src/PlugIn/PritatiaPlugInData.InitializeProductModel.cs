/*
 * Makes sure the product model's "Studies" taxonomy has a stability, a weight-and-cost and a CFD
 * study, creating any kind not found among its leaves. Each new study is registered with
 * OrcaManager and attached as a named leaf. CleanupOrcaProductModel runs next, and the product
 * model is updated only when a leaf was added. If anything throws, the studies created here are
 * deleted and false is returned.
 */
using System.Windows.Forms;

using FenleLio.ProductModel;
using FenleLio.Framework;
using Pritatia.Utilities;
using Pritatia.Stability;
using Pritatia.WeightAndCost;


namespace Pritatia.PlugIn
{
	public partial class PritatiaPlugInData
 	{
		public bool InitializeOrcaProductModel() 
		{
			IRootTaxon productModel = OrcaManager.Instance.GetEntryPoint("ProductModel") as IRootTaxon ;
			ITaxon studies = productModel.Find("Studies") ;	
			ITaxonomy studiesTaxon = studies as ITaxonomy ;

			// When "Studies" is not a taxonomy, nothing is created and the method still returns
			// true.
			if (studiesTaxon != null)
			{
				bool bHasStabilityStudy = false ;
				bool bHasCfdStudy		= false ;
				bool bHasWCStudy		= false ;

				foreach (ILeafTaxon study in studiesTaxon.GetLeafDescendents())
				{
					// Each leaf's data is tested against one study type after another, so it
					// counts only for the first type it matches.
					if (study.Data is IStabilityStudy ) 
						bHasStabilityStudy	= true ;

					else if (study.Data is IWeightCostStudy ) 
						bHasWCStudy		= true ;

					else if (study.Data is Resistance.ICfdStudy ) 
						bHasCfdStudy		= true ;
				}

				IStabilityStudy stability = null ;
				Resistance.ICfdStudy cfd = null ;
				IWeightCostStudy wc = null ;
				ILeafTaxon stabilityTaxon = null ;
				ILeafTaxon cfdTaxon = null ;
				ILeafTaxon wcTaxon = null ;



				try
				{
					if (! bHasStabilityStudy)
					{
						stability = new StabilityStudy(true) ;
						OrcaManager.Instance.AddInstance(stability) ;
						stabilityTaxon = studiesTaxon.CreateLeafFromPath("Stability Study", stability) ;

					}

					if (! bHasWCStudy)
					{
						wc = new WeightCostStudy(true) ;
						OrcaManager.Instance.AddInstance(wc) ;
						wcTaxon = studiesTaxon.CreateLeafFromPath("Weight And Cost Study", wc) ;

					}

					if (! bHasCfdStudy)
					{
						cfd = new Resistance.CfdStudy(true) ;
						OrcaManager.Instance.AddInstance(cfd) ;
						cfdTaxon = studiesTaxon.CreateLeafFromPath("CFD Study", cfd) ;
					}

					// The stability study gets its design and underwater concepts (made when missing).
					CleanupOrcaProductModel() ;

					// With no new leaf, this method has added nothing to the model, so the update
					// is skipped.
					if (null == stabilityTaxon && null == wcTaxon && null == cfdTaxon )
						return true;
					
					OrcaManager.Instance.Update(productModel as IReferenceable) ;
					return true ;
				}

				catch 
				{
					// Only studies created in this call are non-null here, so existing studies are
					// never deleted.
					if (null != stability)
					{
						IReferenceable stabilityRef = stability ;
						OrcaManager.Instance.Delete(ref stabilityRef) ;
					}
					if (null != wc)
					{
						IReferenceable wcRef = wc ;
						OrcaManager.Instance.Delete(ref wcRef) ;
					}
					if (null != cfd)
					{
						IReferenceable cfdRef = cfd ;
						OrcaManager.Instance.Delete(ref cfdRef) ;
					}

					return false ;
				}
			}

			return true ;
		}
	}
}

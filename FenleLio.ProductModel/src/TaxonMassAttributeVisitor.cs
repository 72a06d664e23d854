/*
 * Sums the mass matrices held in TaxonMassAttribute instances. Visiting a taxonomy adds the
 * attributes of the descendants returned by GetDescendents(true), while visiting any other taxon
 * adds only its own. Each taxon visit restarts from a new MassMatrix, so the result reflects only
 * the latest visit. Objects that are not ITaxon return early and keep the previous total, and
 * AggregateMassMatrix stays null until a taxon is visited.
 */
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    public class TaxonMassAttributeVisitor : IVisitor
    {
        #region Data members

        private MassMatrix _aggregateMassMatrix;

        #endregion

        #region Constructor(s) and Destructor

        public TaxonMassAttributeVisitor()
        {
            _aggregateMassMatrix = null;
        }

        #endregion

        #region FenleLio.Framework.IVisitor implementation

        public void Visit(IVisitable visitableObject)
        {
            ITaxon taxon = visitableObject as ITaxon;

            if (taxon == null)
            {
                return;
            }

            // The taxonomy branch is reached only for objects that are also ITaxon, since anything
            // else already returned above.
            if (visitableObject is ITaxonomy)
            {
                _aggregateMassMatrix = new MassMatrix();

                foreach (ITaxon descendent in (visitableObject as ITaxonomy).GetDescendents(true))
                {
                    // The cast throws InvalidCastException for a descendant that does not
                    // implement IAttributedPersistable.
                    var attributes = ((IAttributedPersistable)descendent).GetInstanceAttributes(typeof(TaxonMassAttribute));

                    foreach (TaxonMassAttribute attribute in attributes)
                    {
                        // Relies on MassMatrix's + operator; a taxon with several mass attributes
                        // contributes all of them.
                        _aggregateMassMatrix += (MassMatrix)attribute.Data;
                    }
                }
            }
            else
            {
                _aggregateMassMatrix = new MassMatrix();
                var attributes = ((IAttributedPersistable)taxon).GetInstanceAttributes(typeof(TaxonMassAttribute));

                foreach (TaxonMassAttribute attribute in attributes)
                {
                    _aggregateMassMatrix += (MassMatrix)attribute.Data;
                }
            }
        }

        #endregion

        #region Properties

        public MassMatrix AggregateMassMatrix
        {
            get { return _aggregateMassMatrix; }
        }

        #endregion

        // End of Members
    }
}

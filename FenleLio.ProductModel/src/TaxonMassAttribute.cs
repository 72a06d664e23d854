/*
 * Attaches a mass matrix to a taxon, defaulting to a new MassMatrix, and reports "MassMatrix" as
 * its property name.
 */
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    public class TaxonMassAttribute : TaxonAttributeBase<MassMatrix>
    {
        public TaxonMassAttribute()
            : base(new MassMatrix())
        {
        }

        public TaxonMassAttribute(MassMatrix massMatrix)
            : base(massMatrix)
        {
        }

        public override string PropertyName
        {
            get { return "MassMatrix"; }
        }
    }
}

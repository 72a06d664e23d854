using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A scenario for any concept, with an "Environments" taxonomy for the environments it runs in.
    /// </summary>
    public class Scenario : Scenario<IConcept>
    {
        public Scenario()
        {
            this.AppendChildTaxonomy("Environments", new TypeRestriction(typeof(IEnvironment)), true);
        }
    }
}

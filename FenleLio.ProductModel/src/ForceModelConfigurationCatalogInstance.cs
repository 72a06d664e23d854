/*
 * Catalog entry for a ForceModelConfiguration. It adds only a read-only ForceModelConfiguration
 * property that returns the moniker's data, marked with a TypeConverter and a DecomposedPart
 * attribute.
 */
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    public class ForceModelConfigurationCatalogInstance : CatalogInstanceBase<ForceModelConfiguration>
    {
         #region Constructors
        public ForceModelConfigurationCatalogInstance() : base()
        {
        }

        public ForceModelConfigurationCatalogInstance(ForceModelConfiguration configuration) :
            base(configuration)
        {
        }
       #endregion // Constructors
  
        #region Properties and related

        [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
        [DecomposedPart("Force Model Configuration")]
        public ForceModelConfiguration ForceModelConfiguration
        {
            // This property has a getter only. Replacing the configuration goes through the
            // inherited CatalogData setter.
            get
            {
                return _catalogData.Data;
            }
        } 
        #endregion // Properties and related

    }
}

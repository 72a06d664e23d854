using System.Collections.Generic;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The stock material library as the assign command sees it (the
    /// <see cref="OrcaStockMaterialManager"/> library).
    /// </summary>
    public class StockMaterialManager
    {
        private static readonly StockMaterialManager singleton = new StockMaterialManager();

        public static StockMaterialManager Singleton { get { return singleton; } }

        public IList<IOrcaStockMaterial> GetMaterials() { return OrcaStockMaterialManager.Singleton.Materials; }
    }
}

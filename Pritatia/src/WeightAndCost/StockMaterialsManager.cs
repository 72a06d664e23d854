using System.Collections.Generic;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The stock material library as the stock material manager form sees it (the
    /// <see cref="OrcaStockMaterialManager"/> library).
    /// </summary>
    public class StockMaterialsManager
    {
        private static readonly StockMaterialsManager instance = new StockMaterialsManager();

        public static StockMaterialsManager getInstance() { return instance; }

        public IList<IOrcaStockMaterial> getMaterials() { return OrcaStockMaterialManager.Singleton.Materials; }
    }
}

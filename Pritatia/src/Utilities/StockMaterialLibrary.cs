using System.Collections.Generic;
using Pritatia.WeightAndCost;

namespace Pritatia.Utilities
{
    /// <summary>
    /// The stock material library as the export and point-item commands see it (the
    /// <see cref="OrcaStockMaterialManager"/> library).
    /// </summary>
    public class StockMaterialLibrary
    {
        private static readonly StockMaterialLibrary singleton = new StockMaterialLibrary();

        public static StockMaterialLibrary Singleton { get { return singleton; } }

        public IList<IOrcaStockMaterial> GetStockMaterials() { return OrcaStockMaterialManager.Singleton.Materials; }

        public void ExportToCSV(string fileName) { OrcaStockMaterialManager.Singleton.ExportToCSV(fileName); }

        public void ExportToXML(string fileName) { OrcaStockMaterialManager.Singleton.ExportToXML(fileName); }
    }
}

using System;
using System.Collections.Generic;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The stock material library as the merge command sees it (the
    /// <see cref="OrcaStockMaterialManager"/> library).
    /// </summary>
    public class OrcaStockMaterialLibraryDocument
    {
        private static readonly OrcaStockMaterialLibraryDocument singleton = new OrcaStockMaterialLibraryDocument();

        public static OrcaStockMaterialLibraryDocument Singleton { get { return singleton; } }

        public IList<IOrcaStockMaterial> StockMaterials { get { return OrcaStockMaterialManager.Singleton.Materials; } }

        /// <summary>The material with the id, or null.</summary>
        public IOrcaStockMaterial StockMaterial(Guid guid) { return OrcaStockMaterialManager.Singleton.Find(guid); }

        public void AddStockMaterial(IOrcaStockMaterial material) { OrcaStockMaterialManager.Singleton.Add(material); }

        public void OpenAndMergeDocument(string fileName) { OrcaStockMaterialManager.Singleton.OpenAndMergeDocument(fileName); }

        public void Save() { OrcaStockMaterialManager.Singleton.Save(); }
    }
}

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// What a stock material is measured by: each (rank 0), length (1), area (2) or volume (3).
    /// </summary>
    public class StockMaterialDimension
    {
        public StockMaterialDimension(int rank)
        {
            Rank = rank;
        }

        public int Rank { get; private set; }

        /// <summary>
        /// Same as <see cref="Rank"/>: 0 each, 1 length, 2 area, 3 volume.
        /// </summary>
        public int GetRank()
        {
            return Rank;
        }

        /// <summary>
        /// The unit a quantity of this material is counted in, in the current units.
        /// </summary>
        public string UnitLabel()
        {
            switch (Rank)
            {
                case 1: return Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("length");
                case 2: return Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("area");
                case 3: return Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("volume");
                default: return "ea";
            }
        }
    }
}

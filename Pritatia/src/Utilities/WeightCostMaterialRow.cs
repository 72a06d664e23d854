using Pritatia.WeightAndCost;

namespace Pritatia.Utilities
{
    /// <summary>
    /// One row of the material table of the weight and cost report: a stock material with its
    /// mass and costs per unit, in the current display units.
    /// </summary>
    public class WeightCostMaterialRow
    {
        public WeightCostMaterialRow(IOrcaStockMaterial material)
        {
            UnitsManager unitsManager = OrcaManager.Singleton.Units;
            IOrcaStockMaterialState state = material.State;
            Name = material.Name;
            Rank = material.Dimension.Rank;
            string measure;
            switch (Rank)
            {
                case 1: Type = "Curve"; measure = "length"; break;
                case 2: Type = "Surface"; measure = "area"; break;
                case 3: Type = "Solid"; measure = "volume"; break;
                default: Type = "Point"; measure = null; break;
            }
            // A value per unit of measure in display units: the SI value times one display unit
            // of the measure in SI.
            double perUnit = measure == null ? 1.0 : unitsManager.FromDisplay(measure, 1.0);
            Units = measure == null ? "ea" : unitsManager.Label(measure);
            MassPerUnit = unitsManager.ToDisplay("mass", state.MassConstant) * perUnit;
            MassUnits = unitsManager.Label("mass");
            MaterialCostPerUnit = unitsManager.ToDisplay("cost", state.CostPerUnitMass) * perUnit;
            LaborCostPerUnit = unitsManager.ToDisplay("cost", state.LaborCost) * perUnit;
        }

        public string Name { get; private set; }

        public string Type { get; private set; }

        /// <summary>0 each, 1 length, 2 area, 3 volume.</summary>
        public int Rank { get; private set; }

        public string Units { get; private set; }

        public double MassPerUnit { get; private set; }

        public string MassUnits { get; private set; }

        public double MaterialCostPerUnit { get; private set; }

        public double LaborCostPerUnit { get; private set; }
    }
}

using FenleLio.Geometry;

namespace Pritatia.Utilities
{
    /// <summary>
    /// One row of the weight and cost report: an item with its material, quantity, weight, centre
    /// of gravity and costs, in the current display units, with the report group or block it
    /// belongs to.
    /// </summary>
    public class WeightCostItemRow
    {
        /// <summary>A row of an item in a report group.</summary>
        public WeightCostItemRow(string name, string material, double quantity, int units, double weight, bool weightComputed,
            IPoint3d centerOfGravity, bool centerComputed, double materialCost, bool materialCostComputed,
            double laborCost, bool laborCostComputed, string group)
        {
            // All labels and converted values are read from the display units in effect when the
            // row is built, so the row does not follow a later change of units.
            UnitsManager unitsManager = OrcaManager.Singleton.Units;
            Name = name;
            Material = material;
            Rank = units;
            // Only 1, 2 and 3 select a measure. Any other value, including 0 or a negative one, is
            // shown as a count ("ea"), and the quantity is passed through unconverted.
            switch (units)
            {
                case 1: QuantityUnits = unitsManager.Label("length"); Quantity = unitsManager.ToDisplay("length", quantity); break;
                case 2: QuantityUnits = unitsManager.Label("area"); Quantity = unitsManager.ToDisplay("area", quantity); break;
                case 3: QuantityUnits = unitsManager.Label("volume"); Quantity = unitsManager.ToDisplay("volume", quantity); break;
                default: QuantityUnits = "ea"; Quantity = quantity; break;
            }
            Weight = unitsManager.ToDisplay("weight", weight);
            WeightUnits = unitsManager.Label("weight");
            WeightComputed = weightComputed;
            LengthUnits = unitsManager.Label("length");
            // With no centre, LCG, TCG and VCG stay 0, which looks the same as a centre at the
            // origin.
            if (centerOfGravity != null)
            {
                // X maps to LCG, Y to TCG and Z to VCG.
                LCG = unitsManager.ToDisplay("length", centerOfGravity.X);
                TCG = unitsManager.ToDisplay("length", centerOfGravity.Y);
                VCG = unitsManager.ToDisplay("length", centerOfGravity.Z);
            }
            CenterComputed = centerComputed;
            MaterialCost = unitsManager.ToDisplay("cost", materialCost);
            MaterialCostComputed = materialCostComputed;
            LaborCost = unitsManager.ToDisplay("cost", laborCost);
            LaborCostComputed = laborCostComputed;
            // Both costs are summed after conversion to the same display unit, so the total is in
            // that unit too: 120 + 30 gives 150.
            TotalCost = MaterialCost + LaborCost;
            Group = group;
            // An empty block name marks a group row. The block constructor overwrites it after
            // this constructor has run.
            BlockName = string.Empty;
        }

        /// <summary>A row of an item of a block definition (listed under the block's number and name).</summary>
        public WeightCostItemRow(string name, string material, double quantity, int units, double weight, bool weightComputed,
            IPoint3d centerOfGravity, bool centerComputed, double materialCost, bool materialCostComputed,
            double laborCost, bool laborCostComputed, int blockNumber, string blockName)
            : this(name, material, quantity, units, weight, weightComputed, centerOfGravity, centerComputed,
                  materialCost, materialCostComputed, laborCost, laborCostComputed, "Block: " + blockName)
        {
            // This runs after the chained constructor, so it replaces the empty block name set
            // there. For block "A" the group is "Block: A".
            BlockNumber = blockNumber;
            BlockName = blockName;
        }

        public string Name { get; private set; }

        public string Material { get; private set; }

        public double Quantity { get; private set; }

        /// <summary>0 each, 1 length, 2 area, 3 volume.</summary>
        public int Rank { get; private set; }

        public string QuantityUnits { get; private set; }

        public double Weight { get; private set; }

        public string WeightUnits { get; private set; }

        public bool WeightComputed { get; private set; }

        public double LCG { get; private set; }

        public double TCG { get; private set; }

        public double VCG { get; private set; }

        public string LengthUnits { get; private set; }

        public bool CenterComputed { get; private set; }

        public double MaterialCost { get; private set; }

        public bool MaterialCostComputed { get; private set; }

        public double LaborCost { get; private set; }

        public bool LaborCostComputed { get; private set; }

        public double TotalCost { get; private set; }

        public string Group { get; private set; }

        public int BlockNumber { get; private set; }

        public string BlockName { get; private set; }
    }
}

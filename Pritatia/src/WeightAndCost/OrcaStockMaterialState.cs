namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The values of a stock material, edited in the stock material forms before they are applied
    /// to the material.
    /// </summary>
    public class OrcaStockMaterialState : IOrcaStockMaterialState
    {
        private int kind;
        private string name;
        private double massConstant;
        private double materialCost;
        private double laborCost;

        /// <summary>
        /// This starts a state with an empty name and zero constant and costs, so any mass or cost
        /// computed from it is 0 until the values are set.
        /// </summary>
        public OrcaStockMaterialState(int kind)
            : this(kind, string.Empty, 0.0, 0.0, 0.0)
        {
        }

        public OrcaStockMaterialState(int kind, string name, double massConstant, double materialCost, double laborCost)
        {
            this.kind = kind;
            // A null name is stored as empty, so the name getters never return null. setName keeps
            // the same rule.
            this.name = name ?? string.Empty;
            this.massConstant = massConstant;
            this.materialCost = materialCost;
            this.laborCost = laborCost;
        }

        /// <summary>
        /// Copies another state.
        /// </summary>
        public OrcaStockMaterialState(IOrcaStockMaterialState other)
            : this(other.GetGeometryKind(), other.Name, other.MassConstant, other.CostPerUnitMass, other.LaborCost)
        {
        }

        public string Name { get { return name; } }

        /// <summary>
        /// ConstantMode, StockMaterialType, GetGeometryKind and getType all return the same kind
        /// under different names.
        /// </summary>
        public int ConstantMode { get { return kind; } }

        public int StockMaterialType { get { return kind; } }

        /// <summary>
        /// The mass constant is what getWeightDensity and setWeightDensity read and write.
        /// CostPerUnitMass is the material cost.
        /// </summary>
        public double MassConstant { get { return massConstant; } }

        public double CostPerUnitMass { get { return materialCost; } }

        public double LaborCost { get { return laborCost; } }

        public int GetGeometryKind() { return kind; }

        public int getType() { return kind; }

        public string getName() { return name; }

        public void setName(string value) { name = value ?? string.Empty; }

        public double getWeightDensity() { return massConstant; }

        public void setWeightDensity(double value) { massConstant = value; }

        public double getMaterialCost() { return materialCost; }

        public void setMaterialCost(double value) { materialCost = value; }

        public double getLaborCost() { return laborCost; }

        public void setLaborCost(double value) { laborCost = value; }
    }
}

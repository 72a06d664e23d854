namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The editable values of a stock material: its kind (0 point, 1 curve, 2 surface, 3 solid),
    /// its name, its mass per unit (each, length, area or volume) and its material and labour cost
    /// per unit mass.
    /// </summary>
    public interface IOrcaStockMaterialState
    {
        string Name { get; }

        /// <summary>Kind of geometry the material applies to: 0 point, 1 curve, 2 surface, 3 solid.</summary>
        int ConstantMode { get; }

        /// <summary>Same as <see cref="ConstantMode"/>.</summary>
        int StockMaterialType { get; }

        /// <summary>Mass per unit of the geometry (each, length, area or volume), kg based.</summary>
        double MassConstant { get; }

        double CostPerUnitMass { get; }

        double LaborCost { get; }

        int GetGeometryKind();

        int getType();

        string getName();

        void setName(string name);

        double getWeightDensity();

        void setWeightDensity(double value);

        double getMaterialCost();

        void setMaterialCost(double value);

        double getLaborCost();

        void setLaborCost(double value);
    }
}

using System;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// A stock material of the library: a named material for points, curves, surfaces or solids
    /// whose mass and costs follow from the size of the geometry it is assigned to.
    /// </summary>
    public interface IOrcaStockMaterial
    {
        Guid Guid { get; }

        string Name { get; }

        StockMaterialDimension Dimension { get; }

        /// <summary>The material's values.</summary>
        IOrcaStockMaterialState State { get; }

        /// <summary>Same as <see cref="State"/>.</summary>
        IOrcaStockMaterialState ConversionFactor { get; }

        int getType();

        /// <summary>Name of the material.</summary>
        string GetName();

        /// <summary>Same as <see cref="Dimension"/>.</summary>
        StockMaterialDimension GetDimension();

        /// <summary>Takes the values of the state, keeping the material's id.</summary>
        void ApplyState(IOrcaStockMaterialState state);

        /// <summary>Same as <see cref="ApplyState"/>.</summary>
        void Modify(IOrcaStockMaterialState state);
    }
}

using System;
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// A stock material of the library. Its mass and costs are given per unit of the geometry it
    /// is assigned to: per item (points), per length (curves), per area (surfaces) or per volume
    /// (solids), all in SI units.
    /// </summary>
    public abstract class OrcaStockMaterial : ReferenceableBase, IOrcaStockMaterial
    {
        private Guid guid;
        private string name;
        private double massConstant;
        private double materialCost;
        private double laborCost;

        protected OrcaStockMaterial()
        {
            guid = Guid.NewGuid();
            name = string.Empty;
        }

        /// <summary>Kind of geometry: 0 point, 1 curve, 2 surface, 3 solid.</summary>
        public abstract int Kind { get; }

        /// <summary>Id of the material in the library.</summary>
        [Browsable(false)]
        public Guid Guid
        {
            get { return guid; }
            internal set { guid = value; }
        }

        public string Name { get { return name; } }

        /// <summary>Mass per unit of the geometry (kg, kg/m, kg/m2 or kg/m3).</summary>
        public double MassConstant { get { return massConstant; } }

        /// <summary>Material cost per unit of the geometry.</summary>
        public double MaterialCost { get { return materialCost; } }

        /// <summary>Labour cost per unit of the geometry.</summary>
        public double LaborCost { get { return laborCost; } }

        public StockMaterialDimension Dimension { get { return new StockMaterialDimension(Kind); } }

        public IOrcaStockMaterialState State
        {
            get { return new OrcaStockMaterialState(Kind, name, massConstant, materialCost, laborCost); }
        }

        public IOrcaStockMaterialState ConversionFactor { get { return State; } }

        public int getType() { return Kind; }

        public string GetName() { return name; }

        public StockMaterialDimension GetDimension() { return Dimension; }

        public void ApplyState(IOrcaStockMaterialState state)
        {
            if (state == null)
                return;
            name = state.Name ?? string.Empty;
            massConstant = state.MassConstant;
            materialCost = state.CostPerUnitMass;
            laborCost = state.LaborCost;
            RaiseNotifyPersistablePropertyChanged(nameof(State));
        }

        public void Modify(IOrcaStockMaterialState state) { ApplyState(state); }

        /// <summary>A new material of the kind (0 point, 1 curve, 2 surface, 3 solid; others point).</summary>
        public static OrcaStockMaterial Create(int kind)
        {
            switch (kind)
            {
                case 1: return new OrcaCurveStockMaterial();
                case 2: return new OrcaSurfaceStockMaterial();
                case 3: return new OrcaSolidStockMaterial();
                default: return new OrcaPointStockMaterial();
            }
        }

        public override string ToString() { return name; }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("materialGuid", guid);
            writer.WriteValue("name", name);
            writer.WriteValue("massConstant", massConstant);
            writer.WriteValue("materialCost", materialCost);
            writer.WriteValue("laborCost", laborCost);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("materialGuid", out guid);
            if (!reader.ReadValue("name", out name) || name == null)
                name = string.Empty;
            reader.ReadValue("massConstant", out massConstant);
            reader.ReadValue("materialCost", out materialCost);
            reader.ReadValue("laborCost", out laborCost);
        }
    }

    /// <summary>A stock material counted per item (point objects).</summary>
    public class OrcaPointStockMaterial : OrcaStockMaterial
    {
        public override int Kind { get { return 0; } }
    }

    /// <summary>A stock material counted per length (curves).</summary>
    public class OrcaCurveStockMaterial : OrcaStockMaterial
    {
        public override int Kind { get { return 1; } }
    }

    /// <summary>A stock material counted per area (surfaces, meshes, polysurfaces).</summary>
    public class OrcaSurfaceStockMaterial : OrcaStockMaterial
    {
        public override int Kind { get { return 2; } }
    }

    /// <summary>A stock material counted per volume (closed solids).</summary>
    public class OrcaSolidStockMaterial : OrcaStockMaterial
    {
        public override int Kind { get { return 3; } }
    }
}

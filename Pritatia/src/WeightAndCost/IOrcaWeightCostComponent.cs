using FenleLio.Framework;
using FenleLio.Geometry;
using Pritatia.Utilities;
using RMA.Rhino;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// A weight and cost item tied to a model object: its mass, centre of mass, material and labour
    /// costs, each either entered or computed from an assigned stock material and the size of the
    /// object. The callers use both plain and short member names; each short name is listed with
    /// the plain member it reads or writes.
    /// </summary>
    public interface IOrcaWeightCostComponent : IOrcaComponent
    {
        /// <summary>The item's moniker as text, kept on the model object.</summary>
        IXmlMoniker GetMoniker();

        /// <summary>Material of a hull-assistant item, or null.</summary>
        IOrcaStockMaterial Material { get; set; }

        bool AutoCalculateValues { get; set; }

        bool AutoCalculateCost { get; set; }

        bool AutoCalculateDensity { get; set; }

        bool AutoCalculateWeight { get; set; }

        /// <summary>True while the item is open in the weight and cost manager.</summary>
        bool InEditingProcess { get; set; }

        /// <summary>True once the item's point location has been checked against its object.</summary>
        bool LocationVerified { get; set; }

        bool IsEnabled();

        void SetEnabled(bool enabled);

        /// <summary>Same as <see cref="IsEnabled"/>.</summary>
        bool GetEnabled();

        /// <summary>The assigned stock material, or null.</summary>
        IOrcaStockMaterial GetStockMaterial();

        void SetStockMaterial(IOrcaStockMaterial material);

        void ClearStockMaterial();

        /// <summary>True when the mass is computed from the stock material.</summary>
        bool IsMassComputed();

        void SetMassComputed(bool computed);

        /// <summary>True when the centre of mass is computed from the object.</summary>
        bool IsCenterOfMassComputed();

        void SetCenterOfMassComputed(bool computed);

        /// <summary>True when the material cost is computed from the stock material.</summary>
        bool IsMaterialCostComputed();

        void SetMaterialCostComputed(bool computed);

        /// <summary>True when the labour cost is computed from the stock material.</summary>
        bool IsLaborCostComputed();

        void SetLaborCostComputed(bool computed);

        double GetMaterialCost();

        void SetMaterialCost(double cost);

        double GetLaborCost();

        void SetLaborCost(double cost);

        bool IsWeightReadOnly();

        bool IsCenterOfMassReadOnly();

        bool IsMaterialCostReadOnly();

        bool IsLaborCostReadOnly();

        /// <summary>Mass, centre of mass and the material and labour cost rates of the item.</summary>
        void GetData(ref double mass, ref IPoint3d massCenter, ref double materialCostRate, ref double laborCostRate, ref double reserved);

        /// <summary>Weight, centre of gravity, cost, labour hours and quantity of the item, for the report.</summary>
        void GetReportData(ref double weight, ref IPoint3d centerOfGravity, ref double cost, ref double laborHours, ref double quantity);

        /// <summary>True when the item is a block instance whose parts are items too.</summary>
        bool IsBlockInstance();

        /// <summary>The items of the parts of a block instance.</summary>
        IOrcaWeightCostComponent[] GetPartItems();

        /// <summary>A copy of the item for another model object (a copied object).</summary>
        IOrcaWeightCostComponent CopyFor(IRhinoObject rhinoObject);
    }
}

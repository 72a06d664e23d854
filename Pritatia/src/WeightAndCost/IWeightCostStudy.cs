using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using RMA.Rhino;

namespace Pritatia.WeightAndCost
{
    /// <summary>
    /// The study holding the weight and cost items of the model, with their totals. The callers
    /// use both plain and short member names; each short name is listed with the plain member it
    /// stands for.
    /// </summary>
    public interface IWeightCostStudy : IStudy
    {
        /// <summary>Adds an item under a name; false when it could not be added.</summary>
        bool AddComponent(string name, IOrcaWeightCostComponent component, bool update);

        /// <summary>Adds an item made by a hull assistant.</summary>
        bool AddModelItem(string name, IOrcaWeightCostComponent component, bool update);

        void RemoveComponent(IOrcaWeightCostComponent component);

        /// <summary>The items with the model objects they belong to (only the enabled ones when enabledOnly).</summary>
        IDictionary<IOrcaWeightCostComponent, IRhinoObject> GetWeightCostComponentsWithItemAssociations(bool enabledOnly);

        /// <summary>The items with their names.</summary>
        IDictionary<IOrcaWeightCostComponent, string> GetComponentNames();

        /// <summary>Renames an item.</summary>
        void RenameComponent(IOrcaWeightCostComponent component, string name);

        /// <summary>
        /// Total weight and centre of gravity of the (enabled) items, with the total material and
        /// labour costs; null when the totals could not be computed, else the centre of gravity.
        /// </summary>
        IPoint3d GetWeightTotalCenterG(bool enabledOnly, ref double totalWeight, ref IPoint3d centerOfGravity, ref double materialCost, ref double laborCost);
    }
}

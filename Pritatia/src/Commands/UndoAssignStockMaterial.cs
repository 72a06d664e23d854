/*
 * Records, per Rhino object id, the weight and cost component before and after a stock material
 * assignment, and reverses that assignment when Rhino undoes the event. Undo checks which of the
 * two components is null. It then re-adds the original component, deletes the assigned one, or
 * copies the original's material, computed flags and manual values back onto the assigned one.
 * Each of these changes is also reported to OrcaManager.Instance.
 */
using System;
using System.Collections.Generic;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.Rhino;
using FenleLio.Framework;

namespace Pritatia.Commands
{
    /// <summary>
    /// Handles undo/redo events for assigning stock material.
    /// </summary>
    public class UndoAssignStockMaterial : MRhinoUndoEventHandler
    {
        #region Data
        /// <summary>
        /// Undo reads index 0 as the original and index 1 as the assigned component, so every array
        /// needs at least two elements.
        /// </summary>
        private Dictionary<Guid, IOrcaWeightCostComponent[]> _undoData; // Maps Rhino objects to a component array (with old cost and assigned)
        #endregion

        #region Contruction
        public UndoAssignStockMaterial()
        {
            this.m_description = "Undo assigning MisaDex stock material.";
            this._undoData = new Dictionary<Guid, IOrcaWeightCostComponent[]>();
        }

        public UndoAssignStockMaterial(IDictionary<Guid, IOrcaWeightCostComponent[]> componentMap)
        {
            this.m_description = "Undo assigning MisaDex stock material.";
            if (componentMap == null)
                throw new ArgumentNullException("Cannot pass in a null component map to custom undo event handler.");
            // The dictionary is copied, but the arrays and components in it are shared with the
            // caller.
            this._undoData = new Dictionary<Guid, IOrcaWeightCostComponent[]>(componentMap);
        }
        #endregion

        /// <summary>
        /// Inherited undo method for restoring the weight and cost components.
        /// </summary>
        public override void Undo(IRhinoCommand command, string action_description, bool bCreatedByRedo, uint undo_event_sn)
        {
            if (this._undoData == null)
                return;
            PritatiaPlugInData pritatiaPlugInData = PritatiaPlugInData.Singleton;
            if (pritatiaPlugInData == null)
                return;

            // When bCreatedByRedo is true, nothing is restored.
            if (bCreatedByRedo)
                return;

            // Entries are handled in dictionary order; an entry with both components null makes
            // Undo return, leaving any later entries unrestored.
            foreach (KeyValuePair<Guid, IOrcaWeightCostComponent[]> keyValuePair in this._undoData)
            {
                // element [0] is the original component, element [1] is the assigned component
                if (keyValuePair.Value[0] != null && keyValuePair.Value[1] == null)
                {
                    // The object is needed only for its name; if it is no longer in the active
                    // document, its original component is not re-added.
                    MRhinoObject rhinoObject = RhUtil.RhinoApp().ActiveDoc().LookupObject(keyValuePair.Key);
                    if (rhinoObject == null)
                        continue;
                    string actionDescription = "Orca Component";
                    if (rhinoObject.Attributes().m_name != string.Empty)
                        actionDescription += " for " + rhinoObject.Attributes().m_name;
                    // For example, an object named Hull gives "Orca Component for Hull", while an
                    // unnamed object gives just "Orca Component".
                    pritatiaPlugInData.WeightCostStudy.AddComponent(actionDescription, keyValuePair.Value[0], true);
                    OrcaManager.Instance.AddInstance((IReferenceable)keyValuePair.Value[0]);
                }
                else if (keyValuePair.Value[0] == null && keyValuePair.Value[1] != null)
                {
                    pritatiaPlugInData.WeightCostStudy.RemoveComponent(keyValuePair.Value[1]);
                    IReferenceable referenceable = (IReferenceable)keyValuePair.Value[1];
                    OrcaManager.Instance.Delete(ref referenceable);
                }
                else if (keyValuePair.Value[0] != null && keyValuePair.Value[1] != null)
                {
                    IOrcaWeightCostComponent originalObject = keyValuePair.Value[0];
                    IOrcaWeightCostComponent newObject = keyValuePair.Value[1];

                    // Restores the material first, then the four computed flags, then the stored
                    // values only for quantities the original did not compute.
                    if (originalObject.GetStockMaterial() != null)
                        newObject.SetStockMaterial(originalObject.GetStockMaterial());
                    else
                        newObject.ClearStockMaterial();

                    newObject.SetMassComputed(originalObject.IsMassComputed());
                    newObject.SetMaterialCostComputed(originalObject.IsMaterialCostComputed());
                    newObject.SetLaborCostComputed(originalObject.IsLaborCostComputed());
                    newObject.SetCenterOfMassComputed(originalObject.IsCenterOfMassComputed());

                    if (!originalObject.IsMaterialCostComputed())
                        newObject.SetMaterialCost(originalObject.GetMaterialCost());
                    if (!originalObject.IsLaborCostComputed())
                        newObject.SetLaborCost(originalObject.GetLaborCost());
                    if (!originalObject.IsMassComputed())
                        ((OrcaWeightCostComponent)newObject).Mass = ((FenleLio.ProductModel.IMass)originalObject).Mass;
                    if (!originalObject.IsCenterOfMassComputed())
                        ((OrcaWeightCostComponent)newObject).CenterOfMass.SetCanonical(((OrcaWeightCostComponent)originalObject).CenterOfMass);

                    // Update is sent once, after all fields of the assigned component have been
                    // reset.
                    OrcaManager.Instance.Update((IReferenceable)newObject);
                }
                else
                    return;
            }
        }
    }
}

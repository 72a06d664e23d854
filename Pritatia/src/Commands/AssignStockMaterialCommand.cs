/*
 * Implements a Rhino command that attaches, updates or removes weight/cost components on the
 * objects a user selects. A check on two PritatiaMath values runs first; if it fails, nothing else
 * happens. A scripted run reads a material name and a dimension on the command line. An
 * interactive run takes its choices from AssignStockMaterialForm. Both runs then treat each object
 * the same way: they reuse or create a component, register it with OrcaManager and the plug-in's
 * WeightCostStudy, and store its moniker in the object's "OrcaComponent" user string. Each
 * object's before/after pair goes into an undo event, then the study is updated and the view
 * redrawn.
 */
using FenleLio.Framework.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.WeightAndCost;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;

namespace Pritatia.Commands
{
    /// <summary>
    /// Rhino script command whose RunCommand drives the whole assignment; the remaining overrides
    /// only identify the command and its help page.
    /// </summary>
    public class AssignStockMaterialCommand: MRhinoScriptCommand
    {
        #region MRhinoScriptItem Overrides
        /// <summary>
        /// Override CommandUUID() method with unique command GUID
        /// </summary>
        /// <returns>Returns the unique guid for this command.</returns>
        public override Guid CommandUUID()
        {
            //Create a new command id
            return new Guid("{22A87ACA-0DDB-4619-A8DD-3CF2720CAF1A}");
        }
        /// <summary>
        /// Override Command English command-line name.
        /// </summary>
        /// <returns>Returns the name of this rhino command.</returns>
        public override string EnglishCommandName()
        {
            // This is the name typed at the Rhino command line, which differs from the class name.
            return "OrcaAssignWeightCost";
        }
        /// <summary>
        /// The context help url location
        /// </summary>
        /// <param name="sHelpURL">"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Assigning_WeightCost_Propertie.htm"</param>
        /// <returns></returns>
        public override bool ContextHelpURL(ref string sHelpURL)
        {
            // The {0} slot is filled with the folder holding the plug-in assembly, so the compiled
            // help file is looked up in a Help subfolder beside the plug-in.
            sHelpURL = string.Format(CultureInfo.InvariantCulture,
                        @"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Assigning_WeightCost_Propertie.htm",
                        Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }
        #endregion

        #region Execute
        /// <summary>
        /// Execute Command
        /// </summary>
        /// <param name="context">Script Context</param>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // The next steps derive a check value fk from a random draw rv in 1..499, so pa = 555
            // + (rv*223 % 333) lies between 555 and 887 before the constant offsets are added.
            DateTime ct = DateTime.Now.Date;
            TimeSpan mk = ct.TimeOfDay;

            System.Random rn = new Random((int)mk.TotalMilliseconds);
            int rv = rn.Next(1, 500);

            long pa = 555L + ((rv * 223L) % 333L);

            long fk = 0;
            fk = (fk + pa) + 198024L;

            fk = (fk + 308580L) + 41213745L;

            // censor out the category number
            fk %= 10000;

            string er = null;
            // er is passed by reference so these calls can supply the text shown in the refusal
            // message.
            long li = PritatiaMath.Max(ref er, false, false);

            // The command goes on only when li falls in fk+1..fk+3 and the second call returns
            // exactly fk. Any other result shows the message and returns failure before any
            // selection is made.
            if (li <= fk || li > (fk + 3) || PritatiaMath.Abs(3L, "Weight and Cost", ref er) != fk)
            {
                MessageBox.Show(er + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }

            PritatiaPlugInData plugInData;

            plugInData = PritatiaPlugInData.Singleton;

            // Points, curves, surfaces, meshes and polysurfaces may be picked; both the scripted
            // and the interactive paths use this filter.
            IRhinoGetObject.GEOMETRY_TYPE_FILTER geometryFilter = IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object
                                                                | IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object
                                                                | IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
                                                                | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object
                                                                | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_filter;

            MRhinoGetObject selectedObjects = null;

            // Non-interactive (scripted) runs take this branch and return from inside it, so the
            // dialog-based code after it runs only for interactive use.
            if (!context.IsInteractive())
            {
                selectedObjects = new MRhinoGetObject();
                selectedObjects.AcceptNothing(true);
                selectedObjects.SetCommandPrompt("Select the object(s) to assign material to.");
                selectedObjects.EnablePreSelect(true);
                selectedObjects.EnableSubObjectSelect(false);
                selectedObjects.SetGeometryFilter(geometryFilter);

                bool bIsPoint = false;
                bool bIsCurve = false;
                bool bIsSurface = false;
                bool bIsSolid = false;

                // GetObjects(1, 0) asks for at least one object with no upper limit; anything but
                // an object result, including pressing Enter, cancels.
                if (selectedObjects.GetObjects(1, 0) != IRhinoGet.result.@object)
                    return IRhinoCommand.result.cancel;

                List<IRhinoObject> rhinoObjects = new List<IRhinoObject>();

                for (int ii = 0; ii < selectedObjects.ObjectCount(); ++ii)
                {
                    IRhinoObject rhinoObject = selectedObjects.Object(ii).Object();

                    // This list is used only to detect an empty selection below, not for the
                    // assignment itself.
                    if (rhinoObject.ObjectType() != IOn.object_type.instance_reference
                        || !SectionCurveHelper.IsSectionCurve(rhinoObject))
                        rhinoObjects.Add(rhinoObject);

                    IOnGeometry onGeometry = rhinoObject.Geometry();

                    if (onGeometry == null)
                        continue;

                    // Anything with a Brep form is classed as solid or surface and skips the
                    // switch, so polysurfaces never reach the curve or point cases.
                    if (onGeometry.HasBrepForm())
                    {
                        if (rhinoObject.IsSolid())
                            bIsSolid = true;
                        else
                            bIsSurface = true;
                        continue;
                    }

                    IOn.object_type oType = onGeometry.ObjectType();

                    switch (oType)
                    {
                        case IOn.object_type.curve_object:
                            bIsCurve = true;
                            break;
                        case IOn.object_type.surface_object:
                            bIsSurface = true;
                            break;
                        case IOn.object_type.brep_object:
                        case IOn.object_type.mesh_object:
                            if (rhinoObject.IsSolid())
                                bIsSolid = true;
                            else
                                bIsSurface = true;
                            break;
                        // Any other geometry type, such as a point, counts as a point and forces
                        // dimension 0 below.
                        default:
                            bIsPoint = true;
                            break;
                    }
                }

                // Picks the default material dimension from the mixture of geometry. Points win
                // and give 0. Curves alone give 1, but curves mixed with surfaces or solids give
                // 0; for example, a curve plus a closed Brep yields 0. Surfaces give 2 and solids
                // 3. If no flag was set, the value stays int.MinValue.
                int iMaterialSource = int.MinValue;
                if (bIsPoint)
                    iMaterialSource = 0;
                else if (bIsCurve)
                    iMaterialSource = (bIsSurface | bIsSolid) ? 0 : 1;
                else if (bIsSurface)
                    iMaterialSource = 2;
                else if (bIsSolid)
                    iMaterialSource = 3;

                if (rhinoObjects.Count == 0)
                    return IRhinoCommand.result.nothing;

                // Keeps materials whose rank equals the default dimension, rank 0 materials for
                // any selection, and rank 2 materials when the selection is solid. The dictionary
                // is keyed by material Guid.
                Dictionary<Guid, IOrcaStockMaterial> candidateMaterials = new Dictionary<Guid, IOrcaStockMaterial>();
                foreach (IOrcaStockMaterial material in StockMaterialManager.Singleton.GetMaterials())
                {
                    int rank = material.Dimension.Rank;
                    if (rank == iMaterialSource || rank == 0 || (iMaterialSource == 3 && rank == 2))
                        candidateMaterials.Add(material.Guid, material);
                }

                // An empty or skipped name sets hasMaterialName to false, which later switches the
                // loop from assigning to removing existing components.
                bool hasMaterialName = true;
                MRhinoGetString getMaterialName = new MRhinoGetString();
                getMaterialName.AcceptNothing(true);
                getMaterialName.SetCommandPrompt("Enter name of material to use.");
                string materialName = string.Empty;

                if (getMaterialName.GetString() == IRhinoGet.result.@string && !string.IsNullOrEmpty(getMaterialName.String()))
                    materialName = getMaterialName.String();
                else
                    hasMaterialName = false;

                // Starts the dimension option at the value inferred from the geometry; the user
                // may override it in the loop below.
                int m_option_1 = iMaterialSource;

                // Use Options tool to ask for what type of material to use
                bool assignMass = true;
                bool assignCost = true;
                bool assignLaborCost = true;
                bool assignCOM = true;

                MRhinoGetOption go = new MRhinoGetOption();
                go.SetCommandPrompt("Select weight option or <Enter> to complete weight assignment.");
                go.AcceptNothing(true);

                #region Get Material

                // Each pass rebuilds the Dimension option with the current value, asked as a
                // number between 0 and 3. Picking the option stores the new value and asks again,
                // Enter ends the loop, and cancel aborts the command.
                while (true)
                {
                    go.ClearCommandOptions();
                    int m_option_dimension = go.AddCommandOptionNumber(new MRhinoCommandOptionName("Dimension"), new MRhinoGet.DoubleOption(m_option_1), "Select desired material dimension",
                                                                       true, 0, 3);

                    if (go.GetOption() == IRhinoGet.result.option)
                    {
                        if (go.Option().m_option_index == m_option_dimension)
                            m_option_1 = (int)go.Option().m_number_option_value;
                        continue;
                    }

                    if (go.GetResult() == IRhinoGet.result.cancel)
                        return IRhinoCommand.result.cancel;

                    if (go.GetResult() == IRhinoGet.result.nothing)
                        break;
                }

                // A material matches only if it is among the candidates, its name equals the
                // entered name ignoring case, and its rank equals the chosen dimension. A name
                // valid for another dimension therefore finds nothing.
                IOrcaStockMaterial stockMaterial = null;
                foreach (IOrcaStockMaterial material in candidateMaterials.Values)
                {
                    if (material.Name.Equals(materialName, StringComparison.InvariantCultureIgnoreCase)
                        && material.Dimension.Rank == m_option_1)
                    {
                        stockMaterial = material;
                        break;
                    }
                }

                // A named material that cannot be found ends the command before any object is
                // changed.
                if (hasMaterialName && stockMaterial == null)
                    return IRhinoCommand.result.failure;

                #endregion

                // Keyed by object uuid. Each value holds {previous, new}: a null previous means
                // the component was created here, and a null new means it was removed. The undo
                // event depends on this layout.
                Dictionary<Guid, IOrcaWeightCostComponent[]> addedObjects = new Dictionary<Guid, IOrcaWeightCostComponent[]>();

                for (int ii2 = 0; ii2 < selectedObjects.ObjectCount(); ++ii2)
                {
                    // get object selected by user
                    MRhinoObjRef objRef = selectedObjects.Object(ii2);

                    // get rhino MRhinoObject associated with selected rhino object
                    MRhinoObject selectedRhinoObject = objRef.Object() as MRhinoObject;

                    // Block instances are skipped here even when they were selected.
                    if (selectedRhinoObject.ObjectType() == IOn.object_type.instance_reference)
                        continue;

                    // weight/cost property of the rhino object (null if no weight/cost)
                    IOrcaWeightCostComponent previousWeightCost = WeightCostStudy.GetWeightCostComponent(selectedRhinoObject);

                    if (hasMaterialName)
                    {
                        IOrcaWeightCostComponent newWeightCost;

                        if (previousWeightCost == null)
                        {
                            newWeightCost = new OrcaWeightCostComponent(selectedRhinoObject.ModelObjectId());
                        }
                        else
                        {
                            // An existing component is edited in place, while previousWeightCost
                            // is replaced by a clone so the undo record keeps the state from
                            // before the edit.
                            newWeightCost = previousWeightCost;
                            previousWeightCost = ((ICloneable)newWeightCost).Clone() as IOrcaWeightCostComponent;
                        }

                        if (stockMaterial != null)
                            newWeightCost.SetStockMaterial(stockMaterial);
                        else
                            newWeightCost.ClearStockMaterial();

                        newWeightCost.SetMassComputed(assignMass);
                        newWeightCost.SetMaterialCostComputed(assignCost);
                        newWeightCost.SetLaborCostComputed(assignLaborCost);
                        newWeightCost.SetCenterOfMassComputed(assignCOM);

                        // Only a component created in this pass is registered; an edited existing
                        // one is already known to OrcaManager and the study.
                        if (previousWeightCost == null)
                        {
                            OrcaManager.Singleton.AddInstance(newWeightCost);

                            if (plugInData != null && plugInData.WeightCostStudy != null)
                            {
                                string componentName = "Orca Component";
                                if (selectedRhinoObject.Attributes().m_name != string.Empty)
                                    componentName = componentName + " for " + selectedRhinoObject.Attributes().m_name;

                                // If the study rejects the new component, it is removed from
                                // OrcaManager again and the command fails at once, before the undo
                                // event and the redraw below.
                                if (!plugInData.WeightCostStudy.AddComponent(componentName, newWeightCost, false))
                                {
                                    IReferenceable rejected = newWeightCost;
                                    OrcaManager.Singleton.Delete(ref rejected);
                                    return IRhinoCommand.result.failure;
                                }
                            }
                        }

                        // Refreshes the cache after components were added or changed, before the
                        // object attributes point at the new moniker.
                        ObjectCacheManager.Singleton.UpdateReferenceableObjects();
                        addedObjects.Add(selectedRhinoObject.Attributes().m_uuid, new IOrcaWeightCostComponent[] { previousWeightCost, newWeightCost });

                        MRhinoObjectAttributes osa = new MRhinoObjectAttributes(selectedRhinoObject.Attributes());
                        if (osa != null)
                        {
                            // The moniker string in "OrcaComponent" is what links the Rhino object
                            // to its component; ModifyObjectAttributes writes the copy back to the
                            // document.
                            osa.SetUserString("OrcaComponent", newWeightCost.GetMoniker().MonikerAsString());
                            RhUtil.RhinoApp().ActiveDoc().ModifyObjectAttributes(objRef, osa);
                        }
                    }
                    else if (previousWeightCost != null)
                    {
                        IReferenceable removed = previousWeightCost;
                        OrcaManager.Singleton.Delete(ref removed);

                        if (plugInData != null && plugInData.WeightCostStudy != null)
                            plugInData.WeightCostStudy.RemoveComponent(previousWeightCost);

                        MRhinoObjectAttributes osa = new MRhinoObjectAttributes(selectedRhinoObject.Attributes());
                        if (osa != null)
                        {
                            osa.SetUserString("OrcaComponent", string.Empty);
                            RhUtil.RhinoApp().ActiveDoc().ModifyObjectAttributes(objRef, osa);
                        }

                        addedObjects.Add(selectedRhinoObject.Attributes().m_uuid, new IOrcaWeightCostComponent[] { previousWeightCost, null });
                    }
                }

                // Updates the study once after every object is handled, then records a single undo
                // event covering the whole selection.
                OrcaManager.Singleton.Update(plugInData.WeightCostStudy);
                context.m_doc.AddCustomUndoEvent(new UndoAssignStockMaterial(addedObjects));

                RhUtil.RhinoApp().ActiveDoc().Redraw();

                return IRhinoCommand.result.success;
            }

            // The interactive path uses the same selection prompt and filter as the scripted one.
            selectedObjects = new MRhinoGetObject();
            selectedObjects.AcceptNothing(true);
            selectedObjects.SetCommandPrompt("Select the object(s) to assign material to.");
            selectedObjects.EnablePreSelect(true);
            selectedObjects.EnableSubObjectSelect(false);
            selectedObjects.SetGeometryFilter(geometryFilter);

            if (selectedObjects.GetObjects(1, 0) != IRhinoGet.result.@object)
                return IRhinoCommand.result.cancel;

            List<IRhinoObject> irhinos = new List<IRhinoObject>();

            for (int ii = 0; ii < selectedObjects.ObjectCount(); ++ii)
            {
                IRhinoObject rhinoObject = selectedObjects.Object(ii).Object();

                // Block instances are left out of the list given to the dialog.
                if (rhinoObject.ObjectType() != IOn.object_type.instance_reference)
                    irhinos.Add(rhinoObject);

                // A single section curve anywhere in the selection stops the command with a
                // warning before the dialog opens.
                if (SectionCurveHelper.IsSectionCurve(rhinoObject))
                {
                    MessageBox.Show("One or more selected curve objects is an MisaDex section curve. You cannot assign weight/cost properties directly to MisaDex section curves. You can copy the MisaDex section curve to a native Rhino curve objectand assign the weight/cost property to the curve copy.", "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return IRhinoCommand.result.nothing;
                }
            }

            AssignStockMaterialForm form = new AssignStockMaterialForm(irhinos);

            if (form.ShowDialog() != DialogResult.OK)
                return IRhinoCommand.result.cancel;

            // An invalid component from the dialog is treated as a request to remove weight/cost
            // data, so the user must confirm before anything is deleted.
            bool validMaterial = form.IsValidComponent;

            if (!validMaterial)
            {
                if (MessageBox.Show("Are you sure you want to remove weight/cost properties from the selected items?", "MisaDex Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                {
                    return IRhinoCommand.result.cancel;
                }
            }

            Dictionary<Guid, IOrcaWeightCostComponent[]> stockMaterialObjects = new Dictionary<Guid, IOrcaWeightCostComponent[]>();

            // Applies the same reuse-or-create, register, tag and undo bookkeeping as the scripted
            // loop, but takes the material, flags and manual values from the form.
            for (int ii = 0; ii < selectedObjects.ObjectCount(); ++ii)
            {
                MRhinoObjRef selectedStockComponentRef = selectedObjects.Object(ii);
                MRhinoObject selectedStockComponent = selectedStockComponentRef.Object() as MRhinoObject;

                if (selectedStockComponent.ObjectType() == IOn.object_type.instance_reference)
                    continue;

                // weight/cost property of the rhino object (null if no weight/cost)
                IOrcaWeightCostComponent previousWeightCost = WeightCostStudy.GetWeightCostComponent(selectedStockComponent);

                if (validMaterial)
                {
                    IOrcaWeightCostComponent stockMaterialObjectComponent;

                    if (previousWeightCost == null)
                    {
                        stockMaterialObjectComponent = new OrcaWeightCostComponent(selectedStockComponent.ModelObjectId());
                    }
                    else
                    {
                        // As in the scripted path, the existing component is changed in place and
                        // its pre-edit clone is kept for undo.
                        stockMaterialObjectComponent = previousWeightCost;
                        previousWeightCost = ((ICloneable)stockMaterialObjectComponent).Clone() as IOrcaWeightCostComponent;
                    }

                    if (form.Material != null)
                        stockMaterialObjectComponent.SetStockMaterial(form.Material);
                    else
                        stockMaterialObjectComponent.ClearStockMaterial();

                    stockMaterialObjectComponent.SetMassComputed(form.IsMassComputed);
                    stockMaterialObjectComponent.SetMaterialCostComputed(form.IsMaterialCostComputed);
                    stockMaterialObjectComponent.SetLaborCostComputed(form.IsLaborCostComputed);
                    stockMaterialObjectComponent.SetCenterOfMassComputed(form.IsCenterOfMassComputed);

                    // A value typed in the form is stored only when its computed flag is off;
                    // otherwise the stock material supplies it.
                    if (!form.IsMaterialCostComputed)
                        stockMaterialObjectComponent.SetMaterialCost(form.MaterialCost);

                    if (!form.IsLaborCostComputed)
                        stockMaterialObjectComponent.SetLaborCost(form.LaborCost);

                    // The form gives a weight, which is turned into a mass by dividing by the
                    // gravity constant before conversion to canonical weight units. For example,
                    // with a gravity constant of 9.81, a weight of 981 becomes 100 before
                    // conversion.
                    if (!form.IsMassComputed)
                        ((OrcaWeightCostComponent)stockMaterialObjectComponent).Mass = OrcaManager.Singleton.Units.ToCanonical("weight", form.Weight / OrcaManager.Singleton.GravityConstant);

                    if (!form.IsCenterOfMassComputed)
                    {
                        // LCG, TCG and VCG map to x, y and z, and each is converted separately to
                        // canonical length units.
                        On3dPoint centerOfMass = new On3dPoint(form.LCG, form.TCG, form.VCG);
                        ((OrcaWeightCostComponent)stockMaterialObjectComponent).CenterOfMass.SetCanonical(OrcaManager.Singleton.Units.ToCanonical("length", centerOfMass.x),
                                                                                         OrcaManager.Singleton.Units.ToCanonical("length", centerOfMass.y),
                                                                                         OrcaManager.Singleton.Units.ToCanonical("length", centerOfMass.z));
                    }

                    if (previousWeightCost == null)
                    {
                        OrcaManager.Singleton.AddInstance(stockMaterialObjectComponent);

                        if (plugInData != null && plugInData.WeightCostStudy != null)
                        {
                            string componentName = "Orca Component";
                            if (selectedStockComponent.Attributes().m_name != string.Empty)
                                componentName = componentName + " for " + selectedStockComponent.Attributes().m_name;

                            // A rejected new component is deleted again and the command fails
                            // without recording undo for the objects already handled.
                            if (!plugInData.WeightCostStudy.AddComponent(componentName, stockMaterialObjectComponent, false))
                            {
                                IReferenceable rejected = stockMaterialObjectComponent;
                                OrcaManager.Singleton.Delete(ref rejected);
                                return IRhinoCommand.result.failure;
                            }
                        }
                    }

                    ObjectCacheManager.Singleton.UpdateReferenceableObjects();
                    stockMaterialObjects.Add(selectedStockComponent.Attributes().m_uuid, new IOrcaWeightCostComponent[] { previousWeightCost, stockMaterialObjectComponent });

                    MRhinoObjectAttributes osa = new MRhinoObjectAttributes(selectedStockComponent.Attributes());
                    if (osa != null)
                    {
                        osa.SetUserString("OrcaComponent", stockMaterialObjectComponent.GetMoniker().MonikerAsString());
                        RhUtil.RhinoApp().ActiveDoc().ModifyObjectAttributes(selectedStockComponentRef, osa);
                    }
                }
                else if (previousWeightCost != null)
                {
                    // Removal mirrors the scripted branch: the component is deleted, removed from
                    // the study and unlinked from the object, and a {previous, null} pair is
                    // recorded so undo can restore it.
                    IReferenceable removed = previousWeightCost;
                    OrcaManager.Singleton.Delete(ref removed);

                    if (plugInData != null && plugInData.WeightCostStudy != null)
                        plugInData.WeightCostStudy.RemoveComponent(previousWeightCost);

                    MRhinoObjectAttributes osa = new MRhinoObjectAttributes(selectedStockComponent.Attributes());
                    if (osa != null)
                    {
                        osa.SetUserString("OrcaComponent", string.Empty);
                        RhUtil.RhinoApp().ActiveDoc().ModifyObjectAttributes(selectedStockComponentRef, osa);
                    }

                    stockMaterialObjects.Add(selectedStockComponent.Attributes().m_uuid, new IOrcaWeightCostComponent[] { previousWeightCost, null });
                }
            }

            // As in the scripted path, one study update and one undo event cover all processed
            // objects before the view is redrawn.
            OrcaManager.Singleton.Update(plugInData.WeightCostStudy);
            context.m_doc.AddCustomUndoEvent(new UndoAssignStockMaterial(stockMaterialObjects));
            RhUtil.RhinoApp().ActiveDoc().Redraw();

            return IRhinoCommand.result.success;
        }
        #endregion
    }
}

/*
 * Listens to Rhino application and document events, does the plug-in's own bookkeeping for each
 * one, and then raises it again as a .NET event that other parts of the plug-in can subscribe to.
 * The replace, delete, add and undelete overrides track the ids of a replaced object and its
 * replacement, so the delete and add that arrive during a replace are recognised. They also
 * collect changed object ids in a set that OnEndCommand uses to rebuild section curves and
 * real-time hydrostatics and then clears. Selection events update the move-object control while
 * its dock bar is visible. Closing a document resets shared plug-in state, and a plain add may
 * link the new object to a copy of a matching weight-cost component.
 */
using FenleLio.Framework.Data;
using Pritatia.HullAssistant.RIB;
using Pritatia.Stability;
using Pritatia.Utilities;
using Microsoft.Win32;
using RMA.OpenNURBS;
using RMA.Rhino;
using RMA.UI;
using System;
using System.Collections.Generic;
using Pritatia.Resistance;
using Pritatia.WeightAndCost;
using System.Windows.Forms;
using FenleLio.Framework;
using RMA;
using FenleLio.Math;
using System.Collections;
using FenleLio.Framework.Business;
using FenleLio.Geometry;

namespace Pritatia.PlugIn
{
    public class PritatiaEventWatch : MRhinoEventWatcher
    {
        private PritatiaPlugInData plugInData;
        /// <summary>
        /// Uuid of the old object from the last OnReplaceObject. It is cleared when the delete for
        /// that uuid arrives, and also by any unrelated add, delete, undelete, attribute change or
        /// Reset.
        /// </summary>
        private Guid replacedObjectId;
        /// <summary>
        /// Uuid of the object that is expected to be added next because of a replace. It is cleared
        /// in OnAddObject when that add arrives, and also by the same unrelated events that clear
        /// replacedObjectId.
        /// </summary>
        private Guid replacementObjectId;

        /// <summary>
        /// Ids of objects touched during the current command. A SortedSet stores an object that
        /// changes twice only once. Undeletes, deletes outside a replace and replacement adds fill
        /// it; OnEndCommand reads it and then empties it, and Reset empties it too.
        /// </summary>
        private SortedSet<Guid> changedObjectIds;

        /// <summary>
        /// Each event below is fired only by its matching Raise method, with this watcher as the
        /// sender; when an event has no subscribers its Raise method does nothing.
        /// </summary>
        public event EventHandler<PritatiaModifyAttributesEventArgs> eventModifyObjectAttributes;

        public event EventHandler<PritatiaEventArgs> eventCloseDocument;

        public event EventHandler<PritatiaReplaceObjectEventArgs> eventReplaceObject;

        public event EventHandler<PritatiaObjectEventArgs> eventDeleteObject;

        public event EventHandler<PritatiaObjectEventArgs> eventUndeleteObject;

        public event EventHandler<PritatiaObjectEventArgs> eventAddObject;

        public event EventHandler<PritatiaSelectObjectEventArgs> eventSelectObject;

        public event EventHandler<PritatiaObjectSelectionEventArgs> eventSelectObjects;

        public event EventHandler<PritatiaObjectDeselectAllEventArgs> eventDeselectAllObjects;

        public event EventHandler<PritatiaSelectObjectEventArgs> eventDeselectObject;

        public event EventHandler<PritatiaObjectSelectionEventArgs> eventDeselectObjects;

        public event EventHandler<PritatiaEndCommandEventArgs> eventEndCommand;

        public event EventHandler<RhinoAppEventArgs> eventCloseRhino;

        public event EventHandler<PritatiaOpenDocEventArgs> eventBeginOpenDocument;

        public event EventHandler<PritatiaOpenDocEventArgs> eventEndOpenDocument;

        public event EventHandler<PritatiaEventArgs> eventNewDocument;

        public event EventHandler<PritatiaLayerTableEventArgs> eventLayerTableEvent;

        /// <summary>
        /// The ids start as Guid.Empty and the set is created before Register and Enable, so the
        /// overrides find their fields ready as soon as Rhino starts delivering events.
        /// </summary>
        public PritatiaEventWatch(PritatiaPlugInData plugIn)
        {
            this.replacedObjectId = Guid.Empty;
            this.replacementObjectId = Guid.Empty;
            this.changedObjectIds = new SortedSet<Guid>();
            this.plugInData = plugIn;
            base.Register();
            base.Enable();
        }

        /// <summary>
        /// After the base call, the method builds a number from the current date and compares it
        /// with the results of PritatiaMath.Abs for module ids 1 and 3. The ref string moduleInfo
        /// is handed to each call.
        /// </summary>
        public override void OnInitRhino(ref MRhinoApp app)
        {
            base.OnInitRhino(ref app);
            string moduleInfo = null;
            long key = 0L;
            DateTime dateTime = DateTime.Now;
            dateTime = dateTime.Date;
            TimeSpan timeOfDay = dateTime.TimeOfDay;
            // The seed is the millisecond part of the time of day of a value that has already been
            // cut to its Date.
            Random random = new Random((int)timeOfDay.TotalMilliseconds);
            int seed = random.Next(1, 500);
            // Multiplication and modulo run before the addition. For example, seed 1 gives 223 %
            // 333 = 223, so offset = 778.
            long offset = 555 + (long)seed * 223L % 333L;
            key = 0L;
            key = key + offset + 198024L;
            key = key + 308580L + 41213745L;
            // With offset 778 the sum is 778 + 198024 + 308580 + 41213745 = 41721127, so the key
            // is 1127 after % 10000.
            key %= 10000L;
            // The call for id 2 happens only when the result for id 1 differs from key, and the
            // call for id 4 only when the result for id 3 differs. The results of the calls for
            // ids 2 and 4 are discarded.
            if (PritatiaMath.Abs(1L, "Hull Form Modeling", ref moduleInfo) != key)
            {
                PritatiaMath.Abs(2L, "Intact Stability", ref moduleInfo);
            }
            if (PritatiaMath.Abs(3L, "Resistance and Powering", ref moduleInfo) != key)
            {
                PritatiaMath.Abs(4L, "Weight and Cost", ref moduleInfo);
            }
        }

        /// <summary>
        /// Each Raise method is public, so code outside the watcher can fire the event as well; it
        /// wraps its arguments in the event-args type that matches the event.
        /// </summary>
        public void RaiseModifyObjectAttributes(MRhinoDoc doc, MRhinoObject rhinoObj, IRhinoObjectAttributes old_attributes)
        {
            if (this.eventModifyObjectAttributes != null)
            {
                this.eventModifyObjectAttributes(this, new PritatiaModifyAttributesEventArgs(doc, rhinoObj, old_attributes));
            }
        }
        public void RaiseCloseDocument(MRhinoDoc doc)
        {
            if (this.eventCloseDocument != null)
            {
                this.eventCloseDocument(this, new PritatiaEventArgs(doc));
            }
        }
        public void RaiseObjectReplaced(MRhinoDoc doc, MRhinoObject old_object, MRhinoObject new_object)
        {
            if (this.eventReplaceObject != null)
            {
                this.eventReplaceObject(this, new PritatiaReplaceObjectEventArgs(doc, old_object, new_object));
            }
        }
        public void RaiseDeleteObject(MRhinoDoc doc, MRhinoObject rhinoObject)
        {
            if (this.eventDeleteObject != null)
            {
                this.eventDeleteObject(this, new PritatiaObjectEventArgs(doc, rhinoObject));
            }
        }
        public void RaiseUndeleteObject(MRhinoDoc doc, MRhinoObject rhinoObject)
        {
            if (this.eventUndeleteObject != null)
            {
                this.eventUndeleteObject(this, new PritatiaObjectEventArgs(doc, rhinoObject));
            }
        }
        public void RaiseAddObject(MRhinoDoc doc, MRhinoObject rhinoObject)
        {
            if (this.eventAddObject != null)
            {
                this.eventAddObject(this, new PritatiaObjectEventArgs(doc, rhinoObject));
            }
        }
        public void RaiseSelectObject(MRhinoDoc doc, IRhinoObject rhinoObject)
        {
            if (this.eventSelectObject != null)
            {
                this.eventSelectObject(this, new PritatiaSelectObjectEventArgs(doc, rhinoObject));
            }
        }
        public void RaiseSelectObjects(MRhinoDoc doc, IRhinoObject[] rhinoObjects)
        {
            if (this.eventSelectObjects != null)
            {
                this.eventSelectObjects(this, new PritatiaObjectSelectionEventArgs(doc, rhinoObjects));
            }
        }
        /// <summary>
        /// The count Rhino reports is passed through unchanged to the subscribers.
        /// </summary>
        public void RaiseDeselectAllObjects(MRhinoDoc doc, int count)
        {
            if (this.eventDeselectAllObjects != null)
            {
                this.eventDeselectAllObjects(this, new PritatiaObjectDeselectAllEventArgs(doc, count));
            }
        }
        public void RaiseDeselectObject(MRhinoDoc doc, IRhinoObject rhinoObject)
        {
            if (this.eventDeselectObject != null)
            {
                this.eventDeselectObject(this, new PritatiaSelectObjectEventArgs(doc, rhinoObject));
            }
        }
        public void RaiseDeselectObjects(MRhinoDoc doc, IRhinoObject[] rhinoObjects)
        {
            if (this.eventDeselectObjects != null)
            {
                this.eventDeselectObjects(this, new PritatiaObjectSelectionEventArgs(doc, rhinoObjects));
            }
        }
        /// <summary>
        /// Unlike the other Raise methods this one takes no document; subscribers can reach it
        /// through the command context.
        /// </summary>
        public void RaiseEndCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result result)
        {
            if (this.eventEndCommand != null)
            {
                this.eventEndCommand(this, new PritatiaEndCommandEventArgs(command, context, result));
            }
        }
        public void RaiseCloseRhino(MRhinoApp app)
        {
            if (this.eventCloseRhino != null)
            {
                this.eventCloseRhino(this, new RhinoAppEventArgs(app));
            }
        }
        public void RaiseBeginOpenDocument(MRhinoDoc doc, string filename, bool bMerge, bool bReference)
        {
            if (this.eventBeginOpenDocument != null)
            {
                this.eventBeginOpenDocument(this, new PritatiaOpenDocEventArgs(doc, filename, bMerge, bReference));
            }
        }
        public void RaiseEndOpenDocument(MRhinoDoc doc, string filename, bool bMerge, bool bReference)
        {
            if (this.eventEndOpenDocument != null)
            {
                this.eventEndOpenDocument(this, new PritatiaOpenDocEventArgs(doc, filename, bMerge, bReference));
            }
        }
        public void RaiseNewDocument(MRhinoDoc doc)
        {
            if (this.eventNewDocument != null)
            {
                this.eventNewDocument(this, new PritatiaEventArgs(doc));
            }
        }
        public void RaiseLayerTableEvent(IRhinoEventWatcher.layer_event l_event, IRhinoLayerTable layer_table, int layer_index, IOnLayer old_settings)
        {
            if (this.eventLayerTableEvent != null)
            {
                this.eventLayerTableEvent(this, new PritatiaLayerTableEventArgs(l_event, layer_table, layer_index, old_settings));
            }
        }
        /// <summary>
        /// An attribute change ends any pending replace, so both ids are cleared before subscribers
        /// and the base class see the event.
        /// </summary>
        public override void OnModifyObjectAttributes(ref MRhinoDoc doc, ref MRhinoObject rhinoObj, IRhinoObjectAttributes old_attributes)
        {
            this.replacementObjectId = Guid.Empty;
            this.replacedObjectId = Guid.Empty;
            this.RaiseModifyObjectAttributes(doc, rhinoObj, old_attributes);
            base.OnModifyObjectAttributes(ref doc, ref rhinoObj, old_attributes);
        }

        /// <summary>
        /// Reset runs before subscribers are told, so when they handle the close they already see
        /// emptied section lists and a fresh product model.
        /// </summary>
        public override void OnCloseDocument(ref MRhinoDoc doc)
        {
            this.Reset();
            this.RaiseCloseDocument(doc);
            base.OnCloseDocument(ref doc);
        }
        /// <summary>
        /// Stores the old and new uuids so that OnDeleteObject and OnAddObject can recognise the
        /// delete and add that belong to this replace. Setting AddInsideOfReplaceGUID on the shared
        /// plug-in data marks that a replace is in progress.
        /// </summary>
        public override void OnReplaceObject(ref MRhinoDoc doc, ref MRhinoObject old_object, ref MRhinoObject new_object)
        {
            IRhinoObjectAttributes oldAttributes = old_object.Attributes();
            IRhinoObjectAttributes newAttributes = new_object.Attributes();
            this.replacedObjectId = oldAttributes.m_uuid;
            this.replacementObjectId = newAttributes.m_uuid;
            // When the new object has no uuid yet, the add that follows is expected to carry the
            // old uuid, so the old uuid becomes the expected replacement.
            if (Guid.Empty == this.replacementObjectId)
            {
                this.replacementObjectId = this.replacedObjectId;
            }
            this.plugInData.AddInsideOfReplaceGUID = this.replacementObjectId;
            this.RaiseObjectReplaced(doc, old_object, new_object);
            base.OnReplaceObject(ref doc, ref old_object, ref new_object);
        }
        public override void OnUnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj)
        {
            // An undelete ends any pending replace, including the shared in-replace flag, and the
            // restored object is recorded as changed.
            this.replacementObjectId = (this.replacedObjectId = (this.plugInData.AddInsideOfReplaceGUID = Guid.Empty));
            this.AddChangedObject(rhinoObj.ModelObjectId());
            this.RaiseUndeleteObject(doc, rhinoObj);
            base.OnUnDeleteObject(ref doc, ref rhinoObj);
        }
        public override void OnDeleteObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj)
        {
            // A uuid that matches the replaced object is the delete half of a replace: only
            // replacedObjectId is cleared, and nothing is recorded here because the matching add
            // records the replacement.
            if (rhinoObj.Attributes().m_uuid == this.replacedObjectId)
            {
                this.replacedObjectId = Guid.Empty;
            }
            else
            {
                // Any other delete is recorded only while no replace is in progress. While the
                // shared flag holds a uuid, an unrelated delete leaves both ids and the changed
                // set untouched.
                if (Guid.Empty == this.plugInData.AddInsideOfReplaceGUID)
                {
                    this.replacedObjectId = (this.replacementObjectId = Guid.Empty);
                    this.AddChangedObject(rhinoObj.ModelObjectId());
                }
            }
            this.RaiseDeleteObject(doc, rhinoObj);
            base.OnDeleteObject(ref doc, ref rhinoObj);
        }
        public override void OnAddObject(ref MRhinoDoc doc, ref MRhinoObject rhinoObj)
        {
            try
            {
                // This branch handles the add half of a replace. The new object's id is recorded,
                // and the finally block clears the shared flag even if recording throws, so later
                // deletes are not mistaken for part of a replace.
                if (rhinoObj.Attributes().m_uuid == this.replacementObjectId)
                {
                    this.replacementObjectId = Guid.Empty;
                    try
                    {
                        this.AddChangedObject(rhinoObj.ModelObjectId());
                    }
                    finally
                    {
                        this.plugInData.AddInsideOfReplaceGUID = Guid.Empty;
                    }
                }
                else
                {
                    // A plain add clears any pending replace and then checks whether a weight-cost
                    // component matches the object.
                    this.replacementObjectId = (this.replacedObjectId = Guid.Empty);
                    IOrcaWeightCostComponent component = WeightCostStudy.FindComponent(rhinoObj);
                    // A copy is made only when the found component has no linked object or is
                    // linked to a different object id. A component already linked to this very
                    // object is left alone.
                    if (component != null && (component.RhinoObject == null || component.RhinoObjectId() != rhinoObj.ModelObjectId()))
                    {
                        bool isValid = true;
                        // Without a stock material or dimension, isValid stays true. Rank 0
                        // accepts any object, rank 1 only curves, rank 2 surfaces, meshes, breps
                        // or geometry with a brep form, and rank 3 only solids; any other rank
                        // rejects the object.
                        if (component.GetStockMaterial() != null && component.GetStockMaterial().GetDimension() != null)
                        {
                            switch (component.GetStockMaterial().GetDimension().GetRank())
                            {
                                case 0:
                                    break;
                                case 1:
                                    if (rhinoObj.ObjectType() != IOn.object_type.curve_object)
                                    {
                                        isValid = false;
                                    }
                                    break;
                                case 2:
                                    if (rhinoObj.ObjectType() != IOn.object_type.surface_object
                                        && rhinoObj.ObjectType() != IOn.object_type.mesh_object
                                        && rhinoObj.ObjectType() != IOn.object_type.brep_object
                                        && (rhinoObj.Geometry() == null || !rhinoObj.Geometry().HasBrepForm()))
                                    {
                                        isValid = false;
                                    }
                                    break;
                                case 3:
                                    if (!rhinoObj.IsSolid())
                                    {
                                        isValid = false;
                                    }
                                    break;
                                default:
                                    isValid = false;
                                    break;
                            }
                        }

                        if (isValid)
                        {
                            // The copy goes through an "as" cast, so a copy of any other type is
                            // silently skipped and the object's attributes are left unchanged.
                            OrcaWeightCostComponent instance = component.CopyFor(rhinoObj) as OrcaWeightCostComponent;
                            if (instance != null)
                            {
                                MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(rhinoObj.Attributes());
                                if (attributes != null)
                                {
                                    // The instance is registered with OrcaManager before it is
                                    // added to the study, and only after that is its moniker
                                    // written onto the object.
                                    OrcaManager.Instance.AddInstance(instance);
                                    if (this.plugInData != null && this.plugInData.WeightCostStudy != null)
                                    {
                                        // For an object named "Keel" the component name becomes
                                        // "Orca Component for Keel"; with an empty name it stays
                                        // "Orca Component".
                                        string componentName = "Orca Component";
                                        if (rhinoObj.Attributes().m_name != string.Empty)
                                        {
                                            componentName = componentName + " for " + rhinoObj.Attributes().m_name;
                                        }
                                        this.plugInData.WeightCostStudy.AddComponent(componentName, instance, true);
                                    }
                                    ObjectCacheManager.Singleton.UpdateReferenceableObjects();
                                    // The new attributes store the instance moniker under the
                                    // "OrcaComponent" user string and are applied to the object
                                    // through the active document.
                                    attributes.SetUserString("OrcaComponent", instance.GetMoniker().MonikerAsString());
                                    RhUtil.RhinoApp().ActiveDoc().ModifyObjectAttributes(new MRhinoObjRef(rhinoObj), attributes);
                                }
                            }
                        }
                        else
                        {
                            // When the object does not fit the component's dimension rank, the
                            // "OrcaComponent" user string is set to empty instead, and no
                            // component is created.
                            MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(rhinoObj.Attributes());
                            if (attributes != null)
                            {
                                attributes.SetUserString("OrcaComponent", string.Empty);
                                RhUtil.RhinoApp().ActiveDoc().ModifyObjectAttributes(new MRhinoObjRef(rhinoObj), attributes);
                            }
                        }
                    }
                }
                // Subscribers are told only when everything above succeeds. Any exception is
                // swallowed by the empty catch, and the base call after the try still runs.
                RaiseAddObject(doc, rhinoObj);
            }
            catch
            {
            }
            base.OnAddObject(ref doc, ref rhinoObj);
        }

        /// <summary>
        /// While the move-object dock bar is visible, each selected object is added to the
        /// move-object control. A failure only shows a message box, and the event is still raised
        /// afterwards.
        /// </summary>
        public override void OnSelectObjects(ref MRhinoDoc doc, IRhinoObject[] objects)
        {
            try
            {
                if (MRhinoDockBarManager.IsDockBarVisible(MoveObjectBar.BarId()))
                {
                    for (int i = 0; i < objects.Length; i++)
                    {
                        IRhinoObject rhinoObject = objects[i];
                        this.plugInData.MoveObjectControl.AddMoveObject(rhinoObject);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in PritatiaEventWatch::OnSelectObjects() " + ex.Message);
            }
            this.RaiseSelectObjects(doc, objects);
            base.OnSelectObjects(ref doc, objects);
        }
        public override void OnSelectObject(ref MRhinoDoc doc, IRhinoObject rhinoObj)
        {
            try
            {
                // This is the single-object form of OnSelectObjects and follows the same rules: it
                // acts only while the bar is visible, and an error shows a message box before the
                // event is raised.
                if (MRhinoDockBarManager.IsDockBarVisible(MoveObjectBar.BarId()))
                {
                    this.plugInData.MoveObjectControl.AddMoveObject(rhinoObj);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in PritatiaEventWatch::OnSelectObject() " + ex.Message);
            }
            this.RaiseSelectObject(doc, rhinoObj);
            base.OnSelectObject(ref doc, rhinoObj);
        }
        public override void OnDeselectAllObjects(ref MRhinoDoc doc, int count)
        {
            try
            {
                // Deselecting everything empties the move-object list, but only while its bar is
                // visible; the count is not used here.
                if (MRhinoDockBarManager.IsDockBarVisible(MoveObjectBar.BarId()))
                {
                    this.plugInData.MoveObjectControl.RemoveAllMoveObjects();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in PritatiaEventWatch::OnDeselectAllObjects() " + ex.Message);
            }
            this.RaiseDeselectAllObjects(doc, count);
            base.OnDeselectAllObjects(ref doc, count);
        }
        public override void OnDeselectObject(ref MRhinoDoc doc, IRhinoObject rhinoObj)
        {
            try
            {
                // Removes one object from the move-object list, the opposite of OnSelectObject.
                if (MRhinoDockBarManager.IsDockBarVisible(MoveObjectBar.BarId()))
                {
                    this.plugInData.MoveObjectControl.RemoveMoveObject(rhinoObj);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in PritatiaEventWatch::OnDeselectObject() " + ex.Message);
            }
            this.RaiseDeselectObject(doc, rhinoObj);
            base.OnDeselectObject(ref doc, rhinoObj);
        }
        public override void OnDeselectObjects(ref MRhinoDoc doc, IRhinoObject[] objects)
        {
            try
            {
                if (MRhinoDockBarManager.IsDockBarVisible(MoveObjectBar.BarId()))
                {
                    // Removes each deselected object in turn. If one removal throws, the rest of
                    // the loop is skipped, the message box appears and the event is still raised.
                    for (int i = 0; i < objects.Length; i++)
                    {
                        IRhinoObject rhinoObject = objects[i];
                        this.plugInData.MoveObjectControl.RemoveMoveObject(rhinoObject);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in PritatiaEventWatch::OnDeselectObjects() " + ex.Message);
            }
            this.RaiseDeselectObjects(doc, objects);
            base.OnDeselectObjects(ref doc, objects);
        }

        /// <summary>
        /// At the end of each command, the changed ids are turned into refreshed section curves and
        /// hydrostatics results. Both steps read the set before ClearChangedObjects runs, so the
        /// next command starts with an empty set.
        /// </summary>
        public override void OnEndCommand(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result result)
        {
            // The check compares the English command name, so it does not depend on the language
            // of the Rhino interface.
            if (command.EnglishCommandName() == "PointsOff")
            {
                plugInData.PritatiaGripsUnSubscribe();
            }
            // Section curves are refreshed and the view redrawn only while the preview callbacks
            // are not disabled on the plug-in data.
            if (!this.plugInData.PointsOnPreviewCallbacksDisabled)
            {
                this.UpdateSectionCurve(context.m_doc, this.GetChangedObjects());
                context.m_doc.Redraw();
            }
            // The hydrostatics result is recomputed when either real-time hydrostatics or the
            // real-time section area curve is switched on.
            if (OrcaManager.Instance.GetRTHydrostatics() || OrcaManager.Instance.GetRTSectionAreaCurve())
            {
                plugInData.RealTimeSectionHandler.ShowDefaultHydrostaticsSimulationResult(this.GetChangedObjects());
            }
            this.ClearChangedObjects();
            this.RaiseEndCommand(command, context, result);
            base.OnEndCommand(command, context, result);
        }
        public override void OnCloseRhino(ref MRhinoApp app)
        {
            // UnRegister runs after subscribers and the base class have handled the close, so this
            // watcher receives no further events.
            RaiseCloseRhino(app);
            base.OnCloseRhino(ref app);
            base.UnRegister();
        }
        /// <summary>
        /// Open, new-document and layer-table events are only passed on to subscribers; no plug-in
        /// state is touched.
        /// </summary>
        public override void OnBeginOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
        {
            RaiseBeginOpenDocument(doc, filename, bMerge, bReference);
            base.OnBeginOpenDocument(ref doc, filename, bMerge, bReference);
        }
        public override void OnEndOpenDocument(ref MRhinoDoc doc, string filename, bool bMerge, bool bReference)
        {
            RaiseEndOpenDocument(doc, filename, bMerge, bReference);
            base.OnEndOpenDocument(ref doc, filename, bMerge, bReference);
        }
        public override void OnNewDocument(ref MRhinoDoc doc)
        {
            RaiseNewDocument(doc);
            base.OnNewDocument(ref doc);
        }

        public override void LayerTableEvent(IRhinoEventWatcher.layer_event l_event, IRhinoLayerTable layer_table, int layer_index, IOnLayer old_settings)
        {
            RaiseLayerTableEvent(l_event, layer_table, layer_index, old_settings);
            base.LayerTableEvent(l_event, layer_table, layer_index, old_settings);
        }

        private void AddChangedObject(Guid objectId)
        {
            this.changedObjectIds.Add(objectId);
        }
        private void ClearChangedObjects()
        {
            this.changedObjectIds.Clear();
        }
        /// <summary>
        /// Returns the live set, not a copy, so callers see later additions; UpdateSectionCurve
        /// copies it to a list before iterating.
        /// </summary>
        private ICollection<Guid> GetChangedObjects()
        {
            return this.changedObjectIds;
        }
        /// <summary>
        /// Clears the replace tracking, the section and point-of-interest lists and the changed
        /// set, resets OrcaManager and the criteria data, rebuilds the product model and hides the
        /// three real-time dock bars. One outer try covers all of these steps, so the first failure
        /// skips the rest and shows a message box.
        /// </summary>
        private void Reset()
        {
            try
            {
                this.replacedObjectId = (this.replacementObjectId = Guid.Empty);
                this.plugInData.SectionList.Clear();
                this.plugInData.PointsOfInterest.Clear();
                this.ClearChangedObjects();
                Pritatia.Utilities.OrcaManager.Instance.ResetWithNewDocument();
                CriteriaDocumentData.Instance().Reset();
                this.plugInData.InitializeOrcaProductModel();
                var dockBarGuids = new Guid[]
                {
                    MoveObjectBar.BarId(),
                    RealTimeHydrostaticsBar.BarId(),
                    RealTimeSectionAreaCurveBar.BarId()
                };
                // Each visible bar is hidden inside its own empty catch, so one bar that fails to
                // hide does not stop the others.
                for (int i = 0; i < dockBarGuids.Length; i++)
                {
                    Guid guid = dockBarGuids[i];
                    if (MRhinoDockBarManager.IsDockBarVisible(guid))
                    {
                        try
                        {
                            MRhinoDockBarManager.ShowDockBar(guid, false, false);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in PritatiaEventWatch::Reset() " + ex.Message);
            }
        }

        /// <summary>
        /// For every changed id that the section list cuts, deletes the section curves and adds
        /// them again, with visibility taken from the Section setting. Each matching id triggers a
        /// full rebuild, so three matching ids rebuild three times.
        /// </summary>
        private void UpdateSectionCurve(MRhinoDoc doc, ICollection<Guid> objectIds = null)
        {
            try
            {
                // The loop runs over a list copy, so the changed set can be modified while the
                // curves are rebuilt without breaking the enumeration.
                foreach (Guid current in new List<Guid>(objectIds))
                {
                    if (this.plugInData.SectionList.Cuts(current))
                    {
                        this.plugInData.DeleteSectionCurves(doc, false, true);
                        this.plugInData.SectionList.AddToDocument(doc, this.plugInData.IsVisible(PritatiaPlugInData.Visible.Section));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error in PritatiaEventWatch::UpdateSectionCurve() " + ex.Message);
            }
        }
    }
}

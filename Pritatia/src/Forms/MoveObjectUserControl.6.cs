using System.Collections.Generic;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Geometry;

namespace Pritatia.Forms {
    public partial class MoveObjectUserControl {

        /// <summary>
        /// Ends a move in one undo record: transform selected objects, put back edited surface
        /// objects, and rebuild section curves only if a sectioned solid moved.
        /// </summary>
        private void ApplyMove() {
            this.timer_0.Stop();
            this.class14_0.Disable();
            this.bc_0.Disable();
            this.method_26(true);
            RMA.Rhino.MRhinoDoc mrhinoDoc = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc();
            RMA.Rhino.MRhinoObjectIterator mrhinoObjectIterator = new RMA.Rhino.MRhinoObjectIterator(mrhinoDoc, RMA.Rhino.IRhinoObjectIterator.object_state.normal_objects, RMA.Rhino.IRhinoObjectIterator.object_category.active_objects);
            mrhinoObjectIterator.EnableSelectedFilter(true);
            // Preview point callbacks stay off while objects change; the finally block turns them
            // back on even if a step throws.
            this.pritatiaPlugInData_0.PointsOnPreviewCallbacksDisabled = true;
            mrhinoDoc.BeginUndoRecord(string.Empty);
            bool flag = false;
            try {
                if (this.icollection_0 != null) {
                    IEnumerator<RMA.Rhino.MRhinoObject> enumerator = this.icollection_0.GetEnumerator();
                    try {
                        while (enumerator.MoveNext()) {
                            RMA.Rhino.MRhinoObject mrhinoObject = enumerator.Current;
                            // Objects that cf.a accepts are skipped and never set the section
                            // rebuild flag.
                            if (cf.a(mrhinoObject)) {
                                continue;
                            }
                            if (mrhinoObject.IsKindOf(RMA.Rhino.MRhinoBrepObject.m_CRhinoBrepObject_class_id) && this.pritatiaPlugInData_0.SectionList.Cuts(mrhinoObject.ModelObjectId())) {
                                flag = true;
                            }
                        }
                    } finally {
                        if (enumerator != null) {
                            enumerator.Dispose();
                        }
                    }
                    // The iterator has the selected-only filter, so only selected normal, active
                    // objects get the move transform.
                    mrhinoDoc.TransformObjects(ref mrhinoObjectIterator, this.onXform_0);
                }

                if (this.list_2 != null) {
                    foreach (Class12 item in this.list_2) {
                        if (item.mrhinoObject_0.IsKindOf(RMA.Rhino.MRhinoBrepObject.m_CRhinoBrepObject_class_id) && this.pritatiaPlugInData_0.SectionList.Cuts(item.mrhinoObject_0.ModelObjectId())) {
                            flag = true;
                        }
                        if (item.mrhinoObject_1 != null) {
                            // Crease splitting is turned off before the replace, so the edited
                            // surface goes back as a single object and is not split at creases.
                            RMA.Rhino.IRhinoAppGeneralSettings iGeneralSettings = new RMA.Rhino.MRhinoAppGeneralSettings(RMA.Rhino.RhUtil.RhinoApp().AppSettings().GeneralSettings());
                            if (iGeneralSettings.m_bSplitCreasedSurfaces) {
                                RMA.Rhino.MRhinoAppGeneralSettings mrhinoAppGeneralSettings = new RMA.Rhino.MRhinoAppGeneralSettings(iGeneralSettings);
                                mrhinoAppGeneralSettings.m_bSplitCreasedSurfaces = false;
                                RMA.Rhino.RhUtil.RhinoApp().AppSettings().SetGeneralSettings(mrhinoAppGeneralSettings);
                            }
                            RMA.Rhino.MRhinoObjRef id = new RMA.Rhino.MRhinoObjRef(item.mrhinoObject_0);
                            mrhinoDoc.ReplaceObject(id, item.mrhinoObject_1);
                            // Put the user's crease-splitting setting back only if it was changed
                            // above, so it lasts just for this one replacement.
                            if (RMA.Rhino.RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != iGeneralSettings.m_bSplitCreasedSurfaces) {
                                RMA.Rhino.RhUtil.RhinoApp().AppSettings().SetGeneralSettings(iGeneralSettings);
                            }
                        }
                    }
                    this.ion3dPoint_0 = this.ion3dPoint_1;
                }

                // Old section curves are deleted before the section list is rebuilt, and the
                // rebuild follows the current section visibility.
                if (flag) {
                    this.pritatiaPlugInData_0.DeleteSectionCurves(mrhinoDoc, false, true);
                    this.pritatiaPlugInData_0.SectionList.a(mrhinoDoc, this.pritatiaPlugInData_0.IsVisible(PritatiaPlugInData.Visible.Section));
                }
            } catch {
            } finally {
                this.pritatiaPlugInData_0.PointsOnPreviewCallbacksDisabled = false;
            }
            // The undo record is closed after the catch, so it also ends when a step above fails.
            mrhinoDoc.EndUndoRecord();
            mrhinoDoc.Redraw();
        }

        private void UpdateSectionPreview(IOnBrep brep, bool force) {

            // With sections hidden, the preview segments are cleared even when force is true.
            if (!this.pritatiaPlugInData_0.IsVisible(PritatiaPlugInData.Visible.Section)) {
                this.class11_0.a = null;
            } else if (force) {
                var list = new List<IOnMesh>();
                RMA.OpenNURBS.OnMesh[] array = null;
                brep.CreateMesh(OrcaManager.b().ao(), ref array);
                RMA.OpenNURBS.OnMesh[] array2 = array;
                for (var i = 0; i < array2.Length; i++) {
                    var item = array2[i];
                    list.Add(item);
                }

                // The meshes from the solid are merged into one pair before slicing; the pair's
                // second and first items are handed to the slicer in that order.
                var pair = cc.a(list);
                var allSectionSegment = new SliceQuadTriMesh().GetAllSectionSegment(pair.Second, pair.First, this.ilist_0);
                this.class11_0.a = allSectionSegment;
            }

        }
    }
}

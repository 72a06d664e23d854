/*
 * Commits a pending move to the active document and builds a section preview for a brep. ApplyMove
 * stops the timer and both conduits and calls UpdateMovePreview(true). Then, inside one undo
 * record, it transforms the selected objects and swaps each grip owner for its moved copy when one
 * exists. If any brep touched is cut by the section list, the section curves are rebuilt.
 * UpdateSectionPreview meshes a brep, joins the meshes and slices them against planeLists to fill
 * the grip preview's segments.
 */
using System.Collections.Generic;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Geometry;

namespace Pritatia.Forms {
    public partial class MoveObjectUserControl {

        private void ApplyMove() {
            this.timer.Stop();
            this.PreviewConduit.Disable();
            this.sectionConduit.Disable();
            this.UpdateMovePreview(true);
            RMA.Rhino.MRhinoDoc mrhinoDoc = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc();
            // The iterator yields only normal, active, selected objects, and TransformObjects
            // moves exactly those; moveObjects is read only to decide whether sections need
            // rebuilding.
            RMA.Rhino.MRhinoObjectIterator mrhinoObjectIterator = new RMA.Rhino.MRhinoObjectIterator(mrhinoDoc, RMA.Rhino.IRhinoObjectIterator.object_state.normal_objects, RMA.Rhino.IRhinoObjectIterator.object_category.active_objects);
            mrhinoObjectIterator.EnableSelectedFilter(true);
            // This flag stays raised for all document edits and is cleared in the finally block,
            // even if an edit throws.
            this.plugInData.PointsOnPreviewCallbacksDisabled = true;
            // Transforms, replacements and section rebuilds share one undo record, so a single
            // undo reverses the whole move.
            mrhinoDoc.BeginUndoRecord(string.Empty);
            bool rebuildSections = false;
            try {
                if (this.moveObjects != null) {
                    IEnumerator<RMA.Rhino.MRhinoObject> enumerator = this.moveObjects.GetEnumerator();
                    try {
                        while (enumerator.MoveNext()) {
                            RMA.Rhino.MRhinoObject mrhinoObject = enumerator.Current;
                            // Objects that HostGlue.IsSectionCurve accepts are skipped and never set the section
                            // rebuild flag.
                            if (HostGlue.IsSectionCurve(mrhinoObject)) {
                                continue;
                            }
                            // Only brep objects whose model id the section list cuts set the
                            // rebuild flag.
                            if (mrhinoObject.IsKindOf(RMA.Rhino.MRhinoBrepObject.m_CRhinoBrepObject_class_id) && this.plugInData.SectionList.Cuts(mrhinoObject.ModelObjectId())) {
                                rebuildSections = true;
                            }
                        }
                    } finally {
                        if (enumerator != null) {
                            enumerator.Dispose();
                        }
                    }
                    mrhinoDoc.TransformObjects(ref mrhinoObjectIterator, this.transform);
                }

                if (this.movedGripOwners != null) {
                    foreach (MovedGripOwner item in this.movedGripOwners) {
                        if (item.Owner.IsKindOf(RMA.Rhino.MRhinoBrepObject.m_CRhinoBrepObject_class_id) && this.plugInData.SectionList.Cuts(item.Owner.ModelObjectId())) {
                            rebuildSections = true;
                        }
                        if (item.MovedCopy != null) {
                            // Split creased surfaces is turned off only around ReplaceObject and
                            // then restored. For example, a setting of true becomes false for the
                            // replace and is set back to true afterwards.
                            RMA.Rhino.IRhinoAppGeneralSettings iGeneralSettings = new RMA.Rhino.MRhinoAppGeneralSettings(RMA.Rhino.RhUtil.RhinoApp().AppSettings().GeneralSettings());
                            if (iGeneralSettings.m_bSplitCreasedSurfaces) {
                                RMA.Rhino.MRhinoAppGeneralSettings mrhinoAppGeneralSettings = new RMA.Rhino.MRhinoAppGeneralSettings(iGeneralSettings);
                                mrhinoAppGeneralSettings.m_bSplitCreasedSurfaces = false;
                                RMA.Rhino.RhUtil.RhinoApp().AppSettings().SetGeneralSettings(mrhinoAppGeneralSettings);
                            }
                            RMA.Rhino.MRhinoObjRef id = new RMA.Rhino.MRhinoObjRef(item.Owner);
                            mrhinoDoc.ReplaceObject(id, item.MovedCopy);
                            if (RMA.Rhino.RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != iGeneralSettings.m_bSplitCreasedSurfaces) {
                                RMA.Rhino.RhUtil.RhinoApp().AppSettings().SetGeneralSettings(iGeneralSettings);
                            }
                        }
                    }
                    // The handle point takes the moved handle point only when grip owners were
                    // processed.
                    this.handlePoint = this.movedHandlePoint;
                }

                if (rebuildSections) {
                    // Old section curves are deleted before the section list is re-added, with
                    // visibility taken from the Section flag.
                    this.plugInData.DeleteSectionCurves(mrhinoDoc, false, true);
                    this.plugInData.SectionList.AddToDocument(mrhinoDoc, this.plugInData.IsVisible(PritatiaPlugInData.Visible.Section));
                }
            } catch {
            } finally {
                this.plugInData.PointsOnPreviewCallbacksDisabled = false;
            }
            // The catch above swallows exceptions, so the undo record is still closed and the view
            // redrawn after a failed edit.
            mrhinoDoc.EndUndoRecord();
            mrhinoDoc.Redraw();
        }

        /// <summary>
        /// When sections are hidden, the segments are cleared. When sections are visible and force
        /// is false, the existing segments are left unchanged.
        /// </summary>
        private void UpdateSectionPreview(IOnBrep brep, bool force) {

            if (!this.plugInData.IsVisible(PritatiaPlugInData.Visible.Section)) {
                this.gripPreview.Segments = null;
            } else if (force) {
                var meshes = new List<IOnMesh>();
                RMA.OpenNURBS.OnMesh[] brepMeshes = null;
                brep.CreateMesh(OrcaManager.Instance.GetMeshParameters(), ref brepMeshes);
                for (var i = 0; i < brepMeshes.Length; i++) {
                    meshes.Add(brepMeshes[i]);
                }

                // JoinMeshes returns a pair, whose Second and First are passed to the slicer in
                // that order, together with the section planes.
                var pair = SlicerMeshData.JoinMeshes(meshes);
                var allSectionSegment = new SliceQuadTriMesh().GetAllSectionSegment(pair.Second, pair.First, this.planeLists);
                this.gripPreview.Segments = allSectionSegment;
            }

        }
    }
}

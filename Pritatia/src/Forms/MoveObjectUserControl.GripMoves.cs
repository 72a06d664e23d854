/*
 * Pushes edits of selected control grips back into the Rhino document, either as a temporary
 * preview or as a real replacement of the grip owner. ApplyGripMoves pairs each grip in gripRefs
 * with a target in gripPoints, moves the grips through a transform list and builds a new object
 * from the first grip owner. In preview mode it hands that object to gripPreview and starts the
 * timer, whose tick later commits the same moves. A commit replaces the owner in the document,
 * rebuilds gripRefs against the new object's grips and refreshes the neighbour net used for
 * rubber-band drawing. Section curves follow either path: preview slices a mesh of the new brep,
 * and a commit rebuilds the document's section curves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.Geometry;
using Pritatia.Utilities;
using Wintellect.PowerCollections;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Geometry;

namespace Pritatia.Forms
{
    public partial class MoveObjectUserControl : UserControl
    {

        public void UpdateGripNetRubberBand()
        {
            // Keys are each grip's current location; values hold the positions of its existing
            // neighbours, so a grip on the edge of the net gets fewer than six.
            IDictionary<IOn3dPoint, IList<IOn3dPoint>> gripNet = new Dictionary<IOn3dPoint, IList<IOn3dPoint>>();
            foreach (MRhinoObjRef ms in this.gripRefs)
            {
                // The grip is duplicated so it can be cast to a grip object; a null copy leaves
                // that grip out of the net.
                OnObject ms_Copy = ((IOnObject)ms.Object()).DuplicateOnObject();
                if (ms_Copy == null)
                {
                    continue;
                }
                MRhinoGripObject copy_grip = MRhinoGripObject.Cast(ms_Copy);
                IList<IOn3dPoint> neighborPoints = new List<IOn3dPoint>();
                // Each pass sets exactly one of f, g, h to -1 or +1: passes 0 and 1 step along the
                // first grid direction, 2 and 3 the second, 4 and 5 the third.
                for (int i = 0; i < 6; i++)
                {
                    int f = 0;
                    int g = 0;
                    int h = 0;
                    switch (i)
                    {
                        case 0:
                            f = -1;
                            break;
                        case 1:
                            f = 1;
                            break;
                        case 2:
                            g = -1;
                            break;
                        case 3:
                            g = 1;
                            break;
                        case 4:
                            h = -1;
                            break;
                        case 5:
                            h = 1;
                            break;
                    }
                    MRhinoGripObject SameGripPointGripOwner = copy_grip.NeighborGrip(f, g, h);
                    // A null result means there is no neighbour in that direction, so nothing is
                    // added.
                    if (SameGripPointGripOwner == null)
                    {
                        continue;
                    }
                    neighborPoints.Add(new On3dPoint(((MRhinoPointObject)SameGripPointGripOwner).Point().point));
                }
                // Dictionary.Add throws if an equal key is already present, which ends the method
                // before GripNet is assigned.
                gripNet.Add(ms.Point().point, neighborPoints);
            }
            // The whole map is assigned at once, so the preview only receives the finished net.
            this.gripPreview.GripNet = gripNet;
        }

        private void ApplyGripMoves(bool preview)
        {
            int count = this.gripRefs.Count;
            // Positions in gripPoints pair one-to-one with grips in gripRefs; when the counts differ
            // nothing is applied.
            if (count == 0 || this.gripPoints.Count != count)
            {
                return;
            }
            // Starting the timer in preview mode schedules timer_Tick, which later commits the
            // same moves through ApplyGripMoves(false) unless livePreview sends it to ApplyMove.
            if (preview && !this.timer.Enabled)
            {
                this.timer.Enabled = true;
            }
            if (preview)
            {
                if (!this.gripPreview.IsEnabled())
                {
                    this.gripPreview.Enable();
                }
            }
            else if (this.gripPreview.IsEnabled())
            {
                // A commit turns the preview off before the document object is replaced.
                this.gripPreview.Disable();
            }

            MRhinoXformObjectList xformObjectList = new MRhinoXformObjectList();
            MRhinoObjRef[] gripRefArray = this.gripRefs.ToArray();
            // Indices saved here are used after a commit to find the same grips on the rebuilt
            // object, whose grip objects are new.
            IList<int> gripIndices = new List<int>();
            try
            {
                for (int index = 0; index < count; index++)
                {
                    MRhinoObjRef gripRef = gripRefArray[index];
                    IRhinoObject gripObject = gripRef.Object();
                    if (gripObject == null || gripRef == null)
                    {
                        continue;
                    }
                    OnObject gripCopy = ((IOnObject)gripObject).DuplicateOnObject();
                    if (gripCopy != null)
                    {
                        // Only grips whose copy succeeds get an index, yet each grip is still
                        // added to the transform list.
                        gripIndices.Add(MRhinoGripObject.Cast(gripCopy).m_grip_index);
                    }
                    // Later steps read m_grips and m_grip_owners from this list.
                    xformObjectList.AddObject(gripRef, true);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("Object Update Error: {0}", exception.ToString());
            }

            try
            {
                for (int index = 0; index < count; index++)
                {
                    IOn3dPoint target = this.gripPoints[index];
                    // The target at position i is applied to m_grips[i], so both are read in the
                    // same order; a null target or a short grip array skips that position.
                    if (target == null || xformObjectList.m_grips.Length <= index)
                    {
                        continue;
                    }
                    // Grips already at their target are left alone; a grip at (1,2,3) with target
                    // (1,2,3) has distance 0 and is not moved.
                    if (((MRhinoPointObject)xformObjectList.m_grips[index]).Point().point.DistanceTo(target) > 0.0)
                    {
                        xformObjectList.m_grips[index].MoveGrip(target);
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("Object Update Error: {0}", exception.ToString());
            }

            try
            {
                // Only the first grip owner is rebuilt from the moved grips.
                MRhinoObject gripOwner = xformObjectList.m_grip_owners.Length == 0 ? null : xformObjectList.m_grip_owners[0];
                if (gripOwner != null && gripOwner.m_grips != null)
                {
                    MRhinoObject newObject = gripOwner.m_grips.NewObject();
                    if (newObject != null)
                    {
                        if (preview)
                        {
                            // Preview only hands the new object to gripPreview; the document is
                            // not changed.
                            this.gripPreview.PreviewObject = newObject;
                        }
                        else
                        {
                            MRhinoObjRef ownerRef = new MRhinoObjRef(gripOwner);
                            MRhinoGripObject[] newGrips = null;
                            // The general settings are copied so they can be restored after the
                            // replace.
                            MRhinoAppGeneralSettings savedSettings = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());
                            // When creased-surface splitting is on, a copy with it turned off is
                            // installed for the duration of ReplaceObject.
                            if (savedSettings.m_bSplitCreasedSurfaces)
                            {
                                MRhinoAppGeneralSettings noSplitSettings = new MRhinoAppGeneralSettings(savedSettings);
                                noSplitSettings.m_bSplitCreasedSurfaces = false;
                                RhUtil.RhinoApp().AppSettings().SetGeneralSettings(noSplitSettings);
                            }
                            MRhinoDoc mrhinoDoc = RhUtil.RhinoApp().ActiveDoc();
                            mrhinoDoc.ReplaceObject(ownerRef, newObject);
                            // newGrips receives the grips of the replacement object, which the
                            // loop below indexes.
                            newObject.GetGrips(ref newGrips);
                            // Settings are written back only when they differ from the saved copy,
                            // that is, when they were changed above.
                            if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != savedSettings.m_bSplitCreasedSurfaces)
                            {
                                RhUtil.RhinoApp().AppSettings().SetGeneralSettings(savedSettings);
                            }
                            mrhinoDoc.Redraw();
                            // gripRefs referred to the old object's grips, so it is refilled from
                            // newGrips by saved index; an index at or beyond newGrips.Length, such
                            // as 7 with 6 new grips, or a null grip is dropped.
                            this.gripRefs.Clear();
                            foreach (int gripIndex in gripIndices)
                            {
                                if (newGrips.Length > gripIndex)
                                {
                                    MRhinoGripObject newGrip = newGrips[gripIndex];
                                    if (newGrip != null)
                                    {
                                        MRhinoObjRef item = new MRhinoObjRef(newGrip);
                                        this.gripRefs.Add(item);
                                    }
                                }
                            }
                            // Refreshes the neighbour net from the refilled gripRefs.
                            this.UpdateGripNetRubberBand();
                        }
                        // Runs for both preview and commit; the preview flag decides how sections
                        // are updated.
                        if (this.planeLists != null && this.planeLists.Count > 0)
                        {
                            IOnBrep newBrep = new MRhinoObjRef(newObject).Brep();
                            if (newBrep != null)
                            {
                                this.UpdateSectionCurves(gripOwner, newBrep, preview);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("Object Update Error: {0}", exception.ToString());
            }
            // Regen runs on every call that passes the first check, including after a caught
            // exception.
            RhUtil.RhinoApp().ActiveDoc().Regen();
        }

        private void UpdateSectionCurves(MRhinoObject rhinoObject, IOnBrep brep, bool preview)
        {
            // When sections are hidden, the preview segments are cleared at the end instead.
            if (this.plugInData.IsVisible(PritatiaPlugInData.Visible.Section))
            {
                if (!preview)
                {
                    // A commit deletes the existing section curves and rebuilds them from the
                    // owner's section geometry plus the new brep.
                    MRhinoDoc mrhinoDoc = rhinoObject.Document();
                    this.plugInData.DeleteSectionCurves(mrhinoDoc, false, false);
                    IList<IOnGeometry> sectionGeometry = this.plugInData.SectionList.GetRhinoGeometryList(rhinoObject, mrhinoDoc, this.plugInData.SectionList);
                    sectionGeometry.Add(brep);
                    this.plugInData.SectionList.AddToDocument(mrhinoDoc, sectionGeometry, this.plugInData.IsVisible(PritatiaPlugInData.Visible.Section));
                    return;
                }
                // Preview meshes the brep with the shared meshing parameters and slices the mesh
                // against planeLists without touching the document.
                List<IOnMesh> meshes = new List<IOnMesh>();
                OnMesh[] pMesh = null;
                brep.CreateMesh(OrcaManager.Instance.MeshingParameters(), ref pMesh);
                for (int i = 0; i < pMesh.Length; i++)
                {
                    meshes.Add(pMesh[i]);
                }
                // The helper returns points as First and lists of integers as Second; the slicer
                // takes Second before First.
                Pair<IPoint3d[], List<IList<int>>> mesh_MeshPoints_MeshFaceLoops_ = SurfaceGeometry.GetMesh_MeshPoints_MeshFaceLoops_(meshes);
                IList<IDictionary<IPoint3d, IPoint3d>> allSectionSegment = new SliceQuadTriMesh().GetAllSectionSegment(mesh_MeshPoints_MeshFaceLoops_.Second, mesh_MeshPoints_MeshFaceLoops_.First, this.planeLists);
                this.gripPreview.Segments = allSectionSegment;
                return;
            }
            this.gripPreview.Segments = null;
        }

        private IList<IPlane> GetSectionPlanes()
        {
            List<IPlane> planes = new List<IPlane>();
            double length = OrcaManager.Instance.LengthSetting().Length("length", 1.0);
            List<Section>.Enumerator enumerator = this.plugInData.SectionList.GetSections().GetEnumerator();
            while (enumerator.MoveNext())
            {
                Section current = enumerator.Current;
                // Only sections for which IsYMirror is true give a plane; all others are skipped.
                if (!current.IsYMirror())
                {
                    continue;
                }
                VectorUtility.Unitize(current.Normal);
                // The normal is passed through VectorUtility.Unitize, then each component is
                // multiplied by the length setting; a unit normal (0,1,0) with length 5 gives
                // (0,5,0).
                Plane plane = new Plane(new Vector3d(current.Normal.X * length, current.Normal.Y * length, current.Normal.Z * length), current.Offset());
                planes.Add(plane);
            }
            return planes;
        }


        /// <summary>
        /// Changing this radio button's check state refreshes the controls for all axes.
        /// </summary>
        private void _rbPolarXY_CheckedChanged(object sender, EventArgs e)
        {
            RefreshAxisControls(Axis.All);
        }

        /// <summary>
        /// Stops first so each tick runs once; the pending action is ApplyMove when livePreview is set,
        /// else a grip commit.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            this.timer.Stop();
            if (this.livePreview)
            {
                this.ApplyMove();
                return;
            }
            this.ApplyGripMoves(false);
        }

        /// <summary>
        /// Moves every non-null object by one shared translation, e.g. dx=1, dy=0, dz=-2 shifts
        /// each object one unit along x and two down along z, then redraws once.
        /// </summary>
        private void TranslateObjects(ICollection<MRhinoObject> objects, double dx, double dy, double dz)
        {
            try
            {
                // An empty collection prints a prompt and moves nothing; a null collection throws
                // and is caught below.
                if (objects.Count == 0)
                {
                    RhUtil.RhinoApp().Print("Object list for moving is empty. Please select objects to move.\n");
                    return;
                }
                OnXform onXform = new OnXform();
                onXform.Translation(dx, dy, dz);
                MRhinoDoc mrhinoDoc = RhUtil.RhinoApp().ActiveDoc();
                foreach (MRhinoObject mrhinoObject in objects)
                {
                    if (mrhinoObject != null)
                    {
                        MRhinoObjRef mrhinoObjRef = new MRhinoObjRef(mrhinoObject);
                        // A fresh object reference is built for each object because
                        // TransformObject takes it by reference.
                        mrhinoDoc.TransformObject(ref mrhinoObjRef, onXform);
                    }
                }
                mrhinoDoc.Redraw();
            }
            catch (Exception exception)
            {
                Console.WriteLine("ShowControlPoint Script Error: {0}", exception.ToString());
            }
        }

        /// <summary>
        /// Scans undeleted active and reference objects and stops at the first whose grips are
        /// selected; if the scan throws, the exception is logged and false is returned.
        /// </summary>
        private bool HasSelectedGrips()
        {
            bool result = false;
            try
            {
                MRhinoObjectIterator mrhinoObjectIterator = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.undeleted_objects, IRhinoObjectIterator.object_category.active_and_reference_objects);
                MRhinoObject mrhinoObject;
                for (mrhinoObject = mrhinoObjectIterator.First(); mrhinoObject != null; mrhinoObject = mrhinoObjectIterator.Next())
                {
                    if (mrhinoObject.GripsSelected())
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("Object GripsOn(): {0}", exception.ToString());
            }
            return result;
        }
    }
}

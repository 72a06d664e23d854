/*
 * Builds and draws a live preview of moving the selected objects and grips by the offset from a
 * stored handle point to a typed point. UpdateMovePreview puts that offset into the shared
 * transform field. It records the selected objects, moves grips whose owners are not selected,
 * captures grip and neighbor positions, and makes a moved copy of each grip owner. It can also cut
 * those copies against section planes to produce sectionConduit segments. DrawMovePreview reads
 * the same fields to draw the preview, and ChangeOrMove runs the rebuild between a timer stop and
 * a timer restart.
 */
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Wintellect.PowerCollections;

namespace Pritatia.Forms
{
    public partial class MoveObjectUserControl : UserControl
    {
        /// <summary>
        /// With updatePreview false, grips are moved and owner copies are made, but positions are
        /// not captured, the grips are not moved back, and no section is built.
        /// </summary>
        private void UpdateMovePreview(bool updatePreview)
        {
            // Without a handle point the method returns at once, and every preview field keeps its
            // value from the previous call.
            if (handlePoint == null)
            {
                return;
            }
            // The translation runs from handlePoint to the current point, e.g. (1,2,0) to (4,2,1)
            // gives dx=3, dy=0, dz=1.
            IOn3dPoint current = this.GetTypedHandlePoint();
            movedHandlePoint = current;
            double dx = current.x - handlePoint.x;
            double dy = current.y - handlePoint.y;
            double dz = current.z - handlePoint.z;
            // The transform is reset to identity before the translation is set, so it holds only
            // this call's offset.
            transform.Identity();
            transform.Translation(dx, dy, dz);
            moveObjects = this.GetSelectedObjects();
            List<Guid> movedIds = null;
            if (moveObjects != null)
            {
                movedIds = new List<Guid>(moveObjects.Count);
                foreach (MRhinoObject movedObject in moveObjects)
                {
                    movedIds.Add(((IOn3dmObjectAttributes)movedObject.Attributes()).m_uuid);
                }
            }

            ICollection<MRhinoObject> selectedGrips = this.GetSelectedGrips();
            movedGrips = null;
            movedGripOwners = null;
            if (selectedGrips != null)
            {
                List<Guid> ownerIds = new List<Guid>(selectedGrips.Count);
                movedGrips = new List<MovedGrip>(selectedGrips.Count);
                movedGripOwners = new List<MovedGripOwner>(selectedGrips.Count);
                foreach (MRhinoObject gripObject in selectedGrips)
                {
                    MRhinoGripObject grip = MRhinoGripObject.Cast(gripObject);
                    if ((object)grip == null)
                    {
                        continue;
                    }
                    MRhinoObject owner = grip.Owner();
                    Guid ownerId = ((IOn3dmObjectAttributes)owner.Attributes()).m_uuid;
                    // A grip is skipped when its owner is itself one of the moved objects, because
                    // that whole object is already drawn transformed.
                    if (movedIds.Contains(ownerId))
                    {
                        continue;
                    }
                    // ownerIds and movedGripOwners grow together, so this index points at the owner's entry in
                    // movedGripOwners; several grips of one owner share a single entry.
                    int index = ownerIds.IndexOf(ownerId);
                    if (index < 0)
                    {
                        MovedGripOwner gripOwner = new MovedGripOwner(owner, ownerId);
                        ownerIds.Add(ownerId);
                        movedGripOwners.Add(gripOwner);
                        index = ownerIds.Count - 1;
                    }
                    MovedGrip movedGrip = new MovedGrip(grip, owner, index);
                    movedGrips.Add(movedGrip);
                    // The grip is moved before its location is read, so the captured Location and
                    // BasePoint are the translated ones, and the owner copy made later shows the
                    // new shape.
                    grip.MoveGrip(transform);
                    if (updatePreview)
                    {
                        movedGrip.Location = new On3dPoint(grip.GripLocation());
                        movedGrip.BasePoint = new On3dPoint(grip.GripBasePoint());
                    }
                }
            }

            if (updatePreview && movedGrips != null)
            {
                foreach (MovedGrip movedGrip in movedGrips)
                {
                    // Each of the six directions sets exactly one of s, t, u to -1 or 1. For
                    // example, direction 3 asks for the neighbor at (0, 1, 0). Neighbors are read
                    // after every selected grip has been moved, so a neighbor that also moves
                    // reports its translated location.
                    for (int direction = 0; direction < 6; direction++)
                    {
                        int s = 0;
                        int t = 0;
                        int u = 0;
                        switch (direction)
                        {
                            case 0:
                                s = -1;
                                break;
                            case 1:
                                s = 1;
                                break;
                            case 2:
                                t = -1;
                                break;
                            case 3:
                                t = 1;
                                break;
                            case 4:
                                u = -1;
                                break;
                            case 5:
                                u = 1;
                                break;
                        }
                        MRhinoGripObject neighbor = movedGrip.Grip.NeighborGrip(s, t, u);
                        if ((object)neighbor != null)
                        {
                            movedGrip.NeighborPoints.Add(new On3dPoint(neighbor.GripLocation()));
                        }
                    }
                }
            }

            if (movedGripOwners != null)
            {
                foreach (MovedGripOwner gripOwner in movedGripOwners)
                {
                    try
                    {
                        // Preview callbacks are switched off while NewObject builds the copy. The
                        // finally block turns them back on even when the copy fails, and in that
                        // case the error is swallowed and MovedCopy is left unset.
                        plugInData.PointsOnPreviewCallbacksDisabled = true;
                        gripOwner.MovedCopy = gripOwner.Owner.m_grips.NewObject();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        plugInData.PointsOnPreviewCallbacksDisabled = false;
                    }
                }
            }

            // In the non-preview case the grips stay at their translated positions when the method
            // returns.
            if (!updatePreview)
            {
                return;
            }
            if (movedGrips != null)
            {
                // Undoes the earlier MoveGrip on every recorded grip; with a full preview the real
                // grips end where they started, and only the copies in movedGripOwners keep the moved
                // shape.
                IOnXform x = transform.Inverse();
                foreach (MovedGrip c in movedGrips)
                {
                    c.Grip.MoveGrip(x);
                }
            }
            // Segments are cleared on every full update, so sections from an earlier offset never
            // linger. When the Section view is hidden, they stay null.
            sectionConduit.Segments = null;
            if (!plugInData.IsVisible(PritatiaPlugInData.Visible.Section))
            {
                return;
            }
            // The sorted section planes are computed once and then reused on every later update.
            if (planeLists == null)
            {
                SliceQuadTriMesh slicer = new SliceQuadTriMesh();
                planeLists = slicer.GetSortedPlanes(this.GetSectionPlanes());
            }
            if (movedGripOwners == null)
            {
                return;
            }
            foreach (MovedGripOwner d in movedGripOwners)
            {
                // Only owners that appear in the plugin's section list are sliced.
                if (!plugInData.SectionList.Cuts(d.Owner.ModelObjectId()))
                {
                    continue;
                }
                List<IOnMesh> meshes = new List<IOnMesh>();
                IOnBrep brep = new MRhinoObjRef(d.MovedCopy).Brep();
                if (brep == null)
                {
                    continue;
                }
                OnMesh[] brepMeshes = null;
                // The moved copy's brep is meshed with the shared mesh parameters. Its meshes are
                // then joined into one point array plus per-face index lists, which the slicer
                // cuts against the cached planes.
                brep.CreateMesh(OrcaManager.Instance.GetMeshParameters(), ref brepMeshes);
                foreach (OnMesh mesh in brepMeshes)
                {
                    meshes.Add(mesh);
                }
                Pair<IPoint3d[], List<IList<int>>> meshData = SlicerMeshData.JoinMeshes(meshes);
                IList<IDictionary<IPoint3d, IPoint3d>> segments = new SliceQuadTriMesh().GetAllSectionSegment(meshData.Second, meshData.First, planeLists);
                List<IDictionary<IPoint3d, IPoint3d>> existing = sectionConduit.Segments as List<IDictionary<IPoint3d, IPoint3d>>;
                // The first owner's segment list is stored as is, and later owners append to it.
                // AddRange is used when the stored collection is a List, and segments are added
                // one at a time otherwise.
                if (sectionConduit.Segments == null)
                {
                    sectionConduit.Segments = segments;
                }
                else if (existing != null)
                {
                    existing.AddRange(segments);
                }
                else
                {
                    foreach (IDictionary<IPoint3d, IPoint3d> segment in segments)
                    {
                        sectionConduit.Segments.Add(segment);
                    }
                }
            }
        }

        private void DrawMovePreview(MRhinoDisplayPipeline pipeline)
        {
            // Nothing is drawn for an invalid transform or an identity one, such as a zero offset
            // where the typed point equals the handle point.
            if (!transform.IsValid() || transform.IsIdentity())
            {
                return;
            }
            if (moveObjects != null)
            {
                foreach (MRhinoObject i in moveObjects)
                {
                    // Each moved object is drawn with its own color through the preview transform.
                    // Only the drawing is transformed; the object itself does not move.
                    pipeline.PushObjectColor((uint)i.Attributes().DrawColor());
                    pipeline.DrawObject(i, transform);
                    pipeline.PopObjectColor();
                }
            }
            // Grip points, neighbor lines and owner copies are all drawn in the selected-object
            // color. This push is matched by the single pop at the end of the method.
            pipeline.PushObjectColor((uint)RhUtil.RhinoApp().AppSettings().AppearanceSettings().SelectedObjectColor());
            if (movedGrips != null)
            {
                foreach (MovedGrip movedGrip in movedGrips)
                {
                    pipeline.DrawPoint(movedGrip.Location);
                    foreach (On3dPoint on3dPoint in movedGrip.NeighborPoints)
                    {
                        pipeline.DrawLine(movedGrip.Location, on3dPoint);
                    }
                }
            }
            if (movedGripOwners != null)
            {
                foreach (MovedGripOwner gripOwner in movedGripOwners)
                {
                    // An owner copy is drawn only while that owner's grips are turned on.
                    if (gripOwner.Owner.GripsOn() != 0)
                    {
                        pipeline.DrawObject(gripOwner.MovedCopy);
                    }
                }
            }
            pipeline.PopObjectColor();
        }

        private void ChangeOrMove()
        {
            // The timer is stopped first so it cannot fire during the rebuild. It is restarted at
            // the end with timerInterval.
            this.timer.Stop();
            try
            {
                // The preview is rebuilt before the conduits are enabled, so they start drawing
                // with current data.
                this.UpdateMovePreview(true);
                if (!this.PreviewConduit.IsEnabled())
                {
                    this.PreviewConduit.Enable();
                }
                if (this.plugInData.IsVisible(PritatiaPlugInData.Visible.Section))
                {
                    if (!this.sectionConduit.IsEnabled())
                    {
                        this.sectionConduit.Enable();
                    }
                }
                this.timer.Interval = this.timerInterval;
                IOn3dPoint point = this.GetTypedHandlePoint();
                this.handleMarker.SetReferencePoint(point);
                // The handle marker follows the typed point, and UpdateHydros runs with the
                // preview already rebuilt.
                this.UpdateHydros();
                this.timer.Start();
            }
            catch (Exception exception)
            {
                // On any failure, both conduits are disabled so no partial preview stays on
                // screen, and the timer is left stopped.
                Console.WriteLine("ChangeOrMove Error: {0}", exception.ToString());
                this.timer.Stop();
                this.PreviewConduit.Disable();
                this.sectionConduit.Disable();
            }
        }
    }
}

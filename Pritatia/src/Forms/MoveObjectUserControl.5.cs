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
        private void UpdateMovePreview(bool updatePreview)
        {
            if (ion3dPoint_0 == null)
            {
                return;
            }
            // The translation runs from ion3dPoint_0 to the current point, e.g. (1,2,0) to (4,2,1)
            // gives dx=3, dy=0, dz=1.
            IOn3dPoint current = this.method_16();
            ion3dPoint_1 = current;
            double dx = current.x - ion3dPoint_0.x;
            double dy = current.y - ion3dPoint_0.y;
            double dz = current.z - ion3dPoint_0.z;
            onXform_0.Identity();
            onXform_0.Translation(dx, dy, dz);
            icollection_0 = this.method_3();
            List<Guid> movedIds = null;
            if (icollection_0 != null)
            {
                movedIds = new List<Guid>(icollection_0.Count);
                foreach (MRhinoObject movedObject in icollection_0)
                {
                    movedIds.Add(((IOn3dmObjectAttributes)movedObject.Attributes()).m_uuid);
                }
            }

            ICollection<MRhinoObject> i = this.method_4();
            list_1 = null;
            list_2 = null;
            if (i != null)
            {
                List<Guid> UUIDs = new List<Guid>(i.Count);
                list_1 = new List<Class13>(i.Count);
                list_2 = new List<Class12>(i.Count);
                foreach (MRhinoObject obj in i)
                {
                    MRhinoGripObject grip = MRhinoGripObject.Cast(obj);
                    if ((object)grip == null)
                    {
                        continue;
                    }
                    MRhinoObject owner = grip.Owner();
                    Guid item = ((IOn3dmObjectAttributes)owner.Attributes()).m_uuid;
                    // A grip whose owner is itself in the moved set is skipped, because the whole
                    // object is already drawn under the transform. When nothing is moved, movedIds
                    // is still null here.
                    if (movedIds.Contains(item))
                    {
                        continue;
                    }
                    // UUIDs and list_2 grow together, so this index points at the owner's entry in
                    // list_2; several grips of one owner share a single entry.
                    int index = UUIDs.IndexOf(item);
                    if (index < 0)
                    {
                        Class12 item2 = new Class12(owner, item);
                        UUIDs.Add(item);
                        list_2.Add(item2);
                        index = UUIDs.Count - 1;
                    }
                    Class13 item3 = new Class13(grip, owner, index);
                    list_1.Add(item3);
                    // The grip is moved by the preview transform in place; the same grips are
                    // moved back by the inverse further down, so both lists must cover exactly the
                    // same grips.
                    grip.MoveGrip(onXform_0);
                    if (updatePreview)
                    {
                        item3.on3dPoint_0 = new On3dPoint(grip.GripLocation());
                        item3.on3dPoint_1 = new On3dPoint(grip.GripBasePoint());
                    }
                }
            }

            if (updatePreview && list_1 != null)
            {
                foreach (Class13 class3 in list_1)
                {
                    // Directions 0 to 5 step -1 and +1 along s, t and u in turn; a missing
                    // neighbour, as at an edge of the control net, adds no line.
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
                        MRhinoGripObject neighbor = class3.mrhinoGripObject_0.NeighborGrip(s, t, u);
                        if ((object)neighbor != null)
                        {
                            class3.list_0.Add(new On3dPoint(neighbor.GripLocation()));
                        }
                    }
                }
            }

            if (list_2 != null)
            {
                foreach (Class12 class2 in list_2)
                {
                    try
                    {
                        // Raised only around the NewObject call so the callbacks it may fire are
                        // ignored, and cleared in finally so a failed copy never leaves them
                        // switched off.
                        pritatiaPlugInData_0.PointsOnPreviewCallbacksDisabled = true;
                        // The copy is taken while the grips still sit at their moved positions, so
                        // it carries the moved shape; any exception leaves mrhinoObject_1 unset
                        // for this owner.
                        class2.mrhinoObject_1 = class2.mrhinoObject_0.m_grips.NewObject();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        pritatiaPlugInData_0.PointsOnPreviewCallbacksDisabled = false;
                    }
                }
            }

            // Without a preview the grips are left at their moved positions and no section lines
            // are built.
            if (!updatePreview)
            {
                return;
            }
            if (list_1 != null)
            {
                // Undoes the earlier MoveGrip on every recorded grip; with a full preview the real
                // grips end where they started, and only the copies in list_2 keep the moved
                // shape.
                IOnXform x = onXform_0.Inverse();
                foreach (Class13 c in list_1)
                {
                    c.mrhinoGripObject_0.MoveGrip(x);
                }
            }
            // Section lines are cleared on every full preview, so hiding sections or having no
            // owners leaves none drawn.
            bc_0.a = null;
            if (!pritatiaPlugInData_0.IsVisible(PritatiaPlugInData.Visible.Section))
            {
                return;
            }
            if (ilist_0 == null)
            {
                SliceQuadTriMesh slicer = new SliceQuadTriMesh();
                // The sorted planes are cached and built only the first time; later calls reuse
                // them.
                ilist_0 = slicer.GetSortedPlanes(this.method_22());
            }
            if (list_2 == null)
            {
                return;
            }
            foreach (Class12 d in list_2)
            {
                // Only owners listed among the section objects are cut.
                if (!pritatiaPlugInData_0.SectionList.Cuts(d.mrhinoObject_0.ModelObjectId()))
                {
                    continue;
                }
                List<IOnMesh> meshes = new List<IOnMesh>();
                IOnBrep brep = new MRhinoObjRef(d.mrhinoObject_1).Brep();
                if (brep == null)
                {
                    continue;
                }
                OnMesh[] brepMeshes = null;
                brep.CreateMesh(OrcaManager.b().ao(), ref brepMeshes);
                foreach (OnMesh mesh in brepMeshes)
                {
                    meshes.Add(mesh);
                }
                Pair<IPoint3d[], List<IList<int>>> meshData = cc.a(meshes);
                IList<IDictionary<IPoint3d, IPoint3d>> segments = new SliceQuadTriMesh().GetAllSectionSegment(meshData.Second, meshData.First, ilist_0);
                // A List result is extended in place; any other collection is filled one item at a
                // time.
                List<IDictionary<IPoint3d, IPoint3d>> existing = bc_0.a as List<IDictionary<IPoint3d, IPoint3d>>;
                if (bc_0.a == null)
                {
                    bc_0.a = segments;
                }
                else if (existing != null)
                {
                    existing.AddRange(segments);
                }
                else
                {
                    foreach (IDictionary<IPoint3d, IPoint3d> segment in segments)
                    {
                        bc_0.a.Add(segment);
                    }
                }
            }
        }

        private void DrawMovePreview(MRhinoDisplayPipeline pipeline)
        {
            // With an invalid or identity transform nothing is drawn, since nothing has moved.
            if (!onXform_0.IsValid() || onXform_0.IsIdentity())
            {
                return;
            }
            if (icollection_0 != null)
            {
                foreach (MRhinoObject i in icollection_0)
                {
                    pipeline.PushObjectColor((uint)i.Attributes().DrawColor());
                    pipeline.DrawObject(i, onXform_0);
                    pipeline.PopObjectColor();
                }
            }
            pipeline.PushObjectColor((uint)RhUtil.RhinoApp().AppSettings().AppearanceSettings().SelectedObjectColor());
            if (list_1 != null)
            {
                foreach (Class13 class3 in list_1)
                {
                    pipeline.DrawPoint(class3.on3dPoint_0);
                    foreach (On3dPoint on3dPoint in class3.list_0)
                    {
                        pipeline.DrawLine(class3.on3dPoint_0, on3dPoint);
                    }
                }
            }
            if (list_2 != null)
            {
                foreach (Class12 class2 in list_2)
                {
                    // A copy is drawn only while its owner still shows grips.
                    if (class2.mrhinoObject_0.GripsOn() != 0)
                    {
                        pipeline.DrawObject(class2.mrhinoObject_1);
                    }
                }
            }
            pipeline.PopObjectColor();
        }

        private void ChangeOrMove()
        {
            // The timer is stopped during the update so a tick cannot run a second update partway
            // through this one; it is restarted only on success.
            this.timer_0.Stop();
            try
            {
                this.UpdateMovePreview(true);
                if (!this.class14_0.IsEnabled())
                {
                    this.class14_0.Enable();
                }
                if (this.pritatiaPlugInData_0.IsVisible(PritatiaPlugInData.Visible.Section))
                {
                    if (!((MRhinoDisplayConduit)this.bc_0).IsEnabled())
                    {
                        ((MRhinoDisplayConduit)this.bc_0).Enable();
                    }
                }
                this.timer_0.Interval = this.int_0;
                IOn3dPoint point = this.method_16();
                this.class10_0.method_3(point);
                this.UpdateHydros();
                this.timer_0.Start();
            }
            catch (Exception exception)
            {
                Console.WriteLine("ChangeOrMove Error: {0}", exception.ToString());
                // On any failure the timer and both conduits stay off, so a broken preview is not
                // redrawn again and again.
                this.timer_0.Stop();
                this.class14_0.Disable();
                ((MRhinoDisplayConduit)this.bc_0).Disable();
            }
        }
    }
}

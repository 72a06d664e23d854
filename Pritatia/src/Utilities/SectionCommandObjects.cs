using System;
using System.Collections.Generic;
using RMA.OpenNURBS;
using RMA.Rhino;
using Pritatia.PlugIn;

namespace Pritatia
{
    /// <summary>
    /// Finds the document objects a section command works on.
    /// </summary>
    public static class SectionCommandObjects
    {
        /// <summary>
        /// Adds to <paramref name="ids"/> the ids of the visible objects the command of the given
        /// kind works on and returns the list: for "section", the surfaces, polysurfaces and meshes
        /// that sections cut (not the section curves themselves); for another kind, the
        /// polysurfaces tagged with a user string of that name.
        /// </summary>
        public static List<Guid> CollectObjectIds(List<Guid> ids, string kind)
        {
            MRhinoObjectIterator it = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.undeleted_objects, IRhinoObjectIterator.object_category.active_and_reference_objects);
            foreach (MRhinoObject rhinoObject in it)
            {
                if (rhinoObject == null || !rhinoObject.IsVisible())
                    continue;
                IOn.object_type type = rhinoObject.ObjectType();
                if (kind == "section")
                {
                    if (HostGlue.IsSectionCurve(rhinoObject))
                        continue;
                    if (type != IOn.object_type.brep_object && type != IOn.object_type.surface_object
                        && type != IOn.object_type.mesh_object)
                        continue;
                }
                else
                {
                    string value = string.Empty;
                    if (type != IOn.object_type.brep_object || !rhinoObject.Attributes().GetUserString(kind, ref value))
                        continue;
                }
                if (!ids.Contains(rhinoObject.ModelObjectId()))
                    ids.Add(rhinoObject.ModelObjectId());
            }
            return ids;
        }

        /// <summary>
        /// The bounding box around the objects whose ids are listed (unset when none is found).
        /// </summary>
        public static OnBoundingBox GetBoundingBox(List<Guid> ids, MRhinoDoc doc)
        {
            OnBoundingBox box = new OnBoundingBox();
            if (ids == null || doc == null)
                return box;
            foreach (Guid id in ids)
            {
                MRhinoObject rhinoObject = doc.LookupObject(id);
                if (rhinoObject == null)
                    continue;
                rhinoObject.GetTightBoundingBox(ref box, box.IsValid());
            }
            return box;
        }
    }
}

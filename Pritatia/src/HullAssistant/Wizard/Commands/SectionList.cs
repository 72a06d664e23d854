using System;
using System.Collections.Generic;
using System.Linq;
using Pritatia.Geometry;
using Rhino;
using Rhino.FileIO;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.HullAssistant.Wizard.Commands
{
    /// <summary>
    /// The hull sections of the model: the section planes, the model objects (displacers) they cut,
    /// the layer names per section type, and the curves drawn for them. It is written with the
    /// document. The callers use both plain and short member names; each short name is listed with
    /// the plain member it stands for.
    /// </summary>
    public class SectionList
    {
        /// <summary>
        /// Both Read methods reject any other major version, and both Write methods write the same
        /// layout under it.
        /// </summary>
        private const int MajorVersion = 1;
        private const int MinorVersion = 0;

        private readonly List<Section> sections = new List<Section>();
        private readonly List<Guid> objectIds = new List<Guid>();
        private readonly Dictionary<SectionType, string> layerNames = new Dictionary<SectionType, string>();
        private readonly List<PointOfInterest> designs = new List<PointOfInterest>();
        private LayersBy layersBy = LayersBy.Newbuild;

        #region Sections

        /// <summary>
        /// This returns the live list, so changes by the caller change this list.
        /// </summary>
        public IList<Section> Sections()
        {
            return sections;
        }

        public IList<Section> Sections(SectionType type)
        {
            // This builds a new list each call; removing from it leaves this list unchanged.
            return sections.Where(s => s.SectionType == type).ToList();
        }

        /// <summary>Same as <see cref="Sections()"/>.</summary>
        public IList<Section> AllSections()
        {
            return sections;
        }

        public IList<Section> GetSections(SectionType type)
        {
            return Sections(type);
        }

        /// <summary>All sections, as a list of their own.</summary>
        public List<Section> GetSections()
        {
            return new List<Section>(sections);
        }

        public IList<Section> GetSectionsOfType(SectionType type)
        {
            return Sections(type);
        }

        /// <summary>The sections of a type, for a concept's metacentric data.</summary>
        public IList<Section> Transform(SectionType type)
        {
            return Sections(type);
        }

        public int SectionCount()
        {
            return sections.Count;
        }

        public int GetSectionCount()
        {
            return sections.Count;
        }

        /// <summary>Same as <see cref="SectionCount"/>.</summary>
        public int Count()
        {
            return sections.Count;
        }

        /// <summary>
        /// Adds a section unless one of the same type already lies at the same place (within the
        /// tolerance, and within the angle tolerance in degrees for its angle).
        /// </summary>
        public bool Add(Section section, double tolerance, double angleToleranceDegrees)
        {
            // Both bounds are inclusive. With tolerance 0.01, coordinates 5.000 and 5.008 of the
            // same type and angle count as the same place, and the new section is not added.
            foreach (Section existing in sections)
            {
                if (existing.SectionType == section.SectionType
                    && Math.Abs(existing.Coordinate - section.Coordinate) <= tolerance
                    && Math.Abs(existing.Angle - section.Angle) <= angleToleranceDegrees)
                    return false;
            }
            sections.Add(section);
            return true;
        }

        /// <summary>Removes the sections of a type.</summary>
        public void RemoveSections(SectionType type)
        {
            // Curves drawn for removed sections stay in the document; AddToDocument only deletes
            // curves of sections still in the list.
            sections.RemoveAll(s => s.SectionType == type);
        }

        /// <summary>Sets the layer name of each section type.</summary>
        public void SetLayerNames(IDictionary<SectionType, string> names)
        {
            // This merges: types absent from names keep their earlier layer names.
            foreach (KeyValuePair<SectionType, string> pair in names)
                layerNames[pair.Key] = pair.Value;
        }

        /// <summary>Sets how section curves are put on layers.</summary>
        public void SetLayersBy(LayersBy by)
        {
            layersBy = by;
        }

        public string LayerName(SectionType type)
        {
            // A type with no name set uses its enum name.
            return layerNames.TryGetValue(type, out string name) ? name : type.ToString();
        }

        public LayersBy LayersBy
        {
            get { return layersBy; }
        }

        /// <summary>Empties the list: sections, objects, layer names and design points.</summary>
        public void Clear()
        {
            // layersBy is left as it is.
            sections.Clear();
            objectIds.Clear();
            layerNames.Clear();
            designs.Clear();
        }

        /// <summary>Points stored with the sections.</summary>
        public IList<PointOfInterest> Designs()
        {
            return designs;
        }

        #endregion

        #region Objects cut

        /// <summary>Ids of the model objects the sections cut.</summary>
        public IList<Guid> ObjectIds()
        {
            // This returns the live list; duplicates are only filtered on reading.
            return objectIds;
        }

        public IList<Guid> ObjectGuids()
        {
            return objectIds;
        }

        public IList<Guid> GetDisplacerIds()
        {
            return objectIds;
        }

        /// <summary>Same as <see cref="ObjectIds"/>.</summary>
        public IList<Guid> GetObjectIds()
        {
            return objectIds;
        }

        public bool ContainsObject(Guid id)
        {
            return objectIds.Contains(id);
        }

        /// <summary>Same as <see cref="ContainsObject"/>.</summary>
        public bool Cuts(Guid id)
        {
            return objectIds.Contains(id);
        }

        /// <summary>True when the object is one the sections cut.</summary>
        public bool Cuts(IRhinoObject rhinoObject)
        {
            return rhinoObject != null && objectIds.Contains(rhinoObject.ModelObjectId());
        }

        #endregion

        #region Drawing

        /// <summary>
        /// The section cuts of one object, as polyline curves.
        /// </summary>
        public IList<IOnGeometry> GetRhinoGeometryList(IRhinoObject rhinoObject, MRhinoDoc doc, bool visibleOnly)
        {
            var result = new List<IOnGeometry>();
            if (rhinoObject == null)
                return result;
            IOnGeometry geometry = rhinoObject.Geometry();
            // Without a document, a fixed 1e-6 tolerance is used.
            double tolerance = doc == null ? 1e-6 : doc.AbsoluteTolerance();
            foreach (Section section in sections)
            {
                if (visibleOnly && !section.Visible)
                    continue;
                On3dVector normal = new On3dVector(section.Normal.X, section.Normal.Y, section.Normal.Z);
                foreach (OnPolyline polyline in MeshSection.Cut(GeometryAnalysis.MeshesOf(geometry), normal, section.Coordinate, tolerance))
                    result.Add(new OnPolylineCurve(polyline));
            }
            return result;
        }

        /// <summary>
        /// The cuts of one object by the sections of another list (the visible ones).
        /// </summary>
        public IList<IOnGeometry> GetRhinoGeometryList(IRhinoObject rhinoObject, MRhinoDoc doc, SectionList sectionList)
        {
            // With no other list given, this object's own visible sections are used.
            return (sectionList ?? this).GetRhinoGeometryList(rhinoObject, doc, true);
        }

        /// <summary>
        /// Adds curves to the document, shown or hidden.
        /// </summary>
        public void AddToDocument(MRhinoDoc doc, IList<IOnGeometry> curves, bool visible)
        {
            foreach (IOnGeometry geometry in curves)
            {
                // Geometry that is not a curve is skipped without notice.
                if (geometry is IOnCurve curve)
                    AddCurve(doc, curve, visible);
            }
        }

        /// <summary>
        /// Deletes the curves drawn before and draws the cut of every section through every
        /// object, shown or hidden; each section keeps the ids of its curves.
        /// </summary>
        public void AddToDocument(MRhinoDoc doc, bool visible)
        {
            if (doc == null)
                return;
            // Curves drawn before are deleted first, so redrawing does not stack copies. Ids of
            // objects already gone are simply dropped.
            foreach (Section section in sections)
            {
                foreach (Guid id in section.GeometryReferences())
                {
                    MRhinoObject drawn = doc.LookupObject(id);
                    if (drawn != null)
                        doc.DeleteObject(new MRhinoObjRef(drawn), true, true);
                }
                section.GeometryReferences().Clear();
            }
            double tolerance = doc.AbsoluteTolerance();
            foreach (Guid objectId in objectIds)
            {
                MRhinoObject rhinoObject = doc.LookupObject(objectId);
                // An object missing from the document is skipped, but its id stays in the list.
                if (rhinoObject == null)
                    continue;
                foreach (Section section in sections)
                {
                    On3dVector normal = new On3dVector(section.Normal.X, section.Normal.Y, section.Normal.Z);
                    foreach (OnPolyline polyline in MeshSection.Cut(GeometryAnalysis.MeshesOf(rhinoObject.Geometry()), normal, section.Coordinate, tolerance))
                    {
                        // A curve is shown only when both the call and its section ask for it.
                        MRhinoCurveObject curveObject = AddCurve(doc, new OnPolylineCurve(polyline), visible && section.Visible, section.Color);
                        // A curve the document refused is not recorded.
                        if (curveObject != null)
                            section.GeometryReferences().Add(curveObject.ModelObjectId());
                    }
                }
            }
            doc.Redraw();
        }

        /// <summary>Same as <see cref="AddToDocument(MRhinoDoc, bool)"/>.</summary>
        public void Draw(MRhinoDoc doc, bool visible)
        {
            AddToDocument(doc, visible);
        }

        private static MRhinoCurveObject AddCurve(MRhinoDoc doc, IOnCurve curve, bool visible, OnColor color = null)
        {
            MRhinoObjectAttributes attributes = new MRhinoObjectAttributes();
            attributes.SetMode(visible ? IOn.object_mode.normal_object : IOn.object_mode.hidden_object);
            // Without a colour, the attributes' colour source is left as set by the new
            // attributes.
            if (color != null)
            {
                attributes.m_color = color;
                attributes.SetColorSource(IOn.object_color_source.color_from_object);
            }
            // Drawn as the plug-in's section-curve objects, so they are found as sections.
            MRhinoCurveObject curveObject = Pritatia.PlugIn.HostGlue.CreateSectionCurveObject();
            curveObject.SetCurve(curve);
            curveObject.ModifyAttributes(attributes);
            // The result is null when the document does not take the object.
            return doc.AddObject(curveObject) ? curveObject : null;
        }

        #endregion

        #region Document archive

        /// <summary>
        /// Writes the list with the host's current SDK.
        /// </summary>
        public bool Write(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options)
        {
            // This write order is the file layout; both Read methods read the same fields in the
            // same order.
            archive.Write3dmChunkVersion(MajorVersion, MinorVersion);
            archive.WriteInt((int)layersBy);
            archive.WriteInt(objectIds.Count);
            foreach (Guid id in objectIds)
                archive.WriteGuid(id);
            archive.WriteInt(layerNames.Count);
            foreach (KeyValuePair<SectionType, string> pair in layerNames)
            {
                archive.WriteInt((int)pair.Key);
                // A null layer name is written as an empty string and reads back as one.
                archive.WriteString(pair.Value ?? string.Empty);
            }
            archive.WriteInt(sections.Count);
            foreach (Section section in sections)
            {
                archive.WriteInt((int)section.SectionType);
                archive.WriteDouble(section.Angle);
                archive.WriteDouble(section.Coordinate);
                archive.WriteGuid(section.Id);
                archive.WriteBool(section.Calculate);
                archive.WriteBool(section.Visible);
                // Only red, green and blue are stored.
                archive.WriteInt(section.Color.Red());
                archive.WriteInt(section.Color.Green());
                archive.WriteInt(section.Color.Blue());
                archive.WriteInt(section.GeometryReferences().Count);
                foreach (Guid id in section.GeometryReferences())
                    archive.WriteGuid(id);
            }
            return true;
        }

        /// <summary>
        /// Reads the list as <see cref="Write(RhinoDoc, BinaryArchiveWriter, FileWriteOptions)"/> wrote
        /// it; an import adds to the list, an open replaces it.
        /// </summary>
        public bool Read(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options, Pritatia.PlugIn.DocumentReadMode readMode)
        {
            // The minor version is read but not checked.
            archive.Read3dmChunkVersion(out int major, out int minor);
            if (major != MajorVersion)
                return false;
            // An import merges: object ids are deduplicated, layer names are overwritten per type,
            // and sections are appended without the duplicate check in Add.
            if (readMode != Pritatia.PlugIn.DocumentReadMode.Import)
                Clear();
            layersBy = (LayersBy)archive.ReadInt();
            int count = archive.ReadInt();
            for (int i = 0; i < count; i++)
            {
                Guid id = archive.ReadGuid();
                if (!objectIds.Contains(id))
                    objectIds.Add(id);
            }
            count = archive.ReadInt();
            for (int i = 0; i < count; i++)
            {
                SectionType type = (SectionType)archive.ReadInt();
                layerNames[type] = archive.ReadString();
            }
            count = archive.ReadInt();
            for (int i = 0; i < count; i++)
            {
                SectionType type = (SectionType)archive.ReadInt();
                double angle = archive.ReadDouble();
                double coordinate = archive.ReadDouble();
                Guid id = archive.ReadGuid();
                bool calculate = archive.ReadBool();
                bool visible = archive.ReadBool();
                OnColor color = new OnColor(archive.ReadInt(), archive.ReadInt(), archive.ReadInt());
                var section = new Section(type, angle, coordinate, id, calculate, color) { Visible = visible };
                int references = archive.ReadInt();
                for (int r = 0; r < references; r++)
                    section.GeometryReferences().Add(archive.ReadGuid());
                sections.Add(section);
            }
            // The error flag is checked only at the end, so data read before a failure is already
            // in the list.
            return !archive.ReadErrorOccured;
        }

        /// <summary>
        /// Writes the list with the host's older SDK, in the same layout.
        /// </summary>
        public bool Write(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileWriteOptions options)
        {
            // The && chain stops writing after the first failed write, and the method returns
            // false.
            bool ok = archive.Write3dmChunkVersion(MajorVersion, MinorVersion) && archive.WriteInt((int)layersBy) && archive.WriteInt(objectIds.Count);
            foreach (Guid id in objectIds)
                ok = ok && archive.WriteUuid(id);
            ok = ok && archive.WriteInt(layerNames.Count);
            foreach (KeyValuePair<SectionType, string> pair in layerNames)
                ok = ok && archive.WriteInt((int)pair.Key) && archive.WriteString(pair.Value ?? string.Empty);
            ok = ok && archive.WriteInt(sections.Count);
            foreach (Section section in sections)
            {
                ok = ok && archive.WriteInt((int)section.SectionType) && archive.WriteDouble(section.Angle) && archive.WriteDouble(section.Coordinate)
                    && archive.WriteUuid(section.Id) && archive.WriteBool(section.Calculate) && archive.WriteBool(section.Visible)
                    && archive.WriteInt(section.Color.Red()) && archive.WriteInt(section.Color.Green()) && archive.WriteInt(section.Color.Blue())
                    && archive.WriteInt(section.GeometryReferences().Count);
                foreach (Guid id in section.GeometryReferences())
                    ok = ok && archive.WriteUuid(id);
            }
            return ok;
        }

        /// <summary>
        /// Reads the list with the host's older SDK.
        /// </summary>
        public bool Read(MRhinoDoc doc, OnBinaryArchive archive, IRhinoFileReadOptions options, Pritatia.PlugIn.DocumentReadMode readMode)
        {
            int major = 0, minor = 0, value = 0, count = 0;
            // Each read is checked; on failure it returns at once, and anything already added
            // stays in the list.
            if (!archive.Read3dmChunkVersion(ref major, ref minor) || major != MajorVersion)
                return false;
            if (readMode != Pritatia.PlugIn.DocumentReadMode.Import)
                Clear();
            if (!archive.ReadInt(ref value))
                return false;
            layersBy = (LayersBy)value;
            if (!archive.ReadInt(ref count))
                return false;
            for (int i = 0; i < count; i++)
            {
                Guid id = Guid.Empty;
                if (!archive.ReadUuid(ref id))
                    return false;
                if (!objectIds.Contains(id))
                    objectIds.Add(id);
            }
            if (!archive.ReadInt(ref count))
                return false;
            for (int i = 0; i < count; i++)
            {
                string name = string.Empty;
                if (!archive.ReadInt(ref value) || !archive.ReadString(ref name))
                    return false;
                // A type that appears twice keeps the later name.
                layerNames[(SectionType)value] = name;
            }
            if (!archive.ReadInt(ref count))
                return false;
            for (int i = 0; i < count; i++)
            {
                int type = 0, red = 0, green = 0, blue = 0, references = 0;
                double angle = 0, coordinate = 0;
                Guid id = Guid.Empty;
                bool calculate = false, visible = false;
                if (!(archive.ReadInt(ref type) && archive.ReadDouble(ref angle) && archive.ReadDouble(ref coordinate) && archive.ReadUuid(ref id)
                    && archive.ReadBool(ref calculate) && archive.ReadBool(ref visible) && archive.ReadInt(ref red) && archive.ReadInt(ref green)
                    && archive.ReadInt(ref blue) && archive.ReadInt(ref references)))
                    return false;
                var section = new Section((SectionType)type, angle, coordinate, id, calculate, new OnColor(red, green, blue)) { Visible = visible };
                for (int r = 0; r < references; r++)
                {
                    Guid reference = Guid.Empty;
                    if (!archive.ReadUuid(ref reference))
                        return false;
                    section.GeometryReferences().Add(reference);
                }
                sections.Add(section);
            }
            return true;
        }

        #endregion
    }
}

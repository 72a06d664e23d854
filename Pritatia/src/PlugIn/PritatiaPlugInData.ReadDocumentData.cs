/*
 * Reads the plug-in's custom data chunk from a Rhino file on open or import. It checks the chunk
 * version, then restores manager state, the section list, points of interest and, from chunk
 * version 1.1 on, criteria data. Afterwards it turns curves that sections reference into section
 * curve objects. The ok flag carries a failure forward so later reads are skipped, and message
 * boxes report a newer version, a failed read or an exception. The enums here are shared selector
 * and flag types of the partial class; their aliases share numeric values with the members they
 * name.
 */
using Pritatia.Geometry;

using Pritatia.HullAssistant.Wizard.Commands;

using Pritatia.Utilities;

using Pritatia.WeightAndCost;

using RMA.OpenNURBS;
using RMA.Rhino;

using System;

using Rhino.FileIO;

using System.Collections.Generic;
	
using System.Windows.Forms;

using Rhino;
using Rhino.DocObjects;
using Rhino.Runtime;

namespace Pritatia.PlugIn
{
    public partial class PritatiaPlugInData
    {

        /// <summary>
        /// Members combine as bit flags; All is 0x1f, the OR of the five single-bit members.
        /// </summary>
        public enum Visible
        {
            None = 0
            , Section = 0x01
            , Bulkhead = 0x02
            , Frame = 0x04
            , WebFrame = 0x08
            , Stiffener = 0x10
            , All = 0x1f
        }

        #region "trims/heels"

        //heeling
        public enum HeelType
        {
            Heel,
            TCG,

            /// <summary>Same as <see cref="TCG"/>.</summary>
            Tcg = TCG,
        };

        public enum TrimType
        {
            Trim,
            LCG,

            /// <summary>Same as <see cref="LCG"/>.</summary>
            Lcg = LCG,

            /// <summary>Same as <see cref="LCG"/> (the centre of buoyancy under the LCG).</summary>
            CBL = LCG
        }

        public enum SinkageType
        {
            Sinkage,
            Weight,

            /// <summary>Same as <see cref="Weight"/>.</summary>
            Displacement = Weight,

            /// <summary>Same as <see cref="Sinkage"/>.</summary>
            Draft = Sinkage,
        };

        #endregion

        /// <summary>
        /// Returns true when the whole chunk was read, or early when the stored major version is
        /// zero or less. documentData and items are always cleared and then refilled from the
        /// archive. On Open, the manager is reset and the product model re-initialized first, so no
        /// state from the previous model survives.
        /// </summary>
        private bool ReadDocumentData(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options, DocumentReadMode readMode, SectionList documentData, IList<PointOfInterest> items)
        {
            try
            {
                if (readMode == DocumentReadMode.Open)
                {
                    OrcaManager.Instance.ResetWithNewDocument();
                    InitializeOrcaProductModel();
                }

                documentData.Clear();
                // The object id list is cleared separately from the section data itself.
                documentData.GetObjectIds().Clear();
                items.Clear();

                int majorVersion = 0;
                int minorVersion = 0;
                bool ok = true;
                archive.Read3dmChunkVersion(out majorVersion, out minorVersion);

                // A newer chunk only sets ok to false and does not return. All later reads that
                // test ok are then skipped, and the default values stay in place.
                if (majorVersion > CurrentChunkMajorVersion || (majorVersion == CurrentChunkMajorVersion && minorVersion > CurrentChunkMinorVersion))
                {
                    MessageBox.Show("The MisaDex data in the file being opened\nwas saved with a newer version of MisaDex.\nDefault values will be used for all MisaDex data.", "Error Reading MisaDex Data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    ok = false;
                }

                // A major version of zero or less means no data was written, so the method returns
                // before any nested chunk is opened.
                if (majorVersion <= 0)
                    return true;

                if (ok)
                {
                    uint typeCode = 0;
                    long chunkValue = 0;
                    // This opens the nested chunk that EndRead3dmChunk closes further down.
                    ok = archive.BeginRead3dmChunk(out typeCode, out chunkValue);
                }

                if (ok)
                {
                    // On Import, the weight/cost components referenced by the loaded databases are
                    // registered. On Open, a failed manager read re-initializes the product model.
                    ok = OrcaManager.Instance.Read(doc, archive, options, readMode);
                    if (ok)
                    {
                        if (readMode == DocumentReadMode.Import)
                            RegisterReferencedWeightCostComponents(OrcaManager.Instance.Databases);
                        UpdateFromManager();
                    }
                    else if (readMode == DocumentReadMode.Open)
                    {
                        InitializeOrcaProductModel();
                    }

                    // On Open, section colours and the polyline type are pushed to the host
                    // display whether or not the manager read succeeded.
                    if (readMode == DocumentReadMode.Open)
                        HostGlue.SetSectionColors((OnColor)OrcaManager.Instance.GetUColor(), (OnColor)OrcaManager.Instance.GetVColor(), (OnColor)OrcaManager.Instance.GetChineColor(), OrcaManager.Instance.GetOrcaDynamicAnalysisPolylineType());
                }

                if (ok)
                    ok = documentData.Read(doc, archive, options, readMode);

                // Points of interest are read when earlier steps succeeded or when the minor
                // version is above 0. The loop stops at the first item whose Read fails, but that
                // item has already been added to items.
                if (ok || minorVersion > 0)
                {
                    int count = archive.ReadInt();
                    for (int index = 0; index < count && ok; index++)
                    {
                        PointOfInterest item = new PointOfInterest();
                        ok = item.Read(doc, archive, options, readMode);
                        items.Add(item);
                    }
                }

                // Criteria data exists only from chunk version 1.1 onward, so older files skip
                // this read.
                if (ok && (majorVersion > 1 || (majorVersion == 1 && minorVersion > 0)))
                    ok = CriteriaDocumentData.Instance().Read(archive, readMode);

                // A failed close of the nested chunk also counts as a read failure.
                if (ok && !archive.EndRead3dmChunk(false))
                    ok = false;

                // This runs only when the list being read is the class's sections field and it is
                // not empty. The curve list is copied first so the replacements made in the loop
                // do not act on the live enumeration.
                if (documentData == sections && sections.Count() > 0)
                {
                    ObjectEnumeratorSettings curveSettings = new ObjectEnumeratorSettings();
                    curveSettings.ActiveObjects = true;
                    curveSettings.ObjectTypeFilter = ObjectType.Curve;
                    foreach (RhinoObject rhinoObject in new List<RhinoObject>(doc.Objects.GetObjectList(curveSettings)))
                    {
                        CurveObject curveObject = rhinoObject as CurveObject;
                        if (curveObject == null)
                            continue;

                        foreach (Section section in sections.AllSections())
                        {
                            if (section.GetGeometryReferences().Contains(curveObject.Attributes.ObjectId))
                            {
                                // Each active curve whose id appears in a section's geometry
                                // references is replaced by a section curve object that carries a
                                // duplicate of its geometry.
                                MRhinoDoc rhinoDoc = MRhinoDoc.WrapNativePointer(Interop.NativeRhinoDocPointer(doc), false, true);
                                MRhinoCurveObject replacement = HostGlue.CreateSectionCurveObject();
                                OnCurve curve = Interop.ToOnCurve(curveObject.CurveGeometry.DuplicateCurve()) as OnCurve;
                                if (curve != null)
                                {
                                    replacement.SetCurve(curve);
                                    rhinoDoc.ReplaceObject(new MRhinoObjRef(curveObject.Attributes.ObjectId), replacement, true);
                                }
                                // The break means a curve is replaced at most once even when
                                // several sections reference it. If the conversion to OnCurve
                                // gives null, the curve is left unchanged.
                                break;
                            }
                        }
                    }
                    doc.Views.Redraw();
                }

                // Runs on every path that reaches here, including failed reads, so all
                // surface-like objects pass through CfdFaceMeshes.ClearEmptyFaceAttributes.
                ObjectEnumeratorSettings solidSettings = new ObjectEnumeratorSettings();
                solidSettings.ObjectTypeFilter = ObjectType.Surface | ObjectType.Brep | ObjectType.PolysrfFilter | ObjectType.Extrusion;
                foreach (RhinoObject rhinoObject in doc.Objects.GetObjectList(solidSettings))
                {
                    CfdFaceMeshes.ClearEmptyFaceAttributes(rhinoObject);
                }

                if (!ok)
                    MessageBox.Show("An error was encountered while reading the MisaDex\ndocument data from the file. Reading of MisaDex\ndata was aborted and as a result some of this\ndata may not be correct. If possible, please save\nthe current Rhino model to a new filename and send\nthe original file to support@shipdesign.example for review.\nAlso please check MisaDex-related data in your model\nbefore continuing.", "MisaDex Reading Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return ok;
            }
            catch
            {
                MessageBox.Show("An exception was thrown while reading the MisaDex\ndocument data from the file. Reading of MisaDex\ndata was aborted and as a result some of this\ndata may not be correct. If possible, please save\nthe current Rhino model to a new filename and send\nthe original file to support@shipdesign.example for review.\nAlso please check MisaDex-related data in your model\nbefore continuing.", "MisaDex Reading Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return false;
        }

        /// <summary>
        /// Components count as equal when their Guid values match. The hash comes from the same
        /// Guid, so it stays consistent with Equals in hashed collections.
        /// </summary>
        private class WeightCostComponentComparer : IEqualityComparer<IOrcaWeightCostComponent>
        {
            public bool Equals(IOrcaWeightCostComponent component, IOrcaWeightCostComponent other)
            {
                return component.Guid.Equals(other.Guid);
            }

            public int GetHashCode(IOrcaWeightCostComponent component)
            {
                return component.Guid.GetHashCode();
            }
        }
    }
}

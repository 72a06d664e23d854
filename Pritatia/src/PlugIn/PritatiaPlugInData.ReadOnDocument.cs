/*
 * Restores the plug-in's document data from a Rhino 3dm archive when a file is read or imported.
 * ReadOnDocument empties the target document and calculation list, then reads one versioned chunk.
 * Inside that chunk it reads, in a fixed order, the manager's databases, the document, a
 * count-prefixed list of design calculations and, from chunk version 1.1 on, extra plug-in data. A
 * single success flag runs through these steps, so a failed step skips every later read.
 * Afterwards, curves referenced by sections are swapped for fresh copies, and any failure or
 * exception shows an error dialog and returns false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using SourceGrid;
using FenleLio.ProductModel;
using Pritatia.Utilities;
using Pritatia.Geometry;
using Pritatia.Stability;
using RMA.Rhino;
using RMA.OpenNURBS;
using FenleLio.Geometry;
using Pritatia.Resistance;
using Pritatia.WeightAndCost;
using Pritatia.HullAssistant.RIB;


namespace Pritatia.PlugIn
{
    public partial class PritatiaPlugInData
    {
        /// <summary>
        /// The archive must be positioned at this plug-in's chunk version. The method returns true
        /// on success or when the chunk major version is zero or less, and false otherwise.
        /// </summary>
        bool ReadOnDocument(MRhinoDoc rhinoDoc, OnBinaryArchive binaryArchive, IRhinoFileReadOptions fileReadOptions, ReadOrImport readOrImport,
            PritatiaDocument doc, IList<DesignCalcBase> designCalcList)
        {
            try
            {
                // Only a full read resets the shared manager and rebuilds the product model. An
                // import keeps the existing databases so that the imported properties can be
                // merged into them later.
                if (readOrImport == ReadOrImport.Read)
                {
                    OrcaManager.Instance.Reset();
                    InitializeOrcaProductModel();
                }

                // The targets are emptied before anything is read, so a failed read leaves them
                // empty or partly filled rather than holding earlier content.
                doc.Clear();
                doc.Designs().Clear();
                designCalcList.Clear();

                int chunkMajorVersion = 0;
                int chunkMinorVersion = 0;
                bool success = binaryArchive.Read3dmChunkVersion(ref chunkMajorVersion, ref chunkMinorVersion);

                // The comparison works on major then minor. If the current version were 1.2, a
                // chunk of 1.3 or 2.0 counts as newer, while 1.1 or 0.9 is read normally.
                if (success)
                {
                    // A chunk version above the current one cannot be parsed; the user is warned and
                    // success goes false so no further reads happen.
                    if (chunkMajorVersion > CurrentChunkMajorVersion ||
                        (chunkMajorVersion == CurrentChunkMajorVersion && chunkMinorVersion > CurrentChunkMinorVersion))
                    {
                        MessageBox.Show("The MisaDex data in the file being opened\n" +
                            "was saved with a newer version of MisaDex.\n" +
                            "Default values will be used for all MisaDex data.",
                            "Error Reading MisaDex Data", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        success = false;
                    }

                    // A major version of zero or less means there is no chunk body to open. The
                    // read ends here as a success and leaves the cleared containers empty.
                    if (chunkMajorVersion <= 0)
                    {
                        return true;
                    }

                    if (success && chunkMajorVersion > 0)
                    {
                        uint typeCode = 0;
                        int chunkValue = 0;
                        // The type code and value from the chunk header are not used afterwards;
                        // only whether the chunk opened decides whether reading goes on.
                        success = binaryArchive.BeginRead3dmChunk(ref typeCode, ref chunkValue);
                    }

                    if (success)
                    {
                        // Manager data is the first block inside the chunk. Every later read
                        // depends on this one succeeding, because the archive is read strictly in
                        // sequence.
                        success = OrcaManager.Instance.Read(rhinoDoc, binaryArchive, fileReadOptions, readOrImport);

                        if (success)
                        {
                            if (readOrImport == ReadOrImport.Import)
                            {
                                // On import, the properties that were read into the manager's
                                // databases are merged into the model already loaded.
                                MergeImportedProperties(OrcaManager.Instance.Databases);
                            }

                            UpdateFromManager();
                        }
                        else if (readOrImport == ReadOrImport.Read)
                        {
                            // After a failed full read, the product model is rebuilt so that the
                            // plug-in is left with its initial model rather than partly read data.
                            InitializeOrcaProductModel();
                        }

                        if (readOrImport == ReadOrImport.Read)
                        {
                            // Curve colours are applied on every full read, including one whose
                            // manager read failed. In that case they come from whatever the
                            // manager holds after the rebuild.
                            PritatiaPlugIn.SetCurveColors(
                                OrcaManager.Instance.FirstCurveColor(),
                                OrcaManager.Instance.SecondCurveColor(),
                                OrcaManager.Instance.ThirdCurveColor(),
                                OrcaManager.Instance.CurveColorMode());
                        }
                    }

                    if (success)
                    {
                        success = doc.Read(rhinoDoc, binaryArchive, fileReadOptions, readOrImport);
                    }

                    if (success && (chunkMajorVersion > 0 || chunkMinorVersion > 0))
                    {
                        int designCount = 0;
                        success = binaryArchive.ReadInt(ref designCount);

                        // The loop stops at the first design whose read fails. That design has
                        // already been created and is still added, so the last entry in the list
                        // may be only partly read.
                        for (int designIndex = 0; designIndex < designCount && success; designIndex++)
                        {
                            // Each entry is created as a DesignCalc and is held through the base
                            // type that the list stores.
                            DesignCalcBase mXDesignCalc = new DesignCalc();

                            success = mXDesignCalc.Read(rhinoDoc, binaryArchive, fileReadOptions, readOrImport);

                            designCalcList.Add(mXDesignCalc);
                        }
                    }

                    // The extra plug-in data exists only from chunk version 1.1 on. A 1.0 chunk
                    // skips this read, while 1.1 or 2.0 performs it.
                    if (success &&
                        ((chunkMajorVersion == 1 && chunkMinorVersion > 0) || chunkMajorVersion > 1))
                    {
                        success = PlugInDocDataGetter.Instance.Read(binaryArchive, readOrImport);
                    }

                    if (success && chunkMajorVersion > 0)
                    {
                        // A chunk that cannot be closed counts as a read failure, even when every
                        // read inside it succeeded.
                        if (!binaryArchive.EndRead3dmChunk())
                        {
                            success = false;
                        }
                    }
                }

                // Only when doc is sections and has sections: each undeleted active curve referenced by
                // a section is replaced with a fresh curve object holding a copy of its geometry.
                if (ReferenceEquals(doc, sections) && sections.SectionCount() > 0)
                {
                    MRhinoObjectIterator objectIterator = new MRhinoObjectIterator(
                        IRhinoObjectIterator.object_state.undeleted_objects,
                        IRhinoObjectIterator.object_category.active_objects);

                    objectIterator.SetObjectFilter((uint)IOn.object_type.curve_object);

                    foreach (object item in objectIterator)
                    {
                        MRhinoObject rhinoObject = item as MRhinoObject;

                        if (rhinoObject != null)
                        {
                            MRhinoCurveObject curveObject = MRhinoCurveObject.Cast(rhinoObject);

                            if (curveObject != null)
                            {
                                foreach (Section section in sections.Sections())
                                {
                                    if (section.GeometryReferences().Contains(curveObject.Attributes().m_uuid))
                                    {
                                        IOnCurve onCurve;
                                        // The replacement object gets a duplicate of the curve
                                        // geometry, so it does not share the curve instance owned
                                        // by the original object.
                                        MRhinoCurveObject replacementCurveObject = PritatiaPlugIn.CreateMRhinoCurveObject();

                                        onCurve = OnCurve.ConstCast(curveObject.Geometry());

                                        if (onCurve != null)
                                        {
                                            replacementCurveObject.SetCurve(onCurve.DuplicateCurve());

                                            rhinoDoc.ReplaceObject(
                                                new MRhinoObjRef(curveObject),
                                                replacementCurveObject, true);
                                        }

                                        // The search stops at the first section that references
                                        // the curve, so each curve is replaced at most once,
                                        // however many sections list it.
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The view is redrawn once, after all the replacements are made.
                    rhinoDoc.Redraw();
                }

                // A chunk from a newer version also arrives here with success false. In that case
                // this dialog appears after the version warning.
                if (!success)
                {
                    MessageBox.Show("An error was encountered while reading the MisaDex\n" +
                        "document data from the file. Reading of MisaDex\n" +
                        "data was aborted and as a result some of this\n" +
                        "data may not be correct. If possible, please save\n" +
                        "the current Rhino model to a new filename and send\n" +
                        "the original file to support@vendor.example for review.\n" +
                        "Also please check MisaDex-related data in your model\n" +
                        "before continuing.",
                        "MisaDex Reading Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return success;
            }
            catch
            {
                // An exception from any step above ends reading at that point. After this dialog,
                // control falls through to return false.
                MessageBox.Show("An exception was thrown while reading the MisaDex\n" +
                    "document data from the file. Reading of MisaDex\n" +
                    "data was aborted and as a result some of this\n" +
                    "data may not be correct. If possible, please save\n" +
                    "the current Rhino model to a new filename and send\n" +
                    "the original file to support@vendor.example for review.\n" +
                    "Also please check MisaDex-related data in your model\n" +
                    "before continuing.",
                    "MisaDex Reading Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // This line is reached only after an exception has been caught, because every other
            // path returns earlier.
            return false;

        }
    }
}

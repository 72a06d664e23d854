using FenleLio.Framework.Data;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pritatia.Controls;
using Pritatia.HullAssistant.Wizard.Commands;
using Pritatia.Stability;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;
using FenleLio.Framework.Utilities;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// This class is the integration class for MisaDex. It serializes the
    /// MisaDex data into the Rhino document.
    /// </summary>
    public partial class PritatiaPlugInData
    {
        #region RMA methods

        public List<RMA.Rhino.MRhinoObject> GetObjectWithUserString(string name)
        {
            var result = new List<RMA.Rhino.MRhinoObject>();
            // Reference objects are included along with active ones, so geometry from referenced
            // models is collected too.
            var it = new RMA.Rhino.MRhinoObjectIterator(RMA.Rhino.IRhinoObjectIterator.object_state.undeleted_objects, RMA.Rhino.IRhinoObjectIterator.object_category.active_and_reference_objects);

            // Section curves are chosen by HostGlue.IsSectionCurve, while bulkheads and frames are chosen by a user
            // string whose key is the requested name. Any other name returns an empty list.
            if (name == "section")
            {
                it.SetObjectFilter((uint)RMA.OpenNURBS.IOn.object_type.curve_object);
                var curve = it.First();
                while (curve != null)
                {
                    if (HostGlue.IsSectionCurve(curve))
                        result.Add(curve);
                    curve = it.Next();
                }
                return result;
            }

            if (name == "bulkhead" || name == "frame")
            {
                it.SetObjectFilter((uint)RMA.OpenNURBS.IOn.object_type.brep_object);
                var userString = "";
                var brep = it.First();
                while (brep != null)
                {
                    if (((RMA.OpenNURBS.IOnObject)brep.Attributes()).GetUserString(name, ref userString))
                    {
                        result.Add(brep);
                    }
                    brep = it.Next();
                }
            }

            return result;
        }

        #endregion


        #region TreeControl
        /// <summary>
        /// Gets the currently displayed orca tree.  Not thread safe.
        /// </summary>
        public OrcaTreeTabPages TreeTabPagesControl => treeTabPages;

        /// <summary>
        /// Gets the currently displayed orca tree.  Not thread safe.
        /// </summary>
        public OrcaTreeDockBar TreeDockbar => treeDockBar;

        #endregion

        /// <summary>
        /// This function reads the misadex chunk
        /// </summary>
        /// <returns></returns>
        public bool ReadDocument(Rhino.RhinoDoc rhinoDoc, Rhino.FileIO.BinaryArchiveReader archive, Rhino.FileIO.FileReadOptions options)
        {
            // Import, reference import and insert read into a fresh f and an empty list, so the
            // open document's data in sections and pointsOfInterest is left untouched.
            if (options.ImportMode || options.ImportReferenceMode || options.InsertMode)
            {
                return ReadDocumentChunk(rhinoDoc, archive, options, FileReadModes.Import, new SectionList(), new List<PointOfInterest>());
            }
            return ReadDocumentChunk(rhinoDoc, archive, options, FileReadModes.Open, sections, pointsOfInterest);
        }

        #region WRITE_DOCUMENT
        /// <summary>
        /// This function writes the misadex chunk
        /// </summary>
        /// <returns></returns>
        public bool WriteDocument(Rhino.RhinoDoc rhinoDoc, Rhino.FileIO.BinaryArchiveWriter archive, Rhino.FileIO.FileWriteOptions options)
        {
            bool result;
            try
            {
                //Files for older versions carry no MisaDex data.
                if (options.FileVersion < 6)
                {
                    result = true;
                    return result;
                }
                bool bSuccess = true;
                // The chunk version is written before the anonymous chunk starts. The sections
                // inside must keep this order, OrcaManager data, then sections, then the pointsOfInterest count
                // and items, then the licence, because the reader takes them back in the same
                // sequence.
                archive.Write3dmChunkVersion(CurrentChunkMajorVersion, CurrentChunkMinorVersion);
                bSuccess = archive.BeginWrite3dmChunk(RMA.OpenNURBS.TypeCodes.TC_ANONYMOUS_CHUNK, 0L);
                if (bSuccess == true)
                {
                    // UpdateFromManager runs just before OrcaManager writes, so its work is done before any
                    // section data goes into the archive.
                    UpdateFromManager();
                    bSuccess = OrcaManager.Instance.Write(rhinoDoc, archive, options);
                }
                if (bSuccess == true)
                {
                    bSuccess = sections.Write(rhinoDoc, archive, options);
                }
                if (bSuccess == true)
                {
                    // The count is written before the items so the reader knows how many to read.
                    // The loop stops at the first failed item, so a failed write can leave fewer
                    // items than the count says.
                    archive.WriteInt(pointsOfInterest.Count);
                    for (int i = 0; i < pointsOfInterest.Count && bSuccess == true; i++)
                    {
                        bSuccess = pointsOfInterest[i].Write(rhinoDoc, archive, options);
                    }
                }
                // Licence information is written only when a stability study exists, so the reader
                // has to handle a chunk that may end without it.
                if (StabilityStudy != null && bSuccess == true)
                {
                    //write out the licence information.
                    bSuccess = CriteriaDocumentData.Instance().Write(archive);
                }
                // EndWrite3dmChunk is always called once the chunk was begun, even after an
                // earlier failure, so the chunk is closed. Its failure also fails the whole write.
                if (archive.EndWrite3dmChunk() == false)
                {
                    bSuccess = false;
                }
                result = bSuccess;
            }
            catch (Exception ex)
            {
                // Exceptions are not passed on to the caller. The user gets a warning and the
                // method returns false.
                MessageBox.Show("Error occurred while writing MisaDex document data.\n\n" + ex.Message, "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                result = false;
            }
            return result;
        }

        //RMA implementation
        /// <summary>
        /// This function writes the misadex chunk
        /// </summary>
        /// <returns></returns>
        public bool WriteDocument(RMA.Rhino.MRhinoDoc rhinoDoc, RMA.OpenNURBS.OnBinaryArchive archive, RMA.Rhino.IRhinoFileWriteOptions options)
        {
            bool result;
            try
            {
                // Selected-only saves and saves as version 2 or 3 files write no MisaDex chunk and
                // still report success.
                if (options.Mode(RMA.Rhino.IRhinoFileWriteOptions.ModeFlag.SelectedMode))
                {
                    return true;
                }
                if (options.Mode(RMA.Rhino.IRhinoFileWriteOptions.ModeFlag.AsVersion2Mode))
                {
                    return true;
                }
                if (options.Mode(RMA.Rhino.IRhinoFileWriteOptions.ModeFlag.AsVersion3Mode))
                {
                    return true;
                }
                // Here the chunk is begun only if the version write succeeded, and the end is
                // called only inside that branch.
                bool bSuccess = archive.Write3dmChunkVersion(CurrentChunkMajorVersion, CurrentChunkMinorVersion);
                if (bSuccess == true)
                {
                    bSuccess = archive.BeginWrite3dmChunk(RMA.OpenNURBS.TypeCodes.TC_ANONYMOUS_CHUNK, 0);
                    if (bSuccess == true)
                    {
                        UpdateFromManager();
                        bSuccess = OrcaManager.Instance.Write(rhinoDoc, archive, options);
                    }
                    if (bSuccess == true)
                    {
                        bSuccess = sections.Write(rhinoDoc, archive, options);
                    }
                    if (bSuccess == true)
                    {
                        bSuccess = archive.WriteInt(pointsOfInterest.Count);
                        for (int i = 0; i < pointsOfInterest.Count && bSuccess == true; i++)
                        {
                            bSuccess = pointsOfInterest[i].Write(rhinoDoc, archive, options);
                        }
                    }
                    if (StabilityStudy != null && bSuccess == true)
                    {
                        //write out the licence information.
                        bSuccess = CriteriaDocumentData.Instance().Write(archive);
                    }
                    if (archive.EndWrite3dmChunk() == false)
                    {
                        bSuccess = false;
                    }
                }
                result = bSuccess;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error occurred while writing MisaDex document data.\n\n" + ex.Message, "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                result = false;
            }
            return result;
        }
        #endregion


        #region UPDATE_REFS
        /// <summary>
        /// Registers the weight and cost components of the studies held in the referenced databases.
        /// </summary>
        private void RegisterReferencedWeightCostComponents(IList<FenleLio.Framework.IDatabase> databases)
        {
            if (databases == null)
                return;

            // A single entry is only the model itself, so with no referenced databases there is
            // nothing to register.
            if (databases.Count <= 1)
                return;

            IRootTaxon root;
            ITaxonomy studiesTax;
            IReferenceable modelRef;

            string entryPointMoniker;
            Guid guid = Guid.Empty;
            string dbMon = null;
            string taxon = null;
            Guid UID = Guid.Empty;

            //Database zero is the model itself; only the referenced databases are visited.
            for (int i = 1; i < databases.Count; ++i)
            {
                // Refreshes the reference cache on every pass, before the moniker lookup, so
                // objects loaded with this referenced database can be found by UID below.
                ObjectCacheManager.Singleton.UpdateReferenceableObjects();

                entryPointMoniker = databases[i].GetEntryPointMoniker("ProductModel")?.MonikerAsString ?? string.Empty;

                if (entryPointMoniker != string.Empty)
                {
                    modelRef = null;
                    // When the moniker cannot be parsed, or the UID is not cached, modelRef stays
                    // null and this database is skipped.
                    if (XmlMonikerFactory.Parse(entryPointMoniker, ref guid, ref dbMon, ref taxon, ref UID))
                    {
                        if (ObjectCacheManager.Singleton.ReferenceableObjectExists(UID) == true)
                        {
                            modelRef = ObjectCacheManager.Singleton.GetCachedObject(UID);
                        }
                    }
                    root = modelRef as IRootTaxon;
                    if (root != null)
                    {
                        studiesTax = ((ITaxon)root).Find("Studies") as ITaxonomy;
                        IList<IStudy> studyList = new List<IStudy>();
                        if (studiesTax != null)
                        {
                            foreach (ILeafTaxon leafTaxon in ((ITaxon)studiesTax).GetLeafDescendents())
                            {
                                if (leafTaxon.Data is IStudy)
                                {
                                    IStudy data = leafTaxon.GetBoundData() as IStudy;
                                    studyList.Add(data);
                                }
                            }
                        }

                        foreach (IStudy study in studyList)
                        {
                            if (!(study is Pritatia.WeightAndCost.WeightCostStudy))
                                continue;

                            //Find all the leaf taxons in the component's taxonomy.
                            //A weight and cost component is added to the
                            //instance list in OrcaManager.
                            foreach (ILeafTaxon leafTax in ((ITaxon)study.ConceptTaxonomy).GetLeafDescendents())
                            {
                                if (leafTax.Data is IConcept)
                                {
                                    IConcept concept = leafTax.GetBoundData() as IConcept;
                                    foreach (ILeafTaxon leafTaxon in ((ITaxon)concept.ComponentTaxonomy).GetLeafDescendents())
                                    {
                                        IOrcaWeightCostComponent component = null;
                                        IReferenceable rco;
                                        if (leafTaxon.Data is IOrcaWeightCostComponent)
                                        {
                                            // A component whose data cannot be bound is skipped.
                                            // The InvalidOperationException is swallowed and
                                            // component stays null.
                                            try
                                            {
                                                component = leafTaxon.GetBoundData() as IOrcaWeightCostComponent;
                                            }
                                            catch (InvalidOperationException)
                                            {
                                            }
                                            if (component != null)
                                            {
                                                // Only components for which HasModelObject() is false, or which
                                                // have a RhinoObject, are registered; others are
                                                // left out of the instance list.
                                                if (((IOrcaComponent)component).HasModelObject() == false || ((IOrcaComponent)component).RhinoObject != null)
                                                {
                                                    // A component already registered with OrcaManager is
                                                    // skipped, so a component reachable from more than
                                                    // one concept or database is added once.
                                                    if (OrcaManager.Instance.IsStored((IReferenceable)component) == false)
                                                    {
                                                        OrcaManager.Instance.AddInstance((IReferenceable)component);

                                                        // If the study rejects the component after it was
                                                        // added as an instance, the instance is deleted
                                                        // again so OrcaManager keeps no orphan.
                                                        if (WeightCostStudy.AddComponent(((ITaxon)leafTaxon).Name, component, true) == false)
                                                        {
                                                            rco = (IReferenceable)component;
                                                            OrcaManager.Instance.Delete(ref rco);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The concept is updated once, after all its components are
                                    // handled, and also when none were added.
                                    OrcaManager.Instance.Update((IReferenceable)concept);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}

/*
 * Checks the product model held by the plug-in data against the active Rhino document and repairs
 * it, appending each change to a text log in the common application data folder. Component taxa
 * whose data cannot be bound or whose geometry is gone are removed. Weight/cost components found
 * there are then matched against Rhino objects and block definition objects, and any left
 * unmatched are deleted. Finally the stability study is cut down to one design and one non-design
 * simulation and concept, missing concepts are rebuilt, and the fluid density is set to salt
 * water.
 */
using FenleLio.Framework.Data;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel.Design;

using RMA.OpenNURBS;
using RMA.Rhino;

using Rhino.Runtime;
using Rhino.PlugIns;
using Rhino.UI;

using Aga.Controls.Tree;

using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.Framework.Business;
using FenleLio.Math;
using FenleLio.Geometry;
using OpenNURBS = RMA.OpenNURBS;
using MRhino = RMA.Rhino;

using Norsavan.ProductModel;

using Pritatia.Forms;
using Pritatia.Utilities;

using ProductModel = FenleLio.ProductModel;

namespace Pritatia.PlugIn
{
  public partial class PritatiaPlugInData
  {
    /// <summary>
    /// Runs in a fixed order: the component pass fills the weight/cost dictionary, and the two
    /// Rhino object passes remove matched entries from it. Only after both passes does the deletion
    /// loop treat what is left as unreferenced. Any exception stops the remaining steps, is logged
    /// and is reported in a warning box.
    /// </summary>
    void CleanupOrcaProductModel()
    {
      // Created on the first location mismatch and reused for every later one, so its Remeber
      // value carries over. A value of 1 replaces the point without asking, and 0 shows the dialog
      // each time.
      PtObjMismatchForm mismatchform = null;
      // Stays null if the log cannot be opened, so every write below is guarded by a null check.
      StreamWriter logfile = null;
      try
      {
        // The log goes in the shared application data folder, under MisaDex.
        string logfilename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MisaDex\\MisaDexProductModelLog.txt";
        // A log over 10240000 bytes is deleted so that the append below starts a fresh file, which
        // keeps the log from growing without limit.
        if (File.Exists(logfilename))
        {
          FileInfo fileinfo = new FileInfo(logfilename);
          if (fileinfo != null && fileinfo.Length > 10240000)
            File.Delete(logfilename);
        }
        try
        {
          // The true argument opens the file for appending, so each run adds a new header block
          // after earlier runs.
          logfile = new StreamWriter(logfilename, true);
        }
        catch (Exception)
        {
          // If the log cannot be opened, cleanup goes on without logging instead of failing.
          logfile = null;
        }
        if (logfile != null)
          logfile.WriteLine("\r\n\r\nMisaDex Version {0} Product Model Log - {1}", ((Rhino.PlugIns.PlugIn)OrcaPlugIn).Version, DateTime.Now);

        // Called before any taxon data is bound in the loops below.
        ObjectCacheManager.Singleton.UpdateReferenceableObjects();
        // Keys are compared with MRhinoObjectIdComparer rather than default equality. The
        // ContainsKey and Remove calls in the Rhino object passes use components obtained from
        // Rhino objects, and they match entries through this comparer.
        Dictionary<Pritatia.WeightAndCost.IOrcaWeightCostComponent, ILeafTaxon> weightcostdictionary =
          new Dictionary<Pritatia.WeightAndCost.IOrcaWeightCostComponent, ILeafTaxon>(new MRhinoObjectIdComparer());
        if (Studies != null)
          foreach (ProductModel.IStudy studyitem in Studies)
            foreach (ILeafTaxon leaf in ((ITaxon)studyitem.ConceptTaxonomy).GetLeafDescendents())
            {
              // The type test on Data skips leaves that are not concepts before GetBoundData is
              // called for them.
              if (!(leaf.Data is ProductModel.IConcept))
                continue;
              ProductModel.IConcept concept = leaf.GetBoundData() as ProductModel.IConcept;
              foreach (ILeafTaxon componenttaxon in ((ITaxon)concept.ComponentTaxonomy).GetLeafDescendents())
              {
                if (!(componenttaxon.Data is IOrcaComponent))
                  continue;
                IOrcaComponent component = null;
                // When binding throws InvalidOperationException, the taxon is removed and
                // component stays null, so the null check after this block skips it.
                try
                {
                  component = componenttaxon.GetBoundData() as IOrcaComponent;
                }
                catch (InvalidOperationException)
                {
                  if (logfile != null)
                    logfile.WriteLine("Couldn't bind Orca component associated with taxon '{0}'. Removing taxon.", componenttaxon.Name);
                  int bindtaxonindex = componenttaxon.Parent.IndexOf(componenttaxon);
                  if (bindtaxonindex >= 0)
                    componenttaxon.Parent.RemoveChildTaxonAt(bindtaxonindex);
                }
                if (component == null)
                  continue;

                // A geometric component whose Rhino object is null is deleted from the manager
                // only when its moniker is valid. Its taxon is removed in either case.
                if (component.IsGeometric && component.RhinoObject == null)
                {
                  IReferenceable reference = component;
                  IXmlMoniker moniker = reference.GetMoniker();
                  if (moniker != null && moniker.HasValidMonikerString)
                    OrcaManager.Singleton.Delete(ref reference);
                  int taxonindex = componenttaxon.Parent.IndexOf(componenttaxon);
                  if (taxonindex >= 0)
                    componenttaxon.Parent.RemoveChildTaxonAt(taxonindex);
                  if (logfile != null)
                    logfile.WriteLine("Orca component associated with taxon '{0}' and with guid '{1}' has no valid Rhino geometry. Removing component and taxon.",
                    componenttaxon.Name, ((IReferenceable)component).Guid);
                  continue;
                }

                // Only geometric weight/cost components go on. Each one reaches the dictionary Add
                // at the end of this loop, even when the Rhino lookup below finds nothing.
                Pritatia.WeightAndCost.IOrcaWeightCostComponent wccomponent = component as Pritatia.WeightAndCost.IOrcaWeightCostComponent;
                if (wccomponent == null || !component.IsGeometric)
                  continue;

                MRhinoObject rhinoobject = RhUtil.RhinoApp().ActiveDoc().LookupObject(component.Id);
                if (rhinoobject != null)
                {
                  string usertext = string.Empty;
                  // The user string is rewritten when it is absent or does not parse into a
                  // moniker. The attributes are copied, edited and passed to ModifyAttributes.
                  if (!rhinoobject.Attributes().GetUserString("OrcaComponent", ref usertext) ||
                    XmlMonikerFactory.CreateMonikerFromString(usertext) == null)
                  {
                    MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(rhinoobject.Attributes());
                    attributes.SetUserString("OrcaComponent", ((IReferenceable)component).GetMoniker().MonikerAsString());
                    rhinoobject.ModifyAttributes(attributes, true, true);
                    if (logfile != null)
                      logfile.WriteLine("Reassigning user string for Orca weight/cost component associated with taxon '{0}' and with guid '{1}'.",
                      componenttaxon.Name, ((IReferenceable)component).Guid);
                  }
                  // Only point objects not yet verified are checked. LocationVerified is set
                  // before the comparison, so each component is checked once whatever the user
                  // answers.
                  if (rhinoobject.Geometry().ObjectType() == IOn.object_type.point_object && !wccomponent.LocationVerified)
                  {
                    // For a point object the bounding box center is the point itself. For example,
                    // a point at (1,2,3) with a center of mass of (1,2,3.5) is 0.5 apart, which is
                    // more than EffZero, so it counts as a mismatch.
                    On3dPoint computed = rhinoobject.BoundingBox().Center();
                    On3dPoint assigned = GeometryConversion.ToOn3dPoint(((ProductModel.IMass)component).CenterOfMass);
                    wccomponent.LocationVerified = true;
                    if (assigned.DistanceTo(computed) > FenleLio.Math.Utility.EffZero)
                    {
                      if (mismatchform == null)
                        mismatchform = new PtObjMismatchForm();
                      mismatchform.ObjName = rhinoobject.Attributes().m_name;
                      mismatchform.Computed = computed;
                      mismatchform.Assigned = assigned;
                      if (mismatchform.Remeber == 1 ||
                        (mismatchform.Remeber == 0 && mismatchform.ShowDialog() == System.Windows.Forms.DialogResult.Yes))
                      {
                        MRhinoObjRef objref = new MRhinoObjRef(rhinoobject);
                        // Replaces the Rhino object with a point at the component's assigned
                        // center of mass, so the geometry follows the model.
                        RhUtil.RhinoApp().ActiveDoc().ReplaceObject(objref, assigned);
                      }
                    }
                  }
                }
                // If the comparer treats a second component as equal to one already added, Add
                // throws, and the outer catch ends the remaining cleanup.
                weightcostdictionary.Add(wccomponent, componenttaxon);
              }
              // Called once per concept, after all of its component taxa have been handled.
              OrcaManager.Singleton.Update((IReferenceable)concept);
            }

        // For undeleted active objects: when the component read from the object carries a
        // different Id, the object's user string is cleared. Otherwise the component is
        // referenced, so it is removed from the dictionary.
        foreach (MRhinoObject rhinoobject in new MRhinoObjectIterator(
          IRhinoObjectIterator.object_state.undeleted_objects, IRhinoObjectIterator.object_category.active_objects))
        {
          Pritatia.WeightAndCost.IOrcaWeightCostComponent component = Pritatia.WeightAndCost.WeightCostStudy.GetOrcaWeightCostComponentFromRhinoBlockInstance(rhinoobject);
          if (component == null)
            continue;
          if (((IOrcaComponent)component).Id != rhinoobject.ModelObjectId())
          {
            rhinoobject.Attributes().SetUserString("OrcaComponent", string.Empty);
            if (logfile != null)
              logfile.WriteLine("Clearing Orca weight/cost component information from Rhino object with ID '{0}'.", rhinoobject.ModelObjectId());
          }
          else if (weightcostdictionary.ContainsKey(component))
            weightcostdictionary.Remove(component);
        }
        // The same matching for instance definition objects, with the user string cleared on the
        // object itself.
        foreach (MRhinoObject rhinoobject in new MRhinoObjectIterator(
          IRhinoObjectIterator.object_state.idef_objects, IRhinoObjectIterator.object_category.active_objects))
        {
          Pritatia.WeightAndCost.IOrcaWeightCostComponent component = Pritatia.WeightAndCost.WeightCostStudy.GetOrcaWeightCostComponentFromRhinoBlockInstance(rhinoobject);
          if (component == null)
            continue;
          if (((IOrcaComponent)component).Id != rhinoobject.ModelObjectId())
          {
            rhinoobject.SetUserString("OrcaComponent", string.Empty);
            if (logfile != null)
              logfile.WriteLine("Clearing Orca weight/cost component information from Rhino block instance definition object with ID '{0}'.",
              rhinoobject.ModelObjectId());
          }
          else if (weightcostdictionary.ContainsKey(component))
            weightcostdictionary.Remove(component);
        }

        // Entries that are still here matched no Rhino object in either pass, so each is deleted
        // along with its taxon. Leaves with null data or no parent are skipped.
        foreach (ILeafTaxon leaf in weightcostdictionary.Values)
        {
          IReferenceable component = leaf.Data as IReferenceable;
          if (component == null || leaf.Parent == null)
            continue;
          OrcaManager.Singleton.Delete(ref component);
          int taxonindex = leaf.Parent.IndexOf(leaf);
          if (taxonindex >= 0)
            leaf.Parent.RemoveChildTaxonAt(taxonindex);
          if (logfile != null)
            logfile.WriteLine("Orca component associated with taxon '{0}' and with guid '{1}' is not referenced. Removing component and taxon.",
            leaf.Name, component.Guid);
        }

        Pritatia.Stability.IStabilityStudy stabilitystudy = StabilityStudy;
        if (stabilitystudy != null)
        {
          Pritatia.Stability.IStabilitySimulation designSim = null;
          Pritatia.Stability.IStabilitySimulation uwSim = null;
          Pritatia.Stability.IStabilityConcept designConcept = null;
          Pritatia.Stability.IStabilityConcept uwConcept = null;

          // The first design simulation and the first non-design simulation are kept, and every
          // later one is removed and deleted. For example, D1, U1, D2 keeps D1 and U1 and drops
          // D2. A leaf not found in its parent is left alone.
          foreach (ILeafTaxon leaf in ((ITaxon)((ProductModel.IStudy)stabilitystudy).SimulationTaxonomy).GetLeafDescendents())
          {
            if (!(leaf.Data is Pritatia.Stability.IStabilitySimulation))
              continue;
            Pritatia.Stability.IStabilitySimulation simulation = leaf.GetBoundData() as Pritatia.Stability.IStabilitySimulation;
            if (simulation.IsDesign)
            {
              if (designSim == null)
              {
                designSim = simulation;
                continue;
              }
            }
            else if (uwSim == null)
            {
              uwSim = simulation;
              continue;
            }
            int taxonindex = leaf.Parent.IndexOf(leaf);
            if (taxonindex < 0)
              continue;
            leaf.Parent.RemoveChildTaxonAt(taxonindex);
            IReferenceable reference = simulation;
            OrcaManager.Singleton.Delete(ref reference);
          }

          // A concept is kept only if it is the first of its kind and belongs to the kept
          // simulation of that kind, or if no such simulation was kept. For example, if the design
          // simulation points to C2, a design concept C1 seen first is dropped and C2 is kept.
          foreach (ILeafTaxon leaf in (IEnumerable<ITaxon>)((ProductModel.IStudy)stabilitystudy).ConceptTaxonomy)
          {
            if (!(leaf.Data is Pritatia.Stability.IStabilityConcept))
              continue;
            Pritatia.Stability.IStabilityConcept stabilityconcept = leaf.GetBoundData() as Pritatia.Stability.IStabilityConcept;
            if (stabilityconcept.IsDesign)
            {
              if (designConcept == null && (designSim == null || designSim.Concept == stabilityconcept))
              {
                designConcept = stabilityconcept;
                continue;
              }
            }
            else if (uwConcept == null && (uwSim == null || uwSim.Concept == stabilityconcept))
            {
              uwConcept = stabilityconcept;
              continue;
            }
            int taxonindex = leaf.Parent.IndexOf(leaf);
            if (taxonindex < 0)
              continue;
            leaf.Parent.RemoveChildTaxonAt(taxonindex);
            IReferenceable reference = stabilityconcept;
            OrcaManager.Singleton.Delete(ref reference);
          }

          // If no design concept was kept, a new one is registered, appended to the concept
          // taxonomy and then filled.
          if (designConcept == null)
          {
            designConcept = new Pritatia.Stability.StabilityConcept();
            designConcept.IsDesign = true;
            OrcaManager.Singleton.AddInstance((IReferenceable)designConcept);
            ((ProductModel.IStudy)stabilitystudy).ConceptTaxonomy.AppendChildTaxon("Design Stability Concept", (IPersistable)designConcept);
            // Stays true only if every component displacer of the non-design concept has Mirror
            // set.
            bool mirror = true;

            // The Rhino objects behind the non-design concept's components are passed to
            // UpdateStabilityConcept with true. Components with no Rhino object are skipped.
            if (uwConcept != null)
            {
              List<IRhinoObject> selectedobjects = new List<IRhinoObject>();
              foreach (IDisplacer disp in uwConcept.GetDisplacers())
              {
                if (!(disp is IOrcaComponent))
                  continue;
                IOrcaComponent component = disp as IOrcaComponent;
                if (!disp.Mirror)
                  mirror = false;
                MRhinoObject rhinoobject = RhUtil.RhinoApp().ActiveDoc().LookupObject(component.Id);
                if (rhinoobject != null)
                  selectedobjects.Add(rhinoobject);
              }
              if (selectedobjects.Count > 0)
              {
                UpdateStabilityConcept(true, selectedobjects, mirror);
                // Unless the height is overridden, the bounding boxes of the selected objects are
                // merged into one. Its center then sets InitialState.Z to the negative of that
                // point's vertical component.
                if (designSim != null && !designSim.OverrideInitialHeight)
                {
                  OnBoundingBox bbox = new OnBoundingBox();
                  foreach (IRhinoObject ro in selectedobjects)
                    ro.GetTightBoundingBox(ref bbox, true);
                  if (bbox.IsValid())
                    designSim.InitialState.Z = -OrcaManager.Singleton.VerticalComponent(bbox.Center());
                }
              }
            }

            // Builds a design simulation for the new concept from the kept one's settings. The
            // height argument is -Z times the sign of gravity's vertical component; for example, Z
            // = -2 with downward gravity (sign -1) gives -2.
            if (designSim != null)
            {
              IList<double> gzangles = new List<double>();
              Pritatia.Stability.IStabilityAnalysis analysis = designSim.Analysis;
              if (analysis is Pritatia.Stability.IntactStabilityAnalysis)
                gzangles = (analysis as Pritatia.Stability.IntactStabilityAnalysis).GZMaxAngleList();
              CreateStabilitySimulation(true, designSim.IsLinkedToWeightCostStudy, mirror, designConcept,
                designSim.Scenario, -designSim.InitialState.Z * System.Math.Sign(OrcaManager.Singleton.VerticalComponent(OrcaManager.Singleton.LocalGravity)),
                designSim.OverrideInitialHeight, designSim.Analysis.SectionNames(),
                analysis.AnalysisType == Pritatia.Stability.StabilityAnalysisType.Intact,
                gzangles, null, designSim.HideVCG, designSim.SortBy);
            }
          }

          // The non-design concept is rebuilt in the same way as the design one, except that no
          // displacers are copied and MirrorGeometry comes from the kept simulation.
          if (uwConcept == null)
          {
            uwConcept = new Pritatia.Stability.StabilityConcept();
            uwConcept.IsDesign = false;
            OrcaManager.Singleton.AddInstance((IReferenceable)uwConcept);
            ((ProductModel.IStudy)stabilitystudy).ConceptTaxonomy.AppendChildTaxon("Stability Concept", (IPersistable)uwConcept);

            if (uwSim != null)
            {
              IList<double> gzangles = new List<double>();
              Pritatia.Stability.IStabilityAnalysis analysis = uwSim.Analysis;
              if (analysis is Pritatia.Stability.IntactStabilityAnalysis)
                gzangles = (analysis as Pritatia.Stability.IntactStabilityAnalysis).GZMaxAngleList();
              CreateStabilitySimulation(false, uwSim.IsLinkedToWeightCostStudy, uwSim.MirrorGeometry, uwConcept,
                uwSim.Scenario, -uwSim.InitialState.Z * System.Math.Sign(OrcaManager.Singleton.VerticalComponent(OrcaManager.Singleton.LocalGravity)),
                uwSim.OverrideInitialHeight, uwSim.Analysis.SectionNames(),
                analysis.AnalysisType == Pritatia.Stability.StabilityAnalysisType.Intact,
                gzangles, null, uwSim.HideVCG, uwSim.SortBy);
            }
          }

          // The density is written only when it differs from salt water, so after this step it
          // always equals the salt water value.
          if (stabilitystudy.GetConditions().FluidProperties.MassDensityFluid != OrcaManager.Singleton.DensitySaltWater)
            stabilitystudy.GetConditions().FluidProperties.MassDensityFluid = OrcaManager.Singleton.DensitySaltWater;
          // Called after all stability changes so that the study is updated once.
          OrcaManager.Singleton.Update((IReferenceable)stabilitystudy);
        }
      }
      catch (Exception e)
      {
        // Only the exception message is logged, before the warning box is shown.
        if (logfile != null)
          logfile.WriteLine(e.Message);
        System.Windows.Forms.MessageBox.Show("Error occurred during MisaDex Product Model cleanup.", 
          "MisaDex Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      finally
      {
        // Runs on both success and failure, so the log is closed even when cleanup stops early.
        if (logfile != null)
          logfile.Close();
      }
    }
  }
}

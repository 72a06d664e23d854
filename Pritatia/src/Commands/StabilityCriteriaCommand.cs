/*
 * Runs an interactive Rhino command that checks stability criteria against the vessel's design
 * condition. RunCommand loops around a modal evaluation form. The OK result validates the design
 * condition (a VCG set point, deck edges and downflood points when the criteria need them, and
 * unit consistency), builds a StabilityCriteriaSimulation, runs it through the plug-in singleton
 * and shows a result form; other results launch a helper command or edge picking and then show the
 * form again. Deck edge picks are kept in the deckEdges field across runs of the same command
 * instance. pickDeckEdges and selectDisplacers both use commandContext, which RunCommand sets
 * before either is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RMA.Rhino;
using Pritatia.Stability;
using FenleLio.ProductModel;
using Pritatia.PlugIn;
using System.Windows.Forms;
using Norsavan.ProductModel;
using Pritatia.Utilities;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using RMA.OpenNURBS;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.Commands
{
    public class StabilityCriteriaCommand : MRhinoScriptCommand
    {
        public override System.Guid CommandUUID()
        {
            return new
                System.Guid("{3078126f-7d47-4372-8123-3e630920d902}");
        }
        public override string EnglishCommandName() { return "OrcaStabilityCriteria";}

        /// <summary>
        /// Builds a compiled-help URL that points into the Help folder next to the plug-in
        /// assembly, and returns true so a help URL is offered.
        /// </summary>
        public override bool ContextHelpURL(ref string URL)
        {
            URL = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_QuickStart_Design_Hydrostatics.htm", System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        /// <summary>
        /// Created once and then reused, so the criteria chosen in the form carry over between
        /// dialog passes and between runs of this command instance.
        /// </summary>
        private StabilityEvaluationForm evaluationForm;
        /// <summary>
        /// Keyed by Rhino object id. A null or empty list means the whole object was picked as a
        /// curve; otherwise the list holds the brep edge component indices picked on that object.
        /// </summary>
        private Dictionary<System.Guid, List<OnCOMPONENT_INDEX>> deckEdges;
        /// <summary>
        /// Kept so that pickDeckEdges and selectDisplacers can reach the active document, which
        /// they read through m_doc.
        /// </summary>
        private IRhinoCommandContext commandContext;
        /// <summary>
        /// When true, RunCommand prints each criterion with its limits, angles and requirement
        /// before the simulation runs.
        /// </summary>
        private bool showPreRunDetails;

		public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // Authorization gate: expectedKey comes from a seeded random value. The command goes
            // on only if the value from PritatiaMath.Max lies in (expectedKey, expectedKey + 3]
            // and PritatiaMath.Abs for the named module returns exactly expectedKey; otherwise
            // licenseMessage, filled by those calls, is shown and the command fails.
            int randomValue = new Random((int)DateTime.Now.Date.TimeOfDay.TotalMilliseconds).Next(1, 500);
            long expectedKey = (555L + randomValue * 223L % 333L + 198024L + 308580L + 41213745L) % 10000L;
            string licenseMessage = null;
            long licenseKey = PritatiaMath.Max(ref licenseMessage, false, false);
            if (licenseKey <= expectedKey || licenseKey > expectedKey + 3L || PritatiaMath.Abs(1L, "Hull Form Modeling", ref licenseMessage) != expectedKey)
            {
                MessageBox.Show(licenseMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return IRhinoCommand.result.failure;
            }

            PritatiaPlugInData singleton = PritatiaPlugInData.Singleton;
            commandContext = context;
            // Created only on the first run, so edges picked earlier are kept for later runs.
            if (deckEdges == null)
                deckEdges = new Dictionary<Guid, List<OnCOMPONENT_INDEX>>();

            // Scripted runs only print a notice and return nothing, because everything below
            // relies on dialogs and interactive picking.
            if (!context.IsInteractive())
            {
                RhUtil.RhinoApp().Print(string.Format("The script version of the {0} command is under construction\n", (object)this.EnglishCommandName()));
                return IRhinoCommand.result.nothing;
            }

            // Takes the first leaf taxon whose bound data is a design stability simulation. The
            // result may stay null, which selectDisplacers accepts by just clearing the selection.
            IStabilitySimulation designSimulation = null;
            foreach (FenleLio.Framework.ITaxon taxon in ((IStudy)singleton.StabilityStudy).SimulationTaxonomy)
            {
                FenleLio.Framework.ILeafTaxon leafTaxon = (FenleLio.Framework.ILeafTaxon)taxon;
                if (leafTaxon.Data is IStabilitySimulation && (leafTaxon.GetBoundData() as IStabilitySimulation).IsDesign)
                {
                    designSimulation = leafTaxon.GetBoundData() as IStabilitySimulation;
                    break;
                }
            }

            if (evaluationForm == null)
                evaluationForm = new StabilityEvaluationForm(singleton);

            // Retry, Yes and No each do a side action and then loop back to the form. Cancel
            // leaves the command, and only OK goes on to validation and the run.
            while (true)
            {
                // Highlights the design condition's displacers before the modal form opens, so the
                // user can see which geometry will be analysed.
                selectDisplacers(designSimulation);
                DialogResult dialogResult = evaluationForm.ShowDialog();
                OnCurveArray deckEdgeCurves = null;

                if (dialogResult == DialogResult.Retry)
                    this.pickDeckEdges();

                if (dialogResult == DialogResult.Yes)
                    RhUtil.RhinoApp().RunScript("_OrcaDefineDesignSimulation");
                else if (dialogResult == DialogResult.No)
                    RhUtil.RhinoApp().RunScript("_OrcaPointsOfInterest");

                if (dialogResult == DialogResult.Cancel)
                    return IRhinoCommand.result.cancel;

                if (dialogResult != DialogResult.OK)
                    continue;

                // Never changed below, so the result form always gets an empty description.
                string analysisDescription = string.Empty;
                bool searchForDesign = true;
                // Scans the taxonomy again because a design condition may have been defined since
                // the first scan. The loop repeats only when none was found and the user agrees to
                // define one now. A simulation found earlier is kept, because this search only
                // replaces designSimulation when it finds a match.
                while (searchForDesign)
                {
                    searchForDesign = false;
                    foreach (FenleLio.Framework.ITaxon taxon in ((IStudy)singleton.StabilityStudy).SimulationTaxonomy)
                    {
                        FenleLio.Framework.ILeafTaxon leafTaxon = (FenleLio.Framework.ILeafTaxon)taxon;
                        if (leafTaxon.Data is IStabilitySimulation && (leafTaxon.GetBoundData() as IStabilitySimulation).IsDesign)
                        {
                            designSimulation = leafTaxon.GetBoundData() as IStabilitySimulation;
                            break;
                        }
                    }
                    if (designSimulation == null && MessageBox.Show("No Design Condition was found. Do you want to define a Design Condition now?", "MisaDex Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        searchForDesign = true;
                        RhUtil.RhinoApp().RunScript("_OrcaDefineDesignSimulation");
                    }
                }
                // Reached when the user declined to define a design condition.
                if (designSimulation == null)
                    return IRhinoCommand.result.cancel;

                // Checks every controller of every operational objective. At least one controller
                // must have MassProperty equal to "VCG" and a non-null SetPoint, or the command
                // cancels.
                bool vcgDefined = false;
                foreach (FenleLio.ProductModel.IOperationalObjective objective in ((ISimulation)designSimulation).Scenario.OperationalObjectives)
                {
                    foreach (ObjectQualifier controller in ((OperationalObjective)objective).Controllers)
                        if (controller.GetQualifierValue("MassProperty") as string == "VCG" && controller.GetQualifierValue("SetPoint") != null)
                            vcgDefined = true;
                }
                if (!vcgDefined)
                {
                    MessageBox.Show("Please define a VCG in the design condition.", "VCG Needed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return IRhinoCommand.result.cancel;
                }

                // Highlights the displacers again, because designSimulation may have changed since
                // the form was shown.
                selectDisplacers(designSimulation);
                OnXform mirrorTransform = new OnXform();
                // A mirror through the origin with the centerplane normal. It is used to add the
                // opposite-side copy of each deck edge when the simulation mirrors geometry.
                mirrorTransform.Mirror(new On3dPoint(0d, 0d, 0d), OrcaManager.Instance.CenterplaneNormal());

                // Setup deck edges for deck edge immersion calculations.
                if (evaluationForm.EvaluationCriteria.DeckEdgesNeeded())
                {
                    // If no edges have been stored yet, the user is asked once to pick them. If
                    // none are picked, the command cancels.
                    if (deckEdges.Count == 0)
                    {
                        MessageBox.Show("Deck Edges are needed, please select all deck edges.", "Deck Edges", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.pickDeckEdges();
                        selectDisplacers(designSimulation);
                        if (deckEdges.Count == 0)
                            return IRhinoCommand.result.cancel;
                    }
                    try
                    {
                        // Builds duplicates of the stored edges. Ids that are no longer in the
                        // document are skipped. Entries with component indices give one brep edge
                        // per index; entries without them are read as curve objects. With
                        // MirrorGeometry on, each curve also gets a mirrored copy, so a brep with
                        // two picked edges gives four curves.
                        deckEdgeCurves = new OnCurveArray();
                        foreach (Guid key in deckEdges.Keys)
                        {
                            MRhinoObject rhinoObject = RhUtil.RhinoApp().ActiveDoc().LookupObject(key);
                            if (rhinoObject == null)
                                continue;
                            IOnCurve edgeCurve = null;
                            if (deckEdges[key] != null && deckEdges[key].Count != 0)
                            {
                                foreach (OnCOMPONENT_INDEX onCOMPONENT_INDEX in deckEdges[key])
                                {
                                    edgeCurve = OnCurve.ConstCast(rhinoObject.Geometry().BrepForm().BrepComponent((IOnCOMPONENT_INDEX)onCOMPONENT_INDEX));
                                    deckEdgeCurves.Append(edgeCurve.DuplicateCurve());
                                    if (designSimulation.MirrorGeometry)
                                    {
                                        OnCurve mirroredEdge = edgeCurve.DuplicateCurve();
                                        ((OnGeometry)mirroredEdge).Transform(mirrorTransform);
                                        deckEdgeCurves.Append(mirroredEdge);
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                // If the object is not a curve object, edgeCurve stays null. The
                                // following DuplicateCurve then throws, and the catch below turns
                                // that into the "Could not find edges" failure.
                                IRhinoCurveObject curveObject = MRhinoCurveObject.ConstCast((IOnObject)rhinoObject);
                                if (curveObject != null)
                                    edgeCurve = curveObject.Curve();
                            }
                            deckEdgeCurves.Append(edgeCurve.DuplicateCurve());
                            if (designSimulation.MirrorGeometry)
                            {
                                OnCurve mirroredCurve = edgeCurve.DuplicateCurve();
                                ((OnGeometry)mirroredCurve).Transform(mirrorTransform);
                                deckEdgeCurves.Append(mirroredCurve);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Could not find edges", "Edge Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return IRhinoCommand.result.failure;
                    }
                }

                // Downflood points are needed for downflood calculations.
                List<IPointOfInterest> floodPoints = new List<IPointOfInterest>();
                // Collects downflood points that are flagged for calculation. If there are none,
                // the user may define some through _OrcaPointsOfInterest, after which the scan
                // runs again; answering No cancels. The list is only added to while it is still
                // empty, so no point is counted twice.
                if (evaluationForm.EvaluationCriteria.DownfloodPointsNeeded())
                {
                    while (true)
                    {
                        foreach (IPointOfInterest poi in singleton.PointsOfInterest)
                        {
                            if (poi.Calculate && poi.IsDownflood)
                                floodPoints.Add(poi);
                        }
                        if (floodPoints.Count >= 1)
                            break;

                        if (MessageBox.Show("No MisaDex flood points are currently defined\nand are needed for the defined criteria.\nWould you like to define some now?", "MisaDex Hydrostatics Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                            return IRhinoCommand.result.cancel;
                        RhUtil.RhinoApp().RunScript("_OrcaPointsOfInterest");
                    }
                }

                // An interval is a mismatch when its stored unit for Angle1 or for the requirement
                // differs from the unit of its current value. The evaluator's description is added
                // once for each mismatched interval, so it can appear more than once. Any mismatch
                // sends the user back to the form rather than ending the command.
                string mismatchedCriteria = string.Empty;
                foreach (IEvaluator evaluator in evaluationForm.EvaluationCriteria.EvaluatorList)
                {
                    foreach (OutputInterval interval in evaluator.GetOutputIntervalList())
                    {
                        if (interval.Angle1Units() != OutputInterval.UnitsOf(interval.Angle1()) || interval.RequirementUnits() != OutputInterval.UnitsOf(interval.RequirementValue()))
                            mismatchedCriteria = mismatchedCriteria + evaluator.Description + "\n";
                    }
                }
                if (mismatchedCriteria != string.Empty)
                {
                    MessageBox.Show("Units in one or more criteria do not match model units:\n" + mismatchedCriteria, "Unit Mismatch", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    continue;
                }

                // Refreshes the stability concept before the criteria simulation is built from the
                // design simulation.
                PritatiaPlugInData.Singleton.UpdateStabilityConcept(true);
                StabilityCriteriaSimulation criteriaSimulation = new StabilityCriteriaSimulation(designSimulation);
                // Bodies that have no force models get a default self-weight model and a buoyancy
                // model, so the equilibrium run always has both.
                foreach (FenleLio.ProductModel.IRigidBody body in ((SimulationBase)criteriaSimulation).Bodies)
                {
                    if (body.ForceModelTaxonomy.Count == 0)
                    {
                        body.ForceModelTaxonomy.AppendChildTaxon("Self-Weight", (IPersistable)new WeightForceModel());
                        body.ForceModelTaxonomy.AppendChildTaxon("Buoyancy", (IPersistable)new HydrostaticForceModel());
                    }
                }

                if (showPreRunDetails)
                {
                    RhUtil.RhinoApp().Print("---------- Pre-Run ----------\n");
                    var criteria = evaluationForm.EvaluationCriteria;
                    RhUtil.RhinoApp().Print("Number of criteria: " + criteria.EvaluatorList.Count.ToString() + "\n");
                    for (int criterionIndex = 0; criterionIndex < criteria.EvaluatorList.Count; criterionIndex++)
                    {
                        RhUtil.RhinoApp().Print("Criteria (" + (criterionIndex + 1).ToString() + "): " + criteria.EvaluatorList[criterionIndex] + "\n");
                        for (int limitIndex = 0; limitIndex < criteria.EvaluatorList[criterionIndex].GetOutputIntervalList().Count; limitIndex++)
                        {
                            OutputInterval limit = criteria.EvaluatorList[criterionIndex].GetOutputIntervalList()[limitIndex];
                            RhUtil.RhinoApp().Print("Limit (" + (limitIndex + 1).ToString() + "): " + limit.Limit + "\n");
                            RhUtil.RhinoApp().Print("Angle 1: " + limit.Angle1() + ", Angle 2: " + limit.Angle2() + ", Req: " + limit.Requirement() + "\n");
                        }
                    }
                }

                // The criteria and edges must be set before the run. deckEdgeCurves is null when
                // the criteria need no deck edges.
                criteriaSimulation.SetEvaluationCriteria(evaluationForm.EvaluationCriteria);
                criteriaSimulation.SetSelectedEdges(deckEdgeCurves);
                singleton.RunStabilitySimulation(criteriaSimulation, context.IsInteractive());
                // A failed computation is reported together with LastError, but the code still
                // goes on to show whatever results exist.
                if (!criteriaSimulation.Succeeded)
                {
                    MessageBox.Show(string.Format((IFormatProvider)FenleLio.Framework.Globalization.CurrentCulture, "One or more hydrostatics computations failed.\n\nError Trace:\n{0}\n\nIf the error message above indicates a Rhino object could not be found, you may have performed an operation that changes/deletes object IDs like join, explode, delete.\n\nIf the error message above indicates that the equilibrium solver failed to converge and the hydrostatics analysis was based on weight or CG input or if a righting arm calculation was being performed, check to see that the \"Initial Plane Height for Free Float Iteration\" is close to the expected resultant waterplane and that the \"Mirror About Centerplane\" option is correctly set.\n\nAn attempt will be made to display the hydrostatics results.", (object)criteriaSimulation.LastError), "MisaDex Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                try
                {
                    // The result form is shown modeless over the Rhino main window. Any exception
                    // while building it reports its InnerException and ends the command with
                    // failure.
                    Pritatia.Forms.StabilityResultForm resultForm = new Pritatia.Forms.StabilityResultForm()
                    {
                        AnalysisDescription = analysisDescription
                    };
                    resultForm.ReportRightingArms = true;
                    resultForm.ReportRightingArmDetails = false;
                    resultForm.ReportSections = true;
                    resultForm.ReportPointsOfInterest = true;
                    resultForm.ReportStabilityCriteria = true;
                    resultForm.SetDataSource(criteriaSimulation.Results);
                    resultForm.SetDataSource(criteriaSimulation.StabilityResultsAccessor.SimulationAccessor);
                    resultForm.Show(RhinoWindows.RhinoWinApp.MainWindow);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        String.Format(FenleLio.Framework.Globalization.CurrentCulture,
                                      "Report failed to load: \n {0}",
                                      new object[1] { ex.InnerException }),
                        "MisaDex Warning",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return IRhinoCommand.result.failure;
                }
                // Success leaves the dialog loop after one completed run.
                return IRhinoCommand.result.success;
            }
        }

        /// <summary>
        /// Selects the stored picks so the user can see them, then asks for one or more curves or
        /// edges with no upper limit. Stored ids whose objects are no longer selected afterwards
        /// are dropped, and new picks are merged in. If picking is cancelled, deckEdges is not
        /// changed.
        /// </summary>
        private void pickDeckEdges()
        {
            commandContext.m_doc.UnselectAll();
            foreach (KeyValuePair<Guid, List<OnCOMPONENT_INDEX>> current in deckEdges)
            {
                MRhinoObject rhinoObject = commandContext.m_doc.LookupObject(current.Key);
                if (rhinoObject == null)
                    continue;
                if (current.Value == null || current.Value.Count == 0)
                    rhinoObject.Select(true, true, true, true);
                else
                    foreach (OnCOMPONENT_INDEX onCOMPONENT_INDEX in deckEdges[current.Key])
                        rhinoObject.SelectSubObject((IOnCOMPONENT_INDEX)onCOMPONENT_INDEX, true, true);
            }
            commandContext.m_doc.Redraw();

            MRhinoGetObject mrhinoGetObject = new MRhinoGetObject();
            mrhinoGetObject.SetCommandPrompt("Select all deck edges for the criteria evaluation.");
            mrhinoGetObject.ClearObjects();
            mrhinoGetObject.EnableClearObjectsOnEntry(true);
            mrhinoGetObject.ClearObjects();
            // Pre-selection is turned off, so the highlighted stored picks are not taken as input
            // by themselves; the user picks interactively.
            mrhinoGetObject.EnablePreSelect(false);
            mrhinoGetObject.EnablePostSelect(true);
            mrhinoGetObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.edge_object);
            // Any result other than a picked object, such as a cancel, leaves the stored edges as
            // they were and only redraws.
            if (mrhinoGetObject.GetObjects(1, 0) != IRhinoGet.result.@object)
            {
                commandContext.m_doc.Redraw();
                return;
            }

            // Iterates over a copy of the keys so entries can be removed during the loop. An entry
            // is kept only if its object still exists and is still selected after the pick.
            foreach (Guid key in new List<Guid>((IEnumerable<Guid>)deckEdges.Keys))
            {
                MRhinoObject selectedObject = commandContext.m_doc.LookupObject(key);
                if (selectedObject != null && selectedObject.IsSelected(true) != 0)
                    continue;
                deckEdges.Remove(key);
            }

            for (int objectIndex = 0; objectIndex < mrhinoGetObject.ObjectCount(); ++objectIndex)
            {
                Guid key = mrhinoGetObject.Object(objectIndex).ObjectUuid();
                OnCOMPONENT_INDEX onCOMPONENT_INDEX = mrhinoGetObject.Object(objectIndex).Geometry().ComponentIndex();
                // For a known id with a component list, a new edge index is added and a repeated
                // one is ignored; a known id stored as a whole curve (null) is left unchanged. A
                // new id gets a one-element list for a sub-geometry (edge) pick, or null for a
                // whole-object pick.
                if (deckEdges.ContainsKey(key))
                {
                    if (deckEdges[key] != null)
                    {
                        if (deckEdges[key].Contains(onCOMPONENT_INDEX))
                            continue;
                        deckEdges[key].Add(onCOMPONENT_INDEX);
                    }
                }
                else if (mrhinoGetObject.Object(objectIndex).IsSubGeometry())
                    deckEdges.Add(key, new List<OnCOMPONENT_INDEX>()
        {
          onCOMPONENT_INDEX
        });
                else
                    deckEdges.Add(key, (List<OnCOMPONENT_INDEX>)null);
            }
            commandContext.m_doc.Redraw();
        }

        /// <summary>
        /// Always clears the selection first. Then it selects the Rhino object of each displacer in
        /// the simulation's stability concept. A null simulation, or a concept that is not a
        /// stability concept, leaves nothing selected and returns without redrawing.
        /// </summary>
        private void selectDisplacers(IStabilitySimulation simulation)
        {
            commandContext.m_doc.UnselectAll();
            if (simulation == null)
                return;
            IStabilityConcept stabilityConcept = ((ISimulation)simulation).Concept as IStabilityConcept;
            if (stabilityConcept == null)
                return;
            foreach (IDisplacer displacer in stabilityConcept.GetDisplacers())
            {
                MRhinoObject rhinoObject = commandContext.m_doc.LookupObject(((IOrcaComponent)displacer).RhinoObjectId());
                if (rhinoObject != null)
                    rhinoObject.Select(true, true, true, true);
            }
            commandContext.m_doc.Redraw();
        }
    }
}

/*
 * Runs a hydrostatics and stability analysis on surfaces, polysurfaces, meshes and block instances
 * picked in Rhino. Interactively it loops a modal dialog, and the dialog can hand control back to
 * the viewport for tasks such as adding objects, editing points of interest or previewing meshes.
 * From a script it reads every input from nested command-line option menus. Both paths feed the
 * same plug-in data singleton in order: update the concept, create a scenario, create a
 * simulation, run it, then show reports, insert float planes or move the model, and write CSV per
 * result. The fields hydrostaticsForm, _conduit and _distanceTolerance carry state between
 * RunCommand and the callbacks and event handlers it registers.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Rhino;
using Rhino.Input;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Commands;
using Rhino.Geometry;

using Pritatia;
using Pritatia.Forms;
using Pritatia.Utilities;
using Pritatia.Geometry;
using Pritatia.PlugIn;
using Pritatia.Display;
using Pritatia.Stability;

using FenleLio.ProductModel;

using RMA.Rhino;
using RMA.OpenNURBS;

namespace Pritatia.Commands
{
    /// <summary>
    /// The form field is created once with the command object, not once per run, so its check
    /// boxes, radio buttons and text are shared by every call to RunCommand on this instance.
    /// ResultConditionName and the scripted path also read its controls.
    /// </summary>
    public class HydrostaticsCommand : MRhinoScriptCommand
    {
        /// <summary>
        /// Used as the analysis description when the dialog's description box is empty, and as the
        /// starting description in the scripted path.
        /// </summary>
        public const string DefaultSimulationName = "Hydrostatics & Stability Analysis";
        
        /// <summary>
        /// Shared by both paths. The interactive path shows it. The scripted path only adds
        /// geometry GUIDs to it and reads _chkFullOutput and the three radio buttons from it.
        /// </summary>
        HydrostaticsForm hydrostaticsForm = new HydrostaticsForm();
        /// <summary>
        /// Zero until the planar-surface pick sets it from the document tolerance.
        /// PlanarSurfaceGeometryFilter reads it on every candidate it is asked about.
        /// </summary>
        private double _distanceTolerance;
        /// <summary>
        /// Non-null only inside the mesh-preview block of RunCommand. All three event handlers
        /// return at once while it is null, so setting it back to null is what switches them off.
        /// </summary>
        PreviewMeshConduit _conduit;

        /// <summary>
        /// Returns a new Guid built from the same fixed literal on every call, so the command's
        /// identity never changes between sessions.
        /// </summary>
        public override Guid CommandUUID()
        {
            return new Guid("{d42521bd-a92d-47e3-a2a9-3582fec77f01}"); 
        }

        /// <summary>
        /// The name typed at the Rhino command line to start this command.
        /// </summary>
        public override string EnglishCommandName()
        {
            return "OrcaHydrostatics";
        }

        public override bool ContextHelpURL(ref string url)
        {
            url = ("mk:@MSITStore:" + Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/Help/Misadex.chm::/Orca_Hydrostatics__Stability.htm");
            return true;
        }

        /// <summary>
        /// Returns cancel when the user escapes a prompt, failure when the licence gate, parsing or
        /// the outer catch stops the command, nothing when the scripted pick yields no objects, and
        /// success otherwise, including when the dialog is closed without OK.
        /// </summary>
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // One try covers both paths, so the exceptions thrown on purpose below for a null
            // concept, scenario or simulation, along with any other exception, all end in the
            // shared catch at the bottom.
            try
            {
                DateTime dateStart = DateTime.Now.Date;
                TimeSpan timeOfDay = dateStart.TimeOfDay;
                int test = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
                // Multiplication and % have the same precedence and run left to right, so this is
                // 555 + ((test * 223) % 333).
                long val = 555L + test * 223L % 333L;
                long use = 0L + val + 198024L;
                use = use + 308580L + 41213745L;
                // Every term added above is positive, so after this step use lies between 0 and
                // 9999.
                use %= 10000L;
                string msg = null;
                // msg is passed by reference so these calls can set the text shown in the message
                // box if the gate fails.
                long licence = Pritatia.PlugIn.PritatiaMath.Max(ref msg, false, false);

                // Licence gate. The value returned by Max must lie in (use, use + 3], and the
                // module 2 query must return use exactly. Any other result shows msg and stops the
                // command before any geometry is touched.
                if (licence <= use || licence > use + 3L ||
                    Pritatia.PlugIn.PritatiaMath.Abs(2L, "Intact Stability", ref msg) != use)
                {
                    // msg is whatever the calls above left in it, followed by a fixed hint about
                    // buying modules.
                    MessageBox.Show(msg + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                        "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Returning here happens before any prompt appears, so nothing in the document
                    // or on the form has changed.
                    return IRhinoCommand.result.failure;
                }

                // This uses the same use value as the gate above. It only decides what the dialog
                // offers; the command runs either way.
                bool weightAndCostLicensed = Pritatia.PlugIn.PritatiaMath.Abs(3L, "Weight and Cost", ref msg) == use;

                // The singleton holds the stability study, the weight and cost study, points of
                // interest and sections, and it supplies the factory methods for concept, scenario
                // and simulation used by both paths.
                PritatiaPlugInData orca = PritatiaPlugInData.Singleton;

                // Holds the picked Rhino objects in pick order. Preflight, mesh preview,
                // UpdateStabilityConcept and TransformModel all work from this list, not from the
                // form's GUIDs.
                IList<IRhinoObject> _rhObjects = new List<IRhinoObject>();

                // Chooses the dialog-driven path; the else branch serves runs from scripts or
                // macros that take every input from the command line.
                if (context.IsInteractive())
                {
                    // Pre-select lets objects that are already selected count as the pick.
                    // Sub-object select lets single faces be picked.
                    MRhinoGetObject goObjects = new MRhinoGetObject();
                    goObjects.AcceptNothing(true);
                    goObjects.SetCommandPrompt("Select surfaces, polysurfaces, and meshes to analyze.");
                    goObjects.EnablePreSelect(true);
                    goObjects.EnableSubObjectSelect(true);
                    // The filter restricts picks to surfaces, meshes, block instances and
                    // polysurfaces; other object types cannot be selected.
                    goObjects.SetGeometryFilter(
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object |
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object |
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference |
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_filter);

                    // Stays null when the study has no design simulation, and that null is passed
                    // on to Initialize.
                    IStabilitySimulation simulation = null;

                    // The dialog is seeded from the first design simulation in the study. If there
                    // is none, simulation stays null and Initialize receives null.
                    foreach (ISimulation sim in ((IStudy)orca.StabilityStudy).Simulations)
                    {
                        // The cast assumes every simulation in the study is a stability
                        // simulation. Any other kind throws InvalidCastException, which ends in
                        // the outer catch.
                        IStabilitySimulation currentSim = (IStabilitySimulation)sim;
                        if (currentSim.IsDesign)
                        { simulation = currentSim; break; }
                    }

                    // weightAndCostLicensed is handed over so the form can decide which weight and
                    // cost features it offers.
                    hydrostaticsForm.Initialize(orca.WeightCostStudy, weightAndCostLicensed, simulation);

                    // GetObjects(1, 0) asks for at least one object with no upper limit. Anything
                    // other than an object result, including Enter with nothing picked, cancels.
                    if (goObjects.GetObjects(1, 0) != IRhinoGet.result.@object)
                        { return IRhinoCommand.result.cancel; }

                    // Each pick is recorded twice and in step: its GUID goes into the form, which
                    // reports them later through RhinoObjectGuids, and the object itself goes into
                    // _rhObjects.
                    for (int i = 0; i < goObjects.ObjectCount(); i++)
                    {
                        hydrostaticsForm.AddGeometry(goObjects.Object(i).Object().Attributes().m_uuid);
                        _rhObjects.Add(goObjects.Object(i).Object());
                    }

                    // Modal call. The loop below keeps reopening it until it returns something
                    // other than Retry.
                    DialogResult formResult = hydrostaticsForm.ShowDialog();

                    // The dialog returns Retry when the user needs to work in the Rhino viewport.
                    // Exactly one of the In* flags names the task. The dialog is shown again after
                    // each task until it returns something other than Retry.
                    while (formResult == DialogResult.Retry)
                    {
                        // The flags are tested in this order and the first true one wins, so if
                        // the form ever set two flags only the earlier branch would run.
                        if (hydrostaticsForm.InAddObjects)
                        {
                            // Pre-select, clear-on-entry and deselect-all are turned off so the
                            // objects already picked stay selected and the new picks are added to
                            // them.
                            goObjects.EnablePreSelect(false);
                            goObjects.EnableClearObjectsOnEntry(false);
                            goObjects.EnableDeselectAllBeforePostSelect(false);

                            // Escape here cancels the whole command, not only the add step, and
                            // the dialog is not shown again.
                            if (goObjects.GetObjects(1, 0) != IRhinoGet.result.@object)
                                { return IRhinoCommand.result.cancel; }

                            // These objects are appended, so _rhObjects can hold the same object
                            // twice if it is picked again.
                            for (int i = 0; i < goObjects.ObjectCount(); i++)
                            {
                                hydrostaticsForm.AddGeometry(goObjects.Object(i).Object().Attributes().m_uuid);
                                _rhObjects.Add(goObjects.Object(i).Object());
                            }
                        }
                        else if (hydrostaticsForm.InPointsOfInterest && orca.PointsOfInterest != null)
                        {
                            // The point getter is created once and reused for every point the form
                            // asks for during this visit.
                            MRhinoGetPoint points = new MRhinoGetPoint();
                            points.AcceptNothing(true);
                            points.AcceptString(false);
                            points.SetCommandPrompt("Select point(s) of interest.");

                            // The form receives the current shared list. Changes stay in the form
                            // until it closes with OK below.
                            PointsOfInterestForm poiForm = new PointsOfInterestForm(orca.PointsOfInterest);

                            // Each Retry from this form means it wants a point picked in the
                            // viewport; the inner loop then shows it again.
                            DialogResult poiFormResult = poiForm.ShowDialog();
                            while (poiFormResult == DialogResult.Retry)
                            {
                                // A point is added only if the form asked for one and the user
                                // actually picked it. Any other outcome just shows the form again.
                                if (poiForm.InAddPoints && points.GetPoint() == IRhinoGet.result.point)
                                    poiForm.AddPoint(points.Point());

                                poiFormResult = poiForm.ShowDialog();
                            }

                            // The shared PointsOfInterest list is replaced only on OK. Cancelling
                            // the form leaves the earlier list untouched.
                            if (poiFormResult == DialogResult.OK)
                            {
                                // Clear and Add keep the same list object, so anything else
                                // holding a reference to orca.PointsOfInterest sees the new
                                // contents.
                                orca.PointsOfInterest.Clear();
                                foreach (IPointOfInterest poi in poiForm.PointsOfInterest)
                                {
                                    orca.PointsOfInterest.Add(poi);
                                }
                            }
                        }
                        else if (hydrostaticsForm.InPreflight)
                        {
                            // The preflight form gets the plug-in data, this dialog and the picked
                            // objects. Cancel ends the command; any other result returns to the
                            // main dialog.
                            if (new HydrostaticsPreflightForm(orca, hydrostaticsForm, _rhObjects).ShowDialog() == DialogResult.Cancel)
                                { return IRhinoCommand.result.cancel; }
                        }
                        else if (hydrostaticsForm.InSelectFloatPlane)
                        {
                            // The tolerance is stored in a field because
                            // PlanarSurfaceGeometryFilter is a callback and can only read it from
                            // there.
                            _distanceTolerance = context.m_doc.AbsoluteTolerance();
                            // Pre-select is off so an object already selected, such as the hull,
                            // is not taken as the plane. With sub-object select off, whole objects
                            // are picked, so the filter mostly sees a Brep with an invalid
                            // component index.
                            Rhino.Input.Custom.GetObject planeNoObj = new Rhino.Input.Custom.GetObject();
                            planeNoObj.SetCommandPrompt(("Select planar surface."));
                            planeNoObj.DisablePreSelect();
                            planeNoObj.SubObjectSelect = false;
                            planeNoObj.GeometryFilter = Rhino.DocObjects.ObjectType.Surface;
                            // The callback runs for each candidate and uses _distanceTolerance,
                            // which is why that field is set just above.
                            planeNoObj.SetCustomGeometryFilter(new Rhino.Input.Custom.GetObjectGeometryFilter(PlanarSurfaceGeometryFilter));
                            // Get blocks until the user picks or cancels. Its outcome is read back
                            // through the two result checks below.
                            planeNoObj.Get();

                            if (planeNoObj.CommandResult() == Rhino.Commands.Result.Success &&
                                planeNoObj.Result() == Rhino.Input.GetResult.Object)
                            {
                                // Get picks a single object, so index 0 is the only entry.
                                Rhino.DocObjects.ObjRef planeNoObjRef = planeNoObj.Object(0);

                                // The filter tests a single face, so the pick is checked again
                                // here. The plane is set only for a single-surface brep that
                                // yields a plane. Otherwise the float plane is left unchanged.
                                if (planeNoObjRef.Brep() != null &&
                                    planeNoObjRef.Brep().IsSurface &&
                                    planeNoObjRef.Brep().Surfaces[0].IsPlanar() &&
                                    planeNoObjRef.Brep().Surfaces[0].TryGetPlane(out Rhino.Geometry.Plane plane))
                                    hydrostaticsForm.SetFloatPlane(plane);
                            }
                        }
                        else if (hydrostaticsForm.InCreateFloatPlane)
                        {
                            // Everything is unselected first so that, after _OrcaCreateFloatPlane
                            // runs, MostRecentObject is the new plane. That object is then
                            // selected for the user.
                            Rhino.RhinoDoc.ActiveDoc.Objects.UnselectAll();
                            // The creation command runs nested inside this one. It must report
                            // success and leave a most-recent object before the new plane is
                            // inspected.
                            if (Rhino.RhinoApp.ExecuteCommand(Rhino.RhinoDoc.ActiveDoc,
                                    "_OrcaCreateFloatPlane") == Rhino.Commands.Result.Success &&
                                Rhino.RhinoDoc.ActiveDoc.Objects.MostRecentObject() != null)
                            {
                                // MostRecentObject is the object added last to the document, which
                                // is the new plane only because nothing else ran between the
                                // command and this call.
                                GeometryBase geometry = Rhino.RhinoDoc.ActiveDoc.Objects.MostRecentObject().Geometry;
                                Brep brep = null;

                                // brep is assigned inside the condition, and the later tests only
                                // run when TryConvertBrep returned a non-null value, because &&
                                // stops at the first false test.
                                if (geometry != null &&
                                    geometry.HasBrepForm &&
                                    (brep = Brep.TryConvertBrep(geometry)) != null &&
                                    brep.IsSurface &&
                                    brep.Surfaces[0].IsPlanar() &&
                                    brep.Surfaces[0].TryGetPlane(out Rhino.Geometry.Plane plane))
                                {
                                    // The new plane is selected and sent to the form only when it
                                    // is a single planar surface; otherwise it stays in the
                                    // document unselected.
                                    Rhino.RhinoDoc.ActiveDoc.Objects.MostRecentObject().Select(true);
                                    hydrostaticsForm.SetFloatPlane(plane);
                                }
                            }
                        }
                        else if (hydrostaticsForm.InAdjustMeshes)
                        {
                            // Built in the same order as _rhObjects, so an object picked twice is
                            // previewed twice.
                            List<RhinoObject> previewObjects = new List<RhinoObject>();
                            foreach (IRhinoObject rhinoObject in _rhObjects)
                            {
                                // The preview conduit works on RhinoCommon objects, so each
                                // selected object is looked up again by its runtime serial number.
                                previewObjects.Add(RhinoObject.FromRuntimeSerialNumber(rhinoObject.m_runtime_object_serial_number));
                            }

                            // A new conduit is made for each preview visit and is discarded in the
                            // finally block.
                            _conduit = new PreviewMeshConduit(previewObjects);
                            PreviewMeshForm previewForm = new PreviewMeshForm();

                            try
                            {
                                // The form and the conduit both start from the stored mesh
                                // parameters; only the form's edits can change them later.
                                previewForm.MeshParameters = OrcaManager.GetInstance().GetMeshParameters();
                                // These handlers are the only link from the modeless form back to
                                // the conduit while the accept prompt below waits.
                                previewForm.ApplyMeshParameters += hydrostaticsForm_ApplyMeshParameters;
                                previewForm.DisplayVariableChanged += hydrostaticsForm_DisplayVariableChanged;
                                previewForm.FormClosed += hydrostaticsForm_FormClosed;

                                // Enabled is set before the first UpdateMeshes so the initial
                                // meshes are drawn at the next redraw.
                                _conduit.Enabled = true;
                                _conduit.MeshParameters = OrcaManager.GetInstance().GetMeshParameters();

                                // A null cutoff leaves the conduit's own default in place.
                                if (previewForm.CutoffValue.HasValue)
                                    _conduit.CutoffValue = previewForm.CutoffValue.Value;

                                // The meshes are built once before the modeless form appears.
                                // Later rebuilds come from the form's events.
                                _conduit.UpdateMeshes(true);
                                // The form is modeless and owned by Rhino's main window, so the
                                // Rhino prompt below keeps working while the form is open.
                                previewForm.Show(RhUtil.RhinoApp().MainWnd());
                                // Selections are cleared so the accept prompt, which has
                                // pre-select turned off, starts from nothing selected.
                                Rhino.RhinoDoc.ActiveDoc.Objects.UnselectAll();
                                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();

                                MRhinoGetObject goAccept = new MRhinoGetObject();
                                goAccept.SetCommandPrompt("<Enter> to accept the meshing parameters and finish.");
                                goAccept.AcceptNothing(true);
                                goAccept.EnablePreSelect(false, true);

                                // The prompt repeats until Enter, Escape or the keystroke sent by
                                // hydrostaticsForm_FormClosed. During this time the modeless
                                // preview form drives the conduit through the event handlers.
                                while (goAccept.GetObjects() == IRhinoGet.result.@object)
                                {
                                }

                                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                            }
                            finally
                            {
                                // This runs on every exit path, including cancel and exceptions.
                                // Mesh parameters are saved only if the preview form closed with
                                // OK. The handlers are detached and _conduit is cleared so that
                                // later events from the form do nothing.
                                if (previewForm.DialogResult == DialogResult.OK)
                                    OrcaManager.GetInstance().SetMeshParameters(previewForm.MeshParameters);

                                // The conduit is disabled before the reference is dropped so it
                                // stops drawing. The redraw at the end then removes its meshes
                                // from the views.
                                _conduit.Enabled = false;
                                _conduit = null;

                                // The handlers are detached before Close so that closing the form
                                // here does not trigger FormClosed and send another Enter
                                // keystroke.
                                previewForm.ApplyMeshParameters -= hydrostaticsForm_ApplyMeshParameters;
                                previewForm.DisplayVariableChanged -= hydrostaticsForm_DisplayVariableChanged;
                                previewForm.FormClosed -= hydrostaticsForm_FormClosed;

                                // If the user already closed the form it is no longer visible and
                                // is not closed a second time.
                                if (previewForm.Visible)
                                    previewForm.Close();

                                Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                            }
                        }

                        // The dialog is reopened after every task branch, including when no flag
                        // matched, so a Retry with no task just shows it again.
                        formResult = hydrostaticsForm.ShowDialog();
                    }

                    // Closing the dialog with anything but OK ends the command without running an
                    // analysis, and the command still reports success.
                    if (formResult != DialogResult.OK)
                        { return IRhinoCommand.result.success; }

                    // Counts the GUIDs the form holds, not _rhObjects. The two are filled
                    // together, so they agree unless the form removes entries on its side.
                    if (hydrostaticsForm.RhinoObjectGuids.Count < 1)
                    {
                        MessageBox.Show("Failed to create upright hydrostatics stability scenario because no geometry was selected.",
                            "Stability Scenario Failed");
                        return IRhinoCommand.result.failure;
                    }

                    // A missing hull section only triggers a warning. The analysis continues
                    // whether or not sections get defined.
                    if (orca.SectionList.GetSectionsOfType(SectionType.HullSection).Count == 0)
                    {
                        // Yes runs the sections command; No or closing the box goes straight on.
                        // The section count is not checked again afterwards.
                        if (MessageBox.Show(
                            "No MisaDex sections are currently defined. Any section-based hydrostatics output (e.g. Cp, Ax, sectional area curve) will not be available. Would you like to define MisaDex sections before continuing?",
                            "MisaDex Hydrostatics Warning",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            // The sections command runs as a script inside this command before the
                            // concept is built.
                            RhUtil.RhinoApp().RunScript("_OrcaSections");
                        }
                    }

                    // The concept is built from the picked objects and the dialog's mirror box;
                    // false is passed as the first argument on both paths.
                    IStabilityConcept _concept = orca.UpdateStabilityConcept(false, _rhObjects, hydrostaticsForm._chkMirror.Checked);

                    if (_concept == null)
                        { throw (new Exception("Failed to update stability concept")); }

                    bool overrideBeam = false;
                    IScenario scenario = null;

                    // In the custom branch the load cases come from the dialog's
                    // OperationalObjectives, and beam override is always off.
                    if (hydrostaticsForm._chkCustom.Checked)
                    {
                        // The load conditions come from the dialog as a whole, so none of the text
                        // boxes parsed in the else branch are read here.
                        scenario = orca.CreateStabilityScenario(false,
                            hydrostaticsForm.OperationalObjectives,
                            hydrostaticsForm._chkRightingArm.Checked);
                        overrideBeam = false;
                    }
                    else
                    {
                        IList<double> _sinkageForms = null;
                        IList<double> _trimForms = null;
                        IList<double> _heelForms = null;
                        IList<double> _vcgForms = null;

                        // Each radio button chooses which text box is parsed: weight or plane
                        // height, LCG or plane trim, TCG or plane heel. Any text that fails to
                        // parse ends the command with failure and no message.
                        string sinkageText = hydrostaticsForm._radDisplacement.Checked ? hydrostaticsForm._txtDisplacement.Text : hydrostaticsForm._txtPlaneHeight.Text;
                        // TryParseDoubles fills the list through ref; it stays null if parsing
                        // fails, but the command returns before that matters.
                        if (!ListParser.TryParseDoubles(sinkageText, ref _sinkageForms))
                            { return IRhinoCommand.result.failure; }

                        string trimText = hydrostaticsForm._radLCG.Checked ? hydrostaticsForm._txtLCG.Text : hydrostaticsForm._txtPlaneTrim.Text;
                        if (!ListParser.TryParseDoubles(trimText, ref _trimForms))
                            { return IRhinoCommand.result.failure; }

                        string heelText = hydrostaticsForm._radTCG.Checked ? hydrostaticsForm._txtTCG.Text : hydrostaticsForm._txtPlaneHeel.Text;
                        if (!ListParser.TryParseDoubles(heelText, ref _heelForms))
                            { return IRhinoCommand.result.failure; }

                        // VCG always comes from its own box; there is no radio choice for it.
                        if (!ListParser.TryParseDoubles(hydrostaticsForm._txtVCG.Text, ref _vcgForms))
                            { return IRhinoCommand.result.failure; }

                        // Beam override applies only when righting arms are off and sinkage is
                        // given as a plane height rather than a weight.
                        overrideBeam = !hydrostaticsForm._chkRightingArm.Checked && !hydrostaticsForm._radDisplacement.Checked;

                        // Each radio button picks both the text parsed above and the type tag
                        // passed here, so the two always describe the same input.
                        scenario = orca.CreateStabilityScenario(false,
                            hydrostaticsForm._radDisplacement.Checked ? PritatiaPlugInData.SinkageType.Weight : PritatiaPlugInData.SinkageType.Sinkage,
                            _sinkageForms,
                            hydrostaticsForm._radLCG.Checked ? PritatiaPlugInData.TrimType.LCG : PritatiaPlugInData.TrimType.Trim,
                            _trimForms,
                            hydrostaticsForm._radTCG.Checked ? PritatiaPlugInData.HeelType.TCG : PritatiaPlugInData.HeelType.Heel,
                            _heelForms,
                            _vcgForms,
                            hydrostaticsForm._chkRightingArm.Checked);

                        if (scenario == null)
                            { throw (new Exception("Failed to create stability scenario.")); }
                    }

                    // Stays empty when righting arms are off, and the empty list is passed on as
                    // is.
                    IList<double> _angles = new List<double>();

                    if (hydrostaticsForm._chkRightingArm.Checked)
                    {
                        IList<double> _doubleHeelAngles = null;
                        // Bad angle text ends the command with failure and no message, like the
                        // load-case boxes.
                        if (!ListParser.TryParseDoubles(hydrostaticsForm._txtHeelAngles.Text, ref _doubleHeelAngles))
                            { return IRhinoCommand.result.failure; }

                        foreach (double theta in _doubleHeelAngles)
                        {
                            // Heel angles are entered in display units and converted to model
                            // plane-angle units before they reach the simulation.
                            _angles.Add(OrcaManager.GetInstance().GetUnitConverter().ConvertToModelUnit("plane angle", theta));
                        }
                    }

                    // Empty or null description text falls back to the default name, which is also
                    // used for the report forms below.
                    string _analysisDescription = DefaultSimulationName;
                    if (!String.IsNullOrEmpty(hydrostaticsForm._txtDescription.Text))
                        _analysisDescription = hydrostaticsForm._txtDescription.Text;

                    IStabilitySimulation _simulation = orca.CreateStabilitySimulation(false,
                        false,
                        hydrostaticsForm._chkMirror.Checked,
                        _concept, 
                        scenario,
                        Convert.ToDouble(hydrostaticsForm._txtInitialHeight.Text, FenleLio.Framework.Globalization.CurrentCulture),
                        hydrostaticsForm._chkOverrideHeight.Checked,
                        _analysisDescription,
                        hydrostaticsForm._chkRightingArm.Checked,
                        _angles,
                        null,
                        overrideBeam,
                        hydrostaticsForm.SortBy);

                    if (_simulation == null)
                        { throw (new Exception("Failed to create stability simulation.")); }

                    // A failed run is reported but does not stop the command. The results that
                    // were produced are still shown and written out.
                    if (!orca.RunStabilitySimulation(_simulation, context.IsInteractive()))
                    {
                        // LastError fills the {0} slot, giving the user the error trace before the
                        // hints.
                        MessageBox.Show(
                            String.Format(
                            FenleLio.Framework.Globalization.CurrentCulture,
                            "One or more hydrostatics computations failed.\n\n" +
                            "Error Trace:\n{0}\n\n" +
                            "If the error message above indicates a Rhino object could not be found, you may have performed an operation that changes/deletes object IDs like join, explode, delete.\n\n" +
                            "If the error message above indicates that the equilibrium solver failed to converge and the hydrostatics analysis was based on weight or CG input or if a righting arm calculation was being performed, check to see that the \"Initial Plane Height for Free Float Iteration\" is close to the expected resultant waterplane and that the \"Mirror About Centerplane\" option is correctly set.\n\n" +
                            "An attempt will be made to display the hydrostatics results.", _simulation.LastError),
                            "MisaDex Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    // A single writer is shared by all results so that they go into one file. It
                    // is opened lazily on the first result that needs it. If the user declines to
                    // overwrite, it stays null and the question is asked again for the next
                    // result.
                    StreamWriter csvWriter = null;

                    // Each result gets its own report form and its own plane or transform step;
                    // the CSV writer is the only thing shared between iterations.
                    foreach (IStabilityResult stabilityResult in _simulation.Results)
                    {
                        // A new modeless report form per result, so several reports can be open at
                        // once.
                        var sheet = new StabilityResultForm();

                        sheet.AnalysisDescription = _analysisDescription;
                        sheet.ReportRightingArms = hydrostaticsForm._chkRightingArm.Checked;
                        sheet.ReportRightingArmDetails = hydrostaticsForm._chkFullOutput.Checked;

                        sheet.ReportSections = false;
                        sheet.ReportPointsOfInterest = false;

                        // Sections and points of interest are switched on only from the first
                        // hydrostatics entry; later entries are not checked.
                        if (stabilityResult.Results.Count > 0)
                        {
                            if (stabilityResult.Results[0].StationData != null && stabilityResult.Results[0].StationData.Count > 0)
                            {
                                sheet.ReportSections = true;
                            }
                            if (stabilityResult.Results[0].PointsOfInterest != null && stabilityResult.Results[0].PointsOfInterest.Count > 0)
                            {
                                sheet.ReportPointsOfInterest = true;
                            }
                        }

                        sheet.SetDataSource(stabilityResult);
                        // Show is non-modeless, so the loop goes on at once without waiting for
                        // the user to close the report.
                        sheet.Show(RhinoWindows.RhinoWinApp.MainWindow);

                        // Inserting float planes takes precedence over moving the model, so the
                        // model is never moved when both boxes are checked.
                        if (hydrostaticsForm._chkInsertPlane.Checked)
                        {
                            InsertFloatPlanes(stabilityResult);
                        }
                        else if (hydrostaticsForm._chkTransform.Checked)
                        {
                            TransformModel(_rhObjects, stabilityResult);
                        }

                        // With the box checked but an empty path, CSV output is skipped without a
                        // message.
                        if (hydrostaticsForm._chkWriteToCSV.Checked && !string.IsNullOrEmpty(hydrostaticsForm._txtCSVFile.Text))
                        {
                            if (csvWriter == null)
                            {
                                try
                                {
                                    // A missing file is created straight away; an existing one is
                                    // created only after the user answers Yes.
                                    if (!System.IO.File.Exists(hydrostaticsForm._txtCSVFile.Text) ||
                                        MessageBox.Show(
                                            "The specified output CSV file exists.\nDo you wish to overwrite this file?",
                                            "MisaDex Question",
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        // CreateText creates the file or truncates an existing one
                                        // and writes UTF-8.
                                        csvWriter = System.IO.File.CreateText(hydrostaticsForm._txtCSVFile.Text);
                                    }
                                }
                                catch (Exception exception)
                                {
                                    // After this error csvWriter stays null, so the next result
                                    // tries again and may show the same error again.
                                    MessageBox.Show("Error occurred trying to create/open specified CSV file." +
                                        "\n\n" + exception.Message, "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    csvWriter = null;
                                }
                            }

                            // WriteToCSV shows its own message box when it fails, so a write
                            // failure here produces two messages.
                            if (csvWriter != null && !WriteToCSV(csvWriter, stabilityResult, hydrostaticsForm._chkFullOutput.Checked))
                            {
                                MessageBox.Show("Error occurred while writing output to CSV file.",
                                    "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }

                    // The writer is closed only on this path. An exception thrown inside the loop
                    // skips this line.
                    if (csvWriter != null)
                        csvWriter.Close();

                    return IRhinoCommand.result.success;
                }
                else
                {
                    // Scripted path. Every input comes from command-line options instead of the
                    // dialog.
                    MRhinoGetObject goObjects = new MRhinoGetObject();
                    goObjects.AcceptNothing(true);
                    goObjects.SetCommandPrompt("Select surfaces, polysurfaces, and meshes to analyze.");
                    goObjects.EnablePreSelect(true);
                    goObjects.EnableSubObjectSelect(true);
                    goObjects.SetGeometryFilter(
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object |
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object |
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference |
                        IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_filter);

                    // GetObjects(1, 0) needs at least one object; Enter without a pick or Escape
                    // returns cancel.
                    if (goObjects.GetObjects(1, 0) != IRhinoGet.result.@object)
                        { return IRhinoCommand.result.cancel; }

                    for (int i = 0; i < goObjects.ObjectCount(); i++)
                    {
                        // GUIDs still go into the form even though it is never shown on this path.
                        hydrostaticsForm.AddGeometry(goObjects.Object(i).Object().Attributes().m_uuid);
                        _rhObjects.Add(goObjects.Object(i).Object());
                    }

                    // Because GetObjects requires at least one object, this case would only arise
                    // if a selection returned no objects.
                    if (_rhObjects.Count == 0)
                        { return IRhinoCommand.result.nothing; }

                    // Each option object holds a current value. Rhino updates the value in place
                    // when the matching toggle or number option is chosen.
                    MRhinoGet.BooleanOption mirrorOption = new MRhinoGet.BooleanOption(false);
                    MRhinoGet.BooleanOption transformModelOption = new MRhinoGet.BooleanOption(false);
                    MRhinoGet.BooleanOption addPlaneOption = new MRhinoGet.BooleanOption(false);
                    MRhinoGet.DoubleOption doubleHeight = new MRhinoGet.DoubleOption(0.0);
                    MRhinoGet.BooleanOption computeRightingArms = new MRhinoGet.BooleanOption(false);
                    MRhinoGet.BooleanOption boolWriteToCsv = new MRhinoGet.BooleanOption(false);
                    MRhinoGet.BooleanOption boolShowReport = new MRhinoGet.BooleanOption(false);
                    MRhinoCommandOptionValue yesValue = new MRhinoCommandOptionValue("Yes");
                    MRhinoCommandOptionValue noValue = new MRhinoCommandOptionValue("No");

                    // Stays empty unless HeelAngles is entered, so righting arms with no angles
                    // pass an empty list.
                    IList<double> _heelAngles = new List<double>();
                    string _strHeelAngles = String.Empty;
                    // If a list is never entered, one condition with value 0.0 is used. Entering
                    // an empty string clears the list completely.
                    IList<double> _sinkageVals = new List<double>() { 0.0 };
                    string _strSinkageVals = String.Empty;
                    IList<double> _trimVals = new List<double>() { 0.0 };
                    string _strTrimVals = String.Empty;
                    IList<double> _heelVals = new List<double>() { 0.0 };
                    string _strHeelVals = String.Empty;
                    IList<double> _vcgVals = new List<double>() { 0.0 };
                    string _strVcgVals = String.Empty;

                    // Each mode is 0 or 1: 0 means sinkage, trim or heel values, and 1 means
                    // weight, LCG or TCG values.
                    int sinkageOption = 0;
                    int trimOption = 0;
                    int heelOption = 0;

                    // These prompt arrays are indexed by the mode values, so their order must
                    // match the order of the list option values added below.
                    string[] listSinkageOptions = { "Enter list of model sinkage values",
                        "Enter list of model weight values" };
                    string[] listTrimOptions = { "Enter list of model trim values",
                        "Enter list of model lcg values" };
                    string[] listHeelOptions = { "Enter list of model heel values",
                        "Enter list of model tcg values" };

                    #region Default Assignments

                    string _description = DefaultSimulationName;
                    // A relative file name, resolved by File.CreateText against the process's
                    // current directory.
                    string _strCSVPath = "Hydrostatics.csv";

                    #endregion

                    // One getter is reused for the whole main menu; its options are cleared and
                    // added again on each pass.
                    MRhinoGetOption go = new MRhinoGetOption();

                    go.SetCommandPrompt("Select hydrostatics option or <Enter> to calculate.");
                    go.AcceptNothing(true);

                    while (true)
                    {
                        // The options are rebuilt on every pass so the toggles show their current
                        // values. This matters because the AddPlane and TransformModel handlers
                        // below replace the option objects.
                        go.ClearCommandOptions();

                        // Only the indices that need extra handling are kept. Mirror,
                        // InitialHeight and ShowReport need none, because their option objects
                        // take the new value themselves.
                        int optDescription = go.AddCommandOption(new MRhinoCommandOptionName("Description"));
                        int optLoadCases = go.AddCommandOption(new MRhinoCommandOptionName("LoadCases"));

                        go.AddCommandOptionToggle(new MRhinoCommandOptionName("Mirror"),
                            noValue, yesValue,
                            mirrorOption.Value, mirrorOption);

                        int optTransform = go.AddCommandOptionToggle(new MRhinoCommandOptionName("TransformModel"),
                            noValue, yesValue,
                            transformModelOption.Value, transformModelOption);

                        int optFloatPlane = go.AddCommandOptionToggle(new MRhinoCommandOptionName("AddPlane"),
                            noValue, yesValue,
                            addPlaneOption.Value, addPlaneOption);

                        go.AddCommandOptionNumber(new MRhinoCommandOptionName("InitialHeight"), doubleHeight, "Enter initial plane height for free float iteration");

                        int optRighting = go.AddCommandOption(new MRhinoCommandOptionName("RightingArms"));

                        int optCSV = go.AddCommandOptionToggle(new MRhinoCommandOptionName("WriteToCSV"),
                            noValue, yesValue,
                            boolWriteToCsv.Value, boolWriteToCsv);

                        go.AddCommandOptionToggle(new MRhinoCommandOptionName("ShowReport"), 
                            noValue, yesValue,
                            boolShowReport.Value, boolShowReport);

                        // Enter with no option ends the loop and starts the calculation. Escape
                        // cancels. Any other result just prompts again.
                        if (go.GetOption() != IRhinoGet.result.option)
                        {
                            if (go.GetResult() == IRhinoGet.result.cancel)
                                { return IRhinoCommand.result.cancel; }
                            if (go.GetResult() == IRhinoGet.result.nothing)
                                break;
                            continue;
                        }

                        // The index of the chosen option, compared with the indices saved while
                        // the menu was built on this pass.
                        int optionIndex = go.Option().m_option_index;

                        if (optionIndex == optRighting)
                        {
                            // A sub-menu with its own loop. Enter returns to the main menu, and
                            // Escape cancels the whole command.
                            MRhinoGetOption goRighting = new MRhinoGetOption();
                            goRighting.SetCommandPrompt("Set righting arm options");
                            goRighting.AcceptNothing(true);

                            while (true)
                            {
                                goRighting.ClearCommandOptions();
                                goRighting.AddCommandOptionToggle(new MRhinoCommandOptionName("Compute"),
                                    noValue, yesValue,
                                    computeRightingArms.Value, computeRightingArms);
                                // The option value shows the heel-angle text last accepted, so the
                                // user can see the current list.
                                int optHeelAngles = goRighting.AddCommandOption(new MRhinoCommandOptionName("HeelAngles"),
                                    new MRhinoCommandOptionValue(_strHeelAngles));

                                if (goRighting.GetOption() != IRhinoGet.result.option)
                                {
                                    if (goRighting.GetResult() == IRhinoGet.result.cancel)
                                        { return IRhinoCommand.result.cancel; }
                                    if (goRighting.GetResult() == IRhinoGet.result.nothing)
                                        break;
                                    continue;
                                }

                                // The Compute toggle updates computeRightingArms by itself, so
                                // only HeelAngles needs a string prompt.
                                if (goRighting.Option().m_option_index != optHeelAngles)
                                    continue;

                                // Number input is turned off, so a list such as 10,20,30 comes
                                // back as a string and not as a single number.
                                MRhinoGetString gs = new MRhinoGetString();
                                gs.SetCommandPrompt("Enter list of heel angles");
                                gs.AcceptNothing(true);
                                gs.AcceptNumber(false);
                                gs.AcceptString(true);

                                // The prompt repeats until a string or Enter is given. Escape
                                // cancels the whole command.
                                while (gs.GetString() != IRhinoGet.result.@string && gs.GetResult() != IRhinoGet.result.nothing)
                                {
                                    if (gs.GetResult() == IRhinoGet.result.cancel)
                                        { return IRhinoCommand.result.cancel; }
                                }

                                IList<double> values = null;
                                // A string that fails to parse and is not empty leaves the
                                // previous angles and their text unchanged.
                                if (ListParser.TryParseDoubles(gs.String(), ref values))
                                {
                                    _heelAngles.Clear();
                                    foreach (double angle in values)
                                    {
                                        // Each angle is converted from display units to model
                                        // plane-angle units as it is stored, so _heelAngles always
                                        // holds model units.
                                        _heelAngles.Add(OrcaManager.GetInstance().GetUnitConverter().ConvertToModelUnit("plane angle", angle));
                                    }
                                    _strHeelAngles = gs.String();
                                }
                                else if (gs.String() == String.Empty)
                                {
                                    _heelAngles.Clear();
                                    _strHeelAngles = String.Empty;
                                }
                            }
                        }
                        else if (optionIndex == optLoadCases)
                        {
                            // This sub-menu's options are added once per visit, before its loop,
                            // so they show the modes that were in effect when it opened.
                            MRhinoGetOption goLoadCases = new MRhinoGetOption();
                            goLoadCases.SetCommandPrompt("Define loading condition(s)");
                            goLoadCases.AcceptNothing(true);

                            int optSinkage = goLoadCases.AddCommandOptionList(new MRhinoCommandOptionName("SinkageOptions"),
                                new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifySinkage"), new MRhinoCommandOptionValue("SpecifyWeight") },
                                sinkageOption);
                            int optTrim = goLoadCases.AddCommandOptionList(new MRhinoCommandOptionName("TrimOptions"),
                                new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifyTrim"), new MRhinoCommandOptionValue("SpecifyLCG") },
                                trimOption);
                            int optHeel = goLoadCases.AddCommandOptionList(new MRhinoCommandOptionName("HeelOptions"),
                                new MRhinoCommandOptionValue[] { new MRhinoCommandOptionValue("SpecifyHeel"), new MRhinoCommandOptionValue("SpecifyTCG") },
                                heelOption);
                            // VCG has no mode choice, so it is a plain option and not a list.
                            int optVcg = goLoadCases.AddCommandOption(new MRhinoCommandOptionName("VCG"));

                            while (true)
                            {
                                if (goLoadCases.GetOption() != IRhinoGet.result.option)
                                {
                                    if (goLoadCases.GetResult() == IRhinoGet.result.cancel)
                                        { return IRhinoCommand.result.cancel; }
                                    if (goLoadCases.GetResult() == IRhinoGet.result.nothing)
                                        break;
                                    continue;
                                }

                                // The chosen option's index decides which of the four value lists
                                // is edited.
                                int loadIndex = goLoadCases.Option().m_option_index;

                                if (loadIndex == optSinkage)
                                {
                                    // The list option returns the chosen mode, 0 or 1. That value
                                    // both picks the prompt and later sets the sinkage type (1 =
                                    // weight).
                                    sinkageOption = goLoadCases.Option().m_list_option_current;
                                    MRhinoGetString gs = new MRhinoGetString();
                                    // The mode just chosen is stored before the prompt, so picking
                                    // the mode and then escaping still keeps the new mode.
                                    gs.SetCommandPrompt(listSinkageOptions[sinkageOption]);
                                    // The text accepted last time is offered as the default for
                                    // this prompt.
                                    gs.SetDefaultString(_strSinkageVals);
                                    gs.AcceptString(true);
                                    gs.AcceptNumber(false);
                                    gs.AcceptNothing(true);

                                    while (gs.GetString() != IRhinoGet.result.@string && gs.GetResult() != IRhinoGet.result.nothing)
                                    {
                                        if (gs.GetResult() == IRhinoGet.result.cancel)
                                            { return IRhinoCommand.result.cancel; }
                                    }

                                    IList<double> values = null;
                                    if (ListParser.TryParseDoubles(gs.String(), ref values))
                                    {
                                        // The parsed list replaces the reference. Clearing it
                                        // later clears that same list.
                                        _sinkageVals = values;
                                        _strSinkageVals = gs.String();
                                    }
                                    else if (gs.String() == String.Empty)
                                    {
                                        _sinkageVals.Clear();
                                        _strSinkageVals = String.Empty;
                                    }
                                }
                                else if (loadIndex == optTrim)
                                {
                                    // Same steps as sinkage: store the trim mode, prompt with the
                                    // matching text, then replace or clear the list.
                                    trimOption = goLoadCases.Option().m_list_option_current;
                                    MRhinoGetString gs = new MRhinoGetString();
                                    gs.SetCommandPrompt(listTrimOptions[trimOption]);
                                    gs.SetDefaultString(_strTrimVals);
                                    gs.AcceptString(true);
                                    gs.AcceptNumber(false);
                                    gs.AcceptNothing(true);

                                    while (gs.GetString() != IRhinoGet.result.@string && gs.GetResult() != IRhinoGet.result.nothing)
                                    {
                                        if (gs.GetResult() == IRhinoGet.result.cancel)
                                            { return IRhinoCommand.result.cancel; }
                                    }

                                    IList<double> values = null;
                                    if (ListParser.TryParseDoubles(gs.String(), ref values))
                                    {
                                        // The parsed list replaces the reference, so a later clear
                                        // empties this new list.
                                        _trimVals = values;
                                        _strTrimVals = gs.String();
                                    }
                                    else if (gs.String() == String.Empty)
                                    {
                                        _trimVals.Clear();
                                        _strTrimVals = String.Empty;
                                    }
                                }
                                else if (loadIndex == optHeel)
                                {
                                    // Same steps again for heel or TCG values.
                                    heelOption = goLoadCases.Option().m_list_option_current;
                                    MRhinoGetString gs = new MRhinoGetString();
                                    gs.SetCommandPrompt(listHeelOptions[heelOption]);
                                    gs.SetDefaultString(_strHeelVals);
                                    gs.AcceptString(true);
                                    gs.AcceptNumber(false);
                                    gs.AcceptNothing(true);

                                    while (gs.GetString() != IRhinoGet.result.@string && gs.GetResult() != IRhinoGet.result.nothing)
                                    {
                                        if (gs.GetResult() == IRhinoGet.result.cancel)
                                            { return IRhinoCommand.result.cancel; }
                                    }

                                    IList<double> values = null;
                                    if (ListParser.TryParseDoubles(gs.String(), ref values))
                                    {
                                        _heelVals = values;
                                        _strHeelVals = gs.String();
                                    }
                                    else if (gs.String() == String.Empty)
                                    {
                                        _heelVals.Clear();
                                        _strHeelVals = String.Empty;
                                    }
                                }
                                else if (loadIndex == optVcg)
                                {
                                    // VCG values are edited the same way but with a fixed prompt,
                                    // since there is only one mode.
                                    MRhinoGetString gs = new MRhinoGetString();
                                    gs.SetCommandPrompt("Enter a list of VCG values");
                                    gs.SetDefaultString(_strVcgVals);
                                    gs.AcceptString(true);
                                    gs.AcceptNumber(false);
                                    gs.AcceptNothing(true);

                                    while (gs.GetString() != IRhinoGet.result.@string && gs.GetResult() != IRhinoGet.result.nothing)
                                    {
                                        if (gs.GetResult() == IRhinoGet.result.cancel)
                                            { return IRhinoCommand.result.cancel; }
                                    }

                                    IList<double> values = null;
                                    if (ListParser.TryParseDoubles(gs.String(), ref values))
                                    {
                                        _vcgVals = values;
                                        _strVcgVals = gs.String();
                                    }
                                    else if (gs.String() == String.Empty)
                                    {
                                        _vcgVals.Clear();
                                        _strVcgVals = String.Empty;
                                    }
                                }
                            }
                        }
                        else if (optionIndex == optFloatPlane)
                        {
                            // AddPlane and TransformModel are mutually exclusive. Turning one on
                            // resets the other to No with a new option object, and the new object
                            // appears on the next rebuild.
                            if (go.Option().m_toggle_option_value == 1)
                                transformModelOption = new MRhinoGet.BooleanOption(false);
                        }
                        else if (optionIndex == optTransform)
                        {
                            // Choosing TransformModel with Yes resets AddPlane the same way the
                            // AddPlane branch resets TransformModel.
                            if (go.Option().m_toggle_option_value == 1)
                                addPlaneOption = new MRhinoGet.BooleanOption(false);
                        }
                        else if (optionIndex == optDescription)
                        {
                            // The current description is offered as the default text.
                            MRhinoGetString gs = new MRhinoGetString();
                            gs.SetCommandPrompt("Enter Analysis Description");
                            gs.SetDefaultString(_description);
                            gs.AcceptString(true);
                            gs.AcceptNumber(false);
                            gs.AcceptNothing(true);

                            while (gs.GetString() != IRhinoGet.result.@string && gs.GetResult() != IRhinoGet.result.nothing)
                            {
                                if (gs.GetResult() == IRhinoGet.result.cancel)
                                    { return IRhinoCommand.result.cancel; }
                            }

                            // Enter with no text leaves whatever gs.String() returns, so the
                            // description is not forced back to the default here.
                            _description = gs.String();
                        }
                        else if (optionIndex == optCSV && go.Option().m_toggle_option_value == 1)
                        {
                            MRhinoGetString gs = new MRhinoGetString();
                            gs.SetCommandPrompt("Enter CSV filename");
                            gs.SetDefaultString(_strCSVPath);
                            gs.AcceptString(true);
                            gs.AcceptNumber(false);
                            gs.AcceptNothing(true);

                            while (gs.GetString() != IRhinoGet.result.@string && gs.GetResult() != IRhinoGet.result.nothing)
                            {
                                if (gs.GetResult() == IRhinoGet.result.cancel)
                                    { return IRhinoCommand.result.cancel; }
                            }

                            _strCSVPath = gs.String();
                        }
                    }

                    // Script runs build the concept from the Mirror option in place of the
                    // dialog's mirror box.
                    IStabilityConcept _concept = orca.UpdateStabilityConcept(false, _rhObjects, mirrorOption.Value);

                    if (_concept == null)
                        { throw (new Exception("Failed to update stability concept.")); }

                    // The mode values pick the type tags; for example sinkageOption 1 passes
                    // Weight with _sinkageVals read as weights.
                    IScenario scenario = orca.CreateStabilityScenario(false,
                        sinkageOption == 1 ? PritatiaPlugInData.SinkageType.Weight : PritatiaPlugInData.SinkageType.Sinkage,
                        _sinkageVals,
                        trimOption == 1 ? PritatiaPlugInData.TrimType.LCG : PritatiaPlugInData.TrimType.Trim,
                        _trimVals,
                        heelOption == 1 ? PritatiaPlugInData.HeelType.TCG : PritatiaPlugInData.HeelType.Heel,
                        _heelVals,
                        _vcgVals,
                        computeRightingArms.Value);

                    // An InitialHeight of exactly 0.0 means no height override, and any other
                    // value turns it on. The beam override uses the same rule as the dialog path:
                    // sinkage mode and no righting arms. Results are always sorted by condition
                    // here.
                    IStabilitySimulation _simulation = orca.CreateStabilitySimulation(false,
                        false,
                        mirrorOption.Value,
                        _concept,
                        scenario,
                        doubleHeight.Value,
                        doubleHeight.Value != 0.0,
                        _description,
                        computeRightingArms.Value,
                        _heelAngles,
                        null,
                        sinkageOption != 1 && !computeRightingArms.Value,
                        ResultSortOrder.ByCondition);

                    if (_simulation == null)
                        { throw (new Exception("Failed to create stability simulation.")); }

                    // Passes context.IsInteractive(), which is false on this path.
                    bool success = orca.RunStabilitySimulation(_simulation, context.IsInteractive());

                    // Failures go to the command line and not a message box; the result loop runs
                    // either way.
                    RhUtil.RhinoApp().Print(success ? "The hydrostatics computation was successful.\n" : 
                        "One or more hydrostatics computations failed.\n");

                    StreamWriter csvWriter = null;

                    foreach (IStabilityResult stabilityResult in _simulation.Results)
                    {
                        // Report forms appear only when ShowReport is Yes. Float planes, the model
                        // move and CSV output do not depend on it.
                        if (boolShowReport.Value)
                        {
                            var sheet = new StabilityResultForm();

                            sheet.AnalysisDescription = _description;
                            // The righting arm flag follows the script option. The details flag is
                            // still read from the dialog's check box.
                            sheet.ReportRightingArms = computeRightingArms.Value;
                            sheet.ReportRightingArmDetails = hydrostaticsForm._chkFullOutput.Checked;

                            sheet.ReportSections = false;
                            sheet.ReportPointsOfInterest = false;

                            if (stabilityResult.Results.Count > 0)
                            {
                                if (stabilityResult.Results[0].StationData != null && stabilityResult.Results[0].StationData.Count > 0)
                                {
                                    sheet.ReportSections = true;
                                }
                                if (stabilityResult.Results[0].PointsOfInterest != null && stabilityResult.Results[0].PointsOfInterest.Count > 0)
                                {
                                    sheet.ReportPointsOfInterest = true;
                                }
                            }

                            sheet.SetDataSource(stabilityResult);
                            sheet.Show(RhinoWindows.RhinoWinApp.MainWindow);
                        }

                        // AddPlane wins over TransformModel, but the menu already keeps at most
                        // one of them set to Yes.
                        if (addPlaneOption.Value)
                        {
                            InsertFloatPlanes(stabilityResult);
                        }
                        else if (transformModelOption.Value)
                        {
                            TransformModel(_rhObjects, stabilityResult);
                        }

                        // An empty path string skips CSV output without a message.
                        if (boolWriteToCsv.Value && !string.IsNullOrEmpty(_strCSVPath))
                        {
                            if (csvWriter == null)
                            {
                                try
                                {
                                    // CreateText truncates an existing file without asking. In
                                    // script mode there is no overwrite prompt.
                                    csvWriter = System.IO.File.CreateText(_strCSVPath);
                                }
                                catch (Exception exception)
                                {
                                    RhUtil.RhinoApp().Print("Error occurred trying to create/open specified CSV file.\n" + exception.Message);
                                    csvWriter = null;
                                }
                            }

                            // The full-output flag is still read from the dialog's check box.
                            // WriteToCSV shows a message box on failure even in script mode.
                            if (csvWriter != null && !WriteToCSV(csvWriter, stabilityResult, hydrostaticsForm._chkFullOutput.Checked))
                            {
                                RhUtil.RhinoApp().Print("Error occurred while writing output to CSV file.");
                            }
                        }
                    }

                    // Closed only when the loop ends normally; an exception inside the loop skips
                    // this line.
                    if (csvWriter != null)
                        csvWriter.Close();

                    return IRhinoCommand.result.success;
                }
            }
            catch (Exception exception)
            {
                // Only interactive runs show the exception text. Scripted runs just return
                // failure.
                if (context.IsInteractive())
                    MessageBox.Show(exception.Message, "MisaDex Command Error");

                return IRhinoCommand.result.failure;
            }
        }

        /// <summary>
        /// Adds, for each result condition, a waterplane surface, CB, CG and CF dots, and a
        /// sectional area curve when one is available. Each set goes on its own child layer and in
        /// its own group. All of these sit under one parent layer named from the description and
        /// the current time. Any exception is swallowed and returns false, which can leave part of
        /// the objects in the document.
        /// </summary>
        private bool InsertFloatPlanes(IStabilityResult stabilityResult)
        {
            try
            {
                // conditionNames runs parallel to Results, so index - 1 selects the name for the
                // current result.
                IList<string> conditionNames = ResultConditionName(stabilityResult);
                // Everything below is added to the active document, not to the document in the
                // command context.
                MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();

                // The time uses the fixed pattern MM/dd/yyyy HH:mm:ss; with no provider given, the
                // / and : separators come from the current culture.
                string parentLayerName = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0} - {1}",
                    stabilityResult.Results.Count > 0 ? stabilityResult.Results[0].AnalysisDescription : "MisaDex Float Planes",
                    DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                LayerHelper.AddLayer(doc, parentLayerName);

                // index is incremented before use, so it counts from 1 and conditionNames[index -
                // 1] starts at 0.
                int index = 0;
                foreach (IHydrostatics hydrostatics in stabilityResult.Results)
                {
                    index++;

                    // A plane through the origin with normal +Z, the still-water plane in the
                    // analysis frame before any transform.
                    OnPlaneSurface planeSurface = new OnPlaneSurface(new OnPlane(new On3dPoint(0.0, 0.0, 0.0), new On3dVector(0.0, 0.0, 1.0)));

                    // The plane reaches one tenth of the overall length past each end. For
                    // example, extents 0 to 20 with Loa 20 give -2 to 22.
                    OnInterval xInterval = new OnInterval(hydrostatics.MaxExtent.Min.X - hydrostatics.Loa / 10.0,
                        hydrostatics.MaxExtent.Max.X + hydrostatics.Loa / 10.0);
                    // An interval is reversed when the model axis points the other way, so the
                    // surface parameter direction follows the model's orientation.
                    if (-Math.Sign(OrcaManager.GetInstance().GetLongitudinalComponent(OrcaManager.GetInstance().GetForwardVector())) < 0)
                        xInterval.Reverse();

                    // The y span is widened the same way by Boa / 10 on each side and reversed
                    // when the transverse component is negative.
                    OnInterval yInterval = new OnInterval(hydrostatics.MaxExtent.Min.Y - hydrostatics.Boa / 10.0,
                        hydrostatics.MaxExtent.Max.Y + hydrostatics.Boa / 10.0);
                    if (Math.Sign(OrcaManager.GetInstance().GetTransverseComponent(OrcaManager.GetInstance().GetTransverseVector())) < 0)
                        yInterval.Reverse();

                    // The extents take the possibly reversed interval, while the domain takes Min
                    // and Max, so the parameter domain always increases.
                    planeSurface.SetExtents(0, xInterval, true);
                    planeSurface.SetExtents(1, yInterval, true);
                    planeSurface.SetDomain(0, xInterval.Min(), xInterval.Max());
                    planeSurface.SetDomain(1, yInterval.Min(), yInterval.Max());

                    // placement is built from the result's origin and three axis vectors.
                    OnXform placement = new OnXform(
                        new On3dPoint(hydrostatics.Placement.Origin.X, hydrostatics.Placement.Origin.Y, hydrostatics.Placement.Origin.Z),
                        new On3dVector(hydrostatics.Placement.XAxis.X, hydrostatics.Placement.XAxis.Y, hydrostatics.Placement.XAxis.Z),
                        new On3dVector(hydrostatics.Placement.YAxis.X, hydrostatics.Placement.YAxis.Y, hydrostatics.Placement.YAxis.Z),
                        new On3dVector(hydrostatics.Placement.ZAxis.X, hydrostatics.Placement.ZAxis.Y, hydrostatics.Placement.ZAxis.Z));
                    // The plane is built at z = 0 in the analysis frame. The inverse of the
                    // equilibrium placement puts it at the resultant waterline, and modelAxes then
                    // maps it into model coordinates.
                    planeSurface.Transform(placement.Inverse());

                    // modelAxes sends analysis x to -forward, y to the transverse vector and z to
                    // up.
                    OnXform modelAxes = new OnXform(new On3dPoint(0.0, 0.0, 0.0),
                        -OrcaManager.GetInstance().GetForwardVector(),
                        OrcaManager.GetInstance().GetTransverseVector(),
                        OrcaManager.GetInstance().GetUpVector());
                    planeSurface.Transform(modelAxes);

                    List<IRhinoObject> groupObjects = new List<IRhinoObject>();
                    // Only arguments 1 and 2 are used, so the name is the condition name followed
                    // by the current time.
                    string name = string.Format("{1} {2}", index, conditionNames[index - 1], DateTime.Now);
                    // Each condition gets its own child layer under the parent, named like the
                    // group.
                    int layerIndex = LayerHelper.AddChildLayer(doc, parentLayerName, name);

                    On3dmObjectAttributes planeAttributes = new On3dmObjectAttributes();
                    // Colour comes from the object, so these colours show whatever the layer
                    // colour is.
                    planeAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                    planeAttributes.m_color = new OnColor(127, 255, 191);
                    planeAttributes.m_name = name + " Resultant Waterplane";
                    planeAttributes.m_layer_index = layerIndex;
                    groupObjects.Add(doc.AddSurfaceObject(planeSurface, planeAttributes));

                    On3dmObjectAttributes cbAttributes = new On3dmObjectAttributes();
                    cbAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                    cbAttributes.m_color = new OnColor(255, 0, 0);
                    cbAttributes.m_name = name + " CB";
                    cbAttributes.m_layer_index = layerIndex;
                    MRhinoTextDot cbDot = new MRhinoTextDot(cbAttributes);
                    cbDot.SetTextString("CB");
                    // CB goes straight to a model point; unlike the plane, it gets no placement
                    // transform, because the model stays where it is here.
                    cbDot.SetPoint(OrcaManager.GetInstance().ToModelPoint(hydrostatics.LCB, hydrostatics.TCB, hydrostatics.VCB));
                    if (doc.AddObject(cbDot))
                        groupObjects.Add(cbDot);

                    double vcg = 0.0;
                    // CG is drawn only for upright or float-plane results whose VCG text parses as
                    // a number. Its position is where the line from CB along the waterplane normal
                    // meets the horizontal plane at VCG height.
                    if ((hydrostatics.ResultType == StabilityResultType.AtFloatPlane || hydrostatics.ResultType == StabilityResultType.AtUpright) &&
                        double.TryParse(hydrostatics.VCG, out vcg))
                    {
                        On3dPoint cb = OrcaManager.GetInstance().ToModelPoint(hydrostatics.LCB, hydrostatics.TCB, hydrostatics.VCB);
                        // After the transforms the plane's normal is the tilted waterplane normal,
                        // so for a heeled result the line from CB leans with it.
                        IOn3dVector normal = planeSurface.m_plane.Normal();
                        Vector3d direction = new Vector3d(normal.x, normal.y, normal.z);
                        Rhino.Geometry.Line line = new Rhino.Geometry.Line(new Point3d(cb.x, cb.y, cb.z), direction);
                        On3dVector up = OrcaManager.GetInstance().GetUpVector();
                        On3dPoint vcgPoint = OrcaManager.GetInstance().ToModelPoint(0.0, 0.0, vcg);

                        double parameter;
                        // LinePlane returns false when the line is parallel to the VCG plane, and
                        // then no CG dot is added.
                        if (Rhino.Geometry.Intersect.Intersection.LinePlane(line,
                            new Rhino.Geometry.Plane(new Point3d(vcgPoint.x, vcgPoint.y, vcgPoint.z), new Vector3d(up.x, up.y, up.z)),
                            out parameter))
                        {
                            Point3d cg = line.PointAt(parameter);

                            On3dmObjectAttributes cgAttributes = new On3dmObjectAttributes();
                            cgAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                            cgAttributes.m_color = new OnColor(0, 0, 255);
                            cgAttributes.m_name = name + " CG";
                            cgAttributes.m_layer_index = layerIndex;
                            MRhinoTextDot cgDot = new MRhinoTextDot(cgAttributes);
                            cgDot.SetTextString("CG");
                            cgDot.SetPoint(new On3dPoint(cg.X, cg.Y, cg.Z));
                            if (doc.AddObject(cgDot))
                                groupObjects.Add(cgDot);
                        }
                    }

                    // CF is added for every result type, unlike CG.
                    On3dmObjectAttributes cfAttributes = new On3dmObjectAttributes();
                    cfAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                    cfAttributes.m_color = new OnColor(0, 255, 0);
                    cfAttributes.m_name = name + " CF";
                    cfAttributes.m_layer_index = layerIndex;
                    MRhinoTextDot cfDot = new MRhinoTextDot(cfAttributes);
                    cfDot.SetTextString("CF");
                    cfDot.SetPoint(OrcaManager.GetInstance().ToModelPoint(hydrostatics.LCF, hydrostatics.TCF, hydrostatics.VCF));
                    if (doc.AddObject(cfDot))
                        groupObjects.Add(cfDot);

                    // A sectional area curve needs at least two stations. The polyline runs along
                    // the baseline, rises by scaled area at each station and closes back at
                    // startPoint.
                    if (hydrostatics.StationData != null && hydrostatics.StationData.Count > 1)
                    {
                        On3dPointArray points = new On3dPointArray();
                        // Station positions are laid out along -forward. For example, forward
                        // (1,0,0) and Location 5 give (-5,0,0).
                        On3dPoint startPoint = (On3dPoint)(OrcaManager.GetInstance().GetForwardVector() * -hydrostatics.StationData[0].Location);

                        // When the end areas are non-zero, extra baseline points are added so the
                        // outline closes down to the axis instead of cutting across.
                        if (Math.Abs(OrcaManager.GetInstance().GetSectionalAreaScale() * hydrostatics.StationData[0].ImmersedArea) > doc.AbsoluteTolerance())
                            points.Append(startPoint);

                        foreach (ISectionalPoint sectionalPoint in hydrostatics.StationData)
                        {
                            // Each station point is raised along up by scale times area. For
                            // example, scale 0.1 and area 20 put the point 2 units above the
                            // baseline.
                            On3dPoint point = (On3dPoint)(OrcaManager.GetInstance().GetForwardVector() * -sectionalPoint.Location +
                                OrcaManager.GetInstance().GetUpVector() * OrcaManager.GetInstance().GetSectionalAreaScale() * sectionalPoint.ImmersedArea);
                            points.Append(point);
                        }

                        ISectionalPoint lastPoint = hydrostatics.StationData[hydrostatics.StationData.Count - 1];
                        if (Math.Abs(OrcaManager.GetInstance().GetSectionalAreaScale() * lastPoint.ImmersedArea) > doc.AbsoluteTolerance())
                        {
                            On3dPoint endPoint = (On3dPoint)(OrcaManager.GetInstance().GetForwardVector() * -lastPoint.Location);
                            points.Append(endPoint);
                        }

                        // startPoint is appended last in every case, so the polyline always
                        // closes.
                        points.Append(startPoint);

                        OnPolyline polyline = new OnPolyline(points);
                        // The curve goes through the same two transforms as the waterplane, so it
                        // lies in that plane.
                        polyline.Transform(placement.Inverse());
                        polyline.Transform(modelAxes);

                        On3dmObjectAttributes curveAttributes = new On3dmObjectAttributes();
                        curveAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                        // The curve colour comes from the manager's setting, not from a fixed
                        // value like the dots.
                        curveAttributes.m_color = new OnColor(OrcaManager.GetInstance().GetSectionalAreaCurveColor());
                        curveAttributes.m_name = name + " Sectional Area Curve";
                        curveAttributes.m_layer_index = layerIndex;
                        groupObjects.Add(doc.AddCurveObject(polyline, curveAttributes));
                    }

                    // The group has the same name as the condition's child layer, so each
                    // condition's objects can be picked together.
                    OnGroup group = new OnGroup();
                    group.SetGroupName(name);
                    doc.m_group_table.AddGroup(group, groupObjects.ToArray());
                }

                // One redraw after all conditions, not once per condition.
                doc.Redraw();
                return true;
            }
            catch
            {
            }

            // Both callers ignore this return value, so a failure here is silent.
            return false;
        }

        /// <summary>
        /// This moves the selected objects to the equilibrium position of the first result only.
        /// The first result also decides the plane and the dots. An empty Results throws at the
        /// index, which the catch turns into false.
        /// </summary>
        private bool TransformModel(IList<IRhinoObject> rhinoObjects, IStabilityResult stabilityResult)
        {
            try
            {
                // Index 0 throws on an empty Results, which the bare catch turns into false.
                IHydrostatics hydrostatics = stabilityResult.Results[0];
                IList<string> conditionNames = ResultConditionName(stabilityResult);
                MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();

                // Results has at least one entry here, since index 0 was just read, so the
                // fallback name is never used.
                string parentLayerName = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0} - {1}",
                    stabilityResult.Results.Count > 0 ? stabilityResult.Results[0].AnalysisDescription : "MisaDex Float Planes",
                    DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                LayerHelper.AddLayer(doc, parentLayerName);

                OnXform placement = new OnXform(
                    new On3dPoint(hydrostatics.Placement.Origin.X, hydrostatics.Placement.Origin.Y, hydrostatics.Placement.Origin.Z),
                    new On3dVector(hydrostatics.Placement.XAxis.X, hydrostatics.Placement.XAxis.Y, hydrostatics.Placement.XAxis.Z),
                    new On3dVector(hydrostatics.Placement.YAxis.X, hydrostatics.Placement.YAxis.Y, hydrostatics.Placement.YAxis.Z),
                    new On3dVector(hydrostatics.Placement.ZAxis.X, hydrostatics.Placement.ZAxis.Y, hydrostatics.Placement.ZAxis.Z));
                OnXform modelAxes = new OnXform(new On3dPoint(0.0, 0.0, 0.0),
                    -OrcaManager.GetInstance().GetForwardVector(),
                    OrcaManager.GetInstance().GetTransverseVector(),
                    OrcaManager.GetInstance().GetUpVector());
                // The placement is conjugated by modelAxes so that the body-frame motion is
                // applied in model coordinates.
                OnXform transform = modelAxes * placement * modelAxes.Inverse();

                // Every picked object gets the same transform; an object listed twice in
                // _rhObjects is moved twice.
                foreach (IRhinoObject rhinoObject in rhinoObjects)
                {
                    MRhinoObjRef objRef = new MRhinoObjRef(rhinoObject);
                    doc.TransformObject(ref objRef, transform);
                }

                // Same plane size and orientation rules as InsertFloatPlanes.
                OnPlaneSurface planeSurface = new OnPlaneSurface(new OnPlane(new On3dPoint(0.0, 0.0, 0.0), new On3dVector(0.0, 0.0, 1.0)));

                OnInterval xInterval = new OnInterval(hydrostatics.MaxExtent.Min.X - hydrostatics.Loa / 10.0,
                    hydrostatics.MaxExtent.Max.X + hydrostatics.Loa / 10.0);
                if (-Math.Sign(OrcaManager.GetInstance().GetLongitudinalComponent(OrcaManager.GetInstance().GetForwardVector())) < 0)
                    xInterval.Reverse();

                OnInterval yInterval = new OnInterval(hydrostatics.MaxExtent.Min.Y - hydrostatics.Boa / 10.0,
                    hydrostatics.MaxExtent.Max.Y + hydrostatics.Boa / 10.0);
                if (Math.Sign(OrcaManager.GetInstance().GetTransverseComponent(OrcaManager.GetInstance().GetTransverseVector())) < 0)
                    yInterval.Reverse();

                planeSurface.SetExtents(0, xInterval, true);
                planeSurface.SetExtents(1, yInterval, true);
                planeSurface.SetDomain(0, xInterval.Min(), xInterval.Max());
                planeSurface.SetDomain(1, yInterval.Min(), yInterval.Max());
                // The model has been moved onto the waterline, so the plane needs only the
                // model-axis mapping and not the inverse placement.
                planeSurface.Transform(modelAxes);

                List<IRhinoObject> groupObjects = new List<IRhinoObject>();
                // The name uses only the first condition, matching the single result that is
                // applied.
                string name = string.Format("{0} {1}", conditionNames[0], DateTime.Now);
                int layerIndex = LayerHelper.AddChildLayer(doc, parentLayerName, name);

                On3dmObjectAttributes planeAttributes = new On3dmObjectAttributes();
                planeAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                planeAttributes.m_color = new OnColor(127, 255, 191);
                planeAttributes.m_name = name + " Resultant Waterplane";
                planeAttributes.m_layer_index = layerIndex;
                groupObjects.Add(doc.AddSurfaceObject(planeSurface, planeAttributes));

                On3dmObjectAttributes cbAttributes = new On3dmObjectAttributes();
                cbAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                cbAttributes.m_color = new OnColor(255, 0, 0);
                cbAttributes.m_name = name + " CB";
                cbAttributes.m_layer_index = layerIndex;
                MRhinoTextDot cbDot = new MRhinoTextDot(cbAttributes);
                cbDot.SetTextString("CB");
                // ToModelPoint gives CB in the unmoved model, and the transform below moves it
                // with the objects.
                On3dPoint cbPoint = OrcaManager.GetInstance().ToModelPoint(hydrostatics.LCB, hydrostatics.TCB, hydrostatics.VCB);
                // CB and CF are computed in the unmoved body position and are then moved with the
                // model.
                cbPoint.Transform(transform);
                cbDot.SetPoint(cbPoint);
                if (doc.AddObject(cbDot))
                    groupObjects.Add(cbDot);

                double vcg = 0.0;
                if ((hydrostatics.ResultType == StabilityResultType.AtFloatPlane || hydrostatics.ResultType == StabilityResultType.AtUpright) &&
                    double.TryParse(hydrostatics.VCG, out vcg))
                {
                    // CG is found in the unmoved frame first and then moved with the model, like
                    // CB and CF.
                    On3dPoint cb = OrcaManager.GetInstance().ToModelPoint(hydrostatics.LCB, hydrostatics.TCB, hydrostatics.VCB);
                    // Vertical in the analysis frame is mapped the same way as the geometry, so
                    // the line from CB follows the heeled body's up direction.
                    On3dVector vertical = new On3dVector(0.0, 0.0, 1.0);
                    vertical.Transform(placement.Inverse());
                    vertical.Transform(modelAxes);
                    Vector3d direction = new Vector3d(vertical.x, vertical.y, vertical.z);
                    Rhino.Geometry.Line line = new Rhino.Geometry.Line(new Point3d(cb.x, cb.y, cb.z), direction);
                    On3dVector up = OrcaManager.GetInstance().GetUpVector();
                    On3dPoint vcgPoint = OrcaManager.GetInstance().ToModelPoint(0.0, 0.0, vcg);

                    double parameter;
                    if (Rhino.Geometry.Intersect.Intersection.LinePlane(line,
                        new Rhino.Geometry.Plane(new Point3d(vcgPoint.x, vcgPoint.y, vcgPoint.z), new Vector3d(up.x, up.y, up.z)),
                        out parameter))
                    {
                        Point3d cg = line.PointAt(parameter);
                        On3dPoint cgPoint = new On3dPoint(cg.X, cg.Y, cg.Z);
                        cgPoint.Transform(transform);

                        On3dmObjectAttributes cgAttributes = new On3dmObjectAttributes();
                        cgAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                        cgAttributes.m_color = new OnColor(0, 0, 255);
                        cgAttributes.m_name = name + " CG";
                        cgAttributes.m_layer_index = layerIndex;
                        MRhinoTextDot cgDot = new MRhinoTextDot(cgAttributes);
                        cgDot.SetTextString("CG");
                        cgDot.SetPoint(cgPoint);
                        if (doc.AddObject(cgDot))
                            groupObjects.Add(cgDot);
                    }
                }

                On3dmObjectAttributes cfAttributes = new On3dmObjectAttributes();
                cfAttributes.SetColorSource(IOn.object_color_source.color_from_object);
                cfAttributes.m_color = new OnColor(0, 255, 0);
                cfAttributes.m_name = name + " CF";
                cfAttributes.m_layer_index = layerIndex;
                MRhinoTextDot cfDot = new MRhinoTextDot(cfAttributes);
                cfDot.SetTextString("CF");
                On3dPoint cfPoint = OrcaManager.GetInstance().ToModelPoint(hydrostatics.LCF, hydrostatics.TCF, hydrostatics.VCF);
                cfPoint.Transform(transform);
                cfDot.SetPoint(cfPoint);
                if (doc.AddObject(cfDot))
                    groupObjects.Add(cfDot);

                OnGroup group = new OnGroup();
                group.SetGroupName(name);
                // The group holds the plane and the dots but not the moved objects.
                doc.m_group_table.AddGroup(group, groupObjects.ToArray());
                doc.Redraw();

                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Builds one label per result, in the same order as Results. An empty HydrostaticsBaseID
        /// marks an upright or float-plane condition. Any other value identifies a heeled result,
        /// which is labelled with the name and heel or TCG of the upright it refers to.
        /// </summary>
        IList<string> ResultConditionName(IStabilityResult stabilityResult)
        {
            // An empty list is returned when there are no results; callers that index into it then
            // throw.
            IList<string> list = new List<string>();

            if (stabilityResult.Results.Count == 0)
                return list;

            foreach (IHydrostatics _result in stabilityResult.Results)
            {
                var name = "";

                // For example, a condition named C1 with weight 100, LCG 5, TCG 0 and VCG 2.5
                // gives "C1: Weight 100; LCG 5; TCG 0; VCG 2.5; ". The numbers use current-culture
                // ToString.
                if (_result.HydrostaticsBaseID.Length == 0)
                {
                    name += _result.ConditionName + ": ";

                    // The Weight/Sinkage, LCG/Trim and TCG/Heel words come from the dialog's radio
                    // buttons, including when the command runs from a script.
                    name += hydrostaticsForm._radDisplacement.Checked ? "Weight " + _result.HeaveBoundaryConditionValue.ToString() + "; " : "Sinkage " + _result.HeaveBoundaryConditionValue.ToString() + "; ";

                    name += hydrostaticsForm._radLCG.Checked ? "LCG " + _result.TrimBoundaryConditionValue.ToString() + "; " : "Trim " + _result.TrimBoundaryConditionValue.ToString() + "; ";

                    name += hydrostaticsForm._radTCG.Checked ? "TCG " + _result.ListBoundaryConditionValue.ToString() + "; " : "Heel " + _result.ListBoundaryConditionValue.ToString() + "; ";
                }
                else
                {
                    IHydrostatics _upright = null;

                    // Linear search for the result whose ID matches this base ID; the first match
                    // wins.
                    foreach (IHydrostatics candidate in stabilityResult.Results)
                    {
                        if (candidate.HydrostaticsID == _result.HydrostaticsBaseID)
                        {
                            _upright = candidate;
                            break;
                        }
                    }

                    // is object is a null test. Without a matching upright, the name and the
                    // upright's heel or TCG are left out.
                    if (_upright is object)
                        name += _upright.ConditionName + ": ";

                    // For a heeled result the list value is its own heel angle, written as the
                    // rollover angle.
                    name += "Rollover Angle " + _result.ListBoundaryConditionValue.ToString() + "; ";

                    name += hydrostaticsForm._radDisplacement.Checked ? "Weight " + _result.HeaveBoundaryConditionValue.ToString() + "; " : "Sinkage " + _result.HeaveBoundaryConditionValue.ToString() + "; ";
                    // Weight or sinkage and LCG or trim come from the heeled result itself, not
                    // from its upright.
                    name += hydrostaticsForm._radLCG.Checked ? "LCG " + _result.TrimBoundaryConditionValue.ToString() + "; " : "Trim " + _result.TrimBoundaryConditionValue.ToString() + "; ";

                    if (_upright is object)
                        name += hydrostaticsForm._radTCG.Checked ? "TCG " + _upright.ListBoundaryConditionValue.ToString() + "; " : "Heel " + _upright.ListBoundaryConditionValue.ToString() + "; ";
                }

                // VCG is left out when the result reports "None available", compared
                // case-insensitively.
                if (!_result.VCG.Equals("None available", StringComparison.InvariantCultureIgnoreCase))
                    name += $"VCG {_result.VCG}; ";

                // One entry per result in Results order, which is the order InsertFloatPlanes
                // relies on.
                list.Add(name);
            }

            return list;
        }

        /// <summary>
        /// Selection filter for the float plane. A face is tested directly. A whole brep, which has
        /// an invalid component index, is judged by its first face only.
        /// </summary>
        public bool PlanarSurfaceGeometryFilter(
            RhinoObject rhObject,
            GeometryBase geometry,
            Rhino.Geometry.ComponentIndex componentIndex)
        {
            // A face passed on its own is accepted only if it is planar within the document
            // tolerance.
            if (geometry is BrepFace brepFace)
            {
                if (brepFace.IsPlanar(_distanceTolerance))
                    return true;
            }
            else if (geometry is Brep brep)
            {
                BrepFace brepFaceToTest = null;

                // A face picked inside a brep is tested through its component index.
                if (componentIndex.ComponentIndexType == ComponentIndexType.BrepFace)
                    brepFaceToTest = brep.Faces[componentIndex.Index];
                else if (componentIndex.ComponentIndexType == ComponentIndexType.InvalidType)
                    brepFaceToTest = brep.Faces[0];

                if (brepFaceToTest != null)
                    return brepFaceToTest.IsPlanar(_distanceTolerance);
            }

            // Meshes, extrusions, non-planar faces and any other geometry fall through to false.
            return false;
        }

        /// <summary>
        /// The file is written in sections: a header taken from the first upright result, object
        /// list, points of interest, one row per upright condition, sectional areas, and heel data
        /// grouped by upright condition. Any exception shows a message and returns false, and lines
        /// already written stay in the file.
        /// </summary>
        bool WriteToCSV(System.IO.StreamWriter streamWriter, IStabilityResult stabilityResult, bool boolFullOutput)
        {
            try
            {
                // Argument checks throw inside the try, so they end in the same message box and
                // false return as every other error.
                if (streamWriter == null || stabilityResult == null)
                    throw new ArgumentNullException("Null argument passed into WriteToCSV.");

                if (stabilityResult.Results == null || stabilityResult.Results.Count == 0)
                    throw new InvalidOperationException("No valid hydrostatics for this stability result.");

                // count and sample include only upright and float-plane results. Heeled results
                // are written only in the stability section.
                IHydrostatics sample = null;
                int count = 0;
                // count is the number of upright and float-plane rows written under Hydrostatic
                // Data.
                foreach (IHydrostatics hydrostatics in stabilityResult.Results)
                {
                    if (hydrostatics.ResultType != StabilityResultType.AtFloatPlane &&
                        hydrostatics.ResultType != StabilityResultType.AtUpright) { continue; }
                    if (sample == null)
                        sample = hydrostatics;
                    count++;
                }

                if (sample == null)
                    throw new InvalidOperationException("No upright hydrostatics found for this stability result.");

                // Invariant culture keeps decimal points as '.', so commas inside numbers cannot
                // break the CSV columns.
                CultureInfo culture = CultureInfo.InvariantCulture;

                // Header values come from the first upright result only. Text values are written
                // as they are, without quoting.
                streamWriter.WriteLine(string.Format(culture, "Project Title, {0}", sample.ProjectTitle));
                streamWriter.WriteLine(string.Format(culture, "Company Name, {0}", sample.CompanyName));
                streamWriter.WriteLine(string.Format(culture, "Description, {0}", sample.AnalysisDescription));
                streamWriter.WriteLine(string.Format(culture, "Time, {0}", sample.When));
                streamWriter.WriteLine(string.Format(culture, "Mirror Flag, {0}", sample.MirrorGeometry));
                streamWriter.WriteLine(string.Format(culture, "Fluid Type, {0}", sample.DisplacerFluidType));
                streamWriter.WriteLine(string.Format(culture, "Fluid Density, {0}, {1}", sample.FluidDensity, sample.MassDensityUnitSymbol));
                streamWriter.WriteLine(string.Format(culture, "Mesh Density, {0}", sample.MeshDensity));
                streamWriter.WriteLine(string.Format(culture, "Mesh Maximum Angle, {0}", sample.MeshMaxAngle));
                streamWriter.WriteLine(string.Format(culture, "Mesh Maximum Aspect Ratio, {0}", sample.MeshMaxAspectRatio));
                streamWriter.WriteLine(string.Format(culture, "Mesh Minimum Initial Grid Quads, {0}", sample.MeshMinQuads));
                streamWriter.WriteLine(string.Format(culture, "Refine Mesh, {0}", sample.MeshRefine));
                streamWriter.WriteLine(string.Format(culture, "Mesh Minimum Edge Length, {0}", sample.MeshMinEdgeLength));
                streamWriter.WriteLine(string.Format(culture, "Mesh Maximum Edge Length, {0}", sample.MeshMaxEdgeLength));
                streamWriter.WriteLine(string.Format(culture, "Mesh Max Edge-Surf Distance, {0}", sample.MeshMaxDistance));
                streamWriter.WriteLine(string.Format(culture, "Mesh Jagged Seams, {0}", sample.MeshJaggedSeams));
                streamWriter.WriteLine(string.Format(culture, "Mesh Simple Planes, {0}", sample.MeshSimplePlanes));

                // Directions come from the manager's current settings when the file is written,
                // not from the result.
                streamWriter.WriteLine(string.Format(culture, "Forward Direction, {0}", OrcaManager.GetInstance().GetForwardDirection()));
                streamWriter.WriteLine(string.Format(culture, "Up Direction, {0}", OrcaManager.GetInstance().GetUpDirection()));

                // One row per object in the first upright result's object data.
                streamWriter.WriteLine(string.Format(culture, "Number of Objects, {0}", sample.DisplacerData.Count));
                streamWriter.WriteLine(string.Format(culture, "ObjectType, ObjectName, ObjectID"));
                foreach (IRhinoObjectData rhinoObjectData in sample.DisplacerData)
                {
                    streamWriter.WriteLine(string.Format(culture, "{0}, {1}, {2}", rhinoObjectData.ObjectType, rhinoObjectData.Name, rhinoObjectData.ID));
                }

                #region Points of Interest
                // Only points flagged Calculate are counted and written, so the count matches the
                // rows that follow.
                int pointCount = 0;
                foreach (IPointOfInterest poi in sample.PointsOfInterest)
                {
                    if (poi.Calculate)
                        pointCount++;
                }

                streamWriter.WriteLine(string.Format(culture, "Number of Points of Interest, {0}", pointCount));

                if (pointCount > 0)
                {
                    bool writeHeader = true;
                    foreach (IPointOfInterest poi in sample.PointsOfInterest)
                    {
                        if (!poi.Calculate) { continue; }

                        if (writeHeader)
                        {
                            streamWriter.WriteLine(string.Format(culture, "Name, Longitudinal, Transverse, Vertical"));
                            // The unit row leaves the Name column blank and gives the length unit
                            // under the three coordinates.
                            streamWriter.WriteLine(string.Format(culture, ", {0}, {0}, {0}", sample.LengthUnitSymbol));
                            writeHeader = false;
                        }

                        // Body-frame coordinates are written here, not world positions.
                        streamWriter.WriteLine(string.Format(culture, "{0}, {1}, {2}, {3}", poi.Name, poi.BodyLocation.X, poi.BodyLocation.Y, poi.BodyLocation.Z));
                    }
                }
                #endregion

                #region Basic
                streamWriter.WriteLine(string.Format(culture, "Number of Conditions, {0}", count));
                streamWriter.WriteLine(string.Format(culture, "Hydrostatic Data"));
                // The header has 38 columns: condition number and name, then 36 values.
                streamWriter.WriteLine(string.Format(culture, "Condition Number, Condition Name, Sinkage, Trim, Heel, Displacement, VCG, Volume, DLRatio, LCB, TCB, VCB, LOA, BOA, Depth, LWL, BWL, Draft, WetArea, WpArea, LCF, TCF, Ax, xAx, BMl, BMt, GMl, GMt, MomToTrim, WtToImmerse, Cb, Cp, Cvp, Cwp, Cws, Cx, Ml, Mt"));
                // This unit row lines up with the header above it. Adding or moving a column means
                // changing both rows.
                streamWriter.WriteLine(string.Format(culture, " , , {0}, {1}, {1}, {2}, {0}, {3}, , {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {4}, {4}, {0}, {0}, {4}, {0}, {0}, {0}, {0}, {0}, {5}, {6}, , , , , , , {0}, {0}", new object[] { sample.LengthUnitSymbol, sample.PlaneAngleUnitSymbol, sample.WeightUnitSymbol, sample.VolumeUnitSymbol, sample.AreaUnitSymbol, sample.MomentToTrimUnitSymbol, sample.WeightToImmerseUnitSymbol }));

                // Condition numbers in the CSV start at 1 and count only uprights and float
                // planes.
                int index = 1;
                // dict maps each written upright HydrostaticsID to its condition name. Add throws
                // on a repeated ID, which makes the whole write return false.
                var dict = new Dictionary<string, string>();

                foreach (IHydrostatics hydrostatics in stabilityResult.Results)
                {
                    if (hydrostatics.ResultType != StabilityResultType.AtFloatPlane &&
                        hydrostatics.ResultType != StabilityResultType.AtUpright) { continue; }

                    // The 36 values must stay in the same order as the header's columns after
                    // Condition Name.
                    object[] values = new object[]
                        {hydrostatics.Sinkage, hydrostatics.Trim, hydrostatics.List,
                        hydrostatics.Displacement, hydrostatics.VCG, hydrostatics.Volume, hydrostatics.DLRatio,
                        hydrostatics.LCB, hydrostatics.TCB, hydrostatics.VCB, hydrostatics.Loa, hydrostatics.Boa,
                        hydrostatics.Depth, hydrostatics.Lwl, hydrostatics.Bwl, hydrostatics.Draft, hydrostatics.WetArea,
                        hydrostatics.WaterplaneArea, hydrostatics.LCF, hydrostatics.TCF, hydrostatics.Ax, hydrostatics.XAx,
                        hydrostatics.BMl, hydrostatics.BMt,
                        double.IsNaN(hydrostatics.LongitudinalGM) ?
                            "None Available" : (Object)hydrostatics.LongitudinalGM,
                        double.IsNaN(hydrostatics.TransverseGM) ?
                        "None Available" : (Object)hydrostatics.TransverseGM,
                        hydrostatics.MomentToTrim, hydrostatics.WeightToImmerse, hydrostatics.Cb,
                        hydrostatics.Cp, hydrostatics.Cvp, hydrostatics.Cwp, hydrostatics.Cws, hydrostatics.Cx,
                        hydrostatics.LongitudinalMetacenter, hydrostatics.TransverseMetacenter};

                    // Values on these rows are joined with bare commas, without the space used in
                    // header rows.
                    string conditionID = String.Format(culture, "{0},{1}", index, hydrostatics.ConditionName);
                    foreach (object value in values)
                    {
                        conditionID += string.Format(culture, ",{0}", value);
                    }
                    streamWriter.WriteLine(conditionID);
                    dict.Add(hydrostatics.HydrostaticsID, hydrostatics.ConditionName);
                    index++;
                }
                #endregion

                #region SectionalData
                streamWriter.WriteLine(string.Format(culture, "Sectional Area Data"));

                foreach (IHydrostatics hydrostatics in stabilityResult.Results)
                {
                    if (hydrostatics.ResultType != StabilityResultType.AtFloatPlane &&
                        hydrostatics.ResultType != StabilityResultType.AtUpright) { continue; }
                    // Every upright ID was added to dict just above, so this check only skips
                    // entries whose add did not happen.
                    if (!dict.ContainsKey(hydrostatics.HydrostaticsID)) { continue; }

                    streamWriter.WriteLine(string.Format(culture, "Condition Name, {0}", hydrostatics.ConditionName));
                    streamWriter.WriteLine(string.Format(culture, "Number of Stations, {0}", hydrostatics.StationData.Count));

                    // A condition without stations keeps its name and a count of 0, but no header
                    // or rows.
                    if (hydrostatics.StationData.Count == 0) { continue; }

                    streamWriter.WriteLine(string.Format(culture, "Location, ImmersedArea, ImmersedGirth"));
                    // Location and girth take the length unit; the area unit goes in the middle
                    // column.
                    streamWriter.WriteLine(string.Format(culture, "{0}, {1}, {0}", hydrostatics.LengthUnitSymbol, hydrostatics.AreaUnitSymbol));

                    foreach (ISectionalPoint sectionalPoint in hydrostatics.StationData)
                    {
                        streamWriter.WriteLine(string.Format(culture, "{0}, {1}, {2}", sectionalPoint.Location, sectionalPoint.ImmersedArea, sectionalPoint.ImmersedGirth));
                    }
                }
                #endregion

                #region StabilityData
                streamWriter.WriteLine(string.Format(culture, "Stability Data"));
                // Heel results are grouped by the upright's condition name, not its ID, so two
                // uprights with the same name share one group.
                Dictionary<string, List<IHydrostatics>> heelResultsByCondition = new Dictionary<string, List<IHydrostatics>>();

                foreach (IHydrostatics hydrostatics in stabilityResult.Results)
                {
                    // Only heeled results belong in this section.
                    if (hydrostatics.ResultType != StabilityResultType.AtHeel) { continue; }
                    // A heeled result is written only if its upright base was written above.
                    // Others are skipped.
                    if (!dict.ContainsKey(hydrostatics.HydrostaticsBaseID)) { continue; }

                    string conditionName = dict[hydrostatics.HydrostaticsBaseID];
                    if (!heelResultsByCondition.ContainsKey(conditionName))
                    {
                        List<IHydrostatics> conditionResults = new List<IHydrostatics>();
                        conditionResults.Add(hydrostatics);
                        heelResultsByCondition.Add(conditionName, conditionResults);
                    }
                    else
                    {
                        heelResultsByCondition[conditionName].Add(hydrostatics);
                    }
                }

                // Every upright condition gets a block, and one with no heel results shows Number
                // of Heel Angles 0.
                foreach (string key in dict.Values)
                {
                    List<IHydrostatics> heelResults = heelResultsByCondition.ContainsKey(key) ? heelResultsByCondition[key] : new List<IHydrostatics>();
                    streamWriter.WriteLine(string.Format(culture, "Condition Name, {0}", key));
                    streamWriter.WriteLine(string.Format(culture, "Number of Heel Angles, {0}", heelResults.Count));
                    if (heelResults.Count == 0) { continue; }

                    // For example, a header with two flagged points reads HeelAngle, TrimAngle,
                    // TransverseRightingArm, TransverseRightingMom, then one Hght Above WL column
                    // for each point.
                    string headerLine = string.Format(culture, "HeelAngle, TrimAngle, TransverseRightingArm, TransverseRightingMom");
                    // Unit symbols are taken from the first heel result of the condition.
                    // Point-of-interest columns follow that result's list, so later rows assume
                    // the same points are flagged.
                    string unitsLine = string.Format(culture, "{0}, {0}, {1}, {2}", heelResults[0].PlaneAngleUnitSymbol, heelResults[0].LengthUnitSymbol, heelResults[0].MomentUnitSymbol);

                    foreach (IPointOfInterest poi in heelResults[0].PointsOfInterest)
                    {
                        if (poi.Calculate)
                        {
                            headerLine = headerLine + String.Format(culture, ", {0} Hght Above WL", poi.Name);
                            unitsLine = unitsLine + String.Format(culture, ", {0}", heelResults[0].LengthUnitSymbol);
                        }
                    }

                    if (boolFullOutput)
                    {
                        // The full-output columns must stay in the order of the values array
                        // written for each row below.
                        headerLine = headerLine + String.Format(culture,
                            ", Sinkage, Displacement, VCG, Volume, DLRatio, LCB, TCB, VCB, LOA, BOA, Depth, LWL, BWL, Draft, WetArea, WpArea, LCF, TCF, Ax, xAx, BMl, BMt, Ml, Mt, MomToTrim, WtToImmerse, Cb, Cp, Cvp, Cwp, Cws, Cx");
                        // {1} is left unused on purpose. The column list starts at Sinkage, which
                        // has no heel-angle column.
                        unitsLine = unitsLine + String.Format(culture, ", {0}, {2}, {0}, {3}, , {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {0}, {4}, {4}, {0}, {0}, {4}, {0}, {0}, {0}, {0}, {0}, {5}, {6}",
                            sample.LengthUnitSymbol, sample.PlaneAngleUnitSymbol, sample.WeightUnitSymbol,
                            sample.VolumeUnitSymbol, sample.AreaUnitSymbol, sample.MomentToTrimUnitSymbol, sample.WeightToImmerseUnitSymbol);
                    }

                    streamWriter.WriteLine(headerLine);
                    streamWriter.WriteLine(unitsLine);

                    foreach (IHydrostatics hydrostatics in heelResults)
                    {
                        // List fills the HeelAngle column and Trim fills the TrimAngle column.
                        string line = string.Format(culture, "{0}, {1}, {2}, {3}", hydrostatics.List, hydrostatics.Trim, hydrostatics.TransverseRightingArm, hydrostatics.TransverseRightingMoment);

                        foreach (IPointOfInterest poi in hydrostatics.PointsOfInterest)
                        {
                            if (poi.Calculate)
                                line += string.Format(culture, ", {0}", poi.WorldLocation.Z);
                        }

                        if (boolFullOutput)
                        {
                            foreach (object value in new object[] { hydrostatics.Sinkage, hydrostatics.Displacement, hydrostatics.VCG, hydrostatics.Volume, hydrostatics.DLRatio, hydrostatics.LCB, hydrostatics.TCB, hydrostatics.VCB, hydrostatics.Loa, hydrostatics.Boa, hydrostatics.Depth, hydrostatics.Lwl, hydrostatics.Bwl, hydrostatics.Draft, hydrostatics.WetArea, hydrostatics.WaterplaneArea, hydrostatics.LCF, hydrostatics.TCF, hydrostatics.Ax, hydrostatics.XAx, hydrostatics.BMl, hydrostatics.BMt, hydrostatics.LongitudinalMetacenter, hydrostatics.TransverseMetacenter, hydrostatics.MomentToTrim, hydrostatics.WeightToImmerse, hydrostatics.Cb, hydrostatics.Cp, hydrostatics.Cvp, hydrostatics.Cwp, hydrostatics.Cws, hydrostatics.Cx })
                            {
                                line += string.Format(culture, ",{0}", value);
                            }
                        }

                        streamWriter.WriteLine(line);
                    }
                }
                #endregion

                return true;
            }
            catch (Exception exception)
            {
                // This box appears on both paths, so a scripted run can still stop on a dialog
                // here.
                MessageBox.Show("Error occurred while writing output to CSV file." +
                    exception.Message, "MisaDex Error",  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        #region EventListeners
        /// <summary>
        /// Runs when the preview form changes its display variable, and updates the conduit's
        /// colouring without rebuilding meshes.
        /// </summary>
        private void hydrostaticsForm_DisplayVariableChanged(object sender, EventArgs e)
        {
            // The event handlers stay attached only while the preview runs. These checks stop late
            // or foreign events from touching a cleared conduit.
            if (_conduit == null)
                { return; }

            if (sender == null)
                { return; }

            if (!(sender is PreviewMeshForm))
                { return; }

            // The display variable is copied from the form that raised the event.
            _conduit.DisplayVariable = (sender as PreviewMeshForm).DisplayVariable;

            if ((sender as PreviewMeshForm).CutoffValue.HasValue)
            {
                // The cutoff changes only when the form has one. A null cutoff keeps the conduit's
                // previous value.
                _conduit.CutoffValue = (double)(sender as PreviewMeshForm).CutoffValue;
            }

            _conduit.UpdateMeshes(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Runs when the preview form applies new mesh parameters; the conduit takes them and
        /// rebuilds.
        /// </summary>
        private void hydrostaticsForm_ApplyMeshParameters(object sender, EventArgs e)
        {
            if (_conduit == null)
                { return; }

            if (sender == null)
                { return; }

            if (!(sender is PreviewMeshForm))
                { return; }

            // Only the conduit gets the new parameters here; they are stored in the manager only
            // if the form closes with OK.
            _conduit.MeshParameters = (sender as PreviewMeshForm).MeshParameters;
            // Passing true forces the meshes to be rebuilt with the new parameters. A
            // display-variable change passes false and only recolours them.
            _conduit.UpdateMeshes(true);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }

        /// <summary>
        /// Runs when the preview form closes while the accept prompt waits, and ends that prompt.
        /// </summary>
        private void hydrostaticsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This only acts while the mesh preview is running. _conduit is null at any other
            // time.
            if (_conduit == null)
                { return; }

            if (sender == null)
                { return; }

            if (sender is PreviewMeshForm)
            {
                // Sending an empty keystroke with Enter ends the goAccept loop in RunCommand, so
                // closing the preview form also finishes the command prompt.
                Rhino.RhinoApp.SendKeystrokes(string.Empty, true);
            }
        }
        #endregion
    }
}

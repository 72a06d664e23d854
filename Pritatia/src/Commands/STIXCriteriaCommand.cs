/*
 * Runs a Rhino command that checks module authorization, sets up a fixed list of STIX stability
 * criteria, lets the user pick hull geometry and loading inputs in a dialog, runs a
 * stability-criteria simulation and lists STIX data for each result in a modeless window. All the
 * work happens in RunCommand, in this order: the authorization check, criteria setup, object
 * selection, and a Retry loop that hands control back to Rhino to add objects, pick points of
 * interest or repeat the preflight check. After that it builds a scenario from either custom
 * objectives or parsed offset lists, then simulates and shows results. The dialog is kept in a
 * field and reused across runs. The plug-in singleton holds the points of interest, weight study
 * and stability concept that it shares with the rest of the plug-in.
 */
using System;
using System.Collections.Generic;
using RMA.Rhino;
using FenleLio.Framework;
using Pritatia.PlugIn;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using FenleLio.ProductModel;

namespace Pritatia.Commands
{
  /// <summary>
  /// Keeps the command context and the STIX dialog between runs; the dialog is created lazily on
  /// first use.
  /// </summary>
  public class STIXCriteriaCommand : MRhinoScriptCommand
  {
    /// <summary>
    /// Overwritten with the context of the most recent RunCommand call.
    /// </summary>
    private IRhinoCommandContext rhinoCommandContext;
    /// <summary>
    /// Created on the first run and kept, so later runs reuse the same form and call Initialize on
    /// it again before showing it.
    /// </summary>
    private STIXForm stixForm;

    /// <summary>
    /// Rhino will call this function to get the UUID that identifies this
    /// command. This function <b>must</b> be overridden, and the UUID
    /// value must be unique.
    /// </summary>
    /// 
    /// <returns>
    /// The UUID that will be used to identify the command.
    /// This value must be unique.
    /// </returns>
    /// 
    public override Guid CommandUUID()
    {
      // {057E3E72-988A-4A83-81C1-78EE193A1379}
      return new Guid(0x57e3e72, 0x988a, 0x4a83, 0x81, 0xc1, 0x78, 0xee, 0x19, 0x3a, 0x13, 0x79);
    }

    /// <summary>
    /// Rhino will call this function to get the english command name.
    /// This function <b>must</b> be overridden, and the base name
    /// returned must match the command name used to register the command.
    /// </summary>
    /// 
    /// <returns>The English command name.</returns>
    /// 
    public override string EnglishCommandName()
    {
      // Users type this name at the Rhino command line, and it must match the name the command is
      // registered under.
      return "OrcaSTIXCriteria";
    }

    /// <summary>
    /// Called by Rhino when the user wants to run this command.
    /// This method <b>must</b> be overridden.
    /// </summary>
    /// 
    /// <param name="context">
    /// The context the command is run in.
    /// </param>
    /// 
    /// <returns>
    /// Cancel,
    /// Nothing,
    /// Success,
    /// Failure
    /// </returns>
    /// 
    public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
    {
      // Stays false unless the Weight and Cost module check below returns the computed marker; it
      // is handed to the form to enable that feature.
      bool weightCostAuthorized = false;

      // Next(1, 500) yields 1 to 499, so testValue lies between 555 and 887 before the fixed
      // offsets are added.
      int evalTest = (int)new Random((int)DateTime.Now.Date.TimeOfDay.TotalMilliseconds).Next(1, 500);
      long testValue = (555 + (evalTest * 223) % 333);
      long valueMarker = 0;
      valueMarker += testValue;

      valueMarker += 198024;
      valueMarker += 308580;
      valueMarker += 41213745;

      // Keeps the marker within 0 to 9999 so it can be compared with the values returned by
      // PritatiaMath.
      valueMarker %= 10000;

      string errorMessage = null;

      // PritatiaMath calls fill errorMessage, which is shown to the user if authorization fails.
      long maxValueMarker = PritatiaMath.Max(ref errorMessage, false, false);

      // Proceeds only when Max returns a value from valueMarker + 1 to valueMarker + 3 and the
      // Hull Form Modeling check returns exactly the marker; otherwise the text gathered in
      // errorMessage is shown and the command fails.
      if (maxValueMarker <= valueMarker || maxValueMarker > valueMarker + 3
        || PritatiaMath.Abs(1L, "Hull Form Modeling", ref errorMessage) != valueMarker)
      {
        System.Windows.Forms.MessageBox.Show(errorMessage
          + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        return IRhinoCommand.result.failure;
      }

      // Runs only after the required module has passed; a mismatch here just leaves weight and
      // cost features disabled instead of stopping the command.
      weightCostAuthorized = PritatiaMath.Abs(3L, "Weight and Cost", ref errorMessage) == valueMarker;

      PritatiaPlugInData pritatiaPlugInData = PritatiaPlugInData.Singleton;

      // Gathers every object picked, both in the first selection and in later additions, and is
      // handed to the preflight form and the stability concept.
      IList<IRhinoObject> geometry = new List<IRhinoObject>();
      rhinoCommandContext = context;

      IStabilityConcept stabilityConcept = null;
      FenleLio.ProductModel.IScenario stabilityScenario = null;
      IList<double> offsetVCG = null;
      IList<double> offsetLCG = null;
      IList<double> offsetDisplacement = null;
      IList<double> offsetTCG = null;
      
      // Passed to the simulation as an empty array; nothing is added to it in this method.
      OnCurveArray criteriaAngles = new OnCurveArray();

      StabilityCriteriaProductModel stixProductModel = new StabilityCriteriaProductModel("ISO 12217 STIX");

      StabilityCriteriaDesignData stixDesignData = new StabilityCriteriaDesignData();
      stixDesignData.Description = "ISO 12217 STIX";

      // add the stability limits
      IList<StabilityCriterion> criteria = new List<StabilityCriterion>();
      // Converts pi/2 radians into the current display unit for angles, so with degrees set the
      // limit string becomes "90".
      double limitHeel = OrcaManager.GetInstance().GetUnitSystem().ToDisplayValue(DerivedDimension.Angle, (Math.PI / 2));

      // Each criterion pairs a limit type and modifier with two references, either numbers or
      // names such as GZ0 and Flood, and requires the result to be greater than 0.
      criteria.Add(new StabilityCriterion(LimitType.Area, LimitMod.Angle, "GZ0", "", ">", "0"));
      criteria.Add(new StabilityCriterion(LimitType.Area, LimitMod.Angle, "Flood", "", ">", "0"));
      criteria.Add(new StabilityCriterion(LimitType.Max, LimitMod.Angle, limitHeel.ToString(), "", ">", "0"));
      criteria.Add(new StabilityCriterion(LimitType.Max, LimitMod.Angle, "Flood", "", ">", "0"));
      criteria.Add(new StabilityCriterion(LimitType.Min, LimitMod.GZ, "0", "Flood", ">", "0"));
      criteria.Add(new StabilityCriterion(LimitType.Min, LimitMod.GZ, "0", "GZ0", ">", "0"));

      // The limits are stored in the design data before that data is attached to the product model
      // the simulation receives later.
      stixDesignData.SetFormalLimits(criteria);

      stixProductModel.SetData(stixDesignData);

      // A scripted run still goes through authorization and criteria setup, then returns nothing
      // without asking for geometry.
      if (!context.IsInteractive())
      {
        return IRhinoCommand.result.nothing;
      }

      // Accepts surfaces, polysurfaces, meshes and block instances, with preselection and
      // subobject picking allowed.
      MRhinoGetObject getObject = new MRhinoGetObject();
      getObject.AcceptNothing(true);
      getObject.SetCommandPrompt("Select surfaces, polysurfaces, and meshes to analyze.");
      getObject.EnablePreSelect(true);
      getObject.EnableSubObjectSelect(true);
      getObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface |
        IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh |
        IRhinoGetObject.GEOMETRY_TYPE_FILTER.instance_reference);

      // create the dialog
      if (this.stixForm == null)
        this.stixForm = new STIXForm();

      // Called on every run so a reused form picks up the current weight/cost study and
      // authorization state.
      stixForm.Initialize(pritatiaPlugInData.WeightCostStudy, weightCostAuthorized);

      // Asks for at least one object with no upper limit; any other outcome, such as Esc, cancels
      // the command.
      if (getObject.GetObjects(1, 0) != IRhinoGet.result.@object)
        return IRhinoCommand.result.cancel;

      for (int i = 0; i < getObject.ObjectCount(); i++)
      {
        // Each object goes both to the form and to the local list; the form's own record is later
        // checked through RhinoObjectGuids.
        this.stixForm.AddGeometry(getObject.Object(i).Object());
        geometry.Add(getObject.Object(i).Object());
      }

      stixForm.UpdateGeometry(geometry);

      DialogResult dialogResult = stixForm.ShowDialog();

      // the dialog returns Retry while it needs more input from the Rhino viewports
      while (dialogResult == DialogResult.Retry)
      {
        // Turning off preselect, clearing on entry and deselect-all keeps the earlier selection,
        // so new picks add to it instead of replacing it.
        if (stixForm.InAddObjects)
        {
          getObject.EnablePreSelect(false);
          getObject.EnableClearObjectsOnEntry(false);
          getObject.EnableDeselectAllBeforePostSelect(false);

          if (getObject.GetObjects(1, 0) != IRhinoGet.result.@object)
            return IRhinoCommand.result.cancel;

          for (int i = 0; i < getObject.ObjectCount(); i++)
          {
            this.stixForm.AddGeometry(getObject.Object(i).Object());
            geometry.Add(getObject.Object(i).Object());
          }
        }
        else if (stixForm.InPointsOfInterest && pritatiaPlugInData.PointsOfInterest != null)
        {
          // Runs only when the plug-in already holds a points list; the list form then loops on
          // Retry to let the user click points in the viewports.
          MRhinoGetPoint poiPoint = new MRhinoGetPoint();
          poiPoint.AcceptNothing(true);
          poiPoint.AcceptString(false);
          poiPoint.SetCommandPrompt("Select point(s) of interest.");

          PointsOfInterestForm pointList = new PointsOfInterestForm(pritatiaPlugInData.PointsOfInterest);

          DialogResult pointListResult = pointList.ShowDialog();

          while (pointListResult == DialogResult.Retry)
          {
            // If GetPoint ends without a point, for example on Enter, nothing is added and the
            // list form is simply shown again.
            if (pointList.InAddPoints && poiPoint.GetPoint() == IRhinoGet.result.point)
              pointList.AddPoint(poiPoint.Point());

            pointListResult = pointList.ShowDialog();
          }

          // On OK the shared list is replaced with the form's points; any other result leaves it
          // unchanged.
          if (pointListResult == DialogResult.OK)
          {
            pritatiaPlugInData.PointsOfInterest.Clear();

            foreach (IPointOfInterest plotPoint in pointList.PointsOfInterest)
              pritatiaPlugInData.PointsOfInterest.Add(plotPoint);
          }
        }
        else if (stixForm.InPreflight)
        {
          // have to show the preflight form again after the user reselects the geometry
          HydrostaticsPreflightForm preflightForm = new HydrostaticsPreflightForm(pritatiaPlugInData, stixForm, geometry);

          // Cancelling the preflight form cancels the whole command.
          if (preflightForm.ShowDialog() == DialogResult.Cancel)
            return IRhinoCommand.result.cancel;
        }

        // The main dialog is shown again after each side task, so the loop ends only when it
        // returns something other than Retry.
        dialogResult = stixForm.ShowDialog();
      }

      // Closing the dialog without OK ends the command as a success with no analysis run.
      if (dialogResult != DialogResult.OK)
      {
        return IRhinoCommand.result.success;
      }

      string analysisDescription = "STIX Analysis";

      // A blank description box keeps the default "STIX Analysis" title.
      if (!string.IsNullOrEmpty(stixForm._txtDescription.Text))
        analysisDescription = stixForm._txtDescription.Text;

      // If the form holds no geometry IDs, for example because all of them were removed in the
      // dialog, the command fails before building the concept.
      if (stixForm.RhinoObjectGuids.Count < 1)
      {
        MessageBox.Show("Failed to create upright hydrostatics stability scenario because no geometry was selected.", "Stability Scenario Failed");
        return IRhinoCommand.result.failure;
      }

      // Builds the concept from the gathered objects, mirrored about the centerplane when the
      // form's option is checked; a null result is thrown as an exception rather than returned as
      // a failure.
      stabilityConcept = pritatiaPlugInData.UpdateStabilityConcept(false, geometry, stixForm._chkMirror.Checked);

      if (stabilityConcept == null)
      {
        throw new Exception("Failed to update stability concept");
      }

      if (stixForm._chkCustom.Checked)
      {
        stabilityScenario = pritatiaPlugInData.CreateStabilityScenario(false, stixForm.OperationalObjectives, false);
      }
      else
      {
        // Each radio button chooses which box supplies the list: displacement or plane height, LCG
        // or plane trim, TCG or plane heel. A list that fails to parse returns failure without any
        // message here.
        if (!ValueListParser.TryParse(stixForm._radDisplacement.Checked ? stixForm._txtDisplacement.Text : stixForm._txtPlaneHeight.Text, ref offsetDisplacement))
          return IRhinoCommand.result.failure;

        if (!ValueListParser.TryParse(stixForm._radLCG.Checked ? stixForm._txtLCG.Text : stixForm._txtPlaneTrim.Text, ref offsetLCG))
          return IRhinoCommand.result.failure;

        if (!ValueListParser.TryParse(stixForm._radTCG.Checked ? stixForm._txtTCG.Text : stixForm._txtPlaneHeel.Text, ref offsetTCG))
          return IRhinoCommand.result.failure;

        if (!ValueListParser.TryParse(stixForm._txtVCG.Text, ref offsetVCG))
          return IRhinoCommand.result.failure;

        // The same radio buttons choose the sinkage, trim and heel types, so each parsed list is
        // read in the matching sense.
        stabilityScenario = pritatiaPlugInData.CreateStabilityScenario(false, (stixForm._radDisplacement.Checked ? PritatiaPlugInData.SinkageType.Displacement : PritatiaPlugInData.SinkageType.Draft), offsetDisplacement,
          (stixForm._radLCG.Checked ? PritatiaPlugInData.TrimType.CBL : PritatiaPlugInData.TrimType.Trim), offsetLCG,
          (stixForm._radTCG.Checked ? PritatiaPlugInData.HeelType.TCG : PritatiaPlugInData.HeelType.Heel), offsetTCG,
          offsetVCG, false);

        if (stabilityScenario == null)
        {
          throw new Exception("Failed to create stability scenario.");
        }
      }

      // Combines the scenario, concept, STIX product model and angle array into one simulation,
      // and then copies the form's sort order onto it.
      StabilityCriteriaSimulation stixSimulation = new StabilityCriteriaSimulation(stabilityScenario, stabilityConcept,
        stixProductModel, criteriaAngles);

      stixSimulation.SortBy = stixForm.SortBy;

      // Expand the default force model taxonomy if needed to calc relative weight and 
      // buyoancy (and AppMoment to use offsets from theoretical COB) to avoid an exception in
      // Hydrostatics.

      foreach (IRigidBody body in stixSimulation.Bodies)
      {
        // Only bodies with an empty taxonomy get default weight and hydrostatic force models;
        // bodies that already have models are left as they are.
        if (body.ForceModelTaxonomy.Count == 0)
        {
          body.ForceModelTaxonomy.AppendChildTaxon("Self-Weight", new Norsavan.ProductModel.WeightForceModel());
          body.ForceModelTaxonomy.AppendChildTaxon("Buoyancy", new Norsavan.ProductModel.HydrostaticForceModel());
        }
      }

      // Run the STIX simulation

      if (!pritatiaPlugInData.RunStabilitySimulation(stixSimulation, context.IsInteractive()))
      {
        // A failed run shows LastError but does not stop the command; whatever results exist are
        // still listed.
        MessageBox.Show(String.Format(Globalization.CurrentCulture, "One or more hydrostatics computations failed.\n\nError Trace:\n{0}"
          + "\n\nIf the error message above indicates a Rhino object could not be found, you may"
          + " have performed an operation that changes/deletes object IDs"
          + " like join, explode, delete.\n"
          + "\nIf the error message above indicates that the equilibrium solver failed to converge and"
          + " the hydrostatics analysis was based on weight or CG input or if a righting arm"
          + " calculation was being performed, check to see that the \"Initial Plane Height for Free Float Iteration\""
          + " is close to the expected resultant waterplane and that the \"Mirror About Centerplane\" option is correctly set.\n"
          + "\nAn attempt will be made to display the hydrostatics results."
          , stixSimulation.LastError), "MisaDex Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

      STIXResultForm resultForm = new STIXResultForm();
      List<STIXResult> stixResults = new List<STIXResult>();

      resultForm.AnalysisDescription = analysisDescription;

      // Skips results that are not StabilityCriteriaResult; each remaining result is paired with
      // its first criteria value and the sail and flooding inputs from the form.
      foreach (IStabilityResult stabilityResult in stixSimulation.Results)
      {
        StabilityCriteriaResult stixResult = stabilityResult as StabilityCriteriaResult;

        if (stixResult != null)
        {
          STIXResult stixData;

          // With UseHydros set, the form's LOA, LWL, BOA and BWL are not passed, so the shorter
          // STIXResult constructor is used.
          if (stixForm.UseHydros)
          {
            stixData = new STIXResult(analysisDescription, stixResult.Results, stixResult.GetCriteriaData().GetValues()[0], stixForm.SailArea, stixForm.CEHeight, stixForm.CLRHeight, stixForm.FloodedBuoyancy);
          }
          else
          {
            stixData = new STIXResult(analysisDescription, stixResult.Results, stixResult.GetCriteriaData().GetValues()[0], stixForm.SailArea, stixForm.CEHeight, stixForm.CLRHeight, stixForm.FloodedBuoyancy, stixForm.LOA, stixForm.LWL, stixForm.BOA, stixForm.BWL);
          }

          stixResults.Add(stixData);
        }
      }
      resultForm.SetDataSource(stixResults);

      // Shown modeless and owned by Rhino's main window, so the command returns success while the
      // results window stays open.
      resultForm.Show(RhinoWindows.RhinoWinApp.MainWindow);

      return IRhinoCommand.result.success;
    }
  }
}

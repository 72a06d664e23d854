/*
 * Exports selected closed hull bodies as ASCII STL files and writes a text command script that
 * sets units, water properties, hull import and a speed range for a resistance prediction.
 * RunCommand checks authorization and loads the stored SimericsParameters into the hydrostatic
 * fields. It then has the user pick closed meshes or solid breps and shows a dialog in a loop,
 * where each Retry either floats the bodies or writes files. Floating goes through
 * FloatBodyByWeight or FloatBodyByAttitude, and both end in ApplyHydrostatics, which fills the
 * fields, wlExtent and m_orientation. File writing goes through CreateScriptFiles, which calls
 * WriteStlFiles. CreateScriptFiles reads wlExtent, which only ApplyHydrostatics assigns, so a
 * successful float has to come before script creation for the files to be written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Resistance;
using Pritatia.Stability;
using Pritatia.Utilities;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.ProductModel;
using Norsavan.ProductModel;
using FenleLio.Framework;
using Hydrostatics = Pritatia.Stability.Hydrostatics;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.Commands
{
  /// <summary>
  /// Rhino command class. m_simParams and the form are created once per instance and reused, so
  /// values set in one run carry over to later runs on the same instance.
  /// </summary>
  [CommandStyle(Style.Hidden | Style.ScriptRunner)]
  [System.Runtime.InteropServices.Guid("24CA8AD1-39EA-424D-A51F-5C82A3EB84AA")]
  public class NavCadAnalysisCommand : MRhinoScriptCommand
  {
    /// <summary>
    /// Settings edited by the dialog and read when the script is written. Created only when null in
    /// RunCommand, so edits persist between runs.
    /// </summary>
    SimericsParameters m_simParams;
    PritatiaPlugInData plugInData;
    /// <summary>
    /// Passed unchanged to the form's Initialize on each run.
    /// </summary>
    List<ISimericsPropulsorModel> m_fanList;
    /// <summary>
    /// Hydrostatic values in model units. They are seeded from m_simParams at the start of each
    /// run, overwritten by ApplyHydrostatics after a successful float (converted with FromDisplay),
    /// and then copied back into m_simParams.
    /// </summary>
    double m_dDisplacement;
    double m_dLCB;
    double m_dTCB;
    double m_dVCB;
    double m_dLOA;
    double m_dBOA;
    double m_dDepth;
    double m_dLWL;
    double m_dBWL;
    double m_dDraft;
    double m_dSinkage;
    double m_dTrim;
    double m_dHeel;
    double m_dWSA;
    /// <summary>
    /// Center of gravity in model units that ApplyHydrostatics derives. After an attitude float it
    /// becomes the LCG/TCG/VCG in m_simParams.
    /// </summary>
    Point3d m_centerOfGravity;
    /// <summary>
    /// Waterplane extent from the last hydrostatics result. CreateScriptFiles throws when its Min
    /// or Max is not a valid vector.
    /// </summary>
    FenleLio.Geometry.IExtent3d wlExtent;
    /// <summary>
    /// Set by ApplyHydrostatics to the negated Z of the floated center of gravity, and stored as
    /// the Z shift.
    /// </summary>
    double m_dZshift;
    /// <summary>
    /// Transform applied to every mesh before export. It starts from the stored orientation and is
    /// rebuilt by each successful ApplyHydrostatics.
    /// </summary>
    Transform m_orientation;
    /// <summary>
    /// One dialog instance per command object. Its AnalysisState and ScriptFile drive what
    /// RunCommand does after each Retry.
    /// </summary>
    Pritatia.Forms.NavCadAnalysisForm m_NavCadAnalysisForm = new NavCadAnalysisForm();

    /// <summary>
    /// Must return the same value as the Guid attribute on the class.
    /// </summary>
    public override System.Guid CommandUUID()
    {
      return new System.Guid("{24CA8AD1-39EA-424D-A51F-5C82A3EB84AA}");
    }

    /// <summary>
    /// Name used to run the command from the command line or a script.
    /// </summary>
    public override string EnglishCommandName()
    {
      return "OrcaNavCadAnalysis";
    }

    /// <summary>
    /// PreviewFiles and CreateFiles are aliases equal to CreateScript and
    /// CreateScriptAndLaunchNavCad, so the switch cases in RunCommand cover them too. RunCommand
    /// has no case for Initialize, DesignCondition or AssignFaceAttributes, so a Retry in those
    /// states just shows the dialog again.
    /// </summary>
    public enum NavCadAnalysisState { Initialize, DesignCondition, FloatBody, AssignFaceAttributes, CreateScript, CreateScriptAndLaunchNavCad, PreviewFiles = CreateScript, CreateFiles = CreateScriptAndLaunchNavCad };

    /// <summary>
    /// Returns failure when study data is missing, authorization fails, nothing is selected or any
    /// exception is raised. Returns cancel when selection is cancelled, and success otherwise,
    /// including non-interactive runs that stop before selection.
    /// </summary>
    public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
    {
      IRhinoCommand.result rc = IRhinoCommand.result.success;

      try
      {
        // Shared plug-in state holding the CFD and stability studies, sections and points of
        // interest used later.
        plugInData = PritatiaPlugInData.Singleton;

        long lGuid;
        string Info;
        long lValue;
        // The command proceeds only when the CFD study has both parameters and propulsors;
        // otherwise it returns failure without a message.
        if (plugInData.CfdStudy != null && plugInData.CfdStudy.GetParameters() != null && plugInData.CfdStudy.GetPropulsors() != null)
        {
          DateTime dtNow = DateTime.Now;
          dtNow = dtNow.Date;
          System.TimeSpan tsTime = dtNow.TimeOfDay;
          int rndA = new Random((int)tsTime.TotalMilliseconds).Next(1, 500);
          long lA = 555L + rndA * 223L % 333L;
          lGuid = 0;
          lGuid += lA + 198024;
          lGuid += 308580 + 41213745;
          lGuid = lGuid % 10000;
          Info = null;
          // Info receives the text shown in the warning below. The check passes only when lValue
          // lies in the range (lGuid, lGuid + 3] and the module query also returns lGuid.
          lValue = PritatiaMath.Max(ref Info, false, false);
        }
        else
        {
          rc = IRhinoCommand.result.failure;
          return rc;
        }

        // Check for proper authorization
        if (lValue <= lGuid || lValue > lGuid + 3 || PritatiaMath.Abs(4L, "Resistance and Powering", ref Info) != lGuid)
        {
          MessageBox.Show(Info + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          rc = IRhinoCommand.result.failure;
          return rc;
        }

        // Created lazily so later runs reuse settings from earlier ones.
        if (this.m_simParams == null)
          this.m_simParams = new SimericsParameters();

        // Loads the stored orientation and hydrostatics into the fields. A run that writes files
        // without floating first then starts from these stored values.
        this.m_orientation = AxisPlacementTransform.ToTransform(this.m_simParams.GetOrientation());
        this.m_dZshift = this.m_simParams.GetZShift();
        this.m_dDisplacement = this.m_simParams.GetDisplacement();
        this.m_dDepth = this.m_simParams.GetDepth();
        this.m_dLCB = this.m_simParams.GetLCB();
        this.m_dTCB = this.m_simParams.GetTCB();
        this.m_dVCB = this.m_simParams.GetVCB();
        this.m_dLOA = this.m_simParams.GetLoa();
        this.m_dBOA = this.m_simParams.GetBoa();
        this.m_dLWL = this.m_simParams.GetLwl();
        this.m_dBWL = this.m_simParams.GetBwl();
        this.m_dDraft = this.m_simParams.GetDraft();
        this.m_dSinkage = this.m_simParams.GetSinkage();
        this.m_dTrim = this.m_simParams.GetTrim();
        this.m_dHeel = this.m_simParams.GetHeel();
        this.m_dWSA = this.m_simParams.GetWettedSurface();

        // Select Bodies and/or Meshes to Analyze
        List<RhinoObject> bodies = new List<RhinoObject>();

        // Script runs stop here with success, before any prompt, dialog or file output.
        if (!context.IsInteractive())
        {
          rc = IRhinoCommand.result.success;
          return rc;
        }

        // AcceptNothing lets Enter return GetResult.Nothing, which ends the command with failure.
        // Preselected objects are accepted on the first pass.
        GetObject getObject = new GetObject();
        getObject.AcceptNothing(true);
        getObject.SetCommandPrompt("Select one or more closed polysurfaces and/or closed meshes to analyze.");
        getObject.EnablePreSelect(true, true);
        getObject.SubObjectSelect = false;
        getObject.GeometryFilter = ObjectType.Brep | ObjectType.Mesh;
        bool bBodySelected = false;

        // Repeats until at least one selected object qualifies. If some objects qualify and others
        // don't, the qualifying ones are kept and the loop ends.
        while (!bBodySelected)
        {
          // Asks for at least one object and sets no upper limit.
          Rhino.Input.GetResult result = getObject.GetMultiple(1, 0);
          if (Rhino.Input.GetResult.Object == result)
          {
            for (int i = 0; i < getObject.ObjectCount; i++)
            {
              // Meshes must be closed. Anything else is converted to a Brep and must be solid.
              // Objects that yield no mesh or Brep are skipped without a message.
              if (getObject.Object(i).Object().ObjectType == ObjectType.Mesh)
              {
                Mesh mesh = getObject.Object(i).Mesh();
                if (mesh == null)
                  continue;
                if (mesh.IsClosed)
                {
                  bodies.Add(getObject.Object(i).Object());
                  bBodySelected = true;
                }
                else
                  MessageBox.Show("Selected object is not a closed mesh, please re-select.\n");
              }
              else
              {
                Brep brep = Brep.TryConvertBrep(getObject.Object(i).Object().Geometry);
                if (brep == null)
                  continue;
                if (brep.IsSolid)
                {
                  bodies.Add(getObject.Object(i).Object());
                  bBodySelected = true;
                }
                else
                  MessageBox.Show("Selected object is not a watertight solid, please re-select.\n");
              }
            }
          }
          else if (Rhino.Input.GetResult.Cancel == result)
          {
            rc = IRhinoCommand.result.cancel;
            return rc;
          }
          else if (Rhino.Input.GetResult.Nothing == result)
          {
            RhUtil.RhinoApp().Print("No bodies selected. Command cancelled.\n");
            rc = IRhinoCommand.result.failure;
            return rc;
          }
          // Stops a repeated prompt from reusing the same preselected objects, which would loop on
          // the same invalid input.
          getObject.DisablePreSelect();
        }

        try
        {
          // Empty names default to the document title without extension, or to "NavCad Export"
          // when the title is empty. An empty output directory defaults to the folder of the
          // document path.
          if (string.IsNullOrEmpty(this.m_simParams.GetAnalysisName()))
            this.m_simParams.SetAnalysisName(string.IsNullOrEmpty(context.m_doc.GetTitle()) ? "NavCad Export" : Path.GetFileNameWithoutExtension(context.m_doc.GetTitle()));
          if (string.IsNullOrEmpty(this.m_simParams.GetOutputDirectory()))
            this.m_simParams.SetOutputDirectory(Path.GetDirectoryName(context.m_doc.GetPathName()));
        }
        catch (Exception)
        {
          // If anything in the defaults block throws, the output directory falls back to the
          // user's personal documents folder.
          this.m_simParams.SetOutputDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        // Scans the stability study for simulations. The one flagged IsDesign seeds the dialog,
        // and if several are flagged the last one found wins. seed stays null when there is no
        // stability study or no design simulation.
        IStabilitySimulation seed = null;
        Dictionary<IStabilitySimulation, ILeafTaxon> simulations = new Dictionary<IStabilitySimulation, ILeafTaxon>();
        if (plugInData.StabilityStudy != null && ((IStudy)plugInData.StabilityStudy).SimulationTaxonomy != null)
        {
          foreach (ILeafTaxon leaftaxon in ((IStudy)plugInData.StabilityStudy).SimulationTaxonomy.GetLeafDescendents())
          {
            if (leaftaxon.Data is IStabilitySimulation)
            {
              IStabilitySimulation simulation = leaftaxon.GetBoundData() as IStabilitySimulation;
              if (simulation.IsDesign)
                seed = simulation;
              simulations.Add(simulation, leaftaxon);
            }
          }
        }

        RhinoDoc.ActiveDoc.Objects.UnselectAll();
        RhinoDoc.ActiveDoc.Views.Redraw();
        this.m_NavCadAnalysisForm.Initialize(seed, m_simParams, m_fanList);
        // A Retry result asks this command to act on the form's AnalysisState and then reopen the
        // dialog. Any other result ends the loop and the command reports success.
        DialogResult dResult = this.m_NavCadAnalysisForm.ShowDialog();

        while (dResult == DialogResult.Retry)
        {
          switch (m_NavCadAnalysisForm.AnalysisState)
          {
            case NavCadAnalysisState.FloatBody:
              // Weight mode floats by weight = mass × gravitational constant at the entered CG and
              // writes the solved sinkage, trim and heel back. For example, a mass of 10,000 with
              // g = 9.81 gives a weight of 98,100.
              if (this.m_simParams.GetFloatMethod() == SimericsParameters.FloatMethod.Weight)
              {
                Vector3d cg = new Vector3d(this.m_simParams.GetLCG(), this.m_simParams.GetTCG(), this.m_simParams.GetVCG());
                double weight = this.m_simParams.GetMass() * OrcaManager.Instance.GetGravitationalConstant();
                this.FloatBodyByWeight(bodies, weight, cg);
                this.m_simParams.SetSinkage(this.m_dSinkage);
                this.m_simParams.SetTrim(this.m_dTrim);
                this.m_simParams.SetHeel(this.m_dHeel);
              }
              else if (this.m_simParams.GetFloatMethod() == SimericsParameters.FloatMethod.Attitude)
              {
                // Attitude mode floats at the entered sinkage, trim and heel. It writes back the
                // derived CG and a mass of displacement / g, so a displacement of 98,100 with g =
                // 9.81 stores a mass of 10,000.
                this.FloatBodyByAttitude(bodies, this.m_simParams.GetSinkage(), this.m_simParams.GetTrim(), this.m_simParams.GetHeel(), this.m_simParams.GetVCG());
                this.m_simParams.SetLCG(this.m_centerOfGravity.X);
                this.m_simParams.SetTCG(this.m_centerOfGravity.Y);
                this.m_simParams.SetVCG(this.m_centerOfGravity.Z);
                this.m_simParams.SetMass(this.m_dDisplacement / Pritatia.Utilities.OrcaManager.Instance.GetGravitationalConstant());
              }
              // Runs after either float method. If the simulation failed, ApplyHydrostatics did
              // not run, so the values from earlier runs are written back unchanged.
              this.m_simParams.SetLoa(this.m_dLOA);
              this.m_simParams.SetBoa(this.m_dBOA);
              this.m_simParams.SetDepth(this.m_dDepth);
              this.m_simParams.SetLwl(this.m_dLWL);
              this.m_simParams.SetBwl(this.m_dBWL);
              this.m_simParams.SetDraft(this.m_dDraft);
              this.m_simParams.SetDisplacement(this.m_dDisplacement);
              this.m_simParams.SetLCB(this.m_dLCB);
              this.m_simParams.SetTCB(this.m_dTCB);
              this.m_simParams.SetVCB(this.m_dVCB);
              this.m_simParams.SetWettedSurface(this.m_dWSA);
              this.m_simParams.SetOrientation(this.TransformToAxis2Placement(this.m_orientation));
              this.m_simParams.SetZShift(this.m_dZshift);
              break;

            case NavCadAnalysisState.CreateScript:
            case NavCadAnalysisState.CreateScriptAndLaunchNavCad:
              {
                // The CG is converted from ship coordinates into a Rhino model point before being
                // handed to CreateScriptFiles.
                var openNURBSPoint = Pritatia.Utilities.OrcaManager.Instance.ToModelPoint(this.m_simParams.GetLCG(), this.m_simParams.GetTCG(), this.m_simParams.GetVCG());
                var cg = new Point3d(openNURBSPoint.x, openNURBSPoint.y, openNURBSPoint.z);
                var floaterDraftTarget = new List<double>(this.m_simParams.GetSpeeds());
                bool bCreated = false;

                // A resistance analysis needs at least one speed. Other analysis types go ahead
                // even with an empty list.
                if (this.m_simParams.GetAnalysisType() != SimericsParameters.AnalysisType.Resistance || floaterDraftTarget.Count != 0)
                {
                  // The script path chosen in the form is split so CreateScriptFiles can create
                  // its folder and write the STL files beside the script.
                  var sDir = Path.GetDirectoryName(m_NavCadAnalysisForm.ScriptFile);
                  var sFile = Path.GetFileName(m_NavCadAnalysisForm.ScriptFile);
                  bCreated = this.CreateScriptFiles(bodies, sDir, sFile, floaterDraftTarget, cg, this.m_simParams);
                }
                else
                  MessageBox.Show("No ship speeds defined. At least one ship speed is required for a resistance analysis");

                if (bCreated)
                {
                  MessageBox.Show("Geometry and Simulation Files Successfully Created.");
                  // The script is opened only in the launch state, and only after the files were
                  // written.
                  if (m_NavCadAnalysisForm.AnalysisState == NavCadAnalysisState.CreateScriptAndLaunchNavCad)
                  {
                    global::NavCadScript.Open(m_NavCadAnalysisForm.ScriptFile);
                  }
                }
              }
              break;
          }

          // Clears the prompt and reopens the dialog owned by the Rhino main window, so the user
          // can run another step.
          RhinoApp.SetCommandPrompt(string.Empty);
          dResult = m_NavCadAnalysisForm.ShowDialog(RhinoApp.MainWindow());
        }

        rc = IRhinoCommand.result.success;
      }
      catch (Exception ex)
      {
        // Any exception from the steps above ends the command here with a message and a failure
        // result.
        MessageBox.Show(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "NavCad Analysis command failed. {0}", (object)ex.Message), "MisaDex Command Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        rc = IRhinoCommand.result.failure;
      }
      return rc;
    }

    /// <summary>
    /// Validates the inputs, writes one STL file per face attribute and then the script text, and
    /// returns true only when the script file was written. A declined overwrite or a failed
    /// validation returns false.
    /// </summary>
    private bool CreateScriptFiles(IList<RhinoObject> bodies, string sDir, string sFile, IList<double> speeds, Point3d cg, SimericsParameters simParams)
    {
      var successfulLaunch = false;

      try
      {
        StringBuilder sbWarnings = null;
        StringBuilder sbErrors = null;

        // check for required settings
        var bSettingsOkay = global::NavCadScript.Validate(bodies, speeds, simParams, ref sbWarnings, ref sbErrors);
        if (!bSettingsOkay)
        {
          MessageBox.Show(sbErrors.ToString(), "Could not create NavCad files", MessageBoxButtons.OK, MessageBoxIcon.Hand);
          successfulLaunch = false;
          return successfulLaunch;
        }

        // sbWarnings is read without a null check, so Validate is relied on to leave it non-null
        // when it returns true.
        if (sbWarnings.Length > 0)
        {
          if (MessageBox.Show(sbWarnings.ToString(), "Do you wish to continue anyway", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
          {
            successfulLaunch = false;
            return successfulLaunch;
          }
        }

        // Builds the model frame from forward, up × forward and up.
        var speedConverted = OrcaManager.Instance.ForwardVector();
        var pointConverter = new Vector3d(speedConverted.x, speedConverted.y, speedConverted.z);
        var speedConverted2 = OrcaManager.Instance.UpVector();
        var pointConverter2 = new Vector3d(speedConverted2.x, speedConverted2.y, speedConverted2.z);
        var pointConverter3 = Vector3d.CrossProduct(pointConverter2, pointConverter);
        var wlMax = new Vector3d(wlExtent.Max.X, wlExtent.Max.Y, wlExtent.Max.Z);
        var wlMin = new Vector3d(wlExtent.Min.X, wlExtent.Min.Y, wlExtent.Min.Z);
        if (!wlMax.IsValid || !wlMin.IsValid)
          throw new Exception("Invalid waterplane extents for specified load condition.");

        // ChangeBasis pairs forward with world X, up × forward with world Z and up with world Y.
        // With forward +X and up +Z this just swaps Y and Z, so a point (10, 2, 3) is exported as
        // (10, 3, 2) with vertical along Y.
        var hullTransform = Transform.ChangeBasis(pointConverter, pointConverter3, pointConverter2, Vector3d.XAxis, Vector3d.ZAxis, Vector3d.YAxis);

        // An empty length symbol falls back to "m" in the script. In that case WriteStlFiles
        // leaves coordinates in base units instead of scaling them back to display units.
        var lengthUnit = global::NavCadScript.UnitSymbol(BaseDimension.Length);
        var lengthUnitToUse = string.IsNullOrEmpty(lengthUnit) ? "m" : lengthUnit;
        bool lengthUnitForInput = string.IsNullOrEmpty(lengthUnit);

        var areaUnit = global::NavCadScript.UnitSymbol(DerivedDimension.Area);
        var forceUnit = global::NavCadScript.UnitSymbol(DerivedDimension.Force);
        var densityUnit = global::NavCadScript.UnitSymbol(DerivedDimension.Density);
        var viscosityUnit = global::NavCadScript.UnitSymbol(DerivedDimension.Viscosity);
        var speedUnit = global::NavCadScript.UnitSymbol(DerivedDimension.Speed);

        // Setup directory for NavCad to write result file back to
        Directory.CreateDirectory(sDir);

        // The returned names are face-attribute keys in first-seen order. Each one names an STL
        // file in sDir.
        var fileNameList = this.WriteStlFiles(bodies, this.m_orientation, sDir, hullTransform, lengthUnitForInput);

        var scriptFile = new StringBuilder();
        scriptFile.AppendLine("' Establish active/default directory");
        scriptFile.AppendLine($"App.SetActiveDirectory \"{sDir}\"");
        scriptFile.AppendLine();

        scriptFile.AppendLine("' Establish project units");
        scriptFile.AppendLine();
        // Switches to SI, then sets each unit explicitly. Any empty symbol gets a metric default
        // so the script always names a unit.
        scriptFile.AppendLine("Units.SetSI");
        scriptFile.AppendLine($"Units.Length {lengthUnitToUse}");
        scriptFile.AppendLine($"Units.Area {(string.IsNullOrEmpty(areaUnit) ? "m2" : areaUnit)}");
        scriptFile.AppendLine($"Units.Weight {(string.IsNullOrEmpty(forceUnit) ? "kg" : forceUnit)}");
        scriptFile.AppendLine($"Units.Viscosity {(string.IsNullOrEmpty(viscosityUnit) ? "m2/s" : viscosityUnit)}");
        scriptFile.AppendLine($"Units.Density {(string.IsNullOrEmpty(densityUnit) ? "kg/m3" : densityUnit)}");
        scriptFile.AppendLine($"Units.Speed {(string.IsNullOrEmpty(speedUnit) ? "m/s" : speedUnit)}");
        scriptFile.AppendLine();
        scriptFile.AppendLine("' Establish project water properties");
        scriptFile.AppendLine();

        // Salt and fresh water are named directly. Any other fluid is written as a custom density
        // using invariant formatting, in display units when a density symbol exists, otherwise as
        // the raw value labelled kg/m3.
        var waterConditionIndex = OrcaManager.Instance.GetFluidType();
        switch (waterConditionIndex)
        {
          case Utilities.DisplacerFluidType.Salt:
            scriptFile.AppendLine("WaterProperties.WaterDefinitionIndex Salt");
            break;
          case Utilities.DisplacerFluidType.Fresh:
            scriptFile.AppendLine("WaterProperties.WaterDefinitionIndex Fresh");
            break;
          default:
            scriptFile.AppendLine("WaterProperties.WaterDefinitionIndex Custom");
            scriptFile.AppendLine(string.Format(CultureInfo.InvariantCulture, "WaterProperties.Density {0} {1}", string.IsNullOrEmpty(densityUnit) ? OrcaManager.Instance.FluidDensity : OrcaManager.Instance.GetUnitsManager().ToDisplay(DerivedDimension.Density, OrcaManager.Instance.FluidDensity), string.IsNullOrEmpty(densityUnit) ? "kg/m3" : densityUnit));
            scriptFile.AppendLine("WaterProperties.Viscosity 0 m2/s");
            break;
        }

        scriptFile.AppendLine();
        scriptFile.AppendLine("' Import STL files that make up hull and push to NavCad project");
        scriptFile.AppendLine();
        // The first STL replaces any existing hull and the rest are appended. An empty name list
        // makes [0] throw ArgumentOutOfRangeException, which the catch below treats as an
        // ArgumentException, so the method returns false without a message.
        scriptFile.AppendLine($"HullImport.Import {lengthUnitToUse} Overwrite \"{fileNameList[0]}.stl\"");
        for (int i = 1; i < fileNameList.Count; i++)
        {
          scriptFile.AppendLine($"HullImport.Import {lengthUnitToUse} Append \"{fileNameList[i]}.stl\"");
        }

        double longitudinalCgFromTransom = 0;
        double transverseCgFromCenterline = 0;
        double verticalCgFromKeel = 0;
        OrcaManager.Instance.GetUp();
        OrcaManager.Instance.GetForward();
        scriptFile.AppendLine($"HullImport.Orient {longitudinalCgFromTransom} {transverseCgFromCenterline} {verticalCgFromKeel}");
        var scope = "ITTC78CT";
        scriptFile.AppendLine("HullImport.Scope " + scope);
        scriptFile.AppendLine($"HullImport.HullConfigType {simParams.GetHullType()}");
        // Waterline trim and draft are both written as zero, with "m" when the length symbol is
        // empty.
        scriptFile.AppendLine($"HullImport.SetWaterlineTrimAndDraft 0 0 {(lengthUnitForInput ? "m" : lengthUnit)}");
        scriptFile.AppendLine($"HullImport.Stations {"Standard"} 0.5 0.5 {"%"}");
        scriptFile.AppendLine("HullImport.Build");
        scriptFile.AppendLine();
        scriptFile.AppendLine("' Set speed range for resistance prediction");
        scriptFile.AppendLine();
        // Speed values go on a single line, each converted to display units when a speed symbol
        // exists and formatted with invariant culture.
        scriptFile.AppendLine($" SpeedPerformance.Count {speeds.Count}");
        scriptFile.Append(" SpeedPerformance.Speed ");
        // The design speed index defaults to the last speed and moves to the last exact match. For
        // speeds [10, 12, 14], a design speed of 12 gives index 1, and 13 (no match) gives index
        // 2.
        var designSpeedIndex = speeds.Count - 1;
        for (int i = 0; i < speeds.Count; i++)
        {
          scriptFile.Append(string.Format(CultureInfo.InvariantCulture, "{0} ", string.IsNullOrEmpty(speedUnit) ? speeds[i] : OrcaManager.Instance.GetUnitsManager().ToDisplay(DerivedDimension.Speed, speeds[i])));
          if (simParams.GetDesignSpeed() == speeds[i])
            designSpeedIndex = i;
        }

        // The speed unit label ends the speed line that the loop above built with Append.
        scriptFile.AppendLine(OrcaManager.Instance.GetUnitsManager().Label(DerivedDimension.Speed));
        scriptFile.AppendLine(" SpeedPerformance.DesignSpeedIndex " + designSpeedIndex);
        scriptFile.AppendLine(" Resistance.HullDragEnabled " + "Calc");
        scriptFile.AppendLine(" Resistance.HullDragTechnique " + "Prediction");
        scriptFile.AppendLine(" Resistance.HullDragExpansionDetail " + "Standard");
        scriptFile.AppendLine();
        scriptFile.AppendLine("'Launch project task list");
        scriptFile.AppendLine("TaskList.SelectList");

        // The script is written to sDir under the form's file name. Declining the overwrite prompt
        // returns false and leaves the STL files already written.
        var localAppData = Path.Combine(sDir, $"{sFile}");
        if (File.Exists(localAppData))
        {
          var dResult = MessageBox.Show($"File exists: {localAppData} do you want to overwrite?",
                  "File exists", MessageBoxButtons.YesNo);
          if (dResult == DialogResult.No)
          {
            successfulLaunch = false;
            return successfulLaunch;
          }
        }

        // Replaces any existing file with the whole script in one write.
        File.WriteAllText(localAppData, scriptFile.ToString());
        successfulLaunch = true;
        return successfulLaunch;
      }
      catch (Exception ex)
      {
        // ArgumentException comes from a declined STL overwrite, which the user has already
        // answered, so it is not reported again.
        if (!(ex is ArgumentException))
          MessageBox.Show("Exception During NavCad Script File Creation: " + ex.Message);
      }

      return false;
    }

    /// <summary>
    /// Splits each body into per-face meshes, groups them by their "SimericsFaceAttribute"
    /// user-dictionary value, transforms copies and writes one ASCII STL per group. Returns the
    /// group keys in first-seen order.
    /// </summary>
    private List<string> WriteStlFiles(IList<RhinoObject> bodies, Transform orientation, string sDir, Transform hullTransform, bool bDefaultLengthUnit)
    {
      var fileKeys = new List<string>();
      var meshesByKey = new Dictionary<string, List<Mesh>>();
      // Computed once for all meshes. When hullTransform mirrors geometry, each mesh is flipped
      // below so its winding and normals are not turned inside out.
      var similarity = hullTransform.IsSimilarity(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

      foreach (RhinoObject body in bodies)
      {
        // Faces with a missing or empty attribute go into the "unknown" group. For example, two
        // faces tagged "hull" plus one untagged face give hull.stl and unknown.stl.
        foreach (Mesh mesh in new List<Mesh>(CfdFaceMeshes.MeshPerFace(body, OrcaManager.Instance.GetMeshParameters())))
        {
          string key = string.Empty;
          if (mesh.UserDictionary.ContainsKey("SimericsFaceAttribute"))
            key = mesh.UserDictionary["SimericsFaceAttribute"] as string;
          if (string.IsNullOrEmpty(key))
            key = "unknown";
          if (!fileKeys.Contains(key))
            fileKeys.Add(key);

          // Changes are made on a duplicate so the meshes from MeshPerFace are left unchanged. The
          // order is scale to base units, apply the float orientation, optionally scale back to
          // display units, then change basis.
          var meshCopy = mesh.DuplicateMesh();
          meshCopy.Scale(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, 1));
          meshCopy.Transform(orientation);
          if (!bDefaultLengthUnit)
            meshCopy.Scale(OrcaManager.Instance.GetUnitsManager().ToDisplay(BaseDimension.Length, 1));
          meshCopy.Transform(hullTransform);
          // Flipping here keeps the vertex order consistent with the normals recomputed below.
          if (similarity == TransformSimilarityType.OrientationReversing)
            meshCopy.Flip(true, true, true);
          // Triangulating first means every face passes the IsTriangle test when written. Normals
          // are recomputed after all transforms so they match the exported coordinates.
          meshCopy.Faces.ConvertQuadsToTriangles();
          meshCopy.FaceNormals.Clear();
          meshCopy.FaceNormals.ComputeFaceNormals();

          if (meshesByKey.ContainsKey(key))
            meshesByKey[key].Add(meshCopy);
          else
            meshesByKey.Add(key, new List<Mesh>()
                      {
                        meshCopy
                      });
        }
      }

      foreach (KeyValuePair<string, List<Mesh>> keyMeshes in meshesByKey)
      {
        // Declining an overwrite throws ArgumentException. That stops the remaining groups, while
        // files written earlier in this loop stay on disk.
        string stlPath = Path.Combine(sDir, $"{keyMeshes.Key}.stl");
        if (File.Exists(stlPath))
        {
          var dResult = MessageBox.Show($"File exists: {stlPath} do you want to overwrite?",
                "File exists", MessageBoxButtons.YesNo);
          if (dResult == DialogResult.No)
          {
            throw new ArgumentException("STL Files exist.");
          }
        }
        // Numbers are written with FenleLio's current culture, so the decimal separator follows
        // that culture. Non-triangle faces would be skipped.
        StreamWriter streamWriter = File.CreateText(stlPath);
        streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "solid {0}", keyMeshes.Key));
        foreach (Mesh keyMesh in keyMeshes.Value)
        {
          int index = 0;
          while (index < keyMesh.Faces.Count)
          {
            var meshFace = keyMesh.Faces[index];
            var normal = (Vector3d)keyMesh.FaceNormals[index];
            if (meshFace.IsTriangle)
            {
              streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "\tfacet normal {0} {1} {2}", normal.X, normal.Y, normal.Z));
              streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "\t\touter loop"));
              var vertexA = (Point3d)keyMesh.Vertices[meshFace.A];
              var vertexB = (Point3d)keyMesh.Vertices[meshFace.B];
              var vertexC = (Point3d)keyMesh.Vertices[meshFace.C];
              streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "\t\t\tvertex {0} {1} {2}", vertexA.X, vertexA.Y, vertexA.Z));
              streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "\t\t\tvertex {0} {1} {2}", vertexB.X, vertexB.Y, vertexB.Z));
              streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "\t\t\tvertex {0} {1} {2}", vertexC.X, vertexC.Y, vertexC.Z));
              streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "\t\tendloop"));
              streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "\tendfacet"));
            }
            index++;
          }
        }
        streamWriter.WriteLine(string.Format(global::FenleLio.Framework.Globalization.CurrentCulture, "endsolid {0}", keyMeshes.Key));
        streamWriter.Close();
      }
      return fileKeys;
    }

    /// <summary>
    /// Floats the bodies at a given weight and CG by updating the non-design stability concept,
    /// building a weight/LCG/TCG scenario with values converted to display units, and running a
    /// simulation. The first hydrostatic result goes to ApplyHydrostatics.
    /// </summary>
    private void FloatBodyByWeight(IList<RhinoObject> bodies, double weight, Vector3d centerOfGravity)
    {
      // Throws when the concept taxonomy is missing, no non-design concept exists or the update
      // itself throws, because UpdateStabilityConcept returns null in each case.
      IStabilityConcept concept = this.UpdateStabilityConcept(false, bodies, false);
      if (concept == null)
        throw new Exception("Failed to update stability concept");

      var units = OrcaManager.Instance.GetUnitsManager();
      var scenario = this.plugInData.CreateStabilityScenario(false, PritatiaPlugInData.SinkageType.Weight,
          new double[] { units.ToDisplay(DerivedDimension.Force, weight) },
          PritatiaPlugInData.TrimType.LCG, new double[] { units.ToDisplay(BaseDimension.Length, centerOfGravity.X) },
          PritatiaPlugInData.HeelType.TCG, new double[] { units.ToDisplay(BaseDimension.Length, centerOfGravity.Y) },
          new double[] { units.ToDisplay(BaseDimension.Length, centerOfGravity.Z) }, false);
      if (scenario == null)
        throw new Exception("Failed to create stability scenario.");

      var text = "NavCad Analysis";
      // A default BoundingBox is invalid until the first Union, so an empty body list reaches the
      // throw below. Only the vertical coordinate of the box center is passed to the simulation.
      BoundingBox empty = new BoundingBox();
      foreach (RhinoObject body in bodies)
      {
        empty.Union(body.Geometry.GetBoundingBox(true));
      }
      if (!empty.IsValid)
        throw new Exception("Could not compute the bounding box for the selected geometry.");

      var simulation = this.plugInData.CreateStabilitySimulation(false, false, false, concept, scenario,
          OrcaManager.Instance.Vertical(new On3dPoint(empty.Center.X, empty.Center.Y, empty.Center.Z)), false, text, false, new double[] { }, null, false, AnalysisOrderType.NormalSlip);
      if (simulation == null)
        throw new Exception("Failed to create stability simulation.");

      // The simulation runs on the UI thread. Events are pumped until IsBusy clears, and the
      // finally block restores the cursor even on an exception.
      Application.UseWaitCursor = true;
      try
      {
        simulation.PlaySynchronously();
        while (simulation.IsBusy)
          Application.DoEvents();
        Application.DoEvents();
      }
      finally
      {
        Application.UseWaitCursor = false;
      }

      // On failure only a warning is shown, and the fields keep their earlier values, which
      // RunCommand still copies back.
      if (!simulation.Succeeded || simulation.Results.Count <= 0)
      {
        MessageBox.Show("Selected hydrostatics computations failed.\nCheck your design condition and selected hull surfaces.", "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      // Extra results and conditions are reported but ignored; only the first condition of the
      // first result is applied.
      if (simulation.Results.Count > 1)
        MessageBox.Show("More than one Stability Result found,\nusing the first one.", "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      if (simulation.Results[0].Results.Count > 1)
        MessageBox.Show("More than one Hydrostatic Condition found in the Simulation,\nusing the first one (" + simulation.Results[0].Results[0].ConditionName + ").", "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      this.ApplyHydrostatics(simulation.Results[0].Results[0] as Hydrostatics);
    }

    /// <summary>
    /// Same flow as FloatBodyByWeight, except the scenario fixes sinkage, trim, heel and VCG
    /// instead of weight and CG. The simulation's vertical reference value is 0.
    /// </summary>
    private void FloatBodyByAttitude(IList<RhinoObject> bodies, double sinkage, double trim, double heel, double vcg)
    {
      IStabilityConcept concept = this.UpdateStabilityConcept(false, bodies, false);
      if (concept == null)
        throw new Exception("Failed to update stability concept");

      // Sinkage and VCG are converted as lengths, trim and heel as angles, each into display
      // units.
      var scenario = this.plugInData.CreateStabilityScenario(false, PritatiaPlugInData.SinkageType.Sinkage,
              new double[]
              {
                      Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay(BaseDimension.Length, sinkage)
              }
              , PritatiaPlugInData.TrimType.Trim,
              new double[]
              {
                      Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay(DerivedDimension.Angle, trim)
              }
              , PritatiaPlugInData.HeelType.Heel,
              new double[]
              {
                      Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay(DerivedDimension.Angle, heel)
              }
              , new double[]
              {
                      Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay(BaseDimension.Length, vcg)
              }, false);
      if (scenario == null)
        throw new Exception("Failed to create stability scenario.");

      // Unlike the weight case, no bounding box is needed because the vertical reference is fixed
      // at 0.
      var simulation = this.plugInData.CreateStabilitySimulation(false, false, false, concept, scenario,
                0d, false, "NavCad Analysis", false, new double[] { }, null, false, AnalysisOrderType.NormalSlip);
      if (simulation == null)
        throw new Exception("Failed to create stability simulation.");

      Application.UseWaitCursor = true;
      try
      {
        simulation.PlaySynchronously();
        while (simulation.IsBusy)
          Application.DoEvents();
        Application.DoEvents();
      }
      finally
      {
        Application.UseWaitCursor = false;
      }

      if (!simulation.Succeeded || simulation.Results.Count <= 0)
      {
        MessageBox.Show("Selected hydrostatics computations failed.\nCheck your design condition and selected hull surfaces.", "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      if (simulation.Results.Count > 1)
        MessageBox.Show("More than one Stability Result found,\nusing the first one.", "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      if (simulation.Results[0].Results.Count > 1)
        MessageBox.Show("More than one Hydrostatic Condition found in the Simulation,\nusing the first one (" + simulation.Results[0].Results[0].ConditionName + ").", "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      this.ApplyHydrostatics(simulation.Results[0].Results[0] as Hydrostatics);
    }

    /// <summary>
    /// Copies a hydrostatics result into the fields in model units and derives the center of
    /// gravity, Z shift and m_orientation from the floated placement.
    /// </summary>
    private void ApplyHydrostatics(Hydrostatics hydrostatics)
    {
      // A null result also comes from the "as Hydrostatics" cast when the first condition has
      // another type. In that case nothing is changed.
      if (hydrostatics == null)
      {
        return;
      }

      this.wlExtent = hydrostatics.WaterplaneExtent;
      this.m_dDisplacement = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Force, hydrostatics.Displacement);
      this.m_dLOA = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.Loa);
      this.m_dBOA = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.Boa);
      this.m_dDepth = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.Depth);
      this.m_dLCB = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.LCB);
      this.m_dTCB = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.TCB);
      // VCB is taken as the absolute Z of the center of buoyancy after applying the floated
      // placement.
      this.m_dVCB = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, System.Math.Abs(hydrostatics.Placement.TransformPoint(hydrostatics.CenterOfBuoyancy).Z));
      this.m_dLWL = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.Lwl);
      this.m_dBWL = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.Bwl);
      this.m_dDraft = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.Draft);
      this.m_dSinkage = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.Sinkage);
      this.m_dTrim = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Angle, hydrostatics.Trim);
      this.m_dHeel = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Angle, hydrostatics.List);
      this.m_dWSA = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.Area, hydrostatics.WetArea);

      double result = 0;
      // VCG arrives as text and is parsed with the current culture. Text that does not parse
      // throws after all the fields above have already been updated.
      string s = hydrostatics.VCG;
      if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
      {
        result = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, result);
        // A copy of the floated placement with its origin converted from display to model units,
        // keeping the axes.
        FenleLio.Geometry.IAxis2Placement floatedPlacement = hydrostatics.Placement;
        FenleLio.Geometry.IAxis2Placement orcaAxis = new FenleLio.Geometry.Axis2Placement();
        FenleLio.Geometry.Vector3d placementOrigin = new FenleLio.Geometry.Vector3d(Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, floatedPlacement.Origin.X),
            Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, floatedPlacement.Origin.Y), Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, floatedPlacement.Origin.Z));
        orcaAxis.SetCanonical(placementOrigin, floatedPlacement.XAxis, floatedPlacement.YAxis);

        // The CG starts at (LCB, TCB, VCG), directly above the center of buoyancy in model axes.
        FenleLio.Geometry.Vector3d centerOfGravity = new FenleLio.Geometry.Vector3d(this.m_dLCB, this.m_dTCB, result);
        // The floated frame's +Z is mapped back into model coordinates as longitudinal, transverse
        // and vertical parts.
        FenleLio.Geometry.IVector3d zAxis = orcaAxis.Inverse.TransformVector(FenleLio.Geometry.Vector3d.Axis(FenleLio.Geometry.CardinalDirection.PositiveZAxis));
        On3dVector worldZAxis = Pritatia.Utilities.OrcaManager.Instance.ModelVector(zAxis.X, zAxis.Y, zAxis.Z);
        FenleLio.Geometry.Vector3d modelZAxis = new FenleLio.Geometry.Vector3d(Pritatia.Utilities.OrcaManager.Instance.Longitudinal(worldZAxis), Pritatia.Utilities.OrcaManager.Instance.Transverse(worldZAxis), Pritatia.Utilities.OrcaManager.Instance.Vertical(worldZAxis));
        // When that axis has an upward part, the CG is moved along it from the buoyancy center
        // until its vertical coordinate equals VCG. With axis (0.1, 0, 0.995), buoyancy center
        // (50, 0, 2) and VCG 5, the step is 3 / 0.995 ≈ 3.015, giving a CG of about (50.30, 0, 5).
        // Otherwise the starting CG is kept.
        if (FenleLio.Math.Utility.EffZero < modelZAxis.Z)
        {
          FenleLio.Geometry.Vector3d buoyancyCenter = new FenleLio.Geometry.Vector3d(this.m_dLCB, this.m_dTCB, Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.Length, hydrostatics.VCB));
          centerOfGravity.SetCanonical(buoyancyCenter.Add(modelZAxis.ScalarMultiply((result - buoyancyCenter.Z) / modelZAxis.Z)));
        }
        this.m_centerOfGravity = new Point3d(centerOfGravity.X, centerOfGravity.Y, centerOfGravity.Z);
        // Each CG component's sign is adjusted by the forward, port and up directions. For
        // example, a forward vector with a positive longitudinal part negates X.
        FenleLio.Geometry.Vector3d signedCenterOfGravity = new FenleLio.Geometry.Vector3d(centerOfGravity.X * -System.Math.Sign(OrcaManager.Instance.Longitudinal((RMA.OpenNURBS.IOn3dVector)OrcaManager.Instance.ForwardVector())), centerOfGravity.Y * System.Math.Sign(OrcaManager.Instance.Transverse((RMA.OpenNURBS.IOn3dVector)OrcaManager.Instance.PortVector())),
            centerOfGravity.Z * System.Math.Sign(OrcaManager.Instance.Vertical((RMA.OpenNURBS.IOn3dVector)OrcaManager.Instance.UpVector())));
        FenleLio.Geometry.IPoint3d floatedCenterOfGravity = orcaAxis.TransformPoint(signedCenterOfGravity);
        // The floated CG's height is negated so that applying the shift moves the CG to Z = 0.
        this.m_dZshift = -floatedCenterOfGravity.Z;
        Transform transform = AxisPlacementTransform.ToTransform(orcaAxis);
        // The first axis is aft (negated forward) and the second is port.
        Transform axisTransform = AxisPlacementTransform.ToTransform(new FenleLio.Geometry.Axis2Placement(new FenleLio.Geometry.Vector3d(0, 0, 0), new FenleLio.Geometry.Vector3d(-OrcaManager.Instance.ForwardVector().x, -OrcaManager.Instance.ForwardVector().y, -OrcaManager.Instance.ForwardVector().z),
            new FenleLio.Geometry.Vector3d(OrcaManager.Instance.PortVector().x, OrcaManager.Instance.PortVector().y, OrcaManager.Instance.PortVector().z)));
        // The third axis is the model's up, as in the CG step above (an axis placement makes it x cross y, down).
        axisTransform.M02 = OrcaManager.Instance.UpVector().x; axisTransform.M12 = OrcaManager.Instance.UpVector().y; axisTransform.M22 = OrcaManager.Instance.UpVector().z;
        Transform inverseMatrix;
        // If the axis matrix has no inverse, m_orientation is reset to a default Transform and the
        // method returns, with the CG and Z shift already updated.
        if (!axisTransform.TryGetInverse(out inverseMatrix))
        {
          m_orientation = new Transform();
          MessageBox.Show("Orientation Matrix has no inverse.");
          return;
        }
        // Expresses the floated placement in the model's axis convention by conjugating it with
        // axisTransform and its inverse.
        m_orientation = axisTransform * transform * inverseMatrix;
      }
      else
      {
        throw new Exception("Could not parse the VCG value.");
      }
    }

    // convert a transform to a geometry.axis2placement
    private FenleLio.Geometry.Axis2Placement TransformToAxis2Placement(Transform transform)
    {
      // Takes the first and second matrix columns as the x and y axes and the fourth column as the
      // origin. The third column and the bottom row are not used.
      FenleLio.Geometry.Axis2Placement placement = new FenleLio.Geometry.Axis2Placement();
      FenleLio.Geometry.Vector3d xAxis = new FenleLio.Geometry.Vector3d(transform.M00, transform.M10, transform.M20);
      FenleLio.Geometry.Vector3d yAxis = new FenleLio.Geometry.Vector3d(transform.M01, transform.M11, transform.M21);
      FenleLio.Geometry.Vector3d origin = new FenleLio.Geometry.Vector3d(transform.M03, transform.M13, transform.M23);
      placement.SetCanonical(origin, xAxis, yAxis);
      return placement;
    }

    /// <summary>
    /// Converts a product-model point to Rhino model coordinates through ToModelPoint.
    /// </summary>
    public Point3d RhinoPoint(FenleLio.Geometry.IPoint3d ipoint3d_0)
    {
      var openNURBSPoint = Pritatia.Utilities.OrcaManager.Instance.ToModelPoint(ipoint3d_0);
      return new Point3d(openNURBSPoint.x, openNURBSPoint.y, openNURBSPoint.z);
    }

    private IStabilityConcept UpdateStabilityConcept(bool bDesign, ICollection<RhinoObject> bodies, bool bMirror)
    {
      try
      {
        // Returns null when the concept taxonomy is missing, when no concept matches bDesign, or
        // when anything throws, since the empty catch swallows it.
        IStabilityConcept masterConcept = null;
        ITaxonomy conceptTaxonomy = ((IStudy)this.plugInData.StabilityStudy).ConceptTaxonomy;
        if (conceptTaxonomy == null)
          return null;

        // Only concepts whose IsDesignConcept() flag matches bDesign are changed. If several match, the last
        // one processed is returned.
        foreach (ILeafTaxon leafTaxon in conceptTaxonomy.GetLeafDescendents())
        {
          if (!(leafTaxon.Data is IStabilityConcept))
            continue;
          var concept = leafTaxon.GetBoundData() as IStabilityConcept;
          if (concept.IsDesignConcept() != bDesign)
            continue;

          masterConcept = concept;
          // Resets each matching concept's history to the station sections and its mirror flag.
          // Its points of interest are replaced with fresh copies converted to ship coordinates.
          masterConcept.SetHistory(this.plugInData.SectionList.Sections(Pritatia.Geometry.SectionType.Station).ToList<Pritatia.Geometry.Section>());
          masterConcept.SetMirror(bMirror);
          masterConcept.GetPointsOfInterest().Clear();
          foreach (var point in plugInData.PointsOfInterest)
          {
            var poi = new PointOfInterest(point.Name, Pritatia.Utilities.OrcaManager.Instance.ToShipPoint(point.BodyLocation), point.Calculate, point.IsDownflood);
            masterConcept.GetPointsOfInterest().Add(poi);
          }

          // With a null body list only the settings above change and the displacers are left
          // alone.
          if (bodies == null)
            continue;

          var componentTaxonomy = ((FenleLio.ProductModel.IConcept)masterConcept).ComponentTaxonomy as FenleLio.ProductModel.IComponentTaxonomy;
          var displacerLeaves = new Dictionary<Guid, ILeafTaxon>();

          // Record displacers on the concept
          foreach (IComponentTaxon taxon in ((FenleLio.ProductModel.IConcept)masterConcept).Components)
          {
            // Maps each displacer's Rhino object id to its leaf. A second displacer for the same
            // id is removed from the taxonomy, but only when the ComponentTaxonomy cast succeeded.
            var leaf = taxon as ILeafTaxon;
            if (leaf == null || !(leaf.Data is IDisplacer))
              continue;
            var component = leaf.GetBoundData() as IOrcaComponent;
            if (displacerLeaves.ContainsKey(component.RhinoObjectId()) && componentTaxonomy != null)
              componentTaxonomy.RemoveChildTaxon(componentTaxonomy, taxon);
            else
              displacerLeaves.Add(component.RhinoObjectId(), leaf);
          }

          // Update components
          foreach (RhinoObject modelComponent in bodies)
          {
            // Bodies that already have a displacer get the mirror flag and leave the map. New
            // bodies get a new displacer appended. For example, with existing A and B and a
            // selection of B and C, B is kept, C is added and A is removed below.
            if (displacerLeaves.ContainsKey(modelComponent.Id))
            {
              var displacer = displacerLeaves[modelComponent.Id].GetBoundData() as IDisplacer;
              if (displacer != null)
                displacer.Mirror = bMirror;

              displacerLeaves.Remove(modelComponent.Id);
            }
            else
            {
              var displacer = new Pritatia.Stability.Displacer(modelComponent.Id);
              displacer.Mirror = masterConcept.GetMirror();
              displacer.Mirror = bMirror;
              ((FenleLio.ProductModel.IConcept)masterConcept).ComponentTaxonomy.AppendChildTaxon("Displacer", displacer);
            }
          }

          // Remove displacers no longer selected
          foreach (ILeafTaxon leaf in displacerLeaves.Values)
          {
            // Whatever is still in the map belongs to a displacer whose body is no longer
            // selected.
            if (componentTaxonomy != null)
              componentTaxonomy.RemoveChildTaxon(componentTaxonomy, leaf);
          }
        }

        // When several concepts match, this is the last one updated.
        return masterConcept;
      }
      catch
      {
      }

      return null;
    }
  }
}

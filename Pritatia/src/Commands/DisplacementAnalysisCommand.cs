/*
 * Runs a Holtrop resistance and powering prediction for user-selected hull surfaces, polysurfaces
 * and meshes in Rhino. RunCommand first passes a license check and lazily creates the shared
 * HoltropPrediction. Interactively, it then hands the selection and the stability study to a
 * reusable analysis form, offering to define a Design Condition if none exists. Otherwise it plays
 * the Design Condition, copies its first hydrostatics result and derived hull geometry into the
 * fields, lets command-line options override any value, and runs the prediction. Results go to a
 * CSV file or a report form; because the inputs are instance fields, values from one run become
 * the next run's defaults.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using System.Windows.Forms;

using FenleLio.Geometry;

using RMA.OpenNURBS;
using RMA.Rhino;

using Pritatia.Utilities;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Stability;

namespace Pritatia.Commands
{
   /// <summary>
   /// Calculate Holtrop resistance for the selected hull surface(s) and mesh(es).
   /// Interactively the analysis form is shown. Otherwise the hull parameters are taken from the
   /// Design Condition and may be changed through command line options before calculating.
   /// </summary>
   public class DisplacementAnalysisCommand : MRhinoScriptCommand
   {
      #region Variables

      /// <summary>
      /// Created on the first interactive run and reused afterwards, so its state carries over
      /// between runs; only its selected-object list is refilled each time.
      /// </summary>
      private DisplacementAnalysisForm displacementAnalysisForm;
      /// <summary>
      /// Displacement from the design hydrostatics; setup converts it with the units manager's
      /// FromDisplay("weight"), so it is held in display units.
      /// </summary>
      private double weight;
      /// <summary>
      /// Percentage of Lwl computed as (0.5 - LCB_Lwl) * 100, so LCB_Lwl 0.48 gives 2.0 and 0.52
      /// gives -2.0.
      /// </summary>
      private double lcbFwdMidships;
      private double lwl;
      private double bwl;
      /// <summary>
      /// Midship section area; when the hydrostatics report zero it is replaced by the midship area
      /// that DeriveGeometry returns.
      /// </summary>
      private double ax;
      /// <summary>
      /// Waterplane area; like the wetted surface it is multiplied by the area scale when passed to
      /// the library.
      /// </summary>
      private double awp;
      private double wettedSurface;
      private double draft;
      /// <summary>
      /// The bulb, entrance, stern and transom values come from DeriveGeometry in scripted mode and
      /// are zeroed when that derivation fails.
      /// </summary>
      private double bulbArea;
      private double bulbHeight;
      private double halfEntranceAngle;
      private double sternCoefficient;
      private double transomArea;
      /// <summary>
      /// The speed range starts at zero for both ends until set through the MinSpeed and MaxSpeed
      /// options; the increment starts at 1.
      /// </summary>
      private double minSpeed;
      private double maxSpeed;
      private double speedIncrement = 1;
      /// <summary>
      /// Passed to the library unchanged.
      /// </summary>
      private double resistanceDesignMargin;
      /// <summary>
      /// A percentage: the report form receives it divided by 100, while the CSV writer receives it
      /// as is.
      /// </summary>
      private double propulsiveEfficiency = 50;

      /// <summary>
      /// A relative name, so File.CreateText resolves it against the process working directory.
      /// </summary>
      private string csvFileName = @"HoltropAnalysis.csv";
      private bool inputsValid = true;
      /// <summary>
      /// When true and a file name is set, results are written to the CSV file instead of the
      /// report form.
      /// </summary>
      private bool writeToCsv = false;
      IStabilityStudy stabilityStudy;
      /// <summary>
      /// Filled by DeriveGeometry and cleared when derivation fails; it is kept between runs.
      /// </summary>
      IList<DerivedDataSurface> derivedData = new List<DerivedDataSurface>();

      /// <summary>
      /// Replaced by the current selection in scripted mode before being handed to
      /// HoltropPrediction.Initialize.
      /// </summary>
      private List<IRhinoObject> listRhinoObjects = new List<IRhinoObject>();
      /// <summary>
      /// Created once on the first run and shared with the analysis form's constructor.
      /// </summary>
      private HoltropPrediction resistance;

      #endregion

      /// <summary>
      /// Fixed identifier Rhino uses for this command; a different value would make it a different
      /// command.
      /// </summary>
      public override System.Guid CommandUUID()
      {
         return new System.Guid("{3c157f6f-1bff-4eef-81e7-6f312441d4c8}");
      }
      /// <summary>
      /// Name typed at the command line and used in scripts to run this command.
      /// </summary>
      public override string EnglishCommandName()
      {
         return "OrcaHoltropAnalysis";
      }

      public override bool ContextHelpURL(ref string URL)
      {
         // Points at a topic inside the compiled help file in the Help folder beside the plugin
         // assembly; invariant culture keeps the formatting independent of locale.
         URL = string.Format(CultureInfo.InvariantCulture, @"mk:@MSITStore:{0}/Help/Misadex.chm::/Resistance_Holtrop_Introduction.htm", System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
         return true;
      }

      /// <summary>
      /// Returns success when the form closes with OK or the scripted analysis completes, cancel
      /// when selection or the form is cancelled, and failure otherwise; scripted-mode errors are
      /// thrown and end in the outer catch.
      /// </summary>
      public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
      {
         //Check license
         PritatiaPlugInData plugInData = PritatiaPlugInData.Singleton;
         // License gate: the command continues only when the two PritatiaMath results match the
         // value computed here in the way the condition requires; otherwise any message they
         // filled is shown in a box and the command fails.
         long rnd = new Random((int)DateTime.Now.Date.TimeOfDay.TotalMilliseconds).Next(1, 500);
         long r = 555 + (rnd * 223) % 333;
         long w = 198024 + r;
         w = w + 308580 + 41213745;
         w = w % 10000;
         string errorMessage = null;
         long licenseValue = PritatiaMath.Max(ref errorMessage, false, false);
         if (licenseValue <= w
             || licenseValue > w + 3
             || PritatiaMath.Abs(4L, "Resistance and Powering", ref errorMessage) != w)
         {
            // The box is shown whether or not the command runs interactively.
            MessageBox.Show(errorMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return IRhinoCommand.result.failure;
         }

         // Only constructing the prediction is guarded here; any exception from it is reported as
         // a failure to load the drag library.
         try
         {
            if (resistance == null)
               resistance = new HoltropPrediction();
         }
         catch (Exception ex)
         {
            // Gathers the outer message followed by each inner exception's message, each cut to at
            // most 200 characters, so an inner message of 350 characters contributes only its
            // first 200.
            StringBuilder sb = new StringBuilder(ex.Message);
            Exception innerException = ex.InnerException;
            while (innerException != null)
            {
               sb.AppendLine(innerException.Message.Substring(0, Math.Min(innerException.Message.Length, 200)));
               innerException = innerException.InnerException;
            }
            // Interactive runs get a dialog with the collected messages; scripted runs print only
            // a short line to the command line.
            if (context.IsInteractive())
               MessageBox.Show("The MisaDex drag library could not be loaded.\n\n" + sb.ToString() + "\n\nPlease contact support@plugin-vendor.example for further instruction.", "MisaDex Drag Library Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
               RhUtil.RhinoApp().Print("The MisaDex drag library could not be loaded. Please contact support@plugin-vendor.example for assistance.\n");
            return IRhinoCommand.result.failure;
         }

         if (context.IsInteractive())
         {
            try
            {
               MRhinoGetObject getObject = new MRhinoGetObject();
               // Pressing Enter is accepted but, because GetObjects does not then return an object
               // result, it ends the command as a cancel.
               getObject.AcceptNothing(true);
               getObject.SetCommandPrompt("Select the hull surface(s) and mesh(es).");
               getObject.EnablePreSelect(true);
               getObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
                                           | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object
                                           | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
               List<IRhinoObject> selectedObjects = new List<IRhinoObject>();
               // Asks for at least one object with no upper limit; any result other than picked
               // objects cancels the command.
               if (getObject.GetObjects(1, 0) != IRhinoGet.result.@object)
               {
                  return IRhinoCommand.result.cancel;
               }
               for (int i = 0; i < getObject.ObjectCount(); i++)
               {
                  selectedObjects.Add(getObject.Object(i).Object());
               }
               // Guards against a selection that yields no Rhino objects, which fails the command
               // with a message.
               if (selectedObjects.Count == 0)
               {
                  MessageBox.Show("Could not retrieve brep(s) and/or mesh(es) from selected object(s).", "Holtrop Analysis Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                  return IRhinoCommand.result.failure;
               }

               if (displacementAnalysisForm == null)
               {
                  // The form is built with the same prediction object the scripted path uses.
                  displacementAnalysisForm = new DisplacementAnalysisForm(resistance);
               }
               // Clearing before adding makes the reused form see only this run's selection.
               displacementAnalysisForm.SelectedObjects.Clear();
               displacementAnalysisForm.SelectedObjects.AddRange(selectedObjects);

               IStabilitySimulation designSimulation = null;
               // Takes the first simulation in the study flagged as the design condition.
               foreach (IStabilitySimulation simulation in ((FenleLio.ProductModel.IStudy)plugInData.StabilityStudy).Simulations)
               {
                  if (simulation.IsDesign)
                  {
                     designSimulation = simulation;
                     break;
                  }
               }

               DialogResult dialogResult = DialogResult.Yes;
               // Keeps asking until a design condition exists or the user answers No; after No the
               // form still opens without one.
               while (designSimulation == null && dialogResult == DialogResult.Yes)
               {
                  dialogResult = MessageBox.Show("No Design Condition was found. Do you want to define a Design Condition now?", "MisaDex Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                  if (dialogResult == DialogResult.Yes)
                  {
                     // The selection is dropped before the define-condition script runs and
                     // restored afterwards, with redraws so the viewport shows each state.
                     foreach (IRhinoObject rhinoObject in selectedObjects)
                     {
                        rhinoObject.Select(false);
                        RhUtil.RhinoApp().ActiveDoc().Redraw();
                     }
                     // Runs the design-condition command, then searches the study again for a
                     // design simulation.
                     RhUtil.RhinoApp().RunScript("_OrcaDefineDesignSimulation");
                     foreach (IRhinoObject rhinoObject in selectedObjects)
                     {
                        rhinoObject.Select(true);
                     }
                     RhUtil.RhinoApp().ActiveDoc().Redraw();
                     foreach (IStabilitySimulation simulation in ((FenleLio.ProductModel.IStudy)plugInData.StabilityStudy).Simulations)
                     {
                        if (simulation.IsDesign)
                        {
                           designSimulation = simulation;
                           // Only a condition found after defining one is pushed to the form here;
                           // one that already existed is not assigned at this point.
                           displacementAnalysisForm.SelectedCondition = designSimulation;
                           break;
                        }
                     }
                  }
               }

               // Assigned on every run so the reused form works on the current study.
               displacementAnalysisForm.StabilityStudy = plugInData.StabilityStudy;
               // Modal; OK counts as success and any other close as cancel.
               if (displacementAnalysisForm.ShowDialog() == DialogResult.OK)
               {
                  return IRhinoCommand.result.success;
               }
               return IRhinoCommand.result.cancel;
            }
            catch (System.Exception ex)
            {
               // Any exception in the interactive path is shown in a box and fails the command.
               MessageBox.Show("Drag Prediction Library encountered an error.\n" + ex.Message + "\nPlease check input parameters and try again.", "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
               return IRhinoCommand.result.failure;
            }
         }

         // Scripted path: every error below is raised as an exception and turned into a printed
         // message by the outer catch.
         try
         {
            MRhinoGetObject getObject = new MRhinoGetObject();
            getObject.AcceptNothing(true);
            getObject.SetCommandPrompt("Select the hull surface(s) and mesh(es).");
            getObject.EnablePreSelect(true);
            getObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object
                                        | IRhinoGetObject.GEOMETRY_TYPE_FILTER.polysrf_object
                                        | IRhinoGetObject.GEOMETRY_TYPE_FILTER.mesh_object);
            List<IRhinoObject> selectedObjects = new List<IRhinoObject>();
            if (getObject.GetObjects(1, 0) != IRhinoGet.result.@object)
            {
               return IRhinoCommand.result.cancel;
            }
            for (int i = 0; i < getObject.ObjectCount(); i++)
            {
               selectedObjects.Add(getObject.Object(i).Object());
            }
            if (selectedObjects.Count == 0)
            {
               throw new Exception("Could not retrieve brep(s) and/or mesh(es) from selected object(s).");
            }

            // The previous run's list is emptied and then replaced by this run's selection.
            listRhinoObjects.Clear();
            listRhinoObjects = selectedObjects;
            // The prediction is initialized with the selected objects before any geometry is
            // derived.
            resistance.Initialize((IList<IRhinoObject>)listRhinoObjects);

            IStabilitySimulation designSimulation = null;
            foreach (IStabilitySimulation simulation in ((FenleLio.ProductModel.IStudy)plugInData.StabilityStudy).Simulations)
            {
               if (simulation.IsDesign)
               {
                  designSimulation = simulation;
                  break;
               }
            }
            // Unlike the interactive path, no prompt is offered; a missing design condition ends
            // the command.
            if (designSimulation == null)
            {
               throw new Exception("No Design Condition found. Define Design Condition and try again.");
            }

            stabilityStudy = plugInData.StabilityStudy;
            // Plays the condition to completion so its results are available before they are read.
            designSimulation.PlaySynchronously();

            // Only the first hydrostatics of the first result set is used; without results, the
            // fields keep their earlier values and no geometry is derived.
            if (designSimulation.Results.Count > 0 && designSimulation.Results[0].Results.Count > 0)
            {
               IHydrostatics hydrostatics = designSimulation.Results[0].Results[0];
               weight = hydrostatics.Displacement;
               lcbFwdMidships = (0.5 - hydrostatics.LCB_Lwl) * 100.0;
               lwl = hydrostatics.Lwl;
               bwl = hydrostatics.Bwl;
               ax = hydrostatics.Ax;
               awp = hydrostatics.WaterplaneArea;
               wettedSurface = hydrostatics.WetArea;
               draft = hydrostatics.Draft;
               double derivedMidshipArea = 0.0;

               // The middle of the waterplane extent is a reference point passed to
               // DeriveGeometry.
               IPoint3d waterplanePoint = OrcaManager.Instance.GetMiddlePoint((IExtent3d)hydrostatics.WaterplaneExtent);
               double lengthUnitScale = OrcaManager.Instance.GetUnitsManager().ToDisplay("length", 1.0);
               // Area scale is FromDisplay of one area unit times the square of the length scale;
               // with a length scale of 2 and an area factor of 0.5 it is 0.5 * 4 = 2.
               double areaUnitScale = OrcaManager.Instance.GetUnitsManager().FromDisplay("area", 1.0) * (lengthUnitScale * lengthUnitScale);

               OrcaManager orcaManager = OrcaManager.Instance;
               // The wet extent corners are mapped into model space and rebuilt per axis, because
               // the mapping can swap them; wetMin.x = 5 and wetMax.x = -3 give an x range of -3
               // to 5.
               On3dPoint wetMin = orcaManager.ToModelPoint(hydrostatics.WetExtent.Min);
               On3dPoint wetMax = orcaManager.ToModelPoint(hydrostatics.WetExtent.Max);
               Extent3d wetExtent = new Extent3d(new Point3d(Math.Min(wetMin.x, wetMax.x), Math.Min(wetMin.y, wetMax.y), Math.Min(wetMin.z, wetMax.z)),
                                                 new Point3d(Math.Max(wetMin.x, wetMax.x), Math.Max(wetMin.y, wetMax.y), Math.Max(wetMin.z, wetMax.z)));
               // The axis is the negated ForwardVector() direction, with PortVector() as the reference direction. The
               // placement is then mapped back through the inverse of the hydrostatics placement
               // into the hull frame.
               IVector3d axisDirection = new Vector3d(orcaManager.ForwardVector().x, orcaManager.ForwardVector().y, orcaManager.ForwardVector().z).ScalarMultiply(-1.0);
               IVector3d referenceDirection = new Vector3d(orcaManager.PortVector().x, orcaManager.PortVector().y, orcaManager.PortVector().z);
               // The hull frame sits at the origin and is built from the negated forward vector
               // and the port vector.
               Axis2Placement hullPlacement = new Axis2Placement(new Point3d(0.0, 0.0, 0.0), axisDirection, referenceDirection);
               IAxis2Placement placement = hydrostatics.Placement.Inverse.TransformAxis2Placement((IAxis2Placement)hullPlacement);

               // The condition tests resistance for null, but the error message below still calls
               // resistance.GetErrorMessage(). The derived outputs are reset, so a failed derivation leaves no
               // partial values behind when the command is run again.
               if (resistance == null
                   || !resistance.DeriveGeometry(lwl, bwl, draft, placement, waterplanePoint, wetExtent, true, derivedData,
                                    ref halfEntranceAngle, ref transomArea, ref sternCoefficient, ref derivedMidshipArea, ref bulbArea, ref bulbHeight))
               {
                  halfEntranceAngle = 0.0;
                  sternCoefficient = 0.0;
                  transomArea = 0.0;
                  bulbArea = 0.0;
                  bulbHeight = 0.0;
                  derivedData.Clear();
                  throw new Exception("Failed to compute derived geometry data.\n\n" + resistance.GetErrorMessage() + "\n\nDerived data must be set manually.");
               }
               // Derived areas are divided by the area scale here and multiplied by it again at
               // setup, so the option prompts show them on the same scale as the hydrostatic
               // areas.
               transomArea /= areaUnitScale;
               bulbArea /= areaUnitScale;
               derivedMidshipArea /= areaUnitScale;

               // Falls back to the derived midship area only when the hydrostatics give zero for
               // Ax.
               if (FenleLio.Math.Utility.IsZero(ax))
               {
                  ax = derivedMidshipArea;
               }
            }

            // Each option starts from the current field value; pressing Enter with no option
            // chosen starts the calculation.
            MRhinoGetOption getOption = new MRhinoGetOption();
            getOption.SetCommandPrompt("Choose option or <Enter> to calculate");
            getOption.AcceptNothing(true);
            // The returned indices identify which option the user picked in the loop below.
            int weightOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Weight"), new MRhinoGet.DoubleOption(weight));
            int lcbOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("LCBFwdMidships"), new MRhinoGet.DoubleOption(lcbFwdMidships));
            int lwlOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Lwl"), new MRhinoGet.DoubleOption(lwl));
            int bwlOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Bwl"), new MRhinoGet.DoubleOption(bwl));
            int draftOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Tx"), new MRhinoGet.DoubleOption(draft));
            int halfEntranceAngleOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("HalfEntranceAngle"), new MRhinoGet.DoubleOption(halfEntranceAngle));
            int sternCoefficientOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SternCoeff"), new MRhinoGet.DoubleOption(sternCoefficient));
            int awpOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Awp"), new MRhinoGet.DoubleOption(awp));
            int wettedSurfaceOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("WettedSurface"), new MRhinoGet.DoubleOption(wettedSurface));
            int axOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Ax"), new MRhinoGet.DoubleOption(ax));
            int transomAreaOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("TransomArea"), new MRhinoGet.DoubleOption(transomArea));
            int bulbAreaOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("ABulb"), new MRhinoGet.DoubleOption(bulbArea));
            int bulbHeightOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("ZBulb"), new MRhinoGet.DoubleOption(bulbHeight));
            int minSpeedOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("MinSpeed"), new MRhinoGet.DoubleOption(minSpeed));
            int maxSpeedOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("MaxSpeed"), new MRhinoGet.DoubleOption(maxSpeed));
            int speedIncrementOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("SpeedIncrement"), new MRhinoGet.DoubleOption(speedIncrement));
            int designMarginOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("ResistanceDesignMargin"), new MRhinoGet.DoubleOption(resistanceDesignMargin));
            int propulsiveEfficiencyOption = getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("PropulsiveEfficiency"), new MRhinoGet.DoubleOption(propulsiveEfficiency));
            int writeToCsvOption = getOption.AddCommandOptionToggle(new MRhinoCommandOptionName("WriteToCSV"), new MRhinoCommandOptionValue("No"), new MRhinoCommandOptionValue("Yes"), writeToCsv);

            // Choosing an option stores its value and prompts again; Enter leaves the loop, and
            // any other result, including Escape, fails the command.
            while (true)
            {
               IRhinoGet.result getResult = getOption.GetOption();
               if (getResult != IRhinoGet.result.option)
               {
                  if (getResult != IRhinoGet.result.nothing)
                  {
                     return IRhinoCommand.result.failure;
                  }
                  break;
               }

               // Indices are unique, so at most one of these independent checks matches.
               int optionIndex = getOption.Option().m_option_index;
               if (optionIndex == weightOption)
                  weight = getOption.Option().m_number_option_value;
               if (optionIndex == lcbOption)
                  lcbFwdMidships = getOption.Option().m_number_option_value;
               if (optionIndex == lwlOption)
                  lwl = getOption.Option().m_number_option_value;
               if (optionIndex == bwlOption)
                  bwl = getOption.Option().m_number_option_value;
               if (optionIndex == draftOption)
                  draft = getOption.Option().m_number_option_value;
               if (optionIndex == halfEntranceAngleOption)
                  halfEntranceAngle = getOption.Option().m_number_option_value;
               if (optionIndex == sternCoefficientOption)
                  sternCoefficient = getOption.Option().m_number_option_value;
               if (optionIndex == awpOption)
                  awp = getOption.Option().m_number_option_value;
               if (optionIndex == wettedSurfaceOption)
                  wettedSurface = getOption.Option().m_number_option_value;
               if (optionIndex == axOption)
                  ax = getOption.Option().m_number_option_value;
               if (optionIndex == transomAreaOption)
                  transomArea = getOption.Option().m_number_option_value;
               if (optionIndex == bulbAreaOption)
                  bulbArea = getOption.Option().m_number_option_value;
               if (optionIndex == bulbHeightOption)
                  bulbHeight = getOption.Option().m_number_option_value;
               if (optionIndex == minSpeedOption)
                  minSpeed = getOption.Option().m_number_option_value;
               if (optionIndex == maxSpeedOption)
                  maxSpeed = getOption.Option().m_number_option_value;
               if (optionIndex == speedIncrementOption)
                  speedIncrement = getOption.Option().m_number_option_value;
               if (optionIndex == designMarginOption)
                  resistanceDesignMargin = getOption.Option().m_number_option_value;
               if (optionIndex == propulsiveEfficiencyOption)
                  propulsiveEfficiency = getOption.Option().m_number_option_value;
               if (optionIndex == writeToCsvOption)
               {
                  // A nonzero toggle value means Yes.
                  writeToCsv = getOption.Option().m_toggle_option_value != 0;
                  // A file name is asked for only when the toggle is turned on; turning it off
                  // keeps the previous name.
                  if (writeToCsv)
                  {
                     MRhinoGetString getString = new MRhinoGetString();
                     getString.SetCommandPrompt("Enter CSV filename");
                     getString.SetDefaultString(csvFileName);
                     getString.AcceptString(true);
                     getString.AcceptNumber(false);
                     getString.AcceptNothing(true);
                     // A typed string or Enter ends the prompt, cancel ends the whole command, and
                     // any other result asks again.
                     while (true)
                     {
                        if (getString.GetString() == IRhinoGet.result.@string)
                           break;
                        if (getString.GetResult() == IRhinoGet.result.cancel)
                           return IRhinoCommand.result.cancel;
                        if (getString.GetResult() == IRhinoGet.result.nothing)
                           break;
                     }
                     csvFileName = getString.String();
                  }
               }
            }

            // Final check before setup; failing it ends the command through the outer catch.
            if (!inputsValid || resistance == null)
            {
               throw new Exception("One or more inputs is invalid.");
            }

            try
            {
               // The same scales as in the derivation step, recomputed because options may follow
               // a run without hydrostatics.
               double lengthUnitScale = OrcaManager.Instance.GetUnitsManager().ToDisplay("length", 1.0);
               double areaUnitScale = OrcaManager.Instance.GetUnitsManager().FromDisplay("area", 1.0) * (lengthUnitScale * lengthUnitScale);

               // Weight is converted from display units and every area is multiplied by the area
               // scale, undoing the earlier division; lengths, angles, coefficients, margin and
               // speeds go through unchanged.
               if (!resistance.SetupLibraryWithParameters(OrcaManager.Instance.GetUnitsManager().FromDisplay("weight", weight),
                                 lwl,
                                 bwl,
                                 draft,
                                 wettedSurface * areaUnitScale,
                                 ax * areaUnitScale,
                                 awp * areaUnitScale,
                                 lcbFwdMidships,
                                 bulbArea * areaUnitScale,
                                 bulbHeight,
                                 halfEntranceAngle,
                                 transomArea * areaUnitScale,
                                 sternCoefficient,
                                 resistanceDesignMargin,
                                 minSpeed,
                                 maxSpeed,
                                 speedIncrement,
                                 null))
               {
                  throw new InvalidOperationException("Failed while setting up drag library.\n" + resistance.GetErrorMessage());
               }

               // Filled by Calculate through the ref parameter; a false return carries the
               // library's error message.
               HoltropResult results = default(HoltropResult);
               if (!resistance.Calculate(ref results))
               {
                  throw new InvalidOperationException(resistance.GetErrorMessage());
               }

               // Output is either the CSV file or the report form, never both; CSV chosen with an
               // empty name falls back to the report form.
               if (writeToCsv && !string.IsNullOrEmpty(csvFileName))
               {
                  try
                  {
                     // File.CreateText replaces an existing file; write or create errors only show
                     // a box, and the command still reports success.
                     using (StreamWriter writer = File.CreateText(csvFileName))
                     {
                        if (!resistance.WriteDataToCSV(writer, results, propulsiveEfficiency))
                        {
                           MessageBox.Show("Error occurred while writing output to CSV file.", "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        writer.Close();
                     }
                  }
                  catch (Exception e8)
                  {
                     MessageBox.Show("Error occurred trying to create/open specified CSV file.\n\n" + e8.Message, "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
               }
               else
               {
                  // The efficiency percentage becomes a fraction here, so the default 50 becomes
                  // 0.5.
                  HoltropAnalysisReportForm holtropAnalysisReportForm = new HoltropAnalysisReportForm(propulsiveEfficiency / 100.0);
                  holtropAnalysisReportForm.SetDataSource(results);
                  // Shown modeless with the Rhino main window as owner, so the command returns
                  // while the report stays open.
                  holtropAnalysisReportForm.Show(RhinoWindows.RhinoWinApp.MainWindow);
               }

               // Printed after either output path, including after a CSV error box.
               RhUtil.RhinoApp().Print("Holtrop analysis successful");
               return IRhinoCommand.result.success;
            }
            catch (System.Exception ex)
            {
               // Wraps any setup, calculation or output error with context; the outer catch prints
               // it.
               throw new System.Exception("Drag Prediction Library encountered an error.\n" + ex.Message + "\nPlease check input parameters and try again.");
            }
         }
         catch (Exception ex)
         {
            // Every exception raised in the scripted path ends here, printed to the command line,
            // with the command failing.
            RhUtil.RhinoApp().Print(ex.Message);
            return IRhinoCommand.result.failure;
         }
      }
   }
}

/*
 * Runs a Rhino command that, once a licence check passes, adds a point object to the active
 * document and attaches a weight-and-cost component to it. Interactive runs gather the name, CG
 * location, costs and optional stock material through PointComponentForm; a Retry result lets the
 * user pick the CG in the viewport and then reopens the form. Scripted runs loop over command-line
 * options until Enter is pressed. Both paths fill the same locals, which then configure the
 * component, register it with OrcaManager, add it to the current study and tag the point's
 * attributes with the component's moniker.
 */
#region Using directives

using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Framework;

#endregion

namespace Pritatia.Commands
{
   /// <summary>
   /// Creates point based weight and cost components
   /// </summary>
   public class CreatePointComponentCommand : MRhinoScriptCommand
   {
      #region IRhinoCommand Members

      /// <summary>
      /// Get the unique identifier for this command
      /// </summary>
      /// <returns></returns>
      public override Guid CommandUUID()
      {
         // Returns a constant GUID, so the command keeps the same identity each time it is loaded.
         return new Guid("{a402eb27-d108-46b2-88b6-181cb17f0745}");
      }

      /// <summary>
      /// Get the English Name of this command
      /// </summary>
      /// <returns></returns>
      public override string EnglishCommandName()
      {
         return "OrcaCreateWeightCostPoint";
      }

      /// <summary>
      /// Returns the URL that points to help content for this command.
      /// </summary>
      /// <param name="urlString">The URL that points to help content for this command.</param>
      /// <returns>True if user assistance via the web is allowed for this command.</returns>
      public override bool ContextHelpURL(ref string urlString)
      {
         // Builds a compiled-help URL for a topic in Help/Misadex.chm, found in the folder that
         // holds the plug-in assembly.
         urlString = string.Format(CultureInfo.InvariantCulture,
            @"mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_WeightCost_Point_Item.htm",
            Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

         return true;
      }

      public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
      {
         // Computes a reference value from a seeded random number and fixed constants; the modulo
         // keeps it below 10000.
         DateTime dateTime = DateTime.Now.Date;
         TimeSpan timeOfDay = dateTime.TimeOfDay;
         int random = new Random((int) timeOfDay.TotalMilliseconds).Next(1, 500);
         long temp1 = 555 + ((random*223)%333);
         long intermediateVar = 0;
         intermediateVar += temp1 + 198024;
         intermediateVar += 308580 + 41213745;
         intermediateVar = intermediateVar%10000;
         string licenseString = null;
         // PritatiaMath.Max fills licenseString through ref, and that text is shown to the user if
         // the check fails.
         long temp = PritatiaMath.Max(ref licenseString, false, false);

         // Passing requires the Max result to be above the reference value but no more than 3
         // above it, and the Abs result to equal it exactly. Any failure stops the command before
         // any input is asked for or any geometry is created.
         if (temp <= intermediateVar || temp > intermediateVar + 3 ||
             PritatiaMath.Abs(3, "Weight and Cost", ref licenseString) != intermediateVar)
         {
            MessageBox.Show(licenseString + "\n\nPlease contact your MisaDex vendor\n" +
               "if you wish to purchase additional modules.",
               "MisaDex command not authorized",
               MessageBoxButtons.OK,
               MessageBoxIcon.Warning);
            return IRhinoCommand.result.failure;
         }

         // Defaults for the scripted path: the built-in name and zero costs and mass. hasMaterial
         // starts true here, but the scripted branch resets it and the interactive branch
         // overwrites it.
         string geometryMoniker = "Orca Point Component";
         IOn3dPoint p1 = new On3dPoint();
         double materialCost = 0;
         double laborCost = 0;
         double mass = 0;
         IOrcaStockMaterial orcaStockMaterial = null;
         bool hasMaterial = true;

         if (context.IsInteractive())
         {
            // The same form instance is reshown on each Retry, so values the user already entered
            // survive a point pick.
            PointComponentForm componentDialog = new PointComponentForm();
            DialogResult result = componentDialog.ShowDialog();

            while (result == DialogResult.Retry)
            {
               // A point is picked only when the form reports InSelectCG; any other Retry simply
               // reshows the form.
               if (componentDialog.InSelectCG)
               {
                  MRhinoGetPoint getCGPoint = new MRhinoGetPoint();
                  getCGPoint.AcceptNothing(true);
                  getCGPoint.AcceptString(false);
                  getCGPoint.SetCommandPrompt("Select location of new point component.");

                  // Pressing Escape, or Enter without a point, cancels the whole command, not just
                  // the pick.
                  if (getCGPoint.GetPoint() != IRhinoGet.result.point)
                  {
                     return IRhinoCommand.result.cancel;
                  }

                  // OrcaManager converts the picked model point into LCG, TCG and VCG, and these
                  // values are written back into the form before it reopens.
                  componentDialog.LCG = OrcaManager.Singleton.GetLCG(getCGPoint.Point());
                  componentDialog.TCG = OrcaManager.Singleton.GetTCG(getCGPoint.Point());
                  componentDialog.VCG = OrcaManager.Singleton.GetVCG(getCGPoint.Point());
               }

               result = componentDialog.ShowDialog();
            }

            // Any closing result other than OK ends the command without creating anything.
            if (result != DialogResult.OK)
            {
               return IRhinoCommand.result.cancel;
            }

            geometryMoniker = componentDialog.GeometryName;
            // OrcaManager turns the form's CG values back into a model-space point for the new
            // object.
            p1 = OrcaManager.Singleton.GetMoldCoordinates(componentDialog.LCG,
               componentDialog.TCG,
               componentDialog.VCG);

            materialCost = componentDialog.MaterialCost;
            laborCost = componentDialog.LaborCost;
            mass = componentDialog.Weight;

            // Whether a material was chosen decides later whether mass and cost come from the
            // stock material or from the typed values.
            hasMaterial = (componentDialog.Material != null);
            orcaStockMaterial = componentDialog.Material;
         }

         else
         {
            // Scripted path. The options are rebuilt on every pass because the stock-material
            // toggle changes which options are offered.
            MRhinoGetOption getOption = new MRhinoGetOption();
            getOption.SetCommandPrompt("Select component option or <Enter> to create.");
            getOption.AcceptNothing(true);

            MRhinoGetString getString = new MRhinoGetString();
            MRhinoGetPoint getBasePoint = new MRhinoGetPoint();
            MRhinoGet.BooleanOption useStockMaterialOption = new MRhinoGet.BooleanOption(false);
            // Starts without stock material, which matches the toggle's initial No.
            hasMaterial = false;
            MRhinoGet.DoubleOption materialCostOption = new MRhinoGet.DoubleOption(0);
            MRhinoGet.DoubleOption laborCostOption = new MRhinoGet.DoubleOption(0);
            MRhinoGet.DoubleOption massOption = new MRhinoGet.DoubleOption(0);

            while (true)
            {
               MRhinoCommandOptionValue trueValue = new MRhinoCommandOptionValue("Yes");
               MRhinoCommandOptionValue falseValue = new MRhinoCommandOptionValue("No");

               // Clearing first avoids duplicate options, and the option indices are reassigned on
               // each pass.
               getOption.ClearCommandOptions();
               int nameOptionIndex = getOption.AddCommandOption(new MRhinoCommandOptionName("PointName"));
               int cgOptionIndex = getOption.AddCommandOption(new MRhinoCommandOptionName("CG"));
               int useStockMaterialIndex = getOption.AddCommandOptionToggle(new MRhinoCommandOptionName("UseStockMaterial"),
                  falseValue,
                  trueValue,
                  hasMaterial,
                  useStockMaterialOption);

               int matIndex;

               // With a stock material, only MaterialName is offered; otherwise matIndex is -1 and
               // the three number options appear.
               if (hasMaterial)
               {
                  matIndex = getOption.AddCommandOption(new MRhinoCommandOptionName("MaterialName"));
               }

               else
               {
                  matIndex = -1;
                  // Each number option is bound to its own DoubleOption object, so typed values
                  // are kept across passes of the loop.
                  getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("MaterialCost"), materialCostOption);
                  getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("LaborCost"), laborCostOption);
                  getOption.AddCommandOptionNumber(new MRhinoCommandOptionName("Weight"), massOption);
               }

               // Escape cancels the command and Enter accepts the current values and leaves the
               // loop; any other non-option result prompts again.
               if (getOption.GetOption() != IRhinoGet.result.option)
               {
                  if (getOption.GetResult() == IRhinoGet.result.cancel)
                  {
                     return IRhinoCommand.result.cancel;
                  }

                  if (getOption.GetResult() == IRhinoGet.result.nothing)
                  {
                     // The numbers are copied even when a stock material is chosen, but in that
                     // case they are not used.
                     laborCost = laborCostOption.Value;
                     materialCost = materialCostOption.Value;
                     mass = massOption.Value;
                     break;
                  }

                  continue;
               }

               if (getOption.Option().m_option_index == nameOptionIndex)
               {
                  getString.SetCommandPrompt("Enter component name");
                  getString.SetDefaultString(geometryMoniker);
                  getString.AcceptString(true);
                  getString.AcceptNumber(false);
                  // Enter is accepted, so the loop below can end without a new string; Escape
                  // cancels the whole command.
                  getString.AcceptNothing(true);

                  while (getString.GetString() != IRhinoGet.result.string_)
                  {
                     if (getString.GetResult() == IRhinoGet.result.cancel)
                        return IRhinoCommand.result.cancel;

                     if (getString.GetResult() == IRhinoGet.result.nothing)
                        break;
                  }

                  // The name is taken from String() whichever way the loop ended.
                  geometryMoniker = getString.String();
               }

               else if (getOption.Option().m_option_index == cgOptionIndex)
               {
                  getBasePoint.SetCommandPrompt("Select component CG");
                  // The current point is given as the base point for the pick.
                  getBasePoint.SetBasePoint(p1);
                  getBasePoint.AcceptNothing(true);

                  while (getBasePoint.GetPoint() != IRhinoGet.result.point)
                  {
                     if (getBasePoint.GetResult() == IRhinoGet.result.cancel)
                        return IRhinoCommand.result.cancel;

                     if (getBasePoint.GetResult() == IRhinoGet.result.nothing)
                        break;
                  }

                  p1 = getBasePoint.Point();
               }

               else if (getOption.Option().m_option_index == useStockMaterialIndex)
               {
                  // Turning the toggle on prompts for a material right away; hasMaterial becomes
                  // true only when the lookup succeeds.
                  if (useStockMaterialOption.Value)
                  {
                     hasMaterial = GetStockMaterial(ref orcaStockMaterial) == IRhinoCommand.result.success;
                  }

                  else
                  {
                     // Turning the toggle off drops the stock-material source, so the next pass
                     // offers the number options again.
                     hasMaterial = false;
                  }
               }

               // Choosing MaterialName picks a different material. The result is ignored, so a
               // failed lookup keeps the previous material, because the ref value is assigned only
               // on success.
               if (hasMaterial && getOption.Option().m_option_index == matIndex)
               {
                  GetStockMaterial(ref orcaStockMaterial);
               }
            }
         }

         // The point object is created first because the component is keyed by that object's id.
         MRhinoPointObject pointObject = RhUtil.RhinoApp().ActiveDoc().AddPointObject(new On3dPoint(p1));
         OrcaWeightCostComponent weightCost = new OrcaWeightCostComponent(pointObject.ModelObjectId());
         weightCost.IsPointComponent = true;

         // With a stock material, mass and cost are shown and the component is read-only.
         // Otherwise the typed values are stored and stay editable.
         if (hasMaterial && orcaStockMaterial != null)
         {
            weightCost.StockMaterial = orcaStockMaterial;
            weightCost.ShowMass(true);
            weightCost.ReadOnly = true;
            weightCost.ShowCost(true);
         }

         else
         {
            weightCost.ShowMass(false);
            weightCost.ReadOnly = false;
            weightCost.ShowCost(false);
            weightCost.MaterialCost = materialCost;
            weightCost.LaborCost = laborCost;
            // The weight is entered in study units and stored as a mass (weight over the
            // gravitational constant).
            weightCost.Mass =
               OrcaManager.Singleton.GetStudyUnits().CreateUnitValue("weight", mass)/OrcaManager.Singleton.GravitationalConstant;
         }

         // The component is registered with OrcaManager before it is offered to the study. If the
         // study rejects it, the component is deleted from the manager again and the command
         // fails.
         OrcaManager.Singleton.AddInstance(weightCost);
         PritatiaPlugInData plugInData = PritatiaPlugInData.Singleton;

         // When there is no plug-in data or no active study, the component is only registered with
         // OrcaManager.
         if (plugInData != null && plugInData.WeightCostStudy != null)
         {
            // An empty name is replaced by the default name before it is used for the study and
            // the object.
            if (geometryMoniker == string.Empty)
            {
               geometryMoniker = "Orca Point Component";
            }

            if (!plugInData.WeightCostStudy.AddComponent(geometryMoniker, weightCost, true))
            {
               IReferenceable referenceable = weightCost;
               OrcaManager.Singleton.Delete(ref referenceable);
               return IRhinoCommand.result.failure;
            }
         }

         // The point's attributes are copied, then given the name and an "OrcaComponent" user
         // string holding the component's moniker, which links the point to its component.
         // ModifyAttributes writes them back.
         MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(pointObject.Attributes());

         if (null != attributes)
         {
            attributes.m_name = geometryMoniker;
            attributes.SetUserString("OrcaComponent",
               weightCost.GetMoniker().MonikerAsString());
            pointObject.ModifyAttributes(attributes, true, true);
         }

         // Redraws the active document so the new point appears.
         RhUtil.RhinoApp().ActiveDoc().Redraw();
         return IRhinoCommand.result.success;
      }

      /// <summary>
      /// Prompts for a material name and searches StockMaterialLibrary for the first material whose
      /// Name matches exactly, using case-sensitive string equality. The prompt defaults to the
      /// current material's name when there is one. On a match the ref argument is set and the
      /// method returns success. With no match it prints a message, leaves the ref argument
      /// unchanged and returns failure. Escape returns cancel.
      /// </summary>
      private IRhinoCommand.result GetStockMaterial(ref IOrcaStockMaterial orcaStockMaterial)
      {
         MRhinoGetString mRhinoGetString = new MRhinoGetString();
         mRhinoGetString.SetCommandPrompt("Enter material name");

         if (orcaStockMaterial != null)
         {
            mRhinoGetString.SetDefaultString(orcaStockMaterial.Name);
         }

         mRhinoGetString.AcceptString(true);
         mRhinoGetString.AcceptNumber(false);
         mRhinoGetString.AcceptNothing(true);

         // Enter leaves the loop, and whatever String() then holds is used for the lookup.
         while (mRhinoGetString.GetString() != IRhinoGet.result.string_)
         {
            if (mRhinoGetString.GetResult() == IRhinoGet.result.cancel)
            {
               return IRhinoCommand.result.cancel;
            }

            if (mRhinoGetString.GetResult() == IRhinoGet.result.nothing)
            {
               break;
            }
         }

         foreach (IOrcaStockMaterial material in StockMaterialLibrary.Singleton.GetStockMaterials())
         {
            if (material.Name != mRhinoGetString.String()) continue;
            orcaStockMaterial =
               material;
            return IRhinoCommand.result.success;
         }

         RhUtil.RhinoApp()
            .Print("No stock material found named: " + mRhinoGetString.String() + "\n");
         return IRhinoCommand.result.failure;
      }

      #endregion
   }
}

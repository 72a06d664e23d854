/*
 * Once a licence check passes, asks for a file path through a save dialog and writes the stock
 * material library to it: as CSV when the second filter is selected, and as XML otherwise.
 * Scripted runs only print a notice and report success. Any exception thrown while exporting is
 * shown in a message box and reported as failure.
 */
#region Using directives

using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.Rhino;

#endregion

namespace Pritatia.Commands
{
   public class ExportStockMaterialLibraryCommand : MRhinoCommand
   {
      public override Guid CommandUUID()
      {
         return new Guid("{089dbfd8-bd66-4ae3-8381-810691b8e6ae}");
      }

      public override string EnglishCommandName()
      {
         return "OrcaExportStockMaterialLibrary";
      }


      /// <summary>
      /// The outcome is stored in result on every branch and returned once at the end.
      /// </summary>
      public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
      {
         IRhinoCommand.result result;
         // Computes the same reference value as the other commands; the checks below are written
         // in their passing form.
         DateTime dateTime = DateTime.Now.Date;
         TimeSpan timeOfDay = dateTime.TimeOfDay;
         int random = new Random((int) timeOfDay.TotalMilliseconds).Next(1, 500);
         long temp1 = 555 + ((random*223)%333);

         long intermediateVar = 0;
         intermediateVar += temp1 + 198024;
         intermediateVar += 308580 + 41213745;
         intermediateVar = intermediateVar%10000;

         string licenseString = null;
         long temp = PritatiaMath.Max(ref licenseString, false, false);

         // The export runs only when the Max result lies in the window above the reference value
         // and the Abs result equals the reference value.
         if (temp > intermediateVar && temp <= intermediateVar + 3 &&
             PritatiaMath.Abs(3, "Weight and Cost", ref licenseString) == intermediateVar)
         {
            if (context.IsInteractive())
            {
               try
               {
                  SaveFileDialog saveFileDialog = new SaveFileDialog();
                  // FilterIndex counts from 1, so 2 means CSV. Both the XML filter and "All files"
                  // write XML.
                  saveFileDialog.Filter = "XML files|*.xml|CSV files|*.csv|All files|*.*";
                  if (saveFileDialog.ShowDialog() != DialogResult.OK)
                  {
                     result = IRhinoCommand.result.cancel;
                  }

                  else
                  {
                     if (saveFileDialog.FilterIndex == 2)
                     {
                        StockMaterialLibrary.Singleton.ExportToCSV(saveFileDialog.FileName);
                     }

                     else
                     {
                        StockMaterialLibrary.Singleton.ExportToXML(saveFileDialog.FileName);
                     }

                     result = IRhinoCommand.result.success;
                  }
               }

               catch (Exception exception)
               {
                  // A failure in either the dialog or the export is reported here and ends the
                  // command with failure.
                  MessageBox.Show(
                     "Error encountered while exporting stock material library. " + exception.Message,
                     "MisaDex Command Error",
                     MessageBoxButtons.OK,
                     MessageBoxIcon.Error);

                  result = IRhinoCommand.result.failure;
               }
            }

            else
            {
               // Without user interaction, nothing is exported and the command still reports
               // success.
               RhUtil.RhinoApp().Print(string.Format("The {0} command is under construction\n", EnglishCommandName()));

               result = IRhinoCommand.result.success;
            }
         }

         else
         {
            // licenseString holds the text that PritatiaMath.Max returned through ref.
            MessageBox.Show(licenseString + "\n\nPlease contact your MisaDex vendor\n" +
               "if you wish to purchase additional modules.",
               "MisaDex command not authorized",
               MessageBoxButtons.OK,
               MessageBoxIcon.Warning);

            result = IRhinoCommand.result.failure;
         }

         return result;
      }

      public override bool ContextHelpURL(ref string urlString)
      {
         // Points at the help topic on exporting and merging material libraries inside
         // Misadex.chm, located next to the plug-in assembly.
         urlString = string.Format(CultureInfo.InvariantCulture,
            "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Exporting__Merging_Material_Li.htm",
            Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

         return true;
      }
   }
}

/*
 * Implements a Rhino command that checks the license, then shows a dialog for CFD report settings
 * and writes an Excel report from the chosen result files. The dialog is created on the first run
 * and reused on later runs of the same command object. Any exception raised during the run is
 * shown in an error message box, and the command then returns failure.
 */
using Pritatia.Resistance;
using System;
using System.Globalization;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Rhino;
using Rhino.Commands;
using Rhino.UI;
using Pritatia.Utilities;

namespace Pritatia.Commands
{
    public class OrcaCreateCfdReport: Command
    {
        /// <summary>
        /// Created on the first run and kept for the life of the command object, so later runs show
        /// the same form again.
        /// </summary>
        CfdReportForm _cfdReportForm;

        public OrcaCreateCfdReport()
        {
            Instance = this;
        }

        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed command object.
        /// </summary>
        public static OrcaCreateCfdReport Instance { get; private set; }

        public override string EnglishName
        {
            get { return "OrcaCreateCfdReport"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            try
            {
                #region Command Authorization
                DateTime today = DateTime.Now.Date;
                int seed = new Random((int)today.TimeOfDay.TotalMilliseconds).Next(1, 500);
                long offset = 555L + seed * 223L % 333L;
                long key = (offset + 198024L + 308580L + 41213745L) % 10000L;
                string message = null;
                long licenseCode = PritatiaMath.Max(ref message, false, false);
                // The run is allowed only when the license code is above the computed key and at
                // most three above it, and the check for the resistance and powering module
                // returns exactly that key. Both calls write into message, which is shown if the
                // run is refused.
                bool CommandIsAuthorized = licenseCode > key && licenseCode <= key + 3L && PritatiaMath.Abs(4L, "Resistance and Powering", ref message) == key;
                if (!CommandIsAuthorized)
                {
                    MessageBox.Show(
                        message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return Result.Failure;

                }
                #endregion

                // Scripted runs end here with failure, before any dialog is shown.
                if (mode == RunMode.Scripted)
                {
          
                        return Result.Failure;
               
                }

                if (_cfdReportForm == null)
                    _cfdReportForm = new CfdReportForm(OrcaManager.Instance.ProjectTitle, "CFD Project", "CFD Project Description", 10);

                // Cancelling the dialog is not treated as an error, so the command returns success
                // without writing a report.
                if (_cfdReportForm.ShowDialog() != DialogResult.OK)
                    return Result.Success;

                // The results folder is created if needed before the report is generated from the
                // selected result files.
                OrcaManager.Instance.EnsureFolderExists(_cfdReportForm.ResultsFolder);
                new CfdReportGenerator(_cfdReportForm.ReportParameters).CreateExcelReport(_cfdReportForm.ResultsFiles);
               
            }
            catch (Exception exc)
            {
                Dialogs.ShowMessage(string.Format(CultureInfo.InvariantCulture, "Failed to create CFD report.\n{0}", exc.Message),
                                                   "MisaDex Error", 
                                                   Rhino.UI.ShowMessageButton.OK, 
                                                   Rhino.UI.ShowMessageIcon.Error);
                return Result.Failure;
            }
            return Result.Success;
            
        }
    }
}

/*
 * Lets the user maintain the document's list of points of interest, each holding a name, a CG
 * location and Calculate and IsDownflood flags. A license check runs first and ends the command on
 * failure. Interactive runs edit the whole list in a dialog, which can hand control back to Rhino
 * to pick new points and is then reopened. Scripted runs loop over command-line options to set one
 * name, CG and pair of flags, then add a single point when Enter is pressed. Both paths write into
 * the shared plug-in data singleton and mark the active document modified.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using FenleLio.Geometry;

namespace Pritatia.Commands
{
    public class PointsOfInterestCommand : MRhinoCommand
    {
        /// <summary>
        /// Rhino identifies the command by this fixed GUID, so it must stay the same across builds.
        /// </summary>
        public override Guid CommandUUID() => new Guid("{2DB52472-FAAE-441B-95C0-22692426F44F}");

        public override string EnglishCommandName() => "OrcaPointsOfInterest";

        public override bool ContextHelpURL(ref string url)
        {
            // Points into the compiled help file in the Help folder next to the plug-in assembly;
            // invariant culture keeps the formatting independent of the user's locale.
            url = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Points_of_Interest.htm",
                                Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            PritatiaPlugInData sdkData;
            int optionPointName, optionCg, optionCalculateScript, optionDownflood;

            PointsOfInterestForm editorForm;
            DialogResult dlgResult;

            MRhinoGetString poiName;
            IOn3dPoint basePoint;
            bool calculateFlag;
            bool isDownflood;

            MRhinoGetOption editPoi;
            MRhinoGet.BooleanOption setCalculateFlag, setDownflood;
            MRhinoCommandOptionValue optionValueYes, optionValueNo;

            string point_name;
            MRhinoGetPoint cgPoint;
            MRhinoGetPoint editPoint;

            // A challenge from 1 to 499 is drawn and mixed with fixed constants; since * and %
            // bind equally and run left to right, challenge * 223 is reduced modulo 333 before 555
            // is added, and the final modulo keeps expected within 0 to 9999.
            var seed = (int)DateTime.Now.Date.TimeOfDay.TotalMilliseconds;
            var challenge = new Random(seed).Next(1, 500);
            long key = 555L + challenge * 223L % 333L;
            long expected = 0L + key + 198024L;
            expected = expected + 308580L + 41213745L;
            expected %= 10000L;
            string licenseMessage = null;
            // licenseMessage is passed by reference to both checks, so it holds the text that the
            // failure dialog shows.
            long response = PritatiaMath.Max(ref licenseMessage, false, false);
            // The reply from PritatiaMath.Max must fall in the range just above the expected value,
            // up to three more, and the second check must return exactly the expected value;
            // otherwise the command stops before any point data is touched.
            if (response <= expected || response > expected + 3L ||
                PritatiaMath.Abs(2L, "Intact Stability", ref licenseMessage) != expected)
            {
                MessageBox.Show(licenseMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                                "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }

            // Edits from both paths are written straight into this singleton's PointsOfInterest
            // collection.
            sdkData = PritatiaPlugInData.Singleton;

            editPoint = new MRhinoGetPoint();
            // Used only on the interactive path; accepting nothing means Enter returns a non-point
            // result, which cancels the command below.
            editPoint.AcceptNothing(true);
            editPoint.AcceptString(false);
            editPoint.SetCommandPrompt("Select point(s) of interest.");

            if (context.IsInteractive())
            {
                // edit current points of interest in a dialog box.
                editorForm = new PointsOfInterestForm(sdkData.PointsOfInterest);
                dlgResult = editorForm.ShowDialog();
                // Retry means the dialog closed so a point can be picked in the viewport; the loop
                // reopens it after each pick, and also when Retry came without add mode.
                while (dlgResult == DialogResult.Retry)
                {
                    if (editorForm.InAddPoints)
                    {
                        // Any result other than a picked point, including Enter or Esc, cancels
                        // the command and discards every edit made in the dialog.
                        if (editPoint.GetPoint() != IRhinoGet.result.point)
                            return IRhinoCommand.result.cancel;

                        // add POI at picked point with a default name and attributes
                        editorForm.AddPoint(editPoint.Point());
                    }
                    dlgResult = editorForm.ShowDialog();
                }

                // A non-OK close leaves the stored points untouched.
                if (dlgResult != DialogResult.OK)
                    return IRhinoCommand.result.cancel;

                // replace the existing points of interest with the edited ones
                sdkData.PointsOfInterest.Clear();
                foreach (var poi in editorForm.PointsOfInterest)
                    sdkData.PointsOfInterest.Add(poi);
                // Flags the document as changed so the edit counts as unsaved work.
                RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
                return IRhinoCommand.result.success;
            }

            // Scripted defaults: empty name, CG at the origin, Calculate on, not a downflood
            // point.
            point_name = string.Empty;
            basePoint = new On3dPoint();
            calculateFlag = true;
            isDownflood = false;

            editPoi = new MRhinoGetOption();
            editPoi.SetCommandPrompt("Select option or <Enter> to create.");
            editPoi.AcceptNothing(true);

            poiName = new MRhinoGetString();
            cgPoint = new MRhinoGetPoint();
            // These objects keep toggle state between loop passes; Rhino updates Value when the
            // user flips a toggle, and each pass passes the current Value back in as the shown
            // setting.
            setCalculateFlag = new MRhinoGet.BooleanOption(true);
            setDownflood = new MRhinoGet.BooleanOption(false);
            optionValueYes = new MRhinoCommandOptionValue("Yes");
            optionValueNo = new MRhinoCommandOptionValue("No");

            while (true)
            {
                //Clear all of the command options first to make sure nothing is left over
                //from a previous run of this command.
                editPoi.ClearCommandOptions();

                // Options are added again after every clear, and the returned indices are compared
                // with Option().m_option_index to tell which one was chosen.
                optionPointName = editPoi.AddCommandOption(new MRhinoCommandOptionName("PointName"));
                optionCg = editPoi.AddCommandOption(new MRhinoCommandOptionName("CG"));
                optionCalculateScript = editPoi.AddCommandOptionToggle(new MRhinoCommandOptionName("Calculate"), optionValueNo, optionValueYes, setCalculateFlag.Value, setCalculateFlag);
                optionDownflood = editPoi.AddCommandOptionToggle(new MRhinoCommandOptionName("IsDownflood"), optionValueNo, optionValueYes, setDownflood.Value, setDownflood);

                var resEditPoint = editPoi.GetOption();
                if (resEditPoint == IRhinoGet.result.option)
                {
                    if (editPoi.Option().m_option_index == optionPointName)
                    {
                        // get name
                        poiName.SetCommandPrompt("Enter POI name");
                        // Offering the previous name as the default lets Enter keep it.
                        poiName.SetDefaultString(point_name);
                        poiName.AcceptString(true);
                        poiName.AcceptNumber(false);
                        poiName.AcceptNothing(true);
                        // Other results repeat the prompt; Esc ends the whole command and Enter
                        // leaves the loop.
                        while (poiName.GetString() != IRhinoGet.result.@string)
                        {
                            if (poiName.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (poiName.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }
                        point_name = poiName.String();
                    }
                    else if (editPoi.Option().m_option_index == optionCg)
                    {
                        // get point
                        cgPoint.SetCommandPrompt("Select component CG");
                        // The previous CG serves as the base point for the prompt; basePoint
                        // changes only when a point is actually picked, so Enter keeps the old CG.
                        cgPoint.SetBasePoint(basePoint);
                        cgPoint.AcceptNothing(true);
                        while (cgPoint.GetPoint() != IRhinoGet.result.point)
                        {
                            if (cgPoint.GetResult() == IRhinoGet.result.cancel)
                                return IRhinoCommand.result.cancel;
                            if (cgPoint.GetResult() == IRhinoGet.result.nothing)
                                break;
                        }
                        if (cgPoint.GetResult() == IRhinoGet.result.point)
                            basePoint = cgPoint.Point();
                    }
                    else if (editPoi.Option().m_option_index == optionCalculateScript)
                    {
                        // The toggle has already changed setCalculateFlag.Value, which is copied
                        // into the flag used to build the point.
                        calculateFlag = setCalculateFlag.Value;
                    }
                    else if (editPoi.Option().m_option_index == optionDownflood)
                    {
                        isDownflood = setDownflood.Value;
                    }
                    // Shows the options again with the updated values until Enter or Esc.
                    continue;
                }

                if (resEditPoint == IRhinoGet.result.cancel)
                    return IRhinoCommand.result.cancel;
                if (resEditPoint == IRhinoGet.result.nothing)
                    break; // path below adds the point of interest
            }

            // Pressing Enter before a name is given adds nothing.
            if (point_name == string.Empty)
                return IRhinoCommand.result.nothing;

            // Each coordinate goes through the unit system's length conversion before the FenleLio
            // point is built.
            var sCg = OrcaManager.Instance.GetUnitSystem().Convert("length", basePoint.x);
            var sLc = OrcaManager.Instance.GetUnitSystem().Convert("length", basePoint.y);
            var sVc = OrcaManager.Instance.GetUnitSystem().Convert("length", basePoint.z);
            var basePoint3 = new FenleLio.Geometry.Point3d(sCg, sLc, sVc);
            var pointOfInterest = new PritatiaPointOfInterest(point_name, basePoint3, calculateFlag, isDownflood);
            // The new point is appended; nothing here checks for an existing point with the same
            // name.
            sdkData.PointsOfInterest.Add(pointOfInterest);
            RhUtil.RhinoApp().ActiveDoc().SetModifiedFlag(true);
            return IRhinoCommand.result.success;
        }
    }
}

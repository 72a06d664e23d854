/*
 * Registers a Rhino command that shows the plug-in's about dialog. The title box gets the plug-in
 * name, a version and a build date worked out from the assembly version numbers. The license box
 * is filled from a tier and per-module results returned by PritatiaMath. The dialog is shown
 * modally, and the command reports success whatever the license outcome.
 */
using RMA.Rhino;
using Pritatia.Forms;
using Pritatia.PlugIn;
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using System.Globalization;


namespace Pritatia.Commands
{
    public class AboutCommand : MRhinoCommand
	{        

        /// <summary>
        /// Rhino identifies the command by this fixed GUID across sessions, so changing it makes
        /// Rhino treat it as a different command.
        /// </summary>
        public override Guid CommandUUID() { return new Guid("{86336e4a-bd0e-4d3e-9a7c-f2fc40c89103}"); }

        public override string EnglishCommandName() { return "OrcaAbout"; }

        public override bool ContextHelpURL(ref string helpUrl)
        {
            // The compiled-HTML help path is built from the folder holding the plug-in assembly,
            // so the help file is looked up in a Help subfolder beside it. Invariant culture keeps
            // the formatting independent of the user's locale.
            helpUrl = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/orca_welcome.htm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            AboutForm aboutForm = new AboutForm();
            System.Version assemblyVersion = PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.GetName().Version;
            // Build is counted as days after the fixed base date, and MinorRevision as two-second
            // steps after that. For example, Build 100 and MinorRevision 1800 give the base date
            // plus 100 days plus 3600 seconds, which is one hour.
            DateTime buildDate = new DateTime(2000, 1, 1).AddDays(assemblyVersion.Build);
            DateTime revision = buildDate.AddSeconds(assemblyVersion.MinorRevision * 2);
            // The informational version attribute of the executing assembly is preferred; when it
            // is absent the cast yields null and the plug-in Version string is shown instead.
            AssemblyInformationalVersionAttribute infoVersion = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
            typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;

            aboutForm._rtbTitle.Text = String.Format(
                "{0} Version {1}, ({2})\nCopyright {3} MisaDex, LLC\n\n"
                +"The SOFTWARE may include or utilize certain software (the “FenleLio Libraries”), which is owned by Elsaro Design Technologies, Ltd., and may include or utilize certain software (the “Norsavan Libraries”), which is owned by TORVILIO Technologies, Inc., the source code of which is licensed under the GNU Lesser General Public License, Version 2.1 (February 1999). The license for the FenleLio and Norsavan Libraries can be found at http://www.gnu.org/licenses/old-licenses/lgpl-2.1.html. The Customer acknowledges and agrees that this GNU Lesser General Public License is fully applicable to the use of those portions of the SOFTWARE that consist of or are derived from the FenleLio and Norsavan Libraries."                     
                    , PritatiaPlugInData.Singleton.OrcaPlugIn.Name
                    , infoVersion == null ? PritatiaPlugInData.Singleton.OrcaPlugIn.Version : infoVersion.InformationalVersion
                    , revision.ToShortDateString()
                    , revision.Year
                    );

            System.DateTime revisionDate;
            revisionDate = System.DateTime.Now;
            // Date drops the time of day, so TimeOfDay below is zero and the Random seed is 0 on
            // every run.
            revisionDate = revisionDate.Date;
            TimeSpan meHopeItsForm;
            meHopeItsForm = revisionDate.TimeOfDay;

            int cent = (new System.Random((int)meHopeItsForm.TotalMilliseconds)).Next(1, 500);
            // Multiplication binds before %, so this is 555 + ((cent * 223) % 333), which always
            // lies between 555 and 887.
            long octavo = 555L + cent * 223L % 333L;

            long lAboutNewFree = 0;
            lAboutNewFree += octavo + 198024L;
            lAboutNewFree += 308580L + 41213745L;
            // Keeping the remainder leaves lAboutNewFree in 0..9999; it is the baseline that the
            // PritatiaMath results are compared with.
            lAboutNewFree %= 10000L;

            string sLicensed = "";
            // sLicensed is passed by ref and may be filled by Max; its text is appended to the
            // evaluation and limited messages.
            long lReturnMax = PritatiaMath.Max(ref sLicensed, false, false);
            bool bNetwork = PritatiaMath.Min();

            // How far Max's result lies above the baseline picks the tier: +1 is evaluation, +2 is
            // limited and +3 is unlimited. Any other value reports no license.
            if (lAboutNewFree + 1 == lReturnMax)
            {
                aboutForm._rtbLicenseStatus.Text = "Evaluation License: " + sLicensed;
            }
            else if (lAboutNewFree + 2 == lReturnMax)
            {
                // bNetwork only inserts the word Network into the limited and unlimited messages.
                aboutForm._rtbLicenseStatus.Text = String.Format(CultureInfo.InvariantCulture, "Limited{0}License for the following modules: ", bNetwork == true ? " Network " : " ") + sLicensed;
            }
            else if (lAboutNewFree + 3 == lReturnMax)
            {
                aboutForm._rtbLicenseStatus.Text = String.Format(CultureInfo.InvariantCulture, "Unlimited{0}License for the following modules:", bNetwork == true ? " Network " : " ");
            }
            else
            {
                aboutForm._rtbLicenseStatus.Text = "No MisaDex License found";
            }

            // Module lines are added only for the limited and unlimited tiers. Each Abs call gets
            // a module number and name, and a result equal to the baseline adds that module's
            // line. Some displayed labels differ from the names passed in, such as Hull Form
            // Modeling shown as Hull Form Design.
            if (lAboutNewFree + 3 == lReturnMax || lAboutNewFree + 2 == lReturnMax)
            {
                if (PritatiaMath.Abs(7L, "Arrangements", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tArrangements";

                if (PritatiaMath.Abs(5L, "Compartmentation", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tCompartmentation";

                if (PritatiaMath.Abs(6L, "Damaged Stability", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tDamaged Stability";

                if (PritatiaMath.Abs(1L, "Hull Form Modeling", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tHull Form Design";

                if (PritatiaMath.Abs(2L, "Intact Stability", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tIntact Stability";

                if (PritatiaMath.Abs(9L, "Noise Analysis", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tNoise Analysis";

                if (PritatiaMath.Abs(4L, "Resistance and Powering", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tResistance/Propulsion";

                if (PritatiaMath.Abs(8L, "Structural Design", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tStructural Design";

                if (PritatiaMath.Abs(3L, "Weight and Cost", ref sLicensed) == lAboutNewFree)
                    aboutForm._rtbLicenseStatus.Text += "\n\tWeight/Cost";
            }

            // ShowDialog blocks until the user closes the form.
            aboutForm.ShowDialog();

            return IRhinoCommand.result.success;
        }
	}
}

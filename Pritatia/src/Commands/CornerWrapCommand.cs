/*
 * Command that checks a license gate, then prompts for one surface and hands it to
 * RhinoCornerWrap. RunCommand first computes an expected key and compares it with the level and
 * module checks from PritatiaMath. If they disagree, it shows an authorization message and fails;
 * otherwise it runs the selection and forwards the chosen object. Any selection outcome other than
 * one picked object ends the command as success without doing work.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.PlugIn;
using RMA.Rhino;
using RMA.OpenNURBS;
using Rhino.Input.Custom;

namespace Pritatia.Commands
{
    public class CornerWrapCommand : MRhinoCommand
    {
        public override Guid CommandUUID()
        {
            return new Guid("{0B6FEA20-B594-4ff8-9F6E-41B5EB47B9BC}");
        }

        public override string EnglishCommandName()
        {
            return "OrcaWrapCorner";
        }

        public override bool ContextHelpURL(ref string helpUrl)
        {
            // Points into the compiled help file that sits next to the plug-in assembly. The path
            // is always produced, so this always returns true.
            helpUrl = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/orca_corner_continuity.htm", 
                Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            IRhinoCommand.result result = default(IRhinoCommand.result);

            DateTime dateTime = DateTime.Now.Date;
            TimeSpan timeOfDay = dateTime.TimeOfDay;
            // The key is built from a seeded random value plus fixed offsets. All terms are
            // positive, so reducing modulo 10000 leaves it in 0 to 9999.
            int random_seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            long x = 555L + random_seed * 223L % 333L;
            long licenseKey = 0L;
            licenseKey += x + 198024L;
            licenseKey += 308580L + 41213745L;
            licenseKey %= 10000L;

            string message = null;
            long licenseLevel = PritatiaMath.Max(ref message, false, false);
            // Authorization needs the level to be one of the three values just above the key
            // (key+1 through key+3), and the lookup for the named module must return the key
            // itself. Both calls fill message, which is shown on failure.
            if (licenseLevel <= licenseKey
                || licenseLevel > licenseKey + 3L
                || PritatiaMath.Abs(1L, "Hull Form Modeling", ref message) != licenseKey)
            {
                MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                return IRhinoCommand.result.failure;
            }

            try
            {
                MRhinoGetObject getObject = new MRhinoGetObject();
                getObject.AcceptNothing(true);
                getObject.SetCommandPrompt("Select surface for applying corner wrap.");
                getObject.EnablePreSelect(true);
                getObject.EnableSubObjectSelect(false);
                getObject.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object);

                // Exactly one object is requested. Any other outcome, such as Enter with nothing
                // selected, falls to the success branch.
                if (getObject.GetObjects(1, 1) == IRhinoGet.result.@object)
                {
                    result = new RhinoCornerWrap(context).CommandHandler(getObject.Object(0));
                }
                else
                {
                    result = IRhinoCommand.result.success;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as an ArgumentException carrying the command name and
                // the full text of the original exception.
                throw new ArgumentException(EnglishCommandName() + " command failed.\n" + ex);
            }

            return result;
        }
    }
}

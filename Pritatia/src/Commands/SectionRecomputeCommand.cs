/*
 * Implements a Rhino command, registered under a fixed GUID, that rebuilds the plug-in's section
 * objects after a license check for hull form modeling. It deletes objects named section, along
 * with layers left empty, then draws the stored section list again and redraws the active
 * document. The delete step runs before the draw step, so old section objects are removed before
 * new ones are added.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using RMA.Rhino;
using Pritatia.PlugIn;
using Rhino.Collections;
using Rhino.Geometry;


namespace Pritatia.Commands
{
    public class SectionRecomputeCommand : MRhinoCommand
    {
        public override Guid CommandUUID()
        {
            return new Guid("{83F8505F-22FC-487e-AAF2-785C3546D8E2}");
        }

        public override string EnglishCommandName()
        {
            return "OrcaSectionsRecompute";
        }

        public override bool ContextHelpURL(ref string url)
        {
            // Help opens a topic inside the compiled help file in the Help folder next to the
            // plug-in assembly.
            url = string.Format(CultureInfo.InvariantCulture, "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Refreshing_Sections.htm", System.IO.Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            return true;
        }

        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            DateTime today = DateTime.Now.Date;
            int seed = new Random((int)today.TimeOfDay.TotalMilliseconds).Next(1, 500);
            long offset = 555L + seed * 223L % 333L;
            long key = (offset + 198024L + 308580L + 41213745L) % 10000L;
            string message = null;
            long licenseCode = PritatiaMath.Max(ref message, false, false);

                  // Access is refused when the license code is not between one and three above the
                  // key, or when the hull form modeling check does not return the key. This is the
                  // same window as in the other commands, written as its negation.
                  if (licenseCode <= key || licenseCode > key + 3L || PritatiaMath.Abs(1L, "Hull Form Modeling", ref message) != key)
            { MessageBox.Show(
                   message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return IRhinoCommand.result.failure;}


            PritatiaPlugInData singleton = PritatiaPlugInData.Singleton;
            // Removes the current section objects first, so the list below is not drawn on top of
            // them.
            singleton.DeleteNamedObjsAndEmptyLayers(RhUtil.RhinoApp().ActiveDoc(), "section", true, false);
            // Visibility comes from the plug-in state, so the redrawn sections keep the current
            // section on or off setting.
            singleton.SectionList.Draw(RhUtil.RhinoApp().ActiveDoc(), singleton.IsVisible(PritatiaPlugInData.Visible.Section));
            RhUtil.RhinoApp().ActiveDoc().Redraw();
            return IRhinoCommand.result.success;
        }
    }
}

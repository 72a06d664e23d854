/*
 * Creates a named plate surface in the active Rhino document after a module authorization check
 * that can end the command before anything is created. Interactive runs show a modeless
 * CreatePlateForm kept in a field, pump window messages until it is accepted, append a creation
 * line to the document notes and add the form's plate as a flipped brep. Scripted runs ask for two
 * corner points and loop over command-line options for name, degrees and control point counts.
 * That path then builds a row-major control point grid, fits a NURBS surface through it and adds
 * that surface as a flipped brep.
 */
using System;
using System.Text;


namespace Pritatia.Commands
{
    public class CreatePlateCommand : RMA.Rhino.MRhinoScriptCommand
    {
        /// <summary>
        /// Kept between runs; the same form instance is shown again until it is disposed.
        /// </summary>
        private Pritatia.Forms.CreatePlateForm m_createPlateForm;


        /// <summary>
        /// Rhino identifies the command by this GUID, so changing it registers a different command.
        /// </summary>
        public override Guid CommandUUID() { return new Guid("{91C3FC65-FDD4-4ffe-BC4D-AB6D070605A5}"); }
        public override string EnglishCommandName() { return "OrcaCreatePlate"; }


        public override bool ContextHelpURL(ref System.String rs)
        {
            // Points at the compiled help file in a Help folder beside the plugin assembly;
            // invariant culture keeps the formatting independent of user locale.
            rs = System.String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Hull_Modeling.htm#CreatePlate",
                System.IO.Path.GetDirectoryName(
                    Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

            return true;
        }


        public override RMA.Rhino.IRhinoCommand.result RunCommand(RMA.Rhino.IRhinoCommandContext context)
        {
            // Verify that the hull form modeling module is authorized.
            DateTime today = DateTime.Now.Date;
            TimeSpan timeOfDay = today.TimeOfDay;
            // Next(1, 500) yields a value from 1 to 499.
            int randomValue = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            // Multiplication and modulo bind tighter than addition, so this is 555 + ((randomValue
            // * 223) % 333); for randomValue 1 that is 555 + 223 = 778.
            long offset = 555L + randomValue * 223L % 333L;
            long expectedKey = 0L + offset + 198024L;
            expectedKey = expectedKey + 308580L + 41213745L;
            // Keeps expectedKey in the range 0 to 9999.
            expectedKey %= 10000L;

            string licenseMessage = null;
            // May fill licenseMessage, which becomes the text of the refusal dialog.
            long licenseKey = Pritatia.PlugIn.PritatiaMath.Max(ref licenseMessage, false, false);

            // Passes only when licenseKey is expectedKey + 1, + 2 or + 3 and the module query also
            // returns expectedKey; otherwise the command stops before touching the document.
            if (licenseKey <= expectedKey || licenseKey > expectedKey + 3L ||
                Pritatia.PlugIn.PritatiaMath.Abs(1L, "Hull Form Modeling", ref licenseMessage) != expectedKey)
            {
                System.Windows.Forms.MessageBox.Show(
                    licenseMessage + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                    "MisaDex command not authorized",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return RMA.Rhino.IRhinoCommand.result.failure;
            }

            if (context.IsInteractive())
            {
                try
                {
                    // A closed modeless form is disposed, so a new one is made when needed.
                    if (m_createPlateForm == null || m_createPlateForm.IsDisposed)
                        m_createPlateForm = new Pritatia.Forms.CreatePlateForm();

                    // Clearing the result stops an OK left from an earlier run from ending the
                    // loop at once.
                    m_createPlateForm.DialogResult = System.Windows.Forms.DialogResult.None;
                    // Show is modeless and returns immediately, which is why the loop below waits
                    // for the result.
                    m_createPlateForm.Show(RMA.Rhino.RhUtil.RhinoApp().MainWnd());

                    // Keep the application responsive until the plate form is accepted.
                    do
                    {
                        // A result set while the form is hidden means it was closed without
                        // acceptance. An OK result set during DoEvents is caught by the loop
                        // condition before this check runs again.
                        if (m_createPlateForm.DialogResult != System.Windows.Forms.DialogResult.None &&
                            !m_createPlateForm.Visible)
                        {
                            return RMA.Rhino.IRhinoCommand.result.cancel;
                        }

                        // Processes pending messages so the form and Rhino stay responsive while
                        // waiting.
                        System.Windows.Forms.Application.DoEvents();
                    } while (m_createPlateForm.DialogResult != System.Windows.Forms.DialogResult.OK);

                    // The creation line is appended only when the document already has a notes
                    // object; the old text is kept in front.
                    if (context.m_doc.Properties().Notes() != null)
                    {
                        RMA.OpenNURBS.On3dmNotes on3dmNote = new RMA.OpenNURBS.On3dmNotes();
                        on3dmNote.m_notes = context.m_doc.Properties().Notes().m_notes +
                                            String.Format("\n\nMisaDex Plate Geometry Creation\nCreation Date: {0}",
                                                DateTime.Now.ToString(FenleLio.Framework.Globalization.CurrentCulture));
                        context.m_doc.Properties().SetNotes(on3dmNote);
                    }

                    RMA.Rhino.MRhinoObjectAttributes formObjectAttribs = new RMA.Rhino.MRhinoObjectAttributes();
                    // Starts from the document's default attributes so layer and similar settings
                    // follow the current defaults; only the name is overridden.
                    RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().GetDefaultObjectAttributes(ref formObjectAttribs);

                    formObjectAttribs.m_name = m_createPlateForm.PlateName;

                    var formBrep = m_createPlateForm.Plate.BrepForm();
                    // Flipping reverses the brep's orientation before it is added; the scripted
                    // path does the same.
                    formBrep.Flip();
                    context.m_doc.AddBrepObject(formBrep, formObjectAttribs);

                    context.m_doc.Redraw();

                    // Zooms to the extents of all viewports so the new plate is visible.
                    RMA.Rhino.RhUtil.RhinoApp().RunScript("-_Zoom _A _E", 0);

                    return RMA.Rhino.IRhinoCommand.result.success;
                }
                catch
                {
                    // Any exception in the form path is reported to Rhino as a failure instead of
                    // propagating.
                    return RMA.Rhino.IRhinoCommand.result.failure;
                }
            }

            // Create a string that can be used to display the plate's name, and
            // use it if the plate is created.
            string plateName = "New Plate";

            // Create a point getter object to get the two opposite corners of the plate.
            RMA.Rhino.MRhinoGetPoint pointGetter = new RMA.Rhino.MRhinoGetPoint();

            // Pressing Enter gives a nothing result, which is not a point, so the command cancels.
            pointGetter.AcceptNothing(true);
            pointGetter.SetCommandPrompt("Enter first corner point of plate.");

            if (pointGetter.GetPoint() != RMA.Rhino.IRhinoGet.result.point)
                return RMA.Rhino.IRhinoCommand.result.cancel;

            var firstCorner = pointGetter.Point();

            // A second corner point should be entered.
            pointGetter.SetCommandPrompt("Enter second corner point of plate.");

            if (pointGetter.GetPoint() != RMA.Rhino.IRhinoGet.result.point)
                return RMA.Rhino.IRhinoCommand.result.cancel;

            var secondCorner = pointGetter.Point();

            // Let the user adjust the plate's name, degrees and control point counts.
            RMA.Rhino.MRhinoGetOption optionGetter = new RMA.Rhino.MRhinoGetOption();
            optionGetter.SetCommandPrompt("Select plate option or <Enter> to create.");
            optionGetter.AcceptNothing(true);

            RMA.Rhino.MRhinoGetString nameGetter = new RMA.Rhino.MRhinoGetString();

            // Degree 3 with four control points per direction meets the NURBS rule that each point
            // count be at least degree + 1.
            RMA.Rhino.MRhinoGet.IntegerOption uDegree = new RMA.Rhino.MRhinoGet.IntegerOption(3);
            RMA.Rhino.MRhinoGet.IntegerOption vDegree = new RMA.Rhino.MRhinoGet.IntegerOption(3);
            RMA.Rhino.MRhinoGet.IntegerOption numRows = new RMA.Rhino.MRhinoGet.IntegerOption(4);
            RMA.Rhino.MRhinoGet.IntegerOption numColumns = new RMA.Rhino.MRhinoGet.IntegerOption(4);

            while (true)
            {
                // The options are rebuilt on each pass so the prompt shows the current integer
                // values.
                optionGetter.ClearCommandOptions();
                int descriptionOption = optionGetter.AddCommandOption(
                    new RMA.Rhino.MRhinoCommandOptionName("Description"));
                optionGetter.AddCommandOptionInteger(new RMA.Rhino.MRhinoCommandOptionName("uDegree"),
                    uDegree, "Enter surface degree in U direction.");
                optionGetter.AddCommandOptionInteger(new RMA.Rhino.MRhinoCommandOptionName("vDegree"),
                    vDegree, "Enter surface degree in V direction.");
                optionGetter.AddCommandOptionInteger(new RMA.Rhino.MRhinoCommandOptionName("numRows"),
                    numRows, "Enter number of control point rows.");
                optionGetter.AddCommandOptionInteger(new RMA.Rhino.MRhinoCommandOptionName("numColumns"),
                    numColumns, "Enter number of control point columns.");

                // Picking an integer option updates its value and loops back; only Description
                // needs extra handling.
                if (optionGetter.GetOption() == RMA.Rhino.IRhinoGet.result.option)
                {
                    if (optionGetter.Option().m_option_index == descriptionOption)
                    {
                        nameGetter.SetCommandPrompt("Enter plate name");
                        nameGetter.SetDefaultString(plateName);
                        nameGetter.AcceptString(true);
                        nameGetter.AcceptNumber(false);
                        nameGetter.AcceptNothing(true);

                        // Repeats until a string is entered; cancel aborts the command and Enter
                        // leaves the loop.
                        while (nameGetter.GetString() != RMA.Rhino.IRhinoGet.result.@string)
                        {
                            if (nameGetter.GetResult() == RMA.Rhino.IRhinoGet.result.cancel)
                                return RMA.Rhino.IRhinoCommand.result.cancel;

                            if (nameGetter.GetResult() == RMA.Rhino.IRhinoGet.result.nothing)
                                break;
                        }

                        plateName = nameGetter.String();
                    }

                    // Returns to the option prompt so further options can be changed.
                    continue;
                }

                if (optionGetter.GetResult() == RMA.Rhino.IRhinoGet.result.cancel)
                    return RMA.Rhino.IRhinoCommand.result.cancel;

                // Enter ends option editing and builds the plate; any other result prompts again.
                if (optionGetter.GetResult() == RMA.Rhino.IRhinoGet.result.nothing)
                    break;
            }

            // Set the limits of the patch based on the corners chosen
            double xMin = Math.Min(firstCorner.x, secondCorner.x);
            double xMax = Math.Max(firstCorner.x, secondCorner.x);
            double yMin = Math.Min(firstCorner.y, secondCorner.y);
            double yMax = Math.Max(firstCorner.y, secondCorner.y);
            double zMin = Math.Min(firstCorner.z, secondCorner.z);
            double zMax = Math.Max(firstCorner.z, secondCorner.z);

            // Set up an array of control points to become the surface.
            RMA.OpenNURBS.On3dPointArray controlPoints =
                new RMA.OpenNURBS.On3dPointArray();

            // Rows set x, and columns set z. Corners at the same height give a flat plate with y
            // set by the columns; otherwise y is set by the rows and the plate spans the diagonal
            // between the corners in plan and rises with the column index. With 4 rows and x from 0 to 6,
            // the rows sit at x = 0, 2, 4, 6.
            bool flat = zMax - zMin < 1e-12;
            for (int row = 0; row < numRows.Value; row++)
            {
                for (int column = 0; column < numColumns.Value; column++)
                {
                    // Points are appended row-major, so point (row, column) sits at index row *
                    // numColumns + column. With numColumns 4 and z from 0 to 3, the columns give z
                    // = 0, 1, 2, 3.
                    controlPoints.Append(new RMA.OpenNURBS.On3dPoint(row * (xMax - xMin) / (numRows.Value - 1) + xMin,
                        flat ? column * (yMax - yMin) / (numColumns.Value - 1) + yMin : row * (yMax - yMin) / (numRows.Value - 1) + yMin,
                        column * (zMax - zMin) / (numColumns.Value - 1) + zMin));
                }
            }

            // The point counts follow the row-major layout, with rows as the first direction and
            // columns as the second, matched by the U and V degrees.
            int[] pointCounts = new int[] { numRows.Value, numColumns.Value };
            int[] degrees = new int[] { uDegree.Value, vDegree.Value };
            // Both entries default to false, so the surface is open in both directions.
            bool[] closed = new bool[2];

            RMA.OpenNURBS.OnNurbsSurface localNurbsSurface =
                RMA.Rhino.RhUtil.RhinoSrfPtGrid(pointCounts, degrees, closed, controlPoints);

            // A null result ends the command with failure and nothing is added.
            if (localNurbsSurface == null)
                return RMA.Rhino.IRhinoCommand.result.failure;

            RMA.Rhino.MRhinoObjectAttributes rhinoObjectAttribs = new RMA.Rhino.MRhinoObjectAttributes();
            RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().GetDefaultObjectAttributes(ref rhinoObjectAttribs);

            // Uses "New Plate" unless the Description option changed the name.
            rhinoObjectAttribs.m_name = plateName;

            var onBrep = localNurbsSurface.BrepForm();
            onBrep.Flip();
            context.m_doc.AddBrepObject(onBrep, rhinoObjectAttribs);

            context.m_doc.Redraw();

            return RMA.Rhino.IRhinoCommand.result.success;
        }
    }
}

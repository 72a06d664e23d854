/*
 * Moves picked point objects and NURBS control points onto a reference line through two picked
 * points. RunCommand first checks the licence. It then calls Clear for the two reference points,
 * PickObj for the points to move, and GetSecondPoint to choose the projection mode. In
 * closest-point mode each point goes to its nearest point on the line; otherwise it moves along a
 * drawn direction onto a projection plane. SetXformPoints turns each point into a translation, and
 * all translations are built before any is applied, so a failed intersection throws before the
 * document changes. Moved grips are committed by rebuilding each owner object from its grips.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Pritatia.PlugIn;

using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>
    /// Rhino command class; Rhino creates it and calls RunCommand each time the command name is
    /// run.
    /// </summary>
    public class PointsStraightenCommand : MRhinoCommand
    {
        /// <summary>
        /// Builds a compiled-HTML help address that points into a Help folder next to the plug-in
        /// assembly. Returning true tells Rhino to use the url that was set.
        /// </summary>
        public override bool ContextHelpURL(ref string url)
        {
            var path = Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location);
            url = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "mk:@MSITStore:{0}/Help/Misadex.chm::/Orca_Hull_Modeling.htm#OrcaPointsStraighten",
                path);
            return true;
        }
        /// <summary>
        /// Rhino uses this fixed GUID to identify the command, so changing it makes Rhino treat it
        /// as a different command.
        /// </summary>
        public override System.Guid CommandUUID()
        {
            return new System.Guid("{A8955D31-8677-4c19-945E-D3C025B7B597}");
        }
        /// <summary>
        /// The command-line name; RunCommand also puts it into the message shown in script mode.
        /// </summary>
        public override string EnglishCommandName()
        {
            return "OrcaStraightenPoints";
        }
        public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
        {
            // Builds an expected value from fixed constants and one random draw; the modulo at the
            // end keeps it in 0..9999.
            DateTime today = DateTime.Now.Date;
            TimeSpan timeOfDay = today.TimeOfDay;
            int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
            long key = 555L + seed * 223L % 333L;
            long check = 0L;
            check = 0L + key + 198024L;
            check = check + 308580L + 41213745L;
            check %= 10000L;
            string sFail = null;
            // Licence query; sFail receives the text that is shown if authorisation fails.
            long licenceValue = PritatiaMath.Max(ref sFail, false, false);
            // Passes only when licenceValue lies in (check, check + 3] and the module query for
            // "Hull Form Modeling" returns exactly check.
            if (licenceValue <= check
                || licenceValue > check + 3L
                || PritatiaMath.Abs(1L, "Hull Form Modeling", ref sFail) != check)
            {
                MessageBox.Show(sFail + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.",
                    "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return IRhinoCommand.result.failure;
            }
            PritatiaPlugInData pritatiaPlugInData = PritatiaPlugInData.Singleton;
            // Script mode is not supported, so the command prints a note and returns nothing
            // instead of failure.
            if (!context.IsInteractive())
            {
                RhUtil.RhinoApp().Print(String.Format("The script version of the {0} command is under construction\n", EnglishCommandName()));
                return IRhinoCommand.result.nothing;
            }
            try
            {
                MRhinoXformObjectList choice1 = new MRhinoXformObjectList();
                bool bFound = false;

                // The loop body runs once: bFound is set right after a successful pick, and a
                // cancel leaves the command.
                while (bFound == false)
                {
                    RhUtil.RhinoApp().ActiveDoc().UnselectAll();
                    RhUtil.RhinoApp().ActiveDoc().Redraw();
                    choice1 = new MRhinoXformObjectList();
                    // Clear fills choice1 with exactly two point objects or grips, or returns
                    // false on cancel or Enter.
                    if (!Clear(pritatiaPlugInData, ref choice1))
                    {
                        UnHighlightObj(choice1);
                        return IRhinoCommand.result.cancel;
                    }
                    bFound = true;
                    RhUtil.RhinoApp().ActiveDoc().UnselectAll();
                    HighlightChoice(choice1);
                }

                // Grip locations are stored before point-object locations, so with two picks
                // linePoints[0] and linePoints[1] are the two ends of the reference line built
                // below.
                int gripCount = choice1.m_grips.Length;
                int objectCount = choice1.m_objects.Length;
                On3dPoint[] linePoints = new On3dPoint[gripCount + objectCount];
                int iPoint = 0;
                for (int r = 0; r < gripCount; r++)
                {
                    linePoints[iPoint] = choice1.m_grips[r].m_base_point;
                    iPoint++;
                }
                for (int r = 0; r < objectCount; r++)
                {
                    MRhinoObjRef pointRef = new MRhinoObjRef(choice1.m_objects[r]);
                    if (pointRef == null)
                    {
                        UnHighlightObj(choice1);
                        throw new InvalidOperationException("Could not properly resolve point location.  Please check inputs.");
                    }
                    linePoints[iPoint] = new On3dPoint(pointRef.Point().point);
                    iPoint++;
                }

                // bPop turns on the AutoSelect option in PickObj. It is set only when both picks
                // are grips of one owner, have different grip indices and are not both accepted by
                // CheckGrip. The surface branch clears it again if no index range is found.
                bool bPop = false;
                // Rows hold the first and second grip, columns hold the u and v CV index. The
                // curve branch fills only column 0, so v stays 0 and the v step in PickObj is
                // zero.
                int[,] indexList = new int[2, 2];
                if (choice1.m_grips.Length == 2 && choice1.m_grip_owners.Length == 1)
                {
                    bPop = true;
                    if (choice1.m_grips[0].m_grip_index == choice1.m_grips[1].m_grip_index)
                        bPop = false;
                    else if (GripIndexHelper.CheckGrip(choice1.m_grips[0]) && GripIndexHelper.CheckGrip(choice1.m_grips[1]))
                        bPop = false;

                    if (choice1.m_grips[0].m_grip_owner.NurbsCurve() != null)
                    {
                        // Both grips write into one array, and entries 0 and 1 are read as the
                        // first and second grip's curve CV index.
                        Arrayint cvIndices = new Arrayint();
                        choice1.m_grips[0].GetCurveCVIndices(ref cvIndices);
                        choice1.m_grips[1].GetCurveCVIndices(ref cvIndices);
                        indexList[0, 0] = cvIndices[0];
                        indexList[1, 0] = cvIndices[1];
                    }
                    if (choice1.m_grips[0].m_grip_owner.NurbsSurface() != null)
                    {
                        int[,] firstIndex = GripIndexHelper.GetNearIndex(choice1.m_grips[0]);
                        int[,] secondIndex = GripIndexHelper.GetNearIndex(choice1.m_grips[1]);
                        if (!GripIndexHelper.GetIndexRange(firstIndex, secondIndex, ref indexList))
                            bPop = false;
                    }
                }

                MRhinoXformObjectList choiceP1 = new MRhinoXformObjectList();
                // Placeholder only; the real line is built from the two reference points once
                // PickObj succeeds.
                OnLine ln = new OnLine();
                if (!PickObj(pritatiaPlugInData, bPop, indexList, choice1, ref choiceP1))
                {
                    UnHighlightObj(choice1);
                    return IRhinoCommand.result.cancel;
                }

                ln = new OnLine(linePoints[0], linePoints[1]);
                On3dVector onVector;
                OnPlane cPlane;
                bool flip;
                // flip comes back true for closest-point mode; otherwise onVector and cPlane
                // describe the projection direction and target plane.
                IRhinoCommand.result projectionResult = GetSecondPoint(context, ln, choiceP1, out onVector, out cPlane, out flip);
                // A failure result means the projection could not be resolved. The exception is
                // reported by the catch block below.
                if (projectionResult == IRhinoCommand.result.failure)
                {
                    UnHighlightObj(choice1);
                    throw new InvalidOperationException("Could not properly resolve projection.\nThe projected intersection was outside of modeling tolerances.");
                }
                // Any other non-success result, such as a cancel, clears the selection and ends
                // the command without changes.
                if (projectionResult != IRhinoCommand.result.success)
                {
                    UnHighlightObj(choice1);
                    context.m_doc.UnselectAll();
                    context.m_doc.Redraw();
                    return IRhinoCommand.result.failure;
                }

                // Removes the highlight from the reference picks and leaves them selected before
                // the moves are built.
                UnHighlightObj(choice1);
                int iCounter = 0;
                OnXform xform = new OnXform();
                List<System.Guid> uuid = new List<System.Guid>();
                // Indexed in step with choiceP1.m_grips. Each list holds one translation per CV
                // index for that grip, in the order the index helpers return them.
                List<OnXform>[] ptToChange = new List<OnXform>[choiceP1.m_grips.Length];
                // Keyed by object id; Dictionary.Add throws if the same id appears twice.
                Dictionary<System.Guid, OnXform> objXform = new Dictionary<Guid, OnXform>();
                // Builds translations for plain point objects; they are applied later with
                // TransformObject.
                for (int r = 0; r < choiceP1.m_objects.Length; r++)
                {
                    MRhinoObjRef ch = new MRhinoObjRef(choiceP1.m_objects[r]);
                    if (ch != null)
                    {
                        On3dPoint cpoint = new On3dPoint(ch.Point().point);
                        xform = SetXformPoints(cpoint, onVector, ln, cPlane, flip, ref iCounter);
                        objXform.Add(ch.ObjectUuid(), xform);
                    }
                }
                // For each picked grip, works out the CVs it stands for on its owning surface or
                // curve and a translation for each. The grip's owner id is recorded once in uuid
                // so that owner can be rebuilt later.
                for (int r = 0; r < choiceP1.m_grips.Length; r++)
                {
                    if (choiceP1.m_grips[r].m_grip_owner.NurbsSurface() != null)
                    {
                        int[,] cv = GripIndexHelper.GetNearIndex(choiceP1.m_grips[r]);
                        ptToChange[r] = new List<OnXform>();
                        // GetNearIndex returns rows of (u, v) pairs, so Length / 2 is the row
                        // count. For example, 3 rows give Length 6 and 3 passes.
                        for (int v = 0; v < cv.Length / 2; v++)
                        {
                            MRhinoObjRef choice = new MRhinoObjRef(choiceP1.m_grips[r].m_grip_owner.m_owner_object);
                            MRhinoObject o = context.m_doc.LookupObject(choice.m_uuid);
                            if (!uuid.Contains(choice.m_uuid))
                                uuid.Add(choice.m_uuid);
                            // The start point is the CV's base location in the owner's grip table.
                            On3dPoint gripLoc = o.m_grips.NurbsSurfaceGrip(cv[v, 0], cv[v, 1]).GripBasePoint();
                            xform = SetXformPoints(gripLoc, onVector, ln, cPlane, flip, ref iCounter);
                            ptToChange[r].Add(xform);
                        }
                    }
                    else if (choiceP1.m_grips[r].m_grip_owner.NurbsCurve() != null)
                    {
                        Arrayint arr = new Arrayint();
                        choiceP1.m_grips[r].GetCurveCVIndices(ref arr);
                        ptToChange[r] = new List<OnXform>();
                        for (int v = 0; v < arr.Count(); v++)
                        {
                            MRhinoObjRef choice = new MRhinoObjRef(choiceP1.m_grips[r].m_grip_owner.m_owner_object);
                            MRhinoObject o = context.m_doc.LookupObject(choice.m_uuid);
                            if (!uuid.Contains(choice.m_uuid))
                                uuid.Add(choice.m_uuid);
                            On3dPoint gripLoc = o.m_grips.NurbsCurveGrip(arr[v]).GripBasePoint();
                            xform = SetXformPoints(gripLoc, onVector, ln, cPlane, flip, ref iCounter);
                            ptToChange[r].Add(xform);
                        }
                    }
                }

                if (iCounter != 0)
                {
                    string sString = "One or more intersections could not be found, please check geometry.";
                    string secondString = "\nIf a projected intersection is desired, try changing ReferenceGeometry to ConstructionLine instead of Line.";
                    UnHighlightObj(choice1);
                    throw new InvalidOperationException(sString + secondString);
                }

                // Point objects are moved first and then selected, so they stay selected after the
                // command.
                foreach (var objectXform in objXform)
                {
                    MRhinoObjRef choice = new MRhinoObjRef(objectXform.Key);
                    context.m_doc.TransformObject(ref choice, objectXform.Value);
                    choice.Object().Select(true);
                }

                // Recomputes the same CV indices as the first pass, so ptToChange[r][v] matches
                // the CV at position v. Branches match the first pass, so lists left null for
                // other grip owners are never read.
                for (int r = 0; r < choiceP1.m_grips.Length; r++)
                {
                    if (choiceP1.m_grips[r].m_grip_owner.NurbsSurface() != null)
                    {
                        MRhinoObjRef choice = new MRhinoObjRef(choiceP1.m_grips[r].m_grip_owner.m_owner_object);
                        MRhinoObject cptToChange = context.m_doc.LookupObject(choice.m_uuid);
                        int[,] cv = GripIndexHelper.GetNearIndex(choiceP1.m_grips[r]);
                        for (int v = 0; v < cv.Length / 2; v++)
                        {
                            // Skips translations that are identity within EffZero, which means
                            // points already on the line are not moved.
                            if (ptToChange[r][v] != null)
                                if (!ptToChange[r][v].IsIdentity(FenleLio.Math.Utility.EffZero))
                                    cptToChange.m_grips.NurbsSurfaceGrip(cv[v, 0], cv[v, 1]).MoveGrip(ptToChange[r][v]);
                        }
                    }
                    else if (choiceP1.m_grips[r].m_grip_owner.NurbsCurve() != null)
                    {
                        MRhinoObjRef choice = new MRhinoObjRef(choiceP1.m_grips[r].m_grip_owner.m_owner_object);
                        MRhinoObject cptToChange = context.m_doc.LookupObject(choice.m_uuid);
                        Arrayint cv = new Arrayint();
                        choiceP1.m_grips[r].GetCurveCVIndices(ref cv);
                        for (int v = 0; v < cv.Count(); v++)
                        {
                            if (ptToChange[r][v] != null)
                                if (!ptToChange[r][v].IsIdentity(FenleLio.Math.Utility.EffZero))
                                    cptToChange.m_grips.NurbsCurveGrip(cv[v]).MoveGrip(ptToChange[r][v]);
                        }
                    }
                }

                // Keeps a copy of the general settings so the crease-split setting can be put back
                // after the objects are replaced. The setting is turned off only if it is
                // currently on.
                MRhinoAppGeneralSettings generalSettingsOrig = new MRhinoAppGeneralSettings(RhUtil.RhinoApp().AppSettings().GeneralSettings());
                if (generalSettingsOrig.m_bSplitCreasedSurfaces)
                {
                    MRhinoAppGeneralSettings generalSettings = new MRhinoAppGeneralSettings(generalSettingsOrig);
                    generalSettings.m_bSplitCreasedSurfaces = false;
                    RhUtil.RhinoApp().AppSettings().SetGeneralSettings(generalSettings);
                }

                // For each owner whose grips moved, NewObject builds geometry from the moved grips
                // and ReplaceObject puts it into the document in place of the old object.
                for (int r = 0; r < uuid.Count; r++)
                {
                    MRhinoObject ch = context.m_doc.LookupObject(uuid[r]);
                    MRhinoObjRef chr = new MRhinoObjRef(ch);
                    if (ch != null && ch.m_grips != null)
                    {
                        MRhinoObject newObject = ch.m_grips.NewObject();
                        if (newObject != null)
                            context.m_doc.ReplaceObject(chr, newObject);
                    }
                }

                // Restores the original settings only when the loop above changed them.
                if (RhUtil.RhinoApp().AppSettings().GeneralSettings().m_bSplitCreasedSurfaces != generalSettingsOrig.m_bSplitCreasedSurfaces)
                    RhUtil.RhinoApp().AppSettings().SetGeneralSettings(generalSettingsOrig);
                context.m_doc.Redraw();
                return IRhinoCommand.result.success;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "\n\nContact MisaDex technical support if this error persists.", "Orca Points Straighten Command Failure");
                context.m_doc.UnselectAll();
                context.m_doc.Redraw();
                return IRhinoCommand.result.failure;
            }
        }

        /// <summary>
        /// Highlights the picks without selecting them, so they stay visible while later prompts
        /// run with preselection off.
        /// </summary>
        private void HighlightChoice(MRhinoXformObjectList choice1)
        {
            foreach (MRhinoObject o in choice1.m_objects)
            {
                o.Select(false);
                o.Highlight(true);
            }
            foreach (MRhinoGripObject g in choice1.m_grips)
            {
                g.Select(false);
                g.Highlight(true);
            }
            RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();
        }

        /// <summary>
        /// Undoes HighlightChoice and leaves every pick selected.
        /// </summary>
        private void UnHighlightObj(MRhinoXformObjectList choice1)
        {
            foreach (MRhinoObject o in choice1.m_objects)
            {
                o.Highlight(false);
                o.Select(true);
            }
            foreach (MRhinoGripObject g in choice1.m_grips)
            {
                g.Highlight(false);
                g.Select(true);
            }
            RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();
        }

        /// <summary>
        /// Prompts for exactly two point objects or grips. The EnableControlPoints option runs
        /// EnableGrips and then asks again. Returns false for anything other than an object result,
        /// which includes Enter because AcceptNothing is set.
        /// </summary>
        private bool Clear(PritatiaPlugInData orcaPlugInData, ref MRhinoXformObjectList choice1)
        {
            RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().UnselectAll();
            MRhinoGetObject go = new MRhinoGetObject();

            go.AcceptNothing();
            go.EnablePreSelect(false);
            go.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.grip_object);
            int optionIndex = 0;
            IRhinoGet.result res;
            while (true)
            {
                go.SetCommandPrompt("Select two points for reference line");
                go.ClearCommandOptions();
                optionIndex = go.AddCommandOption(new MRhinoCommandOptionName("EnableControlPoints"));
                res = go.GetObjects(2, 2);
                if (res == IRhinoGet.result.option)
                {
                    IRhinoCommandOption o = go.Option();
                    if (o != null && o.m_option_index == optionIndex)
                        EnableGrips(orcaPlugInData);
                    continue;
                }
                break;
            }
            if (res != IRhinoGet.result.@object)
                return false;

            // AddObjects sorts the picks into m_objects and m_grips and records grip owners in
            // m_grip_owners; the picks are then highlighted.
            choice1.AddObjects(go, true);

            MRhinoObject[] oa = choice1.m_objects;
            for (int i = 0; i < oa.Length; i++)
                oa[i].Highlight(true);
            MRhinoGripObject[] go2 = choice1.m_grips;
            for (int i = 0; i < go2.Length; i++)
                ((MRhinoObject)(go2[i])).Highlight(true);
            RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();

            return true;
        }

        /// <summary>
        /// Collects the points to be moved into choiceP1. It returns true only when a GetObjects
        /// call reports preselected objects. A normal pick or Enter turns preselection on, so the
        /// next pass picks up whatever is selected by then, including grips chosen by AutoSelect. A
        /// cancel returns false.
        /// </summary>
        private bool PickObj(
            PritatiaPlugInData orcaPlugInData,
            bool bPop,
            int[,] indexList,
            MRhinoXformObjectList choice1,
            ref MRhinoXformObjectList choiceP1)
        {
            RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().UnselectAll();
            int autoSelectIndex = 0;
            MRhinoGetObject get = new MRhinoGetObject();

            get.AcceptNothing(true);
            get.EnablePreSelect(false);
            get.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.point_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.grip_object);
            get.SetCommandPrompt("Select points to be straightened to the line");

            while (true)
            {
                get.ClearCommandOptions();
                int optionIndex = get.AddCommandOption(new MRhinoCommandOptionName("EnableControlPoints"));
                if (bPop)
                    autoSelectIndex = get.AddCommandOption(new MRhinoCommandOptionName("AutoSelect"));

                IRhinoGet.result res = get.GetObjects(1, 0);
                if (res == IRhinoGet.result.option)
                {
                    IRhinoCommandOption commandOption = get.Option();
                    if (commandOption == null)
                        continue;
                    int selectedIndex = commandOption.m_option_index;
                    if (selectedIndex == optionIndex)
                    {
                        EnableGrips(orcaPlugInData);
                    }
                    else if (bPop && selectedIndex == autoSelectIndex)
                    {
                        // Steps through the CVs between the two reference grips with integer
                        // division, leaving out both ends. For example, (2,0) to (6,2) gives steps
                        // 4 and 2 and returnValue 4, so j = 1..3 selects (3,0), (4,1) and (5,1).
                        int stepU = indexList[1, 0] - indexList[0, 0];
                        int stepV = indexList[1, 1] - indexList[0, 1];
                        int returnValue = Math.Max(Math.Abs(stepU), Math.Abs(stepV));

                        // Uses the single grip owner; bPop is only set when m_grip_owners has one
                        // entry.
                        MRhinoObjRef refObj = new MRhinoObjRef(choice1.m_grip_owners[0].ModelObjectId());
                        MRhinoObject owner = RhUtil.RhinoApp().ActiveDoc().LookupObject(refObj.m_uuid);

                        if (refObj.Curve() != null)
                        {
                            for (int j = 1; j < returnValue; j++)
                            {
                                int location = indexList[0, 0] + j * stepU / returnValue;
                                ((MRhinoObject)owner.m_grips.NurbsCurveGrip(location)).Select();
                            }
                        }
                        else if (refObj.Surface() != null)
                        {
                            for (int j = 1; j < returnValue; j++)
                            {
                                int locationX = indexList[0, 0] + j * stepU / returnValue;
                                int locationY = indexList[0, 1] + j * stepV / returnValue;
                                ((MRhinoObject)owner.m_grips.NurbsSurfaceGrip(locationX, locationY)).Select();
                            }
                        }
                        RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().Redraw();
                        // Clearing bPop removes the AutoSelect option from later prompts, so it
                        // can be used once.
                        bPop = false;
                    }
                }
                else if (res == IRhinoGet.result.@object)
                {
                    if (get.ObjectsWerePreSelected())
                    {
                        choiceP1.AddObjects(get, true);
                        return true;
                    }
                    get.EnablePreSelect(true);
                }
                else if (res == IRhinoGet.result.nothing)
                {
                    get.EnablePreSelect(true);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Prompts for curves or surfaces and turns on control-point display for them. The
        /// DisableAllGrips option turns grips off on every object in the document and then asks
        /// again. Returns false on cancel, Enter, or when native grip enabling fails. Neither
        /// caller looks at the result.
        /// </summary>
        private bool EnableGrips(PritatiaPlugInData orcaPlugInData)
        {
            MRhinoGetObject get = new MRhinoGetObject();

            get.SetCommandPrompt("Select surfaces for MisaDex control point display.");
            get.SetGeometryFilter(IRhinoGetObject.GEOMETRY_TYPE_FILTER.curve_object | IRhinoGetObject.GEOMETRY_TYPE_FILTER.surface_object);
            get.AcceptNothing();

            while (true)
            {
                get.ClearCommandOptions();
                int optionIndexSd = get.AddCommandOption(new MRhinoCommandOptionName("DisableAllGrips"));
                IRhinoGet.result res = get.GetObjects(1, 0);
                if (res == IRhinoGet.result.option)
                {
                    IRhinoCommandOption commandOption = get.Option();
                    if (commandOption != null && commandOption.m_option_index == optionIndexSd)
                    {
                        MRhinoObjectIterator mrhinoObjectIterator = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.all_objects);
                        MRhinoObject theObj = mrhinoObjectIterator.First();
                        while (theObj != null)
                        {
                            theObj.EnableGrips(false);
                            theObj = mrhinoObjectIterator.Next();
                        }
                        RhUtil.RhinoApp().ActiveDoc().Redraw();
                    }
                    continue;
                }
                if (res != IRhinoGet.result.@object)
                    return false;

                for (int j = 0; j < get.ObjectCount(); j++)
                {
                    MRhinoObjRef refObj = get.Object(j);
                    MRhinoObject theMRObject = RhUtil.RhinoApp().ActiveDoc().LookupObject(refObj.m_uuid);
                    // Objects that already show grips are skipped.
                    if (theMRObject.GripsOn() != 0)
                        continue;
                    // Grips go on through the native call with the plug-in's edit callback. A zero
                    // result stops the loop, so objects handled earlier keep their grips.
                    if (NativeGrips.EnableGrips(((OnObject)theMRObject).InternalPointer, orcaPlugInData.BrepEditCallback) == 0)
                    {
                        RhUtil.RhinoApp().Print("Cannot turn on points for polysurfaces.\n");
                        return false;
                    }
                }
                RhUtil.RhinoApp().ActiveDoc().UnselectAll();
                RhUtil.RhinoApp().ActiveDoc().Redraw();
                return true;
            }
        }

        /// <summary>
        /// Returns a translation that moves basePoint onto the target. In closest-point mode (flip)
        /// the target is the nearest point on ln. Otherwise it is where the line from basePoint
        /// along vector meets cPlane. When no point is found, the method increments iCounter and
        /// throws.
        /// </summary>
        private OnXform SetXformPoints(
            On3dPoint basePoint,
            On3dVector vector,
            OnLine ln,
            OnPlane cPlane,
            bool flip,
            ref int iCounter)
        {
            On3dVector dir = new On3dVector();
            string sString = "One or more intersections could not be found, please check geometry.";
            if (flip == true)
            {
                double rt2 = 0.0;
                if (!ln.ClosestPointTo(basePoint, ref rt2))
                {
                    iCounter++;
                    throw new InvalidOperationException(sString);
                }
                dir = new On3dVector(ln.PointAt(rt2) - basePoint);
            }
            else
            {
                double rt = 0.0;
                // The line's direction is vector, so PointAt(rt) is basePoint + rt·vector. For
                // example, base (0,0,5), vector (0,0,-1) and plane z = 0 give rt = 5 and a move of
                // (0,0,-5).
                OnLine l = new OnLine(basePoint, basePoint + vector);
                if (!RMA.OpenNURBS.OnUtil.ON_Intersect(l, cPlane, ref rt))
                {
                    iCounter++;
                    throw new InvalidOperationException(sString);
                }
                dir = new On3dVector(l.PointAt(rt) - basePoint);
            }
            OnXform x = new OnXform();
            x.Translation(dir);
            return x;
        }

        /// <summary>
        /// Asks for the projection setup in two steps: a base point, then a second point through
        /// GetProjectionPoint. A number result at either prompt chooses closest-point mode. A
        /// cancel or other result is passed on as the command result.
        /// </summary>
        private IRhinoCommand.result GetSecondPoint(IRhinoCommandContext context, OnLine ln, MRhinoXformObjectList choiceHighlight, out On3dVector onVector, out OnPlane cPlane, out bool flip)
        {
            onVector = new On3dVector();
            cPlane = new OnPlane();
            flip = false;

            MRhinoGetPoint getPoint = new MRhinoGetPoint();
            getPoint.SetCommandPrompt("Select base point for projection line");
            getPoint.SetDefaultPoint(new On3dPoint());
            getPoint.SetDefaultInteger(0);
            getPoint.SetCommandPromptDefault("Closest intersection");
            getPoint.ConstrainToConstructionPlane(false);

            IRhinoGet.result result = getPoint.GetPoint();
            if (result == IRhinoGet.result.number)
            {
                flip = true;
                return IRhinoCommand.result.success;
            }
            if (result != IRhinoGet.result.point)
                return getPoint.CommandResult();

            On3dPoint onPoint = getPoint.Point();
            GetProjectionPoint va = new GetProjectionPoint(context);
            va.SetCommandPrompt("Select second point for projection line");
            va.SetDefaultInteger(0);
            va.SetCommandPromptDefault("Closest intersection");
            va.ConstrainToConstructionPlane(false);
            va.SetBasePoint(onPoint);
            va.SetReferenceLine(ln, choiceHighlight);
            // Draws the dynamic projection preview in yellow while the second point is being
            // chosen.
            va.SetDynamicDrawColor((uint)OnColor.FromColor(System.Drawing.Color.Yellow));
            va.SetStartPoint(onPoint);

            result = va.GetPoint();
            if (result == IRhinoGet.result.number)
            {
                flip = true;
                return IRhinoCommand.result.success;
            }
            if (result != IRhinoGet.result.point)
                return va.CommandResult();

            // If the projection does not resolve, the method returns success with the default
            // outputs set at the top.
            if (!va.ResolveProjection(va.View().ActiveViewport(), va.Point()))
                return IRhinoCommand.result.success;
            // Returns failure when no projection is present; RunCommand turns this into an
            // exception.
            if (!va.HasProjection())
                return IRhinoCommand.result.failure;

            // The projection line's from-to span becomes the move direction, and the projection
            // plane becomes the target plane that SetXformPoints intersects.
            IOnLine frame = va.ProjectionLine();
            context.m_doc.Redraw();
            On3dPoint from = new On3dPoint(frame.from);
            On3dPoint to = new On3dPoint(frame.to);
            onVector = new On3dVector(to - from);
            cPlane = new OnPlane(va.ProjectionPlane());
            return IRhinoCommand.result.success;
        }

    }
}

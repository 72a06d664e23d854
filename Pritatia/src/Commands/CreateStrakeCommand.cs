/*
 * Runs an interactive Rhino command that builds a lifting strake on a hull surface and either adds
 * it as new geometry or joins it into the hull. A check through PritatiaMath must pass first, then
 * the user picks one surface. A CustomGetSurfaceCurve prompt on that face picks where the strake
 * runs, and a CustomGetLiftingStrake prompt sets its end points, tapers, width and angles. The
 * resulting strake, corner and offset curves are all oriented the same way along the ship, lofted
 * into side, corner and end surfaces, and joined. Any exception ends the command with Failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Geometry;
using Rhino.UI;
using Pritatia.Utilities;
using THG = FenleLio.Geometry;
using Pritatia.Geometry;
using Rhino.DocObjects;
using Pritatia.PlugIn;

namespace Pritatia.Commands
{
    /// <summary>
    /// Command whose single instance Rhino registers under the name returned by EnglishName.
    /// </summary>
    public class CreateStrakeCommand : Command
    {
        /// <summary>
        /// Set by the constructor and read through Instance.
        /// </summary>
        static CreateStrakeCommand g_cmd;

        public CreateStrakeCommand()
        {
            // Rhino only creates one instance of each command class defined in a
            // plug-in, so it is safe to store a reference in a static property.
            g_cmd = this;

        }
      
        ///<summary>The only instance of this command.</summary>
        public static CreateStrakeCommand Instance
        {
            get { return g_cmd; }
        }
  
        ///<returns>The command name as it appears on the Rhino command line.</returns>
        public override string EnglishName
        {
            get { return "OrcaCreateStrake"; }
        }

        /// <summary>
        /// Takes no input when not run interactively, and returns Cancel whenever the user cancels
        /// a prompt.
        /// </summary>
        protected override Result RunCommand(Rhino.RhinoDoc doc, RunMode mode)
        {
            try {
                // StateVal is built from a random index seeded by the time of day of this date
                // value, plus fixed offsets, and reduced modulo 10000, so it lies in 0..9999.
                var DateVal = DateTime.Now;
                DateVal = DateVal.Date;
                var TimeVal = DateVal.TimeOfDay;
                var RandomIndex = new Random((int)TimeVal.TotalMilliseconds).Next(1, 500);
                // Multiplication and modulo bind before the addition, so RandomIndex 1..499 gives
                // a product remainder of 0..332 and AccessVal of 555..887.
                long AccessVal = 555L + RandomIndex * 223L % 333L;
                long StateVal = 0;
                StateVal = 0L + AccessVal + 198024L;
                StateVal = StateVal + 308580L + 41213745L;
                StateVal %= 10000L;
                string message = null;
                // Both PritatiaMath calls can fill message by reference, and that text is shown in
                // the dialog if the check fails.
                long maxValue = PritatiaMath.Max(ref message, false, false);
                // Passes only when maxValue is StateVal+1, +2 or +3 and the Abs call returns
                // StateVal exactly; otherwise the dialog is shown and the command fails.
                if (maxValue <= StateVal || maxValue > StateVal + 3 || PritatiaMath.Abs(1L, "Hull Form Modeling", ref message) != StateVal)
                {
                    Dialogs.ShowMessage(message + "\n\nPlease contact your MisaDex vendor if you wish to purchase additional modules.",
                        "MisaDex command not authorized", ShowMessageButton.OK, ShowMessageIcon.Exclamation);
                    return Rhino.Commands.Result.Failure;
                }

                if (mode != RunMode.Interactive)
                {
                    RhinoApp.WriteLine("Scriptable version of this command not yet implemented");
                    return Rhino.Commands.Result.Nothing;
                }

                // First step: one surface object, picked directly and not by reference.
                GetObject go = new GetObject();
                go.SetCommandPrompt("Select the surface for creating the strake.");
                go.GeometryFilter = ObjectType.Surface;
                go.ReferenceObjectSelect = false;

                if (go.Get() != GetResult.Object)
                    return Rhino.Commands.Result.Cancel;
                if (go.ObjectCount != 1)
                    return Rhino.Commands.Result.Cancel;

                Rhino.DocObjects.ObjRef objRef = go.Object(0);
                // The later getters, pullback, trims and closest-point queries all need a single
                // BrepFace, so a selection with no face stops here.
                if (objRef.Face() == null)
                    return Rhino.Commands.Result.Failure;

                CustomGetSurfaceCurve cgsSurf = new CustomGetSurfaceCurve(objRef.Face());
                cgsSurf.SetCommandPrompt("Select strake location");
                cgsSurf.AcceptNothing(true);
                cgsSurf.CurveType = CustomGetSurfaceCurve.SurfaceCurveType.Isoparameter;
                // The three curve types the CurveType list offers; the list order is what the
                // option's selected index refers to.
                List<CustomGetSurfaceCurve.SurfaceCurveType> surfaceCurveType = new List<CustomGetSurfaceCurve.SurfaceCurveType>();
                surfaceCurveType.Add(CustomGetSurfaceCurve.SurfaceCurveType.Isoparameter);
                surfaceCurveType.Add(CustomGetSurfaceCurve.SurfaceCurveType.Section);
                surfaceCurveType.Add(CustomGetSurfaceCurve.SurfaceCurveType.Select);

                // Section types offered once the curve type is Section.
                List<SectionType> ltSectionType = new List<SectionType>();
                ltSectionType.Add(SectionType.Forward);
                ltSectionType.Add(SectionType.Aft);
                ltSectionType.Add(SectionType.Midship);

                // True shows "u", and the handler maps true to IsoDirection 0 and false to 1.
                OptionToggle isoDirection = new OptionToggle(true, "v", "u");
                int sectionCurveValue = cgsSurf.AddOptionEnumSelectionList<CustomGetSurfaceCurve.SurfaceCurveType>("CurveType", surfaceCurveType, 0);
                int directValue = cgsSurf.AddOptionToggle("Direction", ref isoDirection);
                // Index of the SectionType option; -1 means that option is not on the command
                // line, so no returned option index can match it.
                int nTolClass = -1;

                // Repeats until a point is picked, or Enter is pressed in Select mode once a curve
                // has been chosen.
                for ( ; ; )
                {
                    GetResult res = cgsSurf.Get();
                    if (res == GetResult.Point)
                        break;
                    // In Select mode Enter accepts the curve already stored in StrakeCurve instead
                    // of cancelling.
                    if (res == GetResult.Nothing
                        && cgsSurf.CurveType == CustomGetSurfaceCurve.SurfaceCurveType.Select
                        && cgsSurf.StrakeCurve != null)
                        break;
                    // Enter in any other state counts as cancelling the command.
                    if (res == GetResult.Nothing || res == GetResult.Cancel || res == GetResult.ExitRhino)
                        return Rhino.Commands.Result.Cancel;
                    if (res != GetResult.Option)
                        continue;

                    if (cgsSurf.OptionIndex() == sectionCurveValue)
                    {
                        CustomGetSurfaceCurve.SurfaceCurveType ctype = cgsSurf.GetSelectedEnumValueFromSelectionList<CustomGetSurfaceCurve.SurfaceCurveType>(surfaceCurveType);
                        cgsSurf.CurveType = ctype;
                        // Clearing the options renumbers them, so every index variable is
                        // reassigned in the branches below.
                        cgsSurf.ClearCommandOptions();
                        // Re-adds the list with the current choice preselected so the command line
                        // shows the new curve type.
                        sectionCurveValue = cgsSurf.AddOptionEnumSelectionList<CustomGetSurfaceCurve.SurfaceCurveType>
                             ("CurveType", surfaceCurveType, surfaceCurveType.IndexOf(ctype));

                        if (ctype == CustomGetSurfaceCurve.SurfaceCurveType.Isoparameter)
                        {
                            cgsSurf.SetCommandPrompt("Select strake isoparameter location");
                            directValue = cgsSurf.AddOptionToggle("Direction", ref isoDirection);
                            nTolClass = -1;
                        }
                        else if (ctype == CustomGetSurfaceCurve.SurfaceCurveType.Section)
                        {
                            cgsSurf.SetCommandPrompt("Select section location for strake");
                            nTolClass = cgsSurf.AddOptionEnumSelectionList<SectionType>
                                ("SectionType", ltSectionType, ltSectionType.IndexOf(cgsSurf.SectionType));
                            // Direction is not re-added for sections, so its stale index is
                            // cleared to keep it from matching.
                            directValue = -1;
                        }
                        else if (ctype == CustomGetSurfaceCurve.SurfaceCurveType.Select)
                        {
                            // Select mode asks for an existing curve right away instead of waiting
                            // for a point on the surface.
                            GetObject goCurve = new GetObject();
                            goCurve.GeometryFilter = ObjectType.Curve;
                            goCurve.SetCommandPrompt("Select curve on surface to use for strake definition.");

                            GetResult resCurve;
                            // Keeps prompting until a curve is picked or the prompt is cancelled.
                            for ( ; ; )
                            {
                                resCurve = goCurve.Get();
                                if (resCurve == GetResult.Object || goCurve.Result() == GetResult.Cancel)
                                    break;
                            }

                            // A cancel or a multi-curve pick keeps the previous curve type state
                            // and returns to the surface prompt.
                            if (goCurve.Result() != GetResult.Object)
                                continue;
                            if (goCurve.ObjectCount != 1)
                                continue;

                            Curve crv = goCurve.Object(0).Curve();
                            // Projects the picked curve into the face's parameter space; a curve
                            // that cannot be pulled back is ignored.
                            Curve curvePull = objRef.Face().Pullback(crv, doc.ModelAbsoluteTolerance);
                            if (curvePull == null)
                                continue;
                            // Maps the 2D curve back to 3D, giving a curve that lies on the face
                            // within model tolerance.
                            Curve pushedCurve = objRef.Face().Pushup(curvePull, doc.ModelAbsoluteTolerance);
                            if (pushedCurve == null)
                                continue;
                            // Stored so that Enter can end the location loop in Select mode.
                            cgsSurf.StrakeCurve = pushedCurve;
                        }
                        continue;
                    }
                    if (cgsSurf.OptionIndex() == directValue)
                    {
                        // Only used for isoparameter curves; e.g. a toggle left at "u" gives
                        // IsoDirection 0.
                        cgsSurf.IsoDirection = isoDirection.CurrentValue ? 0 : 1;
                        continue;
                    }
                    // Handled only when the SectionType option is on the command line, since
                    // nTolClass is -1 otherwise.
                    if (cgsSurf.OptionIndex() == nTolClass)
                    {
                        SectionType stype = cgsSurf.GetSelectedEnumValueFromSelectionList<SectionType>(ltSectionType);
                        cgsSurf.SectionType = stype;
                    }
                }

                // The location getter's StrakeCurve is the base curve the lifting-strake getter
                // works from.
                CustomGetLiftingStrake cgf = new CustomGetLiftingStrake(objRef.Face(), cgsSurf.StrakeCurve);
                cgf.AcceptNothing(true);
                cgf.SetCommandPrompt("Choose lifting strake option or <Enter> when finished.");

                // Width has a lower limit of 0 and no upper limit; taper locations are fractions
                // from 0 to 1 and angles are limited to ±45 degrees.
                OptionDouble optWidth = new OptionDouble(cgf.Width, true, 0.0);
                OptionDouble optAftTaperLoc = new OptionDouble(cgf.AftTaperLoc, 0.0, 1.0);
                OptionDouble optFwdTaperLoc = new OptionDouble(cgf.FwdTaperLoc, 0.0, 1.0);
                OptionDouble optBottomAngle = new OptionDouble(cgf.BottomAngle, -45.0, 45.0);
                OptionDouble optSideAngle = new OptionDouble(cgf.SideAngle, -45.0, 45.0);
                // Its index is not kept because the toggle's value is read only after the loop
                // ends, to decide whether to join to the hull.
                OptionToggle optJoinToHull = new OptionToggle(false, "No", "Yes");
                // Starts at "Outboard", but cgf.IsOutside is set only when the user changes this
                // option.
                OptionToggle optHullSide = new OptionToggle(true, "Inboard", "Outboard");

                // Indices are -1 until the options are added, so nothing can match before then.
                int optSetAftPoint = -1;
                int optSetFwdPoint = -1;
                int optSetAftTaperLoc = -1;
                int optSetFwdTaperLoc = -1;
                int optSetWidth = -1;
                int optSetBottomAngle = -1;
                int optSetSideAngle = -1;
                int optSetHullSide = -1;
                // The option list is rebuilt only after a point pick ends AftPoint or FwdPoint
                // mode, since those modes clear the options.
                bool addOptions = true;

                while (true)
                {
                    // Edited option objects keep their values across rebuilds because they are
                    // passed by reference.
                    if (addOptions)
                    {
                        optSetAftPoint = cgf.AddOption("AftPoint");
                        optSetFwdPoint = cgf.AddOption("FwdPoint");
                        optSetAftTaperLoc = cgf.AddOptionDouble("AftTaper", ref optAftTaperLoc, "Enter strake aft taper location (0 to 1)");
                        optSetFwdTaperLoc = cgf.AddOptionDouble("FwdTaper", ref optFwdTaperLoc, "Enter strake forward taper location (0 to 1)");
                        optSetWidth = cgf.AddOptionDouble("Width", ref optWidth, "Enter width of strake");
                        optSetBottomAngle = cgf.AddOptionDouble("BottomAngle", ref optBottomAngle, "Enter angle from horizontal. Positive rotates strake corner downward.");
                        optSetSideAngle = cgf.AddOptionDouble("SideAngle", ref optSideAngle, "Enter angle from vertical. Positive rotates strake top outward");
                        cgf.AddOptionToggle("JoinToHull", ref optJoinToHull);
                        optSetHullSide = cgf.AddOptionToggle("HullSide", ref optHullSide);
                        addOptions = false;
                    }

                    GetResult res1 = cgf.Get();
                    // Enter finishes editing, and the geometry is built from whatever curves cgf
                    // holds.
                    if (res1 == GetResult.Nothing)
                        break;
                    if (res1 == GetResult.Cancel || res1 == GetResult.ExitRhino)
                        return Rhino.Commands.Result.Cancel;

                    if (res1 == GetResult.Option)
                    {
                        if (cgf.OptionIndex() == optSetAftPoint)
                        {
                            cgf.Mode = CustomGetLiftingStrake.SelectMode.StartPt;
                            // Clearing the options leaves the prompt waiting only for the point.
                            cgf.ClearCommandOptions();
                            cgf.SetCommandPrompt("Choose strake aft location.");
                            continue;
                        }
                        if (cgf.OptionIndex() == optSetFwdPoint)
                        {
                            cgf.Mode = CustomGetLiftingStrake.SelectMode.EndPt;
                            cgf.ClearCommandOptions();
                            cgf.SetCommandPrompt("Choose strake forward location.");
                            continue;
                        }
                        // Each value option copies the newly entered value into cgf and prompts
                        // again.
                        if (cgf.OptionIndex() == optSetWidth)
                        {
                            cgf.Width = optWidth.CurrentValue;
                            continue;
                        }
                        if (cgf.OptionIndex() == optSetAftTaperLoc)
                        {
                            cgf.AftTaperLoc = optAftTaperLoc.CurrentValue;
                            continue;
                        }
                        if (cgf.OptionIndex() == optSetFwdTaperLoc)
                        {
                            cgf.FwdTaperLoc = optFwdTaperLoc.CurrentValue;
                            continue;
                        }
                        if (cgf.OptionIndex() == optSetBottomAngle)
                        {
                            cgf.BottomAngle = optBottomAngle.CurrentValue;
                            continue;
                        }
                        if (cgf.OptionIndex() == optSetSideAngle)
                        {
                            cgf.SideAngle = optSideAngle.CurrentValue;
                            continue;
                        }
                        if (cgf.OptionIndex() == optSetHullSide)
                        {
                            cgf.IsOutside = optHullSide.CurrentValue;
                            continue;
                        }
                        continue;
                    }

                    if (res1 != GetResult.Point)
                        continue;

                    // A point picked in AftPoint or FwdPoint mode returns to the option prompt;
                    // points picked in other modes just prompt again.
                    if (cgf.Mode == CustomGetLiftingStrake.SelectMode.StartPt || cgf.Mode == CustomGetLiftingStrake.SelectMode.EndPt)
                    {
                        cgf.Mode = CustomGetLiftingStrake.SelectMode.None;
                        cgf.ClearCommandOptions();
                        cgf.SetCommandPrompt("Choose lifting strake option or <Enter> when finished.");
                        addOptions = true;
                    }
                }

                // With any of the three curves missing nothing is added, yet the command still
                // reports Success.
                if (cgf.StrakeCurve == null || cgf.OffsetCurve == null || cgf.CornerCurve == null)
                    return Rhino.Commands.Result.Success;

                // Orient all strake curves the same way along the hull
                Curve strakeCurve = cgf.StrakeCurve;
                // Reverses any curve whose ship X grows from start to end, so each runs from
                // larger to smaller X; e.g. start X 2 and end X 10 is reversed to start at 10.
                if (OrcaManager.Instance.ToShipPoint(strakeCurve.PointAtStart).X < OrcaManager.Instance.ToShipPoint(strakeCurve.PointAtEnd).X)
                    strakeCurve.Reverse();

                Curve cornerCurve = cgf.CornerCurve;
                if (OrcaManager.Instance.ToShipPoint(cornerCurve.PointAtStart).X < OrcaManager.Instance.ToShipPoint(cornerCurve.PointAtEnd).X)
                    cornerCurve.Reverse();

                Curve edgeCurve = cgf.OffsetCurve;
                if (OrcaManager.Instance.ToShipPoint(edgeCurve.PointAtStart).X < OrcaManager.Instance.ToShipPoint(edgeCurve.PointAtEnd).X)
                    edgeCurve.Reverse();

                // The lofts below depend on that shared direction; opposite directions would give
                // twisted surfaces.
                List<Brep> breps = new List<Brep>();
                // Corner surface spans the offset edge and the corner curve; side surface spans
                // the corner and the strake base curve.
                Brep cornerSrf = Brep.CreateEdgeSurface(new Curve[] { edgeCurve, cornerCurve });
                if (cornerSrf != null)
                    breps.Add(cornerSrf);
                Brep sideSrf = Brep.CreateEdgeSurface(new Curve[] { cornerCurve, strakeCurve });
                if (sideSrf != null)
                    breps.Add(sideSrf);

                Curve endCurve = null;
                double startU, startV, edgeU, edgeV;
                // Finds the face UV of the strake's start and of the edge curve's start to build
                // the closing curve along the hull.
                if (objRef.Face().ClosestPoint(strakeCurve.PointAtStart, out startU, out startV)
                    && objRef.Face().ClosestPoint(edgeCurve.PointAtStart, out edgeU, out edgeV))
                {
                    // A two-point curve drawn on the face between those UV points, so it follows
                    // the hull surface.
                    endCurve = objRef.Face().InterpolatedCurveOnSurfaceUV(
                        new Point2d[] { new Point2d(startU, startV), new Point2d(edgeU, edgeV) }, 0.0);
                }

                if (endCurve != null)
                {
                    // Caps the start end with a three-sided surface: along the hull, up the strake
                    // line to the corner, then across to the edge.
                    Brep endSrf = Brep.CreateEdgeSurface(new Curve[] {
                        endCurve,
                        new LineCurve(strakeCurve.PointAtStart, cornerCurve.PointAtStart),
                        new LineCurve(cornerCurve.PointAtStart, edgeCurve.PointAtStart) });
                    if (endSrf != null)
                        breps.Add(endSrf);
                }

                // A null join result also ends with Success and adds nothing.
                Brep[] createdBreps = Brep.JoinBreps(breps, doc.ModelAbsoluteTolerance);
                if (createdBreps == null)
                    return Rhino.Commands.Result.Success;

                // Outline of the strake on the hull surface
                Curve[] outlineCurves = endCurve == null ? new Curve[0] : Curve.JoinCurves(new Curve[] { endCurve, strakeCurve, edgeCurve });
                // Stays null unless the three outline curves join into one curve.
                Curve positionCurve = null;
                if (outlineCurves.Length == 1)
                {
                    // A tenth of model tolerance is used so the outline stays close to the face
                    // for the trims below; MakeClosed closes it in parameter space before it is
                    // pushed back to 3D.
                    Curve positionCurve2 = objRef.Face().Pullback(outlineCurves[0], 0.1 * doc.ModelAbsoluteTolerance);
                    positionCurve2.MakeClosed(0.1 * doc.ModelAbsoluteTolerance);
                    positionCurve = objRef.Face().Pushup(positionCurve2, 0.1 * doc.ModelAbsoluteTolerance);
                }

                bool joined = false;
                // Joining is tried only when the user chose Yes and the strake surfaces joined
                // into a single brep.
                if (optJoinToHull.CurrentValue && createdBreps.Length == 1)
                {
                    if (positionCurve != null)
                    {
                        // The face normal at the strake midpoint sets the direction of the cutting
                        // surface.
                        Point3d midPoint = strakeCurve.PointAt(strakeCurve.Domain.Mid);
                        double midU, midV;
                        if (objRef.Face().ClosestPoint(midPoint, out midU, out midV))
                        {
                            Vector3d normal = objRef.Face().NormalAt(midU, midV);
                            if (normal.Unitize())
                            {
                                // The outline is extruded 4×tolerance along the normal and then
                                // shifted back 2×tolerance so it straddles the hull; with
                                // tolerance 0.01 it spans -0.02 to +0.02.
                                Surface extrusionSurf = Surface.CreateExtrusion(positionCurve, normal * doc.ModelAbsoluteTolerance * 4.0);
                                if (extrusionSurf != null && extrusionSurf.HasBrepForm)
                                {
                                    Brep splitter = extrusionSurf.ToBrep();
                                    splitter.Translate(-normal * doc.ModelAbsoluteTolerance * 2.0);
                                    // Trim keeps the hull part on one side of the oriented cutter;
                                    // flipping it makes the second trim keep the other side.
                                    Brep[] rightTrimmedBreps = objRef.Brep().Trim(splitter, doc.ModelAbsoluteTolerance);
                                    splitter.Flip();
                                    Brep[] leftTrimmedBreps = objRef.Brep().Trim(splitter, doc.ModelAbsoluteTolerance);

                                    if (rightTrimmedBreps != null && rightTrimmedBreps.Length != 0
                                        && leftTrimmedBreps != null && leftTrimmedBreps.Length != 0)
                                    {
                                        // Starts from the strake surfaces and adds the kept hull
                                        // pieces; if the two areas are equal the left pieces are
                                        // used.
                                        List<Brep> hullBreps = new List<Brep>(createdBreps);
                                        double rightArea = 0.0;
                                        double leftArea = 0.0;
                                        foreach (Brep brep in rightTrimmedBreps)
                                            rightArea += brep.GetArea();
                                        foreach (Brep brep in leftTrimmedBreps)
                                            leftArea += brep.GetArea();

                                        // Keep the larger piece of the hull
                                        hullBreps.AddRange(rightArea > leftArea ? rightTrimmedBreps : leftTrimmedBreps);
                                        // Only a join into exactly one brep counts as success.
                                        Brep[] testBrep = Brep.JoinBreps(hullBreps, doc.ModelAbsoluteTolerance);
                                        if (testBrep != null && testBrep.Length == 1)
                                        {
                                            // Replaces the hull object in place, so the strake
                                            // does not become a separate object in this case.
                                            doc.Objects.Replace(objRef.ObjectId, testBrep[0]);
                                            joined = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A failed join falls through to adding the strake as separate breps.
                    if (!joined)
                        RhinoApp.WriteLine("Failed to join lifting strake to hull surface.");
                }

                // After a join, the strake breps and the outline curve are not added separately.
                if (joined)
                    return Rhino.Commands.Result.Success;

                foreach (Brep brep in createdBreps)
                {
                    // Only volume is computed; a negative volume means the normals point inward,
                    // so the brep is flipped, and a null result leaves it unchanged.
                    VolumeMassProperties massProperties = VolumeMassProperties.Compute(brep, true, false, false, false);
                    if (massProperties != null && massProperties.Volume < 0.0)
                        brep.Flip();
                    doc.Objects.AddBrep(brep);
                }

                // The outline on the hull is added only on this non-joined path, and only when it
                // could be built.
                if (positionCurve != null)
                    doc.Objects.AddCurve(positionCurve);
            }
            catch (System.Exception ex)
            {
                // Any exception in the steps above is reported with the command name and ends in
                // Failure.
                RhinoApp.WriteLine(string.Format("Command {0} failed. {1}", EnglishName, ex.Message));
                return Rhino.Commands.Result.Failure;
            }
      
            // Reached after the separate breps are added, whether or not a join was attempted.
            return Rhino.Commands.Result.Success;
        }
  }
}

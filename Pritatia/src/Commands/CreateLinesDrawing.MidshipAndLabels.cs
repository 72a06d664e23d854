/*
 * Splits hull curves where they cross midship, sorts curves by which side of midship they lie on,
 * merges curve sets into one curve, and builds text leaders that label section curves in three
 * views. SplitAtMidship and SeparateByMidship both compare the Longitudinal values of bounding-box
 * corners with linesDrawingForm.MidshipLocation. AddSectionLeader reads shared fields for the
 * current curve (the isStation, isButtock, isWaterline and isDiagonal flags,
 * isOppositeSideOfMidship, curveLabel and the view box corners), so these must be set before it is
 * called. It files each leader into a per-view list, and CreateLabelDimensions lays those lists
 * out afterwards.
 */
using System;
using Pritatia.Forms;
using Pritatia.Utilities;
using RMA.Rhino;
using RMA.OpenNURBS;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace Pritatia.Commands
{
    //Represents Draw Lines command
    public partial class CreateLinesDrawing : MRhinoCommand
    {
        #region	Methods
        //Method to split a curve where it crosses the midship station
        private void SplitAtMidship(OnCurve curve, ref OnCurveArray pieces)
        {
            // Pieces collect here and are copied into the caller's array only at the end, so
            // pieces is left untouched until the split finishes.
            OnCurveArray splitCurves = new OnCurveArray();
            //Get bounding box of curve passed in
            OnBoundingBox curveBox = curve.BoundingBox();
            OrcaManager orcaManager = OrcaManager.Instance;
            //Get bounds of curve along the longitudinal axis
            double minPosition = orcaManager.Longitudinal(curveBox.Min());
            // Both tests below check both corner values against midship, so they hold whichever
            // corner gives the larger Longitudinal value.
            double maxPosition = orcaManager.Longitudinal(curveBox.Max());
            //If the curve lies entirely on one side of midship pass it up without splitting
            if (minPosition <= linesDrawingForm.MidshipLocation && maxPosition <= linesDrawingForm.MidshipLocation)
            {
                splitCurves.Append(curve);
            }
            else if (minPosition >= linesDrawingForm.MidshipLocation && maxPosition >= linesDrawingForm.MidshipLocation)
            {
                splitCurves.Append(curve);
            }
            //Otherwise split the curve at the midship plane
            else
            {
                //Create a plane to do the intersection with
                OnPlaneSurface midshipPlane = new OnPlaneSurface(new OnPlane(new On3dPoint(linesDrawingForm.MidshipLocation, linesDrawingForm.MidshipLocation, linesDrawingForm.MidshipLocation), orcaManager.ForwardVector()));
                // The plane is sized from the largest absolute coordinate of the model box. For
                // example, a box from (-3,-40,-1) to (60,5,8) gives extent 60 and extents of
                // [-120,120] in both directions, so the plane spans the model wherever its origin
                // sits.
                OnBoundingBox modelBox = linesDrawingForm.BoundingBox;
                double extent = Math.Max(Math.Abs(modelBox.Min().x), Math.Max(Math.Abs(modelBox.Min().y), Math.Max(Math.Abs(modelBox.Min().z), Math.Max(Math.Abs(modelBox.Max().x), Math.Max(Math.Abs(modelBox.Max().y), Math.Abs(modelBox.Max().z))))));
                OnInterval interval = new OnInterval(-2.0 * extent, 2.0 * extent);
                midshipPlane.SetExtents(0, interval);
                midshipPlane.SetExtents(1, interval);
                //Perform intersection...events contain curve parameters of intersection
                ArrayOnX_EVENT events = new ArrayOnX_EVENT();
                // Each event records the curve parameter of a crossing in m_a.
                int eventCount = curve.IntersectSurface(midshipPlane, ref events);
                if (eventCount > 0)
                {
                    // Slot 0 holds the domain start and the remaining eventCount slots hold
                    // crossing parameters; a slot that gets no crossing keeps the value 0.
                    double[] splitParameters = new double[eventCount + 1];
                    splitParameters[0] = curve.Domain().get_m_t(0);
                    splitParameters[1] = 0;
                    for (int j = 0; j < events.Count(); j++)
                    {
                        OnX_EVENT xEvent = events[j];
                        // Events that are not curve-surface events leave their slot unfilled.
                        if (!xEvent.IsCSXEvent())
                        {
                            continue;
                        }
                        if (xEvent.IsPointEvent())
                        {
                            splitParameters[j + 1] = xEvent.get_m_a(0);
                        }
                        else if (xEvent.IsOverlapEvent())
                        {
                            // For an overlap the curve is cut at the middle of the overlapping
                            // parameter range; for example, 2.0 to 3.0 gives 2.5.
                            splitParameters[j + 1] = (xEvent.get_m_a(0) + xEvent.get_m_a(1)) / 2.0;
                        }
                    }
                    //Tolerance is set to avoid creating tiny pieces
                    double tolerance = 0.000001 * curve.Domain().Length();
                    OnCurve leftCurve = null;
                    OnCurve rightCurve = null;
                    //Iterate over parameters and split the curve at each one
                    for (int i = 1; i < splitParameters.Length; i++)
                    {
                        // Domain() is re-read on each pass, so every parameter is tested against
                        // the remaining right-hand piece; a parameter already left of that piece
                        // is skipped.
                        if (!(splitParameters[i] > curve.Domain().Min() + tolerance))
                            continue;
                        if (!(splitParameters[i] < curve.Domain().Max() - tolerance))
                            continue;
                        if (!curve.Split(splitParameters[i], ref leftCurve, ref rightCurve))
                            continue;
                        splitCurves.Append(leftCurve);
                        // The right-hand remainder becomes the curve that later parameters cut,
                        // and it is appended once the loop ends.
                        curve = rightCurve;
                    }
                    //Adds the remaining end of the curve
                    splitCurves.Append(curve);
                }
                else
                {
                    splitCurves.Append(curve);
                }
            }
            // The caller's array is cleared and filled with duplicates of each piece, so it never
            // shares curve objects with splitCurves.
            pieces.Empty();
            for (int j = 0; j < splitCurves.Count(); j++)
            {
                pieces.Append(splitCurves[j].Duplicate());
            }
        }
        //Method to sort curves to either side of midship
        private void SeparateByMidship(OnCurveArray curves, ref OnCurveArray oppositeCurves, ref OnCurveArray alignedCurves)
        {
            OrcaManager orcaManager = OrcaManager.Instance;
            // direction is the sign of the forward vector's Longitudinal value: +1 or -1, or 0 if
            // that value is zero.
            int direction = Math.Sign(orcaManager.Longitudinal(orcaManager.ForwardVector()));
            for (int i = 0; i < curves.Count(); i++)
            {
                double maxPosition = orcaManager.Longitudinal(curves[i].BoundingBox().Max());
                double minPosition = orcaManager.Longitudinal(curves[i].BoundingBox().Min());
                // The curve's longitudinal midpoint decides its side. For example, an extent of
                // 40..60 with midship at 50 gives sign 0, which never equals ±1, so a curve
                // centred exactly on midship goes to oppositeCurves.
                if (Math.Sign((maxPosition + minPosition) * 0.5 - linesDrawingForm.MidshipLocation) == direction)
                {
                    alignedCurves.Append(curves[i]);
                }
                else
                {
                    oppositeCurves.Append(curves[i]);
                }
            }
        }
        //Method to create a single merged curve
        private static bool MergeCurves(OnCurveArray firstCurves, OnCurveArray secondCurves, ref OnCurve mergedCurve)
        {
            // A single curve is returned as it is, without calling the merge.
            if (secondCurves.Count() + firstCurves.Count() == 1)
            {
                mergedCurve = (secondCurves.Count() == 1) ? secondCurves[0] : firstCurves[0];
                return true;
            }
            int total = firstCurves.Count() + secondCurves.Count();
            int index = 0;
            OnCurve[] mergedCurves = new OnCurve[total];
            OnCurve[] inputCurves = new OnCurve[total];
            // Curves from secondCurves are placed ahead of those from firstCurves in the merge
            // input.
            foreach (OnCurve curve in secondCurves)
            {
                inputCurves[index++] = curve;
            }
            foreach (OnCurve curve in firstCurves)
            {
                inputCurves[index++] = curve;
            }
            // The join tolerance is ten times the document's absolute tolerance; for example,
            // 0.001 gives 0.01.
            bool result = RhUtil.RhinoMergeCurves(inputCurves, ref mergedCurves, 10 * RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance());
            // Success means everything joined into exactly one curve; anything else returns false
            // with mergedCurve set to null.
            if (result && mergedCurves.Length == 1)
            {
                mergedCurve = mergedCurves[0];
                return result;
            }
            mergedCurve = null;
            return false;
        }
        //Method to get the curve parameters where a curve crosses a section plane
        private double[] GetSectionIntersections(OnCurve curve, int viewIndex, ref OnPlaneSurface sectionSurface)
        {
            // When labels are turned off, sectionSurface is not assigned. The empty result makes
            // AddSectionLeader return before it uses the surface.
            if (!linesDrawingForm.SectionLabelsChecked)
            {
                return new double[0];
            }
            // The cutting plane for the view is created on each call and handed back through
            // sectionSurface, so the caller can measure against the same plane.
            sectionSurface = CreateCuttingPlane(viewIndex);
            ArrayOnX_EVENT events = new ArrayOnX_EVENT();
            int eventCount = curve.IntersectSurface(sectionSurface, ref events);
            double[] parameters = new double[eventCount];
            for (int i = 0; i < eventCount; i++)
            {
                int index = 0;
                for (int j = 0; j < events.Count(); j++)
                {
                    OnX_EVENT xEvent = events[j];
                    if (!xEvent.IsCSXEvent())
                        continue;
                    // As in SplitAtMidship, a point event gives its parameter and an overlap event
                    // gives the middle of its range.
                    if (xEvent.IsPointEvent())
                        parameters[index++] = xEvent.get_m_a(0);
                    else if (xEvent.IsOverlapEvent())
                        parameters[index++] = (xEvent.get_m_a(0) + xEvent.get_m_a(1)) * 0.5;
                }
            }
            return parameters;
        }
        //Method to add a label leader for a curve to the list of its view
        private void AddSectionLeader(OnCurve curve, int viewIndex)
        {
            // Stations are labelled only in view 2, buttocks only in view 1, and waterlines and
            // diagonals only in view 0.
            bool showLabel = (isStation && viewIndex.Equals(2))
                || (isButtock && viewIndex.Equals(1))
                || ((isWaterline || isDiagonal) && viewIndex.Equals(0));
            if (!showLabel)
            {
                return;
            }
            OnPlaneSurface sectionSurface = null;
            double[] parameters = GetSectionIntersections(curve, viewIndex, ref sectionSurface);
            //Anchor point the label should be placed closest to
            On3dPoint anchorPoint = new On3dPoint();
            // The anchor is a corner of the view box that the label should sit nearest. In view 2
            // it is the lower-left corner for curves on the opposite side of midship and the
            // lower-right corner otherwise.
            switch (viewIndex)
            {
                case 0:
                    if (isWaterline)
                    {
                        anchorPoint = new On3dPoint(viewBoxUpperRight[viewIndex].x, viewBoxUpperRight[viewIndex].y, 0.0);
                    }
                    if (isDiagonal)
                    {
                        anchorPoint = new On3dPoint(viewBoxUpperRight[viewIndex].x, viewBoxLowerLeft[viewIndex].y, 0.0);
                    }
                    break;
                case 1:
                    anchorPoint = new On3dPoint(viewBoxUpperRight[viewIndex].x, viewBoxLowerLeft[viewIndex].y, 0.0);
                    break;
                case 2:
                    if (isOppositeSideOfMidship)
                    {
                        anchorPoint = new On3dPoint(viewBoxLowerLeft[viewIndex].x, viewBoxLowerLeft[viewIndex].y, 0.0);
                    }
                    else
                    {
                        anchorPoint = new On3dPoint(viewBoxUpperRight[viewIndex].x, viewBoxLowerLeft[viewIndex].y, 0.0);
                    }
                    break;
            }
            // No crossings, including the labels-off case, means no leader is created.
            if (parameters.Length == 0)
            {
                return;
            }
            //Find the crossing closest to the anchor point
            On3dPoint leaderPoint = new On3dPoint(curve.PointAt(parameters[0]));
            double minDistance = anchorPoint.DistanceTo(leaderPoint);
            foreach (double parameter in parameters)
            {
                // The loop stops at the first crossing that is not within the document's absolute
                // tolerance of the section plane.
                if (!(Math.Abs(sectionSurface.m_plane.DistanceTo(curve.PointAt(parameter))) < this.commandContext.m_doc.AbsoluteTolerance()))
                {
                    break;
                }
                double u = 0;
                double v = 0;
                if (!sectionSurface.GetClosestPoint(curve.PointAt(parameter), ref u, ref v))
                {
                    continue;
                }
                // Later candidates are compared by their closest point on the section surface, and
                // the curve point replaces the default only when it is nearer to the anchor.
                if (sectionSurface.PointAt(u, v).DistanceTo(anchorPoint) < minDistance)
                {
                    leaderPoint = curve.PointAt(parameter);
                    minDistance = sectionSurface.PointAt(u, v).DistanceTo(anchorPoint);
                }
            }
            Leader leader = new Leader();
            leader.Plane = Plane.WorldXY;
            leader.TextHeight = drawingTextHeight;
            leader.PlainText = curveLabel;
            leader.LeaderArrowType = DimensionStyle.ArrowType.None;
            Plane plane = leader.Plane;
            // The leader point is projected onto the world XY plane; for example, (5,2,3) becomes
            // the 2D point (5,2).
            Point3d point3d = plane.ClosestPoint(new Point3d(leaderPoint.x, leaderPoint.y, leaderPoint.z));
            leader.Points2D = new Point2d[]
            {
                new Point2d(point3d.X, point3d.Y)
            };
            switch (viewIndex)
            {
                case 0:
                    if (isWaterline)
                    {
                        waterlineLeaders.Add(leader);
                    }
                    else
                    {
                        diagonalLeaders.Add(leader);
                    }
                    break;
                case 1:
                    // Buttock leaders are inserted at the front, so the list ends up in reverse
                    // order of creation.
                    buttockLeaders.Insert(0, leader);
                    break;
                case 2:
                    if (isOppositeSideOfMidship)
                    {
                        oppositeStationLeaders.Add(leader);
                    }
                    else
                    {
                        alignedStationLeaders.Add(leader);
                    }
                    break;
            }
        }
        //Method to create the dimension style used for the labels
        private int CreateLabelDimStyle()
        {
            MRhinoDimStyleTable dimStyleTable = this.commandContext.m_doc.m_dimstyle_table;
            // An existing style with this name is deleted so that each run rebuilds it from the
            // current form settings.
            int index = dimStyleTable.FindDimStyle("Lines Drawing Labels");
            //Remove a previously created label style
            if (index >= 0)
            {
                dimStyleTable.DeleteDimStyle(index, true);
            }
            // The form's label height is scaled from the form's unit system to the page units. For
            // example, a height of 2 with a scale factor of 10 gives 20, and the arrow size is a
            // tenth of that, 2.
            double textHeight = linesDrawingForm.TextLblHeight * OnUtil.UnitScale(this.linesDrawingForm.UnitSystem, RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system);
            double arrowSize = textHeight / 10.0;
            OnDimStyle onDimStyle = new OnDimStyle();
            onDimStyle.SetName("Lines Drawing Labels");
            onDimStyle.SetTextHeight(textHeight);
            onDimStyle.SetTextGap(0.0);
            onDimStyle.SetLeaderArrowType(IOnDimStyle.eArrowType.shorttriangle);
            onDimStyle.SetLeaderArrowSize(arrowSize);
            index = dimStyleTable.AddDimStyle(onDimStyle, false);
            // The new style is made current and its index is returned so that the leaders can use
            // it.
            dimStyleTable.SetCurrentDimStyleIndex(index);
            return index;
        }
        //Method to create dimensions
        private void CreateLabelDimensions()
        {
            // The text height is read back from the stored style, so it is in page units.
            int dimStyleIndex = CreateLabelDimStyle();
            double textHeight = this.commandContext.m_doc.m_dimstyle_table[dimStyleIndex].m_textheight;
            // The spacing is half the vertical gap between the bottom of view 1 and the top of
            // view 0.
            double spacing = (this.viewBoxLowerLeft[1].y - this.viewBoxUpperRight[0].y) * 0.5;
            // Waterline leaders start ten text heights left of view 0's right edge, one text
            // height below the middle of that gap.
            double x = this.viewBoxUpperRight[0].x - 10.0 * textHeight;
            double y = this.viewBoxLowerLeft[1].y - spacing - textHeight;
            this.AddLeadersInColumns(this.waterlineLeaders, x, y, spacing, dimStyleIndex);
            x = this.viewBoxUpperRight[0].x - 10.0 * textHeight;
            y = this.viewBoxLowerLeft[1].y - spacing + textHeight;
            // The negative spacing makes this list step the opposite way from waterlineLeaders,
            // which starts from the same x.
            this.AddLeadersInColumns(this.buttockLeaders, x, y, -spacing, dimStyleIndex);
            // Diagonal leaders start one text height right of view 0, just below its vertical
            // centre, and are spaced by half the view's height.
            spacing = (this.viewBoxUpperRight[0].y - this.viewBoxLowerLeft[0].y) * 0.5;
            x = this.viewBoxUpperRight[0].x + textHeight;
            y = (this.viewBoxUpperRight[0].y + this.viewBoxLowerLeft[0].y) * 0.5 - textHeight;
            this.AddLeadersInColumns(this.diagonalLeaders, x, y, spacing, dimStyleIndex);
            // Station spacing grows with the number of leaders; for example, 5 leaders with text
            // height 2 give (5+1)*2*1.5 = 18.
            spacing = (this.alignedStationLeaders.Count + 1) * textHeight * 1.5;
            // This offset uses drawingTextHeight rather than the label style's height, placing
            // aligned stations to the right of view 2's centre.
            x = (this.viewBoxLowerLeft[2].x + this.viewBoxUpperRight[2].x) * 0.5 + this.drawingTextHeight * 2.0;
            y = this.viewBoxLowerLeft[2].y - textHeight;
            this.AddLeadersInColumns(this.alignedStationLeaders, x, y, spacing, dimStyleIndex);
            spacing = (this.oppositeStationLeaders.Count + 1) * textHeight * 1.5;
            // The y value is left unchanged, so oppositeStationLeaders starts on the same row as
            // alignedStationLeaders.
            x = this.viewBoxLowerLeft[2].x;
            this.AddLeadersInColumns(this.oppositeStationLeaders, x, y, spacing, dimStyleIndex);
        }
        #endregion Methods
    }
}

/*
 * Draws the hull's perimeter and chine curves into a lines drawing, three views at a time. Both
 * creators read the ids in the plug-in's section list, keep only live document objects, and
 * collect curves from each object's brep. Perimeter curves are the brep's edges; chine curves are
 * iso curves taken where a non-planar surface loses G1 continuity. Each curve goes to
 * SplitAtMidship once, then per view through SeparateByMidship, TranslateCurve and AddCurves.
 * TranslateCurve changes curves in place, so every view starts from fresh lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using RMA.Rhino;
using RMA.OpenNURBS;

using Pritatia.Geometry;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.Forms;

namespace Pritatia.Commands
{
    #region CreateLines Drawing

    public partial class CreateLinesDrawing : MRhinoCommand
    {
        #region Methods

        /// <summary>
        /// Each id's object is looked up again in the command's document; ids with no object or a
        /// deleted object are skipped. If an object has no brep form, its edge list stays empty and
        /// it adds nothing.
        /// </summary>
        private void CreateOutlineLines(OnXform[] xForms)
        {
            List<MRhinoObject> pList = new List<MRhinoObject>();

            foreach (Guid id in this.plugInData.SectionList.GetObjectIds())
            {
                MRhinoObject pObj = this.commandContext.m_doc.LookupObject(id);
                if (pObj == null) { continue; }
                if (pObj.IsDeleted()) { continue; }
                pList.Add(pObj);
            }

            foreach (MRhinoObject orcaSurface in pList)
            {
                List<OnCurve> pEdgeCurves = new List<OnCurve>();
                OnBrep pBrep = orcaSurface.Geometry().BrepForm();

                if (pBrep != null)
                {
                    foreach (OnBrepEdge pEdge in pBrep.m_E)
                    {
                        // Edge curves are duplicated so that later in-place transforms never touch
                        // the brep's own edges.
                        pEdgeCurves.Add(pEdge.DuplicateCurve());
                    }
                }

                foreach (OnCurve pEdgeCurve in pEdgeCurves)
                {
                    OnCurveArray trimCurveList = new OnCurveArray();
                    this.SplitAtMidship(pEdgeCurve, ref trimCurveList);

                    // The null check runs after SplitAtMidship has already been given the curve,
                    // so SplitAtMidship sees the edge even when it is null.
                    if (pEdgeCurve == null) { continue; }

                    // The loop index picks xForms[i], so xForms needs at least three entries. The
                    // copy made for each view keeps the edge itself unchanged for the next view.
                    for (int i = 0; i < 3; i++)
                    {
                        OnCurve curve = pEdgeCurve.Duplicate();
                        OnCurveArray nonIntersectingList = new OnCurveArray();
                        OnCurveArray intersectingList = new OnCurveArray();
                        // SeparateByMidship is re-run for every view so that each view gets its own
                        // lists, since TranslateCurve transforms their contents in place.
                        this.SeparateByMidship(trimCurveList, ref nonIntersectingList, ref intersectingList);
                        this.TranslateCurve(i, ref curve, ref nonIntersectingList, ref intersectingList, null, xForms);

                        OnColor color;
                        // When the custom colour option is on, each object keeps its own draw
                        // colour; otherwise every perimeter curve uses the form's single perimeter
                        // colour.
                        if (this.linesDrawingForm.CustomColorChecked)
                        {
                            color = orcaSurface.Attributes().DrawColor();
                        }
                        else
                        {
                            Color perimeterColor = this.linesDrawingForm.PerimeterCurveColor;
                            color = new OnColor(ref perimeterColor);
                        }

                        // The shared curveLabel field is set before each AddCurves call, so it
                        // always matches the curves being added.
                        this.curveLabel = "Perimeter Curves";
                        this.AddCurves(nonIntersectingList, intersectingList, color, this.outlineLayerIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same object gathering and per-view loop as CreateOutlineLines, with different
        /// source curves and colour. Objects without a brep form are skipped outright.
        /// </summary>
        private void CreateChineLines(OnXform[] xForms)
        {
            List<MRhinoObject> pList = new List<MRhinoObject>();

            foreach (Guid id in this.plugInData.SectionList.GetObjectIds())
            {
                MRhinoObject pObj = this.commandContext.m_doc.LookupObject(id);
                if (pObj == null) { continue; }
                if (pObj.IsDeleted()) { continue; }
                pList.Add(pObj);
            }

            foreach (MRhinoObject orcaSurface in pList)
            {
                List<OnCurve> pChineCurve = new List<OnCurve>();
                OnBrep pBrep = orcaSurface.Geometry().BrepForm();

                if (pBrep == null) { continue; }

                // This walks the brep's surface list. Planar surfaces are skipped because they
                // have no chine, and surfaces with no NURBS form are skipped too.
                foreach (OnSurface face in pBrep.m_S)
                {
                    if (face.IsPlanar()) { continue; }

                    OnNurbsSurface nurbsSurface = face.NurbsSurface();
                    if (nurbsSurface == null) { continue; }

                    // Both parameter directions are searched. Starting start at the domain minimum
                    // and moving it to each found break makes the while loop go from one G1 break
                    // to the next until none is left. parameter is only an output here.
                    for (int dir = 0; dir < 2; dir++)
                    {
                        double start = nurbsSurface.Domain(dir).Min();
                        double end = nurbsSurface.Domain(dir).Max();
                        double parameter = double.NaN;

                        while (nurbsSurface.GetNextDiscontinuity(dir, IOn.continuity.G1_continuity, start, end, ref parameter))
                        {
                            // The open-interval test drops breaks found exactly at a domain end,
                            // since an iso curve there would lie on the surface boundary.
                            if (nurbsSurface.Domain(dir).Includes(parameter, true))
                            {
                                // A break in direction dir fixes that parameter, so the iso curve
                                // runs along the other direction. For example, a break at u = 0.4
                                // (dir 0) gives IsoCurve(1, 0.4), the curve of points (0.4, v).
                                int isoDir = (dir == 1) ? 0 : 1;
                                pChineCurve.Add(nurbsSurface.IsoCurve(isoDir, parameter));
                            }
                            start = parameter;
                        }
                    }
                }

                foreach (OnCurve onCurve in pChineCurve)
                {
                    OnCurveArray trimCurveList = new OnCurveArray();
                    this.SplitAtMidship(onCurve, ref trimCurveList);

                    if (onCurve == null) { continue; }

                    for (int i = 0; i < 3; i++)
                    {
                        OnCurve curve = onCurve.Duplicate();
                        OnCurveArray nonIntersectingList = new OnCurveArray();
                        OnCurveArray intersectingList = new OnCurveArray();
                        this.SeparateByMidship(trimCurveList, ref nonIntersectingList, ref intersectingList);
                        this.TranslateCurve(i, ref curve, ref nonIntersectingList, ref intersectingList, null, xForms);

                        OnColor color;
                        if (this.linesDrawingForm.CustomColorChecked)
                        {
                            color = orcaSurface.Attributes().DrawColor();
                        }
                        else
                        {
                            Color chineColor = this.linesDrawingForm.ChineCurveColor;
                            color = new OnColor(ref chineColor);
                        }

                        this.curveLabel = "Chine Curves";
                        // Chine curves also go to the outline layer; only their label and colour
                        // differ from perimeter curves.
                        this.AddCurves(nonIntersectingList, intersectingList, color, this.outlineLayerIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Transforms are applied in a fixed order: optional rotation (diagonal mode, view 0), then
        /// the view transform, then the optional mirror in view 2, then flattening onto z = 0.
        /// Flattening comes last so the view transform and mirror still work on full 3D geometry.
        /// </summary>
        private void TranslateCurve(int view, ref OnCurve curve, ref OnCurveArray trimCurves, ref OnCurveArray intersectionCurves, OnPlane projectionPlane, OnXform[] xForms)
        {
            OnXform projection = new OnXform();
            projection.PlanarProjection(new OnPlane(new On3dPoint(0.0, 0.0, 0.0), new On3dVector(0.0, 0.0, 1.0)));
            // The mirror plane is x = centre of view box 2. For a box from x = 100 to x = 200 it
            // sits at x = 150, so a point at x = 120 moves to x = 180 and stays inside the same
            // box.
            On3dPoint mirrorOrigin = new On3dPoint((this.viewBoxUpperRight[2].x + this.viewBoxLowerLeft[2].x) * 0.5, 0.0, 0.0);
            OnXform mirror = new OnXform();
            mirror.Mirror(mirrorOrigin, new On3dVector(1.0, 0.0, 0.0));
            OnXform rotation = new OnXform();

            // Both callers in this file pass a null plane, so for them this block is skipped.
            if (this.isDiagonal && projectionPlane != null && curve != null)
            {
                OnPlaneSurface planeSurface = new OnPlaneSurface(projectionPlane);
                // extent is the largest absolute coordinate of the bounding box corners. For min
                // (-3, -1, 0) and max (10, 2, 5) it is 10, so the plane surface spans -20 to 20 in
                // both directions.
                double extent = Math.Max(Math.Abs(linesDrawingForm.BoundingBox.Min().x), Math.Max(Math.Abs(linesDrawingForm.BoundingBox.Min().y), Math.Max(Math.Abs(linesDrawingForm.BoundingBox.Min().z), Math.Max(Math.Abs(linesDrawingForm.BoundingBox.Max().x), Math.Max(Math.Abs(linesDrawingForm.BoundingBox.Max().y), Math.Abs(linesDrawingForm.BoundingBox.Max().z))))));
                OnInterval domain = new OnInterval(-2.0 * extent, 2.0 * extent);
                planeSurface.SetExtents(0, domain);
                planeSurface.SetExtents(1, domain);

                OnLine projectionLine = new OnLine(new On3dPoint(this.orcaManager.UpVector() * extent), new On3dPoint(this.orcaManager.UpVector() * (-1.0 * extent)));
                ArrayOnX_EVENT events = new ArrayOnX_EVENT();
                On3dPoint rotationCenter = new On3dPoint();

                // The rotation centre is where a line along the up vector, from +extent to
                // -extent, meets the plane. If they do not meet, it stays at the origin.
                if (projectionLine.IntersectSurface(planeSurface, ref events) != 0)
                {
                    rotationCenter = projectionLine.PointAt(events[0].get_m_a(0));
                }

                // Turning the plane's normal onto -Z lays the diagonal plane flat, parallel to the
                // drawing plane, before the view transform is applied.
                rotation.Rotation(projectionPlane.Normal(), new On3dVector(0.0, 0.0, -1.0), rotationCenter);
            }

            if (curve != null)
            {
                if (this.isDiagonal && view == 0)
                {
                    curve.Transform(rotation);
                }

                curve.Transform(xForms[view]);

                // The main curve is mirrored in view 2 only when isOppositeSideOfMidship is set,
                // while trimCurves are mirrored in view 2 unconditionally and intersectionCurves are
                // never mirrored.
                if (view == 2 && this.isOppositeSideOfMidship)
                {
                    curve.Transform(mirror);
                }

                curve.Transform(projection);
            }

            // Trim curves follow the same steps as the main curve, and all elements are changed in
            // place inside the caller's array.
            for (int i = 0; i < trimCurves.Count(); i++)
            {
                if (this.isDiagonal && view == 0)
                {
                    trimCurves[i].Transform(rotation);
                }

                trimCurves[i].Transform(xForms[view]);

                if (view == 2)
                {
                    trimCurves[i].Transform(mirror);
                }

                trimCurves[i].Transform(projection);
            }

            for (int i = 0; i < intersectionCurves.Count(); i++)
            {
                if (this.isDiagonal && view == 0)
                {
                    intersectionCurves[i].Transform(rotation);
                }

                intersectionCurves[i].Transform(xForms[view]);
                intersectionCurves[i].Transform(projection);
            }
        }

        #endregion
    }

    #endregion
}

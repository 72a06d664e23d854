/*
 * Runs an interactive Rhino point pick in which the user marks up to three reference points, each
 * with a distance to the water surface, and turns them into a bounded float-plane Brep. Get drives
 * the prompts. Each point is followed by a second prompt that takes either a typed distance or a
 * click, and a click uses pointRadius as last set by OnDynamicDraw. The picks become spheres, and
 * one of three ComputeFloatPlane overloads fits a plane at the given distance from them, with
 * GetCircleOuterTangents supplying the tangent lines for two or three picks. OnDynamicDraw
 * previews the same fit on each mouse move, reading pointCount, point and picks as Get leaves
 * them.
 */
namespace Pritatia {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Pritatia.Utilities;
    using Rhino;
    using Rhino.Commands;
    using Rhino.Display;
    using Rhino.Geometry;
    using Rhino.Geometry.Intersect;
    using Rhino.Input;
    using Rhino.Input.Custom;

    public class CustomGetFloatPlane : GetPoint {
        //Data members
        private string[] prompts = {
            "Select the location of the first reference measurement point.",
            "Select the location of the second reference measurement point or <Enter> if finished.",
            "Select the location of the third reference measurement point or <Enter> if finished."
        };
        /// <summary>
        /// Number of completed picks. It indexes prompts and picks, and it selects the
        /// ComputeFloatPlane overload both in Get and in OnDynamicDraw.
        /// </summary>
        private int pointCount;
        /// <summary>
        /// One entry per pick: a sphere with the picked centre and the distance as radius, plus
        /// whether that distance was freeboard or draft. Slots not yet filled stay Sphere.Unset,
        /// which OnDynamicDraw checks before drawing.
        /// </summary>
        private Tuple<Sphere, MeasurementType>[] picks = {
            new Tuple<Sphere, MeasurementType>(Sphere.Unset, MeasurementType.Freeboard),
            new Tuple<Sphere, MeasurementType>(Sphere.Unset, MeasurementType.Freeboard),
            new Tuple<Sphere, MeasurementType>(Sphere.Unset,MeasurementType.Freeboard)
        };
        /// <summary>
        /// The point picked in the current round. It is reset to Unset before each point prompt, so
        /// OnDynamicDraw draws the distance rubber band only during the distance prompt.
        /// </summary>
        private Point3d point;
        /// <summary>
        /// Screen-plane distance from point to the cursor. OnDynamicDraw writes it, and Get reads
        /// it when the distance prompt is answered with a click.
        /// </summary>
        private double pointRadius;
        /// <summary>
        /// Model bounds used to extend tangent lines and to trim the resulting plane.
        /// </summary>
        private BoundingBox extents = BoundingBox.Unset;
        /// <summary>
        /// Up, port and forward axes, built from OrcaManager.Instance values when this object is
        /// constructed.
        /// </summary>
        private Vector3d Pp = new Vector3d(OrcaManager.Instance.UpVector().x, OrcaManager.Instance.UpVector().y, OrcaManager.Instance.UpVector().z);
        private Vector3d Pq = new Vector3d(OrcaManager.Instance.PortVector().x, OrcaManager.Instance.PortVector().y, OrcaManager.Instance.PortVector().z);
        private Vector3d Pr = new Vector3d(OrcaManager.Instance.ForwardVector().x, OrcaManager.Instance.ForwardVector().y, OrcaManager.Instance.ForwardVector().z);
        private Color feedbackColor;
        private Color dynamicColor;
        /// <summary>
        /// Tolerance for the coplanarity, tangency and apex-distance checks; the constructor
        /// requires it to be zero or more.
        /// </summary>
        private double tolerance;
        /// <summary>
        /// Off means Freeboard and on means Draft. The value is read each time a pick is stored, so
        /// it carries over to later picks even though the option is only offered during the first
        /// distance prompt.
        /// </summary>
        private OptionToggle optionToggle = new OptionToggle(false, "Freeboard", "Draft");

        /// <summary>
        /// Throws for invalid extents or a negative tolerance, and takes the feedback and tracking
        /// colours from the current Rhino appearance settings.
        /// </summary>
        public CustomGetFloatPlane(BoundingBox extents, double tolerance) {
            if (!extents.IsValid) throw new InvalidOperationException("Invalid model extents argument.");
            if (tolerance < 0.0) throw new InvalidOperationException("Invalid tolerance argument.");

            this.extents = extents;
            this.tolerance = tolerance;
            this.feedbackColor = Rhino.ApplicationSettings.AppearanceSettings.FeedbackColor;
            this.dynamicColor = Rhino.ApplicationSettings.AppearanceSettings.TrackingColor;
        }

        /// <summary>
        /// Returns Cancel if either prompt is cancelled. It returns Failure if no point was picked,
        /// if the fit or trimming fails, or if any exception is thrown. Otherwise it returns
        /// Success with floatPlane set.
        /// </summary>
        public Result Get(out Brep floatPlane) {
            floatPlane = null;

            try {
                bool done = false;
                while (!done) {
                    point = Point3d.Unset;
                    SetCommandPrompt(prompts[pointCount]);
                    AcceptNumber(false, false);
                    // Enter ends the loop early. On the first round this leaves pointCount at
                    // zero, which the switch below turns into Failure.
                    AcceptNothing(true);
                    // Removes the toggle added in the previous round, so only the first distance
                    // prompt shows it.
                    ClearCommandOptions();

                    GetResult gr = Get(true);
                    if (gr == GetResult.Nothing) {
                        done = true;
                    } else if (gr != GetResult.Point) {
                        return Result.Cancel;
                    } else {
                        point = Point();
                        SetCommandPrompt("Enter the distance to the water surface.");
                        AcceptNumber(true, false);
                        SetBasePoint(point, true);
                        if (pointCount == 0) {
                            AddOptionToggle("Type", ref optionToggle);
                        }

                        GetResult gn = Get(true);
                        // Switching the toggle returns Option, so the prompt repeats until a
                        // number, a point or a cancel arrives.
                        while (gn == GetResult.Option) {
                            gn = Get(true);
                        }

                        if (gn == GetResult.Number) {
                            // A typed number is used by magnitude only, so -1.5 and 1.5 give the
                            // same sphere. The toggle alone decides between freeboard and draft.
                            picks[pointCount] = new Tuple<Sphere, MeasurementType>(new Sphere(point, Math.Abs(Number())), optionToggle.CurrentValue ? MeasurementType.Draft : MeasurementType.Freeboard);
                        } else if (gn == GetResult.Point) {
                            // A click takes the radius last computed in OnDynamicDraw. That radius
                            // is measured in the active viewport's camera plane, not in 3D.
                            picks[pointCount] = new Tuple<Sphere, MeasurementType>(new Sphere(point, pointRadius), optionToggle.CurrentValue ? MeasurementType.Draft : MeasurementType.Freeboard);
                        } else {
                            return Result.Cancel;
                        }

                        pointCount++;
                        // Three picks end the loop, which also keeps pointCount inside the
                        // three-entry prompts and picks arrays.
                        done = pointCount > 2;
                    }
                }

                Plane plane;
                switch (pointCount) {
                case 1:
                    plane = ComputeFloatPlane(picks[0].Item1, picks[0].Item2);
                    break;
                case 2:
                    plane = ComputeFloatPlane(picks[0].Item1, picks[0].Item2, picks[1].Item1, picks[1].Item2);
                    break;
                case 3:
                    plane = ComputeFloatPlane(picks[0].Item1, picks[0].Item2, picks[1].Item1, picks[1].Item2, picks[2].Item1, picks[2].Item2);
                    break;
                default:
                    return Result.Failure;
                }

                // Each overload returns Plane.Unset when its geometry fails, and that ends here as
                // Failure.
                if (!plane.IsValid) {
                    return Result.Failure;
                }

                // Gets the plane's u and v ranges that cover extents, so the surface spans the
                // model box.
                if (!plane.ExtendThroughBox(extents, out Interval interval1, out Interval interval2)) {
                    return Result.Failure;
                }

                PlaneSurface planeSurface = new PlaneSurface(plane, interval1, interval2);
                floatPlane = planeSurface.ToBrep();
                return Result.Success;
            }
            catch {
                return Result.Failure;
            }
        }

        /// <summary>
        /// Moves the centre by Pp scaled by the radius: downward for freeboard, upward for draft.
        /// Pp is used as the normal. Example: centre (0,0,5), Pp (0,0,1) and freeboard 2 give
        /// origin (0,0,3); draft 2 gives (0,0,7).
        /// </summary>
        protected Plane ComputeFloatPlane(Sphere sphere, MeasurementType mType) {
            return new Plane(sphere.Center - Pp * (mType == MeasurementType.Freeboard ? sphere.Radius : -sphere.Radius), Pp);
        }

        /// <summary>
        /// Works in a vertical section through the world origin. Both picks are projected into it,
        /// circles with the pick radii are drawn there, and one of their outer tangent lines
        /// becomes the trace of the water plane.
        /// </summary>
        protected Plane ComputeFloatPlane(Sphere sphere1, MeasurementType mType1, Sphere sphere2, MeasurementType mType2) {
            // The default section has normal Pq, so it contains the up and forward directions.
            Plane worldXY = new Plane(new Point3d(0d, 0d, 0d), Pq);

            // Angle between the pick-to-pick vector and Pq, measured about Pp in both senses. The
            // smaller reading is folded into 0 to pi/2, so the order of the picks does not matter.
            double waterRollAngle = Math.Min(
                Math.Abs(Vector3d.VectorAngle(sphere1.Center - sphere2.Center, Pq, Pp)),
                Math.Abs(Vector3d.VectorAngle(sphere1.Center - sphere2.Center, Pq, -Pp))
            );
            if (waterRollAngle > Math.PI / 2.0) {
                waterRollAngle = Math.PI - waterRollAngle;
            }

            double waterPitchAngle = Math.Min(
                Math.Abs(Vector3d.VectorAngle(sphere1.Center - sphere2.Center, Pr, Pp)),
                Math.Abs(Vector3d.VectorAngle(sphere1.Center - sphere2.Center, Pr, -Pp))
            );
            if (waterPitchAngle > Math.PI / 2.0) {
                waterPitchAngle = Math.PI - waterPitchAngle;
            }

            // When the picks lie closer to the port direction than to the forward direction, the
            // section switches to normal Pr. Example: picks 10 apart along port give a roll angle
            // of 0 and a pitch angle of pi/2, so the transverse section is used.
            if (waterRollAngle < waterPitchAngle) {
                worldXY = new Plane(new Point3d(0d, 0d, 0d), Pr);
            }

            // Radii here are the plain distances; freeboard or draft only affects which tangent is
            // chosen below.
            Circle circle1 = new Circle(worldXY, worldXY.ClosestPoint(sphere1.Center), sphere1.Radius);
            Circle circle2 = new Circle(worldXY, worldXY.ClosestPoint(sphere2.Center), sphere2.Radius);

            if (!GetCircleOuterTangents(circle1, circle2, tolerance, out Line line1, out Line line2)) return Plane.Unset;
            if (!line1.IsValid) return Plane.Unset;
            if (!line2.IsValid) return Plane.Unset;
            // Both tangents are stretched across the model box, so line.To lies on the box
            // boundary.
            if (!line1.ExtendThroughBox(extents)) return Plane.Unset;
            if (!line2.ExtendThroughBox(extents)) return Plane.Unset;

            BoundingBox bbox1 = line1.BoundingBox;
            if (!bbox1.IsValid) return Plane.Unset;
            BoundingBox bbox2 = line2.BoundingBox;
            if (!bbox2.IsValid) return Plane.Unset;

            // The foot points of the centre of the first circle on each tangent are compared
            // through OrcaManager.Instance.e to choose between the two tangents.
            Point3d pt1 = line1.ClosestPoint(circle1.Center, false);
            Point3d pt2 = line2.ClosestPoint(circle1.Center, false);

            // The first pick decides the tangent. For freeboard it is the tangent whose foot point
            // is lower by OrcaManager.Instance.Vertical, and for draft the higher one; if neither
            // case holds, line2 is used.
            if (mType1 == MeasurementType.Freeboard && OrcaManager.Instance.Vertical(pt1) < OrcaManager.Instance.Vertical(pt2)) {
                // The plane contains the tangent and the section normal, so its normal is their
                // cross product.
                return new Plane(line1.To, Vector3d.CrossProduct(line1.Direction, worldXY.Normal));
            }
            if (mType1 == MeasurementType.Draft && OrcaManager.Instance.Vertical(pt1) > OrcaManager.Instance.Vertical(pt2)) {
                return new Plane(line1.To, Vector3d.CrossProduct(line1.Direction, worldXY.Normal));
            }
            return new Plane(line2.To, Vector3d.CrossProduct(line2.Direction, worldXY.Normal));
        }

        /// <summary>
        /// Fits a plane tangent to all three spheres. The apex of the outer tangents of two great
        /// circles is their external centre of similitude, and by Monge's theorem these apexes lie
        /// on one line. A plane tangent to all three spheres on the same side contains that line.
        /// </summary>
        protected Plane ComputeFloatPlane(Sphere sphere1, MeasurementType mType1, Sphere sphere2, MeasurementType mType2, Sphere sphere3, MeasurementType mType3) {
            // Collinear centres define no plane, so this returns Unset.
            Plane plane1 = new Plane(sphere1.Center, sphere2.Center, sphere3.Center);
            if (!plane1.IsValid) return Plane.Unset;

            // plane1 passes through each centre, so each cut is a great circle with the sphere's
            // radius.
            if (Intersection.PlaneSphere(plane1, sphere1, out Circle circle1) != PlaneSphereIntersection.Circle) return Plane.Unset;
            if (Intersection.PlaneSphere(plane1, sphere2, out Circle circle2) != PlaneSphereIntersection.Circle) return Plane.Unset;
            if (Intersection.PlaneSphere(plane1, sphere3, out Circle circle3) != PlaneSphereIntersection.Circle) return Plane.Unset;

            List<Circle> circles = new List<Circle> { circle1, circle2, circle3 };
            // Sorted by ascending radius, so circles[0] is the smallest and circles[2] the
            // largest.
            circles.Sort(delegate (Circle c1, Circle c2) { return SortByRadiusAscending(c1, c2); });

            if (!GetCircleOuterTangents(circles[0], circles[2], tolerance, out Line line1, out Line line2)) return Plane.Unset;
            if (!line1.ExtendThroughBox(extents)) return Plane.Unset;
            if (!line2.ExtendThroughBox(extents)) return Plane.Unset;

            // LineLine fails for parallel tangents. The tangent formula gives parallel tangents
            // when the smallest and largest radii are equal, which means all three radii match.
            if (!Intersection.LineLine(line1, line2, out double t1, out double t2)) {
                // Parallel tangents: offset the plane through the three centers.
                if (!plane1.Translate(Math.Sign(Vector3d.Multiply(-Pp, plane1.Normal)) * plane1.Normal * (mType1 == MeasurementType.Freeboard ? sphere1.Radius : -sphere1.Radius))) return Plane.Unset;
                return plane1;
            }

            Point3d firstApex1 = line1.PointAt(t1);
            Point3d firstApex2 = line2.PointAt(t2);
            // Both tangents lie in plane1 and should meet at one apex; a gap larger than tolerance
            // counts as failure.
            if (firstApex1.DistanceTo(firstApex2) > tolerance) return Plane.Unset;

            Circle innerCircle;
            Circle outerCircle;
            // Uses the neighbouring pair with the larger radius ratio for the second apex.
            // Example: radii 1, 2 and 6 give 6/2 = 3 against 2/1 = 2, so the middle and largest
            // circles are used.
            if (circles[2].Radius / circles[1].Radius > circles[1].Radius / circles[0].Radius) {
                innerCircle = circles[1];
                outerCircle = circles[2];
            } else {
                innerCircle = circles[0];
                outerCircle = circles[1];
            }

            if (!innerCircle.IsValid) return Plane.Unset;
            if (!outerCircle.IsValid) return Plane.Unset;

            if (!GetCircleOuterTangents(innerCircle, outerCircle, tolerance, out line1, out line2)) return Plane.Unset;
            if (!line1.ExtendThroughBox(extents)) return Plane.Unset;
            if (!line2.ExtendThroughBox(extents)) return Plane.Unset;
            if (!Intersection.LineLine(line1, line2, out t1, out t2)) return Plane.Unset;

            Point3d secondApex1 = line1.PointAt(t1);
            Point3d secondApex2 = line2.PointAt(t2);
            if (secondApex1.DistanceTo(secondApex2) > tolerance) return Plane.Unset;
            // Apexes closer than tolerance cannot define the axis.
            if (firstApex1.DistanceTo(secondApex1) < tolerance) return Plane.Unset;

            Line axis = new Line(firstApex1, secondApex1);
            axis.ExtendThroughBox(extents);
            // The section plane is perpendicular to the axis, so a plane containing the axis meets
            // it in a straight line.
            Plane sectionPlane = new Plane(extents.Center, axis.Direction);
            Point3d center1 = sectionPlane.ClosestPoint(sphere1.Center);
            Point3d center2 = sectionPlane.ClosestPoint(sphere2.Center);
            Point3d center3 = sectionPlane.ClosestPoint(sphere3.Center);

            // Each radius is negated for a draft pick before the tangent search.
            circle1 = new Circle(sectionPlane, center1, mType1 == MeasurementType.Freeboard ? sphere1.Radius : -sphere1.Radius);
            circle2 = new Circle(sectionPlane, center2, mType2 == MeasurementType.Freeboard ? sphere2.Radius : -sphere2.Radius);
            circle3 = new Circle(sectionPlane, center3, mType3 == MeasurementType.Freeboard ? sphere3.Radius : -sphere3.Radius);

            bool found;
            // If pick 2 is farther from pick 1 than pick 3 is, pairs (1,2), (1,3) and (2,3) are
            // tried in turn; otherwise (1,3) and then (2,3). The lines come from the first pair
            // that succeeds, or from the last pair tried.
            if (center1.DistanceTo(center2) > center1.DistanceTo(center3)) {
                found = GetCircleOuterTangents(circle1, circle2, tolerance, out line1, out line2)
                    || GetCircleOuterTangents(circle1, circle3, tolerance, out line1, out line2)
                    || GetCircleOuterTangents(circle2, circle3, tolerance, out line1, out line2);
            } else {
                found = GetCircleOuterTangents(circle1, circle3, tolerance, out line1, out line2)
                    || GetCircleOuterTangents(circle2, circle3, tolerance, out line1, out line2);
            }
            if (!found) return Plane.Unset;

            if (!line1.IsValid) return Plane.Unset;
            if (!line2.IsValid) return Plane.Unset;

            BoundingBox bbox1 = line1.BoundingBox;
            if (!bbox1.IsValid) return Plane.Unset;
            BoundingBox bbox2 = line2.BoundingBox;
            if (!bbox2.IsValid) return Plane.Unset;

            // circle1 is now pick 1's section circle, so both feet are measured from center1.
            Point3d pt1 = line1.ClosestPoint(circle1.Center, false);
            Point3d pt2 = line2.ClosestPoint(circle1.Center, false);

            // Same freeboard/draft rule as in the two-pick overload. The plane spans the axis and
            // the chosen tangent direction.
            if (mType1 == MeasurementType.Freeboard && OrcaManager.Instance.Vertical(pt1) < OrcaManager.Instance.Vertical(pt2)) {
                return new Plane(axis.From, axis.Direction, line1.Direction);
            }
            if (mType1 == MeasurementType.Draft && OrcaManager.Instance.Vertical(pt1) > OrcaManager.Instance.Vertical(pt2)) {
                return new Plane(axis.From, axis.Direction, line1.Direction);
            }

            // For line2, the origin moves to where the axis crosses the section plane, if that
            // crossing exists.
            if (!Intersection.LinePlane(axis, sectionPlane, out double axisParameter)) {
                return new Plane(axis.From, axis.Direction, line2.Direction);
            }
            return new Plane(axis.PointAt(axisParameter), axis.Direction, line2.Direction);
        }

        /// <summary>
        /// Shows the finished picks on every redraw. During a distance prompt it also measures the
        /// cursor distance into pointRadius and previews the plane that the pending pick would
        /// give.
        /// </summary>
        protected override void OnDynamicDraw(GetPointDrawEventArgs e) {
            base.OnDynamicDraw(e);
            OrcaManager.GetInstance();
            Plane floatPlane = Plane.Unset;

            // Both the active viewport's camera frame and the frame of the viewport being drawn
            // are needed; drawing stops if either cannot be had.
            if (!e.RhinoDoc.Views.ActiveView.ActiveViewport.GetCameraFrame(out Plane activeFrame)) return;
            if (!e.Viewport.GetCameraFrame(out Plane cameraFrame)) return;

            switch (pointCount) {
            case 0:
                // Nothing is drawn while the centre itself is being picked, because Get resets
                // point before that prompt.
                if (!point.IsValid) return;
                e.Display.DrawPoint(point, PointStyle.RoundActivePoint, 5, dynamicColor);
                // Both positions are projected onto the active viewport's camera plane, which
                // drops depth along the view direction. Example: in a top view, point (0,0,0) and
                // cursor (3,4,9) give 5.
                pointRadius = (activeFrame.ClosestPoint(e.CurrentPoint) - activeFrame.ClosestPoint(point)).Length;
                // Parallel views get a camera-facing circle; perspective views get an arrow to the
                // plane instead.
                if (e.Viewport.IsParallelProjection) {
                    Circle circle = new Circle(cameraFrame, point, pointRadius);
                    e.Display.DrawCircle(circle, feedbackColor);
                }
                if (e.Viewport.Id == e.RhinoDoc.Views.ActiveView.ActiveViewportID) {
                    e.Display.Draw2dText(string.Format("{0:F3}", pointRadius), feedbackColor, e.CurrentPoint, false);
                }
                floatPlane = ComputeFloatPlane(new Sphere(point, pointRadius), optionToggle.CurrentValue ? MeasurementType.Draft : MeasurementType.Freeboard);
                if (e.Viewport.IsPerspectiveProjection) {
                    e.Display.DrawLineArrow(new Line(point, floatPlane.ClosestPoint(point)), feedbackColor, 1, 1.0);
                }
                break;
            case 1:
                // Earlier picks are drawn in the tracking colour, with their radii shown as
                // camera-facing circles.
                if (!picks[0].Item1.IsValid) return;
                e.Display.DrawPoint(picks[0].Item1.Center, PointStyle.RoundActivePoint, 5, dynamicColor);
                e.Display.DrawCircle(new Circle(cameraFrame, picks[0].Item1.Center, picks[0].Item1.Radius), dynamicColor);
                if (!point.IsValid) return;
                e.Display.DrawPoint(point, PointStyle.RoundActivePoint, 5, dynamicColor);
                pointRadius = (activeFrame.ClosestPoint(e.CurrentPoint) - activeFrame.ClosestPoint(point)).Length;
                if (e.Viewport.IsParallelProjection) {
                    e.Display.DrawCircle(new Circle(cameraFrame, point, pointRadius), feedbackColor);
                }
                if (e.Viewport.Id == e.RhinoDoc.Views.ActiveView.ActiveViewportID) {
                    e.Display.Draw2dText(string.Format("{0:F3}", pointRadius), feedbackColor, e.CurrentPoint, false);
                }
                floatPlane = ComputeFloatPlane(picks[0].Item1, picks[0].Item2, new Sphere(point, pointRadius), optionToggle.CurrentValue ? MeasurementType.Draft : MeasurementType.Freeboard);
                if (e.Viewport.IsPerspectiveProjection) {
                    e.Display.DrawLineArrow(new Line(point, floatPlane.ClosestPoint(point)), feedbackColor, 1, 1.0);
                }
                break;
            case 2:
                if (!picks[0].Item1.IsValid) return;
                if (!picks[1].Item1.IsValid) return;
                e.Display.DrawPoint(picks[0].Item1.Center, PointStyle.RoundActivePoint, 5, dynamicColor);
                e.Display.DrawPoint(picks[1].Item1.Center, PointStyle.RoundActivePoint, 5, dynamicColor);
                e.Display.DrawCircle(new Circle(cameraFrame, picks[0].Item1.Center, picks[0].Item1.Radius), dynamicColor);
                e.Display.DrawCircle(new Circle(cameraFrame, picks[1].Item1.Center, picks[1].Item1.Radius), dynamicColor);
                if (!point.IsValid) return;
                e.Display.DrawPoint(point, PointStyle.RoundActivePoint, 5, dynamicColor);
                pointRadius = (activeFrame.ClosestPoint(e.CurrentPoint) - activeFrame.ClosestPoint(point)).Length;
                Sphere sphere = new Sphere(point, pointRadius);
                if (e.Viewport.Id == e.RhinoDoc.Views.ActiveView.ActiveViewportID) {
                    e.Display.Draw2dText(string.Format("{0:F3}", pointRadius), feedbackColor, e.CurrentPoint, false);
                }
                if (e.Viewport.IsParallelProjection) {
                    e.Display.DrawCircle(new Circle(cameraFrame, sphere.Center, sphere.Radius), feedbackColor);
                }
                // The preview runs the full three-sphere fit using the current cursor radius.
                floatPlane = ComputeFloatPlane(picks[0].Item1, picks[0].Item2, picks[1].Item1, picks[1].Item2, sphere, optionToggle.CurrentValue ? MeasurementType.Draft : MeasurementType.Freeboard);
                if (e.Viewport.IsPerspectiveProjection) {
                    e.Display.DrawLineArrow(new Line(point, floatPlane.ClosestPoint(point)), feedbackColor, 1, 1.0);
                }
                break;
            default:
                return;
            }

            if (!floatPlane.IsValid) return;
            if (!floatPlane.ExtendThroughBox(extents, out Interval interval1, out Interval interval2)) return;

            PlaneSurface planeSurface = new PlaneSurface(floatPlane, interval1, interval2);
            e.Display.DrawSurface(planeSurface, feedbackColor, 0);
        }

        /// <summary>
        /// Comparison for List.Sort: returns 1 when the first radius is larger, 0 when the radii
        /// are equal, and -1 otherwise.
        /// </summary>
        public int SortByRadiusAscending(Circle circle1, Circle circle2) {
            if (circle1.Radius > circle2.Radius) return 1;
            return circle1.Radius == circle2.Radius ? 0 : -1;
        }

        /// <summary>
        /// Computes the two outer tangents of coplanar circles in the first circle's plane. It
        /// returns false when the circles are not coplanar within tolerance, or when a radius check
        /// or tangency check below fails.
        /// </summary>
        public bool GetCircleOuterTangents(Circle circle1, Circle circle2, double tolerance, out Line line1, out Line line2) {
            line2 = (line1 = Line.Unset);
            if (!circle1.IsInPlane(circle2.Plane, tolerance)) return false;

            Plane plane = circle1.Plane;
            // The centres become 2D coordinates in circle1's plane, and Z plays no further part.
            if (!plane.RemapToPlaneSpace(circle1.Center, out Point3d pointC)) return false;
            if (!plane.RemapToPlaneSpace(circle2.Center, out Point3d pointD)) return false;

            double dx = pointD.X - pointC.X;
            double dy = pointD.Y - pointC.Y;
            double dr = circle2.Radius - circle1.Radius;
            double distance = Math.Sqrt(dx * dx + dy * dy);
            // When |dr| exceeds the centre distance one circle lies inside the other, so no outer
            // tangent exists and the square root would be negative.
            if (Math.Abs(dr / distance) > 1.0) return false;

            double ratio = dr / distance;
            double root = Math.Sqrt(1.0 - ratio * ratio);

            // Tangent line in the form nx * x + ny * y + offset = 0.
            double nx = ratio * dx / distance - dy / distance * root;
            double ny = ratio * dy / distance + dx / distance * root;
            double offset = circle1.Radius - (nx * pointC.X + ny * pointC.Y);
            // The endpoints come from solving for y at the two centres' x values.
            line1 = new Line(plane.PointAt(pointC.X, -(nx * pointC.X + offset) / ny), plane.PointAt(pointD.X, -(nx * pointD.X + offset) / ny));
            // A near-zero ny, or centres with almost the same x, makes that solve fail or
            // collapse. The line is then rebuilt by solving for x at the centres' y values.
            if (Math.Abs(ny) < 1E-12 || line1.Length < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) {
                line1 = new Line(plane.PointAt(-(ny * pointC.Y + offset) / nx, pointC.Y), plane.PointAt(-(ny * pointD.Y + offset) / nx, pointD.Y));
            }

            // The second tangent flips the sign of root. In the example this gives n = (0,-1) and
            // offset 1, so the line is y = 1.
            nx = ratio * dx / distance + dy / distance * root;
            ny = ratio * dy / distance - dx / distance * root;
            offset = circle1.Radius - (nx * pointC.X + ny * pointC.Y);
            line2 = new Line(plane.PointAt(pointC.X, -(nx * pointC.X + offset) / ny), plane.PointAt(pointD.X, -(nx * pointD.X + offset) / ny));
            if (Math.Abs(ny) < 1E-12 || line2.Length < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance) {
                line2 = new Line(plane.PointAt(-(ny * pointC.Y + offset) / nx, pointC.Y), plane.PointAt(-(ny * pointD.Y + offset) / nx, pointD.Y));
            }

            Point3d tangentPoint1 = line1.ClosestPoint(circle1.Center, false);
            Point3d tangentPoint2 = line2.ClosestPoint(circle1.Center, false);
            // Each foot point must lie on circle1 within tolerance, which confirms the line
            // touches it.
            if (circle1.ClosestPoint(tangentPoint1).DistanceTo(tangentPoint1) > tolerance) return false;
            if (circle1.ClosestPoint(tangentPoint2).DistanceTo(tangentPoint2) > tolerance) return false;

            // Tangents with coinciding feet are rejected. With a positive tolerance this includes
            // a zero first radius, where both feet sit at the centre.
            return !(tangentPoint1.DistanceTo(tangentPoint2) < tolerance);
        }

        /// <summary>
        /// Freeboard puts the water surface below the measured point and Draft puts it above, as
        /// the single-pick ComputeFloatPlane applies the distance.
        /// </summary>
        public enum MeasurementType : int {
            Unknown = 0,
            Freeboard = 1,
            Draft = 2,
        }
    }
}

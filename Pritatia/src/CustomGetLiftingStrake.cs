/*
 * Previews a lifting strake built along a guide curve against a hull face while the user picks
 * points. The constructor orients the guide curve and builds the ship axes from OrcaManager
 * vectors. The caller then sets Mode and the angle, width and taper properties. On each cursor
 * move, OnDynamicDraw trims the guide curve between StartParm and EndParm, offsets the result into
 * CornerCurve through StrakeOffset.Offset using a tapered width profile, projects that onto the
 * face as OffsetCurve, and draws the curves with a closing polyline. StrakeCurve, CornerCurve,
 * OffsetCurve and both parameters keep the last preview's values for the caller to read.
 */
namespace Pritatia
{
    public class CustomGetLiftingStrake : Rhino.Input.Custom.GetPoint
    {
        /// <summary>
        /// Chooses which end of the guide curve the cursor moves in OnDynamicDraw; None leaves
        /// StrakeCurve as it is and only rebuilds the offsets.
        /// </summary>
        public enum SelectMode
        {
            None = 0,

            StartPt = 1,

            EndPt = 2
        }

        public SelectMode Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Degrees; OnDynamicDraw rotates the bottom direction by this angle about the longitudinal
        /// axis, which is negated when IsOutside is false.
        /// </summary>
        public double BottomAngle
        {
            get;
            set;
        }

        /// <summary>
        /// Degrees, applied the same way to the vertical axis to give the direction along which
        /// CornerCurve is projected onto the face.
        /// </summary>
        public double SideAngle
        {
            get;
            set;
        }

        /// <summary>
        /// Multiplies the rotated bottom direction to form the vector passed to
        /// StrakeOffset.Offset.
        /// </summary>
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// FwdTaperLoc and AftTaperLoc are x positions in the profile's 0..1 range; the profile
        /// holds y = 1 between them and falls to 0 at x = 0 and x = 1.
        /// </summary>
        public double FwdTaperLoc
        {
            get;
            set;
        }

        public double AftTaperLoc
        {
            get;
            set;
        }

        /// <summary>
        /// StartParm and EndParm are guide-curve parameters of the picked ends; while one is null,
        /// the trims use the domain's Min or Max in its place.
        /// </summary>
        public double? StartParm
        {
            get;
            set;
        }

        public double? EndParm
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the sign of both the bottom direction and the rotation axis; it defaults to true.
        /// </summary>
        public bool IsOutside
        {
            get;
            set;
        }

        /// <summary>
        /// The trimmed part of the guide curve; before any trim it is the guide curve object
        /// itself.
        /// </summary>
        public Rhino.Geometry.Curve StrakeCurve
        {
            get;
            protected set;
        }

        /// <summary>
        /// CornerCurve projected onto the hull face along the side direction, or null when the
        /// projection yields nothing.
        /// </summary>
        public Rhino.Geometry.Curve OffsetCurve
        {
            get;
            protected set;
        }

        public Rhino.Geometry.Curve CornerCurve
        {
            get;
            protected set;
        }

        private Rhino.Geometry.BrepFace hullFace;

        private Rhino.Geometry.Curve guideCurve;

        /// <summary>
        /// The constructor always replaces these three defaults or throws.
        /// </summary>
        private Rhino.Geometry.Vector3d verticalAxis = Rhino.Geometry.Vector3d.ZAxis;

        private Rhino.Geometry.Vector3d longitudinalAxis = Rhino.Geometry.Vector3d.XAxis;

        private Rhino.Geometry.Vector3d transverseAxis = Rhino.Geometry.Vector3d.YAxis;

        /// <summary>
        /// Both arguments are required; if either is null, an ArgumentNullException is thrown
        /// before any property is set.
        /// </summary>
        public CustomGetLiftingStrake(Rhino.Geometry.BrepFace face, Rhino.Geometry.Curve curve) : base()
        {
            if (face != null && curve != null)
            {
                this.hullFace = face;
                this.guideCurve = curve;

                // Orient the guide curve so its start has the larger value from ToShipPoint(); the preview's
                // trims and taper fractions all run from that end.
                if (Pritatia.Utilities.OrcaManager.Instance.ToShipPoint(this.guideCurve.PointAtStart).X < Pritatia.Utilities.OrcaManager.Instance.ToShipPoint(this.guideCurve.PointAtEnd).X)
                {
                    // Reverse acts on the caller's curve itself, because guideCurve holds the
                    // passed object rather than a copy.
                    this.guideCurve.Reverse();
                }

                this.StrakeCurve = this.guideCurve;

                // The port, forward and up vectors from OrcaManager become the transverse,
                // longitudinal and vertical axes.
                RMA.OpenNURBS.On3dVector on3dVector = Pritatia.Utilities.OrcaManager.Instance.PortVector();
                RMA.OpenNURBS.On3dVector on3dVector1 = Pritatia.Utilities.OrcaManager.Instance.ForwardVector();
                RMA.OpenNURBS.On3dVector on3dVector2 = Pritatia.Utilities.OrcaManager.Instance.UpVector();

                this.verticalAxis = new Rhino.Geometry.Vector3d(on3dVector2.x, on3dVector2.y, on3dVector2.z);
                this.transverseAxis = new Rhino.Geometry.Vector3d(on3dVector.x, on3dVector.y, on3dVector.z);
                this.longitudinalAxis = new Rhino.Geometry.Vector3d(on3dVector1.x, on3dVector1.y, on3dVector1.z);

                // When Transverse() of the strake's bounding-box centre is negative, both horizontal axes
                // flip so the bottom direction and rotation sense mirror with the hull side.
                if (Pritatia.Utilities.OrcaManager.Instance.Transverse(this.StrakeCurve.GetBoundingBox(true).Center) < 0)
                {
                    this.transverseAxis *= -1;
                    this.longitudinalAxis *= -1;
                }
            }
            else
            {
                throw new System.ArgumentNullException("Null surface and/or curve argument passed into constructor");
            }
            this.Mode = Pritatia.CustomGetLiftingStrake.SelectMode.None;
            this.BottomAngle = 0;
            this.SideAngle = 0;
            // Default width is 0.05 in the Length dimension, passed through GetUnitsManager().ToDisplay before use.
            this.Width = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay(FenleLio.Framework.BaseDimension.Length, 0.05);
            this.AftTaperLoc = 0.4;
            this.FwdTaperLoc = 0.6;
            // No offsets or picked ends exist yet; OnDynamicDraw fills them in.
            this.OffsetCurve = this.CornerCurve = null;
            this.EndParm = this.StartParm = null;
            this.IsOutside = true;
        }

        /// <summary>
        /// Runs on each cursor move. It reads the public properties at that moment, so changes made
        /// to Mode, the angles or the width between gets show on the next move.
        /// </summary>
        protected override void OnDynamicDraw(Rhino.Input.Custom.GetPointDrawEventArgs e)
        {
            base.OnDynamicDraw(e);
            if (this.guideCurve == null)
            {
                return;
            }
            // Stops when HasNurbsForm reports no NURBS form for the guide curve.
            if (this.guideCurve.HasNurbsForm() <= 0)
            {
                return;
            }

            if (this.Mode == Pritatia.CustomGetLiftingStrake.SelectMode.StartPt)
            {
                // Snaps the cursor to the guide curve while still allowing points off it;
                // ClosestPoint then gives the parameter used as the new start.
                base.Constrain(this.guideCurve, true);
                double startParm;
                if (this.guideCurve.ClosestPoint(e.CurrentPoint, out startParm))
                {
                    // Keep any end already chosen; until then the strake runs to the guide curve's
                    // end. A failed trim keeps the previous strake and start.
                    Rhino.Geometry.Curve trimmed = this.guideCurve.Trim(startParm, this.EndParm ?? this.guideCurve.Domain.Max);
                    if (trimmed != null)
                    {
                        this.StrakeCurve = trimmed;
                        this.StartParm = startParm;
                    }
                }
            }
            else if (this.Mode == Pritatia.CustomGetLiftingStrake.SelectMode.EndPt)
            {
                base.Constrain(this.guideCurve, true);
                double endParm;
                if (this.guideCurve.ClosestPoint(e.CurrentPoint, out endParm))
                {
                    // This mirrors the start case: the start already chosen, or the domain
                    // minimum, bounds the trim.
                    Rhino.Geometry.Curve trimmed = this.guideCurve.Trim(this.StartParm ?? this.guideCurve.Domain.Min, endParm);
                    if (trimmed != null)
                    {
                        this.StrakeCurve = trimmed;
                        this.EndParm = endParm;
                    }
                }
            }

            // Directions of the strake's bottom and side, rotated about the longitudinal axis.
            Rhino.Geometry.Vector3d bottomDirection = this.IsOutside ? this.transverseAxis : -this.transverseAxis;
            Rhino.Geometry.Vector3d rotationAxis = this.IsOutside ? this.longitudinalAxis : -this.longitudinalAxis;
            // Rotate returns false when it cannot rotate; that ends the draw with an exception.
            if (!bottomDirection.Rotate(Rhino.RhinoMath.ToRadians(this.BottomAngle), rotationAxis))
            {
                throw new System.Exception("Failed to compute direction for bottom of strake.");
            }
            Rhino.Geometry.Vector3d sideDirection = this.verticalAxis;
            if (!sideDirection.Rotate(Rhino.RhinoMath.ToRadians(this.SideAngle), rotationAxis))
            {
                throw new System.Exception("Failed to compute direction for side of strake.");
            }

            Rhino.Geometry.NurbsCurve strakeNurbs = this.StrakeCurve.ToNurbsCurve();

            // Width profile along the strake, with tapered aft and forward ends.
            Rhino.Geometry.NurbsCurve profile = null;
            // The profile lies in the XY plane, with x running 0..1 along the strake and y as the
            // width factor. With the defaults 0.4 and 0.6 it is a quadratic rise from (0,0)
            // through control point (0,1) to (0.4,1), a flat line to (0.6,1), and a quadratic fall
            // through (1,1) to (1,0).
            if (this.AftTaperLoc <= this.FwdTaperLoc)
            {
                System.Collections.Generic.List<Rhino.Geometry.Curve> list = new System.Collections.Generic.List<Rhino.Geometry.Curve>();
                // An AftTaperLoc of 0 or less gives a vertical step from (0,0) to (0,1) instead of
                // a rise.
                if (this.AftTaperLoc > 0)
                {
                    list.Add(Rhino.Geometry.NurbsCurve.Create(false, 2, new Rhino.Geometry.Point3d[] { new Rhino.Geometry.Point3d(0.0, 0.0, 0.0), new Rhino.Geometry.Point3d(0.0, 1.0, 0.0), new Rhino.Geometry.Point3d(this.AftTaperLoc, 1.0, 0.0) }));
                }
                else
                {
                    list.Add(new Rhino.Geometry.PolylineCurve(new Rhino.Geometry.Point3d[] {
                        new Rhino.Geometry.Point3d(0.0, 0.0, 0.0),
                        new Rhino.Geometry.Point3d(0.0, 1.0, 0.0) }).ToNurbsCurve());
                }

                // When the taper locations are equal the flat middle is left out, so the rise and
                // fall meet directly.
                if (this.AftTaperLoc < this.FwdTaperLoc)
                {
                    list.Add(new Rhino.Geometry.PolylineCurve(new Rhino.Geometry.Point3d[] {
                        new Rhino.Geometry.Point3d(this.AftTaperLoc, 1.0, 0.0),
                        new Rhino.Geometry.Point3d(this.FwdTaperLoc, 1.0, 0.0) }));
                }

                // A FwdTaperLoc of 1 or more gives a vertical drop at x = 1.
                if (this.FwdTaperLoc >= 1)
                {
                    list.Add(new Rhino.Geometry.PolylineCurve(new Rhino.Geometry.Point3d[] {
                        new Rhino.Geometry.Point3d(1.0, 1.0, 0.0),
                        new Rhino.Geometry.Point3d(1.0, 0.0, 0.0) }).ToNurbsCurve());
                }
                else
                {
                    list.Add(Rhino.Geometry.NurbsCurve.Create(false, 2, new Rhino.Geometry.Point3d[] { new Rhino.Geometry.Point3d(this.FwdTaperLoc, 1.0, 0.0), new Rhino.Geometry.Point3d(1.0, 1.0, 0.0), new Rhino.Geometry.Point3d(1.0, 0.0, 0.0) }));
                }

                // Joining with zero tolerance and preserved directions must give exactly one
                // curve; pieces that do not touch exactly, as with a negative AftTaperLoc or a
                // FwdTaperLoc above 1, can leave several and fall through to the default.
                Rhino.Geometry.Curve[] curveArray = Rhino.Geometry.Curve.JoinCurves(list, 0.0, true);
                if (curveArray.Length == 1)
                {
                    profile = curveArray[0].ToNurbsCurve();
                }
            }
            // This is reached when AftTaperLoc exceeds FwdTaperLoc or the join did not give one
            // curve. The result is a constant profile at y = 1, with no taper.
            if (profile == null)
            {
                profile = new Rhino.Geometry.PolylineCurve(new Rhino.Geometry.Point3d[] {
                    new Rhino.Geometry.Point3d(0.0, 1.0, 0.0),
                    new Rhino.Geometry.Point3d(1.0, 1.0, 0.0) }).ToNurbsCurve();
            }

            // Width multiplies the rotated bottom direction; how that vector and the profile shape
            // the offset is decided inside StrakeOffset.Offset.
            this.CornerCurve = global::StrakeOffset.Offset(strakeNurbs, bottomDirection * this.Width, (Rhino.Geometry.Curve)profile);

            // Keep the offset on the surface.
            Rhino.Geometry.Curve[] curveArray1 = Rhino.Geometry.Curve.ProjectToBrep(this.CornerCurve, this.hullFace.DuplicateFace(false), sideDirection, e.RhinoDoc.ModelAbsoluteTolerance);
            // Only the first projected piece is kept; any further pieces from a split projection
            // are dropped.
            if (curveArray1 != null && curveArray1.Length > 0)
            {
                this.OffsetCurve = curveArray1[0];
            }
            else
            {
                this.OffsetCurve = null;
            }

            if (this.StrakeCurve != null)
            {
                e.Display.DrawCurve(this.StrakeCurve, Rhino.ApplicationSettings.AppearanceSettings.TrackingColor);
            }
            if (this.CornerCurve != null)
            {
                e.Display.DrawCurve(this.CornerCurve, Rhino.ApplicationSettings.AppearanceSettings.TrackingColor);
            }
            if (this.OffsetCurve != null)
            {
                e.Display.DrawCurve(this.OffsetCurve, Rhino.ApplicationSettings.AppearanceSettings.TrackingColor);
            }
            // The closing line needs all three curves; each one that exists has already been drawn
            // above.
            if (this.StrakeCurve == null || this.CornerCurve == null || this.OffsetCurve == null)
            {
                return;
            }

            // Close the aft end of the strake.
            Rhino.Geometry.Curve[] curves = new Rhino.Geometry.Curve[] { this.StrakeCurve, this.CornerCurve, this.OffsetCurve };
            // Start from each curve's start point; for any curve whose start ranks higher than its
            // end by Longitudinal(), use its end instead, so the same end of all three is joined.
            Rhino.Geometry.Point3d[] endPoints = new Rhino.Geometry.Point3d[] { this.StrakeCurve.PointAtStart, this.CornerCurve.PointAtStart, this.OffsetCurve.PointAtStart };
            // For example, if StrakeCurve's start has Longitudinal 5 and its end has 2, its end
            // point replaces the start in endPoints.
            for (int index = 0; index < curves.Length; index++)
            {
                Rhino.Geometry.Point3d start = curves[index].PointAtStart;
                Rhino.Geometry.Point3d end = curves[index].PointAtEnd;
                FenleLio.Geometry.IPoint3d startPoint = new FenleLio.Geometry.Point3d(start.X, start.Y, start.Z);
                FenleLio.Geometry.IPoint3d endPoint = new FenleLio.Geometry.Point3d(end.X, end.Y, end.Z);
                if (Pritatia.Utilities.OrcaManager.Instance.Longitudinal(startPoint) > Pritatia.Utilities.OrcaManager.Instance.Longitudinal(endPoint))
                {
                    endPoints[index] = end;
                }
            }
            // Draws one polyline through the three chosen points, in the order strake, corner,
            // offset.
            e.Display.DrawPolyline(endPoints, Rhino.ApplicationSettings.AppearanceSettings.TrackingColor);
        }
    }
}

/*
 * Lets the user pick a point on one BrepFace and, while the cursor moves, previews a curve through
 * it on that face in the tracking colour. The face passed to the constructor is the only geometry
 * used. Callers set CurveType and the related settings before the pick runs. Each redraw can
 * replace StrakeCurve with an isocurve at the cursor's surface parameters or a planar contour
 * through the cursor, and StrakeCurve stays readable once the pick ends.
 */
namespace Pritatia
{
    public class CustomGetSurfaceCurve : Rhino.Input.Custom.GetPoint
    {
        // Store a reference to the brep face (a single face of a BRep object)
        private Rhino.Geometry.BrepFace face;
        // Store the type of curve to get when running the GetPoint command
        private CustomGetSurfaceCurve.SurfaceCurveType curveType;

        /// <summary>
        /// Only Isoparameter and Section compute a curve in OnDynamicDraw. Unknown and Select
        /// compute none and only redraw whatever StrakeCurve already holds.
        /// </summary>
        public enum SurfaceCurveType : int
        {
            Unknown = 0,
            Isoparameter = 1,
            Section = 2,
            Select = 3,
        }

        public CustomGetSurfaceCurve.SurfaceCurveType CurveType
        {
            get => curveType;
            set => curveType = value;
        }

        // Store the isocurve direction of 0 or 1
        private int isoDirection;

        public int IsoDirection
        {
            get => isoDirection;
            set => isoDirection = value;
        }

        // Store a reference to the type of section
        private Pritatia.Geometry.SectionType sectionType;
        public Pritatia.Geometry.SectionType SectionType
        {
            get => sectionType;
            set => sectionType = value;
        }

        // Store the bottom angle
        private double bottomAngle;
        public double BottomAngle
        {
            get => bottomAngle;
            set => bottomAngle = value;
        }

        // Store the side angle
        private double sideAngle;
        public double SideAngle
        {
            get => sideAngle;
            set => sideAngle = value;
        }

        // Store the width
        private double width;
        public double Width
        {
            get => width;
            set => width = value;
        }

        // Store the taper location
        private double taperLoc;
        public double TaperLoc
        {
            get => taperLoc;
            set => taperLoc = value;
        }

        // Store the start point
        private System.Nullable<Rhino.Geometry.Point3d> startPt;
        public System.Nullable<Rhino.Geometry.Point3d> StartPt
        {
            get => startPt;
            set => startPt = value;
        }

        // Store the end point
        private System.Nullable<Rhino.Geometry.Point3d> endPt;
        public System.Nullable<Rhino.Geometry.Point3d> EndPt
        {
            get => endPt;
            set => endPt = value;
        }

        // Store a reference to the strake curve
        private Rhino.Geometry.Curve strakeCurve;
        public Rhino.Geometry.Curve StrakeCurve
        {
            get => strakeCurve;
            set => strakeCurve = value;
        }

        /// <summary>
        /// Throws if face is null. CurveType is not set here, so it stays at its default, Unknown,
        /// and no curve is computed until a caller sets it.
        /// </summary>
        public CustomGetSurfaceCurve(Rhino.Geometry.BrepFace face)
        {
            this.face = face ?? throw new System.ArgumentNullException("Null surface passed into custom getter.");
            IsoDirection = 0;
            SectionType = Pritatia.Geometry.SectionType.HardChine;
            BottomAngle = 0.0;
            SideAngle = 0.0;
            Width = 0.05;
            TaperLoc = 0.5;
            StrakeCurve = null;
        }

        protected override void OnDynamicDraw(Rhino.Input.Custom.GetPointDrawEventArgs e)
        {
            base.OnDynamicDraw(e);

            if (face is null)
            {
                return;
            }

            // Applied on every redraw so the picked point stays on this face. Passing false keeps
            // points that are off the face from being picked.
            base.Constrain(face, false);

            double uu;
            double vv;
            // If ClosestPoint fails, no new isocurve is made this frame.
            if (CurveType == CustomGetSurfaceCurve.SurfaceCurveType.Isoparameter
                && ((Rhino.Geometry.Surface)face).ClosestPoint(e.CurrentPoint, out uu, out vv))
            {
                // The second argument is the parameter held fixed. For example, with IsoDirection
                // 1 and the cursor at (u=0.3, v=0.7), u=0.3 is passed. Any other IsoDirection
                // passes v=0.7.
                Rhino.Geometry.Curve[] isoCurves = face.TrimAwareIsoCurve(IsoDirection, IsoDirection == 1 ? uu : vv);

                if (isoCurves is null) { }
                else if (isoCurves.Length == 0) { }
                else
                {
                    // Trimming can split the isocurve into several pieces, and only the first is
                    // kept.
                    StrakeCurve = isoCurves[0];
                }
            }
            else if (CurveType == CustomGetSurfaceCurve.SurfaceCurveType.Section)
            {
                Rhino.Geometry.Vector3d normal;

                // HardChine cuts with a plane facing the port vector, Round with one facing the up
                // vector, and every other section type with one facing the forward vector. All
                // three vectors come from the OrcaManager singleton.
                switch (SectionType)
                {
                    case Pritatia.Geometry.SectionType.HardChine:
                        normal = new Rhino.Geometry.Vector3d(Pritatia.Utilities.OrcaManager.Instance.PortVector().x, Pritatia.Utilities.OrcaManager.Instance.PortVector().y, Pritatia.Utilities.OrcaManager.Instance.PortVector().z);
                        break;
                    case Pritatia.Geometry.SectionType.Round:
                        normal = new Rhino.Geometry.Vector3d(Pritatia.Utilities.OrcaManager.Instance.UpVector().x, Pritatia.Utilities.OrcaManager.Instance.UpVector().y, Pritatia.Utilities.OrcaManager.Instance.UpVector().z);
                        break;
                    default:
                        normal = new Rhino.Geometry.Vector3d(Pritatia.Utilities.OrcaManager.Instance.ForwardVector().x, Pritatia.Utilities.OrcaManager.Instance.ForwardVector().y, Pritatia.Utilities.OrcaManager.Instance.ForwardVector().z);
                        break;
                }

                Rhino.Geometry.Plane plane = new Rhino.Geometry.Plane(e.CurrentPoint, normal);
                // The face is duplicated as a standalone Brep so it can be contoured by the plane
                // through the cursor. If several contour curves result, only the first is kept.
                Rhino.Geometry.Curve[] crvArray = Rhino.Geometry.Brep.CreateContourCurves(face.DuplicateFace(false), plane);

                if (crvArray is null) { }
                else if (crvArray.Length == 0) { }
                else
                {
                    StrakeCurve = crvArray[0];
                }
            }

            // StrakeCurve is not cleared between frames. When nothing new is found, the curve from
            // an earlier frame is drawn again.
            if (StrakeCurve is null)
            {
                return;
            }

            e.Display.DrawCurve(StrakeCurve, Rhino.ApplicationSettings.AppearanceSettings.TrackingColor);
        }
    }
}

/*
 * Keeps a viewing setup and turns it into OpenTK view and projection matrices. The setup is an eye
 * position, a target point and an up vector held as change-reporting geometry objects, plus field
 * of view, viewport size, clip distances and projection kind. The moving methods wrap their
 * changes in a batch opened and closed through DeferCameraEvents, and closing a batch raises
 * CameraChanged. Property setters, and changes reported by the three geometry objects, raise the
 * event directly. Zooming to a window, panning, fitting and the projection matrix all divide by
 * the viewport size, which starts at 1 × 1 until SetViewPort is called.
 */
using System;
using System.Drawing;
using FenleLio.Geometry;
using FenleLio.Framework;

using OpenTK;
using Vector3d = OpenTK.Vector3d;

namespace FenleLio.Graphics3d
{
    public class Camera
    {
        public enum Projection
        {
            Perspective = 0,
            Parallel = 1,
            Ortho2d = 2,
            /// <summary>
            /// Pixel-sized orthographic view used by the overlay viewports.
            /// </summary>
            Orthographic = Ortho2d,
            /// <summary>
            /// No projection chosen; the projection matrix is then the identity.
            /// </summary>
            Unknown = -1
        };

        public delegate void CameraChangedDelegate();
        public event CameraChangedDelegate CameraChanged;

        /// <summary>
        /// Only written through DeferCameraEvents, and Fire_CameraChanged does not read it, so it
        /// marks an open batch rather than muting events.
        /// </summary>
        private bool _deferCameraEvents;
        private bool DeferCameraEvents
        {
            set
            {
                // Only a true-to-false change raises CameraChanged, and only once. Setting false
                // when already false does nothing, so an outer batch that calls an inner batched
                // method gets one event, from the inner release.
                if (_deferCameraEvents && !value)
                {
                    Fire_CameraChanged();
                }
                _deferCameraEvents = value;
            }
        }

        private void Fire_CameraChanged()
        {
            if (CameraChanged != null)
            {
                CameraChanged();
            }
        }

        /// <summary>
        /// The defaults put the eye one unit along +X, looking at the origin with +Z up, so a new
        /// camera already has a non-degenerate view.
        /// </summary>
        Point3d _position = new Point3d(1.0, 0.0, 0.0);	// This is a point in world coords
        Point3d _target = new Point3d();				// This is a point in world coords
        FenleLio.Geometry.Vector3d _up = new FenleLio.Geometry.Vector3d(0.0, 0.0, 1.0);	// Up vector, normalized

        public Camera()
        {
            // Any change these three objects report raises CameraChanged at once through
            // GeometryChanged.
            this._position.GeometryChanged += GeometryChanged;
            this._target.GeometryChanged += GeometryChanged;
            this._up.GeometryChanged += GeometryChanged;
            this.ZoomScaleFactor = 1.0;
        }

        void GeometryChanged(object sender, EventArgs e)
        {
            this.Fire_CameraChanged();
        }

        public Camera(IPoint3d position, IPoint3d target, IVector3d up) : this()
        {
            // The existing objects are updated in place rather than replaced, so the handlers
            // attached in the chained constructor stay subscribed.
            this._position.SetCanonical(position);
            this._target.SetCanonical(target);
            this._up.SetCanonical(up);
        }

        // Accessors and setters
        public IPoint3d Position
        {
            // Returns the live object, so callers see later moves without asking again.
            get { return this._position; }
        }

        public IPoint3d Target
        {
            get { return this._target; }
        }
        
        public IVector3d Up
        {
            get { return this._up; }
        }

        public double ZoomScaleFactor { get; set; }

        /// <summary>
        /// Only PanView reads this, in perspective mode, to measure how far the geometry is from
        /// the eye, so it must be set before a perspective pan.
        /// </summary>
        public Extent3d ViewGeometryBounds { get; set; }

        public void Zoom(double dist)
        {
            DeferCameraEvents = true;
            // The move is built along eye-space Z and turned into world space by the inverse
            // look-at matrix, with TransformVector ignoring translation. Eye space looks down −Z,
            // so a positive distance moves the eye back from the target; dist 2 with
            // ZoomScaleFactor 1.5 moves it 3 units, and the target stays put.
            Vector3d dir = new Vector3d(0, 0, dist * this.ZoomScaleFactor);
            Matrix4d rot = Matrix4d.Invert(this.LookAtRotation());
            dir = Vector3d.TransformVector(dir, rot);
            this._position.Value = new Point3DVal(_position.X + dir.X, _position.Y + dir.Y, _position.Z + dir.Z);
            DeferCameraEvents = false;
        }

        public void ZoomWindow(Rectangle rect)
        {
            // This adjusts the view so that the center of the view is at the
            // center of the input rectangle, and the frustum is modified so that
            // the object bounds in the X and Y axes are within the frustum
            // at the screen.

            DeferCameraEvents = true;
            // Calculate where the center of the window is, relative to the middle of the screen
            double offsetX = (rect.X + (rect.Width * 0.5)) / _viewportWidth - 0.5;
            // offsetX and offsetY give the rectangle centre relative to the viewport centre as
            // fractions of its size, with Y flipped so up is positive; on an 800 × 600 viewport, a
            // rectangle at X 400 and width 200 gives 500/800 − 0.5 = 0.125.
            double offsetY = 0.5 - (rect.Y + (rect.Height * 0.5)) / _viewportHeight;

            FenleLio.Geometry.Vector3d toCenter = _target - _position;
            // The frustum height and width are measured at the target's distance, from the
            // vertical field of view and the viewport aspect.
            double frustHeight = toCenter.Length * System.Math.Tan(0.5 * _fieldOfView) * 2.0;
            double frustWidth = frustHeight * _viewportWidth / _viewportHeight;
            FenleLio.Geometry.Vector3d v1 = toCenter * _up;
            FenleLio.Geometry.Vector3d v2 = v1 * toCenter;
            // v1 and v2 are rescaled to signed world distances, so the offset fractions become
            // distances across and up the target plane.
            v1 = v1 * (offsetX * frustWidth / v1.Length);
            v2 = v2 * (offsetY * frustHeight / v2.Length);
            IVector3d vt = _target.ToVectorFromOrigin().Add(v1 + v2);
            this._target.Value = new Point3DVal(vt.Value);
            // The position is shifted by the same offset as the target, so the viewing direction
            // and distance do not change.
            vt = _position.ToVectorFromOrigin().Add(v1 + v2);
            this._position.Value = new Point3DVal(vt.X, vt.Y, vt.Z);

            // The new field of view covers only the rectangle's share of the old frustum height: a
            // rectangle 150 pixels tall on a 600-pixel viewport leaves a frustum a quarter as tall
            // at the target. Setting FieldOfView raises CameraChanged right away.
            FieldOfView = System.Math.Atan(0.5 * frustHeight * (rect.Height / _viewportHeight) / toCenter.Length) * 2.0;
            DeferCameraEvents = false;
        }

        public void MoveTarget(double dist)
        {
            DeferCameraEvents = true;
            FenleLio.Geometry.Vector3d dirVector = _target - _position;
            double current = dirVector.Length;
            // The new distance is clamped to at least _nearClip; from 10 units away, dist −15
            // leaves the target 0.01 units in front of the eye. The direction is kept and the
            // position does not move.
            double newDist = System.Math.Max(current + dist, this._nearClip);
            var newTarget = this._position.ToVectorFromOrigin().Add(dirVector * (newDist / current));
            this._target.Value = new Point3DVal(newTarget.X, newTarget.Y, newTarget.Z);
            DeferCameraEvents = false;
        }

        /// <summary>
        /// Returns the OpenTK look-at view matrix for the current position, target and up,
        /// translation included.
        /// </summary>
        private Matrix4d LookAtRotation()
        {
            return Matrix4d.LookAt(_position.X, _position.Y, _position.Z, _target.X, _target.Y, _target.Z, _up.X, _up.Y, _up.Z);
        }

        // Rotate the camera around the target.
        public void Spin(Quaterniond quat)
        {
            DeferCameraEvents = true;
            Matrix4d rot = LookAtRotation();
            Matrix4d imatrix = Matrix4d.Invert(rot);	// Do this now, before we change rot.

            quat.Normalize();
            // Angle and axis come from the normalised quaternion: the angle is 2·acos(w) and the
            // axis is xyz divided by sin(angle/2), so w = cos 30° gives a 60° turn with qScale
            // 0.5. Below 0.0005, a near-zero rotation, xyz is used unscaled.
            double qAngle = 2.0 * System.Math.Acos(quat.W);
            double qScale = System.Math.Sqrt(1.0 - quat.W * quat.W);
            // crude, kind of paranoid way to make sure we get a normalized axis vector.  In theory qScale should have length 1, but
            // there have been cases where it's at ~0.999943, which is enough to throw the results off.
            Vector3d qAxis = quat.Xyz / (qScale > 0.0005f ? qScale : 1.0);

            // The inverse axis-angle rotation is conjugated by the look-at matrix, so the
            // quaternion's axis is read in eye coordinates while the result acts on world vectors.
            rot = rot * Matrix4d.Invert(Matrix4d.CreateFromAxisAngle(qAxis, qAngle)) * imatrix;
            // Only the offset from target to eye is rotated, so the eye orbits the target at a
            // fixed distance.
            var cam1 = _position - _target;
            Vector3d currentVector = new Vector3d(cam1.X, cam1.Y, cam1.Z);
            currentVector = Vector3d.TransformVector(currentVector, rot);
            // Set camera position = camera target + spin vector.
            _position.Value = new Point3DVal(_target.X + currentVector.X, _target.Y + currentVector.Y, _target.Z + currentVector.Z);
            // Set camera up vector = spin matrix * camera up vector
            currentVector.X = _up.X;
            currentVector.Y = _up.Y;
            currentVector.Z = _up.Z;
            // The up vector is turned by the same matrix so it stays consistent with the new eye
            // position; for a pure rotation TransformNormal gives the same result as
            // TransformVector.
            currentVector = Vector3d.TransformNormal(currentVector, rot);
            _up.Value = new Vector3DVal(currentVector.X, currentVector.Y, currentVector.Z);
            DeferCameraEvents = false;
        }

        public void PanWorld(IVector3d pan)
        {
            PanWorld(pan.X, pan.Y, pan.Z);
        }

        private void PanWorld(double x, double y, double z)
        {
            DeferCameraEvents = true;
            // Eye and target move by the same amount, so the view direction and distance are
            // unchanged.
            this._position.Value = new Point3DVal(_position.X + x, _position.Y + y, _position.Z + z);
            this._target.Value = new Point3DVal(_target.X + x, _target.Y + y, _target.Z + z);
            DeferCameraEvents = false;
        }

        public void TransformCamera(AffineMatrix3DVal transform)
        {
            DeferCameraEvents = true;

            // Only position and target are transformed; the up vector is left as it was.
            this._position.Value = transform.TransformPoint(this._position.Value);
            this._target.Value = transform.TransformPoint(this._target.Value);

            DeferCameraEvents = false;
        }


        public void PanView(IPoint3d p1 = null, IPoint3d p2 = null)
        {
            DeferCameraEvents = true;
            // t maps view-space points back into world space.
            Matrix4 t = Matrix4.Invert(ViewMatrix);
            double scale = 1.0;
            Vector3 vp1 = new Vector3((float)(-1 * p1.X), (float)p1.Y, (float)p1.Z), vp2 = new Vector3((float)(-1 * p2.X), (float)p2.Y, (float)p2.Z);
            float viewH = 0;
            if (Projection.Perspective == _projection)
            {
                // In perspective, viewH is the half-height of the view at the near plane. scale is
                // the distance from the eye to the centre of ViewGeometryBounds divided by the
                // near distance, which stretches a near-plane shift out to the geometry's depth.
                viewH = (float)_nearClip * (float)System.Math.Tan(0.5 * _fieldOfView);
                scale = Point3DVal.Subtract(Point3DVal.MeanPosition(new Point3DVal[] { this.ViewGeometryBounds.Min, this.ViewGeometryBounds.Max }), _position.Value).Length / _nearClip;
            }
            else if (Projection.Parallel == _projection)
            {
                // In parallel projection, the half-height matches half the height
                // CreateOrthographic gets in ProjectionMatrix: it grows with the eye–target
                // distance and with the field of view relative to 90°.
                viewH = (float)((_position - _target).Length * (_fieldOfView / (System.Math.PI / 2.0)) * (_viewportHeight / _viewportWidth));
            }
            else
            {
                // Ortho2d and Unknown projections leave the camera where it is.
                return;
            }
            // viewW is the matching half-width at the viewport aspect.
            float viewW = viewH * (float)(_viewportWidth / _viewportHeight);
            // Now convert from device to world coordinates
            vp1.Y = (vp1.Y / (float)_viewportHeight - 0.5f) * viewH * 2.0f;
            // Device coordinates become view-plane offsets spanning ±viewW and ±viewH. X was
            // negated above, so pixel 0 maps to +viewW and the right edge to −viewW, while Y pixel
            // 0 maps to −viewH.
            vp1.X = (vp1.X / (float)_viewportWidth + 0.5f) * viewW * 2.0f;
            vp2.Y = (vp2.Y / (float)_viewportHeight - 0.5f) * viewH * 2.0f;
            vp2.X = (vp2.X / (float)_viewportWidth + 0.5f) * viewW * 2.0f;
            Vector3 wp1 = Vector3.TransformPosition(vp1, t);
            Vector3 wp2 = Vector3.TransformPosition(vp2, t);
            // Only the difference between the two world points is used, scaled up in perspective
            // mode. PanWorld's own release raises CameraChanged, so the release on the next line
            // finds the flag already cleared and fires nothing more.
            PanWorld(scale * (wp2.X - wp1.X), scale * (wp2.Y - wp1.Y), scale * (wp2.Z - wp1.Z));
            DeferCameraEvents = false;
        }

        public void FitToBox(Point3DVal boxMin, Point3DVal boxMax)
        {
            // The fit runs unless all six coordinates pass MathUtil.IsMinOrMaxDouble.
            if (!MathUtil.IsMinOrMaxDouble(boxMin.X) || !MathUtil.IsMinOrMaxDouble(boxMin.Y) || !MathUtil.IsMinOrMaxDouble(boxMin.Z) ||
                !MathUtil.IsMinOrMaxDouble(boxMax.X) || !MathUtil.IsMinOrMaxDouble(boxMax.Y) || !MathUtil.IsMinOrMaxDouble(boxMax.Z))
            {
                DeferCameraEvents = true;
                // The field of view is reset to the default directly, so this step alone raises no
                // event.
                _fieldOfView = _defaultFieldOfView;
                // Store initial direction
                IVector3d direction = _position.ToVectorFromOrigin().Subtract(_target.ToVectorFromOrigin());

                // The target moves to the box centre and the eye keeps its old offset from it, so
                // direction and distance are unchanged at this point.
                _target.Value = new Point3DVal((boxMin.X + boxMax.X) * 0.5, (boxMin.Y + boxMax.Y) * 0.5, (boxMin.Z + boxMax.Z) * 0.5);
                var pos = _target.ToVectorFromOrigin().Add(direction);
                _position.Value = new Point3DVal( pos.X, pos.Y, pos.Z);
                
                // Get the viewport angle in the z dimension.
                double xAngle = System.Math.Atan(_nearClip * System.Math.Tan(0.5 * _fieldOfView) * (_viewportWidth / _viewportHeight) / _nearClip); // Angle in x direction
                
                // xAngle is the horizontal half-angle, atan(tan(fov/2)·aspect), since the
                // near-clip factors cancel; with the default 45° and a 4:3 viewport it is about
                // atan(0.414 × 1.333) ≈ 0.505 rad. zChange collects the largest amount any corner
                // lies outside the frustum, and zChange0 the smallest margin of a corner inside
                // it.
                double zChange = 0.0;
                double zChange0 = double.MaxValue;
                
                // The look-at matrix is taken after the moves above, so corners are measured from
                // the recentred eye.
                Matrix4d mat = LookAtRotation();
                Point3DVal[] limits = new Point3DVal[] { boxMin, boxMax };
                // For each corner of the box, calculate the z delta from the direction parameters
                for (int i = 0; i != 2; ++i)
                {
                    for (int j = 0; j != 2; ++j)
                    {
                        for (int k = 0; k != 2; ++k)
                        {
                            // testpt is in eye coords
                            Vector3d testPt = Vector3d.Transform(new Vector3d(limits[i].X, limits[j].Y, limits[k].Z), mat);
                            // zYRatio is the eye-space Z at which the vertical frustum edge
                            // reaches the corner's Y; since visible points have negative Z, a
                            // corner with a larger Z lies outside that edge.
                            double zYRatio = -1.0 * System.Math.Abs(testPt.Y / System.Math.Tan(_fieldOfView * 0.5));
                            
                            if (zYRatio < testPt.Z)
                            {
                                zChange = System.Math.Max(zChange, testPt.Z - zYRatio); // Point is above, we want to lower the camera
                            }
                            else
                            {
                                zChange0 = System.Math.Min(zChange0, zYRatio - testPt.Z);
                            }
                            
                            // The same test against the horizontal frustum edge, using xAngle.
                            double zXRatio = -1.0 * System.Math.Abs(testPt.X / System.Math.Tan(xAngle));
                            
                            if (zXRatio < testPt.Z)
                            {
                                zChange = System.Math.Max(zChange, testPt.Z - zXRatio); // Point is right or left
                            }
                            else
                            {
                                zChange0 = System.Math.Min(zChange0, zXRatio - testPt.Z);
                            }
                        }
                    }
                }

                // Now we need to move the camera away as needed; if zChanges are negative, we need to move it away an extra zChange
                if (zChange > 0)
                {
                    // If any corner is outside, the eye backs away by the largest shortfall; with
                    // a 10-unit offset and zChange 5 the factor is 1.5, leaving it 15 units from
                    // the target.
                    var fartherPos = _target.ToVectorFromOrigin().Add(direction.ScalarMultiply(1.0 + (zChange / direction.Length)));
                    _position.Value = new Point3DVal(fartherPos.X,fartherPos.Y,fartherPos.Z);
                }
                else if (zChange0 < double.MaxValue)
                {
                    // Otherwise the eye moves in by the smallest margin, so the tightest corner
                    // meets a frustum edge; zChange0 of 3 on a 10-unit offset gives factor 0.7 and
                    // a distance of 7.
                    var closerPos = _target.ToVectorFromOrigin().Add(direction.ScalarMultiply(1.0 - zChange0 / direction.Length));
                    _position.Value = new Point3DVal(closerPos.X, closerPos.Y, closerPos.Z);
                }

                DeferCameraEvents = false;
            }
        }

        public void SetCanonical(Camera cam)
        {
            DeferCameraEvents = true;
            // Each Value is assigned, so this camera keeps its own position, target and up objects
            // and the handlers on them. ZoomScaleFactor and ViewGeometryBounds are not copied.
            this._position.Value = cam._position.Value;
            this._target.Value = cam._target.Value;
            this._up.Value = cam._up.Value;
            this._fieldOfView = cam.FieldOfView;// We're using the accessors here, because we don't need the action being taken for a
            this._viewportHeight = cam.ViewportHeight;// side effect - and we don't want to fire a bunch of stuff unnecessarily.
            this._viewportWidth = cam.ViewportWidth;
            this._nearClip = cam.NearClip;
            this._farClip = cam.FarClip;
            this._projection = cam.ProjectionType;
            
            DeferCameraEvents = false;
        }

        public double FieldOfView
        {
            get
            {
                return this._fieldOfView;
            }
            set
            {
                this._fieldOfView = value;
                // Raises CameraChanged immediately, whereas FitToBox and SetCanonical write
                // _fieldOfView directly and rely on their batch release.
                Fire_CameraChanged();
            }
        }

        public void SetViewPort(double width, double height)
        {
            // Don't do any zooming, just reorient the aspect ratio.

            if (!(this._viewportWidth == width && this._viewportHeight == height))
            {
                // The event fires only when the size really changes, so resizing to the current
                // size does nothing.
                this._viewportWidth = width;
                this._viewportHeight = height;

                Fire_CameraChanged();
            }
        }

        public double ViewportWidth
        {
            get
            {
                return this._viewportWidth;
            }
        }

        public double ViewportHeight
        {
            get
            {
                return this._viewportHeight;
            }
        }

        public double NearClip
        {
            get
            {
                return this._nearClip;
            }
            set
            {
                this._nearClip = value;
                Fire_CameraChanged();
            }
        }

        public double FarClip
        {
            get
            {
                return this._farClip;
            }
            set
            {
                this._farClip = value;
                Fire_CameraChanged();
            }
        }

        public Projection ProjectionType
        {
            get
            {
                return this._projection;
            }
            set
            {
                this._projection = value;
                Fire_CameraChanged();
            }
        }

        public Matrix4 ProjectionMatrix
        {
            get
            {
                // The aspect is width over height, which is 1 for the default 1 × 1 viewport.
                var aspectRatio = (float)(_viewportWidth / _viewportHeight);
                
                switch (this._projection)
                {
                    case Projection.Perspective:
                        return Matrix4.CreatePerspectiveFieldOfView((float)(this._fieldOfView), aspectRatio, (float)(this._nearClip), (float)(this._farClip));
                    case Projection.Parallel:
                        // The parallel view width is 2·distance·fov/(π/2), which at the default
                        // 45° equals the eye–target distance, so 10 units away on a 4:3 viewport
                        // gives a 10 × 7.5 view volume.
                        float projSize = (float)(2.0 * (this._position - this._target).Length * (this._fieldOfView / (System.Math.PI / 2.0)));
                        return Matrix4.CreateOrthographic(projSize, projSize / aspectRatio, (float)this._nearClip, (float)this._farClip);
                    case Projection.Ortho2d:
                        // Maps a box the size of the viewport in pixels, centred on the origin,
                        // with near 1 and far −1.
                        return Matrix4.CreateOrthographic((float)_viewportWidth, (float)_viewportHeight, 1f, -1f);
                    default:
                        return Matrix4.Identity;
                }
            }
        }

        public Matrix4 ViewMatrix
        {
            get
            {
                var rot = this.LookAtRotation();
                // Each double element of the look-at matrix is narrowed to float for the
                // single-precision Matrix4.
                var m4 = new Matrix4((float)rot.M11, (float)rot.M12, (float)rot.M13, (float)rot.M14,
                                    (float)rot.M21, (float)rot.M22, (float)rot.M23, (float)rot.M24,
                                    (float)rot.M31, (float)rot.M32, (float)rot.M33, (float)rot.M34,
                                    (float)rot.M41, (float)rot.M42, (float)rot.M43, (float)rot.M44 );
                return m4;
            }
        }

        public Rectangle GetRectangleAtAspectRatio(Rectangle initialRect)
        {
            // Return a rectangle that has the exact same aspect ratio as the current viewport size;
            // Subject to the constraint that the returned rectangle entirely encloses the initialRect.

            int newHeight = System.Math.Abs((int)(initialRect.Height * (_viewportWidth / _viewportHeight)));
            // newHeight is the width a rectangle of this height needs at the viewport aspect, and
            // newWidth is the height this width needs. On 800 × 600, a 100 × 90 rectangle gives
            // newHeight 120, wider than 100, so the width becomes 120; a 200 × 90 one instead
            // gives newWidth 150 > 90, so the height grows to 150.
            int newWidth = System.Math.Abs((int)(initialRect.Width * (_viewportHeight / _viewportWidth)));
            Rectangle returnRect = initialRect;
            if (newHeight > System.Math.Abs(initialRect.Width))
            {
                // The original sign is reapplied, so a rectangle dragged up or left keeps its
                // direction; the int casts above truncate.
                returnRect = new Rectangle(initialRect.X, initialRect.Y,
                                            System.Math.Sign(initialRect.Width) * newHeight,
                                            initialRect.Height);
            }
            else if (newWidth > System.Math.Abs(initialRect.Height))
            {
                returnRect = new Rectangle(initialRect.X, initialRect.Y,
                                            initialRect.Width,
                                            System.Math.Sign(initialRect.Height) * newWidth);
            }
            return returnRect;
        }

        /// <summary>
        /// Perspective has value 0, so this default gives new cameras a perspective projection.
        /// </summary>
        private Projection _projection;
        private double _fieldOfView = _defaultFieldOfView;
        private double _viewportHeight = 1.0;
        private double _viewportWidth = 1.0;
        /// <summary>
        /// Also bounds how close MoveTarget may bring the target, and sets the plane PanView
        /// measures against in perspective.
        /// </summary>
        private double _nearClip = 0.01;
        private double _farClip = 1000.0;
        /// <summary>
        /// π/4, that is 45°; FitToBox resets the field of view to this value.
        /// </summary>
        private const double _defaultFieldOfView = System.Math.PI * 0.25;
    }
}

/*
 * Collects a sphere in two steps. Get first asks for a centre with RhinoGet.GetPoint, then uses
 * this GetPoint itself for the radius, taking either a typed number or a picked point. While the
 * radius is being picked, OnDynamicDraw previews the sphere from the stored centre and the cursor.
 * pointResult and centerPoint carry the first step's outcome into that preview.
 */
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;

namespace Pritatia
{
    public class CustomGetSphere : GetPoint
    {
        private string centerPrompt;

        private string radiusPrompt;

        /// <summary>
        /// Set by Get and checked by the preview, which draws only after a successful centre pick.
        /// </summary>
        private Rhino.Commands.Result pointResult = Rhino.Commands.Result.Nothing;

        private Point3d centerPoint = Point3d.Unset;

        public CustomGetSphere(string centerPrompt = "Select the center of the sphere.", string radiusPrompt = "Select point defining the radius of the sphere.")
        {
            this.centerPrompt = centerPrompt;
            this.radiusPrompt = radiusPrompt;
        }

        /// <summary>
        /// A null or empty argument leaves that prompt unchanged.
        /// </summary>
        public void SetPrompts(string centerPrompt, string radiusPrompt)
        {
            if (!string.IsNullOrEmpty(centerPrompt))
            {
                this.centerPrompt = centerPrompt;
            }
            if (string.IsNullOrEmpty(radiusPrompt))
            {
                return;
            }
            this.radiusPrompt = radiusPrompt;
        }

        public Rhino.Commands.Result Get(out Sphere sphere)
        {
            sphere = Sphere.Unset;
            this.pointResult = Rhino.Commands.Result.Nothing;
            try
            {
                // Any centre result other than Success, including a cancel, is reported as
                // Failure.
                Rhino.Commands.Result result = this.pointResult = RhinoGet.GetPoint(this.centerPrompt, false, out this.centerPoint);
                if (result != Rhino.Commands.Result.Success)
                {
                    return Rhino.Commands.Result.Failure;
                }
                base.SetCommandPrompt(this.radiusPrompt);
                // Lets the user type a radius instead of picking one; the second argument is
                // false, so zero is not accepted.
                base.AcceptNumber(true, false);
                Rhino.Input.GetResult getResult = base.Get(true);
                if (getResult == Rhino.Input.GetResult.Number)
                {
                    sphere = new Sphere(this.centerPoint, base.Number());
                    return Rhino.Commands.Result.Success;
                }
                if (getResult == Rhino.Input.GetResult.Point)
                {
                    // A picked point sets the radius to its full 3D distance from the centre.
                    sphere = new Sphere(this.centerPoint, (base.Point() - this.centerPoint).Length);
                    return Rhino.Commands.Result.Success;
                }
                // Any other get result returns Cancel and leaves sphere Unset.
                return Rhino.Commands.Result.Cancel;
            }
            catch
            {
            }
            // An exception from either step is caught and reported as Failure.
            return Rhino.Commands.Result.Failure;
        }

        protected override void OnDynamicDraw(GetPointDrawEventArgs e)
        {
            base.OnDynamicDraw(e);
            if (this.pointResult != Rhino.Commands.Result.Success)
            {
                return;
            }
            if (!this.centerPoint.IsValid)
            {
                return;
            }
            Plane plane;
            if (!e.Viewport.GetCameraFrame(out plane))
            {
                return;
            }
            // The radius is measured between the two points' projections onto the camera plane, so
            // movement along the view direction does not change it; a cursor differing from the
            // centre only in depth gives radius 0.
            Sphere sphere = new Sphere(this.centerPoint, (plane.ClosestPoint(e.CurrentPoint) - plane.ClosestPoint(this.centerPoint)).Length);
            e.Display.DrawSphere(sphere, base.DynamicDrawColor);
        }
    }
}

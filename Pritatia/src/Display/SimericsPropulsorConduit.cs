/*
 * Draws a propulsor preview from a base point, a normal vector, an outer and an inner radius, and
 * a duct length. Each frame it draws the base point and an arrow along the normal. When the radius
 * is nonzero it draws either two circles or a shaded ring cylinder, depending on the duct length.
 */
using Rhino;
using Rhino.Display;
using Rhino.Geometry;

namespace Pritatia.Display
{
	public class SimericsPropulsorConduit : DisplayConduit
	{
		private double m_radius;

		private double m_innerRadius;

		/// <summary>
		/// Used as the duct length; zero selects the circle outline instead of the solid.
		/// </summary>
		private double m_ducted = 0;
		
		private Point3d m_basePoint;
        
        private Vector3d m_normalVec;

        /// <summary>
        /// The material takes the selection color when the conduit is created.
        /// </summary>
        DisplayMaterial material = new DisplayMaterial(Rhino.ApplicationSettings.AppearanceSettings.SelectedObjectColor);

        public SimericsPropulsorConduit()
		{
		}

        protected override void PostDrawObjects(DrawEventArgs e) {
			base.PostDrawObjects(e);
            // Any exception while drawing is caught, so that frame's drawing just stops early.
            try
            {
                e.Display.DrawPoint(m_basePoint, PointStyle.Simple, 4, Rhino.ApplicationSettings.AppearanceSettings.TrackingColor);
                // The arrow length is duct plus radius, or duct plus 1 when the radius is zero;
                // for duct 2 and radius 3 it is 5.
                e.Display.DrawArrow(new Line(m_basePoint, m_normalVec, FenleLio.Math.Utility.IsZero(m_radius) ? m_ducted + 1 : m_ducted + m_radius), Rhino.ApplicationSettings.AppearanceSettings.SelectedObjectColor);
                // The circle plane's normal points against the normal vector, so a cylinder built
                // on it extends opposite the arrow.
                Circle circle = new Circle(new Plane(m_basePoint, -m_normalVec), m_basePoint, m_radius);
                Circle innerCircle = new Circle(new Plane(m_basePoint, -m_normalVec), m_basePoint, m_innerRadius);

                var nurbsCircle = NurbsCurve.CreateFromCircle(innerCircle);
                var nurbsCircle2 = NurbsCurve.CreateFromCircle(circle);

                // With a zero radius only the point and arrow are drawn.
                if (FenleLio.Math.Utility.IsZero(m_radius)) 
                {
                    return;
                }

                if (FenleLio.Math.Utility.IsZero(m_ducted)) 
                {
                    e.Display.DrawCircle(circle, Rhino.ApplicationSettings.AppearanceSettings.FeedbackColor);
                    e.Display.DrawCircle(innerCircle, Rhino.ApplicationSettings.AppearanceSettings.FeedbackColor);
                    circle.Translate(-m_normalVec * m_ducted);
                    innerCircle.Translate(-m_normalVec * m_ducted);
                    e.Display.DrawCircle(circle, Rhino.ApplicationSettings.AppearanceSettings.FeedbackColor);
                    e.Display.DrawCircle(innerCircle, Rhino.ApplicationSettings.AppearanceSettings.FeedbackColor);
                }
                else
                {
                    // Both cylinders have the duct length as height; subtracting the inner one
                    // leaves a tube whose wall lies between the inner and outer radius.
                    Brep brep = Brep.CreateFromCylinder(new Cylinder(circle, m_ducted), capBottom: true, capTop: true);
                    Brep[] brepArr = new Brep[1] { brep };
                    if (!FenleLio.Math.Utility.IsZero(m_innerRadius)) 
                    {
                        Brep innerCylinder = Brep.CreateFromCylinder(new Cylinder(innerCircle, m_ducted), capBottom: true, capTop: true);
                        brepArr = Brep.CreateBooleanDifference(brep, innerCylinder, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                    }

                    // The boolean difference can return null, and then no solid is drawn.
                    if (brepArr != null) {
                        foreach (var B in brepArr) {
                            e.Display.DrawBrepShaded(B, material);
                        }
                    }
                }
            }
            catch { }
		}
	}
}

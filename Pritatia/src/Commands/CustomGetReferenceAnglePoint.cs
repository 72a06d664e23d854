/*
 * Lets the user pick the second point of a rotation. On each mouse move it records the cursor as
 * the reference angle point, and DynamicDraw shows the breps unchanged plus a line from the
 * reference point to the cursor in the tracking color. ReferenceAnglePoint returns the point from
 * the last move.
 */
using RMA.Rhino;
using RMA.OpenNURBS;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Pritatia.Commands
{
    public class CustomGetReferenceAnglePoint : RMA.Rhino.MRhinoGetPoint
    {

        public CustomGetReferenceAnglePoint(): base()
        {
            m_reference_point = new On3dPoint();
            m_reference_angle_point = new On3dPoint();
            m_valid = false;
        }
        public void SetReferencePoint(IOn3dPoint reference_point)
        {
            m_reference_point = new On3dPoint(reference_point); //Note: NOT m_reference_point = (OnPoint) reference_point;
        }

        public void SetBreps(List<OnBrep> Breps)
        {
            // The caller's list itself is kept, so later changes to it show in the preview. This
            // must be called before drawing, since m_breps starts null.
            m_breps = Breps;
        }

        public bool CalculateGeometry(MRhinoViewport viewport, IOn3dPoint point)
        {
           
            m_reference_angle_point = new On3dPoint(point);

            // Only the validity of the new point decides whether DynamicDraw shows the preview.
            return m_reference_angle_point.IsValid();
        }


        public override void OnMouseMove(MRhinoViewport viewport, uint nFlags, IOn3dPoint point, Point view_wnd_point)
        {
            m_valid = CalculateGeometry(viewport, point);
            base.OnMouseMove(viewport, nFlags, point, view_wnd_point);
        }

        public override void DynamicDraw(IntPtr dc, MRhinoViewport viewport, IOn3dPoint point)
        {
            if (m_valid)
            {
                OnColor tracking_color = RMA.Rhino.RhUtil.RhinoApp().AppSettings().TrackingColor();
                OnColor previous_color = viewport.SetDrawColor(tracking_color);
                foreach (OnBrep brepLocal in m_breps)
                {       
                    if (brepLocal != null)
                    {
                        viewport.DrawBrep(brepLocal);
                    }
                }            
                // The line is drawn after the breps, from the fixed reference point to the current
                // cursor point.
                viewport.DrawLine(m_reference_point, m_reference_angle_point);
                viewport.SetDrawColor(previous_color);
            }
            base.DynamicDraw(dc, viewport, point);
        }

        public On3dPoint ReferenceAnglePoint()
        {
            return m_reference_angle_point;
        }

        private List<OnBrep> m_breps;
        private On3dPoint m_reference_point;
        private On3dPoint m_reference_angle_point;
        private bool m_valid;

    }
}

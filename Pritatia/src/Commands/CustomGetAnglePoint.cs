/*
 * Lets the user pick a point while a set of breps and a plane are previewed rotating about a
 * reference point. Before picking, callers supply the breps, the plane, the reference point and
 * the reference angle point. SetPlane is required because CalculateGeometry copies m_plane, which
 * the constructor leaves unset. On each mouse move, duplicates of the breps are rotated so that
 * the reference direction turns toward the cursor direction, measured in the active construction
 * plane. DynamicDraw shows the result in the tracking color, and Plane returns the plane as
 * rotated by the last move.
 */
using RMA.Rhino;
using RMA.OpenNURBS;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Pritatia.Commands
{
    public class CustomGetAnglePoint : RMA.Rhino.MRhinoGetPoint
    {

        /// <summary>
        /// m_valid starts false, so DynamicDraw adds nothing until the first mouse move has
        /// computed geometry.
        /// </summary>
        public CustomGetAnglePoint(): base()
        {
            m_rotated_breps = new List<OnBrep>();
            m_breps = new List<OnBrep>();
            m_current_point = new On3dPoint();
            m_reference_point = new On3dPoint();
            m_reference_angle_point = new On3dPoint();
            m_valid = false;
        }

        public void SetBreps(List<OnBrep> breps)
        {
            // Only the list is rebuilt here; the brep objects in it are the ones the caller holds.
            m_breps.Clear();
            foreach (OnBrep brep in breps)
            {
               m_breps.Add(brep);
            }
        }

        public void SetReferencePoint(IOn3dPoint reference_point)
        {
            m_reference_point = new On3dPoint(reference_point); //Note: NOT m_reference_point = (OnPoint) reference_point;
        }
        public void SetReferenceAnglePoint(IOn3dPoint reference_Angle_Point)
        {
            m_reference_angle_point = new On3dPoint(reference_Angle_Point);
        }

        public bool CalculateGeometry(MRhinoViewport viewport, IOn3dPoint point)
        {
            OnXform rotation = new OnXform();
            
            // The copies are rebuilt from m_breps on every move, so rotations never pile up and
            // the original breps stay unrotated.
            m_rotated_breps.Clear();
            
            foreach (OnBrep brepLocal in m_breps)
            {
                m_rotated_breps.Add(brepLocal.Duplicate());
            }

            m_rotated_plane = new OnPlane(m_plane);            
            OnXform projection = new OnXform();
            // Projecting all three points onto the construction plane measures the angle within
            // that plane and ignores any height above it.
            projection.PlanarProjection(viewport.ConstructionPlane().m_plane);

            On3dPoint current = new On3dPoint(point);            
            On3dPoint reference = new On3dPoint(m_reference_point);
            On3dPoint angle_reference = new On3dPoint(m_reference_angle_point);

            current.Transform(projection);
            reference.Transform(projection);
            angle_reference.Transform(projection);
            // Both directions start at the projected reference point. For example, with reference
            // (0,0,0), angle reference (1,0,0) and cursor (0,2,0), they are (1,0,0) and (0,2,0).
            On3dVector reference_direction = new On3dVector((angle_reference.x - reference.x), (angle_reference.y - reference.y), (angle_reference.z - reference.z));

            On3dVector current_direction = new On3dVector((current.x - reference.x), (current.y - reference.y), (current.z - reference.z));

            m_current_point = new On3dPoint(point);
            // This builds the rotation that turns reference_direction onto current_direction about
            // the projected reference point; in the example above that is a 90 degree turn.
            rotation.Rotation(reference_direction, current_direction, reference);

            foreach (OnBrep brepLocal2 in m_rotated_breps)
            {
                brepLocal2.Transform(rotation);
            }

            m_rotated_plane.Transform(rotation);
            // Only the first rotated brep decides validity, and m_breps must hold at least one
            // brep or this index throws.
            return m_rotated_breps[0].IsValid();
        }


        public override void OnMouseMove(MRhinoViewport viewport, uint nFlags, IOn3dPoint point, Point view_wnd_point)
        {
            // The result feeds m_valid, which gates drawing, so a failed calculation hides the
            // preview.
            m_valid = CalculateGeometry(viewport, point);
            base.OnMouseMove(viewport, nFlags, point, view_wnd_point);
        }

        public override void DynamicDraw(IntPtr dc, MRhinoViewport viewport, IOn3dPoint point)
        {
            if (m_valid)
            {
                OnColor tracking_color = RMA.Rhino.RhUtil.RhinoApp().AppSettings().TrackingColor();
                // SetDrawColor returns the color in use, which is put back after drawing so later
                // drawing keeps its own color.
                OnColor previous_color = viewport.SetDrawColor(tracking_color);
                // The line joins the unprojected reference points, not the projected ones used for
                // the angle.
                viewport.DrawLine(m_reference_point, m_reference_angle_point); 
                foreach (OnBrep brepLocal in m_rotated_breps)
                {
                    if (brepLocal != null)
                    {
                        viewport.DrawBrep(brepLocal);
                    }
                }
                viewport.SetDrawColor(previous_color);
            }

            base.DynamicDraw(dc, viewport, point);
        }

        public void SetPlane(OnPlane plane)
        {
            m_plane = new OnPlane(plane);
        }

        public OnPlane Plane()
        {
            // This is null until the first mouse move has run CalculateGeometry.
            return m_rotated_plane;
        }

        /// <summary>
        /// Duplicates of m_breps, replaced on every mouse move and drawn by DynamicDraw.
        /// </summary>
        private List<OnBrep> m_rotated_breps;
        private List<OnBrep> m_breps;
        private On3dPoint m_reference_point;
        private On3dPoint m_current_point;
        private On3dPoint m_reference_angle_point;
        private OnPlane m_plane;
        private OnPlane m_rotated_plane;
        private bool m_valid;
    }
}

/*
 * Lets the user pick a point while a set of breps is previewed moving from a reference point to
 * the cursor. Each mouse move duplicates the stored breps and translates the copies by the vector
 * from the reference point to the cursor, unless moving was turned off in the constructor.
 * DynamicDraw shows the copies in the tracking color, and LocationPoint returns the cursor point
 * from the last move. SetBreps must supply at least one brep first, since the validity check reads
 * the first copy.
 */
using RMA.Rhino;
using RMA.OpenNURBS;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Pritatia.Commands
{
    public class CustomGetLocationPoint : RMA.Rhino.MRhinoGetPoint
    {
        public CustomGetLocationPoint(): base()
        {
            m_moved_breps = new List<OnBrep>();
            m_breps = new List<OnBrep>();
            m_reference_point = new On3dPoint();
            m_location_point = new On3dPoint();
            m_valid = false;
            m_move_objects = true;
            
        }

        /// <summary>
        /// With moveObjs false, the copies are never translated, so the preview shows the breps in
        /// place while the cursor point is still recorded.
        /// </summary>
        public CustomGetLocationPoint(bool moveObjs): base()
        {
            m_moved_breps = new List<OnBrep>();
            m_breps = new List<OnBrep>();
            m_reference_point = new On3dPoint();
            m_location_point = new On3dPoint();
            m_valid = false;
            m_move_objects = moveObjs;

        }

        public void SetReferencePoint(IOn3dPoint reference_point)
        {
            m_reference_point = new On3dPoint(reference_point); //Note: NOT m_reference_point = (OnPoint) reference_point;
        }

        public bool CalculateGeometry(MRhinoViewport viewport, IOn3dPoint point)
        {
            OnXform translation = new OnXform();
            
            // Fresh copies each move keep translations from adding up and leave m_breps untouched.
            m_moved_breps.Clear();
            
            foreach (OnBrep brepLocal in m_breps)
            {
                m_moved_breps.Add(brepLocal.Duplicate());
            }

            m_location_point = new On3dPoint(point);
            // The offset is the cursor minus the reference point: reference (1,2,0) and cursor
            // (4,6,0) give a translation of (3,4,0).
            translation.Translation(m_location_point.x - m_reference_point.x, m_location_point.y - m_reference_point.y, m_location_point.z - m_reference_point.z);
            foreach (OnBrep brepLocal2 in m_moved_breps)
            {
                // The translation is always computed; this flag only decides whether it is applied
                // to each copy.
                if (m_move_objects)
                {
                    brepLocal2.Transform(translation);
                }
            }
            
            // Only the first copy decides validity, which throws if no breps were set.
            return m_moved_breps[0].IsValid();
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
                foreach (OnBrep brepLocal in m_moved_breps)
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

        public On3dPoint LocationPoint()
        {
            // Before any mouse move this is the default point created in the constructor.
            return m_location_point;
        }

        public void SetBreps(List<OnBrep> Breps)
        {
            // This copies the references into the internal list, so later changes to the caller's
            // list don't alter what is previewed.
            m_breps.Clear();
            foreach (OnBrep brepLocal in Breps)
            {
                m_breps.Add(brepLocal);
            }
        }

        private List<OnBrep> m_breps;
        private List<OnBrep> m_moved_breps;
        private On3dPoint m_reference_point;
        private On3dPoint m_location_point;
        private bool m_valid;
        private bool m_move_objects;
    }
}

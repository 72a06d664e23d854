/*
 * Shows a live preview while the user picks a point: the whole surface is drawn in white, then the
 * isocurve through the cursor's closest surface point is drawn in the direction set by a toggle
 * option.
 */
using System;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia
{
    public class MRhinoGetIsoParm : MRhinoGetPoint
    {
        IOnSurface isoSurface = null;
        MRhinoGet.BooleanOption directionOption;

        public MRhinoGetIsoParm(IOnSurface surface)
        {
            directionOption = new MRhinoGet.BooleanOption(false);
            isoSurface = surface;
            // The toggle starts as "U" (false) because the option was just created with false.
            AddCommandOptionToggle(new MRhinoCommandOptionName("Direction"), new MRhinoCommandOptionValue("U"), new MRhinoCommandOptionValue("V"), directionOption.Value, directionOption);
        }

        public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, RMA.OpenNURBS.IOn3dPoint point)
        {
            base.DynamicDraw(hdc, viewport, point);

            if (isoSurface == null)
            {
                return;
            }

            if (point == null)
            {
                return;
            }

            // Remembers the previous draw colour so it can be put back after the white surface is
            // drawn.
            OnColor onColor = viewport.SetDrawColor((uint)new OnColor(255, 255, 255));
            viewport.DrawSurface(isoSurface, 1);
            viewport.SetDrawColor((uint)onColor);

            double u = 0, v = 0;

            if (!isoSurface.GetClosestPoint(point, ref u, ref v))
            {
                return;
            }

            // In openNURBS, direction 0 gives a curve at constant v and direction 1 a curve at
            // constant u, so each branch passes the matching coordinate of the closest point.
            OnCurve onCurve = isoSurface.IsoCurve(directionOption.Value ? 1 : 0, directionOption.Value ? u : v);

            if (onCurve != null)
            {
                viewport.DrawCurve(onCurve);
            }
        }
    }
}

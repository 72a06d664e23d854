/*
 * Shows a live preview while the user picks a point: the cursor is projected onto a NURBS surface,
 * and a polyline is drawn through points blended between two neighbouring rows of control points.
 * The two rows are the pair whose Greville abscissae bracket the cursor's parameter in the chosen
 * direction. Each redraw stores the blended parameter and the nearer row index in fields. Callers
 * read those values through NetInsertionPoint and NetIndex once picking is done.
 */
using System;
using RMA.OpenNURBS;
using RMA.Rhino;
namespace Pritatia
{
    public class MRhinoGetControlNet : MRhinoGetPoint
    {
        /// <summary>
        /// When this is null, the Greville arrays are never filled and DynamicDraw returns before
        /// building any preview.
        /// </summary>
        RMA.OpenNURBS.IOnNurbsSurface nurbsSurface = null;
        /// <summary>
        /// Only the three-argument constructor registers this as a command option, so with the
        /// other constructor it stays false.
        /// </summary>
        MRhinoGet.BooleanOption midpointOption = new MRhinoGet.BooleanOption(false);
        MRhinoGet.BooleanOption directionOption = new MRhinoGet.BooleanOption(true);

        bool netConstrained = false;
        /// <summary>
        /// Holds one array per parameter direction, with one Greville abscissa per control point in
        /// that direction.
        /// </summary>
        double[][] grevilleAbcissae;
        /// <summary>
        /// netU, netV and netIndex are written by GetNetCurve on every preview redraw and hold
        /// whatever the last redraw computed.
        /// </summary>
        double netU = 0;
        double netV = 0;
        OnColor drawColor = new OnColor(255, 255, 255);
        int netIndex = 0;

        public MRhinoGetControlNet(RMA.OpenNURBS.IOnNurbsSurface surface, bool isUDirection)
        {
            this.grevilleAbcissae = new double[2][];
            nurbsSurface = surface;
            if (nurbsSurface != null)
            {
                grevilleAbcissae[0] = new double[nurbsSurface.CVCount(0)];
                grevilleAbcissae[1] = new double[nurbsSurface.CVCount(1)];
                for (int i = 0; i < 2; i++) nurbsSurface.GetGrevilleAbcissae(i, ref grevilleAbcissae[i]);
            }
            // A true value from this toggle makes GetNetCurve use direction index 1 with the v
            // parameter.
            AddCommandOptionToggle(new MRhinoCommandOptionName("Direction"), new MRhinoCommandOptionValue("V"), new MRhinoCommandOptionValue("U"), isUDirection, directionOption);
        }

        public MRhinoGetControlNet(RMA.OpenNURBS.IOnNurbsSurface surface, bool isUDirection, bool isMidPt)
        {
            this.grevilleAbcissae = new double[2][];

            nurbsSurface = surface;
            if (nurbsSurface != null)
            {
                grevilleAbcissae[0] = new double[nurbsSurface.CVCount(0)];
                grevilleAbcissae[1] = new double[nurbsSurface.CVCount(1)];
                for (int i = 0; i < 2; i++) nurbsSurface.GetGrevilleAbcissae(i, ref grevilleAbcissae[i]);
            }
            AddCommandOptionToggle(new MRhinoCommandOptionName("Direction"), new MRhinoCommandOptionValue("V"), new MRhinoCommandOptionValue("U"), isUDirection, directionOption);
            AddCommandOptionToggle(new MRhinoCommandOptionName("Midpoint"), new MRhinoCommandOptionValue("Off"), new MRhinoCommandOptionValue("On"), isMidPt, midpointOption);
        }

        /// <summary>
        /// When on, the blend weight is rounded to 0 or 1, so the preview lies on an existing
        /// control row; this takes priority over the midpoint option.
        /// </summary>
        public void ConstrainToNet(bool constrainToNet)
        {
            netConstrained = constrainToNet;
        }

        private RMA.OpenNURBS.OnCurve GetNetCurve(double u, double v)
        {
            if (nurbsSurface == null)
            {
                return null;
            }

            int dir = directionOption.Value ? 1 : 0;
            // Taken from the other direction, because that is the number of points along one
            // control row.
            int cvCount = nurbsSurface.CVCount(directionOption.Value ? 0 : 1);
            double parameter = directionOption.Value ? v : u;
            double[] abcissae = grevilleAbcissae[dir];

            int index = 0;
            // Finds the first abscissa that is not below the parameter, so that abscissae[index -
            // 1] < parameter <= abscissae[index].
            while (index < abcissae.Length && abcissae[index] < parameter)
            {
                index++;
            }

            // A parameter at or before the first abscissa, or beyond the last one, has no
            // bracketing pair, so no curve is drawn.
            if (index == 0)
            {
                return null;
            }

            if (index == abcissae.Length)
            {
                return null;
            }

            // With abscissae {0, 0.5, 1} and parameter 0.3, index is 1 and weight is 0.3 / 0.5 =
            // 0.6.
            double weight = (parameter - abcissae[index - 1]) / (abcissae[index] - abcissae[index - 1]);

            if (netConstrained)
            {
                // Math.Round rounds halves to even, so 0.6 becomes 1 and an exact 0.5 becomes 0.
                weight = System.Math.Round(weight);
            }
            else if (midpointOption.Value)
            {
                weight = 0.5;
            }

            if (weight < 0.0)
            {
                return null;
            }

            if (weight > 1.0)
            {
                return null;
            }

            // Records the row nearer to the blended position; a weight of 0.6 picks index, and 0.4
            // picks index - 1.
            if (weight < 0.5)
            {
                netIndex = index - 1;
            }
            else
            {
                netIndex = index;
            }

            // Without constraint or midpoint this equals the input parameter. With the 0.6 example
            // snapped to 1, it becomes 0.5.
            double netParameter = (abcissae[index] - abcissae[index - 1]) * weight + abcissae[index - 1];
            // Only the coordinate for the current direction is updated; the other keeps its value
            // from an earlier call, starting at 0.
            if (dir == 0)
            {
                netU = netParameter;
            }
            else
            {
                netV = netParameter;
            }

            double otherWeight = 1.0 - weight;
            On3dPointArray on3dPointArray = new On3dPointArray();
            for (int i = 0; i < cvCount; i++)
            {
                On3dPoint on3dPoint = new On3dPoint();
                On3dPoint on3dPoint2 = new On3dPoint();

                if (dir == 0)
                {
                    nurbsSurface.GetCV(index - 1, i, ref on3dPoint);
                    nurbsSurface.GetCV(index, i, ref on3dPoint2);
                }
                else
                {
                    nurbsSurface.GetCV(i, index - 1, ref on3dPoint);
                    nurbsSurface.GetCV(i, index, ref on3dPoint2);
                }

                // Linear blend of matching control points: weight 0 gives the lower row and 1
                // gives the upper row.
                On3dPoint on3dPoint3 = on3dPoint * otherWeight + on3dPoint2 * weight;

                on3dPointArray.Append(on3dPoint3);
            }

            return new OnPolylineCurve(on3dPointArray);
        }

        /// <summary>
        /// Always returns true and reports the values left by the most recent preview.
        /// </summary>
        public bool NetInsertionPoint(ref double u, ref double v)
        {
            u = netU;
            v = netV;
            return true;
        }

        public bool NetIndex(ref int index)
        {
            index = netIndex;
            return true;
        }

        public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, RMA.OpenNURBS.IOn3dPoint point)
        {
            base.DynamicDraw(hdc, viewport, point);

            if (nurbsSurface == null)
            {
                return;
            }

            if (point == null)
            {
                return;
            }

            double u = 0.0, v = 0.0;

            // Converts the cursor position to surface parameters. If the projection fails, only
            // the base drawing is shown.
            if (!nurbsSurface.GetClosestPoint(point, ref u, ref v))
            {
                return;
            }

            var onCurve = GetNetCurve(u, v);

            if (onCurve != null)
            {
                viewport.SetDrawColor((uint)drawColor);
                viewport.DrawCurve(onCurve);
            }
        }
    }
}

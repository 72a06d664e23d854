/*
 * Draws a labelled axis cross for one orthographic view of a lines drawing, and classifies a
 * planar section curve to build its leader label. Insert2dViewPortLayout centres the cross on the
 * world origin after it is moved by the view's transform. It sizes each arm from that view's entry
 * in viewBoxLowerLeft and viewBoxUpperRight plus fixed inch margins, then adds the cross and its
 * letters to the axes layer. The letters come from matching orcaManager's forward, port and up
 * vectors against the six world axis directions. Plot3DTitle projects a curve's plane normal
 * through orcaManager's Longitudinal, Transverse and Vertical methods, writes curveLabel from
 * linesDrawingForm's spacing, location and precision settings, and sets one of the shared is*
 * flags.
 */
using Pritatia.Forms;
using Pritatia.Utilities;
using Rhino;
using RMA.OpenNURBS;
using RMA.Rhino;
using System;
using System.Linq;
using FenleLio.Framework;

namespace Pritatia.Commands
{
    public partial class CreateLinesDrawing : MRhinoCommand
    {
        /// <summary>
        /// Draws one polyline forming a plus-shaped cross with an arrowhead on each arm, then
        /// writes up to four axis letters near the tips. viewIndex picks both the box extents and
        /// which pair of direction vectors names the arms; an index outside 0 to 2 still draws the
        /// cross but leaves every letter empty. Margins, arrowheads and text are set in inches and
        /// converted, so they keep the same printed size whatever units the page uses.
        /// </summary>
        void Insert2dViewPortLayout(OnXform xform, int viewIndex)
        {
            // Bottom is the world origin carried through xform, and it becomes the centre of the
            // cross; every other point below is an offset from it.
            On3dPoint Bottom = new On3dPoint(0, 0, 0);
            Bottom.Transform(xform);

            // The fixed margin is given in inches and converted to page units. With millimetre
            // pages, 0.15 becomes 0.15 * 25.4 = 3.81 mm past the viewBoxUpperRight extent.
            double heightoffset = (Math.Abs(viewBoxUpperRight[viewIndex].y - Bottom.y) + (0.15 * OnUtil.UnitScale(IOn.unit_system.inches, RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system)));
            // Each arm runs from Bottom to the matching edge of this view's box and then past it
            // by the margin. The upper and right arms measure to viewBoxUpperRight, the lower and
            // left arms to viewBoxLowerLeft, and Abs keeps every length positive whichever side of
            // Bottom the edge lies on.
            double widthoffset = (Math.Abs(viewBoxUpperRight[viewIndex].x - Bottom.x) + (0.15 * OnUtil.UnitScale(IOn.unit_system.inches, RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system)));

            double offsetY = (Math.Abs(viewBoxLowerLeft[viewIndex].y - Bottom.y) + (0.15 * OnUtil.UnitScale(IOn.unit_system.inches, RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system)));
            // The left arm's margin is 0.20 inch rather than 0.15, so its tip reaches 0.05 inch
            // further out; on millimetre pages that margin is 5.08 mm.
            double offsetX = (Math.Abs(viewBoxLowerLeft[viewIndex].x - Bottom.x) + (0.20 * OnUtil.UnitScale(IOn.unit_system.inches, RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system)));

            // halfletter is 0.05 inch in page units, or 1.27 mm on millimetre pages. Each
            // arrowhead is halfletter long and halfletter wide (barbs at plus and minus half of
            // it), and label text is 1.5 halfletters high.
            double halfletter = (0.05 * OnUtil.UnitScale(IOn.unit_system.inches, RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system));

            // The points form one continuous path: a V for the upper arrowhead, down that arm to
            // Bottom, out to the right tip and round its head, back to Bottom, out to the left tip
            // and round its head, back to Bottom, then down to the lower arrowhead. Stretches that
            // are shared are traced twice, so a single curve object holds the whole cross.
            On3dPointArray Triad = new On3dPointArray();

            Triad.Append(Bottom + new On3dPoint((0.5 * halfletter), (heightoffset - halfletter), 0));
            Triad.Append(Bottom + new On3dPoint(0, heightoffset, 0));
            Triad.Append(Bottom + new On3dPoint(-(0.5 * halfletter), (heightoffset - halfletter), 0));

            Triad.Append(Bottom + new On3dPoint(0, heightoffset, 0));
            Triad.Append(Bottom);

            Triad.Append(Bottom + new On3dPoint(widthoffset, 0, 0));
            Triad.Append(Bottom + new On3dPoint((widthoffset - halfletter), -(0.5 * halfletter), 0));

            Triad.Append(Bottom + new On3dPoint(widthoffset, 0, 0));
            Triad.Append(Bottom + new On3dPoint((widthoffset - halfletter), (0.5 * halfletter), 0));

            Triad.Append(Bottom + new On3dPoint(widthoffset, 0, 0));
            Triad.Append(Bottom);

            Triad.Append(Bottom + new On3dPoint(-offsetX, 0, 0));
            Triad.Append(Bottom + new On3dPoint((-offsetX + halfletter), -(0.5 * halfletter), 0));
            Triad.Append(Bottom + new On3dPoint(-offsetX, 0, 0));
            Triad.Append(Bottom + new On3dPoint((-offsetX + halfletter), (0.5 * halfletter), 0));
            Triad.Append(Bottom + new On3dPoint(-offsetX, 0, 0));

            Triad.Append(Bottom);

            Triad.Append(Bottom + new On3dPoint(0, -offsetY, 0));
            Triad.Append(Bottom + new On3dPoint((0.5 * halfletter), (-offsetY + halfletter), 0));
            Triad.Append(Bottom + new On3dPoint(0, -offsetY, 0));
            Triad.Append(Bottom + new On3dPoint((-0.5 * halfletter), (-offsetY + halfletter), 0));

            // The polyline joins all 21 appended points in order, so moving or dropping one append
            // would draw a stray segment across the cross.
            OnPolyline objTriad = new OnPolyline(Triad);

            On3dmObjectAttributes attributes = new On3dmObjectAttributes();
            // Only the layer is changed from the document defaults, and the same attributes object
            // is passed to every Add3DText call below, so the letters land on the axes layer too.
            RhUtil.RhinoApp().ActiveDoc().GetDefaultObjectAttributes(ref attributes);
            attributes.m_layer_index = axesLayerIndex;
            RhUtil.RhinoApp().ActiveDoc().AddCurveObject(objTriad, attributes);

            // Create the 3d labels on the axis of the orthographic views
            string xPositive = "";
            string xNegative = "";
            string yPositive = "";
            string yNegative = "";

            // Each pair holds the letter for the positive and negative end of ForwardVector(),
            // UpVector() or PortVector(); every branch fills one side and empties the other, so at
            // most one of a pair is non-empty.
            string oPlus = "";
            string oMinus = "";
            string pPlus = "";
            string pMinus = "";
            string qPlus = "";
            string qMinus = "";

            // Equals compares against exact unit vectors. If ForwardVector(), UpVector() or PortVector() is tilted, even
            // slightly, none of its branches match and its letters stay empty, so no label appears
            // on that arm.
            if (orcaManager.ForwardVector().Equals(new On3dVector(1, 0, 0)))
            {
                // For a forward vector of world -x, the world +x direction lies on its negative
                // side, so the next branch stores "x" in oMinus rather than oPlus.
                oPlus = "x";
                oMinus = "";
            }
            else if (orcaManager.ForwardVector().Equals(new On3dVector(-1, 0, 0)))
            {
                oPlus = "";
                oMinus = "x";
            }
            else if (orcaManager.ForwardVector().Equals(new On3dVector(0, 1, 0)))
            {
                oPlus = "y";
                oMinus = "";
            }
            else if (orcaManager.ForwardVector().Equals(new On3dVector(0, -1, 0)))
            {
                oPlus = "";
                oMinus = "y";
            }
            else if (orcaManager.ForwardVector().Equals(new On3dVector(0, 0, 1)))
            {
                oPlus = "z";
                oMinus = "";
            }
            else if (orcaManager.ForwardVector().Equals(new On3dVector(0, 0, -1)))
            {
                oPlus = "";
                oMinus = "z";
            }

            if (orcaManager.PortVector().Equals(new On3dVector(1, 0, 0)))
            {
                qPlus = "x";
                qMinus = "";
            }
            else if (orcaManager.PortVector().Equals(new On3dVector(-1, 0, 0)))
            {
                qPlus = "";
                qMinus = "x";
            }
            else if (orcaManager.PortVector().Equals(new On3dVector(0, 1, 0)))
            {
                qPlus = "y";
                qMinus = "";
            }
            else if (orcaManager.PortVector().Equals(new On3dVector(0, -1, 0)))
            {
                qPlus = "";
                qMinus = "y";
            }
            else if (orcaManager.PortVector().Equals(new On3dVector(0, 0, 1)))
            {
                qPlus = "z";
                qMinus = "";
            }
            else if (orcaManager.PortVector().Equals(new On3dVector(0, 0, -1)))
            {
                qPlus = "";
                qMinus = "z";
            }

            if (orcaManager.UpVector().Equals(new On3dVector(1, 0, 0)))
            {
                pPlus = "x";
                pMinus = "";
            }
            else if (orcaManager.UpVector().Equals(new On3dVector(-1, 0, 0)))
            {
                pPlus = "";
                pMinus = "x";
            }
            else if (orcaManager.UpVector().Equals(new On3dVector(0, 1, 0)))
            {
                pPlus = "y";
                pMinus = "";
            }
            else if (orcaManager.UpVector().Equals(new On3dVector(0, -1, 0)))
            {
                pPlus = "";
                pMinus = "y";
            }
            else if (orcaManager.UpVector().Equals(new On3dVector(0, 0, 1)))
            {
                pPlus = "z";
                pMinus = "";
            }
            else if (orcaManager.UpVector().Equals(new On3dVector(0, 0, -1)))
            {
                pPlus = "";
                pMinus = "z";
            }

            switch (viewIndex)
            {
                // Case 0 puts the ForwardVector() letters on the horizontal arms and the
                // PortVector() letters on the vertical arms; case 1 uses UpVector() for the
                // vertical arms; case 2 puts PortVector() horizontally and UpVector() vertically.
                case 0:
                    // When IsPositiveForward() is false, the letters for ForwardVector() swap to the opposite horizontal arm.
                    xPositive = orcaManager.IsPositiveForward() ? oPlus : oMinus;
                    // For example, with ForwardVector() equal to (1,0,0) and IsPositiveForward()
                    // false, xPositive is empty and xNegative is "x", so the letter moves to the
                    // left tip.
                    xNegative = orcaManager.IsPositiveForward() ? oMinus : oPlus;
                    yPositive = qPlus;
                    yNegative = qMinus;
                    break;
                case 1:
                    xPositive = orcaManager.IsPositiveForward() ? oPlus : oMinus;
                    xNegative = orcaManager.IsPositiveForward() ? oMinus : oPlus;
                    yPositive = pPlus;
                    yNegative = pMinus;
                    break;
                case 2:
                    xPositive = qPlus;
                    xNegative = qMinus;
                    yPositive = pPlus;
                    yNegative = pMinus;
                    break;
            }

            // The right-arm letter starts one text height (0.075 inch) left of the right tip. The
            // upper-arm letter sits 0.0375 inch right of that arm. Both drop 1.1 text heights,
            // about 0.0825 inch, below the arm or tip they belong to.
            On3dPoint xPositiveLocation = Bottom + new On3dPoint(widthoffset - 1.5 * halfletter, -1.1 * (1.5 * halfletter), 0);
            On3dPoint yPositiveLocation = Bottom + new On3dPoint(0.75 * halfletter, heightoffset - 1.1 * (1.5 * halfletter), 0);

            // The left letter starts at the left tip, where the wider 0.20 inch margin applies,
            // 1.1 text heights below the arm; the lower letter sits 0.0375 inch right of the lower
            // tip at the tip's own height.
            On3dPoint xNegativeLocation = Bottom + new On3dPoint(-offsetX, -1.1 * (1.5 * halfletter), 0);
            On3dPoint yNegativeLocation = Bottom + new On3dPoint(0.75 * halfletter, -offsetY, 0);

            // The new plane takes its orientation from the active construction plane, and only its
            // origin is moved before each call, so all four letters share that orientation.
            OnPlane plane = new OnPlane(RhUtil.RhinoActiveCPlane());
            plane.SetOrigin(xPositiveLocation);
            // Text height is 1.5 halfletters, which is 0.075 inch or 1.905 mm on millimetre pages.
            Add3DText(1.5 * halfletter, xPositive, plane, attributes);

            plane.SetOrigin(xNegativeLocation);
            Add3DText(1.5 * halfletter, xNegative, plane, attributes);

            plane.SetOrigin(yPositiveLocation);
            Add3DText(1.5 * halfletter, yPositive, plane, attributes);

            plane.SetOrigin(yNegativeLocation);
            Add3DText(1.5 * halfletter, yNegative, plane, attributes);
        }

        /// <summary>Classifies a planar curve by its plane (station, buttock, waterline, diagonal) and sets its label.</summary>
        void Plot3DTitle(MRhinoObject rhinoObject, OnPlane plane)
        {
            // unitLabel is appended to buttock, waterline and diagonal labels, and to station
            // labels only when StationSpacing is exactly 1.
            string unitLabel = orcaManager.GetUnitsManager().Label(BaseDimension.Length);
            // The document's absolute tolerance bounds the normal's projected components here.
            // With 0.001, a normal whose Longitudinal component is 0.9995 gives 1 - 0.9995 =
            // 0.0005, which passes the station test.
            double tolerance = RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance();

            // These are section-plane tests. The plane normal must be within tolerance of the Longitudinal
            // direction for a station, Transverse for a buttock, or Vertical for a waterline. The first match
            // wins, so a station is checked before a buttock.
            if (1 - System.Math.Abs(orcaManager.Longitudinal(plane.Normal())) <= tolerance
                && System.Math.Abs(orcaManager.Transverse(plane.Normal())) <= tolerance
                && orcaManager.Vertical(plane.Normal()) <= tolerance)
            {
                // This method only ever sets flags to true and never resets one, so whatever value
                // a flag held before the call is kept when another branch matches.
                isStation = true;
                double location = orcaManager.Longitudinal(rhinoObject.BoundingBox().Center());
                int direction = System.Math.Sign(orcaManager.Longitudinal(orcaManager.ForwardVector()));
                // isOppositeSideOfMidship is set when the curve lies on the opposite side of
                // MidshipLocation from the direction of Longitudinal(ForwardVector()). When the curve sits exactly at
                // midship, Sign gives 0 and the flag is set.
                this.isOppositeSideOfMidship = System.Math.Sign(location - linesDrawingForm.MidshipLocation) != direction;
                // The station number is the distance from Station0Location measured in
                // StationSpacing steps, rounded to LeaderPrecision decimals and made positive.
                // Location 27.5, Station0Location 2.5 and spacing 5 give 25 / 5 = 5, so "5"; a
                // curve at -7.5 gives -2 and then 2. Math.Round rounds halves to even and throws
                // unless LeaderPrecision is 0 to 15, and Convert.ToString formats with the current
                // culture.
                curveLabel = System.Convert.ToString(System.Math.Abs(System.Math.Round((location - linesDrawingForm.Station0Location) / linesDrawingForm.StationSpacing, linesDrawingForm.LeaderPrecision)));

                // A spacing of 1 makes the station number a plain distance, so the unit is shown:
                // location 12 with Station0Location 0 and unitLabel "ft" gives "12 ft Sta".
                if (1 == linesDrawingForm.StationSpacing)
                {
                    curveLabel = string.Format("{0} {1} Sta", curveLabel, unitLabel);
                }
                else
                {
                    curveLabel = string.Format("{0} Sta", curveLabel);
                }
            }

            else if (1 - System.Math.Abs(orcaManager.Transverse(plane.Normal())) <= tolerance
                && System.Math.Abs(orcaManager.Longitudinal(plane.Normal())) <= tolerance
                && orcaManager.Vertical(plane.Normal()) <= tolerance)
            {
                isButtock = true;
                // The buttock label is the signed Transverse coordinate of the bounding-box
                // centre, so a curve at -1.5 reads "-1.5 m Btk" when unitLabel is "m".
                curveLabel = System.Convert.ToString(System.Math.Round(orcaManager.Transverse(rhinoObject.BoundingBox().Center()), linesDrawingForm.LeaderPrecision));
                curveLabel = string.Format("{0} {1} Btk", curveLabel, unitLabel);
            }

            else if (1 - System.Math.Abs(orcaManager.Vertical(plane.Normal())) <= tolerance
                && System.Math.Abs(orcaManager.Transverse(plane.Normal())) <= tolerance
                && orcaManager.Longitudinal(plane.Normal()) <= tolerance)
            {
                isWaterline = true;
                // The waterline label is the Vertical coordinate of the box centre. A height of
                // 2.25 with LeaderPrecision 1 rounds half to even, giving "2.2 m WL".
                curveLabel = System.Convert.ToString(System.Math.Round(orcaManager.Vertical(rhinoObject.BoundingBox().Center()), linesDrawingForm.LeaderPrecision));
                curveLabel = string.Format("{0} {1} WL", curveLabel, unitLabel);
            }

            else if (System.Math.Abs(orcaManager.Longitudinal(plane.Normal())) < tolerance)
            {
                isDiagonal = true;
                OnBoundingBox boundingBox = rhinoObject.BoundingBox();
                // The label starts with the top Vertical value of the curve's bounding box.
                curveLabel = System.Convert.ToString(System.Math.Round(orcaManager.Vertical(boundingBox.Max()), linesDrawingForm.LeaderPrecision));
                // The angle is atan of the Vertical rise over the Transverse run of the box, converted to
                // degrees. A rise of 1 over a run of 1 gives 45. Atan keeps the result between -90
                // and 90.
                curveLabel = curveLabel + " " + unitLabel + " @ " + System.Convert.ToString(System.Math.Round(System.Math.Atan((orcaManager.Vertical(boundingBox.Max()) - orcaManager.Vertical(boundingBox.Min())) / (orcaManager.Transverse(boundingBox.Max()) - orcaManager.Transverse(boundingBox.Min()))) * 180.0 / System.Math.PI, linesDrawingForm.LeaderPrecision));
                // A box rising 3 over a Transverse run of 3, with top Vertical value 3, ends as "3
                // ft @ 45 deg Dia".
                curveLabel = string.Format("{0} deg Dia", curveLabel);
            }

            else if (System.Math.Abs(orcaManager.Transverse(plane.Normal())) < tolerance)
            {
                // For these tilted planes only a flag is set. curveLabel keeps whatever value it had
                // before.
                isIncline = true;
            }

            else if (System.Math.Abs(orcaManager.Vertical(plane.Normal())) < tolerance)
            {
                // A cant plane has no Vertical component in its normal but matched none of the
                // tests above; like an incline, only its flag is set. A normal that fails all six
                // tests leaves every flag and curveLabel unchanged.
                isCant = true;
            }
        }
    }
}

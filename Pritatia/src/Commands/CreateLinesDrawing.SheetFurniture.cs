/*
 * Draws a lines drawing's sheet furniture into the active Rhino document as curves and text in
 * page coordinates. CreateSheetFurniture first works out the top-left corners of the title block
 * and of the principal-characteristics table. It then adds up to three parts, each switched on by
 * the form: a double border with lettered and numbered grid marks, a title block filled from the
 * form's fields, and a table filled from the class's hull values with unit labels. The table's
 * position depends on the title block corner, whether or not the title block is drawn. The class
 * field drawingTextHeight is raised by 4/3 around each text section and lowered again afterwards.
 * One attributes object is shared by all three parts, and each part changes its layer before
 * adding objects.
 */
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using System;

namespace Pritatia.Commands
{
    public partial class CreateLinesDrawing : MRhinoCommand
    {
        /// <summary>
        /// Draws the sheet furniture in page coordinates: an optional double border with grid
        /// marks, an optional title block and an optional table of principal characteristics.
        /// The paper size and margins give the sheet extents. Left edge is leftMargin, right edge
        /// is paperWidth - rightMargin, bottom is bottomMargin and top is paperHeight - topMargin.
        /// drawingTextHeight is a shared text-height field that each section scales up by 4/3 and
        /// back down by 3/4, so the field ends with the value it started with when the method
        /// returns normally.
        /// </summary>
        private void CreateSheetFurniture(double scaleFactor)
        {
            // doc receives every curve and text object added below; a few later expressions fetch
            // the active document again only to read its unit settings.
            RMA.Rhino.MRhinoDoc doc = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc();
            // UnitScale(inches, page units) gives page units per inch, so borderWidth is one
            // eighth of an inch on paper, for example 3.175 when the page is in millimetres. It
            // also insets the title block and the table from the margins even when the border
            // itself is not drawn.
            double borderWidth = 0.125 * RMA.OpenNURBS.OnUtil.UnitScale(RMA.OpenNURBS.IOn.unit_system.inches, RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system);
            // Each SetOrigin call below moves this plane to the next text insertion point, so
            // every label and value shares the active construction plane's orientation.
            RMA.OpenNURBS.OnPlane plane = new RMA.OpenNURBS.OnPlane(RMA.Rhino.RhUtil.RhinoActiveCPlane());
            // Math.Round with a digit count throws for counts outside 0 to 15, so the form's
            // LeaderPrecision must stay in that range even when the title block is not drawn.
            string scaleText = Convert.ToString(System.Math.Round(pageUnitScale / scaleFactor, this.linesDrawingForm.LeaderPrecision));
            // titleBlockCorner and hydrosCorner are top-left corners, with x at the left edge and
            // y at the top; outlines and text are measured down and to the right from them.
            RMA.OpenNURBS.On2dPoint titleBlockCorner = new RMA.OpenNURBS.On2dPoint();
            RMA.OpenNURBS.On2dPoint hydrosCorner = new RMA.OpenNURBS.On2dPoint();
            // The attributes start from the document defaults; each section only changes the layer
            // index before adding its objects.
            RMA.OpenNURBS.On3dmObjectAttributes attributes = new RMA.OpenNURBS.On3dmObjectAttributes();
            doc.GetDefaultObjectAttributes(ref attributes);
            // Row heights are laid out with drawingTextHeight scaled by 4/3. The 0.75 step below undoes
            // this, so both corners are computed with the same enlarged height that the title
            // block and hydros sections use later. If the two scalings drift apart, the corners
            // stop matching the outlines drawn from them.
            drawingTextHeight = drawingTextHeight * 4.0 / 3.0;
            // The title block is 30 row-heights wide and sits against the inner right border.
            // Example: with a scaled drawingTextHeight of 0.2 it spans 6 units to the left of the inner
            // border.
            titleBlockCorner.x = paperWidth - (rightMargin + borderWidth + drawingTextHeight * 30.0);
            // The title block is 10 row-heights tall: a 1.6 header row plus seven rows of 1.2.
            // With a scaled height of 0.2, its top is 2 units above the inner bottom border.
            titleBlockCorner.y = bottomMargin + borderWidth + drawingTextHeight * 1.6 + drawingTextHeight * 1.2 * 7.0;
            // The table's left edge is 58 row-heights from the inner right border. That leaves 28
            // row-heights up to titleBlockCorner.x, so the table sits directly left of the title
            // block, and the two share that vertical line as an edge.
            hydrosCorner.x = paperWidth - (rightMargin + borderWidth + drawingTextHeight * 58.0);
            // The table is 7.4 row-heights tall: a 1.4 header row plus five rows of 1.2.
            hydrosCorner.y = bottomMargin + borderWidth + drawingTextHeight * 1.4 + drawingTextHeight * 1.2 * 5.0;
            drawingTextHeight *= 0.75;
            // The border goes on borderLayerIndex and depends only on the margins, borderWidth and
            // a four-inch grid pitch. It never reads drawingTextHeight.
            if (this.linesDrawingForm.BorderChecked)
            {
                // The outer rectangle runs along the margins and repeats its first point, so the
                // polyline closes.
                RMA.OpenNURBS.On3dPointArray points = new RMA.OpenNURBS.On3dPointArray();
                points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin, bottomMargin, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin, bottomMargin, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin, paperHeight - topMargin, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin, paperHeight - topMargin, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin, bottomMargin, 0.0));
                attributes.m_layer_index = borderLayerIndex;
                doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(points), attributes);
                // The same point array is emptied and refilled for every border curve, and each
                // polyline is built from it before the next Empty call.
                points.Empty();
                // The inner rectangle is inset by borderWidth on all four sides. The band between
                // the two rectangles holds the grid ticks and labels.
                points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth, bottomMargin + borderWidth, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, bottomMargin + borderWidth, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, paperHeight - topMargin - borderWidth, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth, paperHeight - topMargin - borderWidth, 0.0));
                points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth, bottomMargin + borderWidth, 0.0));
                doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(points), attributes);
                // inchScale is the same page-units-per-inch factor used for borderWidth, so 4.0 *
                // inchScale is a four-inch grid pitch on paper.
                double inchScale = RMA.OpenNURBS.OnUtil.UnitScale(RMA.OpenNURBS.IOn.unit_system.inches, RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().PageUnits().m_unit_system);

                // Convert.ToInt16 rounds to the nearest whole number, sends halves to the even
                // number, and throws OverflowException outside Int16's range. Example: 11 inches
                // between the side margins gives 2.75, which rounds to 3 columns. The tests inside
                // the loops then drop any tick or label that would fall outside the inner border.
                int columnCount = Convert.ToInt16((paperWidth - rightMargin - leftMargin) / (4.0 * inchScale));
                int rowCount = Convert.ToInt16((paperHeight - topMargin - bottomMargin) / (4.0 * inchScale));
                for (int column = 1; column <= columnCount; column++)
                {
                    // Ticks are measured from the inner left border and are drawn only when
                    // strictly inside the inner width. Example: with 10.75 inches inside the
                    // border, columns 1 and 2 get ticks at 4 and 8 inches, but column 3 at 12
                    // inches gets none.
                    if (column * 4.0 * inchScale < paperWidth - rightMargin - leftMargin - 2.0 * borderWidth)
                    {
                        points.Empty();
                        // This tick spans the top band from the outer to the inner border; the
                        // next one does the same in the bottom band.
                        points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth + column * (4.0 * inchScale), paperHeight - topMargin, 0.0));
                        points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth + column * (4.0 * inchScale), paperHeight - topMargin - borderWidth, 0.0));
                        doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(points), attributes);
                        points.Empty();
                        points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth + column * (4.0 * inchScale), bottomMargin, 0.0));
                        points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth + column * (4.0 * inchScale), bottomMargin + borderWidth, 0.0));
                        doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(points), attributes);
                    }
                    // A label sits at the middle of its four-inch cell and is drawn while that
                    // middle is below 99% of the inner width. Continuing the example, column 3's
                    // middle at 10 inches is under 10.6425, so it gets a label despite having no
                    // tick.
                    if ((column - 0.5) * 4.0 * inchScale < 0.99 * (paperWidth - rightMargin - leftMargin - 2.0 * borderWidth))
                    {
                        plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth + (column - 0.5) * (4.0 * inchScale), paperHeight - topMargin - borderWidth + 0.15 * borderWidth, 0.0));
                        // Casting column + 64 to char gives capital letters, A for column 1, B for
                        // column 2 and so on. The same letter goes in the top band and again in
                        // the bottom band.
                        AddText(borderWidth * 0.7, Convert.ToString((char)(column + 64)), plane, attributes);
                        plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth + (column - 0.5) * (4.0 * inchScale), bottomMargin + 0.15 * borderWidth, 0.0));
                        AddText(borderWidth * 0.7, Convert.ToString((char)(column + 64)), plane, attributes);
                    }
                }
                for (int row = 1; row <= rowCount; row++)
                {
                    // Rows are measured up from the inner bottom border and use the same strict
                    // inside test as the columns, with their ticks in the left and right bands.
                    if (row * 4.0 * inchScale < paperHeight - topMargin - bottomMargin - 2.0 * borderWidth)
                    {
                        points.Empty();
                        points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin, bottomMargin + borderWidth + row * (4.0 * inchScale), 0.0));
                        points.Append(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth, bottomMargin + borderWidth + row * (4.0 * inchScale), 0.0));
                        doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(points), attributes);
                        points.Empty();
                        points.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin, bottomMargin + borderWidth + row * (4.0 * inchScale), 0.0));
                        points.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, bottomMargin + borderWidth + row * (4.0 * inchScale), 0.0));
                        doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(points), attributes);
                    }
                    // Row labels follow the same mid-cell, 99% rule as the column labels and are
                    // numbered from 1 upward from the bottom of the sheet.
                    if ((row - 0.5) * 4.0 * inchScale < 0.99 * (paperHeight - topMargin - bottomMargin - 2.0 * borderWidth))
                    {
                        // Each row label starts a quarter of borderWidth in from the outer edge of
                        // its band; the right-hand copy uses the same inset within the right band.
                        plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(leftMargin + borderWidth * 0.25, bottomMargin + borderWidth + (row - 0.5) * (4.0 * inchScale), 0.0));
                        AddText(borderWidth * 0.7, Convert.ToString(row), plane, attributes);
                        plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth + borderWidth * 0.25, bottomMargin + borderWidth + (row - 0.5) * (4.0 * inchScale), 0.0));
                        AddText(borderWidth * 0.7, Convert.ToString(row), plane, attributes);
                    }
                }
            }
            // The title block goes on titleBlockLayerIndex and reuses the attributes from the
            // border section apart from the layer.
            if (this.linesDrawingForm.TitleBlockChecked)
            {
                // drawingTextHeight is enlarged again here so the outline uses the same row height
                // that produced titleBlockCorner.
                drawingTextHeight = drawingTextHeight * 4.0 / 3.0;
                attributes.m_layer_index = titleBlockLayerIndex;
                // The whole outline, including its dividers, is one polyline that retraces some
                // segments to reach each divider without a break. For instance, the half-width
                // points drop to 5.2 row-heights and come straight back up to 4.0 to draw a short
                // vertical divider.
                RMA.OpenNURBS.On3dPointArray titleBlockOutline = new RMA.OpenNURBS.On3dPointArray();
                // The horizontal dividers lie 1.6, 2.8, 4.0, 5.2 and 6.4 row-heights below the
                // top. They make a header row, four rows of 1.2, and a bottom area of 3.6
                // row-heights.
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, bottomMargin + borderWidth, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, titleBlockCorner.y, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, titleBlockCorner.y, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, titleBlockCorner.y - drawingTextHeight * 1.6, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, titleBlockCorner.y - drawingTextHeight * 1.6, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, titleBlockCorner.y - drawingTextHeight * 2.8, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, titleBlockCorner.y - drawingTextHeight * 2.8, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, titleBlockCorner.y - drawingTextHeight * 4.0, 0.0));
                // The row from 4.0 to 5.2 row-heights is split at a quarter and at half the block
                // width into the date, drawing number and sheet cells.
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0, titleBlockCorner.y - drawingTextHeight * 4.0, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0, titleBlockCorner.y - drawingTextHeight * 5.199999999999999, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0, titleBlockCorner.y - drawingTextHeight * 4.0, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 4.0, titleBlockCorner.y - drawingTextHeight * 4.0, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 4.0, titleBlockCorner.y - drawingTextHeight * 5.199999999999999, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 4.0, titleBlockCorner.y - drawingTextHeight * 4.0, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, titleBlockCorner.y - drawingTextHeight * 4.0, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, titleBlockCorner.y - drawingTextHeight * 5.199999999999999, 0.0));
                // The row from 5.2 to 6.4 row-heights is split at a third of the width into the
                // model units and scale cells.
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 3.0, titleBlockCorner.y - drawingTextHeight * 5.199999999999999, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 3.0, titleBlockCorner.y - drawingTextHeight * 6.4, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 3.0, titleBlockCorner.y - drawingTextHeight * 5.199999999999999, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, titleBlockCorner.y - drawingTextHeight * 5.199999999999999, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, titleBlockCorner.y - drawingTextHeight * 6.4, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0, titleBlockCorner.y - drawingTextHeight * 6.4, 0.0));
                // The half-width divider runs from 6.4 row-heights down to the inner bottom
                // border, splitting the bottom area into the TextLeft and TextRight cells.
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0, bottomMargin + borderWidth, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0, titleBlockCorner.y - drawingTextHeight * 6.4, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, titleBlockCorner.y - drawingTextHeight * 6.4, 0.0));
                // The last points run along the inner bottom border and up the right side, closing
                // the outline at its top-right corner.
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, bottomMargin + borderWidth, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, bottomMargin + borderWidth, 0.0));
                titleBlockOutline.Append(new RMA.OpenNURBS.On3dPoint(paperWidth - rightMargin - borderWidth, titleBlockCorner.y, 0.0));
                doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(titleBlockOutline), attributes);
                // Captions sit 0.3 row-heights below the top of their cell and 0.1 row-heights in
                // from its left edge. Example: COMPANY at 1.9 is 0.3 below the divider at 1.6, and
                // DATE at 4.3 is 0.3 below the divider at 4.0.
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.1, titleBlockCorner.y - drawingTextHeight * 0.3, 0.0));
                // Field captions use drawingTextHeight / 3.75 * 0.75, which is 0.2 of the enlarged row
                // height. Entered values use 0.75 of it, which is the caller's original text
                // height.
                AddText(drawingTextHeight / 3.75 * 0.75, "PROJECT", plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.1, titleBlockCorner.y - drawingTextHeight * 1.9, 0.0));
                AddText(drawingTextHeight / 3.75 * 0.75, "COMPANY", plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.1, titleBlockCorner.y - drawingTextHeight * 3.0999999999999996, 0.0));
                AddText(drawingTextHeight / 3.75 * 0.75, "AUTHOR", plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.1, titleBlockCorner.y - drawingTextHeight * 4.3, 0.0));
                AddText(drawingTextHeight / 3.75 * 0.75, "DATE", plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 3.0 + drawingTextHeight * 0.1, titleBlockCorner.y - drawingTextHeight * 5.5, 0.0));
                AddText(drawingTextHeight / 3.75 * 0.75, "SCALE", plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.1, titleBlockCorner.y - drawingTextHeight * 5.5, 0.0));
                AddText(drawingTextHeight / 3.75 * 0.75, "MODEL UNITS", plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 4.0 + drawingTextHeight * 0.1, titleBlockCorner.y - drawingTextHeight * 4.3, 0.0));
                AddText(drawingTextHeight / 3.75 * 0.75, "DRAWING NUMBER", plane, attributes);
                // Entered values sit 0.15 row-heights above the bottom of their cell, for example
                // 1.45 against the 1.6 divider. The project title's factor of 1.4666666666667 *
                // 0.75 makes it about 1.1 times the caller's text height in the taller header row.
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 1.45, 0.0));
                AddText(drawingTextHeight * 1.4666666666667 * 0.75, this.linesDrawingForm.ProjectTitle, plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 2.7, 0.0));
                AddText(drawingTextHeight * 0.75, this.linesDrawingForm.CompanyTitle, plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 3.9, 0.0));
                AddText(drawingTextHeight * 0.75, this.linesDrawingForm.Author, plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 1.0, titleBlockCorner.y - drawingTextHeight * 5.1, 0.0));
                AddText(drawingTextHeight * 0.75, this.linesDrawingForm.Date, plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 3.0 + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 6.3, 0.0));
                // scaleText is pageUnitScale / scaleFactor rounded to the form's LeaderPrecision
                // digits, followed by the chosen scale units. Example: 48 / 2 at precision 1 gives
                // "24".
                AddText(drawingTextHeight * 0.75, scaleText + " " + this.linesDrawingForm.ScaleUnits, plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 6.3, 0.0));
                // The model unit system value is converted to text with the given culture, so this
                // cell shows the model's units, not the page units used to lay out the sheet.
                AddText(drawingTextHeight * 0.75, Convert.ToString(RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().ModelUnits().m_unit_system, FenleLio.Framework.Globalization.CurrentCulture), plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 4.0 + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 5.1, 0.0));
                AddText(drawingTextHeight * 0.75, this.linesDrawingForm.DrawingNumber, plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0 + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 5.1, 0.0));
                // The two sheet fields are joined into one string; for example, 2 and 5 give SHEET
                // 2 OF 5.
                AddText(drawingTextHeight * 0.75, "SHEET " + this.linesDrawingForm.SheetNumber + " OF " + this.linesDrawingForm.SheetNumberTotal, plane, attributes);
                // TextLeft and TextRight share the baseline 7.5 row-heights below the top, one in
                // each half of the bottom area, which ends at 10.
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 7.5, 0.0));
                AddText(drawingTextHeight * 0.75, this.linesDrawingForm.TextLeft, plane, attributes);
                plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x + (paperWidth - rightMargin - borderWidth - titleBlockCorner.x) / 2.0 + drawingTextHeight * 0.5, titleBlockCorner.y - drawingTextHeight * 7.5, 0.0));
                AddText(drawingTextHeight * 0.75, this.linesDrawingForm.TextRight, plane, attributes);
                // This puts drawingTextHeight back to the value it had before the 4/3 step at the
                // start of this block.
                drawingTextHeight *= 3.0 / 4.0;
            }
            if (!this.linesDrawingForm.HydrosChecked)
            {
                // The early return skips the table, and drawingTextHeight is already back at its entry
                // value at this point.
                return;
            }
            // As in the title block, the table's outline and text use the enlarged row height that
            // produced hydrosCorner.
            drawingTextHeight = drawingTextHeight * 4.0 / 3.0;
            // The attributes are reset to the document defaults before the layer is set, so the
            // table starts from the same defaults whichever earlier sections ran.
            doc.GetDefaultObjectAttributes(ref attributes);
            attributes.m_layer_index = principalCharacteristicsLayerIndex;
            // One polyline traces the outline and retraces segments for the dividers. Horizontal
            // lines lie 1.4, 2.6, 3.8, 5.0 and 6.2 row-heights below the top. A divider at two
            // thirds of the width runs from 1.4 down to the bottom at 7.4, giving two columns of
            // values under the header.
            RMA.OpenNURBS.On3dPointArray hydrosOutline = new RMA.OpenNURBS.On3dPointArray();
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, bottomMargin + borderWidth, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, hydrosCorner.y, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, hydrosCorner.y, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, hydrosCorner.y - drawingTextHeight * 1.4, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0, hydrosCorner.y - drawingTextHeight * 1.4, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0, hydrosCorner.y - drawingTextHeight * 7.4, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0, hydrosCorner.y - drawingTextHeight * 1.4, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, hydrosCorner.y - drawingTextHeight * 1.4, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, hydrosCorner.y - drawingTextHeight * 2.5999999999999996, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, hydrosCorner.y - drawingTextHeight * 2.5999999999999996, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, hydrosCorner.y - drawingTextHeight * 3.8, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, hydrosCorner.y - drawingTextHeight * 3.8, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, hydrosCorner.y - drawingTextHeight * 5.0, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, hydrosCorner.y - drawingTextHeight * 5.0, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, hydrosCorner.y - drawingTextHeight * 6.199999999999999, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, hydrosCorner.y - drawingTextHeight * 6.199999999999999, 0.0));
            // The closing points run along the inner bottom border to titleBlockCorner.x and up to
            // the top, so the table's right edge lies on the title block's left edge.
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x, bottomMargin + borderWidth, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, bottomMargin + borderWidth, 0.0));
            hydrosOutline.Append(new RMA.OpenNURBS.On3dPoint(titleBlockCorner.x, hydrosCorner.y, 0.0));
            doc.AddCurveObject(new RMA.OpenNURBS.OnPolyline(hydrosOutline), attributes);
            // The header text is 0.9 of the enlarged row height (1.2 * 0.75) and sits 0.15
            // row-heights above the 1.4 divider.
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 1.25, 0.0));
            AddText(1.2 * drawingTextHeight * 0.75, "Principal Characteristics", plane, attributes);
            // Each value sits 0.15 row-heights above the bottom of its row: 2.45, 3.65, 4.85, 6.05
            // and 7.25, against lines at 2.6, 3.8, 5.0, 6.2 and 7.4. This left column holds LOA,
            // D, Lwl, Cb and Displacement; the right column starts at the two-thirds divider.
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 2.45, 0.0));
            // Numbers are written exactly as Convert.ToString gives them, since this code applies
            // no rounding. Lengths take the label the units manager returns for "length".
            AddText(drawingTextHeight * 0.75, "LOA = " + Convert.ToString(loa) + " " + OrcaManager.Instance.GetUnitsManager().Label("length"), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 3.650, 0.0));
            AddText(drawingTextHeight * 0.75, "D = " + Convert.ToString(depth) + " " + OrcaManager.Instance.GetUnitsManager().Label("length"), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 4.85, 0.0));
            AddText(drawingTextHeight * 0.75, "Lwl = " + Convert.ToString(lwl) + " " + OrcaManager.Instance.GetUnitsManager().Label("length"), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 6.05, 0.0));
            // Cb and Cp are written with no unit label.
            AddText(drawingTextHeight * 0.75, "Cb = " + Convert.ToString(cb), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0 + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 2.45, 0.0));
            AddText(drawingTextHeight * 0.75, "BOA = " + Convert.ToString(boa) + " " + OrcaManager.Instance.GetUnitsManager().Label("length"), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0 + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 3.650, 0.0));
            AddText(drawingTextHeight * 0.75, "T = " + Convert.ToString(draft) + " " + OrcaManager.Instance.GetUnitsManager().Label("length"), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0 + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 4.85, 0.0));
            AddText(drawingTextHeight * 0.75, "Bwl = " + Convert.ToString(bwl) + " " + OrcaManager.Instance.GetUnitsManager().Label("length"), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0 + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 6.05, 0.0));
            AddText(drawingTextHeight * 0.75, "Cp = " + Convert.ToString(cp), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 7.25, 0.0));
            // Displacement takes the "weight" label and S takes the "area" label, so all three
            // kinds of unit label come from the same units manager.
            AddText(drawingTextHeight * 0.75, "Displacement = " + Convert.ToString(displacement) + " " + OrcaManager.Instance.GetUnitsManager().Label("weight"), plane, attributes);
            plane.SetOrigin(new RMA.OpenNURBS.On3dPoint(hydrosCorner.x + (titleBlockCorner.x - hydrosCorner.x) * 2.0 / 3.0 + drawingTextHeight * 0.5, hydrosCorner.y - drawingTextHeight * 7.25, 0.0));
            AddText(drawingTextHeight * 0.75, "S = " + Convert.ToString(wetArea) + " " + OrcaManager.Instance.GetUnitsManager().Label("area"), plane, attributes);
            // This returns drawingTextHeight to its value on entry.
            drawingTextHeight *= 3.0 / 4.0;
        }
    }
}

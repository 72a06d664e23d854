/*
 * Validates and colors one row of a SourceGrid table of STIX conditions by overriding two hooks of
 * CustomConditionsControl. ColorRow reads the row's first ten cells and shades them by the run
 * checkbox and the chosen type. CheckRow calls ColorRow first, so yellow error marks from an
 * earlier check are painted over. It then parses the numeric columns into doubles and marks the
 * missing or conflicting inputs yellow. It returns an error text and, unless told to stay quiet,
 * shows it in a message box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Views;

using Pritatia;
using FenleLio.Framework;

namespace MisaDex
{
    /// <summary>
    /// Column positions such as _colRun and _colType come from the base class and are used as
    /// indexes into the ten-cell list, so each must be below ten.
    /// </summary>
    class STIXConditionsControl : CustomConditionsControl
    {
        /// <summary>
        /// When run is unchecked, columns 1 to 9 are gray. When run is checked, they are white, and
        /// then the columns the chosen type does not use are grayed again. Column 0 keeps its view.
        /// </summary>
        protected override void ColorRow(int index)
        {
            List<SourceGrid.Cells.ICell> cells = new List<SourceGrid.Cells.ICell>();
            for (int i = 0; i < 10; i++)
            {
                cells.Add(base[index, i]);
            }

            // A null run value counts as unchecked, the same as false.
            bool bFreeFloat = cells[_colRun].Value != null && (bool)cells[_colRun].Value;

            SourceGrid.Cells.Views.Cell gray = new SourceGrid.Cells.Views.Cell();
            gray.BackColor = Color.Gray;
            SourceGrid.Cells.Views.Cell white = new SourceGrid.Cells.Views.Cell();
            white.BackColor = Color.White;

            int f = 0;

            // CheckLink is only called for rows that are not run.
            if (!bFreeFloat)
            {
                CheckLink(index);
            }

            for (f = 1; f < 10; f++)
            {
                cells[f].View = bFreeFloat ? white : gray;
            }

            // Only the two known type strings gray extra cells. Any other type leaves all nine
            // columns white.
            if (bFreeFloat && cells[_colType].Value != null)
            {
                if (cells[_colType].Value.ToString() == "Free Float")
                {
                    cells[_colSink].View = gray;
                }
                else if (cells[_colType].Value.ToString() == "Fixed Plane")
                {
                    cells[_colWeight].View = gray;
                    cells[_colLcg].View = gray;
                    cells[_colTcg].View = gray;
                }
            }

            Refresh();
        }

        /// <summary>
        /// Returns an empty string for a row that is not run or has no errors. Otherwise it returns
        /// a headed message listing each problem on its own indented line.
        /// </summary>
        protected override string CheckRow(int index, bool bQuiet)
        {
            string sErrors = string.Empty;

            //  Initialize row
            if (index < 1) return string.Empty; // Should never happen
            sErrors = string.Empty;
            List<SourceGrid.Cells.ICell> cells = new List<SourceGrid.Cells.ICell>();
            for (int i = 0; i < 10; i++)
            {
                cells.Add(base[index, i]);
            }

            // Recoloring before validation resets the views, so a cell fixed since the last check
            // loses its yellow.
            ColorRow(index);

            // Rows that are not run are only recolored, never validated.
            if (cells[_colRun].Value == null) return string.Empty;
            if (((bool)cells[_colRun].Value) == false) return string.Empty;

            string sName;
            if (cells[_colName].Value != null)
                sName = cells[_colName].Value.ToString();
            else
                sName = string.Empty;

            // We deal with nulls as doubles rather than strings (i.e., blank == double.NaN, not string.Empty)

            double dDisp = double.NaN;
            if (cells[_colWeight].Value != null)
                dDisp = Convert.ToDouble(cells[_colWeight].Value, Globalization.CurrentCulture);

            double dLcg = double.NaN;
            if (cells[_colLcg].Value != null)
                dLcg = Convert.ToDouble(cells[_colLcg].Value, Globalization.CurrentCulture);

            double dTcg = double.NaN;
            if (cells[_colTcg].Value != null)
                dTcg = Convert.ToDouble(cells[_colTcg].Value, Globalization.CurrentCulture);

            double dVcg = double.NaN;
            if (cells[_colVcg].Value != null)
                dVcg = Convert.ToDouble(cells[_colVcg].Value, Globalization.CurrentCulture);

            double dSink = double.NaN;
            if (cells[_colSink].Value != null)
                dSink = Convert.ToDouble(cells[_colSink].Value, Globalization.CurrentCulture);

            double dTrim = double.NaN;
            if (cells[_colTrim].Value != null)
                dTrim = Convert.ToDouble(cells[_colTrim].Value, Globalization.CurrentCulture);

            double dHeel = double.NaN;
            if (cells[_colHeel].Value != null)
                dHeel = Convert.ToDouble(cells[_colHeel].Value, Globalization.CurrentCulture);

            SourceGrid.Cells.Views.Cell yellow = new SourceGrid.Cells.Views.Cell();
            yellow.BackColor = Color.Yellow;

            if (sName == string.Empty)
            {
                cells[_colName].View = yellow;
                sErrors += "  Enter a name.\n";
            }

            if (cells[_colType].Value == null)
            {
                cells[_colType].View = yellow;
                sErrors += "  Select a type.\n";
            }
            else if (cells[_colType].Value.ToString() == "Free Float")
            {
                // double.Equals treats NaN as equal to NaN, unlike the == operator, so these tests
                // detect blank cells.
                if (dDisp.Equals(double.NaN) || dDisp <= 0)
                {
                    cells[_colWeight].View = yellow;
                    sErrors += "  Displacement must be a positive double.\n";
                }

                // Exactly one of lcg and trim must be filled. For example, lcg 2.5 with trim blank
                // passes, but both blank or both filled marks both cells.
                if (dLcg.Equals(double.NaN) && dTrim.Equals(double.NaN))
                {
                    cells[_colLcg].View = yellow;
                    cells[_colTrim].View = yellow;
                    sErrors += "  Enter a valid double for lcg OR trim.\n";
                }
                else if (!dLcg.Equals(double.NaN) && !dTrim.Equals(double.NaN))
                {
                    cells[_colLcg].View = yellow;
                    cells[_colTrim].View = yellow;
                    sErrors += "  Enter a valid double for ONLY lcg OR trim. (The other should be blank.)\n";
                }

                if (dTcg.Equals(double.NaN) && dHeel.Equals(double.NaN))
                {
                    cells[_colTcg].View = yellow;
                    cells[_colHeel].View = yellow;
                    sErrors += "  Enter a valid double for tcg OR heel.\n";
                }
                else if (!dTcg.Equals(double.NaN) && !dHeel.Equals(double.NaN))
                {
                    cells[_colTcg].View = yellow;
                    cells[_colHeel].View = yellow;
                    sErrors += "  Enter a valid double for ONLY tcg OR heel. (The other should be blank.)\n";
                }
            }
            else if (cells[_colType].Value.ToString() == "Fixed Plane")
            {
                // A fixed plane needs all three of sinkage, trim and heel. Weight, lcg and tcg are
                // not checked for this type.
                if (dSink.Equals(double.NaN))
                {
                    cells[_colSink].View = yellow;
                    sErrors += "  Sinkage must be a double.\n";
                }

                if (dTrim.Equals(double.NaN))
                {
                    cells[_colTrim].View = yellow;
                    sErrors += "  Trim angle must be a double.\n";
                }

                if (dHeel.Equals(double.NaN))
                {
                    cells[_colHeel].View = yellow;
                    sErrors += "  Heel angle must be a double.\n";
                }
            }

            // Vcg is required for any non-null type, including type strings other than the two
            // handled above.
            if (cells[_colType].Value != null && dVcg.Equals(double.NaN))
            {
                cells[_colVcg].View = yellow;
                sErrors += "  Vcg must be a double.\n";
            }

            Refresh();

            if (!string.Empty.Equals(sErrors))
            {
                // The flag is only cleared here, never set back to true.
                _isGridValid = false;

                string message = "Errors occured during definition of condition ";
                if (!(sName == string.Empty))
                {
                    message += "\"" + sName + "\"";
                    message += ":\n";
                }
                else
                {
                    // Without a name, the row number identifies the condition in the message.
                    message += "in row " + index.ToString();
                    message += ":\n";
                }
                message += sErrors + "\n";
                sErrors = message;

                // In quiet mode, the same message is still returned to the caller.
                if (!bQuiet) MessageBox.Show(sErrors, "Custom Condition Definition Error");
            }

            return sErrors;
        }
    }
}

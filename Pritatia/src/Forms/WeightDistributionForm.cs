/*
 * Provides a dialog for editing a weight distribution as a table of linear weight-density
 * segments. The constructor creates or copies a working distribution, and the grid shows it in one
 * of two layouts: by segments, with a start and end location and density on each row, or by
 * boundary, with one location and density per row. The Add, Remove, Up and Down handlers edit grid
 * rows and renumber the item column. OK rebuilds the distribution from the grid, converting
 * display units to internal ones, and keeps the dialog open on error. Constant distributions are
 * shown read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Pritatia.Utilities;
using Pritatia.WeightAndCost;

using SourceGrid.Cells;
using SourceGrid.Cells.Editors;
using Pritatia.Properties;
using FenleLio.Framework;
using FenleLio.Math;

namespace Pritatia.Forms
{
    /// <summary>
    /// A class providing a graphical interface for defining a <see cref="OrcaWeightDistribution"/>.
    /// </summary>
    public partial class WeightDistributionForm : System.Windows.Forms.Form
    {
        #region Constructors
        /// <summary>
        /// The constructor accepts an existing weight distribution; in such case it is copied into the 
        /// new distribution.
        /// </summary>
        public WeightDistributionForm(OrcaWeightDistribution initialDistribution = null)
        {
            // With no argument, a fresh distribution is created. Otherwise a new object is built
            // from initialDistribution, so the WeightDistribution property returns the dialog's
            // own object rather than the argument.
            if (initialDistribution == null)
                _weightDistribution = new OrcaWeightDistribution("New Weight Distribution", true, false);
            else
                _weightDistribution = new OrcaWeightDistribution(initialDistribution);

            InitializeComponent();

            // One editor instance is shared by every numeric cell, so its EditableMode below
            // governs the whole grid. The converter formats and parses numbers with the
            // framework's current culture.
            _gridEditorNumeric = new TextBoxNumeric(typeof(double));
            ((SourceGrid.Cells.Editors.EditorBase)_gridEditorNumeric).TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), FenleLio.Framework.Globalization.CurrentCulture) as System.ComponentModel.TypeConverter;

            // A constant distribution disables every editing control. The handlers also re-check
            // IsConstant, so a stray event still cannot change the grid.
            if (_weightDistribution.IsConstant)
            {
                _gridEditorNumeric.EditableMode = SourceGrid.EditableMode.None;
                _btnAdd.Enabled = false;
                _btnRemove.Enabled = false;
                _btnImport.Enabled = false;
                _txtName.ReadOnly = true;
                _btnUp.Enabled = false;
                _btnDown.Enabled = false;
            }
            else
            {
                _gridEditorNumeric.EditableMode = SourceGrid.EditableMode.AnyKey | SourceGrid.EditableMode.DoubleClick | SourceGrid.EditableMode.Focus;
                _btnAdd.Enabled = true;
                _btnRemove.Enabled = true;
                _btnImport.Enabled = true;
                _txtName.ReadOnly = false;
                _btnUp.Enabled = true;
                _btnDown.Enabled = true;
            }

            // Setting Checked raises _radSegments_CheckedChanged, which builds the segment headers
            // and fills the grid, so segment layout is the starting mode.
            _radSegments.Checked = true;
            _picDefine.Image = Resources.segments;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Rebuilds the grid for the current mode. Setting RowsCount to 1 discards all data rows,
        /// so callers must follow this with _PopulateGrid.
        /// </summary>
        private void _SetupGridHeaders()
        {
            MassCostUnitScheme massCostUnitScheme = OrcaManager.Instance.GetMassCostUnitScheme();
            string itemUnit = String.Format(FenleLio.Framework.Globalization.CurrentCulture, " ({0})", massCostUnitScheme.GetUnit(BaseDimension.Length));
            // The density label is the weight-density unit over the length unit, so units A and B
            // give " (A/B)".
            string densityUnit = String.Format(FenleLio.Framework.Globalization.CurrentCulture, " ({0}/{1})", massCostUnitScheme.GetUnit(DerivedDimension.WeightDensity), massCostUnitScheme.GetUnit(BaseDimension.Length));

            // Segment layout has five columns: item, start location, start density, end location,
            // end density. Boundary layout has three: item, location, density.
            if (_radSegments.Checked)
            {
                _gridDistributions.ColumnsCount = 5;
                _gridDistributions.RowsCount = 1;

                _gridDistributions.FixedRows = 1;
                _gridDistributions.FixedColumns = 0;

                _gridDistributions.SelectionMode = SourceGrid.GridSelectionMode.Row;
                _gridDistributions.AutoStretchRowsToFitHeight = false;
                _gridDistributions.AutoStretchColumnsToFitWidth = true;
                _gridDistributions.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch;

                _gridDistributions[0, 0] = new SourceGrid.Cells.ColumnHeader("Item");
                _gridDistributions[0, 1] = new SourceGrid.Cells.ColumnHeader("Long'l Start" + itemUnit);
                _gridDistributions[0, 2] = new SourceGrid.Cells.ColumnHeader("Weight Density Start" + densityUnit);
                _gridDistributions[0, 3] = new SourceGrid.Cells.ColumnHeader("Long'l End" + itemUnit);
                _gridDistributions[0, 4] = new SourceGrid.Cells.ColumnHeader("Weight Density End" + densityUnit);
            }
            else
            {
                _gridDistributions.ColumnsCount = 3;
                _gridDistributions.RowsCount = 1;

                _gridDistributions.FixedRows = 1;
                _gridDistributions.FixedColumns = 0;

                _gridDistributions.SelectionMode = SourceGrid.GridSelectionMode.Row;
                _gridDistributions.AutoStretchRowsToFitHeight = false;
                _gridDistributions.AutoStretchColumnsToFitWidth = true;
                _gridDistributions.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch;

                _gridDistributions[0, 0] = new SourceGrid.Cells.ColumnHeader("Item");
                _gridDistributions[0, 1] = new SourceGrid.Cells.ColumnHeader("Long'l Location" + itemUnit);
                _gridDistributions[0, 2] = new SourceGrid.Cells.ColumnHeader("Weight Density" + densityUnit);
            }
        }

        /// <summary>
        /// Returns false on any error so the caller can keep the dialog open. On success
        /// _weightDistribution holds the distribution rebuilt from the grid.
        /// </summary>
        private bool _OnOK()
        {
            try
            {
                MassCostUnitScheme massCostUnitScheme = OrcaManager.Instance.GetMassCostUnitScheme();
                // The converters turn display values into internal quantities, mirroring the
                // display converters in _PopulateGrid. For example, if one display length unit is
                // 0.3 internally and one density unit is 6, the density converter is 20, so a cell
                // value of 2 is stored as 40.
                double weightDensityConverter = massCostUnitScheme.GetQuantity(DerivedDimension.WeightDensity, 1.0) / massCostUnitScheme.GetQuantity(BaseDimension.Length, 1.0);
                double lengthUnitConverter = massCostUnitScheme.GetQuantity(BaseDimension.Length, 1.0);

                // A constant distribution is returned untouched and the dialog may close.
                if (_weightDistribution != null && _weightDistribution.IsConstant)
                    return true;

                // The field is replaced before any row is read. If a row fails below, the field
                // keeps the segments added so far, and the next OK builds again from the grid. The
                // second flag carries over IsDefault from the previous object.
                _weightDistribution = new OrcaWeightDistribution(_txtName.Text, _weightDistribution == null || _weightDistribution.IsDefault, false);

                // In segment mode each data row becomes exactly one segment. The casts throw if a
                // cell does not hold a double, and the catch below reports it.
                if (_radSegments.Checked)
                {
                    int index = 1;

                    while (index < _gridDistributions.RowsCount)
                    {
                        _weightDistribution.AddWeightDensity((double)_gridDistributions[index, 1].Value * lengthUnitConverter,
                                                             (double)_gridDistributions[index, 2].Value * weightDensityConverter,
                                                             (double)_gridDistributions[index, 3].Value * lengthUnitConverter,
                                                             (double)_gridDistributions[index, 4].Value * weightDensityConverter);
                        index++;
                    }
                }
                else
                {
                    int row = 1;
                    double upper, lower;

                    // In boundary mode each pair of consecutive rows forms one segment, so N rows
                    // give N-1 segments and a single row gives none.
                    while (row < _gridDistributions.RowsCount - 1)
                    {
                        lower = (double)_gridDistributions[row, 1].Value;
                        upper = (double)_gridDistributions[row + 1, 1].Value;
                        double lowerDensity = (double)_gridDistributions[row, 2].Value;
                        double upperDensity = (double)_gridDistributions[row + 1, 2].Value;

                        // Locations that decrease by more than the EffZero tolerance abort the
                        // whole build. The order is checked on display values, before conversion.
                        if (upper < lower - Utility.EffZero)
                            throw new InvalidOperationException("X locations must be in ascending order");

                        // Equal locations add no segment, which lets two rows make a step in
                        // density. For example, rows (10, 2) and (10, 5) add nothing, and the next
                        // segment starts at 10 with density 5.
                        if (!Utility.IsZero(upper - lower))
                            _weightDistribution.AddWeightDensity(lower * lengthUnitConverter,
                                                                 lowerDensity * weightDensityConverter,
                                                                 upper * lengthUnitConverter,
                                                                 upperDensity * weightDensityConverter);
                        row++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message shows only the exception text. Returning false makes _btnOK_Click
                // cancel the close.
                MessageBox.Show(String.Format(FenleLio.Framework.Globalization.CurrentCulture, "Error in defining weight distribution. {0}", ex.Message), "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the weight distribution resulting from this dialog.
        /// </summary>
        public OrcaWeightDistribution WeightDistribution
        {
            // After a successful OK this is the rebuilt distribution; otherwise it is the working
            // object made in the constructor.
            get { return _weightDistribution; }
        }
        #endregion

        #region Event Handlers
        private void WeightDistributionForm_Load(object sender, System.EventArgs e)
        {
            _txtName.Text = _weightDistribution.Name;
            // The grid is refilled from the distribution, in whichever layout the radio buttons
            // currently select.
            _PopulateGrid(_weightDistribution);
        }

        /// <summary>
        /// Clears every data row, then writes one row per segment or per boundary point. A null
        /// distribution leaves only the header. Item cells get no editor, so they cannot be edited.
        /// </summary>
        private void _PopulateGrid(OrcaWeightDistribution weightDistribution)
        {
            _gridDistributions.RowsCount = 1;

            if (weightDistribution == null)
                return;

            // These display converters run the opposite way to those in _OnOK, so a value
            // converted in and then out returns the number shown.
            double weightDensityConverter = OrcaManager.Instance.GetMassCostUnitScheme().GetDisplayQuantity(DerivedDimension.WeightDensity, 1.0) / OrcaManager.Instance.GetMassCostUnitScheme().GetDisplayQuantity(BaseDimension.Length, 1.0);
            double lengthUnitConverter = OrcaManager.Instance.GetMassCostUnitScheme().GetDisplayQuantity(BaseDimension.Length, 1.0);

            if (_radSegments.Checked)
            {
                // Row i+1 shows segment i, with its 1-based number in column 0.
                _gridDistributions.RowsCount = weightDistribution.SegmentCount + 1;

                int i;

                i = 0;

                while (i < weightDistribution.SegmentCount)
                {
                    int iRow = i + 1;

                    LinearDistribution linearDistribution = weightDistribution.GetSegment(i);
                    _gridDistributions[iRow, 0] = new Cell(iRow);
                    _gridDistributions[iRow, 1] = new Cell(linearDistribution.LowerBound * lengthUnitConverter, _gridEditorNumeric);
                    _gridDistributions[iRow, 2] = new Cell(linearDistribution.StartDensity * weightDensityConverter, _gridEditorNumeric);
                    _gridDistributions[iRow, 3] = new Cell(linearDistribution.UpperBound * lengthUnitConverter, _gridEditorNumeric);
                    _gridDistributions[iRow, 4] = new Cell(linearDistribution.EndDensity * weightDensityConverter, _gridEditorNumeric);

                    i++;
                }

                // Only the header row is auto-sized, across all five columns.
                _gridDistributions.AutoSizeCells(new SourceGrid.Range(0,0, 0, 4));
            }
            else
            {
                int iWD;

                IList<double[]> l;

                iWD = 0;

                // Each entry is read as location at index 0 and density at index 1, and becomes
                // one row.
                l = weightDistribution.GetWDData;
                _gridDistributions.RowsCount = l.Count + 1;
                while (iWD < l.Count)
                {
                    int i = iWD + 1;

                    _gridDistributions[i, 0] = new Cell(i);
                    _gridDistributions[i, 1] = new Cell(l[iWD][0] * lengthUnitConverter, _gridEditorNumeric);
                    _gridDistributions[i, 2] = new Cell(l[iWD][1] * weightDensityConverter, _gridEditorNumeric);

                    iWD++;
                }
            }
        }

        /// <summary>
        /// Inserts a row after the last entry in the selection, or at the end of the grid when
        /// nothing is selected.
        /// </summary>
        private void _btnAdd_Click(object sender, System.EventArgs e)
        {
            int currentRow;
            int j;
            double newLocation;

            if (_weightDistribution.IsConstant)
                return;

            currentRow = _gridDistributions.RowsCount;
            int[] selection = _gridDistributions.Selection.GetSelectionRegion().GetRowsIndex();

            if (selection != null && selection.Length > 0)
                currentRow = selection[selection.Length - 1] + 1;

            // Picks a starting location. The first data row gets 0; a row appended at the end gets
            // the previous location plus 1; a row inserted between two rows gets their midpoint,
            // so rows at 4 and 10 give 7.
            newLocation = 0.0;
            if (currentRow > 1)
            {
                if (currentRow >= _gridDistributions.RowsCount)
                    newLocation = ((double)_gridDistributions[currentRow - 1, 1].Value) + 1.0;
                else
                    newLocation = 0.50 * ((double)_gridDistributions[currentRow - 1, 1].Value + (double)_gridDistributions[currentRow, 1].Value);
            }

            _gridDistributions.Rows.Insert(currentRow);
            _gridDistributions[currentRow, 0] = new Cell(currentRow);
            _gridDistributions[currentRow, 1] = new Cell(newLocation, _gridEditorNumeric);
            _gridDistributions[currentRow, 2] = new Cell(0.0, _gridEditorNumeric);

            // Segment rows also need an end, placed one unit past the start, with zero density.
            if (_radSegments.Checked)
            {
                _gridDistributions[currentRow, 3] = new Cell(newLocation + 1.0, _gridEditorNumeric);
                _gridDistributions[currentRow, 4] = new Cell(0.0, _gridEditorNumeric);
            }

            // The new row becomes the only selection, so repeated clicks keep inserting after it.
            _gridDistributions.Selection.ResetSelection(true);
            _gridDistributions.Selection.SelectRow(currentRow, true);

            // Rows below the insertion point shift down by one, so their item numbers are
            // rewritten.
            j = currentRow + 1;
            while (j < _gridDistributions.RowsCount)
            {
                _gridDistributions[j, 0].Value = j;
                j++;
            }
        }

        private void _btnImport_Click(object sender, System.EventArgs e)
        {
            if (_weightDistribution.IsConstant)
                return;

            MessageBox.Show(this, "MisaDex Support for importing weight distributions is still under development.", "MisaDex Work-In-Progress Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Removes the selected rows except the header at row 0.
        /// </summary>
        private void _btnRemove_Click(object sender, System.EventArgs e)
        {
            if (_weightDistribution.IsConstant)
                return;

            List<int> selection

                = new List<int>(_gridDistributions.Selection.GetSelectionRegion().GetRowsIndex());
            // Sorting and removing from the highest index down keeps the indices not yet removed
            // valid, since each removal shifts only the rows below it.
            selection.Sort();

            int i = selection.Count - 1;
            while (i >= 0)
            {
                if (selection[i] > 0)
                    _gridDistributions.Rows.Remove(selection[i]);
                i--;
            }

            if (selection.Count <= 0)
                return;

            // Renumbering starts at the lowest removed index, at least 1, because rows above it
            // keep their numbers.
            int j = System.Math.Max(selection[0], 1);
            while (j < _gridDistributions.RowsCount)
            {
                _gridDistributions[j, 0].Value = j;
                j++;
            }
        }

        /// <summary>
        /// The designer sets this button's DialogResult to OK; resetting it to None when _OnOK
        /// fails keeps the form open.
        /// </summary>
        private void _btnOK_Click(object sender, System.EventArgs e)
        {
            if (!_OnOK())
                DialogResult = DialogResult.None;
        }

        /// <summary>
        /// CheckedChanged fires on both radio buttons when the choice changes, so only the newly
        /// checked one rebuilds. The grid is refilled from _weightDistribution, so unsaved grid
        /// edits are dropped on a switch.
        /// </summary>
        private void _radSegments_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_radSegments.Checked)
                return;

            _picDefine.Image = Resources.segments;
            _SetupGridHeaders();
            _PopulateGrid(_weightDistribution);
        }

        private void _radBoundary_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_radBoundary.Checked)
                return;

            _picDefine.Image = Resources.boundary;
            _SetupGridHeaders();
            _PopulateGrid(_weightDistribution);
        }

        /// <summary>
        /// Processing in ascending order moves a selected block up together. With rows 2 and 3
        /// selected, row 2 swaps with 1 and then row 3 swaps with 2, ending at rows 1 and 2. Row 1
        /// never moves up.
        /// </summary>
        private void _btnUp_Click(object sender, System.EventArgs e)
        {
            if (_weightDistribution.IsConstant)
                return;

            List<int> selection = new List<int>(_gridDistributions.Selection.GetSelectionRegion().GetRowsIndex());
            selection.Sort();

            int i = 0;
            while (i < selection.Count)
            {
                if (selection[i] > 1)
                {
                    // The selection follows each moved row so it stays on the same data.
                    _gridDistributions.Rows.Swap(selection[i], selection[i] - 1);
                    _gridDistributions.Selection.SelectRow(selection[i], false);
                    _gridDistributions.Selection.SelectRow(selection[i] - 1, true);
                }

                i++;
            }

            if (selection.Count <= 0)
                return;

            // The lowest affected row is one above the first selected row, with 1 as the minimum.
            int j = System.Math.Max(selection[0] - 1, 1);
            while (j < _gridDistributions.RowsCount)
            {
                _gridDistributions[j, 0].Value = j;
                j++;
            }
        }

        /// <summary>
        /// Mirrors _btnUp_Click. Descending order moves a block down together, and the last row
        /// never moves down.
        /// </summary>
        private void _btnDown_Click(object sender, System.EventArgs e)
        {
            if (_weightDistribution.IsConstant)
                return;

            List<int> selection = new List<int>(_gridDistributions.Selection.GetSelectionRegion().GetRowsIndex());
            selection.Sort();

            int i = selection.Count - 1;
            while (i >= 0)
            {
                if (selection[i] > 0 && selection[i] < _gridDistributions.RowsCount - 1)
                {
                    _gridDistributions.Rows.Swap(selection[i], selection[i] + 1);
                    _gridDistributions.Selection.SelectRow(selection[i], false);
                    _gridDistributions.Selection.SelectRow(selection[i] + 1, true);
                }

                i--;
            }

            if (selection.Count <= 0)
                return;

            // Every swap touches rows at or below the first selected row, so renumbering starts
            // there.
            int j = System.Math.Max(selection[0], 1);
            while (j < _gridDistributions.RowsCount)
            {
                _gridDistributions[j, 0].Value = j;
                j++;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._gridDistributions = new SourceGrid.Grid();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnAdd = new System.Windows.Forms.Button();
            this._btnRemove = new System.Windows.Forms.Button();
            this._btnImport = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._txtName = new System.Windows.Forms.TextBox();
            this._radSegments = new System.Windows.Forms.RadioButton();
            this._radBoundary = new System.Windows.Forms.RadioButton();
            this._btnUp = new System.Windows.Forms.Button();
            this._btnDown = new System.Windows.Forms.Button();
            this._picDefine = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._picDefine)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridDistributions
            // 
            this._gridDistributions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridDistributions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._gridDistributions.Location = new System.Drawing.Point(15, 114);
            this._gridDistributions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._gridDistributions.Name = "_gridDistributions";
            this._gridDistributions.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this._gridDistributions.SelectionMode = SourceGrid.GridSelectionMode.Cell;
            this._gridDistributions.Size = new System.Drawing.Size(450, 181);
            this._gridDistributions.TabIndex = 10;
            this._gridDistributions.TabStop = true;
            this._gridDistributions.ToolTipText = "";
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(371, 316);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 27);
            this._btnOK.TabIndex = 11;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(452, 316);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 27);
            this._btnCancel.TabIndex = 12;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnAdd
            // 
            this._btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnAdd.Location = new System.Drawing.Point(15, 316);
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.Size = new System.Drawing.Size(38, 27);
            this._btnAdd.TabIndex = 13;
            this._btnAdd.Text = "+";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // _btnRemove
            // 
            this._btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnRemove.Location = new System.Drawing.Point(60, 316);
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.Size = new System.Drawing.Size(38, 27);
            this._btnRemove.TabIndex = 14;
            this._btnRemove.Text = "-";
            this._btnRemove.UseVisualStyleBackColor = true;
            this._btnRemove.Click += new System.EventHandler(this._btnRemove_Click);
            // 
            // _btnImport
            // 
            this._btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnImport.Location = new System.Drawing.Point(104, 316);
            this._btnImport.Name = "_btnImport";
            this._btnImport.Size = new System.Drawing.Size(75, 27);
            this._btnImport.TabIndex = 15;
            this._btnImport.Text = "Import ...";
            this._btnImport.UseVisualStyleBackColor = true;
            this._btnImport.Click += new System.EventHandler(this._btnImport_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 17);
            this.label1.TabIndex = 16;
            this.label1.Text = "Name";
            // 
            // _txtName
            // 
            this._txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtName.Location = new System.Drawing.Point(79, 10);
            this._txtName.Name = "_txtName";
            this._txtName.Size = new System.Drawing.Size(448, 22);
            this._txtName.TabIndex = 17;
            // 
            // _radSegments
            // 
            this._radSegments.AutoSize = true;
            this._radSegments.Location = new System.Drawing.Point(15, 47);
            this._radSegments.Name = "_radSegments";
            this._radSegments.Size = new System.Drawing.Size(154, 21);
            this._radSegments.TabIndex = 18;
            this._radSegments.TabStop = true;
            this._radSegments.Text = "Define by segments";
            this._radSegments.UseVisualStyleBackColor = true;
            this._radSegments.CheckedChanged += new System.EventHandler(this._radSegments_CheckedChanged);
            // 
            // _radBoundary
            // 
            this._radBoundary.AutoSize = true;
            this._radBoundary.Location = new System.Drawing.Point(15, 74);
            this._radBoundary.Name = "_radBoundary";
            this._radBoundary.Size = new System.Drawing.Size(153, 21);
            this._radBoundary.TabIndex = 19;
            this._radBoundary.TabStop = true;
            this._radBoundary.Text = "Define by boundary";
            this._radBoundary.UseVisualStyleBackColor = true;
            this._radBoundary.CheckedChanged += new System.EventHandler(this._radBoundary_CheckedChanged);
            // 
            // _btnUp
            // 
            this._btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnUp.Location = new System.Drawing.Point(471, 114);
            this._btnUp.Name = "_btnUp";
            this._btnUp.Size = new System.Drawing.Size(56, 44);
            this._btnUp.TabIndex = 20;
            this._btnUp.Text = "Move Up";
            this._btnUp.UseVisualStyleBackColor = true;
            this._btnUp.Click += new System.EventHandler(this._btnUp_Click);
            // 
            // _btnDown
            // 
            this._btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnDown.Location = new System.Drawing.Point(471, 251);
            this._btnDown.Name = "_btnDown";
            this._btnDown.Size = new System.Drawing.Size(56, 44);
            this._btnDown.TabIndex = 21;
            this._btnDown.Tag = "";
            this._btnDown.Text = "Move Down";
            this._btnDown.UseVisualStyleBackColor = true;
            this._btnDown.Click += new System.EventHandler(this._btnDown_Click);
            // 
            // _picDefine
            // 
            this._picDefine.Image = ((System.Drawing.Image)(Resources.boundary));
            this._picDefine.Location = new System.Drawing.Point(208, 38);
            this._picDefine.Name = "_picDefine";
            this._picDefine.Size = new System.Drawing.Size(100, 70);
            this._picDefine.TabIndex = 22;
            this._picDefine.TabStop = false;
            // 
            // WeightDistributionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(539, 355);
            this.Controls.Add(this._picDefine);
            this.Controls.Add(this._btnDown);
            this.Controls.Add(this._btnUp);
            this.Controls.Add(this._radBoundary);
            this.Controls.Add(this._radSegments);
            this.Controls.Add(this._txtName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btnImport);
            this.Controls.Add(this._btnRemove);
            this.Controls.Add(this._btnAdd);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._gridDistributions);
            this.Name = "WeightDistributionForm";
            this.Text = "MisaDex Weight Distribution";
            this.Load += new System.EventHandler(this.WeightDistributionForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._picDefine)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields/Components
        /// <summary>
        /// Container for this component.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The working distribution. It is read by _PopulateGrid and replaced by _OnOK.
        /// </summary>
        protected OrcaWeightDistribution _weightDistribution;
        private SourceGrid.Grid _gridDistributions;

        /// <summary>
        /// Shared editor for every numeric cell. Its EditableMode, set in the constructor, decides
        /// whether any cell can be edited.
        /// </summary>
        protected SourceGrid.Cells.Editors.EditorBase _gridEditorNumeric;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnAdd;
        private System.Windows.Forms.Button _btnRemove;
        private System.Windows.Forms.Button _btnImport;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _txtName;
        private System.Windows.Forms.RadioButton _radSegments;
        private System.Windows.Forms.RadioButton _radBoundary;
        private System.Windows.Forms.Button _btnUp;
        private System.Windows.Forms.Button _btnDown;
        private System.Windows.Forms.PictureBox _picDefine;
        #endregion
    }
}

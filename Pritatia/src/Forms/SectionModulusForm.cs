/*
 * Dialog that edits a section modulus distribution: its name, the heel angle it applies to, and
 * either one constant modulus or a table of longitudinal location and modulus points in a grid.
 * Stored values are shown in display units through the UnitsVM ScaleFactor calls and turned back
 * with LowLevelConvert when OK runs ValidateData, which rebuilds the distribution and keeps the
 * dialog open on error. Grid row 0 is the header; data rows start at 1, and column 0 holds a row
 * number that the add, remove and move handlers rewrite after each change. A general distribution
 * is shown read-only and passes validation unchanged; callers read SectionModulusDistribution
 * after the dialog closes with OK.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenleLio.Framework;
using FenleLio.Math;

using Pritatia.Utilities;
using Pritatia.WeightAndCost;

using static FenleLio.Framework.Globalization;

using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;
using Button = SourceGrid.Cells.Button;
using ColumnHeader = SourceGrid.Cells.ColumnHeader;
using ColumnInfo = SourceGrid.ColumnInfo;
using DataGridColumn = SourceGrid.DataGridColumn;
using RowInfo = SourceGrid.RowInfo;
using Range = SourceGrid.Range;
#endregion

namespace Pritatia.Forms
{
	/// <summary>
	/// A editor for a simple piecewise-linear distribution.
	/// </summary>
	/// <remarks>
	/// <para>The distribution is an ordered set of pairs, each representing 
	/// the position and value of that point.  The oredered distribution can 
	/// then be interpreted as position on the x-axis and a corresponding
	/// y-axis value.  The resulting distribution is piecewise linear.</para>
	/// </remarks>
	/// <seealso cref="PiecewiseLinearDistribution"/> 
	public class SectionModulusForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Working distribution: built from the constructor argument, replaced by ValidateData on
		/// OK, and returned by SectionModulusDistribution.
		/// </summary>
		protected OrcaSectionModulusDistribution _sectionModulusDistribution;
		/// <summary>
		/// One numeric editor shared by every location and modulus cell, so its EditableMode set in
		/// the constructor decides whether any of those cells can be edited.
		/// </summary>
		protected EditorBase _gridEditorNumeric;
		private System.ComponentModel.IContainer components;
		private SourceGrid.Grid _gridDistributions;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnAdd;
		private System.Windows.Forms.Button _btnRemove;
		private System.Windows.Forms.Button _btnImport;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _txtName;
		private System.Windows.Forms.Button _btnUp;
		private System.Windows.Forms.Button _btnDown;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _txtHeelAngle;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label _lblHeelAngleUnits;
		private System.Windows.Forms.RadioButton _radConstantSM;
		private System.Windows.Forms.RadioButton _radDistributeSM;
		private System.Windows.Forms.TextBox _txtConstantSM;
		private System.Windows.Forms.Label _lblSMUnits;
		private System.Windows.Forms.GroupBox groupBox1;

		/// <summary>
		/// Construct the editor.
		/// </summary>
		public SectionModulusForm(OrcaSectionModulusDistribution initialDistribution = null)
		{
			// The form builds its own object from the given one; the edited result is read back
			// through SectionModulusDistribution.
			if (initialDistribution == null)
				_sectionModulusDistribution = new OrcaSectionModulusDistribution("New Section Modulus Distribution", true, false, 0.0);
			else
				_sectionModulusDistribution = new OrcaSectionModulusDistribution(initialDistribution);

			// Must run before any control is touched below, since the control fields are only
			// created there.
			InitializeComponent();

			//Setup the numeric editor
			_gridEditorNumeric = new SourceGrid.Cells.Editors.TextBoxNumeric(typeof(double));
			// Uses CurrentCulture, the same culture ValidateData parses the text boxes with, so
			// grid and text values read alike.
			_gridEditorNumeric.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), CurrentCulture);
			// A general distribution gets a read-only view: grid cells cannot be edited and the
			// row and name controls are disabled.
			if (_sectionModulusDistribution.IsGeneral)
			{
				_gridEditorNumeric.EditableMode = EditableMode.None;
				_btnAdd.Enabled = false;
				_btnRemove.Enabled = false;
				_btnImport.Enabled = false;
				_txtName.ReadOnly = true;
				_btnUp.Enabled = false;
				_btnDown.Enabled = false;
			}
			else
			{
				_gridEditorNumeric.EditableMode = EditableMode.Default;
				_btnAdd.Enabled = true;
				_btnRemove.Enabled = true;
				_btnImport.Enabled = true;
				_txtName.ReadOnly = false;
				_btnUp.Enabled = true;
				_btnDown.Enabled = true;
			}

			_txtHeelAngle.Text = string.Format(CurrentCulture, "{0}", OrcaManager.Instance.UnitsVM.ScaleFactor(DerivedDimension.HeelAngle, _sectionModulusDistribution.HeelAngle));
			_lblHeelAngleUnits.Text = OrcaManager.Instance.UnitsVM.FormatUnits(DerivedDimension.HeelAngle);
			_radConstantSM.Checked = _sectionModulusDistribution.IsModulusConstant;
			_radDistributeSM.Checked = !_sectionModulusDistribution.IsModulusConstant;
			// Section modulus has area times length units, so its factor is the product of the two
			// conversions.
			double modulusFactor = OrcaManager.Instance.UnitsVM.LowLevelConvert(DerivedDimension.Area, 1.0) * OrcaManager.Instance.UnitsVM.LowLevelConvert(BaseDimension.Length, 1.0);
			_txtConstantSM.Text = string.Format(CurrentCulture, "{0}", modulusFactor * _sectionModulusDistribution.ConstantSectionModulus);
			InitializeDistributionGrid();
		}

		private void InitializeDistributionGrid ()
		{
			// Header texts carry the display units so the user knows the scale of the numbers
			// typed into the grid.
			UnitsManager units = OrcaManager.Instance.UnitsVM;
			string posUnits = string.Format(CurrentCulture, " ({0})", units.FormatUnits(BaseDimension.Length));
			string diagramUnits = string.Format(CurrentCulture, " ({0}-{1})", units.FormatUnits(DerivedDimension.Area), units.FormatUnits(BaseDimension.Length));

			// Three columns: row number, longitudinal location, modulus value; row 0 is the fixed
			// header.
			_gridDistributions.ColumnsCount = 3;
			_gridDistributions.RowsCount = 1;
			_gridDistributions.FixedRows = 1;		//Header
			_gridDistributions.FixedColumns = 0;
			// This runs after InitializeComponent, so it keeps the Row mode set there.
			_gridDistributions.SelectionMode = GridSelectionMode.Row;
			_gridDistributions.AutoStretchRowsToFitHeight = false;
			_gridDistributions.AutoStretchColumnsToFitWidth = true;
			// Lets the row number column stretch with the grid width.
			_gridDistributions.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch;

			//Define grid contents
			_gridDistributions[0, 0] = new ColumnHeader("Item");
			_gridDistributions[0, 1] = new ColumnHeader("Long'l Location" + posUnits);
			_gridDistributions[0, 2] = new ColumnHeader("Section Modulus" + diagramUnits);
		}

		/// <summary>
		/// Returns false, after showing a message, if any input cannot be parsed or the locations
		/// go backwards; the caller uses this to keep the dialog open.
		/// </summary>
		private bool ValidateData()
		{
			double heelAngle = 0;
			try
			{
				double modulusFactor = OrcaManager.Instance.UnitsVM.LowLevelConvert(DerivedDimension.Area, 1.0) * OrcaManager.Instance.UnitsVM.LowLevelConvert(BaseDimension.Length, 1.0);
				double posFactor = OrcaManager.Instance.UnitsVM.LowLevelConvert(BaseDimension.Length, 1.0);
				// A general distribution is accepted as it is, without reading any control.
				if (_sectionModulusDistribution != null && _sectionModulusDistribution.IsGeneral)
					return true;
				if (!double.TryParse(_txtHeelAngle.Text, System.Globalization.NumberStyles.Float, CurrentCulture, out heelAngle))
					throw new System.ArgumentException("Invalid heel angle.");
				heelAngle = OrcaManager.Instance.UnitsVM.LowLevelConvert(DerivedDimension.HeelAngle, heelAngle);
				// The IsFarrell flag is carried over from the previous object, or set to true if
				// there was none. Once assigned here, a later exception leaves the field holding
				// this partly filled object.
				_sectionModulusDistribution = new OrcaSectionModulusDistribution(_txtName.Text, (_sectionModulusDistribution == null) || _sectionModulusDistribution.IsFarrell, false, heelAngle);
				_sectionModulusDistribution.IsModulusConstant = _radConstantSM.Checked;
				double cnstMod;
				// A bad constant value only fails in constant mode; otherwise TryParse leaves
				// cnstMod at 0 and a zero constant modulus is stored.
				if (!double.TryParse(_txtConstantSM.Text, System.Globalization.NumberStyles.Float, CurrentCulture, out cnstMod) && _sectionModulusDistribution.IsModulusConstant)
					throw new System.ArgumentException("Invalid section modulus value.");
				// Example: with an area factor of 4 and a length factor of 2, a typed 3 is stored
				// as 3 × 8 = 24.
				_sectionModulusDistribution.ConstantSectionModulus = cnstMod * modulusFactor;
				// Walks each pair of neighbouring data rows, so fewer than two data rows adds no
				// segment.
				for (int index = 1; index < _gridDistributions.RowsCount - 1; index++)
				{
					double x0 = (double)_gridDistributions[index, 1].Value;
					double x1 = (double)_gridDistributions[index + 1, 1].Value;
					double val0 = (double)_gridDistributions[index, 2].Value;
					double val1 = (double)_gridDistributions[index + 1, 2].Value;
					// A location may sit below the previous one by up to EffZero without being
					// rejected.
					if (x1 < x0 - Utility.EffZero)
						throw new System.InvalidOperationException("X locations must be in ascending order");
					// Pairs at the same location are skipped. Example: locations 0, 10, 10, 20
					// give segments 0–10 and 10–20, and the 10–10 pair adds nothing.
					if (!Utility.IsZero(x1 - x0))
						_sectionModulusDistribution.AddPoints(x0 * posFactor, val0 * modulusFactor, x1 * posFactor, val1 * modulusFactor);
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(string.Format(CurrentCulture, "Error in defining section modulus distribution. {0}", ex.Message), "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Get the distribution.
		/// </summary>
		public OrcaSectionModulusDistribution SectionModulusDistribution { get { return _sectionModulusDistribution; } }

		#region Event handlers
		/// <summary>
		/// Runs before the form is first shown, so these values, converted with ScaleFactor, are
		/// the ones the user sees.
		/// </summary>
		private void SectionModulusForm_Load(object sender, System.EventArgs e)
		{
			_txtName.Text = _sectionModulusDistribution.Name;
			_txtHeelAngle.Text = string.Format(CurrentCulture, "{0}", OrcaManager.Instance.UnitsVM.ScaleFactor(DerivedDimension.HeelAngle, _sectionModulusDistribution.HeelAngle));
			_lblHeelAngleUnits.Text = OrcaManager.Instance.UnitsVM.FormatUnits(DerivedDimension.HeelAngle);
			_radConstantSM.Checked = _sectionModulusDistribution.IsModulusConstant;
			_radDistributeSM.Checked = !_sectionModulusDistribution.IsModulusConstant;
			double modulusFactor = OrcaManager.Instance.UnitsVM.ScaleFactor(DerivedDimension.Area, 1.0) * OrcaManager.Instance.UnitsVM.ScaleFactor(BaseDimension.Length, 1.0);
			_txtConstantSM.Text = string.Format(CurrentCulture, "{0}", modulusFactor * _sectionModulusDistribution.ConstantSectionModulus);
			_lblSMUnits.Text = string.Format(CurrentCulture, " ({0}-{1})", OrcaManager.Instance.UnitsVM.FormatUnits(DerivedDimension.Area), OrcaManager.Instance.UnitsVM.FormatUnits(BaseDimension.Length));
			LoadDefinitionData(_sectionModulusDistribution);
		}

		/// <summary>
		/// Rebuilds the grid from scratch: it first drops to the header row only, then adds one row
		/// per point, so a null distribution leaves just the header.
		/// </summary>
		private void LoadDefinitionData(OrcaSectionModulusDistribution distribution)
		{
			_gridDistributions.RowsCount = 1;
			if (distribution == null)
				return;
			double modulusFactor = OrcaManager.Instance.UnitsVM.ScaleFactor(DerivedDimension.Area, 1.0) * OrcaManager.Instance.UnitsVM.ScaleFactor(BaseDimension.Length, 1.0);
			double posFactor = OrcaManager.Instance.UnitsVM.ScaleFactor(BaseDimension.Length, 1.0);
			// Each point array holds location at index 0 and modulus at index 1, both scaled here
			// to display units.
			IList<double[]> points = distribution.GetPoints();
			_gridDistributions.RowsCount = points.Count + 1;
			int cellRow = 1;
			for (int index = 0; index < points.Count; index++)
			{
				cellRow = index + 1;
				_gridDistributions[cellRow, 0] = new Cell(cellRow);
				_gridDistributions[cellRow, 1] = new Cell(points[index][0] * posFactor, _gridEditorNumeric);
				_gridDistributions[cellRow, 2] = new Cell(points[index][1] * modulusFactor, _gridEditorNumeric);
			}
			// Sizes the header cells to their texts.
			_gridDistributions.AutoSizeCells(new Range(0, 0, 0, 2));
		}

		/// <summary>
		/// Inserts a new row after the last selected row, or at the end if nothing is selected, and
		/// selects it.
		/// </summary>
		private void _btnAdd_Click(object sender, System.EventArgs e)
		{
			if (_sectionModulusDistribution.IsGeneral)
				return;

			int insertRow = _gridDistributions.RowsCount;
			int[] rows = _gridDistributions.Selection.GetSelectionRegion().GetRowsIndex();
			if (rows != null && rows.Length > 0)
				insertRow = rows[rows.Length - 1] + 1;

			double xValue = 0.0;
			// Example: adding between rows at locations 2 and 6 gives 4; adding after a last row
			// at 6 gives 7. With no data row above, the location is 0.
			if (insertRow > 1)
			{
				if (insertRow < _gridDistributions.RowsCount)
					xValue = 0.5 * ((double)_gridDistributions[insertRow - 1, 1].Value + (double)_gridDistributions[insertRow, 1].Value);
				else
					xValue = (double)_gridDistributions[insertRow - 1, 1].Value + 1.0;
			}

			_gridDistributions.Rows.Insert(insertRow);
			_gridDistributions[insertRow, 0] = new Cell(insertRow);
			_gridDistributions[insertRow, 1] = new Cell(xValue, _gridEditorNumeric);
			_gridDistributions[insertRow, 2] = new Cell(0.0, _gridEditorNumeric);

			_gridDistributions.Selection.ResetSelection(true);
			_gridDistributions.Selection.SelectRow(insertRow, true);
			// Inserting shifts later rows down, so their row numbers are rewritten from the row
			// after the new one.
			int i0 = insertRow + 1;
			while (i0 < _gridDistributions.RowsCount)
			{
				_gridDistributions[i0, 0].Value = i0;
				i0++;
			}
		}

		private void _btnImport_Click(object sender, System.EventArgs e)
		{
			if (_sectionModulusDistribution.IsGeneral)
				return;
			System.Windows.Forms.MessageBox.Show(this, "MisaDex Support for importing section modulus distributions is still under development.", "MisaDex Work-In-Progress Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void _btnRemove_Click(object sender, System.EventArgs e)
		{
			if (_sectionModulusDistribution.IsGeneral)
				return;
			// Rows are removed from the highest index down so the indices still to be removed stay
			// valid; row 0, the header, is never removed.
			List<int> selectedRows = new List<int>(_gridDistributions.Selection.GetSelectionRegion().GetRowsIndex());
			selectedRows.Sort();
			int index = selectedRows.Count - 1;
			while (index >= 0)
			{
				if (selectedRows[index] > 0)
					_gridDistributions.Rows.Remove(selectedRows[index]);
				index--;
			}
			if (selectedRows.Count <= 0)
				return;
			// Renumbering starts at the first removed position, at least row 1, because every row
			// after it has moved up.
			int i0 = System.Math.Max(1, selectedRows[0]);
			while (i0 < _gridDistributions.RowsCount)
			{
				_gridDistributions[i0, 0].Value = i0;
				i0++;
			}
		}

		/// <summary>
		/// The OK button's DialogResult closes the dialog; setting None cancels that when
		/// validation fails.
		/// </summary>
		private void _btnOK_Click (object sender, EventArgs e)
		{
			if (!ValidateData())
				DialogResult = DialogResult.None;
		}
		private void _btnUp_Click(object sender, System.EventArgs e)
		{
			if (_sectionModulusDistribution.IsGeneral)
				return;

			List<int> selectedRows = new List<int>(_gridDistributions.Selection.GetSelectionRegion().GetRowsIndex());
			if (selectedRows.Count <= 0)
				return;
			// Sorted ascending so each selected row moves into a slot just vacated; row 1 cannot
			// move above the header.
			selectedRows.Sort();
			for (int index = 0; index < selectedRows.Count; index++)
			{
				if (selectedRows[index] > 1)		//The first one is the header
				{
					_gridDistributions.Rows.Swap(selectedRows[index], selectedRows[index] - 1);
					_gridDistributions.Selection.SelectRow(selectedRows[index], false);
					_gridDistributions.Selection.SelectRow(selectedRows[index] - 1, true);
				}
			}

			// Swaps move the row number cells with their rows, so numbers are rewritten from one
			// row above the first selection.
			int i0 = System.Math.Max(1, selectedRows[0] - 1);
			while (i0 < _gridDistributions.RowsCount)
			{
				_gridDistributions[i0, 0].Value = i0;
				i0++;
			}
		}

		private void _btnDown_Click(object sender, System.EventArgs e)
		{
			if (_sectionModulusDistribution.IsGeneral)
				return;

			List<int> selectedRows = new List<int>(_gridDistributions.Selection.GetSelectionRegion().GetRowsIndex());
			if (selectedRows.Count <= 0)
				return;
			// Processed from the bottom up, and the last row stays put because there is no row
			// below it to swap with.
			selectedRows.Sort();
			int index = selectedRows.Count - 1;
			for (; index >= 0; index--)
			{
				if (selectedRows[index] > 0 && selectedRows[index] < _gridDistributions.RowsCount - 1)
				{
					_gridDistributions.Rows.Swap(selectedRows[index], selectedRows[index] + 1);
					_gridDistributions.Selection.SelectRow(selectedRows[index], false);
					_gridDistributions.Selection.SelectRow(selectedRows[index] + 1, true);
				}
			}
			int i0 = selectedRows[0];
			while (i0 < _gridDistributions.RowsCount)
			{
				_gridDistributions[i0, 0].Value = i0;
				i0++;
			}
		}
		#endregion

		/// <summary>
		/// Enables the constant value box in constant mode and the grid and its buttons in
		/// distribution mode. The click handlers still check IsGeneral themselves, so those buttons
		/// change nothing for a general distribution even when enabled here.
		/// </summary>
		private void UpdateControlStates()
		{
			_txtConstantSM.Enabled = _radConstantSM.Checked;
			_lblSMUnits.Enabled = _radConstantSM.Checked;
			_gridDistributions.Enabled = _radDistributeSM.Checked;
			_btnAdd.Enabled = _radDistributeSM.Checked;
			_btnRemove.Enabled = _radDistributeSM.Checked;
			_btnUp.Enabled = _radDistributeSM.Checked;
			_btnDown.Enabled = _radDistributeSM.Checked;
			_btnImport.Enabled = _radDistributeSM.Checked;
		}

		private void _radConstantSM_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _radDistributeSM_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Releases the designer components container before the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires the click, checked-changed and Load handlers;
		/// OK and Cancel close the dialog through their DialogResult values.
		/// </summary>
		private void InitializeComponent()
		{
			_gridDistributions = new SourceGrid.Grid();
			_btnOK = new System.Windows.Forms.Button();
			_btnCancel = new System.Windows.Forms.Button();
			_btnAdd = new System.Windows.Forms.Button();
			_btnRemove = new System.Windows.Forms.Button();
			_btnImport = new System.Windows.Forms.Button();
			label1 = new System.Windows.Forms.Label();
			_txtName = new System.Windows.Forms.TextBox();
			_btnUp = new System.Windows.Forms.Button();
			_btnDown = new System.Windows.Forms.Button();
			label2 = new System.Windows.Forms.Label();
			_txtHeelAngle = new System.Windows.Forms.TextBox();
			label3 = new System.Windows.Forms.Label();
			_lblHeelAngleUnits = new System.Windows.Forms.Label();
			_radConstantSM = new System.Windows.Forms.RadioButton();
			_radDistributeSM = new System.Windows.Forms.RadioButton();
			_txtConstantSM = new System.Windows.Forms.TextBox();
			_lblSMUnits = new System.Windows.Forms.Label();
			groupBox1 = new System.Windows.Forms.GroupBox();
			groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _gridDistributions
			// 
			this._gridDistributions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._gridDistributions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._gridDistributions.Location = new System.Drawing.Point(33, 188);
			this._gridDistributions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this._gridDistributions.Name = "_gridDistributions";
			this._gridDistributions.OptimizeMode = ((SourceGrid.CellOptimizeMode)(CellOptimizeMode.ForRows));
			this._gridDistributions.SelectionMode = ((SourceGrid.GridSelectionMode)(GridSelectionMode.Row));
			this._gridDistributions.Size = new System.Drawing.Size(404, 177);
			this._gridDistributions.TabIndex = 10;
			this._gridDistributions.TabStop = true;
			this._gridDistributions.ToolTipText = "";
			// 
			// _btnOK
			// 
			this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOK.Location = new System.Drawing.Point(349, 386);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new System.Drawing.Size(75, 27);
			this._btnOK.TabIndex = 11;
			this._btnOK.Text = "OK";
			this._btnOK.UseVisualStyleBackColor = true;
			this._btnOK.Click += new EventHandler(_btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Location = new System.Drawing.Point(430, 386);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 27);
			this._btnCancel.TabIndex = 12;
			this._btnCancel.Text = "Cancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _btnAdd
			// 
			this._btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnAdd.Location = new System.Drawing.Point(15, 386);
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.Size = new System.Drawing.Size(38, 27);
			this._btnAdd.TabIndex = 13;
			this._btnAdd.Text = "+";
			this._btnAdd.UseVisualStyleBackColor = true;
			this._btnAdd.Click += new EventHandler(_btnAdd_Click);
			// 
			// _btnRemove
			// 
			this._btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnRemove.Location = new System.Drawing.Point(60, 386);
			this._btnRemove.Name = "_btnRemove";
			this._btnRemove.Size = new System.Drawing.Size(38, 27);
			this._btnRemove.TabIndex = 14;
			this._btnRemove.Text = "-";
			this._btnRemove.UseVisualStyleBackColor = true;
			this._btnRemove.Click += new EventHandler(_btnRemove_Click);
			// 
			// _btnImport
			// 
			this._btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnImport.Location = new System.Drawing.Point(104, 386);
			this._btnImport.Name = "_btnImport";
			this._btnImport.Size = new System.Drawing.Size(75, 27);
			this._btnImport.TabIndex = 15;
			this._btnImport.Text = "Import ...";
			this._btnImport.UseVisualStyleBackColor = true;
			this._btnImport.Click += new EventHandler(_btnImport_Click);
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
			this._txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._txtName.Location = new System.Drawing.Point(79, 10);
			this._txtName.Name = "_txtName";
			this._txtName.Size = new System.Drawing.Size(426, 22);
			this._txtName.TabIndex = 17;
			// 
			// _btnUp
			// 
			this._btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._btnUp.Location = new System.Drawing.Point(425, 120);
			this._btnUp.Name = "_btnUp";
			this._btnUp.Size = new System.Drawing.Size(56, 44);
			this._btnUp.TabIndex = 20;
			this._btnUp.Text = "Move Up";
			this._btnUp.UseVisualStyleBackColor = true;
			this._btnUp.Click += new EventHandler(_btnUp_Click);
			// 
			// _btnDown
			// 
			this._btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnDown.Location = new System.Drawing.Point(425, 253);
			this._btnDown.Name = "_btnDown";
			this._btnDown.Size = new System.Drawing.Size(56, 44);
			this._btnDown.TabIndex = 21;
			this._btnDown.Tag = "";
			this._btnDown.Text = "Move Down";
			this._btnDown.UseVisualStyleBackColor = true;
			this._btnDown.Click += new EventHandler(_btnDown_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(15, 43);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(143, 17);
			this.label2.TabIndex = 22;
			this.label2.Text = "Applies to Heel Angle";
			// 
			// _txtHeelAngle
			// 
			this._txtHeelAngle.Location = new System.Drawing.Point(175, 40);
			this._txtHeelAngle.Name = "_txtHeelAngle";
			this._txtHeelAngle.Size = new System.Drawing.Size(100, 22);
			this._txtHeelAngle.TabIndex = 23;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 31);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(367, 17);
			this.label3.TabIndex = 24;
			this.label3.Text = "Positive values are assumed to be above the neutral axis";
			// 
			// _lblHeelAngleUnits
			// 
			this._lblHeelAngleUnits.AutoSize = true;
			this._lblHeelAngleUnits.Location = new System.Drawing.Point(281, 43);
			this._lblHeelAngleUnits.Name = "_lblHeelAngleUnits";
			this._lblHeelAngleUnits.Size = new System.Drawing.Size(38, 17);
			this._lblHeelAngleUnits.TabIndex = 27;
			this._lblHeelAngleUnits.Text = "units";
			// 
			// _radConstantSM
			// 
			this._radConstantSM.AutoSize = true;
			this._radConstantSM.Location = new System.Drawing.Point(33, 131);
			this._radConstantSM.Name = "_radConstantSM";
			this._radConstantSM.Size = new System.Drawing.Size(222, 21);
			this._radConstantSM.TabIndex = 28;
			this._radConstantSM.TabStop = true;
			this._radConstantSM.Text = "Use Constant Section Modulus";
			this._radConstantSM.UseVisualStyleBackColor = true;
			this._radConstantSM.CheckedChanged += new EventHandler(_radConstantSM_CheckedChanged);
			// 
			// _radDistributeSM
			// 
			this._radDistributeSM.AutoSize = true;
			this._radDistributeSM.Location = new System.Drawing.Point(33, 159);
			this._radDistributeSM.Name = "_radDistributeSM";
			this._radDistributeSM.Size = new System.Drawing.Size(237, 21);
			this._radDistributeSM.TabIndex = 29;
			this._radDistributeSM.TabStop = true;
			this._radDistributeSM.Text = "Use Section Modulus Distribution";
			this._radDistributeSM.UseVisualStyleBackColor = true;
			this._radDistributeSM.CheckedChanged += new EventHandler(_radDistributeSM_CheckedChanged);
			// 
			// _txtConstantSM
			// 
			this._txtConstantSM.Location = new System.Drawing.Point(243, 62);
			this._txtConstantSM.Name = "_txtConstantSM";
			this._txtConstantSM.Size = new System.Drawing.Size(100, 22);
			this._txtConstantSM.TabIndex = 30;
			// 
			// _lblSMUnits
			// 
			this._lblSMUnits.AutoSize = true;
			this._lblSMUnits.Location = new System.Drawing.Point(349, 65);
			this._lblSMUnits.Name = "_lblSMUnits";
			this._lblSMUnits.Size = new System.Drawing.Size(38, 17);
			this._lblSMUnits.TabIndex = 31;
			this._lblSMUnits.Text = "units";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this._lblSMUnits);
			this.groupBox1.Controls.Add(this._txtConstantSM);
			this.groupBox1.Controls.Add(this._btnUp);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this._btnDown);
			this.groupBox1.Location = new System.Drawing.Point(18, 68);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(487, 307);
			this.groupBox1.TabIndex = 32;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Section Modulus Values";
			// 
			// SectionModulusForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(517, 425);
			this.Controls.Add(this._radDistributeSM);
			this.Controls.Add(this._radConstantSM);
			this.Controls.Add(this._lblHeelAngleUnits);
			this.Controls.Add(this._txtHeelAngle);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._txtName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btnImport);
			this.Controls.Add(this._btnRemove);
			this.Controls.Add(this._btnAdd);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._gridDistributions);
			this.Controls.Add(this.groupBox1);
			this.Name = "SectionModulusForm";
			this.Text = "MisaDex Section Modulus Distribution";
			this.Load += new EventHandler(SectionModulusForm_Load);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}

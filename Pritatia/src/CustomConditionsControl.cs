/*
 * Edits a table of custom stability conditions in a SourceGrid grid, one row per condition with a
 * Run checkbox, a name, a type and weight/position values. InitializeGrid sets up the columns,
 * shared editors and selection handlers. AssureNewRow appends the blank editable row at the
 * bottom, and sorting removes that row and puts it back. CheckRow, CheckDuplicateName(s) and
 * CheckGrid paint bad cells yellow, build error text and clear _isGridValid, while ColorRow greys
 * out cells that do not apply. OperationalObjectives turns each checked row into controller
 * qualifiers using OrcaManager units and axis signs, and rows can also come from a clipboard paste
 * or from RepopulateConditionList.
 */
using System.Windows.Forms;
using System;
using System.Drawing;
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;
using Pritatia.Utilities;
using Pritatia.Stability;

using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections;

using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Selection;
using DevAge.ComponentModel.Validator;
using DGController = SourceGrid.Cells.Controllers;

namespace Pritatia {
/// <summary>
/// The constructor only sets size and the right-click handler, so columns, headers, editors and
/// selection events exist only after InitializeGrid has been called.
/// </summary>
public class CustomConditionsControl : Grid {

	/// <summary>
	/// These editor instances are shared by every row that AssureNewRow creates, so changing a
	/// setting on one affects the whole column kind.
	/// </summary>
	protected EditorBase _gridEditorName;
	protected SourceGrid.Cells.Editors.ComboBox _gridEditorType;
	protected EditorBase _gridEditorDouble;

	/// <summary>
	/// Reset to true only by CheckGrid; every failing check sets it to false, so IsValid reflects
	/// the checks run since the last CheckGrid.
	/// </summary>
	protected bool _isGridValid = true;
	
	// Column constants
	protected const int _colRun = 0;
	/// <summary>
	/// Indices 0 to 9 match the ten columns set in InitializeGrid and the ten tab-separated fields
	/// that paste expects; ColorRow loops over 1 to 9 by number, so these must stay contiguous.
	/// </summary>
	protected const int _colName = 1;
	protected const int _colType = 2;
	protected const int _colWeight = 3;
	protected const int _colLcg = 4;
	protected const int _colTcg = 5;
	protected const int _colVcg = 6;
	protected const int _colSink = 7;
	protected const int _colTrim = 8;
	protected const int _colHeel = 9;
	
	/// <summary>
	/// When true, VCG is required and gets a mass controller even for Fixed Plane rows; set through
	/// Rollover so the grid is rechecked.
	/// </summary>
	protected bool _rollover;
	
	/// <summary>
	/// Set when sorting removes the trailing blank row, and cleared by the SortedRangeRows handler
	/// once the row is restored.
	/// </summary>
	protected bool bNeedNewRow;
	
	/// <summary>
	/// Remembers which Selection object already has the handlers below, so repeated InitializeGrid
	/// calls from paste or repopulate don't attach them twice.
	/// </summary>
	private object _handlersSelection;
	
	public CustomConditionsControl()
	{
		InitializeComponent();
		
		MouseClick += CustomConditionsControl_MouseClick;
	}
	
	/// <summary>
	/// Resets the grid to the header row only (RowsCount = 1), which discards all existing
	/// conditions; paste and RepopulateConditionList rely on this to clear the table before
	/// refilling it.
	/// </summary>
	public void InitializeGrid() {

		ColumnsCount = 10;
		FixedColumns = 0;
		RowsCount = 1;
		FixedRows = 1;

		_gridEditorName = SourceGrid.Cells.Editors.Factory.Create(typeof(string));
		_gridEditorName.EditableMode = SourceGrid.EditableMode.F2Key | SourceGrid.EditableMode.DoubleClick | SourceGrid.EditableMode.AnyKey;

		// The two type strings are compared literally in CheckRow, ColorRow, OperationalObjectives
		// and paste, so a change here must be made in all of them.
		_gridEditorType = new SourceGrid.Cells.Editors.ComboBox(typeof(string), new string[] { "Free Float", "Fixed Plane" }, true);
		_gridEditorType.EditableMode = SourceGrid.EditableMode.SingleClick | SourceGrid.EditableMode.Focus | SourceGrid.EditableMode.AnyKey | SourceGrid.EditableMode.F2Key;
		((System.Windows.Forms.ComboBox)_gridEditorType.Control).DropDownStyle = ComboBoxStyle.DropDownList;
		
		// AllowNull lets a cleared cell hold null, which every reader turns into NaN, meaning
		// "left blank".
		_gridEditorDouble = SourceGrid.Cells.Editors.Factory.Create(typeof(double));
		((ValidatorTypeConverter)_gridEditorDouble).TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), Globalization.CurrentCulture);
		_gridEditorDouble.EditableMode = SourceGrid.EditableMode.F2Key | SourceGrid.EditableMode.DoubleClick | SourceGrid.EditableMode.AnyKey;
		((ValidatorBase)_gridEditorDouble).AllowNull = true;
		
		Columns[_colRun].Width = 37;
		Columns[_colName].Width = 95;
		Columns[_colType].Width = 92;
		Columns[_colWeight].Width = 75;
		Columns[_colLcg].Width = 55;
		Columns[_colTcg].Width = 55;
		Columns[_colVcg].Width = 55;
		Columns[_colSink].Width = 55;
		Columns[_colTrim].Width = 55;
		Columns[_colHeel].Width = 55;
		
		this[0, _colRun] = new SourceGrid.Cells.ColumnHeader("Run");
		this[0, _colName] = new SourceGrid.Cells.Header("Name");
		this[0, _colType] = new SourceGrid.Cells.ColumnHeader("Type");
		this[0, _colWeight] = new SourceGrid.Cells.ColumnHeader("Weight");
		this[0, _colLcg] = new SourceGrid.Cells.ColumnHeader("LCG");
		this[0, _colTcg] = new SourceGrid.Cells.ColumnHeader("TCG");
		this[0, _colVcg] = new SourceGrid.Cells.ColumnHeader("VCG");
		this[0, _colSink] = new SourceGrid.Cells.ColumnHeader("Sinkage");
		this[0, _colTrim] = new SourceGrid.Cells.ColumnHeader("Trim");
		this[0, _colHeel] = new SourceGrid.Cells.ColumnHeader("Heel");
		
		// Whole-row, single selection, so the focus-row events below fire once per row change.
		SelectionMode = GridSelectionMode.Row;
		Columns.StretchToFit();
		Selection.EnableMultiSelection = false;
		
		if (!object.ReferenceEquals(_handlersSelection, Selection)) {
		_handlersSelection = Selection;
		
		// Both checks run quietly so their messages can be joined into one box; e.Cancel is not
		// set, so the row change still goes ahead and only the validity flag and highlights record
		// the error.
		Selection.FocusRowLeaving += delegate(object sender, RowCancelEventArgs e)
		{
			string msg = string.Empty;
            
            // CheckRow returns empty for the header row and for unchecked rows, so only rows
            // marked to run can raise a message.
            msg = CheckRow(e.Row, true);
           	msg += CheckDuplicateName(e.Row, true);

            if (!string.Empty.Equals(msg))
            {
           		_isGridValid = false;
                MessageBox.Show(msg, "Custom Condition Definition Error");
                return;
            }
		};
		
		// Entering the last row appends another blank row, so there is always an empty row below
		// the one being edited.
		Selection.FocusRowEntered += delegate(object sender, RowEventArgs e) {
			if (Selection.ActivePosition.Row != RowsCount-1)
				return;
			
			AssureNewRow();
		};
		
		// Only the Run (0) and Type (2) columns change which cells apply, so only leaving those
		// recolours the row.
		Selection.CellLostFocus += delegate(object sender, ChangeActivePositionEventArgs e) {
			SourceGrid.Selection.FreeSelection selection = (SourceGrid.Selection.FreeSelection)sender;
			int col = selection.ActivePosition.Column;
			int row = selection.ActivePosition.Row;
			if (col == 0 || col == 2)
			{
				ColorRow(row);
				Refresh();
			}
		};
		
		}
		
		// Removing before adding keeps exactly one subscription however often InitializeGrid runs.
		SortedRangeRows -= CustomConditionsControl_SortedRangeRows;
		SortedRangeRows += CustomConditionsControl_SortedRangeRows;
	}
	
	public bool IsValid { get { return _isGridValid; } }
	
	/// <summary>
	/// Returns one objective per checked row keyed by its name, or null when no row is checked;
	/// Dictionary.Add throws on a repeated name, which the duplicate-name checks are there to
	/// report first.
	/// </summary>
	public IDictionary<string, IOperationalObjective> OperationalObjectives {
		
		get {
			
			OrcaManager currentOrca = OrcaManager.Instance;
			IDictionary<string, IOperationalObjective> result = new Dictionary<string, IOperationalObjective>();
			
			// Starts at 1 to skip the header; the trailing blank row is skipped because its Run
			// box is false.
			for (int row=1;row<this.RowsCount;row++) {

				List<ICell> cells = new List<ICell>();
				for (int col=0; col<this.ColumnsCount; col++)
					cells.Add(this[row, col]);
				
				if (cells[_colRun].Value == null)
					continue;
				
				if (!((bool)cells[_colRun].Value))
					continue;
				
				// Each blank value becomes NaN, the same convention CheckRow uses to tell "not
				// given" from zero.
				double cweight = double.NaN;
				if (cells[_colWeight].Value != null)
					cweight = Convert.ToDouble(cells[_colWeight].Value, Globalization.CurrentCulture);
				
				double clcg = double.NaN;
				if (cells[_colLcg].Value != null)
					clcg = Convert.ToDouble(cells[_colLcg].Value, Globalization.CurrentCulture);
				
				double ctcg = double.NaN;
				if (cells[_colTcg].Value != null)
					ctcg = Convert.ToDouble(cells[_colTcg].Value, Globalization.CurrentCulture);
				
				double cvcg = double.NaN;
				if (cells[_colVcg].Value != null)
					cvcg = Convert.ToDouble(cells[_colVcg].Value, Globalization.CurrentCulture);
				
				double csink = double.NaN;
				if (cells[_colSink].Value != null)
					csink = Convert.ToDouble(cells[_colSink].Value, Globalization.CurrentCulture);
				
				double ctrim = double.NaN;
				if (cells[_colTrim].Value != null)
					ctrim = Convert.ToDouble(cells[_colTrim].Value, Globalization.CurrentCulture);
				
				double cheel = double.NaN;
				if (cells[_colHeel].Value != null)
					cheel = Convert.ToDouble(cells[_colHeel].Value, Globalization.CurrentCulture);

				ObjectQualifier cond = new ObjectQualifier(typeof(Pritatia.Stability.StabilityConcept));
				IList<ObjectQualifier> controllers = new List<ObjectQualifier>();
				
				ObjectQualifier zController;
				// Free Float holds mass: the converted weight divided by gravity, so a converted
				// weight of 9810 with gravity 9.81 gives a set point of 1000; Fixed Plane instead
				// holds state Z at the negated, converted sinkage.
				if (((string)cells[_colType].Value).ToString() == "Free Float") {
					zController = new ObjectQualifier(typeof(MassController));
					zController.AddQualifier("SetPoint", currentOrca.Units.Convert("weight", cweight) / currentOrca.Gravity());
					zController.AddQualifier("MassProperty", "Mass");
				}
				else {
					zController = new ObjectQualifier(typeof(StateController));
					zController.AddQualifier("StateVariable", "Z");
					zController.AddQualifier("SetPoint", currentOrca.Units.Convert("length", -csink));
				}
				controllers.Add(zController);
				
				ObjectQualifier xController;
				// A given LCG selects a mass controller on LCG, with its sign flipped by minus the
				// sign of the X axis X component (positive component gives -lcg); otherwise trim
				// drives a Theta state controller with the sign of the Y axis Y component.
				if (cells[_colLcg].Value != null) {
					xController = new ObjectQualifier(typeof(MassController));
					xController.AddQualifier("SetPoint", currentOrca.Units.Convert("length", clcg * -System.Math.Sign(currentOrca.XComponent(currentOrca.XAxis()))));
					xController.AddQualifier("MassProperty", "LCG");
				} else {
					xController = new ObjectQualifier(typeof(StateController));
					xController.AddQualifier("StateVariable", "Theta");
					xController.AddQualifier("SetPoint", currentOrca.Units.Convert("plane angle", ctrim * System.Math.Sign(currentOrca.YComponent(currentOrca.YAxis()))));
				}
				controllers.Add(xController);
				
				ObjectQualifier yController;
				// A given TCG selects a mass controller on TCG with the sign of the Y axis Y
				// component; otherwise heel drives a Phi state controller with minus the sign of
				// the X axis X component.
				if (cells[_colTcg].Value != null) {
					yController = new ObjectQualifier(typeof(MassController));
					yController.AddQualifier("SetPoint", currentOrca.Units.Convert("length", ctcg * System.Math.Sign(currentOrca.YComponent(currentOrca.YAxis()))));
					yController.AddQualifier("MassProperty", "TCG");
				} else {
					yController = new ObjectQualifier(typeof(StateController));
					yController.AddQualifier("StateVariable", "Phi");
					yController.AddQualifier("SetPoint", currentOrca.Units.Convert("plane angle", cheel * -System.Math.Sign(currentOrca.XComponent(currentOrca.XAxis()))));
				}
				controllers.Add(yController);
				
				ObjectQualifier vcgController;
				// VCG is added only for Free Float rows or when rollover is on, so a Fixed Plane
				// row without rollover ends up with three controllers instead of four.
				if (((string)cells[_colType].Value).ToString() == "Free Float" || _rollover) {
					vcgController = new ObjectQualifier(typeof(MassController));
					vcgController.AddQualifier("SetPoint", currentOrca.Units.Convert("length", cvcg * System.Math.Sign(currentOrca.ZComponent(currentOrca.ZAxis()))));
					vcgController.AddQualifier("MassProperty", "VCG");
					
					controllers.Add(vcgController);
				}
				
				IOperationalObjective oo = new OperationalObjective(cond, controllers);
				result.Add(this[row, _colName].Value.ToString(), oo);
			}
			
			if (result.Count == 0)
				return null;
			
			return result;
		}
	}
	
	/// <summary>
	/// Setting rechecks the whole grid quietly, because the VCG requirement and its greying depend
	/// on this flag.
	/// </summary>
	public bool Rollover {
		get { return _rollover; }
		set {
			_rollover = value;
			CheckGrid(true);
		}
	}

	/// <summary>
	/// The new arguments cover only the scrollable area, which leaves the fixed header row out of
	/// the sort; bNeedNewRow tells the SortedRangeRows handler to restore the removed blank row
	/// afterwards.
	/// </summary>
	protected override void OnSortingRangeRows(SourceGrid.SortRangeRowsEventArgs sortRangeRowsEventArgs)
	{
		//Remove the new row or it will be moved by the sorting
		this.Rows.Remove(this.Rows.Count - 1);

		//Re-define the event with the new range
		sortRangeRowsEventArgs = new SortRangeRowsEventArgs(this.RangeAtArea(CellPositionType.Scrollable), sortRangeRowsEventArgs.KeyColumn, 
		                                sortRangeRowsEventArgs.Ascending, sortRangeRowsEventArgs.CellComparer);

		bNeedNewRow = true;
		//Sort the values as normal
		base.OnSortingRangeRows(sortRangeRowsEventArgs);
	}
	
	/// <summary>
	/// Acts only after a sort started here, so it appends exactly one blank row per removal.
	/// </summary>
	void CustomConditionsControl_SortedRangeRows(object sender, SortRangeRowsEventArgs e)
	{
		if (!bNeedNewRow)
			return;
		
		AssureNewRow();
		bNeedNewRow = false;
	}
	
	/// <summary>
	/// Returns empty for the header, unchecked or valid rows, otherwise a heading plus one line per
	/// problem. ColorRow runs first and replaces the views of columns 1 to 9, so earlier yellow
	/// marks are cleared before new ones are painted. Example: a Free Float row with weight 0 and
	/// both LCG 1 and trim 2 gives two messages.
	/// </summary>
	protected virtual string CheckRow(int index, bool bQuiet) {
		string row = string.Empty;

		if (index < 1)
			return string.Empty;
		
		List<ICell> cells = new List<ICell>();
		for (int col=0; col<this.ColumnsCount; col++)
			cells.Add(this[index, col]);
		
		ColorRow(index);
		
		if (cells[_colRun].Value == null)
			return string.Empty;
		
		if (!((bool)cells[_colRun].Value))
			return string.Empty;
		
		string name;
		if ((cells[_colName].Value) == null)
			name = string.Empty;
		else
			name = cells[_colName].Value.ToString();
		
		double displacement = double.NaN;
		if (cells[_colWeight].Value != null)
			displacement = Convert.ToDouble(cells[_colWeight].Value, Globalization.CurrentCulture);
		
		double lcg = double.NaN;
		if (cells[_colLcg].Value != null)
			lcg = Convert.ToDouble(cells[_colLcg].Value, Globalization.CurrentCulture);
		
		double tcg = double.NaN;
		if (cells[_colTcg].Value != null)
			tcg = Convert.ToDouble(cells[_colTcg].Value, Globalization.CurrentCulture);
		
		double vcg = double.NaN;
		if (cells[_colVcg].Value != null)
			vcg = Convert.ToDouble(cells[_colVcg].Value, Globalization.CurrentCulture);
		
		double sinkage = double.NaN;
		if (cells[_colSink].Value != null)
			sinkage = Convert.ToDouble(cells[_colSink].Value, Globalization.CurrentCulture);
		
		double trim = double.NaN;
		if (cells[_colTrim].Value != null)
			trim = Convert.ToDouble(cells[_colTrim].Value, Globalization.CurrentCulture);
		
		double heel = double.NaN;
		if (cells[_colHeel].Value != null)
			heel = Convert.ToDouble(cells[_colHeel].Value, Globalization.CurrentCulture);
		
		var errorView = new SourceGrid.Cells.Views.Cell { BackColor = Color.Yellow };
		
		if (name == string.Empty) {
			cells[_colName].View = errorView;
			row += "  Enter a name.\n";
		}
		
		if ((cells[_colType].Value) == null) {
			cells[_colType].View = errorView;
			row += "  Select a type.\n";
		} else if (cells[_colType].Value.ToString() == "Free Float") {
			// NaN covers both a blank cell and the weight rule; zero and negatives are rejected
			// too.
			if (double.IsNaN(displacement) || displacement <= 0) {
				cells[_colWeight].View = errorView;
				row += "  Displacement must be a positive double.\n";
			}
			
			// Exactly one of LCG and trim must be given, because OperationalObjectives picks the X
			// controller by whether LCG is present.
			if (double.IsNaN(lcg) && double.IsNaN(trim)) {
				cells[_colLcg].View = errorView;
				cells[_colTrim].View = errorView;
				row += "  Enter a valid double for lcg OR trim.\n";
			} else if (!double.IsNaN(lcg) && !double.IsNaN(trim)) {
				cells[_colLcg].View = errorView;
				cells[_colTrim].View = errorView;
				row += "  Enter a valid double for ONLY lcg OR trim. (The other should be blank.)\n";
			}
			
			// Same one-of rule for TCG and heel, matching the Y controller choice.
			if (double.IsNaN(tcg) && double.IsNaN(heel)) {
				cells[_colTcg].View = errorView;
				cells[_colHeel].View = errorView;
				row += "  Enter a valid double for tcg OR heel.\n";
			} else if (!double.IsNaN(tcg) && !double.IsNaN(heel)) {
				cells[_colTcg].View = errorView;
				cells[_colHeel].View = errorView;
				row += "  Enter a valid double for ONLY tcg OR heel. (The other should be blank.)\n";
			}
		} else if (cells[_colType].Value.ToString() == "Fixed Plane") {
			if (double.IsNaN(sinkage)) {
				cells[_colSink].View = errorView;
				row += "  Sinkage must be a double.\n";
			}
			
			if (double.IsNaN(trim)) {
				cells[_colTrim].View = errorView;
				row += "  Trim angle must be a double.\n";
			}
			
			if (double.IsNaN(heel)) {
				cells[_colHeel].View = errorView;
				row += "  Heel angle must be a double.\n";
			}
		}
		
		// Checked outside the type branches because rollover makes VCG required for Fixed Plane
		// rows as well.
		if ((cells[_colType].Value) != null
		    && (cells[_colType].Value.ToString() == "Free Float" || _rollover)
		    && double.IsNaN(vcg)) {
			cells[_colVcg].View = errorView;
			row += "  Vcg must be a double.\n";
		}
		
		Refresh();
		
		if (string.Empty.Equals(row))
			return row;
		
		// Only ever clears the flag; CheckGrid is what sets it back to true.
		_isGridValid = false;
		
		// Unnamed rows are identified by their row index instead.
		if (name.Equals(string.Empty))
			row = "Errors occured during definition of condition in row " + index.ToString() + ":\n" + row + "\n";
		else
			row = "Errors occured during definition of condition \"" + name + "\":\n" + row + "\n";
		
		if (!bQuiet)
			MessageBox.Show(row, "Custom Condition Definition Error");
		
		return row;
	}
	
	/// <summary>
	/// Appends one row at index RowsCount with an unchecked Run box and empty cells wired to the
	/// shared editors; callers keep their own row counter to fill it, since nothing is returned.
	/// </summary>
	private void AssureNewRow()
	{

        int lastrow;
		
		lastrow = RowsCount;
		Rows.SetCount(lastrow + 1);

		this[lastrow, _colRun] = new SourceGrid.Cells.CheckBox("", false);

        this[lastrow, _colName] = new SourceGrid.Cells.Cell(null, _gridEditorName);
        this[lastrow, _colType] = new SourceGrid.Cells.Cell(null, _gridEditorType);
        this[lastrow, _colWeight] = new SourceGrid.Cells.Cell(null, _gridEditorDouble);
        this[lastrow, _colSink] = new SourceGrid.Cells.Cell(null, _gridEditorDouble);
        this[lastrow, _colLcg] = new SourceGrid.Cells.Cell(null, _gridEditorDouble);
        this[lastrow, _colTrim] = new SourceGrid.Cells.Cell(null, _gridEditorDouble);
        this[lastrow, _colTcg] = new SourceGrid.Cells.Cell(null, _gridEditorDouble);
        this[lastrow, _colHeel] = new SourceGrid.Cells.Cell(null, _gridEditorDouble);
        this[lastrow, _colVcg] = new SourceGrid.Cells.Cell(null, _gridEditorDouble);
	}

	/// <summary>
	/// Resets the flag, then runs the duplicate-name check and every row's check quietly and joins
	/// all messages into one, shown once when not quiet; returns empty when the grid is valid.
	/// </summary>
	public string CheckGrid(bool bQuiet) {

		_isGridValid = true;
		string msg = "";
		msg += CheckDuplicateNames(true);
		
		for (int row=1;row<this.RowsCount;row++) {
			msg += CheckRow(row, true);
		}

		if (string.Empty.Equals(msg)) {
			if (!bQuiet) {  return msg; }
		} else {
			_isGridValid = false;
			if (!bQuiet) {
	            MessageBox.Show(msg, "Custom Condition Definition Error");
			}
		}
		
		return msg;
	}
	
	/// <summary>
	/// Records the first row holding each name among checked rows; each later repeat is reported
	/// against that first row, and both name cells get yellow views plus Tags pointing at each
	/// other's RowInfo so CheckLink can undo the pairing. Blank names are never recorded. Example:
	/// names A, B, A in rows 1 to 3 give one message for rows 1 and 3.
	/// </summary>
	private string CheckDuplicateNames(bool bQuiet)
	{
		string msg = "";
		List<string> names = new List<string>();
		List<int> nameRows = new List<int>();
		var errorView = new SourceGrid.Cells.Views.Cell { BackColor = Color.Yellow };
		
		for (int row = 1; row < this.RowsCount; row++) {
			if (!((bool)this[row, _colRun].Value))
				continue;
			
			string name = this[row, _colName].Value == null ? null : this[row, _colName].Value.ToString();
			
			if (names.Contains(name)) {
				int firstRow = nameRows[names.IndexOf(name)];
				msg += string.Format("Error in rows {0} and {1}:\n  Can not define two conditions with the same name.\n", firstRow, row);
				this[row, _colName].View = errorView;
				this[row, _colName].Tag = Rows[firstRow];
				this[firstRow, _colName].View = errorView;
				this[firstRow, _colName].Tag = Rows[row];
			} else if (!string.IsNullOrEmpty(name)) {
				names.Add(name);
				nameRows.Add(row);
			}
		}
		
		Refresh();
		
		if (string.Empty.Equals(msg))
			return msg;
		
		_isGridValid = false;
		if (!bQuiet)
			MessageBox.Show(msg, "Custom Condition Definition Error");
		
		return msg;
	}
	
	/// <summary>
	/// Compares one row's name against every other checked row, reporting and linking each match;
	/// CheckLink runs first so the row's previous pairing is cleared before it is re-evaluated.
	/// </summary>
	private string CheckDuplicateName(int index, bool bQuiet)
	{
		string msg = "";
		CheckLink(index);
		
		// An unnamed or unchecked row cannot clash, so it returns empty after its old link has
		// been cleared.
		if (this[index, _colName].Value == null)
			return string.Empty;
		
		if (!((bool)this[index, _colRun].Value))
			return string.Empty;
		
		string name = this[index, _colName].Value.ToString();
		var errorView = new SourceGrid.Cells.Views.Cell { BackColor = Color.Yellow };
		
		for (int row = 1; row < this.RowsCount; row++) {
			if (!((bool)this[row, _colRun].Value))
				continue;
			
			if (row == index)
				continue;
			
			if (this[row, _colName].Value == null)
				continue;
			
			if (this[row, _colName].Value.ToString() != name)
				continue;
			
			msg += string.Format("Error in rows {0} and {1}:\n  Can not define two conditions with the same name.\n", index, row);
			this[row, _colName].View = errorView;
			this[row, _colName].Tag = Rows[index];
			this[index, _colName].View = errorView;
			this[index, _colName].Tag = Rows[row];
		}
		
		Refresh();
		
		if (string.Empty.Equals(msg))
			return msg;
		
		_isGridValid = false;
		if (!bQuiet)
			MessageBox.Show(msg, "Custom Condition Definition Error");
		
		return msg;
	}

    /// <summary>
    /// Clears the link stored in this row's name Tag, removes the partner's Tag and turns the
    /// partner's name cell white; the loop sets the Tag to null, so the body runs at most once, and
    /// a cell holds only its most recent partner.
    /// </summary>
    protected void CheckLink(int index)
    {
        while
		(this[index, _colName].Tag != null)        
        {
			
	        int link = ((RowInfo)this[index, _colName].Tag).Index;

            this[index, _colName].Tag = null;
            this[link, _colName].Tag = null;

            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.BackColor = Color.White;

            this[link, _colName].View = view;
        }
    }
    
    /// <summary>
    /// An unchecked row gets all data cells greyed and its duplicate link cleared; a checked row
    /// gets white cells, then greys those its type ignores. Free Float greys sinkage, Fixed Plane
    /// greys weight, LCG and TCG, and VCG is greyed unless Free Float or Rollover. Column 0 keeps
    /// its view.
    /// </summary>
    protected virtual void ColorRow(int index)
    {
    	
		List<ICell> cells = new List<ICell>();
		for (int col=0; col<this.ColumnsCount; col++)
			cells.Add(this[index, col]);
    	
		bool runState = cells[_colRun].Value != null && (bool)cells[_colRun].Value;
		
		var runStateColor = new SourceGrid.Cells.Views.Cell { BackColor = Color.Gray };
		var normalColor = new SourceGrid.Cells.Views.Cell { BackColor = Color.White };
		
		if (!runState)
			CheckLink(index);
		
    	// Literal bounds cover columns 1 to 9, the data columns after Run.
    	for (int i=1;i<10;i++)
    	{
	    	cells[i].View = runState ? normalColor : runStateColor;
    	}
    	
    	if (runState && cells[_colType].Value != null)
    	{
    		if (cells[_colType].Value.ToString() == "Free Float")
    		{
    			cells[_colSink].View = runStateColor;
    		}
    		else if (cells[_colType].Value.ToString() == "Fixed Plane")
    		{
    			cells[_colWeight].View = runStateColor;
    			cells[_colLcg].View = runStateColor;
    			cells[_colTcg].View = runStateColor;
    		}
    		
    		if (cells[_colType].Value.ToString() != "Free Float" && !Rollover)
    		{
    			cells[_colVcg].View = runStateColor;
    		}
    	}
    	
    	Refresh();
    }
	
	/// <summary>
	/// The menu appears only when the clipboard already holds text, which applies to Copy as well
	/// as Paste.
	/// </summary>
	void CustomConditionsControl_MouseClick(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Right) {
			IDataObject da = Clipboard.GetDataObject();
	        if (da == null) return;

	        if (!da.GetDataPresent(DataFormats.Text)) return;
	        
			System.Windows.Forms.ContextMenu m = new System.Windows.Forms.ContextMenu();
			// Writes every row below the header, including the trailing blank row, as ten
			// tab-separated culture-formatted fields; null values become empty fields, which
			// matches the layout Paste reads back.
			m.MenuItems.Add("Copy", delegate(object s, EventArgs ea){
	    		StringBuilder sb = new StringBuilder();
		        for (int row = 1; row < this.RowsCount; row++) {
		            string line = string.Format(Globalization.CurrentCulture, "{0}", this[row, 0].Value);
		            for (int col = 1; col < this.ColumnsCount; col++)
		            	line += string.Format(Globalization.CurrentCulture, "\t{0}", this[row, col].Value);
		            
					sb.AppendLine(line);
		        }
		
		        Clipboard.SetDataObject(sb.ToString());
	        });
			// After confirmation the grid is cleared, trailing line breaks are trimmed and each
			// CRLF-separated line must split into exactly ten tab fields; on a bad line the paste
			// stops, and rows already pasted remain.
			m.MenuItems.Add("Paste", delegate(object s, EventArgs ea){
				
				IDataObject pasteData = Clipboard.GetDataObject();
				if (pasteData == null) return;
				
				if (!pasteData.GetDataPresent(DataFormats.Text)) return;
				
				string[] pl;
				if (MessageBox.Show(this, "Pasting clipboard contents into the custom conditions grid will replace any existing conditions. Are you sure you wish to continue?", "Paste Contents?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					return ;

				InitializeGrid();
				
				int pasteRow = 1;
				
				string clipText = pasteData.GetData(DataFormats.Text).ToString().TrimEnd("\r\n".ToCharArray());
			    string[] clipRows = Regex.Split(clipText, "\r\n");
				
			    for (int row = 0; row < clipRows.Length; row++)
			    {
			        pl = clipRows[row].Split('\t');
			        if (pl.Length != 10)
			        {
			            MessageBox.Show(this, "The clipboard contents does not match the expected format. It must contain 10 columns of data matching the format of the grid.", "Incorrect Paste Contents", MessageBoxButtons.OK, MessageBoxIcon.Error);
			            return;
			        }
			    	
			        AssureNewRow();
			        
					bool bRun;
			        // Run accepts true/false, then any integer (non-zero means checked), and
			        // anything else counts as checked: "0" gives false, "x" or "" gives true.
			        bool ParamIsBool = Boolean.TryParse(pl[_colRun], out bRun);
			        int iRun;
			        bool ParamIsInt = Int32.TryParse(pl[_colRun], out iRun);
			        
			        // Note: if it's not specified, turn it on.
			        this[pasteRow, _colRun].Value = ParamIsBool ? bRun : (ParamIsInt ? (iRun != 0) : true);
			        
			        this[pasteRow, _colName].Value = String.IsNullOrWhiteSpace(pl[_colName]) ? null : pl[_colName];
			        // Type is kept only when it matches one of the two type strings exactly under
			        // a case-sensitive comparison; anything else is left null, so CheckRow reports
			        // it.
			        this[pasteRow, _colType].Value = String.IsNullOrWhiteSpace(pl[_colType])
			        								 || (String.Compare(pl[_colType], "Free Float") != 0 && String.Compare(pl[_colType], "Fixed Plane") != 0)
			        								 ? null : pl[_colType];
			        
			        double displacement;
			        // Numeric fields store the original text when it parses as a double under the
			        // current culture, and null otherwise.
			        this[pasteRow, _colWeight].Value = String.IsNullOrWhiteSpace(pl[_colWeight]) || !double.TryParse(pl[_colWeight], out displacement) ? null : pl[_colWeight];
			        
			        double lcg;
			        this[pasteRow, _colLcg].Value = String.IsNullOrWhiteSpace(pl[_colLcg]) || !double.TryParse(pl[_colLcg], out lcg) ? null : pl[_colLcg];
			        
			        double tcg;
			        this[pasteRow, _colTcg].Value = String.IsNullOrWhiteSpace(pl[_colTcg]) || !double.TryParse(pl[_colTcg], out tcg) ? null : pl[_colTcg];
			        
			        double vcg;
			        this[pasteRow, _colVcg].Value = String.IsNullOrWhiteSpace(pl[_colVcg]) || !double.TryParse(pl[_colVcg], out vcg) ? null : pl[_colVcg];
			        
			        double sinkage;
			        this[pasteRow, _colSink].Value = String.IsNullOrWhiteSpace(pl[_colSink]) || !double.TryParse(pl[_colSink], out sinkage) ? null : pl[_colSink];

			        double trim;
			        this[pasteRow, _colTrim].Value = String.IsNullOrWhiteSpace(pl[_colTrim]) || !double.TryParse(pl[_colTrim], out trim) ? null : pl[_colTrim];
			        
			        double heel;
			        this[pasteRow, _colHeel].Value = String.IsNullOrWhiteSpace(pl[_colHeel]) || !double.TryParse(pl[_colHeel], out heel) ? null : pl[_colHeel];
			        
					pasteRow++;
			    }
			});

			m.Show(this, e.Location);
		}
	}

	/// <summary>
	/// Parses four value lists and does nothing if any fails; otherwise it clears the grid and
	/// makes one checked row per combination, with sinkage outermost and vcg innermost, named
	/// "Condition n". Lists of sizes 2, 1, 3 and 2 give 12 rows, and rows 1 and 2 differ only in
	/// VCG.
	/// </summary>
	public void RepopulateConditionList(
		bool radDisplacementChecked, string sinkageString,
		bool radLCGChecked, string trimString, bool radTCGChecked, string heelString,
		string vcgString)
    {
		IList<double> ilSinkage = null;
		IList<double> ilLCG = null;
		IList<double> ilHeel = null;
		IList<double> ilVCG = null;
		
		if (!(DoubleListParser.TryParse(sinkageString, ref ilSinkage))
		    || !(DoubleListParser.TryParse(trimString, ref ilLCG))
		    || !(DoubleListParser.TryParse(heelString, ref ilHeel))
		    || !(DoubleListParser.TryParse(vcgString, ref ilVCG)))
			return;
		
		int runrow = 1;
		
		InitializeGrid();
		
		foreach (double sink in ilSinkage)
		{
			foreach (double trim in ilLCG)
			{
				foreach (double heel in ilHeel)
				{
					foreach (double vcg in ilVCG)
					{
						AssureNewRow();
						
						this[runrow, _colRun].Value = true;
			            this[runrow, _colName].Value = string.Format("Condition {0}", runrow);
			            
						// The radio flags choose the column for each list: the first goes to
						// Weight (Free Float) or Sinkage (Fixed Plane), the second to LCG or Trim,
						// and the third to TCG or Heel.
						if (radDisplacementChecked) {
							this[runrow, _colType].Value = "Free Float";
							this[runrow, _colWeight].Value = sink;
						} else {
							this[runrow, _colType].Value = "Fixed Plane";
							this[runrow, _colSink].Value = sink;
						}

						if (radLCGChecked)
							this[runrow, _colLcg].Value = trim;
						else
							this[runrow, _colTrim].Value = trim;

						if (radTCGChecked)
							this[runrow, _colTcg].Value = heel;
						else
							this[runrow, _colHeel].Value = heel;
						
						this[runrow, _colVcg].Value = vcg;
						runrow++;
					}
				}
			}
		}
		
		// Adds the blank editable row after the generated rows; no validation runs here.
		AssureNewRow();
	}

    protected override void Dispose(bool disposing) {
		if (disposing && components != null)
			components.Dispose();
		
		base.Dispose(disposing);
	}
    
    private IContainer components;
    
	/// <summary>
	/// Only sets the control's name and its 360 by 150 default size.
	/// </summary>
	private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// CustomConditionsControl
			// 
			this.Name = "CustomConditionsControl";
			this.Size = new System.Drawing.Size(360, 150);
			this.ResumeLayout(false);
	}
}

}

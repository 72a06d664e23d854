/*
 * A modal Windows Forms dialog that lists each weight/cost component of a study in a SourceGrid
 * table, with one row per component and its associated Rhino object, and shows the totals and
 * combined centre of gravity of the enabled items below the table. Load builds the headers and the
 * shared cell editors, then Populate fills the rows and stores each component in its row's Tag,
 * where the button handlers and the edit-ended handler read it back. In-grid edits and the
 * enable/disable buttons write straight to the components and then call UpdateTotals, which
 * re-reads the study rather than the grid. Add, Edit and Enable Selected instead set DialogResult
 * to Retry and raise one of three flags, which the caller reads through the public properties
 * together with SelectedObjects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.OpenNURBS;
using RMA.Rhino;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Selection;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

using Utility = FenleLio.Math.Utility;

namespace Pritatia.Forms
{
	/// <summary>A form for managing weight/cost items of a Rhino model.
	/// </summary>
	public class WeightCostManagerForm : Form
	{
		#region Constants
		/// <summary>
		/// Column positions in the grid, each one past the previous, so ENABLED is 0 and LABOR_COST
		/// is 7, matching the eight columns set in the constructor.
		/// </summary>
		const int COLUMN_INDEX_ENABLED = 0;
		const int COLUMN_INDEX_NAME = COLUMN_INDEX_ENABLED + 1;
		const int COLUMN_INDEX_WEIGHT = COLUMN_INDEX_NAME + 1;
		const int COLUMN_INDEX_LCG = COLUMN_INDEX_WEIGHT + 1;
		const int COLUMN_INDEX_TCG = COLUMN_INDEX_LCG + 1;
		const int COLUMN_INDEX_VCG = COLUMN_INDEX_TCG + 1;
		const int COLUMN_INDEX_MAT_COST = COLUMN_INDEX_VCG + 1;
		const int COLUMN_INDEX_LABOR_COST = COLUMN_INDEX_MAT_COST + 1;
		#endregion

		/// <summary>
		/// Set once in the constructor, which rejects null, and read by Populate, UpdateTotals and
		/// the Delete handler.
		/// </summary>
		readonly IWeightCostStudy _study;
		/// <summary>
		/// Grid controller whose EditEnded event drives CustomEvents_EditEnded; Load adds it to the
		/// grid only after the first fill.
		/// </summary>
		readonly CustomEvents _customEvents = new CustomEvents();
		/// <summary>
		/// The five editors are created once in Load and shared by every row. The value pair
		/// formats with three decimals and the cost pair with two, and each read-only variant uses
		/// EditableMode.None.
		/// </summary>
		EditorBase _costEditor;
		EditorBase _costReadOnlyEditor;
		EditorBase _valueEditor;
		EditorBase _nameEditor;
		EditorBase _valueReadOnlyEditor;
		/// <summary>
		/// Holds the non-block Rhino objects chosen by the Edit button; Load clears it and the
		/// SelectedObjects property hands out a copy.
		/// </summary>
		readonly List<RMA.Rhino.IRhinoObject> _selectedObjects = new List<RMA.Rhino.IRhinoObject>();
		/// <summary>
		/// Each Retry-closing handler sets one of these three flags true and the other two false,
		/// so after a Retry at most one is set; Load resets all three.
		/// </summary>
		bool _inAddItem;
		bool _inEditItem;
		bool _inEnableSelectedObjects;

		IContainer components;
		SourceGrid.Grid _gridWeightCostItems;
		System.Windows.Forms.Button _btnClose;
		System.Windows.Forms.Button _btnAdd;
		System.Windows.Forms.Button _btnDelete;
		System.Windows.Forms.Label label1;
		System.Windows.Forms.TextBox _txtTotalWeight;
		System.Windows.Forms.TextBox _txtTotalLCG;
		System.Windows.Forms.TextBox _txtTotalTCG;
		System.Windows.Forms.TextBox _txtTotalVCG;
		System.Windows.Forms.TextBox _txtTotalMatCost;
		System.Windows.Forms.TextBox _txtTotalLaborCost;
		System.Windows.Forms.TextBox _txtTotalCost;
		System.Windows.Forms.Label _lblTotalWeight;
		System.Windows.Forms.Label _lblTotalLaborCost;
		System.Windows.Forms.Label _lblTotalLCG;
		System.Windows.Forms.Label _lblTotalTCG;
		System.Windows.Forms.Label _lblTotalVCG;
		System.Windows.Forms.Label _lblTotalMatCost;
		System.Windows.Forms.Label _lblTotalCost;
		System.Windows.Forms.Button _btnEdit;
		System.Windows.Forms.Button _btnEnableAll;
		System.Windows.Forms.Button _btnEnable;
		System.Windows.Forms.Button _btnDisable;
		System.Windows.Forms.Button _btnEnableSelected;
		System.Windows.Forms.Button _btnDisableHidden;

		/// <summary>
		/// A null study is rejected. Here the grid only gets its column count and header row;
		/// headers, editors and data rows are filled in Load.
		/// </summary>
		public WeightCostManagerForm(IWeightCostStudy study)
		{
			_study = study;
			// The field is assigned first and checked after, so a null study throws before any UI
			// is built.
			if (_study == null)
				throw new ArgumentNullException("study", "Weight/Cost study reference cannot be null.");
			InitializeComponent();

			// Eight columns, one for each COLUMN_INDEX constant. Row 0 is the fixed header row.
			_gridWeightCostItems.ColumnsCount = 8;
			_gridWeightCostItems.RowsCount = 1;

			_gridWeightCostItems.FixedRows = 1;
			_gridWeightCostItems.FixedColumns = 0;

			// This overrides the Cell selection mode set in InitializeComponent, so a click
			// selects a whole row, which the row-based button handlers depend on.
			_gridWeightCostItems.SelectionMode = GridSelectionMode.Row;
			_gridWeightCostItems.AutoStretchRowsToFitHeight = false;
			_gridWeightCostItems.AutoStretchColumnsToFitWidth = true;

			_gridWeightCostItems.Columns[COLUMN_INDEX_ENABLED].AutoSizeMode = SourceGrid.AutoSizeMode.Default;
		}

		/// <summary>
		/// The caller reads these flags after the dialog returns Retry to learn which button closed
		/// it.
		/// </summary>
		public bool InAddItem
		{
			get { return _inAddItem; }
		}

		public bool InEditItem
		{
			get { return _inEditItem; }
		}

		public bool InEnableSelectedObjects
		{
			get { return _inEnableSelectedObjects; }
		}

		public IList<RMA.Rhino.IRhinoObject> SelectedObjects
		{
			// Returns a copy, so callers cannot change the form's list.
			get { return new List<RMA.Rhino.IRhinoObject>(_selectedObjects); }
		}

		/// <summary>
		/// The header texts append the unit labels of OrcaManager's current unit system, so the
		/// headers show the units in force when the form loads.
		/// </summary>
		private void WeightCostManagerForm_Load(object sender, EventArgs e)
		{
			_gridWeightCostItems[0, COLUMN_INDEX_ENABLED] = new SourceGrid.Cells.ColumnHeader("Enabled");
			_gridWeightCostItems[0, COLUMN_INDEX_NAME] = new SourceGrid.Cells.ColumnHeader("Name");
			_gridWeightCostItems[0, COLUMN_INDEX_WEIGHT] = new SourceGrid.Cells.ColumnHeader(string.Format("Weight ({0})", OrcaManager.Instance.UnitSystem.UnitLabel("weight")));
			_gridWeightCostItems[0, COLUMN_INDEX_LCG] = new SourceGrid.Cells.ColumnHeader(string.Format("LCG ({0})", OrcaManager.Instance.UnitSystem.UnitLabel("length")));
			_gridWeightCostItems[0, COLUMN_INDEX_TCG] = new SourceGrid.Cells.ColumnHeader(string.Format("TCG ({0})", OrcaManager.Instance.UnitSystem.UnitLabel("length")));
			_gridWeightCostItems[0, COLUMN_INDEX_VCG] = new SourceGrid.Cells.ColumnHeader(string.Format("VCG ({0})", OrcaManager.Instance.UnitSystem.UnitLabel("length")));
			_gridWeightCostItems[0, COLUMN_INDEX_MAT_COST] = new SourceGrid.Cells.ColumnHeader(string.Format("Material Cost ({0})", OrcaManager.Instance.UnitSystem.UnitLabel("currency")));
			_gridWeightCostItems[0, COLUMN_INDEX_LABOR_COST] = new SourceGrid.Cells.ColumnHeader(string.Format("Labor Cost ({0})", OrcaManager.Instance.UnitSystem.UnitLabel("currency")));

			// The name editor does not allow null, so a name cell cannot be cleared to a null
			// value through the editor.
			_nameEditor = Factory.Create(typeof(string));
			_nameEditor.AllowNull = false;
			_nameEditor.EditableMode = EditableMode.Default;

			// Numeric editors parse and format with the framework's current culture, so 1.5 shows
			// as 1.500 in a value cell and 1.50 in a cost cell, with that culture's decimal
			// separator.
			_valueEditor = new TextBoxNumeric(typeof(double));
			_valueEditor.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), "F3", FenleLio.Framework.Globalization.CurrentCulture);
			_valueEditor.EditableMode = EditableMode.Default;

			_valueReadOnlyEditor = new TextBoxNumeric(typeof(double));
			_valueReadOnlyEditor.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), "F3", FenleLio.Framework.Globalization.CurrentCulture);
			_valueReadOnlyEditor.EditableMode = EditableMode.None;

			_costEditor = new TextBoxNumeric(typeof(double));
			_costEditor.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), "F2", FenleLio.Framework.Globalization.CurrentCulture);
			_costEditor.EditableMode = EditableMode.Default;

			_costReadOnlyEditor = new TextBoxNumeric(typeof(double));
			_costReadOnlyEditor.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), "F2", FenleLio.Framework.Globalization.CurrentCulture);
			_costReadOnlyEditor.EditableMode = EditableMode.None;

			// At this point only the header row exists, so this sizes the headers; the second call
			// after Populate fits the data rows.
			_gridWeightCostItems.AutoSizeCells();

			// Showing and repainting the form before Populate lets the window draw before the rows
			// are built under the wait cursor.
			this.Visible = true;
			this.Refresh();

			// Populate runs after the editors are created, because every cell it builds takes one
			// of them.
			Populate(); // this sets the totals 

			// Resetting the flags and the object list here means a Retry result from this instance
			// reflects only a button pressed after loading.
			_inAddItem = false;
			_inEditItem = false; 
			_inEnableSelectedObjects = false;
			_selectedObjects.Clear();

			_gridWeightCostItems.AutoSizeCells();

			_customEvents.EditEnded += CustomEvents_EditEnded;
			// The edit-ended controller is attached after Populate, so filling the grid does not
			// write back to the components.
			_gridWeightCostItems.Controller.AddController(_customEvents);
		}

		/// <summary>
		/// Rebuilds every row from the study and writes the totals boxes; unlike UpdateTotals, it
		/// reads each component's read-only flags to choose the editor and view of each cell.
		/// </summary>
		private void Populate()
		{
			// The previous cursor is kept so the finally block restores it even when a component
			// call throws.
			Cursor current = Cursor.Current;

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// Truncating to one row keeps only the header, so repeated calls rebuild the whole
				// list instead of appending to it.
				_gridWeightCostItems.RowsCount = 1;

				UnitsSystem unitsSystem = OrcaManager.Instance.UnitSystem;
				// The factors map stored model values to display units. The weight factor also
				// takes gravitational acceleration, so stored mass is shown as weight;
				// CustomEvents_EditEnded applies the inverse when an edit is written back.
				double lengthFactor = unitsSystem.ConversionFactor("length", 1.0);
				double weightFactor = unitsSystem.ConversionFactor("weight", OrcaManager.Instance.GravitationalAcceleration());
				// The currency factor is always 1.0, so costs are shown and summed as stored.
				double costFactor = 1.0;
				double totalWeight = 0.0;
				double totalLaborCost = 0.0;
				double totalMatCost = 0.0;
				IVector3d totalMoment = new Vector3d();
				IVector3d centerOfGravity = new Vector3d();
				// rowIndex is never advanced, so every Insert goes to row 1 and pushes earlier
				// rows down; the grid therefore lists components in the reverse of their
				// enumeration order.
				int rowIndex = 1;

				if (_study == null)
				{
					return;
				}

				// Passing false here, and true in UpdateTotals, suggests an enabled-only filter.
				// Populate still tests IsEnabled itself, so disabled items get rows but add
				// nothing to the totals.
				IDictionary<IOrcaWeightCostComponent, RMA.Rhino.IRhinoObject> componentObjects = _study.GetWeightCostComponentsWithItemAssociations(false);
				if (componentObjects != null)
				{
					// These locals are reused for every component, and GetData overwrites them by
					// ref on each pass.
					double mass = 0.0;
					IPoint3d massCenter = null;
					double matCostRate = 0.0;
					double laborCostRate = 0.0;
					double reserved = 0.0;

					foreach (KeyValuePair<IOrcaWeightCostComponent, RMA.Rhino.IRhinoObject> entry in componentObjects)
					{
						IOrcaWeightCostComponent component = entry.Key;
						RMA.Rhino.IRhinoObject rhObject = entry.Value;
						// A pair with a null component or a null object gets no row and adds
						// nothing to the totals.
						if (component == null || rhObject == null)
						{
							continue;
						}

						component.GetData(ref mass, ref massCenter, ref matCostRate, ref laborCostRate, ref reserved);

						// each new row is inserted at the top of the grid
						_gridWeightCostItems.Rows.Insert(rowIndex);

						// The displayed name is the Rhino object's name, or its short description
						// when that name is null or empty. A name edit in the grid is written back
						// as the object's name.
						string rhObjectName = rhObject.Attributes().m_name;
						if (string.IsNullOrEmpty(rhObjectName))
						{
							rhObjectName = rhObject.ShortDescription(false);
						}

						_gridWeightCostItems[rowIndex, COLUMN_INDEX_ENABLED] = new SourceGrid.Cells.Cell();
						// The Enabled cell has no editor; it shows only an image, which the
						// enable/disable buttons and RedrawIcons change.
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_ENABLED].Image = component.IsEnabled() ? Pritatia.Properties.Resources.imageEnabled : Pritatia.Properties.Resources.imageDisabled;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_NAME] = new SourceGrid.Cells.Cell(rhObjectName, _nameEditor);
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_WEIGHT] = new SourceGrid.Cells.Cell(mass * weightFactor, component.IsWeightReadOnly() ? _valueReadOnlyEditor : _valueEditor);
						// Every item shares the same editor instances. Read-only columns use the
						// EditableMode.None editors, so a component's read-only flags decide per
						// cell whether it can be edited.
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_LCG] = new SourceGrid.Cells.Cell(massCenter.X * lengthFactor, component.IsCenterOfMassReadOnly() ? _valueReadOnlyEditor : _valueEditor);
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_TCG] = new SourceGrid.Cells.Cell(massCenter.Y * lengthFactor, component.IsCenterOfMassReadOnly() ? _valueReadOnlyEditor : _valueEditor);
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_VCG] = new SourceGrid.Cells.Cell(massCenter.Z * lengthFactor, component.IsCenterOfMassReadOnly() ? _valueReadOnlyEditor : _valueEditor);
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_MAT_COST] = new SourceGrid.Cells.Cell(matCostRate * costFactor, component.IsMaterialCostReadOnly() ? _costReadOnlyEditor : _costEditor);
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_LABOR_COST] = new SourceGrid.Cells.Cell(laborCostRate * costFactor, component.IsLaborCostReadOnly() ? _costReadOnlyEditor : _costEditor);

						// New view objects are built for each row, so no row shares its view with
						// another.
						SourceGrid.Cells.Views.Cell readOnlyView = new SourceGrid.Cells.Views.Cell();
						readOnlyView.BackColor = Color.Transparent;
						readOnlyView.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight;
						SourceGrid.Cells.Views.Cell editableView = new SourceGrid.Cells.Views.Cell();
						editableView.BackColor = Color.White;
						editableView.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight;
						SourceGrid.Cells.Views.Cell nameView = new SourceGrid.Cells.Views.Cell();
						nameView.BackColor = Color.White;
						nameView.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
						SourceGrid.Cells.Views.Cell enabledView = new SourceGrid.Cells.Views.Cell();
						enabledView.BackColor = Color.White;
						enabledView.ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;

						_gridWeightCostItems[rowIndex, COLUMN_INDEX_ENABLED].View = enabledView;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_NAME].View = nameView;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_WEIGHT].View = component.IsWeightReadOnly() ? readOnlyView : editableView;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_LCG].View = component.IsCenterOfMassReadOnly() ? readOnlyView : editableView;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_TCG].View = component.IsCenterOfMassReadOnly() ? readOnlyView : editableView;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_VCG].View = component.IsCenterOfMassReadOnly() ? readOnlyView : editableView;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_MAT_COST].View = component.IsMaterialCostReadOnly() ? readOnlyView : editableView;
						_gridWeightCostItems[rowIndex, COLUMN_INDEX_LABOR_COST].View = component.IsLaborCostReadOnly() ? readOnlyView : editableView;

						if (component.IsEnabled())
						{
							totalWeight += mass * weightFactor;
							// Each enabled item adds weight × position to the moment sum. The
							// centre of gravity is that sum divided by total weight. For example,
							// 2 at x=1 and 3 at x=6 give (2 + 18) / 5 = 4.
							totalMoment = totalMoment.Add(massCenter.ToVectorFromOrigin().ScalarMultiply(mass * weightFactor * lengthFactor));
							totalLaborCost += laborCostRate * costFactor;
							totalMatCost += matCostRate * costFactor;
						}

						// The Tag ties the row to its component. The button handlers read it back
						// with "as" and skip rows whose Tag is not a component, while the edit
						// handler casts it directly.
						_gridWeightCostItems.Rows[rowIndex].Tag = component;
					}
				}

				// When the enabled weight is zero, for an empty study or all items disabled, the
				// centre of gravity stays at the origin rather than dividing by zero.
				if (!Utility.IsZero(totalWeight))
				{
					// The moment sum divided by total weight gives the centre of gravity in
					// display length units. For example, with a length factor of 1000, a weight of
					// 5 at x = 2 gives a moment of 10000 and an LCG of 10000 / 5 = 2000.
					centerOfGravity = totalMoment.ScalarMultiply(1.0 / totalWeight);
				}
				// Weights and positions are shown with three decimals and costs with two, in the
				// framework culture. The total cost is the sum of the two cost totals, so 10.50
				// and 4.25 give 14.75.
				_txtTotalWeight.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", totalWeight);
				_txtTotalLCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", centerOfGravity.X);
				_txtTotalTCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", centerOfGravity.Y);
				_txtTotalVCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", centerOfGravity.Z);
				_txtTotalLaborCost.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F2}", totalLaborCost);
				_txtTotalMatCost.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F2}", totalMatCost);
				_txtTotalCost.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F2}", totalMatCost + totalLaborCost);
			}
			finally
			{
				Cursor.Current = current;
			}
		}

		// used in enabling and disabling objects, as well as deletion 
		private void UpdateTotals()
		{
			// Recomputes only the totals boxes from the study and leaves the rows alone; it runs
			// after enable, disable, delete and in-grid edits.
			Cursor current = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				UnitsSystem unitsSystem = OrcaManager.Instance.UnitSystem;

				// The factors match those in Populate, so the totals agree with the figures
				// Populate wrote on load.
				double lengthFactor = unitsSystem.ConversionFactor("length", 1.0);
				double weightFactor = unitsSystem.ConversionFactor("weight", OrcaManager.Instance.GravitationalAcceleration());
				double costFactor = 1.0;
				double totalWeight = 0.0;
				double totalLaborCost = 0.0;
				double totalMatCost = 0.0;
				IVector3d totalMoment = new Vector3d();
				IVector3d centerOfGravity = new Vector3d();

				if (_study == null)
				{
					return;
				}

				double mass = 0.0;
				IPoint3d massCenter = null;
				double matCostRate = 0.0;
				double laborCostRate = 0.0;
				double reserved = 0.0;

				// Unlike Populate, this sums every returned pair with no IsEnabled test and relies
				// on the true argument to leave out disabled items.
				foreach (KeyValuePair<IOrcaWeightCostComponent, RMA.Rhino.IRhinoObject> item in _study.GetWeightCostComponentsWithItemAssociations(true))
				{
					IOrcaWeightCostComponent item2 = item.Key;
					if (item2 == null || item.Value == null)
					{
						continue;
					}

					item2.GetData(ref mass, ref massCenter, ref matCostRate, ref laborCostRate, ref reserved);

					// Each item adds to the totals in the same units as in Populate, so the
					// division below again gives the position in display length units.
					totalWeight += mass * weightFactor;

					totalMoment = totalMoment.Add(massCenter.ToVectorFromOrigin().ScalarMultiply(mass * weightFactor * lengthFactor));

					totalLaborCost += laborCostRate * costFactor;
					totalMatCost += matCostRate * costFactor;
				}

				if (!Utility.IsZero(totalWeight))
				{
					centerOfGravity = totalMoment.ScalarMultiply(1.0 / totalWeight);
				}
				_txtTotalWeight.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", totalWeight);
				_txtTotalLCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", centerOfGravity.X);
				_txtTotalTCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", centerOfGravity.Y);
				_txtTotalVCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", centerOfGravity.Z);
				_txtTotalLaborCost.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F2}", totalLaborCost);
				_txtTotalMatCost.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F2}", totalMatCost);
				_txtTotalCost.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F2}", totalMatCost + totalLaborCost);
			}
			finally
			{
				Cursor.Current = current;
			}
		}

		/// <summary>
		/// For each selected row, this detaches the component from its Rhino object, removes it
		/// from the study, deletes it through OrcaManager and then drops the row.
		/// </summary>
		private void _btnDelete_Click(object sender, EventArgs e)
		{
			if (_study == null)
			{
				return;
			}
			// Nothing changes unless the user answers Yes.
			if (MessageBox.Show("Are you sure you want to remove weight/cost properties from the selected items?", "MisaDex Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
			{
				return;
			}
			SelectionBase selection = _gridWeightCostItems.Selection;
			// Rows are walked from the bottom up so that Rows.Remove(row) only shifts rows that
			// have already been visited. Row 0 is the header and is never touched.
			for (int row = _gridWeightCostItems.RowsCount - 1; row > 0; row--)
			{
				if (!selection.IsSelectedRow(row))
				{
					continue;
				}
				IOrcaWeightCostComponent orcaWeightCostComponent = _gridWeightCostItems.Rows[row].Tag as IOrcaWeightCostComponent;
				if (orcaWeightCostComponent == null)
				{
					continue;
				}
				// When the Rhino object is no longer in the active document, only the attribute
				// update is skipped; the component is still removed from the study and the
				// manager.
				RMA.Rhino.MRhinoObject mRhinoObject = RhUtil.RhinoApp().ActiveDoc().LookupObject(orcaWeightCostComponent.GetObjectId());
				if (mRhinoObject != null)
				{
					MRhinoObjectAttributes mRhinoObjectAttributes = new MRhinoObjectAttributes(mRhinoObject.Attributes());
					// Clearing the "OrcaComponent" user string detaches the weight/cost data from
					// the Rhino object before the component is dropped from the study and the
					// manager.
					mRhinoObjectAttributes.SetUserString("OrcaComponent", string.Empty);
					// The edited attributes are written back through the active document using a
					// reference to the object.
					RhUtil.RhinoApp().ActiveDoc().ModifyObjectAttributes(new MRhinoObjRef(mRhinoObject), mRhinoObjectAttributes);
				}
				_study.RemoveComponent(orcaWeightCostComponent);
				IReferenceable temp = orcaWeightCostComponent;
				// Delete takes an IReferenceable by ref, and a ref argument must be a variable of
				// exactly that type, hence the local.
				OrcaManager.Instance.Delete(ref temp);
				_gridWeightCostItems.Rows.Remove(row);
			}
			// Totals are recomputed from the study rather than from the grid, because the grid
			// rows have just been removed.
			UpdateTotals();
			// Focus returns to the first cell of the grid once the selected rows are gone.
			selection.FocusFirstCell(true);
		}

		private void _btnAdd_Click(object sender, EventArgs e)
		{
			// Retry closes the modal dialog. The InAddItem, InEditItem and InEnableSelectedObjects
			// flags then tell the caller which command-line action to run before it reopens the
			// form.
			DialogResult = DialogResult.Retry;

			_inAddItem = true;

			_inEditItem = false;

			_inEnableSelectedObjects = false;
		}

		private void _btnEdit_Click(object sender, EventArgs e)
		{
			// blockInstanceSelected records that at least one selected row is a block instance. Block instances are
			// left out of _selectedObjects because their data has to be edited through the block
			// definition.
			bool blockInstanceSelected = false;
			// Only the rows in the selection region are read, and any row whose Tag is not a
			// component is skipped.
			int[] rowsIndex = _gridWeightCostItems.Selection.GetSelectionRegion().GetRowsIndex();
			for (int i = 0; i < rowsIndex.Length; i++)
			{
				IOrcaWeightCostComponent orcaWeightCostComponent = _gridWeightCostItems.Rows[rowsIndex[i]].Tag as IOrcaWeightCostComponent;
				if (orcaWeightCostComponent == null)
				{
					continue;
				}
				RMA.Rhino.MRhinoObject mRhinoObject = RhUtil.RhinoApp().ActiveDoc().LookupObject(orcaWeightCostComponent.GetObjectId());
				if (mRhinoObject != null)
				{
					// Block instances are recognised by their object type, instance_reference.
					if (mRhinoObject.ObjectType() == IOn.object_type.instance_reference)
					{
						blockInstanceSelected = true;
						continue;
					}
					// _selectedObjects is not cleared here, so objects from earlier Edit clicks in
					// the same session remain in the list.
					_selectedObjects.Add(mRhinoObject);
				}
			}
			// The dialog only closes for editing when at least one non-block object is selected.
			// If only block instances are selected, a warning is shown and the dialog stays open.
			if (_selectedObjects.Count > 0)
			{
				if (blockInstanceSelected)
				{
					if (MessageBox.Show("One or more block instances were selected. To edit weight/cost properties of block instances, you must edit their block definitions. Do you wish to continue editing weight/cost properties of non-block instance objects", "MisaDex Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						return;
					}
				}
				// Retry is set only after any block-instance prompt has been accepted, so
				// declining leaves the dialog open with no flag set.
				DialogResult = DialogResult.Retry;
				_inEditItem = true;
				_inAddItem = false;
				_inEnableSelectedObjects = false;
			}
			else if (blockInstanceSelected)
			{
				MessageBox.Show("One or more block instances were selected. To edit weight/cost properties of block instances, you must edit their block definitions.", "MisaDex Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Writes an in-grid edit back to the row's component, or for the Name column to the Rhino
		/// object, converting from display units to model units, and then refreshes the totals.
		/// </summary>
		private void CustomEvents_EditEnded(object sender, EventArgs e)
		{
			// The sender is the context of the edited cell; the row and column are taken from that
			// cell.
			CellContext cellContext = (CellContext)sender;
			SourceGrid.Cells.Cell cell = (SourceGrid.Cells.Cell)cellContext.Cell;
			int index = cell.Column.Index;
			RMA.Rhino.MRhinoObject mRhinoObject = null;
			IOrcaWeightCostComponent orcaWeightCostComponent = (IOrcaWeightCostComponent)cell.Row.Tag;

			if (index == COLUMN_INDEX_NAME)
			{
				// Choosing the Name column renames the Rhino object itself. If no object is found,
				// the edit goes on to the numeric handling below.
				orcaWeightCostComponent.GetObjectId();
				mRhinoObject = RhUtil.RhinoApp().ActiveDoc().LookupObject(orcaWeightCostComponent.GetObjectId());
				if (mRhinoObject != null)
				{
					MRhinoObjectAttributes mRhinoObjectAttributes = new MRhinoObjectAttributes(mRhinoObject.Attributes());
					mRhinoObjectAttributes.m_name = cell.Value.ToString();
					mRhinoObject.ModifyAttributes(mRhinoObjectAttributes);
					return;
				}
			}

			UnitsSystem unitsSystem = OrcaManager.Instance.UnitSystem;
			// The inverse factor turns a displayed length back into model units. For example, if
			// it is 0.001, an LCG entry of 2500 stores 2.5.
			double lengthFactor = unitsSystem.InverseConversionFactor("length", 1.0);
			// The grid shows weight, but IMass.Mass holds mass, so this factor converts display
			// weight to model units and then divides by gravitational acceleration. For example,
			// with unit factors of 1 and g = 9.81, an entry of 981 stores a mass of 100.
			double weightToMassFactor = unitsSystem.InverseConversionFactor("weight", 1.0) / OrcaManager.Instance.GravitationalAcceleration();
			double costFactor = 1.0;
			// This unboxes cell.Value straight to double. That holds for the numeric columns,
			// whose editors are TextBoxNumeric(typeof(double)), and for a name cell whose object
			// lookup succeeded, which returns above. A name edit whose lookup fails falls through
			// to here with a string value.
			double value = (double)cell.Value;
			switch (index)
			{
				case COLUMN_INDEX_WEIGHT:
					value = Convert.ToDouble(cell.Value, FenleLio.Framework.Globalization.CurrentCulture) * weightToMassFactor;
					if (value < 0.0 && MessageBox.Show("Are you sure you want to assign a negative weight?", "Negative Weight", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						// If the user declines a negative weight, the stored mass is left
						// unchanged and the cell is reset to that mass times gravity, converted
						// back to display units.
						cell.Value = ((IMass)orcaWeightCostComponent).Mass / weightToMassFactor;
					}
					else
					{
						((OrcaWeightCostComponent)orcaWeightCostComponent).Mass = value;
					}
					break;
				// The centre-of-mass coordinates are written in place on the component's
				// CenterOfMass, and they take any sign without a prompt.
				case COLUMN_INDEX_LCG:
					((OrcaWeightCostComponent)orcaWeightCostComponent).CenterOfMass.X = value * lengthFactor;
					break;
				case COLUMN_INDEX_TCG:
					((OrcaWeightCostComponent)orcaWeightCostComponent).CenterOfMass.Y = value * lengthFactor;
					break;
				case COLUMN_INDEX_VCG:
					((OrcaWeightCostComponent)orcaWeightCostComponent).CenterOfMass.Z = value * lengthFactor;
					break;
				case COLUMN_INDEX_MAT_COST:
					// With a cost factor of 1.0, the cost is stored exactly as entered; a negative
					// value needs the user's confirmation.
					value = Convert.ToDouble(cell.Value, FenleLio.Framework.Globalization.CurrentCulture) * costFactor;
					if (value < 0.0 && MessageBox.Show("Are you sure you want to assign a negative material cost?", "Negative Material Cost", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						cell.Value = orcaWeightCostComponent.GetMaterialCost() / costFactor;
					}
					else
					{
						orcaWeightCostComponent.SetMaterialCost(value);
					}
					break;
				case COLUMN_INDEX_LABOR_COST:
					value = Convert.ToDouble(cell.Value, FenleLio.Framework.Globalization.CurrentCulture) * costFactor;
					if (value < 0.0 && MessageBox.Show("Are you sure you want to assign a negative labor cost?", "Negative Labor Cost", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						cell.Value = orcaWeightCostComponent.GetLaborCost() / costFactor;
					}
					else
					{
						orcaWeightCostComponent.SetLaborCost(value);
					}
					break;
			}
			// Totals are refreshed after every edit that reaches this point, including a declined
			// negative value, which leaves the component unchanged.
			UpdateTotals();
		}

		/// <summary>
		/// Only selected rows that are currently disabled are changed. If every selected item was
		/// already enabled, changed stays false and nothing is redrawn or recomputed.
		/// </summary>
		private void _btnEnable_Click(object sender, EventArgs e)
		{
			bool changed = false;
			if (_study == null)
			{
				return;
			}
			// The row indices come from the grid's selection region, so only rows the user has
			// highlighted are affected.
			foreach (int item in _gridWeightCostItems.Selection.GetSelectionRegion().GetRowsIndex())
			{
				IOrcaWeightCostComponent orcaWeightCostComponent = _gridWeightCostItems.Rows[item].Tag as IOrcaWeightCostComponent;
				if (orcaWeightCostComponent != null && !orcaWeightCostComponent.IsEnabled())
				{
					orcaWeightCostComponent.SetEnabled(true);
					changed = true;
					_gridWeightCostItems[item, COLUMN_INDEX_ENABLED].Image = Pritatia.Properties.Resources.imageEnabled;
				}
			}
			if (changed)
			{
				// The affected icons were set in the loop, but RedrawIcons resyncs every row from
				// the components in case enabling is shared across rows.
				RedrawIcons();
				_gridWeightCostItems.Refresh();
				UpdateTotals();
			}
		}

		/// <summary>
		/// Moves backwards through the list and updates the weight/cost enabled icon
		/// </summary>
		private void RedrawIcons()
		{
			// Row 0 is the header and is skipped.
			for (int i = _gridWeightCostItems.RowsCount - 1; i > 0; i--)
			{
				IOrcaWeightCostComponent orcaWeightCostComponent = _gridWeightCostItems.Rows[i].Tag as IOrcaWeightCostComponent;
				if (orcaWeightCostComponent != null)
				{
					_gridWeightCostItems[i, COLUMN_INDEX_ENABLED].Image = orcaWeightCostComponent.IsEnabled() ? Pritatia.Properties.Resources.imageEnabled : Pritatia.Properties.Resources.imageDisabled;
				}
			}
		}

		/// <summary>
		/// Mirrors the Enable handler: only selected rows that are currently enabled are switched
		/// off, and redraw and totals follow only when something changed.
		/// </summary>
		private void _btnDisable_Click(object sender, EventArgs e)
		{
			bool changed = false;
			if (_study == null)
			{
				return;
			}
			foreach (int item in _gridWeightCostItems.Selection.GetSelectionRegion().GetRowsIndex())
			{
				IOrcaWeightCostComponent orcaWeightCostComponent = _gridWeightCostItems.Rows[item].Tag as IOrcaWeightCostComponent;
				if (orcaWeightCostComponent != null && orcaWeightCostComponent.IsEnabled())
				{
					orcaWeightCostComponent.SetEnabled(false);
					changed = true;
					_gridWeightCostItems[item, COLUMN_INDEX_ENABLED].Image = Pritatia.Properties.Resources.imageDisabled;
				}
			}
			if (changed)
			{
				RedrawIcons();
				_gridWeightCostItems.Refresh();
				UpdateTotals();
			}
		}

		/// <summary>
		/// Walks every data row, not just the selection, enabling each disabled component.
		/// </summary>
		private void _btnEnableAll_Click(object sender, EventArgs e)
		{
			bool changed = false;
			if (_study == null)
			{
				return;
			}
			// Rows start at 1 to skip the header row.
			for (int i = 1; i < _gridWeightCostItems.RowsCount; i++)
			{
				IOrcaWeightCostComponent orcaWeightCostComponent = _gridWeightCostItems.Rows[i].Tag as IOrcaWeightCostComponent;
				if (orcaWeightCostComponent != null && !orcaWeightCostComponent.IsEnabled())
				{
					orcaWeightCostComponent.SetEnabled(true);
					changed = true;
					_gridWeightCostItems[i, COLUMN_INDEX_ENABLED].Image = Pritatia.Properties.Resources.imageEnabled;
				}
			}
			if (changed)
			{
				RedrawIcons();
				_gridWeightCostItems.Refresh();
				UpdateTotals();
			}
		}

		/// <summary>
		/// Closes the dialog with Retry so the caller can run the enable-selected action; no
		/// component is changed here.
		/// </summary>
		private void _btnEnableSelected_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Retry;

			_inAddItem = false;

			_inEditItem = false;

			_inEnableSelectedObjects = true;
		}

		/// <summary>
		/// Visibility is checked against the active Rhino document when the button is clicked, so
		/// objects hidden later keep their state until it is clicked again.
		/// </summary>
		private void _btnDisableHidden_Click(object sender, EventArgs e)
		{
			bool changed = false;
			if (_study == null)
			{
				return;
			}
			for (int i = 1; i < _gridWeightCostItems.RowsCount; i++)
			{
				IOrcaWeightCostComponent orcaWeightCostComponent = _gridWeightCostItems.Rows[i].Tag as IOrcaWeightCostComponent;
				if (orcaWeightCostComponent == null)
				{
					continue;
				}
				// The object is looked up by the component's object id on each row.
				RMA.Rhino.MRhinoObject mRhinoObject = RhUtil.RhinoApp().ActiveDoc().LookupObject(orcaWeightCostComponent.GetObjectId());
				// Only items whose Rhino object exists and is not visible are disabled. Items
				// whose object cannot be found are left as they are.
				if (mRhinoObject != null && !mRhinoObject.IsVisible() && orcaWeightCostComponent.IsEnabled())
				{
					changed = true;
					orcaWeightCostComponent.SetEnabled(false);
					_gridWeightCostItems[i, COLUMN_INDEX_ENABLED].Image = Pritatia.Properties.Resources.imageDisabled;
				}
			}
			if (changed)
			{
				RedrawIcons();
				_gridWeightCostItems.Refresh();
				UpdateTotals();
			}
		}

		/// <summary>
		/// Releases the designer container when disposing; the grid and buttons sit in the form's
		/// Controls collection and are disposed by base.Dispose.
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
		/// The help file is found in a Help folder beside the plug-in assembly and opened at a
		/// fixed topic id.
		/// </summary>
		private void WeightCostManagerForm_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			string helpFilePath = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			Help.ShowHelp(this, helpFilePath, HelpNavigator.TopicId, "1009");
			// Cancelling stops the dialog from entering the "What's This?" help mode after the
			// help file is opened.
			e.Cancel = true;
		}

		/// <summary>
		/// F1 requests open the same help topic as the title-bar help button.
		/// </summary>
		private void WeightCostManagerForm_HelpRequested(object sender, HelpEventArgs e)
		{
			string helpFilePath = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			Help.ShowHelp(this, helpFilePath, HelpNavigator.TopicId, "1009");
		}

		/// <summary>
		/// Designer layout: creates every control, places the enable/disable buttons to the left of
		/// the grid and the totals row and action buttons below it, and wires the click, load and
		/// help events. The Close button's DialogResult of Cancel closes the dialog without setting
		/// any of the Retry flags.
		/// </summary>
		private void InitializeComponent()
		{
			this._gridWeightCostItems = new SourceGrid.Grid();
			this._btnClose = new System.Windows.Forms.Button();
			this._btnAdd = new System.Windows.Forms.Button();
			this._btnDelete = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this._txtTotalWeight = new System.Windows.Forms.TextBox();
			this._txtTotalLCG = new System.Windows.Forms.TextBox();
			this._txtTotalTCG = new System.Windows.Forms.TextBox();
			this._txtTotalVCG = new System.Windows.Forms.TextBox();
			this._txtTotalMatCost = new System.Windows.Forms.TextBox();
			this._txtTotalLaborCost = new System.Windows.Forms.TextBox();
			this._txtTotalCost = new System.Windows.Forms.TextBox();
			this._lblTotalWeight = new System.Windows.Forms.Label();
			this._lblTotalLaborCost = new System.Windows.Forms.Label();
			this._lblTotalLCG = new System.Windows.Forms.Label();
			this._lblTotalTCG = new System.Windows.Forms.Label();
			this._lblTotalVCG = new System.Windows.Forms.Label();
			this._lblTotalMatCost = new System.Windows.Forms.Label();
			this._lblTotalCost = new System.Windows.Forms.Label();
			this._btnEdit = new System.Windows.Forms.Button();
			this._btnDisableHidden = new System.Windows.Forms.Button();
			this._btnEnableSelected = new System.Windows.Forms.Button();
			this._btnDisable = new System.Windows.Forms.Button();
			this._btnEnable = new System.Windows.Forms.Button();
			this._btnEnableAll = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _gridWeightCostItems
			// 
			this._gridWeightCostItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._gridWeightCostItems.BorderStyle = BorderStyle.FixedSingle;
			this._gridWeightCostItems.Location = new Point(168, 12);
			this._gridWeightCostItems.Margin = new Padding(3, 2, 3, 2);
			this._gridWeightCostItems.Name = "_gridWeightCostItems";
			this._gridWeightCostItems.OptimizeMode = CellOptimizeMode.ForRows;
			this._gridWeightCostItems.SelectionMode = GridSelectionMode.Cell;
			this._gridWeightCostItems.Size = new Size(790, 334);
			this._gridWeightCostItems.TabIndex = 0;
			this._gridWeightCostItems.TabStop = true;
			this._gridWeightCostItems.ToolTipText = "";
			// 
			// _btnClose
			// 
			this._btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._btnClose.DialogResult = DialogResult.Cancel;
			this._btnClose.Location = new Point(858, 431);
			this._btnClose.Margin = new Padding(4);
			this._btnClose.Name = "_btnClose";
			this._btnClose.Size = new Size(100, 28);
			this._btnClose.TabIndex = 11;
			this._btnClose.Text = "Close";
			this._btnClose.UseVisualStyleBackColor = true;
			// 
			// _btnAdd
			// 
			this._btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._btnAdd.AutoSize = true;
			this._btnAdd.Location = new Point(168, 431);
			this._btnAdd.Margin = new Padding(4);
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.Size = new Size(184, 28);
			this._btnAdd.TabIndex = 8;
			this._btnAdd.Text = "Add Weight/Cost Point ...";
			this._btnAdd.UseVisualStyleBackColor = true;
			this._btnAdd.Click += new EventHandler(this._btnAdd_Click);
			// 
			// _btnDelete
			// 
			this._btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._btnDelete.AutoSize = true;
			this._btnDelete.Location = new Point(621, 431);
			this._btnDelete.Margin = new Padding(4);
			this._btnDelete.Name = "_btnDelete";
			this._btnDelete.Size = new Size(215, 28);
			this._btnDelete.TabIndex = 10;
			this._btnDelete.Text = "Clear Weight/Cost Properties";
			this._btnDelete.UseVisualStyleBackColor = true;
			this._btnDelete.Click += new EventHandler(this._btnDelete_Click);
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Bottom;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(165, 387);
			this.label1.Margin = new Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(47, 17);
			this.label1.TabIndex = 12;
			this.label1.Text = "Totals";
			// 
			// _txtTotalWeight
			// 
			this._txtTotalWeight.Anchor = AnchorStyles.Bottom;
			this._txtTotalWeight.Location = new Point(235, 384);
			this._txtTotalWeight.Margin = new Padding(4);
			this._txtTotalWeight.Name = "_txtTotalWeight";
			this._txtTotalWeight.ReadOnly = true;
			this._txtTotalWeight.Size = new Size(81, 22);
			this._txtTotalWeight.TabIndex = 1;
			// 
			// _txtTotalLCG
			// 
			this._txtTotalLCG.Anchor = AnchorStyles.Bottom;
			this._txtTotalLCG.Location = new Point(342, 384);
			this._txtTotalLCG.Margin = new Padding(4);
			this._txtTotalLCG.Name = "_txtTotalLCG";
			this._txtTotalLCG.ReadOnly = true;
			this._txtTotalLCG.Size = new Size(81, 22);
			this._txtTotalLCG.TabIndex = 2;
			// 
			// _txtTotalTCG
			// 
			this._txtTotalTCG.Anchor = AnchorStyles.Bottom;
			this._txtTotalTCG.Location = new Point(449, 383);
			this._txtTotalTCG.Margin = new Padding(4);
			this._txtTotalTCG.Name = "_txtTotalTCG";
			this._txtTotalTCG.ReadOnly = true;
			this._txtTotalTCG.Size = new Size(81, 22);
			this._txtTotalTCG.TabIndex = 3;
			// 
			// _txtTotalVCG
			// 
			this._txtTotalVCG.Anchor = AnchorStyles.Bottom;
			this._txtTotalVCG.Location = new Point(556, 383);
			this._txtTotalVCG.Margin = new Padding(4);
			this._txtTotalVCG.Name = "_txtTotalVCG";
			this._txtTotalVCG.ReadOnly = true;
			this._txtTotalVCG.Size = new Size(81, 22);
			this._txtTotalVCG.TabIndex = 4;
			// 
			// _txtTotalMatCost
			// 
			this._txtTotalMatCost.Anchor = AnchorStyles.Bottom;
			this._txtTotalMatCost.Location = new Point(663, 383);
			this._txtTotalMatCost.Margin = new Padding(4);
			this._txtTotalMatCost.Name = "_txtTotalMatCost";
			this._txtTotalMatCost.ReadOnly = true;
			this._txtTotalMatCost.Size = new Size(81, 22);
			this._txtTotalMatCost.TabIndex = 5;
			// 
			// _txtTotalLaborCost
			// 
			this._txtTotalLaborCost.Anchor = AnchorStyles.Bottom;
			this._txtTotalLaborCost.Location = new Point(770, 383);
			this._txtTotalLaborCost.Margin = new Padding(4);
			this._txtTotalLaborCost.Name = "_txtTotalLaborCost";
			this._txtTotalLaborCost.ReadOnly = true;
			this._txtTotalLaborCost.Size = new Size(81, 22);
			this._txtTotalLaborCost.TabIndex = 6;
			// 
			// _txtTotalCost
			// 
			this._txtTotalCost.Anchor = AnchorStyles.Bottom;
			this._txtTotalCost.Location = new Point(877, 383);
			this._txtTotalCost.Margin = new Padding(4);
			this._txtTotalCost.Name = "_txtTotalCost";
			this._txtTotalCost.ReadOnly = true;
			this._txtTotalCost.Size = new Size(81, 22);
			this._txtTotalCost.TabIndex = 7;
			// 
			// _lblTotalWeight
			// 
			this._lblTotalWeight.Anchor = AnchorStyles.Bottom;
			this._lblTotalWeight.AutoSize = true;
			this._lblTotalWeight.Location = new Point(249, 362);
			this._lblTotalWeight.Margin = new Padding(4, 0, 4, 0);
			this._lblTotalWeight.Name = "_lblTotalWeight";
			this._lblTotalWeight.Size = new Size(52, 17);
			this._lblTotalWeight.TabIndex = 13;
			this._lblTotalWeight.Text = "Weight";
			// 
			// _lblTotalLaborCost
			// 
			this._lblTotalLaborCost.Anchor = AnchorStyles.Bottom;
			this._lblTotalLaborCost.AutoSize = true;
			this._lblTotalLaborCost.Location = new Point(772, 361);
			this._lblTotalLaborCost.Margin = new Padding(4, 0, 4, 0);
			this._lblTotalLaborCost.Name = "_lblTotalLaborCost";
			this._lblTotalLaborCost.Size = new Size(77, 17);
			this._lblTotalLaborCost.TabIndex = 18;
			this._lblTotalLaborCost.Text = "Labor Cost";
			// 
			// _lblTotalLCG
			// 
			this._lblTotalLCG.Anchor = AnchorStyles.Bottom;
			this._lblTotalLCG.AutoSize = true;
			this._lblTotalLCG.Location = new Point(364, 362);
			this._lblTotalLCG.Margin = new Padding(4, 0, 4, 0);
			this._lblTotalLCG.Name = "_lblTotalLCG";
			this._lblTotalLCG.Size = new Size(36, 17);
			this._lblTotalLCG.TabIndex = 14;
			this._lblTotalLCG.Text = "LCG";
			// 
			// _lblTotalTCG
			// 
			this._lblTotalTCG.Anchor = AnchorStyles.Bottom;
			this._lblTotalTCG.AutoSize = true;
			this._lblTotalTCG.Location = new Point(471, 361);
			this._lblTotalTCG.Margin = new Padding(4, 0, 4, 0);
			this._lblTotalTCG.Name = "_lblTotalTCG";
			this._lblTotalTCG.Size = new Size(37, 17);
			this._lblTotalTCG.TabIndex = 15;
			this._lblTotalTCG.Text = "TCG";
			// 
			// _lblTotalVCG
			// 
			this._lblTotalVCG.Anchor = AnchorStyles.Bottom;
			this._lblTotalVCG.AutoSize = true;
			this._lblTotalVCG.Location = new Point(578, 361);
			this._lblTotalVCG.Margin = new Padding(4, 0, 4, 0);
			this._lblTotalVCG.Name = "_lblTotalVCG";
			this._lblTotalVCG.Size = new Size(37, 17);
			this._lblTotalVCG.TabIndex = 16;
			this._lblTotalVCG.Text = "VCG";
			// 
			// _lblTotalMatCost
			// 
			this._lblTotalMatCost.Anchor = AnchorStyles.Bottom;
			this._lblTotalMatCost.AutoSize = true;
			this._lblTotalMatCost.Location = new Point(669, 361);
			this._lblTotalMatCost.Margin = new Padding(4, 0, 4, 0);
			this._lblTotalMatCost.Name = "_lblTotalMatCost";
			this._lblTotalMatCost.Size = new Size(69, 17);
			this._lblTotalMatCost.TabIndex = 17;
			this._lblTotalMatCost.Text = "Mat'l Cost";
			// 
			// _lblTotalCost
			// 
			this._lblTotalCost.Anchor = AnchorStyles.Bottom;
			this._lblTotalCost.AutoSize = true;
			this._lblTotalCost.Location = new Point(881, 361);
			this._lblTotalCost.Margin = new Padding(4, 0, 4, 0);
			this._lblTotalCost.Name = "_lblTotalCost";
			this._lblTotalCost.Size = new Size(72, 17);
			this._lblTotalCost.TabIndex = 19;
			this._lblTotalCost.Text = "Total Cost";
			// 
			// _btnEdit
			// 
			this._btnEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._btnEdit.AutoSize = true;
			this._btnEdit.Location = new Point(372, 431);
			this._btnEdit.Margin = new Padding(4);
			this._btnEdit.Name = "_btnEdit";
			this._btnEdit.Size = new Size(229, 28);
			this._btnEdit.TabIndex = 9;
			this._btnEdit.Text = "Edit Weight/Cost Properties ...";
			this._btnEdit.UseVisualStyleBackColor = true;
			this._btnEdit.Click += new EventHandler(this._btnEdit_Click);
			// 
			// _btnDisableHidden
			// 
			this._btnDisableHidden.Image = Pritatia.Properties.Resources.imageDisabled;
			this._btnDisableHidden.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btnDisableHidden.Location = new Point(12, 132);
			this._btnDisableHidden.Name = "_btnDisableHidden";
			this._btnDisableHidden.Size = new Size(150, 25);
			this._btnDisableHidden.TabIndex = 24;
			this._btnDisableHidden.Text = "Disable Hidden";
			this._btnDisableHidden.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._btnDisableHidden.UseVisualStyleBackColor = true;
			this._btnDisableHidden.Click += new EventHandler(this._btnDisableHidden_Click);
			// 
			// _btnEnableSelected
			// 
			this._btnEnableSelected.Image = Pritatia.Properties.Resources.imageEnabled;
			this._btnEnableSelected.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btnEnableSelected.Location = new Point(12, 101);
			this._btnEnableSelected.Name = "_btnEnableSelected";
			this._btnEnableSelected.Size = new Size(150, 25);
			this._btnEnableSelected.TabIndex = 23;
			this._btnEnableSelected.Text = "Enable Selected";
			this._btnEnableSelected.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._btnEnableSelected.UseVisualStyleBackColor = true;
			this._btnEnableSelected.Click += new EventHandler(this._btnEnableSelected_Click);
			// 
			// _btnDisable
			// 
			this._btnDisable.Image = Pritatia.Properties.Resources.imageDisabled;
			this._btnDisable.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btnDisable.Location = new Point(12, 41);
			this._btnDisable.Name = "_btnDisable";
			this._btnDisable.Size = new Size(150, 25);
			this._btnDisable.TabIndex = 22;
			this._btnDisable.Text = "Disable";
			this._btnDisable.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._btnDisable.UseVisualStyleBackColor = true;
			this._btnDisable.Click += new EventHandler(this._btnDisable_Click);
			// 
			// _btnEnable
			// 
			this._btnEnable.Image = Pritatia.Properties.Resources.imageEnabled;
			this._btnEnable.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btnEnable.Location = new Point(12, 12);
			this._btnEnable.Name = "_btnEnable";
			this._btnEnable.Size = new Size(150, 25);
			this._btnEnable.TabIndex = 21;
			this._btnEnable.Text = "Enable";
			this._btnEnable.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._btnEnable.UseVisualStyleBackColor = true;
			this._btnEnable.Click += new EventHandler(this._btnEnable_Click);
			// 
			// _btnEnableAll
			// 
			this._btnEnableAll.Image = Pritatia.Properties.Resources.imageEnabled;
			this._btnEnableAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btnEnableAll.Location = new Point(12, 70);
			this._btnEnableAll.Name = "_btnEnableAll";
			this._btnEnableAll.Size = new Size(150, 25);
			this._btnEnableAll.TabIndex = 20;
			this._btnEnableAll.Text = "Enable All";
			this._btnEnableAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._btnEnableAll.UseVisualStyleBackColor = true;
			this._btnEnableAll.Click += new EventHandler(this._btnEnableAll_Click);
			// 
			// WeightCostManagerForm
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new Size(974, 474);
			this.Controls.Add(this._btnDisableHidden);
			this.Controls.Add(this._btnEnableSelected);
			this.Controls.Add(this._btnDisable);
			this.Controls.Add(this._btnEnable);
			this.Controls.Add(this._btnEnableAll);
			this.Controls.Add(this._btnEdit);
			this.Controls.Add(this._lblTotalCost);
			this.Controls.Add(this._lblTotalMatCost);
			this.Controls.Add(this._lblTotalVCG);
			this.Controls.Add(this._lblTotalTCG);
			this.Controls.Add(this._lblTotalLCG);
			this.Controls.Add(this._lblTotalLaborCost);
			this.Controls.Add(this._lblTotalWeight);
			this.Controls.Add(this._txtTotalCost);
			this.Controls.Add(this._txtTotalLaborCost);
			this.Controls.Add(this._txtTotalMatCost);
			this.Controls.Add(this._txtTotalVCG);
			this.Controls.Add(this._txtTotalTCG);
			this.Controls.Add(this._txtTotalLCG);
			this.Controls.Add(this._txtTotalWeight);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btnDelete);
			this.Controls.Add(this._btnAdd);
			this.Controls.Add(this._btnClose);
			this.Controls.Add(this._gridWeightCostItems);
			this.HelpButton = true;
			this.Margin = new Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(883, 210);
			this.Name = "WeightCostManagerForm";
			this.ShowIcon = false;
			this.Text = "MisaDex Weight and Cost Items";
			this.Load += new EventHandler(this.WeightCostManagerForm_Load);
			this.HelpButtonClicked += new CancelEventHandler(this.WeightCostManagerForm_HelpButtonClicked);
			this.HelpRequested += new HelpEventHandler(this.WeightCostManagerForm_HelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

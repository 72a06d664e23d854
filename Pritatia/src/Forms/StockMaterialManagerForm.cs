/*
 * Edits stock materials of four kinds (point, curve, surface, solid) in a four-column grid of
 * name, density, material cost and labor cost. The constructor builds a Guid-keyed dictionary of
 * new state objects from the manager's materials. Each grid row's Tag holds its matching state
 * object, which is how edits, deletes and refills find their data. Values are stored in SI and
 * shown in document units: FillTheGridWithMaterials multiplies by a factor for the selected kind,
 * and the ValueChanged handler divides by the same factor. Load must run before any fill, because
 * it creates the shared cell editors that the rows use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.IO;

using FenleLio.Framework;

using SourceGrid;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells;
using SourceGrid.Selection;

using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using Pritatia.PlugIn;

namespace Pritatia.Forms
{
    public class StockMaterialManagerForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the materials of all four kinds, not only the kind on screen. Add and Delete
        /// change it in step with the grid, and Materials hands out this same instance.
        /// </summary>
        readonly IDictionary<Guid, IOrcaStockMaterialState> _materials = new Dictionary<Guid, IOrcaStockMaterialState>();
        public IDictionary<Guid, IOrcaStockMaterialState> Materials { get { return _materials; } }
        /// <summary>
        /// Grid controller registered in Load; its ValueChanged event is what pushes cell edits
        /// back into the state objects.
        /// </summary>
        CustomEvents _customEvents = new CustomEvents();
        private System.ComponentModel.IContainer components;
        System.Windows.Forms.Button _btnDelete;
        System.Windows.Forms.Button _btnCancel;
        System.Windows.Forms.Button _btnOK;
        private GroupBox groupBox1;
        private RadioButton _radPoint;
        private RadioButton _radSolid;
        private RadioButton _radCurve;
        private RadioButton _radSurface;
        private Grid _gridMaterials;
        private System.Windows.Forms.Button _btnAdd;

        /// <summary>
        /// Kind codes compared against getType(). The Add handler uses the same numbers as
        /// literals, so the two must stay in step.
        /// </summary>
        const int PointMaterialType = 0;
        const int CurveMaterialType = 1;
        const int SurfaceMaterialType = 2;
        const int SolidMaterialType = 3;
        /// <summary>
        /// One editor per kind of column, shared by every row; _costEditor serves both cost
        /// columns. All three stay null until Load runs.
        /// </summary>
        EditorBase _nameEditor;
        EditorBase _densityEditor;
        EditorBase _costEditor;

        public StockMaterialManagerForm()
        {
            InitializeComponent();
            // Each entry gets a new OrcaStockMaterialState built from the material's State and
            // keyed by the material's Guid. A repeated Guid would make Add throw.
            foreach (IOrcaStockMaterial orcaStockMaterial in StockMaterialsManager.getInstance().getMaterials())
                _materials.Add(orcaStockMaterial.Guid, (IOrcaStockMaterialState)new OrcaStockMaterialState(orcaStockMaterial.State));

        }

   
        private void _btnAdd_Click(object sender, EventArgs e)
        {
            // RowsCount is one past the last row, so the new row goes at the bottom, after the
            // header and any shown materials.
            int index = this._gridMaterials.RowsCount;
            this._gridMaterials.Rows.Insert(index);
            this._gridMaterials[index, 0] = (ICell)new SourceGrid.Cells.Cell((object)"New Material", this._nameEditor);
            // The zero defaults are shown without conversion; since 0 times any factor is 0, they
            // match the stored SI zeros.
            this._gridMaterials[index, 1] = (ICell)new SourceGrid.Cells.Cell((object)0.0, this._densityEditor);
            this._gridMaterials[index, 2] = (ICell)new SourceGrid.Cells.Cell((object)0.0, this._costEditor);
            this._gridMaterials[index, 3] = (ICell)new SourceGrid.Cells.Cell((object)0.0, this._costEditor);
            // Same mapping as the kind constants; if no radio button is checked, the kind falls
            // back to point (0).
            int type;
            if (this._radPoint.Checked)
                type = 0;
            else if (this._radCurve.Checked)
            {
                type = 1;
            }
            else
            {
                if (this._radSurface.Checked)
                    type = 2;
                else
                    type = this._radSolid.Checked ? 3 : 0;
            }

            IOrcaStockMaterialState state = (IOrcaStockMaterialState)new OrcaStockMaterialState(type, "New Material", 0.0, 0.0, 0.0);
            // A fresh Guid keys the entry, since the new material has no manager Guid of its own.
            this._materials.Add(Guid.NewGuid(), state);
            // The Tag links the row to its state, so later edits and deletes on this row reach the
            // right object.
            this._gridMaterials.Rows[index].Tag = (object)state;
            this._gridMaterials.Selection.Focus(new Position(index, 0), true);
        }

        private void _btnDelete_Click(object sender, EventArgs e)
        {
            SelectionBase selection = this._gridMaterials.Selection;
            // Walks from the bottom up, so removing a row does not shift the indexes of rows still
            // to be checked. Stopping above 0 keeps the header row.
            for (int Index = this._gridMaterials.RowsCount - 1; Index > 0; --Index)
            {
                if (!selection.IsSelectedRow(Index))
                    continue;

                // Finds the key by reference equality between the stored state and the row Tag,
                // because rows keep the state object but not its Guid.
                foreach (Guid key in this._materials.Keys)
                {
                    if ((object)this._materials[key] == this._gridMaterials.Rows[Index].Tag)
                    {
                        this._materials.Remove(key);
                        // Leaves the key loop right after Remove, since changing the dictionary
                        // while its Keys are being enumerated would make the next step throw.
                        break;
                    }
                }

                // The row is removed from the grid even if no dictionary entry matched its Tag.
                this._gridMaterials.Rows.Remove(Index);
            }
            selection.FocusFirstCell(true);
        }

        /// <summary>
        /// Sets up the grid shape and editors, then fills the rows. The order matters: the editors
        /// must exist before the fill assigns them to cells, and ValueChanged is hooked up only
        /// after the rows are built.
        /// </summary>
        private void StockMaterialManagerForm_Load(object sender, EventArgs e)
        {
            this._gridMaterials.ColumnsCount = 4;
            // A single fixed header row; data rows start at index 1.
            this._gridMaterials.RowsCount = 1;
            this._gridMaterials.FixedRows = 1;
            this._gridMaterials.FixedColumns = 0;
            this._gridMaterials.SelectionMode = GridSelectionMode.Row;
            this._gridMaterials.AutoStretchColumnsToFitWidth = true;
            this._gridMaterials.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch;
            this._nameEditor = Factory.Create(typeof(string));
            this._nameEditor.EditableMode = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey;
            this._gridMaterials[0, 0] = (ICell)new SourceGrid.Cells.ColumnHeader((object)"Name");
            this._densityEditor = (EditorBase)new TextBoxNumeric(typeof(double));
            this._densityEditor.TypeConverter = (TypeConverter)new ForcedCultureNumberTypeConverter(typeof(double), FenleLio.Framework.Globalization.CurrentCulture);
            this._densityEditor.EditableMode = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey;
            this._costEditor = (EditorBase)new TextBoxNumeric(typeof(double));
            this._costEditor.TypeConverter = (TypeConverter)new ForcedCultureNumberTypeConverter(typeof(double), FenleLio.Framework.Globalization.CurrentCulture);
            this._costEditor.EditableMode = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey;
            FillTheGridWithMaterials();
            this._gridMaterials.AutoSizeCells();
            this._gridMaterials.Controller.AddController((IController)this._customEvents);
            this._customEvents.ValueChanged += new EventHandler(this._customEvents_ValueChanged);
        }
        
        private void _customEvents_ValueChanged(object sender, EventArgs e)
        {
            DocumentState orcaDocument = OrcaManager.getInstance().getOrcaDocument();
            SourceGrid.Cells.Cell cell = ((CellContext)sender).Cell as SourceGrid.Cells.Cell;
            // The Tag was set to the state object when the row was filled or added.
            IOrcaStockMaterialState orcaStockMaterialState = (IOrcaStockMaterialState)cell.Row.Tag;
            // The kind comes from the radio buttons and defaults to point when none is checked.
            int materialType = PointMaterialType;
            if (this._radCurve.Checked)
                materialType = CurveMaterialType;
            else if (this._radSurface.Checked)
                materialType = SurfaceMaterialType;
            else if (this._radSolid.Checked)
                materialType = SolidMaterialType;

            // Each factor is document units per one SI unit of the column's quantity. For example,
            // if convertFromSI returns 1000 for mass and 100 for length, the curve density factor
            // is 1000/100 = 10 and the cost factor is 1/100 = 0.01.
            double densityCoefficient;
            double costCoefficient;
            switch (materialType)
            {
                case CurveMaterialType:
                    densityCoefficient = orcaDocument.convertFromSI("mass", 1.0) / orcaDocument.convertFromSI("length", 1.0);
                    costCoefficient = 1.0 / orcaDocument.convertFromSI("length", 1.0);
                    break;
                case SurfaceMaterialType:
                    densityCoefficient = orcaDocument.convertFromSI("mass", 1.0) / orcaDocument.convertFromSI("area", 1.0);
                    costCoefficient = 1.0 / orcaDocument.convertFromSI("area", 1.0);
                    break;
                case SolidMaterialType:
                    densityCoefficient = orcaDocument.convertFromSI("mass", 1.0) / orcaDocument.convertFromSI("volume", 1.0);
                    costCoefficient = 1.0 / orcaDocument.convertFromSI("volume", 1.0);
                    break;
                default:
                    densityCoefficient = orcaDocument.convertFromSI("mass", 1.0);
                    costCoefficient = 1.0;
                    break;
            }

            // The column index selects which field is written; edits in any other column change
            // nothing.
            switch (cell.Column.Index)
            {
                case 0:
                    orcaStockMaterialState.setName(System.Convert.ToString(cell.Value, (IFormatProvider)FenleLio.Framework.Globalization.CurrentCulture));
                    break;
                case 1:
                    // Dividing by the factor gives SI. With the example curve factor of 10, a
                    // typed 500 is stored as 50.
                    double Value1 = System.Convert.ToDouble(cell.Value, (IFormatProvider)FenleLio.Framework.Globalization.CurrentCulture) / densityCoefficient;
                    // The dialog appears only for negative values. On No, the state keeps its
                    // value and the cell is set back to the value read from the state.
                    if (Value1 < 0.0 && System.Windows.Forms.MessageBox.Show("Are you sure you want to assign a negative weight?", "Negative Weight", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                    {
                        cell.Value = (object)orcaStockMaterialState.getWeightDensity();
                        break;
                    }
                    orcaStockMaterialState.setWeightDensity(Value1);
                    break;
                case 2:
                    // With the example curve cost factor of 0.01, a typed 2 is stored as 2 / 0.01
                    // = 200.
                    double Value2 = System.Convert.ToDouble(cell.Value, (IFormatProvider)FenleLio.Framework.Globalization.CurrentCulture) / costCoefficient;
                    if (Value2 < 0.0 && System.Windows.Forms.MessageBox.Show("Are you sure you want to assign a negative material cost?", "Negative Material Cost", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                    {
                        cell.Value = (object)orcaStockMaterialState.getMaterialCost();
                        break;
                    }
                    orcaStockMaterialState.setMaterialCost(Value2);
                    break;
                case 3:
                    // Labor cost uses the same per-quantity factor as material cost.
                    double Value3 = System.Convert.ToDouble(cell.Value, (IFormatProvider)FenleLio.Framework.Globalization.CurrentCulture) / costCoefficient;
                    if (Value3 < 0.0 && System.Windows.Forms.MessageBox.Show("Are you sure you want to assign a negative labor cost?", "Negative Labor Cost", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                    {
                        cell.Value = (object)orcaStockMaterialState.getLaborCost();
                        break;
                    }
                    orcaStockMaterialState.setLaborCost(Value3);
                    break;
            }
        }
        
        private void FillTheGridWithMaterials()
        {     
            // Cutting the grid back to the header row drops the old rows, so every call starts
            // fresh. All four radio buttons share the CheckedChanged handler, and repeated calls
            // rebuild the same rows.
            this._gridMaterials.RowsCount = 1;
            DocumentState orcaDocument = OrcaManager.getInstance().getOrcaDocument();
            // Header captions show the document's units. If no radio button is checked, the
            // captions from an earlier call stay.
            if (_radPoint.Checked)
            {
                _gridMaterials[0, 1] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Mass ({0})", (object)orcaDocument.getUnitFor("mass")));
                _gridMaterials[0, 2] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Material Cost ({0})", (object)orcaDocument.getUnitFor("currency")));
                _gridMaterials[0, 3] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Labor Cost ({0})", (object)orcaDocument.getUnitFor("currency")));
            }
            else if (_radCurve.Checked)
            {
                _gridMaterials[0, 1] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Mass/Length ({0}/{1})", (object)orcaDocument.getUnitFor("mass"), (object)orcaDocument.getUnitFor("length")));
                _gridMaterials[0, 2] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Material Cost/Length ({0}/{1})", (object)orcaDocument.getUnitFor("currency"), (object)orcaDocument.getUnitFor("length")));
                _gridMaterials[0, 3] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Labor Cost/Length ({0}/{1})", (object)orcaDocument.getUnitFor("currency"), (object)orcaDocument.getUnitFor("length")));
            }
            else if (_radSurface.Checked)
            {
                _gridMaterials[0, 1] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Mass/Area ({0}/{1})", (object)orcaDocument.getUnitFor("mass"), (object)orcaDocument.getUnitFor("area")));
                _gridMaterials[0, 2] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Material Cost/Area ({0}/{1})", (object)orcaDocument.getUnitFor("currency"), (object)orcaDocument.getUnitFor("area")));
                _gridMaterials[0, 3] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Labor Cost/Area ({0}/{1})", (object)orcaDocument.getUnitFor("currency"), (object)orcaDocument.getUnitFor("area")));
            }
            else if (_radSolid.Checked)
            {
                _gridMaterials[0, 1] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Mass/Volume ({0}/{1})", (object)orcaDocument.getUnitFor("mass"), (object)orcaDocument.getUnitFor("volume")));
                _gridMaterials[0, 2] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Material Cost/Volume ({0}/{1})", (object)orcaDocument.getUnitFor("currency"), (object)orcaDocument.getUnitFor("volume")));
                _gridMaterials[0, 3] = (ICell)new SourceGrid.Cells.ColumnHeader((object)string.Format("Labor Cost/Volume ({0}/{1})", (object)orcaDocument.getUnitFor("currency"), (object)orcaDocument.getUnitFor("volume")));
            }

            // All six factors are computed, but only the pair for the chosen kind is used below.
            double massPerLength = orcaDocument.convertFromSI("mass", 1.0) / orcaDocument.convertFromSI("length", 1.0);
            double massPerArea = orcaDocument.convertFromSI("mass", 1.0) / orcaDocument.convertFromSI("area", 1.0);
            double massPerVolume = orcaDocument.convertFromSI("mass", 1.0) / orcaDocument.convertFromSI("volume", 1.0);
            double perLength = 1.0 / orcaDocument.convertFromSI("length", 1.0);
            double perArea = 1.0 / orcaDocument.convertFromSI("area", 1.0);
            double perVolume = 1.0 / orcaDocument.convertFromSI("volume", 1.0);
            int materialType = PointMaterialType;
            // Point defaults: the plain mass factor, and a cost factor of 1 because point costs
            // are not per length, area or volume.
            double SIValueForType = orcaDocument.convertFromSI("mass", 1.0);
            double SIUnitValueForType = 1.0;
            if (_radCurve.Checked)
            {
                materialType = CurveMaterialType;
                SIValueForType = massPerLength;
                SIUnitValueForType = perLength;
            }
            else if (_radSurface.Checked)
            {
                materialType = SurfaceMaterialType;
                SIValueForType = massPerArea;
                SIUnitValueForType = perArea;
            }
            else if (_radSolid.Checked)
            {
                materialType = SolidMaterialType;
                SIValueForType = massPerVolume;
                SIUnitValueForType = perVolume;
            }

            // row stays 1, so each match is inserted at index 1 and pushes earlier matches down.
            // Rows therefore appear in reverse of the dictionary's enumeration order.
            int row = 1;
            // The explicit enumerator with Dispose in finally behaves the same as a foreach over
            // Keys.
            IEnumerator<Guid> enumerator = (IEnumerator<Guid>)_materials.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Guid current = enumerator.Current;
                    IOrcaStockMaterialState orcaStockMaterialState = _materials[current];
                    // Only materials of the selected kind get rows; the others stay in the
                    // dictionary untouched.
                    if (orcaStockMaterialState.getType() == materialType)
                    {
                        _gridMaterials.Rows.Insert(row);
                        _gridMaterials[row, 0] = (ICell)new SourceGrid.Cells.Cell((object)orcaStockMaterialState.getName(), _nameEditor);
                        // Display value is the SI value times the factor, the inverse of the
                        // division in the ValueChanged handler.
                        _gridMaterials[row, 1] = (ICell)new SourceGrid.Cells.Cell((object)(orcaStockMaterialState.getWeightDensity() * SIValueForType), _densityEditor);
                        _gridMaterials[row, 2] = (ICell)new SourceGrid.Cells.Cell((object)(orcaStockMaterialState.getMaterialCost() * SIUnitValueForType), _costEditor);
                        _gridMaterials[row, 3] = (ICell)new SourceGrid.Cells.Cell((object)(orcaStockMaterialState.getLaborCost() * SIUnitValueForType), _costEditor);
                        _gridMaterials.Rows[row].Tag = (object)orcaStockMaterialState;
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                    enumerator.Dispose();
            }
        }
        /// <summary>
        /// Opens the CHM file in the Help folder beside the plug-in's assembly, at a fixed topic
        /// id.
        /// </summary>
        private void StockMaterialManagerForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            string filename = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", new object[]{Path.GetDirectoryName(((Rhino.PlugIns.PlugIn) PritatiaPlugInData.Singleton.OrcaPlugIn).Assembly.Location)});
            Help.ShowHelp(this, filename, HelpNavigator.TopicId, "1687");
            // Cancelling stops the default context-help mode that the title-bar help button would
            // otherwise start.
            e.Cancel = true;
        }

        /// <summary>
        /// The F1 key opens the same help topic as the title-bar button.
        /// </summary>
        private void StockMaterialManagerForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string filename = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", new object[]{Path.GetDirectoryName(((Rhino.PlugIns.PlugIn) PritatiaPlugInData.Singleton.OrcaPlugIn).Assembly.Location)});
            Help.ShowHelp(this, filename, HelpNavigator.TopicId, "1687");
        }

        /// <summary>
        /// Shared by all four kind radio buttons, so any change of kind rebuilds the grid for the
        /// new kind.
        /// </summary>
        private void _radSurface_CheckedChanged(object sender, EventArgs e)
        {
            FillTheGridWithMaterials();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// _radPoint.Checked is set before its CheckedChanged handler is attached, so no fill runs
        /// here before Load has created the editors. OK and Cancel close the form through their
        /// DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnDelete = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._radPoint = new System.Windows.Forms.RadioButton();
            this._radSolid = new System.Windows.Forms.RadioButton();
            this._radCurve = new System.Windows.Forms.RadioButton();
            this._radSurface = new System.Windows.Forms.RadioButton();
            this._gridMaterials = new SourceGrid.Grid();
            this._btnAdd = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnDelete
            // 
            this._btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnDelete.Location = new System.Drawing.Point(10, 217);
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.Size = new System.Drawing.Size(142, 23);
            this._btnDelete.TabIndex = 2;
            this._btnDelete.Text = "Delete";
            this._btnDelete.UseVisualStyleBackColor = true;
            this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(362, 304);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 5;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(280, 304);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 4;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._radPoint);
            this.groupBox1.Controls.Add(this._radSolid);
            this.groupBox1.Controls.Add(this._radCurve);
            this.groupBox1.Controls.Add(this._radSurface);
            this.groupBox1.Location = new System.Drawing.Point(10, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(142, 127);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Stock Material Type";
            // 
            // _radPoint
            // 
            this._radPoint.AutoSize = true;
            this._radPoint.Checked = true;
            this._radPoint.Location = new System.Drawing.Point(6, 19);
            this._radPoint.Name = "_radPoint";
            this._radPoint.Size = new System.Drawing.Size(94, 17);
            this._radPoint.TabIndex = 0;
            this._radPoint.TabStop = true;
            this._radPoint.Text = "Point Materials";
            this._radPoint.UseVisualStyleBackColor = true;
            this._radPoint.CheckedChanged += new System.EventHandler(this._radSurface_CheckedChanged);
            // 
            // _radSolid
            // 
            this._radSolid.AutoSize = true;
            this._radSolid.Location = new System.Drawing.Point(6, 91);
            this._radSolid.Name = "_radSolid";
            this._radSolid.Size = new System.Drawing.Size(93, 17);
            this._radSolid.TabIndex = 3;
            this._radSolid.TabStop = true;
            this._radSolid.Text = "Solid Materials";
            this._radSolid.UseVisualStyleBackColor = true;
            this._radSolid.CheckedChanged += new System.EventHandler(this._radSurface_CheckedChanged);
            // 
            // _radCurve
            // 
            this._radCurve.AutoSize = true;
            this._radCurve.Location = new System.Drawing.Point(6, 43);
            this._radCurve.Name = "_radCurve";
            this._radCurve.Size = new System.Drawing.Size(98, 17);
            this._radCurve.TabIndex = 1;
            this._radCurve.TabStop = true;
            this._radCurve.Text = "Curve Materials";
            this._radCurve.UseVisualStyleBackColor = true;
            this._radCurve.CheckedChanged += new System.EventHandler(this._radSurface_CheckedChanged);
            // 
            // _radSurface
            // 
            this._radSurface.AutoSize = true;
            this._radSurface.Location = new System.Drawing.Point(6, 67);
            this._radSurface.Name = "_radSurface";
            this._radSurface.Size = new System.Drawing.Size(107, 17);
            this._radSurface.TabIndex = 2;
            this._radSurface.TabStop = true;
            this._radSurface.Text = "Surface Materials";
            this._radSurface.UseVisualStyleBackColor = true;
            this._radSurface.CheckedChanged += new System.EventHandler(this._radSurface_CheckedChanged);
            // 
            // _gridMaterials
            // 
            this._gridMaterials.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridMaterials.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._gridMaterials.Location = new System.Drawing.Point(157, 11);
            this._gridMaterials.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._gridMaterials.Name = "_gridMaterials";
            this._gridMaterials.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this._gridMaterials.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this._gridMaterials.Size = new System.Drawing.Size(552, 288);
            this._gridMaterials.TabIndex = 3;
            this._gridMaterials.TabStop = true;
            this._gridMaterials.ToolTipText = "";
            // 
            // _btnAdd
            // 
            this._btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnAdd.Location = new System.Drawing.Point(10, 188);
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.Size = new System.Drawing.Size(142, 23);
            this._btnAdd.TabIndex = 1;
            this._btnAdd.Text = "Add";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // StockMaterialManagerForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(717, 337);
            this.Controls.Add(this._btnAdd);
            this.Controls.Add(this._gridMaterials);
            this.Controls.Add(this._btnDelete);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this.groupBox1);
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(367, 330);
            this.Name = "StockMaterialManagerForm";
            this.ShowIcon = false;
            this.Text = "MisaDex Stock Material Manager";
            this.Load += new System.EventHandler(this.StockMaterialManagerForm_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.StockMaterialManagerForm_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.StockMaterialManagerForm_HelpRequested);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

/*
 * Shows a dialog listing stock materials in a read-only grid and reports which one the user
 * picked. The constructor builds one state object per incoming material, keyed by its Guid. On
 * load, the grid is configured and filled with each material's name and three constants, scaled by
 * the active model's unit conversion factors. Each data row carries its material Guid in its Tag.
 * Clicking OK reads that Tag from the selected row into SelectedMaterialGuid, which the caller
 * reads after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Selection;
using FenleLio.Framework;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using Button = System.Windows.Forms.Button;


namespace Pritatia.Forms
{
    public class SelectStockMaterialForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button _btnCancel;
        private Button _btnOK;
        private Grid _gridMaterials;
        /// <summary>
        /// Keyed by material Guid; the property below hands out this same instance, so callers see
        /// and can change the live collection.
        /// </summary>
        private IDictionary<Guid, IOrcaStockMaterialState> m_dictMatlState = new Dictionary<Guid, IOrcaStockMaterialState>();
        /// <summary>
        /// Stays Guid.Empty if the dialog is cancelled or OK is pressed with no data row selected.
        /// </summary>
        private Guid m_guidSelectedMaterial = Guid.Empty;

        public IDictionary<Guid, IOrcaStockMaterialState> Materials
        {
            get { return m_dictMatlState; }
        }

        public Guid SelectedMaterialGuid
        {
            get { return m_guidSelectedMaterial; }
        }

        private CustomEvents m_customEvents = new CustomEvents();
        #region Private Variables

        // Columns
        private const int c_nNameColumn = 0;
        private const int c_nMassColumn = 1;
        private const int c_nMaterialColumn = 2;
        private const int c_nLaborColumn = 3;

        // Editors
        private EditorBase m_editNoEdit;
        private EditorBase m_editMassConstant;
        private EditorBase m_editCostConstant;
        #endregion

        
        /// <summary>
        /// InitializeComponent must run first so the controls exist before the Load handler touches
        /// the grid.
        /// </summary>
        public SelectStockMaterialForm(IList<IOrcaStockMaterial> materials)
        {
            this.InitializeComponent();

            // Build the material states from the orca stock materials
            foreach (IOrcaStockMaterial mat in materials)
            {
                // Dictionary.Add throws ArgumentException if two materials share a Guid, so the
                // list must not hold duplicates.
                m_dictMatlState.Add(mat.Guid, new OrcaStockMaterialState(mat.ConversionFactor));    
            }
        }

        private void SelectStockMaterialForm_Load(object sender, EventArgs e)
        {
            #region Initialize Grid
            // Initialize Editors

            this._gridMaterials.ColumnsCount = 4;
            // Row 0 is the only row at this point and is pinned as the header; data rows start at
            // 1.
            this._gridMaterials.RowsCount = 1;
            this._gridMaterials.FixedRows = 1;
            this._gridMaterials.FixedColumns = 0;
            // Overrides the Cell selection mode set in InitializeComponent, because Load runs
            // after it; whole-row selection is what the OK handler checks.
            this._gridMaterials.SelectionMode = GridSelectionMode.Row;
            this._gridMaterials.AutoStretchColumnsToFitWidth = true;
            this._gridMaterials.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSize | SourceGrid.AutoSizeMode.EnableStretch;

            this.m_editNoEdit = SourceGrid.Cells.Editors.Factory.Create(typeof(string));
            // The name and numeric editors all use EditableMode.None, so every cell is
            // display-only.
            this.m_editNoEdit.EditableMode = EditableMode.None;

            this._gridMaterials[0, c_nNameColumn] = new SourceGrid.Cells.ColumnHeader("Name");

            m_editMassConstant = new TextBoxNumeric(typeof(double));
            m_editMassConstant.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), Globalization.CurrentCulture);
            m_editMassConstant.EditableMode = EditableMode.None ;

            this._gridMaterials[0, c_nMassColumn] = new SourceGrid.Cells.ColumnHeader("Mass Constant");

            m_editCostConstant = new TextBoxNumeric(typeof(double));
            m_editCostConstant.TypeConverter = new ForcedCultureNumberTypeConverter(typeof(double), Globalization.CurrentCulture);
            m_editCostConstant.EditableMode = EditableMode.None ;

            this._gridMaterials[0, c_nMaterialColumn] = new SourceGrid.Cells.ColumnHeader("Material Cost Constant");
            this._gridMaterials[0, c_nLaborColumn] = new SourceGrid.Cells.ColumnHeader("Labor Cost Constant");

            // Headers must exist before BuildGrid, which resets RowsCount to 1 and keeps only row
            // 0.
            this.BuildGrid();
            this._gridMaterials.AutoSizeCells();

            this._gridMaterials.Controller.AddController(this.m_customEvents);

            #endregion
        }

        /// <summary>
        /// Clears all data rows, then appends one row per material in dictionary enumeration order.
        /// </summary>
        private void BuildGrid()
        {
            // Build grid of materials
            this._gridMaterials.RowsCount = 1;
            double dblMassMetric = 1;

            Orca orca = OrcaManager.Singleton.ActiveOrcaModel;
            // Each base divides the mass factor by a length, area or volume factor; for example,
            // mass 1 and area 10 give massPerM2 = 0.1.
            double massPerMeter = orca.UnitConversionFactors["mass"] / orca.UnitConversionFactors["length"];
            double massPerM2 = orca.UnitConversionFactors["mass"] / orca.UnitConversionFactors["area"];
            double massPerM3 = orca.UnitConversionFactors["mass"] / orca.UnitConversionFactors["volume"];
            double perMeter = 1 / orca.UnitConversionFactors["length"];
            double perM2 = 1 / orca.UnitConversionFactors["area"];
            double perM3 = 1 / orca.UnitConversionFactors["volume"];
            double massConstBase = orca.UnitConversionFactors["mass"];

            // Starts at 1 to skip the header row; because RowsCount equals j before each insert,
            // Insert(j) appends at the end.
            int j = 1;
            foreach (Guid matGuid in m_dictMatlState.Keys)
            {
                IOrcaStockMaterialState mat = m_dictMatlState[matGuid];
                // Modes 1, 2 and 3 select per-length, per-area and per-volume scaling, and any
                // other value uses plain mass. Every branch sets both factors, so nothing carries
                // over between rows.
                switch (mat.ConstantMode)
                {
                    case 1:
                        massConstBase = massPerMeter;
                        dblMassMetric = perMeter;
                        break;
                    case 2:
                        massConstBase = massPerM2;
                        dblMassMetric = perM2;
                        break;
                    case 3:
                        massConstBase = massPerM3;
                        dblMassMetric = perM3;
                        break;
                    default:
                        massConstBase = orca.UnitConversionFactors["mass"];
                        dblMassMetric = 1;
                        break;
                }

                _gridMaterials.Rows.Insert(j);

                _gridMaterials[j, c_nNameColumn] = new Cell(mat.Name, m_editNoEdit);
                // Example: with ConstantMode 2, mass factor 1 and area factor 10, a MassConstant
                // of 50 displays as 5, and a CostPerUnitMass of 20 displays as 2.
                _gridMaterials[j, c_nMassColumn] = new Cell(mat.MassConstant * massConstBase, m_editMassConstant);
                _gridMaterials[j, c_nMaterialColumn] = new Cell(mat.CostPerUnitMass * dblMassMetric, m_editCostConstant);
                _gridMaterials[j, c_nLaborColumn] = new Cell(mat.LaborCost * dblMassMetric, m_editCostConstant);
                // The OK handler reads this Tag back to identify the chosen material.
                _gridMaterials.Rows[j].Tag = matGuid;
                j++;
            }
        }

        private void SelectStockMaterialForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The help file is located in a Help folder next to the plug-in assembly, not the
            // working directory.
            string strHelpPath = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            Help.ShowHelp(this, strHelpPath, HelpNavigator.TopicId,"1687");
            // Cancelling stops the form from entering its default click-for-help mode once the
            // help topic is open.
            e.Cancel = true;
        }

        /// <summary>
        /// F1 opens the same topic as the title-bar help button.
        /// </summary>
        private void SelectStockMaterialForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string strHelpPath = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
            Help.ShowHelp(this, strHelpPath, HelpNavigator.TopicId,"1687");
        }

        /// <summary>
        /// The button's DialogResult is OK, so the form closes after this handler has stored the
        /// selection.
        /// </summary>
        private void _btnOK_Click(object sender, EventArgs e)
        {
            SelectionBase sel = this._gridMaterials.Selection;
            // Scans from the bottom and stops before row 0, so the header is never read. If
            // several rows are selected, the lowest one wins; for example, with rows 2 and 4
            // selected, row 4's Guid is kept.
            for (int j = this._gridMaterials.RowsCount - 1; j > 0; j--)
            {
                if (sel.IsSelectedRow(j))
                {
                    m_guidSelectedMaterial = (Guid)this._gridMaterials.Rows[j].Tag;
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton map Enter and Esc to the OK and Cancel buttons, and both
        /// buttons carry a DialogResult that closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._gridMaterials = new SourceGrid.Grid();
            this.SuspendLayout();
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(650, 371);
            this._btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(100, 28);
            this._btnCancel.TabIndex = 5;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(540, 371);
            this._btnOK.Margin = new System.Windows.Forms.Padding(4);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(100, 28);
            this._btnOK.TabIndex = 4;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _gridMaterials
            // 
            this._gridMaterials.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridMaterials.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._gridMaterials.Location = new System.Drawing.Point(12, 11);
            this._gridMaterials.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._gridMaterials.Name = "_gridMaterials";
            this._gridMaterials.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this._gridMaterials.SelectionMode = SourceGrid.GridSelectionMode.Cell;
            this._gridMaterials.Size = new System.Drawing.Size(738, 354);
            this._gridMaterials.TabIndex = 3;
            this._gridMaterials.TabStop = true;
            this._gridMaterials.ToolTipText = "";
            // 
            // SelectStockMaterialForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(762, 415);
            this.Controls.Add(this._gridMaterials);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(483, 396);
            this.Name = "SelectStockMaterialForm";
            this.ShowIcon = false;
            this.Text = "Select Stock Material To Replace";
            this.Load += new System.EventHandler(this.SelectStockMaterialForm_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SelectStockMaterialForm_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SelectStockMaterialForm_HelpRequested);
            this.ResumeLayout(false);
        }
    }
}

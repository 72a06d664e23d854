using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleLio.Geometry;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;

namespace Pritatia.Forms
{
    /// <summary>
    /// Totals the weight and centre of gravity of the weight and cost items for a loading
    /// condition. Items can be renamed, switched on or off and removed; the totals of the enabled
    /// items are given in display units.
    /// </summary>
    public class WeightCalculatorForm : Form
    {
        private const int ColumnEnabled = 0;
        private const int ColumnName = 1;
        private const int ColumnWeight = 2;
        private const int ColumnLCG = 3;
        private const int ColumnTCG = 4;
        private const int ColumnVCG = 5;

        private DataGridView _gridItems;
        private Label _lblTotals;
        private Button _btnRemove;
        private Button _btnOK;
        private Button _btnCancel;
        private readonly Dictionary<IOrcaWeightCostComponent, string> orcaComponents = new Dictionary<IOrcaWeightCostComponent, string>();

        public WeightCalculatorForm(IDictionary<IOrcaWeightCostComponent, string> components)
        {
            InitializeComponent();
            UnitsManager units = OrcaManager.Singleton.Units;
            if (components != null)
            {
                foreach (KeyValuePair<IOrcaWeightCostComponent, string> entry in components)
                {
                    double mass = 0, materialCost = 0, laborCost = 0, quantity = 0;
                    IPoint3d center = null;
                    entry.Key.GetData(ref mass, ref center, ref materialCost, ref laborCost, ref quantity);
                    double weight = units.ToDisplay("weight", mass * OrcaManager.Singleton.GravitationalConstant);
                    int row = _gridItems.Rows.Add(entry.Key.IsEnabled(), entry.Value, weight,
                        center == null ? 0.0 : units.ToDisplay("length", center.X),
                        center == null ? 0.0 : units.ToDisplay("length", center.Y),
                        center == null ? 0.0 : units.ToDisplay("length", center.Z));
                    _gridItems.Rows[row].Tag = entry.Key;
                }
            }
            UpdateTotals();
        }

        /// <summary>Total weight of the enabled items, display weight unit.</summary>
        public double Weight { get; private set; }

        /// <summary>Centre of gravity of the enabled items, display length unit.</summary>
        public IPoint3d CenterOfMass { get; private set; }

        /// <summary>The items kept, with their names (set when the dialog closes with OK).</summary>
        public IDictionary<IOrcaWeightCostComponent, string> OrcaComponents { get { return orcaComponents; } }

        private void UpdateTotals()
        {
            double weight = 0, mx = 0, my = 0, mz = 0;
            foreach (DataGridViewRow row in _gridItems.Rows)
            {
                if (!(row.Cells[ColumnEnabled].Value is bool) || !(bool)row.Cells[ColumnEnabled].Value)
                    continue;
                double w = Convert.ToDouble(row.Cells[ColumnWeight].Value);
                weight += w;
                mx += w * Convert.ToDouble(row.Cells[ColumnLCG].Value);
                my += w * Convert.ToDouble(row.Cells[ColumnTCG].Value);
                mz += w * Convert.ToDouble(row.Cells[ColumnVCG].Value);
            }
            Weight = weight;
            CenterOfMass = FenleLio.Framework.MathUtil.IsZero(weight) ? new Point3d(0, 0, 0) : new Point3d(mx / weight, my / weight, mz / weight);
            UnitsManager units = OrcaManager.Singleton.Units;
            _lblTotals.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture,
                "Total weight: {0:F3} {1}   LCG: {2:F3}   TCG: {3:F3}   VCG: {4:F3} {5}",
                Weight, units.Label("weight"), CenterOfMass.X, CenterOfMass.Y, CenterOfMass.Z, units.Label("length"));
        }

        private void _btnRemove_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in _gridItems.SelectedRows)
                rows.Add(row);
            foreach (DataGridViewCell cell in _gridItems.SelectedCells)
                if (!rows.Contains(cell.OwningRow))
                    rows.Add(cell.OwningRow);
            foreach (DataGridViewRow row in rows)
                _gridItems.Rows.Remove(row);
            UpdateTotals();
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            _gridItems.EndEdit();
            orcaComponents.Clear();
            foreach (DataGridViewRow row in _gridItems.Rows)
            {
                IOrcaWeightCostComponent component = row.Tag as IOrcaWeightCostComponent;
                if (component == null)
                    continue;
                component.SetEnabled(row.Cells[ColumnEnabled].Value is bool && (bool)row.Cells[ColumnEnabled].Value);
                orcaComponents[component] = Convert.ToString(row.Cells[ColumnName].Value);
            }
            UpdateTotals();
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            UnitsManager units = OrcaManager.Singleton.Units;
            _gridItems = new DataGridView
            {
                Name = "_gridItems",
                Location = new Point(12, 12),
                Size = new Size(560, 260),
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            _gridItems.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Enabled", FillWeight = 50 });
            _gridItems.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Name", FillWeight = 150 });
            _gridItems.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Weight (" + units.Label("weight") + ")", ReadOnly = true });
            _gridItems.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "LCG (" + units.Label("length") + ")", ReadOnly = true });
            _gridItems.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "TCG (" + units.Label("length") + ")", ReadOnly = true });
            _gridItems.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "VCG (" + units.Label("length") + ")", ReadOnly = true });
            _gridItems.CurrentCellDirtyStateChanged += delegate { if (_gridItems.IsCurrentCellDirty) _gridItems.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            _gridItems.CellValueChanged += delegate { if (_lblTotals != null) UpdateTotals(); };
            _lblTotals = new Label { Name = "_lblTotals", Location = new Point(12, 280), Size = new Size(560, 20), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            _btnRemove = new Button { Name = "_btnRemove", Text = "Remove", Location = new Point(12, 308), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            _btnRemove.Click += _btnRemove_Click;
            _btnOK = new Button { Name = "_btnOK", Text = "OK", Location = new Point(416, 308), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            _btnOK.Click += _btnOK_Click;
            _btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(497, 308), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { _gridItems, _lblTotals, _btnRemove, _btnOK, _btnCancel });
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(584, 343);
            StartPosition = FormStartPosition.CenterParent;
            Name = "WeightCalculatorForm";
            Text = "MisaDex Weight Calculator";
        }
    }
}

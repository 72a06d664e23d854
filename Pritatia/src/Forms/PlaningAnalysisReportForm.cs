using System.Drawing;
using System.Windows.Forms;
using Pritatia.Utilities;

namespace Pritatia.Forms
{
    /// <summary>
    /// Shows a planing resistance prediction: per speed the running trim, drag, drag with margin,
    /// effective power and the propulsive power for the propulsive efficiency, with the notes.
    /// </summary>
    public class PlaningAnalysisReportForm : Form
    {
        private readonly double propulsiveEfficiency;
        private DataGridView _gridResults;
        private ListBox _lstMessages;

        /// <param name="propulsiveEfficiency">Propulsive efficiency as a fraction (0.5 for 50 %).</param>
        public PlaningAnalysisReportForm(double propulsiveEfficiency)
        {
            this.propulsiveEfficiency = propulsiveEfficiency;
            InitializeComponent();
        }

        /// <summary>Fills the table and the notes.</summary>
        public void SetDataSource(DragLibraryResult result)
        {
            _gridResults.Rows.Clear();
            _lstMessages.Items.Clear();
            if (result == null)
                return;
            foreach (PlaningDragRow row in result.Rows)
                _gridResults.Rows.Add(row.Speed.ToString("F2"), row.Trim.ToString("F2"), row.Drag.ToString("F2"), row.DragWithMargin.ToString("F2"),
                    row.EffectivePower.ToString("F2"), propulsiveEfficiency > 0.0 ? (row.EffectivePower / propulsiveEfficiency).ToString("F2") : string.Empty);
            foreach (XMLMessage message in result.Messages)
                _lstMessages.Items.Add(message.Message);
        }

        private void InitializeComponent()
        {
            UnitsManager units = OrcaManager.Singleton.Units;
            _gridResults = new DataGridView
            {
                Name = "_gridResults",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            _gridResults.Columns.Add("Speed", "Speed (" + units.Label("speed") + ")");
            _gridResults.Columns.Add("Trim", "Trim (deg)");
            _gridResults.Columns.Add("Drag", "Drag (" + units.Label("weight") + ")");
            _gridResults.Columns.Add("DragMargin", "Drag with margin (" + units.Label("weight") + ")");
            _gridResults.Columns.Add("PE", "PE (kW)");
            _gridResults.Columns.Add("PP", "PPtotal (kW)");
            _lstMessages = new ListBox { Name = "_lstMessages", Dock = DockStyle.Bottom, Height = 90, HorizontalScrollbar = true };
            Controls.Add(_gridResults);
            Controls.Add(_lstMessages);
            ClientSize = new Size(700, 400);
            StartPosition = FormStartPosition.CenterParent;
            Name = "PlaningAnalysisReportForm";
            Text = "MisaDex Planing Analysis Report";
        }
    }
}

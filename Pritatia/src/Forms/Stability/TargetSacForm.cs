using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Pritatia.Geometry;
using Pritatia.HullAssistant.Wizard.Commands;

namespace Pritatia.Forms
{
    /// <summary>
    /// Edits the target sectional areas of the design condition: one row per station (location
    /// and target area, display units). The stations of the section list are listed first;
    /// rows can be added for other locations. An empty target leaves the station out.
    /// </summary>
    public class TargetSacForm : Form
    {
        private readonly SectionList sectionList;
        private IDictionary<double, double> targetSac = new Dictionary<double, double>();

        private DataGridView _grid;
        private Button _btnOK;
        private Button _btnCancel;
        private Label _lblError;

        public TargetSacForm(SectionList sectionList)
        {
            this.sectionList = sectionList;
            InitializeComponent();
        }

        /// <summary>Target area by station location.</summary>
        public IDictionary<double, double> TargetSac
        {
            get { return new Dictionary<double, double>(targetSac); }
            set { targetSac = value == null ? new Dictionary<double, double>() : new Dictionary<double, double>(value); }
        }

        private void TargetSacForm_Load(object sender, EventArgs e)
        {
            CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
            SortedDictionary<double, string> rows = new SortedDictionary<double, string>();
            if (sectionList != null)
            {
                foreach (Section station in sectionList.GetSectionsOfType(SectionType.Station))
                    rows[station.Coordinate] = string.Empty;
            }
            foreach (KeyValuePair<double, double> pair in targetSac)
                rows[pair.Key] = pair.Value.ToString("G6", culture);
            _grid.Rows.Clear();
            foreach (KeyValuePair<double, string> row in rows)
                _grid.Rows.Add(row.Key.ToString("G6", culture), row.Value);
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            CultureInfo culture = FenleLio.Framework.Globalization.CurrentCulture;
            Dictionary<double, double> result = new Dictionary<double, double>();
            foreach (DataGridViewRow row in _grid.Rows)
            {
                if (row.IsNewRow)
                    continue;
                string location = Convert.ToString(row.Cells[0].Value, culture);
                string area = Convert.ToString(row.Cells[1].Value, culture);
                if (string.IsNullOrEmpty(area))
                    continue;
                double x, a;
                if (!double.TryParse(location, NumberStyles.Float, culture, out x) || !double.TryParse(area, NumberStyles.Float, culture, out a))
                {
                    _lblError.Text = "Row " + (row.Index + 1) + ": enter numbers for the location and the area.";
                    DialogResult = DialogResult.None;
                    return;
                }
                result[x] = a;
            }
            targetSac = result;
        }

        private void InitializeComponent()
        {
            _grid = new DataGridView();
            _btnOK = new Button();
            _btnCancel = new Button();
            _lblError = new Label();

            _grid.Location = new Point(12, 12);
            _grid.Size = new Size(300, 260);
            _grid.Name = "_grid";
            _grid.AllowUserToAddRows = true;
            _grid.RowHeadersVisible = false;
            _grid.Columns.Add("Location", "Station location");
            _grid.Columns.Add("Area", "Target area");
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _lblError.Location = new Point(12, 278);
            _lblError.Size = new Size(300, 16);
            _lblError.ForeColor = Color.Red;
            _lblError.Name = "_lblError";
            _btnOK.Location = new Point(156, 300);
            _btnOK.Size = new Size(75, 23);
            _btnOK.Name = "_btnOK";
            _btnOK.Text = "OK";
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.Click += new EventHandler(_btnOK_Click);
            _btnCancel.Location = new Point(237, 300);
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Text = "Cancel";
            _btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(324, 335);
            Controls.Add(_grid);
            Controls.Add(_lblError);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "TargetSacForm";
            Text = "Target Sectional Areas";
            Load += new EventHandler(TargetSacForm_Load);
        }
    }
}

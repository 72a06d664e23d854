using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Pritatia.Geometry;
using Pritatia.HullAssistant.Wizard.Commands;
using Pritatia.PlugIn;
using RMA.OpenNURBS;

namespace Pritatia
{
    /// <summary>
    /// Edits the section list: the locations of the stations, buttocks and waterlines as lists
    /// of values ("0,1,...,10" or "0:1:10"), how the section curves are put on layers, and
    /// whether empty layers are deleted. Diagonals, cants and inclines of the given list are
    /// kept. The extents of the objects to section are shown as a guide.
    /// </summary>
    public class SectionForm : Form
    {
        private static readonly SectionType[] EditedTypes = { SectionType.Station, SectionType.Buttock, SectionType.WaterLine };

        private readonly PritatiaPlugInData plugInData;
        private readonly double tolerance;
        private readonly double angleTolerance;
        private readonly OnBoundingBox boundingBox;
        private readonly IOnUnitSystem unitSystem;
        private SectionList sectionList;

        private readonly Dictionary<SectionType, TextBox> locationBoxes = new Dictionary<SectionType, TextBox>();
        private ComboBox _cmbLayersBy;
        private CheckBox _chkDeleteEmptyLayers;
        private Label _lblExtents;
        private Button _btnOK;
        private Button _btnCancel;
        private ErrorProvider errorProvider;

        public SectionForm(PritatiaPlugInData plugInData, double tolerance, double angleTolerance, SectionList sectionList, OnBoundingBox boundingBox, IOnUnitSystem unitSystem)
        {
            this.plugInData = plugInData;
            this.tolerance = tolerance;
            this.angleTolerance = angleTolerance;
            // A null list becomes an empty one, so Load and OK need no null checks.
            this.sectionList = sectionList ?? new SectionList();
            this.boundingBox = boundingBox;
            this.unitSystem = unitSystem;
            InitializeComponent();
        }

        /// <summary>The edited section list (after OK).</summary>
        public SectionList SectionList
        {
            get { return sectionList; }
        }

        /// <summary>
        /// This choice is not stored in the section list, so callers read it from the form.
        /// </summary>
        public bool DeleteEmptyLayer()
        {
            return _chkDeleteEmptyLayers.Checked;
        }

        public LayersBy LayerBy()
        {
            // Index 1 is "Existing layers" by the order of the combo items. Any other index,
            // including -1 for no selection, gives Newbuild.
            return _cmbLayersBy.SelectedIndex == 1 ? LayersBy.Existing : LayersBy.Newbuild;
        }

        /// <summary>Removes preview curves; the form draws none, so nothing is left to remove.</summary>
        public void ClearPreview()
        {
        }

        private void SectionForm_Load(object sender, EventArgs e)
        {
            foreach (SectionType type in EditedTypes)
            {
                List<string> values = new List<string>();
                foreach (Section section in sectionList.GetSectionsOfType(type))
                    values.Add(section.Coordinate.ToString("G6", FenleLio.Framework.Globalization.CurrentCulture));
                // When the culture writes decimals with a comma, values are joined with "; ", e.g.
                // "0; 1,5; 3", so the list separator never clashes with the decimal comma.
                locationBoxes[type].Text = string.Join(FenleLio.Framework.Globalization.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," ? "; " : ", ", values.ToArray());
            }
            _cmbLayersBy.SelectedIndex = sectionList.LayersBy == LayersBy.Existing ? 1 : 0;
            // Without a valid box the extents label stays empty.
            if (boundingBox != null && boundingBox.IsValid())
            {
                string units = unitSystem == null ? string.Empty : " " + unitSystem.m_unit_system;
                _lblExtents.Text = string.Format(CultureInfo.CurrentCulture, "Extents: x {0:G4} to {1:G4}, y {2:G4} to {3:G4}, z {4:G4} to {5:G4}{6}",
                    boundingBox.Min().x, boundingBox.Max().x, boundingBox.Min().y, boundingBox.Max().y, boundingBox.Min().z, boundingBox.Max().z, units);
            }
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            errorProvider.Clear();
            Dictionary<SectionType, IList<double>> locations = new Dictionary<SectionType, IList<double>>();
            foreach (SectionType type in EditedTypes)
            {
                IList<double> values = null;
                if (!ValueListParser.TryParse(locationBoxes[type].Text, ref values))
                {
                    errorProvider.SetError(locationBoxes[type], "Expecting a list of values, such as 0, 1, ..., 10.");
                    DialogResult = DialogResult.None;
                    // Stops at the first box that fails, in EditedTypes order, so only that box is
                    // flagged. The form stays open and sectionList is unchanged.
                    return;
                }
                locations[type] = values;
            }
            SectionList edited = new SectionList();
            foreach (Section section in sectionList.Sections())
            {
                // Sections of other types are copied as they are. Sections of the edited types are
                // rebuilt from the boxes, so deleting a value from a box drops that section.
                if (Array.IndexOf(EditedTypes, section.SectionType) < 0)
                    edited.Add(section, tolerance, angleTolerance);
            }
            foreach (KeyValuePair<SectionType, IList<double>> pair in locations)
            {
                foreach (double location in pair.Value)
                    edited.Add(new Section(pair.Key, location), tolerance, angleTolerance);
            }
            // The object ids are carried over, so the new list sections the same objects.
            foreach (Guid id in sectionList.ObjectIds())
                edited.GetObjectIds().Add(id);
            edited.SetLayersBy(LayerBy());
            // sectionList is replaced only when every box parses. Cancel keeps the list that was
            // passed in.
            sectionList = edited;
        }

        private void InitializeComponent()
        {
            errorProvider = new ErrorProvider();
            errorProvider.ContainerControl = this;
            int y = 12;
            foreach (SectionType type in EditedTypes)
            {
                Controls.Add(new Label { Text = type + "s:", Location = new Point(12, y + 3), AutoSize = true });
                TextBox box = new TextBox { Name = "_txt" + type, Location = new Point(100, y), Size = new Size(300, 20) };
                Controls.Add(box);
                locationBoxes[type] = box;
                y += 28;
            }
            _lblExtents = new Label { Name = "_lblExtents", Location = new Point(12, y), Size = new Size(400, 16) };
            Controls.Add(_lblExtents);
            y += 24;
            Controls.Add(new Label { Text = "Layers:", Location = new Point(12, y + 3), AutoSize = true });
            _cmbLayersBy = new ComboBox { Name = "_cmbLayersBy", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, y), Size = new Size(200, 21) };
            _cmbLayersBy.Items.AddRange(new object[] { "New layer per section type", "Existing layers" });
            Controls.Add(_cmbLayersBy);
            y += 28;
            _chkDeleteEmptyLayers = new CheckBox { Name = "_chkDeleteEmptyLayers", Text = "Delete empty layers", Location = new Point(100, y), AutoSize = true };
            Controls.Add(_chkDeleteEmptyLayers);
            y += 32;
            _btnOK = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(244, y), Size = new Size(75, 23) };
            _btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(325, y), Size = new Size(75, 23) };
            _btnOK.Click += new EventHandler(_btnOK_Click);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(420, y + 35);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SectionForm";
            Text = "Sections";
            Load += new EventHandler(SectionForm_Load);
        }
    }
}

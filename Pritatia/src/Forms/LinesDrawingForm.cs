using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Pritatia.PlugIn;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>
    /// Options of a lines drawing: which curves to draw (the plug-in's sections or picked
    /// curves), the paper, margins and scale, the title block text, what to add (border, title
    /// block, axes, principal characteristics, section labels) and the line colours. "Select
    /// Curves" closes the dialog with Retry so the command can pick curves and show it again.
    /// </summary>
    public class LinesDrawingForm : Form
    {
        private readonly PritatiaPlugInData plugInData;
        private List<MRhinoObject> curvesToDraw = new List<MRhinoObject>();
        private bool priCharCreated;
        private bool scaleEdited;

        private RadioButton _radOrcaSections;
        private RadioButton _radSelectedCurves;
        private Button _btnSelectCurves;
        private Label _lblCurveCount;
        private ComboBox _cmbUnits;
        private CheckBox _chkBorder;
        private CheckBox _chkTitleBlock;
        private CheckBox _chkAxes;
        private CheckBox _chkHydros;
        private CheckBox _chkSectionLabels;
        private CheckBox _chkCustomColor;
        private Button _btnOK;
        private Button _btnCancel;
        private ErrorProvider errorProvider;
        private readonly Dictionary<string, TextBox> numbers = new Dictionary<string, TextBox>();
        private readonly Dictionary<string, TextBox> texts = new Dictionary<string, TextBox>();
        private readonly Dictionary<string, Button> colors = new Dictionary<string, Button>();

        public LinesDrawingForm(bool priCharCreated, PritatiaPlugInData plugInData)
        {
            this.plugInData = plugInData;
            InitializeComponent();
            // Set after InitializeComponent because the setter touches _chkHydros.
            PriCharCreated = priCharCreated;
        }

        #region Options

        /// <summary>True when a design condition gives the principal characteristics.</summary>
        public bool PriCharCreated
        {
            get { return priCharCreated; }
            set
            {
                priCharCreated = value;
                _chkHydros.Enabled = value;
                // Clearing the tick means a later re-enable does not bring back a stale choice.
                // HydrosChecked also requires priCharCreated.
                if (!value)
                    _chkHydros.Checked = false;
            }
        }

        /// <summary>The curves the drawing is made of.</summary>
        public List<MRhinoObject> CurvesToDraw
        {
            get
            {
                // The sections are looked up again from the document on every read, and picked
                // curves are ignored while this option is on.
                if (OrcaSectionsChecked)
                    return SectionObjects();
                return curvesToDraw;
            }
        }

        public void SetCurvesToDraw(List<MRhinoObject> curves)
        {
            curvesToDraw = curves ?? new List<MRhinoObject>();
            // Also called when this option is already checked and no CheckedChanged fires, so the
            // count is refreshed explicitly.
            _radSelectedCurves.Checked = true;
            UpdateCurveCount();
        }

        public bool OrcaSectionsChecked
        {
            get { return _radOrcaSections.Checked; }
        }

        /// <summary>Bounding box of the curves to draw, model units.</summary>
        public OnBoundingBox BoundingBox
        {
            get
            {
                // Curves without a valid box are skipped, and the first valid box is copied
                // instead of being unioned into the empty one. With no valid curve the empty box
                // from the constructor comes back, so callers test IsValid.
                OnBoundingBox box = new OnBoundingBox();
                foreach (MRhinoObject curve in CurvesToDraw)
                {
                    if (curve == null)
                        continue;
                    OnBoundingBox curveBox = curve.BoundingBox();
                    if (!curveBox.IsValid())
                        continue;
                    if (!box.IsValid())
                        box = new OnBoundingBox(curveBox);
                    else
                        box.Union(curveBox);
                }
                return box;
            }
        }

        /// <summary>Unit system of the paper size, margins and text heights.</summary>
        public IOn.unit_system UnitSystem
        {
            // Index 1 is millimetres and anything else is inches. This matches the item order set
            // in InitializeComponent.
            get { return _cmbUnits.SelectedIndex == 1 ? IOn.unit_system.millimeters : IOn.unit_system.inches; }
        }

        public double PaperWidth { get { return Number("PaperWidth"); } }

        public double PaperHeight { get { return Number("PaperHeight"); } }

        public double LeftMargin { get { return Number("LeftMargin"); } }

        public double RightMargin { get { return Number("RightMargin"); } }

        public double TopMargin { get { return Number("TopMargin"); } }

        public double BottomMargin { get { return Number("BottomMargin"); } }

        /// <summary>Model length drawn per unit of paper length.</summary>
        public double LayoutScale { get { return Number("LayoutScale"); } }

        public double TextHeight { get { return Number("TextHeight"); } }

        public double TextLblHeight { get { return Number("TextLblHeight"); } }

        /// <summary>Decimals of the labels.</summary>
        public int LeaderPrecision { get { return (int)Math.Max(0, Math.Min(15, Math.Round(Number("LeaderPrecision")))); } }

        /// <summary>Model location of the midship section.</summary>
        public double MidshipLocation { get { return Number("MidshipLocation"); } }

        /// <summary>Model location of station 0.</summary>
        public double Station0Location { get { return Number("Station0Location"); } }

        public double StationSpacing
        {
            get
            {
                double spacing = Number("StationSpacing");
                // Number yields 0 for an unparsable box as well, so both a zero and a bad entry
                // read as a spacing of 1.
                return spacing == 0.0 ? 1.0 : spacing;
            }
        }

        public string ScaleUnits { get { return UnitSystem == IOn.unit_system.millimeters ? "mm" : "in"; } }

        public string ProjectTitle { get { return texts["ProjectTitle"].Text; } }

        public string CompanyTitle { get { return texts["CompanyTitle"].Text; } }

        public string Author { get { return texts["Author"].Text; } }

        public string Date { get { return texts["Date"].Text; } }

        public string DrawingNumber { get { return texts["DrawingNumber"].Text; } }

        public string SheetNumber { get { return texts["SheetNumber"].Text; } }

        public string SheetNumberTotal { get { return texts["SheetNumberTotal"].Text; } }

        public string TextLeft { get { return texts["TextLeft"].Text; } }

        public string TextRight { get { return texts["TextRight"].Text; } }

        public bool BorderChecked { get { return _chkBorder.Checked; } }

        public bool TitleBlockChecked { get { return _chkTitleBlock.Checked; } }

        public bool AxesChecked { get { return _chkAxes.Checked; } }

        public bool HydrosChecked { get { return _chkHydros.Checked && priCharCreated; } }

        public bool SectionLabelsChecked { get { return _chkSectionLabels.Checked; } }

        /// <summary>True to draw each curve in its own display colour.</summary>
        public bool CustomColorChecked { get { return _chkCustomColor.Checked; } }

        public Color StationColor { get { return colors["Stations"].BackColor; } }

        public Color ButtockColor { get { return colors["Buttocks"].BackColor; } }

        public Color WaterLineColor { get { return colors["Waterlines"].BackColor; } }

        public Color DiagonalColor { get { return colors["Diagonals"].BackColor; } }

        public Color InclineColor { get { return colors["Inclines"].BackColor; } }

        public Color CantColor { get { return colors["Cants"].BackColor; } }

        public Color ChineCurveColor { get { return colors["Chines"].BackColor; } }

        public Color PerimeterCurveColor { get { return colors["Perimeter"].BackColor; } }

        public Color BackgroundCurveColor { get { return colors["Background"].BackColor; } }

        #endregion

        private List<MRhinoObject> SectionObjects()
        {
            List<MRhinoObject> sections = new List<MRhinoObject>();
            if (plugInData != null)
            {
                foreach (MRhinoObject section in plugInData.GetObjectWithUserString("section"))
                {
                    if (section != null && section.Geometry() != null && section.Geometry().ObjectType() == IOn.object_type.curve_object)
                        sections.Add(section);
                }
            }
            return sections;
        }

        private double Number(string key)
        {
            double value;
            // Unparsable text reads as 0. The OK click refuses to close while any box fails to
            // parse.
            return double.TryParse(numbers[key].Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : 0.0;
        }

        private void UpdateCurveCount()
        {
            _lblCurveCount.Text = string.Format(CultureInfo.CurrentCulture, "{0} curve(s)", CurvesToDraw.Count);
        }

        /// <summary>A scale that puts the hull's length on about half the paper width.</summary>
        private void FitScale()
        {
            // A scale the user has typed is left alone.
            if (scaleEdited)
                return;
            OnBoundingBox box = BoundingBox;
            if (!box.IsValid() || PaperWidth <= 0.0)
                return;
            // The largest extent over x, y and z is taken as the hull length.
            double length = Math.Max(box.Max().x - box.Min().x, Math.Max(box.Max().y - box.Min().y, box.Max().z - box.Min().z));
            double scale = length / (0.55 * PaperWidth);
            if (scale <= 0.0)
                return;
            // Rounds up to two significant digits. For example, length 50 on a 17-wide paper gives
            // 50 / 9.35 ≈ 5.348; the magnitude is 10^(0 − 1) = 0.1, so ceil(53.48) × 0.1 = 5.4.
            // Rounding up keeps the drawing within the 0.55 share.
            double magnitude = Math.Pow(10.0, Math.Floor(Math.Log10(scale)) - 1);
            numbers["LayoutScale"].Text = (Math.Ceiling(scale / magnitude) * magnitude).ToString("G4", CultureInfo.CurrentCulture);
            // Writing the box fires TextChanged, which sets scaleEdited. Resetting it keeps the
            // fitted value from counting as a user edit.
            scaleEdited = false;
        }

        private void LinesDrawingForm_Load(object sender, EventArgs e)
        {
            UpdateCurveCount();
            FitScale();
        }

        private void _btnSelectCurves_Click(object sender, EventArgs e)
        {
            // The caller picks curves, calls SetCurvesToDraw and shows the form again.
            DialogResult = DialogResult.Retry;
            Hide();
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            // Old marks are cleared first. Each failed check sets DialogResult to None, which
            // overrides the OK button's result and keeps the dialog open.
            errorProvider.Clear();
            foreach (KeyValuePair<string, TextBox> pair in numbers)
            {
                double value;
                if (!double.TryParse(pair.Value.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                {
                    errorProvider.SetError(pair.Value, "Enter a number.");
                    DialogResult = DialogResult.None;
                    return;
                }
            }
            // Margins are not range-checked here. The error is shown on the scale box whichever of
            // the four values is at fault.
            if (LayoutScale <= 0.0 || PaperWidth <= 0.0 || PaperHeight <= 0.0 || TextHeight <= 0.0)
            {
                errorProvider.SetError(numbers["LayoutScale"], "Paper size, scale and text height must be positive.");
                DialogResult = DialogResult.None;
                return;
            }
            if (!OrcaSectionsChecked && curvesToDraw.Count == 0)
            {
                errorProvider.SetError(_btnSelectCurves, "Select the curves to draw.");
                DialogResult = DialogResult.None;
            }
        }

        private void Color_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            using (ColorDialog dialog = new ColorDialog())
            {
                // The button's BackColor is the stored colour the colour properties read, so
                // cancelling the dialog leaves it unchanged.
                dialog.Color = button.BackColor;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    button.BackColor = dialog.Color;
            }
        }

        private void InitializeComponent()
        {
            errorProvider = new ErrorProvider();
            errorProvider.ContainerControl = this;
            SuspendLayout();

            GroupBox curves = new GroupBox { Text = "Curves", Location = new Point(12, 8), Size = new Size(300, 80) };
            _radOrcaSections = new RadioButton { Name = "_radOrcaSections", Text = "MisaDex sections", Location = new Point(10, 20), AutoSize = true, Checked = true };
            _radSelectedCurves = new RadioButton { Name = "_radSelectedCurves", Text = "Selected curves", Location = new Point(10, 46), AutoSize = true };
            _btnSelectCurves = new Button { Name = "_btnSelectCurves", Text = "Select Curves...", Location = new Point(140, 42), Size = new Size(100, 23) };
            _lblCurveCount = new Label { Name = "_lblCurveCount", Location = new Point(140, 22), AutoSize = true };
            _btnSelectCurves.Click += new EventHandler(_btnSelectCurves_Click);
            _radOrcaSections.CheckedChanged += delegate { UpdateCurveCount(); };
            curves.Controls.AddRange(new Control[] { _radOrcaSections, _radSelectedCurves, _btnSelectCurves, _lblCurveCount });
            Controls.Add(curves);

            GroupBox page = new GroupBox { Text = "Page", Location = new Point(12, 94), Size = new Size(300, 330) };
            Label unitsLabel = new Label { Text = "Paper units:", Location = new Point(10, 22), AutoSize = true };
            _cmbUnits = new ComboBox { Name = "_cmbUnits", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 19), Size = new Size(130, 21) };
            _cmbUnits.Items.AddRange(new object[] { "Inches", "Millimeters" });
            _cmbUnits.SelectedIndex = 0;
            page.Controls.Add(unitsLabel);
            page.Controls.Add(_cmbUnits);
            int y = 48;
            AddNumber(page, "PaperWidth", "Paper width:", "17", ref y);
            AddNumber(page, "PaperHeight", "Paper height:", "11", ref y);
            AddNumber(page, "LeftMargin", "Left margin:", "0.5", ref y);
            AddNumber(page, "RightMargin", "Right margin:", "0.5", ref y);
            AddNumber(page, "TopMargin", "Top margin:", "0.5", ref y);
            AddNumber(page, "BottomMargin", "Bottom margin:", "0.5", ref y);
            AddNumber(page, "LayoutScale", "Model length per paper unit:", "1", ref y);
            AddNumber(page, "TextHeight", "Text height:", "0.125", ref y);
            AddNumber(page, "TextLblHeight", "Label text height:", "0.1", ref y);
            AddNumber(page, "LeaderPrecision", "Label decimals:", "2", ref y);
            numbers["LayoutScale"].TextChanged += delegate { scaleEdited = true; };
            Controls.Add(page);

            GroupBox stations = new GroupBox { Text = "Stations (model units)", Location = new Point(12, 430), Size = new Size(300, 104) };
            y = 20;
            AddNumber(stations, "MidshipLocation", "Midship location:", "0", ref y);
            AddNumber(stations, "Station0Location", "Station 0 location:", "0", ref y);
            AddNumber(stations, "StationSpacing", "Station spacing:", "1", ref y);
            Controls.Add(stations);

            GroupBox title = new GroupBox { Text = "Title Block", Location = new Point(324, 8), Size = new Size(300, 262) };
            y = 20;
            AddText(title, "ProjectTitle", "Project:", string.Empty, ref y);
            AddText(title, "CompanyTitle", "Company:", string.Empty, ref y);
            AddText(title, "Author", "Drawn by:", Environment.UserName, ref y);
            AddText(title, "Date", "Date:", DateTime.Now.ToString("d", CultureInfo.CurrentCulture), ref y);
            AddText(title, "DrawingNumber", "Drawing number:", "1", ref y);
            AddText(title, "SheetNumber", "Sheet:", "1", ref y);
            AddText(title, "SheetNumberTotal", "Of sheets:", "1", ref y);
            AddText(title, "TextLeft", "Left note:", string.Empty, ref y);
            AddText(title, "TextRight", "Right note:", string.Empty, ref y);
            Controls.Add(title);

            GroupBox include = new GroupBox { Text = "Include", Location = new Point(324, 276), Size = new Size(300, 96) };
            _chkBorder = new CheckBox { Name = "_chkBorder", Text = "Border", Location = new Point(10, 20), AutoSize = true, Checked = true };
            _chkTitleBlock = new CheckBox { Name = "_chkTitleBlock", Text = "Title block", Location = new Point(150, 20), AutoSize = true, Checked = true };
            _chkAxes = new CheckBox { Name = "_chkAxes", Text = "Axes", Location = new Point(10, 44), AutoSize = true };
            _chkHydros = new CheckBox { Name = "_chkHydros", Text = "Principal characteristics", Location = new Point(150, 44), AutoSize = true };
            _chkSectionLabels = new CheckBox { Name = "_chkSectionLabels", Text = "Section labels", Location = new Point(10, 68), AutoSize = true, Checked = true };
            _chkCustomColor = new CheckBox { Name = "_chkCustomColor", Text = "Curves' own colours", Location = new Point(150, 68), AutoSize = true };
            include.Controls.AddRange(new Control[] { _chkBorder, _chkTitleBlock, _chkAxes, _chkHydros, _chkSectionLabels, _chkCustomColor });
            Controls.Add(include);

            GroupBox colorBox = new GroupBox { Text = "Colours", Location = new Point(324, 378), Size = new Size(300, 156) };
            int index = 0;
            AddColor(colorBox, "Stations", Color.Red, ref index);
            AddColor(colorBox, "Buttocks", Color.Blue, ref index);
            AddColor(colorBox, "Waterlines", Color.Green, ref index);
            AddColor(colorBox, "Diagonals", Color.Magenta, ref index);
            AddColor(colorBox, "Inclines", Color.DarkCyan, ref index);
            AddColor(colorBox, "Cants", Color.Olive, ref index);
            AddColor(colorBox, "Chines", Color.DarkOrange, ref index);
            AddColor(colorBox, "Perimeter", Color.Black, ref index);
            AddColor(colorBox, "Background", Color.Gray, ref index);
            Controls.Add(colorBox);

            _btnOK = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(468, 544), Size = new Size(75, 23) };
            _btnCancel = new Button { Name = "_btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(549, 544), Size = new Size(75, 23) };
            _btnOK.Click += new EventHandler(_btnOK_Click);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);

            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(636, 578);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "LinesDrawingForm";
            Text = "Lines Drawing";
            Load += new EventHandler(LinesDrawingForm_Load);
            ResumeLayout(false);
        }

        private void AddNumber(Control parent, string key, string label, string value, ref int y)
        {
            parent.Controls.Add(new Label { Text = label, Location = new Point(10, y + 3), AutoSize = true });
            TextBox box = new TextBox { Name = "_txt" + key, Text = value, Location = new Point(190, y), Size = new Size(90, 20) };
            parent.Controls.Add(box);
            // Properties look their box up by this key, so the key passed here must match the one
            // they use.
            numbers[key] = box;
            y += 26;
        }

        private void AddText(Control parent, string key, string label, string value, ref int y)
        {
            parent.Controls.Add(new Label { Text = label, Location = new Point(10, y + 3), AutoSize = true });
            TextBox box = new TextBox { Name = "_txt" + key, Text = value, Location = new Point(110, y), Size = new Size(170, 20) };
            parent.Controls.Add(box);
            texts[key] = box;
            y += 26;
        }

        private void AddColor(Control parent, string key, Color color, ref int index)
        {
            // Three buttons per row. For example, index 4 is column 1, row 1, at x = 105 and y =
            // 64.
            int x = 10 + (index % 3) * 95;
            int y = 20 + (index / 3) * 44;
            parent.Controls.Add(new Label { Text = key, Location = new Point(x, y), AutoSize = true });
            Button button = new Button { Name = "_btnColor" + key, BackColor = color, Location = new Point(x, y + 16), Size = new Size(80, 20) };
            button.Click += new EventHandler(Color_Click);
            parent.Controls.Add(button);
            colors[key] = button;
            index++;
        }
    }
}

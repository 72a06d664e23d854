using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FenleLio.Framework;
using RMA.OpenNURBS;

namespace Pritatia.Forms
{
    /// <summary>
    /// A flat plate from two opposite corners, with its name, surface degrees and control point
    /// counts. OK builds <see cref="Plate"/>.
    /// </summary>
    public class CreatePlateForm : Form
    {
        private TextBox _txtName;
        private readonly TextBox[] _corner1 = new TextBox[3];
        private readonly TextBox[] _corner2 = new TextBox[3];
        private NumericUpDown _numUDegree, _numVDegree, _numRows, _numColumns;
        private Button _btnOK, _btnCancel;

        public CreatePlateForm()
        {
            InitializeComponent();
        }

        public string PlateName { get { return _txtName.Text; } }

        /// <summary>The plate surface built on OK.</summary>
        public OnNurbsSurface Plate { get; private set; }

        private void InitializeComponent()
        {
            SuspendLayout();
            _txtName = new TextBox { Text = "New Plate", Location = new Point(110, 12), Size = new Size(150, 20) };
            Controls.Add(new Label { Text = "Name", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(_txtName);
            string[] axes = { "X", "Y", "Z" };
            for (int i = 0; i < 3; i++)
            {
                _corner1[i] = new TextBox { Text = "0", Location = new Point(110 + 52 * i, 40), Size = new Size(48, 20) };
                _corner2[i] = new TextBox { Text = i == 2 ? "0" : "1", Location = new Point(110 + 52 * i, 66), Size = new Size(48, 20) };
                Controls.Add(_corner1[i]);
                Controls.Add(_corner2[i]);
            }
            Controls.Add(new Label { Text = "First corner", Location = new Point(12, 43), AutoSize = true });
            Controls.Add(new Label { Text = "Second corner", Location = new Point(12, 69), AutoSize = true });
            _numUDegree = Number("U degree", 3, 1, 11, 95);
            _numVDegree = Number("V degree", 3, 1, 11, 121);
            _numRows = Number("Rows", 4, 2, 100, 147);
            _numColumns = Number("Columns", 4, 2, 100, 173);
            _btnOK = new Button { Text = "OK", Location = new Point(104, 205) };
            _btnCancel = new Button { Text = "Cancel", Location = new Point(185, 205), DialogResult = DialogResult.Cancel };
            _btnOK.Click += OnOK;
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(275, 240);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Text = "MisaDex Create Plate";
            ResumeLayout(false);
        }

        private NumericUpDown Number(string label, int value, int min, int max, int y)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), AutoSize = true });
            NumericUpDown number = new NumericUpDown { Minimum = min, Maximum = max, Value = value, Location = new Point(110, y), Size = new Size(60, 20) };
            Controls.Add(number);
            return number;
        }

        private void OnOK(object sender, EventArgs e)
        {
            try
            {
                double[] a = new double[3], b = new double[3];
                for (int i = 0; i < 3; i++)
                {
                    a[i] = double.Parse(_corner1[i].Text, NumberStyles.Float, Globalization.CurrentCulture);
                    b[i] = double.Parse(_corner2[i].Text, NumberStyles.Float, Globalization.CurrentCulture);
                }
                Plate = Build(new On3dPoint(a[0], a[1], a[2]), new On3dPoint(b[0], b[1], b[2]),
                    (int)_numUDegree.Value, (int)_numVDegree.Value, (int)_numRows.Value, (int)_numColumns.Value);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show("The plate could not be built.\n" + ex.Message, "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The rectangle with the two points as opposite corners: horizontal when they are at the
        /// same height, otherwise upright through both.
        /// </summary>
        public static OnNurbsSurface Build(On3dPoint p1, On3dPoint p2, int uDegree, int vDegree, int rows, int columns)
        {
            if (p1.DistanceTo(p2) <= 0)
                throw new ArgumentException("The corners must differ.");
            On3dPoint c10, c01;
            if (Math.Abs(p1.z - p2.z) < 1e-12)
            {
                c10 = new On3dPoint(p2.x, p1.y, p1.z);
                c01 = new On3dPoint(p1.x, p2.y, p1.z);
            }
            else
            {
                c10 = new On3dPoint(p2.x, p2.y, p1.z);
                c01 = new On3dPoint(p1.x, p1.y, p2.z);
            }
            columns = Math.Max(columns, 2);
            rows = Math.Max(rows, 2);
            OnNurbsSurface plate = new OnNurbsSurface(3, false, Math.Min(uDegree + 1, columns), Math.Min(vDegree + 1, rows), columns, rows);
            for (int i = 0; i < columns; i++)
            {
                double u = (double)i / (columns - 1);
                for (int j = 0; j < rows; j++)
                {
                    double v = (double)j / (rows - 1);
                    double x = (1 - u) * (1 - v) * p1.x + u * (1 - v) * c10.x + (1 - u) * v * c01.x + u * v * p2.x;
                    double y = (1 - u) * (1 - v) * p1.y + u * (1 - v) * c10.y + (1 - u) * v * c01.y + u * v * p2.y;
                    double z = (1 - u) * (1 - v) * p1.z + u * (1 - v) * c10.z + (1 - u) * v * c01.z + u * v * p2.z;
                    plate.SetCV(i, j, new On3dPoint(x, y, z));
                }
            }
            return plate;
        }
    }
}

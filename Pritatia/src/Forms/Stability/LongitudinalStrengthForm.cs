using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FenleLio.Geometry;
using Norsavan.ProductModel;
using Pritatia.Geometry;
using Pritatia.Stability;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Forms
{
    /// <summary>
    /// Still-water longitudinal strength of the selected hull objects: the weight distribution
    /// gives the displacement and its centre, the hull is floated at them (free trim), the
    /// buoyancy per unit length is the immersed section area times the fluid's weight density,
    /// and the load (buoyancy less weight) is summed from aft into shear force and bending
    /// moment; with a section modulus distribution, the bending stress. Model lengths are taken
    /// as metres; results are SI.
    /// </summary>
    public class LongitudinalStrengthForm : Form
    {
        private const int Stations = 101;

        private IList<IRhinoObject> selectedObjects = new List<IRhinoObject>();
        private OrcaWeightDistribution weightDistribution;
        private OrcaSectionModulusDistribution sectionModulus;

        private Button _btnWeight;
        private Button _btnModulus;
        private CheckBox _chkMirror;
        private Button _btnCompute;
        private Button _btnClose;
        private Label _lblSummary;
        private DataGridView _grid;

        public LongitudinalStrengthForm()
        {
            InitializeComponent();
        }

        /// <summary>The hull objects that give buoyancy.</summary>
        public IList<IRhinoObject> SelectedObjects
        {
            get { return selectedObjects; }
            set { selectedObjects = value ?? new List<IRhinoObject>(); }
        }

        private void _btnWeight_Click(object sender, EventArgs e)
        {
            using (WeightDistributionForm form = new WeightDistributionForm(weightDistribution))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    weightDistribution = form.WeightDistribution;
            }
            UpdateSummary(null);
        }

        private void _btnModulus_Click(object sender, EventArgs e)
        {
            using (SectionModulusForm form = new SectionModulusForm(sectionModulus))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    sectionModulus = form.SectionModulusDistribution;
            }
            UpdateSummary(null);
        }

        private void UpdateSummary(string message)
        {
            _lblSummary.Text = message ?? string.Format(CultureInfo.CurrentCulture, "{0} object(s); weight distribution: {1}; section modulus: {2}",
                selectedObjects.Count, weightDistribution == null ? "none" : weightDistribution.Name, sectionModulus == null ? "none" : sectionModulus.Name);
        }

        private void LongitudinalStrengthForm_Load(object sender, EventArgs e)
        {
            UpdateSummary(null);
        }

        /// <summary>
        /// Weight per unit length at x (N/m, x in m) from the distribution, which holds SI values;
        /// at the shared end of two segments, the mean of theirs (a step's mean, which the
        /// trapezoidal sums integrate exactly).
        /// </summary>
        private double WeightDensity(double x)
        {
            double total = 0.0;
            int count = 0;
            for (int i = 0; i < weightDistribution.SegmentCount; i++)
            {
                LinearDistribution segment = weightDistribution.GetSegment(i);
                double lower = segment.LowerBound;
                double upper = segment.UpperBound;
                if (x < lower || x > upper || upper <= lower)
                    continue;
                double t = (x - lower) / (upper - lower);
                double density = segment.StartDensity + t * (segment.EndDensity - segment.StartDensity);
                total += density;
                count++;
            }
            return count == 0 ? 0.0 : total / count;
        }

        private double Modulus(double x)
        {
            if (sectionModulus == null)
                return double.NaN;
            if (sectionModulus.IsModulusConstant)
                return sectionModulus.ConstantSectionModulus;
            IList<double[]> points = sectionModulus.GetPoints();
            for (int i = 1; i < points.Count; i++)
            {
                double x0 = Length(points[i - 1][0]);
                double x1 = Length(points[i][0]);
                if (x >= x0 && x <= x1 && x1 > x0)
                    return points[i - 1][1] + (x - x0) / (x1 - x0) * (points[i][1] - points[i - 1][1]);
            }
            return double.NaN;
        }

        private static double Length(double value)
        {
            return Units("length", value);
        }

        private static double Units(string dimension, double value)
        {
            try
            {
                return OrcaManager.GetInstance().GetCurrentUnits().FromDisplay(dimension, value);
            }
            catch (Exception)
            {
                return value;
            }
        }

        private void _btnCompute_Click(object sender, EventArgs e)
        {
            if (selectedObjects.Count == 0)
            {
                UpdateSummary("Select the hull objects first.");
                return;
            }
            if (weightDistribution == null || weightDistribution.SegmentCount == 0)
            {
                UpdateSummary("Define a weight distribution first.");
                return;
            }
            try
            {
                Compute();
            }
            catch (Exception ex)
            {
                UpdateSummary("Longitudinal strength failed: " + ex.Message);
            }
        }

        private void Compute()
        {
            List<IOnMesh> meshes = new List<IOnMesh>();
            foreach (IRhinoObject rhinoObject in selectedObjects)
            {
                Displacer displacer = new Displacer(rhinoObject.ModelObjectId());
                displacer.Mirror = _chkMirror.Checked;
                meshes.AddRange(displacer.GetMeshes());
            }
            IList<AnalysisMesh> analysisMeshes = null;
            if (!GeometryAnalysis.CreateAnalysisMeshes(meshes, ref analysisMeshes, true, true))
            {
                UpdateSummary("The selected objects give no mesh.");
                return;
            }

            double xMin = double.PositiveInfinity, xMax = double.NegativeInfinity;
            foreach (IOnMesh item in meshes)
            {
                foreach (On3dPoint v in ((OnMesh)item).m_V)
                {
                    xMin = Math.Min(xMin, v.x);
                    xMax = Math.Max(xMax, v.x);
                }
            }
            double dx = (xMax - xMin) / (Stations - 1);

            // Displacement and its centre from the weight distribution.
            double[] xs = new double[Stations];
            double[] w = new double[Stations];
            for (int i = 0; i < Stations; i++)
            {
                xs[i] = xMin + i * dx;
                w[i] = WeightDensity(xs[i]);
            }
            double weight = Integrate(w, dx);
            double moment = 0.0;
            for (int i = 0; i < Stations; i++)
                moment += ((i == 0 || i == Stations - 1) ? 0.5 : 1.0) * w[i] * xs[i] * dx;
            if (weight <= 0.0)
            {
                UpdateSummary("The weight distribution gives no weight over the hull's length.");
                return;
            }
            double lcg = moment / weight;
            double waterWeightDensity = OrcaManager.Singleton.FluidDensity * OrcaManager.Singleton.GravitationalConstant;

            HydrostaticsCalculator calculator = new HydrostaticsCalculator(analysisMeshes, null, false, null, new CalmWaterEnvironment(), new Axis2Placement());
            double sinkage = 0.0, trim = 0.0;
            // The distribution gives no height of G: the buoyancy is balanced about LCG along the
            // hull, where the shear and moment are summed.
            if (!calculator.Float(weight / waterWeightDensity, lcg, 0.0, true, ref sinkage, ref trim, double.NaN))
            {
                UpdateSummary("The hull could not be floated: " + calculator.LastError);
                return;
            }
            Axis2Placement placement = calculator.Placement;

            double[] b = new double[Stations];
            for (int i = 0; i < Stations; i++)
                {
                double girth;
                b[i] = waterWeightDensity * HydrostaticsCalculator.ImmersedSectionArea(meshes, xs[i], placement, out girth);
            }
            // The buoyancy is scaled so it balances the weight exactly; the section sampling
            // leaves a small difference from the floated volume.
            double buoyancy = Integrate(b, dx);
            double scale = buoyancy > 0.0 ? weight / buoyancy : 0.0;

            _grid.Rows.Clear();
            double shear = 0.0, bending = 0.0, maxMoment = 0.0, maxAt = xMin;
            double previousLoad = 0.0, previousShear = 0.0;
            for (int i = 0; i < Stations; i++)
            {
                double load = b[i] * scale - w[i];
                if (i > 0)
                {
                    shear += 0.5 * (previousLoad + load) * dx;
                    bending += 0.5 * (previousShear + shear) * dx;
                }
                previousLoad = load;
                previousShear = shear;
                if (Math.Abs(bending) > Math.Abs(maxMoment))
                {
                    maxMoment = bending;
                    maxAt = xs[i];
                }
                double modulus = Modulus(xs[i]);
                double stress = double.IsNaN(modulus) || modulus == 0.0 ? double.NaN : bending / modulus;
                _grid.Rows.Add(Format(xs[i]), Format(b[i] * scale), Format(w[i]), Format(shear), Format(bending), double.IsNaN(stress) ? "" : Format(stress));
            }
            UpdateSummary(string.Format(CultureInfo.CurrentCulture,
                "Weight {0:G5} N, LCG {1:G5} m; floated at sinkage {2:G4} m, trim {3:G4} deg. Largest bending moment {4:G5} N-m at x = {5:G4} m.",
                weight, lcg, sinkage, trim, maxMoment, maxAt));
        }

        private static string Format(double value)
        {
            return value.ToString("G6", CultureInfo.CurrentCulture);
        }

        private static double Integrate(double[] values, double dx)
        {
            double sum = 0.0;
            for (int i = 0; i < values.Length; i++)
                sum += ((i == 0 || i == values.Length - 1) ? 0.5 : 1.0) * values[i];
            return sum * dx;
        }

        private void InitializeComponent()
        {
            _btnWeight = new Button { Name = "_btnWeight", Text = "Weight Distribution...", Location = new Point(12, 12), Size = new Size(150, 23) };
            _btnModulus = new Button { Name = "_btnModulus", Text = "Section Modulus...", Location = new Point(168, 12), Size = new Size(150, 23) };
            _chkMirror = new CheckBox { Name = "_chkMirror", Text = "Mirror about centreplane", Location = new Point(330, 16), AutoSize = true };
            _lblSummary = new Label { Name = "_lblSummary", Location = new Point(12, 42), Size = new Size(640, 32) };
            _grid = new DataGridView { Name = "_grid", Location = new Point(12, 78), Size = new Size(640, 340), ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false };
            _grid.Columns.Add("x", "x (m)");
            _grid.Columns.Add("Buoyancy", "Buoyancy (N/m)");
            _grid.Columns.Add("Weight", "Weight (N/m)");
            _grid.Columns.Add("Shear", "Shear (N)");
            _grid.Columns.Add("Moment", "Bending (N-m)");
            _grid.Columns.Add("Stress", "Stress (Pa)");
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _btnCompute = new Button { Name = "_btnCompute", Text = "Compute", Location = new Point(496, 428), Size = new Size(75, 23) };
            _btnClose = new Button { Name = "_btnClose", Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(577, 428), Size = new Size(75, 23) };
            _btnWeight.Click += new EventHandler(_btnWeight_Click);
            _btnModulus.Click += new EventHandler(_btnModulus_Click);
            _btnCompute.Click += new EventHandler(_btnCompute_Click);
            Controls.AddRange(new Control[] { _btnWeight, _btnModulus, _chkMirror, _lblSummary, _grid, _btnCompute, _btnClose });
            CancelButton = _btnClose;
            ClientSize = new Size(664, 463);
            FormBorderStyle = FormBorderStyle.Sizable;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "LongitudinalStrengthForm";
            Text = "Longitudinal Strength";
            Load += new EventHandler(LongitudinalStrengthForm_Load);
        }
    }
}

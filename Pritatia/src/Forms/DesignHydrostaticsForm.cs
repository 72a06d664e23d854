/*
 * Provides a modal dialog for editing a design hydrostatics condition, in one of two modes: weight
 * and centre of gravity (displacement, LCG, TCG, VCG) or a float plane (sinkage, trim, heel). On
 * load it fills the controls from the stability study's first design simulation, converting stored
 * set points into display units and sign conventions. The CheckedChanged and Validating handlers
 * all funnel into one refresh routine and one validation routine. The shared `_updating` flag
 * suppresses re-entry while controls are changed in code. The caller reads the results through the
 * read-only properties after `ShowDialog`. A Retry result means either that objects or points of
 * interest must be picked, or that the input failed validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.HullAssistant.Wizard.Commands;

namespace Pritatia.Forms
{
    public class DesignHydrostaticsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Selected geometry ids, stored with each Guid as both key and value so the sorted key set
        /// acts as a duplicate-free collection.
        /// </summary>
        private readonly SortedList<Guid, Guid> _sortedList =
  new SortedList<Guid, Guid>();
        /// <summary>
        /// Result of the most recent validation pass; `_btnOk_Click` reads it to choose between OK
        /// and Retry.
        /// </summary>
        bool _Valid = true;
        /// <summary>
        /// Set by the Select Objects button and cleared on load, so a Retry result can be told
        /// apart from a failed validation.
        /// </summary>
        private bool _inAddObjects;
        private bool _inPointsOfInterest;

        private readonly Pritatia.WeightAndCost.IWeightCostStudy _weightCostStudy;
        private readonly Pritatia.Stability.IStabilityStudy _stabilityStudy;
        /// <summary>
        /// While true, the CheckedChanged handlers return at once, so check states can be set in
        /// code without prompts or recursive refreshes.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// Reference SAC values keyed by position; replaced from the design simulation on load and
        /// from `TargetSacForm` when that dialog returns OK.
        /// </summary>
        private IDictionary<Double, Double> _targetSac;
        /// <summary>
        /// Passed unchanged to `TargetSacForm` when the reference values button is pressed.
        /// </summary>
        private readonly SectionList _sectionList;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _btnAddObjects;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.Label _lblPlaneHeel;
        private System.Windows.Forms.Label _lblPlaneTrim;
        private System.Windows.Forms.Label _lblVCG;
        private System.Windows.Forms.Label _lblTCG;
        private System.Windows.Forms.Label _lblLCG;
        private System.Windows.Forms.Label _lblDisplacement;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton _radPlane;
        private System.Windows.Forms.RadioButton _radWeightCG;
        private System.Windows.Forms.TextBox _txtPlaneHeel;
        private System.Windows.Forms.TextBox _txtPlaneTrim;
        private System.Windows.Forms.TextBox _txtVCG;
        private System.Windows.Forms.TextBox _txtTCG;
        private System.Windows.Forms.TextBox _txtLCG;
        private System.Windows.Forms.TextBox _txtDisplacement;
        private System.Windows.Forms.CheckBox _chkMirror;
        private System.Windows.Forms.CheckBox _chkRealTime;
        private System.Windows.Forms.TextBox _txtDescription;
        private System.Windows.Forms.Label _lblPlaneHeight;
        private System.Windows.Forms.TextBox _txtPlaneHeight;
        private System.Windows.Forms.TextBox _txtInitialHeight;
        private System.Windows.Forms.Label _stcUnitsInitialHeight;
        private System.Windows.Forms.Label _stcUnitsHeight;
        private System.Windows.Forms.Label _stcUnitsTrim;
        private System.Windows.Forms.Label _stcUnitsHeel;
        private System.Windows.Forms.Label _stcUnitsDisplacement;
        private System.Windows.Forms.Label _stcUnitsLCG;
        private System.Windows.Forms.Label _stcUnitsTCG;
        private System.Windows.Forms.Label _stcUnitsVCG;
        private System.Windows.Forms.CheckBox _chkOverrideHeight;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Button _btnPOI;
        private System.Windows.Forms.CheckBox _chkLinkToWeightCost;
        private System.Windows.Forms.CheckBox _chkRealTimeSac;
        private System.Windows.Forms.Button _btnSacTarget;
        private System.Windows.Forms.Label _lbl_Crit;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public DesignHydrostaticsForm(
          Pritatia.WeightAndCost.IWeightCostStudy weightCostStudy,
          Pritatia.Stability.IStabilityStudy stabilityStudy,
          SectionList sectionList)
        {
            //
            // Required for Windows Form Designer support
            //
            _weightCostStudy = weightCostStudy;
            // Only the stability study is required; a null weight/cost study is allowed and simply
            // keeps the link-to-weight/cost option disabled.
            if (stabilityStudy == null)
                throw new System.ArgumentNullException("stabilityStudy", "Design hydrostatics form cannot accept null reference for stability study.");
            _stabilityStudy = stabilityStudy;
            // Starts empty so `TargetSac` and the SAC dialog have a dictionary even when no design
            // simulation supplies one.
            _targetSac = new Dictionary<double, double>();
            _sectionList = sectionList;
            // Runs after the fields are assigned; no handler touches them before the form's Load
            // event anyway.
            InitializeComponent();
        }

        /// <summary>
        /// Indicates whether the dialog is getting input for add objects.
        /// This property will always return false unless the ShowDialog is
        /// returning with Retry as the result.
        /// </summary>
        public bool InAddObjects
        {
            // True after the Select Objects button closed the dialog with Retry;
            // `DesignHydrostaticsForm_Load` resets it.
            get { return _inAddObjects; }
        }

        /// <summary>
        /// Indicates whether the dialog is getting input for Points of Interest.
        /// This property will always return false unless the ShowDialog is
        /// returning with Retry as the result.
        /// </summary>
        public bool InPointsOfInterest
        {
            // True after the Points Of Interest button closed the dialog with Retry; reset on load
            // like `InAddObjects`.
            get { return _inPointsOfInterest; }
        }

        /// <summary>
        /// Indicates which objects have been selected. This is a lazy implementation that
        /// returns a ref to the underlying collection.  Changes to the collections will result
        /// in changes to the underlying selected objects.
        /// </summary>
        public SortedList<Guid, Guid> RhinoObjectGuids
        {
            get { return _sortedList; }
        }

        private void _btnAddObjects_Click(object sender, System.EventArgs e)
        {

            _inAddObjects = true;

        }

        /// <summary>
        /// Adds a geometry id to the selection; duplicates are ignored.
        /// </summary>
        public void AddGeometry(Guid guid)
        {
            try
            {
                // `SortedList.Add` throws `ArgumentException` for a key already present, so the
                // empty catch turns a repeated add into a no-op.
                _sortedList.Add(guid, guid);
            }

            catch (ArgumentException) { }
        }


        /// <summary>
        /// Description text of the analysis.  Initialized to "Design Hydrostatics Analysis".
        /// </summary>
        public string Description
        {
            get { return this._txtDescription.Text; }
        }

        /// <summary>
        /// Sinkage data element.  Either the weight or psuedo-sinkage to be used for the
        /// design hydrostatics equilibrium solution.  See "SinkageType".
        /// Initialized to 0.0. Data type is double.
        /// </summary>
        public double Sinkage
        {
            // Weight mode returns the displacement text, float plane mode the plane sinkage text;
            // both are parsed with the current culture and throw on text that validation would
            // have flagged.
            get
            {
                if (_radWeightCG.Checked) return Convert.ToDouble(_txtDisplacement.Text, FenleLio.Framework.Globalization.CurrentCulture);
                return Convert.ToDouble(_txtPlaneHeight.Text, FenleLio.Framework.Globalization.CurrentCulture);
            }
        }

        /// <summary>
        /// Specifies what the Sinkage variable represents.
        /// </summary>
        public Pritatia.PlugIn.PritatiaPlugInData.SinkageType SinkageType
        {
            get
            {
                // Decided by the same radio button as `Sinkage`, so the value and its meaning
                // always agree.
                if (_radWeightCG.Checked) return Pritatia.PlugIn.PritatiaPlugInData.SinkageType.Weight;
                return Pritatia.PlugIn.PritatiaPlugInData.SinkageType.Sinkage;
            }
        }

        /// <summary>
        /// Trim data element.  Either the LCG or trim angle to be used for the
        /// design hydrostatics equilibrium solution.  See "TrimType".
        /// Initialized to 0.0. Data type is double.
        /// </summary>
        public double Trim
        {
            get
            {
                // In weight mode the trim input is the LCG box, otherwise the plane trim box.
                if (_radWeightCG.Checked) return Convert.ToDouble(_txtLCG.Text, FenleLio.Framework.Globalization.CurrentCulture);
                return Convert.ToDouble(_txtPlaneTrim.Text, FenleLio.Framework.Globalization.CurrentCulture);
            }
        }

        /// <summary>
        /// TrimType data element.  Indicates what the Trim variable represents.  Initialized to
        /// "LCG", a member of the TrimType Enumeration.
        /// </summary>
        public Pritatia.PlugIn.PritatiaPlugInData.TrimType TrimType
        {
            get
            {
                if (_radWeightCG.Checked) return Pritatia.PlugIn.PritatiaPlugInData.TrimType.LCG;
                return Pritatia.PlugIn.PritatiaPlugInData.TrimType.Trim;
            }
        }

        /// <summary>
        /// Heel data element.  Either the TCG or heel angle to be used for the
        /// design hydrostatics equilibrium solution.  See "HeelType".
        /// Initialized to 0.0. Data type is double.
        /// </summary>
        public double Heel
        {
            get
            {
                // In weight mode the heel input is the TCG box, otherwise the plane heel box.
                if (_radWeightCG.Checked) return Convert.ToDouble(_txtTCG.Text, FenleLio.Framework.Globalization.CurrentCulture);
                return Convert.ToDouble(_txtPlaneHeel.Text, FenleLio.Framework.Globalization.CurrentCulture);
            }
        }

        /// <summary>
        /// HeelType data element.  Indicates what the Heel variable represents.  Initialized to
        /// "TCG", a member of the HeelType Enumeration.
        /// </summary>
        public Pritatia.PlugIn.PritatiaPlugInData.HeelType HeelType
        {
            get
            {
                if (_radWeightCG.Checked) return Pritatia.PlugIn.PritatiaPlugInData.HeelType.TCG;
                return Pritatia.PlugIn.PritatiaPlugInData.HeelType.Heel;
            }
        }

        /// <summary>
        /// VCG data element.  VCG to be used for the design hydrostatics solution.
        /// For float plane design conditions it is only used for criteria evaluation,
        /// such as metacentric height and other stability criteria.
        /// </summary>
        public double VCG
        {
            // Read from the VCG box in both modes; validation checks this box in both branches.
            get { return Convert.ToDouble(_txtVCG.Text, FenleLio.Framework.Globalization.CurrentCulture); }
        }

        /// <summary>
        /// Indicates whether the VCG value is not relevant to the equilibrium solution,
        /// which is the case for float plane design conditions.
        /// </summary>
        public bool HideVCG
        {
            // True exactly when the float plane mode is selected.
            get { return !_radWeightCG.Checked; }
        }


        /// <summary>
        /// Indicates whether the user chose to link this design condition to a weight and cost study.
        /// </summary>
        public bool LinkToWeightCost
        {
            get { return _chkLinkToWeightCost.Checked; }
        }

        /// <summary>
        /// Indicates if the initial height should be overriden
        /// </summary>
        public bool OverrideHeight
        {
            get { return _chkOverrideHeight.Checked; }
        }

        /// <summary>
        /// Iterator initial height override
        /// </summary>
        public double InitialHeight
        {
            get
            {
                // Parsed even when the override is off, in which case the box holds the height
                // computed by `GetMaxHeight`.
                return Convert.ToDouble(_txtInitialHeight.Text, FenleLio.Framework.Globalization.CurrentCulture);
            }
        }


        /// <summary>
        /// Implementation of mirror.
        /// </summary>
        public bool Mirror
        {
            get
            {
                return this._chkMirror.Checked;
            }
        }

        /// <summary>
        /// Gets a value indicating whether realtime hydrostatics computations will be performed.
        /// </summary>
        public bool RealTimeHydro
        {
            get
            {
                return this._chkRealTime.Checked;
            }
        }

        /// <summary>
        /// Gets a value indicating whether  realtime SAC computations will be performed.
        /// </summary>
        public bool RealTimeSAC
        {
            get
            {
                return this._chkRealTimeSac.Checked;
            }
        }

        /// <summary>
        /// Target SAC values specified by limit key pairs.
        /// </summary>
        public IDictionary<Double, Double> TargetSac
        {
            // Returns a fresh copy, so callers cannot change the form's stored dictionary through
            // it.
            get { return new Dictionary<double, double>(this._targetSac); }
        }

        /// <summary>
        /// Central refresh routine shared by several handlers and called directly after load. It
        /// re-derives every control's enabled, read-only and visible state from the mode radio
        /// buttons and check boxes. When linked, it pulls the weight and CG totals in, then
        /// revalidates the whole form.
        /// </summary>
        private void _chkRealTimeSac_CheckedChanged(object sender, System.EventArgs e)
        {

            // Skips the refresh while values are being set in code; `DesignHydrostaticsForm_Load`
            // calls this method once itself after clearing the flag.
            if (_updating) return;

            _txtDisplacement.Enabled = (_radWeightCG.Checked) ? true : false;
            _txtLCG.Enabled = (_radWeightCG.Checked) ? true : false;
            _txtTCG.Enabled = (_radWeightCG.Checked) ? true : false;
            _lblDisplacement.Enabled = (_radWeightCG.Checked) ? true : false;
            _lblLCG.Enabled = (_radWeightCG.Checked) ? true : false;
            _lblTCG.Enabled = (_radWeightCG.Checked) ? true : false;
            _stcUnitsDisplacement.Enabled = (_radWeightCG.Checked) ? true : false;
            _stcUnitsLCG.Enabled = (_radWeightCG.Checked) ? true : false;
            _stcUnitsTCG.Enabled = (_radWeightCG.Checked) ? true : false;

            // The note that VCG is used only for criteria evaluation is shown only in float plane
            // mode.
            _lbl_Crit.Visible = !_radWeightCG.Checked;

            _txtPlaneHeight.Enabled = (_radPlane.Checked) ? true : false;
            _txtPlaneHeel.Enabled = (_radPlane.Checked) ? true : false;
            _txtPlaneTrim.Enabled = (_radPlane.Checked) ? true : false;
            _lblPlaneHeight.Enabled = (_radPlane.Checked) ? true : false;
            _lblPlaneHeel.Enabled = (_radPlane.Checked) ? true : false;
            _lblPlaneTrim.Enabled = (_radPlane.Checked) ? true : false;
            _stcUnitsHeight.Enabled = (_radPlane.Checked) ? true : false;
            _stcUnitsHeel.Enabled = (_radPlane.Checked) ? true : false;
            _stcUnitsTrim.Enabled = (_radPlane.Checked) ? true : false;

            _chkOverrideHeight.Enabled = (_radWeightCG.Checked) ? true : false;

            // The initial height box is editable only in weight mode with the override checked;
            // otherwise it shows the computed value.
            _txtInitialHeight.Enabled = (_radWeightCG.Checked && _chkOverrideHeight.Checked) ? true : false;
            _stcUnitsInitialHeight.Enabled = (_radWeightCG.Checked && _chkOverrideHeight.Checked) ? true : false;

            // Linking needs both weight mode and a weight/cost study supplied to the constructor.
            _chkLinkToWeightCost.Enabled = (_radWeightCG.Checked && (_weightCostStudy != null)) ? true : false;

            // Switching to float plane mode drops the link; the guard stops
            // `_chkLinkToWeightCost_CheckedChanged` from prompting or refreshing in the middle of
            // this refresh.
            if (_radPlane.Checked && _chkLinkToWeightCost.Checked)
            {
                _updating = true;
                _chkLinkToWeightCost.Checked = false;
                _updating = false;
            }

            // Evaluated after the possible unlink above, so the weight and CG boxes are read-only
            // only while a real link exists.
            _txtDisplacement.ReadOnly = _txtLCG.ReadOnly = _txtTCG.ReadOnly = _txtVCG.ReadOnly =
              ((_chkLinkToWeightCost.Checked == true) && (_weightCostStudy != null));

            // Real-time hydrostatics and SAC are unavailable while linked to weight/cost items.
            _chkRealTime.Enabled = (_chkLinkToWeightCost.Checked && (_weightCostStudy != null)) ? false : true;
            _chkRealTimeSac.Enabled = (_chkLinkToWeightCost.Checked && (_weightCostStudy != null)) ? false : true;

            // The reference values button follows the SAC check box and is disabled whenever that
            // box is disabled.
            _btnSacTarget.Enabled = _chkRealTimeSac.Enabled && _chkRealTimeSac.Checked;

            if (_chkLinkToWeightCost.Checked && (_weightCostStudy != null))
            {

                FenleLio.Geometry.IPoint3d cg = null;
                double weight = 0;
                double m0 = 0, m1 = 0;

                // A null return is treated as failure and reported, but the boxes below are still
                // filled from whatever the ref arguments hold.
                if (_weightCostStudy.GetWeightTotalCenterG(true, ref weight, ref cg, ref m0, ref m1) == null)
                {
                    System.Windows.Forms.MessageBox.Show("Failed to compute MisaDex weight totals.\nDefault values will be entered.", "MisaDex Error",
                      System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

                // Totals come back in internal units and are converted for display, then shown to
                // three decimals, e.g. 1234.5678 becomes "1234.568".
                _txtDisplacement.Text = String.Format(FenleLio.Framework.Globalization.CurrentCulture,
                  "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("weight", weight));
                _txtLCG.Text = String.Format(FenleLio.Framework.Globalization.CurrentCulture,
                  "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("length", cg.X));
                _txtTCG.Text = String.Format(FenleLio.Framework.Globalization.CurrentCulture,
                  "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("length", cg.Y));
                _txtVCG.Text = String.Format(FenleLio.Framework.Globalization.CurrentCulture,
                  "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("length", cg.Z));

                // Unchecking these raises their CheckedChanged events, which re-enter this method
                // once more while `_updating` is false.
                _chkRealTime.Checked = false;
                _chkRealTimeSac.Checked = false;
            }

            // Revalidates with a throwaway `CancelEventArgs` so error icons follow the current
            // mode and `_Valid` matches what is shown.
            _txtInitialHeight_Validating(sender, new System.ComponentModel.CancelEventArgs());

        }

        /// <summary>
        /// Initialises the controls from the plug-in's real-time settings and the stability study's
        /// design simulation. Every assignment sits inside the `_updating` guard so no handler
        /// prompts or refreshes midway. The single refresh at the end then sets the final enabled
        /// state.
        /// </summary>
        private void DesignHydrostaticsForm_Load(object sender, System.EventArgs e)
        {

            var orca = Pritatia.Utilities.OrcaManager.Instance;

            try
            {

                _updating = true;

                _chkRealTime.Checked = orca.GetRTHydrostatics();
                _chkRealTimeSac.Checked = orca.GetRTSectionAreaCurve();

                Pritatia.Stability.IStabilitySimulation ss = null;
                bool first = true;

                if (_stabilityStudy != null)
                {

                    // Takes the first simulation flagged as design and ignores the rest.
                    foreach (FenleLio.ProductModel.ISimulation simulation in _stabilityStudy.Simulations)
                    {
                        var candidate = (Pritatia.Stability.IStabilitySimulation)simulation;

                        if (candidate.IsDesign == false)
                            continue;

                        ss = candidate;

                        break; // we are only looking at the top-level simulation
                    }

                    if (ss != null)
                    {
                        _txtDescription.Text = String.Copy(ss.Analysis.GetDescription());
                        _chkLinkToWeightCost.Checked = ss.IsLinkedToWeightCostStudy;
                        _chkMirror.Checked = ss.MirrorGeometry;
                        _chkOverrideHeight.Checked = ss.OverrideInitialHeight;
                        // Initial height is stored as a vertical state coordinate; negating it and
                        // multiplying by the sign of the up vector's vertical component gives the
                        // displayed height. For example, Z = -2 with an upward-positive vertical
                        // axis shows 2.
                        _txtInitialHeight.Text = String.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0}",
                            orca.GetUnitsManager().ToDisplay("length", -ss.InitialState.Z * Math.Sign(orca.Vertical(orca.UpVector()))));
                        this._targetSac = ss.TargetSac;

                        // These four arrays are index-aligned: entry i maps state name i to its
                        // unit kind, target text box and sign or scale factor.
                        string[] names = { "Mass", "LCG", "TCG", "VCG", "Z", "Theta", "Phi" };
                        string[] units = { "weight", "length", "length", "length", "length", "plane angle", "plane angle" };
                        System.Windows.Forms.Control[] ctls = { _txtDisplacement, _txtLCG, _txtTCG, _txtVCG, _txtPlaneHeight, _txtPlaneTrim, _txtPlaneHeel };
                        // Mass is multiplied by the gravitational constant to show a weight. LCG
                        // and trim are negated when the forward vector points along positive
                        // longitudinal. TCG and heel follow the port vector's transverse sign, VCG
                        // the up vector's vertical sign, and Z is always negated.
                        double[] mults = { orca.GetGravitationalConstant(), -Math.Sign(orca.Longitudinal(orca.ForwardVector())), Math.Sign(orca.Transverse(orca.PortVector())), Math.Sign(orca.Vertical(orca.UpVector())), -1, Math.Sign(orca.Transverse(orca.PortVector())), -Math.Sign(orca.Longitudinal(orca.ForwardVector())) };

                        // Determine what should be displayed in the text boxes from the state vector.

                        foreach (FenleLio.ProductModel.IOperationalObjective objective in ss.Scenario.OperationalObjectives)
                        {
                            // Each controller supplies a set point and the name of the state it
                            // drives; these determine both the text box values and the mode.
                            foreach (FenleLio.Framework.Business.ObjectQualifier controller in objective.Controllers)
                            {

                                object setPoint = null;
                                object stateVariable = null;
                                double setPointValue;
                                string stateStr;
                                int i;

                                // Check here for compatibility with newer design sim format
                                if (controller.QualifiedType == typeof(FenleLio.ProductModel.MassController))
                                {
                                    // Controllers missing either qualifier are skipped.
                                    if (!controller.ContainsQualifier("SetPoint")) continue;
                                    if (!controller.ContainsQualifier("MassProperty")) continue;

                                    setPoint = controller.GetQualifierValue("SetPoint");
                                    stateVariable = controller.GetQualifierValue("MassProperty");

                                    // Any mass controller for a property other than VCG means a
                                    // weight condition. For example, a Mass or LCG controller
                                    // switches the form to weight mode, while VCG and Z
                                    // controllers alone leave float plane mode.
                                    if (!String.Equals(stateVariable.ToString(), "VCG"))
                                        first = false;
                                }
                                else if (controller.QualifiedType == typeof(FenleLio.ProductModel.StateController))
                                {
                                    if (!controller.ContainsQualifier("SetPoint")) continue;
                                    if (!controller.ContainsQualifier("StateVariable")) continue;

                                    setPoint = controller.GetQualifierValue("SetPoint");
                                    stateVariable = controller.GetQualifierValue("StateVariable");
                                }

                                // A controller of another type leaves `setPoint` null and is
                                // skipped here, as are non-double set points and non-string state
                                // names.
                                if (setPoint == null) continue;
                                if (setPoint.GetType() != typeof(double)) continue;
                                if (stateVariable == null) continue;
                                if (stateVariable.GetType() != typeof(string)) continue;

                                setPointValue = (double)setPoint;
                                stateStr = (string)stateVariable;

                                // Matching is case-insensitive; a state name not in `names` leaves
                                // every box unchanged.
                                for (i = 0; i < names.GetLength(0); i++)
                                {
                                    if (String.Compare(names[i], stateStr, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                                    {
                                        // Example: an LCG set point of 2.5 with a forward vector
                                        // along positive longitudinal is multiplied by -1,
                                        // converted to length units and shown as "-2.500".
                                        ctls[i].Text = String.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}",
                                            orca.GetUnitsManager().ToDisplay(units[i], setPointValue * mults[i]));
                                    }
                                }
                            }
                        }

                        // Mode radio buttons are set only when a design simulation was found;
                        // otherwise the designer default of weight mode stays.
                        _radPlane.Checked = first;
                        _radWeightCG.Checked = !first;
                    }

                }

                _inAddObjects = false;
                _inPointsOfInterest = false;

                // Without a design simulation, or in float plane mode, the initial height defaults
                // to the selected geometry's height unless the override is checked.
                if (ss == null || first)
                {
                    if (!_chkOverrideHeight.Checked)
                        _txtInitialHeight.Text = GetMaxHeight().ToString(FenleLio.Framework.Globalization.CurrentCulture);
                }

                // Unit labels come from the units manager so they match the conversions used for
                // the text values.
                _stcUnitsDisplacement.Text = orca.GetUnitsManager().Label("weight");
                _stcUnitsLCG.Text = orca.GetUnitsManager().Label("length");
                _stcUnitsTCG.Text = orca.GetUnitsManager().Label("length");
                _stcUnitsVCG.Text = orca.GetUnitsManager().Label("length");
                _stcUnitsHeight.Text = orca.GetUnitsManager().Label("length");
                _stcUnitsHeel.Text = orca.GetUnitsManager().Label("plane angle");
                _stcUnitsTrim.Text = orca.GetUnitsManager().Label("plane angle");
                _stcUnitsInitialHeight.Text = orca.GetUnitsManager().Label("length");
            }
            finally
            {
                _updating = false;
            }

            // Runs after the guard is cleared, applying in one pass the enable states that the
            // suppressed handlers skipped.
            _chkRealTimeSac_CheckedChanged(sender, e);

        }

        /// <summary>
        /// Merges the tight bounding boxes of the selected objects still found in the active
        /// document. It returns the vertical coordinate of the merged box's centre, or 0 when no
        /// valid box results, for example with no selection or only deleted objects.
        /// </summary>
        private double GetMaxHeight()
        {
            RMA.OpenNURBS.OnBoundingBox bbox = new RMA.OpenNURBS.OnBoundingBox();

            foreach (KeyValuePair<Guid, Guid> kvp in RhinoObjectGuids)
            {
                RMA.Rhino.MRhinoObject robj = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().LookupObject(kvp.Value);
                if (robj == null) continue;
                // Passing true grows `bbox` with each object's box instead of replacing it, so the
                // result covers the whole selection.
                robj.GetTightBoundingBox(ref bbox, true);
            }

            if (!bbox.IsValid()) return 0;

            return Pritatia.Utilities.OrcaManager.Instance.Vertical(bbox.Center());
        }

        /// <summary>
        /// Turning the override off restores the computed geometry height, and the refresh updates
        /// whether the box is editable.
        /// </summary>
        private void _chkOverrideHeight_CheckedChanged(object sender, System.EventArgs e)
        {

            if (_updating) return;

            if (!_chkOverrideHeight.Checked)
            {
                _txtInitialHeight.Text = GetMaxHeight().ToString(FenleLio.Framework.Globalization.CurrentCulture);
            }

            _chkRealTimeSac_CheckedChanged(sender, e);

        }

        /// <summary>
        /// Validates the whole form, not just the control that raised the event; every numeric text
        /// box is wired here. It clears all error icons first so markers from the other mode
        /// disappear. It never sets `e.Cancel`, so focus can always leave a bad field; the result
        /// is kept in `_Valid` instead.
        /// </summary>
        private void _txtInitialHeight_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _Valid = true;
            this._errorProvider.Clear();

            // Float plane mode checks sinkage, heel, trim and VCG; the weight fields are not
            // checked in this mode.
            if (_radPlane.Checked)
            {

                try
                {
                    Convert.ToDouble(_txtPlaneHeight.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtPlaneHeight, "Expecting a single design plane height value.");
                    _Valid = false;
                }
                try
                {
                    Convert.ToDouble(_txtPlaneHeel.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtPlaneHeel, "Expecting a single design plane heel value.");
                    _Valid = false;
                }
                try
                {
                    Double.Parse(_txtPlaneTrim.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtPlaneTrim, "Expecting a single design plane trim value.");
                    _Valid = false;
                }
                try
                {
                    Convert.ToDouble(_txtVCG.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtVCG, "Expecting a single design VCG value.");
                    _Valid = false;
                }

            }
            else
            {

                try
                {
                    // Zero displacement is accepted and only negative values are flagged; text
                    // that does not parse takes the catch below with a different message.
                    if (Convert.ToDouble(_txtDisplacement.Text, FenleLio.Framework.Globalization.CurrentCulture) < 0)
                    {
                        this._errorProvider.SetError(_txtDisplacement, "Expecting a positive value.");
                        _Valid = false;
                    }
                }
                catch
                {
                    this._errorProvider.SetError(_txtDisplacement, "Expecting a single design displacement value.");
                    _Valid = false;
                }
                try
                {
                    Convert.ToDouble(_txtLCG.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtLCG, "Expecting a single design LCG value.");
                    _Valid = false;
                }
                try
                {
                    Convert.ToDouble(_txtTCG.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtTCG, "Expecting a single design TCG value.");
                    _Valid = false;
                }
                try
                {
                    Convert.ToDouble(_txtVCG.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtVCG, "Expecting a single design VCG value.");
                    _Valid = false;
                }
                try
                {
                    // The initial height is checked in weight mode even while its box is disabled,
                    // because `InitialHeight` parses it regardless.
                    Convert.ToDouble(_txtInitialHeight.Text, FenleLio.Framework.Globalization.CurrentCulture);
                }
                catch
                {
                    this._errorProvider.SetError(_txtInitialHeight, "Expecting a single initial height value.");
                    _Valid = false;
                }

            }
        }


        /// <summary>
        /// The OK button's designer result is OK; invalid input turns it into Retry while both
        /// `InAddObjects` and `InPointsOfInterest` stay false.
        /// </summary>
        private void _btnOk_Click(object sender, System.EventArgs e)
        {
            if (_Valid)
            {
                this.DialogResult = DialogResult.OK;
            }
            else DialogResult = DialogResult.Retry;
        }

        /// <summary>
        /// The button's designer result is Retry; this flag tells the caller why the dialog closed.
        /// </summary>
        private void _btnPOI_Click(object sender, EventArgs e)
        {
            _inPointsOfInterest = true;
        }

        private void DesignHydrostaticsForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {

            // The help file is looked up in a Help folder beside the plug-in assembly.
            string loc = string.Format(
              System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", System.IO.Path.GetDirectoryName(
              Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

            Help.ShowHelp(this, loc, HelpNavigator.TopicId, @"1170");

            // Cancelling stops the form from entering its default what's-this help mode after the
            // help file has been opened.
            e.Cancel = true;

        }

        /// <summary>
        /// F1 opens the same help topic as the title bar help button.
        /// </summary>
        private void DesignHydrostaticsForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string loc = string.Format(
              System.Globalization.CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", System.IO.Path.GetDirectoryName(
              Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));

            Help.ShowHelp(this, loc, HelpNavigator.TopicId, @"1170");

        }

        /// <summary>
        /// Confirms before linking when real-time options are on, since the refresh clears them.
        /// Declining unchecks the box under the guard so this handler does not run again. Accepting
        /// shows a note about totals, then refreshes, which fills the weight and CG boxes.
        /// </summary>
        private void _chkLinkToWeightCost_CheckedChanged(object sender, System.EventArgs e)
        {

            if (_updating)
                return;

            if (_chkLinkToWeightCost.Checked)
            {

                if (_chkRealTime.Checked || _chkRealTimeSac.Checked)
                {
                    if (MessageBox.Show("Linking the Design Condition to MisaDex Weight/Cost Items will turn off real-time hydrostatics and section area curve. Are you sure you wish to continue?", "MisaDex Warning",
                      MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        _updating = true;
                        _chkLinkToWeightCost.Checked = false;
                        _updating = false;
                        return;
                    }
                }

                MessageBox.Show("The computed weight and CG totals represent the total of all of the currently " +
                  "defined weight/cost objects. For proper results, this should represent the entire weight of the vessel. " +
                  "If your weight/cost model only represents half of the vessel, you should enter the weight or flotation plane " +
                  "directly.", "MisaDex Information",
                  MessageBoxButtons.OK, MessageBoxIcon.Information);

            }

            _chkRealTimeSac_CheckedChanged(sender, e);

        }

        /// <summary>
        /// The weight/CG radio button has no handler of its own, so this one handles mode switches
        /// in both directions. Choosing float plane while linked asks first; declining restores
        /// weight mode under the guard and skips the refresh.
        /// </summary>
        private void _radPlane_CheckedChanged(object sender, EventArgs e)
        {

            if (_updating)
                return;

            if (_radPlane.Checked && _chkLinkToWeightCost.Checked)
            {

                if (MessageBox.Show("Please note that choosing the Float Plane option\ncauses the link to MisaDex Weight/Cost Items to be broken.\nDo you wish to continue?", "MisaDex Warning",
                  MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    _updating = true;
                    _radPlane.Checked = false;
                    _radWeightCG.Checked = true;
                    _updating = false;
                    return;
                }

            }

            _chkRealTimeSac_CheckedChanged(sender, e);

        }

        /// <summary>
        /// Opens the reference value dialog seeded with the current dictionary; the stored values
        /// are replaced only when that dialog returns OK.
        /// </summary>
        private void _btnSacTarget_Click(object sender, EventArgs e)
        {
            var targetSac = new TargetSacForm(_sectionList);

            if (this._targetSac != null)
            {
                targetSac.TargetSac = _targetSac;
            }

            if (targetSac.ShowDialog(this) != DialogResult.OK)
                return;

            this._targetSac = targetSac.TargetSac;

        }

        /// <summary>
        /// Disposing `components` also disposes the error provider, which was created inside that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and wiring. Every numeric text box's Validating event goes to
        /// `_txtInitialHeight_Validating`, and both real-time check boxes share
        /// `_chkRealTimeSac_CheckedChanged`. Select Objects and Points Of Interest close the dialog
        /// with Retry, and weight/CG mode is checked by default.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._btnAddObjects = new System.Windows.Forms.Button();
            this._radPlane = new System.Windows.Forms.RadioButton();
            this._radWeightCG = new System.Windows.Forms.RadioButton();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this._txtPlaneHeel = new System.Windows.Forms.TextBox();
            this._txtPlaneTrim = new System.Windows.Forms.TextBox();
            this._lblPlaneHeel = new System.Windows.Forms.Label();
            this._lblPlaneTrim = new System.Windows.Forms.Label();
            this._txtVCG = new System.Windows.Forms.TextBox();
            this._txtTCG = new System.Windows.Forms.TextBox();
            this._txtLCG = new System.Windows.Forms.TextBox();
            this._lblVCG = new System.Windows.Forms.Label();
            this._lblTCG = new System.Windows.Forms.Label();
            this._lblLCG = new System.Windows.Forms.Label();
            this._lblDisplacement = new System.Windows.Forms.Label();
            this._txtDisplacement = new System.Windows.Forms.TextBox();
            this._txtDescription = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._chkMirror = new System.Windows.Forms.CheckBox();
            this._chkRealTime = new System.Windows.Forms.CheckBox();
            this._lblPlaneHeight = new System.Windows.Forms.Label();
            this._txtPlaneHeight = new System.Windows.Forms.TextBox();
            this._chkOverrideHeight = new System.Windows.Forms.CheckBox();
            this._txtInitialHeight = new System.Windows.Forms.TextBox();
            this._stcUnitsInitialHeight = new System.Windows.Forms.Label();
            this._stcUnitsHeight = new System.Windows.Forms.Label();
            this._stcUnitsTrim = new System.Windows.Forms.Label();
            this._stcUnitsHeel = new System.Windows.Forms.Label();
            this._stcUnitsDisplacement = new System.Windows.Forms.Label();
            this._stcUnitsLCG = new System.Windows.Forms.Label();
            this._stcUnitsTCG = new System.Windows.Forms.Label();
            this._stcUnitsVCG = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._btnPOI = new System.Windows.Forms.Button();
            this._chkLinkToWeightCost = new System.Windows.Forms.CheckBox();
            this._chkRealTimeSac = new System.Windows.Forms.CheckBox();
            this._btnSacTarget = new System.Windows.Forms.Button();
            this._lbl_Crit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnAddObjects
            // 
            this._btnAddObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnAddObjects.AutoSize = true;
            this._btnAddObjects.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnAddObjects.Location = new System.Drawing.Point(225, 297);
            this._btnAddObjects.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._btnAddObjects.Name = "_btnAddObjects";
            this._btnAddObjects.Size = new System.Drawing.Size(107, 23);
            this._btnAddObjects.TabIndex = 17;
            this._btnAddObjects.Text = "Select Objects...";
            this._btnAddObjects.UseVisualStyleBackColor = true;
            this._btnAddObjects.Click += new System.EventHandler(this._btnAddObjects_Click);
            // 
            // _radPlane
            // 
            this._radPlane.AutoSize = true;
            this._radPlane.Location = new System.Drawing.Point(242, 37);
            this._radPlane.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radPlane.Name = "_radPlane";
            this._radPlane.Size = new System.Drawing.Size(78, 17);
            this._radPlane.TabIndex = 2;
            this._radPlane.Text = "Float Plane";
            this._radPlane.UseVisualStyleBackColor = true;
            this._radPlane.CheckedChanged += new System.EventHandler(this._radPlane_CheckedChanged);
            // 
            // _radWeightCG
            // 
            this._radWeightCG.AutoSize = true;
            this._radWeightCG.Checked = true;
            this._radWeightCG.Location = new System.Drawing.Point(11, 37);
            this._radWeightCG.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._radWeightCG.Name = "_radWeightCG";
            this._radWeightCG.Size = new System.Drawing.Size(95, 17);
            this._radWeightCG.TabIndex = 1;
            this._radWeightCG.TabStop = true;
            this._radWeightCG.Text = "Weight/Center";
            this._radWeightCG.UseVisualStyleBackColor = true;
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(121, 297);
            this._btnCancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(56, 23);
            this._btnCancel.TabIndex = 16;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOk
            // 
            this._btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Location = new System.Drawing.Point(61, 297);
            this._btnOk.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._btnOk.Name = "_btnOk";
            this._btnOk.Size = new System.Drawing.Size(56, 23);
            this._btnOk.TabIndex = 15;
            this._btnOk.Text = "OK";
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // _txtPlaneHeel
            // 
            this._txtPlaneHeel.Location = new System.Drawing.Point(329, 117);
            this._txtPlaneHeel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtPlaneHeel.Name = "_txtPlaneHeel";
            this._txtPlaneHeel.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneHeel.TabIndex = 9;
            this._txtPlaneHeel.Text = "0";
            this._txtPlaneHeel.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _txtPlaneTrim
            // 
            this._txtPlaneTrim.Location = new System.Drawing.Point(329, 93);
            this._txtPlaneTrim.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtPlaneTrim.Name = "_txtPlaneTrim";
            this._txtPlaneTrim.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneTrim.TabIndex = 8;
            this._txtPlaneTrim.Text = "0";
            this._txtPlaneTrim.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _lblPlaneHeel
            // 
            this._lblPlaneHeel.AutoSize = true;
            this._lblPlaneHeel.Location = new System.Drawing.Point(240, 119);
            this._lblPlaneHeel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblPlaneHeel.Name = "_lblPlaneHeel";
            this._lblPlaneHeel.Size = new System.Drawing.Size(61, 13);
            this._lblPlaneHeel.TabIndex = 33;
            this._lblPlaneHeel.Text = "Model Heel";
            // 
            // _lblPlaneTrim
            // 
            this._lblPlaneTrim.AutoSize = true;
            this._lblPlaneTrim.Location = new System.Drawing.Point(240, 96);
            this._lblPlaneTrim.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblPlaneTrim.Name = "_lblPlaneTrim";
            this._lblPlaneTrim.Size = new System.Drawing.Size(59, 13);
            this._lblPlaneTrim.TabIndex = 32;
            this._lblPlaneTrim.Text = "Model Trim";
            // 
            // _txtVCG
            // 
            this._txtVCG.Location = new System.Drawing.Point(94, 141);
            this._txtVCG.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtVCG.Name = "_txtVCG";
            this._txtVCG.Size = new System.Drawing.Size(76, 20);
            this._txtVCG.TabIndex = 6;
            this._txtVCG.Text = "0";
            this._txtVCG.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _txtTCG
            // 
            this._txtTCG.Location = new System.Drawing.Point(94, 117);
            this._txtTCG.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtTCG.Name = "_txtTCG";
            this._txtTCG.Size = new System.Drawing.Size(76, 20);
            this._txtTCG.TabIndex = 5;
            this._txtTCG.Text = "0";
            this._txtTCG.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _txtLCG
            // 
            this._txtLCG.Location = new System.Drawing.Point(94, 93);
            this._txtLCG.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtLCG.Name = "_txtLCG";
            this._txtLCG.Size = new System.Drawing.Size(76, 20);
            this._txtLCG.TabIndex = 4;
            this._txtLCG.Text = "0";
            this._txtLCG.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _lblVCG
            // 
            this._lblVCG.AutoSize = true;
            this._lblVCG.Location = new System.Drawing.Point(11, 143);
            this._lblVCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblVCG.Name = "_lblVCG";
            this._lblVCG.Size = new System.Drawing.Size(29, 13);
            this._lblVCG.TabIndex = 27;
            this._lblVCG.Text = "VCG";
            // 
            // _lblTCG
            // 
            this._lblTCG.AutoSize = true;
            this._lblTCG.Location = new System.Drawing.Point(11, 119);
            this._lblTCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblTCG.Name = "_lblTCG";
            this._lblTCG.Size = new System.Drawing.Size(29, 13);
            this._lblTCG.TabIndex = 26;
            this._lblTCG.Text = "TCG";
            // 
            // _lblLCG
            // 
            this._lblLCG.AutoSize = true;
            this._lblLCG.Location = new System.Drawing.Point(11, 96);
            this._lblLCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblLCG.Name = "_lblLCG";
            this._lblLCG.Size = new System.Drawing.Size(28, 13);
            this._lblLCG.TabIndex = 25;
            this._lblLCG.Text = "LCG";
            // 
            // _lblDisplacement
            // 
            this._lblDisplacement.AutoSize = true;
            this._lblDisplacement.Location = new System.Drawing.Point(11, 72);
            this._lblDisplacement.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblDisplacement.Name = "_lblDisplacement";
            this._lblDisplacement.Size = new System.Drawing.Size(71, 13);
            this._lblDisplacement.TabIndex = 24;
            this._lblDisplacement.Text = "Displacement";
            // 
            // _txtDisplacement
            // 
            this._txtDisplacement.Location = new System.Drawing.Point(94, 70);
            this._txtDisplacement.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtDisplacement.Name = "_txtDisplacement";
            this._txtDisplacement.Size = new System.Drawing.Size(76, 20);
            this._txtDisplacement.TabIndex = 3;
            this._txtDisplacement.Text = "0";
            this._txtDisplacement.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _txtDescription
            // 
            this._txtDescription.Location = new System.Drawing.Point(103, 7);
            this._txtDescription.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtDescription.Name = "_txtDescription";
            this._txtDescription.Size = new System.Drawing.Size(302, 20);
            this._txtDescription.TabIndex = 0;
            this._txtDescription.Text = "Design Hydrostatics Analysis";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 10);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 21;
            this.label1.Text = "Description";
            // 
            // _chkMirror
            // 
            this._chkMirror.AutoSize = true;
            this._chkMirror.Location = new System.Drawing.Point(14, 214);
            this._chkMirror.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkMirror.Name = "_chkMirror";
            this._chkMirror.Size = new System.Drawing.Size(143, 17);
            this._chkMirror.TabIndex = 13;
            this._chkMirror.Text = "Mirror About Centerplane";
            this._chkMirror.UseVisualStyleBackColor = true;
            // 
            // _chkRealTime
            // 
            this._chkRealTime.AutoSize = true;
            this._chkRealTime.Location = new System.Drawing.Point(14, 236);
            this._chkRealTime.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkRealTime.Name = "_chkRealTime";
            this._chkRealTime.Size = new System.Drawing.Size(135, 17);
            this._chkRealTime.TabIndex = 14;
            this._chkRealTime.Text = "Real-Time Hydrostatics";
            this._chkRealTime.UseVisualStyleBackColor = true;
            this._chkRealTime.CheckedChanged += new System.EventHandler(this._chkRealTimeSac_CheckedChanged);
            // 
            // _lblPlaneHeight
            // 
            this._lblPlaneHeight.AutoSize = true;
            this._lblPlaneHeight.Location = new System.Drawing.Point(240, 74);
            this._lblPlaneHeight.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblPlaneHeight.Name = "_lblPlaneHeight";
            this._lblPlaneHeight.Size = new System.Drawing.Size(78, 13);
            this._lblPlaneHeight.TabIndex = 52;
            this._lblPlaneHeight.Text = "Model Sinkage";
            // 
            // _txtPlaneHeight
            // 
            this._txtPlaneHeight.Location = new System.Drawing.Point(329, 70);
            this._txtPlaneHeight.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtPlaneHeight.Name = "_txtPlaneHeight";
            this._txtPlaneHeight.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneHeight.TabIndex = 7;
            this._txtPlaneHeight.Text = "0";
            this._txtPlaneHeight.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _chkOverrideHeight
            // 
            this._chkOverrideHeight.AutoSize = true;
            this._chkOverrideHeight.Location = new System.Drawing.Point(14, 193);
            this._chkOverrideHeight.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkOverrideHeight.Name = "_chkOverrideHeight";
            this._chkOverrideHeight.Size = new System.Drawing.Size(263, 17);
            this._chkOverrideHeight.TabIndex = 11;
            this._chkOverrideHeight.Text = "Override Initial Plane Height for Free Float Iteration";
            this._chkOverrideHeight.UseVisualStyleBackColor = true;
            this._chkOverrideHeight.CheckedChanged += new System.EventHandler(this._chkOverrideHeight_CheckedChanged);
            // 
            // _txtInitialHeight
            // 
            this._txtInitialHeight.Location = new System.Drawing.Point(329, 193);
            this._txtInitialHeight.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._txtInitialHeight.Name = "_txtInitialHeight";
            this._txtInitialHeight.Size = new System.Drawing.Size(76, 20);
            this._txtInitialHeight.TabIndex = 12;
            this._txtInitialHeight.Text = "0";
            this._txtInitialHeight.Validating += new System.ComponentModel.CancelEventHandler(this._txtInitialHeight_Validating);
            // 
            // _stcUnitsInitialHeight
            // 
            this._stcUnitsInitialHeight.AutoSize = true;
            this._stcUnitsInitialHeight.Location = new System.Drawing.Point(409, 195);
            this._stcUnitsInitialHeight.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsInitialHeight.Name = "_stcUnitsInitialHeight";
            this._stcUnitsInitialHeight.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsInitialHeight.TabIndex = 56;
            this._stcUnitsInitialHeight.Text = "units";
            // 
            // _stcUnitsHeight
            // 
            this._stcUnitsHeight.AutoSize = true;
            this._stcUnitsHeight.Location = new System.Drawing.Point(409, 74);
            this._stcUnitsHeight.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsHeight.Name = "_stcUnitsHeight";
            this._stcUnitsHeight.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsHeight.TabIndex = 57;
            this._stcUnitsHeight.Text = "units";
            // 
            // _stcUnitsTrim
            // 
            this._stcUnitsTrim.AutoSize = true;
            this._stcUnitsTrim.Location = new System.Drawing.Point(409, 98);
            this._stcUnitsTrim.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsTrim.Name = "_stcUnitsTrim";
            this._stcUnitsTrim.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsTrim.TabIndex = 58;
            this._stcUnitsTrim.Text = "units";
            // 
            // _stcUnitsHeel
            // 
            this._stcUnitsHeel.AutoSize = true;
            this._stcUnitsHeel.Location = new System.Drawing.Point(409, 121);
            this._stcUnitsHeel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsHeel.Name = "_stcUnitsHeel";
            this._stcUnitsHeel.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsHeel.TabIndex = 59;
            this._stcUnitsHeel.Text = "units";
            // 
            // _stcUnitsDisplacement
            // 
            this._stcUnitsDisplacement.AutoSize = true;
            this._stcUnitsDisplacement.Location = new System.Drawing.Point(174, 72);
            this._stcUnitsDisplacement.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsDisplacement.Name = "_stcUnitsDisplacement";
            this._stcUnitsDisplacement.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsDisplacement.TabIndex = 60;
            this._stcUnitsDisplacement.Text = "units";
            // 
            // _stcUnitsLCG
            // 
            this._stcUnitsLCG.AutoSize = true;
            this._stcUnitsLCG.Location = new System.Drawing.Point(174, 96);
            this._stcUnitsLCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsLCG.Name = "_stcUnitsLCG";
            this._stcUnitsLCG.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsLCG.TabIndex = 61;
            this._stcUnitsLCG.Text = "units";
            // 
            // _stcUnitsTCG
            // 
            this._stcUnitsTCG.AutoSize = true;
            this._stcUnitsTCG.Location = new System.Drawing.Point(174, 119);
            this._stcUnitsTCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsTCG.Name = "_stcUnitsTCG";
            this._stcUnitsTCG.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsTCG.TabIndex = 62;
            this._stcUnitsTCG.Text = "units";
            // 
            // _stcUnitsVCG
            // 
            this._stcUnitsVCG.AutoSize = true;
            this._stcUnitsVCG.Location = new System.Drawing.Point(174, 143);
            this._stcUnitsVCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsVCG.Name = "_stcUnitsVCG";
            this._stcUnitsVCG.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsVCG.TabIndex = 63;
            this._stcUnitsVCG.Text = "units";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _btnPOI
            // 
            this._btnPOI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnPOI.AutoSize = true;
            this._btnPOI.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPOI.Location = new System.Drawing.Point(337, 297);
            this._btnPOI.Name = "_btnPOI";
            this._btnPOI.Size = new System.Drawing.Size(107, 23);
            this._btnPOI.TabIndex = 18;
            this._btnPOI.Text = "Points Of Interest...";
            this._btnPOI.UseVisualStyleBackColor = true;
            this._btnPOI.Click += new System.EventHandler(this._btnPOI_Click);
            // 
            // _chkLinkToWeightCost
            // 
            this._chkLinkToWeightCost.AutoSize = true;
            this._chkLinkToWeightCost.Location = new System.Drawing.Point(14, 172);
            this._chkLinkToWeightCost.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkLinkToWeightCost.Name = "_chkLinkToWeightCost";
            this._chkLinkToWeightCost.Size = new System.Drawing.Size(189, 17);
            this._chkLinkToWeightCost.TabIndex = 10;
            this._chkLinkToWeightCost.Text = "Link to MisaDex Weight/Cost Items";
            this._chkLinkToWeightCost.UseVisualStyleBackColor = true;
            this._chkLinkToWeightCost.CheckedChanged += new System.EventHandler(this._chkLinkToWeightCost_CheckedChanged);
            // 
            // _chkRealTimeSac
            // 
            this._chkRealTimeSac.AutoSize = true;
            this._chkRealTimeSac.Location = new System.Drawing.Point(14, 257);
            this._chkRealTimeSac.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._chkRealTimeSac.Name = "_chkRealTimeSac";
            this._chkRealTimeSac.Size = new System.Drawing.Size(177, 17);
            this._chkRealTimeSac.TabIndex = 64;
            this._chkRealTimeSac.Text = "Real-Time Sectional Area Curve";
            this._chkRealTimeSac.UseVisualStyleBackColor = true;
            this._chkRealTimeSac.CheckedChanged += new System.EventHandler(this._chkRealTimeSac_CheckedChanged);
            // 
            // _btnSacTarget
            // 
            this._btnSacTarget.AutoSize = true;
            this._btnSacTarget.Location = new System.Drawing.Point(200, 255);
            this._btnSacTarget.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._btnSacTarget.Name = "_btnSacTarget";
            this._btnSacTarget.Size = new System.Drawing.Size(114, 23);
            this._btnSacTarget.TabIndex = 65;
            this._btnSacTarget.Text = "Reference Values ...";
            this._btnSacTarget.UseVisualStyleBackColor = true;
            this._btnSacTarget.Click += new System.EventHandler(this._btnSacTarget_Click);
            // 
            // _lbl_Crit
            // 
            this._lbl_Crit.AutoSize = true;
            this._lbl_Crit.Location = new System.Drawing.Point(219, 143);
            this._lbl_Crit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lbl_Crit.Name = "_lbl_Crit";
            this._lbl_Crit.Size = new System.Drawing.Size(184, 13);
            this._lbl_Crit.TabIndex = 66;
            this._lbl_Crit.Text = "(VCG only used for criteria evaluation)";
            // 
            // DesignHydrostaticsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(454, 330);
            this.Controls.Add(this._lbl_Crit);
            this.Controls.Add(this._btnSacTarget);
            this.Controls.Add(this._chkRealTimeSac);
            this.Controls.Add(this._chkLinkToWeightCost);
            this.Controls.Add(this._btnPOI);
            this.Controls.Add(this._stcUnitsVCG);
            this.Controls.Add(this._stcUnitsTCG);
            this.Controls.Add(this._stcUnitsLCG);
            this.Controls.Add(this._stcUnitsDisplacement);
            this.Controls.Add(this._stcUnitsHeel);
            this.Controls.Add(this._stcUnitsTrim);
            this.Controls.Add(this._stcUnitsHeight);
            this.Controls.Add(this._stcUnitsInitialHeight);
            this.Controls.Add(this._chkOverrideHeight);
            this.Controls.Add(this._txtInitialHeight);
            this.Controls.Add(this._txtPlaneHeight);
            this.Controls.Add(this._lblPlaneHeight);
            this.Controls.Add(this._chkRealTime);
            this.Controls.Add(this._chkMirror);
            this.Controls.Add(this._btnAddObjects);
            this.Controls.Add(this._radPlane);
            this.Controls.Add(this._radWeightCG);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._txtPlaneHeel);
            this.Controls.Add(this._txtPlaneTrim);
            this.Controls.Add(this._lblPlaneHeel);
            this.Controls.Add(this._lblPlaneTrim);
            this.Controls.Add(this._txtVCG);
            this.Controls.Add(this._txtTCG);
            this.Controls.Add(this._txtLCG);
            this.Controls.Add(this._lblVCG);
            this.Controls.Add(this._lblTCG);
            this.Controls.Add(this._lblLCG);
            this.Controls.Add(this._lblDisplacement);
            this.Controls.Add(this._txtDisplacement);
            this.Controls.Add(this._txtDescription);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DesignHydrostaticsForm";
            this.Text = "MisaDex Design Hydrostatics";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DesignHydrostaticsForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.DesignHydrostaticsForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DesignHydrostaticsForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

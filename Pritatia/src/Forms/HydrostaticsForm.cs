/*
 * Windows Forms dialog that gathers the inputs for a hydrostatics and stability run. Each of three
 * rows takes either weight/CG values or model sinkage, trim and heel, or a custom conditions grid
 * is used instead. Buttons for adding objects, points of interest, float planes, mesh adjustment
 * and preflight each set one In* flag and close the dialog with Retry, so the caller can act in
 * the model and show the dialog again. Most state changes funnel into
 * _chkTransform_CheckedChanged, which refreshes enablement and unit labels and then runs
 * CheckInput. Calculate closes with OK only when CheckInput leaves _inputValid true and any
 * required preflight is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    /// <summary>
    /// Besides its own event handlers, the form is driven from outside through Initialize,
    /// AddGeometry and SetFloatPlane. It exposes many of its controls as public fields and
    /// properties for the caller to read.
    /// </summary>
    public class HydrostaticsForm : System.Windows.Forms.Form, IHydrostaticsForm
	{
	    public System.Windows.Forms.CheckBox _chkMirror;
	    private System.Windows.Forms.Button _btnAddObjects;
	    private System.Windows.Forms.Button _btnCancel;
	    private System.Windows.Forms.Button _btnCalculate;
	    public System.Windows.Forms.TextBox _txtPlaneTrim;
	    public System.Windows.Forms.TextBox _txtLCG;
	    public System.Windows.Forms.TextBox _txtDisplacement;
	    public System.Windows.Forms.TextBox _txtDescription;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton _radPlaneHeight;
		private System.Windows.Forms.RadioButton _radPlaneTrim;
		public System.Windows.Forms.TextBox _txtPlaneHeight;
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.TextBox _txtPlaneHeel;
		private System.Windows.Forms.RadioButton _radPlaneHeel;
		public System.Windows.Forms.TextBox _txtTCG;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		public System.Windows.Forms.RadioButton _radDisplacement;
		public System.Windows.Forms.RadioButton _radLCG;
		public System.Windows.Forms.RadioButton _radTCG;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.TextBox _txtInitialHeight;
        public System.Windows.Forms.TextBox _txtVCG;
        private System.Windows.Forms.Label _lblVCG;
		public System.Windows.Forms.CheckBox _chkOverrideHeight;
		public System.Windows.Forms.CheckBox _chkRightingArm;
		public System.Windows.Forms.TextBox _txtHeelAngles;
		private System.Windows.Forms.Label _stcUnitsDisplacement;
		private System.Windows.Forms.Label _stcUnitsHeight;
		private System.Windows.Forms.Label _stcUnitsLCG;
		private System.Windows.Forms.Label _stcUnitsTrim;
		private System.Windows.Forms.Label _stcUnitsTCG;
		private System.Windows.Forms.Label _stcUnitsHeel;
		private System.Windows.Forms.Label _stcUnitsInitialHeight;
		private System.Windows.Forms.Label _stcUnitsVCG;
		public System.Windows.Forms.CheckBox _chkFullOutput;
		public System.Windows.Forms.CheckBox _chkInsertPlane;
		private System.Windows.Forms.Button _btnMisaDexUnits;
        public System.Windows.Forms.CheckBox _chkTransform;
        private System.Windows.Forms.Button _btnPOI;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Label label2;
		/// <summary>
		/// Set by the Pre-Float handler, whether the button is pressed or chosen from the Calculate
		/// prompt, and cleared only by Initialize. While it is true, Calculate skips the preflight
		/// prompt.
		/// </summary>
		private bool _preflightDone;
        private System.Windows.Forms.ToolTip _toolTip;
		/// <summary>
		/// Together with _weightCostStudy, this decides whether the MisaDex weight/cost fill button
		/// can be enabled and whether its handler reads any totals.
		/// </summary>
		private bool _weightModuleEnabled;
		private Pritatia.WeightAndCost.IWeightCostStudy _weightCostStudy;
        private System.Windows.Forms.Button _btnCSVFile;
        public System.Windows.Forms.CheckBox _chkWriteToCSV;
        public System.Windows.Forms.TextBox _txtCSVFile;
        private System.Windows.Forms.SaveFileDialog _saveFileDialog;
        private System.Windows.Forms.LinkLabel _linkLabel;
        private System.Windows.Forms.ToolTip _toolTipHelp;
		public System.Windows.Forms.CheckBox _chkCustom;
		/// <summary>
		/// The four sizes are static, so every instance shares them. Each constructor resets them
		/// from the form's designer size before the first compact switch, so resizing done in
		/// custom mode carries over only between switches.
		/// </summary>
		private static int _compactWidth = 0;
		private static int _compactHeight = 0;
		private static int _fullWidth = 0;
		private static int _fullHeight = 0;
		/// <summary>
		/// Holds the custom conditions. Its height is what the compact size leaves out, and it
		/// supplies IsValid and OperationalObjectives to CheckInput.
		/// </summary>
		private CustomConditionsControl _gridConditions;
		private System.Windows.Forms.Button _btnPreflight;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox _cmbSortBy;
		private System.Windows.Forms.Button _btnOrcaDesignCond;
		/// <summary>
		/// May be null. The design-condition button is enabled only when this is set, as evaluated
		/// in _chkTransform_CheckedChanged.
		/// </summary>
		private Pritatia.Stability.IStabilitySimulation _designSimulation;
		private System.Windows.Forms.Button _btnCalcWeightCenter;
		private System.Windows.Forms.Button _btnOrcaWeightCenter;
		/// <summary>
		/// Keyed by object id, so the same object can only be added once. AddGeometry reports a
		/// repeat and ignores it.
		/// </summary>
		private System.Collections.Generic.SortedList<System.Guid, System.Guid> _rhinoObjectGuids = new System.Collections.Generic.SortedList<System.Guid, System.Guid>();
		/// <summary>
		/// Rewritten on every CheckInput run. Calculate reads it right after its own call to
		/// CheckInput.
		/// </summary>
		private bool _inputValid = true;
		/// <summary>
		/// The In* flags record which Retry button closed the dialog. Only their click handlers set
		/// them, and Load clears them.
		/// </summary>
		private bool _inAddObjects;
		private bool _inPointsOfInterest;
		private System.Windows.Forms.Button _btnFloatPlane;
		private System.Windows.Forms.Button _btnCreateFloatPlane;
		private bool _inPreflight;
		private bool _inSelectFloatPlane;
		private System.Windows.Forms.Button _btnAdjustMeshes;
		private bool _inCreateFloatPlane;
		private bool _inAdjustMeshes;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Setting this property bypasses Initialize. The design-condition button's enablement only
        /// catches up at the next refresh by the state handler.
        /// </summary>
        public Pritatia.Stability.IStabilitySimulation DesignCondition { get => _designSimulation; set => _designSimulation = value; }

        public HydrostaticsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Sizes are static and shared by all instances of this form. The compact height drops
			// the grid plus a 20 px gap. For example, a height of 670 with a 203 px grid gives
			// 447.
			_cmbSortBy.DataSource = Enum.GetValues(typeof(HydrostaticResultsSortBy));
			// These must be read before the custom-mode call below. With the box unchecked, that
			// call saves the full size again, shrinks the form to the compact size and runs the
			// first refresh.
			_compactWidth = this.Width;
			_compactHeight = this.Height - this._gridConditions.Height - 20;
			_fullWidth = this.Width;
			_fullHeight = this.Height;

			// Setup the custom options
			_chkCustom_CheckedChanged(this, new System.EventArgs());

            // Get the help ready
            this._toolTipHelp.SetToolTip(this._linkLabel, string.Concat(
                "To enter mulitple hydrostatics conditions you may",
                "\nenter a list of values, separated by commas or one",
                "\nor more ellipses. For example, a list of Model",
                "\nSinkages might be entered as",
                "\n\n1,2,3,4,5   or   1,2,...,5   or   1,2,...,5,5.5,...,10",
                "\n\nThe spacing implied by the first two numbers will be",
                "\nused until the last number is reached or exceeded.",
                "\nNote the commas before and after the ellipsis."));

            // Default to the user's documents folder
            _txtCSVFile.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Hydrostatics.csv";
        }

        /// <summary>
        /// Load runs the state handler, which reads the design simulation and the weight settings.
        /// Calling this before the dialog is shown lets the fill buttons start with the right
        /// enablement.
        /// </summary>
        public void Initialize(
			Pritatia.WeightAndCost.IWeightCostStudy weightCostStudy, 
			bool weightModuleEnabled,
            Pritatia.Stability.IStabilitySimulation designSimulation
        )
        {
            // Clears preflight state and the object list so a reused dialog starts fresh for each
            // run.
            _designSimulation = designSimulation;
            _weightCostStudy = weightCostStudy;
			_weightModuleEnabled = weightModuleEnabled;
            _preflightDone = false;
			// After clearing, objects from an earlier run have to be added again before the
			// bounding-box height reflects them.
			_rhinoObjectGuids.Clear();
		}

		public bool InAddObjects { get => _inAddObjects; private set => _inAddObjects = value; }

		public bool InPointsOfInterest { get => _inPointsOfInterest; private set => _inPointsOfInterest = value; }

		public bool InPreflight { get => _inPreflight; private set => _inPreflight = value; }

		public bool InSelectFloatPlane { get => _inSelectFloatPlane; private set => _inSelectFloatPlane = value; }

		public bool InCreateFloatPlane { get => _inCreateFloatPlane; private set => _inCreateFloatPlane = value; }

		public bool InAdjustMeshes { get => _inAdjustMeshes; private set => _inAdjustMeshes = value; }

		public System.Windows.Forms.RadioButton RadLCG { get => _radLCG; }

		public System.Windows.Forms.RadioButton RadTCG { get => _radTCG; }

		public System.Windows.Forms.TextBox TxtVCG { get => _txtVCG; }

		public System.Windows.Forms.TextBox TxtLCG { get => _txtLCG; }

		public System.Windows.Forms.TextBox TxtTCG { get => _txtTCG; }

		/// <summary>
		/// Returns the form's own list rather than a copy. Changes made through this property also
		/// change what the initial-height calculation sees.
		/// </summary>
		public System.Collections.Generic.SortedList<System.Guid, System.Guid> RhinoObjectGuids { get => _rhinoObjectGuids; }

		public HydrostaticResultsSortBy SortBy
		{
			get
			{
				// SelectedValue is null until the combo is bound and has a selection, so ByModel
				// is the fallback.
				if (_cmbSortBy.SelectedValue != null) return (HydrostaticResultsSortBy)_cmbSortBy.SelectedValue;
				return HydrostaticResultsSortBy.ByModel;
			}
		}

		/// <summary>
		/// The state handler runs first, so unit labels, enablement, the computed initial height
		/// and the error icons reflect Initialize's arguments and the current object list.
		/// </summary>
		private void HydrostaticsForm_Load(object sender, System.EventArgs e)
		{
			// The In* flags are reset on every load. The caller reads them after a Retry result to
			// learn which action the user asked for.
			_chkTransform_CheckedChanged(sender, e);
			InAddObjects = false;
			InPointsOfInterest = false;
			InPreflight = false;
			InSelectFloatPlane = false;
			InCreateFloatPlane = false;
			InAdjustMeshes = false;
			_toolTip.SetToolTip(_btnOrcaDesignCond, "Get Weight/CG from the design condition");
			_toolTip.SetToolTip(_btnCalcWeightCenter, "Get Weight/CG from the Weight/CG calculator");
			_toolTip.SetToolTip(_btnOrcaWeightCenter, "Get Weight/CG from MisaDex Weight/Cost Items");
			_toolTip.SetToolTip(_btnFloatPlane, "Select planar surface as float plane");
			_toolTip.SetToolTip(_btnCreateFloatPlane, "Create and select planar surface as float plane");
		}

		/// <summary>
		/// This button's DialogResult is Retry, so the dialog closes and the caller acts on
		/// InAddObjects.
		/// </summary>
		private void _btnAddObjects_Click(object sender, System.EventArgs e) => InAddObjects = true;

		private void _btnPreflight_Click(object sender, System.EventArgs e)
		{
			// Pre-Float has DialogResult Retry like the other action buttons. Calculate also calls
			// this handler with null arguments to take the same path.
			InPreflight = true;
			// Marks preflight as done, so Calculate will not ask again during this session of the
			// dialog.
			_preflightDone = true;
		}

		/// <summary>
		/// Both float-plane buttons close the dialog with Retry. SetFloatPlane is the method that
		/// accepts a plane and fills the sinkage, heel and trim boxes from it.
		/// </summary>
		private void _btnFloatPlane_Click(object sender, System.EventArgs e) => InSelectFloatPlane = true;

		private void _btnCreateFloatPlane_Click(object sender, System.EventArgs e) => InCreateFloatPlane = true;

		private void _btnAdjustMeshes_Click(object sender, System.EventArgs e) => InAdjustMeshes = true;

		/// <summary>
		/// A repeated id throws ArgumentException from SortedList. It is caught, and the list stays
		/// unchanged.
		/// </summary>
		public void AddGeometry(System.Guid guid)
		{
			try
			{
				_rhinoObjectGuids.Add(guid, guid);
			}
			catch (ArgumentException ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		public void SetFloatPlane(Rhino.Geometry.Plane plane)
		{
			if (!plane.IsValid) return;
			// The rotation is measured from the model's up vector, as reported by OrcaManager, to
			// the plane normal. The up vector is fetched once per coordinate.
			Rhino.Geometry.Vector3d from = new Rhino.Geometry.Vector3d(Pritatia.Utilities.OrcaManager.Instance.UpVector().x, Pritatia.Utilities.OrcaManager.Instance.UpVector().y, Pritatia.Utilities.OrcaManager.Instance.UpVector().z);
			// Keeps the plane normal in the same half-space as the reference vector, so the
			// derived heel and trim stay within ±90° rather than reading as an upside-down plane.
			if (Math.Abs(Rhino.Geometry.Vector3d.VectorAngle(from, plane.Normal)) > Math.PI / 2) plane.Flip();
			// Rotating the up vector onto the normal about the world origin expresses the plane's
			// tilt as one rotation. That rotation is then split into yaw, pitch and roll.
			Rhino.Geometry.Transform transform = Rhino.Geometry.Transform.Rotation(from, plane.Normal, new Rhino.Geometry.Point3d(0, 0, 0));
			double yaw;
			double pitch;
			double roll;
			// If the rotation cannot be split into yaw, pitch and roll, the text fields are left
			// as they were.
			if (!transform.GetYawPitchRoll(out yaw, out pitch, out roll)) return;
			// Roll, pitch and yaw are packed into X, Y and Z and mapped to ship axes. Heel takes
			// the negated X and trim the negated Y, each converted to display angle units.
			Rhino.Geometry.Vector3d vector3d = Pritatia.Utilities.OrcaManager.Instance.ShipComponents(new Rhino.Geometry.Vector3d(roll, pitch, yaw));
			// Height is the negated signed distance of the origin from the plane. For example, a
			// plane through (0,0,2) with normal +Z puts the origin at -2, so the field shows
			// "2.000".
			_txtPlaneHeight.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F3}", -plane.DistanceTo(new Rhino.Geometry.Point3d(0, 0, 0)));
			// The plane fields are written with the invariant culture and three decimals. The
			// weight and design-condition fills use the framework's current culture instead.
			_txtPlaneHeel.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay(FenleLio.Framework.DerivedDimension.PlaneAngle, -vector3d.X));
			_txtPlaneTrim.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay(FenleLio.Framework.DerivedDimension.PlaneAngle, -vector3d.Y));
			// Each radio whose state actually changes raises CheckedChanged, so the state handler
			// can run once per change before the explicit call below.
			_radPlaneHeight.Checked = true;
			// Each radio pair lives in its own panel, so checking these three switches every row
			// to plane input without touching the other rows.
			_radPlaneHeel.Checked = true;
			_radPlaneTrim.Checked = true;
			// Passing a null sender skips the sinkage-specific LCG/TCG swap and only refreshes
			// enablement, units and validation.
			_chkTransform_CheckedChanged(null, new System.EventArgs());
		}

		/// <summary>
		/// Central refresh for the check boxes and radios. It recomputes the initial height from
		/// the objects unless overridden, sets unit labels, and applies the row enablement rules
		/// outside custom mode. It always ends with validation.
		/// </summary>
		private void _chkTransform_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_chkOverrideHeight.Checked)
			{
				// The single box is passed by reference to each object in turn, so every found
				// object contributes to the same box.
				RMA.OpenNURBS.OnBoundingBox boundedbox = new RMA.OpenNURBS.OnBoundingBox();

				foreach (KeyValuePair<Guid, Guid> guid in RhinoObjectGuids)
				{
					// Objects that no longer exist in the active document return null and are left
					// out of the box.
					RMA.Rhino.MRhinoObject mRhinoObject = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().LookupObject(guid.Value);
					if (mRhinoObject != null)
					{
						mRhinoObject.GetTightBoundingBox(ref boundedbox, true);
					}
				}
				// With no objects found, the default bounding box is used as is.
				_txtInitialHeight.Text = Pritatia.Utilities.OrcaManager.Instance.Vertical(boundedbox.Center()).ToString(FenleLio.Framework.Globalization.CurrentCulture);
			}

			// Labels are re-read from the units manager on every call, so a unit change made in
			// the settings dialog shows once that dialog triggers this refresh.
			_stcUnitsDisplacement.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("weight");
			_stcUnitsLCG.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsTCG.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsVCG.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsHeight.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsHeel.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("plane angle");
			_stcUnitsTrim.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("plane angle");
			_stcUnitsInitialHeight.Text = Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().Label("length");

			if (!_chkCustom.Checked)
			{
				// LCG and TCG may only be chosen together with weight. Without weight they are
				// disabled.
				_radLCG.Enabled = _radDisplacement.Checked;
				_radTCG.Enabled = _radDisplacement.Checked;

				// Choosing sinkage while LCG or TCG is set moves those rows to trim or heel, since
				// they need a weight.
				if (sender == _radPlaneHeight && _radPlaneHeight.Checked)
				{
					if (_radLCG.Checked) _radPlaneTrim.Checked = true;
					if (_radTCG.Checked) _radPlaneHeel.Checked = true;
				}

				// Each text box and its unit label follow their own radio, so in every row only
				// the box whose radio is checked can be edited and validated.
				_txtDisplacement.Enabled = _radDisplacement.Checked;
				_txtLCG.Enabled = _radLCG.Checked;
				_txtTCG.Enabled = _radTCG.Checked;
				_txtPlaneHeight.Enabled = _radPlaneHeight.Checked;
				_txtPlaneHeel.Enabled = _radPlaneHeel.Checked;
				_txtPlaneTrim.Enabled = _radPlaneTrim.Checked;
				_stcUnitsDisplacement.Enabled = _radDisplacement.Checked;
				_stcUnitsLCG.Enabled = _radLCG.Checked;
				_stcUnitsTCG.Enabled = _radTCG.Checked;
				_stcUnitsHeight.Enabled = _radPlaneHeight.Checked;
				_stcUnitsHeel.Enabled = _radPlaneHeel.Checked;
				_stcUnitsTrim.Enabled = _radPlaneTrim.Checked;

				// VCG is needed for any weight/CG input, or for righting arms even when every row
				// is a plane value.
				_txtVCG.Enabled = ((_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked || _chkRightingArm.Checked) ? true : false);
				_lblVCG.Enabled = ((_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked || _chkRightingArm.Checked) ? true : false);
				_stcUnitsVCG.Enabled = ((_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked || _chkRightingArm.Checked) ? true : false);
				// Initial-height override only applies to weight/CG input. For example, with
				// Weight checked and override unchecked, the height box is disabled and CheckInput
				// skips it. With all rows in plane mode, the override box is disabled too.
				_chkOverrideHeight.Enabled = ((_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked) ? true : false);
				_stcUnitsInitialHeight.Enabled = ((_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked) ? _chkOverrideHeight.Checked : false);
				_txtInitialHeight.Enabled = ((_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked) ? _chkOverrideHeight.Checked : false);
				// The design-condition button needs only a simulation. The calculator button needs
				// some weight/CG input. The MisaDex totals button needs that plus the weight
				// module and a study.
				_btnOrcaDesignCond.Enabled = _designSimulation != null;
				_btnCalcWeightCenter.Enabled = _radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked;
				_btnOrcaWeightCenter.Enabled = ((_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked) ? (_weightModuleEnabled && _weightCostStudy != null) : false);

				// The float-plane buttons stay enabled while any row is in plane mode, and are
				// disabled only when all three rows use weight/CG.
				_btnFloatPlane.Enabled = _radPlaneHeight.Checked || _radPlaneTrim.Checked || _radPlaneHeel.Checked;
				_btnCreateFloatPlane.Enabled = _radPlaneHeight.Checked || _radPlaneTrim.Checked || _radPlaneHeel.Checked;
			}

			// These lines sit outside the custom-mode guard, so they also apply while the custom
			// grid is in use.
			_txtHeelAngles.Enabled = _chkRightingArm.Checked;
			_chkFullOutput.Enabled = _chkRightingArm.Checked;

			// Inserting water planes and transforming the model exclude each other. Checking one
			// disables the other.
			_chkInsertPlane.Enabled = _chkTransform.Checked ? false : true;
			_chkTransform.Enabled = !_chkInsertPlane.Checked;
			_txtCSVFile.Enabled = _chkWriteToCSV.Checked;
			_btnCSVFile.Enabled = _chkWriteToCSV.Checked;

			// Every state change re-runs validation, so error icons follow the enabled fields.
			CheckInput();
		}

		/// <summary>
		/// Turning override off recalculates the initial height from the object list using the z of
		/// the box centre. The shared refresh below then repeats the calculation with Vertical and
		/// writes its own result into the same box.
		/// </summary>
		private void _chkOverrideHeight_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_chkOverrideHeight.Checked)
			{
				RMA.OpenNURBS.OnBoundingBox boundedbox = new RMA.OpenNURBS.OnBoundingBox();

				foreach (System.Collections.Generic.KeyValuePair<Guid, Guid> guid in RhinoObjectGuids)
				{
					RMA.Rhino.MRhinoObject mRhinoObject = RMA.Rhino.RhUtil.RhinoApp().ActiveDoc().LookupObject(guid.Value);
					if (mRhinoObject != null)
					{
						mRhinoObject.GetTightBoundingBox(ref boundedbox, true);
					}
				}

				_txtInitialHeight.Text = boundedbox.Center().z.ToString(FenleLio.Framework.Globalization.CurrentCulture);
			}

			_chkTransform_CheckedChanged(sender, e);
		}

		/// <summary>
		/// The refresh, with its validation, runs before the grid's Rollover is switched to match
		/// the righting-arm box.
		/// </summary>
		private void _chkRightingArm_CheckedChanged(object sender, System.EventArgs e)
		{
			_chkTransform_CheckedChanged(sender, e);
			_gridConditions.Rollover = _chkRightingArm.Checked;
		}

		private void _btnMisaDexUnits_Click(object sender, System.EventArgs e)
		{
			// Give them one last chance to enter UoM
			if (new OrcaSettingsForm().ShowDialog() == DialogResult.OK) _chkTransform_CheckedChanged(sender, e);
		}

		private void _btnPOI_Click(object sender, System.EventArgs e) => InPointsOfInterest = true;

		private void HydrostaticsForm_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			// The help file is looked up beside the plug-in assembly. Both help events open the
			// same topic id.
			string chmFilename = System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/Help/Misadex.chm";
			string location = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", chmFilename);
			System.Windows.Forms.Help.ShowHelp(this, location, HelpNavigator.TopicId, "1280");
			// Cancelling stops the form from entering the "?" help-cursor mode after the file is
			// opened.
			e.Cancel = true;
		}

        /// <summary>
        /// Raised on F1. It shows the same help file and topic as the title-bar help button.
        /// </summary>
        private void HydrostaticsForm_HelpRequested(object sender, HelpEventArgs e)
        {
            string chmFilename = System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/Help/Misadex.chm";
            string location = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", chmFilename);
            System.Windows.Forms.Help.ShowHelp(this, location, HelpNavigator.TopicId, "1280");
        }

        /// <summary>
        /// Every input text box in the designer hooks this handler, not only the heel angles box.
        /// Since e.Cancel is never set, focus can always leave a field with errors. Calculate
        /// re-checks before it closes.
        /// </summary>
        private void _txtHeelAngles_Validating(object sender, System.ComponentModel.CancelEventArgs e) => CheckInput();

		/// <summary>
		/// Rebuilds the error icons for every enabled field and recomputes _inputValid. In custom
		/// mode it also consults the grid and its enabled conditions.
		/// </summary>
		private void CheckInput()
		{
			// Starts clean each time. Only enabled fields are checked, so disabled boxes may hold
			// anything.
			_errorProvider.Clear();
			_inputValid = true;

			// Displacement is the only list that gets a range check after parsing. For example,
			// "5,-1" gets the sign error.
			if (_txtDisplacement.Enabled)
			{
				bool badDisplacement = false;
				try
				{
					System.Collections.Generic.IList<double> displacements = null;
					// If parsing fails and leaves the list null, the foreach throws. The catch
					// then reports the list format error, replacing the sign error.
					badDisplacement = !UtilityMethods.ProcessMultivalueString(_txtDisplacement.Text, ref displacements);
					foreach (double displacement in displacements)
					{
						// Zero is accepted; only negative values are rejected.
						if (displacement < 0)
						{
							_errorProvider.SetError(_txtDisplacement, "All displacements must be positive.");
							_inputValid = false;
							break;
						}
					}
				}
				catch
				{
					badDisplacement = true;
				}
				if (badDisplacement)
				{
					_errorProvider.SetError(_txtDisplacement, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			// The remaining list boxes share one pattern: a false return from the parser, or any
			// exception, marks the box with the list-format message and clears _inputValid.
			if (_txtHeelAngles.Enabled)
			{
				bool badHeelAngles = false;
				try
				{
					System.Collections.Generic.IList<double> heelAngles = null;
					badHeelAngles = !UtilityMethods.ProcessMultivalueString(_txtHeelAngles.Text, ref heelAngles);
				}
				catch
				{
					badHeelAngles = true;
				}
				if (badHeelAngles)
				{
					_errorProvider.SetError(_txtHeelAngles, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			if (_txtPlaneHeight.Enabled)
			{
				bool badPlaneHeight = false;
				try
				{
					System.Collections.Generic.IList<double> planeHeights = null;
					badPlaneHeight = !UtilityMethods.ProcessMultivalueString(_txtPlaneHeight.Text, ref planeHeights);
				}
				catch
				{
					badPlaneHeight = true;
				}
				if (badPlaneHeight)
				{
					_errorProvider.SetError(_txtPlaneHeight, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			if (_txtLCG.Enabled)
			{
				bool badLCG = false;
				try
				{
					System.Collections.Generic.IList<double> lcgs = null;
					badLCG = !UtilityMethods.ProcessMultivalueString(_txtLCG.Text, ref lcgs);
				}
				catch
				{
					badLCG = true;
				}
				if (badLCG)
				{
					_errorProvider.SetError(_txtLCG, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			if (_txtPlaneTrim.Enabled)
			{
				bool badPlaneTrim = false;
				try
				{
					System.Collections.Generic.IList<double> planeTrims = null;
					badPlaneTrim = !UtilityMethods.ProcessMultivalueString(_txtPlaneTrim.Text, ref planeTrims);
				}
				catch
				{
					badPlaneTrim = true;
				}
				if (badPlaneTrim)
				{
					_errorProvider.SetError(_txtPlaneTrim, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			if (_txtTCG.Enabled)
			{
				bool badTCG = false;
				try
				{
					System.Collections.Generic.IList<double> tcgs = null;
					badTCG = !UtilityMethods.ProcessMultivalueString(_txtTCG.Text, ref tcgs);
				}
				catch
				{
					badTCG = true;
				}
				if (badTCG)
				{
					_errorProvider.SetError(_txtTCG, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			if (_txtPlaneHeel.Enabled)
			{
				bool badPlaneHeel = false;
				try
				{
					System.Collections.Generic.IList<double> planeHeels = null;
					badPlaneHeel = !UtilityMethods.ProcessMultivalueString(_txtPlaneHeel.Text, ref planeHeels);
				}
				catch
				{
					badPlaneHeel = true;
				}
				if (badPlaneHeel)
				{
					_errorProvider.SetError(_txtPlaneHeel, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			if (_txtVCG.Enabled)
			{
				bool badVCG = false;
				try
				{
					System.Collections.Generic.IList<double> vcgs = null;
					badVCG = !UtilityMethods.ProcessMultivalueString(_txtVCG.Text, ref vcgs);
				}
				catch
				{
					badVCG = true;
				}
				if (badVCG)
				{
					_errorProvider.SetError(_txtVCG, "Expecting a comma-separated list.");
					_inputValid = false;
				}
			}

			if (_txtInitialHeight.Enabled)
			{
				try
				{
					// Unlike the others, this box takes one number in the current culture. A list
					// is rejected.
					double.Parse(_txtInitialHeight.Text, FenleLio.Framework.Globalization.CurrentCulture);
				}
				catch
				{
					_errorProvider.SetError(_txtInitialHeight, "Expecting a single initial height value.");
					_inputValid = false;
				}
			}

			// The grid is only checked in custom mode.
			if (!_chkCustom.Checked) return;

			// The full grid check runs only when Calculate has focus, so editing other fields does
			// not trigger grid errors.
			if (this.ActiveControl == this._btnCalculate)
			{
				// When Calculate is clicked it holds focus, so this branch runs from Calculate's
				// own CheckInput call.
				_gridConditions.CheckGrid(false);
			}

			if (!_gridConditions.IsValid)
			{
				_inputValid = false;
				return;
			}

			// A null result means no condition is enabled. The user is warned, but the input is
			// still counted as valid.
			if (OperationalObjectives != null) return;

			// CheckInput runs on every state change and field validation. While no condition is
			// enabled, this message can appear on each of those calls.
			System.Windows.Forms.MessageBox.Show("No conditions are enabled, hydrostatics will not run.", "Custom Condition Definition Error");
		}

        /// <summary>
        /// Runs before the dialog closes. The button's OK result is either kept, replaced by None
        /// to stay open, or replaced by Retry to hand over to preflight.
        /// </summary>
        private void _btnCalculate_Click(object sender, System.EventArgs e)
        {
            this.CheckInput();
            if (!this._inputValid)
            {
                // Calculate's own DialogResult is OK. Setting None keeps the dialog open.
                this.DialogResult = DialogResult.None;
                return;
            }

            // When preflight is required and not yet done, the user is asked. Yes closes with
            // Retry as if Pre-Float had been pressed. Any other answer keeps the dialog open. The
            // dialog may also switch off the requirement.
            if (Pritatia.Utilities.OrcaManager.Instance.GetRequirePreFloat() && !this._preflightDone)
            {
                PrefloatCheckForm prefloatCheckForm = new PrefloatCheckForm();
                DialogResult dialogResult = prefloatCheckForm.ShowDialog();
                if (prefloatCheckForm.DisableRequiredPreflight)
                {
                    // The opt-out is saved even if the user then declines the preflight.
                    Pritatia.Utilities.OrcaManager.Instance.SetRequirePreFloat(false);
                }
                if (dialogResult != DialogResult.Yes)
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
                // Sets InPreflight and _preflightDone the same way the Pre-Float button does, so
                // the caller sees the usual preflight request.
                this._btnPreflight_Click(null, null);
                this.DialogResult = DialogResult.Retry;
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

		/// <summary>
		/// Feeds the study's components to the calculator and writes the resulting weight and
		/// centre into the four boxes with three decimals. It then brings the study in line with
		/// the calculator's edited component list.
		/// </summary>
		private void _btnCalcWeightCenter_Click(object sender, System.EventArgs e)
		{
			if (_weightCostStudy == null) return;
			System.Collections.Generic.IDictionary<Pritatia.WeightAndCost.IOrcaWeightCostComponent, string> components = _weightCostStudy.GetComponentNames();
			// Records the pre-edit components by id. After the calculator closes, matches are
			// updated, new ones are added, and whatever is left over was removed by the user and
			// is deleted here. Duplicate ids in the study make Add throw.
			System.Collections.Generic.IDictionary<System.Guid, Pritatia.WeightAndCost.IOrcaWeightCostComponent> componentsByGuid = new System.Collections.Generic.Dictionary<System.Guid, Pritatia.WeightAndCost.IOrcaWeightCostComponent>();
			foreach (System.Collections.Generic.KeyValuePair<Pritatia.WeightAndCost.IOrcaWeightCostComponent, string> component in components)
			{
				componentsByGuid.Add(component.Key.Guid, component.Key);
			}
			WeightCalculatorForm weightCalculatorForm = new WeightCalculatorForm(components);
			// Cancel leaves both the fields and the study untouched.
			if (weightCalculatorForm.ShowDialog() != DialogResult.OK) return;
			_txtDisplacement.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.Weight);
			// X, Y and Z of the centre of mass fill LCG, TCG and VCG, in that order.
			_txtLCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.CenterOfMass.X);
			_txtTCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.CenterOfMass.Y);
			_txtVCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.CenterOfMass.Z);
            foreach (System.Collections.Generic.KeyValuePair<Pritatia.WeightAndCost.IOrcaWeightCostComponent, string> keyValue in weightCalculatorForm.OrcaComponents)
            {
                // Example: the study held A and B, and the calculator returns A and C. A is
                // updated and renamed, C is added, and B stays in the map to be removed below.
                if (componentsByGuid.ContainsKey(keyValue.Key.Guid))
                {
                    Pritatia.Utilities.OrcaManager.Instance.Update(keyValue.Key);
                    _weightCostStudy.RenameComponent(keyValue.Key, keyValue.Value);
                    componentsByGuid.Remove(keyValue.Key.Guid);
                }
                else
                {
                    Pritatia.Utilities.OrcaManager.Instance.AddInstance(keyValue.Key);
                    _weightCostStudy.AddComponent(keyValue.Value, keyValue.Key, true);
                }
            }
            foreach (System.Collections.Generic.KeyValuePair<System.Guid, Pritatia.WeightAndCost.IOrcaWeightCostComponent> keyPair in componentsByGuid)
            {
                // Leftovers are removed from the study before OrcaManager deletes them.
                _weightCostStudy.RemoveComponent(keyPair.Value);
                FenleLio.Framework.IReferenceable referenceable = keyPair.Value;
                Pritatia.Utilities.OrcaManager.Instance.Delete(ref referenceable);
            }
        }

        /// <summary>
        /// Reads the study's weight total and centre, converts them to display units and writes
        /// them with three decimals. The state refresh runs whether or not the module is enabled.
        /// </summary>
        private void _btnOrcaWeightCenter_Click(object sender, System.EventArgs e)
        {
            bool showInformation = false;
            System.Windows.Forms.Cursor current = System.Windows.Forms.Cursor.Current;
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                if (_weightModuleEnabled && _weightCostStudy != null)
                {
                    showInformation = true;
                    // useValues starts true, so a successful read always writes the four fields.
                    bool useValues = true;
                    double weight = 0;
                    FenleLio.Geometry.IPoint3d center = null;
                    double extra1 = 0;
                    double extra2 = 0;
                    // A null return means the totals failed. Answering Yes still writes whatever
                    // weight and center hold.
                    if (this._weightCostStudy.GetWeightTotalCenterG(true, ref weight, ref center, ref extra1, ref extra2) == null)
                    {
                        showInformation = false;
                        if (DialogResult.No == MessageBox.Show("Failed to compute MisaDex weight totals.\nShould default values be used?", "MisaDex Error", MessageBoxButtons.YesNo, MessageBoxIcon.Hand))
                            useValues = false;
                    }
                    if (useValues)
                    {
                        _txtDisplacement.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("weight", weight));
                        _txtLCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("length", center.X));
                        _txtTCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("length", center.Y));
                        _txtVCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", Pritatia.Utilities.OrcaManager.Instance.GetUnitsManager().ToDisplay("length", center.Z));
                    }
                }
                // Refreshes the controls and validation before the cursor is restored.
                this._chkTransform_CheckedChanged(sender, e);
            }
            finally
            {
                // The cursor is restored even if reading the totals throws.
                System.Windows.Forms.Cursor.Current = current;
            }
            // The reminder about partial-vessel totals is shown only after a successful read.
            if (!showInformation)
                return;
            MessageBox.Show("The computed weight and CG totals that are shown represent the total\nof all of the currently defined weight/cost objects, which may not be\nthe same objects selected for hydrostatics. If the weight/cost objects\nrepresent just half of the vessel, you will need to double the weight\nand adjust the TCG.", "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void _chkWriteToCSV_CheckedChanged(object sender, System.EventArgs e) => _chkTransform_CheckedChanged(sender, e);

        private void _btnCSVFile_Click(object sender, System.EventArgs e)
		{
			// OverwritePrompt is off, so picking an existing file gives no warning here.
			if (_saveFileDialog.ShowDialog(this) != DialogResult.OK) return;
            _txtCSVFile.Text = _saveFileDialog.FileName;
        }

        /// <summary>
        /// Opens the tutorial page by name in the same help file, rather than by the numbered topic
        /// the help button uses.
        /// </summary>
        private void _linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string chmFilename = System.IO.Path.GetDirectoryName(Pritatia.PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location) + "/Help/Misadex.chm";
			string location = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", chmFilename);

			System.Windows.Forms.Help.ShowHelp(this, location, HelpNavigator.Topic, "hydrostatics__stability_tutorial.htm");
		}

		private void _chkCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			// Custom mode disables every control inside the three input panels, plus the VCG and
			// fill buttons outside them.
			bool isCustom = _chkCustom.Checked;

			foreach (System.Windows.Forms.Control panelControl in this.Controls)
			{
				if (panelControl is System.Windows.Forms.Panel)
				{
					foreach (System.Windows.Forms.Control childControl in panelControl.Controls)
					{
						// When custom mode is switched off, this enables every row control. The
						// refresh at the end then disables those whose radio is not checked.
						childControl.Enabled = !isCustom;
					}
				}
			}
			_txtVCG.Enabled = !isCustom;
			_btnCalcWeightCenter.Enabled = !isCustom;
			_btnOrcaWeightCenter.Enabled = !isCustom;
			_btnFloatPlane.Enabled = !isCustom;

			if (isCustom)
			{
				// Full size brings the grid area back into view and makes the form resizable. The
				// grid is anchored on all four sides, so it grows with the form.
				this.Height = _fullHeight;
				this.Width = _fullWidth;
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
				foreach (System.Windows.Forms.Control gridControl in _gridConditions.Controls)
				{
					gridControl.Enabled = true;
				}

				// Only asks before overwriting when the grid has more than one row. A grid of one
				// row or fewer is filled without asking.
				if (_gridConditions.RowsCount <= 1 || System.Windows.Forms.MessageBox.Show("Repopulate custom conditions?", "MisaDex", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
				{
					// Each row passes the values of whichever radio is checked, along with flags
					// saying which kind they are.
					string firstValues = _radDisplacement.Checked ? _txtDisplacement.Text : _txtPlaneHeight.Text;
					string secondValues = _radLCG.Checked ? _txtLCG.Text : _txtPlaneTrim.Text;
					string thirdValues = _radTCG.Checked ? _txtTCG.Text : _txtPlaneHeel.Text;
					_gridConditions.RepopulateConditionList(_radDisplacement.Checked, firstValues, _radLCG.Checked, secondValues, _radTCG.Checked, thirdValues, _txtVCG.Text);
				}

				// Runs a quiet grid check so error marks appear at once.
				_gridConditions.CheckGrid(false);
			}
			else
			{
				// Saves any resizing the user did in custom mode before shrinking, so the next
				// switch restores it.
				_fullWidth = this.Width;
				_fullHeight = this.Height;
				this.Height = _compactHeight;
				this.Width = _compactWidth;
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			}

			// In custom mode the refresh skips the row rules, so the panels stay disabled. It
			// still runs CheckInput, which then includes the grid checks.
			_chkTransform_CheckedChanged(sender, e);
		}

        /// <summary>
        /// CheckInput reads a null from this property as the sign that no custom condition is
        /// enabled.
        /// </summary>
        public IDictionary<string, FenleLio.ProductModel.IOperationalObjective> OperationalObjectives { get => _gridConditions.OperationalObjectives; }

		/// <summary>
		/// Copies the description, mirror flag, override flag, initial height and controller
		/// setpoints from the design simulation into the fields. It then puts every row into either
		/// weight/CG or plane input.
		/// </summary>
		private void _btnOrcaDesignCond_Click(object sender, System.EventArgs e)
		{
            if (_designSimulation != null)
            {
                Pritatia.Utilities.OrcaManager orcaManager = Pritatia.Utilities.OrcaManager.Instance;
                bool usePlaneInput = true;
                try
                {
                    this._txtDescription.Text = string.Copy(this._designSimulation.Analysis.GetDescription());
                    this._chkMirror.Checked = this._designSimulation.MirrorGeometry;
                    this._chkOverrideHeight.Checked = this._designSimulation.OverrideInitialHeight;
                    // The stored initial Z is negated and given the sign from OrcaManager before
                    // conversion to length units.
                    this._txtInitialHeight.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0}", orcaManager.GetUnitsManager().ToDisplay("length", -this._designSimulation.InitialState.Z * Math.Sign(Pritatia.Utilities.OrcaManager.Instance.Vertical(Pritatia.Utilities.OrcaManager.Instance.UpVector()))));
                    string[] propertyNames = new string[7] { "Mass", "LCG", "TCG", "VCG", "Z", "Theta", "Phi" };
                    string[] unit = new string[7] { "weight", "length", "length", "length", "length", "plane angle", "plane angle" };
                    Control[] textBoxes = new Control[7] { this._txtDisplacement, this._txtLCG, this._txtTCG, this._txtVCG, this._txtPlaneHeight, this._txtPlaneTrim, this._txtPlaneHeel };
                    // The four parallel arrays are indexed together: name, unit kind, target text
                    // box and the factor each setpoint is multiplied by before unit conversion.
                    // Their order must stay aligned. Z always gets -1.
                    double[] factors = new double[7] { orcaManager.GetGravitationalConstant(), -Math.Sign(orcaManager.Longitudinal(orcaManager.ForwardVector())), Math.Sign(orcaManager.Transverse(orcaManager.PortVector())), Math.Sign(orcaManager.Vertical(orcaManager.UpVector())), -1.0, Math.Sign(orcaManager.Transverse(orcaManager.PortVector())), -Math.Sign(orcaManager.Longitudinal(orcaManager.ForwardVector())) };
                    // Controllers are matched by qualifier type. If two controllers name the same
                    // property, the later one overwrites the box the earlier one filled.
                    foreach (FenleLio.ProductModel.IOperationalObjective objective in ((FenleLio.ProductModel.ISimulation)_designSimulation).Scenario.OperationalObjectives)
                    {
                        foreach (FenleLio.Framework.Business.ObjectQualifier objectQualifier in objective.Controllers)
                        {
                            object setPointValue = null;
                            object propertyValue = null;
                            if (objectQualifier.QualifiedType == typeof(FenleLio.ProductModel.MassController))
                            {
                                if (objectQualifier.ContainsQualifier("SetPoint") && objectQualifier.ContainsQualifier("MassProperty"))
                                {
                                    setPointValue = objectQualifier.GetQualifierValue("SetPoint");
                                    propertyValue = objectQualifier.GetQualifierValue("MassProperty");
                                    // Any mass controller on something other than VCG means the
                                    // condition is given by weight/CG, so the plane radios are not
                                    // selected below.
                                    if (!string.Equals(propertyValue.ToString(), "VCG"))
                                        usePlaneInput = false;
                                }
                            }
                            else if (objectQualifier.QualifiedType == typeof(FenleLio.ProductModel.StateController))
                            {
                                if (objectQualifier.ContainsQualifier("SetPoint") && objectQualifier.ContainsQualifier("StateVariable"))
                                {
                                    setPointValue = objectQualifier.GetQualifierValue("SetPoint");
                                    propertyValue = objectQualifier.GetQualifierValue("StateVariable");
                                }
                            }

                            if (setPointValue == null || propertyValue == null) continue;
                            // Only setpoints stored as double with a string name are copied; any
                            // other qualifier is skipped silently.
                            if (setPointValue.GetType() != typeof(double) || propertyValue.GetType() != typeof(string)) continue;

                            double setPoint = (double)setPointValue;
                            string propertyName = (string)propertyValue;
                            for (int index = 0; index < propertyNames.GetLength(0); ++index)
                            {
                                // Names match case-insensitively, so "lcg" and "LCG" both fill the
                                // LCG box.
                                if (string.Compare(propertyNames[index], propertyName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                                {
                                    // Example: an LCG setpoint of 5, with a forward vector whose
                                    // longitudinal part is positive, gets factor -1. So -5 is
                                    // converted to display length and written as "-5.000" in the
                                    // current culture's format.
                                    textBoxes[index].Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", orcaManager.GetUnitsManager().ToDisplay(unit[index], setPoint * factors[index]));
                                }
                            }
                        }
                    }
                    // When usePlaneInput is true, every row uses plane input; when it is false, every row
                    // uses weight/CG. Rows are never mixed.
                    this._radDisplacement.Checked = !usePlaneInput;
                    this._radLCG.Checked = !usePlaneInput;
                    this._radTCG.Checked = !usePlaneInput;
                    this._radPlaneHeight.Checked = usePlaneInput;
                    this._radPlaneTrim.Checked = usePlaneInput;
                    this._radPlaneHeel.Checked = usePlaneInput;
                    this._txtDisplacement.Enabled = !usePlaneInput;
                    this._txtLCG.Enabled = !usePlaneInput;
                    this._txtTCG.Enabled = !usePlaneInput;
                    this._txtPlaneHeight.Enabled = usePlaneInput;
                    this._txtPlaneTrim.Enabled = usePlaneInput;
                    this._txtPlaneHeel.Enabled = usePlaneInput;
                    this._chkTransform_CheckedChanged(sender, e);
                }
                catch
                {
                    // An exception part way through leaves every field written so far with its new
                    // value. Only this message reports the failure.
                    System.Windows.Forms.MessageBox.Show("MisaDex ran into an issue while getting the design condition.\nPlease check your values before proceeding.", "MisaDex Message", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }
            else {
				System.Windows.Forms.MessageBox.Show("No Design Condition was found.", "MisaDex Message", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
		}

        private void _toolTip_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container also releases the error provider and both tooltips, which
            // were created with it.
            if (components != null && disposing)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._chkMirror = new System.Windows.Forms.CheckBox();
            this._btnAddObjects = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnCalculate = new System.Windows.Forms.Button();
            this._txtPlaneTrim = new System.Windows.Forms.TextBox();
            this._txtLCG = new System.Windows.Forms.TextBox();
            this._txtDisplacement = new System.Windows.Forms.TextBox();
            this._txtDescription = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._radDisplacement = new System.Windows.Forms.RadioButton();
            this._radPlaneHeight = new System.Windows.Forms.RadioButton();
            this._radLCG = new System.Windows.Forms.RadioButton();
            this._radPlaneTrim = new System.Windows.Forms.RadioButton();
            this._txtPlaneHeight = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._stcUnitsDisplacement = new System.Windows.Forms.Label();
            this._stcUnitsHeight = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._radTCG = new System.Windows.Forms.RadioButton();
            this._txtPlaneHeel = new System.Windows.Forms.TextBox();
            this._radPlaneHeel = new System.Windows.Forms.RadioButton();
            this._txtTCG = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this._stcUnitsLCG = new System.Windows.Forms.Label();
            this._stcUnitsTrim = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this._stcUnitsTCG = new System.Windows.Forms.Label();
            this._stcUnitsHeel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._txtInitialHeight = new System.Windows.Forms.TextBox();
            this._txtVCG = new System.Windows.Forms.TextBox();
            this._lblVCG = new System.Windows.Forms.Label();
            this._chkOverrideHeight = new System.Windows.Forms.CheckBox();
            this._chkRightingArm = new System.Windows.Forms.CheckBox();
            this._txtHeelAngles = new System.Windows.Forms.TextBox();
            this._stcUnitsInitialHeight = new System.Windows.Forms.Label();
            this._stcUnitsVCG = new System.Windows.Forms.Label();
            this._chkFullOutput = new System.Windows.Forms.CheckBox();
            this._chkInsertPlane = new System.Windows.Forms.CheckBox();
            this._btnMisaDexUnits = new System.Windows.Forms.Button();
            this._chkTransform = new System.Windows.Forms.CheckBox();
            this._btnPOI = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._chkWriteToCSV = new System.Windows.Forms.CheckBox();
            this._txtCSVFile = new System.Windows.Forms.TextBox();
            this._btnCSVFile = new System.Windows.Forms.Button();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._linkLabel = new System.Windows.Forms.LinkLabel();
            this._toolTipHelp = new System.Windows.Forms.ToolTip(this.components);
            this._chkCustom = new System.Windows.Forms.CheckBox();
            this._btnPreflight = new System.Windows.Forms.Button();
            this._gridConditions = new Pritatia.CustomConditionsControl();
            this._cmbSortBy = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this._btnOrcaDesignCond = new System.Windows.Forms.Button();
            this._btnCalcWeightCenter = new System.Windows.Forms.Button();
            this._btnOrcaWeightCenter = new System.Windows.Forms.Button();
            this._btnFloatPlane = new System.Windows.Forms.Button();
            this._btnCreateFloatPlane = new System.Windows.Forms.Button();
            this._btnAdjustMeshes = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _chkMirror
            // 
            this._chkMirror.AutoSize = true;
            this._chkMirror.Location = new System.Drawing.Point(13, 198);
            this._chkMirror.Margin = new System.Windows.Forms.Padding(2);
            this._chkMirror.Name = "_chkMirror";
            this._chkMirror.Size = new System.Drawing.Size(143, 17);
            this._chkMirror.TabIndex = 10;
            this._chkMirror.Text = "Mirror About Centerplane";
            this._chkMirror.UseVisualStyleBackColor = true;
            // 
            // _btnAddObjects
            // 
            this._btnAddObjects.AutoSize = true;
            this._btnAddObjects.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnAddObjects.Location = new System.Drawing.Point(246, 379);
            this._btnAddObjects.Margin = new System.Windows.Forms.Padding(2);
            this._btnAddObjects.Name = "_btnAddObjects";
            this._btnAddObjects.Size = new System.Drawing.Size(84, 23);
            this._btnAddObjects.TabIndex = 24;
            this._btnAddObjects.Text = "Add Objects...";
            this._btnAddObjects.UseVisualStyleBackColor = true;
            this._btnAddObjects.Click += new System.EventHandler(this._btnAddObjects_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(174, 379);
            this._btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(68, 23);
            this._btnCancel.TabIndex = 23;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnCalculate
            // 
            this._btnCalculate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this._btnCalculate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnCalculate.Location = new System.Drawing.Point(102, 379);
            this._btnCalculate.Margin = new System.Windows.Forms.Padding(2);
            this._btnCalculate.Name = "_btnCalculate";
            this._btnCalculate.Size = new System.Drawing.Size(68, 23);
            this._btnCalculate.TabIndex = 22;
            this._btnCalculate.Text = "Calculate";
            this._btnCalculate.UseVisualStyleBackColor = false;
            this._btnCalculate.Click += new System.EventHandler(this._btnCalculate_Click);
            // 
            // _txtPlaneTrim
            // 
            this._txtPlaneTrim.Location = new System.Drawing.Point(389, 3);
            this._txtPlaneTrim.Margin = new System.Windows.Forms.Padding(2);
            this._txtPlaneTrim.Name = "_txtPlaneTrim";
            this._txtPlaneTrim.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneTrim.TabIndex = 3;
            this._txtPlaneTrim.Text = "0";
            this._txtPlaneTrim.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // _txtLCG
            // 
            this._txtLCG.Location = new System.Drawing.Point(103, 3);
            this._txtLCG.Margin = new System.Windows.Forms.Padding(2);
            this._txtLCG.Name = "_txtLCG";
            this._txtLCG.Size = new System.Drawing.Size(76, 20);
            this._txtLCG.TabIndex = 1;
            this._txtLCG.Text = "0";
            this._txtLCG.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // _txtDisplacement
            // 
            this._txtDisplacement.Location = new System.Drawing.Point(103, 3);
            this._txtDisplacement.Margin = new System.Windows.Forms.Padding(2);
            this._txtDisplacement.Name = "_txtDisplacement";
            this._txtDisplacement.Size = new System.Drawing.Size(76, 20);
            this._txtDisplacement.TabIndex = 1;
            this._txtDisplacement.Text = "0";
            this._txtDisplacement.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // _txtDescription
            // 
            this._txtDescription.Location = new System.Drawing.Point(105, 10);
            this._txtDescription.Margin = new System.Windows.Forms.Padding(2);
            this._txtDescription.Name = "_txtDescription";
            this._txtDescription.Size = new System.Drawing.Size(363, 20);
            this._txtDescription.TabIndex = 0;
            this._txtDescription.Text = "Hydrostatics & Stability Analysis";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 12);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Description";
            // 
            // _radDisplacement
            // 
            this._radDisplacement.AutoSize = true;
            this._radDisplacement.Location = new System.Drawing.Point(10, 4);
            this._radDisplacement.Margin = new System.Windows.Forms.Padding(2);
            this._radDisplacement.Name = "_radDisplacement";
            this._radDisplacement.Size = new System.Drawing.Size(70, 17);
            this._radDisplacement.TabIndex = 0;
            this._radDisplacement.Text = "Weight(s)";
            this._radDisplacement.UseVisualStyleBackColor = true;
            this._radDisplacement.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _radPlaneHeight
            // 
            this._radPlaneHeight.AutoSize = true;
            this._radPlaneHeight.Checked = true;
            this._radPlaneHeight.Location = new System.Drawing.Point(264, 4);
            this._radPlaneHeight.Margin = new System.Windows.Forms.Padding(2);
            this._radPlaneHeight.Name = "_radPlaneHeight";
            this._radPlaneHeight.Size = new System.Drawing.Size(107, 17);
            this._radPlaneHeight.TabIndex = 2;
            this._radPlaneHeight.TabStop = true;
            this._radPlaneHeight.Text = "Model Sinkage(s)";
            this._radPlaneHeight.UseVisualStyleBackColor = true;
            this._radPlaneHeight.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _radLCG
            // 
            this._radLCG.AutoSize = true;
            this._radLCG.Location = new System.Drawing.Point(10, 4);
            this._radLCG.Margin = new System.Windows.Forms.Padding(2);
            this._radLCG.Name = "_radLCG";
            this._radLCG.Size = new System.Drawing.Size(57, 17);
            this._radLCG.TabIndex = 0;
            this._radLCG.Text = "LCG(s)";
            this._radLCG.UseVisualStyleBackColor = true;
            this._radLCG.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _radPlaneTrim
            // 
            this._radPlaneTrim.AutoSize = true;
            this._radPlaneTrim.Checked = true;
            this._radPlaneTrim.Location = new System.Drawing.Point(264, 4);
            this._radPlaneTrim.Margin = new System.Windows.Forms.Padding(2);
            this._radPlaneTrim.Name = "_radPlaneTrim";
            this._radPlaneTrim.Size = new System.Drawing.Size(88, 17);
            this._radPlaneTrim.TabIndex = 2;
            this._radPlaneTrim.TabStop = true;
            this._radPlaneTrim.Text = "Model Trim(s)";
            this._radPlaneTrim.UseVisualStyleBackColor = true;
            this._radPlaneTrim.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _txtPlaneHeight
            // 
            this._txtPlaneHeight.Location = new System.Drawing.Point(389, 3);
            this._txtPlaneHeight.Margin = new System.Windows.Forms.Padding(2);
            this._txtPlaneHeight.Name = "_txtPlaneHeight";
            this._txtPlaneHeight.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneHeight.TabIndex = 3;
            this._txtPlaneHeight.Text = "0";
            this._txtPlaneHeight.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._stcUnitsDisplacement);
            this.panel1.Controls.Add(this._stcUnitsHeight);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this._txtPlaneHeight);
            this.panel1.Controls.Add(this._radDisplacement);
            this.panel1.Controls.Add(this._txtDisplacement);
            this.panel1.Controls.Add(this._radPlaneHeight);
            this.panel1.Location = new System.Drawing.Point(2, 32);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(646, 25);
            this.panel1.TabIndex = 1;
            // 
            // _stcUnitsDisplacement
            // 
            this._stcUnitsDisplacement.AutoSize = true;
            this._stcUnitsDisplacement.Location = new System.Drawing.Point(185, 6);
            this._stcUnitsDisplacement.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsDisplacement.Name = "_stcUnitsDisplacement";
            this._stcUnitsDisplacement.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsDisplacement.TabIndex = 4;
            this._stcUnitsDisplacement.Text = "units";
            // 
            // _stcUnitsHeight
            // 
            this._stcUnitsHeight.AutoSize = true;
            this._stcUnitsHeight.Location = new System.Drawing.Point(471, 6);
            this._stcUnitsHeight.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsHeight.Name = "_stcUnitsHeight";
            this._stcUnitsHeight.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsHeight.TabIndex = 6;
            this._stcUnitsHeight.Text = "units";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(242, 6);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(16, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "or";
            // 
            // _radTCG
            // 
            this._radTCG.AutoSize = true;
            this._radTCG.Location = new System.Drawing.Point(10, 4);
            this._radTCG.Margin = new System.Windows.Forms.Padding(2);
            this._radTCG.Name = "_radTCG";
            this._radTCG.Size = new System.Drawing.Size(58, 17);
            this._radTCG.TabIndex = 0;
            this._radTCG.Text = "TCG(s)";
            this._radTCG.UseVisualStyleBackColor = true;
            this._radTCG.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _txtPlaneHeel
            // 
            this._txtPlaneHeel.Location = new System.Drawing.Point(389, 3);
            this._txtPlaneHeel.Margin = new System.Windows.Forms.Padding(2);
            this._txtPlaneHeel.Name = "_txtPlaneHeel";
            this._txtPlaneHeel.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneHeel.TabIndex = 3;
            this._txtPlaneHeel.Text = "0";
            this._txtPlaneHeel.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // _radPlaneHeel
            // 
            this._radPlaneHeel.AutoSize = true;
            this._radPlaneHeel.Checked = true;
            this._radPlaneHeel.Location = new System.Drawing.Point(264, 4);
            this._radPlaneHeel.Margin = new System.Windows.Forms.Padding(2);
            this._radPlaneHeel.Name = "_radPlaneHeel";
            this._radPlaneHeel.Size = new System.Drawing.Size(90, 17);
            this._radPlaneHeel.TabIndex = 2;
            this._radPlaneHeel.TabStop = true;
            this._radPlaneHeel.Text = "Model Heel(s)";
            this._radPlaneHeel.UseVisualStyleBackColor = true;
            this._radPlaneHeel.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _txtTCG
            // 
            this._txtTCG.Location = new System.Drawing.Point(103, 3);
            this._txtTCG.Margin = new System.Windows.Forms.Padding(2);
            this._txtTCG.Name = "_txtTCG";
            this._txtTCG.Size = new System.Drawing.Size(76, 20);
            this._txtTCG.TabIndex = 1;
            this._txtTCG.Text = "0";
            this._txtTCG.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._stcUnitsLCG);
            this.panel2.Controls.Add(this._stcUnitsTrim);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this._radLCG);
            this.panel2.Controls.Add(this._txtLCG);
            this.panel2.Controls.Add(this._radPlaneTrim);
            this.panel2.Controls.Add(this._txtPlaneTrim);
            this.panel2.Location = new System.Drawing.Point(2, 60);
            this.panel2.Margin = new System.Windows.Forms.Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(646, 25);
            this.panel2.TabIndex = 2;
            // 
            // _stcUnitsLCG
            // 
            this._stcUnitsLCG.AutoSize = true;
            this._stcUnitsLCG.Location = new System.Drawing.Point(185, 6);
            this._stcUnitsLCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsLCG.Name = "_stcUnitsLCG";
            this._stcUnitsLCG.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsLCG.TabIndex = 4;
            this._stcUnitsLCG.Text = "units";
            // 
            // _stcUnitsTrim
            // 
            this._stcUnitsTrim.AutoSize = true;
            this._stcUnitsTrim.Location = new System.Drawing.Point(471, 6);
            this._stcUnitsTrim.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsTrim.Name = "_stcUnitsTrim";
            this._stcUnitsTrim.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsTrim.TabIndex = 6;
            this._stcUnitsTrim.Text = "units";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(242, 6);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(16, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "or";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this._stcUnitsTCG);
            this.panel3.Controls.Add(this._stcUnitsHeel);
            this.panel3.Controls.Add(this.label4);
            this.panel3.Controls.Add(this._radTCG);
            this.panel3.Controls.Add(this._txtTCG);
            this.panel3.Controls.Add(this._txtPlaneHeel);
            this.panel3.Controls.Add(this._radPlaneHeel);
            this.panel3.Location = new System.Drawing.Point(2, 88);
            this.panel3.Margin = new System.Windows.Forms.Padding(2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(646, 25);
            this.panel3.TabIndex = 3;
            // 
            // _stcUnitsTCG
            // 
            this._stcUnitsTCG.AutoSize = true;
            this._stcUnitsTCG.Location = new System.Drawing.Point(185, 6);
            this._stcUnitsTCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsTCG.Name = "_stcUnitsTCG";
            this._stcUnitsTCG.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsTCG.TabIndex = 4;
            this._stcUnitsTCG.Text = "units";
            // 
            // _stcUnitsHeel
            // 
            this._stcUnitsHeel.AutoSize = true;
            this._stcUnitsHeel.Location = new System.Drawing.Point(471, 6);
            this._stcUnitsHeel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsHeel.Name = "_stcUnitsHeel";
            this._stcUnitsHeel.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsHeel.TabIndex = 6;
            this._stcUnitsHeel.Text = "units";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(242, 6);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(16, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "or";
            // 
            // _txtInitialHeight
            // 
            this._txtInitialHeight.Location = new System.Drawing.Point(295, 174);
            this._txtInitialHeight.Margin = new System.Windows.Forms.Padding(2);
            this._txtInitialHeight.Name = "_txtInitialHeight";
            this._txtInitialHeight.Size = new System.Drawing.Size(128, 20);
            this._txtInitialHeight.TabIndex = 9;
            this._txtInitialHeight.Text = "0";
            this._txtInitialHeight.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // _txtVCG
            // 
            this._txtVCG.Location = new System.Drawing.Point(105, 118);
            this._txtVCG.Margin = new System.Windows.Forms.Padding(2);
            this._txtVCG.Name = "_txtVCG";
            this._txtVCG.Size = new System.Drawing.Size(76, 20);
            this._txtVCG.TabIndex = 4;
            this._txtVCG.Text = "0";
            this._txtVCG.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // _lblVCG
            // 
            this._lblVCG.AutoSize = true;
            this._lblVCG.Location = new System.Drawing.Point(28, 120);
            this._lblVCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblVCG.Name = "_lblVCG";
            this._lblVCG.Size = new System.Drawing.Size(40, 13);
            this._lblVCG.TabIndex = 29;
            this._lblVCG.Text = "VCG(s)";
            // 
            // _chkOverrideHeight
            // 
            this._chkOverrideHeight.AutoSize = true;
            this._chkOverrideHeight.Location = new System.Drawing.Point(13, 177);
            this._chkOverrideHeight.Margin = new System.Windows.Forms.Padding(2);
            this._chkOverrideHeight.Name = "_chkOverrideHeight";
            this._chkOverrideHeight.Size = new System.Drawing.Size(263, 17);
            this._chkOverrideHeight.TabIndex = 8;
            this._chkOverrideHeight.Text = "Override Initial Plane Height for Free Float Iteration";
            this._chkOverrideHeight.UseVisualStyleBackColor = true;
            this._chkOverrideHeight.CheckedChanged += new System.EventHandler(this._chkOverrideHeight_CheckedChanged);
            // 
            // _chkRightingArm
            // 
            this._chkRightingArm.AutoSize = true;
            this._chkRightingArm.Location = new System.Drawing.Point(13, 265);
            this._chkRightingArm.Margin = new System.Windows.Forms.Padding(2);
            this._chkRightingArm.Name = "_chkRightingArm";
            this._chkRightingArm.Size = new System.Drawing.Size(232, 17);
            this._chkRightingArm.TabIndex = 13;
            this._chkRightingArm.Text = "Compute Righting Arm at these Heel Angles";
            this._chkRightingArm.UseVisualStyleBackColor = true;
            this._chkRightingArm.CheckedChanged += new System.EventHandler(this._chkRightingArm_CheckedChanged);
            // 
            // _txtHeelAngles
            // 
            this._txtHeelAngles.Location = new System.Drawing.Point(248, 263);
            this._txtHeelAngles.Margin = new System.Windows.Forms.Padding(2);
            this._txtHeelAngles.Name = "_txtHeelAngles";
            this._txtHeelAngles.Size = new System.Drawing.Size(283, 20);
            this._txtHeelAngles.TabIndex = 14;
            this._txtHeelAngles.Text = "0";
            this._txtHeelAngles.Validating += new System.ComponentModel.CancelEventHandler(this._txtHeelAngles_Validating);
            // 
            // _stcUnitsInitialHeight
            // 
            this._stcUnitsInitialHeight.AutoSize = true;
            this._stcUnitsInitialHeight.Location = new System.Drawing.Point(428, 176);
            this._stcUnitsInitialHeight.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsInitialHeight.Name = "_stcUnitsInitialHeight";
            this._stcUnitsInitialHeight.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsInitialHeight.TabIndex = 30;
            this._stcUnitsInitialHeight.Text = "units";
            // 
            // _stcUnitsVCG
            // 
            this._stcUnitsVCG.AutoSize = true;
            this._stcUnitsVCG.Location = new System.Drawing.Point(186, 120);
            this._stcUnitsVCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsVCG.Name = "_stcUnitsVCG";
            this._stcUnitsVCG.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsVCG.TabIndex = 30;
            this._stcUnitsVCG.Text = "units";
            // 
            // _chkFullOutput
            // 
            this._chkFullOutput.AutoSize = true;
            this._chkFullOutput.Location = new System.Drawing.Point(13, 286);
            this._chkFullOutput.Margin = new System.Windows.Forms.Padding(2);
            this._chkFullOutput.Name = "_chkFullOutput";
            this._chkFullOutput.Size = new System.Drawing.Size(205, 17);
            this._chkFullOutput.TabIndex = 15;
            this._chkFullOutput.Text = "Print Full Output for Heeled Conditions";
            this._chkFullOutput.UseVisualStyleBackColor = true;
            // 
            // _chkInsertPlane
            // 
            this._chkInsertPlane.AutoSize = true;
            this._chkInsertPlane.Location = new System.Drawing.Point(13, 220);
            this._chkInsertPlane.Name = "_chkInsertPlane";
            this._chkInsertPlane.Size = new System.Drawing.Size(224, 17);
            this._chkInsertPlane.TabIndex = 11;
            this._chkInsertPlane.Text = "Add Plane(s) Representing Water Surface";
            this._chkInsertPlane.UseVisualStyleBackColor = true;
            this._chkInsertPlane.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _btnMisaDexUnits
            // 
            this._btnMisaDexUnits.AutoSize = true;
            this._btnMisaDexUnits.Location = new System.Drawing.Point(446, 379);
            this._btnMisaDexUnits.Name = "_btnMisaDexUnits";
            this._btnMisaDexUnits.Size = new System.Drawing.Size(90, 23);
            this._btnMisaDexUnits.TabIndex = 26;
            this._btnMisaDexUnits.Text = "MisaDex Units...";
            this._btnMisaDexUnits.UseVisualStyleBackColor = true;
            this._btnMisaDexUnits.Click += new System.EventHandler(this._btnMisaDexUnits_Click);
            // 
            // _chkTransform
            // 
            this._chkTransform.AutoSize = true;
            this._chkTransform.Location = new System.Drawing.Point(13, 243);
            this._chkTransform.Name = "_chkTransform";
            this._chkTransform.Size = new System.Drawing.Size(212, 17);
            this._chkTransform.TabIndex = 12;
            this._chkTransform.Text = "Transform Model to Resultant Condition";
            this._chkTransform.UseVisualStyleBackColor = true;
            this._chkTransform.CheckedChanged += new System.EventHandler(this._chkTransform_CheckedChanged);
            // 
            // _btnPOI
            // 
            this._btnPOI.AutoSize = true;
            this._btnPOI.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPOI.Location = new System.Drawing.Point(336, 379);
            this._btnPOI.Name = "_btnPOI";
            this._btnPOI.Size = new System.Drawing.Size(105, 23);
            this._btnPOI.TabIndex = 25;
            this._btnPOI.Text = "Points of Interest...";
            this._btnPOI.UseVisualStyleBackColor = true;
            this._btnPOI.Click += new System.EventHandler(this._btnPOI_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(536, 266);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 13);
            this.label2.TabIndex = 31;
            this.label2.Text = "e.g. 0,5,...,30,40,...,90";
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 10000;
            this._toolTip.InitialDelay = 200;
            this._toolTip.ReshowDelay = 100;
            this._toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this._toolTip_Popup);
            // 
            // _chkWriteToCSV
            // 
            this._chkWriteToCSV.AutoSize = true;
            this._chkWriteToCSV.Location = new System.Drawing.Point(13, 307);
            this._chkWriteToCSV.Margin = new System.Windows.Forms.Padding(2);
            this._chkWriteToCSV.Name = "_chkWriteToCSV";
            this._chkWriteToCSV.Size = new System.Drawing.Size(168, 17);
            this._chkWriteToCSV.TabIndex = 16;
            this._chkWriteToCSV.Text = "Also Write Output To CSV File";
            this._chkWriteToCSV.UseVisualStyleBackColor = true;
            this._chkWriteToCSV.CheckedChanged += new System.EventHandler(this._chkWriteToCSV_CheckedChanged);
            // 
            // _txtCSVFile
            // 
            this._txtCSVFile.Location = new System.Drawing.Point(182, 306);
            this._txtCSVFile.Margin = new System.Windows.Forms.Padding(2);
            this._txtCSVFile.Name = "_txtCSVFile";
            this._txtCSVFile.Size = new System.Drawing.Size(430, 20);
            this._txtCSVFile.TabIndex = 17;
            this._txtCSVFile.Text = "Hydrostatics.csv";
            // 
            // _btnCSVFile
            // 
            this._btnCSVFile.Location = new System.Drawing.Point(616, 306);
            this._btnCSVFile.Margin = new System.Windows.Forms.Padding(2);
            this._btnCSVFile.Name = "_btnCSVFile";
            this._btnCSVFile.Size = new System.Drawing.Size(32, 19);
            this._btnCSVFile.TabIndex = 18;
            this._btnCSVFile.Text = "...";
            this._btnCSVFile.UseVisualStyleBackColor = true;
            this._btnCSVFile.Click += new System.EventHandler(this._btnCSVFile_Click);
            // 
            // _saveFileDialog
            // 
            this._saveFileDialog.DefaultExt = "csv";
            this._saveFileDialog.Filter = "CSV Files|*.csv|All Files|*.*";
            this._saveFileDialog.OverwritePrompt = false;
            this._saveFileDialog.Title = "Specify CSV Filename";
            // 
            // _linkLabel
            // 
            this._linkLabel.Location = new System.Drawing.Point(245, 121);
            this._linkLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._linkLabel.Name = "_linkLabel";
            this._linkLabel.Size = new System.Drawing.Size(135, 32);
            this._linkLabel.TabIndex = 27;
            this._linkLabel.TabStop = true;
            this._linkLabel.Text = "How to enter multiple conditions ...";
            this._linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabel_LinkClicked);
            // 
            // _toolTipHelp
            // 
            this._toolTipHelp.AutoPopDelay = 60000;
            this._toolTipHelp.InitialDelay = 500;
            this._toolTipHelp.ReshowDelay = 100;
            this._toolTipHelp.ShowAlways = true;
            // 
            // _chkCustom
            // 
            this._chkCustom.AutoSize = true;
            this._chkCustom.Location = new System.Drawing.Point(13, 328);
            this._chkCustom.Margin = new System.Windows.Forms.Padding(2);
            this._chkCustom.Name = "_chkCustom";
            this._chkCustom.Size = new System.Drawing.Size(135, 17);
            this._chkCustom.TabIndex = 19;
            this._chkCustom.Text = "Use Custom Conditions";
            this._chkCustom.UseVisualStyleBackColor = true;
            this._chkCustom.CheckedChanged += new System.EventHandler(this._chkCustom_CheckedChanged);
            // 
            // _btnPreflight
            // 
            this._btnPreflight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this._btnPreflight.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPreflight.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this._btnPreflight.Location = new System.Drawing.Point(11, 379);
            this._btnPreflight.Margin = new System.Windows.Forms.Padding(2);
            this._btnPreflight.Name = "_btnPreflight";
            this._btnPreflight.Size = new System.Drawing.Size(87, 23);
            this._btnPreflight.TabIndex = 21;
            this._btnPreflight.Text = "Pre-Float";
            this._btnPreflight.UseVisualStyleBackColor = false;
            this._btnPreflight.Click += new System.EventHandler(this._btnPreflight_Click);
            // 
            // _gridConditions
            // 
            this._gridConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridConditions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._gridConditions.Location = new System.Drawing.Point(11, 416);
            this._gridConditions.Margin = new System.Windows.Forms.Padding(2);
            this._gridConditions.Name = "_gridConditions";
            this._gridConditions.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this._gridConditions.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this._gridConditions.Size = new System.Drawing.Size(637, 203);
            this._gridConditions.TabIndex = 33;
            this._gridConditions.TabStop = true;
            this._gridConditions.ToolTipText = "";
            // 
            // _cmbSortBy
            // 
            this._cmbSortBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbSortBy.FormattingEnabled = true;
            this._cmbSortBy.Location = new System.Drawing.Point(118, 347);
            this._cmbSortBy.Name = "_cmbSortBy";
            this._cmbSortBy.Size = new System.Drawing.Size(142, 21);
            this._cmbSortBy.TabIndex = 20;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(30, 350);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(82, 13);
            this.label5.TabIndex = 32;
            this.label5.Text = "Sort Results By:";
            // 
            // _btnOrcaDesignCond
            // 
            this._btnOrcaDesignCond.BackColor = System.Drawing.Color.Ivory;
            this._btnOrcaDesignCond.Image = global::Pritatia.Properties.Resources.DesignHydro;
            this._btnOrcaDesignCond.Location = new System.Drawing.Point(65, 143);
            this._btnOrcaDesignCond.Name = "_btnOrcaDesignCond";
            this._btnOrcaDesignCond.Size = new System.Drawing.Size(33, 31);
            this._btnOrcaDesignCond.TabIndex = 5;
            this._btnOrcaDesignCond.UseVisualStyleBackColor = false;
            this._btnOrcaDesignCond.Click += new System.EventHandler(this._btnOrcaDesignCond_Click);
            // 
            // _btnCalcWeightCenter
            // 
            this._btnCalcWeightCenter.BackColor = System.Drawing.Color.Ivory;
            this._btnCalcWeightCenter.Image = global::Pritatia.Properties.Resources.Calculator;
            this._btnCalcWeightCenter.Location = new System.Drawing.Point(143, 143);
            this._btnCalcWeightCenter.Name = "_btnCalcWeightCenter";
            this._btnCalcWeightCenter.Size = new System.Drawing.Size(33, 31);
            this._btnCalcWeightCenter.TabIndex = 7;
            this._btnCalcWeightCenter.UseVisualStyleBackColor = false;
            this._btnCalcWeightCenter.Click += new System.EventHandler(this._btnCalcWeightCenter_Click);
            // 
            // _btnOrcaWeightCenter
            // 
            this._btnOrcaWeightCenter.BackColor = System.Drawing.Color.Ivory;
            this._btnOrcaWeightCenter.Image = global::Pritatia.Properties.Resources.WeightCost;
            this._btnOrcaWeightCenter.Location = new System.Drawing.Point(104, 143);
            this._btnOrcaWeightCenter.Name = "_btnOrcaWeightCenter";
            this._btnOrcaWeightCenter.Size = new System.Drawing.Size(33, 31);
            this._btnOrcaWeightCenter.TabIndex = 6;
            this._btnOrcaWeightCenter.UseVisualStyleBackColor = false;
            this._btnOrcaWeightCenter.Click += new System.EventHandler(this._btnOrcaWeightCenter_Click);
            // 
            // _btnFloatPlane
            // 
            this._btnFloatPlane.BackColor = System.Drawing.Color.Ivory;
            this._btnFloatPlane.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnFloatPlane.Image = global::Pritatia.Properties.Resources.SelectFloatPlane;
            this._btnFloatPlane.Location = new System.Drawing.Point(390, 122);
            this._btnFloatPlane.Name = "_btnFloatPlane";
            this._btnFloatPlane.Size = new System.Drawing.Size(33, 31);
            this._btnFloatPlane.TabIndex = 33;
            this._btnFloatPlane.UseVisualStyleBackColor = false;
            this._btnFloatPlane.Click += new System.EventHandler(this._btnFloatPlane_Click);
            // 
            // _btnCreateFloatPlane
            // 
            this._btnCreateFloatPlane.BackColor = System.Drawing.Color.Ivory;
            this._btnCreateFloatPlane.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnCreateFloatPlane.Image = global::Pritatia.Properties.Resources.CreateFloatPlane;
            this._btnCreateFloatPlane.Location = new System.Drawing.Point(429, 122);
            this._btnCreateFloatPlane.Name = "_btnCreateFloatPlane";
            this._btnCreateFloatPlane.Size = new System.Drawing.Size(33, 31);
            this._btnCreateFloatPlane.TabIndex = 34;
            this._btnCreateFloatPlane.UseVisualStyleBackColor = false;
            this._btnCreateFloatPlane.Click += new System.EventHandler(this._btnCreateFloatPlane_Click);
            // 
            // _btnAdjustMeshes
            // 
            this._btnAdjustMeshes.AutoSize = true;
            this._btnAdjustMeshes.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnAdjustMeshes.Location = new System.Drawing.Point(542, 379);
            this._btnAdjustMeshes.Name = "_btnAdjustMeshes";
            this._btnAdjustMeshes.Size = new System.Drawing.Size(106, 23);
            this._btnAdjustMeshes.TabIndex = 35;
            this._btnAdjustMeshes.Text = "Adjust Meshes ...";
            this._btnAdjustMeshes.UseVisualStyleBackColor = true;
            this._btnAdjustMeshes.Click += new System.EventHandler(this._btnAdjustMeshes_Click);
            // 
            // HydrostaticsForm
            // 
            this.AcceptButton = this._btnCalculate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(660, 630);
            this.Controls.Add(this._btnAdjustMeshes);
            this.Controls.Add(this._btnCreateFloatPlane);
            this.Controls.Add(this._btnFloatPlane);
            this.Controls.Add(this._btnOrcaDesignCond);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._cmbSortBy);
            this.Controls.Add(this._btnPreflight);
            this.Controls.Add(this._chkCustom);
            this.Controls.Add(this._linkLabel);
            this.Controls.Add(this._btnCSVFile);
            this.Controls.Add(this._txtCSVFile);
            this.Controls.Add(this._chkWriteToCSV);
            this.Controls.Add(this._btnCalcWeightCenter);
            this.Controls.Add(this._btnOrcaWeightCenter);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._btnPOI);
            this.Controls.Add(this._chkTransform);
            this.Controls.Add(this._btnMisaDexUnits);
            this.Controls.Add(this._chkInsertPlane);
            this.Controls.Add(this._chkFullOutput);
            this.Controls.Add(this._stcUnitsVCG);
            this.Controls.Add(this._stcUnitsInitialHeight);
            this.Controls.Add(this._txtHeelAngles);
            this.Controls.Add(this._chkRightingArm);
            this.Controls.Add(this._chkOverrideHeight);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this._lblVCG);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this._txtVCG);
            this.Controls.Add(this._chkMirror);
            this.Controls.Add(this._txtInitialHeight);
            this.Controls.Add(this._btnAddObjects);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnCalculate);
            this.Controls.Add(this._txtDescription);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._gridConditions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(669, 450);
            this.Name = "HydrostaticsForm";
            this.Text = "MisaDex Hydrostatics & Stability Analysis";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.HydrostaticsForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.HydrostaticsForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.HydrostaticsForm_HelpRequested);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}

/*
 * Collects the load condition and geometry inputs for a STIX hydrostatics run and exposes them to
 * its caller through read-only properties. The request buttons set a flag and close the dialog
 * with Retry. The caller reads the matching In* property and may feed geometry back through
 * AddGeometry or UpdateGeometry. Initialize should run before the dialog is shown so the
 * weight/cost study and the Pre-Float state are set, and Load then clears the request flags. Every
 * radio, checkbox and units change goes through _radPlaneHeight_CheckedChanged, which refreshes
 * unit labels and enable states and ends in ValidateInputs; the inputsValid flag that
 * ValidateInputs sets decides whether Calculate may close with OK. The custom-conditions box swaps
 * the single-condition fields for a conditions grid and resizes the form between two sizes held in
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.IO;

using FenleLio.ProductModel;
using FenleLio.Framework;
using Pritatia.Utilities;
using Pritatia.WeightAndCost;
using Pritatia.Forms;
using Rhino.Geometry;
using RMA.OpenNURBS;
using RMA.Rhino;
using MisaDex;
using Control = System.Windows.Forms.Control;

namespace Pritatia
{
	/// <summary>
	/// Summary description for STIXForm.
	/// </summary>
	public class STIXForm : System.Windows.Forms.Form, IHydrostaticsForm
	{
		#region Constructor and Initialization ================================
		/// <summary>
		/// Builds the dialog, records its collapsed and expanded sizes, then collapses it because
		/// the custom-conditions box starts unchecked.
		/// </summary>
		public STIXForm()
		{
			// Every later statement reads controls that InitializeComponent creates, so it has to
			// run first.
			InitializeComponent();

			// The combo lists every SortBy value, and the SortBy property casts the selected item
			// back to that enum.
			_cmbSortBy.DataSource = Enum.GetValues(typeof(OrcaDefs.SortBy));

            // Use these values for width/height resizing
			m_initialWidth = this.MinimumSize.Width;
			// The designer sets MinimumSize to 570x520, so that minimum becomes the collapsed
			// size.
			m_initialHeight = this.MinimumSize.Height;
			// Width and Height here come from the designer's 551x632 client area, which includes
			// the grid at the bottom, so they serve as the first expanded size.
			m_expandedWidth = this.Width;
			m_expandedHeight = this.Height;

			// With the box unchecked this shrinks the form to its MinimumSize and stores the
			// current size as the expanded size to restore later.
			_chkCustom_CheckedChanged(this, new EventArgs());

			// The tooltip describes the list syntax that NumberListInput.TryParse accepts in
			// ValidateInputs, so the text should change if that syntax changes.
			this.conditionsToolTip.SetToolTip(this._linkLabel, "To enter mulitple hydrostatics conditions you may\nenter a list of values, separated by commas or one\nor more ellipses. For example, a list of Model\nSinkages might be entered as\n\n1,2,3,4,5   or   1,2,...,5   or   1,2,...,5,5.5,...,10\n\nThe spacing implied by the first two numbers will be\nused until the last number is reached or exceeded.\nNote the commas before and after the ellipsis.");
		}

		/// <summary>
		/// Every request flag is reset on each load. The request buttons close the dialog with
		/// Retry, and the caller then reads the In* properties, so a flag left over from an earlier
		/// showing would repeat that request.
		/// </summary>
		private void STIXForm_Load(object sender, System.EventArgs e)
		{
			// Sets the unit labels and enable states before the first validation.
			_radPlaneHeight_CheckedChanged(sender, e);
			// preflightDone is left alone here; only Initialize resets it, so a Pre-Float click
			// still counts when the dialog reopens after Retry.
			this.addObjectsRequested = false;
			this.pointsOfInterestRequested = false;
			this.preflightRequested = false;
			this.placeCERequested = false;
			this.placeCLRRequested = false;
			this.calcSailAreaRequested = false;

			// SetToolTip replaces any earlier text for the same control, so setting these on every
			// load does not stack tooltips.
			this.weightToolTip.SetToolTip(this._btnCalcWeightCenter, "Get Weight/CG from the Weight/CG calculator");
			this.weightToolTip.SetToolTip(this._btnOrcaWeightCenter, "Get Weight/CG from MisaDex Weight/Cost Items"); 
		}
		#endregion Construction and Initialization

		#region Weight/Cost 
		/// <summary>
		/// Must be called before the dialog is shown. It also forgets whether Pre-Float has run and
		/// which objects were added, so each session starts over.
		/// </summary>
		public void Initialize(IWeightCostStudy weightCostStudy, bool weightModuleEnabled)
		{
			// The study may be null. In that case the weight/cost button stays disabled and the
			// calculator handler returns at once.
			this.weightCostStudy = weightCostStudy;
			this.weightModuleEnabled = weightModuleEnabled;

			// With this false, Calculate shows the Pre-Float prompt again while the manager still
			// requires Pre-Float.
			this.preflightDone = false;
			this.rhinoObjectGuids.Clear(); // which Orca objects have been added in this session
		}
		#endregion Weight/Cost

        #region Miscellaneous events
		#region Update settings
		/// <summary>
		/// Shared handler for every load-condition radio button, the hydrostatics box, the units
		/// dialog and the custom box. It refreshes unit labels, enables the matching inputs, and
		/// re-runs validation.
		/// </summary>
		private void _radPlaneHeight_CheckedChanged(object sender, EventArgs e)
		{
			// Labels are read from the units manager on every call, so after the units dialog
			// returns OK they show the new units.
			_stcUnitsDisplacement.Text = OrcaManager.Instance.GetUnitsManager().Label("weight");
			_stcUnitsLCG.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsTCG.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsVCG.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsHeight.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsHeel.Text = OrcaManager.Instance.GetUnitsManager().Label("plane angle");
			_stcUnitsTrim.Text = OrcaManager.Instance.GetUnitsManager().Label("plane angle");
			_stcUnitsCE.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsCLR.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsSailArea.Text = OrcaManager.Instance.GetUnitsManager().Label("area");
			_stcUnitsLOA.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsLWL.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsBeam.Text = OrcaManager.Instance.GetUnitsManager().Label("length");
			_stcUnitsBWL.Text = OrcaManager.Instance.GetUnitsManager().Label("length");

			// In custom mode the grid holds the conditions, so these single-condition controls
			// stay disabled by _chkCustom_CheckedChanged.
			if (!_chkCustom.Checked)
			{
				// LCG and TCG are only offered when a weight is given.
				_radLCG.Enabled = _radDisplacement.Checked;
				_radTCG.Enabled = _radDisplacement.Checked;  // RadSinkage, RadHeight

				// without a weight, trim and heel have to be given instead of LCG and TCG
				if (sender == _radPlaneHeight && _radPlaneHeight.Checked)
				{
					// Choosing sinkage disables the LCG and TCG radios, and a checked radio that
					// is disabled would leave its text box in use. The partner radio is checked
					// instead, and that change re-enters this handler. For example, with weight,
					// LCG and TCG selected, choosing sinkage switches to trim and heel.
					if (_radLCG.Checked)
						_radPlaneTrim.Checked = true;
					if (_radTCG.Checked)
						_radPlaneHeel.Checked = true;
				}

				// Each text box and unit label follows its radio button, and ValidateInputs skips
				// the boxes disabled here.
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

				// Same as Displacement || LCG || TCG: the calculator is offered whenever any
				// weight-based input is active.
				_btnCalcWeightCenter.Enabled = !(!_radDisplacement.Checked && !_radLCG.Checked) || _radTCG.Checked;
				// Also needs the weight module enabled and a study passed to Initialize.
				_btnOrcaWeightCenter.Enabled = (_radDisplacement.Checked || _radLCG.Checked || _radTCG.Checked) && weightModuleEnabled && weightCostStudy != null;
			}

			// Hydrostatics settings
			_txtLOA.Enabled = !_chkHydro.Checked;
			// LOA, LWL, beam and BWL can be typed only when dimensions are not taken from
			// hydrostatics.
			_txtLWL.Enabled = !_chkHydro.Checked;
			_txtBeam.Enabled = !_chkHydro.Checked;
			_txtBWL.Enabled = !_chkHydro.Checked;
			// Validation runs last so it sees the enable states just set. A field that has just
			// been disabled loses its error mark.
			ValidateInputs();

		}
		#endregion Update settings

		#region Validation
		/// <summary>
		/// Clears all error marks, then rechecks every enabled input. inputsValid ends false if any
		/// check fails. Disabled fields are never flagged.
		/// </summary>
		private void ValidateInputs()
		{
			// Clearing first removes marks left on fields that have since been corrected or
			// disabled.
			this.errorProvider.Clear();
			// Each failing check below sets this to false, and nothing sets it back to true, so a
			// single bad field is enough to block Calculate.
			this.inputsValid = true;

			if (this._txtDisplacement.Enabled)
			{
				bool badDisplacement;
				try
				{
					// If parsing throws, or leaves the list null so the loop throws, the catch
					// marks the field bad. The list message then replaces the sign message on the
					// same field.
					IList<double> displacements = null;
					badDisplacement = !NumberListInput.TryParse(this._txtDisplacement.Text, ref displacements);
					foreach (double displacement in displacements)
					{
						// Zero passes; only values below zero are rejected.
						if (displacement < 0.0)
						{
							// The loop stops at the first negative value, so "5,-1,-2" gives a
							// single error mark.
							this.errorProvider.SetError(this._txtDisplacement, "All displacements must be positive.");
							this.inputsValid = false;
							break;
						}
					}
				}
				catch
				{
					badDisplacement = true;
				}
				// Either a false result from TryParse or an exception ends here, and both give the
				// same message.
				if (badDisplacement)
				{
					this.errorProvider.SetError(this._txtDisplacement, "Expecting a comma-separated list.");
					this.inputsValid = false;
				}
			}
			// The same parse-or-catch pattern is repeated for each comma-list field. Only the
			// syntax is checked here, not the range.
			if (this._txtPlaneHeight.Enabled)
			{
				bool badHeights;
				try
				{
					IList<double> heights = null;
					badHeights = !NumberListInput.TryParse(this._txtPlaneHeight.Text, ref heights);
				}
				catch
				{
					badHeights = true;
				}
				if (badHeights)
				{
					this.errorProvider.SetError(this._txtPlaneHeight, "Expecting a comma-separated list.");
					this.inputsValid = false;
				}
			}
			if (this._txtLCG.Enabled)
			{
				bool badLCGs;
				try
				{
					IList<double> lcgs = null;
					badLCGs = !NumberListInput.TryParse(this._txtLCG.Text, ref lcgs);
				}
				catch
				{
					badLCGs = true;
				}
				if (badLCGs)
				{
					this.errorProvider.SetError(this._txtLCG, "Expecting a comma-separated list.");
					this.inputsValid = false;
				}
			}
			if (this._txtPlaneTrim.Enabled)
			{
				bool badTrims;
				try
				{
					IList<double> trims = null;
					badTrims = !NumberListInput.TryParse(this._txtPlaneTrim.Text, ref trims);
				}
				catch
				{
					badTrims = true;
				}
				if (badTrims)
				{
					this.errorProvider.SetError(this._txtPlaneTrim, "Expecting a comma-separated list.");
					this.inputsValid = false;
				}
			}
			if (this._txtTCG.Enabled)
			{
				bool badTCGs;
				try
				{
					IList<double> tcgs = null;
					badTCGs = !NumberListInput.TryParse(this._txtTCG.Text, ref tcgs);
				}
				catch
				{
					badTCGs = true;
				}
				if (badTCGs)
				{
					this.errorProvider.SetError(this._txtTCG, "Expecting a comma-separated list.");
					this.inputsValid = false;
				}
			}
			if (this._txtPlaneHeel.Enabled)
			{
				bool badHeels;
				try
				{
					IList<double> heels = null;
					badHeels = !NumberListInput.TryParse(this._txtPlaneHeel.Text, ref heels);
				}
				catch
				{
					badHeels = true;
				}
				if (badHeels)
				{
					this.errorProvider.SetError(this._txtPlaneHeel, "Expecting a comma-separated list.");
					this.inputsValid = false;
				}
			}
			if (this._txtVCG.Enabled)
			{
				bool badVCGs;
				try
				{
					IList<double> vcgs = null;
					badVCGs = !NumberListInput.TryParse(this._txtVCG.Text, ref vcgs);
				}
				catch
				{
					badVCGs = true;
				}
				if (badVCGs)
				{
					this.errorProvider.SetError(this._txtVCG, "Expecting a comma-separated list.");
					this.inputsValid = false;
				}
			}
			if (this._chkCustom.Checked)
			{
				// The full grid check runs only when Calculate has focus, so it is not repeated
				// each time a field loses focus.
				if (this.ActiveControl == this._btnCalculate)
				{
					this._gridConditions.CheckGrid(false);
				}
				// IsValid is read even when CheckGrid was skipped, so it reflects the last full
				// check, such as the one run in _chkCustom_CheckedChanged.
				if (!this._gridConditions.IsValid)
				{
					this.inputsValid = false;
				}
				else
				{
					// This is only a warning. inputsValid stays true and the calculation may still
					// close the dialog.
					if (this._gridConditions.OperationalObjectives == null)
					{
						// ValidateInputs also runs from the geometry fields' Validating events, so
						// this message can appear each time one of those fields loses focus while
						// no conditions are enabled.
						MessageBox.Show("No conditions are enabled, hydrostatics will not run.", "Custom Condition Definition Error");
					}
				}
			}
			// Single-value fields are parsed even when disabled, but they are only flagged when
			// enabled.
			bool badCE;
			try
			{
				double value;
				// double.TryParse returns false instead of throwing on bad text, and an empty box
				// also fails, so a cleared field is flagged when it is enabled.
				badCE = !double.TryParse(this._txtCE.Text, out value);
			}
			catch
			{
				badCE = true;
			}
			if (badCE && this._txtCE.Enabled)
			{
				this.errorProvider.SetError(this._txtCE, "Expecting a double.");
				this.inputsValid = false;
			}
			bool badCLR;
			try
			{
				double value;
				badCLR = !double.TryParse(this._txtCLR.Text, out value);
			}
			catch
			{
				badCLR = true;
			}
			if (badCLR && this._txtCLR.Enabled)
			{
				this.errorProvider.SetError(this._txtCLR, "Expecting a double.");
				this.inputsValid = false;
			}
			bool badSailArea;
			try
			{
				double value;
				badSailArea = !double.TryParse(this._txtSailArea.Text, out value);
			}
			catch
			{
				badSailArea = true;
			}
			if (badSailArea && this._txtSailArea.Enabled)
			{
				this.errorProvider.SetError(this._txtSailArea, "Expecting a double.");
				this.inputsValid = false;
			}
			bool badLOA;
			try
			{
				double value;
				badLOA = !double.TryParse(this._txtLOA.Text, out value);
			}
			catch
			{
				badLOA = true;
			}
			// With the hydrostatics box checked, as the designer sets it, the LOA, LWL, beam and
			// BWL boxes are disabled and unparsable text in them goes unflagged.
			if (badLOA && this._txtLOA.Enabled)
			{
				this.errorProvider.SetError(this._txtLOA, "Expecting a double.");
				this.inputsValid = false;
			}
			bool badLWL;
			try
			{
				double value;
				badLWL = !double.TryParse(this._txtLWL.Text, out value);
			}
			catch
			{
				badLWL = true;
			}
			if (badLWL && this._txtLWL.Enabled)
			{
				this.errorProvider.SetError(this._txtLWL, "Expecting a double.");
				this.inputsValid = false;
			}
			bool badBeam;
			try
			{
				double value;
				badBeam = !double.TryParse(this._txtBeam.Text, out value);
			}
			catch
			{
				badBeam = true;
			}
			if (badBeam && this._txtBeam.Enabled)
			{
				this.errorProvider.SetError(this._txtBeam, "Expecting a double.");
				this.inputsValid = false;
			}
			bool badBWL;
			try
			{
				double value;
				badBWL = !double.TryParse(this._txtBWL.Text, out value);
			}
			catch
			{
				badBWL = true;
			}
			if (badBWL && this._txtBWL.Enabled)
			{
				this.errorProvider.SetError(this._txtBWL, "Expecting a double.");
				this.inputsValid = false;
			}
		}
		#endregion Validation

		#region Requests
		/// <summary>
		/// The button's DialogResult is Retry, so the dialog closes after this flag is set.
		/// </summary>
		private void _btnAddObjects_Click(object sender, System.EventArgs e)
		{
			addObjectsRequested = true;
		}

		/// <summary>
		/// The flag stays true until the next Load, so it should be read after ShowDialog returns
		/// and before the dialog is shown again.
		/// </summary>
		public bool InAddObjects
		{
			get { return addObjectsRequested; }
		}

		/// <summary>
		/// Records the object's id and grows the vessel bounds by its tight box.
		/// </summary>
		public void AddGeometry(IRhinoObject rhinoObject)
		{
			try
			{
				// an IRhinoObject is an IOnObject
				rhinoObjectGuids.Add( (rhinoObject as IOnObject).ModelObjectId(),  (rhinoObject as IOnObject).ModelObjectId());
				OnBoundingBox onBoundingBox = new OnBoundingBox();
				// Objects without a tight box leave the bounds unchanged.
				if (!rhinoObject.GetTightBoundingBox(ref onBoundingBox))
					return;
				// The OpenNURBS box is copied corner by corner into a RhinoCommon BoundingBox so
				// it can be combined with vesselBounds.
				BoundingBox other = new BoundingBox(onBoundingBox.m_min.x, onBoundingBox.m_min.y, onBoundingBox.m_min.z, 
				                                               onBoundingBox.m_max.x, onBoundingBox.m_max.y, onBoundingBox.m_max.z);
				// Union only grows the box, so bounds from earlier calls stay in it until
				// UpdateGeometry rebuilds the box.
				vesselBounds = BoundingBox.Union(this.vesselBounds, other);
			}
			catch (System.ArgumentException argumentException)
			{
				// The only handled failure is a duplicate id, which is written to the console.
				Console.WriteLine(argumentException.Message);
			}
		}

		/// <summary>
		/// Like the other request buttons, this one closes the dialog with Retry after setting its
		/// flag.
		/// </summary>
		private void _btnPOI_Click(object sender, System.EventArgs e)
		{
			pointsOfInterestRequested = true;

		}

		public bool InPointsOfInterest
		{
			get { return pointsOfInterestRequested; }
		}

        /// <summary>
        /// A click counts as Pre-Float done even though the caller performs it after the dialog
        /// closes with Retry.
        /// </summary>
        private void _btnPreflight_Click(object sender, System.EventArgs e)
		{
            this.preflightRequested = true;
            this.preflightDone = true;
		}

        /// <summary>
        /// This reports only a request from the current showing. preflightDone tracks the whole
        /// session for the Calculate prompt.
        /// </summary>
        public bool InPreflight
		{
            get { return this.preflightRequested; }
		}

		/// <summary>
		/// The designer creates this button disabled and hidden, and nothing in this class changes
		/// that.
		/// </summary>
		private void _btnPlaceCLR_Click(object sender, System.EventArgs e)
		{
			placeCLRRequested = true;
		}

		public bool InPlaceCLR
		{
			get { return placeCLRRequested; }
		}

		/// <summary>
		/// Accepts a point and does nothing with it.
		/// </summary>
		public void PlaceCLR(On3dPoint point)
		{}

		private void _btnPlaceCE_Click(object sender, System.EventArgs e)
		{
			placeCERequested = true;
		}

		public bool InPlaceCE
		{
			get { return placeCERequested; }
		}

		public void PlaceCE(On3dPoint point)
		{}

		/// <summary>
		/// The sail-area button is also created disabled and hidden by the designer.
		/// </summary>
		private void _btnCalcSailArea_Click(object sender, System.EventArgs e)
		{
			calcSailAreaRequested = true;
		}

		public bool InCalcSailArea
		{
			get { return calcSailAreaRequested; }
		}
		#endregion Requests

    #region Benign Properties
        /// <summary>
        /// The load-mode radios and text boxes are exposed so the caller can tell which input each
        /// axis uses and read its text.
        /// </summary>
        public RadioButton RadLCG
        {
            get { return _radLCG; }
        }

        public RadioButton RadTCG
        {
            get { return _radTCG; }
        }

        public TextBox TxtVCG
        {
            get { return _txtVCG; }
        }

        public TextBox TxtLCG
        {
            get { return _txtLCG; }
        }

        public TextBox TxtTCG
        {
            get { return _txtTCG; }
        }

        /// <summary>
        /// This returns the live list, so callers see later additions and the Clear done by
        /// Initialize.
        /// </summary>
        public SortedList<Guid, Guid> RhinoObjectGuids
        {
            get { return rhinoObjectGuids; }
        }

        public IDictionary<string, IOperationalObjective> OperationalObjectives
        {
            // This may be null. ValidateInputs treats null as no enabled conditions.
            get { return _gridConditions.OperationalObjectives; }
        }

        /// <summary>
        /// Falls back to DoNotSort when nothing is selected.
        /// </summary>
        public OrcaDefs.SortBy SortBy
        {
            get
            {
                // With a DropDownList bound to the enum values an item is normally selected. The
                // null check covers the moment before binding completes or when no item is
                // selected.
                if (_cmbSortBy.SelectedValue == null)
                    return OrcaDefs.SortBy.DoNotSort;
                else
                    return (OrcaDefs.SortBy)_cmbSortBy.SelectedValue;
            }
        }  
     #endregion Benign Properties  
		
        #region Dialog Buttons
		private void _btnMisaDexUnits_Click(object sender, System.EventArgs e)
		{
			// A new settings form is shown each time, and labels are refreshed only when it closes
			// with OK.
			if (new OrcaSettingsForm().ShowDialog() == DialogResult.OK)
			{
				_radPlaneHeight_CheckedChanged(sender, e); // setup units
			}
		}

		/// <summary>
		/// The button's DialogResult is OK, so every path that must keep the dialog open sets None
		/// explicitly.
		/// </summary>
		private void _btnCalculate_Click(object sender, System.EventArgs e)
		{
			// When the button is clicked it has focus, so ActiveControl is Calculate and
			// ValidateInputs runs the full grid check.
			ValidateInputs();

			if (!this.inputsValid)
			{
				// None overrides the button's OK result and keeps the dialog open with the error
				// marks showing.
				DialogResult = DialogResult.None;
				return;
			}

			// Prompt only when the manager requires Pre-Float and it has not been requested in
			// this session.
			if (OrcaManager.Instance.GetRequirePreFloat() && !this.preflightDone)
			{ // Pre-Float has not been run, prompt user
                PrefloatCheckForm prefloatCheckForm = new PrefloatCheckForm();
				// The prompt is modal, and its answer decides whether the dialog closes with Retry
				// or stays open.
				DialogResult result = prefloatCheckForm.ShowDialog();
                // The opt-out is applied whatever button closed the prompt.
                if (prefloatCheckForm.DisableRequiredPreflight)
				{
					// This changes a setting on the shared manager, so it affects later sessions
					// as well as this one.
					OrcaManager.Instance.SetRequirePreFloat(false);
				}
                if (result == DialogResult.Yes)
				{
					// Marks Pre-Float as requested and done, then closes with Retry so the caller
					// can run it and reopen the dialog.
					_btnPreflight_Click(null, null);
					DialogResult = DialogResult.Retry;
					return;
				}
                // Any other answer keeps the dialog open without calculating.
                DialogResult = DialogResult.None;
                return;
			}

			// This matches the button's own result and closes the dialog for the caller to run the
			// calculation.
			DialogResult = DialogResult.OK;
		}
        
        #region Weight and Center of Mass
		/// <summary>
		/// Lets the calculator edit the study's components and then brings the study in line with
		/// the result: returned components are added or updated, and components missing from the
		/// result are deleted.
		/// </summary>
		private void _btnCalcWeightCenter_Click(object sender, System.EventArgs e)
		{
            // With no study there is nothing to edit or reconcile, so the click does nothing.
            if (this.weightCostStudy == null)
                return;

            // preserve the list of objects currently in the weight/cost module
            IDictionary<IOrcaWeightCostComponent, string> origComps = weightCostStudy.GetComponentNames();

            // Keyed by Guid so that components returned by the calculator can be matched. A
            // repeated Guid in the study would make Add throw.
            IDictionary<Guid, IOrcaWeightCostComponent> origObjs = new Dictionary<Guid, IOrcaWeightCostComponent>();
            foreach (KeyValuePair<IOrcaWeightCostComponent, string> keyValuePair in origComps)
                origObjs.Add(keyValuePair.Key.Guid, keyValuePair.Key);

            // The calculator works on the map it is given, and the study changes only through the
            // calls below after OK.
            WeightCalculatorForm weightCalculatorForm = new WeightCalculatorForm(origComps);
            
            // On cancel, neither the text fields nor the study change.
            if (weightCalculatorForm.ShowDialog() != DialogResult.OK)
                return;

            // Values are written with three decimals in the framework's culture.
            _txtDisplacement.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.Weight);
            // CenterOfMass X, Y and Z fill LCG, TCG and VCG in that order. Unlike the totals in
            // _btnOrcaWeightCenter_Click, these values are written without a units conversion.
            _txtLCG.Text          = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.CenterOfMass.X);
            _txtTCG.Text          = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.CenterOfMass.Y);
            _txtVCG.Text          = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", weightCalculatorForm.CenterOfMass.Z);

            // add the new components, update the existing ones
            foreach (KeyValuePair<IOrcaWeightCostComponent, string> keyValuePair in weightCalculatorForm.OrcaComponents)
            {
                // An unknown Guid is a new component: it is registered with the manager and added
                // to the study.
                if (!origObjs.ContainsKey(keyValuePair.Key.Guid))
                {
                    // A new component is registered with the manager before it is added to the
                    // study.
                    OrcaManager.Instance.AddInstance(keyValuePair.Key);
                    weightCostStudy.AddComponent(keyValuePair.Value, keyValuePair.Key, true);
                    continue;
                }

                // Existing components are updated in the manager and take the name the calculator
                // returned.
                OrcaManager.Instance.Update(keyValuePair.Key);
                this.weightCostStudy.RenameComponent(keyValuePair.Key, keyValuePair.Value);
                // Removing matched entries leaves only the components the calculator dropped.
                origObjs.Remove(keyValuePair.Key.Guid);
            }

            foreach (KeyValuePair<Guid, IOrcaWeightCostComponent> pair in origObjs) // everything left in the orig list needs to be deleted
            {
                // Removal goes through the study first and then the manager's Delete, which takes
                // the component by ref as an IReferenceable.
                weightCostStudy.RemoveComponent(pair.Value);
                IReferenceable referenceable = pair.Value;
                // The component is removed from the study before it is deleted from the manager.
                OrcaManager.Instance.Delete(ref referenceable);
            }
        }

		/// <summary>
		/// Fills weight and CG from the study's totals, converted to display units. Cursor.Current
		/// is restored in finally even if the lookup throws.
		/// </summary>
		private void _btnOrcaWeightCenter_Click(object sender, System.EventArgs e)
		{
			bool showInformation = false;
			// The cursor in use before the click is saved so finally can restore it.
			Cursor cursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Without the module or a study, no values are filled and only the enable-state
                // refresh below runs.
                if (weightModuleEnabled && weightCostStudy != null)
                {
                    showInformation = true;
                    // This stays true unless the user declines the defaults after a failed total.
                    bool fillValues = true;
                    double objectWeight = 0.0;
                    FenleLio.Geometry.IPoint3d totalCentroid = null;
                    // These two ref results are not used here.
                    double unknown0 = 0.0, unknown1 = 0.0;
                    // A null result means the totals failed. If the user chooses to continue, the
                    // fields get whatever the ref values still hold, such as the weight of 0.0.
                    if (weightCostStudy.GetWeightTotalCenterG(true, ref objectWeight, ref totalCentroid, ref unknown0, ref unknown1) == null)
                    {
                        showInformation = false;
                        if (MessageBox.Show("Failed to compute MisaDex weight totals.\\nShould default values be used?", "MisaDex Error", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
                            fillValues = false;
                    }
                    if (fillValues)
                    {
                        // Totals are converted to display units through the units manager, keyed
                        // by quantity name, and written with three decimals.
                        _txtDisplacement.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", OrcaManager.Instance.GetUnitsManager().ToDisplay("weight", objectWeight));
                        // The centroid's X, Y and Z fill LCG, TCG and VCG.
                        _txtLCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", OrcaManager.Instance.GetUnitsManager().ToDisplay("length", totalCentroid.X));
                        _txtTCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", OrcaManager.Instance.GetUnitsManager().ToDisplay("length", totalCentroid.Y));
                        _txtVCG.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0:F3}", OrcaManager.Instance.GetUnitsManager().ToDisplay("length", totalCentroid.Z));
                    }
                }
                // Refreshes enable states and revalidates the newly written text.
                _radPlaneHeight_CheckedChanged(sender, e);
            }
            finally
            {
                // This restores the saved cursor whether the try block completes or throws.
                Cursor.Current = cursor;
            }

            // The note about half-hull totals is shown only after the study was queried
            // successfully.
            if (!showInformation)
                return;
            // This note reminds the user that the totals cover all weight/cost objects, not only
            // the objects chosen for hydrostatics.
            MessageBox.Show("The computed weight and CG totals that are shown represent the total\\nof all of the currently defined weight/cost objects, which may not be\\nthe same objects selected for hydrostatics. If the weight/cost objects\\nrepresent just half of the vessel, you will need to double the weight\\nand adjust the TCG.", "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
        #endregion Weight and Center of Mass

		private void _linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The help file is looked for in a Help folder next to the plug-in assembly.
			// InvariantCulture keeps the path format independent of the user's locale.
			string url = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", 
				Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			// This opens the tutorial topic by name, while the title-bar and F1 help open a topic
			// by id.
			Help.ShowHelp(this, url, HelpNavigator.Topic, "hydrostatics__stability_tutorial.htm");
		}
		#endregion Dialog Buttons
        #endregion Miscellaneous events

        #region Custom Condition Handling ====================================================
        /// <summary>
        /// Toggles between the single-condition inputs and the grid, resizing the form. It ends by
        /// refreshing enable states, so that refresh must stay last.
        /// </summary>
        private void _chkCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			// Custom mode disables the single-condition inputs and enables the grid. Clearing the
			// box does the reverse.
			bool checkedok = _chkCustom.Checked;
			foreach (Control control1 in _gbLoadCond.Controls)
			{
				// Only children of the three panels are switched here. The custom checkbox sits
				// directly in the group box, so it stays usable.
				if (control1 is Panel)
					foreach (Control control2 in control1.Controls)
						control2.Enabled = !checkedok;
			}
			// These controls sit outside the panels, so they are set separately.
			_lblVCG.Enabled = _txtVCG.Enabled = _stcUnitsVCG.Enabled = _btnCalcWeightCenter.Enabled = _btnOrcaWeightCenter.Enabled = !checkedok ;
			               
			if (checkedok)
			{
				// The expanded size comes from the constructor or from the last collapse.
				this.Height = m_expandedHeight;
				this.Width = m_expandedWidth;
				// The form can be resized only while the grid is shown. Collapsed, it is a fixed
				// dialog.
				this.FormBorderStyle = FormBorderStyle.Sizable;

				// The grid's child controls are enabled every time custom mode is turned on.
				foreach (Control control in this._gridConditions.Controls)
				{
					control.Enabled = true;
				}

				// A grid with only one row or fewer is filled without asking. Otherwise the user
				// decides whether to overwrite the existing rows.
				if (this._gridConditions.RowsCount <= 1 ||
					MessageBox.Show("Repopulate custom conditions?", "MisaDex", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					// Each axis uses the text of whichever radio button is active. For example,
					// with sinkage, LCG and heel selected, the grid is seeded from the sinkage,
					// LCG and heel fields.
					string sinkageConds = this._radDisplacement.Checked ? this._txtDisplacement.Text : this._txtPlaneHeight.Text;
					string trimConds = this._radLCG.Checked ? this._txtLCG.Text : this._txtPlaneTrim.Text;
					string heelConds = this._radTCG.Checked ? this._txtTCG.Text : this._txtPlaneHeel.Text;

					// The three flags tell the grid whether each text is a weight, LCG or TCG, or
					// a sinkage, trim or heel. VCG is always passed.
					this._gridConditions.RepopulateConditionList(this._radDisplacement.Checked, sinkageConds,
						this._radLCG.Checked, trimConds, this._radTCG.Checked, heelConds, this._txtVCG.Text);
				}

				// The grid is checked after it is repopulated so that IsValid reflects the new
				// rows when the final refresh validates.
				this._gridConditions.CheckGrid(false);
			}
			else
			{
				// The current size is saved before collapsing, so re-expanding restores any size
				// the user chose.
				m_expandedWidth = this.Width;
				m_expandedHeight = this.Height;
				// The form collapses to the minimum size recorded by the constructor, which puts
				// the grid below the button row out of view.
				this.Height = m_initialHeight;
				this.Width = m_initialWidth;
				this.FormBorderStyle = FormBorderStyle.FixedDialog;
			}
			this._radPlaneHeight_CheckedChanged(sender, e);
		}
		#endregion Custom Condition Handling

		#region Vessel Bounds =================================================
        /// <summary>
        /// Recomputes the bounds from scratch. The box starts with Min above Max, so an empty list
        /// leaves it inverted rather than zero-sized.
        /// </summary>
        public void UpdateGeometry(IList<IRhinoObject> objs )
        {
            // Each object's tight box is added to the new bounds, and objects that report none are
            // skipped.
            this.vesselBounds = new BoundingBox(double.MaxValue, double.MaxValue, double.MaxValue, double.MinValue, double.MinValue, double.MinValue);

            foreach (IRhinoObject rhinoObject in objs)
            {
                OnBoundingBox onBoundingBox = new OnBoundingBox();

                if (!rhinoObject.GetTightBoundingBox(ref onBoundingBox))
                    continue;
                BoundingBox other = new BoundingBox(onBoundingBox.m_min.x, onBoundingBox.m_min.y, onBoundingBox.m_min.z,
                                                                onBoundingBox.m_max.x, onBoundingBox.m_max.y, onBoundingBox.m_max.z);
                vesselBounds = BoundingBox.Union(this.vesselBounds, other);
           }
        }

        public bool UseHydros
        {
            get { return _chkHydro.Checked; }
        }

        /// <summary>
        /// Text that does not parse, such as an empty box, gives NaN rather than an exception.
        /// </summary>
        public double SailArea
        {
            get { double n; return double.TryParse(_txtSailArea.Text, out n) ? n : double.NaN; }
		}

        public double LOA
        {
            get { double n; return double.TryParse(_txtLOA.Text, out n) ? n : double.NaN; }
        }

        public double LWL
        {
            get { double n; return double.TryParse(_txtLWL.Text, out n) ? n : double.NaN; }
        }

		public double BOA
		{
            get { double n; return double.TryParse(_txtBeam.Text, out n) ? n : double.NaN; }
		}

		public double BWL
		{
            get { double n; return double.TryParse(_txtBWL.Text, out n) ? n : double.NaN; }
		}

		public double CEHeight
		{
            get { double n; return double.TryParse(_txtCE.Text, out n) ? n : double.NaN; }
		}

		public double CLRHeight
		{
            get { double n; return double.TryParse(_txtCLR.Text, out n) ? n : double.NaN; }
		}

        public bool FloodedBuoyancy
        {
            get { return _chkFlBuoy.Checked; }
        }
        
        /// <summary>
        /// Switching the hydrostatics option enables or disables the four dimension boxes and
        /// revalidates them.
        /// </summary>
        private void _chkHydro_CheckedChanged(object sender, EventArgs e)
		{
			this._radPlaneHeight_CheckedChanged(sender, e);
		}

		/// <summary>
		/// Writes LOA and beam from the stored bounds, rounded to three decimals.
		/// </summary>
		private void _btnBoundingBox_Click(object sender, System.EventArgs e)
		{
            OrcaManager orcaManager = OrcaManager.Instance;
            On3dPoint minPoint = new On3dPoint(vesselBounds.Min.X, vesselBounds.Min.Y, vesselBounds.Min.Z);
            On3dPoint maxPoint = new On3dPoint(vesselBounds.Max.X, vesselBounds.Max.Y, vesselBounds.Max.Z);

            // The extent is the box size along each axis. For example, min (-1,-0.5,0) and max
            // (9,1.25,2) give (10,1.75,2), and the manager then takes the longitudinal and
            // transverse parts from it.
            On3dPoint extent = (On3dPoint)(maxPoint - minPoint);

            // The length is rounded to three places, so 12.34567 becomes 12.346, and written in
            // the framework's culture.
            double lengthOverall = System.Math.Round(orcaManager.Longitudinal(extent), 3);
            this._txtLOA.Text = lengthOverall.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            double beam;
            // With mirroring, the beam is twice the value taken from the max corner alone. For
            // example, 1.25 becomes 2.5 rather than a value taken from the full extent.
            if (_chkMirror.Checked)
                beam = 2 * orcaManager.Transverse(maxPoint);
            else
                beam = orcaManager.Transverse(extent);
            
            double roundedBeam = System.Math.Round(beam, 3);
            this._txtBeam.Text = roundedBeam.ToString(FenleLio.Framework.Globalization.CurrentCulture);
		}
		#endregion Vessel Bounds
		
		#region Help Events
		private void STIXForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string url = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			// The title-bar button and F1 open the same topic id.
			Help.ShowHelp(this, url, HelpNavigator.TopicId, "1280");
			// Cancelling stops the title-bar help button from entering the pointer-help mode after
			// the file opens.
			e.Cancel = true;
		}

		private void STIXForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs e)
		{
			string url = string.Format(CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm", Path.GetDirectoryName(PlugIn.PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location));
			// F1 opens the same topic as the title-bar help button.
			Help.ShowHelp(this, url, HelpNavigator.TopicId, "1280");
		}
		#endregion Help Events

		#region Control Events
		/// <summary>
		/// Shared Validating handler for all the single-value geometry fields. It never sets
		/// e.Cancel, so focus is never held in the field.
		/// </summary>
		private void _txtLOA_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.ValidateInputs();
		}
		#endregion Control Events

	    #region Dispose
	    /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer's components container holds the error provider and the tooltips, so
			// disposing it releases them.
			if (disposing && components!= null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._btnPOI = new System.Windows.Forms.Button();
            this._btnMisaDexUnits = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._cmbSortBy = new System.Windows.Forms.ComboBox();
            this._btnPreflight = new System.Windows.Forms.Button();
            this.conditionsToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.weightToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this._txtDescription = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._btnAddObjects = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnCalculate = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btnBoundingBox = new System.Windows.Forms.Button();
            this._stcUnitsBWL = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._txtBWL = new System.Windows.Forms.TextBox();
            this._chkHydro = new System.Windows.Forms.CheckBox();
            this._btnCalcSailArea = new System.Windows.Forms.Button();
            this._btnPlaceCLR = new System.Windows.Forms.Button();
            this._btnPlaceCE = new System.Windows.Forms.Button();
            this._chkMirror = new System.Windows.Forms.CheckBox();
            this._stcUnitsBeam = new System.Windows.Forms.Label();
            this._txtCE = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._txtBeam = new System.Windows.Forms.TextBox();
            this._stcUnitsCE = new System.Windows.Forms.Label();
            this._txtCLR = new System.Windows.Forms.TextBox();
            this._chkFlBuoy = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this._stcUnitsCLR = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this._stcUnitsLWL = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this._txtSailArea = new System.Windows.Forms.TextBox();
            this._txtLWL = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this._stcUnitsLOA = new System.Windows.Forms.Label();
            this._stcUnitsSailArea = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this._txtLOA = new System.Windows.Forms.TextBox();
            this._gbLoadCond = new System.Windows.Forms.GroupBox();
            this._stcUnitsVCG = new System.Windows.Forms.Label();
            this._lblVCG = new System.Windows.Forms.Label();
            this._txtVCG = new System.Windows.Forms.TextBox();
            this._linkLabel = new System.Windows.Forms.LinkLabel();
            this._btnOrcaWeightCenter = new System.Windows.Forms.Button();
            this._btnCalcWeightCenter = new System.Windows.Forms.Button();
            this._panelHeel = new System.Windows.Forms.Panel();
            this._stcUnitsTCG = new System.Windows.Forms.Label();
            this._stcUnitsHeel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._radTCG = new System.Windows.Forms.RadioButton();
            this._txtTCG = new System.Windows.Forms.TextBox();
            this._txtPlaneHeel = new System.Windows.Forms.TextBox();
            this._radPlaneHeel = new System.Windows.Forms.RadioButton();
            this._panelTrim = new System.Windows.Forms.Panel();
            this._stcUnitsLCG = new System.Windows.Forms.Label();
            this._stcUnitsTrim = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._radLCG = new System.Windows.Forms.RadioButton();
            this._txtLCG = new System.Windows.Forms.TextBox();
            this._radPlaneTrim = new System.Windows.Forms.RadioButton();
            this._txtPlaneTrim = new System.Windows.Forms.TextBox();
            this._panelSinkage = new System.Windows.Forms.Panel();
            this._stcUnitsDisplacement = new System.Windows.Forms.Label();
            this._stcUnitsHeight = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._txtPlaneHeight = new System.Windows.Forms.TextBox();
            this._radDisplacement = new System.Windows.Forms.RadioButton();
            this._txtDisplacement = new System.Windows.Forms.TextBox();
            this._radPlaneHeight = new System.Windows.Forms.RadioButton();
            this._chkCustom = new System.Windows.Forms.CheckBox();
            this._gridConditions = new MisaDex.STIXConditionsControl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            this._gbLoadCond.SuspendLayout();
            this._panelHeel.SuspendLayout();
            this._panelTrim.SuspendLayout();
            this._panelSinkage.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnPOI
            // 
            this._btnPOI.AutoSize = true;
            this._btnPOI.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPOI.Location = new System.Drawing.Point(336, 447);
            this._btnPOI.Name = "_btnPOI";
            this._btnPOI.Size = new System.Drawing.Size(105, 23);
            this._btnPOI.TabIndex = 6;
            this._btnPOI.Text = "Points of Interest...";
            this._btnPOI.UseVisualStyleBackColor = true;
            this._btnPOI.Click += new System.EventHandler(this._btnPOI_Click);
            // 
            // _btnMisaDexUnits
            // 
            this._btnMisaDexUnits.AutoSize = true;
            this._btnMisaDexUnits.Location = new System.Drawing.Point(446, 447);
            this._btnMisaDexUnits.Name = "_btnMisaDexUnits";
            this._btnMisaDexUnits.Size = new System.Drawing.Size(90, 23);
            this._btnMisaDexUnits.TabIndex = 7;
            this._btnMisaDexUnits.Text = "MisaDex Units...";
            this._btnMisaDexUnits.UseVisualStyleBackColor = true;
            this._btnMisaDexUnits.Click += new System.EventHandler(this._btnMisaDexUnits_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // _cmbSortBy
            // 
            this._cmbSortBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbSortBy.FormattingEnabled = true;
            this._cmbSortBy.Location = new System.Drawing.Point(100, 417);
            this._cmbSortBy.Name = "_cmbSortBy";
            this._cmbSortBy.Size = new System.Drawing.Size(142, 21);
            this._cmbSortBy.TabIndex = 1;
            // 
            // _btnPreflight
            // 
            this._btnPreflight.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this._btnPreflight.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPreflight.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this._btnPreflight.Location = new System.Drawing.Point(11, 447);
            this._btnPreflight.Margin = new System.Windows.Forms.Padding(2);
            this._btnPreflight.Name = "_btnPreflight";
            this._btnPreflight.Size = new System.Drawing.Size(87, 23);
            this._btnPreflight.TabIndex = 2;
            this._btnPreflight.Text = "Pre-Float";
            this._btnPreflight.UseVisualStyleBackColor = false;
            this._btnPreflight.Click += new System.EventHandler(this._btnPreflight_Click);
            // 
            // conditionsToolTip
            // 
            this.conditionsToolTip.AutoPopDelay = 60000;
            this.conditionsToolTip.InitialDelay = 500;
            this.conditionsToolTip.ReshowDelay = 100;
            this.conditionsToolTip.ShowAlways = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "csv";
            this.saveFileDialog.Filter = "CSV Files|*.csv|All Files|*.*";
            this.saveFileDialog.OverwritePrompt = false;
            this.saveFileDialog.Title = "Specify CSV Filename";
            // 
            // weightToolTip
            // 
            this.weightToolTip.AutoPopDelay = 10000;
            this.weightToolTip.InitialDelay = 200;
            this.weightToolTip.ReshowDelay = 100;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 420);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(82, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Sort Results By:";
            // 
            // _txtDescription
            // 
            this._txtDescription.Location = new System.Drawing.Point(118, 11);
            this._txtDescription.Margin = new System.Windows.Forms.Padding(2);
            this._txtDescription.Name = "_txtDescription";
            this._txtDescription.Size = new System.Drawing.Size(363, 20);
            this._txtDescription.TabIndex = 0;
            this._txtDescription.Text = "STIX Analysis";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 13);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Description";
            // 
            // _btnAddObjects
            // 
            this._btnAddObjects.AutoSize = true;
            this._btnAddObjects.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnAddObjects.Location = new System.Drawing.Point(246, 447);
            this._btnAddObjects.Margin = new System.Windows.Forms.Padding(2);
            this._btnAddObjects.Name = "_btnAddObjects";
            this._btnAddObjects.Size = new System.Drawing.Size(84, 23);
            this._btnAddObjects.TabIndex = 5;
            this._btnAddObjects.Text = "Add Objects...";
            this._btnAddObjects.UseVisualStyleBackColor = true;
            this._btnAddObjects.Click += new System.EventHandler(this._btnAddObjects_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(174, 447);
            this._btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(68, 23);
            this._btnCancel.TabIndex = 4;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnCalculate
            // 
            this._btnCalculate.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this._btnCalculate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnCalculate.Location = new System.Drawing.Point(102, 447);
            this._btnCalculate.Margin = new System.Windows.Forms.Padding(2);
            this._btnCalculate.Name = "_btnCalculate";
            this._btnCalculate.Size = new System.Drawing.Size(68, 23);
            this._btnCalculate.TabIndex = 3;
            this._btnCalculate.Text = "Calculate";
            this._btnCalculate.UseVisualStyleBackColor = false;
            this._btnCalculate.Click += new System.EventHandler(this._btnCalculate_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._btnBoundingBox);
            this.groupBox1.Controls.Add(this._stcUnitsBWL);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this._txtBWL);
            this.groupBox1.Controls.Add(this._chkHydro);
            this.groupBox1.Controls.Add(this._btnCalcSailArea);
            this.groupBox1.Controls.Add(this._btnPlaceCLR);
            this.groupBox1.Controls.Add(this._btnPlaceCE);
            this.groupBox1.Controls.Add(this._chkMirror);
            this.groupBox1.Controls.Add(this._stcUnitsBeam);
            this.groupBox1.Controls.Add(this._txtCE);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this._txtBeam);
            this.groupBox1.Controls.Add(this._stcUnitsCE);
            this.groupBox1.Controls.Add(this._txtCLR);
            this.groupBox1.Controls.Add(this._chkFlBuoy);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this._stcUnitsCLR);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this._stcUnitsLWL);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this._txtSailArea);
            this.groupBox1.Controls.Add(this._txtLWL);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this._stcUnitsLOA);
            this.groupBox1.Controls.Add(this._stcUnitsSailArea);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this._txtLOA);
            this.groupBox1.Location = new System.Drawing.Point(8, 212);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(537, 193);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Geometry Inputs";
            // 
            // _btnBoundingBox
            // 
            this._btnBoundingBox.Location = new System.Drawing.Point(298, 88);
            this._btnBoundingBox.Margin = new System.Windows.Forms.Padding(2);
            this._btnBoundingBox.Name = "_btnBoundingBox";
            this._btnBoundingBox.Size = new System.Drawing.Size(123, 23);
            this._btnBoundingBox.TabIndex = 100;
            this._btnBoundingBox.Text = "Update Bounding Box";
            this._btnBoundingBox.UseVisualStyleBackColor = true;
            this._btnBoundingBox.Click += new System.EventHandler(this._btnBoundingBox_Click);
            // 
            // _stcUnitsBWL
            // 
            this._stcUnitsBWL.AutoSize = true;
            this._stcUnitsBWL.Location = new System.Drawing.Point(185, 164);
            this._stcUnitsBWL.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsBWL.Name = "_stcUnitsBWL";
            this._stcUnitsBWL.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsBWL.TabIndex = 99;
            this._stcUnitsBWL.Text = "units";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(26, 164);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(54, 13);
            this.label8.TabIndex = 98;
            this.label8.Text = "Beam WL";
            // 
            // _txtBWL
            // 
            this._txtBWL.Location = new System.Drawing.Point(103, 162);
            this._txtBWL.Margin = new System.Windows.Forms.Padding(2);
            this._txtBWL.Name = "_txtBWL";
            this._txtBWL.Size = new System.Drawing.Size(76, 20);
            this._txtBWL.TabIndex = 6;
            this._txtBWL.Text = "0";
            // 
            // _chkHydro
            // 
            this._chkHydro.AutoSize = true;
            this._chkHydro.Checked = true;
            this._chkHydro.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkHydro.Location = new System.Drawing.Point(298, 122);
            this._chkHydro.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._chkHydro.Name = "_chkHydro";
            this._chkHydro.Size = new System.Drawing.Size(184, 17);
            this._chkHydro.TabIndex = 10;
            this._chkHydro.Text = "Get Dimensions from Hydrostatics";
            this._chkHydro.UseVisualStyleBackColor = true;
            this._chkHydro.CheckedChanged += new System.EventHandler(this._chkHydro_CheckedChanged);
            // 
            // _btnCalcSailArea
            // 
            this._btnCalcSailArea.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnCalcSailArea.Enabled = false;
            this._btnCalcSailArea.Location = new System.Drawing.Point(298, 63);
            this._btnCalcSailArea.Margin = new System.Windows.Forms.Padding(2);
            this._btnCalcSailArea.Name = "_btnCalcSailArea";
            this._btnCalcSailArea.Size = new System.Drawing.Size(73, 23);
            this._btnCalcSailArea.TabIndex = 9;
            this._btnCalcSailArea.Text = "Calculate..";
            this._btnCalcSailArea.UseVisualStyleBackColor = true;
            this._btnCalcSailArea.Visible = false;
            this._btnCalcSailArea.Click += new System.EventHandler(this._btnCalcSailArea_Click);
            // 
            // _btnPlaceCLR
            // 
            this._btnPlaceCLR.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPlaceCLR.Enabled = false;
            this._btnPlaceCLR.Location = new System.Drawing.Point(298, 39);
            this._btnPlaceCLR.Margin = new System.Windows.Forms.Padding(2);
            this._btnPlaceCLR.Name = "_btnPlaceCLR";
            this._btnPlaceCLR.Size = new System.Drawing.Size(73, 23);
            this._btnPlaceCLR.TabIndex = 8;
            this._btnPlaceCLR.Text = "Place..";
            this._btnPlaceCLR.UseVisualStyleBackColor = true;
            this._btnPlaceCLR.Visible = false;
            this._btnPlaceCLR.Click += new System.EventHandler(this._btnPlaceCLR_Click);
            // 
            // _btnPlaceCE
            // 
            this._btnPlaceCE.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPlaceCE.Enabled = false;
            this._btnPlaceCE.Location = new System.Drawing.Point(298, 15);
            this._btnPlaceCE.Margin = new System.Windows.Forms.Padding(2);
            this._btnPlaceCE.Name = "_btnPlaceCE";
            this._btnPlaceCE.Size = new System.Drawing.Size(73, 23);
            this._btnPlaceCE.TabIndex = 7;
            this._btnPlaceCE.Text = "Place..";
            this._btnPlaceCE.UseVisualStyleBackColor = true;
            this._btnPlaceCE.Visible = false;
            this._btnPlaceCE.Click += new System.EventHandler(this._btnPlaceCE_Click);
            // 
            // _chkMirror
            // 
            this._chkMirror.AutoSize = true;
            this._chkMirror.Location = new System.Drawing.Point(298, 164);
            this._chkMirror.Margin = new System.Windows.Forms.Padding(2);
            this._chkMirror.Name = "_chkMirror";
            this._chkMirror.Size = new System.Drawing.Size(143, 17);
            this._chkMirror.TabIndex = 13;
            this._chkMirror.Text = "Mirror About Centerplane";
            this._chkMirror.UseVisualStyleBackColor = true;
            // 
            // _stcUnitsBeam
            // 
            this._stcUnitsBeam.AutoSize = true;
            this._stcUnitsBeam.Location = new System.Drawing.Point(185, 140);
            this._stcUnitsBeam.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsBeam.Name = "_stcUnitsBeam";
            this._stcUnitsBeam.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsBeam.TabIndex = 91;
            this._stcUnitsBeam.Text = "units";
            // 
            // _txtCE
            // 
            this._txtCE.Location = new System.Drawing.Point(103, 18);
            this._txtCE.Margin = new System.Windows.Forms.Padding(2);
            this._txtCE.Name = "_txtCE";
            this._txtCE.Size = new System.Drawing.Size(76, 20);
            this._txtCE.TabIndex = 0;
            this._txtCE.Text = "0";
            this._txtCE.Validating += new System.ComponentModel.CancelEventHandler(this._txtLOA_Validating);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(26, 140);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(34, 13);
            this.label14.TabIndex = 90;
            this.label14.Text = "Beam";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(26, 20);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(67, 13);
            this.label7.TabIndex = 67;
            this.label7.Text = "Height of CE";
            // 
            // _txtBeam
            // 
            this._txtBeam.Location = new System.Drawing.Point(103, 138);
            this._txtBeam.Margin = new System.Windows.Forms.Padding(2);
            this._txtBeam.Name = "_txtBeam";
            this._txtBeam.Size = new System.Drawing.Size(76, 20);
            this._txtBeam.TabIndex = 5;
            this._txtBeam.Text = "0";
            this._txtBeam.Validating += new System.ComponentModel.CancelEventHandler(this._txtLOA_Validating);
            // 
            // _stcUnitsCE
            // 
            this._stcUnitsCE.AutoSize = true;
            this._stcUnitsCE.Location = new System.Drawing.Point(184, 20);
            this._stcUnitsCE.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsCE.Name = "_stcUnitsCE";
            this._stcUnitsCE.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsCE.TabIndex = 68;
            this._stcUnitsCE.Text = "units";
            // 
            // _txtCLR
            // 
            this._txtCLR.Location = new System.Drawing.Point(103, 42);
            this._txtCLR.Margin = new System.Windows.Forms.Padding(2);
            this._txtCLR.Name = "_txtCLR";
            this._txtCLR.Size = new System.Drawing.Size(76, 20);
            this._txtCLR.TabIndex = 1;
            this._txtCLR.Text = "0";
            this._txtCLR.Validating += new System.ComponentModel.CancelEventHandler(this._txtLOA_Validating);
            // 
            // _chkFlBuoy
            // 
            this._chkFlBuoy.AutoSize = true;
            this._chkFlBuoy.Location = new System.Drawing.Point(298, 143);
            this._chkFlBuoy.Margin = new System.Windows.Forms.Padding(2);
            this._chkFlBuoy.Name = "_chkFlBuoy";
            this._chkFlBuoy.Size = new System.Drawing.Size(114, 17);
            this._chkFlBuoy.TabIndex = 12;
            this._chkFlBuoy.Text = "Flooded Buoyancy";
            this._chkFlBuoy.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(26, 44);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(72, 13);
            this.label9.TabIndex = 70;
            this.label9.Text = "Depth of CLR";
            // 
            // _stcUnitsCLR
            // 
            this._stcUnitsCLR.AutoSize = true;
            this._stcUnitsCLR.Location = new System.Drawing.Point(184, 44);
            this._stcUnitsCLR.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsCLR.Name = "_stcUnitsCLR";
            this._stcUnitsCLR.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsCLR.TabIndex = 71;
            this._stcUnitsCLR.Text = "units";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(217, 44);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(69, 13);
            this.label10.TabIndex = 72;
            this.label10.Text = "(below DWL)";
            // 
            // _stcUnitsLWL
            // 
            this._stcUnitsLWL.AutoSize = true;
            this._stcUnitsLWL.Location = new System.Drawing.Point(184, 116);
            this._stcUnitsLWL.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsLWL.Name = "_stcUnitsLWL";
            this._stcUnitsLWL.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsLWL.TabIndex = 82;
            this._stcUnitsLWL.Text = "units";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(217, 21);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(71, 13);
            this.label11.TabIndex = 73;
            this.label11.Text = "(above DWL)";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(26, 116);
            this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(30, 13);
            this.label16.TabIndex = 81;
            this.label16.Text = "LWL";
            // 
            // _txtSailArea
            // 
            this._txtSailArea.Location = new System.Drawing.Point(103, 66);
            this._txtSailArea.Margin = new System.Windows.Forms.Padding(2);
            this._txtSailArea.Name = "_txtSailArea";
            this._txtSailArea.Size = new System.Drawing.Size(76, 20);
            this._txtSailArea.TabIndex = 2;
            this._txtSailArea.Text = "0";
            this._txtSailArea.Validating += new System.ComponentModel.CancelEventHandler(this._txtLOA_Validating);
            // 
            // _txtLWL
            // 
            this._txtLWL.Location = new System.Drawing.Point(103, 114);
            this._txtLWL.Margin = new System.Windows.Forms.Padding(2);
            this._txtLWL.Name = "_txtLWL";
            this._txtLWL.Size = new System.Drawing.Size(76, 20);
            this._txtLWL.TabIndex = 4;
            this._txtLWL.Text = "0";
            this._txtLWL.Validating += new System.ComponentModel.CancelEventHandler(this._txtLOA_Validating);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(26, 68);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(49, 13);
            this.label13.TabIndex = 75;
            this.label13.Text = "Sail Area";
            // 
            // _stcUnitsLOA
            // 
            this._stcUnitsLOA.AutoSize = true;
            this._stcUnitsLOA.Location = new System.Drawing.Point(184, 92);
            this._stcUnitsLOA.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsLOA.Name = "_stcUnitsLOA";
            this._stcUnitsLOA.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsLOA.TabIndex = 79;
            this._stcUnitsLOA.Text = "units";
            // 
            // _stcUnitsSailArea
            // 
            this._stcUnitsSailArea.AutoSize = true;
            this._stcUnitsSailArea.Location = new System.Drawing.Point(184, 68);
            this._stcUnitsSailArea.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsSailArea.Name = "_stcUnitsSailArea";
            this._stcUnitsSailArea.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsSailArea.TabIndex = 76;
            this._stcUnitsSailArea.Text = "units";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(26, 92);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(28, 13);
            this.label18.TabIndex = 78;
            this.label18.Text = "LOA";
            // 
            // _txtLOA
            // 
            this._txtLOA.Location = new System.Drawing.Point(103, 90);
            this._txtLOA.Margin = new System.Windows.Forms.Padding(2);
            this._txtLOA.Name = "_txtLOA";
            this._txtLOA.Size = new System.Drawing.Size(76, 20);
            this._txtLOA.TabIndex = 3;
            this._txtLOA.Text = "0";
            this._txtLOA.Validating += new System.ComponentModel.CancelEventHandler(this._txtLOA_Validating);
            // 
            // _gbLoadCond
            // 
            this._gbLoadCond.Controls.Add(this._stcUnitsVCG);
            this._gbLoadCond.Controls.Add(this._lblVCG);
            this._gbLoadCond.Controls.Add(this._txtVCG);
            this._gbLoadCond.Controls.Add(this._linkLabel);
            this._gbLoadCond.Controls.Add(this._btnOrcaWeightCenter);
            this._gbLoadCond.Controls.Add(this._btnCalcWeightCenter);
            this._gbLoadCond.Controls.Add(this._panelHeel);
            this._gbLoadCond.Controls.Add(this._panelTrim);
            this._gbLoadCond.Controls.Add(this._panelSinkage);
            this._gbLoadCond.Controls.Add(this._chkCustom);
            this._gbLoadCond.Location = new System.Drawing.Point(8, 36);
            this._gbLoadCond.Name = "_gbLoadCond";
            this._gbLoadCond.Size = new System.Drawing.Size(539, 170);
            this._gbLoadCond.TabIndex = 1;
            this._gbLoadCond.TabStop = false;
            this._gbLoadCond.Text = "Load Condition";
            // 
            // _stcUnitsVCG
            // 
            this._stcUnitsVCG.AutoSize = true;
            this._stcUnitsVCG.Location = new System.Drawing.Point(189, 105);
            this._stcUnitsVCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._stcUnitsVCG.Name = "_stcUnitsVCG";
            this._stcUnitsVCG.Size = new System.Drawing.Size(29, 13);
            this._stcUnitsVCG.TabIndex = 56;
            this._stcUnitsVCG.Text = "units";
            // 
            // _lblVCG
            // 
            this._lblVCG.AutoSize = true;
            this._lblVCG.Location = new System.Drawing.Point(31, 105);
            this._lblVCG.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._lblVCG.Name = "_lblVCG";
            this._lblVCG.Size = new System.Drawing.Size(40, 13);
            this._lblVCG.TabIndex = 55;
            this._lblVCG.Text = "VCG(s)";
            // 
            // _txtVCG
            // 
            this._txtVCG.Location = new System.Drawing.Point(108, 103);
            this._txtVCG.Margin = new System.Windows.Forms.Padding(2);
            this._txtVCG.Name = "_txtVCG";
            this._txtVCG.Size = new System.Drawing.Size(76, 20);
            this._txtVCG.TabIndex = 0;
            this._txtVCG.Text = "0";
            // 
            // _linkLabel
            // 
            this._linkLabel.AutoSize = true;
            this._linkLabel.Location = new System.Drawing.Point(312, 141);
            this._linkLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._linkLabel.Name = "_linkLabel";
            this._linkLabel.Size = new System.Drawing.Size(169, 13);
            this._linkLabel.TabIndex = 60;
            this._linkLabel.TabStop = true;
            this._linkLabel.Text = "How to enter multiple conditions ...";
            this._linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabel_LinkClicked);
            // 
            // _btnOrcaWeightCenter
            // 
            this._btnOrcaWeightCenter.AutoSize = true;
            this._btnOrcaWeightCenter.BackColor = System.Drawing.Color.Ivory;
            this._btnOrcaWeightCenter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._btnOrcaWeightCenter.Image = global::Pritatia.Properties.Resources.WeightCost;
            this._btnOrcaWeightCenter.Location = new System.Drawing.Point(108, 132);
            this._btnOrcaWeightCenter.Name = "_btnOrcaWeightCenter";
            this._btnOrcaWeightCenter.Size = new System.Drawing.Size(33, 31);
            this._btnOrcaWeightCenter.TabIndex = 37;
            this._btnOrcaWeightCenter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnOrcaWeightCenter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btnOrcaWeightCenter.UseVisualStyleBackColor = false;
            this._btnOrcaWeightCenter.Click += new System.EventHandler(this._btnOrcaWeightCenter_Click);
            // 
            // _btnCalcWeightCenter
            // 
            this._btnCalcWeightCenter.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._btnCalcWeightCenter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._btnCalcWeightCenter.Image = global::Pritatia.Properties.Resources.Calculator;
            this._btnCalcWeightCenter.Location = new System.Drawing.Point(151, 132);
            this._btnCalcWeightCenter.Name = "_btnCalcWeightCenter";
            this._btnCalcWeightCenter.Size = new System.Drawing.Size(33, 31);
            this._btnCalcWeightCenter.TabIndex = 38;
            this._btnCalcWeightCenter.UseVisualStyleBackColor = false;
            this._btnCalcWeightCenter.Click += new System.EventHandler(this._btnCalcWeightCenter_Click);
            // 
            // _panelHeel
            // 
            this._panelHeel.Controls.Add(this._stcUnitsTCG);
            this._panelHeel.Controls.Add(this._stcUnitsHeel);
            this._panelHeel.Controls.Add(this.label4);
            this._panelHeel.Controls.Add(this._radTCG);
            this._panelHeel.Controls.Add(this._txtTCG);
            this._panelHeel.Controls.Add(this._txtPlaneHeel);
            this._panelHeel.Controls.Add(this._radPlaneHeel);
            this._panelHeel.Location = new System.Drawing.Point(5, 74);
            this._panelHeel.Margin = new System.Windows.Forms.Padding(2);
            this._panelHeel.Name = "_panelHeel";
            this._panelHeel.Size = new System.Drawing.Size(527, 25);
            this._panelHeel.TabIndex = 4;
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
            this._radTCG.CheckedChanged += new System.EventHandler(this._radPlaneHeight_CheckedChanged);
            // 
            // _txtTCG
            // 
            this._txtTCG.Location = new System.Drawing.Point(103, 3);
            this._txtTCG.Margin = new System.Windows.Forms.Padding(2);
            this._txtTCG.Name = "_txtTCG";
            this._txtTCG.Size = new System.Drawing.Size(76, 20);
            this._txtTCG.TabIndex = 0;
            this._txtTCG.Text = "0";
            // 
            // _txtPlaneHeel
            // 
            this._txtPlaneHeel.Location = new System.Drawing.Point(389, 3);
            this._txtPlaneHeel.Margin = new System.Windows.Forms.Padding(2);
            this._txtPlaneHeel.Name = "_txtPlaneHeel";
            this._txtPlaneHeel.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneHeel.TabIndex = 1;
            this._txtPlaneHeel.Text = "0";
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
            this._radPlaneHeel.CheckedChanged += new System.EventHandler(this._radPlaneHeight_CheckedChanged);
            // 
            // _panelTrim
            // 
            this._panelTrim.Controls.Add(this._stcUnitsLCG);
            this._panelTrim.Controls.Add(this._stcUnitsTrim);
            this._panelTrim.Controls.Add(this.label6);
            this._panelTrim.Controls.Add(this._radLCG);
            this._panelTrim.Controls.Add(this._txtLCG);
            this._panelTrim.Controls.Add(this._radPlaneTrim);
            this._panelTrim.Controls.Add(this._txtPlaneTrim);
            this._panelTrim.Location = new System.Drawing.Point(5, 46);
            this._panelTrim.Margin = new System.Windows.Forms.Padding(2);
            this._panelTrim.Name = "_panelTrim";
            this._panelTrim.Size = new System.Drawing.Size(527, 25);
            this._panelTrim.TabIndex = 3;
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
            this._radLCG.CheckedChanged += new System.EventHandler(this._radPlaneHeight_CheckedChanged);
            // 
            // _txtLCG
            // 
            this._txtLCG.Location = new System.Drawing.Point(103, 3);
            this._txtLCG.Margin = new System.Windows.Forms.Padding(2);
            this._txtLCG.Name = "_txtLCG";
            this._txtLCG.Size = new System.Drawing.Size(76, 20);
            this._txtLCG.TabIndex = 0;
            this._txtLCG.Text = "0";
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
            this._radPlaneTrim.CheckedChanged += new System.EventHandler(this._radPlaneHeight_CheckedChanged);
            // 
            // _txtPlaneTrim
            // 
            this._txtPlaneTrim.Location = new System.Drawing.Point(389, 3);
            this._txtPlaneTrim.Margin = new System.Windows.Forms.Padding(2);
            this._txtPlaneTrim.Name = "_txtPlaneTrim";
            this._txtPlaneTrim.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneTrim.TabIndex = 1;
            this._txtPlaneTrim.Text = "0";
            // 
            // _panelSinkage
            // 
            this._panelSinkage.Controls.Add(this._stcUnitsDisplacement);
            this._panelSinkage.Controls.Add(this._stcUnitsHeight);
            this._panelSinkage.Controls.Add(this.label3);
            this._panelSinkage.Controls.Add(this._txtPlaneHeight);
            this._panelSinkage.Controls.Add(this._radDisplacement);
            this._panelSinkage.Controls.Add(this._txtDisplacement);
            this._panelSinkage.Controls.Add(this._radPlaneHeight);
            this._panelSinkage.Location = new System.Drawing.Point(5, 18);
            this._panelSinkage.Margin = new System.Windows.Forms.Padding(2);
            this._panelSinkage.Name = "_panelSinkage";
            this._panelSinkage.Size = new System.Drawing.Size(527, 25);
            this._panelSinkage.TabIndex = 2;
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
            // _txtPlaneHeight
            // 
            this._txtPlaneHeight.Location = new System.Drawing.Point(389, 3);
            this._txtPlaneHeight.Margin = new System.Windows.Forms.Padding(2);
            this._txtPlaneHeight.Name = "_txtPlaneHeight";
            this._txtPlaneHeight.Size = new System.Drawing.Size(76, 20);
            this._txtPlaneHeight.TabIndex = 1;
            this._txtPlaneHeight.Text = "0";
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
            this._radDisplacement.CheckedChanged += new System.EventHandler(this._radPlaneHeight_CheckedChanged);
            // 
            // _txtDisplacement
            // 
            this._txtDisplacement.Location = new System.Drawing.Point(103, 3);
            this._txtDisplacement.Margin = new System.Windows.Forms.Padding(2);
            this._txtDisplacement.Name = "_txtDisplacement";
            this._txtDisplacement.Size = new System.Drawing.Size(76, 20);
            this._txtDisplacement.TabIndex = 0;
            this._txtDisplacement.Text = "0";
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
            this._radPlaneHeight.CheckedChanged += new System.EventHandler(this._radPlaneHeight_CheckedChanged);
            // 
            // _chkCustom
            // 
            this._chkCustom.AutoSize = true;
            this._chkCustom.Location = new System.Drawing.Point(315, 122);
            this._chkCustom.Margin = new System.Windows.Forms.Padding(2);
            this._chkCustom.Name = "_chkCustom";
            this._chkCustom.Size = new System.Drawing.Size(135, 17);
            this._chkCustom.TabIndex = 1;
            this._chkCustom.Text = "Use Custom Conditions";
            this._chkCustom.UseVisualStyleBackColor = true;
            this._chkCustom.CheckedChanged += new System.EventHandler(this._chkCustom_CheckedChanged);
            // 
            // _gridConditions
            // 
            this._gridConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridConditions.Location = new System.Drawing.Point(10, 476);
            this._gridConditions.Name = "_gridConditions";
            this._gridConditions.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this._gridConditions.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this._gridConditions.Size = new System.Drawing.Size(534, 150);
            this._gridConditions.TabIndex = 8;
            this._gridConditions.TabStop = true;
            this._gridConditions.ToolTipText = "";
            // 
            // STIXForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 632);
            this.Controls.Add(this._gbLoadCond);
            this.Controls.Add(this._gridConditions);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._btnPOI);
            this.Controls.Add(this._btnMisaDexUnits);
            this.Controls.Add(this._cmbSortBy);
            this.Controls.Add(this._btnPreflight);
            this.Controls.Add(this._txtDescription);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._btnAddObjects);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnCalculate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(570, 520);
            this.Name = "STIXForm";
            this.Text = "MisaDex STIX Calculation";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.STIXForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.STIXForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.STIXForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._gbLoadCond.ResumeLayout(false);
            this._gbLoadCond.PerformLayout();
            this._panelHeel.ResumeLayout(false);
            this._panelHeel.PerformLayout();
            this._panelTrim.ResumeLayout(false);
            this._panelTrim.PerformLayout();
            this._panelSinkage.ResumeLayout(false);
            this._panelSinkage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		#region Control fields
		/// <summary>
		/// These size fields are static, so every instance shares them and each new form's
		/// constructor overwrites them.
		/// </summary>
		private static int m_initialWidth;
        private static int m_initialHeight;
        private static int m_expandedWidth;
        private static int m_expandedHeight;
        /// <summary>
        /// vesselBounds is set by UpdateGeometry and grown by AddGeometry. The bounding-box button
        /// reads it to fill LOA and beam.
        /// </summary>
        private BoundingBox vesselBounds;
        /// <summary>
        /// Each request flag is set by its button, read through an In* property, and cleared on
        /// Load.
        /// </summary>
        private bool addObjectsRequested;
        private bool calcSailAreaRequested;
		private bool placeCERequested;
		private bool placeCLRRequested;
		private bool pointsOfInterestRequested;
		private bool preflightRequested;
		/// <summary>
		/// This is set by a Pre-Float click and cleared only by Initialize, so it lasts for the
		/// whole session across Retry round trips.
		/// </summary>
		private bool preflightDone;
		private IWeightCostStudy weightCostStudy;
		/// <summary>
		/// Together with a non-null study, this enables the weight/cost button.
		/// </summary>
		private bool weightModuleEnabled;
		private IContainer components;
        #endregion Control fields

        #region UI Controls ==================================================
        private Button _btnPOI;
        private Button _btnMisaDexUnits;
        private ErrorProvider errorProvider;
        private ComboBox _cmbSortBy;
        private Button _btnPreflight;
        private Label label5;
        /// <summary>
        /// Designer controls marked public can be read and written directly by other classes, apart
        /// from the properties above.
        /// </summary>
        public TextBox _txtDescription;
        private Label label1;
        private Button _btnAddObjects;
        private Button _btnCancel;
        private Button _btnCalculate;
        private ToolTip conditionsToolTip;
        private SaveFileDialog saveFileDialog;
        private ToolTip weightToolTip;
        private GroupBox groupBox1;
        public CheckBox _chkMirror;
        private Label _stcUnitsBeam;
        public TextBox _txtCE;
        private Label label14;
        private Label label7;
        public TextBox _txtBeam;
        private Label _stcUnitsCE;
        public TextBox _txtCLR;
        public CheckBox _chkFlBuoy;
        private Label label9;
        private Label _stcUnitsCLR;
        private Label label10;
        private Label _stcUnitsLWL;
        private Label label11;
        private Label label16;
        public TextBox _txtSailArea;
        public TextBox _txtLWL;
        private Label label13;
        private Label _stcUnitsLOA;
        private Label _stcUnitsSailArea;
        private Label label18;
        public TextBox _txtLOA;
        /// <summary>
        /// The grid holds the custom conditions. It is validated with CheckGrid and supplies
        /// OperationalObjectives.
        /// </summary>
        private STIXConditionsControl _gridConditions;
        private GroupBox _gbLoadCond;
        private Label _stcUnitsVCG;
        private Label _lblVCG;
        public TextBox _txtVCG;
        private LinkLabel _linkLabel;
        private Button _btnOrcaWeightCenter;
        private Button _btnCalcWeightCenter;
        private Panel _panelHeel;
        private Label _stcUnitsTCG;
        private Label _stcUnitsHeel;
        private Label label4;
        public RadioButton _radTCG;
        public TextBox _txtTCG;
        public TextBox _txtPlaneHeel;
        private RadioButton _radPlaneHeel;
        private Panel _panelTrim;
        private Label _stcUnitsLCG;
        private Label _stcUnitsTrim;
        private Label label6;
        public RadioButton _radLCG;
        public TextBox _txtLCG;
        private RadioButton _radPlaneTrim;
        public TextBox _txtPlaneTrim;
        private Panel _panelSinkage;
        private Label _stcUnitsDisplacement;
        private Label _stcUnitsHeight;
        private Label label3;
        public TextBox _txtPlaneHeight;
        public RadioButton _radDisplacement;
        public TextBox _txtDisplacement;
        private RadioButton _radPlaneHeight;
        /// <summary>
        /// The custom checkbox is public, so outside code may read whether the grid or the
        /// single-condition fields define the conditions.
        /// </summary>
        public CheckBox _chkCustom;
        private Button _btnPlaceCLR;
        private Button _btnPlaceCE;
        private CheckBox _chkHydro;
        private Button _btnCalcSailArea;
        private Label _stcUnitsBWL;
        private Label label8;
        public TextBox _txtBWL;
        private Button _btnBoundingBox;
        #endregion UI Fields

        /// <summary>
        /// Starts true so that the properties can be read before the first validation.
        /// </summary>
        private bool inputsValid = true;
		/// <summary>
		/// The key and value are both the object id, so the list behaves as a sorted set of ids.
		/// </summary>
		private SortedList< Guid, Guid> rhinoObjectGuids = new SortedList<Guid, Guid>();

	}
}

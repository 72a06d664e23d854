/*
 * Edits a mesh-parameters object through a dialog with two views: detailed text boxes and check
 * boxes, or a single density trackbar. It also lets the user pick how to highlight faces and enter
 * a cutoff. On Load the form fills its fields from MeshParameters, keeps a clone for Reset, sets
 * unit labels and switches to the simple view. Apply and Accept both go through ValidateForm, then
 * write the field values into the caller's MeshParameters object and raise ApplyMeshParameters.
 * Changes to the highlight selection or cutoff raise DisplayVariableChanged, and listeners pull
 * the values back through DisplayVariable and CutoffValue. The caller and the form share the
 * MeshParameters object, so the caller must assign it before the form shows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pritatia.Display;
using Rhino.Geometry;
using FenleLio.Framework;


namespace Pritatia.Forms
{
    /// <summary>
    /// A plain WinForms dialog whose only outputs are the shared MeshParameters object, the two
    /// events, and the two read-only highlight properties.
    /// </summary>
    public class PreviewMeshForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Raised only after every field has validated and been written. The event args are empty,
        /// so handlers read the new values from MeshParameters.
        /// </summary>
        public event EventHandler<EventArgs> ApplyMeshParameters;
        /// <summary>
        /// Raised when the user commits a new combo selection and on every change of the cutoff
        /// text.
        /// </summary>
        public event EventHandler<EventArgs> DisplayVariableChanged;

        /// <summary>
        /// This starts as Default, but the caller is expected to assign MeshParameters before
        /// showing the form, since Apply writes into whatever instance is held here.
        /// </summary>
        Rhino.Geometry.MeshingParameters meshingParameters_0 = Rhino.Geometry.MeshingParameters.Default;
        /// <summary>
        /// The setter stores the reference it is given. ApplyChanges later edits that same object,
        /// so the caller sees every applied value without copying anything back.
        /// </summary>
        public Rhino.Geometry.MeshingParameters MeshParameters
        {
            get
            {
                return meshingParameters_0;
            }

            set
            {
                meshingParameters_0 = value;
            }
        }

        /// <summary>
        /// Load replaces this default with a clone of MeshParameters, or with null when no clone is
        /// made.
        /// </summary>
        Rhino.Geometry.MeshingParameters meshingParameters_1 = Rhino.Geometry.MeshingParameters.Default;
        /// <summary>
        /// Protected so a derived form can read or replace the Reset snapshot; _btnReset_Click is
        /// its only reader here.
        /// </summary>
        protected Rhino.Geometry.MeshingParameters InitialMeshParameters
        {
            get
            {
                return meshingParameters_1;
            }

            set
            {
                meshingParameters_1 = value;
            }
        }

        /// <summary>
        /// The enum values are added in declaration order. The combo is a DropDownList, so the user
        /// can pick only these boxed values, which DisplayVariable depends on.
        /// </summary>
        public PreviewMeshForm()
        {
            InitializeComponent();

            // Set up the drop down list
            foreach (object displayVariable in Enum.GetValues(typeof(PreviewMeshConduit.DisplayVariableType)))
                _cmbDisplayVariable.Items.Add(displayVariable);
            // Load reads this selection to pick the unit label for the cutoff, so it has to be set
            // before the form shows.
            _cmbDisplayVariable.SelectedItem = PreviewMeshConduit.DisplayVariableType.None;
        }

        /// <summary>
        /// Runs once, the first time the form is shown. The steps go in this order: fill the
        /// fields, take the snapshot, set the cutoff and unit labels, and switch the view last.
        /// </summary>
        private void PreviewMeshForm_Load(object sender, System.EventArgs e)
        {
            // Fills the text boxes before ResetForm runs so that both modes show the incoming
            // parameters.
            SetMeshUI(MeshParameters);

            // The snapshot is taken after the UI is filled and before any Apply. Apply changes
            // MeshParameters in place, so without a separate copy Reset would bring back the
            // edited values. If the copy is null, SetMeshUI returns early and Reset does nothing.
            InitialMeshParameters = Pritatia.Utilities.ParameterUtil.CloneOrNull(MeshParameters);

            // The default cutoff of 100 matches the aspect-ratio default used when the selection
            // changes. With None selected, highlighting ignores it but it still has to parse for
            // ValidateForm to pass.
            _txtDisplayObjective.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0}", 100.0);

            // All three length fields use the current length-unit label. The angle label is fixed
            // to radians to match the 0 to 2π bound in ValidateForm.
            _lblMaxDistUnits.Text = Pritatia.Utilities.OrcaManager.Instance.LengthUnits.LabelFor(BaseDimension.Length);
            _lblMaxEdgeUnits.Text = Pritatia.Utilities.OrcaManager.Instance.LengthUnits.LabelFor(BaseDimension.Length);
            _lblMinEdgeUnits.Text = Pritatia.Utilities.OrcaManager.Instance.LengthUnits.LabelFor(BaseDimension.Length);
            _lblAngleUnits.Text = "radians";

            // The constructor selects None, so Load normally takes the branch that leaves the
            // label empty. The Area branch runs only if the selection changed before Load.
            switch (_cmbDisplayVariable.SelectedItem)
            {
                case PreviewMeshConduit.DisplayVariableType.Area:
                    _lblObjectiveUnits.Text = Pritatia.Utilities.OrcaManager.Instance.LengthUnits.LabelFor(BaseDimension.Length) + "^2";
                    break;
                case PreviewMeshConduit.DisplayVariableType.AspectRatio:
                case PreviewMeshConduit.DisplayVariableType.None:
                default:
                    _lblObjectiveUnits.Text = string.Empty;
                    break;
            }
            // This must run last, once all the text is set. It toggles visibility, so calling it a
            // second time during Load would leave the form back in detailed mode.
            ResetForm();
        }

        /// <summary>
        /// The result is ignored here. On failure the bad field keeps its error mark and
        /// ApplyMeshParameters is not raised.
        /// </summary>
        private void _btnApply_Click(object sender, System.EventArgs e)
        {
            ApplyChanges();
        }

        /// <summary>
        /// Leaves the trackbar and all other fields as they are, apart from what SetMeshUI writes.
        /// </summary>
        private void _btnReset_Click(object sender, EventArgs e)
        {
            // Restores only the mesh fields from the snapshot. It does not raise
            // ApplyMeshParameters, so the preview keeps the last applied values until the next
            // Apply.
            SetMeshUI(InitialMeshParameters);
        }

        /// <summary>
        /// ApplyChanges runs first, so a failed validation leaves the error mark on the field that
        /// caused it.
        /// </summary>
        private void _btnClose_Click(object sender, System.EventArgs e)
        {
            // Accept has DialogResult OK, but the Close here happens only after a successful
            // apply.
            if (ApplyChanges())
            {
                Close();
            }
        }

        /// <summary>
        /// Writes nothing back. Values written by an earlier Apply stay in MeshParameters, because
        /// Cancel does not restore the snapshot.
        /// </summary>
        private void _btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Switches views only. Neither view copies values into the other, apart from the density
        /// sync done by the two handlers below.
        /// </summary>
        private void _btnSimpleDetailed_Click(object sender, System.EventArgs e)
        {
            ResetForm();
        }

        /// <summary>
        /// WinForms raises Scroll only for user moves, not when code sets Value. Setting the thumb
        /// from SetMeshUI or the Validated handler therefore does not loop back here. Example:
        /// thumb 37 writes "0.37".
        /// </summary>
        private void _tbarMeshSimple_Scroll(object sender, System.EventArgs e)
        {
            // Maps thumb 0–100 onto density 0.00–1.00, using the same culture that ValidateForm
            // parses with.
            _txtMeshDensity.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0}", (double)(_tbarMeshSimple.Value) / 100);
        }

        /// <summary>
        /// Validated fires after the density box loses focus, so typing alone does not move the
        /// thumb.
        /// </summary>
        private void _txtMeshDensity_Validated(object sender, System.EventArgs e)
        {
            // A failure on any field, not only density, skips the trackbar sync, so the thumb can
            // lag the text until the whole form is valid.
            if (!ValidateForm()) return;

            double value;
            if (!double.TryParse(_txtMeshDensity.Text, System.Globalization.NumberStyles.Float,
                FenleLio.Framework.Globalization.CurrentCulture, out value)) return;

            // Round trip with the trackbar scroll: text 0.5 gives thumb 50, and 50 shows as 0.5.
            // ValidateForm has already bounded the density to 0 to 1 here, so the value stays
            // within the trackbar's range.
            _tbarMeshSimple.Value = (int)Math.Round(100 * value);
        }

        private void _txtDisplayObjective_TextChanged(object sender, EventArgs e)
        {
            // Fires on every keystroke, including text that doesn't parse. Listeners should read
            // CutoffValue, which gives null in that case.
            if (DisplayVariableChanged != null)
                DisplayVariableChanged(this, new EventArgs());
        }

        /// <summary>
        /// Does nothing on null, which is what keeps Reset harmless when there is no snapshot.
        /// </summary>
        protected void SetMeshUI(Rhino.Geometry.MeshingParameters meshParameters)
        {
            if (meshParameters == null) return;

            // Each value is written with the culture ValidateForm parses with, so a value shown
            // here parses back to the same number.
            _txtMeshDensity.Text = meshParameters.RelativeTolerance.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txtMeshMaxAngle.Text = meshParameters.GridAngle.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txtMeshMaxAR.Text = meshParameters.GridAspectRatio.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txtMeshMinEdgeLen.Text = meshParameters.MinimumEdgeLength.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txtMeshMaxEdgeLen.Text = meshParameters.MaximumEdgeLength.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            // GridMinCount is an integer, so its text never has a decimal point and passes the
            // integer parse in ValidateForm.
            _txtMeshMinQuads.Text = meshParameters.GridMinCount.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _txtMeshMaxDist.Text = meshParameters.Tolerance.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            _chkMeshJagged.Checked = meshParameters.JaggedSeams;
            _chkMeshRefine.Checked = meshParameters.RefineGrid;
            _chkMeshSimplePlanes.Checked = meshParameters.SimplePlanes;

            // The trackbar runs from 0 to 100 and stands for density times 100, so a density of
            // 0.35 sets the thumb to 35. The density must already be within 0 to 1, or setting
            // Value throws.
            _tbarMeshSimple.Value = (int)Math.Round(meshParameters.RelativeTolerance * 100);
        }

        /// <summary>
        /// Returns false and leaves MeshParameters untouched when any field fails, so Accept keeps
        /// the dialog open. Every field has passed TryParse in ValidateForm with the same culture,
        /// so the Convert calls below don't throw on those inputs.
        /// </summary>
        private bool ApplyChanges()
        {
            // Validation checks every field, including the highlight cutoff, so a bad cutoff also
            // blocks writing the mesh values.
            if (!ValidateForm()) return false;

            // These write into the shared MeshParameters instance in place, so listeners of
            // ApplyMeshParameters read the new values from the same object.
            MeshParameters.RelativeTolerance = Convert.ToDouble(_txtMeshDensity.Text, FenleLio.Framework.Globalization.CurrentCulture);
            MeshParameters.GridAngle = Convert.ToDouble(_txtMeshMaxAngle.Text, FenleLio.Framework.Globalization.CurrentCulture);
            MeshParameters.GridAspectRatio = Convert.ToDouble(_txtMeshMaxAR.Text, FenleLio.Framework.Globalization.CurrentCulture);
            MeshParameters.MinimumEdgeLength = Convert.ToDouble(_txtMeshMinEdgeLen.Text, FenleLio.Framework.Globalization.CurrentCulture);
            MeshParameters.MaximumEdgeLength = Convert.ToDouble(_txtMeshMaxEdgeLen.Text, FenleLio.Framework.Globalization.CurrentCulture);
            // The integer parse in ValidateForm has accepted this text, so Convert.ToInt32 gets
            // text already known to fit an int.
            MeshParameters.GridMinCount = Convert.ToInt32(_txtMeshMinQuads.Text, FenleLio.Framework.Globalization.CurrentCulture);
            MeshParameters.Tolerance = Convert.ToDouble(_txtMeshMaxDist.Text, FenleLio.Framework.Globalization.CurrentCulture);
            MeshParameters.JaggedSeams = _chkMeshJagged.Checked;
            MeshParameters.RefineGrid = _chkMeshRefine.Checked;
            MeshParameters.SimplePlanes = _chkMeshSimplePlanes.Checked;

            // Runs after all ten properties are set, so a handler never sees a half-written
            // parameter set.
            if (ApplyMeshParameters != null) ApplyMeshParameters(this, new EventArgs());

            return true;
        }

        /// <summary>
        /// Checks the fields in order and stops at the first bad one, so only that field gets an
        /// error mark. An earlier mark is not cleared when the value is later fixed. Bounds:
        /// density 0 to 1 inclusive, angle 0 to 2π radians, everything else at least 0.
        /// </summary>
        private bool ValidateForm()
        {
            // Any exception in the checks below ends in the catch, which returns false without
            // putting an error mark on any field.
            try
            {
                // Validate the values
                double meshDensity, meshMaxAngle, meshMaxAR, meshMinEdgeLen, meshMaxEdgeLen, meshMaxDist;
                int meshMinGridQuads;
                // The cutoff is parsed only to check it; the value is dropped, and CutoffValue
                // parses the text again when asked.
                double dobjective;

                // Density
                if (!double.TryParse(_txtMeshDensity.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out meshDensity))
                {
                    // The same message is used for text that doesn't parse and for a number
                    // outside 0 to 1, for example "1.2".
                    errorProvider.SetError(_txtMeshDensity, "Must be a floating point value between 0 and 1");
                    return false;
                }
                else if ((meshDensity < 0) || (meshDensity > 1))
                {
                    errorProvider.SetError(_txtMeshDensity, "Must be a floating point value between 0 and 1");
                    return false;
                }

                // Maximum angle
                if (!double.TryParse(_txtMeshMaxAngle.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out meshMaxAngle))
                {
                    errorProvider.SetError(_txtMeshMaxAngle, "Must be a floating point value between 0 and 2 * PI");
                    return false;
                }
                else if ((meshMaxAngle < 0) || (meshMaxAngle > 2 * Math.PI))
                {
                    // The upper bound is 2π, about 6.283. Entering "6.3" lands here, while "6.28"
                    // passes.
                    errorProvider.SetError(_txtMeshMaxAngle, "Must be a floating point value between 0 and 2 * PI");
                    return false;
                }

                // Maximum aspect ratio
                if (!double.TryParse(_txtMeshMaxAR.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out meshMaxAR))
                {
                    errorProvider.SetError(_txtMeshMaxAR, "Must be a floating point value greater than or equal to 0");
                    return false;
                }
                else if (meshMaxAR < 0)
                {
                    errorProvider.SetError(_txtMeshMaxAR, "Must be a floating point value greater than or equal to 0");
                    return false;
                }

                // Minimum edge length
                if (!double.TryParse(_txtMeshMinEdgeLen.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out meshMinEdgeLen))
                {
                    errorProvider.SetError(_txtMeshMinEdgeLen, "Must be a floating point value greater than or equal to 0");
                    return false;
                }
                else if (meshMinEdgeLen < 0)
                {
                    errorProvider.SetError(_txtMeshMinEdgeLen, "Must be a floating point value greater than or equal to 0");
                    return false;
                }

                // Maximum edge length
                if (!double.TryParse(_txtMeshMaxEdgeLen.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out meshMaxEdgeLen))
                {
                    // Text that does not parse lands here, and so does a bad range below. Both use
                    // the same message.
                    errorProvider.SetError(_txtMeshMaxEdgeLen, "Must be a floating point value greater than or equal to 0 and greater than the minimum edge length");
                    return false;
                }
                else if ((meshMaxEdgeLen < 0) || ((meshMaxEdgeLen > 0) && (meshMaxEdgeLen < meshMinEdgeLen)))
                {
                    // Reached when the maximum is negative, or positive but below the minimum. A
                    // maximum of 0 passes whatever the minimum is. For example, min 5 with max 0
                    // is accepted, while min 5 with max 3 lands here.
                    errorProvider.SetError(_txtMeshMaxEdgeLen, "Must be a floating point value greater than or equal to 0 and greater than the minimum edge length");
                    return false;
                }

                // Minimum grid quads
                if (!int.TryParse(_txtMeshMinQuads.Text, System.Globalization.NumberStyles.Integer,
                    FenleLio.Framework.Globalization.CurrentCulture, out meshMinGridQuads))
                {
                    // The Integer number style allows no decimal point, so "1.5" fails here rather
                    // than being rounded.
                    errorProvider.SetError(_txtMeshMinQuads, "Must be an integer value greater than or equal to 0");
                    return false;
                }
                else if (meshMinGridQuads < 0)
                {
                    errorProvider.SetError(_txtMeshMinQuads, "Must be an integer value greater than or equal to 0");
                    return false;
                }

                // Maximum distance
                if (!double.TryParse(_txtMeshMaxDist.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out meshMaxDist))
                {
                    errorProvider.SetError(_txtMeshMaxDist, "Must be a floating point value greater than or equal to 0");
                    return false;
                }
                else if (meshMaxDist < 0)
                {
                    errorProvider.SetError(_txtMeshMaxDist, "Must be a floating point value greater than or equal to 0");
                    return false;
                }

                // Display objective/cutoff
                if (!double.TryParse(_txtDisplayObjective.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out dobjective))
                {
                    // Checked even when the highlight selection is None, because the cutoff text
                    // is read the same way whatever is selected.
                    errorProvider.SetError(_txtDisplayObjective, "Must be a floating point value greater than or equal to 0");
                    return false;
                }
                else if (dobjective < 0)
                {
                    errorProvider.SetError(_txtDisplayObjective, "Must be a floating point value greater than or equal to 0");
                    return false;
                }

                return true;
            }
            catch
            {
                // Returning false here blocks both the apply and the trackbar sync, and no field
                // shows why.
                return false;
            }
        }

        #region Helpers
        /// <summary>
        /// Changes only which controls show and how big the window is. No parameter values or field
        /// text are touched.
        /// </summary>
        private void ResetForm()
        {
            // this.Controls holds only top-level controls. The detailed group box therefore hides
            // or shows as one unit, and its child fields keep their own Visible settings.
            foreach (System.Windows.Forms.Control control in this.Controls)
            {
                // These controls appear in both modes: the action buttons and the face-highlight
                // row. Skipping them keeps them visible while the mesh controls swap.
                if ((control == _btnApply) || (control == _btnReset) || (control == _btnClose) || (control == _btnCancel) ||
                    (control == _btnSimpleDetailed) || (control == _cmbDisplayVariable)
                    || (control == _lblDisplayVariable) || (control == _txtDisplayObjective) || (control == _lblDisplayObjective)
                    || (control == _lblObjectiveUnits))
                    continue;
                // Every control not in the skip list above flips visibility on each call. The
                // designer starts the trackbar and the polygon labels hidden and the detailed
                // group box shown, so the first call (from Load) switches to simple mode and each
                // later call swaps modes. A control added to the form but not to the skip list
                // will flip too.
                control.Visible = !control.Visible;
            }

            // The trackbar's visibility after the flip is what tells the two modes apart, so the
            // button text and window size follow from it.
            if (_tbarMeshSimple.Visible)
            {
                _btnSimpleDetailed.Text = "Detailed Controls ...";
                // In the simple view the height is measured from the trackbar's bottom edge, so
                // the window shrinks to the trackbar plus a margin for the highlight row and
                // buttons.
                this.Height = _tbarMeshSimple.Bottom + 200;
                this.Width = _lblMorePolygons.Right + 50;
            }
            else
            {
                // In the detailed view the size follows the group box instead, with a slightly
                // larger bottom margin.
                _btnSimpleDetailed.Text = "Simple Controls ...";
                this.Height = _gboxDetailed.Bottom + 220;
                this.Width = _gboxDetailed.Right + 50;
            }
        }
        #endregion

        /// <summary>
        /// WinForms raises SelectionChangeCommitted only for user picks. Setting SelectedItem in
        /// the constructor did not run this handler.
        /// </summary>
        private void _cmbDisplayVariable_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // With None selected neither case runs, so the cutoff text and units stay as they
            // were. Area defaults to 0.1 square length units and aspect ratio to 100.
            switch (_cmbDisplayVariable.SelectedItem)
            {
                case PreviewMeshConduit.DisplayVariableType.AspectRatio:
                    // Setting the text raises TextChanged when it differs, so listeners can get
                    // DisplayVariableChanged twice for one pick.
                    _txtDisplayObjective.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0}", 100.0);
                    _lblObjectiveUnits.Text = string.Empty;

                    break;
                case PreviewMeshConduit.DisplayVariableType.Area:

                    // Uses the same squared length label that Load sets for Area.
                    _txtDisplayObjective.Text = string.Format(FenleLio.Framework.Globalization.CurrentCulture, "{0}", 0.1);
                    _lblObjectiveUnits.Text = Pritatia.Utilities.OrcaManager.Instance.LengthUnits.LabelFor(BaseDimension.Length) + "^2";

                    break;
            }

            // Raised even when the selection is None, so listeners can clear any highlighting.
            if (DisplayVariableChanged != null)
                DisplayVariableChanged(this, new EventArgs());
        }    

        // Properties
        public double? CutoffValue
        {
            // Unlike ValidateForm, this returns negative numbers as they are; for example "-5"
            // gives -5. Text that doesn't parse, such as an empty box, gives null.
            get
            {
                double value;
                if (double.TryParse(_txtDisplayObjective.Text, System.Globalization.NumberStyles.Float,
                    FenleLio.Framework.Globalization.CurrentCulture, out value))
                    return value;
                else
                    return null;
            }
        }

        public PreviewMeshConduit.DisplayVariableType DisplayVariable
        {
            get
            {
                // SelectedItem holds the boxed enum added in the constructor; a null selection
                // falls back to None.
                var ret = _cmbDisplayVariable.SelectedItem as PreviewMeshConduit.DisplayVariableType?;
                // The as-cast to a nullable enum turns a null selection, or an object of another
                // type, into null.
                return (ret.HasValue) ? ret.Value : PreviewMeshConduit.DisplayVariableType.None;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called through Dispose() rather
            // than from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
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
			this._gboxDetailed = new System.Windows.Forms.GroupBox();
			this._lblAngleUnits = new System.Windows.Forms.Label();
			this._lblMinEdgeUnits = new System.Windows.Forms.Label();
			this._lblMaxEdgeUnits = new System.Windows.Forms.Label();
			this._lblMaxDistUnits = new System.Windows.Forms.Label();
			this._linkLblMeshHelp = new System.Windows.Forms.LinkLabel();
			this._txtMeshMinQuads = new System.Windows.Forms.TextBox();
			this._txtMeshMaxDist = new System.Windows.Forms.TextBox();
			this._txtMeshMaxEdgeLen = new System.Windows.Forms.TextBox();
			this._txtMeshMinEdgeLen = new System.Windows.Forms.TextBox();
			this._txtMeshMaxAR = new System.Windows.Forms.TextBox();
			this._txtMeshMaxAngle = new System.Windows.Forms.TextBox();
			this._txtMeshDensity = new System.Windows.Forms.TextBox();
			this._chkMeshSimplePlanes = new System.Windows.Forms.CheckBox();
			this._chkMeshJagged = new System.Windows.Forms.CheckBox();
			this._chkMeshRefine = new System.Windows.Forms.CheckBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this._btnApply = new System.Windows.Forms.Button();
			this._btnClose = new System.Windows.Forms.Button();
			this._tbarMeshSimple = new System.Windows.Forms.TrackBar();
			this._btnSimpleDetailed = new System.Windows.Forms.Button();
			this._lblFewerPolygons = new System.Windows.Forms.Label();
			this._lblMorePolygons = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._cmbDisplayVariable = new System.Windows.Forms.ComboBox();
			this._lblDisplayVariable = new System.Windows.Forms.Label();
			this._txtDisplayObjective = new System.Windows.Forms.TextBox();
			this._lblDisplayObjective = new System.Windows.Forms.Label();
			this._btnCancel = new System.Windows.Forms.Button();
			this._lblObjectiveUnits = new System.Windows.Forms.Label();
			this._btnReset = new System.Windows.Forms.Button();
			this._gboxDetailed.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._tbarMeshSimple)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _gboxDetailed
			// 
			this._gboxDetailed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right));
			this._gboxDetailed.Controls.Add(this._lblAngleUnits);
			this._gboxDetailed.Controls.Add(this._lblMinEdgeUnits);
			this._gboxDetailed.Controls.Add(this._lblMaxEdgeUnits);
			this._gboxDetailed.Controls.Add(this._lblMaxDistUnits);
			this._gboxDetailed.Controls.Add(this._linkLblMeshHelp);
			this._gboxDetailed.Controls.Add(this._txtMeshMinQuads);
			this._gboxDetailed.Controls.Add(this._txtMeshMaxDist);
			this._gboxDetailed.Controls.Add(this._txtMeshMaxEdgeLen);
			this._gboxDetailed.Controls.Add(this._txtMeshMinEdgeLen);
			this._gboxDetailed.Controls.Add(this._txtMeshMaxAR);
			this._gboxDetailed.Controls.Add(this._txtMeshMaxAngle);
			this._gboxDetailed.Controls.Add(this._txtMeshDensity);
			this._gboxDetailed.Controls.Add(this._chkMeshSimplePlanes);
			this._gboxDetailed.Controls.Add(this._chkMeshJagged);
			this._gboxDetailed.Controls.Add(this._chkMeshRefine);
			this._gboxDetailed.Controls.Add(this.label13);
			this._gboxDetailed.Controls.Add(this.label12);
			this._gboxDetailed.Controls.Add(this.label11);
			this._gboxDetailed.Controls.Add(this.label10);
			this._gboxDetailed.Controls.Add(this.label9);
			this._gboxDetailed.Controls.Add(this.label8);
			this._gboxDetailed.Controls.Add(this.label7);
			this._gboxDetailed.Location = new System.Drawing.Point(9, 11);
			this._gboxDetailed.Margin = new System.Windows.Forms.Padding(2);
			this._gboxDetailed.Name = "_gboxDetailed";
			this._gboxDetailed.Padding = new System.Windows.Forms.Padding(2);
			this._gboxDetailed.Size = new System.Drawing.Size(382, 181);
			this._gboxDetailed.TabIndex = 12;
			this._gboxDetailed.TabStop = false;
			this._gboxDetailed.Text = "Surface Mesh Parameters";
			// 
			// _lblAngleUnits
			// 
			this._lblAngleUnits.AutoSize = true;
			this._lblAngleUnits.Location = new System.Drawing.Point(198, 47);
			this._lblAngleUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblAngleUnits.Name = "_lblAngleUnits";
			this._lblAngleUnits.Size = new System.Drawing.Size(29, 13);
			this._lblAngleUnits.TabIndex = 24;
			this._lblAngleUnits.Text = "units";
			// 
			// _lblMinEdgeUnits
			// 
			this._lblMinEdgeUnits.AutoSize = true;
			this._lblMinEdgeUnits.Location = new System.Drawing.Point(198, 89);
			this._lblMinEdgeUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblMinEdgeUnits.Name = "_lblMinEdgeUnits";
			this._lblMinEdgeUnits.Size = new System.Drawing.Size(29, 13);
			this._lblMinEdgeUnits.TabIndex = 23;
			this._lblMinEdgeUnits.Text = "units";
			// 
			// _lblMaxEdgeUnits
			// 
			this._lblMaxEdgeUnits.AutoSize = true;
			this._lblMaxEdgeUnits.Location = new System.Drawing.Point(198, 110);
			this._lblMaxEdgeUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblMaxEdgeUnits.Name = "_lblMaxEdgeUnits";
			this._lblMaxEdgeUnits.Size = new System.Drawing.Size(29, 13);
			this._lblMaxEdgeUnits.TabIndex = 22;
			this._lblMaxEdgeUnits.Text = "units";
			// 
			// _lblMaxDistUnits
			// 
			this._lblMaxDistUnits.AutoSize = true;
			this._lblMaxDistUnits.Location = new System.Drawing.Point(198, 132);
			this._lblMaxDistUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblMaxDistUnits.Name = "_lblMaxDistUnits";
			this._lblMaxDistUnits.Size = new System.Drawing.Size(29, 13);
			this._lblMaxDistUnits.TabIndex = 21;
			this._lblMaxDistUnits.Text = "units";
			// 
			// _linkLblMeshHelp
			// 
			this._linkLblMeshHelp.Location = new System.Drawing.Point(244, 105);
			this._linkLblMeshHelp.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._linkLblMeshHelp.Name = "_linkLblMeshHelp";
			this._linkLblMeshHelp.Size = new System.Drawing.Size(75, 35);
			this._linkLblMeshHelp.TabIndex = 20;
			this._linkLblMeshHelp.TabStop = true;
			this._linkLblMeshHelp.Text = "Help with mesh settings";
			// 
			// _txtMeshMinQuads
			// 
			this._txtMeshMinQuads.Location = new System.Drawing.Point(142, 151);
			this._txtMeshMinQuads.Margin = new System.Windows.Forms.Padding(2);
			this._txtMeshMinQuads.Name = "_txtMeshMinQuads";
			this._txtMeshMinQuads.Size = new System.Drawing.Size(53, 20);
			this._txtMeshMinQuads.TabIndex = 9;
			// 
			// _txtMeshMaxDist
			// 
			this._txtMeshMaxDist.Location = new System.Drawing.Point(142, 128);
			this._txtMeshMaxDist.Margin = new System.Windows.Forms.Padding(2);
			this._txtMeshMaxDist.Name = "_txtMeshMaxDist";
			this._txtMeshMaxDist.Size = new System.Drawing.Size(53, 20);
			this._txtMeshMaxDist.TabIndex = 8;
			// 
			// _txtMeshMaxEdgeLen
			// 
			this._txtMeshMaxEdgeLen.Location = new System.Drawing.Point(142, 108);
			this._txtMeshMaxEdgeLen.Margin = new System.Windows.Forms.Padding(2);
			this._txtMeshMaxEdgeLen.Name = "_txtMeshMaxEdgeLen";
			this._txtMeshMaxEdgeLen.Size = new System.Drawing.Size(53, 20);
			this._txtMeshMaxEdgeLen.TabIndex = 7;
			// 
			// _txtMeshMinEdgeLen
			// 
			this._txtMeshMinEdgeLen.Location = new System.Drawing.Point(142, 87);
			this._txtMeshMinEdgeLen.Margin = new System.Windows.Forms.Padding(2);
			this._txtMeshMinEdgeLen.Name = "_txtMeshMinEdgeLen";
			this._txtMeshMinEdgeLen.Size = new System.Drawing.Size(53, 20);
			this._txtMeshMinEdgeLen.TabIndex = 6;
			// 
			// _txtMeshMaxAR
			// 
			this._txtMeshMaxAR.Location = new System.Drawing.Point(142, 67);
			this._txtMeshMaxAR.Margin = new System.Windows.Forms.Padding(2);
			this._txtMeshMaxAR.Name = "_txtMeshMaxAR";
			this._txtMeshMaxAR.Size = new System.Drawing.Size(53, 20);
			this._txtMeshMaxAR.TabIndex = 5;
			// 
			// _txtMeshMaxAngle
			// 
			this._txtMeshMaxAngle.Location = new System.Drawing.Point(142, 45);
			this._txtMeshMaxAngle.Margin = new System.Windows.Forms.Padding(2);
			this._txtMeshMaxAngle.Name = "_txtMeshMaxAngle";
			this._txtMeshMaxAngle.Size = new System.Drawing.Size(53, 20);
			this._txtMeshMaxAngle.TabIndex = 4;
			// 
			// _txtMeshDensity
			// 
			this._txtMeshDensity.Location = new System.Drawing.Point(142, 24);
			this._txtMeshDensity.Margin = new System.Windows.Forms.Padding(2);
			this._txtMeshDensity.Name = "_txtMeshDensity";
			this._txtMeshDensity.Size = new System.Drawing.Size(53, 20);
			this._txtMeshDensity.TabIndex = 3;
			this._txtMeshDensity.Validated += new System.EventHandler(this._txtMeshDensity_Validated);
			// 
			// _chkMeshSimplePlanes
			// 
			this._chkMeshSimplePlanes.AutoSize = true;
			this._chkMeshSimplePlanes.Location = new System.Drawing.Point(247, 67);
			this._chkMeshSimplePlanes.Margin = new System.Windows.Forms.Padding(2);
			this._chkMeshSimplePlanes.Name = "_chkMeshSimplePlanes";
			this._chkMeshSimplePlanes.Size = new System.Drawing.Size(92, 17);
			this._chkMeshSimplePlanes.TabIndex = 12;
			this._chkMeshSimplePlanes.Text = "Simple Planes";
			this._chkMeshSimplePlanes.UseVisualStyleBackColor = true;
			// 
			// _chkMeshJagged
			// 
			this._chkMeshJagged.AutoSize = true;
			this._chkMeshJagged.Location = new System.Drawing.Point(247, 45);
			this._chkMeshJagged.Margin = new System.Windows.Forms.Padding(2);
			this._chkMeshJagged.Name = "_chkMeshJagged";
			this._chkMeshJagged.Size = new System.Drawing.Size(96, 17);
			this._chkMeshJagged.TabIndex = 11;
			this._chkMeshJagged.Text = "Jagged Seams";
			this._chkMeshJagged.UseVisualStyleBackColor = true;
			// 
			// _chkMeshRefine
			// 
			this._chkMeshRefine.AutoSize = true;
			this._chkMeshRefine.Location = new System.Drawing.Point(247, 22);
			this._chkMeshRefine.Margin = new System.Windows.Forms.Padding(2);
			this._chkMeshRefine.Name = "_chkMeshRefine";
			this._chkMeshRefine.Size = new System.Drawing.Size(86, 17);
			this._chkMeshRefine.TabIndex = 10;
			this._chkMeshRefine.Text = "Refine Mesh";
			this._chkMeshRefine.UseVisualStyleBackColor = true;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(10, 152);
			this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(126, 13);
			this.label13.TabIndex = 19;
			this.label13.Text = "Minimum initial grid quads";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(7, 132);
			this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(132, 13);
			this.label12.TabIndex = 18;
			this.label12.Text = "Max distance, edge to surf";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(28, 110);
			this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(110, 13);
			this.label11.TabIndex = 17;
			this.label11.Text = "Maximum edge length";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(31, 89);
			this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(107, 13);
			this.label10.TabIndex = 16;
			this.label10.Text = "Minimum edge length";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(29, 69);
			this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(109, 13);
			this.label9.TabIndex = 15;
			this.label9.Text = "Maximum aspect ratio";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(58, 47);
			this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(80, 13);
			this.label8.TabIndex = 14;
			this.label8.Text = "Maximum angle";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(96, 26);
			this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(42, 13);
			this.label7.TabIndex = 13;
			this.label7.Text = "Density";
			// 
			// _btnApply
			// 
			this._btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnApply.AutoSize = true;
			this._btnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnApply.Location = new System.Drawing.Point(5, 293);
			this._btnApply.Margin = new System.Windows.Forms.Padding(2);
			this._btnApply.Name = "_btnApply";
			this._btnApply.Size = new System.Drawing.Size(56, 23);
			this._btnApply.TabIndex = 13;
			this._btnApply.Text = "Preview";
			this._btnApply.UseVisualStyleBackColor = true;
			this._btnApply.Click += new System.EventHandler(this._btnApply_Click);
			// 
			// _btnClose
			// 
			this._btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnClose.AutoSize = true;
			this._btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnClose.Location = new System.Drawing.Point(67, 293);
			this._btnClose.Margin = new System.Windows.Forms.Padding(2);
			this._btnClose.Name = "_btnClose";
			this._btnClose.Size = new System.Drawing.Size(56, 23);
			this._btnClose.TabIndex = 14;
			this._btnClose.Text = "Accept";
			this._btnClose.UseVisualStyleBackColor = true;
			this._btnClose.Click += new System.EventHandler(this._btnClose_Click);
			// 
			// _tbarMeshSimple
			// 
			this._tbarMeshSimple.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this._tbarMeshSimple.Location = new System.Drawing.Point(77, 11);
			this._tbarMeshSimple.Margin = new System.Windows.Forms.Padding(2);
			this._tbarMeshSimple.Maximum = 100;
			this._tbarMeshSimple.Name = "_tbarMeshSimple";
			this._tbarMeshSimple.Size = new System.Drawing.Size(236, 45);
			this._tbarMeshSimple.TabIndex = 15;
			this._tbarMeshSimple.TickFrequency = 10;
			this._tbarMeshSimple.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this._tbarMeshSimple.Value = 50;
			this._tbarMeshSimple.Visible = false;
			this._tbarMeshSimple.Scroll += new System.EventHandler(this._tbarMeshSimple_Scroll);
			// 
			// _btnSimpleDetailed
			// 
			this._btnSimpleDetailed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnSimpleDetailed.AutoSize = true;
			this._btnSimpleDetailed.Location = new System.Drawing.Point(278, 293);
			this._btnSimpleDetailed.Margin = new System.Windows.Forms.Padding(2);
			this._btnSimpleDetailed.Name = "_btnSimpleDetailed";
			this._btnSimpleDetailed.Size = new System.Drawing.Size(109, 23);
			this._btnSimpleDetailed.TabIndex = 16;
			this._btnSimpleDetailed.Text = "Detailed Controls ...";
			this._btnSimpleDetailed.UseVisualStyleBackColor = true;
			this._btnSimpleDetailed.Click += new System.EventHandler(this._btnSimpleDetailed_Click);
			// 
			// _lblFewerPolygons
			// 
			this._lblFewerPolygons.Location = new System.Drawing.Point(14, 11);
			this._lblFewerPolygons.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblFewerPolygons.Name = "_lblFewerPolygons";
			this._lblFewerPolygons.Size = new System.Drawing.Size(58, 33);
			this._lblFewerPolygons.TabIndex = 17;
			this._lblFewerPolygons.Text = "Fewer polygons";
			this._lblFewerPolygons.Visible = false;
			// 
			// _lblMorePolygons
			// 
			this._lblMorePolygons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._lblMorePolygons.Location = new System.Drawing.Point(318, 11);
			this._lblMorePolygons.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblMorePolygons.Name = "_lblMorePolygons";
			this._lblMorePolygons.Size = new System.Drawing.Size(69, 33);
			this._lblMorePolygons.TabIndex = 18;
			this._lblMorePolygons.Text = "More polygons";
			this._lblMorePolygons.Visible = false;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// _cmbDisplayVariable
			// 
			this._cmbDisplayVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._cmbDisplayVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbDisplayVariable.FormattingEnabled = true;
			this._cmbDisplayVariable.Location = new System.Drawing.Point(151, 206);
			this._cmbDisplayVariable.Margin = new System.Windows.Forms.Padding(2);
			this._cmbDisplayVariable.Name = "_cmbDisplayVariable";
			this._cmbDisplayVariable.Size = new System.Drawing.Size(92, 21);
			this._cmbDisplayVariable.TabIndex = 19;
			this._cmbDisplayVariable.SelectionChangeCommitted += new System.EventHandler(this._cmbDisplayVariable_SelectionChangeCommitted);
			// 
			// _lblDisplayVariable
			// 
			this._lblDisplayVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._lblDisplayVariable.AutoSize = true;
			this._lblDisplayVariable.Location = new System.Drawing.Point(14, 209);
			this._lblDisplayVariable.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblDisplayVariable.Name = "_lblDisplayVariable";
			this._lblDisplayVariable.Size = new System.Drawing.Size(95, 13);
			this._lblDisplayVariable.TabIndex = 20;
			this._lblDisplayVariable.Text = "Highlight Faces By";
			// 
			// _txtDisplayObjective
			// 
			this._txtDisplayObjective.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._txtDisplayObjective.Location = new System.Drawing.Point(151, 231);
			this._txtDisplayObjective.Margin = new System.Windows.Forms.Padding(2);
			this._txtDisplayObjective.Name = "_txtDisplayObjective";
			this._txtDisplayObjective.Size = new System.Drawing.Size(92, 20);
			this._txtDisplayObjective.TabIndex = 24;
			this._txtDisplayObjective.TextChanged += new System.EventHandler(this._txtDisplayObjective_TextChanged);
			// 
			// _lblDisplayObjective
			// 
			this._lblDisplayObjective.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._lblDisplayObjective.AutoSize = true;
			this._lblDisplayObjective.Location = new System.Drawing.Point(14, 233);
			this._lblDisplayObjective.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblDisplayObjective.Name = "_lblDisplayObjective";
			this._lblDisplayObjective.Size = new System.Drawing.Size(65, 13);
			this._lblDisplayObjective.TabIndex = 23;
			this._lblDisplayObjective.Text = "Cutoff Value";
			// 
			// _btnCancel
			// 
			this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnCancel.AutoSize = true;
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Location = new System.Drawing.Point(128, 293);
			this._btnCancel.Margin = new System.Windows.Forms.Padding(2);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(56, 23);
			this._btnCancel.TabIndex = 31;
			this._btnCancel.Text = "Cancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			// 
			// _lblObjectiveUnits
			// 
			this._lblObjectiveUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._lblObjectiveUnits.AutoSize = true;
			this._lblObjectiveUnits.Location = new System.Drawing.Point(251, 233);
			this._lblObjectiveUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblObjectiveUnits.Name = "_lblObjectiveUnits";
			this._lblObjectiveUnits.Size = new System.Drawing.Size(29, 13);
			this._lblObjectiveUnits.TabIndex = 32;
			this._lblObjectiveUnits.Text = "units";
			// 
			// _btnReset
			// 
			this._btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnReset.AutoSize = true;
			this._btnReset.Location = new System.Drawing.Point(201, 293);
			this._btnReset.Name = "_btnReset";
			this._btnReset.Size = new System.Drawing.Size(72, 23);
			this._btnReset.TabIndex = 33;
			this._btnReset.Text = "Reset";
			this._btnReset.UseVisualStyleBackColor = true;
			this._btnReset.Click += new System.EventHandler(this._btnReset_Click);
			// 
			// PreviewMeshForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(401, 326);
			this.Controls.Add(this._btnReset);
			this.Controls.Add(this._lblObjectiveUnits);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._txtDisplayObjective);
			this.Controls.Add(this._lblDisplayObjective);
			this.Controls.Add(this._lblDisplayVariable);
			this.Controls.Add(this._cmbDisplayVariable);
			this.Controls.Add(this._lblMorePolygons);
			this.Controls.Add(this._lblFewerPolygons);
			this.Controls.Add(this._btnSimpleDetailed);
			this.Controls.Add(this._btnClose);
			this.Controls.Add(this._btnApply);
			this.Controls.Add(this._gboxDetailed);
			this.Controls.Add(this._tbarMeshSimple);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "PreviewMeshForm";
			this.Text = "Mesh Settings";
			this.Load += new System.EventHandler(this.PreviewMeshForm_Load);
			this._gboxDetailed.ResumeLayout(false);
			this._gboxDetailed.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._tbarMeshSimple)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The designer creates the error provider with this container, so disposing the container
        /// in Dispose also disposes the error provider.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox _gboxDetailed;
        private System.Windows.Forms.LinkLabel _linkLblMeshHelp;
        private System.Windows.Forms.TextBox _txtMeshMinQuads;
        private System.Windows.Forms.TextBox _txtMeshMaxDist;
        private System.Windows.Forms.TextBox _txtMeshMaxEdgeLen;
        private System.Windows.Forms.TextBox _txtMeshMinEdgeLen;
        private System.Windows.Forms.TextBox _txtMeshMaxAR;
        private System.Windows.Forms.TextBox _txtMeshMaxAngle;
        private System.Windows.Forms.TextBox _txtMeshDensity;
        private System.Windows.Forms.CheckBox _chkMeshSimplePlanes;
        private System.Windows.Forms.CheckBox _chkMeshJagged;
        private System.Windows.Forms.CheckBox _chkMeshRefine;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Shown as "Preview". Clicking it runs ApplyChanges without closing the form through code.
        /// </summary>
        private System.Windows.Forms.Button _btnApply;
        /// <summary>
        /// Shown as "Accept" and wired to _btnClose_Click.
        /// </summary>
        private System.Windows.Forms.Button _btnClose;
        /// <summary>
        /// The designer sets the range to 0 to 100, the start value to 50, and the trackbar hidden.
        /// ResetForm's first call makes it visible.
        /// </summary>
        private System.Windows.Forms.TrackBar _tbarMeshSimple;
        private System.Windows.Forms.Button _btnSimpleDetailed;
        private System.Windows.Forms.Label _lblFewerPolygons;
        private System.Windows.Forms.Label _lblMorePolygons;
        /// <summary>
        /// Marks only the first field ValidateForm rejects on each run.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label _lblDisplayVariable;
        /// <summary>
        /// Holds the boxed enum values the constructor adds. DisplayVariable and both switches
        /// compare against them.
        /// </summary>
        private System.Windows.Forms.ComboBox _cmbDisplayVariable;
        private System.Windows.Forms.TextBox _txtDisplayObjective;
        private System.Windows.Forms.Label _lblDisplayObjective;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Label _lblAngleUnits;
        private System.Windows.Forms.Label _lblMinEdgeUnits;
        private System.Windows.Forms.Label _lblMaxEdgeUnits;
        private System.Windows.Forms.Label _lblMaxDistUnits;
        private System.Windows.Forms.Label _lblObjectiveUnits;
        private System.Windows.Forms.Button _btnReset;
    }
}

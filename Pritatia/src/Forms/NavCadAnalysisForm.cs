/*
 * A modal Windows Forms dialog collects mass properties, a project name and output folder, a hull
 * type, an analysis type, a speed list and a design speed, and writes each value that validates
 * straight into a shared parameters object. The caller must run Initialize before the form loads.
 * Edits run ValidateInputs, which clears every error mark and re-reads all fields, using
 * ReadMassProperties for the mass group. The Float and Create buttons do no work themselves: they
 * set AnalysisState and close with DialogResult.Retry, and the caller acts on that state. The
 * massPropertiesFloated flag records whether the mass entries still match the last float.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Pritatia.Resistance;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.ProductModel;
using FenleLio.ProductModel.Client;
using Control = System.Windows.Forms.Control;

namespace Pritatia.Forms
{
    public partial class NavCadAnalysisForm : Form
    {
        /// <summary>
        /// The state starts at Initialize. If the dialog is closed with the Close button, which
        /// sets Cancel and never touches the state, the caller still reads Initialize.
        /// </summary>
        public NavCadAnalysisForm()
        {
            InitializeComponent();
            analysisState = Pritatia.Commands.NavCadAnalysisCommand.NavCadAnalysisState.Initialize;
        }

        /// <summary>
        /// The parameters object is shared, not copied; everything the dialog validates is written
        /// straight into it. The propulsor list is not used here.
        /// </summary>
        public void Initialize(IStabilitySimulation designSimulation, SimericsParameters simParams, IList<ISimericsPropulsorModel> propulsors)
        {
            // The simulation may be null here. Only the design-condition button reads it, and that
            // button checks for null before using it.
            this.designCondition = designSimulation;
            this.simericsParameters = simParams;
            // A fresh start counts as not floated, so creating files asks for confirmation until
            // the body has been floated.
            massPropertiesFloated = false;
        }

        private void NavCadAnalysisForm_Load(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this._btnOrcaDesignCond, "Get Weight/CG from the design condition");
            this.toolTip.SetToolTip(this._btnFloatBody, "Float the Body Using the Active Mass Properties.");
            this.toolTip.SetToolTip(this._btnCreateFiles, "Generate NavCad script file run NavCad with selected simulation.");

            // The list is rebuilt from the enum on each Load, so entries never pile up.
            // Enum.GetValues returns members in value order, and that order is the order shown in
            // the list.
            this._cbTemplate.Items.Clear();
            // Only the hull types accepted by the filter are listed. The first entry is then
            // selected, which requires at least one to pass.
            foreach (SimericsParameters.NumHullType type in Enum.GetValues(typeof(SimericsParameters.NumHullType)))
            { 
                if (EnumDisplay.IsOffered(type))
                    this._cbTemplate.Items.Add(type);
            }
            this._cbTemplate.SelectedItem = this._cbTemplate.Items[0];

            this._cbAnalysisType.Items.Clear();
            // This is the only entry offered, and its text has to match the enum member name that
            // ValidateInputs parses back with Enum.TryParse.
            this._cbAnalysisType.Items.Add("Resistance");
            // The selection works only if the stored analysis type's name matches the single entry
            // added above.
            this._cbAnalysisType.SelectedItem = this.simericsParameters.GetAnalysisType().ToString();

            // The same caption rule is applied again in the check box handler, so the button text
            // stays in step with the check box.
            this._btnCreateFiles.Text = this._chkCreateFilesOnly.Checked ? "Create Files" : "Run NavCad";

            this.UpdateControls();
        }

        /// <summary>
        /// The path is derived again on every read. For example, a stored directory C:\runs and a
        /// name hullA give C:\runs\hullA.txt.
        /// </summary>
        public string ScriptFile
        {
            get
            {
                // Built from the stored path and project name, which ValidateInputs sets from the
                // text boxes.
                return Path.Combine(simericsParameters.GetOutputDirectory(), simericsParameters.GetAnalysisName() + ".txt");
            }
        }

        /// <summary>
        /// The caller reads this after the dialog returns Retry. FloatBody asks it to float the
        /// body. PreviewFiles or CreateFiles asks it to build the run, depending on the create-only
        /// check box.
        /// </summary>
        public Pritatia.Commands.NavCadAnalysisCommand.NavCadAnalysisState AnalysisState
        {
            get
            {
                return this.analysisState;
            }
            set
            {
                this.analysisState = value;
            }
        }

        /// <summary>
        /// A replacement takes effect on the next press of the design-condition button, which is
        /// the only place the value is read.
        /// </summary>
        public IStabilitySimulation DesignCondition
        {
            get
            {
                return this.designCondition;
            }
            set
            {
                this.designCondition = value;
            }
        }
        
        private void _btnOrcaDesignCond_Click(object sender, EventArgs e)
        {
            // Current text entries are read before the design condition is applied, and invalid
            // input cancels the whole action.
            this.inputsValid = true;
            // ReadMassProperties stores every field that parses, even when another field fails. So
            // an early return below can still leave part of the typed values in the parameters.
            this.ReadMassProperties();

            if (!this.inputsValid)
                return;

            // This check runs only after the typed values are read. A missing condition therefore
            // still leaves valid entries stored.
            if (this.designCondition == null)
            {
                MessageBox.Show("No Design Condition was found.", "MisaDex Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The one manager instance supplies the axis vectors whose component signs orient LCG,
            // TCG, VCG, trim and heel below.
            OrcaManager orcaManager = OrcaManager.Instance;

            try
            {
                // The mode is set first so that a design condition holding only some of the values
                // leaves the dialog in the attitude mode.
                this.simericsParameters.SetFloatMethod(SimericsParameters.FloatType.const_1);

                // One flag per recognised quantity, in the same order as the switch cases below; a
                // later controller for the same quantity overwrites the earlier value.
                bool[] propertyCheck = new bool[7];

                // Every objective and every controller is scanned. If Scenario or its list is
                // null, the NullReferenceException that follows is caught by the catch below.
                foreach (IOperationalObjective objective in this.designCondition.Scenario.OperationalObjectives)
                {
                    foreach (ObjectQualifier objectQualifier in objective.Controllers)
                    {
                        object setPoint = null;
                        object prop = null;

                        // The types are compared with ==, so only controllers whose qualified type
                        // is exactly MassController or StateController match. Derived types do not
                        // match.
                        if (objectQualifier.QualifiedType == typeof(MassController))
                        {
                            if (objectQualifier.ContainsQualifier("SetPoint") && objectQualifier.ContainsQualifier("MassProperty"))
                            {
                                setPoint = objectQualifier.GetQualifierValue("SetPoint");
                                prop = objectQualifier.GetQualifierValue("MassProperty");
                            }
                        }
                        else if (objectQualifier.QualifiedType == typeof(StateController))
                        {
                            if (objectQualifier.ContainsQualifier("SetPoint") && objectQualifier.ContainsQualifier("StateVariable"))
                            {
                                setPoint = objectQualifier.GetQualifierValue("SetPoint");
                                prop = objectQualifier.GetQualifierValue("StateVariable");
                            }
                        }

                        // Only controllers whose set point is a double and whose quantity name is
                        // a string are used; any other pair is skipped silently.
                        if (setPoint == null || prop == null || setPoint.GetType() != typeof(double) || prop.GetType() != typeof(string))
                            continue;

                        // Unboxing is safe here because the runtime type was checked above to be
                        // exactly double.
                        double value = (double)setPoint;
                        string quantity = (string)prop;

                        // The names are matched case-sensitively. Any other quantity name falls
                        // through the switch and changes nothing.
                        switch (quantity)
                        {
                            case "Mass":
                                this.simericsParameters.SetMass(value);
                                propertyCheck[0] = true;
                                break;
                            case "LCG":
                                // The sign comes from the manager's axis vector, so values are
                                // flipped whenever the model axis points the other way; LCG and
                                // Phi use the negated sign.
                                this.simericsParameters.SetLCG(value * -Math.Sign(orcaManager.Longitudinal((IOn3dVector)orcaManager.ForwardVector())));
                                propertyCheck[1] = true;
                                break;
                            case "TCG":
                                // For example, if the port vector's transverse component is
                                // negative, the sign is -1, so a TCG of 0.5 is stored as -0.5.
                                // Math.Sign returns 0 for a zero component, which would store
                                // zero.
                                this.simericsParameters.SetTCG(value * Math.Sign(orcaManager.Transverse((IOn3dVector)orcaManager.PortVector())));
                                propertyCheck[2] = true;
                                break;
                            case "VCG":
                                this.simericsParameters.SetVCG(value * Math.Sign(orcaManager.Vertical((IOn3dVector)orcaManager.UpVector())));
                                propertyCheck[3] = true;
                                break;
                            case "Z":
                                // Sinkage is always negated, whatever the axis orientation.
                                this.simericsParameters.SetSinkage(value * -1.0);
                                propertyCheck[4] = true;
                                break;
                            case "Theta":
                                // Trim uses the same port-vector transverse sign as TCG, not the
                                // forward-vector sign used for LCG and heel.
                                this.simericsParameters.SetTrim(value * Math.Sign(orcaManager.Transverse((IOn3dVector)orcaManager.PortVector())));
                                propertyCheck[5] = true;
                                break;
                            case "Phi":
                                this.simericsParameters.SetHeel(value * -Math.Sign(orcaManager.Longitudinal((IOn3dVector)orcaManager.ForwardVector())));
                                propertyCheck[6] = true;
                                break;
                        }
                    }
                }

                // A complete weight set (mass, LCG, TCG, VCG) takes priority over a complete
                // attitude set (VCG, Z, Theta, Phi). If neither set is complete, the mode chosen
                // before the loop stays in place.
                if (propertyCheck[0] && propertyCheck[1] && propertyCheck[2] && propertyCheck[3])
                    this.simericsParameters.SetFloatMethod(SimericsParameters.FloatType.const_0);
                else if (propertyCheck[3] && propertyCheck[4] && propertyCheck[5] && propertyCheck[6])
                    this.simericsParameters.SetFloatMethod(SimericsParameters.FloatType.const_1);

                // The controls are refreshed only when the whole scan succeeds. After an exception
                // the parameters may hold values, but the display does not show them.
                this.UpdateControls();
            }
            catch
            {
                // This catches any exception. Setters that already ran keep their values, and the
                // float mode may be left as set before the loop.
                MessageBox.Show("MisaDex ran into an issue while getting the design condition.\nPlease check your values before proceeding.", "MisaDex Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void _btnFloatBody_Click(object sender, EventArgs e)
        {            
            // Resetting the flag is required because ReadMassProperties only ever clears it.
            this.inputsValid = true;
            this.ReadMassProperties();

            // Setting DialogResult to None keeps the dialog open, because this button's
            // DialogResult would otherwise close it.
            if (!this.inputsValid)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            // The state is set only after every entry has parsed, so the caller never floats with
            // a field that failed to parse.
            this.analysisState = Pritatia.Commands.NavCadAnalysisCommand.NavCadAnalysisState.FloatBody;
            // Retry closes the dialog so the caller can act on the new state and reopen it.
            this.DialogResult = DialogResult.Retry;
            // The flag is cleared again whenever a mass entry is validated or the mode changes.
            this.massPropertiesFloated = true;
        }

        /// <summary>
        /// A change in any one control re-reads and re-stores every field, not only the one that
        /// changed.
        /// </summary>
        private void OnInputChanged(object sender, EventArgs e)
        {
            ValidateInputs();
        }
        
        /// <summary>
        /// This is the shared Validating handler for every mass box, the speed list and the design
        /// speed. It never sets e.Cancel, so focus can leave a box that still shows an error.
        /// </summary>
        private void _txtDesignSpeed_Validating(object sender, CancelEventArgs e)
        {
            ValidateInputs();
        }

        /// <summary>
        /// Fills in the parameters from the text boxes of the active mode. Each failed field gets
        /// its own error mark and clears inputsValid, but this method never sets inputsValid back
        /// to true, so the caller must reset it first.
        /// </summary>
        private void ReadMassProperties()
        {
            double result;

            if (this.simericsParameters == null)
                return;

            // The hydrostatics flag is set on every read, before any field is parsed, and it stays
            // set even when parsing fails.
            this.simericsParameters.SetAnalyzeHydrostatics(true);

            // In attitude mode only sinkage, trim and heel are read; otherwise displacement, LCG
            // and TCG. VCG is read in both modes.
            if (this.simericsParameters.GetFloatMethod() == SimericsParameters.FloatType.const_1)
            {
                // Parsing follows the framework's current culture, so whether a decimal comma or a
                // decimal point is accepted depends on that culture.
                if (double.TryParse(this._txtPlaneHeight.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out result))
                    this.simericsParameters.SetSinkage(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.const_0, result));
                else
                {
                    this.errorProvider.SetError(this._txtPlaneHeight, "Sinkage must be a number.");
                    this.inputsValid = false;
                }
                if (double.TryParse(this._txtPlaneTrim.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out result))
                    this.simericsParameters.SetTrim(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.const_9, result));
                else
                {
                    this.errorProvider.SetError(this._txtPlaneTrim, "Trim must be a number.");
                    this.inputsValid = false;
                }
                if (double.TryParse(this._txtPlaneHeel.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out result))
                    this.simericsParameters.SetHeel(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.const_9, result));
                else
                {
                    this.errorProvider.SetError(this._txtPlaneHeel, "Heel must be a number.");
                    this.inputsValid = false;
                }
            }
            else
            {
                if (double.TryParse(this._txtWeight.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out result))
                    this.simericsParameters.SetMass(OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.const_15, result) / OrcaManager.Instance.GetGravitationalConstant());
                else
                {
                    this.errorProvider.SetError(this._txtWeight, "Displacement must be a number.");
                    this.inputsValid = false;
                }
                // LCG and TCG are stored exactly as converted. The axis-sign flips applied in the
                // design-condition handler are not applied to typed values.
                if (double.TryParse(this._txtLCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out result))
                    this.simericsParameters.SetLCG(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.const_0, result));
                else
                {
                    this.errorProvider.SetError(this._txtLCG, "LCG must be a number.");
                    this.inputsValid = false;
                }
                if (double.TryParse(this._txtTCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out result))
                    this.simericsParameters.SetTCG(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.const_0, result));
                else
                {
                    this.errorProvider.SetError(this._txtTCG, "TCG must be a number.");
                    this.inputsValid = false;
                }
            }

            // VCG is stored only when it parses; a failure leaves the previous value.
            if (!double.TryParse(this._txtVCG.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out result))
            {
                this.errorProvider.SetError(this._txtVCG, "VCG must be a number.");
                this.inputsValid = false;
                return;
            }
            // VCG is read last in both modes, so the mode switch above decides only which three
            // other fields are read.
            this.simericsParameters.SetVCG(OrcaManager.Instance.GetUnitsManager().FromDisplay(BaseDimension.const_0, result));
        }

        /// <summary>
        /// Returns true only when every character matches the pattern, because Matches counts each
        /// single-character match; an empty string returns true.
        /// </summary>
        public bool IsEnglish(string inputstring)
        {
            // Each match covers one character, so the count reaches the length only when every
            // character is in the class. The ,-= part of the class is a range from comma to equals
            // sign, which takes in the slash, the colon and the digits, so a path such as C:\runs
            // passes. For example, Hull A gives 6 matches for 6 characters and returns true. A
            // string with one character outside the class gives one match fewer than its length
            // and returns false.
            string pattern = @"[A-Za-z0-9 .,-=+_(){}\[\]\\]";
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
            if (regex.Matches(inputstring).Count >= inputstring.Length) return true;
            return false;
        }

        /// <summary>
        /// Clears every error mark and re-reads all inputs, storing each valid value at once, so a
        /// partly valid form still updates the parameters.
        /// </summary>
        private void ValidateInputs()
        {
            // Clearing all marks first means each pass shows only the errors it finds itself.
            this.errorProvider.Clear();
            this.inputsValid = true;

            // With no parameters set, validation passes trivially.
            if (this.simericsParameters == null)
                return;

            // Mass fields are read before the other fields, so their error marks and stored values
            // come first in every pass.
            this.ReadMassProperties();

            // Project Name
            if (!string.IsNullOrEmpty(this._txtProjectName.Text))
            {
                // The name is stored exactly as typed. Whitespace is not trimmed, so a name made
                // only of spaces passes this check.
                this.simericsParameters.SetAnalysisName(this._txtProjectName.Text);
            }
            else
            {
                this.errorProvider.SetError(this._txtProjectName, "A valid project name must be defined.");
                this.inputsValid = false;
            }

            // Project Location
            if (!string.IsNullOrEmpty(this._txtScriptFile.Text))
            {
                // The directory is not checked for existence here. Any non-empty text is stored.
                this.simericsParameters.SetOutputDirectory(this._txtScriptFile.Text);
            }
            else
            {
                this.errorProvider.SetError(this._txtScriptFile, "A valid project file path must be defined.");
                this.inputsValid = false;
            }

            // Hull Type
            if (this._cbTemplate.SelectedItem is SimericsParameters.NumHullType)
            {
                bool hullTypeFailed = false;
                try
                {
                    this.simericsParameters.SetHullType((SimericsParameters.NumHullType)this._cbTemplate.SelectedItem);
                }
                catch
                {
                    hullTypeFailed = true;
                }
                if (hullTypeFailed)
                {
                    this.errorProvider.SetError(this._cbTemplate, "Expecting a NavCad Hull Type.");
                    this.inputsValid = false;
                }
            }

            // Analysis Type
            if (this._cbAnalysisType.SelectedItem != null && !string.IsNullOrEmpty(this._cbAnalysisType.SelectedItem.ToString()))
            {
                // This flag is true on failure: a failed TryParse or a throwing setter both mark
                // the combo box in error.
                bool analysisTypeFailed = false;
                try
                {
                    Pritatia.Resistance.SimericsParameters.AnalysisType type;
                    // Enum.TryParse is case-sensitive by default. It also accepts numeric strings,
                    // so a numeric entry would parse to that underlying value.
                    analysisTypeFailed = !Enum.TryParse<Pritatia.Resistance.SimericsParameters.AnalysisType>(this._cbAnalysisType.SelectedItem.ToString(), out type);
                    // On a failed TryParse the out value is still passed on, as the enum's
                    // default; the flag above still reports the error.
                    this.simericsParameters.SetAnalysisType(type);
                }
                catch
                {
                    analysisTypeFailed = true;
                }
                if (analysisTypeFailed)
                {
                    this.errorProvider.SetError(this._cbAnalysisType, "Expecting a NavCad Analysis Type.");
                    this.inputsValid = false;
                }
            }

            // Speeds
            IList<double> nominalShipSpeeds = new List<double>();
            if (!string.IsNullOrEmpty(this._txtSpeedsList.Text))
            {
                // True means failure here, whether the parser reports false, throws, or yields an
                // empty list.
                bool speedsFailed = false;
                try
                {
                    // The parser receives the list by ref and may replace it. The count check
                    // below reads whatever list comes back.
                    speedsFailed = !NumberListInput.TryParse(this._txtSpeedsList.Text, ref nominalShipSpeeds);
                }
                catch
                {
                    speedsFailed = true;
                }
                // A parse that succeeds but produces no speeds is still rejected, because a design
                // speed must be chosen from this list.
                if (nominalShipSpeeds.Count == 0)
                    speedsFailed = true;

                if (speedsFailed)
                {
                    this.errorProvider.SetError(this._txtSpeedsList, "Expecting a comma-separated list of speeds.");
                    this.inputsValid = false;
                }
                else
                {
                    // Speeds are converted in place before being stored, so the stored list and
                    // the design-speed check share one dimension.
                    for (int i = 0; i < nominalShipSpeeds.Count; i++)
                        nominalShipSpeeds[i] = OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.const_12, nominalShipSpeeds[i]);
                    this.simericsParameters.SetSpeeds(nominalShipSpeeds);
                }
            }
            else
            {
                // The message depends on the analysis type already stored, not on the combo box,
                // which is only applied further down this method.
                string message = this.simericsParameters.GetAnalysisType() != SimericsParameters.AnalysisType.const_0
                    ? "No nominal ship speeds defined. Must have one nominal ship speed for each propulsor RPM."
                    : "No ship speeds defined. At least one ship speed is required for NavCad export";
                this.errorProvider.SetError(this._txtSpeedsList, message);
                this.inputsValid = false;
            }

            // Design Speed
            if (string.IsNullOrEmpty(this._txtDesignSpeed.Text))
            {
                this.errorProvider.SetError(this._txtDesignSpeed, "No design speed defined. A design speed must be specified.");
                this.inputsValid = false;
                return;
            }

            // This flag is true when parsing or conversion failed; it drives the error branch
            // below.
            bool designSpeedFailed = false;
            double designSpeed = 0.0;
            try
            {
                // Culture-aware parsing matches the mass fields. Both this value and the list
                // entries go through the same display-unit conversion.
                designSpeedFailed = !double.TryParse(this._txtDesignSpeed.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture, out designSpeed);
                // Converted with the same dimension as each entry in the speed list so that the
                // Contains check below compares like with like.
                if (!designSpeedFailed)
                    designSpeed = OrcaManager.Instance.GetUnitsManager().FromDisplay(DerivedDimension.const_12, designSpeed);
            }
            catch
            {
                designSpeedFailed = true;
            }

            // The design speed is compared by exact double equality with the converted speed list,
            // so it must pass through the same conversion as the listed speeds, or a value typed
            // identically can still fail to match.
            if (designSpeedFailed || !nominalShipSpeeds.Contains(designSpeed))
            {
                this.errorProvider.SetError(this._txtDesignSpeed, "The design speed must be one of the speeds specified above.");
                this.inputsValid = false;
                return;
            }

            // The design speed is stored only when every check above passes, so the stored value
            // is always a member of the stored speed list.
            this.simericsParameters.SetDesignSpeed(designSpeed);
        }
        
        private void _radWeightCG_CheckedChanged(object sender, EventArgs e)
        {
            // Each radio button handles only its own checked state, so unchecking the other button
            // makes no change.
            if (sender == null)
                return;

            // Switching between the two radio buttons raises this event on both. Only the one that
            // becomes checked changes the mode.
            if (((RadioButton)sender).Checked)
            {
                // Changing the mode discards the floated state, since the entries no longer match
                // the floated result.
                this.simericsParameters.SetFloatMethod(SimericsParameters.FloatType.const_0);
                this.massPropertiesFloated = false;
                this.UpdateControls();
            }
        }

        private void _radPlane_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            
            if (((RadioButton)sender).Checked)
            {
                // Attitude mode makes ReadMassProperties read sinkage, trim and heel instead of
                // displacement, LCG and TCG.
                this.simericsParameters.SetFloatMethod(SimericsParameters.FloatType.const_1);
                this.massPropertiesFloated = false;
                this.UpdateControls();
            }
        }

        private void _btnBrowse_Click(object sender, EventArgs e)
        {
            // The folder dialog opens only when every input is valid, because validation is what
            // stores the current path it starts from.
            this.ValidateInputs();
            if (!this.inputsValid)
                return;
            // The folder dialog starts from the directory just stored from the path text box.
            this.folderBrowserDialog.SelectedPath = this.simericsParameters.GetOutputDirectory();
            if (this.folderBrowserDialog.ShowDialog() != DialogResult.OK)
                return;
            // The chosen folder goes only to the parameters. The next ValidateInputs overwrites it
            // with the path text box content unless that text box has been updated to match.
            this.simericsParameters.SetOutputDirectory(this.folderBrowserDialog.SelectedPath);
            this.UpdateControls();
        }

        /// <summary>
        /// Retry tells the caller to go ahead; None keeps the dialog open whenever validation fails
        /// or the user declines any warning.
        /// </summary>
        private void _btnCreateFiles_Click(object sender, EventArgs e)
        {
            // Validation runs first, so the warnings below see the name and path just stored.
            this.ValidateInputs();
            if (this.inputsValid)
            {                
                // Each warning can be accepted, so files may be created from unfloated properties
                // or from names with other characters.
                if (this.massPropertiesFloated == false)
                {
                    DialogResult result = MessageBox.Show("Floated ship properties and/or estimated inertias may not match current input values. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result != DialogResult.Yes)
                        goto Done;
                }
                if (!IsEnglish(this.simericsParameters.GetAnalysisName()))
                {
                    DialogResult result = MessageBox.Show("The project name may contain characters that are not valid for the Simerics filename. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result != DialogResult.Yes)
                        goto Done;
                }
                if (!IsEnglish(this.simericsParameters.GetOutputDirectory()))
                {
                    DialogResult result = MessageBox.Show("The project path may contain characters that are not valid for the Simerics filename. Are you sure you wish to continue?", "Continue to create files?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result != DialogResult.Yes)
                        goto Done;
                }
                // The check box decides whether the caller only prepares files or also starts the
                // run.
                this.analysisState = this._chkCreateFilesOnly.Checked ? Pritatia.Commands.NavCadAnalysisCommand.NavCadAnalysisState.PreviewFiles : Pritatia.Commands.NavCadAnalysisCommand.NavCadAnalysisState.CreateFiles;
                // Retry closes the dialog. This overrides the button's designer result of OK.
                this.DialogResult = DialogResult.Retry;
                return;
            }
            // Both declined warnings and failed validation reach this point. None overrides the
            // button's OK result, so the dialog stays open.
            Done:
            this.DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Shared handler for all mass text boxes: any validated edit marks the floated properties
        /// as out of date.
        /// </summary>
        private void _txtWeight_Validated(object sender, EventArgs e)
        {
            // This is wired as the Validated handler of all six mass and attitude boxes, so
            // leaving any of them clears the floated flag.
            this.massPropertiesFloated = false;
            this.UpdateControls();
        }

        private void _cbAnalysisType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The new selection is validated and stored before the controls refresh.
            this.ValidateInputs();
            this.UpdateControls();
        }

        private void _chkCreateFilesOnly_CheckedChanged(object sender, EventArgs e)
        {
            // Validation runs before the caption changes, so the stored values are current when
            // the refresh reads them.
            this.ValidateInputs();
            this._btnCreateFiles.Text = this._chkCreateFilesOnly.Checked ? "Create Files" : "Run NavCad";
            this.UpdateControls();
        }

        /// <summary>
        /// Validation on close writes the current entries into the parameters even when the dialog
        /// is cancelled.
        /// </summary>
        private void NavCadAnalysisForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs on every close, including Retry, so the parameters hold the last entries
            // whatever the result.
            this.ValidateInputs();
        }

        /// <summary>
        /// The Close button's Cancel result closes the dialog without this handler doing anything.
        /// </summary>
        private void _btnClose_Click(object sender, EventArgs e)
        { 
        }

        /// <summary>
        /// The components container owns the error provider and the tool tip, so disposing it
        /// releases both.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// These are the controls built in InitializeComponent. The floated-property text boxes are
        /// read-only and skipped in tab order.
        /// </summary>
        private Button _btnClose;
        private GroupBox groupBox6;
        private Label _lblBwlUnits;
        private TextBox _txtBwl;
        private Label label31;
        private Label _lblLwlUnits;
        private TextBox _txtLwl;
        private Label label29;
        private Label label33;
        private Label _lblDraftUnits;
        private TextBox _txtDraft;
        private Button _btnOrcaDesignCond;
        private Label _stcUnitsVCG;
        private Panel panel3;
        private Label _stcUnitsTCG;
        private Label _stcUnitsHeel;
        /// <summary>
        /// The mass and attitude text boxes are public, so code outside the form can set their text
        /// before validation reads it.
        /// </summary>
        public TextBox _txtTCG;
        public TextBox _txtPlaneHeel;
        private Panel panel2;
        private Label _stcUnitsLCG;
        private Label _stcUnitsTrim;
        public TextBox _txtLCG;
        public TextBox _txtPlaneTrim;
        public TextBox _txtVCG;
        private Panel panel1;
        private Label _stcUnitsWeight;
        private Label _stcUnitsHeight;
        public TextBox _txtPlaneHeight;
        public TextBox _txtWeight;
        private Button _btnFloatBody;
        private RadioButton _radPlane;
        private RadioButton _radWeightCG;
        private Label _lblVCG;
        private Label _lblTCG;
        private Label _lblLCG;
        private Label _lblWeight;
        private Label _lblPlaneHeel;
        private Label _lblPlaneTrim;
        private Label _lblPlaneHeight;
        private ErrorProvider errorProvider;
        private GroupBox groupBox2;
        private TextBox _txtDepth;
        private Label _lblDepth;
        private Label _lblDepthUnits;
        private TextBox _txtBoa;
        private Label _lblBoa;
        private Label _lblBoaUnits;
        private TextBox _txtLoa;
        private Label _lblLoa;
        private Label _lblLoaUnits;
        private ComboBox _cbTemplate;
        private Label label1;
        private ComboBox _cbAnalysisType;
        private Label label2;
        private TextBox _txtScriptFile;
        private Label _lblProjectFile;
        private Button _btnBrowse;
        private Label _lblSpeedUnits;
        private TextBox _txtSpeedsList;
        private Label _lblSpeedRange;
        private Button _btnCreateFiles;
        private ToolTip toolTip;
        private Label _lblMassPropertiesState;
        private Label label3;
        private TextBox _txtProjectName;
        private FolderBrowserDialog folderBrowserDialog;
        private CheckBox _chkCreateFilesOnly;
        private GroupBox groupBox1;
        private Label _lblDesignSpeedUnits;
        private TextBox _txtDesignSpeed;
        private Label label4;

        /// <summary>
        /// Set by Initialize, which must run before the form loads, since the Load handler reads it
        /// without a null check.
        /// </summary>
        private SimericsParameters simericsParameters;
        /// <summary>
        /// This is the container passed to the error provider and tool tip constructors, and it is
        /// disposed in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// This is false after Initialize, after any mass box is validated and after a mode change.
        /// It is true only after Float succeeds, and Create asks for confirmation while it is
        /// false.
        /// </summary>
        private bool massPropertiesFloated;
        /// <summary>
        /// This is shared by ReadMassProperties and ValidateInputs. Each caller resets it to true
        /// before a read pass.
        /// </summary>
        private bool inputsValid = true;
        private string statusText = string.Empty;
        private IStabilitySimulation designCondition;
        private Pritatia.Commands.NavCadAnalysisCommand.NavCadAnalysisState analysisState;

        /// <summary>
        /// Builds and lays out the controls and wires their events. Every mass box gets the shared
        /// Validating and Validated handlers. The speed list and the design speed get only
        /// Validating. The project name and path boxes get none, so their text is picked up by the
        /// next full validation. Float and Create carry an OK result that their click handlers
        /// replace.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = (IContainer)new Container();
            this._btnClose = new Button();
            this.groupBox6 = new GroupBox();
            this._lblMassPropertiesState = new Label();
            this._lblVCG = new Label();
            this._radPlane = new RadioButton();
            this._radWeightCG = new RadioButton();
            this._btnFloatBody = new Button();
            this._btnOrcaDesignCond = new Button();
            this._stcUnitsVCG = new Label();
            this.panel3 = new Panel();
            this._lblPlaneHeel = new Label();
            this._stcUnitsTCG = new Label();
            this._lblTCG = new Label();
            this._stcUnitsHeel = new Label();
            this._txtTCG = new TextBox();
            this._txtPlaneHeel = new TextBox();
            this.panel2 = new Panel();
            this._stcUnitsLCG = new Label();
            this._lblPlaneTrim = new Label();
            this._stcUnitsTrim = new Label();
            this._lblLCG = new Label();
            this._txtLCG = new TextBox();
            this._txtPlaneTrim = new TextBox();
            this._txtVCG = new TextBox();
            this.panel1 = new Panel();
            this._lblPlaneHeight = new Label();
            this._lblWeight = new Label();
            this._stcUnitsWeight = new Label();
            this._stcUnitsHeight = new Label();
            this._txtPlaneHeight = new TextBox();
            this._txtWeight = new TextBox();
            this._lblBwlUnits = new Label();
            this._txtBwl = new TextBox();
            this.label31 = new Label();
            this._lblLwlUnits = new Label();
            this._txtLwl = new TextBox();
            this.label29 = new Label();
            this.label33 = new Label();
            this._lblDraftUnits = new Label();
            this._txtDraft = new TextBox();
            this.errorProvider = new ErrorProvider(this.components);
            this.groupBox2 = new GroupBox();
            this._txtDepth = new TextBox();
            this._lblDepth = new Label();
            this._lblDepthUnits = new Label();
            this._txtBoa = new TextBox();
            this._lblBoa = new Label();
            this._lblBoaUnits = new Label();
            this._txtLoa = new TextBox();
            this._lblLoa = new Label();
            this._lblLoaUnits = new Label();
            this._btnCreateFiles = new Button();
            this._lblSpeedUnits = new Label();
            this._txtSpeedsList = new TextBox();
            this._lblSpeedRange = new Label();
            this._txtScriptFile = new TextBox();
            this._lblProjectFile = new Label();
            this._btnBrowse = new Button();
            this._cbAnalysisType = new ComboBox();
            this.label2 = new Label();
            this._cbTemplate = new ComboBox();
            this.label1 = new Label();
            this.toolTip = new ToolTip(this.components);
            this.label3 = new Label();
            this._txtProjectName = new TextBox();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this._chkCreateFilesOnly = new CheckBox();
            this.groupBox1 = new GroupBox();
            this._lblDesignSpeedUnits = new Label();
            this._txtDesignSpeed = new TextBox();
            this.label4 = new Label();
            this.groupBox6.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.errorProvider).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this._btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._btnClose.AutoSize = true;
            this._btnClose.DialogResult = DialogResult.Cancel;
            this._btnClose.Location = new Point(518, 409);
            this._btnClose.Name = "_btnClose";
            this._btnClose.Size = new Size(75, 27);
            this._btnClose.TabIndex = 17;
            this._btnClose.Text = "Close";
            this._btnClose.UseVisualStyleBackColor = true;
            this._btnClose.Click += new EventHandler(this._btnClose_Click);
            this.groupBox6.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox6.Controls.Add(this._lblMassPropertiesState);
            this.groupBox6.Controls.Add(this._lblVCG);
            this.groupBox6.Controls.Add(this._radPlane);
            this.groupBox6.Controls.Add(this._radWeightCG);
            this.groupBox6.Controls.Add(this._btnFloatBody);
            this.groupBox6.Controls.Add(this._btnOrcaDesignCond);
            this.groupBox6.Controls.Add(this._stcUnitsVCG);
            this.groupBox6.Controls.Add(this.panel3);
            this.groupBox6.Controls.Add(this.panel2);
            this.groupBox6.Controls.Add(this._txtVCG);
            this.groupBox6.Controls.Add(this.panel1);
            this.groupBox6.Location = new Point(20, 12);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(573, 197);
            this.groupBox6.TabIndex = 7;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Mass Properties";
            this._lblMassPropertiesState.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._lblMassPropertiesState.AutoEllipsis = true;
            this._lblMassPropertiesState.Location = new Point(200, 169);
            this._lblMassPropertiesState.Margin = new Padding(2, 0, 2, 0);
            this._lblMassPropertiesState.Name = "_lblMassPropertiesState";
            this._lblMassPropertiesState.Size = new Size(368, 18);
            this._lblMassPropertiesState.TabIndex = 50;
            this._lblMassPropertiesState.Text = "Floated ship properties and estimated inertias may not match current input values.";
            this._lblVCG.AutoSize = true;
            this._lblVCG.Location = new Point(51, 134);
            this._lblVCG.Margin = new Padding(2, 0, 2, 0);
            this._lblVCG.Name = "_lblVCG";
            this._lblVCG.Size = new Size(29, 13);
            this._lblVCG.TabIndex = 30;
            this._lblVCG.Text = "VCG";
            this._radPlane.AutoSize = true;
            this._radPlane.Location = new Point(403, 18);
            this._radPlane.Margin = new Padding(2);
            this._radPlane.Name = "_radPlane";
            this._radPlane.Size = new Size(78, 17);
            this._radPlane.TabIndex = 1;
            this._radPlane.Text = "Float Plane";
            this._radPlane.UseVisualStyleBackColor = true;
            this._radPlane.CheckedChanged += new EventHandler(this._radPlane_CheckedChanged);
            this._radWeightCG.AutoSize = true;
            this._radWeightCG.Checked = true;
            this._radWeightCG.Location = new Point(117, 18);
            this._radWeightCG.Margin = new Padding(2);
            this._radWeightCG.Name = "_radWeightCG";
            this._radWeightCG.Size = new Size(95, 17);
            this._radWeightCG.TabIndex = 0;
            this._radWeightCG.TabStop = true;
            this._radWeightCG.Text = "Weight/Center";
            this._radWeightCG.UseVisualStyleBackColor = true;
            this._radWeightCG.CheckedChanged += new EventHandler(this._radWeightCG_CheckedChanged);
            this._btnFloatBody.BackColor = Color.FromArgb(192, 255, 192);
            this._btnFloatBody.DialogResult = DialogResult.OK;
            this._btnFloatBody.Location = new Point(125, 164);
            this._btnFloatBody.Margin = new Padding(2);
            this._btnFloatBody.Name = "_btnFloatBody";
            this._btnFloatBody.Size = new Size(68, 23);
            this._btnFloatBody.TabIndex = 7;
            this._btnFloatBody.Text = "Float";
            this._btnFloatBody.UseVisualStyleBackColor = false;
            this._btnFloatBody.Click += new EventHandler(this._btnFloatBody_Click);
            this._btnOrcaDesignCond.BackColor = Color.Ivory;
            this._btnOrcaDesignCond.Image = (Image)Properties.Resources.DesignHydro;
            this._btnOrcaDesignCond.Location = new Point(77, 156);
            this._btnOrcaDesignCond.Name = "_btnOrcaDesignCond";
            this._btnOrcaDesignCond.Size = new Size(33, 31);
            this._btnOrcaDesignCond.TabIndex = 6;
            this._btnOrcaDesignCond.UseVisualStyleBackColor = false;
            this._btnOrcaDesignCond.Click += new EventHandler(this._btnOrcaDesignCond_Click);
            this._stcUnitsVCG.AutoSize = true;
            this._stcUnitsVCG.Location = new Point(198, 133);
            this._stcUnitsVCG.Margin = new Padding(2, 0, 2, 0);
            this._stcUnitsVCG.Name = "_stcUnitsVCG";
            this._stcUnitsVCG.Size = new Size(29, 13);
            this._stcUnitsVCG.TabIndex = 42;
            this._stcUnitsVCG.Text = "units";
            this.panel3.Controls.Add(this._lblPlaneHeel);
            this.panel3.Controls.Add(this._stcUnitsTCG);
            this.panel3.Controls.Add(this._lblTCG);
            this.panel3.Controls.Add(this._stcUnitsHeel);
            this.panel3.Controls.Add(this._txtTCG);
            this.panel3.Controls.Add(this._txtPlaneHeel);
            this.panel3.Location = new Point(14, 101);
            this.panel3.Margin = new Padding(2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(536, 25);
            this.panel3.TabIndex = 4;
            this._lblPlaneHeel.AutoSize = true;
            this._lblPlaneHeel.Location = new Point(282, 6);
            this._lblPlaneHeel.Margin = new Padding(2, 0, 2, 0);
            this._lblPlaneHeel.Name = "_lblPlaneHeel";
            this._lblPlaneHeel.Size = new Size(61, 13);
            this._lblPlaneHeel.TabIndex = 54;
            this._lblPlaneHeel.Text = "Model Heel";
            this._stcUnitsTCG.AutoSize = true;
            this._stcUnitsTCG.Location = new Point(185, 6);
            this._stcUnitsTCG.Margin = new Padding(2, 0, 2, 0);
            this._stcUnitsTCG.Name = "_stcUnitsTCG";
            this._stcUnitsTCG.Size = new Size(29, 13);
            this._stcUnitsTCG.TabIndex = 4;
            this._stcUnitsTCG.Text = "units";
            this._lblTCG.AutoSize = true;
            this._lblTCG.Location = new Point(37, 6);
            this._lblTCG.Margin = new Padding(2, 0, 2, 0);
            this._lblTCG.Name = "_lblTCG";
            this._lblTCG.Size = new Size(29, 13);
            this._lblTCG.TabIndex = 29;
            this._lblTCG.Text = "TCG";
            this._stcUnitsHeel.AutoSize = true;
            this._stcUnitsHeel.Location = new Point(471, 6);
            this._stcUnitsHeel.Margin = new Padding(2, 0, 2, 0);
            this._stcUnitsHeel.Name = "_stcUnitsHeel";
            this._stcUnitsHeel.Size = new Size(29, 13);
            this._stcUnitsHeel.TabIndex = 6;
            this._stcUnitsHeel.Text = "units";
            this._txtTCG.Location = new Point(103, 3);
            this._txtTCG.Margin = new Padding(2);
            this._txtTCG.Name = "_txtTCG";
            this._txtTCG.Size = new Size(76, 20);
            this._txtTCG.TabIndex = 0;
            this._txtTCG.Text = "0";
            this._txtTCG.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._txtTCG.Validated += new EventHandler(this._txtWeight_Validated);
            this._txtPlaneHeel.Location = new Point(389, 3);
            this._txtPlaneHeel.Margin = new Padding(2);
            this._txtPlaneHeel.Name = "_txtPlaneHeel";
            this._txtPlaneHeel.Size = new Size(76, 20);
            this._txtPlaneHeel.TabIndex = 1;
            this._txtPlaneHeel.Text = "0";
            this._txtPlaneHeel.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._txtPlaneHeel.Validated += new EventHandler(this._txtWeight_Validated);
            this.panel2.Controls.Add(this._stcUnitsLCG);
            this.panel2.Controls.Add(this._lblPlaneTrim);
            this.panel2.Controls.Add(this._stcUnitsTrim);
            this.panel2.Controls.Add(this._lblLCG);
            this.panel2.Controls.Add(this._txtLCG);
            this.panel2.Controls.Add(this._txtPlaneTrim);
            this.panel2.Location = new Point(14, 73);
            this.panel2.Margin = new Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(536, 25);
            this.panel2.TabIndex = 3;
            this._stcUnitsLCG.AutoSize = true;
            this._stcUnitsLCG.Location = new Point(185, 6);
            this._stcUnitsLCG.Margin = new Padding(2, 0, 2, 0);
            this._stcUnitsLCG.Name = "_stcUnitsLCG";
            this._stcUnitsLCG.Size = new Size(29, 13);
            this._stcUnitsLCG.TabIndex = 4;
            this._stcUnitsLCG.Text = "units";
            this._lblPlaneTrim.AutoSize = true;
            this._lblPlaneTrim.Location = new Point(282, 6);
            this._lblPlaneTrim.Margin = new Padding(2, 0, 2, 0);
            this._lblPlaneTrim.Name = "_lblPlaneTrim";
            this._lblPlaneTrim.Size = new Size(59, 13);
            this._lblPlaneTrim.TabIndex = 53;
            this._lblPlaneTrim.Text = "Model Trim";
            this._stcUnitsTrim.AutoSize = true;
            this._stcUnitsTrim.Location = new Point(471, 6);
            this._stcUnitsTrim.Margin = new Padding(2, 0, 2, 0);
            this._stcUnitsTrim.Name = "_stcUnitsTrim";
            this._stcUnitsTrim.Size = new Size(29, 13);
            this._stcUnitsTrim.TabIndex = 6;
            this._stcUnitsTrim.Text = "units";
            this._lblLCG.AutoSize = true;
            this._lblLCG.Location = new Point(37, 6);
            this._lblLCG.Margin = new Padding(2, 0, 2, 0);
            this._lblLCG.Name = "_lblLCG";
            this._lblLCG.Size = new Size(28, 13);
            this._lblLCG.TabIndex = 28;
            this._lblLCG.Text = "LCG";
            this._txtLCG.Location = new Point(103, 3);
            this._txtLCG.Margin = new Padding(2);
            this._txtLCG.Name = "_txtLCG";
            this._txtLCG.Size = new Size(76, 20);
            this._txtLCG.TabIndex = 0;
            this._txtLCG.Text = "0";
            this._txtLCG.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._txtLCG.Validated += new EventHandler(this._txtWeight_Validated);
            this._txtPlaneTrim.Location = new Point(389, 3);
            this._txtPlaneTrim.Margin = new Padding(2);
            this._txtPlaneTrim.Name = "_txtPlaneTrim";
            this._txtPlaneTrim.Size = new Size(76, 20);
            this._txtPlaneTrim.TabIndex = 1;
            this._txtPlaneTrim.Text = "0";
            this._txtPlaneTrim.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._txtPlaneTrim.Validated += new EventHandler(this._txtWeight_Validated);
            this._txtVCG.Location = new Point(117, 131);
            this._txtVCG.Margin = new Padding(2);
            this._txtVCG.Name = "_txtVCG";
            this._txtVCG.Size = new Size(76, 20);
            this._txtVCG.TabIndex = 5;
            this._txtVCG.Text = "0";
            this._txtVCG.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._txtVCG.Validated += new EventHandler(this._txtWeight_Validated);
            this.panel1.Controls.Add(this._lblPlaneHeight);
            this.panel1.Controls.Add(this._lblWeight);
            this.panel1.Controls.Add(this._stcUnitsWeight);
            this.panel1.Controls.Add(this._stcUnitsHeight);
            this.panel1.Controls.Add(this._txtPlaneHeight);
            this.panel1.Controls.Add(this._txtWeight);
            this.panel1.Location = new Point(14, 45);
            this.panel1.Margin = new Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(536, 25);
            this.panel1.TabIndex = 2;
            this._lblPlaneHeight.AutoSize = true;
            this._lblPlaneHeight.Location = new Point(282, 6);
            this._lblPlaneHeight.Margin = new Padding(2, 0, 2, 0);
            this._lblPlaneHeight.Name = "_lblPlaneHeight";
            this._lblPlaneHeight.Size = new Size(78, 13);
            this._lblPlaneHeight.TabIndex = 55;
            this._lblPlaneHeight.Text = "Model Sinkage";
            this._lblWeight.AutoSize = true;
            this._lblWeight.Location = new Point(16, 6);
            this._lblWeight.Margin = new Padding(2, 0, 2, 0);
            this._lblWeight.Name = "_lblWeight";
            this._lblWeight.Size = new Size(71, 13);
            this._lblWeight.TabIndex = 25;
            this._lblWeight.Text = "Displacement";
            this._stcUnitsWeight.AutoSize = true;
            this._stcUnitsWeight.Location = new Point(185, 6);
            this._stcUnitsWeight.Margin = new Padding(2, 0, 2, 0);
            this._stcUnitsWeight.Name = "_stcUnitsWeight";
            this._stcUnitsWeight.Size = new Size(29, 13);
            this._stcUnitsWeight.TabIndex = 4;
            this._stcUnitsWeight.Text = "units";
            this._stcUnitsHeight.AutoSize = true;
            this._stcUnitsHeight.Location = new Point(471, 6);
            this._stcUnitsHeight.Margin = new Padding(2, 0, 2, 0);
            this._stcUnitsHeight.Name = "_stcUnitsHeight";
            this._stcUnitsHeight.Size = new Size(29, 13);
            this._stcUnitsHeight.TabIndex = 6;
            this._stcUnitsHeight.Text = "units";
            this._txtPlaneHeight.Location = new Point(389, 3);
            this._txtPlaneHeight.Margin = new Padding(2);
            this._txtPlaneHeight.Name = "_txtPlaneHeight";
            this._txtPlaneHeight.Size = new Size(76, 20);
            this._txtPlaneHeight.TabIndex = 1;
            this._txtPlaneHeight.Text = "0";
            this._txtPlaneHeight.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._txtPlaneHeight.Validated += new EventHandler(this._txtWeight_Validated);
            this._txtWeight.Location = new Point(103, 3);
            this._txtWeight.Margin = new Padding(2);
            this._txtWeight.Name = "_txtWeight";
            this._txtWeight.Size = new Size(76, 20);
            this._txtWeight.TabIndex = 0;
            this._txtWeight.Text = "0";
            this._txtWeight.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._txtWeight.Validated += new EventHandler(this._txtWeight_Validated);
            this._lblBwlUnits.AutoSize = true;
            this._lblBwlUnits.ForeColor = Color.Black;
            this._lblBwlUnits.Location = new Point(153, 128);
            this._lblBwlUnits.Name = "_lblBwlUnits";
            this._lblBwlUnits.Size = new Size(29, 13);
            this._lblBwlUnits.TabIndex = 8;
            this._lblBwlUnits.Text = "units";
            this._txtBwl.Location = new Point(64, 125);
            this._txtBwl.Name = "_txtBwl";
            this._txtBwl.ReadOnly = true;
            this._txtBwl.Size = new Size(83, 20);
            this._txtBwl.TabIndex = 3;
            this._txtBwl.TabStop = false;
            this.label31.ForeColor = Color.Black;
            this.label31.Location = new Point(6, 125);
            this.label31.Name = "label31";
            this.label31.Size = new Size(52, 22);
            this.label31.TabIndex = 6;
            this.label31.Text = "BWL";
            this.label31.TextAlign = ContentAlignment.MiddleRight;
            this._lblLwlUnits.AutoSize = true;
            this._lblLwlUnits.ForeColor = Color.Black;
            this._lblLwlUnits.Location = new Point(153, 102);
            this._lblLwlUnits.Name = "_lblLwlUnits";
            this._lblLwlUnits.Size = new Size(29, 13);
            this._lblLwlUnits.TabIndex = 5;
            this._lblLwlUnits.Text = "units";
            this._txtLwl.Location = new Point(64, 99);
            this._txtLwl.Name = "_txtLwl";
            this._txtLwl.ReadOnly = true;
            this._txtLwl.Size = new Size(83, 20);
            this._txtLwl.TabIndex = 2;
            this._txtLwl.TabStop = false;
            this.label29.ForeColor = Color.Black;
            this.label29.Location = new Point(6, 99);
            this.label29.Name = "label29";
            this.label29.Size = new Size(52, 22);
            this.label29.TabIndex = 3;
            this.label29.Text = "LWL";
            this.label29.TextAlign = ContentAlignment.MiddleRight;
            this.label33.Location = new Point(6, 151);
            this.label33.Name = "label33";
            this.label33.Size = new Size(52, 22);
            this.label33.TabIndex = 9;
            this.label33.Text = "Tx";
            this.label33.TextAlign = ContentAlignment.MiddleRight;
            this._lblDraftUnits.AutoSize = true;
            this._lblDraftUnits.Location = new Point(153, 154);
            this._lblDraftUnits.Name = "_lblDraftUnits";
            this._lblDraftUnits.Size = new Size(29, 13);
            this._lblDraftUnits.TabIndex = 11;
            this._lblDraftUnits.Text = "units";
            this._txtDraft.Location = new Point(64, 151);
            this._txtDraft.Name = "_txtDraft";
            this._txtDraft.ReadOnly = true;
            this._txtDraft.Size = new Size(83, 20);
            this._txtDraft.TabIndex = 4;
            this._txtDraft.TabStop = false;
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            this.groupBox2.Controls.Add(this._txtDepth);
            this.groupBox2.Controls.Add(this._lblDepth);
            this.groupBox2.Controls.Add(this._lblDepthUnits);
            this.groupBox2.Controls.Add(this._txtBoa);
            this.groupBox2.Controls.Add(this._lblBoa);
            this.groupBox2.Controls.Add(this._lblBoaUnits);
            this.groupBox2.Controls.Add(this._txtLoa);
            this.groupBox2.Controls.Add(this._lblLoa);
            this.groupBox2.Controls.Add(this._lblLoaUnits);
            this.groupBox2.Controls.Add(this._txtLwl);
            this.groupBox2.Controls.Add(this._txtDraft);
            this.groupBox2.Controls.Add(this._lblDraftUnits);
            this.groupBox2.Controls.Add(this.label33);
            this.groupBox2.Controls.Add(this._lblBwlUnits);
            this.groupBox2.Controls.Add(this._txtBwl);
            this.groupBox2.Controls.Add(this.label31);
            this.groupBox2.Controls.Add(this.label29);
            this.groupBox2.Controls.Add(this._lblLwlUnits);
            this.groupBox2.Location = new Point(20, 215);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(228, 181);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Floated Ship Properties";
            this._txtDepth.Location = new Point(64, 73);
            this._txtDepth.Name = "_txtDepth";
            this._txtDepth.ReadOnly = true;
            this._txtDepth.Size = new Size(83, 20);
            this._txtDepth.TabIndex = 21;
            this._txtDepth.TabStop = false;
            this._lblDepth.ForeColor = Color.Black;
            this._lblDepth.Location = new Point(6, 73);
            this._lblDepth.Name = "_lblDepth";
            this._lblDepth.Size = new Size(52, 22);
            this._lblDepth.TabIndex = 22;
            this._lblDepth.Text = "Depth";
            this._lblDepth.TextAlign = ContentAlignment.MiddleRight;
            this._lblDepthUnits.AutoSize = true;
            this._lblDepthUnits.ForeColor = Color.Black;
            this._lblDepthUnits.Location = new Point(153, 76);
            this._lblDepthUnits.Name = "_lblDepthUnits";
            this._lblDepthUnits.Size = new Size(29, 13);
            this._lblDepthUnits.TabIndex = 23;
            this._lblDepthUnits.Text = "units";
            this._txtBoa.Location = new Point(64, 47);
            this._txtBoa.Name = "_txtBoa";
            this._txtBoa.ReadOnly = true;
            this._txtBoa.Size = new Size(83, 20);
            this._txtBoa.TabIndex = 18;
            this._txtBoa.TabStop = false;
            this._lblBoa.ForeColor = Color.Black;
            this._lblBoa.Location = new Point(6, 47);
            this._lblBoa.Name = "_lblBoa";
            this._lblBoa.Size = new Size(52, 22);
            this._lblBoa.TabIndex = 19;
            this._lblBoa.Text = "BOA";
            this._lblBoa.TextAlign = ContentAlignment.MiddleRight;
            this._lblBoaUnits.AutoSize = true;
            this._lblBoaUnits.ForeColor = Color.Black;
            this._lblBoaUnits.Location = new Point(153, 50);
            this._lblBoaUnits.Name = "_lblBoaUnits";
            this._lblBoaUnits.Size = new Size(29, 13);
            this._lblBoaUnits.TabIndex = 20;
            this._lblBoaUnits.Text = "units";
            this._txtLoa.Location = new Point(64, 22);
            this._txtLoa.Name = "_txtLoa";
            this._txtLoa.ReadOnly = true;
            this._txtLoa.Size = new Size(83, 20);
            this._txtLoa.TabIndex = 15;
            this._txtLoa.TabStop = false;
            this._lblLoa.ForeColor = Color.Black;
            this._lblLoa.Location = new Point(6, 22);
            this._lblLoa.Name = "_lblLoa";
            this._lblLoa.Size = new Size(52, 22);
            this._lblLoa.TabIndex = 16;
            this._lblLoa.Text = "LOA";
            this._lblLoa.TextAlign = ContentAlignment.MiddleRight;
            this._lblLoaUnits.AutoSize = true;
            this._lblLoaUnits.ForeColor = Color.Black;
            this._lblLoaUnits.Location = new Point(153, 25);
            this._lblLoaUnits.Name = "_lblLoaUnits";
            this._lblLoaUnits.Size = new Size(29, 13);
            this._lblLoaUnits.TabIndex = 17;
            this._lblLoaUnits.Text = "units";
            this._btnCreateFiles.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._btnCreateFiles.BackColor = Color.FromArgb(192, 255, 192);
            this._btnCreateFiles.DialogResult = DialogResult.OK;
            this._btnCreateFiles.Location = new Point(24, 409);
            this._btnCreateFiles.Margin = new Padding(2);
            this._btnCreateFiles.Name = "_btnCreateFiles";
            this._btnCreateFiles.Size = new Size(92, 27);
            this._btnCreateFiles.TabIndex = 11;
            this._btnCreateFiles.Text = "Create Script";
            this._btnCreateFiles.UseVisualStyleBackColor = false;
            this._btnCreateFiles.Click += new EventHandler(this._btnCreateFiles_Click);
            this._lblSpeedUnits.AutoSize = true;
            this._lblSpeedUnits.ForeColor = Color.Black;
            this._lblSpeedUnits.Location = new Point(237, 130);
            this._lblSpeedUnits.Name = "_lblSpeedUnits";
            this._lblSpeedUnits.Size = new Size(29, 13);
            this._lblSpeedUnits.TabIndex = 50;
            this._lblSpeedUnits.Text = "units";
            this._txtSpeedsList.Location = new Point(83, 127);
            this._txtSpeedsList.Name = "_txtSpeedsList";
            this._txtSpeedsList.Size = new Size(148, 20);
            this._txtSpeedsList.TabIndex = 5;
            this._txtSpeedsList.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this._lblSpeedRange.AutoSize = true;
            this._lblSpeedRange.ForeColor = Color.Black;
            this._lblSpeedRange.Location = new Point(35, 131);
            this._lblSpeedRange.Name = "_lblSpeedRange";
            this._lblSpeedRange.Size = new Size(43, 13);
            this._lblSpeedRange.TabIndex = 48;
            this._lblSpeedRange.Text = "Speeds";
            this._lblSpeedRange.TextAlign = ContentAlignment.MiddleRight;
            this._txtScriptFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._txtScriptFile.Location = new Point(84, 47);
            this._txtScriptFile.Name = "_txtScriptFile";
            this._txtScriptFile.Size = new Size(213, 20);
            this._txtScriptFile.TabIndex = 1;
            this._lblProjectFile.AutoSize = true;
            this._lblProjectFile.ForeColor = Color.Black;
            this._lblProjectFile.Location = new Point(13, 51);
            this._lblProjectFile.Name = "_lblProjectFile";
            this._lblProjectFile.Size = new Size(65, 13);
            this._lblProjectFile.TabIndex = 46;
            this._lblProjectFile.Text = "Project Path";
            this._lblProjectFile.TextAlign = ContentAlignment.MiddleRight;
            this._btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._btnBrowse.BackColor = Color.Transparent;
            this._btnBrowse.Location = new Point(302, 47);
            this._btnBrowse.Margin = new Padding(2);
            this._btnBrowse.Name = "_btnBrowse";
            this._btnBrowse.Size = new Size(32, 21);
            this._btnBrowse.TabIndex = 2;
            this._btnBrowse.Text = "...";
            this._btnBrowse.UseVisualStyleBackColor = false;
            this._btnBrowse.Click += new EventHandler(this._btnBrowse_Click);
            this._cbAnalysisType.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbAnalysisType.FormattingEnabled = true;
            this._cbAnalysisType.Location = new Point(83, 73);
            this._cbAnalysisType.Name = "_cbAnalysisType";
            this._cbAnalysisType.Size = new Size(197, 21);
            this._cbAnalysisType.TabIndex = 3;
            this._cbAnalysisType.SelectionChangeCommitted += new EventHandler(this._cbAnalysisType_SelectionChangeCommitted);
            this.label2.AutoSize = true;
            this.label2.ForeColor = Color.Black;
            this.label2.Location = new Point(6, 77);
            this.label2.Name = "label2";
            this.label2.Size = new Size(72, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Analysis Type";
            this.label2.TextAlign = ContentAlignment.MiddleRight;
            this._cbTemplate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._cbTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbTemplate.FormattingEnabled = true;
            this._cbTemplate.Location = new Point(83, 100);
            this._cbTemplate.Name = "_cbTemplate";
            this._cbTemplate.Size = new Size(214, 21);
            this._cbTemplate.TabIndex = 4;
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(26, 104);
            this.label1.Name = "label1";
            this.label1.Size = new Size(52, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Hull Type";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            this.label3.AutoSize = true;
            this.label3.ForeColor = Color.Black;
            this.label3.Location = new Point(7, 26);
            this.label3.Name = "label3";
            this.label3.Size = new Size(71, 13);
            this.label3.TabIndex = 61;
            this.label3.Text = "Project Name";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            this._txtProjectName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._txtProjectName.Location = new Point(84, 22);
            this._txtProjectName.Name = "_txtProjectName";
            this._txtProjectName.Size = new Size(251, 20);
            this._txtProjectName.TabIndex = 0;
            this.folderBrowserDialog.Description = "Select Simerics Project Path";
            this._chkCreateFilesOnly.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._chkCreateFilesOnly.AutoSize = true;
            this._chkCreateFilesOnly.Location = new Point(137, 415);
            this._chkCreateFilesOnly.Margin = new Padding(2);
            this._chkCreateFilesOnly.Name = "_chkCreateFilesOnly";
            this._chkCreateFilesOnly.Size = new Size(128, 17);
            this._chkCreateFilesOnly.TabIndex = 26;
            this._chkCreateFilesOnly.Text = "Create Run Files Only";
            this._chkCreateFilesOnly.UseVisualStyleBackColor = true;
            this._chkCreateFilesOnly.CheckedChanged += new EventHandler(this._chkCreateFilesOnly_CheckedChanged);
            this.groupBox1.Controls.Add(this._lblDesignSpeedUnits);
            this.groupBox1.Controls.Add(this._txtDesignSpeed);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._txtProjectName);
            this.groupBox1.Controls.Add(this._txtSpeedsList);
            this.groupBox1.Controls.Add(this._lblSpeedRange);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._lblSpeedUnits);
            this.groupBox1.Controls.Add(this._cbTemplate);
            this.groupBox1.Controls.Add(this._txtScriptFile);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._lblProjectFile);
            this.groupBox1.Controls.Add(this._cbAnalysisType);
            this.groupBox1.Controls.Add(this._btnBrowse);
            this.groupBox1.Location = new Point(254, 215);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(339, 181);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "NavCad Export";
            this._lblDesignSpeedUnits.AutoSize = true;
            this._lblDesignSpeedUnits.ForeColor = Color.Black;
            this._lblDesignSpeedUnits.Location = new Point(237, 156);
            this._lblDesignSpeedUnits.Name = "_lblDesignSpeedUnits";
            this._lblDesignSpeedUnits.Size = new Size(29, 13);
            this._lblDesignSpeedUnits.TabIndex = 64;
            this._lblDesignSpeedUnits.Text = "units";
            this._txtDesignSpeed.Location = new Point(83, 153);
            this._txtDesignSpeed.Name = "_txtDesignSpeed";
            this._txtDesignSpeed.Size = new Size(148, 20);
            this._txtDesignSpeed.TabIndex = 62;
            this._txtDesignSpeed.Validating += new CancelEventHandler(_txtDesignSpeed_Validating);
            this.label4.AutoSize = true;
            this.label4.ForeColor = Color.Black;
            this.label4.Location = new Point(4, 156);
            this.label4.Name = "label4";
            this.label4.Size = new Size(74, 13);
            this.label4.TabIndex = 63;
            this.label4.Text = "Design Speed";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btnClose;
            this.ClientSize = new Size(615, 443);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._chkCreateFilesOnly);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this._btnClose);
            this.Controls.Add(this._btnCreateFiles);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NavCadAnalysisForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "MisaDex NavCad Interface";
            this.FormClosed += new FormClosedEventHandler(this.NavCadAnalysisForm_FormClosed);
            this.Load += new EventHandler(this.NavCadAnalysisForm_Load);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)this.errorProvider).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Collects hull mass and geometry, a speed range, a correlation allowance, a design margin and a
 * propulsive efficiency for a Holtrop resistance and power prediction, then hands them to a
 * DragLibraryHelper and shows the report. On load, the source combo box is filled with the study's
 * stability simulations plus one trailing manual entry. Each selection change runs
 * UpdateHydrostatics. For a simulation, it runs the simulation and copies the hydrostatics and
 * derived hull geometry into the private fields and text boxes as read-only values; for the manual
 * entry, it unlocks the boxes for editing. The private fields are the shared state:
 * UpdateHydrostatics writes them and formats them into the boxes, and ValidateInput parses the
 * boxes back into them. The Calculate handler and the Ca drop-down therefore read whatever was
 * last validated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.IO;

using RMA.OpenNURBS;

using RMA.Rhino;
using RhinoObject = Rhino.DocObjects.RhinoObject;

using FenleLio.Geometry;

using FenleLio.Math;

using FenleLio.Framework;

using FenleLio.ProductModel;

using Pritatia.PlugIn;

using Pritatia.Utilities;

using Pritatia.Stability;

namespace Pritatia.Forms
{
    public partial class DisplacementAnalysisForm : Form
    {
        /// <summary>
        /// Result of the last ValidateInput pass; Calculate refuses to run while it is false.
        /// </summary>
        private bool _validInput = true;
        /// <summary>
        /// Set once the manual entry is chosen in the source combo box. After that, Load stops
        /// preselecting the design simulation and falls through to the manual entry, unless a
        /// simulation from the study was handed in through SelectedCondition.
        /// </summary>
        private bool _manualOverride = false;

        /// <summary>
        /// Displacement in the units service's display weight units; Calculate converts it from
        /// display units before passing it to the helper.
        /// </summary>
        private double _disp = 0.0;
        /// <summary>
        /// LCB in percent of waterline length forward of midships, matching its label.
        /// </summary>
        private double _LCB = 0.0;
        private double _Lwl = 0.0;
        private double _Bwl = 0.0;
        private double _Ax = 0.0;
        private double _AWp = 0.0;
        private double _wetSrf = 0.0;
        private double _draft = 0.0;
        /// <summary>
        /// Half entry angle, shown in plane-angle units. Together with _transomArea, _cStern,
        /// _aBulb and _zBulb, it comes from the helper's derived geometry when a simulation is
        /// selected, and it is zeroed when that derivation fails.
        /// </summary>
        private double _halfEnt = 0.0;
        private double _transomArea = 0.0;
        private double _cStern = 0.0;
        private double _aBulb = 0.0;
        private double _zBulb = 0.0;

        /// <summary>
        /// Speed sweep bounds and step in display speed units. ValidateInput requires min &gt; 0,
        /// max &gt;= min and step &gt; 0. Because these start at 0, 0 and 1, the minimum is flagged
        /// until the user enters a speed.
        /// </summary>
        private double _minSpeed = 0.0;
        private double _maxSpeed = 0.0;
        private double _speedIncr = 1.0;

        /// <summary>
        /// Correlation allowance shown in _cmbCa with six decimals. UpdateHydrostatics sets it from
        /// the Holtrop formula for a selected simulation, and the user may overwrite it in the
        /// editable combo box.
        /// </summary>
        private double _holtropCa = 0.0;

        /// <summary>
        /// Resistance design margin in percent per its label; it is only parsed, never range
        /// checked.
        /// </summary>
        private double _designMargin = 0.0;
        /// <summary>
        /// Propulsive efficiency in percent, valid in (0, 100]. The report form receives it as a
        /// fraction, while the CSV writer receives the percent.
        /// </summary>
        private double _propEff = 50.0;

        private IHydrostatics _sharedHydrostatics = null;

        /// <summary>
        /// List passed to the drag library's Initialize on load. Callers fill it through
        /// SelectedObjects before the form is shown, since the getter returns this same instance.
        /// </summary>
        private List<IRhinoObject> _selectedObjects = new List<IRhinoObject>();
        /// <summary>
        /// Receives the solids or surfaces the helper uses while deriving geometry. It is cleared
        /// on load, on each new simulation selection and when derivation fails.
        /// </summary>
        private IList<RhinoObject> _solidBrepsOrSrfs = new List<RhinoObject>();

        /// <summary>
        /// Gets a list of objects that define wetted surfaces
        /// </summary>
        public List<IRhinoObject> SelectedObjects
        {
            get { return _selectedObjects; }
        }

        /// <summary>
        /// Simulation to preselect in the source combo box on load. It only takes effect if it is
        /// the bound data of one of the StabilityStudy taxonomy's leaves.
        /// </summary>
        public IStabilitySimulation SelectedCondition
        {
            set
            {
                _sharedStabilityConditionFromSimulation = value;
            }
        }

        /// <summary>
        /// Study whose simulation taxonomy fills the source combo box; if it is left null, only the
        /// manual entry is offered.
        /// </summary>
        public IStabilityStudy StabilityStudy
        {
            set
            {
                _stabilityStudy = value;
            }
        }

        /// <summary>
        /// Current simulation: it may be set from outside before load, is replaced by each combo
        /// selection and is nulled when the manual entry is chosen.
        /// </summary>
        private IStabilitySimulation _sharedStabilityConditionFromSimulation = null;
        private IStabilityStudy _stabilityStudy = null;

        /// <summary>
        /// Bridge to the drag prediction library that performs initialization, geometry derivation,
        /// the calculation, CSV writing and the exports.
        /// </summary>
        private DragLibraryHelper _dragLibraryHelper;

        /// <summary>
        /// Constructor for Displacement analysis form
        /// </summary>
        /// <param name="dragLibraryHelper"></param>
        public DisplacementAnalysisForm(DragLibraryHelper dragLibraryHelper)
        {
            // The helper is required; the constructor throws before any designer controls are
            // built.
            if (null == dragLibraryHelper) throw new ArgumentNullException("dragLibraryHelper");

            _dragLibraryHelper = dragLibraryHelper;

            InitializeComponent();
        }

        /// <summary>
        /// Called when form is loaded
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void DisplacementAnalysisForm_Load( object sender, EventArgs e )
        {
            // Initialize the dialog
            //
            _solidBrepsOrSrfs.Clear();

            // Initialize receives the selected objects list, so that list must be filled before
            // the form loads. A failed initialization is not fatal: the prompt shows the helper's
            // error message and lets the user continue.
            if( null == _dragLibraryHelper || !_dragLibraryHelper.Initialize( _selectedObjects ) )
            {
                if( MessageBox.Show( "Failed to initialize drag library.\n" + _dragLibraryHelper.GetErrorMessage() +
                    "\n\nContinue?", "Holtrop Error", MessageBoxButtons.YesNo ) != DialogResult.Yes )
                {
                    // Answering No cancels the dialog and skips the rest of loading, leaving the
                    // units labels and source list unfilled; for a modal form this closes it.
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
            }

            // Each units label shows the display unit name for its dimension, looked up by the
            // units service with names such as "weight", "length", "area", "speed" and "plane
            // angle".
            _lblDisplacementUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "weight" );

            _lblLwlUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "length" );
            _lblBwlUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "length" );

            _lblAxUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "area" );
            _lblAwpUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "area" );
            _lblWetSrfUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "area" );

            _lblDraftUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "length" );

            _lblABulbUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "area" );
            _lblZBulbUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "length" );

            _lblMinSpeedUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "speed" );
            _lblMaxSpeedUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "speed" );
            _lblSpeedIncrUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "speed" );

            _lblHalfEntranceUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "plane angle" );

            _lblTransomAreaUnits.Text =
                OrcaManager.GetManager().GetUnitsService().GetUnitName( "area" );

            // The source list holds leaf taxons, displayed through the DisplayMember "Name",
            // followed by one plain string for manual entry that always sits last.
            _cmbSource.Items.Clear();
            IStabilitySimulation defaultSelection = null;
            // Maps each simulation back to its taxon so that a simulation object can be turned
            // into the combo item to select. Dictionary.Add throws if the same simulation appears
            // under two leaves.
            IDictionary<IStabilitySimulation, ILeafTaxon> conditionToIndexMap = new Dictionary<IStabilitySimulation, ILeafTaxon>();
            if( _stabilityStudy != null && _stabilityStudy.SimulationTaxonomy != null )
            {
                foreach( ILeafTaxon toProcess in _stabilityStudy.SimulationTaxonomy.GetLeafDescendents() )
                {
                    // Leaves whose Data is not a stability simulation are skipped; the simulation
                    // itself is read through GetBoundData.
                    if( !( toProcess.Data is IStabilitySimulation ) )
                    {
                        continue;
                    }
                    IStabilitySimulation simulation = toProcess.GetBoundData() as IStabilitySimulation;
                    // If several simulations are marked as design, the last one in leaf order
                    // becomes the default.
                    if( simulation.IsDesign )
                    {
                        defaultSelection = simulation;
                    }
                    _cmbSource.Items.Add( toProcess );
                    conditionToIndexMap.Add( simulation, toProcess );
                }
            }
            _cmbSource.Items.Add( "Manual Override" );

            // Selection priority: first the simulation passed in through SelectedCondition when it
            // belongs to the study, then the design simulation unless manual entry was chosen
            // earlier, and otherwise the trailing manual item. Setting the selection raises
            // SelectedValueChanged, which runs UpdateHydrostatics.
            if( _sharedStabilityConditionFromSimulation != null &&
                conditionToIndexMap.Keys.Contains( _sharedStabilityConditionFromSimulation ) )
            {
                _cmbSource.SelectedItem = conditionToIndexMap[_sharedStabilityConditionFromSimulation];
            }
            else if( !_manualOverride && defaultSelection != null )
            {
                _cmbSource.SelectedItem = conditionToIndexMap[defaultSelection];
            }
            else
            {
                _cmbSource.SelectedIndex = _cmbSource.Items.Count - 1;
            }

            // Brings the CSV path controls in line with the checkbox's initial state.
            UpdateCsvControls();
        }

        /// <summary>
        /// Validates input fields
        /// </summary>
        /// <p />Method to validate the user input parameters.
        private void ValidateInput()
        {
            // Validation starts valid and clears every error marker. Each failing check then marks
            // its control and clears the flag, and all checks run so the user sees every problem
            // at once.
            _validInput = true;

            _errorProvider.Clear();

            // TryParse uses the current culture and writes 0 into the field when the text does not
            // parse, so a bad entry also changes the stored value.
            if( !Double.TryParse( _txtDisplacement.Text, NumberStyles.Float, Globalization.CurrentCulture, out _disp ) )
            {
                _errorProvider.SetError( _txtDisplacement, "Invalid floating point value." );
                _validInput = false;
            }
            else if( _disp < 0.0 )
            {
                // Only a negative displacement is flagged here; zero passes this check.
                _errorProvider.SetError( _txtDisplacement, "Displacement must be greater than zero." );
                _validInput = false;
            }
            // LCB and the hull dimensions and areas below are only checked for being numbers;
            // their sign and range are left to the drag library.
            if( !Double.TryParse( _txtLCB.Text, NumberStyles.Float, Globalization.CurrentCulture, out _LCB ) )
            {
                _errorProvider.SetError( _txtLCB, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtLwl.Text, NumberStyles.Float, Globalization.CurrentCulture, out _Lwl ) )
            {
                _errorProvider.SetError( _txtLwl, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtBwl.Text, NumberStyles.Float, Globalization.CurrentCulture, out _Bwl ) )
            {
                _errorProvider.SetError( _txtBwl, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtWetSrf.Text, NumberStyles.Float, Globalization.CurrentCulture, out _wetSrf ) )
            {
                _errorProvider.SetError( _txtWetSrf, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtAx.Text, NumberStyles.Float, Globalization.CurrentCulture, out _Ax ) )
            {
                _errorProvider.SetError( _txtAx, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtAwp.Text, NumberStyles.Float, Globalization.CurrentCulture, out _AWp ) )
            {
                _errorProvider.SetError( _txtAwp, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtMinSpeed.Text, NumberStyles.Float, Globalization.CurrentCulture, out _minSpeed ) )
            {
                _errorProvider.SetError( _txtMinSpeed, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtMaxSpeed.Text, NumberStyles.Float, Globalization.CurrentCulture, out _maxSpeed ) )
            {
                _errorProvider.SetError( _txtMaxSpeed, "Invalid floating point value." );
                _validInput = false;
            }
            // The speed checks run even when parsing failed. An unparsable minimum reads as 0, so
            // this check replaces its parse error with the greater-than-zero message, since
            // SetError keeps one message per control.
            if( _minSpeed <= 0.0 )
            {
                _errorProvider.SetError( _txtMinSpeed, "Min speed must be greater than zero." );
                _validInput = false;
            }
            if( _minSpeed > _maxSpeed )
            {
                // Both speed boxes get the same message; for example, min 12 with max 10 marks
                // each of them.
                _errorProvider.SetError( _txtMinSpeed, "Max speed must be greater than or equal to min speed." );
                _errorProvider.SetError( _txtMaxSpeed, "Max speed must be greater than or equal to min speed." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtSpeedIncr.Text, NumberStyles.Float, Globalization.CurrentCulture, out _speedIncr ) )
            {
                _errorProvider.SetError( _txtSpeedIncr, "Invalid floating point value." );
                _validInput = false;
            }
            if( _speedIncr <= 0.0 )
            {
                _errorProvider.SetError( _txtSpeedIncr, "Speed increment must be greater than zero." );
                _validInput = false;
            }
            // _cmbCa is an editable combo box, so its Text is parsed. The labelled items the
            // drop-down shows would not parse, which is why DropDownClosed swaps them for bare
            // numbers.
            if( !Double.TryParse( _cmbCa.Text, NumberStyles.Float, Globalization.CurrentCulture, out _holtropCa ) )
            {
                _errorProvider.SetError( _cmbCa, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtDesignMargin.Text, NumberStyles.Float, Globalization.CurrentCulture,
                out _designMargin ) )
            {
                _errorProvider.SetError( _txtDesignMargin, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtPropulsiveEfficiency.Text, NumberStyles.Float, Globalization.CurrentCulture,
                out _propEff ) )
            {
                // Three branches share one message: unparsable, <= 0, or > 100. For example, 0 and
                // 100.5 are rejected, while 100 is accepted.
                _errorProvider.SetError( _txtPropulsiveEfficiency, "Must be a floating point value > 0 and <= 100." );
                _validInput = false;
            }
            else if( _propEff <= 0.0 )
            {
                _errorProvider.SetError( _txtPropulsiveEfficiency, "Must be a floating point value > 0 and <= 100." );
                _validInput = false;
            }
            else if( _propEff > 100.0 )
            {
                _errorProvider.SetError( _txtPropulsiveEfficiency, "Must be a floating point value > 0 and <= 100." );
                _validInput = false;
            }
            // Derived hull geometry fields: read-only while a simulation supplies them, editable
            // under manual entry.
            if( !Double.TryParse( _txtHalfEntrance.Text, NumberStyles.Float, Globalization.CurrentCulture, out _halfEnt ) )
            {
                _errorProvider.SetError( _txtHalfEntrance, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtTransomArea.Text, NumberStyles.Float, Globalization.CurrentCulture, out _transomArea ) )
            {
                _errorProvider.SetError( _txtTransomArea, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtCStern.Text, NumberStyles.Float, Globalization.CurrentCulture, out _cStern ) )
            {
                _errorProvider.SetError( _txtCStern, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtDraft.Text, NumberStyles.Float, Globalization.CurrentCulture, out _draft ) )
            {
                _errorProvider.SetError( _txtDraft, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtABulb.Text, NumberStyles.Float, Globalization.CurrentCulture, out _aBulb ) )
            {
                _errorProvider.SetError( _txtABulb, "Invalid floating point value." );
                _validInput = false;
            }
            if( !Double.TryParse( _txtZBulb.Text, NumberStyles.Float, Globalization.CurrentCulture, out _zBulb ) )
            {
                _errorProvider.SetError( _txtZBulb, "Invalid floating point value." );
                _validInput = false;
            }
        }

        /// <summary>
        /// Method called when Help button is clicked
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void DisplacementAnalysisForm_HelpButtonClicked( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // Path to help file
            //
            var helpPath = string.Format( CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm",
                Path.GetDirectoryName( PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location ) );

            // Opens the compiled help file in the Help folder beside the plug-in assembly, at a
            // fixed topic id.
            Help.ShowHelp( this, helpPath, HelpNavigator.TopicId, "1677" );

            // Cancelling the event keeps the form from entering its default question-mark help
            // mode after the help has been shown.
            e.Cancel = true;
        }

        /// <summary>
        /// Called when form Help button is clicked
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void DisplacementAnalysisForm_HelpRequested( object sender, HelpEventArgs e )
        {
            // Path to help file
            //
            var helpPath = string.Format( CultureInfo.InvariantCulture, "{0}/Help/Misadex.chm",
                Path.GetDirectoryName( PritatiaPlugInData.Singleton.OrcaPlugIn.Assembly.Location ) );

            // Same help file and topic as the title-bar help button, reached through
            // HelpRequested, for example by pressing F1.
            Help.ShowHelp( this, helpPath, HelpNavigator.TopicId, "1677" );
        }

        /// <summary>
        /// Handler method for when mass and geometry source ComboBox selection changes
        /// </summary>
        private void UpdateHydrostatics()
        {
            // Runs on each source selection change. Any exception inside is caught and reported,
            // leaving the fields and boxes with whatever had been written before it was thrown.
            try
            {
                _errorProvider.Clear();

                // Fields stay read-only unless the manual entry is selected.
                bool fieldsReadOnly = true;

                // Get the hydrostatics
                //
                ILeafTaxon selected = _cmbSource.SelectedItem as ILeafTaxon;
                // The manual entry is a plain string, so the as-cast yields null and control goes
                // to the else branch.
                if( selected != null && selected.Data is IStabilitySimulation )
                {
                    _solidBrepsOrSrfs.Clear();
                    // The bound simulation becomes the current one, so a later load of this form
                    // preselects it.
                    _sharedStabilityConditionFromSimulation = selected.GetBoundData() as IStabilitySimulation;

                    // The simulation is played, then the message loop is pumped until IsBusy
                    // clears, which keeps the UI responsive. The extra DoEvents after the loop
                    // lets pending messages drain before the results are read.
                    _sharedStabilityConditionFromSimulation.PlaySynchronously();
                    while( _sharedStabilityConditionFromSimulation.IsBusy )
                    {
                        Application.DoEvents();
                    }
                    Application.DoEvents();

                    // A failed run only produces a warning; the code continues and reads Results
                    // regardless.
                    if( !_sharedStabilityConditionFromSimulation.Succeeded )
                    {
                        MessageBox.Show( "Selected hydrostatics computations failed.\nCheck your design condition and selected hull surfaces.",
                            "Hydrostatics Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    }
                    // Only the first stability result and its first condition are used, and the
                    // user is told when others are ignored.
                    if( _sharedStabilityConditionFromSimulation.Results.Count > 1 )
                    {
                        MessageBox.Show( "More than one Stability Result found,\nusing the first one.",
                            "Holtrop Warning", MessageBoxButtons.OK, MessageBoxIcon.Information );
                    }
                    if( _sharedStabilityConditionFromSimulation.Results[0].Results.Count > 1 )
                    {
                        MessageBox.Show( "More than one Hydrostatic Condition found in the Simulation,\nusing the first one (" +
                            _sharedStabilityConditionFromSimulation.Results[0].Results[0].ConditionName + ").",
                            "Holtrop Warning", MessageBoxButtons.OK, MessageBoxIcon.Information );
                    }

                    // If the first condition is not a Hydrostatics object, the fields keep their
                    // previous values and only Ca is recomputed from them.
                    Hydrostatics hydrostatics = _sharedStabilityConditionFromSimulation.Results[0].Results[0] as Hydrostatics;
                    if( hydrostatics != null )
                    {
                        _sharedHydrostatics = hydrostatics;
                        _disp = hydrostatics.Displacement;
                        // LCB_Lwl is treated as a fraction of waterline length: 0.5 minus it,
                        // times 100, gives percent forward of midships. For example, 0.48 gives
                        // 2.0 and 0.53 gives -3.0.
                        _LCB = ( 0.5 - hydrostatics.LCB_Lwl ) * 100.0;
                        _Lwl = hydrostatics.Lwl;
                        _Bwl = hydrostatics.Bwl;
                        _Ax = hydrostatics.Ax;
                        _AWp = hydrostatics.WaterplaneArea;
                        _wetSrf = hydrostatics.WetArea;
                        _draft = hydrostatics.Draft;

                        // Derive the remaining geometry from the hull surfaces
                        //
                        double sectionArea = 0.0;
                        // Inputs for geometry derivation: the forward point of the waterplane
                        // extent, a length factor to display units, and an area factor built from
                        // it.
                        IPoint3d forwardPoint = OrcaManager.GetManager().GetForwardPoint( hydrostatics.WaterplaneExtent );
                        double lengthFactor = OrcaManager.GetManager().GetUnitsService().ConvertToDisplayUnits( "length", 1.0 );
                        // areaFactor is the area conversion from display units times the square of
                        // the length conversion to display units, so when both are 1 the derived
                        // areas are left unchanged.
                        double areaFactor = OrcaManager.GetManager().GetUnitsService().ConvertFromDisplayUnits( "area", 1.0 ) *
                            ( lengthFactor * lengthFactor );
                        OrcaManager manager = OrcaManager.GetManager();
                        // The wetted extent's two corners are reordered per axis so the box passed
                        // on has true minima and maxima; for example, x values of 10 and -2 give
                        // min -2 and max 10.
                        On3dPoint wetMin = manager.ToOn3dPoint( hydrostatics.WetExtent.Min );
                        On3dPoint wetMax = manager.ToOn3dPoint( hydrostatics.WetExtent.Max );
                        Extent3d wetExtent = new Extent3d(
                            new Vector3d( System.Math.Min( wetMin.x, wetMax.x ), System.Math.Min( wetMin.y, wetMax.y ), System.Math.Min( wetMin.z, wetMax.z ) ),
                            new Vector3d( System.Math.Max( wetMin.x, wetMax.x ), System.Math.Max( wetMin.y, wetMax.y ), System.Math.Max( wetMin.z, wetMax.z ) ) );
                        // Builds a placement at the origin whose axis points opposite the forward
                        // vector and whose reference direction is up, then maps it into the
                        // hydrostatics' local frame through the inverse of its placement.
                        IVector3d axisDirection = new Vector3d( manager.GetForwardVector().x, manager.GetForwardVector().y,
                            manager.GetForwardVector().z ).ScalarMultiply( -1.0 );
                        IVector3d refDirection = new Vector3d( manager.GetUpVector().x, manager.GetUpVector().y, manager.GetUpVector().z );
                        Axis2Placement globalPlacement = new Axis2Placement( new Vector3d( 0.0, 0.0, 0.0 ), axisDirection, refDirection );
                        IAxis2Placement localPlacement = hydrostatics.Placement.Inverse.TransformAxis2Placement( globalPlacement );

                        // On success, the helper fills the half entry angle, transom area, stern
                        // coefficient, section area, bulb area and bulb height through the ref
                        // arguments, and adds the hull objects it used to _solidBrepsOrSrfs.
                        if( _dragLibraryHelper != null && _dragLibraryHelper.ComputeDerivedGeometry( _Lwl, _Bwl, _draft,
                            localPlacement, forwardPoint, wetExtent, true, _solidBrepsOrSrfs, ref _halfEnt, ref _transomArea,
                            ref _cStern, ref sectionArea, ref _aBulb, ref _zBulb ) )
                        {
                            // Only the three area results are divided by areaFactor; the angle,
                            // coefficient and bulb height are kept as returned.
                            _transomArea /= areaFactor;
                            _aBulb /= areaFactor;
                            sectionArea /= areaFactor;
                        }
                        else
                        {
                            // On failure, every derived value is zeroed, the object list is
                            // emptied and the helper's message is shown.
                            _halfEnt = 0.0;
                            _cStern = 0.0;
                            _transomArea = 0.0;
                            sectionArea = 0.0;
                            _aBulb = 0.0;
                            _zBulb = 0.0;
                            _solidBrepsOrSrfs.Clear();
                            MessageBox.Show( "Failed to compute derived geometry data.\n\n" + _dragLibraryHelper.GetErrorMessage() +
                                "\n\nDerived data must be set manually.", "Holtrop Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                        }

                        // A zero midship section area from the hydrostatics falls back to the
                        // derived section area, which is itself 0 when derivation failed.
                        if( Utility.IsZero( _Ax ) )
                        {
                            _Ax = sectionArea;
                        }
                    }

                    // Compute the correlation allowance
                    //
                    double newLwl = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _Lwl );
                    // Ca uses dimensions converted by the units service from their stored units,
                    // and the same draft is passed twice to ComputeHoltropCa.
                    double newBwl = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _Bwl );
                    double newDraft = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _draft );
                    // newVol is displacement force divided by water density, gravity and the L*B*T
                    // product, giving a dimensionless ratio. For example, converted values of
                    // 1,005,525 force units, density 1025 and g 9.81 give 100 volume units, and
                    // 20*5*1.5 = 150 makes the ratio about 0.667.
                    double newVol = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( DerivedDimension.Force, _disp ) /
                        ( OrcaManager.GetManager().DensityOfWater() * OrcaManager.GetManager().Gee() * ( newLwl * newBwl * newDraft ) );
                    _holtropCa = Norsavan.ProductModel.HoltropMennen.ComputeHoltropCa( newLwl, newBwl, newDraft,
                        newDraft, newVol, OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( DerivedDimension.Area, _aBulb ),
                        OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _zBulb ) );
                }
                else
                {
                    // Manual entry drops the simulation reference, remembers the manual choice for
                    // later loads and makes the boxes editable. The current field values stay in
                    // place as the starting point.
                    _sharedStabilityConditionFromSimulation = null;
                    _manualOverride = true;
                    fieldsReadOnly = false;
                }

                // Update the fields
                //
                _txtDisplacement.ReadOnly = fieldsReadOnly;
                _txtLCB.ReadOnly = fieldsReadOnly;
                _txtLwl.ReadOnly = fieldsReadOnly;
                _txtBwl.ReadOnly = fieldsReadOnly;
                _txtAx.ReadOnly = fieldsReadOnly;
                _txtAwp.ReadOnly = fieldsReadOnly;
                _txtWetSrf.ReadOnly = fieldsReadOnly;
                _txtDraft.ReadOnly = fieldsReadOnly;
                _txtABulb.ReadOnly = fieldsReadOnly;
                _txtZBulb.ReadOnly = fieldsReadOnly;
                _txtHalfEntrance.ReadOnly = fieldsReadOnly;
                _txtTransomArea.ReadOnly = fieldsReadOnly;
                _txtCStern.ReadOnly = fieldsReadOnly;

                // Every field is written back as text with three decimals in the current culture.
                // The ValidateInput call below parses that text back, so the stored values end up
                // rounded; for example, 123.45678 becomes 123.457.
                _txtDisplacement.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _disp );
                _txtLCB.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _LCB );
                _txtLwl.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _Lwl );
                _txtBwl.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _Bwl );
                _txtAx.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _Ax );
                _txtAwp.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _AWp );
                _txtWetSrf.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _wetSrf );
                _txtDraft.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _draft );
                _txtABulb.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _aBulb );
                _txtZBulb.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _zBulb );
                _txtMinSpeed.Text = string.Format(Globalization.CurrentCulture, "{0:F3}", _minSpeed);
                _txtMaxSpeed.Text = string.Format(Globalization.CurrentCulture, "{0:F3}", _maxSpeed);
                _txtSpeedIncr.Text = string.Format(Globalization.CurrentCulture, "{0:F3}", _speedIncr);
                _txtDesignMargin.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _designMargin );
                _txtPropulsiveEfficiency.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _propEff );
                
                _txtHalfEntrance.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _halfEnt );
                _txtTransomArea.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _transomArea );
                _txtCStern.Text = string.Format( Globalization.CurrentCulture, "{0:F3}", _cStern );

                // Ca is shown with six decimals, so a value such as 0.000412345 is stored back as
                // 0.000412.
                _cmbCa.Text = string.Format( Globalization.CurrentCulture, "{0:F6}", _holtropCa );

                // Update validity of the fields
                //
                ValidateInput();
            }
            catch( Exception ex )
            {
                MessageBox.Show( "Error occurred while updating hydrostatic parameters.\n\n" + ex.Message,
                    "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        /// <summary>
        /// Enables the CSV file controls according to the CSV checkbox
        /// </summary>
        private void UpdateCsvControls()
        {
            // The CSV path box and browse button are usable only while writing to CSV is checked.
            _txtCSVFile.Enabled = _chkWriteToCSV.Checked;
            _btnCSVFile.Enabled = _chkWriteToCSV.Checked;
        }

        #region Event methods

        //-------------------------------------------------------------

        /// <summary>
        /// Handler method for when Mass and Geometry source ComboBox selection changes
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _cmbSource_SelectedValueChanged( object sender, EventArgs e )
        {
            // Fires both for user selections and for the selection made during load.
            UpdateHydrostatics();
        }

        //-------------------------------------------------------------

        /// <summary>
        /// Handler method for when lost focus on a text entry field
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _txtWetSrf_Leave( object sender, System.EventArgs e )
        {
            // Shared Leave handler: the designer wires every numeric text box to it, so leaving
            // any of them revalidates the whole form.
            ValidateInput();
        }

        //-------------------------------------------------------------

        /// <summary>
        /// Called when Calculate button is clicked
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _btnCalculate_Click( object sender, EventArgs e )
        {
            // Revalidating first makes the fields hold the numbers currently in the boxes; any
            // error marker stops the run.
            ValidateInput();
            if( !_validInput )
            {
                return;
            }

            if( _dragLibraryHelper == null )
            {
                return;
            }

            try
            {
                // Only displacement is converted, from display weight units, before the call; the
                // other values go as stored. Ca is wrapped in a nullable that always has a value
                // here, and a false return becomes an exception carrying the helper's message.
                if( !_dragLibraryHelper.SetupLibraryWithParameters( OrcaManager.GetManager().GetUnitsService().ConvertFromDisplayUnits( "weight", _disp ), _Lwl, _Bwl, _draft, _wetSrf, _Ax, _AWp, _LCB,
                    _aBulb, _zBulb, _halfEnt, _transomArea, _cStern, _designMargin, _minSpeed, _maxSpeed, _speedIncr,
                    new double?( _holtropCa ) ) )
                {
                    throw new InvalidOperationException( "Failed while setting up drag library.\n" + _dragLibraryHelper.GetErrorMessage() );
                }

                // CALCULATE!!!
                //
                HoltropReportData reportData = default( HoltropReportData );
                // reportData starts as the default value and is filled by the helper; a false
                // return is reported through the outer catch.
                if( !_dragLibraryHelper.CalculateDragAndPower( ref reportData ) )
                {
                    throw new InvalidOperationException( _dragLibraryHelper.GetErrorMessage() );
                }

                // DISPLAY RESULTS!!!
                //
                HoltropAnalysisReportForm reportForm = new HoltropAnalysisReportForm( _propEff / 100.0 );
                // The report form is modeless and receives efficiency as a fraction; for example,
                // 85 becomes 0.85.
                reportForm.SetDataSource( reportData );
                reportForm.Show();

                // Write the data to the csv file if asked to do so:
                //
                if( _chkWriteToCSV.Checked && !String.IsNullOrEmpty( _txtCSVFile.Text ) )
                {
                    // File errors have their own catch, so a failed CSV write is reported without
                    // affecting the report already shown.
                    try
                    {
                        // The browse dialog does not prompt on overwrite, so an existing file is
                        // confirmed here, and answering No skips writing. File.CreateText
                        // truncates an existing file.
                        if( !File.Exists( _txtCSVFile.Text ) ||
                            MessageBox.Show( "The specified output CSV file exists.\nDo you wish to overwrite this file?",
                                "MisaDex Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
                        {
                            using( StreamWriter csvStream = File.CreateText( _txtCSVFile.Text ) )
                            {
                                // The CSV writer gets efficiency in percent, unlike the report
                                // form, and a false return is reported in a message box.
                                if( !_dragLibraryHelper.WriteDataToCSV( csvStream, reportData, _propEff ) )
                                {
                                    MessageBox.Show( "Error occurred while writing output to CSV file.",
                                        "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                                }
                                csvStream.Close();
                            }
                        }
                    }
                    catch( Exception ex )
                    {
                        MessageBox.Show( "Error occurred trying to create/open specified CSV file.\n\n" + ex.Message,
                            "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    }
                }
            }
            catch( Exception ex )
            {
                // Failures in setup, in the calculation or in showing the report land here, with
                // the helper's message in the text.
                MessageBox.Show( "Drag Prediction Library encountered an error.\n" + ex.Message +
                    "\nPlease check input parameters and try again.", "MisaDex Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error );
            }
        }

        /// <summary>
        /// Called when To SwiftCraft context menu item is clicked
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _menuItemSwiftCraft_Click( object sender, EventArgs e )
        {
            // Per its error text, an export depends on a calculation having been run first.
            // Cancelling the file dialog ends the handler without a message.
            if( _dragLibraryHelper == null )
            {
                return;
            }

            // Both export handlers share one dialog, so its filter and title are set on each use.
            _exportFileDialog.Filter = "SwiftCraft Files (*.hcf)|*.hcf|All Files (*.*)|*.*";
            _exportFileDialog.Title = "Specify SwiftCraft Filename";
            if( _exportFileDialog.ShowDialog() != DialogResult.OK )
                return;

            if( !_dragLibraryHelper.DoSwiftCraftExport( _exportFileDialog.FileName ) )
            {
                MessageBox.Show( "Drag Prediction Library encountered an error during the Export.\n" +
                    _dragLibraryHelper.GetErrorMessage() + "\nMake sure you have run the resistance calculation before exporting to SwiftCraft.",
                    "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        /// <summary>
        /// Called when To NavCad context menu item is clicked
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _menuItemNavCad_Click( object sender, EventArgs e )
        {
            // Same flow as the other export, with its own filter, title and helper call.
            if( _dragLibraryHelper == null )
            {
                return;
            }

            _exportFileDialog.Filter = "NavCad Files (*.nc5)|*.nc5|All Files (*.*)|*.*";
            _exportFileDialog.Title = "Specify NavCad Filename";
            if( _exportFileDialog.ShowDialog() != DialogResult.OK )
                return;

            if( !_dragLibraryHelper.DoNavCadExport( _exportFileDialog.FileName ) )
            {
                MessageBox.Show( "Drag Prediction Library encountered an error during the Export.\n" +
                    _dragLibraryHelper.GetErrorMessage() + "\nMake sure you have run the resistance calculation before exporting to NavCad.",
                    "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        /// <summary>
        /// Called when CSV Open/Save button is clicked
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _btnCSVFile_Click( object sender, EventArgs e )
        {
            // Seeds the dialog with the current path and writes back the chosen name only when the
            // user confirms.
            var saveFileDialog = _csvFileDialog;
            saveFileDialog.FileName = _txtCSVFile.Text;
            if( saveFileDialog.ShowDialog( this ) != DialogResult.OK )
                return;
            _txtCSVFile.Text = saveFileDialog.FileName;
        }

        /// <summary>
        /// Handler method for when CSV file checkbox selection changes
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _chkWriteToCSV_CheckedChanged( object sender, EventArgs e )
        {
            UpdateCsvControls();
        }

        /// <summary>
        /// Handler method for when Ca ComboBox dropdown opens
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _cmbCa_DropDown( object sender, EventArgs e )
        {
            // Rebuilds the choices each time the list opens, using the current field values. Item
            // 0 is the Holtrop value, computed as in UpdateHydrostatics, and item 1 is the ITTC78
            // value; each carries a label after the number.
            _cmbCa.Items.Clear();
            double newLwl = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _Lwl );
            double newBwl = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _Bwl );
            double newDraft = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _draft );
            double newVol = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( DerivedDimension.Force, _disp ) /
                ( OrcaManager.GetManager().DensityOfWater() * OrcaManager.GetManager().Gee() * ( newLwl * newBwl * newDraft ) );
            double newCa = Norsavan.ProductModel.HoltropMennen.ComputeHoltropCa( newLwl, newBwl, newDraft,
                newDraft, newVol, OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( DerivedDimension.Area, _aBulb ),
                OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _zBulb ) );

            _cmbCa.Items.Add( string.Format( Globalization.CurrentCulture, "{0:F6} (Holtrop)", newCa ) );

            // The ITTC78 value depends only on the converted waterline length and the constant
            // passed with it.
            newCa = Norsavan.ProductModel.HoltropMennen.ComputeITTC78Ca( newLwl, 0.00015 );

            _cmbCa.Items.Add( string.Format( Globalization.CurrentCulture, "{0:F6} (ITTC78)", newCa ) );
        }

        /// <summary>
        /// Handler method for when Ca ComboBox dropdown closes
        /// </summary>
        /// <param name="sender">Argument required by Microsoft.</param>
        /// <param name="e">Argument required by Microsoft.</param>
        private void _cmbCa_DropDownClosed( object sender, EventArgs e )
        {
            // Reads the chosen index before clearing, rebuilds the same two values without labels
            // and reselects that index. The box therefore ends up with bare numeric text that
            // ValidateInput can parse.
            int currentSelection = _cmbCa.SelectedIndex;
            _cmbCa.Items.Clear();
            double newLwl = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _Lwl );
            double newBwl = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _Bwl );
            double newDraft = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _draft );
            double newVol = OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( DerivedDimension.Force, _disp ) /
                ( OrcaManager.GetManager().DensityOfWater() * OrcaManager.GetManager().Gee() * ( newLwl * newBwl * newDraft ) );
            double newCa = Norsavan.ProductModel.HoltropMennen.ComputeHoltropCa( newLwl, newBwl, newDraft,
                newDraft, newVol, OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( DerivedDimension.Area, _aBulb ),
                OrcaManager.GetManager().GetUnitsService().ConvertFromUnits( BaseDimension.Length, _zBulb ) );

            _cmbCa.Items.Add( string.Format( Globalization.CurrentCulture, "{0:F6}", newCa ) );

            newCa = Norsavan.ProductModel.HoltropMennen.ComputeITTC78Ca( newLwl, 0.00015 );

            _cmbCa.Items.Add( string.Format( Globalization.CurrentCulture, "{0:F6}", newCa ) );
            // An index of -1, when nothing was picked, leaves no item selected.
            _cmbCa.SelectedIndex = currentSelection;
        }
        #endregion
    }
}

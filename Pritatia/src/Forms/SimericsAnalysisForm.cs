/*
 * A Windows Forms dialog that gathers the settings for a Simerics analysis: hull dimensions,
 * weight and centre of gravity, inertia, speeds, domain and wave refinement, propulsors and
 * refinement zones. The constructor builds the controls and fills the propulsor rotation and type
 * lists. The caller then passes in the bounding box, design simulation, parameters and propulsor
 * list through Initialize. Initialize must run before the form loads, because the Load handler
 * reads the stored parameters to fill and preselect the template and analysis-type lists. The
 * dirty and running flags start cleared and are shared by the form's handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Pritatia.Stability;
using Pritatia.Resistance;
using Norsavan.ProductModel;
using Pritatia.Utilities;
using Pritatia.Geometry;
using IStabilitySimulation = Pritatia.Stability.IStabilitySimulation;

namespace Pritatia.Forms
{
    public partial class SimericsAnalysisForm : Form
    {
        /// <summary>
        /// Cleared by Initialize, so a freshly initialised form starts with no pending edits.
        /// </summary>
        private bool _isDirty;
        private bool _isRunning;
        /// <summary>
        /// Stored by Initialize.
        /// </summary>
        private IStabilitySimulation _designSimulation;
        private bool _isFirstActivation = true;
        /// <summary>
        /// Starts as Unset and holds the geometry's extents once Initialize has run.
        /// </summary>
        private Rhino.Geometry.BoundingBox _boundingBox = Rhino.Geometry.BoundingBox.Unset;
        /// <summary>
        /// Set to Initialize in the constructor, before any of the caller's data has been supplied.
        /// </summary>
        private Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState _state;
        /// <summary>
        /// Stored by Initialize without copying and read by the Load handler, so it must be set
        /// before the form is shown or that handler throws on null.
        /// </summary>
        private SimericsParameters _simParams;
        /// <summary>
        /// Stored by Initialize as the caller's own list instance.
        /// </summary>
        private IList<ISimericsPropulsorModel> _propulsors;
        private IContainer components;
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
        private ErrorProvider _errorProvider;
        private GroupBox groupBox1;
        private TextBox _txtIzz;
        private Label _lblIzz;
        private Label _lblIzzUnits;
        private TextBox _txtIyy;
        private Label _lblIyy;
        private Label _lblIyyUnits;
        private TextBox _txtIxx;
        private Label _lblIxx;
        private Label _lblIxxUnits;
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
        private TextBox _txtKyaw;
        private TextBox _txtKpitch;
        private TextBox _txtKroll;
        private CheckBox _cbKyaw;
        private CheckBox _cbKpitch;
        private CheckBox _cbKroll;
        private ComboBox _cbTemplate;
        private Label label1;
        private ComboBox _cbAnalysisType;
        private Label label2;
        private TextBox _txtSproFile;
        private Label _lblProjectFile;
        private Button _btnBrowse;
        private Label _lblSpeedUnits;
        private TextBox _txtSpeedsList;
        private Label _lblSpeedRange;
        private Button _btnCreateFiles;
        private Button _btnAttributeFaces;
        private ToolTip _toolTip;
        private Label _lblMassPropertiesState;
        private TabControl _tbSimericsAnalysis;
        private TabPage tbPageSimericsAnalysis;
        private TabPage tbPageSimericsAdvanced;
        private Label _lblAvgCellLength;
        private TextBox _txtAverageLongitudinalCellLength;
        private Label label14;
        private TextBox _txtBottom;
        private Label label12;
        private TextBox _txtTop;
        private Label label13;
        private TextBox _txtSides;
        private Label label9;
        private TextBox _txtBack;
        private Label label10;
        private TextBox _txtFront;
        private Label label11;
        private Label label8;
        private ComboBox _cbCharacteristicLength;
        private GroupBox groupBox4;
        private TextBox _txtWaveBack;
        private Label label19;
        private TextBox _txtWaveFront;
        private Label label18;
        private TextBox _txtWaveWidthRatio;
        private Label label17;
        private TextBox _txtWaveAngle;
        private Label label16;
        private TextBox _txtWaveRefineLevels;
        private Label label15;
        private GroupBox groupBox3;
        private Label label21;
        private TextBox _txtWaveHeight;
        private TextBox _txtWaveCellSize;
        private Label label20;
        private TabPage _tabPropulsors;
        private Button _btnGeometry;
        private ListView _lvPropulsors;
        private Label _lblPropAngleCL;
        private Label _lblPropAngleBaseline;
        private Label _lblPropLocation;
        private Label _lblPropThickness;
        private Label _lblPropHubDiameter;
        private Label _lblPropDiameter;
        private Button _btnPerformance;
        private ComboBox _cmbPropType;
        private TextBox _txtPropAngleCL;
        private TextBox _txtPropAngleBaseline;
        private TextBox _txtPropLocation;
        private TextBox _txtPropThickness;
        private TextBox _txtPropHubDiameter;
        private TextBox _txtPropDiameter;
        private TextBox _txtPropID;
        private Label label34;
        private Label label32;
        private Label label30;
        private Label label27;
        private Label label26;
        private Label label25;
        private Label label24;
        private Label label23;
        private Label label28;
        private ComboBox _cmbPropRotation;
        private PictureBox pictureBox1;
        private LinkLabel _linkLabelSpeeds;
        private ToolStrip toolStrip1;
        private ToolStripButton _tsbtnAddPropulsor;
        private ToolStripButton _tsbtnCopyPropulsor;
        private ToolStripButton _tsbtnDeletePropulsor;
        private CheckBox _chkCreateFilesOnly;
        private Label label3;
        private TextBox _txtProjectName;
        private FolderBrowserDialog _folderBrowserDialog;
        private TabPage _tabRefinementZones;
        private ListView _lstZones;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private Button _btnOptions;
        private CheckBox _chkSolveAsymmetric;
        private ToolStrip _tsRefinementZones;
        private ToolStripButton _tsbtnAddRefinementZone;
        private ToolStripButton _tsbtnEditRefinementZone;
        private ToolStripButton _tsbtnDeleteRefinementZone;
        private ToolStripButton _tsBtnViewZones;
        private LinkLabel _linkLabelAsymmetry;

        public SimericsAnalysisForm()
        {
            InitializeComponent();
            // Records that the form is newly built and has not yet received its data through
            // Initialize.
            _state = Pritatia.Commands.SimericsAnalysisCommand.SimericsAnalysisState.Initialize;
            // Each defined PropulsorRotation value is added as a boxed enum, so the combo shows
            // the value names and its selected item can be cast back to PropulsorRotation.
            foreach (object rotation in Enum.GetValues(typeof(PropulsorRotation)))
            {
                _cmbPropRotation.Items.Add(rotation);
            }
            // "Propeller" is the only propulsor type offered.
            _cmbPropType.Items.Add("Propeller");
        }

        /// <summary>
        /// Takes the geometry bounds, design simulation, analysis parameters and propulsor list,
        /// and clears both flags; call this after construction and before showing the form.
        /// </summary>
        public void Initialize(Rhino.Geometry.BoundingBox bbox, IStabilitySimulation designSimulation, SimericsParameters simParams, IList<ISimericsPropulsorModel> propulsors)
        {
            _boundingBox = bbox;
            _designSimulation = designSimulation;
            _simParams = simParams;
            _propulsors = propulsors;
            _isDirty = false;
            _isRunning = false;
        }

        /// <summary>
        /// Runs once when the form first loads, using the parameters given to Initialize to fill
        /// the template and analysis-type lists and select their current values.
        /// </summary>
        private void SimericsAnalysisForm_Load(object sender, EventArgs e)
        {
            _toolTip.SetToolTip(_btnOrcaDesignCond, "Get Weight/CG from the design condition");
            _toolTip.SetToolTip(_btnFloatBody, "Float the Body Using the Active Mass Properties.");
            _toolTip.SetToolTip(_btnAttributeFaces, "Set Face Attributes (i.e. Hull, Deck, Transom) for Geometry Output.");
            _toolTip.SetToolTip(_btnCreateFiles, "Generate simulation files for each speed and run SimericsMP with selected simulation.");

            // The list is cleared first so it holds each DomainSizeType name once; no entry is
            // selected here.
            _cbCharacteristicLength.Items.Clear();
            foreach (string name in Enum.GetNames(typeof(SimericsParameters.DomainSizeType)))
            {
                _cbCharacteristicLength.Items.Add(name);
            }

            // Template entries are stored as HullTemplate values made from the same integer as
            // each AnalysisTemplateType. The selection below relies on this, because it converts
            // the saved template the same way so that it equals an item in the list.
            _cbTemplate.Items.Clear();
            foreach (SimericsParameters.AnalysisTemplateType template in Enum.GetValues(typeof(SimericsParameters.AnalysisTemplateType)))
            {
                // Only values that EnumUtilities reports as visible are offered. For example, a
                // template that is not visible is never added to the list.
                if (EnumUtilities.IsVisible(template))
                {
                    _cbTemplate.Items.Add((SimericsParameters.HullTemplate)(int)template);
                }
            }
            // A saved template of None selects nothing, which leaves the combo blank.
            if (_simParams.GetAnalysisTemplateType() == SimericsParameters.AnalysisTemplateType.None)
            {
                _cbTemplate.SelectedIndex = -1;
            }
            else
            {
                // Converts through int to HullTemplate so the value compares equal to the item
                // added above.
                _cbTemplate.SelectedItem = (SimericsParameters.HullTemplate)(int)_simParams.GetAnalysisTemplateType();
            }

            _cbAnalysisType.Items.Clear();
            // Analysis types are listed as name strings rather than enum values. The selection
            // below therefore uses the enum's ToString result, which gives the value's name for a
            // defined value and so equals a listed string.
            foreach (string name in Enum.GetNames(typeof(SimericsParameters.AnalysisType)))
            {
                _cbAnalysisType.Items.Add(name);
            }
            _cbAnalysisType.SelectedItem = _simParams.GetAnalysisType().ToString();
            // Called last, once both lists have been filled and their selections made, so the
            // template-dependent update sees the loaded template and analysis type.
            OnAnalysisTemplateChange();
        }
    }
}

using System.Windows.Forms;
using Pritatia.PlugIn;

namespace Pritatia.Forms
{
    /// <summary>
    /// Construction of the ship hull assistant form and the state its handlers share: the nine
    /// length parameters whose sliders move around a base value (slot order LengthOnDeck,
    /// BeamOnDeck, BowDepth, TransomDepth, Draft, TransomHeight, BulbLength, BulbWidth,
    /// BulbHeight).
    /// </summary>
    partial class ShipWizardForm
    {
        /// <summary>Base value of each slot; the slider at its centre shows this value.</summary>
        private readonly double[] _actualLengths = new double[9];

        /// <summary>Step of each slot: one slider notch changes the value by this much.</summary>
        private readonly double[] _sliderLengths = new double[9];

        private readonly TextBox[] _lengthTextBoxes;

        private readonly TrackBar[] _lengthTrackBars;

        /// <summary>Set while the text boxes are being validated, so slider events do not echo back.</summary>
        private bool _validating;

        public ShipWizardForm(PritatiaPlugInData plugIn)
            : base(plugIn)
        {
            InitializeComponent();
            _lengthTextBoxes = new TextBox[] { _txtLOD, _txtBOD, _txtDepthBow, _txtDepthTrns, _txtDraft, _txtHeightTransom, _txtBulbLength, _txtBulbWidth, _txtBulbHeight };
            _lengthTrackBars = new TrackBar[] { _trackLOD, _trackBOD, _trackDepthBow, _trackDepthTrns, _trackDraft, _trackHeightTransom, _trackBulbLength, _trackBulbWidth, _trackBulbHeight };
        }
    }
}

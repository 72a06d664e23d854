/*
 * Base form for hull-assistant dialogs: derived forms supply the Parameters and Description values
 * and input validation, and this class handles preview, saving and creation. When the form is
 * shown, it copies the wrapped assistant's values into the form; when hidden, it writes them back.
 * Preview asks the assistant for starboard hull geometry from the current Parameters and feeds
 * three consumers in order: a hull display conduit, a section display conduit (mesh slices or brep
 * cuts) and a hydrostatics calculation shown in a dock bar. Closing is always cancelled and turned
 * into a hide, so the same instance can be reopened. The split button validates input and then
 * closes with OK; its drop-down only picks which geometry option is reported.
 */
using Norsavan.ProductModel;
using Pritatia.Geometry;
using Pritatia.HullAssistant;
using Pritatia.PlugIn;
using Pritatia.Stability;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;
using RMA.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using Wintellect.PowerCollections;
using Pritatia.HullAssistant.Wizard.Commands;
using SectionByOption = Pritatia.HullAssistant.Wizard.Commands.LayersBy;
using Section = Pritatia.Geometry.Section;
using IHydrostatics = Pritatia.Stability.IHydrostatics;

namespace Pritatia.Forms
{
    /// <summary>
    /// TWizard needs a parameterless constructor because a fresh assistant of that type is built as
    /// the field initializer below, before any derived constructor runs.
    /// </summary>
    public abstract class WizardFormImpl<TWizard> : Form, IHullAssistantForm
        where TWizard : IHullAssistant, new()
    {
        protected PritatiaPlugInData _plugIn;
        /// <summary>
        /// The plug-in's real-time hydrostatic property set captured when the form is shown and
        /// restored when it hides, so the wizard's own choice does not leak into the normal
        /// display.
        /// </summary>
        protected PropertyDescriptor[] _savedHydroProps;
        /// <summary>
        /// Properties shown in the dock bar while the wizard is visible; filled with four defaults
        /// on first use, then replaced on each hide by whatever the plug-in holds, so a user's
        /// choice survives a reopen.
        /// </summary>
        protected PropertyDescriptor[] _localHydroProps;
        protected bool _deleteEmptyLayers;
        protected SectionByOption _layersBy;
        protected bool _createSections;
        /// <summary>
        /// When true, GetSectionList returns _sectionList as-is instead of computing stations from
        /// the hull's bounds.
        /// </summary>
        protected bool _customSections;
        protected IHullAssistant _wizard = new TWizard();
        protected HullPreviewConduit _preview = new HullPreviewConduit();
        protected SectionPreviewConduit _sectionPreview = new SectionPreviewConduit(MSupportChannels.SC_DRAWOVERLAY);
        protected SectionList _sectionList = new SectionList();
        /// <summary>
        /// Guard read by SynchTrackbar; EnableSynchTrackBar flips it so a caller can stop feedback
        /// while it moves a track bar itself.
        /// </summary>
        private bool _bSynchTrackbar = true;
        /// <summary>
        /// Bounds of the last previewed geometry, padded by 1%, used to zoom viewports.
        /// </summary>
        protected OnBoundingBox _bbox = new OnBoundingBox();
        /// <summary>
        /// Set true each time the form becomes visible and cleared after the first hull preview
        /// zoom, so viewports zoom to extents only once per showing.
        /// </summary>
        protected bool _firstTimeVisible = true;
        /// <summary>
        /// Default matches the split button's initial text set in InitializeComponent.
        /// </summary>
        public GeometryCreationOption _geometryCreationOption = GeometryCreationOption.CreateStbdAll;

        public abstract IDictionary<string, object> Parameters { get; set; }

        public abstract string Description { get; set; }

        public GeometryCreationOption GeometryCreationOption
        {
            get
            {
                return _geometryCreationOption;
            }
            protected set
            {
                _geometryCreationOption = value;
                // Keeps the split button's caption in step with the chosen option; a value with no
                // case here leaves the caption unchanged.
                switch (_geometryCreationOption)
                {
                    case GeometryCreationOption.CreateStbdHull:
                        {
                            _splitBtnCreateHull.Text = "Create Stbd Hull Only";
                            break;
                        }
                    case GeometryCreationOption.CreatePortHull:
                        {
                            _splitBtnCreateHull.Text = "Create Port Hull Only";
                            break;
                        }
                    case GeometryCreationOption.CreateStbdAll:
                        {
                            _splitBtnCreateHull.Text = "Create Stbd Hull, Deck, Transom";
                            break;
                        }
                    case GeometryCreationOption.CreatePortAll:
                        {
                            _splitBtnCreateHull.Text = "Create Port Hull, Deck, Transom";
                            break;
                        }
                    case GeometryCreationOption.CreateSolid:
                        {
                            _splitBtnCreateHull.Text = "Create Full Model";
                            break;
                        }
                }
            }
        }


        public virtual IHullAssistant Wizard
        {
            get { return _wizard; }
            // Replacing the assistant also pushes its values into the form so the controls show
            // the new assistant straight away.
            set
            {
                _wizard = value;
                this.Parameters = _wizard.Parameters;
                this.Description = _wizard.Description;
            }
        }

        public virtual SectionList GetSectionList(IList<IOnGeometry> geometry)
        {
            // Custom sections are returned as the stored list, ignoring the geometry argument.
            if (_customSections)
            {
                return _sectionList;
            }

            SectionList sections = new SectionList();
            // Stations are recomputed from the geometry's bounds on every call, so the result
            // follows the current hull shape.
            var enumerator = CalcSectionsByCoordinate(geometry).GetEnumerator();
            // The document tolerance is in model units and is converted to base units to match the
            // section coordinates produced by CalcSectionsByCoordinate.
            var tolerance = OrcaManager.Instance.LengthConverter.ToBaseUnits(BaseDimension.Length, RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance());
            while (enumerator.MoveNext())
            {
                Section section = enumerator.Current;
                sections.Add(section, tolerance, RhUtil.RhinoApp().ActiveDoc().AngleToleranceDegrees());
            }

            return sections;
        }

        public virtual bool DeleteEmptyLayers
        {
            get { return _deleteEmptyLayers; }
        }
        public virtual SectionByOption LayersBy
        {
            get { return _layersBy; }
        }

        public bool CreateSections
        {
            get { return _createSections; }
        }

        public WizardFormImpl(PritatiaPlugInData myPlugIn)
        {
            // Subscribed before InitializeComponent so the handler sees the Cancel button when the
            // designer code adds it to Controls.
            this.ControlAdded += new ControlEventHandler(WizardFormImpl_ControlAdded);

            InitializeComponent();

            _plugIn = myPlugIn;
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            _sectionPreview.Color = new OnColor(OrcaManager.Instance.DimensionColor);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if(_plugIn.RtHydroBar != null && MRhinoDockBarManager.IsDockBarVisible(HydrostaticsDockBar.HydroBarGuid))
            {
                MRhinoDockBarManager.ShowDockBar(HydrostaticsDockBar.HydroBarGuid, false, false);
            }

            _preview.Geometry.Clear();
            _sectionPreview.Segments = null;
            _sectionPreview.Curves = null;
            // The close is always cancelled; the form is only hidden, so its state and conduits
            // can be reused when it is shown again.
            e.Cancel = true;
            // A cancelled close clears DialogResult under Mono, so it is put back as the form hides.
            DialogResult result = this.DialogResult;
            // BeginInvoke defers the hide until after this closing event has finished unwinding.
            this.BeginInvoke((MethodInvoker)delegate { this.DialogResult = result; this.Hide(); });
            RhUtil.RhinoApp().ActiveDoc().Regen();
        }
        private void WizardFormImpl_ControlAdded(object sender, ControlEventArgs e)
        {
            // Only controls whose exact type is Button are hooked; both OK and Cancel buttons get
            // the same handler, which just calls Close and so goes through OnFormClosing.
            if (e.Control.GetType() == typeof(Button))
            {
                Button button = e.Control as Button;
                if (button.DialogResult == DialogResult.OK)
                {
                    button.Click += new EventHandler(OKButton_Click);
                }
                else if (button.DialogResult == DialogResult.Cancel)
                {
                    button.Click += new EventHandler(OKButton_Click);
                }
            }
        }
        private void OKButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns the previous state so a caller can restore it afterwards.
        /// </summary>
        protected bool EnableSynchTrackBar(bool bEnable)
        {
            bool bRet = _bSynchTrackbar;
            _bSynchTrackbar = bEnable;
            return bRet;
        }
        /// <summary>
        /// Converts value to track bar units by scale and truncation, for example 2.57 with scale
        /// 10 gives 25. If that falls outside the bar, the range is widened to at least
        /// maxMinimum..minMaximum and to include the value: with maxMinimum 0, minMaximum 20 and
        /// value 25 the range becomes 0..25.
        /// </summary>
        protected void SynchTrackbar(double value, TrackBar trackBar, double scale, int maxMinimum, int minMaximum)
        {
            if (_bSynchTrackbar)
            {
                int intValue = (int)(value * scale);
                if (intValue != trackBar.Value)
                {
                    if (intValue < trackBar.Minimum || intValue > trackBar.Maximum)
                    {
                        trackBar.SetRange(Math.Min(maxMinimum, intValue), Math.Max(minMaximum, intValue));
                    }
                    trackBar.Value = intValue;
                }
            }
        }
        /// <summary>
        /// Accepts dMinValue &lt;= value &lt;= dMaxValue. Parse failures (bad format or overflow)
        /// and range failures all land in the catch, which puts the message on the error provider,
        /// sets value to 0 and returns false. The error is cleared first so a valid entry removes
        /// an earlier message.
        /// </summary>
        protected bool ValidateDouble_AtLeast(ErrorProvider errorProvider, TextBox txtBox, double dMinValue, double dMaxValue, out double value)
        {
            try
            {
                errorProvider.SetError(txtBox, string.Empty);
                value = double.Parse(txtBox.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture);

                if (value < dMinValue)
                {
                    throw new Exception(string.Format("Value must be at least {0}", dMinValue));
                }
                if (value > dMaxValue)
                {
                    throw new Exception(string.Format("Value must be at most {0}", dMaxValue));
                }
                return true;
            }
            catch (Exception ex)
            {
                errorProvider.SetError(txtBox, ex.Message);
                value = 0;
                return false;
            }
        }
        /// <summary>
        /// Same flow as ValidateDouble_AtLeast but with both bounds exclusive: with bounds 0 and
        /// 10, both "0" and "10" are rejected and "0.001" passes.
        /// </summary>
        protected bool ValidateDouble_GreaterThan(ErrorProvider errorProvider, TextBox txtBox, double dMinValue, double dMaxValue, out double value)
        {
            try
            {
                errorProvider.SetError(txtBox, string.Empty);
                value = double.Parse(txtBox.Text, NumberStyles.Float, FenleLio.Framework.Globalization.CurrentCulture);

                if (value <= dMinValue)
                {
                    throw new Exception(string.Format("Value must be greater than {0}", dMinValue));
                }
                if (value >= dMaxValue)
                {
                    throw new Exception(string.Format("Value must be less than {0}", dMaxValue));
                }
                return true;
            }
            catch (Exception ex)
            {
                errorProvider.SetError(txtBox, ex.Message);
                value = 0;
                return false;
            }
        }
        /// <summary>
        /// Integer version of the inclusive check; text such as "2.5" fails to parse and reports
        /// the parse exception's message.
        /// </summary>
        protected bool ValidateInt(ErrorProvider errorProvider, TextBox txtBox, int nMinValue, int nMaxValue, out int value)
        {
            try
            {
                errorProvider.SetError(txtBox, string.Empty);
                value = int.Parse(txtBox.Text, NumberStyles.Integer, FenleLio.Framework.Globalization.CurrentCulture);

                if (value < nMinValue)
                {
                    throw new Exception(string.Format("Value must be at least {0}", nMinValue));
                }
                if (value > nMaxValue)
                {
                    throw new Exception(string.Format("Value must be at most {0}", nMaxValue));
                }
                return true;
            }
            catch (Exception ex)
            {
                errorProvider.SetError(txtBox, ex.Message);
                value = 0;
                return false;
            }
        }

        protected abstract bool ValidateInput(Object txtBox);

        /// <summary>
        /// Retry is the result the caller sees, set before Close so the hide in OnFormClosing keeps
        /// it.
        /// </summary>
        protected void BackToLibrary(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Retry;
            this.Close();
        }
        /// <summary>
        /// Copies the form's values into the assistant, then looks in the whole library for an
        /// entry with the same Description. The first stored parameter that differs from the
        /// current values triggers one prompt: Yes saves, No goes on without saving, and Cancel
        /// leaves the form open. Only the first matching description is checked.
        /// </summary>
        protected void CloseAndCreate(object sender, EventArgs e)
        {
            IList<IHullAssistant> wizards = OrcaManager.Instance.GetHullAssistantsByType(null).Assistants;
            _wizard.Parameters = Parameters;
            _wizard.Description = Description;
            if (wizards != null)
            {
                foreach (IHullAssistant wizard in wizards)
                {
                    if (wizard.Description.Equals(_wizard.Description))
                    {
                        foreach (var data in wizard.Parameters)
                        {
                            if (!IsParameterUnchanged(data))
                            {
                                DialogResult dr = MessageBox.Show("One or more assistant input values have changed.\nDo you want to update the assistant that is saved in the library?", "Save MisaDex Assistant?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                                if (dr == DialogResult.Yes)
                                {
                                    SaveWizard(sender, e);
                                }
                                else if (dr == DialogResult.Cancel)
                                {
                                    return;
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            // Assigned again because SaveWizard may have replaced _wizard with a saved clone; this
            // makes sure the assistant that is kept holds the current form values.
            _wizard.Parameters = Parameters;
            _wizard.Description = Description;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        /// <summary>
        /// A key the current assistant lacks counts as changed. Doubles count as equal when they
        /// differ by less than Utility.EffZero, so 1.0 and 1.0 + 1e-15 match; every other type uses
        /// Equals.
        /// </summary>
        private bool IsParameterUnchanged(KeyValuePair<string, object> keyValuePair)
        {
            if (!_wizard.Parameters.ContainsKey(keyValuePair.Key))
            {
                return false;
            }
            else if (_wizard.Parameters[keyValuePair.Key] is double)
            {
                return Math.Abs((double)_wizard.Parameters[keyValuePair.Key] - (double)keyValuePair.Value) < Utility.EffZero;
            }
            else
            {
                return _wizard.Parameters[keyValuePair.Key].Equals(keyValuePair.Value);
            }
        }
        /// <summary>
        /// Always stores a clone as a new library entry and then works on that clone, so later
        /// saves update the new entry rather than the one that was loaded. Any failure, including
        /// in the clone step, is reported in a message box instead of being thrown.
        /// </summary>
        protected void SaveWizardAs(object sender, EventArgs e)
        {
            try
            {
                IHullAssistant clone = ((ICloneable)_wizard).Clone() as IHullAssistant;
                clone.Parameters = Parameters;
                clone.Description = Description;

                OrcaManager.Instance.SaveHullAssistant(clone, null);
                _wizard = clone;

                MessageBox.Show("Hull Assistant settings have been saved.",
                    "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to save Hull Assistant settings.\n" + ex.Message,
                    "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        protected void SaveWizard(object sender, EventArgs e)
        {
            try
            {
                _wizard.Parameters = Parameters;
                _wizard.Description = Description;
                // Yes overwrites the stored entry, No stores a clone as a new entry and switches
                // to it, and Cancel saves nothing.
                if (OrcaManager.Instance.HasHullAssistant(_wizard))
                {
                    DialogResult dr = MessageBox.Show("The current hull assistant has been previously saved.\n" +
                        "Do you wish to overwrite the saved settings?\n" +
                        "Selecting No will attempt to save these settings as a new assistant.",
                        "MisaDex Question", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (dr == DialogResult.Yes)
                    {
                        OrcaManager.Instance.SaveHullAssistant(_wizard, null);
                        MessageBox.Show("Hull Assistant settings have been saved.",
                            "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else if (dr == DialogResult.No)
                    {
                        IHullAssistant clone = ((ICloneable)_wizard).Clone() as IHullAssistant;
                        clone.Parameters = Parameters;
                        clone.Description = Description;

                        OrcaManager.Instance.SaveHullAssistant(clone, null);
                        _wizard = clone;
                        MessageBox.Show("Hull Assistant settings have been saved.",
                            "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    IHullAssistant clone = ((ICloneable)_wizard).Clone() as IHullAssistant;
                    clone.Parameters = Parameters;
                    clone.Description = Description;

                    OrcaManager.Instance.SaveHullAssistant(clone, null);
                    _wizard = clone;
                    MessageBox.Show("Hull Assistant settings have been saved.",
                        "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to save Hull Assistant settings.\n" + ex.Message,
                    "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Offers only library entries of the same runtime assistant type. On OK with a selection,
        /// the values are loaded into the form controls, but _wizard itself is not replaced; the
        /// caller gets the selected assistant. Cancel, no selection or an empty library return
        /// null.
        /// </summary>
        protected IHullAssistant RetrieveWizard()
        {
            IList<IHullAssistant> wizards = OrcaManager.Instance.GetHullAssistantsByType(this._wizard.GetType()).Assistants;
            if (wizards == null || wizards.Count == 0)
            {
                MessageBox.Show("No MisaDex Hull Assistant settings for this assistant were retrieved.\n" +
                                "This might be because none have been saved yet.",
                                "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            HullAssistantLibraryForm hal = new HullAssistantLibraryForm(wizards);
            if (hal.ShowDialog() == DialogResult.OK)
            {
                if (hal.SelectedWizard != null)
                {
                    Parameters = hal.SelectedWizard.Parameters;
                    Description = hal.SelectedWizard.Description;
                    return hal.SelectedWizard;
                }
            }

            return null;
        }

        /// <summary>
        /// The section editor is seeded with the starboard hull's bounds and the current section
        /// list, using document tolerances in model units. Only OK adopts its list, empty-layer
        /// flag and layer grouping; otherwise its preview is cleared.
        /// </summary>
        protected void DefineCustomSections()
        {
            IList<IOnGeometry> geometry = new List<IOnGeometry>();
            _wizard.CalcGeometry(geometry, GeometryCreationOption.CreateStbdHull);
            OnBoundingBox bb = GetPreviewBoundingBox(geometry);
            IOnUnitSystem modelUnit = RhUtil.RhinoApp().ActiveDoc().ModelUnits();
            double angleTolerance = RhUtil.RhinoApp().ActiveDoc().AngleToleranceDegrees();
            double tolerance = RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance();
            SectionForm sectionForm = new SectionForm(_plugIn, tolerance, angleTolerance, this._sectionList, bb, modelUnit);

            if (sectionForm.ShowDialog() == DialogResult.OK)
            {
                this._sectionList = sectionForm.SectionList;
                this._deleteEmptyLayers = sectionForm.DeleteEmptyLayer();
                this._layersBy = sectionForm.LayerBy();
            }
            else
            {
                sectionForm.ClearPreview();
            }
        }

        protected void Preview(bool previewHull, bool previewSections, bool previewHydros, bool bOnWizardVisibleChanged)
        {
            // Shorthand without the net display; the view is updated.
            Preview(previewHull, previewSections, previewHydros, false, bOnWizardVisibleChanged, true);
        }

        protected void Preview(bool previewHull, bool previewSections, bool previewHydros, bool previewNet, bool bOnWizardVisibleChanged)
        {
            Preview(previewHull, previewSections, previewHydros, previewNet, bOnWizardVisibleChanged, true);
        }

        /// <summary>
        /// Runs three stages in order. Hull: builds geometry and refreshes the hull conduit and
        /// padded bounds. Sections: slices meshes or cuts breps, depending on UseMeshSections.
        /// Hydrostatics: reuses what the section stage built. Geometry is computed again in a later
        /// stage only if it is still empty. Any exception is written to the console, so a failed
        /// preview leaves the conduits as they were at that point.
        /// </summary>
        protected void Preview(bool previewHull, bool previewSections, bool previewHydros, bool previewNet, bool bOnWizardVisibleChanged, bool updateView)
        {
            try
            {
                // Remembered so the CreateSections property reports whether sections were last
                // requested.
                _createSections = previewSections;
                List<IOnGeometry> geometry = new List<IOnGeometry>();
                bool bRegenerated = false;

                if (previewHull | previewSections | previewNet)
                {
                    _wizard.Parameters = Parameters;
                    _wizard.CalcGeometry(geometry, GeometryCreationOption.CreateStbdHull);

                    if (geometry.Count > 0)
                    {
                        if (!_preview.IsEnabled())
                        {
                            _preview.Enable();
                        }

                        _preview.Geometry.Clear();
                        _preview.Geometry.AddRange(geometry.ToArray());
                        _preview.Density = 1;
                        _preview.ShowNet = previewNet;
                        // With the hull itself unchecked but sections or net on, the hull is drawn
                        // as wireframe for reference.
                        _preview.Wireframe = !previewHull;

                        _bbox = GetPreviewBoundingBox(geometry);
                        // Pads the box by 1% of its diagonal on every side; a diagonal of 200 adds
                        // 2 units to each face so zooming leaves a small border.
                        double margin = _bbox.Diagonal().Length() * 0.01;
                        _bbox.m_min.Set(_bbox.m_min.x - margin, _bbox.m_min.y - margin, _bbox.m_min.z - margin);
                        _bbox.m_max.Set(_bbox.m_max.x + margin, _bbox.m_max.y + margin, _bbox.m_max.z + margin);

                        if (updateView)
                        {
                            // Zooms only while _firstTimeVisible is true, and clearing it here
                            // stops later previews from moving the camera the user has set.
                            UpdateLinkedViewports();
                            _firstTimeVisible = false;
                        }

                        RhUtil.RhinoApp().ActiveDoc().Regen();
                        bRegenerated = true;
                    }
                }
                else
                {
                    _preview.Geometry.Clear();
                    if (_preview.IsEnabled())
                    {
                        RhUtil.RhinoApp().ActiveDoc().Regen();
                        _preview.Disable();
                    }
                }

                // These start empty and are filled only by the mesh-section path, so the
                // hydrostatics stage can tell what it must still build.
                IList<IList<OnPolylineCurve>> sectionCurvesWithCoordinates = new List<IList<OnPolylineCurve>>();
                IList<IOnMesh> meshes = new List<IOnMesh>();
                IList<IPlane> sectionPlanes = new List<IPlane>();

                if (previewSections)
                {
                    if (geometry.Count == 0)
                    {
                        _wizard.Parameters = Parameters;
                        _wizard.CalcGeometry(geometry, GeometryCreationOption.CreateStbdHull);
                    }

                    if (geometry.Count != 0)
                    {
                        if (OrcaManager.Instance.UseMeshSections)
                        {
                            // Mesh path: planes come from the section list, so plane i is section
                            // i, and each mesh's slice is drawn as separate straight segments.
                            sectionPlanes = GetSectionPlanes(geometry);
                            _sectionPreview.Segments = null;
                            meshes = GetHullMeshes(geometry);
                            sectionCurvesWithCoordinates = GetSectionsCurves(meshes, sectionPlanes);

                            IList<IDictionary<IPoint3d, IPoint3d>> segments = new List<IDictionary<IPoint3d, IPoint3d>>();
                            foreach (IList<OnPolylineCurve> sectionCurveList in sectionCurvesWithCoordinates)
                            {
                                foreach (OnPolylineCurve sectionCurve in sectionCurveList)
                                {
                                    Dictionary<IPoint3d, IPoint3d> lineSegments = new Dictionary<IPoint3d, IPoint3d>();
                                    // Each polyline becomes a map from each vertex to the next; a
                                    // 4-point polyline gives 3 entries.
                                    for (int i = 1; i < sectionCurve.PointCount(); i++)
                                    {
                                        IPoint3d sp = new Point3d(sectionCurve.m_pline[i - 1].x, sectionCurve.m_pline[i - 1].y, sectionCurve.m_pline[i - 1].z);
                                        IPoint3d ep = new Point3d(sectionCurve.m_pline[i].x, sectionCurve.m_pline[i].y, sectionCurve.m_pline[i].z);
                                        lineSegments.Add(sp, ep);
                                    }
                                    segments.Add(lineSegments);
                                }
                            }

                            _sectionPreview.Segments = segments;
                            _sectionPreview.Curves = null;
                        }
                        else
                        {
                            // Brep path: only geometry with a brep form is cut, and each cut curve
                            // or polyline takes its section's color.
                            List<IOnGeometry> brepGeometry = new List<IOnGeometry>();
                            foreach (IOnGeometry model in geometry)
                            {
                                if (model.HasBrepForm())
                                {
                                    brepGeometry.Add(model.BrepForm());
                                }
                            }

                            List<Tuple<OnCurve, OnColor>> coloredCurves = new List<Tuple<OnCurve, OnColor>>();
                            foreach (Section section in GetSectionList(geometry).Sections())
                            {
                                List<OnCurve> curves = new List<OnCurve>();
                                List<OnPolyline> polylines = new List<OnPolyline>();
                                On3dPoint normal = PointConverter.ToOnPoint(section.Normal);
                                On3dPoint origin = PointConverter.ToOnPoint(section.Origin);
                                OnColor color = section.Color;
                                GeometryAnalysis.SectionGeometry(brepGeometry, normal, origin, curves, polylines);

                                foreach (OnCurve curve in curves)
                                {
                                    coloredCurves.Add(Tuple.Create(curve, color));
                                }
                                foreach (OnPolyline polyline in polylines)
                                {
                                    coloredCurves.Add(Tuple.Create<OnCurve, OnColor>(new OnPolylineCurve(polyline), color));
                                }
                            }

                            _sectionPreview.Segments = null;
                            _sectionPreview.Curves = coloredCurves;
                        }

                        if (!_sectionPreview.IsEnabled())
                        {
                            _sectionPreview.Enable();
                        }

                        // Reached only when the hull stage did not already fit bounds and
                        // regenerate, for example when its first geometry build came back empty.
                        if (!bRegenerated)
                        {
                            // An invalid box is first grown from the geometry; a valid one is
                            // padded again as it stands.
                            if (!_bbox.IsValid())
                            {
                                _bbox.Union(GetPreviewBoundingBox(geometry));
                            }

                            double margin = _bbox.Diagonal().Length() * 0.01;
                            _bbox.m_min.Set(_bbox.m_min.x - margin, _bbox.m_min.y - margin, _bbox.m_min.z - margin);
                            _bbox.m_max.Set(_bbox.m_max.x + margin, _bbox.m_max.y + margin, _bbox.m_max.z + margin);

                            if (updateView)
                            {
                                UpdateLinkedViewports();
                            }
                        }

                        RhUtil.RhinoApp().ActiveDoc().Regen();
                    }
                }
                else
                {
                    // Only Segments is cleared before the conduit is disabled.
                    _sectionPreview.Segments = null;
                    if (_sectionPreview.IsEnabled())
                    {
                        _sectionPreview.Disable();
                    }
                    RhUtil.RhinoApp().ActiveDoc().Regen();
                }

                // Without hydrostatics the dock bar is hidden and the remaining work is skipped.
                if (!previewHydros)
                {
                    HideHydrostaticsResult();
                    return;
                }

                if (geometry.Count == 0)
                {
                    _wizard.Parameters = Parameters;
                    _wizard.CalcGeometry(geometry, GeometryCreationOption.CreateStbdHull);
                }

                if (geometry.Count == 0)
                {
                    return;
                }

                // Each of the three is built only if the section stage left it empty, for example
                // when sections were off or brep cuts were used.
                if (sectionPlanes.Count == 0)
                {
                    sectionPlanes = GetSectionPlanes(geometry);
                }
                if (meshes.Count == 0)
                {
                    meshes = GetHullMeshes(geometry);
                }
                if (sectionCurvesWithCoordinates.Count == 0)
                {
                    sectionCurvesWithCoordinates = GetSectionsCurves(meshes, sectionPlanes);
                }

                // Maps the model's axis vectors onto world x, y and z, so the calculator works in
                // world axes whatever the model's axis convention is.
                OnXform xform = new OnXform();
                On3dVector xAxis = OrcaManager.Instance.ModelVector(1d, 0d, 0d);
                On3dVector yAxis = OrcaManager.Instance.ModelVector(0d, 1d, 0d);
                On3dVector zAxis = OrcaManager.Instance.ModelVector(0d, 0d, 1d);
                xform.Rotation(xAxis, yAxis, zAxis, OnUtil.On_xaxis, OnUtil.On_yaxis, OnUtil.On_zaxis);
                On3dVector crossProduct = OnUtil.ON_CrossProduct(xAxis, yAxis);
                // When model z is not x cross y, the model frame is mirrored, and the mapping
                // reverses the face winding; flipping the faces gives the meshes consistent
                // orientation again.
                bool flipFaces = zAxis.CompareTo(crossProduct) != 0;

                foreach (IOnMesh hullMesh in meshes)
                {
                    OnMesh mesh = (OnMesh)hullMesh;
                    mesh.Transform(xform);
                    if (flipFaces)
                    {
                        mesh.FlipFaceOrientation();
                    }
                }

                // Curves are reversed when the longitudinal axis's own coordinate is positive, so
                // the direction the curves run in depends on the model's axis convention.
                bool reverseCurves = System.Math.Sign(OrcaManager.Instance.LongitudinalCoordinate(OrcaManager.Instance.LongitudinalAxis)) > 0;
                IList<IList<IOnCurve>> sectionCurves = new List<IList<IOnCurve>>();

                foreach (IList<OnPolylineCurve> sectionCurveList in sectionCurvesWithCoordinates)
                {
                    IList<IOnCurve> newSectionCurveList = new List<IOnCurve>();

                    foreach (OnPolylineCurve sectionCurve in sectionCurveList)
                    {
                        // Works on a duplicate so the transform and reversal leave the original
                        // slice curves unchanged.
                        OnPolylineCurve curve = (OnPolylineCurve)sectionCurve.Duplicate();
                        curve.Transform(xform);

                        OnPlane plane = new OnPlane();
                        // Keeps only planar slices whose plane normal, after the transform, is
                        // parallel or antiparallel to world x, so only cross sections reach the
                        // calculator. Slices that are empty or have another normal are dropped.
                        if (curve.IsPlanar(plane, RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance())
                            && plane.Normal().IsParallelTo(OnUtil.On_xaxis) != 0)
                        {
                            if (reverseCurves)
                            {
                                curve.Reverse();
                            }

                            newSectionCurveList.Add(curve);
                        }
                    }

                    // Planes where every slice was rejected are left out, so the outer list can be
                    // shorter than the plane list.
                    if (newSectionCurveList.Count > 0)
                    {
                        sectionCurves.Add(newSectionCurveList);
                    }
                }

                IList<AnalysisMesh> centers = null;
                IWaveEnvironment waveEnvironment = new CalmWaterEnvironment();

                // If analysis meshes cannot be built, the method returns quietly and the dock bar
                // keeps its last result.
                if (!GeometryAnalysis.CreateAnalysisMeshes(meshes, ref centers, true, true))
                {
                    return;
                }

                // Calm water, no appendages and a default placement: the preview gives bare-hull
                // hydrostatics only.
                HydrostaticsCalculator calculator = new HydrostaticsCalculator(centers, sectionCurves, true, new List<AppendageDefinition>(), waveEnvironment, new Axis2Placement());
                if (calculator.Compute())
                {
                    ShowHydrostaticsResult(calculator.GetResult(), bOnWizardVisibleChanged);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to the console, so preview failures never reach the
                // user.
                Console.WriteLine(ex.Message);
            }         
        }

        protected void UpdateLinkedViewports()
        {
            // An unset bounding box means there was nothing to zoom to.
            if (!_bbox.IsValid())
            {
                return;
            }

            // A box whose volume is below the length tolerance, such as a flat or single-point
            // result, is not zoomed to.
            if (_bbox.Volume() < RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance())
            {
                return;
            }

            bool bLinkedViewports = false;
            // When linked viewports are on, the same options script runs before and after the
            // zoom, bracketing the per-view dolly below.
            if (RhUtil.RhinoApp().AppSettings().ViewSettings().m_linked_viewports)
            {
                RhUtil.RhinoApp().RunScript("-_Options _v _i _enter _enter", 0);
                bLinkedViewports = true;
            }

            // Every view is dollied to the same bounds, but only on the first preview after the
            // form is shown.
            if (_firstTimeVisible == true)
            {
                MRhinoView[] pxViewportCollection = null;
                int views = RhUtil.RhinoApp().ActiveDoc().GetViewList(ref pxViewportCollection);
                for (int i = 0; i < views; i++)
                {
                    pxViewportCollection[i].ActiveViewport().DollyExtents(_bbox, IOn.coordinate_system.world_cs);
                }
            }

            if (bLinkedViewports)
            {
                RhUtil.RhinoApp().RunScript("-_Options _v _i _enter _enter", 0);
            }
        }
        protected void HideHydrostaticsResult()
        {
            if (_plugIn.RtHydroBar != null && MRhinoDockBarManager.IsDockBarVisible(HydrostaticsDockBar.HydroBarGuid))
            {
                MRhinoDockBarManager.ShowDockBar(HydrostaticsDockBar.HydroBarGuid, false, false);
            }
        }
        /// <summary>
        /// Creates the floating dock bar on first use and keeps it on the plug-in. On the first
        /// result after a show, or when the bar is hidden, it installs the wizard's property set,
        /// shows the result and opens the bar. Otherwise it only updates the values, so the user's
        /// layout is left alone.
        /// </summary>
        protected void ShowHydrostaticsResult(IHydrostatics result, bool bOnWizardVisibleChanged)
        {
            bool bShown = MRhinoDockBarManager.IsDockBarVisible(HydrostaticsDockBar.HydroBarGuid);

            if (_plugIn.RtHydroBar == null)
            {
                _plugIn.RtHydroBar = new HydrostaticsDockBar(HydrostaticsDockBar.HydroBarGuid, "Real-time Hydrostatics");
                MRhinoDockBarManager.CreateRhinoDockBar(_plugIn.OrcaPlugIn, _plugIn.RtHydroBar, true,
                    MRhinoUiDockBar.DockLocation.Floating, MRhinoUiDockBar.DockStyle.FloatingASingleTabWindow, new System.Drawing.Point(0, 0));
            }

            if (bOnWizardVisibleChanged || !bShown)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(IHydrostatics));
                if (_localHydroProps == null)
                {
                    // Default property set for the wizard: four hull-form values looked up by name
                    // on IHydrostatics; a name not found gives a null entry.
                    _localHydroProps = new PropertyDescriptor[4] {
                                                        properties.Find("Cb", true),
                                                        properties.Find("LCB_Lwl", true),
                                                        properties.Find("Cwp", true),
                                                        properties.Find("LCF_Lwl", true),
                                                        };
                }

                _plugIn.SetRealtimeHydroProperties(_localHydroProps);
                _plugIn.RtHydroBar.ShowResult(result);

                if (!bShown)
                {
                    MRhinoDockBarManager.ShowDockBar(HydrostaticsDockBar.HydroBarGuid, true, false);
                }
            }
            else
            {
                _plugIn.RtHydroBar.SetResult(result);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The color is read again on every show or hide, so a changed dimension color setting
            // is used on the next preview.
            _sectionPreview.Color = new OnColor(OrcaManager.Instance.DimensionColor);

            if (this.Visible)
            {
                _firstTimeVisible = true;

                // Captured before anything changes the plug-in's set, so the hide branch can
                // restore it exactly.
                _savedHydroProps = _plugIn.GetRealtimeHydroProperties();
                UpdateUnitLabels();
                // Preset so that a hide without explicit action, such as the close box, reports
                // Cancel.
                this.DialogResult = DialogResult.Cancel;
                this.Parameters = _wizard.Parameters;
                this.Description = _wizard.Description;
            }
            else
            {
                // Whatever set the dock bar ended with while the wizard was open becomes the
                // wizard's set for the next showing.
                _localHydroProps = _plugIn.GetRealtimeHydroProperties();
                
                _plugIn.SetRealtimeHydroProperties(_savedHydroProps);
                _plugIn.RealTimeSectionHandler.ShowDefaultHydrostaticsSimulationResult(null);
                // Writes the edited values back so reopening the form, or reading Wizard after it
                // closes, sees them.
                _wizard.Description = this.Description;
                _wizard.Parameters = this.Parameters;
            }
        }

        /// <summary>
        /// Hook called on each show so derived forms can relabel unit captions; the base does
        /// nothing.
        /// </summary>
        protected virtual void UpdateUnitLabels()
        {
        }

        /// <summary>
        /// Non-brep geometry adds its plain bounding box; brep geometry is meshed with default
        /// parameters and contributes a tight box around the mesh vertices, with the final true
        /// argument growing the running box instead of replacing it. An empty list gives a default,
        /// unset box.
        /// </summary>
        private OnBoundingBox GetPreviewBoundingBox(IList<IOnGeometry> geometry)
        {
            OnBoundingBox bbox = new OnBoundingBox();
            foreach (IOnGeometry model in geometry)
            {
                if (!model.HasBrepForm())
                {
                    bbox.Union(model.BoundingBox());
                    continue;
                }

                OnBrep brep = model.BrepForm();
                OnMesh[] meshes = new OnMesh[0];
                brep.CreateMesh(new OnMeshParameters(), ref meshes);

                foreach (OnMesh mesh in meshes)
                {
                    mesh.GetTightBoundingBox(ref bbox, true);
                }
            }
            return bbox;
        }

        /// <summary>
        /// Unlike the bounds helper, this uses the plug-in's configured mesh parameters, since
        /// these meshes feed slicing and hydrostatics. Geometry without a brep form, or whose brep
        /// comes back null, is skipped.
        /// </summary>
        private IList<IOnMesh> GetHullMeshes(IList<IOnGeometry> geometry)
        {
            IList<IOnMesh> hullMeshes = new List<IOnMesh>();
            foreach (IOnGeometry model in geometry)
            {
                if (!model.HasBrepForm())
                {
                    continue;
                }

                OnBrep brep = model.BrepForm();
                if (brep == null)
                {
                    continue;
                }

                OnMesh[] meshes = new OnMesh[0];
                brep.CreateMesh(OrcaManager.Instance.MeshParameters, ref meshes);

                foreach (OnMesh mesh in meshes)
                {
                    hullMeshes.Add(mesh);
                }
            }
            return hullMeshes;
        }

        /// <summary>
        /// The result is indexed [plane][mesh]: each plane holds one polyline per mesh, and a mesh
        /// the plane misses gives a polyline with no points. Adjacency is built once per mesh and
        /// reused for every plane, and one slicer instance serves all cuts, with Utility.EffZero as
        /// the distance tolerance.
        /// </summary>
        private IList<IList<OnPolylineCurve>> GetSectionsCurves(IList<IOnMesh> meshes, IList<IPlane> sectionPlanes)
        {
            IList<IList<OnPolylineCurve>> sectionsCurves = new List<IList<OnPolylineCurve>>();

            IList<Pair<IPoint3d[], List<IList<int>>>> sectionsWithAdjacencyList = new List<Pair<IPoint3d[], List<IList<int>>>>();

            SliceQuadTriMesh slicer = new SliceQuadTriMesh();
            foreach (IOnMesh mesh in meshes)
            {
                Pair<IPoint3d[], List<IList<int>>> sectionWithAdjacencyList = SectionCurve.GetSectionWithAdjacencyList(new IOnMesh[] { mesh });
                sectionsWithAdjacencyList.Add(sectionWithAdjacencyList);
            }

            foreach (IPlane plane in sectionPlanes)
            {

                List<OnPolylineCurve> sectionCurve = new List<OnPolylineCurve>();

                foreach (Pair<IPoint3d[], List<IList<int>>> sectionWithAdjacencyList in sectionsWithAdjacencyList)
                {
                    IList<IPoint3d> links = slicer.GetSectionLink(sectionWithAdjacencyList.Second, sectionWithAdjacencyList.First, plane, Utility.EffZero);
                    OnPolyline pl = new OnPolyline();
                    foreach (IPoint3d point in links)
                    {
                        pl.Append(point.X, point.Y, point.Z);
                    }

                    sectionCurve.Add(new OnPolylineCurve(pl));
                }

                sectionsCurves.Add(sectionCurve);
            }

            return sectionsCurves;
        }

        /// <summary>
        /// Plane i matches section i of GetSectionList. The normal components are multiplied by the
        /// length factor from base units to model units for 1, and the section coordinate is passed
        /// as stored.
        /// </summary>
        private IList<IPlane> GetSectionPlanes(IList<IOnGeometry> geometry)
        {
            IList<IPlane> sectionPlanes = new List<IPlane>();
            SectionList sectionList = GetSectionList(geometry);
            double scale = OrcaManager.Instance.LengthConverter.FromBaseUnits(BaseDimension.Length, 1d);
            foreach (Section section in sectionList.Sections())
            {
                sectionPlanes.Add(new Plane(new Vector3d(section.Normal.X * scale, section.Normal.Y * scale, section.Normal.Z * scale), section.Coordinate));
            }
            return sectionPlanes;
        }

        /// <summary>
        /// Makes 21 stations spread over the hull length plus one waterline at 0. The ends are
        /// pulled in by twice the tolerance so no cut lands exactly on the hull's end. The first
        /// and last stations sit at the two pulled-in ends of the span.
        /// </summary>
        private IList<Section> CalcSectionsByCoordinate(IList<IOnGeometry> geometry)
        {
            IList<Section> listOfSections = new List<Section>();
            OnBoundingBox bbox = GetPreviewBoundingBox(geometry);
            double delta = 2d * RhUtil.RhinoApp().ActiveDoc().AbsoluteTolerance();
            // BBoxMin and BBoxMax give the box's ends along the longitudinal direction, and each
            // is moved inward by delta along that axis.
            On3dPoint boundingBoxMin = OrcaManager.Instance.BBoxMin(bbox) + OrcaManager.Instance.LongitudinalAxis * delta;
            On3dPoint boundingBoxMax = OrcaManager.Instance.BBoxMax(bbox) - OrcaManager.Instance.LongitudinalAxis * delta;
            const int numberOfSample = 21;
            for (int ctr = 0; ctr < numberOfSample; ctr++)
            {
                // With pulled-in ends at 0.02 and 19.98 along the length, ctr 0 gives 0.02, ctr 10
                // gives 10.0 and ctr 20 gives 19.98, a step of 0.998.
                On3dPoint op = boundingBoxMin + (boundingBoxMax - boundingBoxMin) * ctr / (numberOfSample - 1);
                listOfSections.Add(new Section(SectionType.Station, OrcaManager.Instance.LengthConverter.ToBaseUnits(BaseDimension.Length, OrcaManager.Instance.LongitudinalCoordinate(op))));
            }

            listOfSections.Add(new Section(SectionType.Waterline, 0d));

            return listOfSections;
        }

        /// <summary>
        /// Designer-style layout. The split button's main click validates and creates, while its
        /// menu items only change GeometryCreationOption. Adding _btnCancel to Controls fires the
        /// ControlAdded hookup from the constructor, and CancelButton makes Escape press it.
        /// </summary>
        private void InitializeComponent()
        {
            this._toolStripCreateHull = new System.Windows.Forms.ToolStrip();
            this._splitBtnCreateHull = new System.Windows.Forms.ToolStripSplitButton();
            this._menuCreateAllStbd = new System.Windows.Forms.ToolStripMenuItem();
            this._menuCreateAllPort = new System.Windows.Forms.ToolStripMenuItem();
            this._menuCreateStbdHull = new System.Windows.Forms.ToolStripMenuItem();
            this._menuCreatePortHull = new System.Windows.Forms.ToolStripMenuItem();
            this._menuCreateSolid = new System.Windows.Forms.ToolStripMenuItem();
            this._btnCancel = new System.Windows.Forms.Button();
            this._toolStripCreateHull.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStripCreateHull
            //             
            this._toolStripCreateHull.AutoSize = false;
            this._toolStripCreateHull.BackColor = System.Drawing.SystemColors.ControlLight;
            this._toolStripCreateHull.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._toolStripCreateHull.CanOverflow = false;
            this._toolStripCreateHull.Dock = DockStyle.None;
            this._toolStripCreateHull.GripMargin = new System.Windows.Forms.Padding(0);
            this._toolStripCreateHull.GripStyle = ToolStripGripStyle.Hidden;
            this._toolStripCreateHull.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._splitBtnCreateHull});
            this._toolStripCreateHull.Location = new System.Drawing.Point(9, 458);
            this._toolStripCreateHull.Name = "_toolStripCreateHull";
            this._toolStripCreateHull.Padding = new System.Windows.Forms.Padding(0);
            this._toolStripCreateHull.RenderMode = ToolStripRenderMode.Professional;
            this._toolStripCreateHull.Size = new System.Drawing.Size(192, 24);
            this._toolStripCreateHull.TabIndex = 0;
            // 
            // _splitBtnCreateHull
            // 
            this._splitBtnCreateHull.AutoSize = false;
            this._splitBtnCreateHull.BackColor = System.Drawing.SystemColors.Control;
            this._splitBtnCreateHull.BackgroundImageLayout= System.Windows.Forms.ImageLayout.None;
            this._splitBtnCreateHull.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._splitBtnCreateHull.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuCreateAllStbd,
            this._menuCreateAllPort,
            this._menuCreateStbdHull,
            this._menuCreatePortHull,
            this._menuCreateSolid});
            this._splitBtnCreateHull.ImageTransparentColor= System.Drawing.Color.Magenta;
            this._splitBtnCreateHull.Name = "_splitBtnCreateHull";
            this._splitBtnCreateHull.Size = new System.Drawing.Size(190, 22);
            this._splitBtnCreateHull.Text = "Create Stbd Hull, Deck, Transom";
            this._splitBtnCreateHull.ButtonClick += new EventHandler(OkButton);
            this._splitBtnCreateHull.Paint += new PaintEventHandler(SplitBtnCreateHull_OnPaint);

            // _menuCreateAllStbd
            // 
            this._menuCreateAllStbd.Name = "_menuCreateAllStbd";
            this._menuCreateAllStbd.Size = new System.Drawing.Size(270, 22);
            this._menuCreateAllStbd.Text = "Create Starboard Hull, Deck, Transom";
            this._menuCreateAllStbd.Click += new EventHandler(CreateAllStbd);
            // 
            // _menuCreateAllPort
            // 
            this._menuCreateAllPort.Name = "_menuCreateAllPort";
            this._menuCreateAllPort.Size = new System.Drawing.Size(270, 22);
            this._menuCreateAllPort.Text = "Create Port Hull, Deck, Transom";
            this._menuCreateAllPort.Click += new EventHandler(CreateAllPort);
            // 
            // _menuCreateStbdHull
            // 
            this._menuCreateStbdHull.Name = "_menuCreateStbdHull";
            this._menuCreateStbdHull.Size = new System.Drawing.Size(270, 22);
            this._menuCreateStbdHull.Text = "Create Starboard Hull Only";
            this._menuCreateStbdHull.Click += new EventHandler(CreateStbdHull);
            // 
            // _menuCreatePortHull
            // 
            this._menuCreatePortHull.Name = "_menuCreatePortHull";
            this._menuCreatePortHull.Size = new System.Drawing.Size(270, 22);
            this._menuCreatePortHull.Text = "Create Port Hull Only";
            this._menuCreatePortHull.Click += new EventHandler(CreatePortHull);
            // 
            // _menuCreateSolid
            // 
            this._menuCreateSolid.Name = "_menuCreateSolid";
            this._menuCreateSolid.Size = new System.Drawing.Size(270, 22);
            this._menuCreateSolid.Text = "Create Full Model";
            this._menuCreateSolid.Click += new EventHandler(CreateFullModel);
            // 
            // _btnCancel
            //             
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(202, 458);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 1;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // WizardFormImpl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(573, 507);
            this.Controls.Add(this._toolStripCreateHull);
            this.Controls.Add(this._btnCancel);
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardFormImpl";
            this.HelpButtonClicked += new CancelEventHandler(WizardFormImpl_HelpButtonClicked);

            this._toolStripCreateHull.ResumeLayout(false);
            this._toolStripCreateHull.PerformLayout();

            this.ResumeLayout(false);
        }

        private void CreateAllStbd(object sender, EventArgs e)
        {
            GeometryCreationOption = GeometryCreationOption.CreateStbdAll;
        }

        private void CreateAllPort(object sender, EventArgs e)
        {
            GeometryCreationOption = GeometryCreationOption.CreatePortAll;
        }

        private void CreateStbdHull(object sender, EventArgs e)
        {
            GeometryCreationOption = GeometryCreationOption.CreateStbdHull;
        }

        private void CreatePortHull(object sender, EventArgs e)
        {
            GeometryCreationOption = GeometryCreationOption.CreatePortHull;
        }

        private void CreateFullModel(object sender, EventArgs e)
        {
            GeometryCreationOption = GeometryCreationOption.CreateSolid;
        }

        /// <summary>
        /// ValidateInput(null) asks the derived form to check every input. If validation fails,
        /// Retry leaves the form open for correction, and Cancel closes it with a Cancel result.
        /// </summary>
        private void OkButton(object sender, EventArgs e)
        {
            if (ValidateInput(null))
            {
                CloseAndCreate(sender, e);
                return;
            }

            if (DialogResult.Cancel == MessageBox.Show("One or more values are not valid. Please check your entries and try again", "Data Validation Error", MessageBoxButtons.RetryCancel))
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// Draws a slate border only while the split button is not selected, so the custom outline
        /// shows at rest and the normal highlight shows on hover.
        /// </summary>
        private void SplitBtnCreateHull_OnPaint(object sender, PaintEventArgs e)
        {
            if (!(sender is ToolStripSplitButton)) return;

            if (!(sender as ToolStripSplitButton).Selected)
            {
                ControlPaint.DrawBorder(e.Graphics, e.ClipRectangle, Color.SlateGray, ButtonBorderStyle.Solid);
            }
        }

        /// <summary>
        /// Cancelling the event stops the form from entering its default help-cursor mode after the
        /// help file opens.
        /// </summary>
        private void WizardFormImpl_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            Help.ShowHelp(this, "Help/Misadex.chm", HelpNavigator.TopicId, "1330");
            e.Cancel = true;
        }
        /// <summary>
        /// Designer-created controls, protected so derived forms can reposition them or change
        /// their text.
        /// </summary>
        protected ToolStrip _toolStripCreateHull;
        protected ToolStripSplitButton _splitBtnCreateHull;
        protected ToolStripMenuItem _menuCreateAllStbd;
        protected ToolStripMenuItem _menuCreateAllPort;
        protected ToolStripMenuItem _menuCreateStbdHull;
        protected ToolStripMenuItem _menuCreatePortHull;
        protected ToolStripMenuItem _menuCreateSolid;
        protected Button _btnCancel;
    }
}

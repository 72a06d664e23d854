/*
 * Holds the plug-in's shared state as one lazily created instance and runs its startup and unload.
 * InitializePlugIn stores the host plug-in, sets the culture and the process PATH, and runs a
 * license query while a background thread shows a progress form. It then shows a message for the
 * license result and builds the product model, docking bars, event watcher and real-time section
 * handler, and hooks a settings-changed handler. It returns 1 at its end and 0 on every early
 * exit. The remaining members expose the bars, section list and cached callback delegates, pass
 * native grip selections to the move control, and keep a visibility bit set that redraws section
 * curves when it changes.
 */
using RMA.OpenNURBS;
using RMA.Rhino;
using System;
using System.Threading;
using System.Windows.Forms;
using FenleLio.ProductModel;
using Pritatia.HullAssistant.Wizard.Commands;


namespace Pritatia.PlugIn
{
    /// <summary>
    /// This is a singleton class used by the Pritatia PlugIn for inter-command communication
    /// and for communication with the Pritatia UI.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class PritatiaPlugInData
    {
        // assigned in Initialization
        private MisaDexPlugIn orcaPlugIn;

        // Set while the license search is running.
        private bool licenseSearchActive;

        private int modeSetting = 2;

        private int auxSetting;

        // Keeps track of the currently active hydrostatic list bar on the rhino toolbars
        private RealTimeHydrostaticsBar rtHydroBar;

        /// <summary>
        /// Section-area-curve bar currently registered through RtSacBar; unlike RtHydroBar, setting
        /// it triggers nothing else.
        /// </summary>
        private RealTimeSectionAreaCurveBar rtSacBar;

        /// <summary>
        /// Dock bar hosting moveObjectControl; both are created together, once, in
        /// InitializePlugIn.
        /// </summary>
        private RMA.UI.MRhinoUiDockBar moveDockBar;

        // Holds the move object control for gripping objects.
        private Pritatia.Forms.MoveObjectUserControl moveObjectControl;

        // Shared user interface widget contains tree and associated tab pages.
        private Pritatia.Controls.OrcaTreeDockBar treeDockBar;
        /// <summary>
        /// Tab pages shown inside treeDockBar; created just before the bar and passed to its
        /// constructor.
        /// </summary>
        private Pritatia.Controls.OrcaTreeTabPages treeTabPages;

        private FenleLio.ProductModel.Client.Winforms.ProgressForm progressForm;

        /// <summary>
        /// Created once in InitializePlugIn and unregistered in UnloadPlugIn.
        /// </summary>
        private PritatiaEventWatch eventWatch;

        /// <summary>
        /// Created once in InitializePlugIn; BrepEditCallback binds to its UnmanagedCallback, so
        /// that property needs this set first.
        /// </summary>
        private RealTimeSectionHandler realTimeSectionHandler;

        private Pritatia.Stability.IStabilitySimulation stabilitySimulation;

        /// <summary>
        /// Starts as Guid.Empty and is only read or written through AddInsideOfReplaceGUID.
        /// </summary>
        private Guid addInsideOfReplaceGuid = Guid.Empty;

        // the section list
        private SectionList sections = new SectionList();

        /// <summary>
        /// Bit set of Visible flags; starts with everything on, and the visibility members below
        /// change it with OR and XOR.
        /// </summary>
        private Visible visibility = Visible.All;

        /// <summary>
        /// Plain flag exposed through PointsOnPreviewCallbacksDisabled; nothing in this class reads
        /// it.
        /// </summary>
        private bool pointsOnPreviewCallbacksDisabled = false;

        private System.Collections.Generic.IList<PointOfInterest> a0Items = new System.Collections.Generic.List<PointOfInterest>();

        /// <summary>
        /// Backing field for Singleton; null until the first call to the getter.
        /// </summary>
        private static PritatiaPlugInData instance = null;

        /// <summary>
        /// Prevents a default instance of the <see cref="PritatiaPlugInData"/> class from being created.
        /// </summary>
        private PritatiaPlugInData()
        {
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton.</value>
        public static PritatiaPlugInData Singleton
        {
            get
            {
                // The first access creates the instance and later calls return that same object;
                // the private constructor keeps other code from making a second one.
                if (instance == null) instance = new PritatiaPlugInData();

                return instance;
            }
        }

        /// <summary>
        /// Null until InitializePlugIn runs; the PATH setup and ShowLicenseManager read the
        /// assembly location through it.
        /// </summary>
        public MisaDexPlugIn OrcaPlugIn { get { return orcaPlugIn; } }

        // called by PritatiaUnmanagedPlugIn initialization
        public int InitializePlugIn(MisaDexPlugIn plugIn)
        {
            // Stored first because the PATH step below reads the assembly location through
            // OrcaPlugIn.
            orcaPlugIn = plugIn;

            // Sets the framework's culture to invariant before anything else in startup runs.
            FenleLio.Framework.Globalization.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Puts the folder of the plug-in assembly at the front of the process-level PATH, so
            // lookups through PATH in this process search it first; for folder F and PATH A;B the
            // new value is F;A;B.
            string val = System.Environment.GetEnvironmentVariable("path", System.EnvironmentVariableTarget.Process);
            string startupFolder = System.IO.Path.GetDirectoryName(this.OrcaPlugIn.Assembly.Location);
            string newVal = startupFolder + ";" + val;
            System.Environment.SetEnvironmentVariable("path", newVal, System.EnvironmentVariableTarget.Process);

            // Passed by reference to the license query, which can fill it with the text that heads
            // every license message below.
            string i_start_up = string.Empty;

            // Builds the reference value mu from fixed constants and a random term; the license
            // result nu is later compared against a small window above it.
            DateTime zzz = System.DateTime.Now;
            zzz = zzz.Date;
            var xxx = zzz.TimeOfDay;
            int alpha = new System.Random((int)xxx.TotalMilliseconds).Next(1, 500);
            long omega = 555 + alpha * 223 % 333;
            long mu = 0;
            mu = 0 + omega + 198024L;
            mu = mu + 308580L + 41213745L;
            mu %= 10000;
            long nu = 0;

            try
            {
                // Shows the wait cursor, raises the search flag, and starts an STA background
                // thread that shows the progress form while the query on this thread blocks.
                System.Windows.Forms.Application.UseWaitCursor = true;
                licenseSearchActive = true;
                Thread backGroundThread = new Thread(ShowLicenseSearchForm);
                backGroundThread.IsBackground = true;
                backGroundThread.SetApartmentState(ApartmentState.STA);
                backGroundThread.Start();
                nu = PritatiaMath.Max(ref i_start_up, false, false);
                // Clearing the flag ends the polling loop in ShowLicenseSearchForm, and Join then
                // waits until that form has been closed.
                licenseSearchActive = false;
                // Wait for the thread to return
                backGroundThread.Join();
            }
            finally
            {
                // The finally block resets the wait cursor even if the query throws.
                if (System.Windows.Forms.Application.UseWaitCursor)
                    System.Windows.Forms.Application.UseWaitCursor = false;
            }

            // Only nu values from mu + 1 to mu + 4 let loading go on; for example, mu + 3 passes
            // with no message, while mu or mu + 5 both refuse loading.
            if (nu < mu + 1 || nu > mu + 4)
            {
                // When PritatiaMath.Min() is true, the refusal text refers to the network license
                // server and startup stops after that one message.
                if (PritatiaMath.Min())
                {
                    // DefaultDesktopOnly shows the box on the active desktop, since the host
                    // window may not be ready yet.
                    System.Windows.Forms.MessageBox.Show(i_start_up + "\n\nMisaDex is not currently authorized to load. This may be due\nto failed communication between your computer and the network\nlicense server. Please ensure that your computer is connected\nto the network and can communicate with the license server.\n\nRhino will now open without MisaDex loaded.", "No MisaDex license found.",
                         MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return 0;
                }

                // Otherwise the refusal text tells the user how to buy or extend a license.
                System.Windows.Forms.MessageBox.Show(i_start_up + "\n\nMisaDex is not currently authorized to load. If you have\npurchased a License Code and would like to activate the\nsoftware, or you would like to extend your evaluation period,\nplease contact MisaDex, LLC by sending an email to support@vendor.example.", "No MisaDex license found.",
                     MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                // When PritatiaMath.PI is false, the purchase prompt is skipped and startup stops
                // here.
                if (!PritatiaMath.PI)
                    return 0;

                // Opens the vendor's order page in the default handler only if the user answers
                // Yes; startup stops either way.
                if (System.Windows.Forms.MessageBox.Show("Would you like to purchase an MisaDex license on-line? Clicking yes will forward you to the MisaDex Buy Now web page where you can place your order.", "Buy MisaDex License?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    System.Diagnostics.Process.Start("https://vendor.example/buy/");

                // Every path through the refusal branch returns 0, so nothing below runs without a
                // passing license value.
                return 0;
            }

            // The three passing values mu + 4, mu + 2 and mu + 1 each show i_start_up under their
            // own title, and mu + 3 shows nothing; loading goes on in all four cases.
            if (nu == mu + 4)
            {
                System.Windows.Forms.MessageBox.Show(i_start_up, "MisaDex Not Authorized",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            if (nu == mu + 2)
            {
                System.Windows.Forms.MessageBox.Show(i_start_up, "MisaDex Limited Authorization",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            if (nu == mu + 1)
            {
                System.Windows.Forms.MessageBox.Show(i_start_up, "MisaDex Evaluation",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            // If the product model fails to start, InitializePlugIn returns 0 before any docking
            // bar or handler is made.
            if (!InitializeOrcaProductModel())
                return 0;
            // Applies the default hydrostatic properties only if a hydrostatics bar is already
            // registered; otherwise the call returns at once.
            SetRealtimeHydroProperties(null);
            // Asks the dock bar manager not to hide the plug-in's bars when the host loses focus.
            RMA.UI.MRhinoDockBarManager.DisableHideOnDeactivate(true);

            // Null checks make bar and handler creation run once, even if InitializePlugIn is
            // called again on this singleton.
            if (moveObjectControl == null)
            {
                moveObjectControl = new Pritatia.Forms.MoveObjectUserControl(this);
                // The move bar is registered floating, with left and right docking allowed, and
                // starts hidden because of the false argument.
                moveDockBar = new RMA.UI.MRhinoUiDockBar(MoveObjectBar.BarId(),
                    "MisaDex Move", moveObjectControl);

                RMA.UI.MRhinoDockBarManager.CreateRhinoDockBar(this.OrcaPlugIn, moveDockBar, false,
                    RMA.UI.MRhinoUiDockBar.DockLocation.floating,
                    RMA.UI.MRhinoUiDockBar.DockStyle.left | RMA.UI.MRhinoUiDockBar.DockStyle.right,
                    System.Drawing.Point.Empty);
            }

            if (treeDockBar == null)
            {
                // The tree bar is set up the same way as the move bar, with its tab pages built
                // first and handed to the bar.
                treeTabPages = new Pritatia.Controls.OrcaTreeTabPages(this);
                treeDockBar = new Pritatia.Controls.OrcaTreeDockBar(Pritatia.Controls.OrcaTreeDockBar.ID(),
                    "MisaDex Tree", treeTabPages);

                RMA.UI.MRhinoDockBarManager.CreateRhinoDockBar(this.OrcaPlugIn, treeDockBar, false,
                    RMA.UI.MRhinoUiDockBar.DockLocation.floating,
                    RMA.UI.MRhinoUiDockBar.DockStyle.left | RMA.UI.MRhinoUiDockBar.DockStyle.right,
                    System.Drawing.Point.Empty);
            }

            // The event watcher and section handler both take this instance, so they share the
            // state held here.
            if (eventWatch == null)
                eventWatch = new PritatiaEventWatch(this);

            if (realTimeSectionHandler == null)
                realTimeSectionHandler = new RealTimeSectionHandler(this);

            // Callbacks from OrcaManager are handed to HostGlue before the refresh handler is attached.
            HostGlue.SetSectionColors(Pritatia.Utilities.OrcaManager.Instance.GetUColor(), Pritatia.Utilities.OrcaManager.Instance.GetVColor(),
                Pritatia.Utilities.OrcaManager.Instance.GetChineColor(), Pritatia.Utilities.OrcaManager.Instance.GetOrcaDynamicAnalysisPolylineType());
            // From here on, each settings change calls Refresh, which passes the change to the
            // stability study.
            Pritatia.Utilities.OrcaManager.Instance.AddSettingsChangedHandler(new System.EventHandler(Refresh));
            // Reaching this line is the only way InitializePlugIn returns 1.
            return 1;
        }

        /// <summary>
        /// Unregisters the event watcher if one was created, then ends by calling PritatiaMath.Sign
        /// with a local string passed by reference.
        /// </summary>
        public void UnloadPlugIn()
        {
            if (this.eventWatch != null)
                this.eventWatch.UnRegister();

            string value = System.String.Empty;
            PritatiaMath.Sign(ref value);
        }

        /// <summary>
        /// Displays a form indicating the status of license search.
        /// </summary>
        private void ShowLicenseSearchForm()
        {
            // Runs on the background STA thread started by InitializePlugIn, so the form is
            // created, refreshed and closed on that one thread.
            Pritatia.Forms.LicenseSearchForm licenseSearchForm = null;
            TimeSpan timeSpan = default(TimeSpan);
            DateTime startTime = System.DateTime.Now;
            try
            {
                // Polls while licenseSearchActive is true; the form appears only once the search
                // has been running for a while, so a quick search shows nothing.
                while (licenseSearchActive)
                {
                    timeSpan = System.DateTime.Now - startTime;
                    if (licenseSearchForm == null)
                    {
                        // Uses the Seconds component of the elapsed time; at 2.3 seconds it reads
                        // 2 and the form is shown.
                        if (timeSpan.Seconds >= 2)
                        {
                            licenseSearchForm = new Pritatia.Forms.LicenseSearchForm();
                            licenseSearchForm.Show();
                        }
                    }
                    else
                    {
                        // Once shown, the form is refreshed on every pass of the loop so it keeps
                        // painting while the thread is busy.
                        licenseSearchForm.Refresh();
                    }
                }
            }
            finally
            {
                // The finally block closes the form only if it was actually created and is still
                // visible.
                if (licenseSearchForm != null && licenseSearchForm.Visible)
                {
                    licenseSearchForm.Close();
                }
            }
        }

        /// <summary>
        /// With netCheck set and PritatiaMath.Min() true, the method only explains where to run the
        /// license manager; otherwise it starts the executable found next to the plug-in assembly,
        /// or reports the path it tried.
        /// </summary>
        public void ShowLicenseManager(bool netCheck)
        {
            try
            {
                string text = string.Empty;
                if (netCheck && PritatiaMath.Min())
                {
                    MessageBox.Show(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                       "To access the " + "MisaDex License Manager for a network-licensed configuration, you must be on the network license server. " +
                       "In this case use the License Manager shortcut from the Windows Start Menu (All Programs > MisaDex Network Server > " +
                       "MisaDex License Manager)."),
                        "MisaDex Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Builds the full path of License Manager.exe from the folder of the plug-in
                    // assembly.
                    text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\\License Manager.exe", System.IO.Path.GetDirectoryName(this.OrcaPlugIn.Assembly.Location));

                    if (System.IO.File.Exists(text))
                        System.Diagnostics.Process.Start(text);
                    else
                    {
                        MessageBox.Show(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                            "The specified license manager file could not be found: " + "\n\n{0}\n\nTry using the License Manager shortcut " +
                           "from the Windows Start Menu (All Programs > MisaDex (64-bit) > MisaDex License Manager). If that also fails,\n" +
                           "check to see if the file License Manager.exe exists in your MisaDex\n" +
                           "installation folder and if so run it directly. If this installation of MisaDex is for a network-licensed configuration, you " +
                           "must run the License Manager from the network license server. In this case use the License Manager shortcut from the Windows " +
                           "Start Menu on the license server.", text),
                            "MisaDex Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, such as a failing process start, is written to the console and
                // not passed on to the caller.
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Null until InitializePlugIn creates the move bar.
        /// </summary>
        public Pritatia.Forms.MoveObjectUserControl MoveObjectControl
        {
            get { return this.moveObjectControl; }
        }

        /// <summary>
        /// Settings-changed handler hooked at the end of InitializePlugIn.
        /// </summary>
        private void Refresh(object sender, System.EventArgs e)
        {
            // Does nothing until a stability study exists.
            if (StabilityStudy == null) return;

            StabilityStudy.OnProductModelChanged(sender, e);
        }

        public Guid AddInsideOfReplaceGUID
        {
            get { return addInsideOfReplaceGuid; }
            set { addInsideOfReplaceGuid = value; }
        }


        /// <summary>
        /// Creates the delegate on first access and caches it in a field, so every call returns the
        /// same instance and it stays alive as long as the singleton.
        /// </summary>
        public HostGlue.BrepEditHandler BrepEditCallback
        {
            get
            {
                // Needs RealTimeSectionHandler to be set already, so this property must not be
                // read before InitializePlugIn has run.
                if (brepEditCallback == null)
                    brepEditCallback = new HostGlue.BrepEditHandler(this.RealTimeSectionHandler.UnmanagedCallback);
                return brepEditCallback;
            }
        }

        private HostGlue.BrepEditHandler brepEditCallback = null;

        private HostGlue.GripSelectionHandler gripSelectionCallback = null;

        /// <summary>
        /// Cached the same way as BrepEditCallback, and bound to OnGripSelectionChanged.
        /// </summary>
        public HostGlue.GripSelectionHandler GripSelectionCallback
        {
            get
            {
                if (gripSelectionCallback == null)
                    gripSelectionCallback = new HostGlue.GripSelectionHandler(OnGripSelectionChanged);
                return gripSelectionCallback;
            }
        }

        /// <summary>
        /// Receives a native array of objectCount grip pointers plus the hovered grip, wraps each
        /// one as a managed grip object, and passes them to the move control.
        /// </summary>
        public void OnGripSelectionChanged(IntPtr selectedGripsPtr, int objectCount, IntPtr gripPtr)
        {

            // Copies the native pointer array into a managed array, so the loop runs over
            // grips.Length entries.
            IntPtr[] grips = HostGlue.CopyPointers(selectedGripsPtr, objectCount);
            System.Collections.Generic.List<MRhinoGripObject> grippers = new System.Collections.Generic.List<MRhinoGripObject>(objectCount);
            for (int i = 0; i < grips.Length; ++i)
            {
                grippers.Add(MRhinoGripObject.WrapNativePointer(grips[i], true, false));
            }

            // The single grip we are hovering over. This is the master grip and the object that will move the others.
            MRhinoGripObject gripObject = MRhinoGripObject.WrapNativePointer(gripPtr, true, false);

            // If the move bar is hidden, the wrapped grips are dropped and the move control is not
            // called.
            if (!RMA.UI.MRhinoDockBarManager.IsDockBarVisible(MoveObjectBar.BarId()))
                return;

            // The list is wrapped read-only before it is handed to the move control.
            System.Collections.ObjectModel.ReadOnlyCollection<MRhinoGripObject> gripsRO = new System.Collections.ObjectModel.ReadOnlyCollection<MRhinoGripObject>(grippers);
            moveObjectControl.SelectHandlePointPritatiaGrip(gripsRO, gripObject);
        }

        /// <summary>
        /// Registers the cached grip delegate, so later grip selection changes reach
        /// OnGripSelectionChanged.
        /// </summary>
        public void PritatiaGripsSubscribe(System.Collections.Generic.List<IRhinoObject> objList)
        {
            HostGlue.SetGripSelectionCallback(GripSelectionCallback);
        }
        public void PritatiaGripsUnSubscribe()
        {
            // Passing null unregisters the grip callback.
            HostGlue.SetGripSelectionCallback(null);
        }

        /// <summary>
        /// Setting a non-null bar at once pushes that bar's own current properties back through
        /// SetRealtimeHydroProperties; setting null only clears the field.
        /// </summary>
        internal RealTimeHydrostaticsBar RtHydroBar
        {
            get { return rtHydroBar; }
            set
            {
                rtHydroBar = value;
                if (rtHydroBar == null)
                    return;
                SetRealtimeHydroProperties(rtHydroBar.GetProperties());
            }
        }

        /// <summary>
        /// Plain storage with no side effects, unlike RtHydroBar.
        /// </summary>
        internal RealTimeSectionAreaCurveBar RtSacBar
        {
            get { return rtSacBar; }
            set { rtSacBar = value; }
        }

        /// <summary>
        /// Sets the hydrostatic properties shown in the real-time hydrostatics bar. Uses a default
        /// set of properties when none are given.
        /// </summary>
        public void SetRealtimeHydroProperties(System.ComponentModel.PropertyDescriptor[] selectedProps)
        {
            // Without a registered bar there is nowhere to show properties, so the call does
            // nothing.
            if (rtHydroBar == null)
                return;

            if (selectedProps == null)
            {
                // The default set is four properties looked up by name on IHydrostatics, ignoring
                // case; a name that is not found leaves a null entry in the array.
                System.ComponentModel.PropertyDescriptorCollection properties = System.ComponentModel.TypeDescriptor.GetProperties(typeof(Pritatia.Stability.IHydrostatics));
                selectedProps = new System.ComponentModel.PropertyDescriptor[4];
                selectedProps[0] = properties.Find("Displacement", true);
                selectedProps[1] = properties.Find("LCB_Lwl", true);
                selectedProps[2] = properties.Find("Cwp", true);
                selectedProps[3] = properties.Find("LCF_Lwl", true);
            }

            rtHydroBar.SetProperties(selectedProps);
        }

        /// <summary>
        /// Returns null when no hydrostatics bar is registered.
        /// </summary>
        public System.ComponentModel.PropertyDescriptor[] GetRealtimeHydroProperties()
        {
            if (rtHydroBar != null)
                return rtHydroBar.GetProperties();
            return null;
        }

        /// <summary>
        /// Null until InitializePlugIn creates it.
        /// </summary>
        public RealTimeSectionHandler RealTimeSectionHandler
        {
            get { return realTimeSectionHandler; }
        }

        public bool PointsOnPreviewCallbacksDisabled
        {
            get { return pointsOnPreviewCallbacksDisabled; }
            set { pointsOnPreviewCallbacksDisabled = value; }
        }

        /// <summary>
        /// The section list.
        /// </summary>
        public SectionList SectionList
        {
            // The setter replaces the whole list, so code holding the old SectionList no longer
            // sees the current one.
            get { return sections; }
            set { sections = value; }
        }

        /// <summary>
        /// Imports section curves from a vessel 3dm file.
        /// </summary>
        /// <param name="archive">The archive.</param>
        /// <param name="sectionList">The output section list.</param>
        public bool ImportSectionList(OnBinaryArchive archive, SectionList sectionList)
        {
            // The active document is used, with default read options, and the point-of-interest output list is
            // discarded.
            return ReadOnDocument(RMA.Rhino.RhUtil.RhinoApp().ActiveDoc(), archive, new MRhinoFileReadOptions(), DocumentReadMode.No, sectionList, new System.Collections.Generic.List<PointOfInterest>());
        }

        /// <summary>
        /// Rhino doc specific. Deletes the objects named "section" and clears the id lists of the sections.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="bDeleteEmptyLayer">Set to true to delete layers left empty</param>
        /// <param name="bSilent">Set to true when operation is a silent one</param>
        public void DeleteSectionCurves(MRhinoDoc doc, bool bDeleteEmptyLayer, bool bSilent)
        {
            // Removes the document objects named "section", and optionally layers left empty, then
            // clears the geometry reference list of every section, so the sections no longer point
            // at the deleted curves.
            DeleteNamedObjsAndEmptyLayers(doc, "section", bDeleteEmptyLayer, bSilent);
            foreach (Pritatia.Geometry.PlanarGeometry planarGeometry in sections.AllSections())
            {
                planarGeometry.GetGeometryReferences().Clear();
            }
        }

        /// <summary>
        /// Checks current visibility for an aspect.
        /// </summary>
        /// <returns>True if aspect is visible.</returns>
        public bool IsVisible(Visible visible)
        {
            // True if any bit of the argument is on; for example, with only Section on, asking for
            // Section together with another flag still returns true.
            if ((visibility & visible) != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Used to hide visibility. Immediately redraws all objects
        /// being adjusted.
        /// </summary>
        public Visible Visibility
        {
            // Setting the property replaces the whole bit set and always redraws the section
            // curves in the active document.
            get { return visibility; }
            set
            {
                visibility = value;
                this.RedrawVisibility(RMA.Rhino.RhUtil.RhinoApp().ActiveDoc());
            }
        }

        /// <summary>
        /// Adds (uses OR) field of setting. Immediately redraws all objects
        /// being adjusted.
        /// </summary>
        public void AddVisibility(Visible visible)
        {
            // OR leaves bits that are already on unchanged, and the redraw runs even when nothing
            // changed.
            visibility = visibility | visible;
            this.RedrawVisibility(RMA.Rhino.RhUtil.RhinoApp().ActiveDoc());
        }

        /// <summary>
        /// Removes given field from Visibility field. Immediately redraws all objects
        /// being adjusted.
        /// </summary>
        public void RemoveVisibility(Visible visible)
        {
            // Removal is skipped unless at least one bit is already set. XOR then toggles every
            // bit in visible, so a value only partly set turns its unset bits on.
            if ((visibility & visible) == 0)
                return;
            visibility = visibility ^ visible;
            this.RedrawVisibility(RMA.Rhino.RhUtil.RhinoApp().ActiveDoc());
        }

        /// <summary>
        /// Goes over all undeleted active and reference objects, applies the section visibility
        /// mode to each section curve, and redraws only if at least one was changed.
        /// </summary>
        private void RedrawVisibility(MRhinoDoc doc)
        {
            MRhinoObjectIterator mrhinoObjectIterator = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.undeleted_objects, IRhinoObjectIterator.object_category.active_and_reference_objects);
            // Adds up the values returned by ApplyVisibilityMode; the document is redrawn only if
            // the total is above zero.
            int count = 0;
            // Update the section visibility of all Pritatia objects.
            foreach (MRhinoObject current in mrhinoObjectIterator)
            {
                // Only the plug-in's section curves are updated.
                if (!HostGlue.IsSectionCurve(current))
                    continue;
                count += this.ApplyVisibilityMode(doc, current, Visible.Section);
            }

            if (count <= 0)
                return;
            doc.Redraw();
        }
    }
}

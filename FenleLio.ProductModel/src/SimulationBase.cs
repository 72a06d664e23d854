/*
 * Base class for a simulation that keeps its rigid bodies and environments in two named child
 * taxonomies and runs a derived DoWork either on a BackgroundWorker or on the calling thread.
 * Record, Step, Pause and Stop move a shared status value between Stopped, Recording, paused and
 * Stopping states, and use one AutoResetEvent, handed to DoWork as its argument, to hold or
 * release the work. Each run starts in InitializeSimulationRun, which creates a run ID,
 * initializes the bodies and registers the run as the process's single running simulation. Each
 * run ends in UninitializeSimulationRun, which cleans up the bodies and sets the status back to
 * Stopped. UpdateSimulationDisposition writes completion status, errors, warnings, timing and CPU
 * load into every body's current disposition. Static helpers find a body's histories and their run
 * IDs through a metadata variable keyed by a fixed Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Math;
using FenleLio.Geometry;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Derived classes supply DoWork, which runs after InitializeSimulationRun and before
    /// UninitializeSimulationRun; overrides of StepSafely and of the run setup and teardown need to
    /// call the base versions to keep step counting, registration and cleanup.
    /// </summary>
    [TypeConverter(typeof(SortedGlobalizedObjectConverter))]
    public abstract class SimulationBase : FenleLio.Framework.Business.RootTaxon<CompositeTaxon, LeafTaxon>, ISimulation
    {
        /// <summary>
        /// Created once in the constructor and reused for every asynchronous run; cancellation and
        /// progress reporting are switched off on it, so progress goes out through
        /// ReportProgressChanged instead.
        /// </summary>
        [NoAutoInitialize]
        BackgroundWorker _backgroundWorker;

        // The UI for this simulation
        public LateBoundMoniker<ISimulationView> _simulationView;

        public SimulationBase()
        {
            _simulationView = new LateBoundMoniker<ISimulationView>();
            // The cached list and taxonomies start null so that the properties below look them up,
            // or create them, on first use.
            _bodies = null;

            _bodyTaxonomy = null;
            _environmentTaxonomy = null;

            InitializeBackgroundWorker();
        }

        /// <summary>
        /// The view for this simulation. Once a view has been set, later assignments do not replace it.
        /// </summary>
        public ISimulationView SimulationView
        {
            get
            {
                return _simulationView.Data;
            }
            set
            {
                // The new value is stored only while Data is still null, which also means that
                // assigning null first leaves the slot open; the change notification is raised on
                // every assignment.
                if (_simulationView.Data == null)
                {
                    _simulationView.Data = value;
                }

                RaiseNotifyPersistablePropertyChanged("SimulationView");
            }
        }

        [NoAutoInitialize]
        protected ITaxonomy _bodyTaxonomy;

        [NoAutoInitialize]
        protected ITaxonomy _environmentTaxonomy;

        [NoAutoInitialize]
        protected IList<IRigidBody> _bodies;

        /// <summary>
        /// The taxonomy that holds the bodies used in this simulation.
        /// </summary>
        [Browsable(false)]
        public ITaxonomy BodyTaxonomy
        {
            get
            {
                // The result is cached, so the child taxonomy is searched for by name only once
                // per instance.
                if (_bodyTaxonomy == null)
                {
                    _bodyTaxonomy = Find("Bodies") as ITaxonomy;
                }

                if (_bodyTaxonomy == null)
                {
                    // When no child named "Bodies" exists yet, one is appended that is restricted
                    // to IRigidBody data, so reading this property always yields a taxonomy.
                    TypeRestriction typeRestriction = new TypeRestriction(typeof(IRigidBody));
                    _bodyTaxonomy = AppendChildTaxonomy("Bodies", typeRestriction, true);
                }

                return _bodyTaxonomy;
            }
        }
        
        public void AddBody(string name, IRigidBody body)
        {
            // The body is wrapped in a leaf taxon, and reading BodyTaxonomy creates the "Bodies"
            // taxonomy if it is not there yet.
            ITaxon taxon = CreateLeafTaxon(name, body, true);

            BodyTaxonomy.AppendChildTaxon(taxon);
        }

        /// <summary>
        /// The taxonomy that holds the evironments used (convection, etc) in this simulation.
        /// </summary>
        [Browsable(false)]
        public ITaxonomy EnvironmentTaxonomy
        {
            get
            {
                if (_environmentTaxonomy == null)
                {
                    // Same lazy find-or-create pattern as BodyTaxonomy, with the restriction set
                    // to IEnvironment.
                    _environmentTaxonomy = Find("Environments") as ITaxonomy;
                }

                if (_environmentTaxonomy == null)
                {
                    TypeRestriction typeRestriction = new TypeRestriction(typeof(IEnvironment));
                    _environmentTaxonomy = AppendChildTaxonomy("Environments", typeRestriction, true);
                }

                return _environmentTaxonomy;
            }
        }

        /// <summary>
        /// The status is held as an int so that the CurrentStatus setter can swap it with
        /// Interlocked.Exchange while the worker thread and the caller's thread both read it.
        /// </summary>
        [NoAutoInitialize]
        private int _currentStatus;

        /// <summary>
        /// Set to zero by InitializeSimulationRun and incremented only by StepSafely.
        /// </summary>
        private int _stepCount;

        /// <summary>
        /// The number of simulation time steps that have been run.
        /// <remarks>Meaningless in the case of simulations that will run till their stopping conditions are met.</remarks>
        /// </summary>
        public int StepCount
        {
            get
            {
                return _stepCount;
            }
        }

        public void AddEnvironment(string name, IEnvironment environment)
        {
            ITaxon taxon = CreateLeafTaxon(name, environment, true);

            EnvironmentTaxonomy.AppendChildTaxon(taxon);
        }

        void InitializeBackgroundWorker()
        {
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerSupportsCancellation = false;
            _backgroundWorker.WorkerReportsProgress = false;
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
        }

        public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged;

        public event SimulationCompletedEventHandler SimulationCompleted;

        /// <summary>
        /// Runs on whichever thread calls it, which is the worker thread when DoWork reports from
        /// an asynchronous run; any exception from a handler is caught here and goes no further.
        /// </summary>
        protected void ReportProgressChanged(int progress, object userState)
        {
            if (ProgressChanged != null)
            {
                try
                {
                    ProgressChanged(this, new ProgressChangedEventArgs(progress, userState));
                }
                catch (Exception exc)
                {
                    exc.ToString();
                }
            }
        }

        protected void ReportProgressChanged(int progress)
        {
            ReportProgressChanged(progress, null);
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender,  System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The status is reset before SimulationCompleted is raised, so handlers already see
            // Stopped.
            CurrentStatus = SimulationStatus.Stopped;

            // Error holds the exception that _backgroundWorker_DoWork rethrew; that method has
            // already marked the bodies Crashed, and dispositions change only from NotCompleted,
            // so they stay Crashed.
            if (e.Error != null)
            {
                UpdateSimulationDisposition(SimulationCompletion.Crashed, null,null, this);
                if(SimulationCompleted != null)
                {
                    SimulationCompleted(this, new SimulationEventArgs(new InvalidOperationException("Simulation failed:", e.Error)));
                }
            }
            else if (e.Cancelled)
            {
                UpdateSimulationDisposition(SimulationCompletion.Aborted, null, null, this);
                if (SimulationCompleted != null)
                {
                    SimulationCompleted(this, new SimulationEventArgs(true));
                }
            }
            else
            {
                UpdateSimulationDisposition(SimulationCompletion.CompletedSuccessfully, null, null, this);
                if (SimulationCompleted != null)
                {
                    SimulationCompleted(this, new SimulationEventArgs(false));
                }
            }
        }


        protected void rigidBody_ChangedTaxonomy(object sender, FenleLio.Framework.StructureChangedEventArgs e)
        {
            UpdateSimulationState(sender);
        }

        protected void rigidBody_ChangedProperty(object sender, FenleLio.Framework.StructureChangedPropertyEventArgs e)
        {
            if ((sender is IRigidBody) && (e.PropertyName == "History"))
            {
                return; // this changes all the time and we don't want to update for it.
            }

            UpdateSimulationState(sender);
        }

        void UpdateSimulationState(object sender)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// A list of all of the bodies in this simulation.
        /// <remarks>This retests live, if they move them about, the list changes.</remarks>
        /// </summary>
        [Browsable(false)]
        public IList<IRigidBody> Bodies
        {
            get
            {
                // Rebuilt on every access from the current leaves of the body taxonomy; a leaf
                // whose data is not an IRigidBody adds a null entry.
                List<IRigidBody> items = new List<IRigidBody>();

                foreach (ILeafTaxon taxon in BodyTaxonomy.GetLeafDescendents())
                {
                    items.Add(taxon.Data as IRigidBody);
                }

                return new ReadOnlyCollection<IRigidBody>(items);
            }
        }

        /// <summary>
        /// A list of all of the environments in this simulation.
        /// <remarks>This retests live, if they move them about, the list changes.</remarks>
        /// </summary>
        [Browsable(false)]
        public IList<IEnvironment> Environments
        {
            get
            {
                List<IEnvironment> items = new List<IEnvironment>();

                foreach (ILeafTaxon taxon in EnvironmentTaxonomy.GetLeafDescendents())
                {
                    items.Add(taxon.Data as IEnvironment);
                }

                return new ReadOnlyCollection<IEnvironment>(items);
            }
        }

        /// <summary>
        /// Called on the worker thread for asynchronous runs and on the caller's thread for
        /// synchronous ones; e.Argument is _resetEvent in both cases.
        /// </summary>
        protected abstract void DoWork(object sender, DoWorkEventArgs e);

        /// <summary>
        /// Starts signaled. Pause resets it, and Record, Step and Stop set it; an AutoResetEvent
        /// lets one waiting thread through per Set and then resets itself, which is how a single
        /// Step advances a paused asynchronous run.
        /// </summary>
        [NoAutoInitialize]
        AutoResetEvent _resetEvent = new AutoResetEvent(true);

        /// <summary>
        /// Has no effect once the status is Stopped. Otherwise the bodies are marked with sc first,
        /// and only then is the status moved to Stopping.
        /// </summary>
        void Stop(SimulationCompletion sc)
        {
            if (CurrentStatus != SimulationStatus.Stopped)
            {
                UpdateSimulationDisposition(sc, null, null, this);

                SimulationStatus oldStatus = CurrentStatus;
                CurrentStatus = SimulationStatus.Stopping;

                // A paused asynchronous run may be blocked on the event, so it is released to let
                // DoWork return and reach the cleanup in its finally block.
                if (oldStatus == SimulationStatus.RecordingPaused)
                {
                    _resetEvent.Set(); // let the thread run so it can exit
                }
                else if (oldStatus == SimulationStatus.RecordingSynchronousPaused)
                {
                    // A paused synchronous run has no thread of its own, so its teardown is done
                    // here directly.
                    UninitializeSimulationRun();
                }
            }
        }

        public virtual void Stop()
        {
            Stop(SimulationCompletion.Aborted);
        }

        /// <summary>
        /// Switches between each running state and its paused twin, leaving Stopped and Stopping
        /// unchanged; resuming sets the event and pausing resets it, so the next wait on it blocks.
        /// </summary>
        public virtual void Pause()
        {
            switch (CurrentStatus)
            {
                case SimulationStatus.RecordingPaused:
                    CurrentStatus = SimulationStatus.Recording;
                    _resetEvent.Set();
                    break;
                case SimulationStatus.RecordingSynchronousPaused:
                    CurrentStatus = SimulationStatus.RecordingSynchronous;
                    _resetEvent.Set();
                    break;
                case SimulationStatus.Recording:
                    CurrentStatus = SimulationStatus.RecordingPaused;
                    _resetEvent.Reset();
                    break;
                case SimulationStatus.RecordingSynchronous:
                    CurrentStatus = SimulationStatus.RecordingSynchronousPaused;
                    _resetEvent.Reset();
                    break;
            }
        }

        public virtual void Record(bool synchronous)
        {
            try
            {
                switch (CurrentStatus)
                {
                    case SimulationStatus.Stopped:
                        // From Stopped the event is set first, so a run never starts out blocked
                        // by an earlier pause.
                        CurrentStatus = synchronous ? SimulationStatus.RecordingSynchronous : SimulationStatus.Recording;
                        _resetEvent.Set();
                        if (synchronous)
                        {
                            // The synchronous run calls the worker handler directly on this
                            // thread, so an exception it rethrows reaches the catch block below.
                            DoWorkEventArgs e = new DoWorkEventArgs(_resetEvent);
                            _backgroundWorker_DoWork(null, e);
                            CurrentStatus = SimulationStatus.Stopped;  // Deliberately not calling Stop(), which checks for current state = Stopped, which generates a warning.
                            UpdateSimulationDisposition(SimulationCompletion.CompletedSuccessfully, null, null, this);
                        }
                        else
                        {
                            // Throws if the worker is still busy with an earlier run, which the
                            // catch block below turns into a Crashed disposition.
                            _backgroundWorker.RunWorkerAsync(_resetEvent);
                        }
                        break;

                    case SimulationStatus.RecordingPaused:
                    case SimulationStatus.RecordingSynchronousPaused:
                        // Calling Record on a paused run resumes it by way of Pause's toggle; in
                        // Recording or Stopping, Record does nothing.
                        Pause();
                        break;
                }
            }
            catch (Exception exc)
            {
                UpdateSimulationDisposition(SimulationCompletion.Crashed, null,null, this);
                CurrentStatus = SimulationStatus.Stopped;
                Console.WriteLine("Simulation " + exc.Message);

                // With no completion subscriber the failure is rethrown to the caller; otherwise
                // it is delivered only through the event.
                if (SimulationCompleted == null)
                {
                    throw new InvalidOperationException(string.Format("Simulation failed.\n{0}", exc.Message), exc);
                }
                else
                {
                    SimulationCompleted(this, new SimulationEventArgs(
                                                 new InvalidOperationException(String.Format("Simulation failed.\n{0}", exc.Message),
                                                                               exc)));
                }
            }
        }

        public virtual void Step()
        {
            Step(false); // default to asynchronous
        }

        /// <summary>
        /// Stopped starts a run paused, a paused asynchronous run is released for one wait, a
        /// paused synchronous run gets one StepSafely, and the running and Stopping states are left
        /// alone.
        /// </summary>
        public virtual void Step(bool synchronous)
        {
            // Not counted here: StepSafely counts each step that actually runs.
            switch (CurrentStatus)
            {
                case SimulationStatus.Stopped:
                    if (synchronous)
                    {
                        // Set to the paused synchronous state before initialization, so that later
                        // Step calls go straight to StepSafely and Stop knows to tear down the run
                        // directly.
                        CurrentStatus = SimulationStatus.RecordingSynchronousPaused;
                        InitializeSimulationRun();
                        StepSafely();
                    }
                    else
                    {
                        CurrentStatus = SimulationStatus.RecordingPaused;
                        // Starting in RecordingPaused leaves the run waiting for further Step or
                        // Record calls if DoWork waits on the event.
                        _backgroundWorker.RunWorkerAsync(_resetEvent);
                    }
                    break;

                case SimulationStatus.RecordingPaused:
                    _resetEvent.Set();
                    break;

                case SimulationStatus.RecordingSynchronousPaused:
                    StepSafely();
                    break;
            }
        }

        [FenleLio.Framework.DisplayName("Current Simulation Status")]
        [Category("Simulation Parameters")]
        [Description("The current status of the simulation.")]
        [PropertyOrder(1)]
        public SimulationStatus CurrentStatus
        {
            get
            {
                // A plain int read is atomic, so no lock is needed here.
                return (SimulationStatus)_currentStatus;
            }
            private set
            {
                Interlocked.Exchange(ref _currentStatus, (int)value);
            }
        }

        [FenleLio.Framework.DisplayName("Simulation has Histories")]
        [Category("Simulation Parameters")]
        [Description("One or more of this simulations rigid bodies has a history.")]
        [PropertyOrder(2)]
        public bool HasHistory
        {
            get
            {
                // Rebuilds Bodies and asks each body in turn, stopping at the first that has a
                // history; with no bodies the result is false.
                foreach (IRigidBody rb in Bodies)
                {
                    if (rb.HasHistory)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Setup sits inside the try block, so a failure there is also marked Crashed and
                // still reaches the teardown in finally.
                InitializeSimulationRun();

                DoWork(sender, e);
            }
            catch (Exception exc)
            {
                UpdateSimulationDisposition(SimulationCompletion.Crashed,null,null, this);
                Console.WriteLine("DynamicSimulation " + exc.Message);
                // Under BackgroundWorker the rethrown exception arrives as e.Error in
                // RunWorkerCompleted; in a synchronous Record it goes to Record's catch block.
                throw new InvalidOperationException("Dynamic simulation time step calculation failed.", exc);
            }
            finally
            {
                // Runs on success and on failure, so the run registration and body cleanup happen
                // whichever way DoWork ends.
                UninitializeSimulationRun();
            }
        }

        /// <summary>
        /// The simulation run ID of the currently running simulation.
        /// May return null if a simulation is not currently running ( more likely if you are using the synchronous mode).
        /// </summary>
        public ISimulationRunID CurrentSimulationRun
        {
            get
            {
                return _currentRun;
            }
        }

        [NoAutoInitialize]
        private ISimulationRunID _currentRun;

        /// <summary>
        /// Starts a new simulation run: creates a new run ID, resets the step count and initializes every body for the run.
        /// </summary>
        protected virtual void InitializeSimulationRun()
        {
            FenleLio.Framework.Utilities.Debug.WriteLine(string.Format("Initializing simulation {0}", _id));

            // Each run gets a fresh Guid, which SimulationRuns and FindHistory later compare,
            // together with a display label built from the current local date and time.
            _currentRun = new SimulationRunID(System.Guid.NewGuid(), string.Format("Run at {0}, {1}",DateTime.Now.ToShortDateString(),DateTime.Now.ToShortTimeString()), System.DateTime.Now);
            _stepCount = 0;

            foreach (IRigidBody rb in Bodies)
            {
                rb.Initialize(this, _currentRun);
            }

            // starting is true, so this call registers the process-wide running simulation
            // (throwing if another live one exists) and stamps StartTime on each body's
            // disposition.
            UpdateSimulationDisposition(SimulationCompletion.NotCompleted, null, null, this, true);
        }

        /// <summary>
        /// Cleans up the histories generated from the last simulation run <remarks>This brings all the statistics back into memory.</remarks>
        /// </summary>
        protected virtual void UninitializeSimulationRun()
        {
            // The run ID is taken and cleared in one atomic step, so when Stop, the worker's
            // finally block and the synchronous path all reach this method, only the first does
            // the cleanup.
            if(System.Threading.Interlocked.Exchange(ref _currentRun, null) != null)
            {
                foreach (IRigidBody rb in Bodies)
                {
                    rb.Cleanup();
                }
                RaiseNotifyPersistableStateChanged();

                // Bodies already marked Crashed or Aborted keep that status, because the
                // disposition update changes only those still NotCompleted.
                UpdateSimulationDisposition(SimulationCompletion.CompletedSuccessfully, null, null, this);
                CurrentStatus = SimulationStatus.Stopped;
            }
        }

        /// <summary>
        /// Returns all the runs that have ever completed for this simulation,
        /// even if all the bodies don't survive (and therefore there is no history.
        /// </summary>
        public IList<ISimulationRunID> SimulationRuns
        {
            get
            {
                // Run IDs are gathered from every history of every body, keeping only the first
                // seen for each ID, so their order follows the body order and then the history
                // order.
                List<ISimulationRunID> ids = new List<ISimulationRunID>();

                foreach (IRigidBody rb in Bodies)
                {
                    foreach (IHistory hist in rb.Histories)
                    {
                        ISimulationRunID runID = FindRunID(hist);

                        // so we don't worry about skipped time steps we compare run IDs instead of history IDs.
                        bool foundMatch = false;
                        foreach (ISimulationRunID id in ids)
                        {
                            // A history without run ID metadata yields a default SimulationRunID
                            // from FindRunID and is compared by its ID like any other.
                            if (id.ID == runID.ID)
                            {
                                foundMatch = true;
                                break;
                            }
                        }

                        if (!foundMatch)
                        {
                            ids.Add(runID);
                        }
                    }
                }

                return ids;
            }
        }

        /// <summary>
        /// Holds one run Guid; Match has the shape of a Predicate&lt;Guid&gt;, so it can be passed
        /// to list searches.
        /// </summary>
        public class RunIDPredicate
        {
            private Guid _runID;

            public RunIDPredicate(Guid runID)
            {
                _runID = runID;
            }

            public bool Match(Guid rhs)
            {
                return _runID == rhs;
            }
        }

        /// <summary>
        /// Terminal statuses release the running-simulation slot, NotCompleted claims it, and every
        /// status is then written into each body's disposition along with errors, warnings and
        /// timing; Unknown changes no status and only adds the rest.
        /// </summary>
        protected void UpdateSimulationDisposition(SimulationCompletion sc, IEnumerable<ISimulationError> errorsToAdd, IEnumerable<ISimulationWarning> warningsToAdd, SimulationBase caller, bool starting = false)
        {
            if (caller == null)
                throw new ArgumentNullException("Caller argument cannot be null when updating simulation disposition");

            if ((sc == SimulationCompletion.CompletedSuccessfully)
                || (sc == SimulationCompletion.Aborted)
                || (sc == SimulationCompletion.Cancelled)
                || (sc == SimulationCompletion.Crashed))
            {
                // The slot is cleared only while it still points at this caller, so repeated
                // terminal calls are harmless and log only once.
                if (_runningSim != null && _runningSim.IsAlive && caller == (SimulationBase)_runningSim.Target)
                {
                    _runningSim = null;
                    FenleLio.Framework.Utilities.Debug.WriteLine(string.Format("Cleaning up simulation {0}", _id));
                }
            }
            else if (sc == SimulationCompletion.NotCompleted)
            {
                // The slot is static, so only one run at a time is allowed across all instances,
                // including a second start of the same one. The weak reference stops a collected
                // simulation from blocking it.
                if (_runningSim != null && _runningSim.IsAlive)
                {
                    throw new ApplicationException("Cannot run more than one simultaneous simulations in a process");
                }

                _runningSim = new WeakReference(caller);
            }

            foreach (IRigidBody body in Bodies)
            {
                ISimulationDisposition disp = body.CurrentDisposition;
                if (disp == null) continue;

                if (SimulationCompletion.Unknown != sc)
                {
                    // Only a NotCompleted disposition takes the new status, so the first terminal
                    // status recorded for a run is the one that stays.
                    if (SimulationCompletion.NotCompleted == disp.Status)
                    {
                        disp.Status = sc;
                    }
                }

                if (errorsToAdd != null)
                {
                    foreach (ISimulationError error in errorsToAdd)
                    {
                        disp.Errors.Add(error);
                    }
                }

                if (warningsToAdd != null)
                {
                    foreach (ISimulationWarning warning in warningsToAdd)
                    {
                        disp.Warnings.Add(warning);
                    }
                }

                if (starting)
                {
                    disp.StartTime = DateTime.Now;
                }
                
                // EndTime is overwritten on every call, so it marks the most recent update rather
                // than the run's true finish.
                disp.EndTime = DateTime.Now;

                double wallSeconds = (disp.EndTime - disp.StartTime).TotalSeconds;

                if (body.CurrentRunningHistory != null && body.CurrentRunningHistory.Count > 0)
                {
                    // Wall time divided by the entries in the running history, for example 12
                    // seconds over 400 entries gives 0.03 seconds per step; an empty or missing
                    // history leaves the old value.
                    disp.TimePerTimeStepSeconds = wallSeconds / body.CurrentRunningHistory.Count;
                }

                Process currentProcess = Process.GetCurrentProcess();
                double processSeconds = currentProcess.TotalProcessorTime.TotalSeconds;
                double elapsedSeconds = (DateTime.Now - currentProcess.StartTime).TotalSeconds;

                if (MathUtil.IsNotZero(elapsedSeconds) && System.Environment.ProcessorCount != 0)
                {
                    // Whole-process CPU time averaged over all cores since the process started,
                    // for example 40 CPU seconds after 20 wall seconds on 4 cores gives 40 / (20 ×
                    // 4) = 0.5.
                    disp.CPULoad = processSeconds / (elapsedSeconds * System.Environment.ProcessorCount);
                }
            }
        }

        static Guid _simulationDisposition = new Guid("{13452F80-CD48-44B8-8CF3-54A0E37F8E59}");

        /// <summary>
        /// Descriptor for the simulation disposition attached to the environment data that we wrote out.
        /// </summary>
        public static IVariableDescriptor SimulationDispositionDescriptor
        {
            // A new descriptor is built on each access, always with the same Guid, so descriptors
            // from different reads match by Guid.
            get
            {
                return new VariableDescriptor(_simulationDisposition, "Simulation Disposition", null);
            }
        }

        /// <summary>
        /// Shared by every simulation in the process and used only by UpdateSimulationDisposition
        /// to enforce a single running simulation.
        /// </summary>
        static WeakReference _runningSim = null;

        protected virtual void StepSafely()
        {
            bool hasComplete = true;
            bool hasReachedStop = false;

            // The body list is captured on the first step and reused by later calls, which saves
            // rebuilding it on every step.
            if (_bodies == null)
            {
                _bodies = Bodies;
            }

            foreach (IRigidBody rb in _bodies)
            {
                // hasComplete needs every body to have met its objective, while hasReachedStop
                // needs only one body at its stop conditions; with no bodies hasComplete stays
                // true and the first step stops the run.
                hasComplete &= rb.HasCompletedObjective;
                hasReachedStop |= rb.HasReachedStopConditions;
            }

            if (hasComplete || hasReachedStop)
            {
                Stop(SimulationCompletion.CompletedSuccessfully);
            }

            // The step is counted even when it triggered the stop.
            _stepCount++;
        }

        static Guid _runIDGuid = new Guid("F3845F2B-A99C-4EC3-8E50-7E9224C145AD");

        /// <summary>
        /// Returns the first history of rb whose run ID matches, or null when rb is null or no
        /// history matches.
        /// </summary>
        public static IHistory FindHistory(IRigidBody rb, Guid runID)
        {
            if (rb != null)
            {
                foreach (IHistory history in rb.Histories)
                {
                    if (SimulationBase.FindRunID(history).ID == runID)
                    {
                        return history;
                    }
                }
            }

            return null;
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);

            // The view moniker is read under the same key, and in the same place after the base
            // members, as SerializeCompoundTypeMembers writes it.
            reader.ReadSerializableInstance("SimulationView", this._simulationView);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("SimulationView", this._simulationView);
        }

        public static ISimulationRunID FindRunID(IHistory hist)
        {
            ISimulationRunID runID = null;
            // The run ID is stored in the history's metadata under the variable whose Guid
            // SimulationRunIDVariableDesc also uses.
            IVariable desc = hist.FindInMetadata(new VariableDescriptorPredicate(_runIDGuid).MatchByGuid);
            if (desc != null)
            {
                runID = desc.Value as ISimulationRunID;
            }

            // Never returns null: a missing variable, or a value that is not an ISimulationRunID,
            // both give a default run ID.
            if (runID == null)
            {
                return new SimulationRunID(); // null id.
            }

            return runID;
        }

        /// <summary>
        /// The descriptor to use when writing a run ID into history metadata, so that FindRunID can
        /// later find it by Guid.
        /// </summary>
        public static IVariableDescriptor SimulationRunIDVariableDesc
        {
            get
            {
                return new VariableDescriptor(_runIDGuid, "Run ID", null);
            }
        }

    }
}

/*
 * A user control that runs a list of dynamic simulations on worker threads and logs their progress
 * to a read-only text box. The caller fills SimulationTaxons, then Start reads the ParallelSims
 * preference and starts that many threads, each taking an interleaved slice of the list. A shared
 * lock makes the workers record one at a time. Each worker records its simulations in order and
 * polls their status. It logs simulation time about every thirty seconds and reports errors from
 * completion events or exceptions through WriteLine and the exception manager. WriteLine marshals
 * text onto the UI thread, so workers may call it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenleLio.Framework;
using FenleLio.ProductModel;
using System.Threading;
using System.Diagnostics;


namespace FenleLio.ProductModel.Client.Winforms
{
    public class RunInteractiveForm : UserControl
    {
        /// <summary>
        /// Every thread ever started by this control; the list is locked on itself whenever it is
        /// read or added to.
        /// </summary>
        List<Thread> _threads = new List<Thread>();
        /// <summary>
        /// Each worker holds this for its whole run, which serialises the workers.
        /// </summary>
        private readonly object _runLock = new object();
        private List<ILeafTaxon> _simulationTaxons;
        private IContext _ctxt;
        private bool _saveDB;
        public IList<ILeafTaxon> SimulationTaxons
        {
            get { return _simulationTaxons; }
        }

        public RunInteractiveForm(IContext ctxt, bool saveDB)
        {
            InitializeComponent();
            _simulationTaxons = new List<ILeafTaxon>();
            _ctxt = ctxt;
            _saveDB = saveDB;
        }

        /// <summary>
        /// Writes the text in a thread-safe fashion.  
        /// </summary>
        /// <param name="text">The text to write.  Should have a newline in it.</param>
        public void WriteLine(string text)
        {
            // Once the text box is disposed, for example after its tab closes, late output from
            // workers is dropped.
            if (_txtBox.IsDisposed)
                return;
            if (_txtBox.InvokeRequired)
            {
                // Invoke blocks the worker until the UI thread has appended the text. Disposal
                // racing the call, or a missing window handle, surfaces as the two exceptions
                // caught below, which are swallowed so logging cannot end a worker.
                try
                {
                    // Re-enters WriteLine on the UI thread, where InvokeRequired is false, so the
                    // text is appended there.
                    _txtBox.Invoke(new WriteLineDelegate(this.WriteLine), new object[] { text });
                }
                catch (ObjectDisposedException)
                { }
                catch (InvalidOperationException)
                { }
            }
            else
            {
                _txtBox.AppendText(text);
            }
        }
        private delegate void WriteLineDelegate(string txt);

        private void _btnStart_Click(object sender, System.EventArgs e)
        {
            // A click while an earlier start's threads still run starts nothing, so no simulation
            // is recorded twice at once.
            lock (_threads)
            {
                if (_threads.Exists(t => t.IsAlive))
                    return;
            }
            WriteLine(string.Format("\nStarting {0} Simulations", _simulationTaxons.Count));
            int numThreads;
            // A missing preference or a non-numeric one falls back to a single thread.
            if (!_ctxt.Preferences.ContainsKey("ParallelSims") || !int.TryParse((string)_ctxt.Preferences["ParallelSims"], out numThreads))
                numThreads = 1;
            // No more threads than simulations, so every thread has at least one to run.
            numThreads = System.Math.Min(numThreads, _simulationTaxons.Count);

            // Example: ParallelSims "3" with 7 simulations gives thread 0 indexes 0, 3, 6; thread
            // 1 indexes 1, 4; and thread 2 indexes 2, 5. With only 2 simulations, the cap leaves 2
            // threads.
            lock (_threads)
            {
                for (int i = 0; numThreads != i; ++i)
                {
                    // Thread i runs the simulations at i, i + numThreads, ..., so each simulation
                    // is handed to Record by one thread only; the threads take turns, as a process
                    // records one simulation at a time.
                    int first = i;
                    // The loop variable is copied to first because the lambda would otherwise
                    // capture the single i shared by all iterations and read its later value.
                    Thread t = new Thread(() => { lock (_runLock) RunSimulation(first, numThreads); });
                    _threads.Add(t);
                    t.Start();
                }
            }

        }

        private void _btnStopCurrent_Click(object sender, EventArgs e)
        {
        }

        private void _btnStopAll_Click(object sender, EventArgs e)
        {
        }

        

        private void RunInteractiveForm_Load(object sender, EventArgs e)
        {
        }

        private void RunInteractiveForm_Resize(object sender, EventArgs e)
        {
        }
        private void RunSimulation(int first, int step)
        {
            List<IDynamicSimulation> simulations = new List<IDynamicSimulation>();
            // Collects this worker's slice: starting at first, every step-th taxon.
            for (int k = first; k < _simulationTaxons.Count; k += step)
            {
                simulations.Add(_simulationTaxons[k].Data as IDynamicSimulation);
            }

            if (simulations.Count == 0)
                throw new InvalidOperationException("No dynamic simulations were found in the selection set.");

            // One handler is shared by every simulation in the slice. It flattens the
            // inner-exception chain with numbers from 1: outer A with inner B, whose inner is C,
            // logs "A", then "1. B", then "2. C".
            SimulationCompletedEventHandler completedHandler = delegate(Object o, SimulationEventArgs args)
            {
                if (args.Error != null)
                {
                    string message = args.Error.Message;
                    Exception ex = args.Error.InnerException;
                    for (int i = 1; ex != null; ex = ex.InnerException)
                    {
                        message += string.Format("\r\n\t\t{0}. {1}", i++, ex.Message);
                    }
                    WriteLine(string.Format("\r\n\tMessage: {0}", message));
                    ExceptionManager.Singleton.Publish(args.Error);
                }
            };

            try
            {
                UnitScaleManager mgr = UnitScaleManager.Current;
                UnitAttribute timeAttr = new UnitAttribute(BaseDimension.Time);
                int simnum = 1;
                foreach ( IDynamicSimulation sim in simulations )
                {
                    mgr.GetDisplayedFormat("Time", sim.EndTime);
                    // Subscribed before Record, so a completion raised during recording is caught.
                    sim.SimulationCompleted += completedHandler;
                    Stopwatch s = new Stopwatch();

                    s.Start();
                    sim.Record(false);
                    WriteLine(string.Format("\r\n\tStarting Simulation {0} of {1}", simnum, simulations.Count));
                    // Starting at zero makes the first poll log at once, since TickCount counts
                    // milliseconds since system start and is normally well past 30000.
                    int lastTickCount = 0;
                    while (sim.CurrentStatus != SimulationStatus.Ready)
                    {
                        if (Environment.TickCount - lastTickCount > 30000)      // once every thirty seconds or more
                        {
                            // Logs the first state-vector entry of the first body as simulation
                            // time, formatted as a Time value by the unit scale manager.
                            WriteLine(string.Format("\r\n\t\tSimulation time = {0}", mgr.GetDisplayedValue(timeAttr, sim.Bodies[0].SystemOfEquations.StateVector[0])));
                            lastTickCount = Environment.TickCount;
                        }
                        // Polls every 200 ms without holding up the UI thread, which only receives
                        // WriteLine calls.
                        Thread.Sleep(200);
                    }
                    s.Stop();
                    WriteLine(string.Format("\r\n\tFinished elapsed Time = {0}", s.Elapsed));
                    ++simnum;
                }
                WriteLine(string.Format("Finished " + simulations.Count.ToString() + " Simulations"));
            }
            catch (Exception ex)
            {
                WriteLine("RunAllCommand failed to run one or more simulations, see error below:" + ex.Message);
                // Published rather than rethrown, since this runs on a worker thread.
                ExceptionManager.Singleton.Publish(new InvalidOperationException("One or more simulations failed to run.", ex));
            }
            finally
            {
                // Unsubscribes from every simulation in the slice, including any never reached
                // after an exception. Each removal has its own try, so one failure does not skip
                // the rest.
                foreach (IDynamicSimulation sim in simulations)
                {
                    try
                    {
                        sim.SimulationCompleted -= completedHandler;
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the designer components; the base class then disposes
            // the child controls.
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
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._txtBox = new System.Windows.Forms.RichTextBox();
            this._btnStopCurrent = new System.Windows.Forms.Button();
            this._btnStopAll = new System.Windows.Forms.Button();
            this._btnStart = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _txtBox
            // 
            this._txtBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtBox.BackColor = System.Drawing.SystemColors.Window;
            this._txtBox.Location = new System.Drawing.Point(12, 12);
            this._txtBox.Name = "_txtBox";
            this._txtBox.ReadOnly = true;
            this._txtBox.Size = new System.Drawing.Size(792, 154);
            this._txtBox.TabIndex = 0;
            this._txtBox.Text = "";
            // 
            // _btnStopCurrent
            // 
            this._btnStopCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStopCurrent.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnStopCurrent.Location = new System.Drawing.Point(339, 171);
            this._btnStopCurrent.Name = "_btnStopCurrent";
            this._btnStopCurrent.Size = new System.Drawing.Size(108, 25);
            this._btnStopCurrent.TabIndex = 2;
            this._btnStopCurrent.Text = "Stop Current";
            this._btnStopCurrent.UseVisualStyleBackColor = true;
            this._btnStopCurrent.Click += new System.EventHandler(this._btnStopCurrent_Click);
            // 
            // _btnStopAll
            // 
            this._btnStopAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStopAll.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this._btnStopAll.Location = new System.Drawing.Point(453, 171);
            this._btnStopAll.Name = "_btnStopAll";
            this._btnStopAll.Size = new System.Drawing.Size(108, 25);
            this._btnStopAll.TabIndex = 3;
            this._btnStopAll.Text = "Stop All";
            this._btnStopAll.UseVisualStyleBackColor = true;
            this._btnStopAll.Click += new System.EventHandler(this._btnStopAll_Click);
            // 
            // _btnStart
            // 
            this._btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStart.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnStart.Location = new System.Drawing.Point(225, 171);
            this._btnStart.Name = "_btnStart";
            this._btnStart.Size = new System.Drawing.Size(108, 25);
            this._btnStart.TabIndex = 1;
            this._btnStart.Text = "Start";
            this._btnStart.UseVisualStyleBackColor = true;
            this._btnStart.Click += new System.EventHandler(this._btnStart_Click);
            // 
            // RunInteractiveForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._btnStart);
            this.Controls.Add(this._btnStopAll);
            this.Controls.Add(this._btnStopCurrent);
            this.Controls.Add(this._txtBox);
            this.Name = "RunInteractiveForm";
            this.Size = new System.Drawing.Size(817, 205);
            this.Load += new System.EventHandler(this.RunInteractiveForm_Load);
            this.Resize += new System.EventHandler(this.RunInteractiveForm_Resize);
            this.ResumeLayout(false);
        }
        #endregion

        private RichTextBox _txtBox;
        private Button _btnStopCurrent;
        private Button _btnStopAll;
        private Button _btnStart;
    }
}

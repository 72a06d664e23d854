/*
 * Connects a Windows Forms view to a list of dynamic simulations held as leaf taxa. It subscribes
 * to events on each simulation and its rigid bodies and asks the view to refresh its controls,
 * channel lists and chart. For charting it lists the x channels and y series found in the bodies'
 * recorded histories, then pulls (x, y) pairs with their ranges and units for a chosen series.
 * Transport buttons and time getters act only when exactly one simulation is loaded, while the
 * time setters write to all of them. Named plot presets are read once from an XML file named in
 * the application settings, and histories met while scanning are cached per body so repeated
 * lookups don't stack event handlers on them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.ProductModel.Client.Winforms.Properties;

namespace FenleLio.ProductModel.Client.Winforms
{
    /// <summary>
    /// Presenter for the IDynamicSimulationView interface
    /// </summary>
    public class DynamicSimulationViewPresenter : PresenterBase<IDynamicSimulationView>
    {
        /// <summary>
        /// Initializes a new instance of the DynamicSimulationViewPresenter class
        /// </summary>
        public DynamicSimulationViewPresenter()
        {
          // The handler is attached before anything can be added, so every simulation that enters
          // the list gets its events wired through simulations_CollectionChanged.
          _simulations = new ObservableList<ILeafTaxon>();
          _simulations.ObservableCollectionChanged += simulations_CollectionChanged;
          // Presets are read only here, so later edits to the preset file are not seen by this
          // presenter instance.
          LoadPresets();
        }

        /// <inheritdoc />
        public IList<ILeafTaxon> Simulations
        {
            // Callers add and remove simulations through this list; each change runs
            // simulations_CollectionChanged, which wires or unwires the simulation's and bodies'
            // events.
            get { return _simulations; }
        }

        /// <summary>
        /// A change can carry both new and old items, as a modified element may, so both lists are
        /// walked: the new items are attached and the old items detached. Each body attached adds
        /// one to _rbCount and each body detached takes one away. Any other action kind is ignored,
        /// with no view refresh.
        /// </summary>
        private void simulations_CollectionChanged(object sender, ObservableCollectionChangedEventArgs e)
        {
            if (ObservableCollectionChangedAction.Add == e.Action || ObservableCollectionChangedAction.Insert == e.Action || 
              ObservableCollectionChangedAction.ModifyElement == e.Action || ObservableCollectionChangedAction.Remove == e.Action)
            {
                if (null != e.NewItems)
                {
                    foreach (object obj in e.NewItems)
                    {
                        // Entries whose Data is not an IDynamicSimulation are kept in the list but
                        // get no handlers.
                        IDynamicSimulation sim = ((ILeafTaxon)obj).Data as IDynamicSimulation;
                        if (null != sim)
                        {
                            sim.ProgressChanged += simulation_ProgressChanged;
                            sim.SimulationCompleted += simulation_Completed;
                            sim.PropertyChanged += simulation_PropertyChanged;
                            foreach (IRigidBody rb in sim.Bodies)
                            {
                                // Property changes on bodies go to the same handler as the
                                // simulation's own, so any change on either refreshes the whole
                                // view.
                                rb.PropertyChanged += simulation_PropertyChanged;
                              ++_rbCount;
                            }
                        }
                    }
                }
                if (null != e.OldItems)
                {
                    foreach (object obj in e.OldItems)
                    {
                        IDynamicSimulation sim = ((ILeafTaxon)obj).Data as IDynamicSimulation;
                        if (null != sim)
                        {
                            sim.ProgressChanged -= simulation_ProgressChanged;
                            sim.SimulationCompleted -= simulation_Completed;
                            sim.PropertyChanged -= simulation_PropertyChanged;
                            foreach (IRigidBody rb in sim.Bodies)
                            {
                                rb.PropertyChanged -= simulation_PropertyChanged;
                                --_rbCount;
                            }
                        }
                    }
                }
                // View is null after OnCloseView, which lets the list be cleared during shutdown
                // without touching a closed view.
                if (null != View)
                {
                    View.UpdateControls();
                    View.UpdateChannelControls();
                    View.UpdateChart();
                    View.UpdateChartData();
                }
            }
        }

        /// <summary>
        /// Progress refreshes controls and the chart but not the channel lists.
        /// </summary>
        private void simulation_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (null != View)
            {
                View.UpdateControls();
                View.UpdateChart();
                View.UpdateChartData();
            }
        }

        private void simulation_Completed(object sender, SimulationEventArgs e)
        {
          if (null != View)
          {
            View.UpdateControls();
            // The view receives the completion arguments after its controls have been brought up
            // to date.
            View.SimulationCompleted(e);
          }
        }

        private void simulation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
          if (null != View)
          {
            View.UpdateControls();
            View.UpdateChannelControls();
            View.UpdateChart();
            View.UpdateChartData();
          }
        }

        /// <inheritdoc />
        public void GetChannels(out IDictionary<string, string> xChannels, out IList<FenleLio.Math.PersistableTuple<string, object, FenleLio.ProductModel.IHistory>> yChannels)
        {
          xChannels = new Dictionary<string, string>();
          yChannels = new List<FenleLio.Math.PersistableTuple<string, object, IHistory>>();

          foreach (var leaf in _simulations)
          {
            if (null != leaf)
            {
              IDynamicSimulation sim = leaf.Data as IDynamicSimulation;
              if (null != sim)
              {
                foreach (var rbTaxon in sim.BodyTaxonomy.GetLeafDescendents())
                {
                  List<string> names = new List<string>();
                  IRigidBody rb = rbTaxon.Data as IRigidBody ?? rbTaxon.Data as IRigidBody;
                  // GetHistories also caches each history and hooks its descriptor-change event.
                  IList<IHistory> histories = GetHistories(rb);
                  if (null != histories)
                  {
                    foreach (var history in histories)
                    {
                      if (null != history.RecordDescriptor)
                      {
                        // The descriptor list is read under the history's SyncRoot so writers that
                        // take the same lock cannot change it mid-enumeration.
                        lock (history.SyncRoot)
                        {
                          foreach (FenleLio.Math.IVariableDescriptor descriptor in history.RecordDescriptor)
                          {
                            names.Add(descriptor.Name);
                            if (!xChannels.ContainsKey(descriptor.Name))
                            {
                              xChannels.Add(descriptor.Name, descriptor.DisplayName);
                            }
                          }
                        }
                      }
                      // The label joins the simulation leaf name and the body taxon name with the
                      // root's separator; with a separator of '.', simulation "Sim1" and body
                      // "Wheel" give "Sim1.Wheel".
                      yChannels.Add(new FenleLio.Math.PersistableTuple<string, object, IHistory>(string.Format("{0}{1}{2}", leaf.Name, leaf.Root.FullnameSeparator, rbTaxon.Name), rbTaxon, history));
                    }
                  }
                }
              }
            }
          }
        }

        /// <inheritdoc />
        public IList<Tuple<double, double>> GetSeriesData(string xChannel, object histInfo, string yChannel, out double xMin, out double xMax, out double yMin, out double yMax,
          out string xUnits, out UnitDefinition yUnitDef, out string yDisplayName)
        {
          List<Tuple<double, double>> result = new List<Tuple<double, double>>();

          // The ranges start inverted so the first record sets both ends; with no records xMin
          // stays double.MaxValue and xMax double.MinValue, which the caller has to handle.
          xMin = double.MaxValue;
          xMax = double.MinValue;
          yMin = double.MaxValue;
          yMax = double.MinValue;
          xUnits = "";
          yUnitDef = null;
          yDisplayName = "";
          var tuple = histInfo as FenleLio.Math.PersistableTuple<string, object, FenleLio.ProductModel.IHistory>;
          if (null != tuple)
          {
            IHistory hist = tuple.Item3;
            if (null != hist && null != hist.RecordDescriptor)
            {
              // Both channels are found by name in the same record descriptor, and each record is
              // indexed by those positions.
              int xIndex = hist.RecordDescriptor.FindIndex(new FenleLio.Math.VariableDescriptorPredicate(xChannel).MatchByName);
              int yIndex = hist.RecordDescriptor.FindIndex(new FenleLio.Math.VariableDescriptorPredicate(yChannel).MatchByName);
              if (-1 != xIndex && -1 != yIndex)
              {
                // The variable is reused for the y descriptor below; only descriptors carrying a
                // UnitsAttribute give a dimension name.
                FenleLio.Math.IStateVariableDescriptor xvd = hist.RecordDescriptor[xIndex] as FenleLio.Math.IStateVariableDescriptor;
                if (null != xvd && null != xvd.UnitsAttribute)
                {
                  xUnits = xvd.UnitsAttribute.DimensionName;
                }
                string unitsDim = "";
                xvd = hist.RecordDescriptor[yIndex] as FenleLio.Math.IStateVariableDescriptor;
                if (null != xvd && null != xvd.UnitsAttribute)
                {
                  unitsDim = xvd.UnitsAttribute.DimensionName;
                }
                // Records are enumerated under the history's SyncRoot, so writers that take the
                // same lock cannot append mid-read.
                lock (hist.SyncRoot)
                {
                  foreach (FenleLio.Math.IRecord<double> record in hist)
                  {
                    double x = record[xIndex];
                    double y = record[yIndex];
                    result.Add(new Tuple<double, double>(x, y));
                    xMin = System.Math.Min(xMin, x);
                    xMax = System.Math.Max(xMax, x);
                    yMin = System.Math.Min(yMin, y);
                    yMax = System.Math.Max(yMax, y);
                  }
                }
                if (!string.IsNullOrEmpty(unitsDim))
                {
                  double factor;
                  // The unit is chosen from the largest y value; the scale factor is discarded, so
                  // the returned points stay in the recorded units and only the label changes.
                  yUnitDef = UnitScaleManager.Current.SelectUnitDefinition(unitsDim, yMax, out factor);
                }
                yDisplayName = yChannel;
                // For example, channel "vx" whose chosen unit has the symbol "m/s" becomes "vx
                // [m/s]".
                if (null != yUnitDef && !string.IsNullOrEmpty(yUnitDef.Symbol))
                {
                  yDisplayName += string.Format(" [{0}]", yUnitDef.Symbol);
                }
                // With any body count other than one, the label adds the series source and
                // descriptor name, e.g. "vx [m/s] => Sim1.Wheel, Run2", so curves from different
                // bodies can be told apart.
                if (1 != _rbCount)
                {
                  yDisplayName += string.Format(" => {0}, {1}", tuple.Item1, hist.RecordDescriptor.Name);
                }
              }
            }
          }

          return result;
        }

        /// <inheritdoc />
        public void SeriesCheckChanged()
        {
          // Only the plotted data is refreshed; controls and channel lists stay as they are.
          View.UpdateChartData();
        }
        /// <summary>
        /// Gets the title
        /// </summary>
        public string Title
        {
            // For each simulation, the first body whose last history has a non-empty descriptor
            // name sets the result; the break leaves only the body loop, so a later simulation
            // overwrites an earlier one. The appended ", " is then cut at its last comma: "Run2, "
            // becomes "Run2", giving "Simulation: Run2". The fallback text holds no comma and is
            // kept whole.
            get
            {
                string result = "<description not available>";
                foreach (var taxon in _simulations)
                {
                    if (null != taxon)
                    {
                        IDynamicSimulation sim = taxon.Data as IDynamicSimulation;
                        if (null != sim)
                        {
                            foreach (IRigidBody rb in sim.Bodies)
                            {
                                IList<IHistory> histories = GetHistories(rb);
                                if (null != histories && 0 != histories.Count)
                                {
                                    IHistory hist = histories[histories.Count - 1];
                                    if (null != hist && null != hist.RecordDescriptor && 0 != hist.RecordDescriptor.Name.Length)
                                    {
                                        result = hist.RecordDescriptor.Name + ", ";
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                int ic = result.LastIndexOf(',');
                if (ic > 0)
                    result = result.Remove(ic);
                return string.Format("Simulation: {0}", result);
            }
        }
        /// <summary>
        /// Gets the time stamp of the last recorded point
        /// </summary>
        public double Time
        {
            get
            {
                double time = 0.0;
                // Works only with exactly one simulation; otherwise, or if no time column or
                // record exists, 0.0 is returned.
                if (1 == _simulations.Count && null != _simulations[0] && null != _simulations)
                {
                    IDynamicSimulation sim = _simulations[0].Data as IDynamicSimulation;
                    if (null != sim && sim.Bodies.Count > 0)
                    {
                        // Only the first body's current running history is read.
                        IHistory hist = sim.Bodies[0].CurrentRunningHistory;
                        if (null != hist && null != hist.RecordDescriptor)
                        {
                            if (0 != hist.Count)
                            {
                                // The time column is found by its descriptor GUID rather than by
                                // name, and the value comes from the newest record.
                                int index = hist.RecordDescriptor.FindIndex(new FenleLio.Math.VariableDescriptorPredicate(FenleLio.Math.State.TimeDescriptorGuid).MatchByGuid);
                                if (-1 != index)
                                {
                                    time = hist[hist.Count - 1][index];
                                }
                            }
                        }
                    }
                }
                return time;
            }
        }

        /// <summary>
        /// Gets or sets the time step of the simulation
        /// </summary>
        public double TimeStep
        {
            get
            {
                double result = 0.0;
                // The getter reports a value only for a single simulation and returns 0.0 when
                // none or several are loaded.
                if (1 == _simulations.Count && null != _simulations[0] && null != _simulations)
                {
                    IDynamicSimulation sim = _simulations[0].Data as IDynamicSimulation;
                    if (null != sim)
                    {
                        result = sim.TimeStep;
                    }
                }
                return result;
            }
            set
            {
                // The setter writes to every non-null entry with a hard cast, so an entry whose
                // Data is not an IDynamicSimulation throws.
                foreach (var taxon in _simulations)
                {
                    if (null != taxon)
                    {
                        IDynamicSimulation sim = (IDynamicSimulation)taxon.Data;
                        sim.TimeStep = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the begin time
        /// </summary>
        public double BeginTime
        {
            get
            {
                double result = 0.0;
                // Same single-simulation rule as TimeStep: 0.0 for zero or several simulations.
                if (1 == _simulations.Count && null != _simulations[0])
                {
                    IDynamicSimulation sim = null;
                    if (null != _simulations[0])
                    {
                        sim = _simulations[0].Data as IDynamicSimulation;
                    }
                    if (null != sim)
                    {
                        result = sim.BeginTime;
                    }
                }
                return result;
            }
            set
            {
                // Applied to every non-null entry with a hard cast, as in TimeStep.
                foreach (var taxon in _simulations)
                {
                    if (null != taxon)
                    {
                        IDynamicSimulation sim = (IDynamicSimulation)taxon.Data;
                        sim.BeginTime = value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the end time
        /// </summary>
        public double EndTime
        {
            get
            {
                double result = 0.0;
                // Same single-simulation rule as BeginTime; 0.0 for zero or several simulations.
                if (1 == _simulations.Count && null != _simulations[0])
                {
                    IDynamicSimulation sim = null;
                    if (null != _simulations[0])
                    {
                        sim = _simulations[0].Data as IDynamicSimulation;
                    }
                    if (null != sim)
                    {
                        result = sim.EndTime;
                    }
                }
                return result;
            }
            set
            {
                // Applied to every non-null entry with a hard cast, as in TimeStep.
                foreach (var taxon in _simulations)
                {
                    if (null != taxon)
                    {
                        IDynamicSimulation sim = (IDynamicSimulation)taxon.Data;
                        sim.EndTime = value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets a list of preset names
        /// </summary>
        public IList<string> Presets
        {
          get
          {
            // Names come back in the order the Plot elements appear in the preset file.
            List<string> names = new List<string>();

            foreach (PresetPlot plot in _presets)
            {
              names.Add(plot._name);
            }

            return names;
          }
        }

        private FenleLio.Framework.ObservableList<ILeafTaxon> _simulations;
        private List<PresetPlot> _presets = new List<PresetPlot>();
        /// <summary>
        /// Per body, the histories already seen by GetHistories; GetHistories uses this to know
        /// which histories already carry its descriptor-change handler.
        /// </summary>
        private Dictionary<IRigidBody, IList<IHistory>> _cachedHistories = new Dictionary<IRigidBody, IList<IHistory>>();
        /// <summary>
        /// Running total of bodies attached through simulations_CollectionChanged; GetSeriesData
        /// compares it with one.
        /// </summary>
        private int _rbCount = 0;

        private void LoadPresets()
        {
          _presets.Clear();

          // The setting names the file; it has to exist both as given, relative to the current
          // directory, and when combined with the entry assembly's directory, and the combined
          // path is the one loaded.
          string presetFile = System.Configuration.ConfigurationManager.AppSettings["Plot2dPresetFile"];
          if (!string.IsNullOrEmpty(presetFile))
          {
            if (System.IO.File.Exists(presetFile))
            {
              string fullpath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
              fullpath = System.IO.Path.Combine(fullpath, presetFile);
              if (System.IO.File.Exists(fullpath))
              {
                XmlDocument doc = new XmlDocument();
                doc.Load(fullpath);

                // Each Plot child of the root element becomes one preset. Name, XAxis and Series
                // are read without checks, so a missing one throws; SecondarySeries and
                // EqualScales are optional.
                foreach (XmlNode plotNode in doc.DocumentElement.SelectNodes("./Plot"))
                {
                  PresetPlot plot = new PresetPlot();
                  plot._name = plotNode.Attributes["Name"].Value;
                  plot._xAxis = plotNode.Attributes["XAxis"].Value;
                  // Series are split on either '|' or ';', so "x|y;z" gives three names.
                  plot._series = plotNode.Attributes["Series"].Value.Split(new char[] { '|', ';' });
                  XmlAttribute att = plotNode.Attributes["SecondarySeries"];
                  if (null != att)
                  {
                    plot._secondarySeries = att.Value.Split(new char[] { '|', ';' });
                  }
                  att = plotNode.Attributes["EqualScales"];
                  if (null != att)
                  {
                    // bool.Parse accepts only "true" or "false" in any letter case and throws on
                    // other text; when the attribute is absent the value stays false.
                    plot._equalScales = bool.Parse(att.Value);
                  }

                  _presets.Add(plot);
                }
              }
            }
          }
        }

        /// <summary>
        /// Returns the body's histories, or null for a null body, a null list or an empty list.
        /// Each history is recorded in _cachedHistories and gets hist_ChannelDescriptorsChanged
        /// attached. A history already in the cache is first detached and then attached again, so
        /// calling this from GetChannels, Title and MaxHistoryTime over and over leaves one handler
        /// per cached history.
        /// </summary>
        private IList<IHistory> GetHistories(IRigidBody rb)
        {
          IList<IHistory> histories = null;
          if (null != rb && null != rb.Histories)
          {
            if (0 != rb.Histories.Count)
            {
              histories = rb.Histories;
            }
            IList<IHistory> cachedHists = null;
            // TryGetValue leaves cachedHists null for a body not yet seen, which sends every
            // history down the add path below.
            _cachedHistories.TryGetValue(rb, out cachedHists);
            if (null != histories)
            {
              foreach (IHistory hist in histories)
              {
                IHistory cachedHist = null;
                int ic = -1;
                if (null != cachedHists && cachedHists.Contains(hist))
                {
                  ic = cachedHists.IndexOf(hist);
                  cachedHist = cachedHists[ic];
                }
                if (null != cachedHist)
                {
                  hist.ChannelDescriptorsChanged -= hist_ChannelDescriptorsChanged;
                }
                if (!_cachedHistories.ContainsKey(rb))
                {
                  _cachedHistories.Add(rb, new List<FenleLio.ProductModel.IHistory>());
                }
                if (ic < 0)
                {
                  _cachedHistories[rb].Add(hist);
                }
                else
                {
                  // A history already cached is written back at its own index, so the cache list
                  // keeps its order and length.
                  _cachedHistories[rb][ic] = hist;
                }
                if (null != hist)
                {
                  hist.ChannelDescriptorsChanged += hist_ChannelDescriptorsChanged;
                }
              }
            }
          }
          return histories;
        }

        /// <summary>
        /// A change to a history's channel descriptors can add or remove channels, so the channel
        /// lists are rebuilt along with controls and chart.
        /// </summary>
        void hist_ChannelDescriptorsChanged(object sender, EventArgs e)
        {
          if (null != View)
          {
            View.UpdateControls();
            View.UpdateChannelControls();
            View.UpdateChart();
            View.UpdateChartData();
          }
        }

        private void RemoveHistory(IRigidBody rb)
        {
          _cachedHistories.Remove(rb);
        }

        /// <inheritdoc />
        public PresetPlot GetPreset(string name)
        {
            // The first preset whose name matches exactly, with case counting, is returned. When
            // none matches, a default PresetPlot comes back with null name, axis and series arrays
            // and _equalScales false.
            foreach (PresetPlot plot in _presets)
            {
                if (plot._name == name)
                {
                    return plot;
                }
            }
            return new PresetPlot();
        }

        /// <inheritdoc />
        public override void OnViewReady()
        {
            base.OnViewReady();
        }

        /// <inheritdoc />
        public void OnCloseView()
        {
            // View is cleared before the list so the collection-change handler skips its view
            // refresh while the simulations are removed.
            View = null;
            Simulations.Clear();
            base.CloseView();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The base disposal runs first, then the close sequence clears the simulations and
            // closes the view.
            base.Dispose(disposing);
            if (disposing)
                OnCloseView();
        }

        /// <inheritdoc />
        public bool HasHistory
        {
            get
            {
              // True when every simulation entry holds at least one non-null body and all of its
              // non-null bodies report HasHistory. With no simulations it is true; entries that
              // are null or hold no simulation are skipped.
              bool result = true;
              bool histFound = true;
              foreach (var taxon in _simulations)
              {
                if (null != taxon)
                {
                  IDynamicSimulation sim = taxon.Data as IDynamicSimulation;
                  if (null != sim)
                  {
                    bool found = false;
                    bool hist = true;
                    foreach (IRigidBody body in sim.Bodies)
                    {
                      if (null != body)
                      {
                        found = true;
                        hist = hist && body.HasHistory;
                      }
                    }
                    result &= found;
                    histFound &= hist;
                  }
                }
              }
              return (result && histFound);
            }
        }

        /// <inheritdoc />
        public bool IsRecording
        {
          get
          {
            // Requires exactly one simulation, in Running, Paused, InManualStep or Recording
            // state; with zero or several entries the result is false.
            bool result = (1 == _simulations.Count);
            foreach (var taxon in _simulations)
            {
              if (null != taxon)
              {
                IDynamicSimulation sim = taxon.Data as IDynamicSimulation;
                if (null != sim)
                {
                  result = result && (null != _simulations && (SimulationStatus.Running == sim.CurrentStatus ||
                                                               SimulationStatus.Paused == sim.CurrentStatus ||
                                                               SimulationStatus.InManualStep == sim.CurrentStatus
                                                               || SimulationStatus.Recording == sim.CurrentStatus));
                }
              }
            }
            return result;
          }
        }

        /// <inheritdoc />
        public double MaxHistoryTime()
        {
            // The latest time stamp over every history of every body of every simulation, found by
            // the time descriptor GUID in each history's last record. The start value of 0.0 means
            // histories that hold only negative times still give 0.0, as do no histories at all.
            double result = 0.0;
            foreach (var taxon in _simulations)
            {
                if (null != taxon)
                {
                    IDynamicSimulation sim = taxon.Data as IDynamicSimulation;
                    if (null != sim)
                    {
                        foreach (IRigidBody rb in sim.Bodies)
                        {
                            IList<IHistory> histories = GetHistories(rb);
                            if (null != histories)
                            {
                                foreach (FenleLio.ProductModel.IHistory hist in histories)
                                {
                                    if (null != hist.RecordDescriptor)
                                    {
                                        if (0 != hist.Count)
                                        {
                                            int index = hist.RecordDescriptor.FindIndex(new FenleLio.Math.VariableDescriptorPredicate(FenleLio.Math.State.TimeDescriptorGuid).MatchByGuid);
                                            if (-1 != index)
                                            {
                                                double time = hist[hist.Count - 1][index];
                                                result = System.Math.Max(result, time);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        #region Sim event handlers
        /// <inheritdoc />
        public void StopPressed()
        {
            // StopEnabled allows a stop only for a single simulation that is not Ready, so the
            // loop stops just that one.
            if (StopEnabled)
            {
                foreach (var taxon in _simulations)
                {
                    if (null != taxon)
                    {
                        ((IDynamicSimulation)taxon.Data).Stop();
                    }
                }
                View.UpdateControls();
            }
        }
        /// <inheritdoc />
        public void RecordPressed()
        {
          // Record acts only on a single simulation; with none or several, the press is ignored.
          if (1 != _simulations.Count || null == _simulations[0])
          {
            return;
          }
          if (null != _simulations)
          {
            IDynamicSimulation sim = _simulations[0].Data as IDynamicSimulation;
            if (null != sim)
            {
              // Works as a toggle: a Ready simulation starts recording, and one that is Running,
              // Paused, Recording or in manual step is paused. Other states change nothing but
              // still refresh the controls.
              switch (sim.CurrentStatus)
              {
                case SimulationStatus.Ready:
                  sim.Record(false);
                  break;

                case SimulationStatus.Running:
                case SimulationStatus.Paused:
                case SimulationStatus.Recording:
                case SimulationStatus.InManualStep:
                  sim.Pause();
                  break;
              }
              View.UpdateControls();
            }
          }
        }
        /// <inheritdoc />
        public void StepPressed()
        {
          if (1 != _simulations.Count || null == _simulations[0])
          {
            return;
          }
          if (null != _simulations[0])
          {
            IDynamicSimulation sim = _simulations[0].Data as IDynamicSimulation;
            if (null != sim)
            {
              // These are the same states StepEnabled reports, so a press only steps when the step
              // button would be enabled.
              if (SimulationStatus.Paused == sim.CurrentStatus ||
                  SimulationStatus.InManualStep == sim.CurrentStatus ||
                  sim.CurrentStatus == SimulationStatus.Ready)
              {
                sim.Step();
              }
            }
          }
        }

        /// <inheritdoc />
        public bool TimeEnabled
        {
            get
            {
              if (1 != _simulations.Count || null == _simulations[0])
              {
                return false;
              }

              IDynamicSimulation sim = null;
              if (null != _simulations[0])
              {
                sim = _simulations[0].Data as IDynamicSimulation;
              }
              // Time fields can be edited only while the single simulation is Ready.
              return (null != sim && (SimulationStatus.Ready == sim.CurrentStatus));
            }
        }

        /// <inheritdoc />
        public bool StopEnabled
        {
            get
            {
              if (1 != _simulations.Count || null == _simulations[0])
              {
                return false;
              }

              IDynamicSimulation sim = null;
              if (null != _simulations[0])
              {
                sim = _simulations[0].Data as IDynamicSimulation;
              }
              // Stop is offered for a single simulation in any state but Ready.
              return (null != sim && SimulationStatus.Ready != sim.CurrentStatus);
            }
        }
        /// <inheritdoc />
        public bool RecordEnabled
        {
          get
          {
            // Unlike the other flags, this one checks only the count, so the button is enabled
            // even when the one entry is null or holds no simulation.
            return (1 == _simulations.Count);
          }
        }
        /// <inheritdoc />
        public bool StepEnabled
        {
            get
            {
              if (1 != _simulations.Count || null == _simulations[0])
              {
                return false;
              }

              IDynamicSimulation sim = null;
              if (null != _simulations[0])
              {
                sim = _simulations[0].Data as IDynamicSimulation;
              }
              return (null != sim && (SimulationStatus.Ready == sim.CurrentStatus || 
                                      SimulationStatus.Paused == sim.CurrentStatus || 
                                      SimulationStatus.InManualStep == sim.CurrentStatus));
            }
        }
        /// <inheritdoc />
        public System.Drawing.Image RecordImage
        {
          get
          {
            if (1 != _simulations.Count || null == _simulations[0])
            {
              return Resources.Record;
            }

            IDynamicSimulation sim = null;
            if (null != _simulations[0])
            {
              sim = _simulations[0].Data as IDynamicSimulation;
            }
            if (null != sim)
            {
              // The pause image is shown while the single simulation is Running or Recording;
              // every other case shows the record image.
              if (SimulationStatus.Running == sim.CurrentStatus || SimulationStatus.Recording == sim.CurrentStatus)
              {
                return Resources.RecPause;
              }
            }
            return Resources.Record;
          }
        }
        /// <inheritdoc />
        public System.Drawing.Image StepImage
        {
          get
          {
            return Resources.RecordStep;
          }
        }
        #endregion

        /// <summary>
        /// A preset plot configuration
        /// </summary>
        public struct PresetPlot
        {
            /// <summary>
            /// Set from the preset file by LoadPresets; _series and _secondarySeries hold the names
            /// split on '|' or ';', and _secondarySeries stays null when the attribute is absent.
            /// </summary>
            public string _name;
            public bool _equalScales;
            public string _xAxis;
            public string[] _series;
            public string[] _secondarySeries;
        }
    }
}

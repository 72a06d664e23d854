/*
 * Provides a WinForms control with simulation buttons, time boxes and a ZedGraph chart of channel
 * histories, all driven through a presenter that the constructor pairs with this view. Toolbar and
 * menu handlers forward to the presenter, which answers through the IDynamicSimulationView
 * methods; the Update methods re-queue themselves on the UI thread when needed. A tree of
 * X-channel roots with Y-channel children stores each series' axis choice in the node image index.
 * UpdateChartData reads that tree, fetches and unit-converts series, and fills three shared
 * Extent1d bounds. UpdateScale then pads those bounds and merges them with the axis ranges
 * according to the autoscale and equal-scale items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using FenleLio.Math;
using FenleLio.ProductModel;
using ZedGraph;

namespace FenleLio.ProductModel.Client.Winforms {
public class DynamicSimulationView : UserControl, IDynamicSimulationView {
	private DynamicSimulationViewPresenter _presenter;

	/// <summary>
	/// Builds the designer controls first, then creates the presenter and points it back at this
	/// view, so presenter callbacks reach the Update methods below. The seven colors fill
	/// seriesColors, whose length comes from the static maxSeries; UpdateChartData cycles through
	/// them by series index.
	/// </summary>
	public DynamicSimulationView() {
		InitializeComponent();
		_presenter = new DynamicSimulationViewPresenter();
		_presenter.View = this;			// cross reference

		seriesColors[0] = Color.Black; 
		seriesColors[1] = Color.Red; 
		seriesColors[2] = Color.Blue; 
		seriesColors[3] = Color.Green;  
		seriesColors[4] = Color.Magenta; 
		seriesColors[5] = Color.Gold; 
		seriesColors[6] = Color.Cyan; 
	}

	public DynamicSimulationViewPresenter Presenter { get { return _presenter; } }

	#region View overrides
	/// <summary>
	/// Presets are read from the presenter before OnViewReady is called. Each preset becomes a
	/// button whose Name is the preset's own text, which PresetPlot_Click hands back to GetPreset.
	/// </summary>
	protected override void OnLoad(EventArgs e) {
		// Load presets
		var ddm = new ToolStripDropDown();
		foreach (var p in _presenter.Presets) {
			var tsb = new ToolStripButton(p, null, PresetPlot_Click, p);
			ddm.Items.Add(tsb);
		}
		_presetPlots.DropDown = ddm;
		_presenter.OnViewReady();
		_checkedPlotChannels.AfterSelect += _checkedPlotChannels_AfterSelect;
	}

	/// <summary>
	/// The tree's SelectedImageIndex applies to nodes that set only ImageIndex, so copying the
	/// chosen node's image keeps its axis icon from switching to the tree default of image 0 while
	/// it is selected.
	/// </summary>
	private void _checkedPlotChannels_AfterSelect(object sender, TreeViewEventArgs e) {
		_checkedPlotChannels.SelectedImageIndex = e.Node.ImageIndex;
		_checkedPlotChannels.SelectedImageKey = e.Node.ImageKey;
	}

	/// <summary>
	/// Applies a named preset to the channel controls. The X channel becomes the first combo item
	/// whose key or display text matches the preset's _xAxis pattern; if none match, the selection
	/// is left as it was.
	/// </summary>
	private void PresetPlot_Click(object sender, EventArgs e) {
		var tsb = sender as ToolStripButton;
		if (tsb != null) {
			var name = tsb.Name;
			if (!string.IsNullOrEmpty(name)) {
				var p = _presenter.GetPreset(name);
				var xReg = new Regex(p._xAxis);
				// set x axis channel
				foreach (KeyValuePair<string, string> kvp in this._xAxisChannel.Items) {
					if (xReg.IsMatch(kvp.Key) || xReg.IsMatch(kvp.Value)) {
						this._xAxisChannel.SelectedItem = kvp;
						break;
					}
				}
				// set series channels
				foreach (TreeNode tn in this._checkedPlotChannels.Nodes) {
					PlotAxis i = PlotAxis.Neither;
					foreach (string pattern in p._series) {
						var reg = new Regex(pattern);
						if (reg.IsMatch(tn.Text)) {
							i = PlotAxis.Primary;
							break;
						}
					}
					if (p._secondarySeries != null) {
						foreach (string pattern in p._secondarySeries) {
							var regSecond = new Regex(pattern);
							if (regSecond.IsMatch(tn.Text)) {
								i = PlotAxis.Secondary;
								break;
							}
						}
					}
					if (tn.ImageIndex != (int)i || tn.Nodes.Cast<TreeNode>().Any(c => c.ImageIndex != (int)i)) {
						tn.ImageIndex = (int)i;
						tn.SelectedImageIndex = (int)i;
						foreach (TreeNode child in tn.Nodes) {
							child.ImageIndex = (int)i;
							child.SelectedImageIndex = (int)i;
						}
					}
				}
				// Sets equal scales from the preset and fits the axes straight to the current
				// bounds, then asks the presenter to react to the new series choices.
				SetEqualScales(p._equalScales, true);
				_presenter.SeriesCheckChanged();
			}
		}
	}
	#endregion

	#region View Events
	private void _buttonStop_Click(object sender, EventArgs e) {
		Presenter.StopPressed();
	}

	private void _buttonRecord_Click(object sender, EventArgs e) {
		try {
			Presenter.RecordPressed();
		} catch (Exception ex) {
			MessageBox.Show("Error occurred during simulation.\n\n" + ex.Message, "Tempest Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	private void _buttonStep_Click(object sender, EventArgs e) {
		Presenter.StepPressed();
	}

	#region Chart
	/// <summary>
	/// Sets the three axis ranges from the bounds that UpdateChartData gathered. With forceToData
	/// the padded data extents replace the ranges outright; otherwise only axes whose autoscale
	/// item is checked are widened to include the data, never narrowed, so a zoomed-out view stays
	/// wider than the data.
	/// </summary>
	private void UpdateScale(bool forceToData) {
		var pane = _graphHistory.GraphPane;
		double xMin = pane.XAxis.Scale.Min;
		double xMax = pane.XAxis.Scale.Max;
		double yMin = pane.YAxis.Scale.Min;
		double yMax = pane.YAxis.Scale.Max;
		double y2Min = pane.Y2Axis.Scale.Min;
		double y2Max = pane.Y2Axis.Scale.Max;
		double xDataMin = _xAxisBound.Min;
		double xDataMax = _xAxisBound.Max;
		double yDataMin = _yAxisBound.Min;
		double yDataMax = _yAxisBound.Max;
		double y2DataMin = _y2AxisBound.Min;
		double y2DataMax = _y2AxisBound.Max;
		// Pads each data extent by 2% of the larger of its span and its max so curves do not touch
		// the frame. Example: x data 0..10 gives padding = max(10, 10) * 0.02 = 0.2, so the range
		// becomes -0.2..10.2. Using the max as well keeps a flat series such as 5..5 from getting
		// zero padding.
		double padding = System.Math.Max(xDataMax - xDataMin, xDataMax) * 0.02;
		xDataMax += padding;
		xDataMin -= padding;
		padding = System.Math.Max(yDataMax - yDataMin, yDataMax) * 0.02;
		yDataMax += padding;
		yDataMin -= padding;
		padding = System.Math.Max(y2DataMax - y2DataMin, y2DataMax) * 0.02;
		y2DataMax += padding;
		y2DataMin -= padding;
		if (forceToData) {
			xMin = xDataMin;
			xMax = xDataMax;
			yMin = yDataMin;
			yMax = yDataMax;
			y2Min = y2DataMin;
			y2Max = y2DataMax;
		} else {
			if (autoScaleXandYToolStripMenuItem.Checked || autoScaleXToolStripMenuItem.Checked) {
				xMin = System.Math.Min(xDataMin, xMin);
				xMax = System.Math.Max(xDataMax, xMax);
			}
			if (autoScaleXandYToolStripMenuItem.Checked || autoScaleYToolStripMenuItem.Checked) {
				yMin = System.Math.Min(yDataMin, yMin);
				yMax = System.Math.Max(yDataMax, yMax);
				y2Min = System.Math.Min(y2DataMin, y2Min);
				y2Max = System.Math.Max(y2DataMax, y2Max);
			}
		}
		// A range of exactly 0..0 on an axis becomes 0..1 so the axis never has zero width.
		if (0.0 == xMax && 0.0 == xMin) xMax = 1.0;
		if (0.0 == yMax && 0.0 == yMin) yMax = 1.0;
		if (0.0 == y2Max && 0.0 == y2Min) y2Max = 1.0;
		// Equal scales makes one data unit cover the same pixel length on X and Y by stretching
		// whichever axis is too short about its midpoint. stretch is the X/Y data ratio divided by
		// the chart's width/height ratio. Example: x 0..20, y 0..10 on a 400x200 chart gives chartAspect
		// = 2, stretch = 2 / 2 = 1, so the range is left unchanged.
		if (equalScalesToolStripMenuItem.Checked) {
			double xMid = (xMin + xMax) / 2.0;
			double yMid = (yMin + yMax) / 2.0;
			double chartAspect = pane.Chart.Rect.Width / pane.Chart.Rect.Height;
			double stretch = (xMax - xMin) / (yMax - yMin) / chartAspect;
			// Example of this branch: x 0..40, y 0..10 on the same 400x200 chart gives stretch = 4
			// / 2 = 2, so y grows about its midpoint 5 to -5..15.
			if (stretch > 1.0) {
				yMax = yMid + stretch * (yMax - yMid);
				yMin = yMid - stretch * (yMid - yMin);
			} else {
				xMax = xMid + (xMax - xMid) / stretch;
				xMin = xMid - (xMid - xMin) / stretch;
			}
		}
		pane.XAxis.Scale.Min = xMin;
		pane.XAxis.Scale.Max = xMax;
		// An axis with no series keeps the MaxValue/MinValue start bounds from UpdateChartData,
		// which the padding above overflows to infinities; these tests leave such an axis range
		// untouched.
		if (double.MaxValue != yMin && double.MinValue != yMax && !double.IsPositiveInfinity(yMin) && !double.IsNegativeInfinity(yMax) && !double.IsNaN(yMin) && !double.IsNaN(yMax)) {
			pane.YAxis.Scale.Min = yMin;
			pane.YAxis.Scale.Max = yMax;
		}
		if (double.MaxValue != y2Min && double.MinValue != y2Max && !double.IsPositiveInfinity(y2Min) && !double.IsNegativeInfinity(y2Max) && !double.IsNaN(y2Min) && !double.IsNaN(y2Max)) {
			pane.Y2Axis.Scale.Min = y2Min;
			pane.Y2Axis.Scale.Max = y2Max;
		}
		_graphHistory.AxisChange();
		_graphHistory.Refresh();
	}

	private void OnHistoryChartChanged(object sender, EventArgs e) {
	}


	#region Zoom/pan event handlers

	private void _graphHistory_Resize(object sender, EventArgs e) {
		UpdateScale(false);
	}

	/// <summary>
	/// Applies the user's zoom, then rescales; an axis with autoscale on is widened again to
	/// include all data, so zooming in only holds on axes without autoscale.
	/// </summary>
	private void _graphHistory_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState) {
		if (newState.IsChanged(sender.GraphPane)) {
			newState.ApplyState(sender.GraphPane);
		}
		UpdateScale(false);
	}
	#endregion
	#endregion

	#region Time controls
	// Text that is no number reads as -1, which each time check below refuses.
	private static double ParseTime(string text) {
		double value;
		return double.TryParse(text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, Globalization.CurrentCulture, out value) ? value : -1.0;
	}

	/// <summary>
	/// Validating runs when the box loses focus, and setting e.Cancel keeps focus in the box until
	/// the text is fixed. Text equal to the current step is accepted without a message; zero,
	/// negative or unreadable text is refused.
	/// </summary>
	private void _historyTimeStep_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
		var timeStep = ParseTime(_textTimeStep.Text);
		if (timeStep == _presenter.TimeStep) return;
		if (timeStep <= 0.0) {
			MessageBox.Show("TimeStep must be a number greater than zero.");
			e.Cancel = true;
			return;
		}
		_presenter.TimeStep = timeStep;
	}

	/// <summary>
	/// Begin time may be zero. When it passes the end time, the end time is pulled up to match:
	/// begin 5 with end 3 leaves both at 5.
	/// </summary>
	private void _historyBeginTime_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
		var beginTime = ParseTime(_textBeginTime.Text);
		if (beginTime == _presenter.BeginTime) return;
		if (beginTime < 0.0) {
			MessageBox.Show("Begin Time must be a number greater than/equal to zero.");
			e.Cancel = true;
			return;
		}
		_presenter.BeginTime = beginTime;
		if (beginTime > _presenter.EndTime) _presenter.EndTime = beginTime;
	}

	private void _historyEndTime_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
		var endTime = ParseTime(_textEndTime.Text);
		if (endTime == _presenter.EndTime) return;
		if (endTime < _presenter.BeginTime) {
			MessageBox.Show("End Time must be a number greater than Begin Time.");
			e.Cancel = true;
			return;
		}
		_presenter.EndTime = endTime;
	}
	#endregion

	#endregion

	#region IDynamicSimulationView Members

	/// <summary>
	/// When called off the UI thread it queues itself with BeginInvoke and returns at once, so the
	/// refresh happens later on the UI thread. It copies button states, images and the four times,
	/// each shown with three decimals, from the presenter.
	/// </summary>
	public void UpdateControls()
	{
		if (this.InvokeRequired) {
			this.BeginInvoke(new UpdateInvokeDelegate(UpdateControls));
			return;
		}
		try {
			_buttonStop.Enabled = Presenter.StopEnabled;
			_buttonRecord.Enabled = Presenter.RecordEnabled;
			_buttonRecord.Image = Presenter.RecordImage;
			_buttonStep.Enabled = Presenter.StepEnabled;
			_buttonStep.Image = Presenter.StepImage;
			_textBeginTime.Text = Presenter.BeginTime.ToString("0.000", Globalization.CurrentCulture);
			_textBeginTime.Enabled = Presenter.TimeEnabled;
			_textEndTime.Text = Presenter.EndTime.ToString("0.000", Globalization.CurrentCulture);
			_textEndTime.Enabled = Presenter.TimeEnabled;
			_textTimeStep.Text = Presenter.TimeStep.ToString("0.000", Globalization.CurrentCulture);
			_textTimeStep.Enabled = Presenter.TimeEnabled;
			_textTime.Text = _presenter.Time.ToString("0.000", Globalization.CurrentCulture);
			_textTime.Enabled = Presenter.TimeEnabled;
		} catch {
					Debug.WriteLine("DynamicSimulationView.UpdateControls() - exception thrown");
		}
	}

	public void SimulationCompleted(SimulationEventArgs e) {
		if (e.Error != null) {
			ExceptionManager.Singleton.Publish(e.Error);
		}
	}

	public void UpdateChart() {
		if (this.InvokeRequired) {
			this.BeginInvoke(new UpdateInvokeDelegate(UpdateChart));
			return;
		}
	}

	/// <summary>
	/// Rebuilds every curve from the checked tree nodes and the selected X channel. Bounds start at
	/// MaxValue/MinValue so the first series' extents replace them; series arrive in SI, are
	/// converted to display units, and UpdateScale runs once all curves and bounds are in place.
	/// </summary>
	public void UpdateChartData() {
		if (this.InvokeRequired) {
			this.BeginInvoke(new UpdateInvokeDelegate(UpdateChartData));
			return;
		}
		object xChannel = this._xAxisChannel.SelectedItem;
		var yChannels = new List<PersistableTuple<string, object, int, bool>>();
		RecursiveGetCheckedNodes(yChannels, _checkedPlotChannels.Nodes);
		var myPane = _graphHistory.GraphPane;
		myPane.Chart.Fill = new Fill(Color.GhostWhite);
		myPane.Title.Text = _presenter.Title;
		myPane.XAxis.Title.Text = "No data selected";
		myPane.XAxis.Title.FontSpec.Size = 7f;
		myPane.Legend.FontSpec.Size = 7f;
		myPane.YAxis.Title.FontSpec.Size = 7f;
		myPane.CurveList.Clear();
		_xAxisBound.Min = double.MaxValue;
		_yAxisBound.Min = double.MaxValue;
		_y2AxisBound.Min = double.MaxValue;
		_xAxisBound.Max = double.MinValue;
		_yAxisBound.Max = double.MinValue;
		_y2AxisBound.Max = double.MinValue;

		// With no X channel or no checked Y node, the chart is left empty with a placeholder
		// title.
		if ((null == xChannel) || yChannels.Count == 0) {
			myPane.YAxis.Title.Text = "No data selected";
			myPane.Legend.IsVisible = false;
		}
		else {
			string xUnits = "";
			var rawData = new List<PersistableTuple<IList<Tuple<double, double>>, double, double, UnitDefinition, string, bool>>();
			for (int i = 0; yChannels.Count != i; i++) {
				// Entries flagged in Item4 come from root nodes, which carry no series; only child
				// nodes are plotted.
				if (yChannels[i].Item4) continue;
				double minX, maxX, minY, maxY;
				string seriesXUnits;
				string yUnits;
				UnitDefinition yud;
				IList<Tuple<double, double>> values = _presenter.GetSeriesData(
					((KeyValuePair<string, string>)xChannel).Key,
					yChannels[i].Item2, yChannels[i].Item1,
					out minX, out maxX, out minY, out maxY,
					out seriesXUnits, out yud, out yUnits);
				// Series that return no points add nothing to the bounds. Only the min and max are
				// converted here; the points themselves are converted while the curves are built.
				if (null != values && 0 != values.Count) {
					xUnits = seriesXUnits;
					if (null != yud) {
						maxY = yud.ConvertFromSI(maxY);
						minY = yud.ConvertFromSI(minY);
					}
					rawData.Add(new PersistableTuple<IList<Tuple<double, double>>, double, double, UnitDefinition, string, bool>(values, minY, maxY, yud, yUnits, yChannels[i].Item3 == (int)PlotAxis.Primary));
					_xAxisBound.Min = System.Math.Min(_xAxisBound.Min, minX);
					_xAxisBound.Max = System.Math.Max(_xAxisBound.Max, maxX);
					if (yChannels[i].Item3 == (int)PlotAxis.Primary) {
						_yAxisBound.Min = System.Math.Min(_yAxisBound.Min, minY);
						_yAxisBound.Max = System.Math.Max(_yAxisBound.Max, maxY);
					} else {
						_y2AxisBound.Min = System.Math.Min(_y2AxisBound.Min, minY);
						_y2AxisBound.Max = System.Math.Max(_y2AxisBound.Max, maxY);
					}
				}
			}
			UnitDefinition xud = null;
			myPane.XAxis.Title.Text = ((KeyValuePair<string, string>)xChannel).Value;
			// The X unit is chosen from the largest X value: the Max is replaced by the value
			// returned in d, and the Min is converted with the chosen unit.
			if (!string.IsNullOrEmpty(xUnits)) {
				double d;
				xud = UnitScaleManager.Current.SelectUnitDefinition(xUnits, _xAxisBound.Max, out d);
				if (null != xud) {
					_xAxisBound.Max = d;
					if (null != xud) {
						_xAxisBound.Min = xud.ConvertFromSI(_xAxisBound.Min);
						myPane.XAxis.Title.Text = string.Format("{0} [{1}]", myPane.XAxis.Title.Text, xud.Symbol);
					}
				}
			}
			bool firstAxis = false;
			bool secondaryAxis = false;
			// Curves are added last series first. Color and symbol come from the series index:
			// with seven colors and three symbols, index 9 gets color 9 % 7 = 2 (blue) and symbol
			// (9 / 7) % 3 = 1 (circle), so a repeated color gets a new marker.
			for (int j = rawData.Count - 1; j >= 0; j--) {
				var points = new PointPairList();
				foreach (Tuple<double, double> point in rawData[j].Item1) {
					points.Add(new PointPair(
						(null != xud) ? xud.ConvertFromSI(point.Item1) : point.Item1,
						(null != rawData[j].Item4) ? rawData[j].Item4.ConvertFromSI(point.Item2) : point.Item2));
				}

				var li = myPane.AddCurve((rawData[j].Item6 ? "" : "Y2: ") + rawData[j].Item5, points, seriesColors[j % maxSeries], _seriesSymbol[(j / maxSeries) % _seriesSymbol.Length]);
				if (rawData[j].Item6) {
					firstAxis = true;
				} else {
					li.IsY2Axis = true;
					secondaryAxis = true;
				}
				li.Line.Width = 1.5f;
			}
			// Exactly one series names the Y axis itself and hides the legend; any other count,
			// including zero, shows the legend.
			if (1 == rawData.Count) {
				myPane.YAxis.Title.Text = rawData[0].Item5;
				myPane.Legend.IsVisible = false;
			} else {
				myPane.YAxis.Title.Text = "Various (see Legend)";
				myPane.Legend.IsVisible = true;
			}
			// turn off 0 axes that aren't used, reset axis title alignment
			myPane.YAxis.IsVisible = firstAxis;
			myPane.Y2Axis.IsVisible = secondaryAxis;
			myPane.YAxis.MinorTic.IsOpposite = (firstAxis && !secondaryAxis);
			myPane.YAxis.MajorTic.IsOpposite = (firstAxis && !secondaryAxis);
			myPane.Y2Axis.MinorTic.IsOpposite = (secondaryAxis && !firstAxis);
			myPane.Y2Axis.MajorTic.IsOpposite = (secondaryAxis && !firstAxis);
			UpdateScale(false);	// must use graphPane instance we've been manipulating -- not the cached one

			// Adds two unlabeled black vertical lines at the X bounds, spanning the Y bounds plus
			// 5%: y 0..10 gives margin max(0.5, 0.5) = 0.5, so the lines run from -0.5 to 10.5.
			// They are added after UpdateScale and do not change the stored bounds.
			if (_yAxisBound.IsValid && myPane.YAxis.IsVisible) {
				double margin = System.Math.Max(_yAxisBound.Span * 0.05, _yAxisBound.Max * 0.05);
				myPane.AddCurve("", new double[] {_xAxisBound.Min, _xAxisBound.Min},
					new double[] {_yAxisBound.Min - margin, _yAxisBound.Max + margin}, Color.Black, SymbolType.None);
				myPane.AddCurve("", new double[] {_xAxisBound.Max, _xAxisBound.Max},
					new double[] {_yAxisBound.Min - margin, _yAxisBound.Max + margin}, Color.Black, SymbolType.None);
			}
			if (_y2AxisBound.IsValid && myPane.Y2Axis.IsVisible) {
				double margin = System.Math.Max(_y2AxisBound.Span * 0.05, _y2AxisBound.Max * 0.05);
				myPane.AddCurve("", new double[] {_xAxisBound.Min, _xAxisBound.Min},
					new double[] {_y2AxisBound.Min - margin, _y2AxisBound.Max + margin}, Color.Black, SymbolType.None);
				myPane.AddCurve("", new double[] {_xAxisBound.Max, _xAxisBound.Max},
					new double[] {_y2AxisBound.Min - margin, _y2AxisBound.Max + margin}, Color.Black, SymbolType.None);
			}
		}
		_graphHistory.Refresh();
	}

	/// <summary>
	/// Walks the whole tree and appends every node set to Primary or Secondary. A child with a Tag
	/// yields (parent name, tag, axis, false); a root yields (own name, null, axis, true). Results
	/// are appended, never replacing what the list already holds.
	/// </summary>
	private void RecursiveGetCheckedNodes(IList<PersistableTuple<string, object, int, bool>> checkedNodes, TreeNodeCollection tnc) {
		foreach (TreeNode tn in tnc) {
			if ((int)PlotAxis.Primary == tn.ImageIndex || (int)PlotAxis.Secondary == tn.ImageIndex) {
				if (null != tn.Parent) {
					if (null != tn.Tag) {
						checkedNodes.Add(new PersistableTuple<string, object, int, bool>(tn.Parent.Name, tn.Tag, tn.ImageIndex, false));
					}
				} else {
					checkedNodes.Add(new PersistableTuple<string, object, int, bool>(tn.Name, null, tn.ImageIndex, true));
				}
			}
			RecursiveGetCheckedNodes(checkedNodes, tn.Nodes);
		}
	}

	/// <summary>
	/// Rebuilds the X combo and channel tree from the presenter while keeping the user's choices.
	/// Before clearing, checked nodes are appended to _lastSelectedChannels; after rebuilding, a
	/// root is matched by name and a child by equal IHistory, and matched entries are removed, so
	/// unmatched ones stay for the next rebuild.
	/// </summary>
	public void UpdateChannelControls() {
		if (this.InvokeRequired) {
			this.BeginInvoke(new UpdateInvokeDelegate(UpdateChannelControls));
			return;
		}
		object selectedX = null;
		if (_xAxisChannel.Items.Count != 0)
			selectedX = _xAxisChannel.SelectedItem;
		_xAxisChannel.Items.Clear();
		RecursiveGetCheckedNodes(_lastSelectedChannels, _checkedPlotChannels.Nodes);
		_checkedPlotChannels.Nodes.Clear();
		// load channel lists
		IDictionary<string, string> xAxisChannels;
		IList<PersistableTuple<string, object, IHistory>> yAxisChannels;
		_presenter.GetChannels(out xAxisChannels, out yAxisChannels);
		// Every X channel gets a root node holding one child per Y channel, all starting at image
		// 1, which is Neither.
		foreach (KeyValuePair<string, string> k in xAxisChannels) {
			_xAxisChannel.Items.Add(k);
			_xAxisChannel.DisplayMember = "Value";
			var tn = _checkedPlotChannels.Nodes.Add(k.Key, k.Value);
			tn.ImageIndex = 1;
			tn.StateImageIndex = 1;
			foreach (var ych in yAxisChannels) {
				var ctn = tn.Nodes.Add(ych.Item1);
				ctn.Tag = ych;
				ctn.ImageIndex = 1;
				ctn.StateImageIndex = 1;
			}
		}
		_xAxisChannel.SelectedItem = selectedX;
		var found = new List<PersistableTuple<string, object, int, bool>>();
		foreach (var p in _lastSelectedChannels) {
			TreeNode[] tna = _checkedPlotChannels.Nodes.Find(p.Item1, false);
			foreach (var tn in tna) {
				if (p.Item4) {
					tn.Checked = true;
					tn.ImageIndex = p.Item3;
					tn.StateImageIndex = tn.ImageIndex;
					found.Add(p);
				} else {
					foreach (TreeNode child in tn.Nodes) {
						IHistory ch1 = ((PersistableTuple<string, object, IHistory>)child.Tag).Item3;
						IHistory ch2 = ((PersistableTuple<string, object, IHistory>)p.Item2).Item3;
						if (object.Equals(ch1, ch2)) {
							child.Checked = true;
							child.ImageIndex = p.Item3;
							child.StateImageIndex = p.Item3;
							found.Add(p);
							break;
						}
					}
				}
			}
		}
		foreach (PersistableTuple<string, object, int, bool> p in found)
			_lastSelectedChannels.Remove(p);
	}

	private void _checkedPlotChannels_AfterCheck(object sender, TreeViewEventArgs e) {
	}

	/// <summary>
	/// Keeps the handler below from running again while it is still changing node images.
	/// </summary>
	bool _reentrant = false;
	private void _checkedPlotChannels_MouseUp(object sender, MouseEventArgs e) {
		if (!_reentrant) {
			_reentrant = true;
			// update image
			var hit = _checkedPlotChannels.HitTest(e.Location);
			if (hit.Location == TreeViewHitTestLocations.Image) {
				// hit image -- advance state
				int left = hit.Node.Bounds.Left;
				left = left - 34;
				int mouseX = e.X - left;
				var plotAxis = (PlotAxis)hit.Node.ImageIndex;
				if (mouseX < 16) {
					// no axis -> primary axis, primary axis -> no axis, secondary axis -> primary axis
					switch (plotAxis) {
					case PlotAxis.Neither:
						plotAxis = PlotAxis.Primary;
						break;
					case PlotAxis.Primary:
						plotAxis = PlotAxis.Neither;
						break;
					case PlotAxis.Secondary:
						plotAxis = PlotAxis.Primary;
						break;
					}
				} else if (mouseX < 32) {
					// no axis -> 2ndary axis, primary -> 2ndary axis, 2ndary axis -> no axis
					switch (plotAxis) {
					case PlotAxis.Neither:
					case PlotAxis.Primary:
						plotAxis = PlotAxis.Secondary;
						break;
					case PlotAxis.Secondary:
						plotAxis = PlotAxis.Neither;
						break;
					}
				}
				// A click past both boxes keeps the state but still writes it back and notifies
				// the presenter.
				hit.Node.ImageIndex = (int)plotAxis;
				hit.Node.SelectedImageIndex = (int)plotAxis;
				// A root node pushes its new state to all its children. A child sets its parent to
				// the shared state when every sibling agrees, else to Neither: children at
				// Primary, Primary and Neither leave the parent at Neither.
				if (null == hit.Node.Tag) {
					foreach (TreeNode c in hit.Node.Nodes) {
						c.ImageIndex = (int)plotAxis;
						c.SelectedImageIndex = (int)plotAxis;
					}
				} else {
					// check if all siblings same axis -- if so set the parent
					var tempPlotAxis = plotAxis;
					foreach (TreeNode sibling in hit.Node.Parent.Nodes) {
						if (sibling.ImageIndex != (int)tempPlotAxis) {
							tempPlotAxis = PlotAxis.Neither;
						}
					}
					hit.Node.Parent.ImageIndex = (int)tempPlotAxis;
					hit.Node.Parent.SelectedImageIndex = (int)tempPlotAxis;
				}
				_presenter.SeriesCheckChanged();
			}
			_reentrant = false;
		}
	}

	private void _xAxisChannel_SelectedValueChanged(object sender, EventArgs e) {
		_presenter.SeriesCheckChanged();
	}

	/// <summary>
	/// Values double as image indexes in _checkBoxImages, so a node's ImageIndex is its axis
	/// choice.
	/// </summary>
	private enum PlotAxis { None = 0, Neither = 1, Primary = 2, Secondary = 3};

	private delegate void UpdateInvokeDelegate();

	#endregion

	#region Chart (interal view features)

	private Color[] seriesColors = new Color[maxSeries];
	private SymbolType[] _seriesSymbol = new SymbolType[3] { SymbolType.None, SymbolType.Circle, SymbolType.Square};
	/// <summary>
	/// maxSeries is static, so it is already 7 when seriesColors is sized.
	/// </summary>
	private static int maxSeries = 7;
	private Extent1d _xAxisBound = new Extent1d();
	private Extent1d _yAxisBound = new Extent1d();
	private Extent1d _y2AxisBound = new Extent1d();
	/// <summary>
	/// Axis choices saved across channel list rebuilds; entries leave once UpdateChannelControls
	/// restores them.
	/// </summary>
	private List<PersistableTuple<string, object, int, bool>> _lastSelectedChannels = new List<PersistableTuple<string, object, int, bool>>();
	#endregion

	#region View intenral view event handlers

	#region Axis View Event Handlers
	/// <summary>
	/// The four autoscale items act as a radio group with exactly one checked; for example (true,
	/// false) checks only AutoScale X.
	/// </summary>
	private void SetAutoScale(bool scaleX, bool scaleY) {
		autoScaleXandYToolStripMenuItem.Checked = scaleX && scaleY;
		autoScaleXToolStripMenuItem.Checked = scaleX && !scaleY;
		autoScaleYToolStripMenuItem.Checked = !scaleX && scaleY;
		noAutoScaleToolStripMenuItem.Checked = !scaleX && !scaleY;
		UpdateScale(false);
	}

	private void autoScaleXAndYToolStripMenuItem_Click(object sender, EventArgs e) {
		SetAutoScale(true, true);
	}

	private void autoScaleYToolStripMenuItem_Click(object sender, EventArgs e) {
		SetAutoScale(false, true);
	}

	private void equalScalesToolStripMenuItem_Click(object sender, EventArgs e) {
		SetEqualScales(!equalScalesToolStripMenuItem.Checked, false);
	}

	/// <summary>
	/// forceToData is true for presets, which fit straight to data, and false for the menu toggle,
	/// which keeps the current autoscale rules.
	/// </summary>
	private void SetEqualScales(bool equal, bool forceToData) {
		equalScalesToolStripMenuItem.Checked = equal;
		UpdateScale(forceToData);
	}

	private void _noScalingToolStripMenuItem_Click(object sender, EventArgs e) {
		SetAutoScale(false, false);
	}

	private void autoscaleXToolStripMenuItem_Click(object sender, EventArgs e) {
		SetAutoScale(true, false);
	}

	/// <summary>
	/// Fit to data: replaces all axis ranges with the padded data extents regardless of the
	/// autoscale mode.
	/// </summary>
	private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e) {
		UpdateScale(true);
	}

	#endregion

	#region Layout Event Handlers
	private void DynamicSimulationView_Resize(object sender, EventArgs e) {
		int topOfChart = toolStrip2.Bottom;
		splitContainer2.Location = new System.Drawing.Point(0, topOfChart);
		splitContainer2.Size = new System.Drawing.Size(Width, Height - topOfChart);
	}

	private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e) {
	}

	#endregion

	#region Y Axis Channel Selector

	private void _uncheckAll_Click(object sender, EventArgs e) {
		RecursiveUncheckAll(_checkedPlotChannels.Nodes);
		_presenter.SeriesCheckChanged();	// we blindly do this -- there may be no change.
	}

	private void RecursiveUncheckAll(TreeNodeCollection tnc) {
		foreach (TreeNode tn in tnc) {
			tn.ImageIndex = (int)PlotAxis.Neither;
			tn.StateImageIndex = (int)PlotAxis.Neither;
			tn.SelectedImageIndex = (int)PlotAxis.Neither;
			RecursiveUncheckAll(tn.Nodes);
		}
	}
	#endregion

	#endregion

	#region Dispose

	/// <summary>
	/// The presenter field is cleared before the old presenter is disposed, so a second Dispose
	/// call finds null and skips it.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing) {
			if (_presenter != null) {
				var oldP = _presenter;
				_presenter = null;
				oldP.Dispose();
			}
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Component Designer generated code

	private System.ComponentModel.IContainer components;
	private SplitContainer splitContainer2;
	private ZedGraphControl _graphHistory;
	private ToolStrip toolStrip2;
	private ToolStripButton _buttonStop;
	private ToolStripButton _buttonRecord;
	private ToolStripButton _buttonStep;
	private ToolStripSeparator toolStripSeparator3;
	private ToolStripLabel toolStripLabel7;
	private ToolStripTextBox _textBeginTime;
	private ToolStripLabel toolStripLabel8;
	private ToolStripTextBox _textEndTime;
	private ToolStripLabel toolStripLabel1;
	private ToolStripTextBox _textTimeStep;
	private ToolStripSeparator toolStripSeparator2;
	private ToolStripLabel toolStripLabel6;
	private ToolStripTextBox _textTime;
	private ToolStripSeparator toolStripSeparator5;
	/// <summary>
	/// _axisOptions and its underscore-prefixed items are built disabled and hidden; UpdateScale
	/// reads the check states of the items under toolStripSplitButton1 instead.
	/// </summary>
	private ToolStripDropDownButton _axisOptions;
	private ToolStripMenuItem _autoScaleXToolStripMenuItem;
	private ToolStripMenuItem _equalScalesToolStripMenuItem;
	private Panel panel1;
	private ToolStripMenuItem _autoScaleXAndYToolStripMenuItem;
	private ToolStripMenuItem _autoScaleYToolStripMenuItem;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.Label label1;
	private ComboBox _xAxisChannel;
	private TreeView _checkedPlotChannels;
	private ToolStripMenuItem _noScalingToolStripMenuItem;
	private ToolStripSeparator toolStripMenuItem1;
	private ToolStripSplitButton toolStripSplitButton1;
	private ToolStripMenuItem autoScaleXandYToolStripMenuItem;
	private ToolStripMenuItem autoScaleXToolStripMenuItem;
	private ToolStripMenuItem autoScaleYToolStripMenuItem;
	private ToolStripMenuItem noAutoScaleToolStripMenuItem;
	private ToolStripSeparator toolStripMenuItem2;
	private ToolStripMenuItem equalScalesToolStripMenuItem;
	private ToolStripDropDownButton _presetPlots;
	/// <summary>
	/// Images are keyed in PlotAxis order, 0 to 3, so node image indexes map straight to axis
	/// states.
	/// </summary>
	private ImageList _checkBoxImages;
	private Button _uncheckAll;

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicSimulationView));
		this.splitContainer2 = new SplitContainer();
		this._graphHistory = new ZedGraphControl();
		this.label2 = new System.Windows.Forms.Label();
		this._uncheckAll = new Button();
		this._checkedPlotChannels = new TreeView();
		this._checkBoxImages = new ImageList(this.components);
		this.panel1 = new Panel();
		this.label1 = new System.Windows.Forms.Label();
		this._xAxisChannel = new ComboBox();
		this.toolStrip2 = new ToolStrip();
		this._buttonStop = new ToolStripButton();
		this._buttonRecord = new ToolStripButton();
		this._buttonStep = new ToolStripButton();
		this.toolStripSeparator3 = new ToolStripSeparator();
		this.toolStripLabel7 = new ToolStripLabel();
		this._textBeginTime = new ToolStripTextBox();
		this.toolStripLabel8 = new ToolStripLabel();
		this._textEndTime = new ToolStripTextBox();
		this.toolStripLabel1 = new ToolStripLabel();
		this._textTimeStep = new ToolStripTextBox();
		this.toolStripSeparator2 = new ToolStripSeparator();
		this.toolStripLabel6 = new ToolStripLabel();
		this._textTime = new ToolStripTextBox();
		this.toolStripSeparator5 = new ToolStripSeparator();
		this._axisOptions = new ToolStripDropDownButton();
		this._autoScaleXAndYToolStripMenuItem = new ToolStripMenuItem();
		this._autoScaleXToolStripMenuItem = new ToolStripMenuItem();
		this._autoScaleYToolStripMenuItem = new ToolStripMenuItem();
		this._noScalingToolStripMenuItem = new ToolStripMenuItem();
		this.toolStripMenuItem1 = new ToolStripSeparator();
		this._equalScalesToolStripMenuItem = new ToolStripMenuItem();
		this.toolStripSplitButton1 = new ToolStripSplitButton();
		this.autoScaleXandYToolStripMenuItem = new ToolStripMenuItem();
		this.autoScaleXToolStripMenuItem = new ToolStripMenuItem();
		this.autoScaleYToolStripMenuItem = new ToolStripMenuItem();
		this.noAutoScaleToolStripMenuItem = new ToolStripMenuItem();
		this.toolStripMenuItem2 = new ToolStripSeparator();
		this.equalScalesToolStripMenuItem = new ToolStripMenuItem();
		this._presetPlots = new ToolStripDropDownButton();
		((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
		this.splitContainer2.Panel1.SuspendLayout();
		this.splitContainer2.Panel2.SuspendLayout();
		this.splitContainer2.SuspendLayout();
		this.panel1.SuspendLayout();
		this.toolStrip2.SuspendLayout();
		this.SuspendLayout();
		// 
		// splitContainer2
		// 
		this.splitContainer2.Anchor = AnchorStyles.None;
		this.splitContainer2.Location = new System.Drawing.Point(4, 38);
		this.splitContainer2.Margin = new Padding(3, 2, 3, 2);
		this.splitContainer2.Name = "splitContainer2";
		this.splitContainer2.Panel1.Controls.Add(this._graphHistory);
		this.splitContainer2.Panel2.Controls.Add(this.label2);
		this.splitContainer2.Panel2.Controls.Add(this._uncheckAll);
		this.splitContainer2.Panel2.Controls.Add(this._checkedPlotChannels);
		this.splitContainer2.Panel2.Controls.Add(this.panel1);
		this.splitContainer2.Size = new System.Drawing.Size(1089, 654);
		this.splitContainer2.SplitterDistance = 857;
		this.splitContainer2.TabIndex = 14;
		// 
		// _graphHistory
		// 
		this._graphHistory.Dock = DockStyle.Fill;
		this._graphHistory.Location = new System.Drawing.Point(0, 0);
		this._graphHistory.Margin = new Padding(5, 5, 5, 5);
		this._graphHistory.Name = "_graphHistory";
		this._graphHistory.ScrollGrace = 0D;
		this._graphHistory.ScrollMaxX = 0D;
		this._graphHistory.ScrollMaxY = 0D;
		this._graphHistory.ScrollMaxY2 = 0D;
		this._graphHistory.ScrollMinX = 0D;
		this._graphHistory.ScrollMinY = 0D;
		this._graphHistory.ScrollMinY2 = 0D;
		this._graphHistory.Size = new System.Drawing.Size(857, 654);
		this._graphHistory.TabIndex = 2;
		this._graphHistory.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this._graphHistory_ZoomEvent);
		this._graphHistory.Resize += new EventHandler(this._graphHistory_Resize);
		// 
		// label2
		// 
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(4, 67);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(84, 17);
		this.label2.TabIndex = 2;
		this.label2.Text = "Y Channels:";
		// 
		// _uncheckAll
		// 
		this._uncheckAll.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
		this._uncheckAll.Location = new System.Drawing.Point(117, 63);
		this._uncheckAll.Margin = new Padding(4, 4, 4, 4);
		this._uncheckAll.Name = "_uncheckAll";
		this._uncheckAll.Size = new System.Drawing.Size(107, 24);
		this._uncheckAll.TabIndex = 8;
		this._uncheckAll.Text = "Uncheck All";
		this._uncheckAll.UseVisualStyleBackColor = true;
		this._uncheckAll.Click += new EventHandler(this._uncheckAll_Click);
		// 
		// _checkedPlotChannels
		// 
		this._checkedPlotChannels.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
		this._checkedPlotChannels.ImageIndex = 0;
		this._checkedPlotChannels.ImageList = this._checkBoxImages;
		this._checkedPlotChannels.Location = new System.Drawing.Point(4, 93);
		this._checkedPlotChannels.Margin = new Padding(3, 2, 3, 2);
		this._checkedPlotChannels.Name = "_checkedPlotChannels";
		this._checkedPlotChannels.SelectedImageIndex = 0;
		this._checkedPlotChannels.Size = new System.Drawing.Size(220, 556);
		this._checkedPlotChannels.TabIndex = 7;
		this._checkedPlotChannels.AfterCheck += new TreeViewEventHandler(this._checkedPlotChannels_AfterCheck);
		this._checkedPlotChannels.MouseUp += new MouseEventHandler(this._checkedPlotChannels_MouseUp);
		// 
		// _checkBoxImages
		// 
		this._checkBoxImages.ImageStream = ((ImageListStreamer)(resources.GetObject("_checkBoxImages.ImageStream")));
		this._checkBoxImages.TransparentColor = Color.Transparent;
		this._checkBoxImages.Images.SetKeyName(0, "BoxesNone.bmp");
		this._checkBoxImages.Images.SetKeyName(1, "BoxesNeither.bmp");
		this._checkBoxImages.Images.SetKeyName(2, "BoxesFirst.bmp");
		this._checkBoxImages.Images.SetKeyName(3, "BoxesSecond.bmp");
		// 
		// panel1
		// 
		this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
		this.panel1.Controls.Add(this.label1);
		this.panel1.Controls.Add(this._xAxisChannel);
		this.panel1.Location = new System.Drawing.Point(0, 0);
		this.panel1.Margin = new Padding(3, 2, 3, 2);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(231, 57);
		this.panel1.TabIndex = 6;
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(0, 0);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(77, 17);
		this.label1.TabIndex = 1;
		this.label1.Text = "X Channel:";
		// 
		// _xAxisChannel
		// 
		this._xAxisChannel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
		this._xAxisChannel.DropDownStyle = ComboBoxStyle.DropDownList;
		this._xAxisChannel.DropDownWidth = 600;
		this._xAxisChannel.FormattingEnabled = true;
		this._xAxisChannel.Location = new System.Drawing.Point(4, 20);
		this._xAxisChannel.Margin = new Padding(3, 2, 3, 2);
		this._xAxisChannel.Name = "_xAxisChannel";
		this._xAxisChannel.Size = new System.Drawing.Size(223, 24);
		this._xAxisChannel.TabIndex = 0;
		this._xAxisChannel.SelectedValueChanged += new EventHandler(this._xAxisChannel_SelectedValueChanged);
		// 
		// toolStrip2
		// 
		this.toolStrip2.Items.AddRange(new ToolStripItem[] {
			this._buttonStop,
			this._buttonRecord,
			this._buttonStep,
			this.toolStripSeparator3,
			this.toolStripLabel7,
			this._textBeginTime,
			this.toolStripLabel8,
			this._textEndTime,
			this.toolStripLabel1,
			this._textTimeStep,
			this.toolStripSeparator2,
			this.toolStripLabel6,
			this._textTime,
			this.toolStripSeparator5,
			this._axisOptions,
			this.toolStripSplitButton1,
			this._presetPlots});
		this.toolStrip2.Location = new System.Drawing.Point(0, 0);
		this.toolStrip2.Name = "toolStrip2";
		this.toolStrip2.Size = new System.Drawing.Size(1096, 25);
		this.toolStrip2.TabIndex = 16;
		this.toolStrip2.Text = "toolStrip2";
		// 
		// _buttonStop
		// 
		this._buttonStop.DisplayStyle = ToolStripItemDisplayStyle.Image;
		this._buttonStop.Image = global::FenleLio.ProductModel.Client.Winforms.Properties.Resources.Stop;
		this._buttonStop.ImageTransparentColor = Color.Magenta;
		this._buttonStop.Name = "_buttonStop";
		this._buttonStop.Size = new System.Drawing.Size(23, 22);
		this._buttonStop.Text = "Stop";
		this._buttonStop.Click += new EventHandler(this._buttonStop_Click);
		// 
		// _buttonRecord
		// 
		this._buttonRecord.DisplayStyle = ToolStripItemDisplayStyle.Image;
		this._buttonRecord.Image = global::FenleLio.ProductModel.Client.Winforms.Properties.Resources.Record;
		this._buttonRecord.ImageTransparentColor = Color.Magenta;
		this._buttonRecord.Name = "_buttonRecord";
		this._buttonRecord.Size = new System.Drawing.Size(23, 22);
		this._buttonRecord.Text = "Record";
		this._buttonRecord.Click += new EventHandler(this._buttonRecord_Click);
		// 
		// _buttonStep
		// 
		this._buttonStep.DisplayStyle = ToolStripItemDisplayStyle.Image;
		this._buttonStep.Enabled = false;
		this._buttonStep.Image = global::FenleLio.ProductModel.Client.Winforms.Properties.Resources.Step;
		this._buttonStep.ImageTransparentColor = Color.Magenta;
		this._buttonStep.Name = "_buttonStep";
		this._buttonStep.Size = new System.Drawing.Size(23, 22);
		this._buttonStep.Text = "Step";
		this._buttonStep.ToolTipText = "Step Time";
		this._buttonStep.Click += new EventHandler(this._buttonStep_Click);
		// 
		// toolStripSeparator3
		// 
		this.toolStripSeparator3.Name = "toolStripSeparator3";
		this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
		// 
		// toolStripLabel7
		// 
		this.toolStripLabel7.Name = "toolStripLabel7";
		this.toolStripLabel7.Size = new System.Drawing.Size(86, 22);
		this.toolStripLabel7.Text = "Begin Time:";
		// 
		// _textBeginTime
		// 
		this._textBeginTime.Name = "_textBeginTime";
		this._textBeginTime.Size = new System.Drawing.Size(49, 25);
		this._textBeginTime.Validating += new System.ComponentModel.CancelEventHandler(this._historyBeginTime_Validating);
		// 
		// toolStripLabel8
		// 
		this.toolStripLabel8.Name = "toolStripLabel8";
		this.toolStripLabel8.Size = new System.Drawing.Size(75, 22);
		this.toolStripLabel8.Text = "End Time:";
		// 
		// _textEndTime
		// 
		this._textEndTime.Name = "_textEndTime";
		this._textEndTime.Size = new System.Drawing.Size(60, 25);
		this._textEndTime.Validating += new System.ComponentModel.CancelEventHandler(this._historyEndTime_Validating);
		// 
		// toolStripLabel1
		// 
		this.toolStripLabel1.Name = "toolStripLabel1";
		this.toolStripLabel1.Size = new System.Drawing.Size(80, 22);
		this.toolStripLabel1.Text = "Time Step:";
		// 
		// _textTimeStep
		// 
		this._textTimeStep.Name = "_textTimeStep";
		this._textTimeStep.Size = new System.Drawing.Size(49, 25);
		this._textTimeStep.ToolTipText = "Time Step";
		this._textTimeStep.Validating += new System.ComponentModel.CancelEventHandler(this._historyTimeStep_Validating);
		// 
		// toolStripSeparator2
		// 
		this.toolStripSeparator2.Margin = new Padding(5, 0, 5, 0);
		this.toolStripSeparator2.Name = "toolStripSeparator2";
		this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
		// 
		// toolStripLabel6
		// 
		this.toolStripLabel6.Name = "toolStripLabel6";
		this.toolStripLabel6.Size = new System.Drawing.Size(46, 22);
		this.toolStripLabel6.Text = "Time:";
		// 
		// _textTime
		// 
		this._textTime.Name = "_textTime";
		this._textTime.ReadOnly = true;
		this._textTime.Size = new System.Drawing.Size(60, 25);
		this._textTime.ToolTipText = "Time";
		// 
		// toolStripSeparator5
		// 
		this.toolStripSeparator5.Name = "toolStripSeparator5";
		this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
		// 
		// _axisOptions
		// 
		this._axisOptions.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this._axisOptions.DropDownItems.AddRange(new ToolStripItem[] {
			this._autoScaleXAndYToolStripMenuItem,
			this._autoScaleXToolStripMenuItem,
			this._autoScaleYToolStripMenuItem,
			this._noScalingToolStripMenuItem,
			this.toolStripMenuItem1,
			this._equalScalesToolStripMenuItem});
		this._axisOptions.Enabled = false;
		this._axisOptions.Image = ((Image)(resources.GetObject("_axisOptions.Image")));
		this._axisOptions.ImageTransparentColor = Color.Magenta;
		this._axisOptions.Name = "_axisOptions";
		this._axisOptions.Size = new System.Drawing.Size(101, 22);
		this._axisOptions.Text = "Axis Options";
		this._axisOptions.Visible = false;
		// 
		// _autoScaleXAndYToolStripMenuItem
		// 
		this._autoScaleXAndYToolStripMenuItem.Checked = true;
		this._autoScaleXAndYToolStripMenuItem.CheckState = CheckState.Checked;
		this._autoScaleXAndYToolStripMenuItem.Name = "_autoScaleXAndYToolStripMenuItem";
		this._autoScaleXAndYToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this._autoScaleXAndYToolStripMenuItem.Text = "AutoScale X and Y";
		this._autoScaleXAndYToolStripMenuItem.Click += new EventHandler(this.autoScaleXAndYToolStripMenuItem_Click);
		// 
		// _autoScaleXToolStripMenuItem
		// 
		this._autoScaleXToolStripMenuItem.Name = "_autoScaleXToolStripMenuItem";
		this._autoScaleXToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this._autoScaleXToolStripMenuItem.Text = "AutoScale X";
		this._autoScaleXToolStripMenuItem.Click += new EventHandler(this.autoscaleXToolStripMenuItem_Click);
		// 
		// _autoScaleYToolStripMenuItem
		// 
		this._autoScaleYToolStripMenuItem.Name = "_autoScaleYToolStripMenuItem";
		this._autoScaleYToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this._autoScaleYToolStripMenuItem.Text = "AutoScale Y";
		this._autoScaleYToolStripMenuItem.Click += new EventHandler(this.autoScaleYToolStripMenuItem_Click);
		// 
		// _noScalingToolStripMenuItem
		// 
		this._noScalingToolStripMenuItem.Name = "_noScalingToolStripMenuItem";
		this._noScalingToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this._noScalingToolStripMenuItem.Text = "No AutoScaling";
		this._noScalingToolStripMenuItem.Click += new EventHandler(this._noScalingToolStripMenuItem_Click);
		// 
		// toolStripMenuItem1
		// 
		this.toolStripMenuItem1.Name = "toolStripMenuItem1";
		this.toolStripMenuItem1.Size = new System.Drawing.Size(194, 6);
		// 
		// _equalScalesToolStripMenuItem
		// 
		this._equalScalesToolStripMenuItem.CheckOnClick = true;
		this._equalScalesToolStripMenuItem.Name = "_equalScalesToolStripMenuItem";
		this._equalScalesToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this._equalScalesToolStripMenuItem.Text = "Equal scales";
		this._equalScalesToolStripMenuItem.Click += new EventHandler(this.equalScalesToolStripMenuItem_Click);
		// 
		// toolStripSplitButton1
		// 
		this.toolStripSplitButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this.toolStripSplitButton1.DropDownItems.AddRange(new ToolStripItem[] {
			this.autoScaleXandYToolStripMenuItem,
			this.autoScaleXToolStripMenuItem,
			this.autoScaleYToolStripMenuItem,
			this.noAutoScaleToolStripMenuItem,
			this.toolStripMenuItem2,
			this.equalScalesToolStripMenuItem});
		this.toolStripSplitButton1.Image = ((Image)(resources.GetObject("toolStripSplitButton1.Image")));
		this.toolStripSplitButton1.ImageTransparentColor = Color.Magenta;
		this.toolStripSplitButton1.Name = "toolStripSplitButton1";
		this.toolStripSplitButton1.Size = new System.Drawing.Size(91, 22);
		this.toolStripSplitButton1.Text = "Fit to data";
		this.toolStripSplitButton1.ButtonClick += new EventHandler(this.toolStripSplitButton1_ButtonClick);
		// 
		// autoScaleXandYToolStripMenuItem
		// 
		this.autoScaleXandYToolStripMenuItem.Checked = true;
		this.autoScaleXandYToolStripMenuItem.CheckState = CheckState.Checked;
		this.autoScaleXandYToolStripMenuItem.Name = "autoScaleXandYToolStripMenuItem";
		this.autoScaleXandYToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this.autoScaleXandYToolStripMenuItem.Text = "AutoScale X and Y";
		this.autoScaleXandYToolStripMenuItem.Click += new EventHandler(this.autoScaleXAndYToolStripMenuItem_Click);
		// 
		// autoScaleXToolStripMenuItem
		// 
		this.autoScaleXToolStripMenuItem.Name = "autoScaleXToolStripMenuItem";
		this.autoScaleXToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this.autoScaleXToolStripMenuItem.Text = "AutoScale X";
		this.autoScaleXToolStripMenuItem.Click += new EventHandler(this.autoscaleXToolStripMenuItem_Click);
		// 
		// autoScaleYToolStripMenuItem
		// 
		this.autoScaleYToolStripMenuItem.Name = "autoScaleYToolStripMenuItem";
		this.autoScaleYToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this.autoScaleYToolStripMenuItem.Text = "AutoScale Y";
		this.autoScaleYToolStripMenuItem.Click += new EventHandler(this.autoScaleYToolStripMenuItem_Click);
		// 
		// noAutoScaleToolStripMenuItem
		// 
		this.noAutoScaleToolStripMenuItem.Name = "noAutoScaleToolStripMenuItem";
		this.noAutoScaleToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this.noAutoScaleToolStripMenuItem.Text = "No AutoScale";
		this.noAutoScaleToolStripMenuItem.Click += new EventHandler(this._noScalingToolStripMenuItem_Click);
		// 
		// toolStripMenuItem2
		// 
		this.toolStripMenuItem2.Name = "toolStripMenuItem2";
		this.toolStripMenuItem2.Size = new System.Drawing.Size(194, 6);
		// 
		// equalScalesToolStripMenuItem
		// 
		this.equalScalesToolStripMenuItem.Name = "equalScalesToolStripMenuItem";
		this.equalScalesToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
		this.equalScalesToolStripMenuItem.Text = "Equal Scales";
		this.equalScalesToolStripMenuItem.Click += new EventHandler(this.equalScalesToolStripMenuItem_Click);
		// 
		// _presetPlots
		// 
		this._presetPlots.DisplayStyle = ToolStripItemDisplayStyle.Text;
		this._presetPlots.Image = ((Image)(resources.GetObject("_presetPlots.Image")));
		this._presetPlots.ImageTransparentColor = Color.Magenta;
		this._presetPlots.Name = "_presetPlots";
		this._presetPlots.Size = new System.Drawing.Size(69, 22);
		this._presetPlots.Text = "Presets";
		// 
		// DynamicSimulationView
		// 
		this.AutoScaleDimensions = new SizeF(8F, 16F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.toolStrip2);
		this.Controls.Add(this.splitContainer2);
		this.Margin = new Padding(4, 4, 4, 4);
		this.Name = "DynamicSimulationView";
		this.Size = new System.Drawing.Size(1096, 697);
		this.Resize += new EventHandler(this.DynamicSimulationView_Resize);
		this.splitContainer2.Panel1.ResumeLayout(false);
		this.splitContainer2.Panel2.ResumeLayout(false);
		this.splitContainer2.Panel2.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
		this.splitContainer2.ResumeLayout(false);
		this.panel1.ResumeLayout(false);
		this.panel1.PerformLayout();
		this.toolStrip2.ResumeLayout(false);
		this.toolStrip2.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion
}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using System.Data;
using FenleLio.Framework;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// The transfer function analysis class contains transfer functions of multiple variables that result from a transformation of type transferFunctionType.<br/>
    /// The transfer function analysis is determined by sampling a signal, meaning there is an abscissae. It could be a function of s = i w, or t for time or
    /// something else; typically it's only given for positive values of w.<br/>
    /// The condition for which the analysis was made is described as the source description. This is used to identify groups of 
    /// transfer functions that target similar boundary conditions, like wave excitation, wave response to a hull, moored surface platform, etc.<br/>
    /// Often it's convenient to describe the condition only by the transfer function's variable, e.g., x-dir velocity, heave, roll, etc.<br/>
    /// This analysis transfer function contains simple transfer functions for a single variable.
    /// </summary>
    public class TransferFunctionAnalysis
    {
        string _title;
        string _description;
        IList<string> _channels;
        private IDictionary<string, TransferFunction> _tf;
        private List<TFAnalysisStatistics> _stats = new List<TFAnalysisStatistics>();
        /// <summary>
        /// Every channel starts with an empty transfer function, so the abscissae of the first
        /// channel stand for the frequencies already added to all of them. Duplicate channel names
        /// make the dictionary Add throw.
        /// </summary>
        public TransferFunctionAnalysis(IList<string> channels, string description, string title="")
        {
            _description = description;
            _title = title;
            _channels = channels;
            _tf = new Dictionary<string, TransferFunction>();
            foreach (var ch in _channels)
                _tf.Add(ch, new TransferFunction());
        }
        /// <summary>
        /// Adds one frequency point per channel. The description must match the one given at
        /// construction, and the responses must be in the same count as the channels. A failure for
        /// a single response is recorded in its statistics entry and does not stop the other
        /// channels.
        /// </summary>
        public void Add(IList<TimeSeries> responses, TimeSeries input, double omega, double omegaE, string description, TFPreProcessOption ppOption = TFPreProcessOption.None)
        {
            //Some basic checks
            if (!_description.Equals(description))
                throw new ArgumentException("Inconsistent stings describing the condition of the transfer functions");
            if (responses.Count != _channels.Count)
                throw new ArgumentException("Inconsistent number of channels.");
            // Only the first channel is checked for a repeated omega, which relies on every
            // channel receiving the same frequencies in the same order.
            if (_tf[_channels[0]].Abscissae.Contains(omega))
                throw new ArgumentException("Omega already contained in transfer function " + omega);

            // Number of excitation periods
            var Tx = 2.0 * Math.PI / omegaE;
            // This is the record length measured in excitation periods. For example, 1000 samples
            // at 0.1 s with omegaE = 2π/10 give n = 100 / 10 = 10 periods.
            var n = input.Count * input.DeltaTime / Tx; 
            if (n < 1.1)
                throw new ArgumentException("Number of periods in time series < 1.1");

            // Find the starting point for the preprocessing option
            double skipTime = 0.0;
            ISequence<double,double> inputWindow = null;
            IEnumerable<TimeSeries> responsesWindow = null;
            if (ppOption == TFPreProcessOption.None)
            {
                // NaN marks that no window was taken. It is only set here and is not stored in the
                // statistics.
                skipTime = double.NaN;
                inputWindow = input;
                responsesWindow = responses;
            }
            else if (ppOption == TFPreProcessOption.IntPeriods)
            {
                // The window is trimmed only when the fractional part of n exceeds 0.05. Smaller
                // fractions are left in place so that a record is not cut for a negligible gain.
                if (FrequencyDomainUtility.FractionWithinIntegerPeriod(n) > 0.05)
                {
                    // Dropping the leading fractional period leaves a whole number of periods. For
                    // example, n = 10.4 with Tx = 10 s skips 4 s after StartTime.
                    skipTime = (n - Math.Floor(n)) * Tx + input.StartTime;
                    inputWindow = input.GetTimeSeriesWindow(skipTime);
                    responsesWindow = responses.Select((r) => (r.GetTimeSeriesWindow(skipTime)));
                }
                else
                {
                    skipTime = 0.0;
                    inputWindow = input;
                    responsesWindow = responses;
                }
            }
            else if (ppOption == TFPreProcessOption.SkipPeriods)
            {
                // This drops the fractional period plus roughly the first third of the whole
                // periods, which removes the start-up transient. For example, n = 10.4 with Tx =
                // 10 s skips (0.4 + 3) * 10 = 34 s.
                skipTime = ((n - Math.Floor(n)) + Math.Floor(n / 3.0)) * Tx + input.StartTime;
                inputWindow = input.GetTimeSeriesWindow(skipTime);
                responsesWindow = responses.Select((r) => (r.GetTimeSeriesWindow(skipTime)));
            }
            else
                throw new NotImplementedException("Preprocessing is not implemented for the option " + ppOption.ToString());


            // Create the input harmonic analysis
            var iga = new TimeSeriesHarmonicAnalysis(inputWindow, omegaE, 0.02);
            // The input fit error is shared by every response's statistics row for this frequency.
            var inputError = iga.NormalizedRMSError;
            // The input coefficient at omegaE is the divisor for every response. A zero here gives
            // a non-finite transfer function value.
            var inputCoeff = iga.Coefficients[omegaE];

            // Create the harmonic analyses for each response and save the transfer function values
            foreach (var r in responsesWindow)
            {
                // One statistics entry is written per response even when its analysis fails. In
                // that case the entry holds the exception message, a zero coefficient and possibly
                // an empty channel name.
                var tfa = new TFAnalysisStatistics();
                ComplexVal cVal = default(ComplexVal);
                string channel = "";

                // Find the correct transfer function object and then create the complex coefficient.
                try
                {
                    channel = r.VariableDescriptor.Name;
                    if (!_channels.Contains(channel))
                        throw new ArgumentException("Channel name not contained in TransferFunctionAnalysis object. " + channel);
                    // This reuses iga. If this constructor throws, the RMSError recorded below is
                    // the input's or the previous response's, not this response's.
                    iga = new TimeSeriesHarmonicAnalysis(r, omegaE, 0.2);
                    cVal = new ComplexVal(0.0, 0.0);
                    // The response-to-input ratio is the complex transfer value, carrying both the
                    // gain and the phase lag.
                    cVal = iga.Coefficients[omegaE] / inputCoeff;
                    _tf[channel].AddDataPoint(omega, new Complex(cVal));
                }
                catch (Exception ex)
                {
                    tfa.Messages = ex.Message;
                }

                tfa.InputRMSError = inputError;
                tfa.RMSError = iga.NormalizedRMSError;
                tfa.Omega = omega;
                tfa.OmegaE = omegaE;
                tfa.Title = _title;
                tfa.Description = _description;
                tfa.Coefficient = cVal;
                tfa.NumberPeriods = n;
                tfa.Channel = channel;

                _stats.Add(tfa);
            } // Foreach response
        }

        /// <summary>
        /// Returns the statistics associated with each added transfer function.
        /// </summary>
        public IEnumerable<TFAnalysisStatistics> GetStatistics()
        {
            // The statistics are returned as copies, so callers cannot alter the stored entries.
            return _stats.Select((v) => (new TFAnalysisStatistics(v)));
        }

        /// <summary>
        /// Returns the transfer function specified by component.  If the component does not correspond to a transfer function
        /// an exception is thrown.
        /// </summary>
        public TransferFunction Component(string component)
        {
            // An unknown component throws KeyNotFoundException instead of returning null.
            return _tf[component];
        }
        /// <summary>
        /// Returns a list of available keys.
        /// </summary>
        public IEnumerable<string> Channels
        {
            // The order of the table columns follows this enumeration, and the seakeeping modes
            // map the enumeration position to a degree of freedom (1 = surge … 6 = yaw).
            get { return _tf.Keys; }
        }
        /// <summary>
        /// Creates a description string to describe the condition of all the transfer functions.
        /// </summary>
        public String ConditionDescription()
        {
            return _description;
        }
        // If requested, calculate the normalized transfer function 
        public DataTable GetDataTable(SeakeepingRAOType tfType = SeakeepingRAOType.Default, double length = 1, double mass=1)
        {
            #region Check Input and Get available keys, and Setup Units
            if (length <= MathUtil.EffZero)
                throw new ArgumentOutOfRangeException("Length must be greater than zero");
            if (mass <= MathUtil.EffZero)
                throw new ArgumentOutOfRangeException("Mass must be greater than zero");
            // Create a little table for use with gnuplot or excel
            DataTable table = new DataTable(ConditionDescription());
            table.ExtendedProperties.Add("Title", _title);

            // The frequency column holds every frequency found in any channel, in the first
            // channel's order followed by any others. A channel lacking a frequency leaves its cells empty.
            TransferFunction tempTF = Component(_channels[0]);
            double[] auxOmegaArr = _channels.SelectMany((c) => Component(c).Abscissae).Distinct().ToArray();
            int nPoints = auxOmegaArr.Length;
            string absName = null;
            string absCaption = null;
            // This is the array of abscissae
            var absAxis = new double[nPoints];

            // Setup the caption names
            switch (tfType)
            {
                case SeakeepingRAOType.Default:
                    absName = "Frequency";
                    absCaption = "Omega [rad/s]";
                    for (int i = 0; i < nPoints; i++)
                        absAxis[i] = auxOmegaArr[i];
                    break;
                case SeakeepingRAOType.Motion:
                    absName = "Wave number";
                    absCaption = "L/Lambda";
                    for (int i = 0; i < nPoints; i++)
                        absAxis[i] = length / GravityWaveHelper.LinearWavelength(auxOmegaArr[i]);
                    if (Channels.Count() != 6)
                        throw new InvalidOperationException("RAO assumed to have six channels");
                    break;
                case SeakeepingRAOType.Diffraction:
                    absName = "Wave number";
                    absCaption = "L/Lambda";
                    for (int i = 0; i < nPoints; i++)
                        absAxis[i] = length / GravityWaveHelper.LinearWavelength(auxOmegaArr[i]);
                    if (Channels.Count() != 12)
                        throw new InvalidOperationException("Diffraction assumed to have twelve channels");
                    break;
                case SeakeepingRAOType.Radiation:
                    absName = "Frequency";
                    absCaption = "Omega*sqrt(L/g)";
                    for (int i = 0; i < nPoints; i++)
                        absAxis[i] = auxOmegaArr[i] * Math.Sqrt(length / Gravity.StandardG);
                    if (Channels.Count() != 6)
                        throw new InvalidOperationException("Radiation assumed to have six channels");
                    break;
                default:
                    throw new InvalidOperationException("SeakeepingRAOType type not supported");
            }
            // Add the first column of abscissa values
            table.Columns.Add(absName, Type.GetType("System.Double"));
            table.Columns[absName].Caption = absCaption;
            table.Columns[absName].ExtendedProperties.Add("ShortName", absCaption);
            for (int i = 0; i < nPoints; i++)
            {
                var newRow = table.NewRow();
                newRow[absName] = absAxis[i];
                table.Rows.Add(newRow);
            }
            #endregion
            #region Add in all channels and create response labels
            int iChan = 0;

            // Error and period count columns are filled only when exactly one statistics entry
            // matches the channel and omega. Otherwise they stay DBNull.
            table.Columns.Add("NormalizedRMSError", Type.GetType("System.Double"));
            table.Columns.Add("NPeriods", Type.GetType("System.Double"));
            
            table.Columns["NormalizedRMSError"].ExtendedProperties.Add("ShortName", "RMSError");
            table.Columns["NPeriods"].ExtendedProperties.Add("ShortName", "NPeriods");

            foreach (var channelName in Channels)
            {
                // The index is 1-based, so channels 1–3 are translations and 4–6 are rotations.
                // For diffraction, 7–12 repeat the six modes.
                iChan++;
                string titleAmp, titlePhase, labelAmp, labelPhase, tag1, tag2;
                NonDimensionalLabels(tfType,iChan, out titleAmp, out titlePhase, out labelAmp, out labelPhase, out tag1, out tag2 );

                table.Columns.Add(titleAmp, Type.GetType("System.Double"));
                table.Columns[titleAmp].Caption = labelAmp;
                table.Columns[titleAmp].ExtendedProperties.Add("SourceChannelName", channelName);
                table.Columns[titleAmp].ExtendedProperties.Add("ShortName", tag1);
                table.Columns.Add(titlePhase, Type.GetType("System.Double"));
                table.Columns[titlePhase].Caption = labelPhase;
                table.Columns[titlePhase].ExtendedProperties.Add("SourceChannelName", channelName);
                table.Columns[titlePhase].ExtendedProperties.Add("ShortName", tag2);

                tempTF = Component(channelName);
                for (int i = 0; i < tempTF.Count; i++)
                {
                    var omega = tempTF.Abscissae[i];
                    int row = Array.IndexOf(auxOmegaArr, omega);
                    if (row < 0)
                        throw new MemberAccessException("Frequency mismatch in the table.");
                    Complex tv = tempTF.Ordinates[i];

                    double Amp = Complex.Abs(tv), Arg = Complex.Arg(tv);
                    double ampResult = 0, phaseResult = 0;
                    // Nondimensionalize or not
                    switch (tfType)
                    {
                        case SeakeepingRAOType.Default:
                            ampResult = Amp;
                            phaseResult = MathUtil.RadiansToDegrees(Arg);
                            break;
                        case SeakeepingRAOType.Motion:
                            if (iChan < 4)
                                ampResult = Amp;
                            else
                                ampResult = Amp  / (omega * omega / Gravity.StandardG);
                            phaseResult = MathUtil.RadiansToDegrees(Arg);
                            break;
                        case SeakeepingRAOType.Diffraction:
                            // The force and moment split is chosen from the label text set by
                            // NonDimensionalLabels, so these checks depend on the exact wording
                            // "Force" and "Moment".
                            if (labelAmp.IndexOf("Force") != -1)
                                ampResult = Amp * length / (mass * Gravity.StandardG);
                            else if (labelAmp.IndexOf("Moment") != -1)
                                ampResult = Amp  / (mass * Gravity.StandardG);
                            else
                                throw new InvalidOperationException("Can't find forces or moments.");
                            phaseResult = MathUtil.RadiansToDegrees(Arg);
                            break;
                        case SeakeepingRAOType.Radiation:
                            // The real part over -omega² gives the added mass and the imaginary
                            // part over omega gives the damping. This assumes the coefficient is
                            // the complex radiation force per unit motion.
                            double force = tv.Real / (omega * omega);
                            double damp = -tv.Imaginary / omega;
                            double norm = mass;
                            // A rotational response channel, or a rotational source mode found in
                            // the description, each adds one length factor. A rotation caused by a
                            // rotation gets M*L².
                            if (iChan > 3) norm *= length;   // 4,5,6 get extra length factor
                            if (_description.Contains("Roll") || _description.Contains("Pitch") || _description.Contains("Yaw"))
                                norm *= length;             // 4,5,6 get extra length factor

                            ampResult = force / norm;
                            // Damping is non-dimensionalised by M*sqrt(g/L) and stored in the
                            // phase column.
                            phaseResult = damp / (norm * Math.Sqrt(Gravity.StandardG / length));
                            break;
                    }

                    // OK, avoid conversion and conform to .Net standards for fast insertion.   
                    table.Rows[row][titleAmp] = ampResult;
                    table.Rows[row][titlePhase] = phaseResult;
                    // Statistics are matched on an exact double equality of omega, which is the
                    // same value passed to Add.
                    var statistic = _stats.Where((s) => ((s.Channel == channelName) && (s.Omega == omega)));
                    if (statistic != null && statistic.Count() == 1)
                    {
                        table.Rows[row]["NormalizedRMSError"] = statistic.First().RMSError;
                        table.Rows[row]["NPeriods"] = statistic.First().NumberPeriods;
                    }
                } // Foreach data point in the transfer function
            } // Foreach transfer function for a channel
            #endregion

            return table;
        }

        /// <summary>
        /// Sets up the X and Y axis titles and variables based on settings.
        /// </summary>
        /// <param name="tfType">Defines which type of transfer function this is.</param>
        /// <param name="iChan">Some transfer functions depend on which channel is in question.</param>
        /// <param name="title1">Title for the X axis.</param>
        /// <param name="title2">Title for the Y axis.</param>
        /// <param name="label1">Label for the X axis.</param>
        /// <param name="label2">Label for the Y axis.</param>
        /// <param name="tiny1">Tiny tag for the X variable.</param>
        /// <param name="tiny2">Tiny tag for the Y variable.</param>
        public void NonDimensionalLabels(SeakeepingRAOType tfType, int iChan, out string title1, out string title2, out string label1, out string label2, out string tiny1, out string tiny2)
        {
            // Assign some default names
            title1 = "Amplitude";
            title2 = "Phase";
            label1 = "Amplitude";
            label2 = "Phase";
            tiny1 = "xa";
            tiny2 = "xb";
            // Setup the caption names
            int xyz = iChan;
            while (xyz > 6) xyz -= 6;
            string append = (new string[] { "Surge ", "Sway ", "Heave ", "Roll ", "Pitch ", "Yaw " })[xyz - 1];

            switch (tfType)
            {
                case SeakeepingRAOType.Default:
                    label1 = "Amplitude"; label2 = "Phase [deg]";
                    break;

                case SeakeepingRAOType.Motion:    // Assumes that all units are consistent, including deg vs rad.
                    if (iChan == 1) label1 = "X/a";
                    else if (iChan == 2) label1 = "Y/a";
                    else if (iChan == 3) label1 = "Z/a";
                    else if (iChan == 4) label1 = "Phi/(k*a)";
                    else if (iChan == 5) label1 = "Theta/(k*a)";
                    else if (iChan == 6) label1 = "Psi/(k*a)";

                    title1 = append + "Amplitude";
                    title2 = append + "Phase";
                    label2 = "Phase [deg]";
                    tiny1 = "x" + xyz.ToString() + "a";
                    tiny2 = "x" + xyz.ToString() + "p";
                    break;

                case SeakeepingRAOType.Diffraction:    // Assumes that all units are consistent, including deg vs rad.
                    string type = "HydrostaticFroudeKrylov ";
                    string typeT = "hsfk";
                    if (iChan > 6)
                    {
                        type = "Diffraction ";
                        typeT = "diff";
                    }
                    string kind = "Force ";
                    label1 = "Force*L/(M*g*a)";
                    if (xyz > 3)
                    {
                        kind = "Moment ";
                        label1 = "Moment/(M*g*a)";
                    }

                    title1 = type + append + kind + "Amplitude";
                    title2 = type + append + kind + "Phase";
                    label2 = "Phase [deg]";
                    tiny1 = typeT + xyz.ToString() + "a";
                    tiny2 = typeT + xyz.ToString() + "p";
                    break;

                case SeakeepingRAOType.Radiation:   // Assumes that all units are consistent, including deg vs rad.
                    string dir = "j";
                    string sourceName = "due to j";
                    // The source mode is read from the first matching mode name in the
                    // description. "j" is left when none matches.
                    if (_description.Contains("Surge"))
                    {
                        dir = "1";
                        sourceName = "due to Surge";
                    }
                    else if (_description.Contains("Sway"))
                    {
                        dir = "2";
                        sourceName = "due to Sway";
                    }
                    else if (_description.Contains("Heave"))
                    {
                        dir = "3";
                        sourceName = "due to Heave";
                    }
                    else if (_description.Contains("Roll"))
                    {
                        dir = "4";
                        sourceName = "due to Roll";
                    }
                    else if (_description.Contains("Pitch"))
                    {
                        dir = "5";
                        sourceName = "due to Pitch";
                    }
                    else if (_description.Contains("Yaw"))
                    {
                        dir = "6";
                        sourceName = "due to Yaw";
                    }
                    title1 = append + "Added Mass " + sourceName;
                    title2 = append + "Damping " + sourceName;
                    // Forms labels such as A35, meaning response channel 3 due to source mode 5.
                    string chan = Convert.ToString(iChan) + dir;

                    label1 = "A" + chan;
                    label2 = "B" + chan;
                    tiny1 = "A" + chan;
                    tiny2 = "B" + chan;
                    break;

                default:
                    break;

            }
        }
        /// <summary>
        /// The header writes each column's "ShortName" extended property, which is empty for
        /// columns that lack one. Each row is written using ToString in the current culture. Any
        /// failure is rethrown as FormatException carrying the inner exception.
        /// </summary>
        public static void WriteOutTable(DataTable table, string fileLocation, string delimiter = "\t")
        {
            try
            {
                // The file is overwritten, not appended.
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileLocation, false))
                {
                    // First line is header with short names
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        DataColumn column = table.Columns[i];
                        writer.Write(column.ExtendedProperties["ShortName"]);
                        writer.Write(i == table.Columns.Count - 1 ? Environment.NewLine : delimiter);
                    }

                    // Now write the data
                    foreach (DataRow row in table.Rows)
                    {
                        object[] rowValues = row.ItemArray;
                        for (int i = 0; i < rowValues.Length; i++)
                        {
                            writer.Write(rowValues[i].ToString());
                            writer.Write(i == rowValues.Length - 1 ? Environment.NewLine : delimiter);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                throw new FormatException("Could not properly write out data table: " + ex.ToString(), ex);
            }
        }
    }
}

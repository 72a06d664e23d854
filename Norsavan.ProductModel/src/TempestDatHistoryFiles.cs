using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Reads a tab-separated Tempest export whose first three lines hold a descriptor name, quoted
    /// channel names and quoted units, into one TimeSeries per channel.
    /// </summary>
    public class TempestDatHistoryFiles : IChannelDataReader
    {
        // Backing fields for read properties
        private string _fileName;
        private string _recordDescriptorName;
        private double _rampUpTime;
        private double _rate;
        private List<string> _channelNames;
        private List<TimeSeries> _channels;

        /// <summary>
        /// Initializes a new instance of the <see cref="TempestDatHistoryFiles"/> class.
        /// </summary>
        public TempestDatHistoryFiles()
        {
            _rampUpTime = 0;
            _rate = 0;
            _recordDescriptorName = null;
            _channelNames = null;
            _channels = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TempestDatHistoryFiles" /> class.
        /// </summary>
        /// <param name="datFileName">Full pathname of the dat file.</param>
        /// <param name="rampUpTime">The ramp up time, if the file start time is before t = 0.</param>
        /// <exception cref="System.IO.IOException">TempestDatHistoryFiles Failed to Construct</exception>
        public TempestDatHistoryFiles(string datFileName, double rampUpTime)
        {
            // A failed parse surfaces as an exception here, while ReadDatHistoryFile itself only
            // returns false.
            if (!ReadDatHistoryFile(datFileName, rampUpTime))
            {
                throw new IOException("TempestDatHistoryFiles Failed to Construct");
            }
        }

        /// <summary>
        /// Gets the filename.
        /// </summary>
        /// <value>
        /// The filename.
        /// </value>
        public string Filename
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// Gets the name of the record descriptor.
        /// </summary>
        /// <value>
        /// The name of the record descriptor.
        /// </value>
        public string RecordDescriptorName
        {
            get
            {
                return _recordDescriptorName;
            }
        }

        /// <summary>
        /// Gets the ramp up time.
        /// </summary>
        /// <value>
        /// The ramp time.
        /// </value>
        public double RampTime
        {
            get
            {
                return _rampUpTime;
            }
        }

        /// <summary>
        /// Gets the rate.
        /// </summary>
        /// <value>
        /// The rate.
        /// </value>
        public double Rate
        {
            get
            {
                return _rate;
            }
        }

        /// <summary>
        /// Gets the channel names.
        /// </summary>
        /// <value>
        /// The channel names.
        /// </value>
        public IList<string> ChannelNames
        {
            get
            {
                return _channelNames;
            }
        }

        /// <summary>
        /// Gets the channel data at index.
        /// </summary>
        /// <value>
        /// The channel data.
        /// </value>
        public TimeSeries this[int index]
        {
            get
            {
                return _channels[index];
            }
        }

        /// <summary>
        /// Reads the dat history file.
        /// </summary>
        /// <param name="datFileName">Full pathname of the dat file.</param>
        /// <param name="rampUpTime">The ramp up time, if the file start time is before t = 0.</param>
        /// <returns>
        /// 	<c>true</c> if file parsed OK; otherwise <c>false</c>.
        /// </returns>
        public bool ReadDatHistoryFile(string datFileName, double rampUpTime)
        {
            string? hrn = null;
            double hr = 0;
            List<string>? hcn = null;
            List<TimeSeries>? hc = null;

            // Results go into locals first and are copied to the fields only on success, so a
            // failed read leaves the earlier state of the instance untouched.
            if (ReadFile(datFileName, ref rampUpTime, out hrn, out hr, out hcn, out hc))
            {
                _fileName = datFileName;
                _rampUpTime = rampUpTime;
                _recordDescriptorName = hrn;
                _rate = hr;
                _channelNames = hcn;
                _channels = hc;

                return true;
            }

            return false;
        }

        private bool ReadFile(string datFileName, ref double rampUpTime, out string? holdRecordDescriptorName, out double holdRate, out List<string>? holdChannelNames, out List<TimeSeries>? holdChannels)
        {
            holdRecordDescriptorName = null;
            holdRate = 0;
            holdChannelNames = null;
            holdChannels = null;

            if (File.Exists(datFileName))
            {
                using StreamReader sr = File.OpenText(datFileName);
                // A negative ramp time is clamped to zero and written back through the ref
                // parameter.
                if (0 >= rampUpTime)
                {
                    rampUpTime = 0;
                }

                try
                {
                    // Read the first three header lines
                    holdRecordDescriptorName = sr.ReadLine().Trim();

                    // Decode the channel names
                    string line = sr.ReadLine(); // second line contains the channel record names
                    List<string> tnames = new();

                    Regex regx = new("\"(?<colheader>[^\"]+)\"");
                    foreach (Match match in regx.Matches(line))
                    {
                        // Names may be strange; deal with it.
                        string tmp = match.Groups["colheader"].Value;
                        // Convert the Tempest Channel Name into a valid name and guid.
                        ConvertChannelNames.ConvertChannelName(tmp, out _, out string channelName);
                        tnames.Add(channelName);
                    }

                    // Zero channel names is treated as a parse failure rather than an empty data
                    // set.
                    if (0 < tnames.Count)
                    {
                        holdChannelNames = new List<string>(tnames);
                    }
                    else
                    {
                        return false; // We can't do much without channel names
                    }

                    line = sr.ReadLine(); // third line contains the units record names

                    // Create a Units array to compare with the channel count
                    List<string> tunits = new();
                    foreach (Match match in regx.Matches(line))
                    {
                        tunits.Add(match.Groups["colheader"].Value);
                    }

                    // Units are matched to channels by position, so the two header lines must have
                    // the same number of quoted entries.
                    if (tunits.Count != holdChannelNames.Count)
                    {
                        return false; // We can't do much if the channel count and unit count don't match
                    }

                    // Now, create a set of time series for each channel.
                    // Currently, we assume the columns are evenly spaced and only extract the first and second
                    // rows to determine the sample rate.

                    line = sr.ReadLine(); // fourth line contains the header records; the data follows it

                    // Create a list of lists, number of channels in size
                    List<List<double>> rawChannels = new();
                    for (int i = 0; i < holdChannelNames.Count; i++)
                    {
                        rawChannels.Add(new List<double>());
                    }

                    // Convert the remaining lines into channels
                    while (!sr.EndOfStream)
                    {
                        line = sr.ReadLine();
                        // Rows are split on tabs with empty entries removed, so a row with a
                        // missing value fails the width check and aborts the whole read.
                        tnames = new List<string>(line.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries));
                        if (tnames.Count == holdChannelNames.Count)
                        {
                            for (int i = 0; i < holdChannelNames.Count; i++)
                            {
                                rawChannels[i].Add(double.Parse(tnames[i], CultureInfo.InvariantCulture));
                            }
                        }
                        else
                        {
                            return false; // we need the same number of data points for each channel
                        }
                    }

                    // The step is taken from the first two stored samples of channel zero, which
                    // assumes that column is time and evenly spaced; for times 0.00 and 0.05 the
                    // step is 0.05 and the rate 20. Fewer than two rows throws, which the catch
                    // turns into false.
                    double delta = rawChannels[0][1] - rawChannels[0][0];
                    holdRate = 1.0 / delta;

                    holdChannels = new List<TimeSeries>();
                    for (int i = 0; i < rawChannels.Count; i++)
                    {
                        // Only the first word of the unit string is inspected; both branches build
                        // the same unbound descriptor, so units are not applied here.
                        tnames = new List<string>(tunits[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

                        IStateVariableDescriptor iSvd;
                        if ("None" == tnames[0])
                        {
                            iSvd = new StateVariableDescriptor(holdChannelNames[i], Extent1d.Open);
                        }
                        else
                        {
                            iSvd = new StateVariableDescriptor(holdChannelNames[i], Extent1d.Open);
                        }

                        holdChannels.Add(new TimeSeries(rawChannels[i], delta, iSvd));
                    }

                    rawChannels = null;
                }
                catch
                {
                    // Any exception inside the parse, including bad numbers or missing lines, is
                    // reported as false; a missing file still throws because that check is outside
                    // the try.
                    return false; // these checks don't cover all the possibly malformed input sets
                }
            }
            else
            {
                throw new FileNotFoundException("Tempest DAT History file not found.");
            }

            return true;
        }

        /// <summary>
        /// Determines whether DAT file read was successful.
        /// </summary>
        /// <param name="file">The file to attempt to read.</param>
        /// <returns><c>true</c> if file load was succesful; otherwise <c>false</c>.</returns>
        public bool Read(string file)
        {
            // Assume no ramp time
            return ReadDatHistoryFile(file, 0);
        }

        /// <summary>
        /// Gets a channel data at index.
        /// </summary>
        /// <value>
        /// The channel data.
        /// </value>
        public TimeSeries this[string channelName]
        {
            get
            {
                // Lookup uses the normalised channel name, so "X(t)" must be requested as "X".
                int index = _channelNames.IndexOf(channelName);
                if (-1 == index)
                {
                    throw new ArgumentException("Channel does not exist in data set");
                }
                return _channels[index];
            }
        }

        /// <summary>
        /// Reads to history.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// IHistory.
        /// </returns>
        /// <exception cref="System.IO.FileNotFoundException">Tempest DAT History file not found.</exception>
        public static IHistory ReadToHistory(string fileName)
        {
            // Builds a History from the same layout, converting each value to its SI equivalent
            // using the unit from the third header line.
            History hist;
            RecordDescriptor recDesc = new();
            if (File.Exists(fileName))
            {
                using StreamReader sr = File.OpenText(fileName);
                // Decode Record Descriptor name
                recDesc.Name = sr.ReadLine().Trim();

                // Decode the channel names
                string line = sr.ReadLine(); // second line contains the channel record names
                List<string> channelNames = new();
                Regex regx = new("\"(?<colheader>[^\"]+)\"");
                foreach (Match match in regx.Matches(line))
                {
                    // Names may be strange; deal with it.
                    string tmp = match.Groups["colheader"].Value;
                    // Convert the Tempest Channel Name into a valid name and guid.
                    ConvertChannelNames.ConvertChannelName(tmp, out _, out string channelName);

                    channelNames.Add(channelName);
                }

                if (0 == channelNames.Count)
                {
                    throw new IOException("No channel names found in Tempest DAT History file found.");
                }

                // Decode the channel record names
                line = sr.ReadLine(); // third line contains the units record names

                // Create a Units array to compare with the channel count
                List<string> tunits = new();
                foreach (Match match in regx.Matches(line))
                {
                    tunits.Add(match.Groups["colheader"].Value);
                }

                if (tunits.Count != channelNames.Count)
                {
                    throw new IOException("Number of Units and Channels entries in Tempest DAT History file didn't match.");
                }

                // Create a record descriptor with the additional unit information.
                UnitScaleManager mgr = UnitScaleManager.Current;
                List<UnitDefinition> fileUnits = new();
                for (int i = 0; i < channelNames.Count; i++)
                {
                    // A unit string other than "None" must hold at least two words, which are
                    // passed as the two arguments of the unit lookup; one word throws an index
                    // error.
                    List<string> tmp = new(tunits[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    if ("None" == tmp[0])
                    {
                        recDesc.Add(new StateVariableDescriptor(channelNames[i], Extent1d.Open));
                        fileUnits.Add(new UnitDefinition());
                    }
                    else
                    {
                        UnitDefinition ud = mgr.GetUnitDefinition(tmp[0], tmp[1]);
                        recDesc.Add(new StateVariableDescriptor(channelNames[i], Extent1d.Open, new UnitAttribute(ud)));
                        fileUnits.Add(ud);
                    }
                }

                // Create a history
                hist = new History(recDesc);

                // The next line contains the header records.
                line = sr.ReadLine();

                int dimension = recDesc.Count;

                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();
                    // Handle the data.
                    string[] numberHolder = line.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                    IList<double> items = new List<double>();
                    // Values are indexed by column position; a row longer than the column count
                    // fails on the column's unit before the count check runs.
                    for (int i = 0; i < numberHolder.Length; i++)
                    {
                        // The value in the file is in the unit its column declares on the third
                        // line and is converted from that unit to SI.
                        items.Add(fileUnits[i].ConvertToSI(double.Parse(numberHolder[i], CultureInfo.InvariantCulture)));
                    }
                    if (dimension != items.Count)
                    {
                        throw new InvalidDataException("Number of data items does " + "not match the record descriptors count.");
                    }

                    hist.Add(new Record(items));
                }
            }
            else
            {
                throw new FileNotFoundException("Tempest DAT History file not found.");
            }

            return hist;
        }
    }
}

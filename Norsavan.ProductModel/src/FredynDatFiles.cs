/*
 * Loads a text table of numeric channels into named TimeSeries objects and exposes them by
 * position or by name. ReadDatFile passes locals by ref to the private ReadFile and copies them
 * into the fields only when the parse succeeds, so a failed read leaves any earlier data in place.
 * ReadFile reads a comment line, skips one line, reads quoted channel names led by their count,
 * then fills one list per column from the data rows. The sample rate comes from the first column,
 * and every channel gets the same step of one over that rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.ProductModel;
using System.IO;
using System.Globalization;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    // This class reads and stores FREDYN data from the .DAT FILE only
    // Ramp up is still manually stripped
    public class FredynDatFiles : IChannelDataReader
    {
        private string _fileName;
        private double _rampUpTime;
        private string _comment;
        private double _rate;
        private List<string> _channelNames;
        private List<TimeSeries> _channels;

        public FredynDatFiles()
        {
            _rampUpTime = 0; 
            _comment = null;
            _rate = 0; 
            _channelNames = null;
            _channels = null;
        }

        /// <summary>
        /// Turns a parse failure into an IOException; a missing file already surfaces as
        /// FileNotFoundException from ReadFile.
        /// </summary>
        public FredynDatFiles(string datFileName, double rampUpTime)
        {
            if (!ReadDatFile(datFileName, rampUpTime)) throw new IOException("FredynDatFiles Failed to Construct");
        }

        public string Filename { get { return _fileName; } }
        public string Comment { get { return _comment; } }
        public double RampTime { get { return _rampUpTime; } }
        public double Rate { get { return _rate; } }
        public IList<string> ChannelNames { get { return _channelNames; } }

        public TimeSeries this[int index] { get { return _channels[index]; } }

        /// <summary>
        /// Returns false on a malformed file and keeps the previous fields; a missing file throws
        /// instead.
        /// </summary>
        public bool ReadDatFile(string datFileName, double rampUpTime)
        {

            string holdComment = null;
            double holdRate = 0;
            List<string> holdChannelNames = null;
            List<TimeSeries> holdChannels = null;
            
            if (ReadFile(datFileName, ref rampUpTime, ref holdComment, ref holdRate,
                               ref holdChannelNames, ref holdChannels))
            {

                _fileName = datFileName;
                _rampUpTime = rampUpTime;
                _comment = holdComment;
                _rate = holdRate;
                _channelNames = holdChannelNames;
                _channels = holdChannels;

                return true;
            }
            else
            {
                return false;
            }
        }


        private bool ReadFile(string datFileName, ref double rampUpTime, ref string holdComment, ref double holdRate,
                    ref List<string> holdChannelNames, ref List<TimeSeries> holdChannels)
        {

            if (File.Exists(datFileName))
            {

                using (StreamReader file = File.OpenText(datFileName))
                {
                    // Non-positive ramp times become zero, so -2 is stored as 0; the value is only
                    // stored and is not used to trim rows.
                    if (0.0 >= rampUpTime) rampUpTime = 0;

                    // Any exception in here, such as a missing header line giving a null line, a
                    // bad number or an empty table, makes the method return false.
                    try
                    {
                        //Comments Line
                        string line = file.ReadLine();
                        holdComment = line.Trim();

                        // Skip the line after the comments
                        line = file.ReadLine();

                        //Channels Name Line
                        line = file.ReadLine();
                        // Splitting on quotes keeps the text between quotes plus the whitespace
                        // that separated them, so "3" "t" "x" "y" gives 3, blank, t, blank, x,
                        // blank, y.
                        List<string> sa = new List<string>(
                                                line.Split(new char[] { '\"' }, StringSplitOptions.RemoveEmptyEntries));
                        if (sa.Count > 1)
                        {
                            for (int i = sa.Count - 1; i >= 0; i--)
                            {
                                // Walks backwards so RemoveAt does not shift entries that are
                                // still to be checked.
                                if (sa[i].Trim().Equals("")) sa.RemoveAt(i);
                            }
                            // The first token must equal the number of names after it; in the
                            // example above 3 equals four tokens minus one, and a non-numeric
                            // token throws and is caught.
                            if (int.Parse(sa[0]) != (sa.Count - 1)) return false; //abort if first channel name
                                                                                  // was not the channel count
                            sa.RemoveAt(0);

                            holdChannelNames = new List<string>(sa);
                        }
                        else return false;

                        //Data Lines
                        List<List<double>> tempChannels = new List<List<double>>();
                        for (int i = 0; i < holdChannelNames.Count; i++)
                        {
                            tempChannels.Add(new List<double>());
                        }
                        // Each row must have exactly one space-separated token per channel; a
                        // shorter or longer row, including a blank line, fails the whole read.
                        while (!file.EndOfStream)
                        {
                            line = file.ReadLine();
                            sa = new List<string>(
                                    line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                            if (sa.Count == holdChannelNames.Count)
                            {
                                for (int i = 0; i < holdChannelNames.Count; i++)
                                {
                                    tempChannels[i].Add(double.Parse(sa[i], CultureInfo.InvariantCulture));
                                }
                            }
                            else return false;
                        }

                        // Uses the first column as the sample axis: samples minus one over its
                        // span. For example, 11 rows running from 0.0 to 5.0 give 10 / 5 = 2, so
                        // each TimeSeries gets a step of 0.5. With no rows, index -1 throws and
                        // the read returns false.
                        holdRate = (tempChannels[0].Count - 1) / (tempChannels[0][tempChannels[0].Count - 1] - tempChannels[0][0]);
                        holdChannels = new List<TimeSeries>();
                        int counter = 0;
                        foreach (var series in tempChannels)
                        {
                            // counter pairs each column list with its name in file order.
                            IStateVariableDescriptor descriptor =
                               new StateVariableDescriptor(holdChannelNames[counter++], Extent1d.Open, null, null);
                            holdChannels.Add(
                            new TimeSeries(series, 1.0 / holdRate, descriptor));
                        }
                        tempChannels = null;
                        return true;

                    }
                    catch
                    {
                        return false;
                    }

                }
            } // end if file exists
            else
            {
                throw new FileNotFoundException("FREDYN DAT file not found.");
            }
        }

        /// <summary>
        /// Interface entry point; reads with a ramp time of zero.
        /// </summary>
        public bool Read(string file)
        {
            return ReadDatFile(file, 0);
        }

        public TimeSeries this[string channelName]
        {
            get
            {
                // Exact, case-sensitive match against the names as read.
                var index = _channelNames.IndexOf(channelName);
                if (index == -1) throw new ArgumentException("Channel does not exist in data set");
                return _channels[index];
            }
        }
    }
}

/*
 * Loads a comma-separated table into named TimeSeries, one per column, and exposes them by
 * position or by name. ReadCsvFile passes locals by ref to the private ReadFile and copies them
 * into the fields only when the parse succeeds, so a failed read keeps earlier data. ReadFile
 * takes the channel names from the first line, skips the second, and parses every later line as
 * numbers. The rate comes from the first column, and every channel shares the resulting step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.ProductModel;
using System.IO;
using System.Globalization;

namespace Norsavan.ProductModel
{
    // This class reads and stores NSWCCD data from the .csv FILE only
    // Ramp up is still manually stripped
    public class NswccdCsvFiles : IChannelDataReader
    {
        private string _fileName;
        private double _rate;
        private List<string> _channelNames;
        private List<TimeSeries> _channels;

        /// <summary>
        /// All fields stay null or zero until Read or ReadCsvFile succeeds, so the indexers need a
        /// successful read first.
        /// </summary>
        public NswccdCsvFiles()
        {
            _fileName = null; 
            _rate = 0; 
            _channelNames = null;
            _channels = null;
        }

        /// <summary>
        /// Turns a parse failure into an IOException; a missing file propagates as
        /// FileNotFoundException.
        /// </summary>
        public NswccdCsvFiles(string csvFileName)
        {
            if (!ReadCsvFile(csvFileName)) throw new IOException("NswccdCsvFiles Failed to Construct");
        }

        public string Filename { get { return _fileName; } }
        public double Rate { get { return _rate; } }
        public IList<string> ChannelNames { get { return _channelNames; } }

        public TimeSeries this[int index] { get { return _channels[index]; } }

        public bool ReadCsvFile(string csvFileName)
        {

            double holdRate = 0;
            List<string> holdChannelNames = null;
            List<TimeSeries> holdChannels = null;
            
            if (ReadFile(csvFileName, ref holdRate, ref holdChannelNames, ref holdChannels))
            {
                _fileName = csvFileName;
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


        private bool ReadFile(string csvFileName, ref double holdRate, ref List<string> holdChannelNames, 
                        ref List<TimeSeries> holdChannels)
        {

            if (File.Exists(csvFileName))
            {

                using (StreamReader file = File.OpenText(csvFileName))
                {

                    try
                    {
                        //Channels Names Line
                        string line = file.ReadLine();
                        // RemoveEmptyEntries drops empty fields, so a header such as a,,b yields
                        // two names.
                        List<string> sa = new List<string>(
                                                line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        if (sa.Count > 0)
                        {
                            holdChannelNames = new List<string>(sa);
                        }
                        else return false;

                        // Skip the point names line
                        line = file.ReadLine();

                        //Data Lines
                        List<List<double>> tempChannels = new List<List<double>>();
                        for (int i = 0; i < holdChannelNames.Count; i++)
                        {
                            tempChannels.Add(new List<double>());
                        }
                        while (!file.EndOfStream)
                        {
                            line = file.ReadLine();
                            sa = new List<string>(
                                    line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                            // Empty fields are dropped here too, so a row with a blank value has
                            // too few tokens and fails the whole read, as does a blank line.
                            if (sa.Count == holdChannelNames.Count)
                            {
                                for (int i = 0; i < holdChannelNames.Count; i++)
                                {
                                    // Invariant culture means a dot is the decimal separator on
                                    // any machine.
                                    tempChannels[i].Add(double.Parse(sa[i], CultureInfo.InvariantCulture));
                                }
                            }
                            else return false;
                        }

                        // The first column is the sample axis: for example, 101 rows spanning 0 to
                        // 50 give 100 / 50 = 2, so the step is 0.5. With no rows, index -1 throws
                        // and the read returns false.
                        holdRate = (tempChannels[0].Count - 1) / (tempChannels[0][tempChannels[0].Count - 1] - tempChannels[0][0]);
                        holdChannels = new List<TimeSeries>();
                        int counter = 0;
                        foreach (var series in tempChannels)
                        {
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
                        // A null first line, a bad number or an empty table all end here as false.
                        return false;
                    }

                }
            } // end if file exists
            else
            {
                throw new FileNotFoundException("NSWCCD CSV file not found.");
            }
        }

        /// <summary>
        /// Interface entry point that reads the file given.
        /// </summary>
        public bool Read(string file)
        {
            return ReadCsvFile(file);
        }

        public TimeSeries this[string channelName]
        {
            get
            {
                // Exact, case-sensitive match against the header names as read.
                var index = _channelNames.IndexOf(channelName);
                if (index == -1) throw new ArgumentException("Channel does not exist in data set");
                return _channels[index];
            }
        }
    }
}

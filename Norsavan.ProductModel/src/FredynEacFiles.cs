/*
 * Loads a table of channels named on a quoted header line into TimeSeries objects and pairs it
 * with point locations taken from a second file. The private ReadFile first builds a
 * FredynAccFiles from the second file name and keeps its Locations, then parses a comment line, a
 * line of quoted channel names and the space-separated data rows. ReadEacFile copies the parsed
 * values and both file names into the fields only when the whole read succeeds, so a failure keeps
 * earlier data. Channels are reachable by position only, and all share one step derived from the
 * first column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.ProductModel;
using System.IO;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    // This class reads and stores FREDYN data from the .EAC FILE only
    // Ramp up is still manually stripped
    public class FredynEacFiles
    {
        private string _fileName;
        private double _rampUpTime;
        private string _refFileName;
        private string _comment;
        private double _rate;
        private List<PersistableTuple<string, Point3DVal, int, int, int>> _locations;
        private List<string> _channelNames;
        private List<TimeSeries> _channels;

        /// <summary>
        /// Turns a parse failure into an IOException; a missing file, or an exception while
        /// building the FredynAccFiles, propagates unchanged.
        /// </summary>
        public FredynEacFiles(string eacFileName, double rampUpTime, string accFileName)
        {
            if (!ReadEacFile(eacFileName, rampUpTime, accFileName)) throw new IOException("FredynEacFiles Failed to Construct");
        }

        public string Filename { get { return _fileName; } }
        public string ReferenceFile { get { return _refFileName; } }
        public string Comment { get { return _comment; } }
        public double RampTime { get { return _rampUpTime; } }
        public double Rate { get { return _rate; } }
        public List<PersistableTuple<string, Point3DVal, int, int, int>> Locations { get { return _locations; } }
        public IList<string> ChannelNames { get { return _channelNames; } }

        public TimeSeries this[int index] { get { return _channels[index]; } }

        /// <summary>
        /// Returns false on a malformed file and keeps the earlier fields; accFileName becomes
        /// ReferenceFile only after success.
        /// </summary>
        public bool ReadEacFile(string eacFileName, double rampUpTime, string accFileName)
        {

            string holdComment = null;
            double holdRate = 0;
            List<PersistableTuple<string, Point3DVal, int, int, int>> holdLocations = null;
            List<string> holdChannelNames = null;
            List<TimeSeries> holdChannels = null;
            
            if (ReadFile(eacFileName, ref rampUpTime, accFileName, ref holdComment, ref holdRate,
                               ref holdLocations, ref holdChannelNames, ref holdChannels))
            {

                _fileName = eacFileName;
                _rampUpTime = rampUpTime;
                _refFileName = accFileName;
                _comment = holdComment;
                _rate = holdRate;
                _locations = holdLocations;
                _channelNames = holdChannelNames;
                _channels = holdChannels;

                return true;
            }
            else
            {
                return false;
            }
        }


        private bool ReadFile(string eacFileName, ref double rampUpTime, string accFileName, ref string holdComment, ref double holdRate,
                    ref List<PersistableTuple<string, Point3DVal, int, int, int>> holdLocations,
                    ref List<string> holdChannelNames, ref List<TimeSeries> holdChannels)
        {
            // This runs before the existence check and outside the try block, so exceptions from
            // it leave this method instead of becoming false.
            FredynAccFiles accFile = new FredynAccFiles(accFileName, rampUpTime);
            holdLocations = accFile.Locations;

            if (File.Exists(eacFileName))
            {

                using (StreamReader file = File.OpenText(eacFileName))
                {
                    // Non-positive ramp times become zero; the value is only stored and no rows
                    // are dropped for it.
                    if (0.0 >= rampUpTime) rampUpTime = 0;

                    try
                    {
                        //Comments Line
                        string line = file.ReadLine();
                        holdComment = line.Trim();

                        //Channels Name Line
                        line = file.ReadLine();
                        // Unlike the DAT layout, no line is skipped before the names and there is
                        // no leading count token, so every non-blank quoted token is a name.
                        List<string> sa = new List<string>(
                                                line.Split(new char[] { '\"' }, StringSplitOptions.RemoveEmptyEntries));
                        // The check runs before blanks are removed, so a line of only whitespace
                        // can leave zero names; tempChannels[0] below then throws and the read
                        // returns false.
                        if (sa.Count > 0)
                        {
                            // Remove whitespace or just blank entries introduced by the "" splitting above
                            for (int i = sa.Count - 1; i >= 0; i--)
                            {
                                if (sa[i].Trim().Equals("")) sa.RemoveAt(i);
                            }

                            holdChannelNames = new List<string>(sa);
                        }
                        else return false;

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
                                    line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                            // Each row must have exactly one space-separated token per channel;
                            // any mismatch, including a blank line, fails the whole read.
                            if (sa.Count == holdChannelNames.Count)
                            {
                                for (int i = 0; i < holdChannelNames.Count; i++)
                                {
                                    tempChannels[i].Add(double.Parse(sa[i], System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }
                            else return false;
                        }

                        // The first column is the sample axis: samples minus one over its span.
                        // For example, 201 rows spanning 0 to 20 give 200 / 20 = 10, so the step
                        // is 0.1. With no rows, index -1 throws and the read returns false.
                        holdRate = (tempChannels[0].Count - 1) / (tempChannels[0][tempChannels[0].Count - 1] - tempChannels[0][0]);
                        holdChannels = new List<TimeSeries>();
                        int counter = 0;
                        foreach (var series in tempChannels)
                        {
                            // counter pairs each column with its name in file order.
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
                        // Null header lines, unparsable numbers and indexing past the data all end
                        // here as false.
                        return false;
                    }

                }
            } // end if file exists
            else
            {
                throw new FileNotFoundException("FREDYN EAC file not found.");
            }
        }
    }

}

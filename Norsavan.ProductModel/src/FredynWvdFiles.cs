/*
 * Loads a channel table whose header also carries point locations, storing the locations as named
 * tuples and the columns as TimeSeries. The private ReadFile reads a comment line, quoted channel
 * names, a line of location values and one more skipped line, then parses the data rows.
 * ReadWvdFile copies the results into the fields only when all of that succeeds. The location line
 * has to match the channel names, with six values per point and one value per channel after the
 * first. The sample rate comes from the first column and is shared by every channel.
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
    // This class reads and stores FREDYN data from the .WVD FILE only
    // Ramp up is still manually stripped
    public class FredynWvdFiles
    {
        private string _fileName;
        private double _rampUpTime;
        private string _comment;
        private double _rate;
        private List<PersistableTuple<string, Point3DVal, int, int, int, int, int, int>> _locations;
        private List<string> _channelNames;
        private List<TimeSeries> _channels;

        /// <summary>
        /// Turns a parse failure into an IOException; a missing file propagates as
        /// FileNotFoundException.
        /// </summary>
        public FredynWvdFiles(string wvdFileName, double rampUpTime)
        {
            if (!ReadWvdFile(wvdFileName, rampUpTime)) throw new IOException("FredynWvdFiles Failed to Construct");
        }

        public string Filename { get { return _fileName; } }
        public string Comment { get { return _comment; } }
        public double RampTime { get { return _rampUpTime; } }
        public double Rate { get { return _rate; } }
        public List<PersistableTuple<string, Point3DVal, int, int, int, int, int, int>> Locations { get { return _locations; } }
        public IList<string> ChannelNames { get { return _channelNames; } }

        public TimeSeries this[int index] { get { return _channels[index]; } }

        /// <summary>
        /// Returns false on a malformed file and keeps the earlier fields and locations.
        /// </summary>
        public bool ReadWvdFile(string wvdFileName, double rampUpTime)
        {

            string holdComment = null;
            double holdRate = 0;
            List<PersistableTuple<string, Point3DVal, int, int, int, int, int, int>> holdLocations = null;
            List<string> holdChannelNames = null;
            List<TimeSeries> holdChannels = null;
            
            if (ReadFile(wvdFileName, ref rampUpTime, ref holdComment, ref holdRate, ref holdLocations,
                               ref holdChannelNames, ref holdChannels))
            {

                _fileName = wvdFileName;
                _rampUpTime = rampUpTime;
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


        private bool ReadFile(string wvdFileName, ref double rampUpTime, ref string holdComment, ref double holdRate,
                        ref List<PersistableTuple<string, Point3DVal, int, int, int, int, int, int>> holdLocations, 
                    ref List<string> holdChannelNames, ref List<TimeSeries> holdChannels)
        {

            if (File.Exists(wvdFileName))
            {

                using (StreamReader file = File.OpenText(wvdFileName))
                {
                    // Non-positive ramp times become zero; the value is only stored.
                    if (0.0 >= rampUpTime) rampUpTime = 0;

                    try
                    {
                        //Comments Line
                        string line = file.ReadLine();
                        holdComment = line.Trim();

                        //Channels Name Line
                        line = file.ReadLine();
                        // Splitting on quotes also yields the whitespace between names; the loop
                        // below removes those entries, walking backwards so RemoveAt does not skip
                        // any.
                        List<string> sa = new List<string>(
                                                line.Split(new char[] { '\"' }, StringSplitOptions.RemoveEmptyEntries));
                        // bogus only receives the TryParse output and is never read.
                        double bogus;
                        if (sa.Count > 0)
                        {
                            for (int i = sa.Count - 1; i >= 0; i--)
                            {
                                if (sa[i].Trim().Equals("")) sa.RemoveAt(i);
                            }

                            holdChannelNames = new List<string>(sa);
                        }
                        else return false;

                        // Get KP location
                        line = file.ReadLine();
                        sa = new List<string>(
                                line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        // Drops a leading token that is not a number, such as a label; an empty
                        // location line makes sa[0] throw, and the read returns false.
                        if (!double.TryParse(sa[0], NumberStyles.Float, CultureInfo.InvariantCulture, out bogus))
                        {
                            sa.RemoveAt(0);
                        }

                        // Get Locations and set up a PersistableTuple to save them
                        if (sa.Count > 5 && (holdChannelNames.Count-1) == sa.Count && (sa.Count%6) == 0)
                        {
                            holdLocations = new List<PersistableTuple<string, Point3DVal, int, int, int, int, int, int>>();
                            // Each group of six yields a generated name, a point built from the
                            // first three values, and six column indices counted from 1. With 12
                            // values, Point 1 holds columns 1 to 6 and Point 2 holds columns 7 to
                            // 12; values four to six of each group are not parsed.
                            for (int i = 0; i < sa.Count; i += 6)
                            {
                                string name = "Point " + ((i / 6) + 1).ToString();
                                Point3DVal loc = new Point3DVal(double.Parse(sa[i], CultureInfo.InvariantCulture), double.Parse(sa[i + 1], CultureInfo.InvariantCulture), double.Parse(sa[i + 2], CultureInfo.InvariantCulture));
                                var tuple = new PersistableTuple<string, Point3DVal, int, int, int, int, int, int>(name, loc, i+1, i+2, i+3, i+4, i+5, i+6);
                                holdLocations.Add(tuple);
                            }
                        }
                        else return false;

                        // Get RPMPP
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
                                    line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                            // Each row must have exactly one space-separated token per channel;
                            // any mismatch, including a blank line, fails the whole read.
                            if (sa.Count == holdChannelNames.Count)
                            {
                                for (int i = 0; i < holdChannelNames.Count; i++)
                                {
                                    tempChannels[i].Add(double.Parse(sa[i], CultureInfo.InvariantCulture));
                                }
                            }
                            else return false;
                        }

                        // The first column is the sample axis: for example, 11 rows from 0.0 to
                        // 5.0 give 10 / 5 = 2 samples per unit, so the step is 0.5. With no rows,
                        // index -1 throws and the read returns false.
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
                        // Any exception in the header or data parsing ends here as false.
                        return false;
                    }

                }
            } // end if file exists
            else
            {
                throw new FileNotFoundException("FREDYN WVD file not found.");
            }
        }
    }
}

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
    // This class reads and stores FREDYN data from the .ACC FILE only
    // Ramp up is still manually stripped
    public class FredynAccFiles
    {
        /// <summary>
        /// The fields stay unset until a read succeeds.
        /// </summary>
        private string _fileName;
        private double _rampUpTime;
        private string _comment;
        private double _rate;
        private List<PersistableTuple<string, Point3DVal, int, int, int>> _locations;
        private List<string> _channelNames;
        private List<TimeSeries> _channels;

        public FredynAccFiles(string accFileName, double rampUpTime)
        {
            if (!ReadAccFile(accFileName, rampUpTime)) throw new IOException("FredynAccFiles Failed to Construct");
        }

        public string Filename { get { return _fileName; } }
        public string Comment { get { return _comment; } }
        public double RampTime { get { return _rampUpTime; } }
        public double Rate { get { return _rate; } }

        /// <summary>
        /// One entry per acceleration point: its name, position, and the indices of its x, y and z
        /// acceleration channels (channel 0 is time).
        /// </summary>
        public List<PersistableTuple<string, Point3DVal, int, int, int>> Locations { get { return _locations; } }
        public IList<string> ChannelNames { get { return _channelNames; } }

        public TimeSeries this[int index] { get { return _channels[index]; } }

        /// <summary>
        /// Results are held in locals and copied only on success.
        /// </summary>
        public bool ReadAccFile(string accFileName, double rampUpTime)
        {
            string holdComment = null;
            double holdRate = 0;
            List<PersistableTuple<string, Point3DVal, int, int, int>> holdLocations = null;
            List<string> holdChannelNames = null;
            List<TimeSeries> holdChannels = null;

            if (ReadFile(accFileName, ref rampUpTime, ref holdComment, ref holdRate, ref holdLocations,
                               ref holdChannelNames, ref holdChannels))
            {
                _fileName = accFileName;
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

        /// <summary>
        /// Layout as the WVD file, with three values per point: a comment line, a quoted name line
        /// (time, then x, y and z acceleration of each point), a location line with the x, y and z
        /// of each point, then rows separated by spaces. Rows that do not start with a number are
        /// skipped.
        /// </summary>
        private bool ReadFile(string accFileName, ref double rampUpTime, ref string holdComment, ref double holdRate,
                        ref List<PersistableTuple<string, Point3DVal, int, int, int>> holdLocations,
                    ref List<string> holdChannelNames, ref List<TimeSeries> holdChannels)
        {
            if (!File.Exists(accFileName))
            {
                throw new FileNotFoundException("FREDYN ACC file not found.");
            }

            using (StreamReader file = File.OpenText(accFileName))
            {
                if (0.0 >= rampUpTime) rampUpTime = 0;

                try
                {
                    //Comments Line
                    string line = file.ReadLine();
                    holdComment = line.Trim();

                    //Channels Name Line
                    line = file.ReadLine();
                    List<string> sa = new List<string>(
                                            line.Split(new char[] { '\"' }, StringSplitOptions.RemoveEmptyEntries));
                    sa.RemoveAll(s => s.Trim().Length == 0);
                    if (sa.Count == 0) return false;
                    holdChannelNames = new List<string>(sa);

                    // Location line, with an optional leading label.
                    line = file.ReadLine();
                    sa = new List<string>(
                            line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    double bogus;
                    if (sa.Count > 0 && !double.TryParse(sa[0], NumberStyles.Float, CultureInfo.InvariantCulture, out bogus))
                    {
                        sa.RemoveAt(0);
                    }

                    if (sa.Count < 3 || (holdChannelNames.Count - 1) != sa.Count || (sa.Count % 3) != 0)
                    {
                        return false;
                    }

                    holdLocations = new List<PersistableTuple<string, Point3DVal, int, int, int>>();
                    for (int i = 0; i < sa.Count; i += 3)
                    {
                        string name = "Point " + ((i / 3) + 1).ToString();
                        Point3DVal loc = new Point3DVal(double.Parse(sa[i], CultureInfo.InvariantCulture), double.Parse(sa[i + 1], CultureInfo.InvariantCulture), double.Parse(sa[i + 2], CultureInfo.InvariantCulture));
                        holdLocations.Add(new PersistableTuple<string, Point3DVal, int, int, int>(name, loc, i + 1, i + 2, i + 3));
                    }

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
                        if (sa.Count == 0 || !double.TryParse(sa[0], NumberStyles.Float, CultureInfo.InvariantCulture, out bogus))
                        {
                            continue;
                        }
                        if (sa.Count != holdChannelNames.Count) return false;
                        for (int i = 0; i < holdChannelNames.Count; i++)
                        {
                            tempChannels[i].Add(double.Parse(sa[i], CultureInfo.InvariantCulture));
                        }
                    }

                    // The first column is time, and rate is (samples - 1) / time span.
                    holdRate = (tempChannels[0].Count - 1) / (tempChannels[0][tempChannels[0].Count - 1] - tempChannels[0][0]);
                    holdChannels = new List<TimeSeries>();
                    int counter = 0;
                    foreach (var series in tempChannels)
                    {
                        IStateVariableDescriptor descriptor =
                           new StateVariableDescriptor(holdChannelNames[counter++], Extent1d.Open, null, null);
                        holdChannels.Add(new TimeSeries(series, 1.0 / holdRate, descriptor));
                    }
                    return true;
                }
                catch
                {
                    // Any exception, a missing line included, turns into false.
                    return false;
                }
            }
        }
    }
}

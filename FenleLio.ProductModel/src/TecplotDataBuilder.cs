using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A class for building data in the Tecplot format.
    /// </summary>
    public class TecplotDataBuilder
    {
        private string _title;
        private readonly List<TecplotDataPoint> _data;
        private readonly List<string> _zoneNames;
        private readonly List<string> _variableNames;
        private readonly List<double> _times;

        /// <summary>
        /// Create a TecplotDataBuilder object using the passed zone names and variable names as contants for the lifetime of the object.
        /// </summary>
        public TecplotDataBuilder(IEnumerable<double> times, IEnumerable<string> zoneNames, IEnumerable<string> variableNames)
        {
            _zoneNames = new List<string>(zoneNames);
            _variableNames = new List<string>(variableNames);
            _times = new List<double>(times);
            _data = new List<TecplotDataPoint>();

            // Every point uses strand 1, and Find and Export look up only strand 1.
            int strandID = 1;
            foreach (var time in _times)
            {
                foreach (string zone in zoneNames)
                {
                    foreach (string var in variableNames)
                    {
                        _data.Add(new TecplotDataPoint(time, zone, var, strandID, 0.0));
                    }
                }
            }
        }

        public double this[double time, string zoneName, string varName]
        {
            get
            {
                // Times are matched by exact double equality, so a time must be the same value
                // passed to the constructor.
                var point = Find(1, time, zoneName, varName);
                if (point != null)
                    return point.Value;
                // An unknown key throws on read, but the setter gets null and fails with a null
                // reference instead.
                throw (new IndexOutOfRangeException("The index data point was not found"));
            }
            set
            {
                var point = Find(1, time, zoneName, varName);
                point.Value = value;
            }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Export the collection of data points to a file that conforms to the ASCII Tecplot format.
        /// </summary>
        public void Export(string fileName)
        {
            StreamWriter sw = null;
            try
            {
                if (File.Exists(fileName))
                {
                    // Any existing file is first renamed to .bak, replacing an older backup, so
                    // only one earlier export is kept.
                    if (File.Exists(Path.ChangeExtension(fileName, ".bak")))
                    {
                        File.Delete(Path.ChangeExtension(fileName, ".bak"));
                    }
                    File.Move(fileName, Path.ChangeExtension(fileName, ".bak"));
                }

                sw = File.CreateText(fileName);

                // Create the variables line
                string variables = "VARIABLES = ";
                foreach (var variable in Variables)
                {
                    var str = string.Format("\"{0}\" ", variable);
                    variables += str;
                }

                // Iterate through solution times, create a zone line for each 
                var data = "";
                foreach (var time in Times)
                {
                    var timeData = "";

                    // Iterate through zone names, create a zone for each 
                    foreach (var zone in Zones)
                    {
                        int strandID = 1;
                        var zoneHeader = string.Format(System.Globalization.CultureInfo.InvariantCulture, "ZONE T=\"{0}\", I={1}, SOLUTIONTIME={2}\n", zone, strandID, time);
                        var zoneData = "";

                        // Iterate through state variables, create a line for each zone and output time
                        foreach (string var in Variables)
                        {
                            zoneData += string.Format("{0} ", Find(1, time, zone, var).Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        zoneData += "\n";

                        timeData += zoneHeader;
                        timeData += zoneData;
                    }
                    data += timeData;
                }

                // Write the title if one was set
                if (_title != null && _title != string.Empty)
                {
                    sw.WriteLine("TITLE = \"{0}\"", _title);
                }

                sw.WriteLine(variables);
                sw.Write(data);
            }
            finally
            {
                sw?.Close();
            }
        }

        /// <summary>
        /// Find the TecplotDataPoint given the required index.  In Tecplot parlance, this data point uniquely identifies an ordered pair given a time, a zone, and a variable.
        /// </summary>
        private TecplotDataPoint Find(int strandid, double time, string zone, string varname)
        {
            IEnumerable<TecplotDataPoint> query = from p in _data
                                                  where p.StrandID == strandid && p.Time == time && p.Zone == zone && p.Variable == varname
                                                  select p;
            // The constructor adds each key only once, so at most one match can exist unless the
            // names passed in repeat.
            if (query.Any())
            {
                // Should be only one
                return query.First();
            }
            return null;
        }

        // Properties
        public IEnumerable<string> Zones
        {
            // Copies are returned so callers cannot change the grid's keys.
            get { return new List<string>(_zoneNames); }
        }

        public IEnumerable<double> Times
        {
            get { return new List<double>(_times); }
        }

        public IEnumerable<string> Variables
        {
            get { return new List<string>(_variableNames); }
        }

        private class TecplotDataPoint : IEquatable<TecplotDataPoint>
        {
            public string Zone;
            public string Variable;
            public int StrandID;
            public double Time;
            public double Value;

            public TecplotDataPoint(double time, string zone, string var, int strandid, double value)
            {
                Zone = zone;
                Variable = var;
                StrandID = strandid;
                Value = value;
                Time = time;
            }

            /// <summary>
            /// Value is ignored, so two points with the same key are equal whatever they hold.
            /// </summary>
            public bool Equals(TecplotDataPoint other)
            {
                return Time == other.Time && Zone == other.Zone && Variable == other.Variable && StrandID == other.StrandID;
            }
        }
    }
}

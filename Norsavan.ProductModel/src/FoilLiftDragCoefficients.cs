/*
 * Loads lift, drag and moment coefficient tables for propulsor blade sections and evaluates them
 * by interpolation over radial position, Reynolds number and angle of attack. Each file-based
 * constructor reads its text file twice: a first pass collects the axis values and checks the
 * layout, the table is sized from those counts, and a second pass fills it with (Cl, Cd, Cm)
 * triples. The two-argument constructor reads a four-axis table keyed by thickness and camber and
 * resamples it onto five radii of a given propeller, so both end with the same three-axis layout.
 * Evaluate, Equals and the serialization members share the axis lists in _tensorValues, the table
 * in _data and the range extents built from those lists.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using static System.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Holds a three-axis coefficient table whose cell [radial, Reynolds, alpha] is a Vector3DVal
    /// with X = Cl, Y = Cd and Z = Cm, together with the sample values along each axis and their
    /// ranges.
    /// </summary>
    public class FoilLiftDragCoefficients : PersistableBase, IEquatable<FoilLiftDragCoefficients>
    {
        #region locals
        /// <summary>
        /// Dimensions match the counts in _tensorValues, in the order radial, Reynolds, alpha;
        /// CheckIndices and Equals rely on that match.
        /// </summary>
        TensorCollection<Vector3DVal> _data;        //Abstracts value lookups based on supplied indices.
        /// <summary>
        /// Three axis grids, indexed by _radialIndex, _reynoldsIndex and _alphaIndex; the
        /// serialization members cast each entry to List&lt;double&gt;, so every constructor fills
        /// this with List&lt;double&gt; instances.
        /// </summary>
        List<IList<double>> _tensorValues;

        /// <summary>
        /// Range of the alpha grid in radians; Evaluate rejects angles outside it, and
        /// PostDeserialize rebuilds it from the grid because it is not written out.
        /// </summary>
        [NoAutoInitialize()]
        Extent1d _alphaLimits;
        /// <summary>
        /// Range of the Reynolds grid; Evaluate clamps Reynolds numbers into it instead of
        /// throwing.
        /// </summary>
        [NoAutoInitialize()]
        Extent1d _reynoldsLimits;
        /// <summary>
        /// Range of the r/R grid; Evaluate rejects radii outside it.
        /// </summary>
        [NoAutoInitialize()]
        Extent1d _radialLimits;
        string _description;

        /// <summary>
        /// Positions of each axis both in _tensorValues and in the index order of _data.
        /// </summary>
        const int _radialIndex = 0;
        const int _reynoldsIndex = 1;
        const int _alphaIndex = 2;
        const int _numRadInterp = 5; // Number of radial positions for generated files
        #endregion
        #region constructors
        /// <summary>
        /// Leaves three empty axis lists and an empty table, the state the deserialization members
        /// expect to write into.
        /// </summary>
        public FoilLiftDragCoefficients()
        {
            _tensorValues = new List<IList<double>>();
            _tensorValues.Add(new List<double>());  // Values for radial index
            _tensorValues.Add(new List<double>());  // Values for secondIndex
            _tensorValues.Add(new List<double>());  // Values for thirdIndex
            _data = new TensorCollection<Vector3DVal>();
        }

        /// <summary>
        /// Constructs an instance of this type from the specified space-separated propulsor blade
        /// data file.  The file lists radial positions; each radial position that starts a new set
        /// of performance data is followed by its Reynolds numbers, angles of attack, and Cl, Cd
        /// and Cm tables.  Radial positions without their own data reuse the previous position's data.
        /// 
        /// This version is for reading the propulsor blade data files generates by the Norsavan
        /// Support Utility on Jan 8, 2013.
        /// </summary>
        /// <param name="fileName">Full path including file name.</param>
        public FoilLiftDragCoefficients(string fileName)
        {
            // The ranges start empty and grow through IncludeValue as each new axis value is read.
            _tensorValues = new List<IList<double>>();
            _tensorValues.Add(new List<double>());  // Values for radial index
            _radialLimits = new Extent1d();
            _tensorValues.Add(new List<double>());  // Values for secondIndex
            _reynoldsLimits = new Extent1d();
            _tensorValues.Add(new List<double>());  // Values for thirdIndex
            _alphaLimits = new Extent1d();

            // Set from the first data set's header and then required of every later set, so all
            // sets share one table shape.
            var numAlphas = 0;
            var numRey = 0;
            if (File.Exists(fileName))
            {
                int numRadii;                          // Number of radial positions
                using (StreamReader reader = File.OpenText(fileName))
                {
                    // The first pass reads 29 header lines in all: this one, the line with the
                    // diameter, 26 skipped lines and the count line; the second pass skips the
                    // same 29 at once.
                    reader.ReadLine(); //file version
                    var radiusText = reader.ReadLine(); //number of radial positions
                    if (radiusText == null) throw new FileFormatException("File not in expected format");
                    // The line must split into exactly five space-separated fields; field 3 is
                    // read as the diameter used to turn radii into r/R.
                    var lineData = radiusText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (lineData.Length != 5) throw new FileFormatException("File not in expected format.");
                    var diameter = double.Parse(lineData[3], Globalization.CurrentCulture);

                    for (var i = 0; i < 26; i++) reader.ReadLine();           //skip stuff we don't need here.
                    radiusText = reader.ReadLine(); //number of radial positions
                    if (radiusText == null) throw new FileFormatException("File not in expected format");
                    // Each of the next numRadii lines holds a marker and a radius, and a "0"
                    // marker is followed by a full data set.
                    numRadii = int.Parse(radiusText, Globalization.CurrentCulture);

                    for (var i = 0; i < numRadii; i++)
                    {
                        var nextLine = reader.ReadLine();
                        if (nextLine == null) throw new FileFormatException("File not in expected format");
                        var data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (data.Length != 2) throw new FileFormatException("File not in expected format");
                        // Radial positions are stored as a ratio of position to tip radius (r/R); for
                        // example 1.5 with a diameter of 6.0 gives 0.5.
                        var radius = double.Parse(data[1], Globalization.CurrentCulture) / (diameter / 2.0);
                        // A radius already on the grid is not added again, so the radial axis can
                        // end up shorter than numRadii; CheckIndices in the second pass then
                        // rejects the extra line.
                        if (!_tensorValues[_radialIndex].Contains(radius))
                        {
                            _tensorValues[_radialIndex].Add(radius);
                            _radialLimits.IncludeValue(radius);
                        }
                        // Only the exact text "0" starts a new set; any other marker means the
                        // position reuses the previous set, which the second pass copies.
                        if ("0".Equals(data[0]))                                   //a new set of performance data follows
                        {
                            var headerText = reader.ReadLine();
                            if (headerText == null) throw new FileFormatException("File not in expected format - null line reached at title");
                            // Substring throws if the header is shorter than 30 characters, and
                            // that exception leaves this constructor as it is.
                            headerText = headerText.Substring(30);                 //discard some unnecessary text
                            // The first set defines the counts; for example if the text after the
                            // cut begins "08041", numRey is 8 and numAlphas is 41.
                            if (i == 0)
                            {
                                numRey = int.Parse(headerText.Substring(0, 2), Globalization.CurrentCulture);      // get the number of reynolds 
                                numAlphas = int.Parse(headerText.Substring(2, 3), Globalization.CurrentCulture);   // get the number of angles of incidence
                            }
                            // The header repeats the (Reynolds, alpha) count pair at offsets 0, 5
                            // and 10; all three must match the first set's counts or the file is
                            // rejected as nonrectangular.
                            if (numRey != int.Parse(headerText.Substring(0, 2), Globalization.CurrentCulture) ||
                                numAlphas != int.Parse(headerText.Substring(2, 3), Globalization.CurrentCulture) ||
                                numRey != int.Parse(headerText.Substring(5, 2), Globalization.CurrentCulture) ||
                                numAlphas != int.Parse(headerText.Substring(7, 3), Globalization.CurrentCulture) ||
                                numRey != int.Parse(headerText.Substring(10, 2), Globalization.CurrentCulture) ||
                                numAlphas != int.Parse(headerText.Substring(12, 3), Globalization.CurrentCulture))
                                throw new FileFormatException("File not in expected format - nonrectangular");
                            var revsString = reader.ReadLine();                         //get line containing Reynolds numbers
                            if (revsString == null) throw new FileFormatException("File not in expected format - null line reached at reynolds numbers");
                            var splitRey = revsString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (splitRey.Length != numRey) throw new FileFormatException("File not in expected format - mismatched number of reynolds numbers.");

                            var reynolds = new double[numRey];
                            for (var j = 0; j < numRey; j++)
                            {
                                // Reynolds numbers are stored in the file in millions; for example
                                // 0.5 becomes 500000.
                                reynolds[j] = Pow(10, 6) * double.Parse(splitRey[j], Globalization.CurrentCulture);
                                // Only the first set builds the Reynolds grid, and every later set
                                // must use values already on it.
                                if (i == 0)
                                {
                                    _tensorValues[_reynoldsIndex].Add(reynolds[j]);
                                    _reynoldsLimits.IncludeValue(reynolds[j]);
                                }
                                else if (!_tensorValues[_reynoldsIndex].Contains(reynolds[j]))
                                {
                                    throw new FileFormatException("File not in expected format - nonrectangular reynolds numbers.");
                                }
                            }
                            for (var j = 0; j < numAlphas; j++)                                       //iterate over rows
                            {
                                // Each of these rows starts with the angle in column 0 and
                                // continues with one Cl per Reynolds number; this pass keeps only
                                // the angle and the second pass reads the Cl values.
                                var alphaStrings = reader.ReadLine();                                 //get line containing angles
                                if (alphaStrings == null) throw new FileFormatException("File not in expected format - null line encountered at Cl");
                                var splitString = alphaStrings.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                double.TryParse(splitString[0], out var alpha);
                                // Degrees are converted to radians, so 10 becomes about 0.1745;
                                // Alphas and Evaluate work in radians.
                                alpha *= PI / 180.0;
                                if (i == 0)
                                {
                                    _tensorValues[_alphaIndex].Add(alpha);
                                    _alphaLimits.IncludeValue(alpha);
                                }
                                else if (!_tensorValues[_alphaIndex].Contains(alpha))
                                {
                                    throw new FileFormatException("File not in expected format - nonrectangular angles.");
                                }
                            }

                            // After the Cl rows come a blank line and numAlphas rows, then another
                            // blank line and numAlphas rows, matching the Cd and Cm tables the
                            // second pass reads.
                            reader.ReadLine();                                 //skip over the blank line
                            //skip over data for Cl at each angle of attack.
                            for (var j = 0; j < numAlphas; j++) reader.ReadLine();
                            reader.ReadLine();                                 //skip over the blank line
                            //skip over data for Cd at each angle of attack.
                            for (var j = 0; j < numAlphas; j++) reader.ReadLine();
                        }
                    }
                }
                // Table size comes from the distinct radii and from the Reynolds and alpha grids
                // of the first set; every cell is filled in the second pass.
                _data = new TensorCollection<Vector3DVal>(new int[] { _tensorValues[0].Count, _tensorValues[1].Count, _tensorValues[2].Count });

                using (StreamReader reader = File.OpenText(fileName))
                {
                    for (var i = 0; i < 29; i++) reader.ReadLine();           //skip stuff we don't need here.
                    // Here i counts radial lines, used directly as the radial index of _data, so
                    // it matches the grid only while no radius repeats.
                    for (var i = 0; i < numRadii; i++)
                    {
                        var nextLine = reader.ReadLine();
                        if (nextLine == null) throw new FileFormatException("File not in expected format - null line at radius");
                        var data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // A position with no data set of its own gets a copy of row i - 1; on the
                        // first line there is no row -1, and CheckIndices(i - 1, ...) throws.
                        if (!"0".Equals(data[0]))                                   //not at a new set of performance data
                        {
                            for (var k = 0; k < Alphas.Count; k++)
                            {
                                for (var j = 0; j < ReynoldsNumbers.Count; j++)
                                {
                                    CheckIndices(i, j, k);
                                    CheckIndices(i - 1, j, k);
                                    _data[i, j, k] = _data[i - 1, j, k];
                                }
                            }
                        }
                        else
                        {
                            // These two skipped lines are the header and the line the first pass
                            // read as Reynolds numbers, so the Cl rows come next.
                            reader.ReadLine();                                 //skip over the header line
                            reader.ReadLine();                                 //skip over the blank line
                            var cl = new List<List<double>>();
                            for (var j = 0; j < numAlphas; j++)                                //iterate over rows
                            {
                                nextLine = reader.ReadLine();                                 //get line containing angles and cl for each
                                if (nextLine == null) throw new FileFormatException("File not in expected format - null line in Cl");
                                data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                cl.Add(new List<double>());
                                // Column 0 is the angle and is skipped, so cl[j][k] is the Cl for
                                // alpha row j and Reynolds column k.
                                for (var k = 1; k < data.Length; k++)                        //iterate over columns
                                {
                                    cl[j].Add(double.Parse(data[k], Globalization.CurrentCulture));
                                }
                            }
                            reader.ReadLine();                                 //skip over the blank line
                            var cd = new List<List<double>>();
                            for (var j = 0; j < numAlphas; j++)                                //iterate over rows
                            {
                                nextLine = reader.ReadLine();                                 //get line containing cd vlaues
                                if (nextLine == null) throw new FileFormatException("File not in expected format - null line in Cd");
                                data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                cd.Add(new List<double>());
                                for (var k = 1; k < data.Length; k++)                        //iterate over columns
                                {
                                    cd[j].Add(double.Parse(data[k], Globalization.CurrentCulture));
                                }
                            }
                            var cm = new List<List<double>>();
                            reader.ReadLine();                                 //skip over the blank line
                            for (var j = 0; j < numAlphas; j++)                                //iterate over rows
                            {
                                nextLine = reader.ReadLine();                                 //get line containing cm values
                                if (nextLine == null) throw new FileFormatException("File not in expected format - null line in Cm");
                                data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                cm.Add(new List<double>());
                                for (var k = 1; k < data.Length; k++)                        //iterate over columns
                                {
                                    cm[j].Add(double.Parse(data[k], Globalization.CurrentCulture));
                                }
                            }

                            // File rows run over alpha and columns over Reynolds, so [j][k] is
                            // stored at _data[i, k, j]; CheckIndices rejects a row with more
                            // values than the Reynolds grid has.
                            for (var j = 0; j < cl.Count; j++)
                            {
                                for (var k = 0; k < cl[j].Count; k++)
                                {
                                    CheckIndices(i, k, j);
                                    _data[i, k, j] = new Vector3DVal(cl[j][k], cd[j][k], cm[j][k]);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                throw new FileNotFoundException("Propeller foil performance file not found");
            }
        }
        /// <summary>
        /// Builds the table for a specific propeller from a file of runs, each keyed by two values
        /// read as thickness and camber, then samples that four-axis data at _numRadInterp evenly
        /// spaced radii of the propeller; every failure after the file is found comes out as
        /// InvalidOperationException.
        /// </summary>
        public FoilLiftDragCoefficients(string fileName, IPropeller propeller)
        {
            // Local four-axis grids in the order thickness, camber, Reynolds, alpha, unlike the
            // three-axis layout kept in _tensorValues.
            var _tensorLevel = new List<IList<double>>();
            _tensorLevel.Add(new List<double>());  // Values for thickness index
            // Range of the thickness axis, used later to reject blade thickness values the file
            // does not cover.
            var rangeLevelRad = new Extent1d();
            _tensorLevel.Add(new List<double>());  // Values for camber index
            // Range of the camber axis, used later in the same way for blade camber values.
            var rangeLevelRe = new Extent1d();
            _tensorLevel.Add(new List<double>());  // Values for Reynold's index
            _reynoldsLimits = new Extent1d();
            _tensorLevel.Add(new List<double>());  // Values for angle of attack
            _alphaLimits = new Extent1d();

            var revNum = 0;

            if (File.Exists(fileName))
            {
                try
                {
                    TensorCollection<Vector3DVal> _dataLevel;
                    using (StreamReader reader = File.OpenText(fileName))
                    {
                        var runTitle = reader.ReadLine();
                        if (runTitle == null) throw new FileFormatException("File not in expected format");
                        // The first line gives the number of runs, each a full performance table
                        // for one (thickness, camber) pair.
                        revNum = int.Parse(runTitle, Globalization.CurrentCulture);

                        for (var i = 0; i < revNum; i++)
                        {
                            // Read header data for the run at this level
                            var nextLine = reader.ReadLine();
                            if (nextLine == null) throw new FileFormatException("File not in expected format");
                            var data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (data.Length != 2) throw new FileFormatException("File not in expected format");

                            // Read and store Radial / Thickness Coefficient data
                            var radiusThickness = double.Parse(data[0], Globalization.CurrentCulture);
                            // Repeated values are kept once, so each axis holds the distinct
                            // values across all runs.
                            if (!_tensorLevel[0].Contains(radiusThickness))
                            {
                                _tensorLevel[0].Add(radiusThickness);
                                rangeLevelRad.IncludeValue(radiusThickness);
                            }

                            // Read and store Camber / Lift Coefficient data
                            var camberLift = double.Parse(data[1], Globalization.CurrentCulture);
                            if (!_tensorLevel[1].Contains(camberLift))
                            {
                                _tensorLevel[1].Add(camberLift);
                                rangeLevelRe.IncludeValue(camberLift);
                            }


                            //New performance table for new Reynold's number
                            var headerText = reader.ReadLine();
                            if (headerText == null) throw new FileFormatException("File not in expected format");
                            headerText = headerText.Substring(30);                 //discard some unnecessary text
                            var numRey = int.Parse(headerText.Substring(0, 2), Globalization.CurrentCulture);      // get the number of reynolds 
                            // Here the alpha count is read as two characters at offset 2, narrower
                            // than the three-character field the other constructor reads.
                            var numAlphas = int.Parse(headerText.Substring(2, 2), Globalization.CurrentCulture);   // get the number of angles of incidence

                            // Read in Reynold's number tables
                            var revsString = reader.ReadLine();                         //get line containing Reynolds numbers
                            if (revsString == null) throw new FileFormatException("File not in expected format");
                            var splitRey = revsString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (splitRey.Length != numRey) throw new FileFormatException("File not in expected format.");
                            var reynolds = new double[numRey];
                            for (var j = 0; j < numRey; j++)
                            {
                                reynolds[j] = Pow(10, 6) * double.Parse(splitRey[j], Globalization.CurrentCulture);
                                // Unlike the other constructor, Reynolds numbers and angles from
                                // every run are merged into one grid, not required to match the
                                // first run.
                                if (!_tensorLevel[2].Contains(reynolds[j]))
                                {
                                    _tensorLevel[2].Add(reynolds[j]);
                                    _reynoldsLimits.IncludeValue(reynolds[j]);
                                }
                            }

                            // Read in angle of attack values
                            for (var j = 0; j < numAlphas; j++)                                       //iterate over rows
                            {
                                var alphaStrings = reader.ReadLine();                                 //get line containing angles
                                if (alphaStrings == null) throw new FileFormatException("File not in expected format");
                                var splitString = alphaStrings.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                double.TryParse(splitString[0], out var alpha);
                                alpha = alpha * PI / 180.0;
                                if (!_tensorLevel[3].Contains(alpha))
                                {
                                    _tensorLevel[3].Add(alpha);
                                    _alphaLimits.IncludeValue(alpha);
                                }
                            }

                            reader.ReadLine();                                 //skip over the blank line
                                                                               //skip over data for Cl at each angle of attack.
                            for (var j = 0; j < numAlphas; j++) reader.ReadLine();
                            reader.ReadLine();                                 //skip over the blank line
                                                                               //skip over data for Cd at each angle of attack.
                            for (var j = 0; j < numAlphas; j++) reader.ReadLine();
                        }

                        // Sort sets
                        foreach (var set in _tensorLevel)
                        {
                            ((List<double>)set).Sort();
                        }
                    }
                    // One cell for each combination of thickness, camber, Reynolds and alpha on
                    // the sorted grids.
                    _dataLevel = new TensorCollection<Vector3DVal>(new int[] { _tensorLevel[0].Count, _tensorLevel[1].Count, _tensorLevel[2].Count, _tensorLevel[3].Count });

                    using (StreamReader reader = File.OpenText(fileName))
                    {
                        // Skip over File version number
                        reader.ReadLine();
                        for (var i = 0; i < revNum; i++)
                        {
                            // Read header data for the run at this level
                            var nextLine = reader.ReadLine();
                            if (nextLine == null) throw new FileFormatException("File not in expected format");
                            var data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            // Retrieve Radius / Thickness Coefficient 
                            var radiusThickness = double.Parse(data[0], Globalization.CurrentCulture);
                            // The same text parses to the same double, so IndexOf finds the value
                            // the first pass stored.
                            var indRadThick = _tensorLevel[0].IndexOf(radiusThickness);
                            // Retrieve Camber / Lift Coefficient 
                            var camberLift = double.Parse(data[1], Globalization.CurrentCulture);
                            var indCamber = _tensorLevel[1].IndexOf(camberLift);

                            //New performance table for end of the Reynold's number section
                            var headerText = reader.ReadLine();
                            if (headerText == null) throw new FileFormatException("File not in expected format");
                            headerText = headerText.Substring(30);                 //discard some unnecessary text
                            var numAlphas = int.Parse(headerText.Substring(2, 2), Globalization.CurrentCulture);   // get the number of angles of incidence
                            // Skip over Reynold's numbers
                            reader.ReadLine();
                            var cl = new List<List<double>>();
                            for (var j = 0; j < numAlphas; j++)                                //iterate over rows
                            {
                                nextLine = reader.ReadLine();                                 //get line containing angles and cl for each
                                if (nextLine == null) throw new FileFormatException("File not in expected format");
                                data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                cl.Add(new List<double>());
                                for (var k = 1; k < data.Length; k++)                        //iterate over columns
                                {
                                    cl[j].Add(double.Parse(data[k], Globalization.CurrentCulture));
                                }
                            }
                            reader.ReadLine();                                 //skip over the blank line
                            var cd = new List<List<double>>();
                            for (var j = 0; j < numAlphas; j++)                                //iterate over rows
                            {
                                nextLine = reader.ReadLine();                                 //get line containing cd vlaues
                                if (nextLine == null) throw new FileFormatException("File not in expected format");
                                data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                cd.Add(new List<double>());
                                for (var k = 1; k < data.Length; k++)                        //iterate over columns
                                {
                                    cd[j].Add(double.Parse(data[k], Globalization.CurrentCulture));
                                }
                            }
                            var cm = new List<List<double>>();
                            reader.ReadLine();                                 //skip over the blank line
                            for (var j = 0; j < numAlphas; j++)                                //iterate over rows
                            {
                                nextLine = reader.ReadLine();                                 //get line containing cm values
                                if (nextLine == null) throw new FileFormatException("File not in expected format");
                                data = nextLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                cm.Add(new List<double>());
                                for (var k = 1; k < data.Length; k++)                        //iterate over columns
                                {
                                    cm[j].Add(double.Parse(data[k], Globalization.CurrentCulture));
                                }
                            }

                            for (var j = 0; j < cl.Count; j++)
                            {
                                for (var k = 0; k < cl[j].Count; k++)
                                {
                                    // Row j is the alpha position and column k the Reynolds
                                    // position, as in the three-axis constructor, with the run's
                                    // thickness and camber positions in front.
                                    _dataLevel[indRadThick, indCamber, k, j] = new Vector3DVal(cl[j][k], cd[j][k], cm[j][k]);
                                }
                            }
                        }

                        // The resampled table has _numRadInterp radial rows and the full Reynolds
                        // and alpha grids, the same layout as the other constructor gives.
                        _data = new TensorCollection<Vector3DVal>(new int[] { _numRadInterp, _tensorLevel[2].Count, _tensorLevel[3].Count });
                        var prpRadius = propeller.Radius;
                        var prpHubRad = propeller.HubRadius;
                        // Five radii from hub to tip give four equal steps; for example radius 3.0
                        // and hub 0.6 give a step of 0.6 and r/R values 0.2, 0.4, 0.6, 0.8 and
                        // 1.0.
                        var stepRadial = (prpRadius - prpHubRad) / (_numRadInterp - 1);
                        _tensorValues = new List<IList<double>>();
                        _tensorValues.Add(new List<double>());  // Values for radial index
                        // The radial range runs from hub ratio to 1.0, matching the first and last
                        // grid points built below.
                        _radialLimits = new Extent1d(prpHubRad / prpRadius, 1.0);
                        // The grids are copied, so later changes to _tensorValues do not touch the
                        // local four-axis grids.
                        _tensorValues.Add(new List<double>(_tensorLevel[2]));  // Values for secondIndex
                        _tensorValues.Add(new List<double>(_tensorLevel[3]));  // Values for thirdIndex
                        var currentRad = prpHubRad;
                        for (var i = 0; i < _numRadInterp; i++)
                        {
                            _tensorValues[0].Add(currentRad / prpRadius);
                            // The blade distribution at this r/R gives the section's values; Item6
                            // is used as thickness and Item5 as camber for the four-axis lookup.
                            var temp = propeller.RadialBladeDistributions.Evaluate(currentRad / prpRadius);
                            var valRadThick = temp.Item6;
                            var valCamber = temp.Item5;
                            // A blade section outside the file's thickness or camber range stops
                            // construction rather than being extrapolated.
                            if (!rangeLevelRad.ContainsValue(valRadThick)) throw new IndexOutOfRangeException("Thickness value out of range.");
                            if (!rangeLevelRe.ContainsValue(valCamber)) throw new IndexOutOfRangeException("Camber value out of range");
                            for (var j = 0; j < _tensorValues[1].Count; j++)
                            {
                                var valRe = (double)_tensorValues[1][j];
                                for (var k = 0; k < _tensorValues[2].Count; k++)
                                {
                                    var valAlpha = (double)_tensorValues[2][k];
                                    // Each cell of the new table is interpolated from the
                                    // four-axis data at the section's thickness and camber and at
                                    // this grid point's Reynolds number and angle.
                                    var newValues = TensorCollectionInterpolator.InterpolateValues(_dataLevel, _tensorLevel, new[] { valRadThick, valCamber, valRe, valAlpha });
                                    _data[i, j, k] = newValues;
                                }
                            }
                            currentRad += stepRadial;

                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure inside the try, including format and range errors, is wrapped
                    // here with the inner message appended; the missing-file case below is outside
                    // the try and is not wrapped.
                    throw new InvalidOperationException("Failed to construct FoilLiftDragCoefficient object." + e.Message, e);
                }
            }
            else
            {
                throw new FileNotFoundException("Propeller foil performance file not found");
            }
        }

        /// <summary>
        /// Compares indices with the axis grid sizes, which in the three-axis constructor equal the
        /// dimensions of _data, so a bad index gives a named ArgumentOutOfRangeException instead of
        /// a failure inside the tensor.
        /// </summary>
        void CheckIndices(int radialIndex, int reynoldsIndex, int alphaIndex)
        {
            if (radialIndex < 0 || radialIndex >= _tensorValues[0].Count) throw new ArgumentOutOfRangeException("radialIndex", "radialIndex is out of range.");
            if (reynoldsIndex < 0 || reynoldsIndex >= _tensorValues[1].Count) throw new ArgumentOutOfRangeException("reynoldsIndex", "reynoldsIndex is out of range.");
            if (alphaIndex < 0 || alphaIndex >= _tensorValues[2].Count) throw new ArgumentOutOfRangeException("alphaIndex", "alphaIndex is out of range.");
        }
        #endregion
        #region public properties
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                // The setter raises the change notification, while DeserializeSimpleTypeMembers
                // writes _description directly and raises none.
                RaiseNotifyPersistablePropertyChanged();
            }
        }

        /// <summary>
        /// Retrieves the angle of attack samples in radians.
        /// </summary>
        [Unit(Dimension.Angle)]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<double> Alphas
        {
            // Each read builds a new list, so changes a caller makes to the result do not reach
            // the grid, and each call allocates a copy.
            get { return new List<double>(_tensorValues[_alphaIndex]); }
        }
        /// <summary>
        /// Retrieves the Reynolds number samples.
        /// </summary>
        [Unit()]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<double> ReynoldsNumbers
        {
            get { return new List<double>(_tensorValues[_reynoldsIndex]); }
        }
        /// <summary>
        /// Retrieves the radial position samples (r/R).
        /// </summary>
        [Unit()]
        [TypeConverter(typeof(UnitizedCollectionConverter))]
        public IList<double> Radii
        {
            get { return new List<double>(_tensorValues[_radialIndex]); }
        }
        #endregion
        #region methods
 
         /// <summary>
         /// Evaluates the data table at the specified radial, Reynolds number, and angle of attack,
         /// returning the corresponding value.
         /// </summary>
         /// <param name="radius">Non-dimenzionalized radial position at which to evaluate the coefficients.</param>
         /// <param name="reynolds">The Reynolds number at which to evaluate the coefficients.</param>
         /// <param name="angle">The angle of attack at which to evaluate the coefficients.</param>
         /// <returns></returns>
        public Vector3DVal Evaluate(double radius, double reynolds, double angle)
        {
            if(!_radialLimits.ContainsValue(radius)) throw new ArgumentOutOfRangeException("radius", "Attempted to evaluate propulsor blade coefficients outside the range of currently defined radii.");
            if(!_alphaLimits.ContainsValue(angle)) throw new ArgumentOutOfRangeException("angle", "Attempted to evaluate propulsor blade coefficients outside the range of currently defined angles of attack.");
            if(!_reynoldsLimits.ContainsValue(reynolds))     //constrain Reynolds values to range of known values rather than throw exception.
            {
                reynolds = _reynoldsLimits.ClampValue(reynolds);
            }
            return TensorCollectionInterpolator.InterpolateValues(_data, _tensorValues, new double[] { radius, reynolds, angle });
        }

        /// <summary>
        /// Compares the three grids up to this instance's counts and then every coefficient
        /// exactly; a null argument or a shorter grid or table in other throws inside the try and
        /// gives false, and Description is not compared.
        /// </summary>
        public bool Equals(FoilLiftDragCoefficients other)
        {
            try
            {
                var retVal = true;
                for (var i = 0; i < Alphas.Count; i++)
                {
                    retVal = retVal && Alphas[i] == other.Alphas[i];
                }
                for (var i = 0; i < ReynoldsNumbers.Count; i++)
                {
                    retVal = retVal && ReynoldsNumbers[i] == other.ReynoldsNumbers[i];
                }
                for (var i = 0; i < Radii.Count; i++)
                {
                    retVal = retVal && Radii[i] == other.Radii[i];
                }
                for (var i = 0; i < Radii.Count; i++)
                {
                    for (var j = 0; j < ReynoldsNumbers.Count; j++)
                    {
                        for (var k = 0; k < Alphas.Count; k++)
                        {
                            retVal = retVal && _data[i, j, k].X == other._data[i, j, k].X &&
                                            _data[i, j, k].Y == other._data[i, j, k].Y &&
                                            _data[i, j, k].Z == other._data[i, j, k].Z;
                        }
                    }
                }
                return retVal;
            }
            catch { }
            return false;
        }

        #region FenleLioSerializable
        /// <summary>
        /// The range extents are not written by SerializeSimpleTypeMembers, so they are rebuilt
        /// here from the min and max of each deserialized grid; an empty grid leaves its range as
        /// the constructor left it.
        /// </summary>
        [NoPrePostDeserialize]
        public override void PostDeserialize()
        {
            base.PostDeserialize();
            if (_tensorValues[0].Count > 0)
            {
                _radialLimits = new Extent1d(_tensorValues[0].Min(), _tensorValues[0].Max());
            }
            if (_tensorValues[1].Count > 0)
            {
                _reynoldsLimits = new Extent1d(_tensorValues[1].Min(), _tensorValues[1].Max());
            }
            if (_tensorValues[2].Count > 0)
            {
                _alphaLimits = new Extent1d(_tensorValues[2].Min(), _tensorValues[2].Max());
            }
        }
        /// <summary>
        /// Empty grids are left out of the output, and DeserializeSimpleTypeMembers then leaves
        /// those lists unchanged.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            if (_tensorValues[0].Count > 0)
            {
                writer.WriteValueCollection("radii", _tensorValues[0]);
            }
            if (_tensorValues[1].Count > 0)
            {
                writer.WriteValueCollection("reynoldsNumbers", _tensorValues[1]);
            }
            if (_tensorValues[2].Count > 0)
            {
                writer.WriteValueCollection("alphas", _tensorValues[2]);
            }
            writer.WriteValue("Description", _description);
        }
        /// <summary>
        /// The coefficient table is written as a nested instance, separate from the grids, and only
        /// when it exists.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            if (_data != null)
            {
                writer.WriteSerializableInstance("foilCoefficients", _data);
            }
        }
        /// <summary>
        /// Writes into the lists already in _tensorValues and casts them to List&lt;double&gt;;
        /// values is reused and cleared between reads, so a missing key never carries over the
        /// previous axis.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            var values = new List<double>();
            if (reader.ReadValueCollection("radii", values))
            {
                _tensorValues[0].Clear();
                ((List<double>)_tensorValues[0]).AddRange(values);
            }
            values.Clear();
            if (reader.ReadValueCollection("reynoldsNumbers", values))
            {
                _tensorValues[1].Clear();
                ((List<double>)_tensorValues[1]).AddRange(values);
            }
            values.Clear();
            if (reader.ReadValueCollection("alphas", values))
            {
                _tensorValues[2].Clear();
                ((List<double>)_tensorValues[2]).AddRange(values);
            }
            if (reader.ReadValue("Description", out string description))
            {
                _description = description;
            }
        }
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // The stored instance is taken as the coefficient table; if it is not a
            // TensorCollection<Vector3DVal>, the as cast leaves _data null.
            if (reader.ReadAndCreateInstance("foilCoefficients", out var instance))
            {
                _data = instance as TensorCollection<Vector3DVal>;
            }
        }
        #endregion

        #endregion

    }
}

/*
 * Parses a plot file of seakeeping results into ship particulars, hull panel meshes, and per-panel
 * complex pressure and force records for every combination of speed, wave heading and wave
 * frequency. Read, ReadCase and ReadCaseRawData each walk the same fixed layout from the top: a
 * header, then for each speed a block of ship data, hull quads and foil points, followed by one
 * record group per heading and frequency. All three switch the thread culture to invariant while
 * reading, scale the nondimensional values by density, gravity and ship length, and rebuild each
 * hull's quads into a grid through VeresMeshIntoRectangularMesh. Read keeps every condition for
 * Find and the list properties, while ReadCase and ReadCaseRawData extract a single condition and
 * leave the condition list empty. ReadCaseRawData gets panel area, normal and centroid from the
 * private triangle-splitting helpers at the end.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;
using MathUtil = FenleLio.Framework.MathUtil;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A class for reading the "PLOT"-type output from the Veres program.
    /// </summary>
    public class VeresDynamicPressure
    {
        #region Fields

        /// <summary>
        /// Path given to the most recent reader call. It is stored before the existence check, so
        /// it is kept even when the file turns out to be missing.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// First word of the first header line. That line must hold exactly two words or the read
        /// stops at once.
        /// </summary>
        private string _programVersion;
        private string _fileVersion;
        /// <summary>
        /// Second header line. Read trims it, while ReadCase and ReadCaseRawData store it exactly
        /// as read.
        /// </summary>
        private string _fileType;
        /// <summary>
        /// The five lines that follow the file type, stored whole and unparsed. The constructor
        /// sizes the array to exactly five, one slot per line.
        /// </summary>
        private string[] _cardId;
        /// <summary>
        /// Density as read, never scaled. It feeds both force scale factors and every
        /// PressureCondition and data mesh built by Read and ReadCase.
        /// </summary>
        private double _rho;
        private double _gravity;
        /// <summary>
        /// Third value of the constants line. Every length and coordinate read later is multiplied
        /// by it; for example, a raw draft of 0.05 with a scale of 100 becomes 5.
        /// </summary>
        private double _lengthScale;
        /// <summary>
        /// Ship length after scaling. The velocity, frequency and moment scale factors all depend
        /// on it, so this header line must be parsed before any condition data.
        /// </summary>
        private double _length;
        private double _beam;
        private double _draft;
        /// <summary>
        /// Scaled longitudinal value. Half the length plus this value is added to the first
        /// coordinate of every hull corner and foil point.
        /// </summary>
        private double _lcg;
        private double _vcg;
        /// <summary>
        /// The three counts fix the loop nesting used by every reader: speeds outermost, then
        /// headings, then frequencies innermost.
        /// </summary>
        private int _speedCount;
        private int _headingCount;
        private int _frequencyCount;
        /// <summary>
        /// Conditions in file order (speed, then heading, then frequency). Only Read adds to it;
        /// the other readers reset it to an empty list, and it stays null until some reader runs.
        /// </summary>
        private IList<PressureCondition> _pressureConditions;
        /// <summary>
        /// Fifteen channel descriptors, shared as one array by every data mesh that Read and
        /// ReadCase build.
        /// </summary>
        private StateVariableDescriptor[] _descriptors;
        /// <summary>
        /// First three values of each speed block's six-value line, kept unscaled. Each later speed
        /// block overwrites them.
        /// </summary>
        private Vector3DVal _trehyd;
        /// <summary>
        /// Last three values of the same six-value line, unscaled and overwritten by each speed
        /// block.
        /// </summary>
        private Vector3DVal _rrehyd;
        /// <summary>
        /// Foil count of the latest speed block. It sizes the foil point arrays and sets how many
        /// foil force lines follow each condition.
        /// </summary>
        private int _numberFoils;
        /// <summary>
        /// Foil points, scaled by the length scale and shifted the same way as hull corners. The
        /// arrays are recreated in every speed block.
        /// </summary>
        private Point3DVal[] _foilCentroid;
        private Point3DVal[] _foilHullConnect;
        /// <summary>
        /// Complex values from the most recently read foil force line, scaled by the moment scale.
        /// Every foil line of every condition overwrites them, so after Read they hold the last
        /// foil of the last condition.
        /// </summary>
        private Complex _foilForceX;
        private Complex _foilForceY;
        private Complex _foilForceZ;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Builds the fifteen descriptors once per instance. All are open-ranged; the first ten
        /// carry pressure units and the last five force units. Index order is the order in which
        /// data meshes receive the channels.
        /// </summary>
        public VeresDynamicPressure()
        {
            // Five slots, one for each line the readers store after the file type.
            _cardId = new string[5];
            _descriptors = new StateVariableDescriptor[15];
            // Slots 0 to 9 are pressure channels: the total and dynamic values, Froude-Krylov,
            // diffraction and six radiation channels.
            _descriptors[0] = new StateVariableDescriptor("Total Pressure",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[1] = new StateVariableDescriptor("Dynamic Pressure",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[2] = new StateVariableDescriptor("Froude Krylov",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[3] = new StateVariableDescriptor("Diffraction",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[4] = new StateVariableDescriptor("Radiation[0]",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[5] = new StateVariableDescriptor("Radiation[1]",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[6] = new StateVariableDescriptor("Radiation[2]",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[7] = new StateVariableDescriptor("Radiation[3]",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[8] = new StateVariableDescriptor("Radiation[4]",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            _descriptors[9] = new StateVariableDescriptor("Radiation[5]",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Pressure)
                , null);
            // From this slot on the unit changes from pressure to force, for slots 10 to 14.
            _descriptors[10] = new StateVariableDescriptor("Restoring Force",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Force)
                , null);
            _descriptors[11] = new StateVariableDescriptor("Viscous Roll Damping Force",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Force)
                , null);
            _descriptors[12] = new StateVariableDescriptor("X Force",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Force)
                , null);
            _descriptors[13] = new StateVariableDescriptor("Y Force",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Force)
                , null);
            _descriptors[14] = new StateVariableDescriptor("Z Force",
                Extent1d.Open, new UnitAttribute(DerivedDimension.Force)
                , null);
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Reads the Veres pressure kernel data file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool Read(string fileName)
        {
            // Recorded before the existence check, so FileName reports the path even when the call
            // throws.
            _fileName = fileName;

            // A missing file throws FileNotFoundException. False is returned only when a header or
            // block line has the wrong number of words.
            if (System.IO.File.Exists(fileName))
            {
                // Values in the file are written with a point, so they are read in the invariant culture.
                System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // The previous culture is captured before switching, and the finally restores it
                // on every exit: normal completion, each early false return, and any parse
                // exception.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                try
                {
                // The using block disposes the reader on every return inside it, including the
                // early false returns.
                using (StreamReader reader = System.IO.File.OpenText(fileName))
                {
                    // Read first line of the PLT file.
                    string line = reader.ReadLine();
                    // Splitting on spaces with empty entries removed accepts any run of spaces
                    // between columns. Tabs are not treated as separators.
                    string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2)
                    {
                        _programVersion = words[0];
                        _fileVersion = words[1];
                    }
                    else
                    {
                        // Invalid Veres file format. 
                        return false;
                    }

                    // Read the rest of the header.
                    _fileType = reader.ReadLine().Trim();
                    // These five lines are stored whole and untrimmed. If the file ends here,
                    // ReadLine yields null and null is stored.
                    _cardId[0] = reader.ReadLine();
                    _cardId[1] = reader.ReadLine();
                    _cardId[2] = reader.ReadLine();
                    _cardId[3] = reader.ReadLine();
                    _cardId[4] = reader.ReadLine();
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Density, gravity and the length scale. The first two stay unscaled; the
                    // third scales every length read from here on.
                    if (words.Length == 3)
                    {
                        _rho = double.Parse(words[0]);
                        _gravity = double.Parse(words[1]);
                        _lengthScale = double.Parse(words[2]);
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    // Length, beam and draft line. It needs the length scale from the previous
                    // line, so the header order cannot change.
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3)
                    {
                        // Scaled in place. For example, a raw length 1.0 with scale 100 gives a
                        // 100 m ship, which then drives all the scale factors below.
                        _length = double.Parse(words[0]) * _lengthScale;
                        _beam = double.Parse(words[1]) * _lengthScale;
                        _draft = double.Parse(words[2]) * _lengthScale;
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    // Line with the two centre-of-gravity values, also multiplied by the length
                    // scale.
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2)
                    {
                        _lcg = double.Parse(words[0]) * _lengthScale;
                        _vcg = double.Parse(words[1]) * _lengthScale;
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    // Setup scaling factors.
                    double velScale = Math.Sqrt(_length * _gravity);
                    // Froude scaling: with L = 100 and g = 9.81, velScale = √981 ≈ 31.32 and
                    // freqScale = √0.0981 ≈ 0.3132. A raw speed of 0.2 therefore becomes about
                    // 6.26, and a raw frequency of 2.0 about 0.626.
                    double freqScale = 1 / Math.Sqrt(_length / _gravity);
                    // Per-panel pressure factor ρg. With ρ = 1025 and g = 9.81 it is 10055.25; the
                    // trailing factor of 1 leaves the product unchanged.
                    double linearForceScale = _rho * _gravity * 1;
                    // Factor ρgL². With the numbers above it is 10055.25 × 10000 = 100,552,500. It
                    // scales each panel record's second line and every foil force line.
                    double momentForceScale = _rho * _gravity * Math.Pow(_length, 2) * 1;
                    // Shift added to the first coordinate of every point. For example, L = 100 and
                    // an LCG of −2 give 48, so a raw first coordinate of 0 lands at 48 when the
                    // length scale is 1.
                    double zTranslate = _length / 2 + _lcg;

                    // Read next line in the header to get the speed, heading, and
                    // wave frequency counts.
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Three integers: speed count, heading count and frequency count. Any other
                    // word count returns false; a non-integer throws from int.Parse.
                    if (words.Length == 3)
                    {
                        _speedCount = int.Parse(words[0]);
                        _headingCount = int.Parse(words[1]);
                        _frequencyCount = int.Parse(words[2]);
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    // Read remaining.
                    int hullCount = 0;
                    // Declared outside the hull loop, so after that loop it holds the face count
                    // of the last hull read. The pressure loops below read that many panels for
                    // every hull.
                    int faceCount = 0;

                    // Replaced on every call, which drops any conditions read from an earlier
                    // file.
                    _pressureConditions = new List<PressureCondition>();
                    // Loop over the speeds.
                    for (int s = 0; s < _speedCount; s++)
                    {
                        // Ship heading and speed data.
                        line = reader.ReadLine();
                        // Start of a speed block: one six-value line, checked only for its word
                        // count.
                        words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length == 6)
                        {
                            _trehyd = new Vector3DVal(double.Parse(words[0]),
                                double.Parse(words[1]), double.Parse(words[2]));
                            _rrehyd = new Vector3DVal(double.Parse(words[3]),
                                double.Parse(words[4]), double.Parse(words[5]));
                        }
                        else
                        {
                            // Invalid Veres file format.
                            return false;
                        }

                        // Determine how many hulls and get the mesh data.
                        line = reader.ReadLine();
                        // A bare integer line. int.Parse throws if the line holds anything else,
                        // including extra words.
                        hullCount = int.Parse(line);

                        // Temporary storage for the meshes.  We have these in panel or Veres type of mesh,
                        // but we need rectangular meshes for pressure calculations and
                        // norsavan wpf graphics at this time, so convert.  Perhaps in the future we
                        // will avoid this conversion step (not simple).
                        IList<IMesh> vm = new List<IMesh>();
                        // For the number of hulls. (loading hulls.)
                        for (int h = 0; h < hullCount; h++)
                        {
                            // A fresh mesh for each hull, so face f owns exactly vertices 4f to
                            // 4f+3 and no vertex is shared.
                            IMesh m = new Mesh();
                            line = reader.ReadLine();
                            faceCount = int.Parse(line);

                            for (int f = 0; f < faceCount; f++)
                            {
                                // Base index for this face's four corners, taken before they are
                                // added.
                                int previousVertexCount = m.VertexCount;
                                // Get the corner points of each face.
                                for (int i = 0; i < 4; i++)
                                {
                                    Point3DVal p = default(Point3DVal);
                                    // Four corner lines follow for each face, read in the order
                                    // they appear.
                                    line = reader.ReadLine();
                                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    // A corner line without exactly three words leaves p at its
                                    // default value, and p is still added. This keeps four
                                    // vertices per face, so the index arithmetic below stays
                                    // aligned.
                                    if (words.Length == 3)
                                    {
                                        // Each raw value is multiplied by the length scale, then
                                        // zTranslate is added to the first and the draft to the
                                        // third. For example, raw (0.1, 0, −0.02) with scale 100,
                                        // zTranslate 48 and draft 5 gives (58, 0, 3).
                                        p = new Point3DVal(
                                            double.Parse(words[0]) * _lengthScale + zTranslate,
                                            double.Parse(words[1]) * _lengthScale,
                                            double.Parse(words[2]) * _lengthScale + _draft);
                                    }

                                    m.AddVertex(p);
                                }

                                IList<int> facet = new List<int>();
                                for (int i = 0; i < 4; i++)
                                {
                                    // Post-increment yields base, base+1, base+2, base+3. For the
                                    // third face (f = 2) these are 8, 9, 10 and 11, the four
                                    // corners just added, in file order.
                                    facet.Add(previousVertexCount++);
                                }

                                // Each face list keeps the file's corner order.
                                // VeresMeshIntoRectangularMesh relies on that order when it picks
                                // corners 0 to 3.
                                m.AddFaceList(facet);
                            }

                            IMesh rm;
                            // Every hull must convert. A failure throws rather than returning
                            // false, and the converted meshes are stored in vm at the hull's own
                            // index.
                            if (VeresMeshIntoRectangularMesh(m, out rm))
                            {
                                vm.Add(rm);
                            }
                            else
                            {
                                // Mesh conversion error.
                                throw new Exception("VeresMesh is not rectangular.");
                            }
                        } // For (loading hulls.)

                        // Read additional lifting surface/foils panels data.
                        line = reader.ReadLine();
                        // Foil count for this speed block. The two point arrays below are
                        // recreated at this size, so zero foils gives empty arrays and no foil
                        // lines are read.
                        _numberFoils = int.Parse(line);
                        _foilCentroid = new Point3DVal[_numberFoils];
                        _foilHullConnect = new Point3DVal[_numberFoils];

                        for (int f = 0; f < _numberFoils; f++)
                        {
                            line = reader.ReadLine();
                            words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            // ReadFoilPoints may consume one extra line for a five-word foil line,
                            // so the next ReadLine still lands on the next foil or on the first
                            // condition line.
                            if (!ReadFoilPoints(reader, words, f, zTranslate))
                            {
                                // Invalid Veres file format.
                                return false;
                            }
                        }

                        // Get the wave heading and wave frequency data.
                        // Loop over each wave heading.
                        for (int h = 0; h < _headingCount; h++)
                        {
                            // Loop over each wave frequency.
                            for (int f = 0; f < _frequencyCount; f++)
                            {
                                // Each condition starts with one three-value line: speed, heading
                                // and frequency, all nondimensional.
                                line = reader.ReadLine();
                                words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                PressureCondition pc;
                                if (words.Length == 3)
                                {
                                    double velocity = double.Parse(words[0]) * velScale;
                                    // Shifted by π and wrapped with %, which in C# keeps the sign
                                    // of the left operand. Raw 0 gives π, raw π gives 0, raw 3π/2
                                    // gives π/2, and a raw value below −π stays negative.
                                    double waveHeading = (double.Parse(words[1]) + Math.PI) % (2 * Math.PI);
                                    double waveFrequency = double.Parse(words[2]) * freqScale;
                                    // The condition receives the dimensional speed and frequency,
                                    // the shifted heading, and the hull count. Its Hulls slots are
                                    // filled by hull index below.
                                    pc = new PressureCondition(_rho, _gravity, hullCount, velocity, waveHeading, waveFrequency);
                                }
                                else
                                {
                                    // Invalid Veres file format.
                                    return false;
                                }

                                // (loading pressures. - Each individual hull.) Loop over each hull.
                                for (int hc = 0; hc < hullCount; hc++)
                                {
                                    //The number of pressure data lines in each hull.
                                    List<Record<Complex>> data = new List<Record<Complex>>();
                                    // Each hull's block is read with faceCount panels. Each panel
                                    // spans two lines and becomes one row of 15 complex values,
                                    // the same count as _descriptors.
                                    for (int p = 0; p < faceCount; p++)
                                    {
                                        List<Complex> row = new List<Complex>();
                                        line = reader.ReadLine();
                                        // The first panel line needs at least 22 words, read as
                                        // eleven real and imaginary pairs. A shorter line throws
                                        // IndexOutOfRangeException rather than returning false.
                                        words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                                        // First entry is zero.
                                        row.Add(new Complex(0, 0));

                                        // Only the total pair is rounded, to 8 decimals after
                                        // scaling by ρg. The other pairs keep full precision.
                                        double total_real = Math.Round(double.Parse(words[0]) * linearForceScale, 8);
                                        double total_imaginary = Math.Round(double.Parse(words[1]) * linearForceScale, 8);
                                        Complex total = new Complex(total_real, total_imaginary);
                                        row.Add(total);

                                        // The remaining pairs on this line are each a complex
                                        // value times ρg, added in word order after the total.
                                        Complex dynamic = new Complex(double.Parse(words[2]), double.Parse(words[3])) * linearForceScale;
                                        row.Add(dynamic);

                                        Complex fk = new Complex(double.Parse(words[4]), double.Parse(words[5])) * linearForceScale;
                                        row.Add(fk);

                                        Complex diffraction = new Complex(double.Parse(words[6]), double.Parse(words[7])) * linearForceScale;
                                        row.Add(diffraction);

                                        // Seven radiation pairs occupy words 8 to 21, so the last
                                        // one ends the 22-word minimum.
                                        Complex radiation0 = new Complex(double.Parse(words[8]), double.Parse(words[9])) * linearForceScale;
                                        row.Add(radiation0);

                                        Complex radiation1 = new Complex(double.Parse(words[10]), double.Parse(words[11])) * linearForceScale;
                                        row.Add(radiation1);

                                        Complex radiation2 = new Complex(double.Parse(words[12]), double.Parse(words[13])) * linearForceScale;
                                        row.Add(radiation2);

                                        Complex radiation3 = new Complex(double.Parse(words[14]), double.Parse(words[15])) * linearForceScale;
                                        row.Add(radiation3);

                                        Complex radiation4 = new Complex(double.Parse(words[16]), double.Parse(words[17])) * linearForceScale;
                                        row.Add(radiation4);
 
                                        Complex radiation5 = new Complex(double.Parse(words[18]), double.Parse(words[19])) * linearForceScale;
                                        row.Add(radiation5);

                                        Complex radiation6 = new Complex(double.Parse(words[20]), double.Parse(words[21])) * linearForceScale;
                                        row.Add(radiation6);

                                        // Get restoring and visc damping force data.
                                        line = reader.ReadLine();
                                        // The second panel line uses its first six words as three
                                        // complex pairs scaled by ρgL² instead of ρg.
                                        words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                                        Complex restoring = new Complex(double.Parse(words[0]), double.Parse(words[1])) * momentForceScale;
                                        row.Add(restoring);

                                        Complex visc = new Complex(double.Parse(words[2]), double.Parse(words[3])) * momentForceScale;
                                        row.Add(visc);

                                        // The third pair of the second line completes the 15-value
                                        // row. Any words after the sixth are ignored.
                                        Complex foilForceX = new Complex(double.Parse(words[4]), double.Parse(words[5])) * momentForceScale;
                                        row.Add(foilForceX);
                                        // One record per panel, in file order, so the record index
                                        // matches the panel order within the hull block.
                                        data.Add(new Record<Complex>(row));
                                    }

                                    // Each hull gets its own data mesh, pairing the converted grid
                                    // vm[hc] with its records and the shared descriptor array.
                                    pc.Hulls[hc] = new VeresDataMesh<Complex>(_rho, _gravity, _draft, _descriptors, vm[hc], data);
                                }
                                // Added only after all hulls, so list order follows the file:
                                // speed, then heading, then frequency.
                                _pressureConditions.Add(pc);

                                for (int fn = 0; fn < _numberFoils; fn++)                         //foil_forces
                                {
                                    // One line per foil follows each condition's hull records.
                                    // Each line overwrites the three foil force fields, so only
                                    // the last foil's values remain.
                                    line = reader.ReadLine();
                                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    _foilForceX = new Complex(double.Parse(words[0]), double.Parse(words[1])) * momentForceScale;
                                    _foilForceY = new Complex(double.Parse(words[2]), double.Parse(words[3])) * momentForceScale;
                                    _foilForceZ = new Complex(double.Parse(words[4]), double.Parse(words[5])) * momentForceScale;
                                }
                            }
                        }
                    }
                }
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
                }
            }
            else
            {
                // Thrown before the culture is changed, so there is nothing to restore.
                throw new FileNotFoundException("Plot file not found.");
            }
            // Reached only after every speed block has been read; the finally has already restored
            // the culture.
            return true;
        }
        /// <summary>
        /// Reads one foil's centroid and hull connection point from the words of its line. Five
        /// words mean the z of the hull connection point is the first word of the next line, which
        /// is consumed here, so the next read starts at the following foil or condition line.
        /// Any other count of words gives false.
        /// </summary>
        private bool ReadFoilPoints(StreamReader reader, string[] words, int f, double zTranslate)
        {
            string hullConnectZ;
            // Six words carry the connection point's third coordinate on the same line.
            if (words.Length == 6)
                hullConnectZ = words[5];
            else if (words.Length == 5)
                hullConnectZ = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
            else
                return false;
            // Both points get the same treatment as hull corners: multiplied by the length scale,
            // zTranslate added to the first coordinate and the draft to the third.
            _foilCentroid[f] = new Point3DVal(double.Parse(words[0]) * _lengthScale + zTranslate,
                                              double.Parse(words[1]) * _lengthScale,
                                              double.Parse(words[2]) * _lengthScale + _draft);
            _foilHullConnect[f] = new Point3DVal(double.Parse(words[3]) * _lengthScale + zTranslate,
                                                 double.Parse(words[4]) * _lengthScale,
                                                 double.Parse(hullConnectZ) * _lengthScale + _draft);
            return true;
        }

        /// <summary>
        /// Reads from the Veres pressure kernel data file, correct combination of Ship Heading, Speed, and Frequency
        /// and generate a PressureCondition.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public PressureCondition ReadCase(string fileName, double shipHeading, double shipVelocity, double waveFrequency, int hullNumber)
        {
            _fileName = fileName;

            // The header and block parsing match Read. The difference is that format errors return
            // null here instead of false, while a missing file still throws.
            if (System.IO.File.Exists(fileName))
            {
                // Values in the file are written with a point, so they are read in the invariant culture.
                System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                try
                {
                using (StreamReader reader = System.IO.File.OpenText(fileName))
                {
                    // Read first line of the PLT file.
                    string line = reader.ReadLine();
                    string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2)
                    {
                        _programVersion = words[0];
                        _fileVersion = words[1];
                    }
                    else
                    {
                        // Invalid Veres file format. 
                        return null;
                    }

                    // Read the rest of the header.
                    _fileType = reader.ReadLine();
                    // The five lines after the file type, stored unparsed as in Read.
                    _cardId[0] = reader.ReadLine();
                    _cardId[1] = reader.ReadLine();
                    _cardId[2] = reader.ReadLine();
                    _cardId[3] = reader.ReadLine();
                    _cardId[4] = reader.ReadLine();
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3)
                    {
                        _rho = double.Parse(words[0]);
                        _gravity = double.Parse(words[1]);
                        _lengthScale = double.Parse(words[2]);
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return null;
                    }

                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3)
                    {
                        _length = double.Parse(words[0]) * _lengthScale;
                        _beam = double.Parse(words[1]) * _lengthScale;
                        _draft = double.Parse(words[2]) * _lengthScale;
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return null;
                    }

                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2)
                    {
                        _lcg = double.Parse(words[0]) * _lengthScale;
                        _vcg = double.Parse(words[1]) * _lengthScale;
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return null;
                    }

                    // Setup scaling factors.
                    double velScale = Math.Sqrt(_length * _gravity);
                    double freqScale = 1 / Math.Sqrt(_length / _gravity);
                    double linearForceScale = _rho * _gravity * 1;
                    double momentForceScale = _rho * _gravity * Math.Pow(_length, 2) * 1;
                    // Same scale factors and shift as Read, so matching below is done on
                    // dimensional, shifted values.
                    double zTranslate = _length / 2 + _lcg;

                    // Read next line in the header to get the speed, heading, and
                    // wave frequency counts.
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3)
                    {
                        _speedCount = int.Parse(words[0]);
                        _headingCount = int.Parse(words[1]);
                        _frequencyCount = int.Parse(words[2]);
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return null;
                    }

                    // Read remaining.
                    int hullCount = 0;
                    int faceCount = 0;

                    // Emptied and never filled by this method, so Find and the list properties see
                    // no conditions after this call.
                    _pressureConditions = new List<PressureCondition>();
                    // Loop over the speeds.
                    for (int s = 0; s < _speedCount; s++)
                    {
                        // Ship heading and speed data.
                        line = reader.ReadLine();
                        words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length == 6)
                        {
                            _trehyd = new Vector3DVal(double.Parse(words[0]),
                                double.Parse(words[1]), double.Parse(words[2]));
                            _rrehyd = new Vector3DVal(double.Parse(words[3]),
                                double.Parse(words[4]), double.Parse(words[5]));
                        }
                        else
                        {
                            // Invalid Veres file format.
                            return null;
                        }

                        // Determine how many hulls and get the mesh data.
                        line = reader.ReadLine();
                        // The hull mesh loop below is identical to Read's. The grids are needed
                        // because the matching hull's data mesh is built on vm[hull].
                        hullCount = int.Parse(line);

                        // Temporary storage for the meshes.  We have these in panel or Veres type of mesh,
                        // but we need rectangular meshes for pressure calculations and
                        // norsavan wpf graphics at this time, so convert.  Perhaps in the future we
                        // will avoid this conversion step (not simple).
                        IList<IMesh> vm = new List<IMesh>();
                        // For the number of hulls. (loading hulls.)
                        for (int h = 0; h < hullCount; h++)
                        {
                            IMesh m = new Mesh();
                            line = reader.ReadLine();
                            faceCount = int.Parse(line);

                            for (int f = 0; f < faceCount; f++)
                            {
                                int previousVertexCount = m.VertexCount;
                                // Get the corner points of each face.
                                for (int i = 0; i < 4; i++)
                                {
                                    Point3DVal p = default(Point3DVal);
                                    line = reader.ReadLine();
                                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (words.Length == 3)
                                    {
                                        p = new Point3DVal(
                                            double.Parse(words[0]) * _lengthScale + zTranslate,
                                            double.Parse(words[1]) * _lengthScale,
                                            double.Parse(words[2]) * _lengthScale + _draft);
                                    }

                                    m.AddVertex(p);
                                }

                                IList<int> facet = new List<int>();
                                for (int i = 0; i < 4; i++)
                                {
                                    facet.Add(previousVertexCount++);
                                }

                                m.AddFaceList(facet);
                            }

                            IMesh rm;
                            if (VeresMeshIntoRectangularMesh(m, out rm))
                            {
                                vm.Add(rm);
                            }
                            else
                            {
                                // Mesh conversion error.
                                throw new Exception("VeresMesh is not rectangular.");
                            }
                        } // For (loading hulls.)

                        // Read additional lifting surface/foils panels data.
                        line = reader.ReadLine();
                        // Foil points are still parsed for every speed block, even though this
                        // method returns no foil data, because the foil lines must be consumed to
                        // stay aligned.
                        _numberFoils = int.Parse(line);
                        _foilCentroid = new Point3DVal[_numberFoils];
                        _foilHullConnect = new Point3DVal[_numberFoils];

                        for (int f = 0; f < _numberFoils; f++)
                        {
                            line = reader.ReadLine();
                            words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            // Cleared before parsing. ReadFoilPoints overwrites both slots when it
                            // succeeds.
                            _foilCentroid[f] = default(Point3DVal);
                            _foilHullConnect[f] = default(Point3DVal);
                            if (!ReadFoilPoints(reader, words, f, zTranslate))
                            {
                                // Invalid Veres file format.
                                return null;
                            }
                        }

                        // Get the wave heading and wave frequency data.
                        // Loop over each wave heading.
                        for (int waveHead = 0; waveHead < _headingCount; waveHead++)
                        {
                            // Loop over each wave frequency.
                            for (int f = 0; f < _frequencyCount; f++)
                            {
                                line = reader.ReadLine();
                                words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                PressureCondition pc;
                                double velocity, waveHeading, frequency;
                                if (words.Length == 3)
                                {
                                    velocity = double.Parse(words[0]) * velScale;
                                    // Matching compares these converted values. Callers must pass
                                    // a dimensional speed and a heading after the π shift and
                                    // wrap; for example, to select raw heading 0, pass π.
                                    waveHeading = (double.Parse(words[1]) + Math.PI) % (2 * Math.PI);
                                    frequency = double.Parse(words[2]) * freqScale;
                                    pc = new PressureCondition(_rho, _gravity, hullCount, velocity, waveHeading, frequency);
                                }
                                else
                                {
                                    // Invalid Veres file format.
                                    return null;
                                }
                                // Reset for each condition. It turns true only inside the
                                // requested hull of a matching condition.
                                bool isGoodCondition = false;
                                // (loading pressures. - Each individual hull.) Loop over each hull.
                                for (int hull = 0; hull < hullCount; hull++)
                                {
                                    //The number of pressure data lines in each hull.
                                    List<Record<Complex>> data = new List<Record<Complex>>();
                                    for (int p = 0; p < faceCount; p++)
                                    {
                                        List<Complex> row = new List<Complex>();
                                        // Every panel's first line is read even when it is
                                        // skipped, which keeps the reader aligned with the file
                                        // layout.
                                        line = reader.ReadLine();
                                        // Match when speed, heading and frequency are each within
                                        // 0.0001 and the hull index equals hullNumber. The test
                                        // gives the same answer for every panel of a hull.
                                        if (Math.Abs(waveHeading - shipHeading) < .0001 && Math.Abs(velocity - shipVelocity) < .0001 &&
                                            Math.Abs(frequency - waveFrequency) < .0001 && hull == hullNumber)
                                        {
                                            words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                                            // First entry is zero.
                                            row.Add(new Complex(0, 0));

                                            double total_real = Math.Round(double.Parse(words[0]) * linearForceScale, 8);
                                            double total_imaginary = Math.Round(double.Parse(words[1]) * linearForceScale, 8);
                                            Complex total = new Complex(total_real, total_imaginary);
                                            row.Add(total);

                                            Complex dynamic = new Complex(double.Parse(words[2]), double.Parse(words[3])) * linearForceScale;
                                            row.Add(dynamic);

                                            Complex fk = new Complex(double.Parse(words[4]), double.Parse(words[5])) * linearForceScale;
                                            row.Add(fk);

                                            Complex diffraction = new Complex(double.Parse(words[6]), double.Parse(words[7])) * linearForceScale;
                                            row.Add(diffraction);

                                            Complex radiation0 = new Complex(double.Parse(words[8]), double.Parse(words[9])) * linearForceScale;
                                            row.Add(radiation0);

                                            Complex radiation1 = new Complex(double.Parse(words[10]), double.Parse(words[11])) * linearForceScale;
                                            row.Add(radiation1);

                                            Complex radiation2 = new Complex(double.Parse(words[12]), double.Parse(words[13])) * linearForceScale;
                                            row.Add(radiation2);

                                            Complex radiation3 = new Complex(double.Parse(words[14]), double.Parse(words[15])) * linearForceScale;
                                            row.Add(radiation3);

                                            Complex radiation4 = new Complex(double.Parse(words[16]), double.Parse(words[17])) * linearForceScale;
                                            row.Add(radiation4);

                                            Complex radiation5 = new Complex(double.Parse(words[18]), double.Parse(words[19])) * linearForceScale;
                                            row.Add(radiation5);

                                            Complex radiation6 = new Complex(double.Parse(words[20]), double.Parse(words[21])) * linearForceScale;
                                            row.Add(radiation6);

                                            isGoodCondition = true;
                                        }
                                        // The second panel line is read whether or not it is used,
                                        // for the same alignment reason.
                                        line = reader.ReadLine();
                                        // Get restoring and visc damping force data.
                                        if (isGoodCondition)
                                        {
                                            words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                                            Complex restoring = new Complex(double.Parse(words[0]), double.Parse(words[1])) * momentForceScale;
                                            row.Add(restoring);

                                            Complex visc = new Complex(double.Parse(words[2]), double.Parse(words[3])) * momentForceScale;
                                            row.Add(visc);

                                            Complex foilForceX = new Complex(double.Parse(words[4]), double.Parse(words[5])) * momentForceScale;
                                            row.Add(foilForceX);
                                            isGoodCondition = true;
                                        }

                                        // Rows are recorded only for the matching hull, so data
                                        // stays empty for every other hull.
                                        if (isGoodCondition)
                                            data.Add(new Record<Complex>(row));
                                    }
                                    // Returns as soon as the requested hull is complete. Later
                                    // hulls and this condition's foil lines are left unread, and
                                    // this code fills only Hulls[hullNumber] in the returned
                                    // condition.
                                    if (isGoodCondition)
                                    {
                                        pc.Hulls[hull] = new VeresDataMesh<Complex>(_rho, _gravity, _draft, _descriptors, vm[hull], data);
                                        return pc;
                                    }
                                }
                                // For conditions that do not match, the foil lines are consumed so
                                // that the next ReadLine lands on the next condition's header
                                // line.
                                for (int fn = 0; fn < _numberFoils; fn++)                         //foil_forces
                                {
                                    line = reader.ReadLine();
                                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    _foilForceX = new Complex(double.Parse(words[0]), double.Parse(words[1])) * momentForceScale;
                                    _foilForceY = new Complex(double.Parse(words[2]), double.Parse(words[3])) * momentForceScale;
                                    _foilForceZ = new Complex(double.Parse(words[4]), double.Parse(words[5])) * momentForceScale;
                                }
                            }
                        }
                    }
                }
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
                }
            }
            else
            {
                throw new FileNotFoundException("Plot file not found.");
            }
            // Reached when no condition matches, which includes any hullNumber outside 0 to
            // hullCount−1.
            return null;
        }

        /// <summary>
        /// Reads the Veres pressure kernel data file, and exports a list of the raw data respective of the trios required to produce the hydrodynamic analysis.
        /// This reading does not include considerations for the hullForm (e.g. triangulation in different face direction)
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool ReadCaseRawData(string fileName, double shipHeading, double shipVelocity, double waveFrequency, int hullNumber,
                                        out Point3DVal[] centroids, 
                                        out IList<Complex[]> pressures, 
                                        out double[] areas, 
                                        out Vector3DVal[] normals, 
                                        out PersistableTuple<Vector3DVal, Vector3DVal>[] viscousPanelForces,
                                        out PersistableTuple<Point3DVal, Point3DVal, Vector3DVal, Vector3DVal>[] foilForces,
                                        out IList<IMesh> hulls)
        {
            _fileName = fileName;

            // Every output starts as null, so an early false return leaves these nulls in place.
            centroids = null;
            pressures = null;
            areas = null;
            normals = null;
            viscousPanelForces = null;
            foilForces = null;
            hulls = null;

            if (System.IO.File.Exists(fileName))
            {
                // Values in the file are written with a point, so they are read in the invariant culture.
                System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                try
                {
                using (StreamReader reader = System.IO.File.OpenText(fileName))
                {
                    // Read first line of the PLT file.
                    string line = reader.ReadLine();
                    string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2)
                    {
                        _programVersion = words[0];
                        _fileVersion = words[1];
                    }
                    else
                    {
                        // Invalid Veres file format. 
                        return false;
                    }

                    // Read the rest of the header.
                    _fileType = reader.ReadLine();
                    _cardId[0] = reader.ReadLine();
                    _cardId[1] = reader.ReadLine();
                    _cardId[2] = reader.ReadLine();
                    _cardId[3] = reader.ReadLine();
                    _cardId[4] = reader.ReadLine();
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3)
                    {
                        _rho = double.Parse(words[0]);
                        _gravity = double.Parse(words[1]);
                        _lengthScale = double.Parse(words[2]);
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3)
                    {
                        _length = double.Parse(words[0]) * _lengthScale;
                        _beam = double.Parse(words[1]) * _lengthScale;
                        _draft = double.Parse(words[2]) * _lengthScale;
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2)
                    {
                        _lcg = double.Parse(words[0]) * _lengthScale;
                        _vcg = double.Parse(words[1]) * _lengthScale;
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    // Setup scaling factors.
                    double velScale = Math.Sqrt(_length * _gravity);
                    double freqScale = 1 / Math.Sqrt(_length / _gravity);
                    double linearForceScale = _rho * _gravity * 1;
                    double momentForceScale = _rho * _gravity * Math.Pow(_length, 2) * 1;
                    // Same scale factors as the other readers. Pressures use ρg; viscous and foil
                    // vectors use ρgL².
                    double zTranslate = _length / 2 + _lcg;

                    // Read next line in the header to get the speed, heading, and
                    // wave frequency counts.
                    line = reader.ReadLine();
                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 3)
                    {
                        _speedCount = int.Parse(words[0]);
                        _headingCount = int.Parse(words[1]);
                        _frequencyCount = int.Parse(words[2]);
                    }
                    else
                    {
                        // Invalid Veres file format.
                        return false;
                    }

                    // Read remaining.
                    int hullCount = 0;
                    int faceCount = 0;

                    // Emptied and never filled, as in ReadCase.
                    _pressureConditions = new List<PressureCondition>();
                    // Loop over the speeds.
                    for (int s = 0; s < _speedCount; s++)
                    {
                        // Ship heading and speed data.
                        line = reader.ReadLine();
                        words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length == 6)
                        {
                            _trehyd = new Vector3DVal(double.Parse(words[0]),
                                double.Parse(words[1]), double.Parse(words[2]));
                            _rrehyd = new Vector3DVal(double.Parse(words[3]),
                                double.Parse(words[4]), double.Parse(words[5]));
                        }
                        else
                        {
                            // Invalid Veres file format.
                            return false;
                        }

                        // Determine how many hulls and get the mesh data.
                        line = reader.ReadLine();
                        hullCount = int.Parse(line);

                        // Storage for the meshes.  We have these in panel or Veres type of mesh,
                        // but we need rectangular meshes for pressure calculations and
                        // norsavan wpf graphics at this time, so convert.  Perhaps in the future we
                        // will avoid this conversion step (not simple).
                        hulls = new List<IMesh>();
                        // For the number of hulls. (loading hulls.)
                        for (int h = 0; h < hullCount; h++)
                        {
                            IMesh m = new Mesh();
                            line = reader.ReadLine();
                            faceCount = int.Parse(line);

                            for (int f = 0; f < faceCount; f++)
                            {
                                int previousVertexCount = m.VertexCount;
                                // Get the corner points of each face.
                                for (int i = 0; i < 4; i++)
                                {
                                    Point3DVal p = default(Point3DVal);
                                    line = reader.ReadLine();
                                    words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (words.Length == 3)
                                    {
                                        p = new Point3DVal(
                                            double.Parse(words[0]) * _lengthScale + zTranslate,
                                            double.Parse(words[1]) * _lengthScale,
                                            double.Parse(words[2]) * _lengthScale + _draft);
                                    }

                                    m.AddVertex(p);
                                }

                                IList<int> facet = new List<int>();
                                for (int i = 0; i < 4; i++)
                                {
                                    facet.Add(previousVertexCount++);
                                }

                                m.AddFaceList(facet);
                            }

                            IMesh rm;
                            if (VeresMeshIntoRectangularMesh(m, out rm))
                            {
                                hulls.Add(rm);
                            }
                            else
                            {
                                // Mesh conversion error.
                                throw new Exception("VeresMesh is not rectangular.");
                            }
                        } // For (loading hulls.)

                        // Read additional lifting surface/foils panels data.
                        line = reader.ReadLine();
                        _numberFoils = int.Parse(line);
                        _foilCentroid = new Point3DVal[_numberFoils];
                        _foilHullConnect = new Point3DVal[_numberFoils];

                        // Sized for each speed block. Entries keep their default value until the
                        // matching condition's foil lines are parsed.
                        foilForces = new PersistableTuple<Point3DVal, Point3DVal, Vector3DVal, Vector3DVal>[_numberFoils];


                        for (int f = 0; f < _numberFoils; f++)
                        {
                            line = reader.ReadLine();
                            words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            _foilCentroid[f] = default(Point3DVal);
                            _foilHullConnect[f] = default(Point3DVal);
                            // Accepts the same two layouts as ReadFoilPoints, but a five-word line
                            // additionally requires the next line to hold exactly one word.
                            if (words.Length == 6)
                            {
                                _foilCentroid[f] = new Point3DVal(
                                        double.Parse(words[0]) * _lengthScale + zTranslate,
                                        double.Parse(words[1]) * _lengthScale,
                                        double.Parse(words[2]) * _lengthScale + _draft);
                                _foilHullConnect[f] = new Point3DVal(
                                        double.Parse(words[3]) * _lengthScale + zTranslate,
                                        double.Parse(words[4]) * _lengthScale,
                                        double.Parse(words[5]) * _lengthScale + _draft);
                            }
                            else if (words.Length == 5)
                            {
                                string[] temporaryLine = reader.ReadLine().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                if (temporaryLine.Length == 1)
                                {
                                    _foilCentroid[f] = new Point3DVal(double.Parse(words[0]) * _lengthScale + zTranslate,
                                                                      double.Parse(words[1]) * _lengthScale,
                                                                      double.Parse(words[2]) * _lengthScale + _draft);
                                    _foilHullConnect[f] = new Point3DVal(double.Parse(words[3]) * _lengthScale + zTranslate,
                                                                         double.Parse(words[4]) * _lengthScale,
                                                                         double.Parse(temporaryLine[0]) * _lengthScale + _draft);
                                }
                                else
                                {
                                    // Invalid Veres file format.
                                    return false;
                                }
                            }
                            else
                            {
                                // Invalid Veres file format.
                                return false;
                            }
                        }

                        // Get the wave heading and wave frequency data.
                        // Loop over each wave heading.
                        for (int waveHead = 0; waveHead < _headingCount; waveHead++)
                        {
                            // Loop over each wave frequency.
                            for (int f = 0; f < _frequencyCount; f++)
                            {
                                line = reader.ReadLine();
                                words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                double velocity, waveHeading, frequency;
                                if (words.Length == 3)
                                {
                                    velocity = double.Parse(words[0]) * velScale;
                                    // Same conversions as the other readers, so the caller's
                                    // speed, heading and frequency must be in converted units.
                                    waveHeading = (double.Parse(words[1]) + Math.PI) % (2 * Math.PI);
                                    frequency = double.Parse(words[2]) * freqScale;
                                }
                                else
                                {
                                    // Invalid Veres file format.
                                    return false;
                                }
                                // Reset for each condition. Once set true in the requested hull,
                                // it stays true through the remaining hulls and the foil lines of
                                // the same condition.
                                bool isGoodCondition = false;
                                // (loading pressures. - Each individual hull.) Looping over each hull, but described only 
                                // for the hull in position "hullNumber".
                                for (int hull = 0; hull < hullCount; hull++)
                                {
                                    // The per-panel outputs are allocated for the requested hull
                                    // only, sized by faceCount.
                                    if (hull == hullNumber)
                                    {
                                        // The output arrays are reallocated every time the
                                        // requested hull is reached, in every condition. After a
                                        // match they hold only that condition's data; with no
                                        // match, the last allocation stays in the out parameters
                                        // when false is returned.
                                        centroids = new Point3DVal[faceCount];
                                        // Eleven channels, each faceCount long, indexed as
                                        // pressures[channel][panel].
                                        pressures = new List<Complex[]>(11);
                                        areas = new double[faceCount];
                                        normals = new Vector3DVal[faceCount];
                                        for (int k = 0; k < 11; k++)
                                        {
                                            pressures.Add(new Complex[faceCount]);
                                        }

                                        viscousPanelForces = new PersistableTuple<Vector3DVal, Vector3DVal>[faceCount];
                                    }

                                    //The number of pressure data lines in each hull.
                                    for (int p = 0; p < faceCount; p++)
                                    {
                                        line = reader.ReadLine();

                                        // Same match rule as ReadCase: each converted value within
                                        // 0.0001 and the hull index equal to hullNumber.
                                        if (Math.Abs(waveHeading - shipHeading) < .0001 && Math.Abs(velocity - shipVelocity) < .0001 &&
                                            Math.Abs(frequency - waveFrequency) < .0001 && hull == hullNumber)
                                        {
                                            words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                                            // I have written the code this way, so that later we may take advantage of the faster SortedList
                                            // data structure.
                                            IList<int> faceDescriptor = hulls[hull].GetFaceList(p);
                                            Point3DVal[] points = new Point3DVal[4];
                                            for (int i = 0; i < 4; i++)
                                                points[i] = hulls[hull][faceDescriptor[i]];

                                            // parse the record into the raw, pressures, normals and surface centroid required.
                                            for (int i = 0; i < 11; i++)
                                            {
                                                // Channel i reads words 2i and 2i+1. Channel 0 comes
                                                // from words 0 and 1, and channel 10 from words 20
                                                // and 21, so a line with fewer than 22 words returns
                                                // false.
                                                int realInd = i * 2;
                                                int imagInd = realInd + 1;
                                                if (realInd >= words.Length || imagInd >= words.Length)
                                                {
                                                    // Invalid Veres file format.
                                                    return false;
                                                }
                                                // Every channel is scaled by ρg with nothing
                                                // rounded, unlike the total pair in Read.
                                                pressures[i][p] = new Complex(double.Parse(words[realInd]) * linearForceScale, double.Parse(words[imagInd]) * linearForceScale);

                                            }
                                            // If the helper rejects the panel, normals[p],
                                            // centroids[p] and areas[p] receive its default
                                            // outputs, with an area of 0.
                                            CalculateWarpedQuadProperties(points, out normals[p], out centroids[p], out areas[p]);

                                            isGoodCondition = true;
                                        }
                                        // The second panel line is always read, so the stream
                                        // stays aligned even for hulls and conditions that are
                                        // skipped.
                                        line = reader.ReadLine();
                                        // Get restoring and visc damping force data.
                                        if (isGoodCondition && hull == hullNumber)
                                        {
                                            words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                            // Exactly six words are required here, whereas Read
                                            // accepts any line with at least six.
                                            if (words.Length == 6)
                                            {
                                                // Even-indexed words form the first vector and
                                                // odd-indexed words the second. Words "1 2 3 4 5 6"
                                                // give (1, 3, 5) and (2, 4, 6), each then multiplied
                                                // by ρgL².
                                                Vector3DVal slipForceVec = new Vector3DVal(double.Parse(words[0]),
                                                                                                 double.Parse(words[2]),
                                                                                                 double.Parse(words[4]));

                                                Vector3DVal frictionForceVec = new Vector3DVal(double.Parse(words[1]),
                                                                                                 double.Parse(words[3]),
                                                                                                 double.Parse(words[5]));
                                                viscousPanelForces[p] = new PersistableTuple<Vector3DVal, Vector3DVal>(slipForceVec * momentForceScale,
                                                                                                                       frictionForceVec * momentForceScale);
                                            }
                                            else
                                            {
                                                // Invalid Veres file format.
                                                return false;
                                            }
                                        }

                                    }
                                }
                                // Foil lines are read for every condition but parsed only for the
                                // matching one. Each foil's entry pairs its stored two points with
                                // the two scaled vectors.
                                for (int fn = 0; fn < _numberFoils; fn++)                               //foil_forces
                                {
                                    line = reader.ReadLine();

                                    if (isGoodCondition)
                                    {
                                        words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                        // Same even/odd split into two vectors as the viscous
                                        // panel lines, also requiring exactly six words.
                                        if (words.Length == 6)
                                        {
                                            Vector3DVal slipForceVec = new Vector3DVal(double.Parse(words[0]),
                                                                                             double.Parse(words[2]),
                                                                                             double.Parse(words[4]));

                                            Vector3DVal frictionForceVec = new Vector3DVal(double.Parse(words[1]),
                                                                                             double.Parse(words[3]),
                                                                                             double.Parse(words[5]));
                                            foilForces[fn] = new PersistableTuple<Point3DVal, Point3DVal, Vector3DVal, Vector3DVal>(_foilCentroid[fn],
                                                                                                                                    _foilHullConnect[fn],
                                                                                                                                    slipForceVec * momentForceScale,
                                                                                                                                    frictionForceVec * momentForceScale);
                                        }
                                        else
                                        {
                                            // Invalid Veres file format.
                                            return false;
                                        }
                                    }
                                }

                                // All necessary data gathered, finish reading thr Veres file.
                                if (isGoodCondition)
                                {
                                    // Returning inside the using and try blocks still disposes the
                                    // reader and restores the culture.
                                    return true;
                                }
                            }
                        }
                    }
                }
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
                }
            }
            else
            {
                throw new FileNotFoundException("Plot file not found.");
            }
            // Reached when no condition matched, which includes a hullNumber outside the hull
            // range.
            return false;
        }
        /// <summary>
        /// Attempt to detect a rectangular mesh (i.e. mesh with only quads).
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="rectangularMesh"></param>
        /// <returns></returns>
        public static bool VeresMeshIntoRectangularMesh(IMesh mesh, out IMesh rectangularMesh)
        {
            // Initialize output variable.
            rectangularMesh = null;

            // Finds the number of grid points along each strip. It counts leading faces whose
            // second corner shares vertex 0's first coordinate (within MathUtil.IsZero) and adds
            // one, since n faces in a strip have n + 1 edge points. For example, three faces at 48
            // followed by one at 50 give 4.
            int faceSize = 1;
            double zValue = mesh[0].X;
            foreach (IList<int> faceIndices in mesh.FaceLists)
            {
                Point3DVal p = mesh[faceIndices[1]];
                if (!MathUtil.IsZero(p.X - zValue))
                {
                    break;
                }
                else
                {
                    ++faceSize;
                }
            }
            // facePoints collects, for each strip, the first corner of its first face plus the
            // second corner of every face. points collects the opposite edge (the fourth corner,
            // then each third corner) and is cleared at each new strip, so only the last strip's
            // far edge survives.
            IList<IList<Point3DVal>> facePoints = new List<IList<Point3DVal>>();
            IList<Point3DVal> points = new List<Point3DVal>();
            bool isNewSlice = true;

            int faceCount = 0;
            int slices = 0;

            foreach (IList<int> faceIndices in mesh.FaceLists)
            {
                if (isNewSlice)
                {
                    ++slices;
                    facePoints.Add(new List<Point3DVal>());
                    Point3DVal p0 = mesh[faceIndices[0]];
                    facePoints[slices - 1].Add(new Point3DVal(p0));
                    // faceCount counts points in the current strip: 1 for the start point, then
                    // one more per face. A strip is therefore complete when the count reaches
                    // faceSize.
                    ++faceCount;
                    points.Clear();
                    Point3DVal p3 = mesh[faceIndices[3]];
                    points.Add(new Point3DVal(p3));
                }

                Point3DVal p1 = mesh[faceIndices[1]];
                facePoints[slices - 1].Add(new Point3DVal(p1));

                Point3DVal p2 = mesh[faceIndices[2]];
                points.Add(new Point3DVal(p2));
                ++faceCount;

                // Checked case by case, the count passes faceSize only when faceSize is 1. A new
                // strip already reaches 2 after its first face, which returns false; with faceSize
                // 2 or more the count resets on equality.
                if (faceCount == faceSize)
                {
                    faceCount = 0;
                    isNewSlice = true;
                }
                else if (faceCount > faceSize)
                {
                    // Input mesh is no a quad mesh.
                    return false;
                }
                else
                {
                    isNewSlice = false;
                }
            }
            // One more grid row than strips, since each strip contributes its near edge and the
            // last strip's far edge closes the grid. For example, 5 strips of 3 faces give a 6 × 4
            // grid.
            ++slices;
            Point3DVal[,] gridPoints = new Point3DVal[slices, faceSize];

            for (int i = 0; i < slices - 1; ++i)
            {
                for (int j = 0; j < faceSize; ++j)
                {
                    // Row i is strip i's near edge, in the order its points were collected.
                    gridPoints[i, j] = facePoints[i][j];
                }
            }
            for (int j = 0; j < faceSize; ++j)
            {
                // The last row comes from the far edge saved while the final strip was being read.
                gridPoints[slices - 1, j] = points[j];
            }
            rectangularMesh = new RectangularMesh(gridPoints);
            return true;
        }

        #endregion Public methods

        #region Public Properties

        /// <summary>
        /// Gets the state variable descriptors.
        /// </summary>
        public StateVariableDescriptor[] Descriptors
        {
            get
            {
                // Returns the instance's own array rather than a copy.
                return _descriptors;
            }
        }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// Gets veres kernel program version.
        /// </summary>
        public string ProgramVersion
        {
            get
            {
                return _programVersion;
            }
        }

        /// <summary>
        /// Gets veres kernel file version.
        /// </summary>
        public string FileVersion
        {
            get
            {
                return _fileVersion;
            }
        }

        /// <summary>
        /// Gets the veres file type.
        /// </summary>
        public string FileType
        {
            get
            {
                return _fileType;
            }
        }

        /// <summary>
        /// Gets rho.
        /// </summary>
        public double Rho
        {
            get
            {
                // Density as read from the file, unscaled.
                return _rho;
            }
        }

        /// <summary>
        /// Gets gravity.
        /// </summary>
        public double Gravity
        {
            get
            {
                return _gravity;
            }
        }

        /// <summary>
        /// Gets length scale.
        /// </summary>
        public double LengthScale
        {
            get
            {
                // The raw factor from the header, already applied to Length, Beam, Draft, Lcg, Vcg
                // and every point.
                return _lengthScale;
            }
        }

        /// <summary>
        /// Gets ship length.
        /// </summary>
        public double Length
        {
            get
            {
                // Already multiplied by the length scale.
                return _length;
            }
        }

        /// <summary>
        /// Gets ship beam.
        /// </summary>
        public double Beam
        {
            get
            {
                return _beam;
            }
        }

        /// <summary>
        /// Gets ship draft.
        /// </summary>
        public double Draft
        {
            get
            {
                return _draft;
            }
        }

        /// <summary>
        /// Gets ship LCG (positive forwards).
        /// </summary>
        public double Lcg
        {
            get
            {
                return _lcg;
            }
        }

        /// <summary>
        /// Gets ship VCG (positive up).
        /// </summary>
        public double Vcg
        {
            get
            {
                return _vcg;
            }
        }

        /// <summary>
        /// Gets the number of ship speeds.
        /// </summary>
        public int SpeedCount
        {
            get
            {
                // The readers run their speed loop exactly this many times.
                return _speedCount;
            }
        }

        /// <summary>
        /// Gets the number of wave headings.
        /// </summary>
        public int WaveHeadingCount
        {
            get
            {
                return _headingCount;
            }
        }

        /// <summary>
        /// Gets the number of wave frequencies.
        /// </summary>
        public int WaveFrequencyCount
        {
            get
            {
                return _frequencyCount;
            }
        }

        public Vector3DVal Trehyd
        {
            get
            {
                // Values from the last speed block read, unscaled.
                return _trehyd;
            }
        }

        public Vector3DVal Rrehyd
        {
            get
            {
                // Values from the last speed block read, unscaled.
                return _rrehyd;
            }
        }

        public Complex FoilForceX
        {
            get
            {
                // Holds the last foil force line read, scaled by ρgL².
                return _foilForceX;
            }
        }

        public Complex FoilForceY
        {
            get
            {
                return _foilForceY;
            }
        }

        public Complex FoilForceZ
        {
            get
            {
                return _foilForceZ;
            }
        }

        /// <summary>
        /// Enumerates the distinct ship speeds.
        /// </summary>
        public IList<double> Speeds
        {
            get
            {
                // Distinct speeds in first-seen order, compared by exact double equality through
                // Contains. It throws if no reader has run, because the list is still null; after
                // ReadCase or ReadCaseRawData it returns an empty list.
                IList<double> speeds = new List<double>();
                foreach (PressureCondition pc in _pressureConditions)
                {
                    if (!speeds.Contains(pc.Velocity))
                    {
                        speeds.Add(pc.Velocity);
                    }
                }
                return speeds;
            }
        }

        /// <summary>
        /// Enumerates the distinct wave frequencies.
        /// </summary>
        public IList<double> WaveFrequencies
        {
            get
            {
                // Distinct dimensional frequencies in first-seen order, using the same
                // exact-equality rule as Speeds.
                IList<double> frequencies = new List<double>();
                foreach (PressureCondition pc in _pressureConditions)
                {
                    if (!frequencies.Contains(pc.WaveFrequency))
                    {
                        frequencies.Add(pc.WaveFrequency);
                    }
                }
                return frequencies;
            }
        }

        /// <summary>
        /// Enumerates the distinct wave headings.
        /// </summary>
        public IList<double> WaveHeadings
        {
            get
            {
                // Distinct headings as stored, meaning after the π shift and wrap, in first-seen
                // order.
                IList<double> headings = new List<double>();
                foreach (PressureCondition pc in _pressureConditions)
                {
                    if (!headings.Contains(pc.WaveHeading))
                    {
                        headings.Add(pc.WaveHeading);
                    }
                }
                return headings;
            }
        }

        /// <summary>
        /// Searches for a pressure condition.
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="waveHeading"></param>
        /// <param name="waveFrequency"></param>
        /// <returns></returns>
        public PressureCondition Find(double speed, double waveHeading,
            double waveFrequency)
        {
            // Linear scan that returns the first condition whose three converted values each lie
            // within 0.00001 of the arguments, a tolerance ten times tighter than ReadCase's. It
            // returns null when nothing matches.
            foreach (PressureCondition pc in _pressureConditions)
            {
                if (Math.Abs(pc.Velocity - speed) < 0.00001 &&
                    Math.Abs(pc.WaveHeading - waveHeading) < 0.00001 &&
                    Math.Abs(pc.WaveFrequency - waveFrequency) < 0.00001)
                {
                    return pc;
                }
            }

            return null;
        }

        public IList<PressureCondition> PressureConditions
        {
            get
            {
                // Returns the live list, not a copy; it is replaced by the next reader call.
                return _pressureConditions;
            }
        }

        #endregion Public Properties

        #region private mwthods

        private Vector3DVal TriangleProperties(Point3DVal[] nodes, out Point3DVal cg)
        {
            cg = default(Point3DVal);
            // Exactly three nodes are required. Any other count throws, after cg has been set to
            // its default value.
            if (nodes.Length != 3)
            {
                throw new ArgumentException("Number of nodes must be 3.");
            }

            Vector3DVal ba = nodes[1] - nodes[0];
            Vector3DVal bc = nodes[2] - nodes[0];

            // The Vector3DVal product serves as the cross product here: half its length is the
            // triangle's area. Legs (2,0,0) and (0,3,0) give length 6 and area 3.
            Vector3DVal cross = ba * bc;
            double area = 0.5 * cross.Length;

            // Rescaled so the returned vector lies along the normal with a length equal to the
            // area. The caller can then add two such vectors to get an area-weighted normal.
            cross = Vector3DVal.Normalize(cross) * area;

            // Centroid taken as the mean of the three corners.
            cg = Point3DVal.MeanPosition(nodes);

            return cross;
        }
        /// <summary>
        /// Gets the warped quad panel properties.
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="normal"></param>
        /// <param name="centroid"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        private bool CalculateWarpedQuadProperties(Point3DVal[] nodes, out Vector3DVal normal, out Point3DVal centroid, out double area)
        {
            // The outputs are preset so that a −1 result returns false with area 0 and default
            // normal and centroid.
            normal = default(Vector3DVal);
            centroid = default(Point3DVal);
            area = 0.0;
            double areaA;
            double areaB;

            Vector3DVal crossA;
            Vector3DVal crossB;

            Point3DVal cgA, cgB;
            Point3DVal[] nds1 = null;
            Point3DVal[] nds2 = null;
            // Cases 0 and 1 build the same two triangles, (0,1,2) and (0,2,3), splitting along the
            // 0–2 diagonal. Only −1 changes the outcome.
            switch (TriangulateWarpedQuad(nodes))
            {
                case -1:                    // degenerate panel
                    return false;
                case 0:
                    nds1 = new Point3DVal[] { nodes[0], nodes[1], nodes[2] };
                    nds2 = new Point3DVal[] { nodes[0], nodes[2], nodes[3] };
                    break;
                case 1:
                    nds1 = new Point3DVal[] { nodes[0], nodes[1], nodes[2] };
                    nds2 = new Point3DVal[] { nodes[0], nodes[2], nodes[3] };
                    break;
            }

            crossA = TriangleProperties(nds1, out cgA);
            crossB = TriangleProperties(nds2, out cgB);

            // Each vector's length equals its triangle's area, so the quad area is their sum. For
            // example, a unit square gives 0.5 + 0.5 = 1.
            areaA = crossA.Length;
            areaB = crossB.Length;
            area = areaA + areaB;

            // The quad centroid is built from the two triangle centroids, each weighted by its
            // area, through WeightedSum.
            centroid = Point3DVal.WeightedSum(new PersistableTuple<Point3DVal, double>[]
            {
                new PersistableTuple<Point3DVal, double>(cgA, areaA),
                new PersistableTuple<Point3DVal, double>(cgB, areaB)
            });

            // Adding the area-scaled vectors before normalizing makes the larger triangle dominate
            // the normal's direction.
            normal = Vector3DVal.Normalize(crossA + crossB);
            return true;
        }

        /// <summary>
        /// Returns −1 for anything but four nodes. Otherwise it returns 0 or 1 by comparing the
        /// unit normals of the two triangles along the shorter diagonal.
        /// </summary>
        private int TriangulateWarpedQuad(Point3DVal[] nodes)
        {
            // Threshold on the dot product of two unit normals. 0.999 is the cosine of about 2.56
            // degrees, so a larger tilt between the two triangles counts as warped.
            double co = 0.999;
            if (nodes.Length != 4)
            {
                return -1;
            }

            Vector3DVal diag1 = nodes[2] - nodes[0];
            Vector3DVal diag2 = nodes[1] - nodes[3];
            Vector3DVal p1, q1, p2, q2;

            // When the 0–2 diagonal is shorter, the normals of (0,1,2) and (0,2,3) are compared. A
            // dot product below the threshold gives 0; otherwise the result is 1.
            if (diag1.Length < diag2.Length)
            {
                Vector3DVal v1 = nodes[1] - nodes[0];
                Vector3DVal v2 = nodes[2] - nodes[0];
                p1 = v1 * v2;
                if (p1.Length > 0.0)
                {
                    p1 = Vector3DVal.Normalize(p1);
                }
                else
                {
                    // A zero cross product, meaning collinear or coincident corners, returns 0 at
                    // once.
                    return 0;
                }

                Vector3DVal v3 = nodes[2] - nodes[0];
                Vector3DVal v4 = nodes[3] - nodes[0];
                q1 = v3 * v4;
                if (q1.Length > 0.0)
                {
                    q1 = Vector3DVal.Normalize(q1);
                }
                else
                {
                    return 0;
                }
                return Vector3DVal.DotProduct(p1, q1) < co ? 0 : 1;
            }

            // Otherwise the 1–3 diagonal is used, comparing (3,0,1) with (3,1,2). Here the mapping
            // flips: a dot product below the threshold gives 1, otherwise 0.
            Vector3DVal v5 = nodes[0] - nodes[3];
            Vector3DVal v6 = nodes[1] - nodes[3];
            p2 = v5 * v6;
            if (p2.Length > 0.0)
            {
                p2 = Vector3DVal.Normalize(p2);
            }
            else
            {
                return 0;
            }

            Vector3DVal v7 = nodes[1] - nodes[3];
            Vector3DVal v8 = nodes[2] - nodes[3];
            q2 = v7 * v8;
            if (q2.Length > 0.0)
            {
                q2 = Vector3DVal.Normalize(q2);
            }
            else
            {
                return 0;
            }
            // For a flat quad the dot product is 1, so this branch returns 0, while the branch
            // above returns 1.
            return Vector3DVal.DotProduct(p2, q2) < co ? 1 : 0;
        }

        #endregion

        #region Public static properties

        public static IList<string> RawChannelDescriptors
        {
            get
            {
                // A new eleven-name list on every call, the same count as the pressure channels
                // from ReadCaseRawData. Changing a returned list does not affect later calls.
                return
                    new List<string>()
                    {
                        "Total Dynamic",
                        "Froude-Krylov",
                        "Diffraction",
                        "Radiation 0",
                        "Radiation 1",
                        "Radiation 2",
                        "Radiation 3",
                        "Radiation 4",
                        "Radiation 5",
                        "Restoring",
                        "Viscous Damping" 
                    };
            }
        }

        #endregion Public Properties
    }
}

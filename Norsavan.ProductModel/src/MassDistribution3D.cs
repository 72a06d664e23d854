/*
 * Stores point masses keyed by their 3D position, loads them from a whitespace-separated text file
 * and, for a range of x, returns their total mass and mass-weighted centre. ReadVeres clears the
 * dictionary before reading. It then expects a count line followed by that many four-value lines,
 * with comment lines skipped only before each of the two.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using System.Linq;
using System.IO;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Container for mass distribution data.
    /// </summary>
    public class MassDistribution3D : PersistableBase, IMassDistribution
    {
        #region Data and properties

        /// <summary>
        /// Keys are positions and values are masses, so two masses cannot share one position.
        /// </summary>
        private Dictionary<Point3DVal, double> _distribution = new Dictionary<Point3DVal, double>();

              
        #endregion

        #region Constructors

        public MassDistribution3D() { }


        #endregion

        #region Public Functions

        public bool ReadVeres(string file)
        {
            // Clears the old data before checking that the file exists, so a missing file still
            // leaves the distribution empty.
            _distribution.Clear();

            if (File.Exists(file))
            {
                using (StreamReader input = File.OpenText(file))
                {
                    EatComments(input);
                    string[] split = GetSplitNextLine(input);
                    // The first token of the first non-comment line is the number of data lines.
                    int count = int.Parse(split[0]);

                    EatComments(input);

                    for (int i = 0; i < count; i++)
                    {
                        string[] splstr = GetSplitNextLine(input);
                        // Every data line must have exactly four tokens: mass, then x, y, z. The
                        // first line with any other shape returns false and keeps the entries read
                        // so far.
                        if (splstr != null && splstr.Length == 4)
                        {
                            double[] splval = new double[splstr.Length];
                            for (int j = 0; j < splstr.Length; j++)
                            {
                                splval[j] = double.Parse(splstr[j], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            // Dictionary.Add throws ArgumentException when a position repeats.
                            _distribution.Add(new Point3DVal(splval[1], splval[2], splval[3]), splval[0]);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // Change notification is raised only after every line has been read.
                    RaiseNotifyPersistableStateChanged();
                    // Reaching here means count entries were added, so this is false only for a
                    // negative count.
                    return (count == _distribution.Count);
                }
            }
            else
            {
                throw new FileNotFoundException("File not found.");
            }
        }
        private void EatComments(StreamReader input)
        {
            if (input != null && !input.EndOfStream)
            {
                // Skips whole lines while the next character is one of the two marker characters;
                // at end of stream Peek returns -1 and the loop stops.
                while (input.Peek() == '\xFFFD' || input.Peek() == '\x27')
                {
                    input.ReadLine();
                }
            }
        }
        private string[] GetSplitNextLine(StreamReader input)
        {
            if (input != null && !input.EndOfStream)
            {
                string nextline = input.ReadLine();
                // Splits on spaces and tabs and drops empty tokens, so repeated separators are
                // harmless.
                return nextline.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }
        /// <summary>
        /// The total is over the points whose x lies in the segment. Example: masses 1 and 3 at x=0
        /// and x=4 give total 4 and centre x=3 for a segment holding both.
        /// </summary>
        public double Evaluate(IExtent1d segment, out Vector3DVal centers)
        {
            double result = 0.0;  // Vol length^3

            centers = new Vector3DVal();
            double xsum = 0.0;
            double ysum = 0.0;
            double zsum = 0.0;
            double weightSum = 0;

            double xc;
            double yc;
            double zc;

            // A dictionary's Keys and Values enumerate in matching order, so pts[i] pairs with
            // weight[i].
            List<Point3DVal> pts = new List<Point3DVal>(this._distribution.Keys);
            List<double> weight = new List<double>(this._distribution.Values);

            for (int i = 0; i < weight.Count; i++)
            {
                if (!segment.ContainsValue(pts[i].X)) continue;
                weightSum += weight[i];
                xsum += weight[i] * pts[i].X;
                ysum += weight[i] * pts[i].Y;
                zsum += weight[i] * pts[i].Z;
            }
            // When no point lies inside the segment, the total is 0 and each centre component is
            // 0/0, which gives NaN.
            result = weightSum;

            xc = xsum / result;
            yc = ysum / result;
            zc = zsum / result;
            centers = new Vector3DVal(xc, yc, zc);
            return result;
        }
        #endregion

        #region Serialization - IFenleLioSerializable Methods
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
        }

        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            // The dictionary is read under the same "Distribution" name that it is written under.
            SerializationHelper.ReadGenericDictionary(reader, "Distribution", this._distribution);
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
        }

        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            SerializationHelper.WriteGenericDictionary(writer, "Distribution", this._distribution);
            
        }
        #endregion
    }
 
}

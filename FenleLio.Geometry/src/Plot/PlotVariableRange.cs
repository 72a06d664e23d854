/*
 * Holds an axis as a copied array of values together with inherited variable labels. Each time
 * data is set, it caches the minimum, maximum and spacing kind. Values are read by index or as the
 * raw array and formatted with the inherited format string.
 */
using System;
using System.Linq;

using FenleLio.Math;

namespace FenleLio.Geometry.Plot
{
    /// <summary>
    /// Describes a discretized variable range. The range is defined as linear points between its minimum
    /// and maximum. The minimum and maximum should not repeat.
    /// </summary>
    public class PlotVariableRange : PlotVariable
    {
        private double[] _data;

        public PlotVariableRange() { }
        public PlotVariableRange(double[] data, PlotVariable pv) :
            base(pv)
        {
            SetData(data);
        }
        public PlotVariableRange(double x1, double x2, int n, PlotVariable pv) :
            base(pv)
        {
            SetData(x1, x2, n);
        }

        /// <summary>
        /// Copies the input, so later changes to d do not reach the range. Spacing becomes Unknown
        /// even if the values are evenly spaced, and an empty array makes Min() throw.
        /// </summary>
        public void SetData(double[] d)
        {
            _data = new double[d.Length];
            d.CopyTo(_data, 0);
            Min = _data.Min();
            Max = _data.Max();
            Spacing = SpacingType.Unknown;
        }
        /// <summary>
        /// Sets the data based on the inputs range variable associated with n points
        /// </summary>
        public void SetData(double x1, double x2, int n)
        {
            // Min and Max are taken from the generated values rather than from x1 and x2.
            _data = FenleLio.Framework.MathUtil.LinearSpace(x1, x2, n);
            Min = _data.Min();
            Max = _data.Max();
            Spacing = SpacingType.Linear;
        }

        public SpacingType Spacing { get; private set; }
        public int Count
        {
            get { return _data.Length; }
        }

        public double Min { get; private set; }
        public double Max { get; private set; }
        public double Range
        {
            get { return Max - Min; }
        }
        public double this[int i]
        {
            get { return _data[i]; }
        }
        /// <summary>
        /// Returns the internal array itself; writes through it change values without updating Min,
        /// Max or Spacing.
        /// </summary>
        public double[] Data
        {
            get { return _data; }
        }

        public override string ToString()
        {
            return base.ToString() + "\n" + String.Join(", ", Array.ConvertAll(Data, new Converter<double, string>(i => i.ToString("G6")))) + "\n";
        }
        /// <summary>
        /// Out-of-range indices give "NaN". With labels, short label "r", units "m" and value 2.5
        /// give "r=2.5m".
        /// </summary>
        public string GetString(int i, bool includeNameUnits = false)
        {
            if (i < 0 || i > _data.Length - 1) 
                return "NaN";
            string str = _data[i].ToString(StringFormat);
            if (includeNameUnits) 
                str = ShortLabel + "=" + str + Units;
            return str;
        }

        public bool Equals(PlotVariableRange other)
        {
            return base.Equals(other)
                && FenleLio.Framework.MathUtil.ArraysEqual(Data, other.Data);
        }
    }
}

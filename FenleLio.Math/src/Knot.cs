using System;

namespace FenleLio.Math
{
    /// <summary>
    /// A struct to move around collections of knots and multiplicities
    /// for spline evaluation and knot sequences.
    /// </summary>
    public struct Knot : System.IComparable<Knot>
    {
        private double _value;
        private int _multiplicity;

        /// <summary>
        /// Constructs a knot with the specified value and multiplicity
        /// </summary>
        /// <param name="value">the value the knot falls on</param>
        /// <param name="multiplicity">the multiplicity of the knot</param>
        public Knot(double value, int multiplicity)
        {
            _value = value;
            _multiplicity = multiplicity;
        }

        /// <summary>
        /// Constructs a Knot as a copy of the specified instance.
        /// </summary>
        /// <param name="other">the copy</param>
        public Knot(Knot other)
        {
            _value = other.Value;
            _multiplicity = other.Multiplicity;
        }

        /// <summary>
        /// Gets the value of the knot.
        /// </summary>
        /// <value>The value of the knot</value>
        public double Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets the multiplicity of the knot.
        /// </summary>
        /// <value>The multiplicity of the knot</value>
        public int Multiplicity
        {
            get { return _multiplicity; }
        }

        /// <summary>
        /// Compares the value of this knot with the value of the specified knot.
        /// </summary>
        /// <param name="other">the other knot to compare this one with</param>
        /// <returns>-1 if this knot's value is less than the other's, 0 if they are equal,
        /// and 1 if it is greater</returns>
        public int CompareTo(Knot other)
        {
            // Ordering uses only the value; knots with equal values but different multiplicities
            // compare as equal.
            if (this._value < other.Value)
                return -1;
            else if (this._value > other.Value)
                return 1;
            else
                return 0;
        }
    }
}

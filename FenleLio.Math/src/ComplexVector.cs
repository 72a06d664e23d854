using System;
using ProtoBuf;

namespace FenleLio.Math
{
    /// <summary>
    /// A column vector, stored as a CMatrix with one column. Count is the same as Rows.
    /// </summary>
    [ProtoContract]
    [Framework.ProtoContractSubclassFieldID(10)]
    public class ComplexVector : CMatrix
    {
        public ComplexVector() { }

        /// <summary>
        /// Constructor to allow setting values in the vector
        /// </summary>
        /// <param name="vector">The vector of complex values</param>
        public ComplexVector( ComplexVal[] vector ) : base(vector) { }

        /// <summary>
        /// Constructor to create a vector of the given dimension.
        /// </summary>
        /// <param name="Dimension">The dimension/size of the vector.</param>
        public ComplexVector(int Dimension) : base(Dimension, 1) { }

        public void SetCanonical(ComplexVal[] vector)
        {
            // The lengths must match exactly. The values are copied one by one into the existing
            // storage.
            if (Rows != vector.Length) throw new ArgumentException("Complex vectors must be equal size");

            for (int i = 0; i < vector.Length; i++)
                this[i] = vector[i];
        }

        /// <summary>
        /// Adds this vector to another vector of the same dimension.  Equivalent to this + other.
        /// </summary>
        public ComplexVector Add( ComplexVector other )
        {
            if( this.Count != other.Count  )
                throw new ArgumentException("Vector lengths are not equal");

            ComplexVector ret = new ComplexVector(this.Count);
            for(int i = 0; i < Count; ++i)
               ret[i] = this[i] + other[i];

            return ret;
        }

        /// <summary>
        /// Subtracts this vector to another vector of the same dimension.  Equivalent to this - other.
        /// </summary>
        public ComplexVector Subtract( ComplexVector other )
        {
            // Computed as this + (-1 * other), which allocates a temporary vector.
            return Add( other.ScalarMultiply(-1) );
        }

        public ComplexVal Dot( ComplexVector other )
        {
            ComplexVal sum = new ComplexVal(0,0);

            if( Count != other.Count  )
                throw new ArgumentException("Vectors must have the same lengths");

            // The second argument is conjugated. For example, (1+i)·(1+i) = (1+i)(1-i) = 2.
            for(int i = 0; i < Count; ++i)
                sum += this[i] * ComplexVal.Conjugate(other[i]);

            return sum;
        }

        /// <summary>
        /// Gets the length of the vector.
        /// </summary>
        public double Norm { get { return System.Math.Sqrt( this.Dot(this).Real ); } }

        /// <summary>
        /// Gets the Euclidean distance from another vector.  Equivalent to Norm(this - other)
        /// </summary>
        public double EuclideanDistance( ComplexVector other )
        {
            // For example, the distance from (3) to (0) is 3.
            return Subtract(other).Norm;
        }

        /// <summary>
        /// Multiplies the contents of a vector by constant a, i.e. a * vector
        /// </summary>
        public ComplexVector ScalarMultiply(double a)
        {
            ComplexVector ret = new ComplexVector( this.Count );
            for( int i = 0; i < Count; ++i)
                ret[i] = this[i] * a;

            return ret;
        }

        /// <summary>
        /// Gets or sets the indexed value from the vector (i.e. vector[index] )
        /// </summary>
        public new ComplexVal this[int i]
        {
            get{ return base[i,0]; }
            set{ base[i,0] = value; }
        }

        /// <summary>
        /// Get the number of items in this vector.
        /// </summary>
        public int Count { get{ return Rows; } }
    }
}

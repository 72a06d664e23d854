/*
 * Provides complex-matrix arithmetic once for every concrete matrix type. The derived class
 * supplies the shape, the element indexer and CreateNew, and every method here reads and writes
 * elements only through those. Methods that return a result allocate it with CreateNew and fill it
 * element by element, leaving their operands unchanged, while the Assign methods overwrite this
 * matrix in place. The protected static methods, which only derived types can call, check nulls
 * and shapes before building a new matrix the same way. The IControlPoint members flatten a matrix
 * into real and imaginary doubles and rebuild one of the same shape from such a list.
 */
using System;
using ProtoBuf;
using FenleLio.Framework;


namespace FenleLio.Math
{
    /// <summary>
    /// TDerived must be the subclass itself, so CreateNew and every result-returning method hand
    /// back that concrete type rather than this base.
    /// </summary>
    public abstract class CMatrixBase<TDerived>: FenleLio.Framework.PersistableBase, IControlPoint<TDerived>, IAssignOperators<TDerived> where TDerived : CMatrixBase<TDerived>
    {
        public abstract int Columns { get; }
        public abstract int Rows { get; }
        /// <summary>
        /// Every method in this class reaches the elements only through this indexer, with i the
        /// row and j the column, both zero based.
        /// </summary>
        public abstract ComplexVal this[int i, int j] { get; set; }

        /// <summary>
        /// Must return a matrix of the given shape. Mult and the other accumulating methods add
        /// into its entries with +=, so their products are correct only when each new entry starts
        /// at zero.
        /// </summary>
        protected abstract TDerived CreateNew(int rows, int cols);

        public CMatrixBase()
        {
        }

        /// <summary>
        /// Returns a scaled copy and leaves this matrix unchanged, unlike AssignScale, which scales
        /// in place.
        /// </summary>
        TDerived IControlPoint<TDerived>.ScalarMultiply(double scale)
        {
            TDerived rhs = this.CreateNew(this.Rows, this.Columns);
            for (int i = 0; i < rhs.Rows; i++)
            {
                for (int j = 0; j < rhs.Columns; j++)
                {
                    rhs[i, j] = this[i, j] * scale;
                }
            }
            return rhs;
        }

        /// <summary>
        /// The result takes this matrix's shape, and other is read at each of those indices, so
        /// other needs at least as many rows and columns.
        /// </summary>
        public TDerived Add(TDerived other)
        {
            TDerived val = this.CreateNew(this.Rows, this.Columns);
            for (int i = 0;i < this.Rows;i++)
            {
                for (int j = 0;j < this.Columns;j++)
                {
                    val[i, j] = this[i, j] + other[i, j];
                }
            }
            return val;
        }

        /// <summary>
        /// The elements row by row, each as its real then imaginary part.
        /// </summary>
        IList<double> IControlPoint<TDerived>.GetRangeValues()
        {
            // Capacity is two doubles per element. A 2 x 3 matrix gives 12 values, ordered (0,0)
            // real, (0,0) imaginary, (0,1) real and so on.
            List<double> range = new List<double>(2 * this.Rows * this.Columns);
            for (int i = 0; i < this.Rows; i++)
            {
                for (int j = 0; j < this.Columns; j++)
                {
                    range.Add(this[i, j].Real);
                    range.Add(this[i, j].Imaginary);
                }
            }
            return range;
        }

        /// <summary>
        /// A new matrix of this shape filled from range, in the order GetRangeValues gives.
        /// </summary>
        TDerived IControlPoint<TDerived>.SetRangeValues(IList<double> range)
        {
            // The count must match this matrix's shape, which the result copies. A 2 x 3 matrix
            // needs exactly 12 values, and any other count throws before anything is built.
            if (range.Count != 2 * this.Rows * this.Columns)
                throw new ArgumentOutOfRangeException("range", "Range must hold a real and an imaginary part for every element");
            TDerived val = this.CreateNew(this.Rows, this.Columns);
            // k advances two at a time, so element (i, j) reads range[2*(i*Columns + j)] and the
            // value after it; in a 2 x 3 matrix, element (1, 2) reads positions 10 and 11.
            int k = 0;
            for (int i = 0; i < this.Rows; i++)
            {
                for (int j = 0; j < this.Columns; j++)
                {
                    val[i, j] = new ComplexVal(range[k], range[k + 1]);
                    k += 2;
                }
            }
            return val;
        }

        /// <summary>
        /// Add other to this, place the result in this.
        /// </summary>
        /// <param name="other">TDerived to add.</param>
        public void AssignAdd(TDerived other)
        {
            // Shapes must match exactly, and a mismatch throws before any element is changed.
            if (Rows != other.Rows || Columns != other.Columns)
            {
                throw new ArgumentException("Argument must have same matrix dimensions");
            }
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    this[i, j] += other[i, j];
                }
            }
        }

        /// <summary>
        /// Multiplies this by scale and assigns the result to this.
        /// </summary>
        /// <param name="scale">Scale factor.</param>
        public void AssignScale(System.Double scale)
        {
            // Scales each element in place; a scale of 0 zeros the matrix and -1 negates it.
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    this[i, j] *= scale;
                }
            }
        }

        /// <summary>
        /// Post multiply this by other and assign the results to this.
        /// </summary>
        /// <param name="other">TDerived to post multiply by.</param>
        public void AssignMul(TDerived other)
        {
            // The local Rows holds this.Columns and the local Cols holds this.Rows, so the check
            // accepts only an other shaped Columns x Columns.
            int Rows = this.Columns;
            int Cols = this.Rows;
            if (other.Rows != Rows || other.Columns != Rows)
            {
                throw new ArgumentException("Matrix dimensions will change the size of this matrix.  Operation not valid.");
            }
            // Snapshots this matrix before zeroing it, because this is both the left operand and
            // the destination. Summing from the live entries would feed already-updated values of
            // row i into the later columns of that row.
            Double[,] Real = new Double[Cols, Rows];
            Double[,] Imag = new Double[Cols, Rows];
            for (int i = 0; i < Cols; ++i)
            {
                for (int j = 0; j < Rows; ++j)
                {
                    Real[i, j] = this[i, j].Real;
                    Imag[i, j] = this[i, j].Imaginary;
                    // Each entry restarts at zero so that the += below builds the product from
                    // nothing.
                    this[i, j] = ComplexVal.Zero;
                }
            }
            // A row [a, b] times [[p, q], [r, s]] becomes [a*p + b*r, a*q + b*s], so the result
            // keeps this matrix's shape.
            for (int i = 0; i < Cols; ++i)
            {
                for (int j = 0; j < Rows; ++j)
                {
                    // The sum runs k over Rows, which is this.Columns, so it covers the whole
                    // row.
                    for (int k = 0; k < Rows; ++k)
                    {
                        this[i, j] += new ComplexVal(Real[i, k], Imag[i, k]) *
                            other[k, j];
                    }
                }
            }
        }

        /// <summary>
        /// Add Argument (scale*other) to this and place result int this.
        /// </summary>
        /// <param name="other">TDerived to add.</param>
        /// <param name="scale">Scale factor to apply to other before addition.</param>
        public void AssignAddScale(TDerived other, Double scale)
        {
            if (Rows != other.Rows || Columns != other.Columns)
            {
                throw new ArgumentException("Argument must have same matrix dimensions");
            }
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    this[i, j] += scale * other[i, j];
                }
            }
        }

        /// <summary>
        /// Gets the real part of this matrix.
        /// </summary>
        public IMatrix Real
        {
            get
            {
                // Copies the real parts into a new real-valued Matrix, so writes to the result do
                // not reach this matrix.
                Matrix Val = new Matrix(Rows,Columns);
                for (int i = 0; i < Rows; ++i)
                {
                    for (int j = 0; j < Columns; ++j)
                    {
                        Val[i, j] = this[i, j].Real;
                    }
                }
                return Val;
            }
        }

        /// <summary>
        /// Gets the Imaginary part of this matrix.
        /// </summary>
        public IMatrix Imaginary
        {
            get
            {
                // Works like Real but copies the imaginary parts; a purely real matrix yields all
                // zeros.
                Matrix Val = new Matrix(Rows, Columns);
                for (int i = 0; i < Rows; ++i)
                {
                    for (int j = 0; j < Columns; ++j)
                    {
                        Val[i, j] = this[i, j].Imaginary;
                    }
                }
                return Val;
            }
        }

        public override string ToString()
        {
            // Each element is followed by a space and each row by a newline, all inside braces. A
            // 2 x 1 matrix holding x and y gives an opening brace, x, a space, a newline, y, a
            // space, a newline and a closing brace.
            string ret = "{";
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Columns; ++j)
                {
                    ret += String.Format("{0} ", this[i, j].ToString());
                }
                ret += "\n";
            }
            ret += "}";
            return ret;
        }

        /// <summary>
        /// Returns the j'th column vector.
        /// </summary>
        /// <param name="j">Column index (0 based).</param>
        /// <returns>Copy of the column vector.</returns>
        public ComplexVal[] Column(int j)
        {
            // Returns a new array of the column's values; ComplexVal is a struct, so writes to the
            // array leave the matrix unchanged.
            ComplexVal[] ret = new ComplexVal[Rows];
            for (int i = 0; i < Rows; ++i)
            {
                ret[i] = this[i, j];
            }
            return ret;
        }

        /// <summary>
        /// Returns the i'th row vector.
        /// </summary>
        /// <param name="i">Row index (0 based).</param>
        /// <returns>Copy of the row vector.</returns>
        public ComplexVal[] Row(int i)
        {
            // Copies the same way as Column, but across the columns of row i.
            ComplexVal[] ret = new ComplexVal[Columns];
            for (int j = 0; j < Columns; ++j)
            {
                ret[j] = this[i, j];
            }
            return ret;
        }

        /// <summary>
        /// Extracts a submatrix from this matrix (originating at element (0,0)).
        /// </summary>
        public CMatrix Submatrix(int i1, int j1)
        {
            // The ends are inclusive, so Submatrix(1, 1) returns the 2 x 2 top-left block.
            return Submatrix(0, i1, 0, j1);
        }

        /// <summary>
        /// Extracts a submatrix from this matrix.
        /// </summary>
        /// <param name="i0">Row index of origin of submatrix.</param>
        /// <param name="i1">Row index of end of submatrix.</param>
        /// <param name="j0">Column index of origin of submatrix.</param>
        /// <param name="j1">Column index of end of submatrix.</param>
        public CMatrix Submatrix(int i0, int i1, int j0,
          int j1)
        {
            // i1 and j1 are inclusive ends, so rows 1 to 2 give nRow 2. An end before its origin
            // gives a count below 1 and throws.
            int nRow = i1 - i0 + 1;
            int nCol = j1 - j0 + 1;
            if (nRow < 1 || nCol < 1)
            {
                throw new ArgumentException("Both dimensions of the sub matrix must be greater than 0");
            }
            // On a 3 x 3 matrix, rows 1 to 2 pass because 2 + 1 = 3 is not above 3, while rows 1
            // to 3 fail with 4. The block is copied into a new CMatrix whatever TDerived is.
            if ((nRow + i0 > this.Rows) || (nCol + j0 > this.Columns))
            {
                throw new System.ArithmeticException("The submatrix extends outside this matrix");
            }
            CMatrix X = new CMatrix(nRow, nCol);
            for (int i = 0; i < nRow; ++i)
            {
                for (int j = 0; j < nCol; ++j)
                {
                    X[i, j] = new ComplexVal(this[i + i0,
                          j + j0]);
                }
            }
            return X;
        }

        /// <summary>
        /// Right multiply this matrix by other and assign the results to this.
        /// </summary>
        /// <param name="other">Complex number to multiply by.</param>
        public void AssignMul(ComplexVal other)
        {
            // Multiplies each element in place. A complex scalar commutes, so left and right
            // multiplication give the same result.
            for (int i = 0; i < this.Rows; ++i)
            {
                for (int j = 0; j < this.Columns; ++j)
                {
                    this[i, j] *= other;
                }
            }
        }

        /// <summary>
        /// Compares only the shape; a null argument throws instead of returning false.
        /// </summary>
        protected static bool HaveSameDimensions(CMatrixBase<TDerived> a, CMatrixBase<TDerived> b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("CMatrix a or b is null.");
            }
            return (a.Rows == b.Rows && a.Columns == b.Columns);
        }

        /// <summary>
        /// Builds a new matrix of a's derived type with each element multiplied by -1.0; a itself
        /// is unchanged.
        /// </summary>
        protected static TDerived Negate(TDerived a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("CMatrix a is null.");
            }
            int Rows = a.Rows;
            int Cols = a.Columns;
            TDerived Val = (TDerived)a.CreateNew(Rows, Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    Val[i, j] = a[i, j] * -1.0;
                }
            }
            return Val;
        }

        /// <summary>
        /// Null is checked before HaveSameDimensions so the message names the complex matrices.
        /// Mismatched shapes throw ArgumentOutOfRangeException here, whereas the static Add throws
        /// ArgumentException.
        /// </summary>
        protected static TDerived Subtract(TDerived a,
                                                   TDerived b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("Complex Matrix a or b is null.");
            }
            if (!HaveSameDimensions(a, b))
            {
                throw new System.ArgumentOutOfRangeException("Matricies dimensions do not match.");
            }
            int Rows = a.Rows;
            int Cols = a.Columns;
            TDerived Val = (TDerived)a.CreateNew(Rows, Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    Val[i, j] = a[i, j] - b[i, j];
                }
            }
            return Val;
        }

        /// <summary>
        /// Scales each element of a by the complex s into a new matrix; a is unchanged.
        /// </summary>
        protected static TDerived Mult(ComplexVal s, TDerived a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("Complex Matrix a is null.");
            }
            int Rows = a.Rows;
            int Cols = a.Columns;
            TDerived Val = (TDerived)a.CreateNew(Rows,Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    Val[i, j] = a[i, j] * s;
                }
            }
            return Val;
        }

        /// <summary>
        /// This real-scalar overload uses the double-times-complex operator on each element and
        /// builds the result with a's CreateNew.
        /// </summary>
        protected static TDerived Mult(System.Double s,
                                                   TDerived a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("Complex Matrix a is null.");
            }
            int Rows = a.Rows;
            int Cols = a.Columns;
            TDerived Val = (TDerived)a.CreateNew(Rows, Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    Val[i, j] = s * a[i, j];
                }
            }
            return Val;
        }

        /// <summary>
        /// Puts the real Matrix a on the left of b, so a must have as many columns as b has rows. A
        /// p x n times an n x q gives p x q, and the result is created through b because a is not a
        /// TDerived.
        /// </summary>
        protected static TDerived Mult(Matrix a, TDerived b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("Complex Matrix a or b is null.");
            }
            if (b.Rows != a.Columns)
            {
                throw new ArgumentException("Matrix dimensions are not valid.");
            }
            int Rows = a.Rows;
            int Cols = b.Columns;
            TDerived Val = (TDerived)b.CreateNew(Rows, Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    for (int x = 0; x < a.Columns; ++x)
                    {
                        Val[i, j] += a[i, x] * b[x, j];
                    }
                }
            }
            return Val;
        }

        /// <summary>
        /// Computes the same product with the real Matrix on the right. Writing b[x, j] * a[i, x]
        /// uses the real-times-complex operator and gives the same value as the other order.
        /// </summary>
        protected static TDerived Mult(TDerived a, Matrix b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("Complex Matrix a or b is null.");
            }
            if (b.Rows != a.Columns)
            {
                throw new ArgumentException("Matrix dimensions are not valid.");
            }
            int Rows = a.Rows;
            int Cols = b.Columns;
            TDerived Val = (TDerived)a.CreateNew(Rows, Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    for (int x = 0; x < a.Columns; ++x)
                    {
                        Val[i, j] += b[x, j] * a[i, x];
                    }
                }
            }
            return Val;
        }

        /// <summary>
        /// A 2 x 3 times a 3 x 4 gives a 2 x 4 result, with each entry summing three products. a
        /// and b may be the same object, because the result goes into a new matrix.
        /// </summary>
        protected static TDerived Mult(TDerived a,
                                                   TDerived b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("Complex Matrix a or b is null.");
            }
            if (b.Rows != a.Columns)
            {
                throw new ArgumentException("CMatrix dimensions are not valid.");
            }
            int Rows = a.Rows;
            int Cols = b.Columns;
            TDerived Val = (TDerived)a.CreateNew(Rows, Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    for (int x = 0; x < a.Columns; ++x)
                    {
                        Val[i, j] += a[i, x] * b[x, j];
                    }
                }
            }
            return Val;
        }

        /// <summary>
        /// Checks a and b separately so the message names the null one, then requires equal shapes
        /// before adding element by element into a new matrix.
        /// </summary>
        protected static TDerived Add(TDerived a,
                                                   TDerived b)
        {
            if (a == null)
            {
                throw new ArgumentNullException("Complex Matrix a is null.");
            }
            if (b == null)
            {
                throw new ArgumentNullException("Complex Matrix b is null.");
            }
            if (!HaveSameDimensions(a, b))
            {
                throw new ArgumentException("CMatrix dimension do not match.");
            }
            int Rows = a.Rows;
            int Cols = a.Columns;
            TDerived Val = (TDerived)a.CreateNew(Rows, Cols);
            for (int i = 0; i < Rows; ++i)
            {
                for (int j = 0; j < Cols; ++j)
                {
                    Val[i, j] = a[i, j] + b[i, j];
                }
            }
            return Val;
        }
    }
}

/*
 * Stores a complex matrix as a list of rows, each a list of ComplexVal, with the row and column
 * counts kept in separate fields that the loops rely on. Element writes, row swaps and
 * SetCanonical raise the persistable state-change notification. Triangular matrices solve systems
 * in place by forward and backward substitution, and the arithmetic operators forward to static
 * helpers inherited from the base class. Protobuf persists the counts plus the rows wrapped one
 * per RowProxy, while the simple-type writer flattens all values into one delimited string in
 * row-major order.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using System.Diagnostics;
using System.Globalization;

using FenleLio.Framework;

using ProtoBuf;



#endregion

namespace FenleLio.Math
{
    /// <summary>
    ///     Represents a complex valued matrix.
    /// </summary>
    [ProtoContract]
    [ProtoContractSubclassFieldID(6)]
    public class CMatrix : CMatrixBase<CMatrix>, IControlPoint<CMatrix>, IAssignOperators<CMatrix>
    {

        /// <summary>
        /// Serialized as protobuf member 201. The getter wraps each row list in a RowProxy that
        /// holds that same list object, and yields null when the matrix has no data, as after the
        /// default constructor.
        /// </summary>
        [ProtoMember(201)]
        private IList<RowProxy> MatrixDataForSerialization
        {
            get
            {
                List<RowProxy> rdata = null;
                if (_data != null)
                {
                    rdata = new List<RowProxy>();
                    foreach(List<ComplexVal> vals in _data)
                    {
                        rdata.Add(new RowProxy(vals));
                    }
                }
                return rdata;
            }
            // The setter only rebuilds the rows; _rows and _columns are restored from their own
            // members, so they must arrive consistent with the row lists.
            set
            {
                if (_data == null)
                {
                    _data = new List<List<ComplexVal>>();
                }
                else
                {
                    _data.Clear();
                }
                foreach(RowProxy proxy in value)
                {
                    // Each proxy's list is adopted by reference as the row.
                    _data.Add(proxy._data);
                }
            }
        }

        /// <summary>
        /// Carries one row so the nested lists can be written as a sequence of messages. The empty
        /// constructor lets the serializer create instances before filling _data.
        /// </summary>
        [ProtoContract]
        [ProtoContractSubclassFieldID(7)]
        private class RowProxy
        {
            [ProtoMember(201)]
            public List<ComplexVal> _data;
            public RowProxy() { }
            public RowProxy(List<ComplexVal> data)
            {
                _data = data;
            }
        }

        #region fields
        /// <summary>
        /// The outer list holds one entry per row, and each inner list holds exactly _columns
        /// values. It is null only in a matrix built by the default constructor.
        /// </summary>
        [NoAutoInitialize]
        private List<List<ComplexVal>> _data;

        /// <summary>
        /// The counts are never derived from _data, so every constructor and loader must keep them
        /// in step with it.
        /// </summary>
        [NoAutoInitialize]
        [ProtoMember(202)]
        private int _rows = default(int);

        [NoAutoInitialize]
        [ProtoMember(203)]
        private int _columns = default(int);

        #endregion

        #region constructors

        /// <summary>
        ///     Allocates new zero-element matrix.
        /// </summary>
        public CMatrix()
        {
            // A zero-by-zero matrix. The copy constructor's debug assertion expects positive
            // counts, so copying this instance fails that check in debug builds.
            _rows = 0;
            _columns = 0;
            _data = null;
        }

        /// <summary>
        ///     Allocates new matrix with <param name = "rows">rows</param>
        ///     rows and <param name = "columns">columns</param> columns, all values initialized to
        ///     zero.
        /// </summary>
        public CMatrix(int rows, int columns)
        {
            // Rejects a zero size in either dimension; otherwise every cell starts as
            // ComplexVal.Zero.
            if (rows == 0 || columns == 0)
            {
                throw new ArgumentOutOfRangeException("Rows or Columns can not be 0.");
            }

            _rows = rows;
            _columns = columns;
            _data = new List<List<ComplexVal>>();
            for (int r = 0; r < _rows; r++)
            {
                List<ComplexVal> row = new List<ComplexVal>();
                for (int c = 0; c < _columns; c++)
                {
                    row.Add(ComplexVal.Zero);
                }
                _data.Add(row);
            }
        }

        /// <summary>
        /// Lets the generic base class allocate results of this concrete type at a given size.
        /// </summary>
        protected override CMatrix CreateNew(int rows, int cols)
        {
            return new CMatrix(rows, cols);
        }

        public override object Clone()
        {
            // Deep copy through the copy constructor, so the clone shares no row lists with this
            // matrix.
            return new CMatrix(this);
        }

        void CM_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        ///     Copy constructor - allocates new matrix with same size, and
        ///     values copied from matrix <param name = "m">described parameter</param>.
        /// </summary>
        public CMatrix(CMatrix m)
        {
            if (m == null)
            {
                throw new ArgumentNullException("CMatrix m is null.");
            }

            _rows = m._rows;
            _columns = m._columns;
            Debug.Assert(_rows > 0 && _columns > 0);
            _data = new List<List<ComplexVal>>();

            // Builds fresh row lists and constructs each element anew from the source value, so
            // later edits to either matrix cannot reach the other through shared lists.
            for (int r = 0; r < _rows; r++)
            {
                List<ComplexVal> row = new List<ComplexVal>();
                for (int c = 0; c < _columns; c++)
                {
                    ComplexVal v = new ComplexVal(m[r, c]);
                    row.Add(v);
                }
                _data.Add(row);
            }
        }

        public CMatrix(ComplexVal[,] m)
        {
            if (m == null)
            {
                throw new ArgumentNullException("Two dimensional array of Complex numbers is null.");
            }

            // Rows come from the first array dimension and columns from the second.
            _rows = m.GetLength(0);
            _columns = m.GetLength(1);
            Debug.Assert(_rows > 0 && _columns > 0);
            _data = new List<List<ComplexVal>>();

            for (int r = 0; r < _rows; r++)
            {
                List<ComplexVal> row = new List<ComplexVal>();
                for (int c = 0; c < _columns; c++)
                {
                    ComplexVal v = new ComplexVal(m[r, c]);
                    row.Add(v);
                }
                _data.Add(row);
            }
        }


        public CMatrix(ComplexVal[] m)
        {
            if (m == null)
            {
                throw new ArgumentNullException("Two dimensional array of Complex numbers is null.");
            }

            _rows = m.GetLength(0);
            // A one-dimensional array becomes a column vector: each element is its own row of
            // width one, so an array of 3 gives a 3 by 1 matrix.
            _columns = 1;
            Debug.Assert(_rows > 0);
            _data = new List<List<ComplexVal>>();

            for (int i = 0; i < _rows; i++)
            {
                List<ComplexVal> row = new List<ComplexVal>();
              
                    ComplexVal v = new ComplexVal(m[i]);
                    row.Add(v);
                
                _data.Add(row);
            }
        }
        #endregion

        #region overridden

        /// <summary>
        ///     Returns element of matrix at <param name = "i">i</param>th
        ///     row and <param name = "j">j</param>th column.
        /// </summary>
        public override ComplexVal this[int i, int j]
        {
            // Indices are checked only by the underlying lists.
            get { return _data[i][j]; }
            // Each write raises a state-change notification, so filling an n by n matrix cell by
            // cell raises n squared notifications.
            set
            {
                _data[i][j] = value;
                RaiseNotifyPersistableStateChanged();
            }
        }

        /// <summary>
        ///     Swaps two rows in a matrix.
        /// </summary>
        public void SwapRows(int row1, int row2)
        {
            // Copies row1 aside, then refills both existing row lists in place, so the list
            // objects keep their slots and only their contents move. Swapping a row with itself
            // leaves it unchanged: the row is emptied, refilled from itself with nothing, then
            // refilled from the copy.
            List<ComplexVal> temp = new List<ComplexVal>();

            temp.AddRange(_data[row1]);
            _data[row1].Clear();
            _data[row1].AddRange(_data[row2]);
            _data[row2].Clear();
            _data[row2].AddRange(temp);
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        ///     Retrieves the number of rows in a matrix.
        /// </summary>
        public override int Rows
        {
            get { return _rows; }
        }

        #region IMatrix Members

        /// <summary>
        ///     Retrieves the number of columns in a matrix.
        /// </summary>
        public override int Columns
        {
            get { return _columns; }
        }

        #endregion

        #endregion

        /// <summary>
        ///     Returns transposed matrix.
        /// </summary>
        public CMatrix Transpose()
        {
            // Entry (r, c) moves to (c, r) of a new columns by rows matrix; this matrix is not
            // changed.
            CMatrix trans = new CMatrix(_columns, _rows);
            for (int r = 0; r < _rows; r++)
            {
                for (int c = 0; c < _columns; c++)
                {
                    trans[c, r] = this[r, c];
                }
            }
            return trans;
        }

        /// <summary>
        ///     Returns true if the matrix is square.
        /// </summary>
        public bool IsSquare()
        {
            return _rows == _columns;
        }

        /// <summary>
        ///     Returns true if this matrix is upper triangular.
        /// </summary>
        public bool IsUpperTriangular()
        {
            return (IsSquare() && IsUpper());
        }

        /// <summary>
        ///     Returns true if this matrix is lower triangular.
        /// </summary>
        public bool IsLowerTriangular()
        {
            return (IsSquare() && IsLower());
        }

        private bool IsUpper()
        {
            // Compares with exact zero, so any nonzero residue below the diagonal makes the test
            // fail.
            ComplexVal z = ComplexVal.Zero;
            for (int c = 0; c < Columns; c++)
            {
                // Scans only the entries below the diagonal, column by column.
                for (int r = c + 1; r < Rows; r++)
                {
                    if (this[r, c] != z)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool IsLower()
        {
            ComplexVal z = ComplexVal.Zero;
            for (int r = 0; r < Rows; r++)
            {
                // Scans only the entries right of the diagonal, row by row, with the same exact
                // zero comparison as IsUpper.
                for (int c = r + 1; c < Columns; c++)
                {
                    if (this[r, c] != z)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #region static methods

        /// <summary>
        ///     Allocates and returns an identity matrix.
        /// </summary>
        /// <param name = "n">
        ///     Desired size of the identity matrix; the matrix formed by this method
        ///     will be n by n.
        /// </param>
        public static CMatrix Identity(int n)
        {
            // Starts from an all-zero n by n matrix, so an n of zero throws from the constructor.
            CMatrix m = new CMatrix(n, n);

            for (int c = 0; c < n; c++)
            {
                m[c, c] = new ComplexVal(1.0);
            }

            return m;
        }

        /// <summary>
        ///     Allocates and returns diagonal matrix with all non-diagonal entries
        ///     equal to zero.
        /// </summary>
        /// <param name = "vector">
        ///     The values to be placed on the diagonal, with
        ///     vector[0] corresponding to diagonal element 0,0
        /// </param>
        public static CMatrix Diagonal(IList<ComplexVal> vector)
        {
            if (vector == null)
            {
                throw new ArgumentNullException("Vector must not be null.");
            }

            int n = vector.Count;
            // An empty list would produce a zero-size matrix, which the constructor rejects, so it
            // is refused here with its own message.
            if (n == 0)
            {
                throw new ArgumentException("Vector must have values.");
            }

            CMatrix m = new CMatrix(n, n);

            for (int c = 0; c < n; c++)
            {
                m[c, c] = vector[c];
            }

            return m;
        }

        /// <summary>
        ///     Extracts diagonal of matrix as vector.
        /// </summary>
        public IList<ComplexVal> ExtractDiagonal()
        {
            if (!IsSquare())
            {
                throw new InvalidOperationException("Cannot get diagonal of non-square matrix.");
            }

            IList<ComplexVal> diag = new List<ComplexVal>();
            for (int c = 0; c < Columns; c++)
            {
                diag.Add(this[c, c]);
            }
            return diag;
        }

        /// <summary>
        ///     Computes product of diagonal elements.
        /// </summary>
        public ComplexVal DiagonalProduct()
        {
            // The product runs over the first min(Rows, Columns) diagonal entries, starting from 1
            // + 0i; for a 2 by 3 matrix that is a00 times a11. For a triangular matrix this is the
            // determinant, which the substitution methods use to detect a zero diagonal entry.
            ComplexVal diagProd = new ComplexVal(1.0, 0.0);
            int minColRow = System.Math.Min(Rows, Columns);

            for (int i = 0; i < minColRow; i++)
            {
                diagProd *= this[i, i];
            }
            return diagProd;
        }

        #region matrix decomposition methods

        /// <summary>
        ///     Solves the system of equations represented by a lower triangular matrix.
        /// </summary>
        /// <param name = "b">Right hand of the equation to be solved, b of Ax = b</param>
        public void ForwardSubstitution(CMatrix b)
        {
            if (!IsLowerTriangular())
            {
                throw new InvalidOperationException(
                    "Cannot perform forward Substitution for complex matrix not being lower triangular.");
            }
            // Only an exactly zero product triggers this, meaning some diagonal entry is zero; the
            // check runs before any division by it.
            if (DiagonalProduct() == 0)
            {
                throw new InvalidOperationException("Complex Matrix is nearly singular.");
            }
            if (b.Rows != Rows)
            {
                throw new ArgumentException("CMatrix b must be of the same height as matrix.");
            }

            // Each column of b is solved on its own and overwritten with the solution. For row i,
            // b[i] is divided by the diagonal to give x_i, then x_i times column i of the matrix
            // is subtracted from every later row. Example: lower [[2,0],[1,1]] with b = (4,5)
            // gives x0 = 2, then b1 = 5 - 2 = 3, then x1 = 3.
            for (int currentBCol = 0; currentBCol < b.Columns; currentBCol++)
            {
                int i;
                for (i = 0; i < Rows - 1; i++)
                {
                    b[i, currentBCol] /= this[i, i];
                    for (int l = 1; l < (Rows - i); l++)
                    {
                        ComplexVal mult = b[i, currentBCol] * this[i + l, i];
                        b[i + l, currentBCol] -= mult;
                    }
                }
                // The last row has no rows below it, so it only needs the division.
                b[Rows - 1, currentBCol] /= this[Rows - 1, Rows - 1];
            }
        }

        /// <summary>
        ///     Solves the system of equations represented by an upper triangular matrix.
        /// </summary>
        /// <param name = "b">Right hand of the equation to be solved, b of Ax = b</param>
        public void BackwardSubstitution(CMatrix b)
        {
            if (!IsUpperTriangular())
            {
                throw new InvalidOperationException(
                    "Cannot perform backward Substitution for matrix not being upper triangular.");
            }
            if (DiagonalProduct() == 0)
            {
                throw new InvalidOperationException("Warning: CMatrix is nearly singular.");
            }
            if (b.Rows != Rows)
            {
                throw new ArgumentException("CMatrix b must be of the same height as matrix.");
            }

            // Works upward from the last row: it divides by the diagonal, then removes that
            // unknown's share from every row above. Example: upper [[2,1],[0,4]] with b = (5,8)
            // gives x1 = 2 and b0 = 5 - 2 = 3, and after the final division x0 = 1.5.
            for (int currentBCol = 0; currentBCol < b.Columns; currentBCol++)
            {
                int i;
                for (i = Rows - 1; i > 0; i--)
                {
                    b[i, currentBCol] /= this[i, i];
                    for (int j = 0; j < i; j++)
                    {
                        b[j, currentBCol] -= b[i, currentBCol] * this[j, i];
                    }
                }
                // Row 0 is left for after the loop, when every other unknown has already been
                // subtracted from it.
                b[0, currentBCol] /= this[0, 0];
            }
        }

        #endregion

        #region checking matrix condition

        /// <summary>
        ///     Follows from a corollary to Gerschgorin's theorem (Larson 381), that
        ///     a strictly diagonally dominant matrix is nonsingular.
        /// </summary>
        public bool IsStrictlyDiagonallyDominant
        {
            get
            {
                // Compares |a_rr| with the sum of the magnitudes of the row's other
                // entries.
                for (int r = 0; r < Rows; r++)
                {
                    double sum = 0.0;
                    for (int c = 0; c < Columns; c++)
                    {
                        if (c != r)
                        {
                            sum = sum + ComplexVal.Abs(this[r, c]);
                        }
                    }
                    // Equality counts as not dominant, and the first failing row ends the scan; a
                    // row (3, 1, 2) has an off-diagonal sum of 3, so it fails.
                    if (ComplexVal.Abs(this[r, r]) <= sum)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

		#endregion

        #endregion

		#region operators
        public static CMatrix operator -(CMatrix a)
        {
            // Negation, subtraction, addition and products forward to static helpers of the base
            // class.
            return Negate(a);
        }

        public static CMatrix operator -(CMatrix a, CMatrix b)
        {
            return Subtract(a, b);
        }


        /// <summary>
        ///     Functions for scalar multiplcation of matrices.
        /// </summary>
        public static CMatrix operator *(double d, CMatrix a)
        {
            // Both operand orders for a real or complex scalar call the same helper with the
            // scalar first, so d * a equals a * d.
            return Mult(d, a);
        }

        public static CMatrix operator *(CMatrix a, double d)
        {
            return Mult(d, a);
        }

        public static CMatrix operator *(ComplexVal s, CMatrix a)
        {
            return Mult(s, a);
        }

        public static CMatrix operator *(CMatrix a, ComplexVal s)
        {
            return Mult(s, a);
        }


        /// <summary>
        ///     Functions/operators for multiplication of matrices.
        /// </summary>
        public static CMatrix operator *(Matrix a, CMatrix b)
        {
            // Matrix products keep the written operand order, since matrix multiplication is not
            // commutative.
            return Mult(a, b);
        }

        public static CMatrix operator *(CMatrix a, Matrix b)
        {
            return Mult(a, b);
        }

        public static CMatrix operator *(CMatrix a, CMatrix b)
        {
            return Mult(a, b);
        }


        /// <summary>
        /// Addition/Subtraction Operators
        /// </summary>
        public static CMatrix operator +(CMatrix a, CMatrix b)
        {
            return Add(a, b);
        }


        #endregion

        /// <summary>
        ///     Sets the underlying value for a class.
        /// </summary>
        /// <param name = "value"></param>
        public void SetCanonical(CMatrix value)
        {
            // Replaces this matrix's size and contents with value's, building new row lists.
            // Writing straight to _data skips the indexer, so one notification is raised at the
            // end instead of one per element.
            if (value == null)
            {
                throw new ArgumentNullException("CMatrix m is null.");
            }

            _rows = value._rows;
            _columns = value._columns;
            _data = new List<List<ComplexVal>>(_rows);

            for (int r = 0; r < _rows; r++)
            {
                List<ComplexVal> row = new List<ComplexVal>(_columns);
                for (int c = 0; c < _columns; c++)
                {
                    row.Add(value[r, c]);
                }
                _data.Add(row);
            }

            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        ///     Deserializes the simple type members of this object.
        ///     Simple types include 
        ///     System.Boolean
        ///     System.Byte
        ///     System.Char
        ///     System.DateTime
        ///     System.Decimal
        ///     System.Double
        ///     System.Int16
        ///     System.Int32
        ///     System.Int64
        ///     System.SByte
        ///     System.Single
        ///     System.String
        ///     System.UInt16
        ///     System.UInt32
        ///     System.UInt64
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // A missing key leaves the previous count in place, but _data is always replaced with
            // a new list and filled only when ComplexValues is present.
            base.DeserializeSimpleTypeMembers(reader);
            int val = 0;
            if (reader.ReadValue("rows", out val))
            {
                _rows = val;
            }
            if (reader.ReadValue("columns", out val))
            {
                _columns = val;
            }

            _data = new List<List<ComplexVal>>();
            string reader_val;
            if (reader.ReadValue("ComplexValues", out reader_val))
            {
                // Splits on the reader's delimiters, the same format SerializeSimpleTypeMembers
                // writes. The tokens are read in row-major order by a running index, so there must
                // be at least rows times columns of them.
                string[] simpleTypes = reader_val.Split(reader.ListDelimeterArray);
                int x = 0;
                for (int i = 0; i < _rows; i++)
                {
                    List<ComplexVal> row = new List<ComplexVal>();
                    for (int j = 0; j < _columns; j++)
                    {
                        // Parsed with the invariant culture to match the round-trip format the
                        // writer uses.
                        row.Add(ComplexVal.ParseRoundTripString(simpleTypes[x], CultureInfo.InvariantCulture));
                        x++;
                    }
                    _data.Add(row);
                }
            }
        }

        /// <summary>
        ///     Serializes the simple type members of this object.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("rows", _rows);
            writer.WriteValue("columns", _columns);
            // Every value is formatted with the round-trip specifier R in the invariant culture
            // and followed by a delimiter, and the trailing delimiter is trimmed before writing.
            // With a comma delimiter, a 2 by 2 matrix gives a,b,c,d, and then a,b,c,d.
            StringBuilder sb = new StringBuilder();

            for (int r = 0; r < _rows; r++)
            {
                for (int c = 0; c < _columns; c++)
                {
                    sb.AppendFormat("{0}{1}", ComplexVal.ToString(_data[r][c], "R", CultureInfo.InvariantCulture),
                                    writer.ListDelimeter);
                }
            }

            writer.WriteValue("ComplexValues", sb.ToString().Trim(writer.ListDelimeterArray));
        }
    }
}

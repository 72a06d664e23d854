using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FenleLio.Framework;

namespace FenleLio.Math
{
	/// <summary>
	/// Definition of a two-dimensional mathematical matrix, with a number of standard operations defined.
	/// </summary>
	[Serializable]
	public class Matrix : PersistableBase, IMatrix, IFormattable, IConvertible, IControlPoint<Matrix>, IAssignOperators<IMatrix> 
	{
		[NoAutoInitialize]
		private double[][] _data;

		[NoAutoInitialize]
		private int _rows;
		
		[NoAutoInitialize]
		private int _columns;

		#region Constructors

		/// <summary>
		/// Instantiate an empty matrix.
		/// </summary>
		public Matrix( )  
		{
		}

		/// <summary>
		/// Create a matrix from another instantiation of a matrix.  This constructor will create a new 
		/// instance of a matrix from the values in the array.
		/// </summary>
		/// <param name="matrix"></param>
		public Matrix( IMatrix matrix)
		{
			if ( matrix == null )
			{
				throw new ArgumentNullException("matrix is null.");
			}
			// Values are copied element by element through the indexer, so the new matrix shares
			// no storage with the source.
			_rows		= matrix.Rows;
			_columns	= matrix.Columns;
			_data		= new double[_rows][];
			for ( int i = 0 ; i < _rows ; i++ )
			{
				_data[i] = new double[_columns];
				for ( int j = 0 ; j < _columns ; j++ )
				{
					_data[i][j] = matrix[i,j];
				}
			}
		}

		/// <summary>
		/// Construct a zero-filled matrix with the given number of rows and columns.
		/// </summary>
		/// <param name="rows"></param>
		/// <param name="columns"></param>
		public Matrix( int rows, int columns ) 
		{
			_rows		= rows;
			_columns	= columns;
			// New double arrays are zero-filled, so no explicit clearing is needed. A negative
			// size throws when the array is created.
			_data		= new double[rows][];
			for ( int i = 0 ; i < _rows ; i++ )
			{
				_data[i] = new double[_columns];
			}
		}

		/// <summary>
		/// Create diagonal matrix.
		/// </summary>
		/// <param name="rows"></param>
		/// <param name="columns"></param>
		/// <param name="value"></param>
		public Matrix( int rows, int columns, double value ) 
		{
			_rows		= rows;
			_columns	= columns;
			_data		= new double[rows][];
			for ( int r = 0 ; r < rows ; r++ )
			{
				_data[r] = new double[_columns];
				// The diagonal is only set while the row index is also a valid column. For a 3x2
				// matrix with value 5, elements (0,0) and (1,1) are 5 and row 2 stays all zero.
				if ( r < _columns )
				{
					_data[r][r] = value;
				}
			}
		}
		
		/// <summary>
		/// This constructor will create a new instance of a matrix from the values in the array.
		/// </summary>
		/// <param name="data"></param>
		public Matrix( double[,] data)
		{
			if ( data == null )
			{
				throw new ArgumentNullException("Data cannot be null for matrix construction.");
			}
			// The rectangular array is copied, so later changes to it do not reach the matrix.
			_rows		= data.GetLength(0);
			_columns	= data.GetLength(1);
			_data		= new double[_rows][];
			for ( int i = 0 ; i < _rows ; i++ )
			{
				_data[i] = new double[_columns];
				for ( int j = 0 ; j < _columns ; j++ )
				{
					_data[i][j] = data[i,j];
				}
			}
		}

		/// <summary>
		/// This constructor will create a new instance of a matrix from the values in the array.
		/// </summary>
		/// <param name="data"></param>
		public Matrix( double[][] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("Data cannot be null for matrix construction.");
			}
			_rows		= data.GetLength(0);
			// The column count is taken from the first row, and every later row must match it or
			// an ArgumentException is thrown.
			_columns	= data[0].GetLength(0);
			_data		= new double[_rows][];
			for (int i = 0; i < _rows; i++)
			{
				if ( _columns != data[i].Length )
				{
					throw new ArgumentException("All matrix rows must have the same length, cannot be jagged.");
				}
				_data[i] = new double[_columns];
				for (int j = 0; j < _columns; j++)
				{
					_data[i][j] = data[i][j];
				}
			}
		}

		#endregion


		#region Static Read/Write operations

		/// <summary>
		/// Import a Matlab style matrix.  This utility allows you to load a text file that has a matrix
		/// of type similar to the format description in Matlab.  From Matlab:
		/// The 'matrix_name = value' command creates the element in the first row and 
		/// first column of your matrix with the specified value. Then, after each value 
		/// you need to either put a comma, if you want to place the next value in the
		/// same row, or put a semi-colon, if you want to end the current row. The basic 
		/// ideas are illustrated by the following examples.
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		public static Matrix ImportMatlabMatrix( string file )
		{
			List<List<double>>	values  = new List<List<double>>();
			
			using ( StreamReader reader = File.OpenText( file ) ) 
			{
				while ( !reader.EndOfStream ) 
				{
					// Each line is split on whitespace, and every non-blank run must parse with
					// double.Parse in the current culture.
					MatchCollection mc = Regex.Matches( reader.ReadLine(), @"(\S+)" );
					List<double>	line = new List<double>();
					for ( int i = 0 ; i < mc.Count ; i++ )
					{
						line.Add( double.Parse( mc[i].Value ) );
					}
					// A blank line adds an empty row, which then fails the column-count check
					// unless every row is empty.
					values.Add( line );
				}
			}

			// The whole file is read before the shape is checked, so the column count is set by
			// the first line.
			int rows		= values.Count;
			int columns		= values[0].Count;
			for ( int i = 0 ; i < rows ; i++ )
			{
				// Every row must hold the same number of values as the first line, or
				// InvalidDataException is thrown.
				if ( values[i].Count != columns ) 
				{
					throw new InvalidDataException("Must have consistent number of rows and columns");
				}
			}
			Matrix mat = new Matrix( rows, columns );
			for ( int r = 0 ; r < rows ; r++ ) 
			{
				for ( int c = 0 ; c < columns ; c++ ) 
				{
					mat[r,c] = values[r][c];
				}
			}
			return mat;
		}

		/// <summary>
		/// Returns a copy of the matrix data as a jagged array.
		/// </summary>
		/// <returns>Copy of the data.</returns>
		public double[][] ExtractData( )
		{
			// The result is a fresh jagged array, and writes to it do not affect the matrix.
			double[][] data = new double[_rows][];
			for ( int r = 0 ; r < _rows ; r++ )
			{
				data[r] = new double[_columns];
				for ( int c = 0 ; c < _columns ; c++ )
				{
					data[r][c] = _data[r][c];
				}
			}
			return data;
		}

		/// <summary>
		/// Copy the matrix values into an array of the same dimensions.
		/// </summary>
		/// <param name="array">Destination array.</param>
		public void CopyTo( double[,] array )
		{
			if ( array.GetLength(0) != _rows || array.GetLength(1) != _columns )
			{
				throw new ArgumentException("Array dimensions must be the same size as matrix dimensions");
			}
			for ( int r = 0 ; r < _rows ; r++ )
			{
				for ( int c = 0 ; c < _columns ; c++ )
				{
					array[r,c] = _data[r][c];
				}
			}
		}

		/// <summary>
		/// Copy the matrix values into a jagged array of the same dimensions.
		/// </summary>
		/// <param name="array">Destination array.</param>
		public void CopyTo( double[][] array )
		{
			if ( array.GetLength(0) != _rows || array[0].GetLength(0) != _columns )
			{
				throw new ArgumentException("Array dimensions must be the same size as matrix dimensions");
			}
			for ( int r = 0 ; r < _rows ; r++ )
			{
				for ( int c = 0 ; c < _columns ; c++ )
				{
					array[r][c] = _data[r][c];
				}
			}
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Shape of the matrix rows.
		/// </summary>
		public int Rows => _rows;


		/// <summary>
		/// Shape of the matrix columns.
		/// </summary>
		public int Columns => _columns;


		/// <summary>
		/// Is the matrix square?
		/// </summary>
		public bool IsSquare => (_rows == _columns);


		/// <summary>
		/// Returns true if the matrix is square and the matrix is the same as its' transpose.
		/// </summary>
		public bool IsSymmetric
		{
			get
			{
				// A non-square matrix is never reported as symmetric.
				if (!IsSquare)
				{
					return false;
				}
				for (int i = 0; i < _rows; i++)
				{
					for (int j = 0; j <= i; j++)
					{
						// Comparison is exact with no tolerance, so values differing only by
						// rounding make the matrix non-symmetric. The inner loop only checks j <=
						// i, because the upper triangle is covered by symmetry.
						if (_data[i][j] != _data[j][i])
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Created an indexed property that allows setting of the values accessed through the indices.
		/// </summary>
		public double this[int i, int j]
		{
			get => _data[i][j]; 
			set
			{
				_data[i][j] = value;
				// Every single-element write through the indexer raises a notification. Internal
				// loops write _data directly and raise none.
				RaiseNotifyPersistableStateChanged();
			}
		}

		#endregion
		
		#region Public methods

		/// <summary>
		/// Place an array as the row.
		/// </summary>
		/// <param name="row">Matrix row.</param>
		/// <param name="array">array to assign to row.</param>
		public void SetRow( int row, double[] array )
		{
			// Exactly Columns values are copied. A shorter array throws IndexOutOfRangeException,
			// and extra entries are ignored.
			for ( int i = 0 ; i < Columns ; i++ )
			{
				_data[row][i] = array[i];
			}
			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// Place an array as the column.
		/// </summary>
		/// <param name="col">Matrix column.</param>
		/// <param name="array">array to assign to column.</param>
		public void SetColumn( int col, double[] array )
		{
			// Exactly Rows values are copied. A shorter array throws, and extra entries are
			// ignored.
			for ( int i = 0 ; i < Rows ; i++ )
			{
				_data[i][col] = array[i];
			}
			RaiseNotifyPersistableStateChanged();
		}

		/// <summary>
		/// Get a sub-matrix with the given indices.
		/// </summary>
		/// <param name="i0">Initial row index</param>
		/// <param name="i1">Final row index</param>
		/// <param name="j0">Initial column index</param>
		/// <param name="j1">Final column index</param>
		/// <returns>A(i0:i1,j0:j1)</returns>
		public IMatrix Submatrix(int i0, int i1, int j0, int j1)
		{
			// All four indices must lie inside the matrix, with each start not past its end, or an
			// ArgumentException is thrown.
			if (i0 > i1 || j0 > j1 || 
				i0 < 0 || i0 >= _rows ||
				i1 < 0 || i1 >= _rows ||
				j0 < 0 || j0 >= _columns ||
				j1 < 0 || j1 >= _columns)
			{
				throw new ArgumentException();
			}
			// Both index ranges are inclusive. For example, i0 = 1 and i1 = 3 give 3 rows.
			Matrix m = new Matrix(i1-i0+1, j1-j0+1);

			for (int i = i0; i <= i1; i++)
			{
				for (int j = j0; j <= j1; j++)
				{
					m._data[i-i0][j-j0] = _data[i][j];
				}
			}

			return m;
		}

		/// <summary>
		/// Get a sub-matrix with the given indices.
		/// </summary>
		/// <param name="r">Array of row indices.</param>
		/// <param name="c">Array of column indices.</param>
		/// <returns>A(r(:),c(:))</returns>
		public IMatrix Submatrix( IList<int> r, IList<int> c)
		{
			// Index lists keep their order and may repeat. For example, r = {2, 0} and c = {1, 1}
			// give a 2x2 result with the same column twice.
			Matrix m = new Matrix(r.Count, c.Count);
			for (int i = 0; i < r.Count; i++)
			{
				for (int j = 0; j < c.Count; j++)
				{
					// Bounds are checked per element inside the loop, so an empty column list
					// skips all row checks.
					if (r[i] < 0 || r[i] >= _rows || c[j] < 0 || c[j] >= _columns)
					{
						throw new ArgumentException("Thrown if any member of the index arrays are outside the bounds of the matrix.");
					}
					m._data[i][j] = _data[r[i]][c[j]];
				}
			}
			return m;
		}

		/// <summary>
		/// Get a sub-matrix with the given indices.
		/// </summary>
		/// <param name="i0">Initial row index</param>
		/// <param name="i1">Final row index</param>
		/// <param name="c">Array of column indices.</param>
		/// <returns>A(i0:i1,c(:))</returns>
		public IMatrix Submatrix(int i0, int i1, IList<int> c)
		{
			if (i0 > i1 || 
				i0 < 0 || i0 >= _rows ||
				i1 < 0 || i1 >= _rows)
			{
				throw new ArgumentException();
			}
			Matrix m = new Matrix(i1-i0+1, c.Count);
			
			for (int i = i0; i <= i1; i++)
			{
				for (int j = 0; j < c.Count; j++)
				{
					// Column indices are validated as they are used, so an invalid one throws
					// after earlier rows are copied into the discarded result.
					if (c[j] < 0 || c[j] >= _columns)
					{
						throw new ArgumentException();
					}
					m._data[i-i0][j] = _data[i][c[j]];
				}
			}

			return m;
		}

		/// <summary>
		/// Get a sub-matrix with the given indices.
		/// </summary>
		/// <param name="r">Array of row indices.</param>
		/// <param name="j0">Initial column index</param>
		/// <param name="j1">Final column index</param>
		/// <returns>A(r(:),j0:j1)</returns>
		public IMatrix Submatrix(IList<int> r, int j0, int j1)
		{
			if (j0 > j1 || 
				j0 < 0 || j0 >= _columns ||
				j1 < 0 || j1 >= _columns)
			{
				throw new ArgumentException();
			}
			Matrix m = new Matrix(r.Count, j1-j0+1);
			for (int i = 0; i < r.Count; i++)
			{
				for (int j = j0; j <= j1; j++)
				{
					// Row indices are validated inside the copy loop rather than up front.
					if (r[i] < 0 || r[i] >= _rows)
					{
						throw new ArgumentException();
					}
					m._data[i][j-j0] = _data[r[i]][j];
				}
			}
			return m;
		}


		/// <summary>
		/// Returns a copy of the row that was requested.
		/// </summary>
		/// <param name="row">Zero index row of matrix.</param>
		/// <returns>An array of the row.</returns>
		public double[] ExtractRow( int row )
		{
			double[] tmp = new double[ Columns ];
			for ( int i = 0 ; i < Columns ; i++ )
			{
				tmp[i] = _data[row][i];
			}
			return tmp;
		}

		/// <summary>
		/// Returns a copy of the column that was requested.
		/// </summary>
		/// <param name="col">Zero index column of matrix.</param>
		/// <returns>An array of the column.</returns>
		public double[] ExtractColumn( int col )
		{
			double[] tmp = new double[ Rows ];
			for ( int i = 0 ; i < Rows ; i++ )
			{
				tmp[i] = _data[i][col];
			}
			return tmp;
		}

		/// <summary>
		/// Perform a deep clone of the matrix.
		/// </summary>
		/// <returns></returns>
		public override object Clone( )
		{
			Matrix m = new Matrix(_rows,_columns) ;
			for ( int i = 0 ; i < _rows ; i++ )
			{
				for ( int j = 0 ; j < _columns ; j++ )
				{
					m._data[i][j] = _data[i][j];
				}
			}
			return m;
		}

		/// <summary>
		/// Transpose of a matrix.
		/// </summary>
		public IMatrix Transpose( )
		{
			Matrix m = new Matrix(_columns,_rows) ;
			for ( int i = 0 ; i < _rows ; i++ )
			{
				for ( int j = 0 ; j < _columns ; j++ )
				{
					m._data[j][i] = _data[i][j];
				}
			}
			return m;
		}

		/// <summary>
		/// One norm i.e. maximum column sum.
		/// </summary>
		public double Norm1
		{ 
			get 
			{
				double f = 0;
				// This returns the largest absolute column sum. For [[1,-2],[3,4]], the column
				// sums are 4 and 6, giving 6. An empty matrix gives 0.
				for (int j = 0; j < _columns; j++)
				{
					double s = 0;
					for (int i = 0; i < _rows; i++)
					{
						s += System.Math.Abs(_data[i][j]);
					}
					f = System.Math.Max(f, s);
				}
				return f;
			}
		}

		/// <summary>
		/// Infinity norm i.e. maximum row sum.
		/// </summary>
		public double InfinityNorm
		{
			get 
			{
				double f = 0;
				// This returns the largest absolute row sum. For [[1,-2],[3,4]], the row sums are
				// 3 and 7, giving 7.
				for (int i = 0; i < _rows; i++)
				{
					double s = 0;
					for (int j = 0; j < _columns; j++)
					{
						s += System.Math.Abs(_data[i][j]);
					}
					f = System.Math.Max(f, s);
				}
				return f;
			}
		}
		
		/// <summary>
		/// Frobenius (Euclidean) norm i.e. sqrt of sum of squares of all elements.
		/// </summary>
		public double FrobeniusNorm
		{
			get 
			{
				double f = 0;
				for (int i = 0; i < _rows; i++)
				{
					for (int j = 0; j < _columns; j++)
					{
						// Accumulating through Hypotenuse avoids squaring each element, so large
						// values do not overflow to infinity. For example, elements 3 and 4 give
						// 5.
						f = Hypotenuse(f,_data[i][j]);
					}
				}
				return f;
			}
		}
		
		/// <summary>
		/// Unary minus
		/// </summary>
		public static Matrix operator -(Matrix a)
		{
			int rows		= a.Rows;
			int columns		= a.Columns;
			Matrix m		= new Matrix(rows,columns);
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					m._data[i][j]	= -a[i,j];
				}
			}
			return m;
		}

		/// <summary>
		/// Returns true if the two matrices have the same dimensions.
		/// </summary>
		/// <param name="a">Any matrix.</param>
		/// <param name="b">Any matrix.</param>
		/// <returns>true when a.Rows() == b.Rows() and a.Columns() == b.Columns(), else returns false.</returns>
		private static bool HaveSameDimensions(IMatrix a, IMatrix b)
		{
			return	a.Rows == b.Rows && a.Columns == b.Columns;
		}
		/// <summary>
		/// Returns true if the two matrices have the same dimensions after b.Transpose().  used for multiplication ops.
		/// </summary>
		/// <param name="a">Any matrix.</param>
		/// <param name="b">Any matrix.</param>
		/// <returns>true when a.Rows() == b.Columns() and a.Columns() == b.Rows(), else returns false.</returns>
		private static bool HaveSameTransposedDimensions(IMatrix a, IMatrix b)
		{
			return a.Rows == b.Columns && a.Columns == b.Rows;
		}

		/// <summary>
		/// C = A + B
		/// </summary>
		/// <param name="a">Any matrix.</param>
		/// <param name="b">Matrix with same i and j dimensions.</param>
		/// <returns>A + B</returns>
		public static Matrix operator +( Matrix a, Matrix b )
		{
			if (a == null)
				throw new ArgumentNullException("a");
			if (b == null)
				throw new ArgumentNullException("b");
			if (!HaveSameDimensions(a, b))
				throw new ArgumentException("Matrix dimension do not match.");

			int rows	= a.Rows;
			int columns	= a.Columns;
			Matrix m	= new Matrix(rows,columns);
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					m._data[i][j]	= a[i,j] + b[i,j];
				}
			}
			return m;
		}

		/// <summary>
		/// C = A - B
		/// </summary>
		/// <param name="a">Any matrix.</param>
		/// <param name="b">Matrix with same i and j dimensions.</param>
		/// <returns>A - B</returns>
		public static Matrix operator -( Matrix a, Matrix b )
		{
			if (a == null)
				throw new ArgumentNullException("a");
			if (b == null)
				throw new ArgumentNullException("b");
			if (!HaveSameDimensions(a, b))
				throw new ArgumentException("Matrix dimension do not match.");
			
			int rows	= a.Rows;
			int columns	= a.Columns;
			Matrix m	= new Matrix(rows,columns);
			
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					m._data[i][j] = a[i,j] - b[i,j];
				}
			}
			return m;
		}

		/// <summary>
		/// Multiply a matrix by a scalar, C = s*A
		/// </summary>
		/// <param name="a">Any matrix.</param>
		/// <param name="s">Scalar value.</param>
		/// <returns>A * s</returns>
		public static Matrix operator *( Matrix a, double s )
		{
			if (a == null)
				throw new ArgumentNullException("a");

			int rows	= a.Rows;
			int columns	= a.Columns;
			Matrix m	= new Matrix(rows,columns);
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					m._data[i][j]	= a[i,j] * s;
				}
			}
			return m;
		}
		/// <summary>
		/// Multiply a matrix by a scalar, C = s*A
		/// </summary>
		/// <param name="a">Any matrix.</param>
		/// <param name="s">Scalar value.</param>
		/// <returns>A * s</returns>
		public static Matrix operator *( double s, Matrix a )
		{
			return a * s;
		}
		/// <summary>
		/// Multiply a matrix by another matrix, C = A*B
		/// </summary>
		/// <param name="a">a.Columns() must equal b.Rows().</param>
		/// <param name="b">b.Columns() must equal a.Rows().</param>
		/// <returns></returns>
		public static Matrix operator *( Matrix a, Matrix b )
		{
			// Only the inner dimensions are checked. The result has a's rows and b's columns, so
			// 2x3 times 3x4 gives 2x4.
			if (b.Rows != a.Columns)
				throw new ArgumentException("Matrix dimensions are not valid.");

			int rows	= a.Rows;
			int columns	= b.Columns;
			double[][] m = new double[rows][];
			for (int i = 0; i < rows; i++)
			{
				m[i] = new double[columns];
			}
			for ( int i = 0 ; i < rows; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					for ( int k = 0 ; k < a.Columns ; k++ )
					{
						m[i][j] += a[i,k] * b[k,j];
					}
				}
			}
			// The product array is copied again by the jagged-array constructor.
			return new Matrix(m);
		}
		/// <summary>
		/// Multiply a matrix by another matrix, C = A*B
		/// </summary>
		/// <param name="b">b Rows must equal this Columns.</param>
		/// <returns></returns>
		public IMatrix MatrixMultiply( IMatrix b )
		{
			// The result has this matrix's rows and b's columns.
			if (b.Rows != Columns)
				throw new ArgumentException("Matrix dimensions are not valid.");

			int columns	= b.Columns;
			double[][] m = new double[_rows][];
			for (int i = 0; i < _rows; i++)
			{
				m[i] = new double[columns];
			}
			for ( int i = 0 ; i < _rows; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					for ( int k = 0 ; k < Columns ; k++ )
					{
						m[i][j] += _data[i][k] * b[k,j];
					}
				}
			}
			return new Matrix(m);
		}
		/// <summary>
		/// C = A + B
		/// </summary>
		/// <param name="b">Matrix with same i and j dimensions.</param>
		/// <returns>A + B</returns>
		public IMatrix Add( IMatrix b )
		{
			if (b == null)
				throw new ArgumentNullException("b");
			if (!HaveSameDimensions(this,b))
				throw new ArgumentException("Matrix dimensions do not match.");

			int rows	= Rows;
			int columns	= Columns;
			Matrix m	= new Matrix(rows,columns);
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					m._data[i][j]	= _data[i][j] + b[i,j];
				}
			}
			return m;
		}
		/// <summary>
		/// C = A - B
		/// </summary>
		/// <param name="b">Matrix with same i and j dimensions.</param>
		/// <returns>A - B</returns>
		public IMatrix Subtract( IMatrix b )
		{
			if (b == null)
				throw new ArgumentNullException("b");
			if (!HaveSameDimensions(this,b))
				throw new ArgumentException("Matrix dimensions do not match.");
			
			int rows	= Rows;
			int columns	= Columns;
			Matrix m	= new Matrix(rows,columns);
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					m._data[i][j] = _data[i][j] - b[i,j];
				}
			}
			return m;
		}
		/// <summary>
		/// Multiply a matrix by a scalar, C = s*A
		/// </summary>
		/// <param name="s">Scalar value.</param>
		/// <returns>A * s</returns>
		public IMatrix ScalarMultiply( double s)
		{
			return s*this;
		}
		/// <summary>
		/// Solve A*X = B.
		/// </summary>
		/// <param name="rhs">Right hand side matrix.</param>
		/// <returns>A matrix, X, so that A*X minimizes error.</returns>
		public IMatrix Solve ( IMatrix rhs )
		{
			// A non-square system goes to the QR decomposition and a square one to LU. For
			// example, a 5x3 matrix is solved by QR.
			if (_rows != _columns) 
			{
				IMatrix m = new QrDecomposition(this).Solve(rhs);
				return m;
			}
			return new LuDecomposition(this).Solve(rhs);
		}
		/// <summary>
		/// Inverse of matrix, A^-1
		/// </summary>
		public virtual IMatrix Inverse
		{
			get 
			{
				// The right-hand side is the identity with _rows rows, so its row count always
				// matches this matrix's row count.
				return Solve( Matrix.Diagonal(_rows,_rows,1) );
			}
		}

		/// <summary>
		/// Determinant of the Matrix.
		/// </summary>
		public double Determinant
		{
			get
			{
				// The determinant is taken from an LU decomposition of this matrix.
				return ( new LuDecomposition(this) ).Determinant;
			}
		}
		
		/// <summary>
		/// Trace of a matrix.
		/// </summary>
		public double Trace
		{
			get
			{
				double trace = 0;
				// The trace runs along the main diagonal up to the smaller dimension. For a 2x3
				// matrix, it sums (0,0) and (1,1).
				for ( int i = 0 ; i < System.Math.Min(_rows,_columns); i++ )
				{
					trace += _data[i][i];
				}
				return trace;
			}
		}

		/// <summary>
		/// Generate matrix with random elements.
		/// </summary>
		/// <param name="rows">Number of rows.</param>
		/// <param name="columns">Number of colums.</param>
		/// <returns>A rows-by-columns matrix with uniformly distributed random elements.</returns>
		public static Matrix Random( int rows, int columns )
		{
			Matrix m = new Matrix(rows,columns) ;
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					m._data[i][j] = _random.NextDouble();
				}
			}
			return m;
		}
		/// <summary>
		/// Generate matrix with diagonal of values.
		/// </summary>
		/// <param name="rows">Initial number of rows.</param>
		/// <param name="columns">Initial number of columns.</param>
		/// <param name="value">Diagonal matrix.</param>
		public static Matrix Diagonal( int rows, int columns, double value )
		{
			Matrix m = new Matrix(rows,columns) ;
			for ( int i = 0 ; i < rows ; i++ )
			{
				for ( int j = 0 ; j < columns ; j++ )
				{
					// Only cells where row equals column get the value, so a 2x3 call with 1
					// yields ones at (0,0) and (1,1).
					m._data[i][j] = i == j ? value : 0;
				}
			}
			return m;
		}

		/// <summary>
		/// A method to horizontally concatenate two matrices.  Concatenates the bottom matrix to the top matrix.
		/// </summary>
		/// <param name="top">Top matrix to concatenate.</param>
		/// <param name="bottom">Bottom matrix to concatenate.</param>
		/// <returns>A matrix that is the result of top concatenated with bottom.</returns>
		public static IMatrix HorizontalCat( IMatrix top, IMatrix bottom )
		{
			if ( top.Columns != bottom.Columns )
			{
				throw new ArgumentException("Matrices must have same number of columns");
			}
			// The result stacks the rows of top above those of bottom. For example, a 2x3 matrix
			// and a 1x3 matrix give a 3x3 result.
			int rows		= top.Rows+bottom.Rows;
			int columns		= top.Columns;
			IMatrix m		= new Matrix( rows, columns );
			for ( int r = 0 ; r < top.Rows ; r++ )
			{
				for ( int c = 0 ; c < top.Columns ; c++ )
				{
					m[r,c] = top[r,c];
				}
			}
			for ( int r = 0, i = top.Rows; r < bottom.Rows && i < m.Rows ; r++, i++ )
			{
				for ( int c = 0 ; c < bottom.Columns ; c++ )
				{
					m[i,c] = bottom[r,c];
				}
			}
			// The working matrix is copied once more into the returned instance.
			return new Matrix( m );
		}

		/// <summary>
		/// A method to vertically concatenate two matrices.  Concatenates the right matrix to the left matrix.
		/// </summary>
		/// <param name="left">Left matrix to concatenate.</param>
		/// <param name="right">Right matrix to concatenate.</param>
		/// <returns>A matrix that is the result of left concatenated with right.</returns>
		public static IMatrix VerticalCat( IMatrix left, IMatrix right )
		{
			if ( left.Rows != right.Rows )
			{
				throw new ArgumentException("Matrices must have same number of rows");
			}
			// Transposing both, stacking rows and transposing back places right beside left. For
			// example, a 2x3 matrix and a 2x1 matrix give a 2x4 result.
			return HorizontalCat(left.Transpose(), right.Transpose() ).Transpose();
		}
		#endregion

		#region IFormattable 
		/// <summary>
		/// Format the string to the predetermined format of a matrix.  You must pass an
		/// actual format in the string, since any value set is passed to the conversion
		/// of all the underlying values.
		/// </summary>
		/// <param name="format"></param>
		/// <param name="formatProvider"></param>
		/// <returns></returns>
		public virtual string ToString( string format, IFormatProvider formatProvider )
		{
			if ( formatProvider == null )
			{
				// When no provider is given, Globalization.CurrentCulture is used.
				formatProvider = Globalization.CurrentCulture;
			}
			using ( StringWriter writer = new StringWriter() )
			{
				for ( int r = 0 ; r < _rows ; r++ )
				{
					for ( int c = 0 ; c < _columns ; c++ )
					{
                        // Each value is followed by a space, including the last in a row, and each
                        // row ends with a line break.
                        writer.Write(_data[r][c].ToString(format, formatProvider) + " ");
                    }
					writer.WriteLine();
				}
				return writer.ToString();
			}
		}

		/// <summary>
		/// Formats the matrix with the given format and the current culture, so that
		/// ToString( format ) is valid as well as ToString( format, IFormatProvider ).
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		public virtual string ToString( string format )
		{
			return ToString( format, Globalization.CurrentCulture );
		}

		/// <summary>
		/// Format the string to the predetermined format of a matrix, which is set to the "G" row
		/// format of the doubles.
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
			// A null format is passed to double.ToString, which then uses general formatting.
			return ToString( null, Globalization.CurrentCulture );
		}
		#endregion

		#region private functions
		/// <summary>sqrt(a^2 + b^2) without under/overflow.</summary>
		private double Hypotenuse(double a, double b)
		{
			// Dividing by the larger magnitude keeps the ratio r at most 1 in size, so r*r cannot
			// overflow. For a = 3 and b = 4: r = 0.75, and 4 * sqrt(1.5625) = 5.
			if (System.Math.Abs(a) > System.Math.Abs(b)) 
			{
				double r = b/a;
				return System.Math.Abs(a)*System.Math.Sqrt(1+r*r);
			}
			if (b != 0) 
			{
				double r = a/b;
				return System.Math.Abs(b)*System.Math.Sqrt(1+r*r);
			}
			// Both inputs are zero here, and returning 0 avoids dividing zero by zero.
			return 0;
		}
		#endregion

		#region serialization
		/// <summary>
		/// Deserialize members of a simple type.
		/// </summary>
		/// <param name="reader"></param>
		public override void DeserializeSimpleTypeMembers( IFenleLioSimpleTypeReader reader )
		{
			base.DeserializeSimpleTypeMembers( reader );
			int
				int32Val;
			// Rows and columns must be read before data, because the data buffer is sized from
			// them. A missing key leaves the earlier field value in place.
			if ( reader.ReadValue( "rows", out int32Val) )
			{
				_rows = int32Val;
			}
			if ( reader.ReadValue( "columns", out int32Val) )
			{
				_columns = int32Val;
			}
			string
				strVal;
			if ( reader.ReadValue( "data", out strVal ) )
			{
				_data = new double[_rows][];
				for ( int r = 0 ; r < _rows ; r++ )
				{
					_data[r] = new double[_columns];
				}
				string[] singleStrVal = strVal.Split( reader.ListDelimeterArray );
				
				// The flat token list must hold exactly rows * columns values in row-major order.
				// Any other count throws.
				if ( _rows * _columns != singleStrVal.Length )
				{
					throw new ArgumentOutOfRangeException();
				}

				// Tokens are consumed row by row, matching the order written by
				// SerializeSimpleTypeMembers.
				int count = 0;
				for ( int r = 0 ; r < _rows ; r++ )
				{
					for ( int c = 0 ; c < _columns ; c++ )
					{
						RoundTrip.TryParseRoundTrip( singleStrVal[count++], ref _data[r][c] );
					}
				}
			}				
		}

		/// <summary>
		/// Serialize members of a simple type.
		/// </summary>
		/// <param name="writer"></param>
		public override void SerializeSimpleTypeMembers( IFenleLioSimpleTypeWriter writer )
		{
			base.SerializeSimpleTypeMembers( writer );
			
			// The order of rows, columns and data matches what DeserializeSimpleTypeMembers reads.
			// Data is row-major.
			writer.WriteValue( "rows", _rows );
			writer.WriteValue( "columns", _columns );
			string strVal = string.Empty;
			for ( int r = 0 ; r < _rows ; r++ )
			{
				for ( int c = 0 ; c < _columns ; c++ )
				{
					// Each value is followed by the delimiter. For a 2x2 matrix holding a, b, c, d
					// and delimiter ';', this builds "a;b;c;d;".
					strVal += string.Format( "{0}{1}", RoundTrip.ToRoundTripString(_data[r][c]), writer.ListDelimeter );
				}
			}
			// Trailing delimiters are trimmed, so "a;b;c;d;" is stored as "a;b;c;d" and splits
			// back into rows * columns tokens.
			writer.WriteValue( "data", strVal.Trim( writer.ListDelimeterArray ) );
		}
		#endregion

		#region IConvertible Members
		/// <summary>
		/// In most cases, if you're not converting a matrix to a single value, 
		/// it's important to know that the type you're converting to will not be the
		/// same as it's definition, so the type returned is irrelevant in this case.
		/// </summary>
		/// <returns></returns>
		public TypeCode GetTypeCode()
		{
			// A matrix has no single type code, so this always throws.
			throw new NotSupportedException("The method or operation is not implemented.");
		}

		/// <summary>
		/// Convert a matrix to a bool and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public bool ToBoolean(IFormatProvider provider)
		{
			// This tests the number of row arrays, and the converted value is always element
			// [0,0]. The same test is used by every conversion below.
			if ( _data.Length == 1)
			{
				return Convert.ToBoolean( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(bool).ToString()));
			}			
		}

		/// <summary>
		/// Convert a matrix to a byte and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public byte ToByte(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToByte( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(byte).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a char and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public char ToChar(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToChar( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(char).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a datetime and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public DateTime ToDateTime(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToDateTime( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(DateTime).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a decimal and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public decimal ToDecimal(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToDecimal( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(decimal).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a double and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public double ToDouble(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToDouble( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(double).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a short and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public short ToInt16(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToInt16( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(short).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a int and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public int ToInt32(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToInt32( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(int).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a long and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public long ToInt64(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToInt64( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(long).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a sbyte and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public sbyte ToSByte(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToSByte( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(sbyte).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a float and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public float ToSingle(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToSingle( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(float).ToString()));
			}		
		}

		/// <summary>
		/// Convert to a string.
		/// </summary>
		public virtual string ToString( IFormatProvider provider)
		{
			// The "G" format is applied to each element, as in ToString(format, provider).
			return ToString( "G", provider);
		}

		/// <summary>
		/// Convert a matrix to a param defined type and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public object ToType(Type conversionType, IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ChangeType( _data[0][0], conversionType, provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", conversionType.ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a ushort and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public ushort ToUInt16(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToUInt16( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(ushort).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a uint and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public uint ToUInt32(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToUInt32( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(uint).ToString()));
			}		
		}

		/// <summary>
		/// Convert a matrix to a ulong and will fail if the matrix isn't
		/// a 1x1 matrix.
		/// </summary>
		public ulong ToUInt64(IFormatProvider provider)
		{
			if ( _data.Length == 1)
			{
				return Convert.ToUInt64( _data[0][0],provider );
			}
			else
			{
				throw new NotSupportedException(string.Format( "Conversion to type {0} not supported.", typeof(ulong).ToString()));
			}		
		}

		#endregion
	    #region IControlPoint<Matrix> Members

		Matrix IControlPoint<Matrix>.ScalarMultiply(double scale)
		{
			return scale * this;
		}

		public Matrix Add(Matrix other)
		{
			// The cast holds because Add(IMatrix) always builds a Matrix.
			return (Matrix)this.Add((IMatrix)other);
		}
		/// <summary>
		/// Range values are not supported by a matrix control point.
		/// </summary>
		/// <returns></returns>
		public IList<double> GetRangeValues()
		{
			// Range values are not supported, so this always throws.
			throw new NotSupportedException("The method or operation is not supported.");
		}

		/// <summary>
		/// Range values are not supported by a matrix control point.
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public Matrix SetRangeValues(IList<double> range)
		{
			// Range values are not supported, so this always throws.
			throw new NotSupportedException("The method or operation is not supported.");
		}
		#endregion


		/// <summary>
		/// All calls draw from this one static generator, so every matrix produced by Random
		/// advances the same shared sequence.
		/// </summary>
		static Troschuetz.Random.XorShift128Generator _random = new Troschuetz.Random.XorShift128Generator();

		#region IAssignOperators<IMatrix> Members

		/// <summary>
		/// Perform the operation of this = this + other.
		/// </summary>
		/// <param name="other">Matrix of same rows and columns as this matrix, otherwise an argument exception is thrown.</param>
		public void AssignAdd(IMatrix other)
		{
			if ( Rows != other.Rows || Columns != other.Columns )
			{
				throw new ArgumentException("Argument must have same matrix dimensions");
			}
			for ( int i = 0 ; i < Rows ; i++)
			{
				for ( int j = 0 ; j < Columns ; j++)
				{
					// Writing through the indexer raises one state-changed notification per
					// element.
					this[i,j] += other[i,j];
				}
			}
		}

		/// <summary>
		/// Perform matrix multiply this = this * other, and assign the value to this.
		/// </summary>
		/// <param name="other">Square matrix of rows and columns the same as this's columns. Otherwise an argument exception is thrown.</param>
		public void AssignMul(IMatrix other)
		{
			// The argument must be Columns by Columns. The check rejects any shape that would make
			// the product differ in size from this matrix.
			if ( other.Rows != Columns || other.Columns != Columns )
			{
				throw new ArgumentException("Matrix dimensions will change the size of this matrix.  Operation not valid.");
			}
			// This snapshot of the current values is needed because _data is overwritten in place
			// while later products still read the old entries.
			double [,] tmpThis = new double[_rows,_columns];
			for ( int i = 0 ; i < _rows ; i++ )
			{
				for ( int j = 0 ; j < _columns ; j++ )
				{
					tmpThis[i,j] = _data[i][j];
				}
			}
			for ( int i = 0 ; i < _rows ; i++ )
			{
				for ( int j = 0 ; j < _columns ; j++ )
				{
					_data[i][j] = 0;
					for ( int k = 0 ; k < _columns ; k++ )
					{
						_data[i][j] += tmpThis[i,k] * other[k,j];
					}
				}
			}	
		}

		/// <summary>
		/// Perform the mathematical operation this = this + other * scale
		/// </summary>
		/// <param name="other"></param>
		/// <param name="scale"></param>
		public void AssignAddScale(IMatrix other, double scale)
		{
			if ( Rows != other.Rows || Columns != other.Columns )
			{
				throw new ArgumentException("Argument must have same matrix dimensions");
			}
			for ( int i = 0 ; i < Rows ; i++)
			{
				for ( int j = 0 ; j < Columns ; j++)
				{
					// For example, with this = [1], other = [2] and scale 3, the element becomes 1
					// + 2 * 3 = 7. Each element raises a notification.
					this[i,j] += other[i,j] * scale;
				}
			}
		}

		/// <summary>
		/// Perform the mathematical operation this = this * scale
		/// </summary>
		/// <param name="scale"></param>
		public void AssignScale(double scale)
		{
			// This writes _data directly, so unlike AssignAdd and AssignAddScale it raises no
			// persistable-state notification.
			for ( int i = 0 ; i < _rows ; i++)
			{
				for ( int j = 0 ; j < _columns ; j++)
				{
					_data[i][j] *= scale;
				}
			}
		}
		#endregion
	}
}

using System;

namespace FenleLio.Math {
  /// <summary>
  /// A lightweight nonsparse generalized matrix class, this time stored in
  /// column-major format.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This matrix class is substantially identical to LightMatrix, which is stored in
  /// a row-major format, but this class's underlying values are stored in
  /// a one-dimensional column-major format, as is used by Fortran and BLAS library code.
  /// </para>
  /// <para>
  /// This class is faster than LightMatrix for multiplication and not faster than LightMatrix
  /// for any other operations except extraction of a column.
  /// </para>
  /// </remarks>
  public class LightMatrix2 {
    private int _rows;
    private int _cols;
    /// <summary>
    /// Column-major: element (i,j) is at i + rows*j, e.g. in a 3x2 matrix (2,1) is at index 5.
    /// </summary>
    private double[] _data;
    int[] _rowMap;
    int[] _colMap;

    /// <summary>
    /// Constructor, using the specified rows and columns to build a zero matrix of the specified size.
    /// </summary>
    /// <param name="rows">the number of rows</param>
    /// <param name="cols">the number of columns</param>
    public LightMatrix2(int rows, int cols) {
      _rows = rows;
      _cols = cols;
      _data = new double[_rows * _cols];
      // These maps hold row offsets and column start offsets; the methods shown here do not read
      // them.
      _colMap = new int[_rows];
      _rowMap = new int[_cols];
      for (int i = 0; i < _rows; i++)
        _colMap[i] = i;
      for (int i = 0; i < _cols; i++)
        _rowMap[i] = i * _rows;
    }

    /// <summary>
    /// Constructor using the specified matrix to build this one.
    /// </summary>
    /// <param name="A">the source of item values</param>
    public LightMatrix2(IMatrix A) {
      _rows = A.Rows;
      _cols = A.Columns;
      // The source values are converted to the same column-major layout the indexer expects.
      _data = MatrixUtility.ToColumnMajorFormat(A);

      _colMap = new int[_rows];
      _rowMap = new int[_cols];
      for (int i = 0; i < _rows; i++)
        _colMap[i] = i;
      for (int i = 0; i < _cols; i++)
        _rowMap[i] = i * _rows;
    }

    /// <summary>
    /// Gets the number of rows.
    /// </summary>
    /// <value>The number of rows</value>
    public int Rows {
      get {
        return _rows;
      }
    }

    /// <summary>
    /// Gets the number of columns.
    /// </summary>
    /// <value>The number of columns.</value>
    public int Columns {
      get {
        return _cols;
      }
    }

    /// <summary>
    /// Indexer for matrix item access.
    /// </summary>
    /// <param name="i">the row</param>
    /// <param name="j">the column</param>
    /// <returns>The value of the item</returns>
    public double this[int i, int j] {
      get {
        return _data[i + _rows * j];
      }
      set {
        _data[i + _rows * j] = value;
      }
    }

    /// <summary>
    /// Returns the underlying values of the matrix stored in a column-major format.
    /// </summary>
    /// <value>The data</value>
    public double[] Data {
      get {
        return _data;
      }
    }

    /// <summary>
    /// Multiply two matrices and store the value in a new LightMatrix2.
    /// </summary>
    /// <param name="A">matrix A</param>
    /// <param name="B">matrix B</param>
    /// <returns>The matrix result of multiplication</returns>
    public static LightMatrix2 operator *(LightMatrix2 A, LightMatrix2 B) {
      if (A.Columns != B.Rows)
        throw new ArgumentException("Matrix dimensions are not valid.");

      int rows = A.Rows;
      int cols = B.Columns;
      int rows2 = B.Rows;

      LightMatrix2 lm = new LightMatrix2(rows, cols);

      double[] aData = A.Data;
      double[] bData = B.Data;

      for (int i = 0; i < rows; i++) {
        for (int j = 0; j < cols; j++) {
          // Walking row i of A in column-major storage steps by rows; column j of B is contiguous
          // from j*rows2.
          int aIndex = i;
          int bIndex = j * rows2;
          double value = 0;
          // rows2 is the shared inner dimension, equal to A.Columns after the check above.
          for (int k = 0; k < rows2; k++) {
            value += aData[aIndex] * bData[bIndex];
            aIndex += rows;
            bIndex++;
          }
          lm[i, j] = value;
        }
      }
      return lm;
    }
  }
}

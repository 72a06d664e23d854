using System;

namespace FenleLio.Math {
  /// <summary>
  /// A lightweight nonsparse generalized matrix class.
  /// </summary>
  /// <remarks>
  /// <para>
  /// A lightweight matrix will be useful for
  /// high-performance applications where matrix dimensions or properties are known before
  /// runtime. 
  /// </para>
  /// <para>
  /// Some scenarios where a lightweight matrix might be applied include situations where the number of rows and columns is known in
  /// advance, matrix equations that are not massive, but that are required to run frequently
  /// in a tight loop. Other scenarios may include matrices where the property is known, such
  /// as making the constructor assume a square or diagonal matrix.
  /// </para>
  /// <para>
  /// Care must be taken with modifying the internal values using the Data collection, as it is 
  /// obviously read/write.  It is not intended that users of LightMatrix should have to access the 
  /// underlying data in that way. Much better would be to define special functions in the class
  /// for optimized operations.
  /// </para>
  /// <para>
  /// Some excellent sources for learning more about lightweight, nonsparse matrices is
  /// the "Java Matrix Package" at "http://math.nist.gov/javanumerics/jama/", an project
  /// developed by The MathWorks and the US National Institute of Standards and Technology.  
  /// </para>
  /// </remarks>
  public class LightMatrix {
    private int _rows;
    private int _cols;
    /// <summary>
    /// Jagged row-major storage: each row is its own array.
    /// </summary>
    private double[][] _data;

    /// <summary>
    /// Constructor, using the specified rows and columns.
    /// </summary>
    /// <param name="rows">number of rows</param>
    /// <param name="cols">number of columns</param>
    public LightMatrix(int rows, int cols) {
      _rows = rows;
      _cols = cols;
      _data = new double[_rows][];
      for (int i = 0; i < _data.Length; i++) {
        _data[i] = new double[_cols];
      }
    }

    /// <summary>
    /// Constructor, using the specified 2d array.
    /// </summary>
    /// <param name="data">the data</param>
    /// <remarks>
    /// The constructor assumes a rectangular matrix.  Non-rectangular matrices 
    /// are not supported and are likely to yield errant behavior.
    /// </remarks>
    public LightMatrix(double[][] data) {
      _rows = data.Length;
      // Column count comes from the first row only; an empty array throws here.
      _cols = data[0].Length;
      // Keeps the caller's array without copying, so later changes on either side are shared.
      _data = data;
    }

    /// <summary>
    /// Constructor, using a supplied matrix to derive row and column information.
    /// </summary>
    /// <param name="A">the supplied matrix</param>
    public LightMatrix(IMatrix A) {
      _rows = A.Rows;
      _cols = A.Columns;
      _data = new double[_rows][];
      for (int i = 0; i < _rows; i++) {
        _data[i] = A.ExtractRow(i);
      }
    }

    /// <summary>
    /// Gets the number of rows in the matrix.
    /// </summary>
    /// <value>the number of rows</value>
    public int Rows {
      get {
        return _rows;
      }
    }

    /// <summary>
    /// Gets the number of columns in the matrix.
    /// </summary>
    /// <value>the number of columns</value>
    public int Columns {
      get {
        return _cols;
      }
    }

    /// <summary>
    /// Indexer for matrix values.
    /// </summary>
    /// <param name="i">the row</param>
    /// <param name="j">the column</param>
    /// <returns>The value of the matrix at the specified index.</returns>
    public double this[int i, int j] {
      get {
        return _data[i][j];
      }
      set {
        _data[i][j] = value;
      }
    }

    /// <summary>
    /// Gets the matrix in two dimensional array form. Extreme caution must 
    /// be exercised when modifying the data directly using this property.
    /// </summary>
    /// <value>the data</value>
    public double[][] Data {
      get {
        return _data;
      }
    }

    /// <summary>
    /// Returns the specified row
    /// </summary>
    /// <param name="i">the row number</param>
    /// <returns>The specified row</returns>
    public double[] Row(int i) {
      // Returns the live row array, not a copy; writing into it changes the matrix.
      return _data[i];
    }

    /// <summary>
    /// Returns the specified column
    /// </summary>
    /// <param name="j">the column number</param>
    /// <returns>The specified column</returns>
    public double[] Column(int j) {
      double[] v = new double[_rows];
      for (int i = 0; i < _rows; i++) {
        v[i] = _data[i][j];
      }
      return v;
    }

    /// <summary>
    /// Subtraction: the result is placed in this class instances data.
    /// </summary>
    /// <param name="B">the matrix to subtract</param>
    public void Subtract(LightMatrix B) {
      if (B == null)
        throw new System.ArgumentNullException("b");
      if (_rows != B.Rows || _cols != B.Columns) 
        throw new System.ArgumentException("Matrix dimensions do not match.");

      // Done in place on this matrix; B is unchanged unless it is this same instance.
      for (int i = 0; i < _rows; i++) {
        double[] a = _data[i];
        double[] b = B.Row(i);
        for (int j = 0; j < _cols; j++) 
          a[j] -= b[j];
      }
    }

    /// <summary>
    /// Performs matrix multiplication of two matrices producing a third.
    /// </summary>
    /// <param name="A">matrix a</param>
    /// <param name="B">matrix b</param>
    /// <returns>The resulting matrix</returns>
    public static LightMatrix operator *(LightMatrix A, LightMatrix B) {
      if (B.Rows != A.Columns)
        throw new System.ArgumentException("Matrix dimensions are not valid.");

      int rows = A.Rows;
      int cols = B.Columns;
      LightMatrix lm = new LightMatrix(rows, cols);

      for (int j = 0; j < cols; j++) {
        // Each column of B is gathered once per column and reused for every row of A.
        double[] bCol = B.Column(j);
        for (int i = 0; i < rows; i++) {
          double[] aRow = A.Row(i);
          lm[i, j] = MatrixUtility.DotProduct(aRow, bCol);
        }
      }

      return lm;
    }
  }
}

using FenleLio.Framework;

namespace FenleLio.Math;
//******************************************************************************
//******************************************************************************
/// <summary>
/// A pX^n + bX^(n-1) +...+ k
/// </summary>
public class Polynomial : PersistableBase, IPolynomial
{
    //******************************************************************************
    /// <summary>
    /// Constructor for the default constructor
    /// </summary>
    public Polynomial()
    {
        _coefficients = null;
    }
    //******************************************************************************

    //******************************************************************************
    /// <summary>
    /// Constructor for the params constructor
    /// </summary>
    /// <param name="coefs">The coefficients of the polynomial</param>
    public Polynomial(params double[] coefs)
    {
        _coefficients = new List<double>(coefs);
    }
    //******************************************************************************

    //******************************************************************************
    /// <summary>
    /// Constructor for IList<double>
    /// </summary>
    /// <param name="coefs">The coefficients of the polynomial</param>
    public Polynomial(IList<double> coefs)
    {
        _coefficients = new List<double>(coefs);
    }
    //******************************************************************************

    //******************************************************************************
    /// <summary>
    /// Constructor that uses a least squares method to fit a polynomial curve 
    /// to the supplied points
    /// </summary>
    /// <param name="input">the values for the X axis (domain) of the polynomial</param>
    /// <param name="output">the values for the Y axis (range) of the polynomial</param>
    public Polynomial(IList<double> input, IList<double> output)
    {
        Fit(input, output);
    }
    //******************************************************************************

    //******************************************************************************
    public int Degree => (_coefficients.Count - 1);
    public int Order => (_coefficients.Count);
    //******************************************************************************

    //******************************************************************************
    //******************************************************************************
    public IList<double> Coefficients
    {
        get => new List<double>(_coefficients);
        set => _coefficients = new List<double>(value);
    }
    //******************************************************************************

    //******************************************************************************
    //******************************************************************************
    /// <summary>
    /// Uses a least squares method to fit a polynomial curve to the supplied points
    /// </summary>
    /// <param name="input">the values for the X axis (the domain) of the curve</param>
    /// <param name="output">the values for the Y axis (the range) of the curve</param>
    public void Fit(IList<double> input, IList<double> output)
    {
        int dataCount = input.Count;

        if (dataCount != output.Count)
        {
            throw new ArgumentException("Polynomial constructor requires the name number of inputs as outputs");
        }
        if (dataCount == 0)
        {
            throw new ArgumentException("Cannot construct 0th order Polynomial");
        }

        // the output is a matrix with dataCount rows and 1 column
        IMatrix output_matrix = new Matrix(dataCount, 1);
        // the data is a matrix with dataCount rows and dataCount columns
        IMatrix data = new Matrix(dataCount, dataCount);

        for (int i = 0; i < dataCount; i++)
        {
            output_matrix[i, 0] = output[i];
            // Column 0 is the constant term, so coefficient 0 is the intercept and coefficients
            // ascend in power.
            data[i, 0] = 1.0;

            double dummy = 1.0;
            // Powers are built by repeated multiplication; for x=2 and four points the row is 1,
            // 2, 4, 8.
            for (int j = 1; j < dataCount; j++)
                dummy = data[i, j] = dummy * input[i];
        }

        // Vandermonde solve: row i is 1, x, x^2, ... x^(n-1) for point i, so n points give an
        // exact interpolating polynomial of degree n-1, not a least-squares fit of lower degree.
        // Duplicate x values make the matrix singular.
        IMatrix coefs = data.Inverse.MatrixMultiply(output_matrix);

        // Coefficients are stored lowest power first, the order Evaluate expects.
        _coefficients = new List<double>(dataCount);
        for (int i = 0; i < dataCount; i++)
        {
            _coefficients.Add(coefs[i, 0]);
        }
    }

    //******************************************************************************
    //******************************************************************************
    /// <summary>
    /// Plugs in the arguemnt to the polynomial and computes the value
    /// </summary>
    /// <param name="arg">the input to the function</param>
    public double Evaluate(double arg)
    {
        // A default-constructed polynomial has no coefficients and evaluates to NaN rather than
        // throwing; Degree and Order would still throw on it.
        if (_coefficients == null)
            return double.NaN;

        int degree = Degree;
        // An empty coefficient list gives Degree -1, also reported as NaN.
        if (degree < 0)
            return double.NaN;

        // Horner's scheme from the highest coefficient down. For coefficients 1, 2, 3 and arg 2:
        // (3*2+2)*2+1 = 17.
        double result = _coefficients[degree];
        for (int i = degree - 1; i >= 0; i--)
            result = result * arg + _coefficients[i];

        return result;
    }
    //******************************************************************************

    //******************************************************************************
    public double LowerBound => double.NegativeInfinity;
    public double UpperBound => double.PositiveInfinity;

    //******************************************************************************

    //******************************************************************************
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
        base.DeserializeSimpleTypeMembers(reader);

        // A fresh list replaces any existing coefficients, so deserializing does not append to old
        // values.
        _coefficients = new List<double>();
        reader.ReadValueCollection("Coefs", _coefficients);
    }

    //******************************************************************************

    //******************************************************************************
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
        base.SerializeSimpleTypeMembers(writer);

        writer.WriteValueCollection("Coefs", _coefficients);
    }
    //******************************************************************************

    private IList<double> _coefficients;
}
//******************************************************************************
//******************************************************************************

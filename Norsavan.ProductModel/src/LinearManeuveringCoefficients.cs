#region Namespaces

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
#endregion

namespace Norsavan.ProductModel
{
  /// <summary>
  /// Determines six coefficients for linear maneuvering model based on
  /// 1-dimensional coefficient curves.  Notations is that same as
  /// SNAME course notes on linear model. Table and coefficients are
  /// dimensionless and nondimensionalized per SNAME.
  /// </summary>
  public class LinearManeuveringCoefficients : PersistableBase, ILinearManeuveringCoefficients
  {
    #region Public Enums
    /// <summary>
    /// Row indexes for values in the coefficient array
    /// helps to keep the array organized.
    /// </summary>
    public enum Terms
    {
      [Description("Xvv")]
      XVV = 0,
      [Description("Xrr")]
      XRR,
      [Description("Yr")]
      YR,
      [Description("Yv")]
      YV,
      [Description("Kr")]
      KR,
      [Description("Kv")]
      KV,
      [Description("Nr")]
      NR,
      [Description("Nv")]
      NV,
      [Description("Xv")]
      XV,
      [Description("Xr")]
      XR,
      [Description("Zv")]
      ZV,
      [Description("Zr")]
      ZR,
      [Description("Mv")]
      MV,
      [Description("Mr")]
      MR
    };
    #endregion

    #region Fields
    double[] _fn;
    double[,] _coefs;
    Dictionary<string, double> _options;
    #endregion

    #region Constructors and Initializers
    //------------------------------------------------
    /// <remarks>
    /// Used by deserializer only
    /// </remarks>
    private LinearManeuveringCoefficients()
    {
      _fn = null;
      _coefs = null;
      _options = null;
    }
    ///------------------------------------------------
    /// <summary>
    /// Construct using a sparse array of coefficients.
    /// Term coefficients should be nondimensionalized
    /// using SNAME conventions, though the method used
    /// to do that is at the discretion of the user
    /// </summary>
    /// <param name="fn">collection of Froude number abscissas</param>
    /// <param name="coefs">coefficient array.  index of first dimension
    ///         should match the invertal number of the term.
    ///         the length of the second dimension should match the
    ///         length of the Froude number array.</param>
    /// <param name="options">optional table of values providing alternate data</param>
    public LinearManeuveringCoefficients(double[] fn, double[,] coefs,
                                         IDictionary<string, double> options = null)
    {
      // Both arrays are kept by reference, not copied, so later changes by the caller show through
      // Fn, GetCoefs and Evaluate.
      if (fn == null || coefs == null)
        throw new ArgumentException("Maneuvering coefficient arrays cannot be null");
      // Columns of coefs follow the Froude numbers; for example, 5 Froude numbers need a 14 by 5
      // array, one row per value of Terms.
      if (fn.Length != coefs.GetLength(1))
        throw new ArgumentException("Incompatible lengths of maneuvering coefficient arrays");
      // The row count must equal the number of Terms members, so adding an enum member changes the
      // required array shape.
      if (coefs.GetLength(0) != Enum.GetValues(typeof(Terms)).Length)
        throw new ArgumentException("Incorrect maneuvering coef array size");
      _fn = fn;
      _coefs = coefs;
      // The options are copied into a private dictionary, so later edits to the caller's
      // dictionary have no effect here.
      _options = new Dictionary<string, double>();
      if (options != null)
      {
        foreach (string key in options.Keys)
          _options.Add(key, options[key]);
      }
    }// End LinearManeuveringCoefficients()
    #endregion
    
    /// <summary>
    /// Copies one row of the table into a new array with one value per Froude number.
    /// </summary>
    private double[] GetSingleCoefValues(Terms term)
    {
      double[] coefs = new double[_fn.Length];
      for (int ii = 0; ii < _fn.Length; ii++)
        coefs[ii] = _coefs[(int)term, ii];
      return coefs;
    }

    #region IManeuveringCoefficients Members
    //------------------------------------------------
    /// <summary>
    /// Get a single coefficient cruve
    /// </summary>
    /// <param name="term">term to get coefficients for</param>
    /// <returns>Curve of coefficients corresponding
    /// to the non-dimensionalized froude numbers
    /// as defined by the Fn property.</returns>
    ///
    public IList<double> GetCoefs(Terms term)
    {
      // The copy is wrapped read-only, so callers cannot change the stored table through it.
      return new ReadOnlyCollection<double>(GetSingleCoefValues(term));
    }// End GetCoefs()


    /// <summary>
    /// Get the Froude numbers associated with each element of the coefficient table
    /// </summary>
    [Unit]
    [TypeConverter(typeof(UnitizedCollectionConverter))]
    public IList<double> Fn
    {
      get
      {
        // The froude numbers corresponding to
        // the maneuvering coefficients
        return new ReadOnlyCollection<double>(_fn);
      }
    }// End Fn

    #endregion

    /// <summary>
    /// Get a single maneuvering coef evaluated att some Fn
    /// </summary>
    /// <param name="term">term to evaluate</param>
    /// <param name="fn">Froude number at which to evaluate coefficient</param>
    public double Evaluate(Terms term, double fn)
    {
      double[] coefs = GetSingleCoefValues(term);
      // Outside the tabulated range the end value is held constant rather than extrapolated; for
      // example, with Fn 0.1 to 0.3, a query at 0.4 returns the value at 0.3.
      if (fn > _fn[_fn.Length - 1])
        return coefs[coefs.Length - 1];
      if (fn < _fn[0])
        return coefs[0];
      // Interpolation needs _fn in ascending order, since the range checks above take the first
      // and last entries as the bounds.
      return ContinuousDistribution.FindInterpolate(_fn, coefs, fn);
    }

    #region IEquatable Members

    public bool Equals(ILinearManeuveringCoefficients other)
    {
      // Equality is identity only, so two tables with identical data still compare unequal.
      return (ReferenceEquals(this, other));
    }
    #endregion



    #region Serializable Members

    public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
    {
      base.SerializeCompoundTypeMembers(writer);
      SerializationHelper.WriteGenericSimpleTypeCollection<double>(
               writer, "Fn", _fn);
      // A row that is all zeroes is left out; on reading, a missing row stays zero, so it loads
      // back the same.
      int numFn = _fn.GetLength(0);
      foreach (var term in Enum.GetValues(typeof(Terms)))
      {
        double[] buf = new double[numFn];
        // OK if the array isn't used, but if all zeroes, we won't
        // write it.
        bool someData = false;
        int ii = (int)term;
        for (int jj = 0; jj < numFn; jj++)
        {
          buf[jj] = _coefs[ii, jj];
          if (0 != buf[jj])
            someData = true;
        }
        if (someData)
          writer.WriteGenericSimpleTypeCollection<double>(term.ToString(),
                   "coefs", buf);
      }
      SerializationHelper.WriteGenericDictionary<string, double>(
                writer, "options", _options);
    }
    /// <summary>
    /// Deserialize the compound type.  Like class members
    /// </summary>
    public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
    {
      base.DeserializeCompoundTypeMembers(reader);
      List<double> froudeNos = new List<double>(3);
      // At least one Froude number is required, because Evaluate reads the first and last entries.
      if (!SerializationHelper.ReadGenericSimpleTypeCollection
          (reader, "Fn", froudeNos) || froudeNos.Count < 1)
        throw new ApplicationException(
         "Cannot read linear maneuvering coefficients");
      _fn = froudeNos.ToArray();
      int numFn = _fn.Length;
      // The table is sized from the current Terms enum, so rows added later start at zero when
      // older data is read.
      _coefs = new double[Enum.GetValues(
                                typeof(Terms)).Length, numFn];
      foreach (var term in Enum.GetValues(typeof(Terms)))
      {
        List<double> buf = new List<double>(
                                         numFn);
        if (reader.ReadGenericSimpleTypeCollection(term.ToString(),
               "coefs", buf))
        {
          // A stored row whose length differs from the Froude number count is rejected rather than
          // padded or cut.
          if (buf.Count != numFn)
            throw new ApplicationException(
         "Cannot read linear maneuvering coefficients");
          for (int jj = 0; jj < numFn; jj++)
            _coefs[(int)term, jj] = buf[jj];
        }
      }
      // The dictionary is created before reading, so an absent options entry leaves it empty
      // rather than null.
      _options = new Dictionary<string, double>();
      SerializationHelper.ReadGenericDictionary<string, double>(
                reader, "options", _options);
    }

    #endregion

    /// <summary>
    /// Get a value stored on the options dictionary
    /// </summary>
    /// <param name="key">requested key</param>
    /// <returns>requested value</returns>
    public double GetOption(string key)
    {
      if (_options.ContainsKey(key))
        return _options[key];
      // A missing key throws, so callers should check OptionKeys first to test whether a key
      // exists.
      throw new KeyNotFoundException(String.Format(
                  "Key {0} not found in linear manuevering coefficients object", key));
    }

    /// <summary>
    /// Get all the keys defined in the options dictionary
    /// </summary>
    public IEnumerable<string> OptionKeys
    {
      get { return _options.Keys; }
    }
  }
}

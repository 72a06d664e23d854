/*
 * Holds one imported maneuvering coefficient value as a motion name, Froude number, coefficient
 * and component label, with every property freely settable. The two static GetCells overloads
 * flatten a whole coefficient object into a list of these cells so it can be shown or exported row
 * by row. Both walk the Froude numbers in the outer loop and the enum terms in the inner loop,
 * labelling each cell through GetEnumDescription. A new cell starts with the Unknown motion name,
 * NaN Froude number and coefficient, and an empty label until its setters or GetCells fill it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// A class that assists importing maneuvering coefficients from
  /// from spreadsheets, csv files, or arbitrary other sources of data.
  /// </summary>
  public class ManeuveringCoefficientCell
  {
    #region Fields

    string _motion;
    double _fn;
    double _coeff;
    string _compNum;

    #endregion

    #region Construction
    /// <summary>
    /// Sets the initial values of the attributes.
    /// </summary>
    public ManeuveringCoefficientCell()
    {
      _motion = MotionType.Unknown.ToString();
      _fn = Double.NaN;
      _coeff = Double.NaN;
      _compNum = String.Empty;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets or sets the motion name
    /// </summary>
    public string Motion
    {
      get
      {
        //------------------------------------------------
        return _motion;
      }
      set
      {
        //------------------------------------------------
        _motion = value;
      }
    }
    /// <summary>
    /// Gets or sets the Froude number
    /// </summary>
    public double Fn
    {
      get
      {
        //------------------------------------------------
        return _fn;
      }
      set
      {
        //------------------------------------------------
        _fn = value;
      }
    }
    /// <summary>
    /// Gets or sets the coefficient value
    /// </summary>
    /// 
    public double Coeff
    {
      get
      {
        //------------------------------------------------

        return _coeff;
      }
      set
      {
        //------------------------------------------------
        _coeff = value;
      }
    }
    /// <summary>
    /// Gets or sets the coefficient component number
    /// </summary>
    public string ComponentNum
    {
      get
      {
        //------------------------------------------------
        return _compNum;
      }
      set
      {
        //------------------------------------------------
        _compNum = value;
      }
    }
    /// <summary>
    /// Get a maneuvering coefficient as a collection of cells
    /// </summary>
    /// <param name="coeffs">IManeuveringCoefficients propriate for the given ship</param>
    public static IList<ManeuveringCoefficientCell> GetCells(IManeuveringCoefficients coeffs)
    {
      IList<ManeuveringCoefficientCell> cellList = new List<ManeuveringCoefficientCell>();
      // Each Froude number and term yields four cells in surge, sway, yaw, roll order, so the list
      // holds Froude count × term count × 4 entries; 3 Froude numbers give 12 cells per term.
      int fnCount = coeffs.Fn.Length;
      Array terms = Enum.GetValues(typeof(ManeuveringCoefficients.Terms));
      for (int ii = 0; ii < fnCount; ii++)
      {
        foreach (var term in terms)
        {
          ManeuveringCoefficientCell cell1 = new ManeuveringCoefficientCell();
          ManeuveringCoefficientCell cell2 = new ManeuveringCoefficientCell();
          ManeuveringCoefficientCell cell3 = new ManeuveringCoefficientCell();
          ManeuveringCoefficientCell cell4 = new ManeuveringCoefficientCell();
          cell1._fn = coeffs.Fn[ii];
          cell2._fn = coeffs.Fn[ii];
          cell3._fn = coeffs.Fn[ii];
          cell4._fn = coeffs.Fn[ii];
          cell1._motion = MotionType.Surge.ToString();
          cell2._motion = MotionType.Sway.ToString();
          cell3._motion = MotionType.Yaw.ToString();
          cell4._motion = MotionType.Roll.ToString();
          // These tables are indexed [Froude index, term index], the reverse of
          // LinearManeuveringCoefficients, which stores [term, Froude index].
          cell1._coeff = coeffs.Sur[ii, (int)term];
          cell2._coeff = coeffs.Swy[ii, (int)term];
          cell3._coeff = coeffs.Yaw[ii, (int)term];
          cell4._coeff = coeffs.Rol[ii, (int)term];
          // All four cells for a term share one label, taken from the term's Description attribute
          // when it has one.
          string compNum = GetEnumDescription((ManeuveringCoefficients.Terms)term);
          cell1._compNum = compNum;
          cell2._compNum = compNum;
          cell3._compNum = compNum;
          cell4._compNum = compNum;
          cellList.Add(cell1);
          cellList.Add(cell2);
          cellList.Add(cell3);
          cellList.Add(cell4);
        }
      }
      return cellList;
    }
    /// <summary>
    /// Evaluate a maneuvering coefficient with the evaluated Froude number
    /// </summary>
    /// <param name="coeffs">ILinearManeuveringCoefficients instance</param>
    public static IList<ManeuveringCoefficientCell> GetCells(ILinearManeuveringCoefficients coeffs)
    {
      IList<ManeuveringCoefficientCell> cellList = new List<ManeuveringCoefficientCell>();
      Array terms = Enum.GetValues(typeof(LinearManeuveringCoefficients.Terms));
      // The linear set yields one cell per Froude number and term;
      // LinearManeuveringCoefficients.Terms has 14 members, so 3 Froude numbers give 42 cells.
      foreach (var fataEvaluation in coeffs.Fn)
      {
        foreach (var term in terms)
        {
          ManeuveringCoefficientCell cell = new ManeuveringCoefficientCell();
          cell._fn = fataEvaluation;
          // Linear terms are not split by motion, so the motion column holds a plain dash.
          cell._motion = "-";
          // The value goes through Evaluate at the table's own Froude number, not through a direct
          // read of the stored table.
          cell._coeff = coeffs.Evaluate((LinearManeuveringCoefficients.Terms)term, fataEvaluation);
          cell._compNum = GetEnumDescription((LinearManeuveringCoefficients.Terms)term);
          cellList.Add(cell);
        }
      }
      return cellList;
    }
    #endregion
    private static string GetEnumDescription(Enum currentEnum)
    {
      string description = string.Empty;
      // The attribute is looked up on the enum field whose name matches the value, so XVV reads as
      // "Xvv".
      DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(currentEnum.GetType().
                                                     GetField(currentEnum.ToString()), typeof(DescriptionAttribute));
      if (da != null)
      {
        description = da.Description;
      }
      else
      {
        // A member without a Description attribute falls back to its enum name, so the label is
        // never left empty.
        description = currentEnum.ToString();
      }
      return description;
    }
  }
}

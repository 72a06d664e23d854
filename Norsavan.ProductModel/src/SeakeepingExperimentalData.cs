/*
 * Holds measured seakeeping curves, grouped first by response type, then by Froude number, then by
 * an integer key built from two indices, and returns them through ISeakeepingData. Each public Add
 * method turns a three-row array into two point series over frequency, wraps them in one
 * RAODataSetPlot and files it with the private Add. GetRAOPlot parses a speed label, rebuilds the
 * same key and looks it up through Get, which matches speeds within a small tolerance.
 */
using System;
using System.Collections.Generic;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel {
   /// <summary>
   /// Stores 2DOF or 2D data points and simulation conditions of the different seakeeping response.
   /// </summary>
   public class SeakeepingExperimentalData : ISeakeepingData {
      private NondimParameters _ndParams;
      private IDictionary<SeakeepingRAOType, IDictionary<double, IDictionary<int, RAODataSetPlot>>> _data;

      public SeakeepingExperimentalData(NondimParameters shipParameters) {
         _ndParams = shipParameters;
         _data = new Dictionary<SeakeepingRAOType, IDictionary<double, IDictionary<int, RAODataSetPlot>>>();
      }

      private void Add(SeakeepingRAOType raoType, double speed, int key, RAODataSetPlot dataPlot) {
         if(dataPlot == null) { return; }

         if(!_data.ContainsKey(raoType)) {
            _data.Add(raoType, new Dictionary<double, IDictionary<int, RAODataSetPlot>>());
         }
         if(!_data[raoType].ContainsKey(speed)) {
            _data[raoType].Add(speed, new Dictionary<int, RAODataSetPlot>());
         }
         // Dictionary.Add throws on a repeated key, so adding the same type, speed and key twice
         // fails rather than replacing the earlier curve.
         _data[raoType][speed].Add(key, dataPlot);
      }

      private RAODataSetPlot Get(SeakeepingRAOType raoType, double froudeNum, int key) {
         if(!_data.ContainsKey(raoType)) { return null; }
         double realFn = double.NaN;
         foreach(double speed in _data[raoType].Keys) {
            // Speeds within 0.0001 count as equal, so 0.3 finds a curve stored under 0.30004. If
            // several speeds match, the last one enumerated wins.
            if(Math.Abs(speed - froudeNum) <= 0.0001) { realFn = speed; }

         }
         if(!double.IsNaN(realFn) && _data[raoType][realFn].ContainsKey(key)) {
            return _data[raoType][realFn][key];
         }
         return null;
      }

      #region Add Methods
      /// <summary>
      /// data[0] is the shared frequency row, and data[1] and data[2] become the x and y series.
      /// The key is i * 10 + j, so i = 3, j = 5 is stored as 35; it stays unique only while j is
      /// within 0 to 9.
      /// </summary>
      public void AddRadiation(double froudeNum, int i, int j, double[][] data) {
         if(data == null) { return; }

         NondimRadiation radiation = new NondimRadiation();
         PointSeries xSeries = new PointSeries(data[0], data[1], PlotVariable.Frequency, radiation.GetVariableA(i, j));
         PointSeries ySeries = new PointSeries(data[0], data[2], PlotVariable.Frequency, radiation.GetVariableB(i, j));
         RAODataSetPlot dataPlot = new RAODataSetPlot(xSeries, ySeries, "Journee Wigley " + radiation.GetName(i, j), froudeNum, 0, double.PositiveInfinity, 1);
         Add(SeakeepingRAOType.Radiation, froudeNum, i * 10 + j, dataPlot);
      }

      /// <summary>
      /// The curve is filed under mu * 10 + j, so mu = 2, j = 3 gives 23.
      /// </summary>
      public void AddMotion(double froudeNum, int mu, int j, double[][] data) {
         if(data != null) {
            NondimRAO rao = new NondimRAO();
            PointSeries xSeries = new PointSeries(data[0], data[1], PlotVariable.Frequency, rao.GetVariable(j, 0));
            PointSeries ySeries = new PointSeries(data[0], data[2], PlotVariable.Frequency, rao.GetVariable(j, 1));
            RAODataSetPlot dataPlot = new RAODataSetPlot(xSeries, ySeries, rao.GetName(j), froudeNum, mu, double.PositiveInfinity, 1);
            Add(SeakeepingRAOType.Motion, froudeNum, mu * 10 + j, dataPlot);
         }
      }

      public void AddExciting(double froudeNum, int mu, int i, double[][] data) {
         if(data != null) {
            NondimRAO rao = new NondimRAO();
            PointSeries xSeries = new PointSeries(data[0], data[1], PlotVariable.Frequency, rao.GetVariable(i, 0));
            PointSeries ySeries = new PointSeries(data[0], data[2], PlotVariable.Frequency, rao.GetVariable(i, 1));
            RAODataSetPlot dataPlot = new RAODataSetPlot(xSeries, ySeries, rao.GetName(i), froudeNum, mu, double.PositiveInfinity, 1);
            Add(SeakeepingRAOType.Exciting, froudeNum, mu * 10 + i, dataPlot);
         }
      }

      /// <summary>
      /// Only the x series gets a named variable here, while the y series is built with an empty
      /// name.
      /// </summary>
      public void AddDrift(double froudeNum, int mu, int i, double[][] data) {
         if(data != null) {
            NondimRAO rao = new NondimRAO();
            string name = rao.GetName(i);
            PointSeries xSeries = new PointSeries(data[0], data[1], PlotVariable.Frequency, new PlotVariable(name + " Drift"));
            PointSeries ySeries = new PointSeries(data[0], data[2], "", "x", "y");
            RAODataSetPlot dataPlot = new RAODataSetPlot(xSeries, ySeries, name, froudeNum, mu, double.PositiveInfinity, 1);
            Add(SeakeepingRAOType.SecondOrder, froudeNum, mu * 10 + i, dataPlot);
         }
      }
      #endregion
      #region ISeakeepingData Members
      public NondimParameters Parameters {
         get { return _ndParams; }
      }

      public RAODataSetPlot GetRAOPlot(SeakeepingRAOType raoType, string speedKey, int jKey, int iDof) {
         // A label such as "Fn=0.25" becomes 0.25 once the prefix is stripped.
         double froudeNum = Convert.ToDouble(speedKey.Replace("Fn=", ""));
         int key = jKey * 10 + iDof;
         // Radiation curves were stored as i * 10 + j, so iDof takes the tens place here, and jKey
         // 5 with iDof 3 looks up 35. The other types were stored as mu * 10 + dof, which matches
         // jKey * 10 + iDof.
         if(raoType == SeakeepingRAOType.Radiation) { key = iDof * 10 + jKey; }
         return Get(raoType, froudeNum, key);
      }

      #endregion
   }
}

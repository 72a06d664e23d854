/*
 * Plot settings whose constructor applies defaults and adds speed, heading and frequency axes,
 * each built from the values 1, 2 and 3; the Obsolete attribute with true makes any reference to
 * the class fail to build.
 */
using System;
using FenleLio.Geometry.Plot;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel {
   [Obsolete("No longer needed as of July 2017, can eventually be deleted", true)]
   public class RAOPlotSettings : PlotSettings {
      public RAOPlotSettings() {
         SetDefaults();

         double[] defaultValues = new[] {1.0, 2, 3 };
         SpeedRangeVariants vXvar = new SpeedRangeVariants(defaultValues, 1, 1);
         HeadingRangeVariants vHeadingvar = new HeadingRangeVariants(defaultValues);
         FrequencyRangeVariants vFreqvar = new FrequencyRangeVariants(defaultValues, 1, 2);
         AddAxes(vXvar);
         AddAxes(vHeadingvar);
         AddAxes(vFreqvar);
      }

      public override void SetDefaults() {
         base.SetDefaults();
         SelectedND = true;
      }

      public bool SelectedND { get; set; }
   }
}

using System;
using System.Collections.Generic;

namespace FenleLio.Math
  {/// <summary>Static class provides some useful utility statistics functions.</summary>
   /// <summary>
   /// The methods do not check their inputs; sizes of 1 or less lead to division by zero.
   /// </summary>
   public static class StatisticsUtility
      {/// <summary>Compute the pooled standard deviation between two samples.</summary>
       /// <remarks>This method provides the unbiased estimator for the distriubted
       /// standard deviation (i.e. he method used for student's t computation for merging
       /// two data sets.</remarks>
       /// <param name="n1">Size of first data set.</param>
       /// <param name="n2">Size of second data set.</param>
       /// <param name="s1">Sample standard deviation of first data set.</param>
       /// <param name="s2">Sample standard deviation of second data set.</param>
       public static double PooledStdDev(int n1, int n2, double s1, double s2)
         {return System.Math.Sqrt(((n1 - 1) * s1 * s1 + (n2 - 1) * s2 * s2) / (n1 + n2 - 2));}


      /// <summary>Compute the pooled degrees of freedom for two samples.</summary>
      /// <remarks>This method is for the Welch's T-test.</remarks>
      /// <param name="s1">Sample standard deviation of first data set.</param>
      /// <param name="s2">Sample standard deviation of second data set.</param>
      /// <param name="n1">Size of first data set.</param>
      /// <param name="n2">Size of second data set.</param>
      public static int DegreesOfFreedom(double s1, double s2, int n1, int n2)
         {var x = System.Math.Pow(s1, 2) / n1;
          var y = System.Math.Pow(s2, 2) / n2;
          // This is the Welch–Satterthwaite formula, and the result is truncated toward zero.
          // Example: s1=s2=1, n1=n2=10 gives x=y=0.1 and 0.04/(0.01/9+0.01/9)=18. Equal sizes of 1
          // divide by zero.
          return (int) (System.Math.Pow(x + y, 2) / (System.Math.Pow(x, 2) / (n1 - 1) + System.Math.Pow(y, 2) / (n2 - 1)));
         }


      /// <summary>Compute the mean variance of the individual variance distributions and the variance of the variance distribution.</summary>
      /// <remarks>Outside CI we can say with greater than 0.999 probability that the true variance is at least this value.
      /// <para />One can show (because the triplets have a t-distribution, and the chi-squared is derived from such) that for a given dataset
      /// the mean of the chi-squared distribution for that dataset is (n-1).
      /// <para />Therefore the chi-squared(n) distribution has mean n; variance 2n+2, standard deviation sqrt(2n+2) .
      /// </remarks>
      /// <param name="samples">An enumerable collection of an IList of double's, each IList containing a sample.</param>
      /// <param name="sampledStats">A Sample Stats data structure containing Mean = [mean of all triplet variances], and StdDevMean = [standard deviation of the distribution of all triplet variances], Variance = [variance of the distribution of all triplet variances].</param>
      public static void VarianceDerivedQuantities(IEnumerable<IList<double>> samples, out SampleDataStatistics sampledStats)
         {var sampleDataStatisticsList = new List<SampleDataStatistics>();
          // Each inner list is summarised on its own before the results are combined.
          foreach (var sample in samples)
             sampleDataStatisticsList.Add(new SampleDataStatistics(sample));


          // The mean of the triplet variances is the mean of the individual variance distributions.
          var triplet_variances = new List<double>();
          foreach (var statistics in sampleDataStatisticsList)
             triplet_variances.Add(statistics.Variance);

          // The result describes the spread of the per-sample variances, not of the raw data.
          sampledStats = new SampleDataStatistics(triplet_variances);
         }
      }
  }

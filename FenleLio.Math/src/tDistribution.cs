using System;

namespace FenleLio.Math
  {
   /// <summary>
   /// Implementation of a Student's t-Distribution.
   /// </summary>
   public class tDistribution : IContinuousProbabilityDistribution, ICDFInverse
      {private int _nu;
       /// <summary>
       /// These terms depend only on _nu and are computed once, so the density is cheap to evaluate
       /// repeatedly.
       /// </summary>
       private double _pdfOuterTerm,_sqrtpinuGammanuby2,_Gammanu1by2;              


       //Assume a two-sided distribution, and let the hypothesis testing takes care
       //of the one-sided cases.
       /// <summary>
       /// Allocate a t-Distribution.
       /// </summary>
       /// <param name="nu"></param>
       /// The number of degrees of freedom.
      public tDistribution(int nu)
         {if (nu <= 0) throw new ArgumentException("Must give positive number of degree-of-freedom");
          // _nu is set only here and is never changed afterwards, so the cached terms stay valid.
          _nu = nu;
          RecomputeOuter();
         }


      private void RecomputeOuter()
         {
          // Gamma grows very fast, so for large nu these terms can overflow to infinity; the
          // term is then taken from the beta function, 1/(sqrt(nu) B(nu/2, 1/2)).
          _sqrtpinuGammanuby2 = System.Math.Sqrt(_nu*System.Math.PI)*SpecialFunctions.Gamma(_nu*0.5);
          _Gammanu1by2 = SpecialFunctions.Gamma((_nu+1)*0.5);
          _pdfOuterTerm = _Gammanu1by2/_sqrtpinuGammanuby2;
          if (double.IsNaN(_pdfOuterTerm) || double.IsInfinity(_pdfOuterTerm))
             _pdfOuterTerm = 1.0/(System.Math.Sqrt(_nu)*SpecialFunctions.Beta(_nu*0.5, 0.5));
         }


      /// <summary>
      /// Evaluate the cumulative distribution function for Student's t distribution.
      /// </summary>
      /// <param name="x"></param>
      /// <returns></returns>
      public double EvaluateCumulative(double x)
         {// First transform the t distribution into the beta CDF.
          // Positive x is folded onto its negative mirror, and the result is recovered from
          // symmetry as 1 - F(-|x|).
          var UpOrDown = (x<=0.0);
          x = (x <= 0.0) ? x : -x; 
          // The beta argument is always in [0, 0.5] because x is at most 0. Example: x=0 gives 0.5
          // and a CDF of 0.5. The final 21 sets a fixed number of continued-fraction terms.
          var beta = (x + System.Math.Sqrt(x*x+_nu))/(2*System.Math.Sqrt(x*x+_nu));

          if (UpOrDown)
             return SpecialFunctions.RegularizedBetaCF(beta,_nu*0.5,_nu*0.5,21);
          return 1-SpecialFunctions.RegularizedBetaCF(beta,_nu*0.5,_nu*0.5,21);
         }


      /// <summary></summary>
      /// <remarks>Not implemented for t-distribution.</remarks>
      /// <param name="lowValue"></param>
      /// <param name="highValue"></param>
      /// <returns></returns>
      public double GetProbabilityOfRange(double lowValue, double highValue)
         {throw new System.NotImplementedException("tDistribution does not implement GetProbabilityOfRange");}


      /// <inheritdoc/>
      public double Mean
         {get
             {if (_nu > 1)
                 return 0;
              // The mean is undefined for nu=1.
              return double.NaN;
             }
         }


      /// <inheritdoc/>
      public double Variance
         {get
            {if (_nu > 2)
               return _nu/(_nu-2.0);
            // The variance is infinite for nu=2 and undefined for nu=1. Example: nu=4 gives 4/2=2.
            if ((1 < _nu) && (_nu <= 2))
               return double.PositiveInfinity;
            return double.NaN;
            }
        }


      /// <inheritdoc/>
      public double M0 { get => 1; }
      
      /// <inheritdoc/>
      public double M1 { get => throw new NotImplementedException(); }
      /// <inheritdoc/>
      public double M2 { get => throw new NotImplementedException(); }


      /// <inheritdoc/>
      public double Evaluate(double arg)
         {  //See http://en.wikipedia.org/wiki/Student_t-distribution - this simplifies as:
          // This is the standard t density, the cached normalising term times
          // (1+t²/nu)^-((nu+1)/2).
          return (_pdfOuterTerm)*System.Math.Pow(1.0+(arg*arg)/_nu, -(_nu+1)*0.5);
         }


      /// <inheritdoc/>
      public double LowerBound { get => Double.MinValue; }


      /// <inheritdoc/>
      public double UpperBound { get => Double.MaxValue; }


      /// <summary>
      /// Calculate the critical value for the Student's t-distribution such that the probability 
      /// that an observed t-statistic falls left of the critical value (left tailed) is P.
      /// </summary>
      /// <param name="P"></param>
      /// Probability that the observed t-statistic value falls left of the critical value, where P in (0,1).
      public double CriticalValueLeftOneSided(double P)
         {var ff = new RealValuedFunction((double x) => (P-EvaluateCumulative(x)));
          // The root is searched only in [-100, 0], so P must be below 0.5 for a root to exist;
          // tails beyond -100 cannot be represented.
          return RootFinder.Bisection(ff, -100, 0, 0.00000001);
         }


      /// <summary>
      /// Calculate the critical value for the Student's t-distribution such that the probability 
      /// that an observed t-statistic falls right of the critical value (right tailed) is P.
      /// </summary>
      /// <param name="P"></param>
      /// Probability that the observed t-statistic will be greater than the critical value, where P in (0,1).
      public double CriticalValueRightOneSided(double P)
         {var ff = new RealValuedFunction((double x) => (1 - EvaluateCumulative(x)-P));
          // The root is searched only in [0, 100], so P must be below 0.5.
          return RootFinder.Bisection(ff, 0, 100, 0.00000001);
         }


      /// <summary>
      /// Calculate the critical value for the Student's t-distribution such that the probability 
      /// that an observed t-statistic falls left of the critical value (left tailed) is P.
      /// </summary>
      /// <param name="P"></param>
      /// Probability that the observed t-statistic value falls left of the critical value, where P in (0,1).
      public double CriticalValueLeftTwoSided(double P)
         {return CriticalValueLeftOneSided(P/2.0);}


      /// <summary>
      /// Calculate the critical value for the Student's t-distribution such that the probability 
      /// that an observed t-statistic falls right of the critical value (right tailed) is P.
      /// </summary>
      /// <param name="P"></param>
      /// Probability that the observed t-statistic value falls left of the critical value, where P in (0,1).
      public double CriticalValueRightTwoSided(double P)
         {return CriticalValueRightOneSided(P/2.0);}
   }
}

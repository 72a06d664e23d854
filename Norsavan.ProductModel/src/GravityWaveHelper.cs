using System;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.HPC;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
  /// <summary>
  /// This helper class contains methods which can be used to compute basic properties of fluid waves,
  /// such as wave number (direction and magnitude), frequency (or angular frequency or omega) , wavelength, period,
  /// effect of depth and gravity, phase and group velocities, etc.
  /// </summary>
  public static class GravityWaveHelper
  {
    #region handy utility methods
    /// <summary>
    /// Computes the frequency from the period.
    /// </summary>
    /// <param name="period">The period.</param>
    /// <returns>omega == 2PI / T</returns>
    public static double Frequency(double period)
    {
      return 2 * Math.PI / period;
    }

    /// <summary>
    /// Computes the period given the angular frequency, omega.
    /// </summary>
    /// <param name="omega">Frequency</param>
    /// <returns>T = 2PI / omega</returns>
    public static double Period(double omega)
    {
      return 2 * Math.PI / omega;
    }

    /// <summary>
    /// Computes the wave number from the wavelength.
    /// </summary>
    /// <param name="lambda">The wavelength</param>
    /// <returns>k = 2PI / lambda</returns>
    public static double WaveNumber(double lambda)
    {
      return 2 * Math.PI / lambda;
    }

    /// <summary>
    /// Computes the wavelength from the given wave number.
    /// </summary>
    /// <param name="waveNumber">The wave number, k = 2PI / lambda</param>
    /// <returns>lambda = 2PI / k</returns>
    public static double Wavelength(double waveNumber)
    {
      return 2 * Math.PI / waveNumber;
    }
    #endregion

    #region Linear Wave Methods

    /// <summary>
    /// Computes the linear wave frequency, omega, from the given wave number, gravity, and wave height, h.
    /// </summary>
    /// <param name="k">The wave number</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>
    /// omega = sqrt(k * g) for infinite depth which is equivalent to sqrt(2*PI*g/lambda) by substituting 2*PI/lambda for wave number.
    /// omega = sqrt(k * g * TanH(k*h) for finite depth
    /// 
    /// the three methods used, in sequence of large to small k*h treats deep, intermediate, and shallow waves.
    /// </returns>
    public static double LinearFrequency(double k, double g, double h = Double.PositiveInfinity)
    {
      // kh selects the formula: above 10 tanh(kh) is taken as 1, below 0.001 it is taken as kh.
      // With h left infinite kh is infinite and the deep form is always used, except k = 0 where 0
      // * infinity is NaN and the intermediate form runs.
      double kh = k * h;
      if (kh > 10)
        return LinearFrequencyDeep(k, g);
      if (kh < .001)
        return LinearFrequencyShallow(k, g, h);
      return LinearFrequencyIntermediate(k, g, h);
    }

    /// <summary>
    /// Computes the linear wave frequency, f, from the given wave number, k, gravity, g, in infinite depth.
    /// </summary>
    /// <param name="k">The wave number</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <returns>omega = sqrt(k * g)</returns>
    public static double LinearFrequencyDeep(double k, double g)
    {
      return Math.Sqrt(k * g);
    }

    /// <summary>
    /// Computes the linear wave frequency, f, from the given wave number, k, gravity, g, and depth, h in intermediate depth.
    /// </summary>
    /// <param name="k">The wave number</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>omega = sqrt(k * g * TanH(k*h)</returns>
    public static double LinearFrequencyIntermediate(double k, double g, double h)
    {
      return Math.Sqrt(k * g * Math.Tanh(k * h));
    }

    /// <summary>
    /// Computes the linear wave frequency, f, from the given wave number, k, gravity, g, and depth, h, in shallow depth.
    /// </summary>
    /// <param name="k">The wave number</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>omega = k*sqrt(h * g)</returns>
    public static double LinearFrequencyShallow(double k, double g, double h)
    {
      // Equivalent to k * sqrt(g * h), the nondispersive shallow-water limit.
      return Math.Sqrt(k * k * g * h);
    }

    /// <summary>
    /// Computes the wave number for the linear wave from the given frequency, gravity, and depth value.
    /// </summary>
    /// <param name="omega">The frequency, omega</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns></returns>
    public static double LinearWaveNumber(double omega, double g, double h = Double.PositiveInfinity)

    {
      // The value returned is some compromise between the Deep and Shallow wave solution,
      // and should provide a more general solution, particularly when comining spectra which may have different
      // wave numbers for the same frequencies due to trending towards deep, intermediate, or shallow waves.
      // The higher the value of h or omega, the closer the value returned approximates the deep case,
      // whereas the lower the value of h or omega, the closer the value returned approximates the shallow case.

      double kDeep = LinearWaveNumberDeep(omega, g);
      // The depth h is ignored only when infinite; any finite h, however large, goes through the
      // blended formula.
      if (Double.IsPositiveInfinity(h))
        return kDeep;
      //  return the value which equates to a compromise between deep and shallow wave numbers given the wave height.
      double kH = Math.Pow(kDeep * h, 0.75);
      // k = kDeep * coth((kDeep h)^0.75)^(2/3), an explicit approximation; it tends to kDeep for
      // large kDeep h. Example: kDeep h = 1 gives about 1.19 * kDeep.
      return kDeep * Math.Pow(1 / Math.Tanh(kH), 2 / 3.0);
    }

    public static double LinearWaveNumberDeep(double omega, double g)
    {
      return omega * omega / g;
    }

    public static double LinearWaveNumberIntermediate(double omega, double g, double h)
    {
      double kDeep = omega * omega / g;
      double kH = Math.Pow(kDeep * h, 0.75);
      return kDeep * Math.Pow(1 / Math.Tanh(kH), 2 / 3.0);
    }

    public static double LinearWaveNumberShallow(double omega, double g, double h)
    {
      // This returns omega / sqrt(g * h), the inverse of LinearFrequencyShallow.
      return omega / Math.Sqrt(g * h);
    }

    /// <summary>
    /// Computes the linear wave period given the given wave number, gravity, and wave height.
    /// </summary>
    /// <param name="k">The wave number</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>T = 2*Pi / frequency</returns>
    public static double LinearPeriod(double k, double g, double h = Double.PositiveInfinity)
    {
      double omega = LinearFrequency(k, g, h);
      return 2.0 * Math.PI / omega;
    }

    /// <summary>
    /// The deep water wavelength of a linear wave of circular frequency omega under standard
    /// gravity, 2πg/ω².
    /// </summary>
    public static double LinearWavelength(double omega)
    {
      return LinearWavelength(omega, Gravity.StandardG);
    }

    /// <summary>
    /// Computes the linear wavelength from the given angular frequency, gravity, and wave height, h.
    /// </summary>
    /// <param name="omega">The angular frequency</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>lambda = 2 * Pi / wavenumber</returns>
    public static double LinearWavelength(double omega, double g, double h = Double.PositiveInfinity)
    {
      double k = LinearWaveNumber(omega, g, h);
      return 2.0 * Math.PI / k;
    }

    #endregion // linear wave methods

    #region methods for fifth order stokes wave
    /// <summary>
    /// Computes the wave number at coord for a fifth order stokes wave given omega and complex amplitude.
    /// </summary>
    public static double StokesWaveNumber(double omega, double amplitude, double gravity)
    {
      // build coefficient vector
      double[] coefs = new double[4];
      // 0th
      coefs[0] = amplitude * amplitude * gravity;
      // 1st
      coefs[1] = 0.0;
      // 2nd
      coefs[2] = gravity;
      // 3rd
      coefs[3] = -omega * omega;

      // find roots of polynomial (eigenvalues, AKA poles)
      Complex[] roots = Utility.FindPolynomialRoots(coefs);
      double retVal = 0.0;
      // find the real root in the solution
      for (int i = 0; i < roots.Length; ++i)
      {
        // If several roots are real, the last one found wins; if none are, zero is kept and
        // StokesLambda divides by zero.
        if (MathUtil.IsZero(roots[i].Imaginary))
          retVal = roots[i].Real;
      }
      return Math.Abs(retVal);
    }

    /// <summary>
    /// Computes the wave length at coord for a fifth order stokes wave given omega and complex amplitude.
    /// </summary>
    /// <returns>the wavelengh at coord</returns>
    public static double StokesLambda(double omega, double amplitude, double gravity)
    {
      return 2 * Math.PI / StokesWaveNumber(omega, amplitude, gravity);
    }

    /// <summary>
    /// Computes the frequency at coord for a fifth order stokes wave given wave number and complex amplitude.
    /// </summary>
    public static double StokesOmega(double waveNumber, double amplitude, double gravity)
    {
      return Math.Sqrt(waveNumber * gravity * (1.0 + Math.Pow(waveNumber * amplitude, 2.0)));
    }
    #endregion

    #region phase and group velocities
    /// <summary>
    /// Computes the phase velocity from the angular frequency and wave number.
    /// </summary>
    /// <param name="omega">The angular frequency</param>
    /// <param name="k">The wave number</param>
    /// <returns>omega / k</returns>
    public static double PhaseVelocity(double omega, double k)
    {
      return omega / k;
    }

    /// <summary>
    /// Computes the phase velocity from the given wave number, gravity, and wave height, h.
    /// </summary>
    /// <param name="k">The wave number</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>sqrt(g / k * Tanh(k * h)</returns>
    public static double PhaseVelocity(double k, double g, double h)
    {
      // The deep limit is taken only for infinite h, since tanh(infinity) is handled here
      // explicitly.
      if (Double.IsPositiveInfinity(h))
        return Math.Sqrt(g / k);
      return Math.Sqrt(g / k * Math.Tanh(k * h));
    }

    /// <summary>
    /// Computes the group velocity of the  from the given wave number, gravity, and wave height, h.
    /// </summary>
    /// <param name="k">The wave number</param>
    /// <param name="g">The acceleration of gravity</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>0.5 * sqrt(g / k * Tanh(k * h)) * (1 + k * h * (1 - Tanh(k * h))) / Tanh(k * h))</returns>
    public static double GroupVelocity(double k, double g, double h)
    {
      double c = PhaseVelocity(k, g, h);
      if (Double.IsPositiveInfinity(h))
        return 0.5 * c;
      double k3 = Math.Tanh(k * h);
      // cg = 0.5 c (1 + k h (1 - tanh²)/tanh); with a large kh this tends to half the phase speed.
      return 0.5 * c * (1 + k * h * (1 - k3 * k3) / k3);
    }
    #endregion

    public static void ComputeLambdaHeightOmega(
      double lambdaOverL, double hOverLambda,
      double refLength, double g, double h,
      out double lambda, out double height, out double omega)
    {
      lambda = lambdaOverL * refLength;
      height = lambda * hOverLambda;
      // k comes from the scaled wavelength. Example: lambdaOverL 1 with refLength 100 gives lambda
      // 100 and k ≈ 0.0628.
      double k = 2 * Math.PI / lambda;
      omega = LinearFrequency(k, g, h);
    }

    #region frequency encounter methods

    /// <summary>
    /// Computes the encouter frequency of a wave due to the haeding angle the traveling object.
    /// </summary>
    public static double EncounterFrequency(double omega, double speed, double mu, double h = Double.PositiveInfinity)
    {
      double g = Gravity.StandardG;
      // The depth argument is passed on, so the deep-water wave number is used only when h is
      // infinite.
      double k = LinearWaveNumber(omega, g, h);
      // ω_e = ω - k U cos μ; the result can be negative, which EncounterFrequencyAbs folds back.
      double omegae = omega - k * speed * Math.Cos(mu);
      return omegae;
    }

    /// <summary>
    /// Computes the absolute value of the encouter frequency of a wave due to the haeding angle the traveling object.
    /// </summary>
    /// <param name="omega">The frequency of the wave</param>
    /// <param name="speed">The speed that the object is traveling</param>
    /// <param name="mu">The heading that the object is traveling, measured from the direction of the wave</param>
    /// <param name="h">The still fluid level</param>
    /// <returns>abs(EncounterFrequency)</returns>
    public static double EncounterFrequencyAbs(double omega, double speed, double mu, double h = Double.PositiveInfinity)
    {
      return Math.Abs(EncounterFrequency(omega, speed, mu, h));
    }

    /// <summary>
    /// Wave number in encounter domain will be 0 when there is no time periodicity in the spectral energy distribution,
    /// such as when an object travels at a speed, s and heading, mu, such that no time is taken to traverse a wave length,
    /// i.e., the time periodicity of the spectral energy is zero.  This happens when speed times the cosine of mu is zero,
    /// and results in a zero frequency.  This method computes this zero encounter frequency value.
    /// </summary>
    public static double ZeroEncounterFrequency(double speed, double mu)
    {
      double scm = speed * Math.Cos(mu);
      if (MathUtil.IsZero(scm))
        return 0.0;
      // Returns g / (U cos μ), which can be negative when cos μ is negative.
      return Gravity.StandardG / scm;
    }
    #endregion
     
    public static int DetermineRegion(double mu, double speed, double omega)
    {//Region 1 - following sea Region 2 - head sea
      // ω0 = g / |2 U cos μ|, where dω_e/dω vanishes; with U cos μ of zero this is infinity and
      // every finite omega gives 0.
      double omega_zero = Gravity.StandardG / Math.Abs(2 * speed * Math.Cos(mu));
      double omega_two = 2 * omega_zero;
      // Region 0 is up to ω0, 1 up to 2ω0, 2 above; the boundaries belong to the lower region.
      if (omega <= omega_zero)
        return 0;
      else if (omega <= omega_two)
        return 1;
      return 2;
    }
  }
}

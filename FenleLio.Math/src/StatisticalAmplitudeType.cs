namespace FenleLio.Math
{
  public enum StatisticalAmplitudeType
  { 
    /// <summary>
    /// Values are set explicitly and are not ascending, so member order does not match value order.
    /// </summary>
    RMS             = 100, 
    AverageAmplitude= 125, 
    SignificantAmplitude = 200, 
    AverageHighestTenth = 255,
    AverageHighestHundredth = 325, 
    AverageHighestThousandth = 385,
    ExpectedHighest10Successive = 215,
    ExpectedHighest100Successive = 303,
    ExpectedHighest1000Successive = 372,
    // Named as part 003's callers spell them; the value is the factor on the RMS in percent.
    AmplitudeSignificant = SignificantAmplitude,
    Percent_100 = 100,
    // The amplitude exceeded by one half percent of the amplitudes of a Rayleigh distribution,
    // sqrt(2 ln 200) = 3.26 times the RMS.
    OneHalfPerCent = 326,
    // Not a factor on the RMS: the statistic is unknown or of another kind.
    Unknown = 0,
    Other = 1
  };
}

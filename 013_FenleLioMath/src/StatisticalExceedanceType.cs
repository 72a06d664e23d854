namespace FenleLio.Math
{
  /// <summary>
  /// Probability is first and is therefore the default; events-per-time members differ only in time
  /// unit.
  /// </summary>
  public enum StatisticalExceedanceType
  { 
    Probability,      // Exceedance describe in terms of probability
    Percentage,       // Exceedance described in terms of percentage
    EventsPerSecond,  // Exceedance described in terms of events per second.
    EventsPerMinute,  // Exceedance described in terms of events per minute.
    EventsPerHour,    // Exceedance described in terms of events per hour.
    // Named as part 003's callers spell them.
    EncounterProbability, // Exceedance described as a probability per encounter.
    PercentTimeIsOver,    // Exceedance described as the percentage of time over the limit.
    PercentIncidence,     // Exceedance described as a percentage incidence.
    PercentRuns           // Exceedance described as a percentage of runs.
  };
}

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
    EncounterProbability, // Exceedance described as a probability per encounter, in percent.
    PercentTimeIsOver,    // Exceedance described as the percentage of time over the limit.
    PercentRuns,          // Exceedance described as a percentage of runs.
    FractionOfTime,       // Exceedance described as the fraction of time over the limit.
    DeadTime,             // Exceedance described as the probability of being over the limit.
    DeadTimePercent,      // Exceedance described as the percentage of time over the limit.
    Expected,             // Exceedance described as the expected number of events.
    Exponential,          // Exceedance described by an exponential rate model.
    PercentIncidence = EncounterProbability, // Percentage of persons or encounters affected.
    Percent = Percentage,
    Exceeds = DeadTime,
    CyclesPerSecond = EventsPerSecond,
    CyclesPerMinute = EventsPerMinute,
    CyclesPerHour = EventsPerHour
  };
}

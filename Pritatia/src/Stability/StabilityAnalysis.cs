namespace Pritatia.Stability
{
    /// <summary>
    /// Kinds of stability simulation the commands create.
    /// </summary>
    public static class StabilityAnalysis
    {
        public enum SimulationType
        {
            Hydrostatics,
            RightingArms
        }
    }
}

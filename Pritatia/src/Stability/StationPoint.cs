namespace Pritatia.Stability
{
    /// <summary>
    /// The immersed area and girth of the hull section at one station.
    /// </summary>
    public class StationPoint : IStationData
    {
        public StationPoint(double location, double immersedArea, double immersedGirth)
        {
            Location = location;
            ImmersedArea = immersedArea;
            ImmersedGirth = immersedGirth;
        }

        public double Location { get; set; }

        public double ImmersedArea { get; set; }

        public double ImmersedGirth { get; set; }
    }
}

namespace Pritatia.Stability
{
    /// <summary>
    /// One station of a sectional-area curve: its longitudinal location and the immersed area and
    /// girth of the hull section there.
    /// </summary>
    public interface ISectionalPoint
    {
        double Location { get; }

        double ImmersedArea { get; }

        double ImmersedGirth { get; }
    }
}

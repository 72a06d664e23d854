namespace Pritatia.Geometry
{
    /// <summary>
    /// The three views of a lines plan: body plan (frames), plan and profile.
    /// </summary>
    public enum PlaneType
    {
        Frame,
        Plan,
        Profile
    }
}

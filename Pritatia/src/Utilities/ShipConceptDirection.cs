namespace Pritatia.Utilities
{
    /// <summary>
    /// A world axis direction named by the ship direction it stands for when the model is drawn in
    /// the default orientation (bow toward +X, port toward +Y, up toward +Z).
    /// </summary>
    public enum ShipConceptDirection
    {
        ShipForward,
        ShipAft,
        ShipPort,
        ShipStarboard,
        ShipVertical,
        ShipVerticalReversed
    }
}

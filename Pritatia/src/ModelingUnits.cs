namespace Pritatia
{
    /// <summary>Length units a hull assistant writes its geometry in (its inputs are in meters).</summary>
    public enum ModelingUnits
    {
        Meters,
        Millimeters,
        Centimeters,
        Feet,
        Inches
    }
}

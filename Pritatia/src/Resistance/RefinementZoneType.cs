namespace Pritatia.Resistance
{
    /// <summary>
    /// Shape of a CFD mesh refinement zone.
    /// </summary>
    public enum RefinementZoneType
    {
        BoundingBox,
        Cylinder
    }
}

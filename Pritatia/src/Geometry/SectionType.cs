namespace Pritatia.Geometry
{
    /// <summary>
    /// The kinds of hull section and hull line the plug-in draws and measures.
    /// </summary>
    public enum SectionType
    {
        Station,
        Buttock,
        WaterLine,
        Diagonal,
        Cant,
        Incline,
        Sheer,
        Chine,
        HardChine,
        Round,
        KeelLine,
        Stem,
        Bow,
        Forward,
        Midship,
        Aft,
        HullSection,
        OffsetSection,
        Orca,

        /// <summary>Same as <see cref="WaterLine"/>.</summary>
        Waterline = WaterLine
    }
}

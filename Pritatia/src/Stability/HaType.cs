namespace Pritatia.Stability
{
    /// <summary>
    /// The kind of heeling arm a criterion applies. The heeling-arm form maps its tabs (wind,
    /// icing, lifting, pulling, crowding, turning, custom) onto the values 1 to 7 in this order.
    /// </summary>
    public enum HaType
    {
        Undefined,
        wind,
        icing,
        lifting,
        towLinePull,
        crowding,
        turning,
        custom,
        Intact
    }
}

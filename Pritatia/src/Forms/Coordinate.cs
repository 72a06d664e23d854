namespace Pritatia.Forms
{
    /// <summary>
    /// The coordinates a move applies to.
    /// </summary>
    public enum Coordinate
    {
        All,
        X,
        Y,
        Z
    }
}

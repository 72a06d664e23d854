namespace Pritatia.Stability
{
    /// <summary>
    /// Named angles a limit can refer to instead of a number: where the righting arm peaks, where
    /// the hull first floods, where stability vanishes, and where the heeling arm crosses it.
    /// </summary>
    public enum LimitAngle
    {
        MaxGZ,
        Flooding,
        Vanishing,
        Equilibrium,
        SecondIntercept
    }
}

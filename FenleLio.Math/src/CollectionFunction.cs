namespace FenleLio.Math
{
    /// <summary>
    /// Delegate used by AdvancedList3 and RunningCollection
    /// with the Function mechanism.
    /// </summary>
    /// <param name="input">The value of the knot point</param>
    /// <returns>A value to use as a data point in an advanced list.</returns>
    public delegate double CollectionFunction(double input);
}

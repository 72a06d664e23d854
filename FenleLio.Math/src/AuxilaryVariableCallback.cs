namespace FenleLio.Math
{
    /// <summary>
    /// Callback that computes the value of an auxilary variable from a state.
    /// </summary>
    /// <param name="state">The state to compute the value from.</param>
    /// <returns>The computed value.</returns>
    public delegate object AuxilaryVariableCallback(IState state);
}

namespace FenleLio.Math
{
  /// <summary>
  /// A Delegate for real valued functions.
  /// </summary>
  /// <param name="x">The function variable.</param>
  /// <returns>The function value.</returns>
  public delegate double RealValuedFunction(double x);
}

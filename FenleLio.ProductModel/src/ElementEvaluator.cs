namespace FenleLio.ProductModel
{
  /// <summary>
  /// Produces the value of an element on demand.
  /// </summary>
  public delegate T ElementEvaluator<T>();
}

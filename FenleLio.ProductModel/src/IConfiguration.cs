namespace FenleLio.ProductModel
{
  /// <summary>
  /// A configuration of a behavior in a component.
  /// </summary>
  public interface IConfiguration<T>
  {
    /// <summary>
    /// Gets the value of the configuration.
    /// </summary>
    T Component
    {
      // The configured value of type T.
      get;
    }
  }
}

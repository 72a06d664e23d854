namespace FenleLio.ProductModel.Language
{
  /// <summary>
  /// Texts shown by the product model in property grids.
  /// </summary>
  public static class Strings
  {
    /// <summary>
    /// The property grid category of the empirical fluid dynamics (EFD) settings.
    /// </summary>
    public const string _Category_EFD = "EFD";
  }
}

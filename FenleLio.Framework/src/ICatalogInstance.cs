using System.ComponentModel;

namespace FenleLio.Framework
{
		/// <summary>
		/// Interface used to define the catalog instance.
		/// </summary>
		/// <typeparam name="T">Can typically have the values of Material, CrossSection, Tower  or Geometry.</typeparam>
  public interface ICatalogInstance<T> : IReferenceable, INotifyPropertyChanged where T : IReferenceable
  {
    /// <summary>
    /// Gets or sets the catalog data.
    /// </summary>
    T CatalogData { get; set; }
  }
}

using System.Reflection;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// An interface supporting budget management for <see cref="ISystem"/>.  Classes implementing
  /// this interface must be usable as a node in a <see cref="IAccountTaxonomy"/> (e.g, <see cref="ITaxon"/>.
  /// In addition they need to support persistence (e.g., <see cref="IPersistable"/>
  /// and provide a method to estimate the cost to complete a budget line item.
  /// </summary>
  [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = false)]
  public interface IAccount
  {
    /// <summary>
    /// Returns the parent system for this account.
    /// </summary>
    ISystem Owner
    {
      // The system that owns this account.
      get;
    }

    /// <summary>
    /// Returns the estimator used by this budget.
    /// </summary>
    IEstimator Estimator
    {
      // Evaluates the cost estimate for this account.
      get;
    }
  }
}

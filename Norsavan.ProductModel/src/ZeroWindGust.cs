using FenleLio.Framework;

namespace Norsavan.ProductModel {
  /// <summary>
  /// Wind gust model that always evaluates to zero.
  /// </summary>
  public class ZeroWindGust : PersistableBase, IWindGust {
    /// <summary>
    /// Evaluate always returns zero and PhaseSeed ignores assignments, so the seed is always 0.
    /// </summary>
    public ZeroWindGust () {
    }
    public double Evaluate(double time, double z, double Uz, double uStar) {
      return 0;
    }
    public int PhaseSeed
    {
      get { return 0; }
      set {}
    }
  }
}

using FenleLio.Math;
namespace Norsavan.ProductModel
{
  /// <summary>
  /// IState encapsulating event args
  /// </summary>
  public class RigidBodyStateEventArgs
  {
    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="state">state</param>
    public RigidBodyStateEventArgs(IState state)
    {
      // The state is set once here; the private setter keeps it fixed afterwards.
      State = state;
    }

    /// <summary>
    /// Read-only state variable
    /// </summary>
    public IState State
    {
      get;
      private set;
    }
  }
}

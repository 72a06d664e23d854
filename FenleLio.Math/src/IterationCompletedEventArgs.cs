using System;
using System.Collections.Generic;

namespace FenleLio.Math
{
  /// <summary>
  /// Event data for a completed optimizer iteration.
  /// </summary>
  public class IterationCompletedEventArgs : EventArgs
  {
    private IList<double> _stateVector;

    /// <summary>
    /// Constructor for IterationCompletedEventArgs class.  This object is used as the
    /// EventArgs parameter of the NotifyIterationCompleted event for the Optimizer class
    /// and its subclasses.
    /// </summary>
    /// <param name="stateVector">
    /// The vector of state variable values at the most recently completed iteration.
    /// </param>
    public IterationCompletedEventArgs(IList<double> stateVector)
    {
      // The list is stored by reference and is not copied.
      _stateVector = stateVector;
    }

    /// <summary>
    /// Get the vector of state variable values at the most recently completed iteration.
    /// </summary>
    public IList<double> StateVector
    {
      get
      {
        return _stateVector;
      }
    }
  }
}

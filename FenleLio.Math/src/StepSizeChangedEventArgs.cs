using System;

namespace FenleLio.Math
{
  /// <summary>
  /// Event data for a change of the step size.
  /// </summary>
  public class StepSizeChangedEventArgs : EventArgs
  {
    /// <summary>
    /// The event data only reports the two step sizes; it does not check or limit them.
    /// </summary>
    public StepSizeChangedEventArgs(double oldStepSize, double newStepSize)
    {
      _oldStepSize = oldStepSize;
      _newStepSize = newStepSize;
    }

    /// <summary>
    /// Retrieve the step size prior to the step size change
    /// </summary>
    public double OldStepSize
    {
      get
      {
        return _oldStepSize;
      }
    }

    /// <summary>
    /// Retrieve the step size after to the step size change
    /// </summary>
    public double NewStepSize
    {
      get
      {
        return _newStepSize;
      }
    }

    private double _oldStepSize;
    private double _newStepSize;
  }
}

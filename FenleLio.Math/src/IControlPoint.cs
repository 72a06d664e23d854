using System.Collections.Generic;

namespace FenleLio.Math
{
    /// <summary>
    /// ControlPoint is a data point with a domain that are pulled to a specific point value.
    /// 
    /// Implement this interface to use Blossoms with your special control point value classes.
    /// </summary>
    public interface IControlPoint<T>
    {
        /// <summary>
        /// Scales the current ControlPoint by the supplied scalar.
        /// </summary>
        /// <param name="scale">Scalar amount to multiply the control point by.</param>
        /// <returns>A new control point with the magnitude scaled by the scalar.</returns>
        T ScalarMultiply(double scale);
        /// <summary>
        /// Adds the current control point with the supplied control point.
        /// </summary>
        /// <param name="other">Control point that is different from this ControlPoint.</param>
        /// <returns></returns>
        T Add(T other);
        /// <summary>
        /// Creates a new collection
        /// </summary>
        /// <returns>The current value of the range for this ControlPoint.</returns>
        IList<double> GetRangeValues();
        /// <summary>
        /// Sets the range value list for this ControlPoint.
        /// </summary>
        /// <param name="range">Range value list to assign this ControlPoint.</param>
        /// <returns>The ControlPoint assigned.</returns>
        T SetRangeValues(IList<double> range);
    }
}

/*
 * Delegate for any function mapping a double to a double.
 */
namespace FenleLio.Framework
{
    public delegate double RealValuedFunction(double x);
}

/*
 * Three-way outcome where ConditionalPass, value 2, sits beside Pass and Fail.
 */
namespace FenleLio.Framework
{
    public enum SuccessType
    {
        Pass,
        Fail,
        ConditionalPass
    }
}

/*
 * Extension that prefixes a message with the object's full type name, or returns the message
 * unchanged when the object is null.
 */
namespace FenleLio.Framework.Utilities
{
  public static class ExceptionStringHelper
  {
    public static string FormatExceptionString(this object thrower, string message)
    {
      if (thrower != null)
      {
        return string.Format("{0}: {1}", thrower.GetType().FullName, message);
      }
      return message;
    }
  }
}

/*
 * Console tracing helpers that all share one static switch, plus a formatter for exception chains.
 * Because of Conditional("TRACE"), the Write and WriteLine calls are kept only where the calling
 * code is compiled with TRACE defined. Where they are kept, SuppressConsoleOutput still silences
 * them at run time.
 */
using System;
using System.Security.Cryptography;

namespace FenleLio.Framework.Utilities
{
  public class Debug
  {
    /// <summary>
    /// Static, so setting it silences every caller in the process until it is set back.
    /// </summary>
    static bool _suppressConsoleOutput;

    private Debug() { _suppressConsoleOutput = false; }

    public static bool SuppressConsoleOutput
    {
      get { return _suppressConsoleOutput; }
      set { _suppressConsoleOutput = value; }
    }

    /// <summary>
    /// Turns console output back on.
    /// </summary>
    public static void ResetInstance()
    {
      SuppressConsoleOutput = false;
    }

    /// <summary>
    /// Where the calling code lacks TRACE, the compiler drops the call and does not evaluate its
    /// arguments.
    /// </summary>
    [System.Diagnostics.Conditional("TRACE")]
    public static void WriteLine(object value)
    {
      if (!_suppressConsoleOutput)
      {
        Console.WriteLine(value);
      }
    }

    [System.Diagnostics.Conditional("TRACE")]
    public static void WriteLine(string message)
    {
      if (!_suppressConsoleOutput)
      {
        Console.WriteLine(message);
      }
    }

    [System.Diagnostics.Conditional("TRACE")]
    public static void Write(string message)
    {
      if (!_suppressConsoleOutput)
      {
        Console.Write(message);
      }
    }

    [System.Diagnostics.Conditional("TRACE")]
    public static void WriteLine(object value, string category)
    {
      if (!_suppressConsoleOutput)
      {
        // The category goes first, so category "IO" with value 5 prints "IO: 5".
        Console.WriteLine(string.Format("{0}: {1}", category, value));
      }
    }

    [System.Diagnostics.Conditional("TRACE")]
    public static void WriteLine(string message, string category)
    {
      if (!_suppressConsoleOutput)
      {
        Console.WriteLine(string.Format("{0}: {1}", category, message));
      }
    }

    public static string FormatException(string location, Exception e)
    {
      // Each inner exception is formatted recursively and appended after its outer one, with its
      // location prefixed by "Inner Exception - ". A two-level chain thrown at "Load" ends with
      // "Inner Exception - Load".
      string message = String.Format("Exception {0} thrown at {1}: {2} \r\n***StackTrace:\r\n{3}",
        e.GetType().Name, location, e.Message, e.StackTrace) + "\r\n";

      if (e.InnerException != null)
        message += FormatException("Inner Exception - " + location, e.InnerException) + "\r\n";

      return message;
    }

    [System.Diagnostics.Conditional("TRACE")]
    public static void WriteException(string location, Exception e)
    {
    }

  }
}

using System;

namespace FenleLio.Framework.Utilities
{
  /// <summary>
  /// UniqueString is a complicated way of creating a unique string - it's just
  /// used for writing to files, as a way to permute the name of the file so that
  /// it will not collide with other files.
  /// </summary>
  public static class UniqueString
  {
    /// <summary>
    /// Generate a unique string based on the current time and a GUID.
    /// </summary>
    /// <returns></returns>
    public static string Generate()
    {
      // The product of 16 bytes plus one overflows long and wraps silently in the default
      // unchecked context, so the result can be negative. Uniqueness rests only on the guid's
      // randomness and the clock.
      long product = 1;
      foreach (byte b in Guid.NewGuid().ToByteArray())
      {
        product *= (b + 1); // Add one so that there isn't a chance of multiplying by zero and getting zero.
      }
      // Formatting a negative long with "x" gives its two's-complement hex, 16 digits.
      return string.Format("{0:x}", product - DateTime.Now.Ticks);
    }
  }
}

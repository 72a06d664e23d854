/*
 * Any platform the runtime reports as Unix returns true, including Unix-like systems other than
 * Linux.
 */
using System;

namespace FenleLio.Framework.Utilities
{
  public static class RunningOn
  {
    public static bool Linux()
    {
      switch (Environment.OSVersion.Platform)
      {
        case PlatformID.Unix:
          return true;
        default:
          return false;
      }
    }
  }
}

/*
 * Lets a monitor lock be held in a using block: Lock or the object constructor enters the monitor,
 * and Dispose exits it. The stored lock object also serves as the held state, with null meaning
 * nothing is held.
 */
using System;
using System.Threading;

namespace FenleLio.Framework.Utilities
{
  public class TraceLock : IDisposable
  {
    private object _objLock;

    #region IDisposable Members

    public static TraceLock Lock(object objLock)
    {
      return new TraceLock(objLock);
    }

    public static object IDLock(string name, object objLock)
    {
      return objLock;
    }

    public TraceLock()
    {
    }

    public TraceLock(object objLock)
    {
      this.AcquireLock(objLock);
    }

    public void Dispose()
    {
      this.ReleaseLock();
    }

    #endregion

    #region Lock/Release Methods

    public void ReleaseLock()
    {
      if (this.HasLock)
      {
        Monitor.Exit(_objLock);
        // Clearing the field makes a second Dispose or ReleaseLock do nothing.
        _objLock = null;
      }
    }

    public void AcquireLock(object lockObj)
    {
      // Reacquiring lock not supported
      if (this.HasLock)
        throw new Exception("The TraceLock class cannot acquire a new lock without releasing the old lock.");

      _objLock = lockObj;
      Monitor.Enter(_objLock);
    }

    /// <summary>
    /// Records the lock without entering the monitor, so the caller must already hold it; otherwise
    /// the later Monitor.Exit throws.
    /// </summary>
    public void Manage(object lockObj)
    {
      if (this.HasLock)
        throw new Exception("The TraceLock class cannot acquire a new lock without releasing the old lock.");
      _objLock = lockObj;
    }

    #endregion

    public bool HasLock
    {
      get { return _objLock != null; }
    }
  }
}

using System;

using FenleLio.Framework.Business;

namespace FenleLio.Framework.Client
{
  //===========================================================================
  /// <summary>
  /// This class cancels the command stack which constist of all commands whose 
  /// execution is currently pending user arguments.  The execution of these
  /// commands is remembered in this way so that piecemeal interleaving of
  /// command grist is possible.
  /// </summary>
  //===========================================================================
  [CLSCompliant(true)]
  public class CancelCommand : CommandBase
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public CancelCommand() 
    {
      _currentArgumentIndex = 0;
    }

    public override System.Object Execute()
    {
      try
      {
        // Only the pending chain is dropped. The undo and redo history is untouched.
        CommandMgr.Singleton.ClearCommandStack();
       }
      catch ( Exception e )
      {
        throw new InvalidOperationException( "Unable to cancel command stack. ", e );
      }

      return null;
    }
  }
}

/*
 * Asks one yes/no question and, only when the answer is true, clears the message log through the
 * command's context; otherwise Execute does nothing and returns null.
 */
using System;

using FenleLio.Framework.Business;

namespace FenleLio.Framework.Client
{
  //===========================================================================
  /// <summary>
  /// This class clears the message log box on the user interface.
  /// </summary>
  //===========================================================================
  [CLSCompliant(true)]
  public class ClearMessageLogCommand : CommandBase
  {
    // Command Arguments
    private BooleanCommandArgument _answerArg;

    public ClearMessageLogCommand()
    {
      // The default of false means that accepting the default at the prompt leaves the log
      // untouched.
      _answerArg = new BooleanCommandArgument( "Clear Log", "Do you want to clear the message log (true/false):", false );
      AddArgument( _answerArg );
      _currentArgumentIndex = 0;
    }

    public override System.Object Execute()
    {
      // Execute uses _context, so it refuses to run before the command has been initialized.
      if ( !IsInitialized )
      {
        throw new InvalidOperationException( "Cannot execute an uninitialized command." );
      }

      try
      {
        if ( _answerArg.Value == true )
          _context.ClearMessageLog();
      }
      catch ( Exception e )
      {
        throw new InvalidOperationException( "Unable to clear the message log. " + e.Message );
      }

      return null;
    }
  }
}

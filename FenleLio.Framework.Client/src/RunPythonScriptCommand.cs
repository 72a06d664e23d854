/*
 * Prompts for the path of a script file, with python.py as the default, and during validation
 * checks that the file exists. On Execute it reads the whole file and runs it through a DLRHost
 * created for the command's context. The host's string result becomes the command's result.
 */
using System;
using System.IO;

using FenleLio.Framework.Business;
using FenleLio.Framework.Data;
using FenleLio.Scripting;

namespace FenleLio.Framework.Client
{
  //===========================================================================
  /// <summary>
  /// This class runs a Python script file through the scripting host and
  /// returns the result of the execution.
  /// </summary>
  //===========================================================================
  [CLSCompliant(true)]
  public class RunPythonScriptCommand : CommandBase
  {
    // Command Arguments
    private StringCommandArgument _fileNameArg;

    /// <summary>
    /// Constructor
    /// </summary>
    public RunPythonScriptCommand()
    {
      _fileNameArg = new StringCommandArgument( "Script", "Enter python script to run:", "python.py" );
      AddArgument( _fileNameArg );
      _currentArgumentIndex = 0;
    }

    public override ArgumentValidationResultCollection ValidateArguments()
    {
      ArgumentValidationResultCollection resultCollection = base.ValidateArguments();

      // The existence check runs only if base validation passed, so an earlier failure keeps the
      // base's message. A relative path is resolved against the process's current directory.
      if ( resultCollection[ _fileNameArg.Name ].IsValid )
      {
        if ( !File.Exists( _fileNameArg.Value ) )
        {
          resultCollection[ _fileNameArg.Name ].IsValid = false;
          resultCollection[ _fileNameArg.Name ].Message = "Specified script does not exist.";
        }
      }

      return resultCollection;
    }

    public override System.Object Execute()
    {
      String execResult = String.Empty;

      if ( !IsInitialized )
      {
        throw new InvalidOperationException( "Cannot execute an uninitialized command." );
      }

      try
      {
        DLRHost host = DLRHost.CreateDLRHost( _context );
        string script = File.ReadAllText( _fileNameArg.Value );
        execResult = host.Execute( script );
      }
      catch ( Exception e )
      {
        // Read errors and script errors, including a file removed after validation, are wrapped
        // here with the original exception kept as the inner exception.
        throw new InvalidOperationException( "Script failed to run successfully. ", e );
      }

      return execResult;
    }
  }
}

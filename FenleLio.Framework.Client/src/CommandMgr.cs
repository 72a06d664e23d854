using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using FenleLio.Scripting;


namespace FenleLio.Framework.Client
{
  //===========================================================================
  /// <summary>
  /// This is a singleton class in that there is one instance of this class 
  /// per process. This class is responsible for managing the processing of 
  /// user-entered commands. This class keeps track of available commands, 
  /// undo and redo stacks, and the result of the last command that was run.
  /// </summary>
  //===========================================================================
  [CLSCompliant( false )]
  public class CommandMgr
  {
    #region CommandMgr Singleton Implementation
    //-------------------------------------------------------------------------
    /// <summary>
    /// This is the singleton instance of the CommandMgr class.
    /// </summary>
    //-------------------------------------------------------------------------
    private static CommandMgr _singleton; 

    //-------------------------------------------------------------------------
    /// <summary>
    /// Meyers Singleton.
    /// Gets the single instance of this class.
    /// </summary>
    //-------------------------------------------------------------------------
    public static CommandMgr Singleton
    {
      get
      {
        // The lazy creation takes no lock. Two threads reaching this check together could each
        // build a separate instance, so the first access should happen on one thread.
        if ( _singleton == null )
        {
          _singleton = new CommandMgr();
        }
        return _singleton;
      }
    }

    #endregion

    #region Private Implementation
    
    private IContext _context;

    /// <summary>
    /// Tracking information for the undo operation.
    /// </summary>
    private Stack _undoStack;

    /// <summary>
    /// Tracking information for the redo operation.
    /// </summary>
    private Stack _redoStack;

    private Stack _pendingStack;

    /// <summary>
    /// Result of the most recently executed command.
    /// </summary>
    private Object _result;

    private ICommand _currentCmd;

    private SortedList<string, ICommand> _availableCommands;

    private bool _isExecuting;

    private ExceptionManager _exceptionManager;

    private DLRHost _host;

    #endregion

    //-------------------------------------------------------------------------
    /// <summary>
    /// The only constructor for this class. Because this is a Singleton
    /// (Meyers version), it is private. The instance of this class may
    /// be accessed via the Singleton property of this class.
    /// </summary>
    //-------------------------------------------------------------------------
    private CommandMgr()
    {
      _context = null;
      _undoStack = new Stack();
      _redoStack = new Stack();
      _pendingStack = new Stack();
      _result = null;
      _currentCmd = null;
      // Command names are matched without regard to case, using the current culture. Registering a
      // name that differs from an existing one only in case counts as a duplicate.
      _availableCommands = new SortedList<string, ICommand>( StringComparer.CurrentCultureIgnoreCase );
      _exceptionManager = ExceptionManager.Singleton;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Event to be raised when CommandStatus is changed
    /// </summary>
    //-------------------------------------------------------------------------
    public event EventHandler CommandStackChanged;

    /// <summary>
    /// Represents the method that will handle the CommandStatusChanged event.
    /// </summary>    
    public delegate void CommandStatusChangedEvent( Object sender, CommandStatusEventArgs e );
    
    //-------------------------------------------------------------------------
    /// <summary>
    /// Event to be raised when CommandStatus is changed.
    /// </summary>
    //-------------------------------------------------------------------------
    [Description( "Event raised when a command changes status." )]
    public event CommandStatusChangedEvent CommandStatusChanged;

    /// <summary>
    /// Context in which commands are being run.
    /// </summary>
    //-------------------------------------------------------------------------
    public IContext Context
    {
      get { return _context; }
      set 
      { 
        _context = value;

        // The scripting host is built only once, from the first context assigned. Assigning a new
        // context later does not rebuild it, so expressions keep evaluating against the first
        // context.
        if ( _host == null )
          _host = DLRHost.CreateDLRHost( value );
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Process the provided command string.
    /// </summary>
    /// <param name="cmdString">Compete string of command and arguments (no command name included).</param>
    /// <param name="formatProvider">A culture-specific format provider.</param>
    /// <exception cref="ArgumentNullException">Thrown when either parameter is null.</exception>
    //-------------------------------------------------------------------------
    public void ProcessCommandString( string cmdString, System.IFormatProvider formatProvider )
    {
      ICommand cmd = CurrentCommand;
      // A pending command carried over from an earlier input line has to be initialized before its
      // current argument can receive expression results below.
      if ( cmd != null && !cmd.IsInitialized )
        cmd.Initialize( this.Context );

      // This is where command strings are first parsed.
      string[] tokenArray = ParseInput( cmdString.Trim(), formatProvider );

      // Where a command may have a bunch of expression orphans, this is
      // list is used to collect them. If the current command is null, this
      // list can then be parsed as orphan argument values against the current
      // Atom Command or another iteration of the current command.
      List<String> expressionList = new List<string>();

      // If tokens are expressions, evaluate them first and REPLACE in the list of tokens.
      for ( int tokenIdx = 0; tokenIdx < tokenArray.Length; tokenIdx++ )
      {
        string token = tokenArray[tokenIdx].Trim();

        // A token that starts with a backtick is a script expression. Any other token, and every
        // token when no host exists, is passed through unchanged. An empty token would throw here,
        // but ParseInput never yields one.
        if ( _host != null && token[ 0 ] == '`' )
        {
          token = token.Trim( new char[] { '`', ' ' } );

          Object result = _host.EvaluateExpression( token );

          if ( result != null )
          {
            _context.WriteLine( string.Format( "Evaluation: {0} = {1}", token, result.ToString() ) );

            // A result is fed straight into the pending command's current argument and is not kept
            // as a token. A line made only of expressions can therefore leave zero tokens.
            if ( cmd != null )
              cmd.CurrentArgument.SetOrAddValue( result );
            // Orphans are expression evals that do not immediately follow a command word.
            else
              expressionList.Add( result.ToString() ); 
          }
        }
        else
        {
          expressionList.Add( token );
        }
      } 

      // From here on, tokenArray holds the plain tokens plus the text of orphan expression
      // results, while results already consumed by the current command are gone.
      tokenArray = expressionList.ToArray();

      // 0 tokens at this point means we have expression orphans and a current command
      if ( tokenArray.Length == 0 && cmd != null )
      {
        // An empty line, or one consumed entirely by expressions, means "accept the default" for
        // the current argument before the command is re-run.
        if ( cmd.GetCompletionStatus( false ) != CommandStatus.Passed )
        {
          ICommandArgument arg = cmd.CurrentArgument;
          if ( arg != null && arg.HasDefault )
          {
            if ( arg.IsCollection )
            {
              foreach ( Object val in arg.DefaultValues )
              {
                arg.SetOrAddValue( val );
              }
              // For a collection, the added defaults are committed only by parsing an empty
              // string. Without this call the values stay staged and the count is not checked.
              arg.ParseValue( "", null ); //applies the defaults
            }
            else
              arg.SetOrAddValue( arg.Default );
          }
          else if ( arg != null && arg.IsCollection )
          {
            arg.ParseValue( "", null ); //in case we have a collection with minCount 0
          }
        }

        RunCommand( cmd );
        return;
      }

      // walk the token list processing each command token followed
      // by zero or more argument tokens. Each command and argument
      // is instantiated in strictly serial order, except when in pending mode and
      // a command is being interrupted by another command string.  The pending
      // interruption makes it possible to be in the middle of a command, start a 
      // new command, and then complete that command before resuming the original command grist
      // at the current command argument.
      int i = 0;

      while( i < tokenArray.Length )
      {
        int startIdx = i;
        bool tokenIsCommand = false;
        bool useForms = false;
        tokenArray[ i ] = tokenArray[ i ].Trim();

        // A leading underscore is stripped before the name lookup. It sets UseForms to false on
        // the command it names.
        if ( tokenArray[ i ][ 0 ] == '_' )
        {
          tokenArray[ i ] = tokenArray[ i ].TrimStart( new char[] { '_' });
          useForms = true;
        }

        // Knowing whether we have a command or an arg is important to allow
        // composite commands to parse their arguments using other commands
        // rather than just treat the command text as a ValueHolder<string> to be stored
        ICommand tempCmd = this.GetCommand( tokenArray[ i ] );

        // A token that names a registered command replaces the current command. A token that
        // matches no command is treated as an argument of whatever command is current.
        if ( tempCmd != null )
        {
          cmd = tempCmd;

          if ( !cmd.IsInitialized )
            cmd.Initialize( this.Context );

          tokenIsCommand = true;

          if ( useForms )
            cmd.UseForms = false;
        }

        if ( cmd != null )
        {
          // A command token that still needs arguments is skipped so that the
          // following tokens are read as its arguments.
          CommandStatus status = cmd.GetCompletionStatus( false );

          // This skips the command word itself only when the command still needs arguments. A
          // command that is already complete runs at once, and the outer i++ below steps past its
          // word.
          if ( tokenIsCommand && status == CommandStatus.Incomplete )
            i++;

          while ( status == CommandStatus.Incomplete && i < tokenArray.Length )
          {
            int argIdx = cmd.CurrentArgumentIndex;
            ICommandArgument arg = cmd.GetArgument( argIdx );

            // Parsing of empty string only causes progression through
            // a collection's arguments, it does not affect the state of the collection at all.
            // Parsing of an empty string can also be used to apply arguments whose "Default values" 
            // were defined by using one of the constructors that was supplied with one or more.
            if ( tokenArray[ i ] != String.Empty )
            {
              try
              {
                arg.ParseValue( tokenArray[ i ], Globalization.CurrentCulture );
              }
              catch( Exception ex )
              {
                // A value that fails to parse is reported and the loop continues. The argument
                // stays unchanged, so the command stays Incomplete and will prompt again.
                _context.ExceptionManager.Publish( ex );
              }
            }

            i++;
            status = cmd.GetCompletionStatus( false );

            // A typed value that the command's checks refuse leaves the same argument current:
            // its check's own message tells the user why before the argument is asked again.
            if ( status == CommandStatus.Incomplete && !arg.IsCollection && cmd.CurrentArgumentIndex == argIdx
                 && tokenArray[ i - 1 ] != String.Empty )
            {
              ArgumentValidationResultCollection results;
              cmd.GetCommandStatus( out results );
              if ( results.Contains( arg.Name ) && !results[ arg.Name ].IsValid && !String.IsNullOrEmpty( results[ arg.Name ].Message ) )
                _context.WriteLine( results[ arg.Name ].Message );
            }
          } // while( CommandStatus.Incomplete == status )

          // detect user canceling the command processing
          if ( status == CommandStatus.Cancel )
          {
            // Cancel drops the whole pending chain, not just this command.
            ClearCommandStack();             
            RaiseCommandStatusChanged( this, CommandStatusEventType.Complete,
                                       "Command: ", "Cancel", string.Empty, null );
            return;
          }
  
          RunCommand( cmd );
        } // if( cmd != null )

        // Step past the current token only when nothing was consumed above, so the token after
        // the last consumed argument is read on the next pass.
        if ( i == startIdx )
          i++;
      } // while( i < tokenArray.Length )

    } // ProcessCommandString( string s )

    //-------------------------------------------------------------------------
    /// <summary>
    /// Gets or creates the named command
    /// </summary>    
    //-------------------------------------------------------------------------
    public ICommand GetCommand( string name )
    {
      ICommand cmd = null;
      
      if ( _availableCommands.ContainsKey( name ) )
      {
        // Each lookup returns a clone, so argument state set during one run never leaks into the
        // registered prototype.
        cmd = _availableCommands[ name ].Clone();
      }
      
      return cmd;
    }

    private void RaiseCommandStatusChanged( object sender, CommandStatusEventType eventType, string prompt, string command,
                                            string beginning, IInteractiveAgent agent )
    {
      if ( CommandStatusChanged != null )
      {
        CommandStatusChanged( this, new CommandStatusEventArgs( eventType, prompt, command, beginning, agent ) );
      }
    }

    public Object RunCommand( ICommand cmd, IDictionary<String, Object> arguments )
    {
      if ( cmd == null )
      {
        throw new ArgumentException( "Null cmd argument not allowed." );
      }

      // At this point in use, the Result has only been defined for a single command pass on
      // a ICommand.GetCommandStatus call
      if ( !cmd.IsInitialized )
        cmd.Initialize( Context );

      // don't raise the event on the default initialization
      if ( cmd != CurrentCommand )
      {
        CurrentCommand = cmd;
        _result = null;
        RaiseCommandStatusChanged( this, CommandStatusEventType.Begin, string.Empty, cmd.Name, string.Empty, null );
      }

      try
      {
        Exception e;
        // When SetArguments fails, the exception it reports becomes the result, and no Complete or
        // Error event is raised.
        if ( cmd.SetArguments( arguments, out e ) )
        {
          _result = ExecuteCommand( cmd );
          RaiseCommandStatusChanged( this, CommandStatusEventType.Complete, "Command: ", cmd.Name, string.Empty, null );
        }
        else
          _result = e;
      }
      catch ( Exception e )
      {
        _exceptionManager.Publish( e );
        RaiseCommandStatusChanged( this, CommandStatusEventType.Error, "Command: ", cmd.Name, string.Empty, null );
        _result = e;
        return _result;
      }
      finally
      {
        if ( _pendingStack.Count > 0 )
        {
          // The finally block always restores the most recently suspended command, and prompts for
          // its current argument, even when this run threw.
          _currentCmd = (ICommand)_pendingStack.Pop();
          cmd = this.CurrentCommand;
          ICommandArgument arg = cmd.CurrentArgument;

          if ( arg != null )
          {
            RaiseCommandStatusChanged( this, CommandStatusEventType.Prompt,
                                               arg.Prompt + ( arg.HasDefault ? "<" + arg.DefaultToString( Globalization.CurrentCulture ) + ">" : "" ),
                                               cmd.Name, "",
                                               ( arg.HasInteractiveAgent ? arg.InteractiveAgent : null ) );
          }
        }
        else
          _currentCmd = null;
      }

      return _result;
    } // Object RunCommand( ICommand cmd, Dictionary<String,Object> arguments )

    //-------------------------------------------------------------------------
    /// <summary>
    /// Runs the specified command which must be fully qualified=initialized 
    /// and have all arguments defined.
    /// </summary>
    //-------------------------------------------------------------------------
    public Object RunCommand( ICommand cmd )
    {
      if ( cmd == null )
      {
        throw new ArgumentException( "Null cmd argument not allowed." );
      }

      ArgumentValidationResultCollection result = null;
      
      // At this point in use, the AtomCommandResult has only been defined for a 
      // single command pass on a ICommand.GetCommandStatus call
      if ( !cmd.IsInitialized )
        cmd.Initialize( Context );
      
      // don't raise the event on the default initialization
      if ( cmd != CurrentCommand )
      {
        CurrentCommand = cmd;
        _result = null;
        RaiseCommandStatusChanged( this, CommandStatusEventType.Begin, string.Empty, cmd.Name, string.Empty, null );
      }

      try
      {
        CommandStatus status = cmd.GetCompletionStatus( true );      

        if ( status == CommandStatus.Cancel )
        {
          ClearCommandStack();
          RaiseCommandStatusChanged( this, CommandStatusEventType.Complete,
                                     "Command: ", "Cancel", string.Empty, null );
          return null;
        }

        // An incomplete command is not an error. The command stays current and the user is
        // prompted for its current argument, with the default shown in angle brackets.
        if ( status != CommandStatus.Passed )
        {
          ICommandArgument arg = cmd.CurrentArgument;

          if ( arg != null )
          {
            RaiseCommandStatusChanged( this, CommandStatusEventType.Prompt,
                                               arg.Prompt + ( arg.HasDefault ? "<" + arg.DefaultToString( Globalization.CurrentCulture ) + ">" : "" ),
                                               cmd.Name, "",
                                               ( arg.HasInteractiveAgent ? arg.InteractiveAgent : null ) );
          }

          return null;
        }
      }
      catch ( Exception e )
      {
        ClearCommandStack();

        _exceptionManager.Publish( e );
        RaiseCommandStatusChanged( this, CommandStatusEventType.Error, "Command: ", cmd.Name, string.Empty, null );
        return null;
      }

      try 
      {
        if ( cmd.IsComposite )
        {
          // Items yielded by a composite are either sub-commands, each run through this method, or
          // plain values that become the result. The last item yielded decides the final Result.
          foreach ( Object member in cmd.CompositeExecute() )
          {
            if ( member is ICommand )
            {
              ICommand subCmd = (ICommand)member;
              _result = RunCommand( subCmd );
              
              // Running the sub-command has already restored or cleared the current command. A
              // sub-command left Incomplete aborts the rest of the composite through the catch
              // below.
              if ( subCmd.GetCommandStatus( out result ) == CommandStatus.Incomplete )
              {
                throw new InvalidOperationException( string.Format( "Member, {0}, of composite " +
                  "command, {1}, failed to run to completion. {2}The composite command will be aborted.",
                  subCmd.Name, cmd.Name, Environment.NewLine ) );
              }
            }
            else
            {
              _result = member;
            }
          }
        }
        else
        {
          _result = ExecuteCommand( cmd );
          RaiseCommandStatusChanged( this, CommandStatusEventType.Complete, "Command: ", cmd.Name, string.Empty, null );
        }
      }
      catch ( Exception e )
      {                 
        _exceptionManager.Publish( e );
        RaiseCommandStatusChanged( this, CommandStatusEventType.Error, "Command: ", cmd.Name, string.Empty, null );
      }
      finally
      {        
      // Each completed or failed run resumes the most recently suspended command. This is how an
      // interrupting command hands control back to the one it interrupted.
      if ( _pendingStack.Count > 0 )
      {
        _currentCmd = (ICommand)_pendingStack.Pop();
        cmd = this.CurrentCommand;
        ICommandArgument arg = cmd.CurrentArgument;
        
        if ( arg != null )
        {
          RaiseCommandStatusChanged( this, CommandStatusEventType.Prompt,
                                             arg.Prompt + ( arg.HasDefault ? "<" + arg.DefaultToString( Globalization.CurrentCulture ) + ">" : "" ),
                                             cmd.Name, "",
                                             ( arg.HasInteractiveAgent ? arg.InteractiveAgent : null ) );
        }
      }
      else
        _currentCmd = null;
      }
      

      return _result;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Run a composite command.
    /// </summary>    
    //-------------------------------------------------------------------------
    public void RunCommand( ICommandHolder holder )
    {
      ICommand holderCmd = holder.Command;

      if ( holderCmd != null )
      {
        // The holder's command is cloned and initialized fresh, so the holder's own instance is
        // never mutated.
        ICommand cmd = holderCmd.Clone();
        
        cmd.Initialize( this.Context );


        // All overides need to catch this exception
        // since this is the first call for Composite command to plant
        // itself in the handler of the original atom command
        // All derived types must also initialize from the AtomCommand pointer
        try
        {
          if ( cmd.CurrentArgument != null )
          {
            // The holder itself is offered as the value of the first pending argument.
            cmd.CurrentArgument.SetOrAddValue( holder );
            
          }

        }
        catch ( Exception e )
        {
          ClearCommandStack();
          _exceptionManager.Publish( e );
          RaiseCommandStatusChanged( this, CommandStatusEventType.Error, "Command: ", cmd.Name, string.Empty, null );
          return;
        }

        RunCommand( cmd );
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// This property is set to the currently executing command. This property
    /// should be <see langword="null"/> when a command is not being executed.
    /// </summary>
    //-------------------------------------------------------------------------
    public ICommand CurrentCommand
    {
      get { return _currentCmd; }
      set
      {
        // Setting a new command never discards the previous one. It is pushed, and RunCommand pops
        // it when the new one finishes. Assigning null does not pop it.
        if ( _currentCmd != null)
        {
          _pendingStack.Push( _currentCmd );
        }

        _currentCmd = value;
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// This method gets the command passed to it on the stack.  This individual
    /// commands may call this method from their Execute method to get the arguments.
    /// </summary>
    /// <param name="cmd">ICommand whose Execute method is desired.</param>
    //-------------------------------------------------------------------------
    internal Object ExecuteCommand( ICommand cmd )
    {
      // This re-entrancy guard makes a command whose Execute triggers another ExecuteCommand get
      // null back, and the inner command does nothing.
      if ( _isExecuting )
      {
        return null;
      }

      // The role check runs before the busy flag is set, so a rejected command leaves _isExecuting
      // false. The exception propagates to the caller's catch.
      if ( cmd.RequiredRole != null &&
          !_context.IsInRole( cmd.RequiredRole ) )
        throw new Exception( "User's role(s) do not match required role to execute this command." );

      try
      {
        if ( !_isExecuting )
        {
          _isExecuting = true;
          _result = cmd.Execute();
          _isExecuting = false;
        }
      }
      catch ( Exception e )
      {
        // A failure inside Execute is reported here and returns null. The command is not pushed
        // for undo, and callers still see a normal return.
        _isExecuting = false;
        _result = null;
        _exceptionManager.Publish( e );
        return _result;
      }

      if ( cmd.CanUndo() )
      {
        // A new undoable command invalidates the redo history, because redoing would replay state
        // from a branch that was abandoned.
        _undoStack.Push( cmd );
        _redoStack.Clear();
        if ( CommandStackChanged != null )
        {
          CommandStackChanged.Invoke( this, EventArgs.Empty );
        }
      }

      return _result;
    } // internal Object ExecuteCommand( Command cmd )

    //-------------------------------------------------------------------------
    /// <summary>
    /// Invokes the Undo method on the most recently executed ICommand which has been
    /// used since the last Reset call, if CanUndo returns true for that command.
    /// </summary>
    //-------------------------------------------------------------------------
    internal void Undo()
    {
      if ( _undoStack.Count > 0 )
      {
        // Undo moves the command across to the redo stack, so Undo and Redo alternate over the
        // same instances.
        ICommand cmd = (ICommand)_undoStack.Pop();
        cmd.Undo();
        _redoStack.Push( cmd );
        if ( CommandStackChanged != null )
        {
          CommandStackChanged.Invoke( this, EventArgs.Empty );
        }
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Invokes the Redo method on the most recently executed ICommand which has been
    /// used since the last Undo call, if CanUndo returns true for that command.
    /// </summary>
    //-------------------------------------------------------------------------
    internal void Redo()
    {
      if ( _redoStack.Count > 0 )
      {
        ICommand cmd = (ICommand)_redoStack.Pop();
        // Redo re-runs Execute directly. It bypasses ExecuteCommand, so there is no role check, no
        // busy guard and no exception handling.
        cmd.Execute();
        _undoStack.Push( cmd );
        if ( CommandStackChanged != null )
        {
          CommandStackChanged.Invoke( this, EventArgs.Empty );
        }
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Determines if the last ICommand executed can be undone. To have this
    /// result in a "true"="return true" the command which perfomed the last 
    /// operation must have been one where it can be undone and Undo called.
    /// </summary>
    //-------------------------------------------------------------------------
    public bool CanUndo()
    {
      return ( _undoStack.Count > 0 );
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Determines if the last ICommand undone can now be redone. This implies
    /// that the state change has not occured in the meantime that Undo was not
    /// legal.
    /// </summary>
    //-------------------------------------------------------------------------
    public bool CanRedo()
    {
      return ( _redoStack.Count > 0 );
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Resets the reporter management. After a call to this method, CanUndo 
    /// and CanRedo both return false.
    /// </summary>
    //-------------------------------------------------------------------------
    public void Reset()
    {
      _undoStack.Clear();
      _redoStack.Clear();
      // Unlike ClearCommandStack, this leaves the current command and the last result in place.
      _pendingStack.Clear();

      if ( CommandStackChanged != null )
      {
        CommandStackChanged.Invoke( this, EventArgs.Empty );
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// This gets a result of the most recently executed command.
    /// </summary>
    //-------------------------------------------------------------------------
    public Object Result
    {
      get { return _result; }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Registers all non-generic ICommand implementations found and returns the
    /// number of available commands.
    /// </summary>
    //-------------------------------------------------------------------------
    public int GetAvailableCommands()
    {
      IEnumerable<Type> icmdTypes = ReflectionHelper.FindInterfaceImplementors( typeof( ICommand ), null );

      foreach ( Type t in icmdTypes )
      {
        // Open generic types cannot be instantiated without type arguments, so they are skipped.
        if ( t.IsGenericType )
          continue;

        // The true argument lets types with only a non-public parameterless constructor be created
        // as well.
        ICommand cmd = (ICommand)Activator.CreateInstance( t, true );

        // If two types use the same name, the first one found wins.
        SafeAddCommand( cmd );
      }

      return _availableCommands.Count;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Gets a reference to a  command  at the specified index in the collection 
    /// of available commands.
    /// </summary>
    //-------------------------------------------------------------------------
    public string GetCommandName( int index )
    {
      if ( index >= 0 && index < _availableCommands.Count )
      {
        // The index follows the sorted, case-insensitive name order, not the order in which
        // commands were registered.
        return _availableCommands.Values[ index ].Name;
      }

      throw new InvalidOperationException( "Specified index is outside the valid range." );
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Add all commands found in the given enumeration to the available list.
    /// </summary>    
    //-------------------------------------------------------------------------
    public int AddCommands( IEnumerable<ICommand> commands )
    {
      foreach ( ICommand cmd in commands )
      {
        SafeAddCommand( cmd );
      }

      return _availableCommands.Count;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Replaces existing commands having the same name as incoming new commands.
    /// This is useful for updating command definitions for process usage.
    /// It is the responsibility of the caller who needs/want it locked to lock
    /// it down.
    /// </summary>
    /// <param name="newCommands">Enumeration of new commands</param>
    //-------------------------------------------------------------------------
    public int AddOrReplaceCommands( IEnumerable<ICommand> newCommands )
    {
      foreach ( ICommand cmd in newCommands )
      {
        SafeReplaceOrAddCommand( cmd );
      }

      return _availableCommands.Count;
    }



    //-------------------------------------------------------------------------
    /// <summary>
    /// Add the command to the available list only if a command by the same name
    /// is not already present.
    /// </summary>
    /// <param name="command"></param>
    //-------------------------------------------------------------------------
    private void SafeAddCommand( ICommand command )
    {
      if ( !_availableCommands.ContainsKey( command.Name ) )
      {
        _availableCommands.Add( command.Name, command );
      }
    }

    private ICommand SafeReplaceOrAddCommand( ICommand command )
    {
      ICommand replaced = null;

      if ( _availableCommands.ContainsKey( command.Name ) )
      {
        replaced = _availableCommands[ command.Name ];
        _availableCommands.Remove( command.Name );
      }

      _availableCommands.Add( command.Name, command );

      return replaced;
    }

    /// <summary>
    /// Gets the number of available commands.
    /// </summary>    
    public int AvailableCommandsCount()
    {
      return ( _availableCommands.Count );
    }



    /// <summary>
    /// Clears out the list of available (registered) commands.
    /// </summary>
    public void ClearAvailableCommands()
    {
      _availableCommands.Clear();
    }

    /// <summary>
    /// Clears out the command stack and populates with command created from input.
    /// </summary>
    public void ClearCommandStack()
    {
      // Only the pending chain is cleared here. The undo and redo history survive a cancel.
      _currentCmd = null;
      _result = null;
      _pendingStack.Clear();

      if ( CommandStackChanged != null )
      {
        CommandStackChanged.Invoke( this, EventArgs.Empty );
      }
    }

    /// <summary>
    /// Creates a copy of the available command named by the first token of the given
    /// string and parses the remaining tokens as its arguments.
    /// </summary>
    /// <param name="commandString">Command name followed by argument values.</param>
    /// <param name="formatProvider">Culture info to use when parsing.</param>
    /// <returns>The created command, or null if no command by that name is available.</returns>    
    public ICommand CreateCommand( string commandString, IFormatProvider formatProvider )
    {
      ICommand cmd = null;

      // This is where command strings are first parsed.
      string[] tokenArray = ParseInput( commandString.Trim(), formatProvider );

      foreach ( ICommand cmdInCommandList in _availableCommands.Values )
      {
        // Unlike GetCommand, this match is case-sensitive and ordinal. An empty input throws here,
        // because tokenArray has no first item.
        if ( cmdInCommandList.Name.Equals( tokenArray[ 0 ].Trim() ) )
        {
          cmd = cmdInCommandList.Clone();
          break;
        }
      }

      if ( cmd != null )
      {
        try
        {
          int argIdx = 0;

          for ( int i = 1; i < tokenArray.Length; i++ )
          {
            // Tokens map to arguments by position. An empty token skips its argument without
            // setting it, and a surplus token fails in GetArgument, where the catch reports it.
            ICommandArgument arg = cmd.GetArgument( argIdx );
            tokenArray[ i ] = tokenArray[ i ].Trim();

            if ( tokenArray[ i ] != string.Empty )
            {
              arg.ParseValue( tokenArray[ i ], Globalization.CurrentCulture );
            }

            argIdx++;
          }
        }
        catch ( Exception e )
        {
          _exceptionManager.Publish( e );
        }
      }

      return ( cmd );
    } // ICommand CreateCommand( commandString, System.IFormatProvider formatProvider )

    /// <summary>
    /// Converts an input string into an array of strings.  This method allows for embedded blanks
    /// inside quoted fields.  For example, ParseInput( "\"Hello there!\" 5 6" ) will return
    /// an array of string 0=Hello there!, 1=5, 2=6.
    /// </summary>
    /// <param name="input">String to be parsed.</param>
    /// <param name="formatProvider">Culture info to use when parsing.</param>
    /// <returns>Array of parsed strings.</returns>
    public static string[] ParseInput( string input, IFormatProvider formatProvider )
    {
      // formatProvider is replaced by a default but is not used anywhere below.
      if ( formatProvider == null )
      {
        formatProvider = Globalization.CurrentCulture;
      }

      List<string> items = new List<string>();
      
      // Break the input into its component strings.  This regex matches
      // strings with embedded blanks as well as blank-delimited strings.

      // A string that consists of any characters between two double quote
      // characters ('"').
      const string quotedString = @"(\""[^\""]+\"")";

      // A partial string that consists of any characters between a double quote
      // character and the end of the string.
      const string quotedPartialString = @"(\""[^\""]+$)";

      // Nested brace delimited list {{x}}
      const string deliminatedListWithSpaces = @"(\{\s*\{.+\}\s*\})";

      // Partial nested brace delimited list
      const string deliminatedListWithSpacesPartialString = @"(\{\s*\{.+\}\s*$)";

      // Brace delimited list {x}
      const string deliminatedList = @"(\{[^\{\}]*\})";

      // Partial brace delimited list
      const string deliminatedListPartialString = @"(\{[^\{\}]*$)";


      // Any string of characters without double quotes, braces, commas or white space.
      const string embeddedBlankString = @"([^\""\{\},\s]+)";

      StringBuilder sb = new StringBuilder();

      // Leave string expressions alone for now
      sb.AppendFormat( "{0}|{1}|{2}|{3}|{4}|{5}|{6}", quotedString,
                                                         quotedPartialString,
                                                         deliminatedListWithSpaces,
                                                         deliminatedListWithSpacesPartialString,
                                                         deliminatedList,
                                                         deliminatedListPartialString,
                                                         embeddedBlankString );

      // A Regex of the above strings separated by boolean ORs.
      Regex parser = new Regex( sb.ToString() );

      // Now find all matches.
      for ( Match parsedOutput = parser.Match( input ); parsedOutput.Success; parsedOutput = parsedOutput.NextMatch() )
      {
        // A quoted string loses its quotes; braces are kept for the list parsers. A blank quoted
        // string gives no token.
        string item = parsedOutput.ToString().Trim( '"' );
        if ( item.Trim().Length > 0 )
          items.Add( item );
      }
      // Now return all the matches.
      return items.ToArray();
    }

    /// <summary>
    /// Converts the token into its string arguments.
    /// </summary>
    /// <param name="listToken">String to be parsed; the outermost '{' and '}' are removed.</param>
    /// <param name="formatProvider"> The IFormat provider to be used for any conversion.</param>    
    /// <returns>An array of strings which define the token list.</returns>
    public static string[] ParseListToken( string listToken, IFormatProvider formatProvider )
    {
      // Get rid of the opening character and embedded white space.
      int start = listToken.IndexOf( '{' );

      if ( start != -1 )
      {
        // Everything up to and including the first '{' is dropped. For example, "{ {1 2} }"
        // becomes " {1 2} " after the last '}' is also removed.
        listToken = listToken.Substring( start + 1 );
        // Get rid of the closing character and embedded white space.
        int end = listToken.LastIndexOf( '}' );
        
        if ( end != -1 )
        {
          listToken = listToken.Substring( 0, end );
        }

        return ParseInput( listToken, formatProvider );
      }
      else
        return new string[] { listToken };
    }



  } // public class CommandMgr
} // namespace FenleLio.Framework.Client

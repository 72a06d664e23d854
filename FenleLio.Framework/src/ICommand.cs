using System.Collections;
using System.Collections.Generic;

namespace FenleLio.Framework
{
  /// <summary>
  /// Interface used to define a command.
  /// </summary>
  public interface ICommand : System.IComparable<ICommand>, IEnumerable<ICommandArgument>, IEnumerable
  {
  	/// <summary>
  	/// Gets whether the Initialize() method has been called on the command.
  	/// </summary>
    bool IsInitialized { get; }

    /// <summary>
    /// Gets or sets any required role for permissions for execution.  The permissions must be in 
    /// place before initialization occurs.
    /// </summary>
    string RequiredRole { get; set; }

    /// <summary>
    /// Flag indicating if it is allowed for arguments to be predefined by the client.
    /// </summary>
    bool AllowArgumentPreselect { get; }

    /// <summary>
    /// Flag indicating if to use forms to gather information from the user.
    /// </summary>
    bool UseForms { get; set; }

    /// <summary>
    /// Localized name of the command.
    /// </summary>
    string LocalName { get; }

    /// <summary>
    /// Name of the command.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// The number of arguments in this command.
    /// </summary>
    int ArgumentCount { get; }

    /// <summary>
    /// The argument that is currently being asked for, or undefined if
    /// the command is complete.
    /// </summary>
    int CurrentArgumentIndex { get; }

    /// <summary>
    /// The argument that is currently being asked for, or undefined if
    /// the command is complete.
    /// </summary>
    ICommandArgument CurrentArgument { get; }

    /// <summary>
    /// Name of a custom form to use for arguments.
    /// </summary>
    string CustomArgumentProvider { get; set; }

    /// <summary>
    /// Whether command is composite. If a command is composite
    /// it must use CompositeExecute method to execute.
    /// </summary>
    bool IsComposite { get; }

    /// <summary>
    /// Initialize the command with the given context.
    /// </summary>
    /// <param name="context">Context that the command is initialized to.</param>
    /// <exception cref="InvalidCommandException">This is thrown if the object for the command is not initalized correctly.
    /// This can result in having an incorrect registration with the command repository or no streams defined in the command.</exception>
    void Initialize(IContext context);

    /// <summary>
    /// Execute the command.
    /// </summary>
    /// <returns>Resulting data if the command was considered completed and valid.</returns>
    object Execute();

    /// <summary>
    /// Executes commands which return an <see cref="System.Collections.IEnumerable">IEnumerable</see>.
    /// Throws an exception if the command does not implement ICompositeCommand.
    /// </summary>
    /// <returns>Collection of result data if the command was valid and executed.</returns>
    System.Collections.IEnumerable CompositeExecute();

    /// <summary>
    /// Set the command arguments to predetermined values.
    /// </summary>
    /// <param name="arguments">A mapping of argument names to values.  Property names must match exactly
    /// argument names.  Arguments are specified by value type (not the full and complete type).  Argument
    /// values must be assignable to the arguments's value type.</param>
    /// <param name="innerException">Set to the expection thrown by a property or member function if SetArguments
    /// returns false because of an invalid property or member.</param>
    /// <returns>True if and only if all arguments were set.  If there is an exception encountered in setting
    /// the arguments.</returns>
    bool SetArguments(IDictionary<string, object> arguments, out System.Exception innerException);

    /// <summary>
    /// Call each argument's validation logic.  If any fail, return false.
    /// Can be used for commands that will be seeded with predetermined values
    /// before being initialized and executed.
    /// </summary>
    /// <returns>Return the collection of validation results.</returns>
    ArgumentValidationResultCollection ValidateArguments();

    /// <summary>
    /// Looks up an argument by its position among the command's arguments.
    /// </summary>
    ICommandArgument GetArgument(int index);

    /// <summary>
    /// Looks up an argument by its name.
    /// </summary>
    ICommandArgument GetArgument(string argumentName);

    /// <summary>
    /// Gets the command completion status and if the command is complete then executes the command.
    /// </summary>
    /// <param name="completeIfNeeded">
    /// Indicates whether any incomplete commands should be made complete.
    /// The completion action depends on the implementation of each individual command.
    /// </param>
    /// <returns>Completion status of the command.</returns>
    CommandStatus GetCompletionStatus(bool completeIfNeeded);

    /// <summary>
    /// Allow the client to get a detailed list of error message(s) if the command fails.
    /// This is used to determine missing and incorrect arguments.
    /// </summary>
    /// <param name="results">List of error messages.</param>
    CommandStatus GetCommandStatus(out ArgumentValidationResultCollection results);

    /// <summary>
    /// Reverses the command's effect. Call it only when CanUndo returns true.
    /// </summary>
    void Undo();

    /// <summary>
    /// Reports whether Undo can be applied in the current state.
    /// </summary>
    bool CanUndo();

    /// <summary>
    /// Returns a copy of the command. Whether argument values carry over is up to each
    /// implementation.
    /// </summary>
    ICommand Clone();

    /// <summary>
    /// Raised when the command's enabled state changes.
    /// </summary>
    event EnabledChangedEventHandler EnabledChanged;
  }
}

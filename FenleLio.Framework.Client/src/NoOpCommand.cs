namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of NoOpCommand are concrete instances of the ICommand
	/// commands that don't do anything (No Op) but are
	/// used for testing and debugging purposes.  They behave exactly as
	/// other Commands in the system.
	/// </summary>
	public class NoOpCommand: CommandBase
	{
		#region ConstructorsDestructors

		/// <summary>
		/// Public default constructor exists only so that
		/// this command can be presented to a CommandFactoryBase referenced
		/// by the current context as a part of its set of registered commands.
		/// </summary>
		public NoOpCommand():
		base()
		{
		}

		#endregion

		#region OperationOverrides

		/// <summary>
		/// Executes the NoOp and registers the execution with an information alert.
		/// This is here to inherit the standard behavior defined in the base-class and
		/// to provide a place to set a break-point when debugging, so we can make sure
		/// the command object's Execute() is invoked in its entirety.
		/// </summary>
		/// <returns>Always null.</returns>
		public override object Execute()
		{
			// Shows an alert so a run can be confirmed, and always returns null.
			_context.DisplayInformationAlert("Called and Executed a NoOp Command");
			return null;
		}

		#endregion
	}
}

namespace FenleLio.Framework
{
	/// <summary>
	/// Used as a return value for ICommand.GetCompletionStatus() to communicate command completion status to external components.
	/// </summary>
	public enum CommandStatus
	{
		/// <summary>
		/// Command is incomplete.
		/// </summary>
		Incomplete = 0,

		/// <summary>
		/// Command is complete.
		/// </summary>
		Complete = 1,

		/// <summary>
		/// Command is incomplete after live interaction.
		/// </summary>
		Cancel = 2,

		/// <summary>
		/// Command has all its arguments and may run; the name the command manager uses for Complete.
		/// </summary>
		Passed = Complete,

		/// <summary>
		/// Command cannot be completed because an argument helper failed.
		/// </summary>
		Fault = 3,
	}
}

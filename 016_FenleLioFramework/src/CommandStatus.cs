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
	}
}

using System.Collections.Generic;
using System.Collections;


namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of NoOpCompositeCommand are concrete instances of composite
	/// commands that don't do anything (No Op) but are
	/// used for testing and debugging purposes.  They behave exactly as
	/// other Commands in the system.
	/// </summary>
	public class NoOpCompositeCommand: CompositeCommandBase
	{
		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of NoOpCompositeCommand.
		/// </summary>
		public NoOpCompositeCommand():
		base()
		{
		}

		#endregion

		#region OperationOverrides

		/// <inheritdoc />
		public override IEnumerable CompositeExecute()
		{
			_context.DisplayInformationAlert("Called and Executed a NoOpCompositeCommand");
			return new object[0];
		}

		#endregion

	}
}

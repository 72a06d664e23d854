using System;
using System.Security.Principal;


namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of UserInfoCommand  are the command pattern deferred application of
	///	collecting information about the current user.
	/// </summary>
	public class UserInfoCommand: CommandBase
	{

		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of UserInfoCommand.
		/// </summary>
		public UserInfoCommand():
		base()
		{
		}

		#endregion




		#region PublicOperations

		/// <summary>
		/// Queries the current user for information..
		/// </summary>
		/// <returns>A string containing information about the current user.</returns>
		public override object Execute()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");


			// collect info
			string s = string.Format("Current user: {0}\nAdministrator Role: {1}\nDefault User Role: {2}",
				_context.CurrentUserName,
				_context.IsInRole(@"BUILTIN\Administrators"),
				_context.IsInRole(""));

			// The text is shown and also returned, so callers get the same string that was
			// displayed.
			_context.DisplayInformationAlert(s);

			// return collected information.
			return s;
		}

		#endregion

	}
}

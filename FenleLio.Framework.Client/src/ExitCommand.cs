using System;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Command that will terminate the shell
    /// </summary>
    public class ExitCommand : CommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExitCommand()
            : base()
        {
        }

        #region ICommand Members

        /// <summary>
        /// Executes the command and closes the shell.
        /// </summary>
        /// <returns>Always null.</returns>
        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            // The context decides how the shell closes; the command itself returns null.
            _context.Close();
            return null;
        }

        #endregion
    }
}

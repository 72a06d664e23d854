namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Utility class for writing messages without having to look up
    /// what message service should be used.
    /// </summary>
    public static class AppropriateConsole
    {
        /// <summary>
        /// Assumes the command manager's context also provides the message service; if it does not,
        /// the cast throws InvalidCastException.
        /// </summary>
        public static void WriteLine(string message)
        {
            ((IMessageServiceProvider)CommandMgr.Singleton.Context).WriteLine
                (message);
        }
    }
}

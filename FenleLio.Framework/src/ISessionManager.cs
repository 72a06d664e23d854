/*
 * Declares the session's current user name and role check, bound to a context.
 */
namespace FenleLio.Framework
{
    public interface ISessionManager
    {
        IContext Context { get; set; }

        string CurrentUserName { get; }

        bool IsInRole(string role);
    }
}

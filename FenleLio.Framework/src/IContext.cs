/*
 * Declares the application context that hosts code reaches everything through: it also acts as
 * message, alert and property-change provider, and exposes the document, the task, exception and
 * session managers, the selection set, preferences, user and host details and paths. QueryUser
 * takes a main and a secondary prompt plus a QueryOptions button set, and returns a
 * QueryUserResult naming the button chosen.
 */
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;

namespace FenleLio.Framework
{
    public interface IContext : IMessageServiceProvider, IAlertServiceProvider, INotifyPropertyChanged
    {
        event CancelEventHandler Exiting;

        IDocument Document { get; set; }

        ITaskManager TaskMgr { get; }

        IExceptionManager ExceptionManager { get; }

        ISessionManager SessionManager { get; }

        ISelectionSet<object> SelectionSet { get; }

        IDictionary<string, object> Preferences { get; }

        string CurrentUserName { get; }

        WindowsSystemType WindowSystem { get; }

        string StartupPath { get; }

        string DataPath { get; set; }

        void Close();

        void DoEvents();

        bool IsWindowsHost();

        bool IsInRole(string role);

        QueryUserResult QueryUser(string primaryPrompt, string secondaryPrompt, QueryOptions options);
    }
}

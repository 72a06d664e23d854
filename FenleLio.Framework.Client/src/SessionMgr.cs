/*
 * Process-wide session manager reached through a lazily created singleton. It holds the current
 * context and answers user-name and role queries from the environment and the current thread
 * principal.
 */
using System;
using System.Threading;

namespace FenleLio.Framework.Client
{
	public class SessionMgr : ISessionManager
	{
		#region Fields
		private static SessionMgr _singleton;
		private IContext _context;
		#endregion

		#region ctor
		private SessionMgr() { }
		#endregion

		#region SessionMgr Specific Properties
		public static SessionMgr Singleton
		{
			get
			{
				// The single instance is created on first access and reused afterwards.
				if (_singleton == null) { _singleton = new SessionMgr(); }
				return _singleton;
			}
		}
		#endregion

		#region ISessionManager Members
		public IContext Context
		{
			get { return _context; }
			set { _context = value; }
		}

		public string CurrentUserName
		{
			get { return Environment.UserName; }
		}

		public bool IsInRole(string role)
		{
			// An empty role name counts as satisfied; a non-empty one is checked against
			// Thread.CurrentPrincipal.
			if(0 < role.Length)
			{
				return Thread.CurrentPrincipal.IsInRole(role);
			}
			return true;
		}
		#endregion
	}
}

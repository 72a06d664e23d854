using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Configuration;
using System.Security;
using System.Security.Principal;
using FenleLio.Framework.Business;
using FenleLio.Framework.Utilities;
using hpc = FenleLio.HPC;
using sys2 = System;


namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of ContextImpl provide the application context: preferences,
	/// managers, service providers and externally referenced assemblies.
	/// </summary>
	public class ContextImpl
	{

		#region Events

		public event CancelEventHandler Exiting;

		#endregion




		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of Context.
		/// </summary>
		public ContextImpl()
		{
			// load required assemblies
			LoadAssembliesFromConfig();

			// Interactive GC latency suits a desktop UI.
			sys2.Runtime.GCSettings.LatencyMode = sys2.Runtime.GCLatencyMode.Interactive;


			_startupPath = string.Empty;
			_windowsSystemType = WindowsSystemType.Vista;
			_taskMgr = null;
			_messageServiceProvider = null;
			_alertServiceProvider = null;
			_document = null;
			_selectionSet = new SelectionSet();
			_preferences = new Dictionary<string, object>();
			foreach (string key in ConfigurationManager.AppSettings)
				_preferences.Add(key, Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings[key]));
			// The exception manager is fetched before the other managers because it is needed
			// early.
			_exceptionManager = FenleLio.Framework.ExceptionManager.Singleton; // singleton needed early!
			_commandManager = CommandMgr.Singleton;
			_sessionManager = SessionMgr.Singleton;

			// Have to handle the HPC Library Threads count specially
			int threadsCount;
			// A missing or non-numeric ThreadsCount leaves the HPC library default in place.
			if (int.TryParse(ConfigurationManager.AppSettings["ThreadsCount"], out threadsCount))
				hpc.Parallel.ThreadsCount = threadsCount;

			_dataPath = ConfigurationManager.AppSettings["DataDirectory"];

		}


		#endregion


		#region ContextInternalOperations

		public IDocument Document
		{
			get { return _document; }
			set
			{
				// The event is raised only when a different instance is set.
				if (!Object.ReferenceEquals(_document, value))
				{
					_document = value;
					RaiseNotifyPropertyChanged("Document");
				}
			}
		}

		public CommandMgr CommandMgr
		{
			get { return _commandManager; }
		}


		public IExceptionManager ExceptionManager
		{
			get { return _exceptionManager; }
		}

		public ISessionManager SessionManager
		{
			get { return _sessionManager; }
		}

		public ITaskManager TaskMgr
		{
			get { return _taskMgr; }
			set { _taskMgr = value; }
		}

		public IAlertServiceProvider AlertServiceProvider
		{
			get { return _alertServiceProvider; }
			set { _alertServiceProvider = value; }
		}

		public IMessageServiceProvider MessageServiceProvider
		{
			get { return _messageServiceProvider; }
			set { _messageServiceProvider = value; }
		}

		public ISelectionSet<object> SelectionSet
		{
			get { return _selectionSet; }
		}

		/// <summary>
		/// Application preferences.
		/// </summary>
		public IDictionary<string, object> Preferences
		{
			get { return _preferences; }
			// The given dictionary is copied, so later changes to the caller's dictionary are not
			// seen here.
			set { _preferences = new Dictionary<string, object>(value); }
		}

		public WindowsSystemType WindowSystem
		{
			get { return _windowsSystemType; }
			set { _windowsSystemType = value; }
		}


		#endregion

		#region ContextOperations

		public bool IsWindowsHost()
		{
			return	_windowsSystemType == WindowsSystemType.Windows ||
					_windowsSystemType == WindowsSystemType.WindowsXp;
		}

		public string CurrentUserName
		{
			get
			{
				return _sessionManager.CurrentUserName;
			}
		}

		public string StartupPath
		{
			get { return _startupPath; }
			set { _startupPath = value; }
		}

		public string DataPath
		{
			get { return _dataPath; }
			set { _dataPath = value; }
		}

		public bool IsInRole(string role)
		{
			return _sessionManager.IsInRole(role);
		}

		#endregion

		#region Member Variables
		private string _startupPath;
		private string _dataPath;
		private WindowsSystemType _windowsSystemType;
		private ITaskManager _taskMgr;
		private CommandMgr _commandManager;
		private ISessionManager _sessionManager;
		private IExceptionManager _exceptionManager;
		private IDocument _document;
		private SelectionSet _selectionSet;
		private Dictionary<string, object> _preferences;
		private IMessageServiceProvider _messageServiceProvider;
		private IAlertServiceProvider _alertServiceProvider;
		#endregion


		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;


		/// <summary>
		/// Derived classes can override this method to
		/// execute logic after a property is set. The
		/// base class implementation sends the
		///<see cref="PropertyChanged">NotifyPropertyChanged</see> event notification.
		/// </summary>
		/// <param name="propertyName">
		/// The property that has been changed.
		/// </param>
		protected virtual void RaiseNotifyPropertyChanged(string propertyName)
		{
			PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}


		#endregion

		#region ISystemMsgProvider Members

		public void Write(string message)
		{
			// Without a registered provider, calls throw rather than silently drop the message.
			if (_messageServiceProvider == null)
				throw new NotImplementedException();
			_messageServiceProvider.Write(message);
		}

		public void WriteLine(string message)
		{
			if (_messageServiceProvider == null)
				throw new NotImplementedException();
			_messageServiceProvider.WriteLine(message);
		}

		public void WriteLines(IList<string> messages)
		{
			if (_messageServiceProvider == null)
				throw new NotImplementedException();
			_messageServiceProvider.WriteLines(messages);
		}

		public void ClearMessageLog()
		{
			if (_messageServiceProvider == null)
				throw new NotImplementedException();
			_messageServiceProvider.ClearMessageLog();
		}

		public void SaveMessageLog(string filename)
		{
			if (_messageServiceProvider == null)
				throw new NotImplementedException();
			_messageServiceProvider.SaveMessageLog(filename);
		}

		#endregion

		#region ISystemAlertProvider Members

		public void DisplayInformationAlert(string message)
		{
			if (_alertServiceProvider == null)
				throw new NotImplementedException();
			_alertServiceProvider.DisplayInformationAlert(message);
		}

		public void DisplayWarningAlert(string message)
		{
			if (_alertServiceProvider == null)
				throw new NotImplementedException();
			_alertServiceProvider.DisplayWarningAlert(message);
		}

		public void DisplayErrorAlert(string message)
		{
			if (_alertServiceProvider == null)
				throw new NotImplementedException();
			_alertServiceProvider.DisplayErrorAlert(message);
		}

		#endregion

		#region Assemblies

		protected static string CacheDir
		{
			get
			{
				// Built once; an empty result means the cache directory could not be created, and
				// caching is then skipped.
				if (string.IsNullOrEmpty(_cacheDir))
				{
					_cacheDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cache");
					if (!Directory.Exists(_cacheDir))
					{
						try { Directory.CreateDirectory(_cacheDir); }
						catch { _cacheDir = string.Empty; }
					}
				}
				return _cacheDir;
			}
		}
		private static string _cacheDir;

		// central reference paths
		private static string[] _refPaths = null;


		public static string FindReferenceFile(string filename)
		{
			// The paths are read once per process, so later config changes are ignored.
			if (_refPaths == null)
			{
				// Load paths from config file.
				_refPaths = new string[0];
				string paths = ConfigurationManager.AppSettings["ExternalReferencePaths"];
				if (!string.IsNullOrEmpty(paths))
				{
					const string config = @"release";
					// The cache directory is searched first, then each configured path, with
					// $(Configuration) replaced by "release".
					paths = CacheDir + "," + paths; //first check cache
					_refPaths = paths.Split(new char[] { ',' },
						StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i != _refPaths.Length; ++i)
						_refPaths[i] = Path.GetFullPath(_refPaths[i].Trim().Replace(@"$(Configuration)", config));

				}
			}


			// An empty string means the file was not found in any path.
			string rslt = string.Empty;

			// check ref paths and return path to newest file
			DateTime date = DateTime.MinValue;
			foreach (string path in _refPaths)
			{
				string fullFilename = Path.Combine(path, filename);
				if (File.Exists(fullFilename))
				{
					// we can have an "old" version of the file in a diferent location, return the
					// file with the newest write date.
					DateTime fileDate = File.GetLastWriteTime(fullFilename);
					// When the file exists in several places, the one with the latest write time
					// wins, whatever the path order.
					if (fileDate > date)
					{
						date = fileDate;
						rslt = fullFilename;
					}
				}
			}

			return rslt;
		}

		protected virtual void LoadAssembliesFromConfig()
		{
			_externalReferencesCache = new Dictionary<string, Assembly>();
			string references = ConfigurationManager.AppSettings["ExternalReferences"];
			string startupDirectory = AppDomain.CurrentDomain.BaseDirectory;

			// Copies each missing reference into the cache first, then loads them all by name.
			if (!string.IsNullOrEmpty(references))
			{
				string[] refList = references.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

				// Copy each reference
				foreach (string refName in refList)
				{
					string refFileName = refName.Trim();
					// Get rid of .dll at end of assembly if any.
					if (".dll" == Path.GetExtension(refFileName).ToLower())
						refFileName = refFileName.Remove(refFileName.Length - ".dll".Length);

					try
					{
						//	If there is a cache dir and the file doesn't exist in the bin directory...
						if (!String.IsNullOrEmpty(CacheDir) &&
							!File.Exists(Path.Combine(startupDirectory, refFileName) + ".dll"))
						{
							// Copy from anywhere in the search path
							string sourceFilename = FindReferenceFile(refFileName + ".dll");
							// ...if not already in the cache folder.
							if (CacheDir != Path.GetDirectoryName(sourceFilename))
							{
								// Overwrites any cached copy, then replaces its pdb so symbols
								// match the new dll.
								File.Copy(sourceFilename, Path.Combine(CacheDir, refFileName) + ".dll", true);
								// Remove old pdb if any
								string destFilename = Path.Combine(CacheDir, refFileName) + ".pdb";
								if (File.Exists(destFilename))
									File.Delete(destFilename);
								string pdbFilename = Path.Combine(Path.GetDirectoryName(sourceFilename),
									Path.GetFileNameWithoutExtension(sourceFilename)) + ".pdb";
								if (File.Exists(pdbFilename))
									File.Copy(pdbFilename, destFilename);
							}
						}
					}
					catch (Exception exc)
					{
						// A failed copy is only logged; the load pass below still tries the
						// assembly.
						Console.WriteLine("Error finding assembly: {0}", refName);
						Console.WriteLine("Exception Message: {0}", exc.Message);
					}
				}

				// Load the assemblies in the destination directory so
				// we don't need to search in unpredictable directories for types
				foreach (string refName in refList)
				{
					string refFileName = refName.Trim();
					// Get rid of .dll at end of assembly if any.
					if (".dll" == Path.GetExtension(refFileName).ToLower())
						refFileName = refFileName.Remove(refFileName.Length - ".dll".Length);

					try
					{
						Assembly assem = Assembly.Load(refFileName);

						AssemblyName assemName = new AssemblyName(assem.FullName);
						// ...only one copy of each across the installation...
						_externalReferencesCache.Add(assemName.Name, assem);
					}
					catch (Exception exc)
					{
						Console.WriteLine("Error loading assembly: {0}", refName);
						Console.WriteLine("Exception Message: {0}", exc.Message);
					}
				}
			}


			// have to load this AFTER we've loaded the assemblies.
			// Want to dispatch assembly load handling externally.
			System.AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		}

		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Debug.WriteLine(string.Format("Loading assembly: {0}", args.Name));
			AssemblyName assemName = new AssemblyName(args.Name);
			// Matches by simple name only, so any requested version is served by the loaded copy.
			if (_externalReferencesCache.ContainsKey(assemName.Name))
				return _externalReferencesCache[assemName.Name];
			return null;
		}

		public ICollection<Assembly> ExternalReferences
		{
			get { return _externalReferencesCache.Values; }
		}

		protected IDictionary<string, Assembly> _externalReferencesCache;

		#endregion

	}
}

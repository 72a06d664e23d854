/*
 * Gives commands a minimal context that needs no user interface. The constructor wraps or creates
 * a document and makes this object the context of the shared CommandMgr singleton. Messages and
 * alerts go to Debug output with a fixed prefix. User, role and host queries return fixed values.
 * The exception manager, session manager, QueryUser, ClearMessageLog and SaveMessageLog throw
 * NotImplementedException. Dispose releases the document and deletes its file.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using FenleLio.Framework.Data;
using FenleLio.Framework.Utilities;
using FenleLio.Framework.Business;
using System.IO;

namespace FenleLio.Framework.Client
{

	public class LightweightContext: IContext, IMessageServiceProvider, IAlertServiceProvider, INotifyPropertyChanged, IDisposable
	{
		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of LightweightContext
		/// </summary>
		public LightweightContext(IDocument document = null)
		{
			// Anything that is not a Document, including null, is replaced by a new Document. That
			// document is stored in a fresh temporary file and uses XmlDatabase.
			Document doc = document as Document;
			if (doc != null)
				_document = doc;
			else
				_document = new Document(Path.GetTempFileName(), typeof(XmlDatabase));
			DatabaseManager.CurrentDoc = _document; // always update thread currentdoc
			_commandMgr = CommandMgr.Singleton;
			// The CommandMgr singleton is shared, so building a LightweightContext replaces
			// whatever context commands were using before.
			_commandMgr.Context = this;
		}

		#endregion

		#region InternalOperations

		/// <summary>
		/// Overridable method to raise Exiting event.
		/// </summary>
		public void OnExiting()
		{
			// The CancelEventArgs is created here and never read again, so a handler that sets
			// Cancel has no effect on the caller.
			if (this.Exiting != null)
				Exiting(this, new CancelEventArgs());
		}

		/// <summary>
		/// Standard OnPropertyChanged to raise the PropertyChanged event.
		/// </summary>
		public void OnPropertyChanged(string propertyname)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
		}
		#endregion


		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region IContext Members


		public event CancelEventHandler Exiting;

		public IDocument Document
		{
			get { return _document;  }
			// A value that is not a Document is stored as null. Unlike the constructor, this
			// creates no temporary document, does not update DatabaseManager.CurrentDoc and raises
			// no PropertyChanged.
			set { _document = value as Document; }
		}

		public ITaskManager TaskMgr
		{
			// Nothing in this class assigns _taskMgr, so this returns null.
			get { return _taskMgr; }
		}

		public IExceptionManager ExceptionManager
		{
			get { throw new NotImplementedException("Not implemented in LightweightContext"); }
		}

		public ISessionManager SessionManager
		{
			get { throw new NotImplementedException("Not implemented in LightweightContext"); }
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
		}

		public string CurrentUserName
		{
			get { return "Not Set"; }
		}

		public WindowsSystemType WindowSystem
		{
			get { return WindowsSystemType.Vista; }
		}

		public string StartupPath
		{
			// Reads the process working directory on each call, so the result follows any later
			// directory change.
			get { return Directory.GetCurrentDirectory(); }
		}

		public string DataPath
		{
			get
			{
				// Null until a caller sets it.
				return _dataPath;
			}
			set
			{
				_dataPath = value;
			}
		}

		public void Close() { }

		public bool IsWindowsHost()
		{
			return false;
		}

		public bool IsInRole(string role)
		{
			return false;
		}

		public void DoEvents()
		{
		}

		public QueryUserResult QueryUser(string primaryPrompt, string secondaryPrompt, QueryOptions options)
		{
			throw new NotImplementedException("Not implemented in LightweightContext");
		}




		private Document _document;

		private string _dataPath;
		private ITaskManager _taskMgr;
		private CommandMgr _commandMgr;
		private SelectionSet _selectionSet = new SelectionSet();
		private IDictionary<string, object> _preferences = new Dictionary<string, object>();
		#endregion




		#region ISystemMsgProvider Members

		/// <summary>
		/// Write, WriteLine and WriteLines only forward to Debug with the same information prefix;
		/// nothing is kept that could later be cleared or saved.
		/// </summary>
		public void Write(string message)
		{
			Debug.Write(String.Format("LightweightContext Information: {0}", message));
		}

		public void WriteLine(string message)
		{
			Debug.WriteLine(String.Format("LightweightContext Information: {0}", message));
		}

		public void WriteLines(IList<string> messages)
		{
			foreach (string message in messages)
				Debug.WriteLine(String.Format("LightweightContext Information: {0}", message));
		}

		public void ClearMessageLog()
		{
			throw new NotImplementedException("Not implemented in LightweightContext");
		}
		
		public void SaveMessageLog(string fileName)
		{
			throw new NotImplementedException("Not implemented in LightweightContext");
		}

		#endregion

		#region ISystemAlertProvider Members

		public void DisplayInformationAlert(string message)
		{
			Debug.WriteLine(String.Format("LightweightContext Information: {0}", message));
		}

		public void DisplayWarningAlert(string message)
		{
			Debug.WriteLine(String.Format("LightweightContext Warning: {0}", message));
		}

		public void DisplayErrorAlert(string message)
		{
			Debug.WriteLine(String.Format("LightweightContext Error: {0}", message));
		}

		#endregion


		/// <summary>
		/// Deletes the backing file even when the document came from the caller through the
		/// constructor. The file name is captured before the document is disposed and cleared. A
		/// second call does nothing because _document is then null.
		/// </summary>
		public void Dispose()
		{
			if (_document != null)
			{
				string filename = _document.FileName;
				_document.Dispose();
				_document = null;
				if (File.Exists(filename))
					File.Delete(filename);
			}
		}
	}
}

/*
 * Hosts the application shell: a docked output log, property grid, navigator tree, command prompt
 * and script console around a tabbed document area, with menu, toolbar, shortcut and prompt input
 * routed into the command manager. The constructor builds a ContextImpl, hands this form to its
 * exception, command and session managers as their context, and lays out the docked panes.
 * MainView_Load then reads configuration to restore the layout, register commands and build the
 * menus, toolbars, context menus and the Tasks menu, and finally activates the default task.
 * Choosing a task removes the previous task's toolbars and menu handlers, loads the new task
 * manager and applies that task's own command-holder config. Closing first asks whether the
 * document may close, then saves layout, window settings and the exception log, and raises
 * Exiting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.ComponentModel.Design;
using System.Configuration;
using System.Xml;
using System.Data;
using System.Text;

using Crownwood.Magic.Commands;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;
using Crownwood.Magic.Menus;
using Crownwood.Magic.Common;
using MagicLibrary;
using System.Drawing;

using Aga.Controls.Tree;
using FenleLio.Framework.Business;
using FenleLio.Framework.Client.Controls;
using FenleLio.Framework.Client.Winforms.Properties;
using FenleLio.Scripting;


namespace FenleLio.Framework.Client.Winforms.Controls
{
	/// <summary>
	///    MainView the form that is used for our main display.  This form contains the navigation tree,
	///    the properties, output, command and scripting windows and all of the views
	/// </summary>
	public class frmMain : Form, IContext, IMessageServiceProvider, IAlertServiceProvider, INotifyPropertyChanged
	{
		/// <summary>
		/// Most IContext members of this form forward to this object, and the constructor takes the
		/// exception, command and session managers from it.
		/// </summary>
		private ContextImpl _internalContext;
		
		/// <summary>
		/// The task manager that loaded successfully, or null. It is cleared before each load, so a
		/// failed load leaves no task active.
		/// </summary>
		private ITaskManager _taskMgr;
		
		private CommandMgr _commandMgr;
		
		#region Client side services
		
		private ISessionManager _sessionMgr;
		
		private IExceptionManager _exceptionManager;
		
		private SelectionSet _selectionSet = new SelectionSet();
		
		private IDictionary<string, object> _preferences = new Dictionary<string, object>();
		
		private DLRHost _dlrHost;
		
		#endregion
		
		/// <summary>
		/// Read and written through the Document property, which clears all tab pages and disposes
		/// the document it replaces.
		/// </summary>
		private IDocument _modelDoc;
		
		/// <summary>
		/// Comes from the last configuration that contained a ShortcutManager. While it is null,
		/// OnKeyDown runs no shortcuts.
		/// </summary>
		private ShortcutManager _shortcuts;
		private CommandPrompt _prompt;
		private NoOpCommand _noOp = new NoOpCommand();
		/// <summary>
		/// True only while prompt_Command is running, so that OnCommandStatusChanged does not echo
		/// a command the user just typed back into the prompt.
		/// </summary>
		private bool commandFromPrompt = false;
		
		/// <summary>
		/// Maps a type, class or interface, to its context menu. If a type appears twice in the
		/// configuration, the first menu stays and later ones are skipped.
		/// </summary>
		private IDictionary<Type, ContextMenuStrip> _contextMenus = new Dictionary<Type, ContextMenuStrip>();

		private ToolBarManager _toolBarManager;
		private DockingManager _dockingManager;
		private ITaxonomyTreePresenter _treePresenter;
		private Content _output;
		private object _outputLock;
		/// <summary>
		/// Re-entry guard for OnSelectionSetChanged. It stops a command that clears the selection
		/// from being rerun from inside its own run.
		/// </summary>
		private bool _bCommandIsHandlingSelectionSetChanged;

		/// <summary>
		/// Called from the base constructor. An override therefore runs before the derived class's
		/// constructor body, and must not depend on fields that body sets.
		/// </summary>
		protected virtual ITaxonomyTreePresenter CreateTreePresenter(ITaxonomyTreeView tree)
		{
			return new TaxonomyTreePresenter(this, tree);
		}

		/// <summary>
		/// The returned control is passed on as ITaxonomyTreeView through an 'as' cast. A control
		/// that does not implement that interface hands the presenter null.
		/// </summary>
		protected virtual Control CreateTreeView()
		{
			return new TaxonomyTreeView { SelectionMode = TreeSelectionMode.Multi };
		}

		/// <summary>
		/// The order matters. InitializeComponent must create _statusBar, _tabbedGroups and
		/// _imageList1 before the docking manager uses them, and _prompt must exist before any
		/// command status event can reach OnCommandStatusChanged.
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Forms Designer support
			//
			InitializeComponent();
			
			_internalContext = new ContextImpl();
			_internalContext.WindowSystem = WindowsSystemType.WinForm;
			_internalContext.StartupPath = Application.StartupPath;
			_internalContext.MessageServiceProvider = this;
			_internalContext.AlertServiceProvider = this;
			// Selection changes drive the property grid and can restart the current command; see
			// OnSelectionSetChanged.
			_internalContext.SelectionSet.SelectionSetChanged += OnSelectionSetChanged;
			(SelectionSet as SelectionSet).SelectedItemPropertyChanged += OnSelectedItemPropertyChanged;
			
			_exceptionManager = _internalContext.ExceptionManager;
			_exceptionManager.Context = this;
			
			_commandMgr = _internalContext.CommandMgr;
			_commandMgr.Context = this;
			_commandMgr.CommandStatusChanged += OnCommandStatusChanged;
			
			_sessionMgr = _internalContext.SessionManager;
			_sessionMgr.Context = this;
			
			_toolBarManager = new ToolBarManager(this, this);
			
			_dockingManager = new DockingManager(this, VisualStyle.IDE);
			// Panes dock between the status bar (outer control) and the tabbed document area
			// (inner control).
			_dockingManager.OuterControl = _statusBar;
			_dockingManager.InnerControl = _tabbedGroups;
			
			// The number after the image list is the pane's icon index. Indexes 0 to 4 correspond
			// to the image keys set in InitializeComponent.
			_output = _dockingManager.Contents.Add(new RichTextBox(), "Output", _imageList1, 0);
			_outputLock = new Object();
			// ClearMessageLog only writes its start banner once the output control has a window
			// handle. Until then the call does nothing.
			ClearMessageLog();
			
			// Add the Properties window
			Content properties = _dockingManager.Contents.Add(new PropertyGrid(), @"Properties", _imageList1, 1);
			(properties.Control as PropertyGrid).SelectedObjects = SelectionSet.ToArray();
			// Add the Navigation tree
			var navigationControl = CreateTreeView();
			_treePresenter = CreateTreePresenter(navigationControl as ITaxonomyTreeView);

			Content navigation = _dockingManager.Contents.Add(
				navigationControl,
				"Navigator",
				_imageList1,
				2);
			
			// add command prompt
			_prompt = new CommandPrompt();
			_prompt.AutoComplete = AutoCompleteMode.SuggestAppend;
			_prompt.PromptString = "Command:";
			_prompt.Command += prompt_Command;
			Content commandPrompt = _dockingManager.Contents.Add(_prompt, @"Commands", _imageList1, 3);
			
			// The navigator docks on the right with Properties as a second tab in the same window.
			// The output log docks at the bottom with Commands, and later Scripting, sharing that
			// window.
			WindowContent navContent = _dockingManager.AddContentWithState(navigation, State.DockRight);
			_dockingManager.AddContentToWindowContent(properties, navContent);
			
			WindowContent outputContent = _dockingManager.AddContentWithState(_output, State.DockBottom);
			_dockingManager.AddContentToWindowContent(commandPrompt, outputContent);
			
			// prepare script host & script console
			_dlrHost = DLRHost.CreateDLRHost(this);
			var console = new ScriptConsole(_dlrHost);
			Content scripting = _dockingManager.Contents.Add(console, "Scripting", _imageList1, 4);
			_dockingManager.AddContentToWindowContent(scripting, outputContent);
			
			// With KeyPreview on, the form's OnKeyDown sees keys before the focused child control,
			// so shortcuts work whichever pane has focus.
			KeyPreview = true;
		}
		
		#region Form and SDK Commands and Events
		
		/// <summary>
		/// Looks up the full key combination, modifiers included, in the shortcut manager. A
		/// command failure is published, not thrown, and the base handler always runs so normal key
		/// processing continues.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (_shortcuts != null) {
				ICommandHolder commandHolder = _shortcuts.GetCommand(e.KeyData);
				if (commandHolder != null) {
					 try {
						_commandMgr.RunCommand(commandHolder);
					 } catch (Exception ex) {
	                    ExceptionManager.Publish(ex);
					 }
				}
			}
			
			base.OnKeyDown(e);
		}
		
		protected CommandPrompt CommandPrompt {
			get { return _prompt; }
		}
		
		/// <summary>
		/// Brings the prompt forward whenever command status changes.
		/// </summary>
		private void OnCommandStatusChanged(object sender, FenleLio.Framework.Business.CommandStatusEventArgs e)
		{
			if (_prompt.Visible) {
				_prompt.Focus();
			}
			
			// mimic AutoCad's command prompt
			if (e.EventType == CommandStatusEventType.Command) {
				if (!_prompt.IsDisposed) {
					if (!commandFromPrompt) {
						string message = e.Prompt + e.Command;
						_prompt.AddMessage(message);
					}
					_prompt.AddCommand(e.Command);
					_prompt.PromptString = e.Prompt;
				}
			}
			else if (e.EventType == CommandStatusEventType.DashedLine) {
				if (!_prompt.IsDisposed) {
					_prompt.PromptString = e.Prompt;
					_prompt.InputString = e.Beginning;
				}
				if (e.Agent != null) {
					e.Agent.ValueRetrieved += Agent_ValueRetrieved;
					e.Agent.Invoke();
				}
			}
			else if (e.EventType == CommandStatusEventType.PromptChanged) {
				if (!_prompt.IsDisposed) {
					_prompt.PromptString = e.Prompt;
				}
			}
		}
		
		/// <summary>
		/// Unsubscribes before processing, so each agent delivers its value to the command manager
		/// once.
		/// </summary>
		private void Agent_ValueRetrieved(object sender, EventArgs e)
		{
			IInteractiveAgent agent = sender as IInteractiveAgent;
			if (agent != null) {
				agent.ValueRetrieved -= Agent_ValueRetrieved;
				CommandMgr.Singleton.ProcessCommandString(agent.ValueString, Globalization.CurrentCulture);
			}
		}
		
		/// <summary>
		/// Raised when the user enters a line at the prompt. The flag suppresses the echo in
		/// OnCommandStatusChanged while the command string is processed.
		/// </summary>
		private void prompt_Command(object sender, CommandPromptEventArgs e)
		{
			commandFromPrompt = true;
			CommandMgr.Singleton.ProcessCommandString(e.Command, Globalization.CurrentCulture);
			commandFromPrompt = false;
		}

		#region IContext Members

		/// <summary>
		/// Both exception-manager properties return the same instance: the constructor copies the
		/// context's manager into _exceptionManager.
		/// </summary>
		IExceptionManager IContext.ExceptionManager
		{
			get { return _internalContext.ExceptionManager; }
		}

		public IExceptionManager ExceptionManager
		{
			get { return _exceptionManager; }
		}
		
		public ISessionManager SessionManager {
			get { return _internalContext.SessionManager; }
		}
		
		public ToolBarManager ToolBarManager
		{
			get {
				return _toolBarManager;
			}
		}

		public DockingManager DockingManager
		{
			get {
				return _dockingManager;
			}
		}
		
		public TabbedGroups TabbedGroups
		{
			get {
				return _tabbedGroups;
			}
		}

		/// <summary>
		/// Raised at the end of MainView_Closing with the closing event's own arguments.
		/// </summary>
		public event CancelEventHandler Exiting;

		#endregion

		#region Properties and Event Hanlders

		public IDocument Document
		{
			get
			{
				return this._modelDoc;
			}
			// Assigning the current document again does nothing.
			set {

				if (this._modelDoc != value) {
					
					// Leaves are collected first and cleared in a second pass, so no tab pages are
					// removed while the leaf chain is being walked.
					List<TabGroupLeaf> leaves = new List<TabGroupLeaf>();
					for (TabGroupLeaf l = TabbedGroups.FirstLeaf(); l != null; l = TabbedGroups.NextLeaf(l)) {
						leaves.Add(l);
					}
					foreach (TabGroupLeaf l in leaves) {
						l.TabPages.Clear();
					}
					
					// DatabaseManager and the field both point at the new document before
					// PropertyChanged fires. The old one is disposed only after listeners have
					// been notified.
					DatabaseManager.CurrentDoc = value;
					IDocument replaced = this._modelDoc;
					this._modelDoc = value;
					
					RaiseNotifyPropertyChanged("Document");
					// The replaced document is disposed, so its databases let go of their files.
					if (replaced != null) {
						replaced.Dispose();
					}
				}
			}
		}

		public CommandMgr CommandMgr
		{
			get {
				return _commandMgr;
			}
		}
		
		/// <summary>
		/// The context menu configured for the object's type (its class or an interface it has), or null.
		/// </summary>
		public ContextMenuStrip GetContextMenu(object selectedObject)
		{
			// The first type the object is an instance of wins. When several entries match, for
			// example an interface and a class that implements it, the one returned depends on the
			// dictionary's enumeration order.
			foreach (KeyValuePair<Type, ContextMenuStrip> pair in _contextMenus) {
				if (pair.Key.IsInstanceOfType(selectedObject)) {
					return pair.Value;
				}
			}
			return null;
		}
		
		public ITaskManager TaskMgr
		{
			get {
				return _taskMgr;
			}
		}
		
		public ISelectionSet<object> SelectionSet {
			get { return _internalContext.SelectionSet; }
		}
		
		public IDictionary<string, object> Preferences
		{
			get {
				return _internalContext.Preferences;
			}
		}
		
		public WindowsSystemType WindowSystem {
			get { return _internalContext.WindowSystem; }
		}
		
		public bool IsWindowsHost()
		{
			return _internalContext.IsWindowsHost();
		}
		
		public string CurrentUserName {
			get { return _internalContext.CurrentUserName; }
		}
		
		public string StartupPath {
			get { return _internalContext.StartupPath; }
		}
		
		public string DataPath {
			get { return _internalContext.DataPath; }
			set { _internalContext.DataPath = value; }
		}
		
		public bool IsInRole(string role) {
			return _internalContext.IsInRole(role);
		}
		
		#endregion
		
		#region INotifyPropertyChanged
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		#endregion
		
		#endregion
		#region Event Implementations
		 
		public QueryUserResult QueryUser(string primaryPrompt, string secondaryPrompt, QueryOptions options)
		{
			// primaryPrompt becomes the message text and secondaryPrompt the caption. Both enum
			// conversions are plain numeric casts, so QueryOptions and QueryUserResult must share
			// values with MessageBoxButtons and DialogResult.
			return (QueryUserResult)MessageBox.Show(this, primaryPrompt, secondaryPrompt, (MessageBoxButtons)options);
		}
		
		/// <summary>
		/// The sender is expected to be an ICommandHolder. A failed cast or a command error is
		/// published through the exception manager.
		/// </summary>
		private void CmdMenuItemOnClickHandler(Object sender, EventArgs e)
		{
			 try {
			 	ICommandHolder commandHolder = (ICommandHolder)sender;
				_commandMgr.RunCommand(commandHolder);
			 } catch (Exception ex) {
                    ExceptionManager.Publish(ex);
			 }
		}
		
		/// <summary>
		/// Attached through DropDownOpening for Popup-type items, so the command runs each time the
		/// item's drop-down opens.
		/// </summary>
		private void CmdMenuItemOnPopupHandler(object sender, EventArgs e)
		{
			try {
			 	ICommandHolder commandHolder = (ICommandHolder)sender;
				_commandMgr.RunCommand(commandHolder);
			} catch (Exception ex) {
                    ExceptionManager.Publish(ex);
			}
		}
		
		/// <summary>
		/// Only CmdToolBarButton items run here. Items inside drop-downs get their own Click
		/// handler from AddToolBarHandlers.
		/// </summary>
		private void CmdToolBarButtonOnClickHandler(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem is CmdToolBarButton) {
				try {
					ICommandHolder commandHolder = (ICommandHolder)e.ClickedItem;
					_commandMgr.RunCommand(commandHolder);
				} catch (Exception ex) {
                    ExceptionManager.Publish(ex);
				}
			}
		}
		
		private void DynamicMenuItemOnClickHandler(object sender, EventArgs e)
		{
			try {
				DynamicMenuItem menuItem = (DynamicMenuItem)sender;
				string tmpStr = string.Format("Name: {0}, Assembly: {1}, Class: {2}",
				                              menuItem.Text,
				                              menuItem.AssemblyName,
				                              menuItem.ClassName);
				// The new task manager is created before the old one is torn down. If the assembly
				// or class cannot be resolved, the outer catch publishes the error and the current
				// task stays in place.
				ITaskManager taskMgr = (ITaskManager)Activator.CreateInstance(menuItem.AssemblyName, menuItem.ClassName).Unwrap();
				
				// remove tool bars and main menu.
				if (_taskMgr != null) {
					// Only the ToolStrips this task added to its Controls list are removed and
					// disposed.
					foreach (Object tmpObj in _taskMgr.Controls) {
						if (tmpObj is ToolStrip) {
							RemoveToolBarHandlers((ToolStrip)tmpObj);
							_toolBarManager.RemoveControl((ToolStrip)tmpObj);
							((ToolStrip)tmpObj).Dispose();
						}
					}
					
					// Handlers come off every main-menu item before the strip is rebuilt.
					// AddMenuHandlers then puts them back, so no item ends up with a handler
					// attached twice.
					RemoveMenuHandlers(MainMenuStrip.Items);
					// The main menu is rebuilt from the current strip's base items. The task's menu group
					// (OwnerItem, the "Tasks" menu) goes back at index 3, the same slot
					// MainView_Load used. Index 3 assumes the base menu has at least three items.
					MenuStrip oldMenuStrip = MainMenuStrip;
					oldMenuStrip.Items.Remove(menuItem.OwnerItem);
					MainMenuStrip = null;
					MainMenuStrip = new MenuStrip();
					MainMenuStrip.Items.AddRange(oldMenuStrip.Items);
					AddMenuHandlers(MainMenuStrip.Items);
					MainMenuStrip.Items.Insert(3, menuItem.OwnerItem);
					Controls.Remove(oldMenuStrip);
					Controls.Add(MainMenuStrip);
					oldMenuStrip.Dispose();
					
					// The task's control list is emptied before UnLoad runs.
					_taskMgr.Controls.Clear();
					_taskMgr.UnLoad();
				}
				
				// The context's TaskMgr changes only when Load succeeds.
				_taskMgr = null;
				try {
					taskMgr.Load(this);
					_taskMgr = taskMgr;
					_internalContext.TaskMgr = taskMgr;
				} catch (Exception ex) {
                    ExceptionManager.Publish(ex);
				}
				// set checks
				foreach (Object tmpObj in ((ToolStripMenuItem)menuItem.OwnerItem).DropDownItems) {
					if (tmpObj is ToolStripMenuItem) {
						((ToolStripMenuItem)tmpObj).Checked = false;
					}
				}
				menuItem.Checked = true;
				
				// read config and create menu
				XmlDocument xdoc = new XmlDocument();
				try {
					// The task's configuration sits next to the executable, named after its
					// assembly. For an assembly named X the file is "X.dll.config".
					string configFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), menuItem.AssemblyName+".dll.config");
					xdoc.Load(configFile);
					string strXpath = "commandHolders";
					// Only the "commandHolders" element directly under the document root is read.
					// The section handler turns it into the menus, toolbars and shortcut manager
					// handled below.
					System.Xml.XmlElement elem = (XmlElement)xdoc.DocumentElement.SelectSingleNode(strXpath);
					CommandHolderSectionHandler sectionHandler = new CommandHolderSectionHandler();
					ICollection commandHolders = (ICollection)sectionHandler.Create(null, null, elem);
					// The task's context menus replace all earlier ones. A MenuStrip from the task
					// config gets handlers but is not placed on the form here.
					_contextMenus.Clear();
					foreach (Object o in commandHolders) {
						ContextMenuStrip cms = o as ContextMenuStrip;
						if (cms != null && cms.Tag is Type) {
							AddMenuHandlers(cms.Items);
							if (!_contextMenus.ContainsKey((Type)cms.Tag))
								_contextMenus.Add((Type)cms.Tag, cms);
						}
						MenuStrip ms = o as MenuStrip;
						if (ms != null) {
							AddMenuHandlers(ms.Items);
						}
						ToolStrip ts = o as ToolStrip;
						// The cms check keeps context menus out of this branch, since
						// ContextMenuStrip is also a ToolStrip. The neighbor is the last existing
						// control docked on the same side, and the neighbor style is the opposite
						// side, e.g. Top gives Bottom, Left gives Right, and None stays None.
						if (ts != null && cms == null) {
							Control neighbor = null;
							foreach (Control c in _toolBarManager.GetControls()) {
								if (c.Dock == ts.Dock) {
									neighbor = c;
								}
							}
							DockStyle neighborDockStyle = DockStyle.None;
							switch (ts.Dock) {
								case DockStyle.None:
									neighborDockStyle = DockStyle.None;
									break;
								case DockStyle.Bottom:
									neighborDockStyle = DockStyle.Top;
									break;
								case DockStyle.Top:
									neighborDockStyle = DockStyle.Bottom;
									break;
								case DockStyle.Left:
									neighborDockStyle = DockStyle.Right;
									break;
								case DockStyle.Right:
									neighborDockStyle = DockStyle.Left;
									break;
								default:
									break;
							}
							_toolBarManager.AddControl(ts, ts.Dock, neighbor, neighborDockStyle);
							// The toolbar's holder allows every border except the bottom.
							_toolBarManager.GetHolder(ts).AllowedBorders = AllowedBorders.All & ~AllowedBorders.Bottom;
							// Recording the strip in the task's Controls list lets the next task
							// switch find and remove it.
							taskMgr.Controls.Add(ts);
							AddToolBarHandlers(ts);
						}
						if (o is ShortcutManager) {
							_shortcuts = o as ShortcutManager;
						}
					}
				} catch (Exception ex) {
                    ExceptionManager.Publish(ex);
				}
				
				// let commandMgr redo available commands
				_commandMgr.Reset();
			} catch (Exception ex) {
                    ExceptionManager.Publish(ex);
			}
		}
		
		/// <summary>
		/// Recurses through drop-down items. A CmdMenuItem's EventType decides whether it runs on
		/// Click or when its drop-down opens, and other event types get no handler.
		/// </summary>
		private void AddMenuHandlers(ToolStripItemCollection items)
		{
			foreach (ToolStripItem o in items) {
				var commandItem = o as CmdMenuItem;
				if (commandItem != null) {
					var cmi = commandItem;
					switch (cmi.EventType) {
										case ButtonEventTypes.Click:
											cmi.Click += CmdMenuItemOnClickHandler;
											break;
										case ButtonEventTypes.Popup:
											cmi.DropDownOpening += CmdMenuItemOnPopupHandler;
											break;
										default:
											break;
					}
				}
				var mi = o as ToolStripMenuItem;
				if (mi != null && mi.DropDownItems.Count > 0) {
					AddMenuHandlers(mi.DropDownItems);
				}
			}
		}
		
		/// <summary>
		/// Click handlers and popup handlers attached through DropDownOpening are removed.
		/// </summary>
		private void RemoveMenuHandlers(ToolStripItemCollection items)
		{
			// Both handlers are removed from every CmdMenuItem whatever its EventType. Removing a
			// handler that was never attached has no effect.
			foreach (ToolStripItem o in items) {
				if (o is CmdMenuItem) {
					o.Click -= CmdMenuItemOnClickHandler;
					((CmdMenuItem)o).DropDownOpening -= CmdMenuItemOnPopupHandler;
				}
				ToolStripMenuItem mi = o as ToolStripMenuItem;
				if (mi != null && mi.DropDownItems.Count > 0) {
					RemoveMenuHandlers(mi.DropDownItems);
				}
			}
		}
		
		/// <summary>
		/// Clicks on the strip's own items go through ItemClicked. Items one level down in a
		/// drop-down get Click directly; deeper levels are not wired.
		/// </summary>
		private void AddToolBarHandlers(ToolStrip tb)
		{
			tb.ItemClicked += CmdToolBarButtonOnClickHandler;
			foreach (Object o in tb.Items) {
				ToolStripDropDownItem tddi = o as ToolStripDropDownItem;
				if (tddi != null && tddi.HasDropDownItems) {
					foreach (Object o2 in tddi.DropDownItems) {
						((ToolStripItem)o2).Click += CmdMenuItemOnClickHandler;
					}
				}
			}
		}
		
		private void RemoveToolBarHandlers(ToolStrip tb)
		{
			tb.ItemClicked -= CmdToolBarButtonOnClickHandler;
			foreach (Object o in tb.Items) {
				ToolStripDropDownItem tddi = o as ToolStripDropDownItem;
				if (tddi != null && tddi.HasDropDownItems) {
					foreach (Object o2 in tddi.DropDownItems) {
						((ToolStripItem)o2).Click -= CmdMenuItemOnClickHandler;
					}
				}
			}
		}
		
		private void MainView_Load(object sender, System.EventArgs e)
		{
			// The window title comes from the "ApplicationdisplayName" app setting.
			_displayName = ConfigurationManager.AppSettings["ApplicationdisplayName"];
			Text = _displayName;
			try {
				// set values from last user session
				Size = Settings.Default.FenleLio_frmMainSize;
				Location = Settings.Default.FenleLio_frmMainPosition;
				// Stored window state
				System.Windows.Forms.FormWindowState FWindowState = (System.Windows.Forms.FormWindowState)Enum.Parse(typeof(System.Windows.Forms.FormWindowState), Settings.Default.FenleLio_frmMainState);
				
				if(System.Windows.Forms.FormWindowState.Maximized == FWindowState){
					// restore a maximized window state
					WindowState = System.Windows.Forms.FormWindowState.Maximized;
				}
			}
			catch {
				// couldn't restore last user state, do nothing
			}
			
			// In design mode the form skips the layout, commands, menus and tasks.
			if (LicenseUsageMode.Designtime != LicenseManager.UsageMode) {
				// get config for docking
				FileStream fileStream= null;
				try{
					// The layout is per user and is loaded only if the file exists. Load errors
					// are ignored, and the finally block always closes the stream.
					string fileName = Path.Combine(Application.UserAppDataPath, "layout.config");
					if (File.Exists(fileName)) {
						fileStream= new FileStream(fileName, FileMode.Open);
						_dockingManager.LoadConfigFromStream(fileStream);
					}
				}
				catch {
				}
				finally{
					if (fileStream != null) {
						fileStream.Close();
					}
				}
				
				// add command prompt AutoComplete commands
				IDictionary<string,ICommand> commands = (IDictionary<string, ICommand>)ConfigurationManager.GetSection("commands");
				_prompt.AutoCompleteClear();
				if (commands != null) {
					foreach (KeyValuePair<string,ICommand> cmdKeyValPair in commands) {
						if (cmdKeyValPair.Value != null) {
							_prompt.AutoCompleteAdd(cmdKeyValPair.Value.Name);
							// autocad supports leading _ for international versions
							_prompt.AutoCompleteAdd("_"+cmdKeyValPair.Value.Name);
						}
					}
				}
				// The available commands are gathered first, then the configured ones are added or
				// replace entries already there.
				CommandMgr.GetAvailableCommands();
				if (commands != null) {
					CommandMgr.AddOrReplaceCommands(commands.Values);
				}
				
				_contextMenus.Clear();
				ICollection commandHolders = (ICollection)ConfigurationManager.GetSection("commandHolders");
				if (commandHolders != null) {
					foreach (Object o in commandHolders) {
						ContextMenuStrip cms = o as ContextMenuStrip;
						if (cms != null && cms.Tag is Type) {
							AddMenuHandlers(cms.Items);
							if (!_contextMenus.ContainsKey((Type)cms.Tag))
								_contextMenus.Add((Type)cms.Tag, cms);
						}
						// The configured MenuStrip is kept as the base menu. Its items move into a
						// new strip that becomes the form's main menu.
						MenuStrip ms = o as MenuStrip;
						if (ms != null) {
							_baseMainMenu = ms;
							AddMenuHandlers(ms.Items);
							// copy toolstrip (main menu) to an identical strip 
							MainMenuStrip = new MenuStrip();
							MainMenuStrip.Items.AddRange(_baseMainMenu.Items);
							Controls.Add(MainMenuStrip);
						}
						ToolStrip ts = o as ToolStrip;
						// A configured MenuStrip also passes this check, since MenuStrip is a
						// ToolStrip.
						if (ts != null && cms == null) {
							_toolBarManager.AddControl(ts);
							_toolBarManager.GetHolder(ts).AllowedBorders = AllowedBorders.All & ~AllowedBorders.Bottom;
							if (!(ts is MenuStrip)) AddToolBarHandlers(ts); // the main menu's items got their handlers above
						}
						if (o is ShortcutManager) {
							_shortcuts = o as ShortcutManager;
						}
					}
				}
				// One DynamicMenuItem is made per row of the taskMgrs section's "taskMgr" table,
				// using its name, assembly and class columns. The menu goes in at index 3 only
				// when that section exists.
				ToolStripMenuItem tasksMenu = new ToolStripMenuItem("Tasks");
				tasksMenu.MergeIndex = 3;
				tasksMenu.MergeAction = MergeAction.Insert;
				DataSet taskMgrsDataset = (DataSet)ConfigurationManager.GetSection("taskMgrs");
				if (taskMgrsDataset != null) {
					DataTable dataTable = taskMgrsDataset.Tables["taskMgr"];
					if (dataTable != null) {
						foreach (DataRow dr in dataTable.Rows) {
							Console.WriteLine(dr["name"].ToString());
							DynamicMenuItem menuItem = new DynamicMenuItem(dr["name"].ToString(),
							                                               new System.EventHandler(DynamicMenuItemOnClickHandler));

							menuItem.AssemblyName = dr["assembly"].ToString();
							menuItem.ClassName = dr["class"].ToString();
							tasksMenu.DropDownItems.Add(menuItem);
						}
					}
					MainMenuStrip.Items.Insert(3, tasksMenu);
				}
				// set default task
				string defaultTask = ConfigurationManager.AppSettings["DefaultTask"];
				// Every item whose text equals the DefaultTask setting is activated as if clicked.
				// With no match or no setting, no task loads; with several matches the last one
				// stays active.
				foreach (DynamicMenuItem dynamicMenuItem in tasksMenu.DropDownItems) {
					// if item is the default task, simulate user click
					if (dynamicMenuItem.Text.Equals(defaultTask)) {
						DynamicMenuItemOnClickHandler(dynamicMenuItem, new EventArgs());
					}
				}
				
				// get externalReferences
				if (_dlrHost != null) {
					_dlrHost.InitializeReferencesAndNames(_internalContext.ExternalReferences);
				}
			}

			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

			// try finding duplicate assemblies; do they just have different version numbers, or are there major differences there?
			for (int a = 0; assemblies.Length - 1 != a; a++) {
				for (int b = a + 1; assemblies.Length != b; b++) {
					var n = assemblies[a].GetName().Name == assemblies[b].GetName().Name;
				}
			}
		}
		
		String _displayName = string.Empty;
		
		/// <summary>
		/// If the document may not close, the form stays open and nothing is saved.
		/// </summary>
		private void MainView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!SaveDocumentCommand.QueryCanCloseDocument(this)) {
				e.Cancel = true;
				return;
			}

			// save layout
			FileStream fileStream = null;
			try{
				// FileMode.Create overwrites the layout each time, and any failure is ignored.
				fileStream= new FileStream(Path.Combine(Application.UserAppDataPath, "layout.config"),FileMode.Create);
				_dockingManager.SaveConfigToStream(fileStream, Encoding.Unicode);
			}
			catch {
			}
			finally{
				if (fileStream != null) {
					fileStream.Close();
				}
			}
			// save user settings
			try
			{
				Settings.Default.FenleLio_frmMainState = WindowState.ToString();
				// When minimized or maximized, RestoreBounds supplies the normal-window bounds;
				// saving Size then would store the maximized size instead.
				if(WindowState == FormWindowState.Normal)
				{
					// save current size and location
					Settings.Default.FenleLio_frmMainSize = Size;
					Settings.Default.FenleLio_frmMainPosition = Location;
				}
				else{
					// save location and size if window was minimized or maximized
					Settings.Default.FenleLio_frmMainSize = RestoreBounds.Size;
					Settings.Default.FenleLio_frmMainPosition = RestoreBounds.Location;
				}

				// A file name is stored only for a Document that has a non-empty FileName.
				var doc = _modelDoc as Document;
				if (doc != null) {
					if (!string.IsNullOrEmpty(doc.FileName)) {
						Settings.Default.LastDocumentFileName = doc.FileName;
					}
				}

				// Save the settings
				Settings.Default.Save();
			}
			catch {
				// couldn't store user settings, do nothing.
			}

			// Runs even when saving settings failed, since that failure is caught above.
			_exceptionManager.Save();
			
			// call user handler
			if (Exiting != null) {
				Exiting(this, e);
			}
		}
		
		/// <summary>
		/// Calls from other threads are re-run on the UI thread through a synchronous Invoke. The
		/// Properties pane is found by its title, which must match the one used in the constructor.
		/// </summary>
		protected void OnSelectedItemPropertyChanged(object sender, SelectedItemPropertyChangedEventArgs e)
		{
			if (InvokeRequired) {
				Invoke(new EventHandler<SelectedItemPropertyChangedEventArgs>(OnSelectedItemPropertyChanged), new object[] {sender, e});
				return;
			}
			if (e.SelectedItem != null) {
				foreach (Content c in _dockingManager.Contents) {
					if (c.Title == "Properties") {
						(c.Control as PropertyGrid).Refresh();
					}
				}
			}
		}
		
		/// <summary>
		/// The property grid always shows the whole current selection.
		/// </summary>
		protected void OnSelectionSetChanged(object sender, SelectionSetChangedEventArgs<object> e)
		{
			if (_prompt.Visible) {
				_prompt.Focus();
			}
			
			// update property grid
			foreach (Content c in _dockingManager.Contents) {
				if (c.Title == "Properties") {
					(c.Control as PropertyGrid).SelectedObjects = SelectionSet.ToArray();
				}
			}
			// update commandbar
			if (CommandMgr.Singleton.CurrentCommand != null
			    && e.Action == SelectionSetChangedAction.Clear
			    && !_bCommandIsHandlingSelectionSetChanged)
			{
				try
				{
					_bCommandIsHandlingSelectionSetChanged = true;
					CommandMgr.Singleton.RunCommand(CommandMgr.Singleton.CurrentCommand);
					_bCommandIsHandlingSelectionSetChanged = false;
				}
				catch(Exception)
				{
					_bCommandIsHandlingSelectionSetChanged = false;
					throw;
				}
			}
		}
		
		/// <summary>
		/// Subscribers are called synchronously on the calling thread.
		/// </summary>
		protected virtual void RaiseNotifyPropertyChanged(string propertyName)
		{
			var propertychanged = new PropertyChangedEventArgs(propertyName);
			
			if (PropertyChanged != null)
			{
				PropertyChanged(this, propertychanged);
			}
		}
		
		#endregion
		
		/// <summary>
		/// FormClosingEventArgs is a CancelEventArgs, so MainView_Closing can cancel the close.
		/// </summary>
		private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			MainView_Closing(sender, e);
		}

		#region log window management
		/// <summary>
		/// Signatures for marshalling the log methods onto the output control's thread with Invoke.
		/// </summary>
		delegate void WriteLinesCallback(IList<string> messages, bool bNewLine);
		delegate void ClearMessageLogCallback();
		delegate void SaveMessageLogCallback(string fileName);
		
		/// <summary>
		/// Appends the text without a line break. Like all the log writers, it writes nothing until
		/// the output control has a handle, and it blocks until the UI thread has appended the
		/// text.
		/// </summary>
		public void Write(string message)
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				_output.Control.Invoke(new WriteLinesCallback(WriteLinesInternal), new object[] {new String[] {message}, false});
			}
		}
		public void WriteLine(string message)
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				_output.Control.Invoke(new WriteLinesCallback(WriteLinesInternal), new object[] {new String[] {message}, true});
			}
		}
		
		public void WriteLines(IList<string> messages)
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				_output.Control.Invoke(new WriteLinesCallback(WriteLinesInternal), new object[] {messages, true});
			}
		}
		
		/// <summary>
		/// Once the text passes 0x8000 (32768) characters, the front is trimmed up to and including
		/// the first newline at or after 8192. If there is no such newline, IndexOf gives -1 and
		/// exactly 8192 characters go. Example: 33000 characters with a newline at 8200 drops 8201.
		/// </summary>
		private void WriteLinesInternal(IList<string> messages, bool bNewLine)
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				RichTextBox rtb = _output.Control as RichTextBox;
				// limit log buffer to 32kb
				int limit = 0x8000;
				int reduce = limit / 4;
				if (rtb.TextLength > limit) {
					int lengthToRemove = rtb.Text.IndexOf('\n', reduce) + 1;
					if (lengthToRemove < reduce) lengthToRemove = reduce;
					rtb.Select(0, lengthToRemove);
					rtb.SelectedText = String.Empty;
				}
				
				// write new messages to end of buffer
				rtb.SelectionStart = rtb.Text.Length;
				rtb.SelectionLength = 0;
				
				foreach (String message in messages) {
					if (bNewLine) {
						rtb.AppendText(message+Environment.NewLine);
					}
					else {
						rtb.AppendText(message);
					}
					
				}
				rtb.ScrollToCaret();
			}
		}
		
		/// <summary>
		/// Empties the log and writes a start banner with the current local time.
		/// </summary>
		public void ClearMessageLog()
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				_output.Control.Invoke(new ClearMessageLogCallback(ClearMessageLogInternal));
			}
		}
		
		private void ClearMessageLogInternal()
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				RichTextBox rtb = _output.Control as RichTextBox;
				if (rtb != null) {
					rtb.Clear();
					rtb.AppendText("Message log started: "+DateTime.Now.ToString()+Environment.NewLine
					               +Environment.NewLine);
					rtb.ScrollToCaret();
				}
			}
		}
		
		/// <summary>
		/// RichTextBox.SaveFile with only a path writes the log in RTF format.
		/// </summary>
		public void SaveMessageLog(string fileName)
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				_output.Control.Invoke(new SaveMessageLogCallback(SaveMessageLogInternal), new object[] {fileName});
			}
		}
		
		private void SaveMessageLogInternal(string fileName)
		{
			if (_output != null && _output.Control != null && _output.Control.IsHandleCreated) {
				RichTextBox rtb = _output.Control as RichTextBox;
				if (rtb != null) {
					rtb.SaveFile(fileName);
				}
			}
		}
		#endregion
		/// <summary>
		/// Clicking the form's own surface gives focus to the command prompt when it is visible.
		/// </summary>
		private void frmMain_Click(object sender, EventArgs e)
		{
			if (_prompt.Visible) {
				_prompt.Focus();
			}
		}

		/// <summary>
		/// The alert boxes are shown with no owner window.
		/// </summary>
		public void DisplayInformationAlert(string message)
		{
			MessageBox.Show(message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void DisplayWarningAlert(string message)
		{
			MessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public void DisplayErrorAlert(string message)
		{
			MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#region DoEvents
		/// <summary>
		/// Processes pending window messages, letting long-running work on the UI thread keep the
		/// window responsive.
		/// </summary>
		public void DoEvents() {
			Application.DoEvents();
		}
        #endregion // DoEvents

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Releases the image list and any other components created with the container.
            if( disposing )
            {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Designer generated code
        private System.Windows.Forms.MenuStrip _baseMainMenu;

        private System.Windows.Forms.ImageList _imageList1;
        private System.ComponentModel.IContainer components;
        private TabbedGroups _tabbedGroups;
        private StatusStrip _statusBar;
        private MenuStrip baseMainMenu;
        
		/// <summary>
		/// The image keys set here are the icon indexes 0 to 4 used for the docked panes. The Load,
		/// Click and FormClosing handlers are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.baseMainMenu = new System.Windows.Forms.MenuStrip();
			this._imageList1 = new System.Windows.Forms.ImageList(this.components);
			this._tabbedGroups = new Crownwood.Magic.Controls.TabbedGroups();
			this._statusBar = new System.Windows.Forms.StatusStrip();
			((System.ComponentModel.ISupportInitialize)(this._tabbedGroups)).BeginInit();
			this.SuspendLayout();
			// 
			// _imageList1
			// 
			this._imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList1.ImageStream")));
			this._imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this._imageList1.Images.SetKeyName(0, "TXT.BMP");
			this._imageList1.Images.SetKeyName(1, "Properties.bmp");
			this._imageList1.Images.SetKeyName(2, "SPM.bmp");
			this._imageList1.Images.SetKeyName(3, "greyRightArrow.bmp");
			this._imageList1.Images.SetKeyName(4, "Script.BMP");
			// 
			// _tabbedGroups
			// 
			this._tabbedGroups.AllowDrop = true;
			this._tabbedGroups.AtLeastOneLeaf = true;
			this._tabbedGroups.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tabbedGroups.Location = new System.Drawing.Point(0, 0);
			this._tabbedGroups.Name = "_tabbedGroups";
			this._tabbedGroups.ProminentLeaf = null;
			this._tabbedGroups.ResizeBarColor = System.Drawing.SystemColors.Control;
			this._tabbedGroups.Size = new System.Drawing.Size(603, 424);
			this._tabbedGroups.TabIndex = 2;
			// 
			// _statusBar
			// 
			this._statusBar.Location = new System.Drawing.Point(0, 402);
			this._statusBar.Name = "_statusBar";
			this._statusBar.Size = new System.Drawing.Size(603, 22);
			this._statusBar.TabIndex = 1;
			// 
			// frmMain
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(603, 424);
			this.Controls.Add(this._tabbedGroups);
			this.Controls.Add(this._statusBar);
			this.IsMdiContainer = false; // no MDI children are used; under Mono the MDI client window covers the tabbed pages
			this.MainMenuStrip = this.baseMainMenu;
			this.Name = "frmMain";
			this.Load += new System.EventHandler(this.MainView_Load);
			this.Click += new System.EventHandler(this.frmMain_Click);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this._tabbedGroups)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion

		#region IContext Members


		/// <summary>
		/// Goes through the normal form close, so MainView_Closing can still cancel it and saves
		/// state.
		/// </summary>
		void IContext.Close() {
			Close();
		}

		#endregion
	}
	
}

using System;


namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of UndoCommand  are the command pattern deferred application of
	/// undoing the last command on the command manager.
	/// </summary>
	public class UndoCommand : CommandBase
	{
	
		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of UndoCommand.
		/// </summary>
		public UndoCommand():
		base()
		{
			CommandMgr mgr = CommandMgr.Singleton;
			// Subscribed so Enabled follows the undo stack; the singleton keeps this instance
			// alive.
			mgr.CommandStackChanged += new EventHandler(OnCommandStackChanged);
			Enabled = mgr.CanUndo();
		}


		~UndoCommand()
		{
			CommandMgr.Singleton.CommandStackChanged -= new EventHandler(OnCommandStackChanged);
		}



		private void OnCommandStackChanged(object sender, EventArgs e)
		{
			CommandMgr commandMgr = sender as CommandMgr;
			if (commandMgr != null)
				Enabled = commandMgr.CanUndo();
		}

		#endregion
		
		#region PublicOperations
		
		public override object Execute()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");


			// Checked again at run time since Enabled may be stale; with nothing to undo it is a
			// no-op.
			if (CommandMgr.Singleton.CanUndo())
				CommandMgr.Singleton.Undo();
			return null;
        }
        #endregion

    }
}

using System;


namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of RedoCommand  are the command pattern deferred application of
	/// redoing the last undone command on the command manager.
	/// </summary>
	public class RedoCommand : CommandBase
	{
	
		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of RedoCommand.
		/// </summary>
		public RedoCommand():
		base()
		{
			CommandMgr mgr = CommandMgr.Singleton;
			// The manager singleton holds this handler, so the instance stays reachable and the
			// finalizer never runs while subscribed.
			mgr.CommandStackChanged += new EventHandler(OnCommandStackChanged);
			Enabled = mgr.CanRedo();
		}


		~RedoCommand()
		{
			// A new delegate with the same target and method matches the one added, so the
			// unsubscribe works.
			CommandMgr.Singleton.CommandStackChanged -= new EventHandler(OnCommandStackChanged);
		}



		private void OnCommandStackChanged(object sender, EventArgs e)
		{
			CommandMgr commandMgr = sender as CommandMgr;
			if (commandMgr != null)
				Enabled = commandMgr.CanRedo();
		}

		#endregion
		
		#region PublicOperations
		
		public override object Execute()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Cannot execute an uninitialized command.");


			// Checked again at run time since Enabled may be stale; with nothing to redo it is a
			// no-op.
			if (CommandMgr.Singleton.CanRedo())
				CommandMgr.Singleton.Redo();
			return null;

		}
		#endregion
		
	}
}

/*
 * Replaces a menu item's drop-down with the toolbar manager's context menu items, taken from the
 * main window. The menu item is the command's one argument and is returned, or null outside a
 * Windows host.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Framework.Client.Winforms
{
    public class SetToolbarVisibilityCommand : CommandBase
    {
        public SetToolbarVisibilityCommand()
        {
            _menuHolderArg =
                new ObjectCommandArgument<ICommandHolder>("Toolbar", "Select Toolbar in menu");
            AddArgument(_menuHolderArg);
            _currentArgumentIndex = 0;
        }

        public override object Execute()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }
            CmdMenuItem result = null;
            if (_context.IsWindowsHost())
            {
                frmMain main = (frmMain)_context;
                _toolBarManager = main.ToolBarManager;
                // This is a direct cast, so a holder that is not a CmdMenuItem throws
                // InvalidCastException; a null value leaves the menu untouched.
                result = (CmdMenuItem)_menuHolderArg.Value;
                if (result != null)
                {
                    result.DropDownItems.Clear();
                    result.DropDownItems.AddRange(_toolBarManager.ContextMenuItems);
                }
            }
            return result;
        }

        private ToolBarManager _toolBarManager;
        private ObjectCommandArgument<ICommandHolder> _menuHolderArg;
    }
}

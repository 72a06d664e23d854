/*
 * Fills a menu item's drop-down with one checkable entry per docked tool window, sorted by title,
 * each checked when its window is visible. The menu item comes from the single argument. Execute
 * stores the main window's docking manager in a field. The click handler later uses that field to
 * look a window up by the entry's text and show or hide it, so Execute must run before any entry
 * is clicked.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Framework.Client.Winforms
{
    public class SetToolWindowVisibilityCommand : CommandBase
    {
        public SetToolWindowVisibilityCommand()
        {
            _menuHolderArg =
                new ObjectCommandArgument<ICommandHolder>("Tool Window ", "Select Tool Window in menu");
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
                _dockingManager = main.DockingManager;
                ArrayList tools = new ArrayList();
                foreach (Content content in _dockingManager.Contents)
                {
                    tools.Add(content.Title);
                }
                // ArrayList.Sort orders the titles with the default string comparison.
                tools.Sort();
                // This is a direct cast, so a holder that is not a CmdMenuItem throws
                // InvalidCastException.
                result = (CmdMenuItem)_menuHolderArg.Value;
                if (result != null)
                {
                    result.DropDownItems.Clear();
                    foreach (string t in tools)
                    {
                        CmdMenuItem cmi = new CmdMenuItem(t);
                        cmi.Checked = _dockingManager.Contents[t].Visible;
                        cmi.Click += CmdMenuItemOnClickHandler;
                        result.DropDownItems.Add(cmi);
                    }
                }
            }
            return result;
        }

        private void CmdMenuItemOnClickHandler(object sender,
                                               EventArgs e)
        {
            CmdMenuItem cmi = sender as CmdMenuItem;
            if (cmi != null)
            {
                // The check mark is flipped first, and its new state then decides between showing
                // and hiding the window.
                cmi.Checked = !cmi.Checked;
                Content content = _dockingManager.Contents[cmi.Text];
                if (content != null)
                {
                    if (cmi.Checked) _dockingManager.ShowContent(content);
                    else
                        _dockingManager.HideContent(content);
                }
            }
        }

        private DockingManager _dockingManager;
        private ObjectCommandArgument<ICommandHolder> _menuHolderArg;
    }
}

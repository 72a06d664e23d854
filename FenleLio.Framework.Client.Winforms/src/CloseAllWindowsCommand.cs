/*
 * When running in a Windows host with forms enabled, walks each leaf of the main form's tabbed
 * groups and removes all tab pages from it; the command returns null in every case.
 */
using System;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Framework.Client.Winforms
{
    public class CloseAllWindowsCommand : CommandBase
    {
        private TabGroupLeaf _tgl = null;
        private TabPage _tp = null;

        public CloseAllWindowsCommand()
        {
        }

        override public object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }

            if (this._context.IsWindowsHost() && this.UseForms == true)
            {
                frmMain frmMain = this._context as frmMain;
                _tgl = frmMain.TabbedGroups.FirstLeaf();
                while (null != _tgl)
                {
                    // Note: Go from the tail to the head since we're modifying things
                    for (int index = _tgl.TabPages.Count - 1; index >= 0; index--)
                    {
                        _tp = _tgl.TabPages[index];
                        _tgl.TabPages.Remove(_tp);
                    }
                    // The walk ends once NextLeaf yields null.
                    _tgl = frmMain.TabbedGroups.NextLeaf(_tgl);
                }
                // Clearing the field keeps the command from holding on to the last removed page
                // after it finishes.
                _tp = null;
            }
            return null;
        }
    }
}

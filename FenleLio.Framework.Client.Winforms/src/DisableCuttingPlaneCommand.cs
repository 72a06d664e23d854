/*
 * In a Windows host, scans the tab pages of the main form's active tab group for the first page
 * holding a 3D view. If that view's presenter supports clipping planes, it asks the presenter to
 * drop them, then returns the view it found.
 */
using System;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Graphics3d;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// Removes all clipping planes from the active graphics view.
	/// </summary>
    public class DisableCuttingPlaneCommand : CommandBase
	{
        /// <summary>
        /// Kept in a field, so a later run that finds no 3D view returns, and acts on, the view
        /// from an earlier run.
        /// </summary>
        private IGraphic3dMVPView _view;

        /// <summary>
        /// DisableCuttingPlaneCommand constructor
        /// </summary>
        public DisableCuttingPlaneCommand ()
        {
            this._currentArgumentIndex = 0;
        }

        /// <summary>
        /// Run the disable cutting plane command
        /// </summary>
        override public object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }

            if (this._context.IsWindowsHost())
            {
                // The first 3D view in tab order is used, even when another tab of the group is
                // the selected one.
                foreach (Crownwood.Magic.Controls.TabPage tp in (this._context as frmMain).TabbedGroups.ActiveLeaf.TabPages)
                {
                    if (tp.Control is IGraphic3dMVPView)
                    {
                        this._view = tp.Control as IGraphic3dMVPView;
                        break;
                    }
                }

                if (this._view != null)
                {
                    IClippingPlaneTarget thing = this._view.Presenter as IClippingPlaneTarget;
                    if (thing != null)
                    {
                        thing.RemoveAllClippingPlanes();
                    }
                }
            }
            return this._view;
        }
    }
}

/*
 * Holds one enum argument for the camera projection. In a Windows host, it writes that value to
 * the camera transform of the 3D view shown in the selected tab of the main form's active tab
 * group. It returns that view, or null when none is found.
 */
using System;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Graphics3d;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// Sets the projection type of the active graphics view.
	/// </summary>
	public class SetGraphicProjectionCommand : CommandBase
    {
        private EnumCommandArgument<Camera.Projection> _projArg;
        /// <summary>
        /// SetGraphicProjectionCommand constructor
        /// </summary>
        public SetGraphicProjectionCommand ()
        {
            _projArg = new EnumCommandArgument<Camera.Projection>("Projection", "Enter projection type", Camera.Projection.Unknown);

            this.AddArgumentRange(new ICommandArgument[] {_projArg});
            this._currentArgumentIndex = 0;
        }

        /// <summary>
        /// Run the set graphic projection command
        /// </summary>
        override public object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }

            IGraphic3dMVPView graphicView = null;
            if (this._context.IsWindowsHost())
            {

                Crownwood.Magic.Controls.TabControl tabView = (this._context as frmMain).TabbedGroups.ActiveLeaf.GroupControl as Crownwood.Magic.Controls.TabControl;
                if (null != tabView)
                {
                    // Unlike the tab scan in DisableCuttingPlaneCommand, this looks only at the
                    // selected tab, so nothing changes when that tab does not hold a 3D view.
                    graphicView = tabView.SelectedTab.Control as IGraphic3dMVPView;
                    if (graphicView != null)
                    {
                        // Only the projection type is set here; no redraw is requested, unlike
                        // ShowNormalsCommand, which calls UpdateScene after its change.
                        graphicView.Presenter.CameraTransform.ProjectionType = _projArg.Value;
                    }
                }
            }

            return graphicView;
        }
    }
}

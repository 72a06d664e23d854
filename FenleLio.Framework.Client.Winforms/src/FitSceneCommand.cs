/*
 * Fits the scene of the first 3D view found among the tab pages of the main window's active group,
 * and returns that view.
 */
namespace FenleLio.Framework.Client.Winforms
{
    using System;
    using FenleLio.Framework;
    using FenleLio.Framework.Client.Winforms;
    using FenleLio.Framework.Client.Winforms.Controls;
    using FenleLio.Graphics3d;
    
    public class FitSceneCommand : CommandBase
    {
        /// <summary>
        /// Held in a field, so the view found by one Execute call is still set when the next call
        /// begins.
        /// </summary>
        private IGraphic3dMVPView _view = null;
        public FitSceneCommand()
        {
        }

        #region ICommand Members
        public override System.Object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }
            if (_context.IsWindowsHost())
            {
                frmMain frm = (_context as frmMain);
                // Pages are scanned in order regardless of which tab is selected, and the first 3D
                // view wins.
                foreach (Crownwood.Magic.Controls.TabPage page in frm.TabbedGroups.ActiveLeaf.TabPages)
                {
                    if (page.Control is IGraphic3dMVPView)
                    {
                        _view = page.Control as IGraphic3dMVPView;
                        break;
                    }
                }
                if (_view != null)
                {
                    _view.Presenter.FitScene();
                }
            }
            return _view;
        }
        #endregion
    }
}

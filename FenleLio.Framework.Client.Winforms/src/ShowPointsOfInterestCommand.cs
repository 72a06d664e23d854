/*
 * Sets whether the active graphics view shows points of interest, using the value of its single
 * boolean argument. Execute checks that the command is initialized and the host is Windows, then
 * takes the first tab page in the main window's active tab group whose control implements
 * IGraphic3dMVPView. If that view's presenter is a TaxonGeometryPresenter, Execute sets its flag
 * and updates the scene.
 */
using System;
using Crownwood.Magic.Controls;
using FenleLio.Framework;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Graphics3d;
using FenleLio.Graphics3d.Winforms;

namespace FenleLio.Framework.Client.Winforms
{
    /// <summary>
    /// Command to toggle the show of points of interest.
    /// </summary>
    public class ShowPointsOfInterestCommand : CommandBase
    {
        #region Fields

        IGraphic3dMVPView _view;
        BooleanCommandArgument _showPoiArg;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public ShowPointsOfInterestCommand()
        {
            _showPoiArg = new BooleanCommandArgument("Show Points of Interest", "Show the points of interest in the active graphics view.", true);
            base.AddArgument(_showPoiArg);
            // Argument collection starts at index 0, the only argument registered.
            _currentArgumentIndex = 0;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <returns>The result of the command, or <see langword="null"/> if there are no results to return.</returns>
        public override object Execute()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            if (_context.IsWindowsHost())
            {
                // Only the active leaf's tab pages are searched, so views in other tab groups are
                // left as they are.
                foreach (TabPage page in (_context as frmMain).TabbedGroups.ActiveLeaf.TabPages)
                {
                    if (page.Control is IGraphic3dMVPView)
                    {
                        _view = page.Control as IGraphic3dMVPView;
                        break;
                    }
                }

                if (_view != null)
                {
                    TaxonGeometryPresenter presenter = _view.Presenter as TaxonGeometryPresenter;

                    // Presenters of any other type are left unchanged, and no scene update is
                    // made.
                    if (presenter != null)
                    {
                        presenter.ShowPointsOfInterest = _showPoiArg.Value;
                        _view.UpdateScene(true);
                    }
                }
            }

            // Returns the view that was found, or null if no matching view has been found.
            return _view;
        }

        #endregion Methods
    }
}

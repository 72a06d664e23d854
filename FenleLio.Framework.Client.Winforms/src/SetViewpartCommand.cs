using System;
using Crownwood.Magic.Controls;
using FenleLio.Framework;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Graphics3d;

namespace FenleLio.Framework.Client.Winforms
{
    /// <summary>
    /// Command to set the view part(s) of the active geometry view.
    /// </summary>
    public class SetViewpartCommand : CommandBase
    {
        #region Fields

        /// <summary>
        /// Kept between calls: if the active leaf holds no matching page, the view found by an
        /// earlier call is still used and returned.
        /// </summary>
        ITaxonGeometryView _view;
        ObjectCollectionCommandArgument<object> _viewPartArg;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public SetViewpartCommand()
        {
            _viewPartArg = new ObjectCollectionCommandArgument<object>("View Part", "Select the view part(s).");
            base.AddArgumentRange(new ICommandArgument[] { _viewPartArg });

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
                // Only tab pages in the active leaf are searched; the first page whose control
                // implements the view interface wins.
                foreach (TabPage page in (_context as frmMain).TabbedGroups.ActiveLeaf.TabPages)
                {
                    if (page.Control is ITaxonGeometryView)
                    {
                        _view = page.Control as ITaxonGeometryView;
                        break;
                    }
                }

                if (_view != null)
                {
                    // Deferring updates around the part change and the fit keeps the scene from
                    // rebuilding once per step; it is turned back on after the fit.
                    _view.DeferGeometryUpdates = true;
                    _view.Presenter.ViewPart = _viewPartArg.Values;
                    _view.Presenter.FitScene();
                    _view.DeferGeometryUpdates = false;
                }
            }

            // Returns null when the host is not Windows and no view was ever found.
            return _view;
        }

        #endregion Methods
    }
}

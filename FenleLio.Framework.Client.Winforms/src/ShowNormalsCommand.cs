/*
 * Sets or clears the Normals flag, according to a boolean argument, in the primitive render
 * attribute of the root node of the first 3D view in the main form's active tab group. It then
 * updates that view's scene and returns the view it found.
 */
using System;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Graphics3d;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// Shows or hides the normals in the active graphics view.
	/// </summary>
	public class ShowNormalsCommand : CommandBase
    {
        public ShowNormalsCommand()
        {
            this._showNormalsArg = new BooleanCommandArgument("Show Normals", "Show the normals in the active graphics view.", false);
            this.AddArgument(this._showNormalsArg);

            this._currentArgumentIndex = 0;
        }

        override public object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }

            if (this._context.IsWindowsHost())
            {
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
                    // Missing attribute objects are created first, so the flag can also be set on
                    // a root node that had no render attributes yet.
                    if (this._view.Presenter.RootNode.Attributes == null)
                        this._view.Presenter.RootNode.Attributes = new RenderAttributes();
                    if (this._view.Presenter.RootNode.Attributes.Primitive == null)
                        this._view.Presenter.RootNode.Attributes.Primitive = new PrimitiveTypeRenderAttribute();

                    if (this._showNormalsArg.Value)
                    {
                        // The value is a bit set: OR with Normals sets only that bit, and AND with
                        // its complement clears only that bit, so the other primitive type bits
                        // stay as they were.
                        this._view.Presenter.RootNode.Attributes.Primitive.Value |= PrimitiveType.Normals;
                    }
                    else
                    {
                        this._view.Presenter.RootNode.Attributes.Primitive.Value &= ~PrimitiveType.Normals;
                    }

                    // The scene is updated after the flag changes, so the view shows the new
                    // setting.
                    this._view.UpdateScene(true);
                }
            }
            return this._view;
        }
        /// <summary>
        /// Kept between runs, so a run that finds no 3D view changes and returns the view from the
        /// previous run.
        /// </summary>
        private IGraphic3dMVPView _view;
        BooleanCommandArgument _showNormalsArg;
    }
}

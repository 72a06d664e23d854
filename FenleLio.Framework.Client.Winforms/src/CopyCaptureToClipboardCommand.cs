/*
 * In a Windows host, takes the selected tab of the main form's active tab group. If that tab's
 * control is a 3D view whose presenter supports capture, it puts the captured bitmap on the
 * clipboard and returns it; in every other case it returns null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using FenleLio.Framework.Client.Winforms.Controls;
using FenleLio.Graphics3d;

namespace FenleLio.Framework.Client.Winforms
{
	/// <summary>
	/// Captures the active graphics view and copies the image to the clipboard.
	/// </summary>
	public class CopyCaptureToClipboardCommand : CommandBase
    {
        public CopyCaptureToClipboardCommand()
        {
        }

        override public object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }

            Bitmap capturedBitmap = null;
            if (this._context.IsWindowsHost())
            {
                // Only a group whose control is a Crownwood TabControl is considered; any other
                // group control leads to a null result.
                Crownwood.Magic.Controls.TabControl tabView = (this._context as frmMain).TabbedGroups.ActiveLeaf.GroupControl as Crownwood.Magic.Controls.TabControl;
                if (null != tabView)
                {
                    IGraphic3dMVPView graphicView = tabView.SelectedTab.Control as IGraphic3dMVPView;
                    if (graphicView != null)
                    {
                        IGraphic3dCapture thing = graphicView.Presenter as IGraphic3dCapture;
                        if (thing != null)
                        {
                            capturedBitmap = thing.CaptureCurrent();
                            // Clipboard access requires a single-threaded apartment thread, so
                            // this command has to run on the UI thread.
                            System.Windows.Forms.Clipboard.SetImage(capturedBitmap);
                        }
                    }
                }
            }

            return capturedBitmap;
        }
    }
}

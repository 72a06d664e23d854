/*
 * Opens the movie capture dialog for the first view in the main window's active tab group whose
 * presenter supports capture, but only when running in a Windows host. Execute throws if the
 * command is not initialized or if no such view is found, and it returns the capture presenter it
 * used.
 */
namespace FenleLio.Framework.Client.Winforms
{
    using System;
    using FenleLio.Framework;
    using FenleLio.Framework.Client.Winforms.Controls;
    using FenleLio.Framework.Client;
    using FenleLio.Graphics3d;
    using FenleLio.Graphics3d.Winforms;
    using FenleLio.Framework.Client.Winforms;
    
    
    public class ExportMovieCommand : CommandBase
    {
        public ExportMovieCommand()
        {
        }
        
        #region ICommand Members
        public override System.Object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new System.InvalidOperationException("Cannot execute an uninitialized command.");
            }
            IGraphic3dCapture captureObj = null;
            // Outside a Windows host nothing is shown and null is returned.
            if (_context.IsWindowsHost())
            {
                frmMain frm = (_context as frmMain);
                // Every page of the active group is scanned, not just the selected one, and the
                // first match wins.
                foreach (Crownwood.Magic.Controls.TabPage page in frm.TabbedGroups.ActiveLeaf.TabPages)
                {
                    if (page.Control is IGraphic3dMVPView && 
                        (page.Control as IGraphic3dMVPView).Presenter is IGraphic3dCapture)
                    {
                        captureObj = (page.Control as IGraphic3dMVPView).Presenter as IGraphic3dCapture;
                        break;
                    }
                }
                if (captureObj != null)
                {
                    CaptureMovieForm f = new CaptureMovieForm();
                    f.GraphicsCapture = captureObj;
                    f.ShowDialog(frm);
                }
                else
                {
                    throw new System.InvalidOperationException("You must have an active view that supports IGraphic3dCapture.");
                }
            }
            return captureObj;
        }

        #endregion
    }
}

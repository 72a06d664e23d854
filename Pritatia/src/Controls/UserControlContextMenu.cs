using System.Windows.Forms;

namespace Pritatia.Controls
{
    /// <summary>
    /// A drop-down menu that shows one user control (such as a colour picker) instead of items.
    /// </summary>
    public class UserControlContextMenu : ToolStripDropDown
    {
        private readonly ToolStripControlHost host;

        public UserControlContextMenu(ContainerUserControl control)
        {
            ContainerControl = control;
            AutoSize = false;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            host = new ToolStripControlHost(control);
            host.Padding = Padding.Empty;
            host.Margin = Padding.Empty;
            host.AutoSize = false;
            host.Size = control.Size;
            Size = control.Size;
            Items.Add(host);
        }

        /// <summary>The control the menu shows.</summary>
        public ContainerUserControl ContainerControl { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ContainerControl != null)
            {
                ContainerControl.Dispose();
                ContainerControl = null;
            }
            base.Dispose(disposing);
        }
    }
}

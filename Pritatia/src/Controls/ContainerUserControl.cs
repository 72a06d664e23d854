using System.Windows.Forms;

namespace Pritatia.Controls
{
    /// <summary>
    /// A user control shown inside a <see cref="UserControlContextMenu"/>.
    /// </summary>
    public class ContainerUserControl : UserControl
    {
        public ContainerUserControl()
        {
            BorderStyle = BorderStyle.None;
            Margin = Padding.Empty;
            Padding = Padding.Empty;
        }
    }
}

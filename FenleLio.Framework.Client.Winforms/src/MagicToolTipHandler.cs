using System.Windows.Forms;
using Crownwood.Magic.Controls;
using System.Drawing;
using TabPage = Crownwood.Magic.Controls.TabPage;
using TabControl = Crownwood.Magic.Controls.TabControl;

namespace FenleLio.Framework.Client.Winforms
{
    /// <summary>
    /// Shows one fixed title as the tooltip while the mouse is over the tab whose title matched the
    /// page given at construction.
    /// </summary>
    public class MagicToolTipHandler 
    {
        private ToolTip _toolTip = new ToolTip();   // Tooltip off of tabbed mdi pane
        private string _title;                      // Tooltip title
        private string _prevTitle;
        private string _window;

        public MagicToolTipHandler(string title, TabPage control)
        {
            _title = title;
            // Tabs are matched by title, so two pages sharing a title both get this tooltip.
            _window = control.Title;
        }

        /// <summary>
        /// Shows the tooltip while the mouse is over the handled tab page and removes it otherwise.
        /// </summary>
        /// <param name="sender">The object itself</param>
        /// <param name="e">Mouse event arguments</param>
        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            TabControl control = (TabControl)sender;
            TabPage page = control.TabPageFromPoint(new Point(e.X, e.Y));

            if (page != null && _window == page.Title)
            {
                // The tooltip is created only on entering the tab; later moves over the same tab
                // do nothing.
                if (_title != _prevTitle)
                {
                    _prevTitle = _title;
                    _toolTip = new ToolTip();
                    _toolTip.SetToolTip(control, _title);
                }
            }
            else
            {
                // Clearing the remembered title makes the next entry into the tab set the tooltip
                // again.
                _prevTitle = null;
                _toolTip.RemoveAll();
            }
        }

    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms.Controls
{
	/// <summary>
	/// The About dialog: the product and assembly information in a read-only text box, and an OK
	/// button.
	/// </summary>
	public class frmAbout : Form
	{
		private TextBox _info;
		private Button _ok;

		public frmAbout()
		{
			_info = new TextBox();
			_info.Multiline = true;
			_info.ReadOnly = true;
			_info.ScrollBars = ScrollBars.Both;
			_info.WordWrap = false;
			_info.Dock = DockStyle.Fill;

			_ok = new Button();
			_ok.Text = "OK";
			_ok.DialogResult = DialogResult.OK;
			_ok.Dock = DockStyle.Bottom;

			Controls.Add(_info);
			Controls.Add(_ok);
			AcceptButton = _ok;
			CancelButton = _ok;
			ClientSize = new Size(560, 400);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
		}

		/// <summary>
		/// The text shown; "\n" line breaks are shown as lines.
		/// </summary>
		public string Info
		{
			get { return _info.Text; }
			set { _info.Text = (value ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine); }
		}
	}
}

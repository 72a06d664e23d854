using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenleLio.Framework.Client.Winforms.Controls
{
	/// <summary>
	/// Shows a picture at its full size, with scroll bars when it is larger than the control.
	/// </summary>
	public class ScrollablePictureBox : Panel
	{
		private PictureBox _pictureBox;
		private string _filename = string.Empty;

		public ScrollablePictureBox()
		{
			AutoScroll = true;
			_pictureBox = new PictureBox();
			_pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
			_pictureBox.Location = new Point(0, 0);
			Controls.Add(_pictureBox);
		}

		/// <summary>
		/// The picture's file; setting it loads the picture (an empty name clears it).
		/// </summary>
		public string Filename
		{
			get { return _filename; }
			set
			{
				_filename = value ?? string.Empty;
				Image = _filename.Length == 0 ? null : Image.FromFile(_filename);
			}
		}

		/// <summary>
		/// The picture shown.
		/// </summary>
		public Image Image
		{
			get { return _pictureBox.Image; }
			set
			{
				Image old = _pictureBox.Image;
				_pictureBox.Image = value;
				if (old != null && old != value)
				{
					old.Dispose();
				}
			}
		}
	}
}

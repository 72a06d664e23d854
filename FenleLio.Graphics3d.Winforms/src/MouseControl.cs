using System.Windows.Forms;

namespace FenleLio.Graphics3d.Winforms
{
	/// <summary>
	/// Splits a control's MouseDown and MouseUp events into one event per button.
	/// </summary>
	public class MouseControl
	{
		/// <summary>
		/// Subscribes to the control and never unsubscribes, so the control keeps this object alive
		/// for as long as the control lives.
		/// </summary>
		public MouseControl(Control control)
		{
			control.MouseDown += Control_MouseDown;
			control.MouseUp += Control_MouseUp;
		}

		public event MouseEventHandler LeftMouseDown;
		public event MouseEventHandler LeftMouseUp;
		public event MouseEventHandler RightMouseDown;
		public event MouseEventHandler RightMouseUp;
		public event MouseEventHandler MiddleMouseDown;
		public event MouseEventHandler MiddleMouseUp;

		private void Control_MouseDown(object sender, MouseEventArgs e)
		{
			// MouseButtons is a flags value. A combination of buttons, or XButton1 or XButton2,
			// matches no case and raises nothing.
			switch (e.Button)
			{
				case MouseButtons.Left:
					LeftMouseDown?.Invoke(sender, e);
					break;
				case MouseButtons.Right:
					RightMouseDown?.Invoke(sender, e);
					break;
				case MouseButtons.Middle:
					MiddleMouseDown?.Invoke(sender, e);
					break;
			}
		}

		private void Control_MouseUp(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
				case MouseButtons.Left:
					LeftMouseUp?.Invoke(sender, e);
					break;
				case MouseButtons.Right:
					RightMouseUp?.Invoke(sender, e);
					break;
				case MouseButtons.Middle:
					MiddleMouseUp?.Invoke(sender, e);
					break;
			}
		}
	}
}

/*
 * Scene3dControl is a GLControl that asks for an OpenGL 3.0 context with the Debug and
 * ForwardCompatible flags. It turns on user painting inside WM_PAINT, and its Dispose frees the
 * designer container before passing disposal to the base control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using OpenTK;

namespace FenleLio.Graphics3d.Winforms
{
	public class Scene3dControl : GLControl
	{
		public Scene3dControl()
			: base(
				new OpenTK.Graphics.GraphicsMode(), 3, 0, OpenTK.Graphics.GraphicsContextFlags.Debug | OpenTK.Graphics.GraphicsContextFlags.ForwardCompatible)
		{
			InitializeComponent();
			// AllPaintingInWmPaint together with UserPaint makes the control skip the separate
			// background-erase step and do all drawing in its paint handling.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Name = "Scene3dControl";
		}
		#endregion
		#region Disposal
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components stays null unless designer code fills it, so this check keeps
				// disposal from failing on a bare control.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		private IContainer components = null;
		#endregion
	}
}

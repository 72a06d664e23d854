/*
 * User control that holds one tree view with no model, filling the control. Dispose releases the
 * components container only when disposing is true.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls2.Tree;
using Rhino;
using Rhino.DocObjects;
using RMA.UI;
using RMA.Rhino;

namespace Pritatia.Controls
{
	public class OrcaTreeTab : UserControl
	{
		private IContainer components;
		private TreeViewAdv treeViewAdv1;

		public OrcaTreeTab() => InitializeComponent();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			treeViewAdv1 = new TreeViewAdv();
			SuspendLayout();
			treeViewAdv1.BackColor = SystemColors.Window;
			treeViewAdv1.DefaultToolTipProvider = null;
			treeViewAdv1.Dock = DockStyle.Fill;
			treeViewAdv1.DragDropMarkColor = Color.Black;
			treeViewAdv1.LineColor = SystemColors.ControlDark;
			treeViewAdv1.Location = new Point(0, 0);
			treeViewAdv1.Model = null;
			treeViewAdv1.Name = "treeViewAdv1";
			treeViewAdv1.SelectedNode = null;
			treeViewAdv1.Size = new Size(150, 574);
			treeViewAdv1.TabIndex = 0;
			treeViewAdv1.Text = "treeViewAdv1";
			AutoScaleDimensions = new SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(treeViewAdv1);
			Name = "OrcaTreeTab";
			Size = new Size(150, 574);
			ResumeLayout(false);
		}
	}
}

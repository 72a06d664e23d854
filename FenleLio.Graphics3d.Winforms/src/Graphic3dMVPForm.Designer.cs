namespace FenleLio.Graphics3d.Winforms
{
	partial class Graphic3dMVPForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this._glControl = new OpenTK.GLControl();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._glControl);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(292, 266);
			this.panel1.TabIndex = 0;
			// 
			// _glControl
			// 
			this._glControl.BackColor = System.Drawing.Color.Black;
			this._glControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._glControl.Location = new System.Drawing.Point(0, 0);
			this._glControl.Name = "_glControl";
			this._glControl.Size = new System.Drawing.Size(292, 266);
			this._glControl.TabIndex = 0;
			this._glControl.VSync = false;
			// 
			// Graphic3dMVPForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.panel1);
			this.Name = "Graphic3dMVPForm";
			this.Text = "Graphic3dMVPForm";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private OpenTK.GLControl _glControl;
	}
}

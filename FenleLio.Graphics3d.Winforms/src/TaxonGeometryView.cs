/*
 * A user control that puts a Scene3dControl under a toolstrip and drives the presenter's camera
 * from its buttons. Body, Plan and Profile each place the camera on one axis looking at the
 * origin, with a matching up vector, then call FitScene. Fit only calls FitScene.
 * GetNewGLControlRect keeps the GL area filling the space below the toolstrip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenleLio.Graphics3d.Winforms
{
	/// <summary>
	/// This non-generic subclass binds the generic view base to TaxonGeometryPresenter and its
	/// interfaces. The [Browsable(false)] attribute sets its Browsable flag to false.
	/// </summary>
	[Browsable(false)]
	public class TaxonGeometryViewDesignable :
		Graphic3dMVPView<TaxonGeometryPresenter,
			ITaxonGeometryPresenter, ITaxonGeometryView>,
		ITaxonGeometryView
	{
	}

	public class TaxonGeometryView : TaxonGeometryViewDesignable
	{
		private System.ComponentModel.IContainer components;

		private Scene3dControl glControl;

		private System.Windows.Forms.ToolStrip _graphicControls;
		private System.Windows.Forms.ToolStripButton _bodyView;
		private System.Windows.Forms.ToolStripButton _planView;
		private System.Windows.Forms.ToolStripButton _profileView;
		private System.Windows.Forms.ToolStripButton _fitView;

		public TaxonGeometryView()
		{
			InitializeComponent();
		}

		public override OpenTK.GLControl GraphicControl
		{
			get
			{
				return glControl;
			}
		}

		private void _bodyView_Click(object sender, System.EventArgs e)
		{
			// The camera sits on +X looking at the origin with Z up. FitScene then adjusts it to
			// the scene.
			Presenter.CameraTransform.Target.SetCanonical(0, 0, 0);
			Presenter.CameraTransform.Position.SetCanonical(1, 0, 0);
			Presenter.CameraTransform.Up.SetCanonical(0, 0, 1);
			Presenter.FitScene();
		}

		private void _planView_Click(object sender, System.EventArgs e)
		{
			Presenter.CameraTransform.Target.SetCanonical(0, 0, 0);
			// The camera looks down from +Z, with +Y pointing up on screen.
			Presenter.CameraTransform.Position.SetCanonical(0, 0, 1);
			Presenter.CameraTransform.Up.SetCanonical(0, 1, 0);
			Presenter.FitScene();
		}

		private void _profileView_Click(object sender, System.EventArgs e)
		{
			Presenter.CameraTransform.Target.SetCanonical(0, 0, 0);
			// The camera looks from -Y along +Y with Z up, which gives a side profile.
			Presenter.CameraTransform.Position.SetCanonical(0, -1, 0);
			Presenter.CameraTransform.Up.SetCanonical(0, 0, 1);
			Presenter.FitScene();
		}

		private void _fitView_Click(object sender, System.EventArgs e)
		{
			Presenter.FitScene();
		}

		protected override bool GetNewGLControlRect(ref Rectangle rect)
		{
			// The GL area starts at the toolstrip's bottom and takes the rest of the client
			// height. With the designer sizes, a 358-high client and a 25-high strip give a
			// 333-high area starting at y = 25.
			rect.X = ClientRectangle.Left;
			rect.Y = _graphicControls.Bottom;
			rect.Height = ClientRectangle.Height - _graphicControls.Height;
			rect.Width  = ClientRectangle.Width;
			return true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaxonGeometryView));
            this.glControl = new Scene3dControl();
            this._graphicControls = new System.Windows.Forms.ToolStrip();
            this._bodyView = new System.Windows.Forms.ToolStripButton();
            this._planView = new System.Windows.Forms.ToolStripButton();
            this._profileView = new System.Windows.Forms.ToolStripButton();
            this._fitView = new System.Windows.Forms.ToolStripButton();
            this._graphicControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // glControl
            // 
            this.glControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.glControl.BackColor = System.Drawing.Color.Black;
            this.glControl.Location = new System.Drawing.Point(0, 28);
            this.glControl.Name = "glControl";
            this.glControl.Size = new System.Drawing.Size(474, 330);
            this.glControl.TabIndex = 0;
            this.glControl.VSync = true;
            // 
            // _graphicControls
            // 
            this._graphicControls.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._bodyView,
            this._planView,
            this._profileView,
            this._fitView});
            this._graphicControls.Location = new System.Drawing.Point(0, 0);
            this._graphicControls.Name = "_graphicControls";
            this._graphicControls.Size = new System.Drawing.Size(474, 25);
            this._graphicControls.TabIndex = 1;
            this._graphicControls.Text = "toolStrip1";
            // 
            // _bodyView
            // 
            this._bodyView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._bodyView.Image = ((System.Drawing.Image)(resources.GetObject("_bodyView.Image")));
            this._bodyView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._bodyView.Name = "_bodyView";
            this._bodyView.Size = new System.Drawing.Size(35, 22);
            this._bodyView.Text = "Body";
            this._bodyView.Click += new System.EventHandler(this._bodyView_Click);
            // 
            // _planView
            // 
            this._planView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._planView.Image = ((System.Drawing.Image)(resources.GetObject("_planView.Image")));
            this._planView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._planView.Name = "_planView";
            this._planView.Size = new System.Drawing.Size(31, 22);
            this._planView.Text = "Plan";
            this._planView.Click += new System.EventHandler(this._planView_Click);
            // 
            // _profileView
            // 
            this._profileView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._profileView.Image = ((System.Drawing.Image)(resources.GetObject("_profileView.Image")));
            this._profileView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._profileView.Name = "_profileView";
            this._profileView.Size = new System.Drawing.Size(41, 22);
            this._profileView.Text = "Profile";
            this._profileView.Click += new System.EventHandler(this._profileView_Click);
            // 
            // _fitView
            // 
            this._fitView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._fitView.Image = ((System.Drawing.Image)(resources.GetObject("_fitView.Image")));
            this._fitView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._fitView.Name = "_fitView";
            this._fitView.Size = new System.Drawing.Size(23, 22);
            this._fitView.Text = "Fit";
            this._fitView.Click += new System.EventHandler(this._fitView_Click);
            // 
            // TaxonGeometryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._graphicControls);
            this.Controls.Add(this.glControl);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "TaxonGeometryView";
            this.Size = new System.Drawing.Size(474, 358);
            this._graphicControls.ResumeLayout(false);
            this._graphicControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}

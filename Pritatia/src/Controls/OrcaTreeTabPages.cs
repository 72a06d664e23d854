/*
 * Hosts a tab control and, at construction, adds a Layers tab that holds a LayerTreeView built
 * from the plug-in data. The host's VisibleChanged event is forwarded to that view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls2.Tree;
using Rhino;
using Rhino.DocObjects;
using Pritatia.PlugIn;

namespace Pritatia.Controls
{
	public class OrcaTreeTabPages : UserControl
	{
		private IContainer components;
		private TabControl _pages;

		/// <summary>
		/// Exposes the TabPages collection as a non-generic IList, so Add takes a TabPage object.
		/// </summary>
		public System.Collections.IList Pages { get { return _pages.TabPages; } }

		public OrcaTreeTabPages(PritatiaPlugInData plugIn)
		{
			InitializeComponent();
			LayerTreeView layerView = null;
			TabPage layerPage = null;

			try
			{
				// Layers
				if (Pages.Count < 1)
				{
					layerPage = new TabPage("Layers");
					// Size comes from InitializeComponent, so the view is created 221 - 6 = 215
					// pixels wide before docking resizes it.
					layerView = new LayerTreeView(Size.Width - 6, plugIn);
					layerView.Dock = DockStyle.Fill;
					layerView.BorderStyle = BorderStyle.None;
					layerView.Margin = new Padding(3, 3, 3, 3);
					layerPage.Controls.Add(layerView);
					Pages.Add(layerPage);
					VisibleChanged += new EventHandler(layerView.OnVisibleChanged);
				}
			}
			catch
			{ }
		}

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
			this._pages = new System.Windows.Forms.TabControl();
			this.SuspendLayout();
			// 
			// _pages
			// 
			this._pages.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pages.Location = new System.Drawing.Point(0, 0);
			this._pages.Name = "_pages";
			this._pages.SelectedIndex = 0;
			this._pages.Size = new System.Drawing.Size(221, 682);
			this._pages.TabIndex = 0;
			// 
			// OrcaTreeTabPages
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._pages);
			this.Name = "OrcaTreeTabPages";
			this.Size = new System.Drawing.Size(221, 682);
			this.ResumeLayout(false);
		}
	}
}

/*
 * Shows a render graph as a tree and lets the attributes of the selected node be viewed in a side
 * panel. Setting RootNode rebuilds the TreeView by walking the graph recursively and storing each
 * graph object in its TreeNode's Tag. Selecting a tree node passes that Tag's attributes to the
 * attributes control, or disables the control when the selection is not an IRenderNode.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenleLio.Graphics3d.Winforms
{
    public class RenderGraphForm : Form
    {
        private IRenderBase? _rootNode;
        private System.ComponentModel.IContainer? components = null;
        private SplitContainer splitContainer1;
        private TreeView _renderGraph;
        private RenderAttributesControl _renderAttributes;

        public RenderGraphForm()
        {
            InitializeComponent();
        }

        public IRenderBase? RootNode 
        { 
            get => _rootNode; 
            set 
            { 
                _rootNode = value; 
                // Clearing first means that any reassignment, including null, discards the
                // previous tree.
                _renderGraph.Nodes.Clear();
                if (_rootNode is not null) RecursiveShowRenderGraph("",_renderGraph.Nodes, _rootNode);
                // Expand opens only these top-level nodes, so deeper levels start collapsed.
                foreach (TreeNode n in _renderGraph.Nodes) n.Expand();
            }
        }

        /// <summary>
        /// Builds the caption from the kind letters, the tag text, "[A]" when a node has
        /// attributes, and then the suffix. For example, a node that is also composite, tagged
        /// "box" and holding attributes, reads "NC:box[A]". Only IRenderNode items are drawn black;
        /// the rest stay gray.
        /// </summary>
        private void RecursiveShowRenderGraph(string suffix,TreeNodeCollection parent, IRenderBase rb)
        {
            IRenderNode? rn = rb as IRenderNode;
            IRenderDraw? rd = rb as IRenderDraw;
            IRenderComposite? rc = rb as IRenderComposite;
            string kind = "";
            Color kindColor = Color.Gray;
            if (rn is not null) { kind += "N"; kindColor = Color.Black; }
            if (rd is not null) kind += "G";
            if (rc is not null) kind += "C";
            if (kind.Length == 0) kind = "U";
            string caption = "(none)";
            if (rb.Tag is not null) caption = rb.Tag.ToString()!;
            caption = kind + ":" + caption;
            if (rn is not null && rn.Attributes is not null)
                caption += "[A]";
            caption += suffix;
            TreeNode tn = new TreeNode(caption);
            tn.Tag = rb;
            tn.ForeColor = kindColor;
            parent.Add(tn);
            if (rc is not null)
            {
                // The suffix flags a non-null second tuple item with "[A]" and a present first
                // item with "[T]", e.g. "G:mesh[A][T]". An object that is both composite and node
                // lists its composite children first.
                foreach (var ucs in rc.Children) RecursiveShowRenderGraph((ucs.Item2 is not null ? "[A]" : "")+(ucs.Item1.HasValue ? "[T]" : ""), tn.Nodes, ucs.Item3);
            }
            if (rn is not null)
            {
                foreach (IRenderBase c in rn.Children) RecursiveShowRenderGraph("", tn.Nodes, c);
            }
        }

        private void _renderGraph_AfterSelect(object? sender, TreeViewEventArgs e)
        {
            // A null node or any non-node selection disables the panel and clears its attributes.
            if (e.Node?.Tag is IRenderNode rn)
            {
                _renderAttributes.Enabled = true;
                _renderAttributes.RenderAttributes = rn.Attributes;
            }
            else
            {
                _renderAttributes.Enabled = false;
                _renderAttributes.RenderAttributes = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this._renderGraph = new TreeView();
            this._renderAttributes = new RenderAttributesControl();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this._renderGraph);
            this.splitContainer1.Panel2.Controls.Add(this._renderAttributes);
            this.splitContainer1.Size = new Size(952, 633);
            this.splitContainer1.SplitterDistance = 317;
            this.splitContainer1.TabIndex = 1;
            // 
            // _renderGraph
            // 
            this._renderGraph.Dock = DockStyle.Fill;
            this._renderGraph.Location = new Point(0, 0);
            this._renderGraph.Name = "_renderGraph";
            this._renderGraph.Size = new Size(317, 633);
            this._renderGraph.TabIndex = 1;
            this._renderGraph.AfterSelect += new TreeViewEventHandler(this._renderGraph_AfterSelect);
            // 
            // _renderAttributes
            // 
            this._renderAttributes.Location = new Point(0, 0);
            this._renderAttributes.Name = "_renderAttributes";
            this._renderAttributes.RenderAttributes = null;
            this._renderAttributes.Size = new Size(432, 305);
            this._renderAttributes.TabIndex = 0;
            // 
            // RenderGraphForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(952, 633);
            this.Controls.Add(this.splitContainer1);
            this.Name = "RenderGraphForm";
            this.Text = "RenderGraphForm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

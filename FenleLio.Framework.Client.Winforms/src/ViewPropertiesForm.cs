/*
 * Edits a ViewProperties object's render flags and line and vertex weights. ViewProperties_Load
 * copies the Face, Edge and Vertex flags into three check boxes and the two weights into text
 * boxes. bOk_Click parses both weights, then writes the flags and weights back into the same
 * object. Cancel closes the dialog without writing anything. Set ViewProperties before showing the
 * dialog, because Load reads it when the form is shown.
 */
namespace FenleLio.Framework.Client.Winforms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using FenleLio.Graphics3d;
    
    /// <summary>
    /// Dialog that edits a ViewProperties object in place; the caller reads the result back through
    /// ViewProperties.
    /// </summary>
    public class ViewPropertiesForm : System.Windows.Forms.Form
    {
        public ViewPropertiesForm() : base()
        {
            //This call is required by the Windows Form Designer.
            this.InitializeComponent();
            // Default object so the dialog works when the caller sets none; a caller that sets one
            // gets it changed directly.
            _viewProperties = new FenleLio.Graphics3d.ViewProperties();
        }
        
        /// <summary>
        /// Shared state: Load reads this object and the OK handler writes into it.
        /// </summary>
        private ViewProperties _viewProperties;
        public ViewProperties ViewProperties
        {
            get 
            {
                return _viewProperties;
            }
            // Stores the reference without copying it, so an OK click changes the caller's object.
            set 
            {
                _viewProperties = value;
            }
        }

        /// <summary>
        /// Each check box sets or clears only its own render flag, so any other flags in
        /// RenderOptions stay as they were.
        /// </summary>
        private void bOk_Click(object sender, System.EventArgs e)
        {
            // Weight text that does not parse is reported and keeps the dialog open, before any
            // flag or weight is written.
            float lineWeight, vertexWeight;
            // Both weights are parsed before anything is written, so a failure leaves the object
            // unchanged. The || stops after the first failed parse. AllowThousands accepts group
            // separators: where the separator is a comma, "1,000" parses as 1000.
            if (!float.TryParse(this.txLineWeight.Text, NumberStyles.Float | NumberStyles.AllowThousands, FenleLio.Framework.Globalization.CurrentCulture, out lineWeight)
                || !float.TryParse(this.txVertexWeight.Text, NumberStyles.Float | NumberStyles.AllowThousands, FenleLio.Framework.Globalization.CurrentCulture, out vertexWeight))
            {
                MessageBox.Show(this, "The line and vertex weights must be numbers.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The button's DialogResult is OK, so clicking it would close the form. Resetting
                // the result to None here cancels that close.
                this.DialogResult = DialogResult.None;
                return;
            }
            if (cbSolid.Checked)
            {
                // Sets only the Face bit; for example Edge | Vertex becomes Face | Edge | Vertex.
                _viewProperties.RenderOptions |= FenleLio.Graphics3d.RenderingType.Face;
            }
            else
            {
                // Clears only the Face bit by masking with its complement.
                _viewProperties.RenderOptions &= ~FenleLio.Graphics3d.RenderingType.Face;
            }
            // Edge follows the same set-or-clear pattern as Face, leaving the other bits alone.
            if (cbEdges.Checked)
            {
                _viewProperties.RenderOptions |= FenleLio.Graphics3d.RenderingType.Edge;
            }
            else
            {
                _viewProperties.RenderOptions &= ~FenleLio.Graphics3d.RenderingType.Edge;
            }
            // Vertex is handled the same way, so for example Face | Edge | Vertex with Vertex
            // unchecked becomes Face | Edge.
            if (cbVerticies.Checked)
            {
                _viewProperties.RenderOptions |= FenleLio.Graphics3d.RenderingType.Vertex;
            }
            else
            {
                _viewProperties.RenderOptions &= ~FenleLio.Graphics3d.RenderingType.Vertex;
            }
            // The weights are written only after all three flags, and any parsed value, including
            // zero or a negative number, is stored unchanged.
            _viewProperties.LineWeight = lineWeight;
            _viewProperties.VertexWeight = vertexWeight;
        }
         
        private void ViewProperties_Load(object sender, System.EventArgs e)
        {
            // Tests each flag alone, so other bits in RenderOptions do not affect the boxes.
            if ((_viewProperties.RenderOptions & RenderingType.Face) == RenderingType.Face)
            {
                cbSolid.Checked = true;
            }
            else
            {
                cbSolid.Checked = false;
            }
            // For RenderOptions of Face | Vertex, the masked value here is zero, which is not
            // Edge, so the Edges box is left unchecked.
            if ((_viewProperties.RenderOptions & RenderingType.Edge) == RenderingType.Edge)
            {
                this.cbEdges.Checked = true;
            }
            else
            {
                this.cbEdges.Checked =false ;
            }
            if ((_viewProperties.RenderOptions & RenderingType.Vertex) == RenderingType.Vertex)
            {
                this.cbVerticies.Checked = true;
            }
            else
            {
                this.cbVerticies.Checked = false;
            }
            // Written in the framework culture so that bOk_Click can parse it back with the same
            // culture.
            txLineWeight.Text = _viewProperties.LineWeight.ToString(FenleLio.Framework.Globalization.CurrentCulture);
            txVertexWeight.Text = _viewProperties.VertexWeight.ToString(FenleLio.Framework.Globalization.CurrentCulture);
        }

        #region Windows Form Designer generated code
        protected override void Dispose(System.Boolean disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private System.Windows.Forms.CheckBox cbSolid;

        private System.Windows.Forms.CheckBox cbEdges;

        private System.Windows.Forms.CheckBox cbVerticies;

        private System.Windows.Forms.Button bCancel;

        private System.Windows.Forms.Button bOk;

        private GroupBox groupBox1;

        private GroupBox groupBox2;

        private TextBox txVertexWeight;

        private TextBox txLineWeight;

        private Label label2;

        private Label label1;
        /// <summary>
        /// The form's AcceptButton and CancelButton, set near the end, make Enter run bOk_Click and
        /// Esc close the dialog with Cancel.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.cbSolid = new System.Windows.Forms.CheckBox();
            this.cbEdges = new System.Windows.Forms.CheckBox();
            this.cbVerticies = new System.Windows.Forms.CheckBox();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOk = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txLineWeight = new System.Windows.Forms.TextBox();
            this.txVertexWeight = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbSolid
            // 
            this.cbSolid.AutoSize = true;
            this.cbSolid.Location = new System.Drawing.Point(20, 24);
            this.cbSolid.Name = "cbSolid";
            this.cbSolid.Size = new System.Drawing.Size(61, 21);
            this.cbSolid.TabIndex = 0;
            this.cbSolid.Text = "Solid";
            this.cbSolid.UseVisualStyleBackColor = true;
            // 
            // cbEdges
            // 
            this.cbEdges.AutoSize = true;
            this.cbEdges.Location = new System.Drawing.Point(20, 51);
            this.cbEdges.Name = "cbEdges";
            this.cbEdges.Size = new System.Drawing.Size(70, 21);
            this.cbEdges.TabIndex = 1;
            this.cbEdges.Text = "Edges";
            this.cbEdges.UseVisualStyleBackColor = true;
            // 
            // cbVerticies
            // 
            this.cbVerticies.AutoSize = true;
            this.cbVerticies.Location = new System.Drawing.Point(20, 78);
            this.cbVerticies.Name = "cbVerticies";
            this.cbVerticies.Size = new System.Drawing.Size(84, 21);
            this.cbVerticies.TabIndex = 2;
            this.cbVerticies.Text = "Verticies";
            this.cbVerticies.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(166, 143);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // bOk
            // 
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOk.Location = new System.Drawing.Point(247, 143);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(75, 23);
            this.bOk.TabIndex = 4;
            this.bOk.Text = "Ok";
            this.bOk.UseVisualStyleBackColor = true;
            this.bOk.Click += new System.EventHandler(this.bOk_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbVerticies);
            this.groupBox1.Controls.Add(this.cbSolid);
            this.groupBox1.Controls.Add(this.cbEdges);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(133, 115);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Draw";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txVertexWeight);
            this.groupBox2.Controls.Add(this.txLineWeight);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(152, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(170, 115);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Style";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Line Weight";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "Vertex Weight";
            // 
            // txLineWeight
            // 
            this.txLineWeight.Location = new System.Drawing.Point(105, 22);
            this.txLineWeight.Name = "txLineWeight";
            this.txLineWeight.Size = new System.Drawing.Size(55, 22);
            this.txLineWeight.TabIndex = 2;
            // 
            // txVertexWeight
            // 
            this.txVertexWeight.Location = new System.Drawing.Point(105, 49);
            this.txVertexWeight.Name = "txVertexWeight";
            this.txVertexWeight.Size = new System.Drawing.Size(55, 22);
            this.txVertexWeight.TabIndex = 3;
            // 
            // ViewPropertiesForm
            // 
            this.AcceptButton = this.bOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(334, 177);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.bCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewPropertiesForm";
            this.ShowInTaskbar = false;
            this.Text = "View Properties";
            this.Load += new System.EventHandler(this.ViewProperties_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            
        }
        #endregion
    }
}

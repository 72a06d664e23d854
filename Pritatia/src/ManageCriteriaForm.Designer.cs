namespace Pritatia
{
    partial class ManageCriteriaForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._btn_Delete = new System.Windows.Forms.Button();
            this._tree = new System.Windows.Forms.TreeView();
            this._btn_add = new System.Windows.Forms.Button();
            this._btn_EditCrit = new System.Windows.Forms.Button();
            this._btn_Export = new System.Windows.Forms.Button();
            this._btn_Import = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            this._btn_NewCrit = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _btn_Delete
            // 
            this._btn_Delete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btn_Delete.ForeColor = System.Drawing.SystemColors.ControlText;
            this._btn_Delete.Location = new System.Drawing.Point(292, 93);
            this._btn_Delete.Name = "_btn_Delete";
            this._btn_Delete.Size = new System.Drawing.Size(97, 21);
            this._btn_Delete.TabIndex = 26;
            this._btn_Delete.Text = "Delete";
            this._btn_Delete.UseVisualStyleBackColor = true;
            this._btn_Delete.Click += new System.EventHandler(this._btn_Delete_Click);
            // 
            // _tree
            // 
            this._tree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._tree.Location = new System.Drawing.Point(12, 12);
            this._tree.Name = "_tree";
            this._tree.Size = new System.Drawing.Size(274, 283);
            this._tree.TabIndex = 25;
            this._tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._tree_AfterSelect);
            // 
            // _btn_add
            // 
            this._btn_add.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btn_add.Location = new System.Drawing.Point(292, 12);
            this._btn_add.Name = "_btn_add";
            this._btn_add.Size = new System.Drawing.Size(97, 21);
            this._btn_add.TabIndex = 23;
            this._btn_add.Text = "New Set...";
            this._btn_add.UseVisualStyleBackColor = true;
            this._btn_add.Click += new System.EventHandler(this._btn_add_Click);
            // 
            // _btn_EditCrit
            // 
            this._btn_EditCrit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btn_EditCrit.ForeColor = System.Drawing.SystemColors.ControlText;
            this._btn_EditCrit.Location = new System.Drawing.Point(292, 66);
            this._btn_EditCrit.Name = "_btn_EditCrit";
            this._btn_EditCrit.Size = new System.Drawing.Size(97, 21);
            this._btn_EditCrit.TabIndex = 16;
            this._btn_EditCrit.Text = "Edit...";
            this._btn_EditCrit.UseVisualStyleBackColor = true;
            this._btn_EditCrit.Click += new System.EventHandler(this._btn_EditCrit_Click);
            // 
            // _btn_Export
            // 
            this._btn_Export.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btn_Export.Location = new System.Drawing.Point(292, 147);
            this._btn_Export.Name = "_btn_Export";
            this._btn_Export.Size = new System.Drawing.Size(97, 21);
            this._btn_Export.TabIndex = 18;
            this._btn_Export.Text = "Export...";
            this._btn_Export.UseVisualStyleBackColor = true;
            this._btn_Export.Click += new System.EventHandler(this._btn_Export_Click);
            // 
            // _btn_Import
            // 
            this._btn_Import.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btn_Import.Location = new System.Drawing.Point(292, 120);
            this._btn_Import.Name = "_btn_Import";
            this._btn_Import.Size = new System.Drawing.Size(97, 21);
            this._btn_Import.TabIndex = 17;
            this._btn_Import.Text = "Import...";
            this._btn_Import.UseVisualStyleBackColor = true;
            this._btn_Import.Click += new System.EventHandler(this._btn_Import_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button1.Location = new System.Drawing.Point(292, 174);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(97, 21);
            this.button1.TabIndex = 27;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // _btn_NewCrit
            // 
            this._btn_NewCrit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btn_NewCrit.Location = new System.Drawing.Point(292, 39);
            this._btn_NewCrit.Name = "_btn_NewCrit";
            this._btn_NewCrit.Size = new System.Drawing.Size(97, 21);
            this._btn_NewCrit.TabIndex = 28;
            this._btn_NewCrit.Text = "New Criterion...";
            this._btn_NewCrit.UseVisualStyleBackColor = true;
            this._btn_NewCrit.Click += new System.EventHandler(this._btn_NewCrit_Click);
            // 
            // ManageCriteriaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(401, 308);
            this.Controls.Add(this._btn_NewCrit);
            this.Controls.Add(this.button1);
            this.Controls.Add(this._btn_Delete);
            this.Controls.Add(this._tree);
            this.Controls.Add(this._btn_add);
            this.Controls.Add(this._btn_EditCrit);
            this.Controls.Add(this._btn_Export);
            this.Controls.Add(this._btn_Import);
            this.MinimumSize = new System.Drawing.Size(253, 246);
            this.Name = "ManageCriteriaForm";
            this.Text = "Manage Criteria Sets";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ManageCriteriaForm_FormClosed);
            this.Load += new System.EventHandler(this.ManageCriteriaForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button _btn_add;
        private System.Windows.Forms.Button _btn_EditCrit;
        private System.Windows.Forms.Button _btn_Export;
        private System.Windows.Forms.Button _btn_Import;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TreeView _tree;
        private System.Windows.Forms.Button _btn_Delete;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button _btn_NewCrit;

    }
}

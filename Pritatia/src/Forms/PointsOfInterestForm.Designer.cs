namespace Pritatia.Forms
{
    partial class PointsOfInterestForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._btnDelete = new System.Windows.Forms.Button();
            this._btnPlace = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._gridPOI = new SourceGrid.Grid();
            this._btnAdd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _btnDelete
            // 
            this._btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnDelete.Location = new System.Drawing.Point(306, 249);
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.Size = new System.Drawing.Size(101, 23);
            this._btnDelete.TabIndex = 4;
            this._btnDelete.Text = "Delete";
            this._btnDelete.UseVisualStyleBackColor = true;
            this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            // 
            // _btnPlace
            // 
            this._btnPlace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnPlace.AutoSize = true;
            this._btnPlace.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this._btnPlace.Location = new System.Drawing.Point(413, 249);
            this._btnPlace.Name = "_btnPlace";
            this._btnPlace.Size = new System.Drawing.Size(101, 23);
            this._btnPlace.TabIndex = 5;
            this._btnPlace.Text = "Place New ...";
            this._btnPlace.UseVisualStyleBackColor = true;
            this._btnPlace.Click += new System.EventHandler(this._btnPlace_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(91, 249);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 2;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(10, 249);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 1;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            // 
            // _gridPOI
            // 
            this._gridPOI.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._gridPOI.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._gridPOI.Location = new System.Drawing.Point(9, 10);
            this._gridPOI.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._gridPOI.Name = "_gridPOI";
            this._gridPOI.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this._gridPOI.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this._gridPOI.Size = new System.Drawing.Size(507, 234);
            this._gridPOI.TabIndex = 0;
            this._gridPOI.TabStop = true;
            this._gridPOI.ToolTipText = "";
            // 
            // _btnAdd
            // 
            this._btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnAdd.Location = new System.Drawing.Point(199, 249);
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.Size = new System.Drawing.Size(101, 23);
            this._btnAdd.TabIndex = 3;
            this._btnAdd.Text = "Add";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // PointsOfInterestForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(524, 282);
            this.Controls.Add(this._btnAdd);
            this.Controls.Add(this._gridPOI);
            this.Controls.Add(this._btnDelete);
            this.Controls.Add(this._btnPlace);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PointsOfInterestForm";
            this.ShowIcon = false;
            this.Text = "Points of Interest";
            this.Load += new System.EventHandler(this.PointsOfInterestForm_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.PointsOfInterestForm_HelpButtonClicked);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PointsOfInterestForm_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _btnDelete;
        private System.Windows.Forms.Button _btnPlace;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOK;
        private SourceGrid.Grid _gridPOI;
        private System.Windows.Forms.Button _btnAdd;
    }
}

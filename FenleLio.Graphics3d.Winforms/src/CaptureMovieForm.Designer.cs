namespace FenleLio.Graphics3d.Winforms
{
	partial class CaptureMovieForm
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
			this.components = new System.ComponentModel.Container();
			this._exportProgress = new System.Windows.Forms.ProgressBar();
			this._encoderOutput = new System.Windows.Forms.TextBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this._cancelButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this._presetsTextBox = new System.Windows.Forms.TextBox();
			this._exportButton = new System.Windows.Forms.Button();
			this._getPresetsFileDlgButton = new System.Windows.Forms.Button();
			this._getOutputFileDlgButton = new System.Windows.Forms.Button();
			this._filenameTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this._otherOptions = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this._frameRateMultTextBox = new System.Windows.Forms.TextBox();
			this._keepFramesCheckBox = new System.Windows.Forms.CheckBox();
			this._framesDirectoryTextBox = new System.Windows.Forms.TextBox();
			this._getFramesDirDlgButton = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this._baseFrameFileNameTextBox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// _exportProgress
			// 
			this._exportProgress.Enabled = false;
			this._exportProgress.Location = new System.Drawing.Point(12, 188);
			this._exportProgress.Name = "_exportProgress";
			this._exportProgress.Size = new System.Drawing.Size(617, 24);
			this._exportProgress.TabIndex = 17;
			// 
			// _encoderOutput
			// 
			this._encoderOutput.Location = new System.Drawing.Point(12, 218);
			this._encoderOutput.Multiline = true;
			this._encoderOutput.Name = "_encoderOutput";
			this._encoderOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._encoderOutput.Size = new System.Drawing.Size(617, 183);
			this._encoderOutput.TabIndex = 18;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// _cancelButton
			// 
			this._cancelButton.Enabled = false;
			this._cancelButton.Location = new System.Drawing.Point(495, 138);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(64, 44);
			this._cancelButton.TabIndex = 15;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(107, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Encoder Presets File";
			// 
			// _presetsTextBox
			// 
			this._presetsTextBox.Location = new System.Drawing.Point(129, 11);
			this._presetsTextBox.Name = "_presetsTextBox";
			this._presetsTextBox.Size = new System.Drawing.Size(467, 20);
			this._presetsTextBox.TabIndex = 1;
			// 
			// _exportButton
			// 
			this._exportButton.Enabled = false;
			this._exportButton.Location = new System.Drawing.Point(565, 138);
			this._exportButton.Name = "_exportButton";
			this._exportButton.Size = new System.Drawing.Size(64, 44);
			this._exportButton.TabIndex = 16;
			this._exportButton.Text = "Export";
			this._exportButton.UseVisualStyleBackColor = true;
			this._exportButton.Click += new System.EventHandler(this._exportButton_Click);
			// 
			// _getPresetsFileDlgButton
			// 
			this._getPresetsFileDlgButton.Location = new System.Drawing.Point(602, 9);
			this._getPresetsFileDlgButton.Name = "_getPresetsFileDlgButton";
			this._getPresetsFileDlgButton.Size = new System.Drawing.Size(27, 23);
			this._getPresetsFileDlgButton.TabIndex = 2;
			this._getPresetsFileDlgButton.Text = "...";
			this._getPresetsFileDlgButton.UseVisualStyleBackColor = true;
			this._getPresetsFileDlgButton.Click += new System.EventHandler(this.getPresetsFileDlgButton_click);
			// 
			// _getOutputFileDlgButton
			// 
			this._getOutputFileDlgButton.Location = new System.Drawing.Point(602, 35);
			this._getOutputFileDlgButton.Name = "_getOutputFileDlgButton";
			this._getOutputFileDlgButton.Size = new System.Drawing.Size(27, 23);
			this._getOutputFileDlgButton.TabIndex = 5;
			this._getOutputFileDlgButton.Text = "...";
			this._getOutputFileDlgButton.UseVisualStyleBackColor = true;
			this._getOutputFileDlgButton.Click += new System.EventHandler(this.getOutputFileDlgButton_Click);
			// 
			// _filenameTextBox
			// 
			this._filenameTextBox.Location = new System.Drawing.Point(129, 37);
			this._filenameTextBox.Name = "_filenameTextBox";
			this._filenameTextBox.Size = new System.Drawing.Size(467, 20);
			this._filenameTextBox.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Output File";
			// 
			// _otherOptions
			// 
			this._otherOptions.Location = new System.Drawing.Point(129, 63);
			this._otherOptions.Multiline = true;
			this._otherOptions.Name = "_otherOptions";
			this._otherOptions.Size = new System.Drawing.Size(499, 40);
			this._otherOptions.TabIndex = 7;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 66);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(70, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "Other options";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 164);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 13);
			this.label4.TabIndex = 13;
			this.label4.Text = "Frame rate multiplier";
			// 
			// _frameRateMultTextBox
			// 
			this._frameRateMultTextBox.Location = new System.Drawing.Point(129, 161);
			this._frameRateMultTextBox.Name = "_frameRateMultTextBox";
			this._frameRateMultTextBox.Size = new System.Drawing.Size(140, 20);
			this._frameRateMultTextBox.TabIndex = 14;
			this._frameRateMultTextBox.Text = "1.0";
			// 
			// _keepFramesCheckBox
			// 
			this._keepFramesCheckBox.AutoSize = true;
			this._keepFramesCheckBox.Location = new System.Drawing.Point(12, 111);
			this._keepFramesCheckBox.Name = "_keepFramesCheckBox";
			this._keepFramesCheckBox.Size = new System.Drawing.Size(88, 17);
			this._keepFramesCheckBox.TabIndex = 8;
			this._keepFramesCheckBox.Text = "Keep Frames";
			this._keepFramesCheckBox.UseVisualStyleBackColor = true;
			this._keepFramesCheckBox.CheckedChanged += new System.EventHandler(this._keepFramesCheckBox_CheckedChanged);
			// 
			// _framesDirectoryTextBox
			// 
			this._framesDirectoryTextBox.Enabled = false;
			this._framesDirectoryTextBox.Location = new System.Drawing.Point(129, 109);
			this._framesDirectoryTextBox.Name = "_framesDirectoryTextBox";
			this._framesDirectoryTextBox.Size = new System.Drawing.Size(467, 20);
			this._framesDirectoryTextBox.TabIndex = 9;
			// 
			// _getFramesDirDlgButton
			// 
			this._getFramesDirDlgButton.Enabled = false;
			this._getFramesDirDlgButton.Location = new System.Drawing.Point(602, 107);
			this._getFramesDirDlgButton.Name = "_getFramesDirDlgButton";
			this._getFramesDirDlgButton.Size = new System.Drawing.Size(27, 23);
			this._getFramesDirDlgButton.TabIndex = 10;
			this._getFramesDirDlgButton.Text = "...";
			this._getFramesDirDlgButton.UseVisualStyleBackColor = true;
			this._getFramesDirDlgButton.Click += new System.EventHandler(this._getFramesDirDlgButton_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(12, 138);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(76, 13);
			this.label5.TabIndex = 11;
			this.label5.Text = "Base file name";
			// 
			// _baseFrameFileNameTextBox
			// 
			this._baseFrameFileNameTextBox.Enabled = false;
			this._baseFrameFileNameTextBox.Location = new System.Drawing.Point(129, 135);
			this._baseFrameFileNameTextBox.Name = "_baseFrameFileNameTextBox";
			this._baseFrameFileNameTextBox.Size = new System.Drawing.Size(140, 20);
			this._baseFrameFileNameTextBox.TabIndex = 12;
			this._baseFrameFileNameTextBox.Text = "frame";
			// 
			// CaptureMovieForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(639, 414);
			this.Controls.Add(this._baseFrameFileNameTextBox);
			this.Controls.Add(this.label5);
			this.Controls.Add(this._framesDirectoryTextBox);
			this.Controls.Add(this._getFramesDirDlgButton);
			this.Controls.Add(this._keepFramesCheckBox);
			this.Controls.Add(this._frameRateMultTextBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._otherOptions);
			this.Controls.Add(this._encoderOutput);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._filenameTextBox);
			this.Controls.Add(this._getOutputFileDlgButton);
			this.Controls.Add(this._getPresetsFileDlgButton);
			this.Controls.Add(this._exportButton);
			this.Controls.Add(this._presetsTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._exportProgress);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CaptureMovieForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CaptureMovieForm";
			this.Load += new System.EventHandler(this.CaptureMovieForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ProgressBar _exportProgress;
		private System.Windows.Forms.TextBox _encoderOutput;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.CheckBox _keepFramesCheckBox;
		private System.Windows.Forms.TextBox _frameRateMultTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox _otherOptions;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _filenameTextBox;
		private System.Windows.Forms.Button _getOutputFileDlgButton;
		private System.Windows.Forms.Button _getPresetsFileDlgButton;
		private System.Windows.Forms.Button _exportButton;
		private System.Windows.Forms.TextBox _presetsTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.TextBox _framesDirectoryTextBox;
		private System.Windows.Forms.Button _getFramesDirDlgButton;
		private System.Windows.Forms.TextBox _baseFrameFileNameTextBox;
		private System.Windows.Forms.Label label5;
	}
}

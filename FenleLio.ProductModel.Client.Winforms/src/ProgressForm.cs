/*
 * A small dialog with a continuous progress bar and a Cancel button. Callers move the bar through
 * ProgressPercentage and can subscribe to CancelClicked. The button's click handler raises
 * CancelClicked, and the button's Cancel DialogResult then closes the dialog when it is shown
 * modally.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenleLio.ProductModel.Client.Winforms
{
    /// <summary>
    /// Small dialog that shows simulation progress and raises CancelClicked when Cancel is pressed.
    /// </summary>
    public class ProgressForm : Form
    {
        private IContainer components;
        private ProgressBar _pBarProgress;
        private Button button1;

        /// <summary>
        /// Raised with this form as sender and an empty EventArgs.
        /// </summary>
        public event EventHandler<EventArgs> CancelClicked;

        public ProgressForm()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // With no subscriber, pressing Cancel only closes the dialog through the button's
            // DialogResult.
            if (CancelClicked != null)
            {
                this.CancelClicked(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while both controls are positioned and sized, then resumed once at
        /// the end.
        /// </summary>
        private void InitializeComponent()
        {
            _pBarProgress = new System.Windows.Forms.ProgressBar();
            button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _pBarProgress
            // 
            this._pBarProgress.Location = new System.Drawing.Point(9, 32);
            this._pBarProgress.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this._pBarProgress.Name = "_pBarProgress";
            this._pBarProgress.Size = new System.Drawing.Size(201, 19);
            this._pBarProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this._pBarProgress.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(70, 63);
            this.button1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(56, 19);
            this.button1.TabIndex = 1;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += button1_Click;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(219, 92);
            this.Controls.Add(this.button1);
            this.Controls.Add(this._pBarProgress);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "ProgressForm";
            this.Text = "Simulation Progress";
            this.ResumeLayout(false);

        }

        #region Properties

        public int ProgressPercentage
        {
            // Returns the bar's current value, which always lies in 0–100 because the setter
            // clamps it.
            get { return this._pBarProgress.Value; }
            // Clamped to 0–100, so 150 shows as 100 and -5 as 0, and the progress bar never throws
            // for an out-of-range value.
            set { this._pBarProgress.Value = System.Math.Max(System.Math.Min(value, 100), 0); }
        }

        #endregion
    }
}

/*
 * A NumericUpDown that ignores mouse-wheel scrolling, so scrolling over the box leaves its value
 * unchanged.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Pritatia.Controls
{
    public class NumericUpDownNoMouseWheel : NumericUpDown
    {
        private System.ComponentModel.IContainer components = null;

        public NumericUpDownNoMouseWheel()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Because the base method is not called, NumericUpDown never sees the wheel delta and the
        /// value stays put.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            //this kills the event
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
            components = new System.ComponentModel.Container();
        }
    }
}

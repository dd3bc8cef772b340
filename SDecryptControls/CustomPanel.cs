/*
 * Draws a one-pixel frame in BorderColor, black by default, in place of the Panel's normal
 * painting.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace SDecryptControls
{
    public class CustomPanel : Panel
    {
        private System.ComponentModel.IContainer components;

        private Color _borderColor;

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
            this.components = new System.ComponentModel.Container();
        }

        public CustomPanel():base()
        {
            InitializeComponent();

            this.BorderColor = Color.Black;
        }

        /// <summary>
        /// The setter does not invalidate, so the frame changes only on the next repaint.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
            }
        }

        /// <summary>
        /// base.OnPaint is not called, so Paint event handlers attached to this panel are not
        /// raised.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (System.Drawing.Pen borderPen = new System.Drawing.Pen(_borderColor))
            {
                // The minus one keeps the right and bottom edges on the last visible pixel column
                // and row.
                e.Graphics.DrawRectangle(borderPen, 0, 0, this.Width-1, this.Height-1);
            }
        }
    }
}

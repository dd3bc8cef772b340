/*
 * Hosts a WebBrowser docked to fill the control inside a 1-pixel padding, and paints a one-pixel
 * BorderColor frame in that padding ring.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SDecryptControls
{
    public class CustomBrowser : System.Windows.Forms.UserControl
    {

        private System.Windows.Forms.WebBrowser webBrowser1;
        private Color _borderColor;
        private System.ComponentModel.IContainer components;

        public CustomBrowser() : base()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The setter does not invalidate, so a new color shows only on the next repaint.
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
            }
        }
        

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(this.BackColor);

            using (System.Drawing.Pen borderPen = new System.Drawing.Pen(_borderColor))
            {
                // Subtracting 1 keeps the right and bottom edges inside the client area; at the
                // default 486x400 the frame spans x 0..485 and y 0..399.
                e.Graphics.DrawRectangle(borderPen, 0, 0, this.Width - 1, this.Height - 1);
            }

            base.OnPaint(e);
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
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(1, 1);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(484, 398);
            this.webBrowser1.TabIndex = 0;
            // 
            // CustomBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser1);
            this.Name = "CustomBrowser";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(486, 400);
            this.ResumeLayout(false);

        }
    }
}

/*
 * Tab control that paints itself: with user painting on, OnPaint fills the whole surface with the
 * stored BackColor, which the designer serializes only when it is not Color.Empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace SDecryptControls
{
    public class CustomTabControl : TabControl
    {
        private Color _backgroundColor;
        private bool _showTabs;

        public CustomTabControl()
        {
            BackColor = SystemColors.Control;
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint, ResizeRedraw
            // repaints on resize, and DoubleBuffer draws off screen first.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                    | ControlStyles.AllPaintingInWmPaint
                    | ControlStyles.DoubleBuffer
                     , true);
        }

        [Browsable(true)]
        public override Color BackColor
        {
            get { return _backgroundColor; }
            // Setting the color marks the control for repaint, then raises BackColorChanged.
            set
            {
                _backgroundColor = value;
                this.Invalidate();
                OnBackColorChanged(EventArgs.Empty);
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        public bool ShowTabs
        {
            get { return _showTabs; }
            set {
                _showTabs = value;
                Invalidate();
            }
        }

        /// <summary>
        /// This pairs with ResetBackColor for the designer: the color is saved only while it
        /// differs from Color.Empty, which the reset restores.
        /// </summary>
        public bool ShouldSerializeBackColor()
        {
            return !_backgroundColor.Equals(Color.Empty);
        }

        
        public override void ResetBackColor()
        {
            _backgroundColor = Color.Empty;
            Invalidate();
        }
        
        protected override void OnPaint(PaintEventArgs e) {
            e.Graphics.Clear(BackColor);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
        }
    }
}

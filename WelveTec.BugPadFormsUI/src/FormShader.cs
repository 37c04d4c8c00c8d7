using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WelveTec.Utilities;
using WelveTec.Envalidate.UI;

namespace WelveTec.BugPadFormsUI
{
    /// <summary>
    /// Paints a form background with horizontal gradient shading.
    /// </summary>
    public class FormShader
    {
        private static FormShader _instance = new FormShader();
        private FormShader()
        {
        }
        /// <summary>
        /// A singleton instance of this class.
        /// </summary>
        public static FormShader Instance { get { return _instance; } }
        public void Register(Control control)
        {
            ExceptionHelper.ExceptionIfNull(control, "control");
            control.Paint += new System.Windows.Forms.PaintEventHandler(control_Paint);
            control.Resize += new EventHandler(control_Resize);
            MakeControlsTransparent(control);
        }
        private void control_Paint(object sender, PaintEventArgs e)
        {
            Control control = (Control)sender;
            PaintControl(e.Graphics, control);
        }
        static void PaintControl(Graphics g, Control control)
        {
            // A zero-width or zero-height rectangle is skipped because LinearGradientBrush throws
            // on an empty rectangle, which happens while a form is minimised.
            if (control.ClientRectangle.Width > 0)
            {
                if (control.ClientRectangle.Height > 0)
                {
                    // A new brush is created on every paint covering the whole client area, so the
                    // gradient always spans the current width from white at the left to the system
                    // control colour at the right; it is disposed once the area is filled.
                    using (LinearGradientBrush brush = new LinearGradientBrush(control.ClientRectangle, Color.White,
                        SystemColors.Control, LinearGradientMode.Horizontal))
                        g.FillRectangle(brush, control.ClientRectangle);
                }
            }
        }
        void control_Resize(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            // Invalidating on resize repaints the whole surface, so the gradient is stretched to
            // the new width instead of only the newly exposed strip being painted.
            control.Invalidate();
        }
        internal void MakeControlsTransparent(Control control)
        {
            foreach(Control c in control.Controls)
            {
                if (c is Label)
                {
                    c.BackColor = Color.Transparent;
                }
                else if (c is TabControl)
                {
                    foreach(Control tabPage in ((TabControl)c).TabPages)
                    {
                        // Each tab page gets its own gradient and handlers, since a page paints
                        // over the form behind it.
                        Register(tabPage);
                    }
                }
                else if (c is Panel || c is GroupBox)
                {
                    c.BackColor = Color.Transparent;
                    // Panels and group boxes are not registered themselves; their children are
                    // walked so nested labels also show the parent's gradient.
                    MakeControlsTransparent(c);
                }
                else if (c is UserControl && !(c is IEnvalidateUI))
                {
                    Register(c);
                }
                else if (c is Splitter)
                {
                    Register(c);
                }
            }
        }
    }
}

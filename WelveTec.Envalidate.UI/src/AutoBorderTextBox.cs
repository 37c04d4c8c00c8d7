/*
 * Wraps a borderless TextBox, inset by one pixel, and draws a one-pixel highlight frame on its own
 * window while the pointer is over the inner box or the inner box has focus. The inner box's
 * mouse-enter, mouse-leave and focus events set m_hasBorder and invalidate; the WM_PAINT override
 * then draws the frame after normal painting. Text, BackColor, ContextMenu and clipboard calls go
 * straight to the inner box. Its text, mouse and key events are raised again on this control, and
 * Ctrl+X/C/V/Z/Y are turned into this control's KeyDown before the inner box sees them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelveTec.Envalidate.UI
{
	public class AutoBorderTextBox : UserControl
	{
		/// <summary>
		/// Read by WndProc on every WM_PAINT; only ShowBorder and HideBorder change it, and both
		/// invalidate so the change is repainted.
		/// </summary>
		bool m_hasBorder; // instance variable to handle painting.

		// Inner borderless text box; the border is drawn by this control instead
		TextBox m_oTextBox;

		private System.ComponentModel.IContainer components = null;

		public AutoBorderTextBox()
		{
			// Initialize UI
			InitializeComponent();

			// Inner text box that forwards clipboard and undo shortcuts to this control
			m_oTextBox = new TextBoxEx();

			// Make it look like custom control
			m_oTextBox.BorderStyle	= BorderStyle.None;
			// A 13-pixel box with a 1-pixel inset above and below makes the control 15 pixels
			// high. The inset leaves room for the frame at the window edge.
			m_oTextBox.Height		= 13;
			m_oTextBox.Left			= 1; // change this to alter padding
			m_oTextBox.Top			= 1; // change this to alter padding
			// Leaves one pixel on each side; a 150-pixel-wide control gives a 148-pixel box. The
			// anchor keeps this inset when the control is resized.
			m_oTextBox.Width		= this.Width - 2; 
			Height					= m_oTextBox.Height + 2;
			m_oTextBox.Anchor		= AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			Controls.Add(m_oTextBox);

			// Events of the inner text box are handled by this container
			m_oTextBox.MouseEnter += new EventHandler(control_MouseEnter);
			m_oTextBox.MouseLeave += new EventHandler(control_MouseLeave);
			m_oTextBox.GotFocus += new EventHandler(control_GotFocus);
			m_oTextBox.LostFocus += new EventHandler(control_LostFocus);
			m_oTextBox.TextChanged += new System.EventHandler(AutoBorderTextBox_TextChanged);
			m_oTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(_textBox_MouseDown);
			m_oTextBox.MouseUp += new System.Windows.Forms.MouseEventHandler(_textBox_MouseUp);
			m_oTextBox.Click += new System.EventHandler(_textBox_Click);
			m_oTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(_textBox_KeyDown);
			m_oTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(_textBox_KeyUp);
			m_oTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(_textBox_KeyPress);
			BackColor = SystemColors.Window;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// The inner box is in Controls, so the base Dispose disposes it; components only holds
		/// what InitializeComponent creates.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Public Properties

		//
		// Passed to the inner text box (Custom Text Property)
		//
		public override string Text
		{
			get { return m_oTextBox.Text; }
			set { m_oTextBox.Text = value; }
		}

		// change it's background color
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				// Both are set so the inset pixels around the inner box match its text area.
				base.BackColor				= value; 
				m_oTextBox.BackColor		= value;
			}
		}

		// context menu of the inner text box
		public override ContextMenu ContextMenu
		{
			get
			{
				return m_oTextBox.ContextMenu;
			}
			set
			{
				m_oTextBox.ContextMenu = value;
			}
		}

		public System.Windows.Forms.TextBox TextBox
		{
			get { return m_oTextBox; }
		}

		public void Cut()
		{
			m_oTextBox.Cut();
		}

		public void Copy()
		{
			m_oTextBox.Copy();
		}

		public void Paste()
		{
			m_oTextBox.Paste();
		}

		#endregion

		#region Event Handler for MouseEnter/MouseLeave/GotFocus/LostFocus

		private void control_MouseEnter(object sender, EventArgs e)
		{
			ShowBorder();
		}
		/// <summary>
		/// The frame stays while the box has focus. LostFocus applies the opposite check, so the
		/// frame shows while either condition holds.
		/// </summary>
		private void control_MouseLeave(object sender, EventArgs e)
		{
			// if current control doesn't have focus, we'll need to hide border
			if (!m_oTextBox.Focused)
				HideBorder();
		}
		private void control_GotFocus(object sender, EventArgs e)
		{
			ShowBorder();
		}
		private void control_LostFocus(object sender, EventArgs e)
		{
			// Bounds is in parent coordinates, so it is converted to screen coordinates before
			// comparing with MousePosition. With no parent, the frame is left as it is.
			if (!(Parent == null || Parent.RectangleToScreen(Bounds).Contains(MousePosition))) 
				HideBorder();
		}

		private void ShowBorder()
		{
			m_hasBorder = true;
			Invalidate();
		}
		private void HideBorder()
		{
			m_hasBorder = false;
			Invalidate();
		}

		#endregion

		/// <summary>
		/// Unmanaged code is used to manually draw a rectangle border around control when m_hasBorder is set to true
		/// </summary>
		/// <param name="m"></param>
		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand, 
			UnmanagedCode=true)]
		protected override void WndProc(ref System.Windows.Forms.Message m) 
		{
			const int WM_PAINT = 0xf; 
			if (m.Msg == WM_PAINT)
			{
				// Let windows draw first...
				base.WndProc(ref m);
				// Drawn after base painting so the default paint does not cover the frame.
				if (m_hasBorder) 
				{
					Color borderColor = EnvalidateUIBase.HighlightColor;

					// A window DC covers the whole window, so (0,0) is the outer corner and not
					// the client origin.
					IntPtr hdc			= UnsafeNativeMethods.GetWindowDC(m.HWnd);
					Graphics g			= Graphics.FromHdc(hdc);

					Pen borderPen		= new Pen(borderColor);
					Rectangle rect		= Bounds;

					// DrawRectangle with a 1-pixel pen covers width+1 by height+1 pixels, so a
					// 150x15 control draws from 0 to 149 across and 0 to 14 down.
					int width			= rect.Width - 1;
					int height			= rect.Height - 1;
					
					g.DrawRectangle(borderPen, 0, 0, width, height);

					borderPen.Dispose();
					g.Dispose();
					// The Graphics is disposed before its DC is released.
					UnsafeNativeMethods.ReleaseDC(m.HWnd, hdc);

					m.Result			= IntPtr.Zero;		
				} 
			}
			else
				// let windows handle it
				base.WndProc(ref m);
		}

		#region Custom Events for Redirect to Parent

		private void AutoBorderTextBox_TextChanged(object sender, System.EventArgs e)
		{
		  // Repaints at once so the frame is redrawn after the text changes, then raises this
		  // control's own TextChanged.
		  Refresh();
		  base.OnTextChanged(e);
		}

		private void _textBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		private void _textBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		private void _textBox_Click(object sender, System.EventArgs e)
		{
			OnClick(e);
		}

		private void _textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		private void _textBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		private void _textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}
		#endregion

		private class TextBoxEx : TextBox
		{
			public override bool PreProcessMessage(ref Message msg)
			{
				// 256 is WM_KEYDOWN; WParam carries the virtual-key code, which matches the Keys
				// values.
				if (msg.Msg == 256) 
				{
					if ((Control.ModifierKeys & Keys.Control) > 0) 
					{
						Keys key = (Keys)msg.WParam.ToInt32();

						if (key == Keys.X || key == Keys.V || key == Keys.C || key == Keys.Z || key == Keys.Y)
						{
							// Adding the current modifiers lets handlers see Control (and Shift if
							// held). The cast holds because this box is only created inside
							// AutoBorderTextBox.
							KeyEventArgs args = new KeyEventArgs(key | Control.ModifierKeys);
							((AutoBorderTextBox)this.Parent).OnKeyDown(args);
							// Returning true consumes the key, so the inner box never acts on
							// these shortcuts itself; only this control's KeyDown handlers do.
							return true;
						}
					}
				}
                // All other keys, and these letters without Ctrl, go through normal preprocessing.
                return base.PreProcessMessage(ref msg);
            }
		}

	}

}

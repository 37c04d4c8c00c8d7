/*
 * Edits a signed TimeSpan on one line, with one NumericUpDown each for days, hours, minutes,
 * seconds and milliseconds. Setting Value writes the parts into the spinners while _loading is
 * set, then resizes and raises ValueChanged. User edits take the other path through
 * Editor_ValueChanged, which rebuilds _value from the spinner magnitudes and negates it if any
 * part is negative. SetLimits lets a part go below zero only while the part above it is zero.
 * ResizeControl packs the spinners by the measured width of their text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// This control edits a TimeSpan value as days, hours, minutes, seconds and milliseconds.
	/// </summary>
	public class TimeSpanUI : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label dayLabel;
		private System.Windows.Forms.NumericUpDown days;
		private System.Windows.Forms.NumericUpDown hours;
		private System.Windows.Forms.NumericUpDown minutes;
		private System.Windows.Forms.NumericUpDown milliseconds;
		private System.Windows.Forms.NumericUpDown seconds;
		private System.Windows.Forms.Label colon1Label;
		private System.Windows.Forms.Label colon2Label;
		private System.Windows.Forms.Label colon3Label;

		public event System.EventHandler ValueChanged;
		private System.TimeSpan _value;
		/// <summary>
		/// True while UpdateControlsFromValue writes the spinners, so that their ValueChanged
		/// events do not rebuild _value from half-updated parts.
		/// </summary>
		private bool _loading;
		private System.ComponentModel.Container components = null;

		public TimeSpanUI()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			days.ValueChanged+=new EventHandler(Editor_ValueChanged);
			hours.ValueChanged+=new EventHandler(Editor_ValueChanged);
			minutes.ValueChanged+=new EventHandler(Editor_ValueChanged);
			seconds.ValueChanged+=new EventHandler(Editor_ValueChanged);
			milliseconds.ValueChanged+=new EventHandler(Editor_ValueChanged);

			//A little annoying thing, but to hook up to right click events, it has to be
			//Done with all controls.  This selects the appropriate control, and then 
			//grabs the context menu from the parent control.
			HookupMouseDownEvents(this);

			BackColorChanged+=new EventHandler(TimeSpanUI_BackColorChanged);
		}

		private void HookupMouseDownEvents(Control control) 
		{
			// The control itself is skipped because control_MouseDown calls OnMouseDown on it; a
			// handler on its own MouseDown would then call itself again without end. Only children
			// present at this point are hooked.
			if (control != this) control.MouseDown+=new MouseEventHandler(control_MouseDown);

			foreach (Control child in control.Controls) 
			{
				HookupMouseDownEvents(child);
			}
		}

		private void control_MouseDown(object sender, MouseEventArgs e)
		{
			// The child's press is re-raised as this control's MouseDown, with coordinates still
			// relative to the child, and this control's ContextMenu is copied onto the child.
			OnMouseDown(e);
			((Control) sender).ContextMenu = ContextMenu;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.dayLabel = new System.Windows.Forms.Label();
			this.days = new System.Windows.Forms.NumericUpDown();
			this.hours = new System.Windows.Forms.NumericUpDown();
			this.colon1Label = new System.Windows.Forms.Label();
			this.colon2Label = new System.Windows.Forms.Label();
			this.minutes = new System.Windows.Forms.NumericUpDown();
			this.milliseconds = new System.Windows.Forms.NumericUpDown();
			this.colon3Label = new System.Windows.Forms.Label();
			this.seconds = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.days)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hours)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.minutes)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.milliseconds)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.seconds)).BeginInit();
			this.SuspendLayout();
			// 
			// dayLabel
			// 
			this.dayLabel.AutoSize = true;
			this.dayLabel.BackColor = System.Drawing.SystemColors.Window;
			this.dayLabel.Location = new System.Drawing.Point(16, 0);
			this.dayLabel.Name = "dayLabel";
			this.dayLabel.Size = new System.Drawing.Size(28, 16);
			this.dayLabel.TabIndex = 0;
			this.dayLabel.Text = "days";
			// 
			// days
			// 
			this.days.BackColor = System.Drawing.SystemColors.Window;
			this.days.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.days.Location = new System.Drawing.Point(2, 0);
			// The most whole days a TimeSpan holds whatever the time of day.
			this.days.Maximum = new System.Decimal(new int[] {
																 10675198,
																 0,
																 0,
																 0});
			this.days.Minimum = new System.Decimal(new int[] {
																 10675198,
																 0,
																 0,
																 -2147483648});
			this.days.Name = "days";
			this.days.Size = new System.Drawing.Size(342, 13);
			this.days.TabIndex = 2;
			// 
			// hours
			// 
			this.hours.BackColor = System.Drawing.SystemColors.Window;
			this.hours.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.hours.Location = new System.Drawing.Point(50, 0);
			this.hours.Maximum = new System.Decimal(new int[] {
																  23,
																  0,
																  0,
																  0});
			this.hours.Name = "hours";
			this.hours.Size = new System.Drawing.Size(286, 13);
			this.hours.TabIndex = 3;
			// 
			// colon1Label
			// 
			this.colon1Label.AutoSize = true;
			this.colon1Label.BackColor = System.Drawing.SystemColors.Window;
			this.colon1Label.Location = new System.Drawing.Point(66, 0);
			this.colon1Label.Name = "colon1Label";
			this.colon1Label.Size = new System.Drawing.Size(7, 16);
			this.colon1Label.TabIndex = 4;
			this.colon1Label.Text = ":";
			// 
			// colon2Label
			// 
			this.colon2Label.AutoSize = true;
			this.colon2Label.BackColor = System.Drawing.SystemColors.Window;
			this.colon2Label.Location = new System.Drawing.Point(90, 0);
			this.colon2Label.Name = "colon2Label";
			this.colon2Label.Size = new System.Drawing.Size(7, 16);
			this.colon2Label.TabIndex = 6;
			this.colon2Label.Text = ":";
			// 
			// minutes
			// 
			this.minutes.BackColor = System.Drawing.SystemColors.Window;
			this.minutes.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.minutes.Location = new System.Drawing.Point(74, 0);
			this.minutes.Maximum = new System.Decimal(new int[] {
																	59,
																	0,
																	0,
																	0});
			this.minutes.Name = "minutes";
			this.minutes.Size = new System.Drawing.Size(270, 13);
			this.minutes.TabIndex = 5;
			// 
			// milliseconds
			// 
			this.milliseconds.BackColor = System.Drawing.SystemColors.Window;
			this.milliseconds.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.milliseconds.Location = new System.Drawing.Point(122, 0);
			this.milliseconds.Maximum = new System.Decimal(new int[] {
																		 999,
																		 0,
																		 0,
																		 0});
			this.milliseconds.Name = "milliseconds";
			this.milliseconds.Size = new System.Drawing.Size(222, 13);
			this.milliseconds.TabIndex = 9;
			// 
			// colon3Label
			// 
			this.colon3Label.AutoSize = true;
			this.colon3Label.BackColor = System.Drawing.SystemColors.Window;
			this.colon3Label.Location = new System.Drawing.Point(113, 0);
			this.colon3Label.Name = "colon3Label";
			this.colon3Label.Size = new System.Drawing.Size(7, 16);
			this.colon3Label.TabIndex = 8;
			this.colon3Label.Text = ":";
			// 
			// seconds
			// 
			this.seconds.BackColor = System.Drawing.SystemColors.Window;
			this.seconds.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.seconds.Location = new System.Drawing.Point(99, 0);
			this.seconds.Maximum = new System.Decimal(new int[] {
																	59,
																	0,
																	0,
																	0});
			this.seconds.Name = "seconds";
			this.seconds.Size = new System.Drawing.Size(245, 13);
			this.seconds.TabIndex = 7;
			// 
			// TimeSpanUI
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.milliseconds);
			this.Controls.Add(this.colon3Label);
			this.Controls.Add(this.seconds);
			this.Controls.Add(this.colon2Label);
			this.Controls.Add(this.minutes);
			this.Controls.Add(this.colon1Label);
			this.Controls.Add(this.hours);
			this.Controls.Add(this.dayLabel);
			this.Controls.Add(this.days);
			this.Name = "TimeSpanUI";
			this.Size = new System.Drawing.Size(144, 16);
			((System.ComponentModel.ISupportInitialize)(this.days)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hours)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.minutes)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.milliseconds)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.seconds)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public System.TimeSpan Value 
		{
			get { return _value; }
			set 
			{
				_value = value;
				UpdateControlsFromValue();
				ResizeControl();
				OnValueChanged();
			}
		}

		private void UpdateValueFromControls() 
		{
			// Only magnitudes are used, so mixed signs collapse into one: days -1 with hours 2
			// gives TimeSpan(1,2,0,0,0), which is negated below to -1.02:00:00.
			_value = new TimeSpan((int) Math.Abs(days.Value), (int) Math.Abs(hours.Value), (int) Math.Abs(minutes.Value), (int) Math.Abs(seconds.Value), (int) Math.Abs(milliseconds.Value));

			if (days.Value < 0 || hours.Value < 0 || minutes.Value < 0 || seconds.Value < 0 || milliseconds.Value < 0) 
			{
				_value = _value.Negate();
			}

			// Limits follow every edit, for example days set to 0 lets hours go down to -23, and
			// days 3 puts the hours minimum back at 0.
			SetLimits();
		}

		private void UpdateControlsFromValue() 
		{
			_loading = true;
			try 
			{
				// Each part's limits are set before it is written, and below a nonzero part only
				// the magnitude is shown, as SetLimits allows: -1.02:00:00 shows days -1, hours 2.
				days.Value = _value.Days;
				SetLimits(days, hours);
				hours.Value = days.Value == 0 ? _value.Hours : Math.Abs(_value.Hours);
				SetLimits(hours, minutes);
				minutes.Value = hours.Value == 0 ? _value.Minutes : Math.Abs(_value.Minutes);
				SetLimits(minutes, seconds);
				seconds.Value = minutes.Value == 0 ? _value.Seconds : Math.Abs(_value.Seconds);
				SetLimits(seconds, milliseconds);
				milliseconds.Value = seconds.Value == 0 ? _value.Milliseconds : Math.Abs(_value.Milliseconds);
				SetLimits();
			} 
			finally 
			{
				_loading = false;
			}
		}

		private void SetLimits() 
		{
			SetLimits(days, hours);
			SetLimits(hours, minutes);
			SetLimits(minutes, seconds);
			SetLimits(seconds, milliseconds);
		}

		private void SetLimits(NumericUpDown parent, NumericUpDown child) 
		{
			if (parent.Value == 0) 
			{
				// The range is mirrored from the maximum: hours 23 gives -23..23, milliseconds 999
				// gives -999..999.
				child.Minimum = child.Maximum * -1;
			} 
			else 
			{
				child.Minimum = 0;
			}
		}

		protected void OnValueChanged() 
		{
			if (ValueChanged != null) 
			{
				ValueChanged(this, new EventArgs());
			}
		}

		private void Editor_ValueChanged(object sender, EventArgs e) 
		{
			// Changes caused by the Value setter are ignored here, because the setter resizes and
			// raises ValueChanged itself.
			if (_loading) return;
			UpdateValueFromControls();
			ResizeControl();
			OnValueChanged();
		}

		private void ResizeControl() 
		{
			int left = 4;
			Graphics graphics = CreateGraphics();
			days.Left = left;
			// Each spinner gets the width of its current text plus a 4 pixel gap, and each label
			// its AutoSize width plus 4; the control's width is the total.
			left = left += (int) graphics.MeasureString(days.Text, days.Font).Width + 4;
			dayLabel.Left = left;
			left = left += dayLabel.Width + 4;
			hours.Left = left;
			left = left += (int) graphics.MeasureString(hours.Text, hours.Font).Width + 4;
			colon1Label.Left = left;
			left = left += colon1Label.Width + 4;
			minutes.Left = left;
			left = left += (int) graphics.MeasureString(minutes.Text, minutes.Font).Width + 4;
			colon2Label.Left = left;
			left = left += colon2Label.Width + 4;
			seconds.Left = left;
			left = left += (int) graphics.MeasureString(seconds.Text, seconds.Font).Width + 4;
			colon3Label.Left = left;
			left = left += colon3Label.Width + 4;
			milliseconds.Left = left;
			left = left += (int) graphics.MeasureString(milliseconds.Text, milliseconds.Font).Width + 4;
			Width = left;
			graphics.Dispose();
		}

		private void TimeSpanUI_BackColorChanged(object sender, System.EventArgs e)
		{
			foreach (Control control in Controls) 
			{
				// The child controls carry their own BackColor from the designer, so they are set
				// one by one to match.
				control.BackColor = BackColor;
			}
		}
	}
}

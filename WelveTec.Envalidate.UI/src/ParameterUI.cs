/*
 * Edits one Parameter by hosting a single child editor for its Value. SetupControlsInternal
 * discards any previous editor, builds a new one for the parameter's value, subscribes to its
 * ValueChanged and sets its tooltip. Each edit in the child is copied back into the parameter and
 * re-raised from this control. Layout pins the child at the left edge and sizes this control to
 * match it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.DisplayInfo;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for ParameterUI.
	/// </summary>
	[ToolboxBitmap(typeof(ParameterUI), "Ticked0.ico")]
	public class ParameterUI : EnvalidateUIBase
	{
		private Parameter _value;
		private IEnvalidateUI _valueUI;

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		public ParameterUI()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.Name = "ComparisonUI";
			this.Size = new System.Drawing.Size(150, 16);
		}

		protected override void Dispose(bool disposing)
		{	// Clean up any resources being used
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#region Public Methods

		/// <summary>
		/// Unsubscribes before dropping the reference, so a discarded editor can no longer write
		/// into _value.
		/// </summary>
		public void ClearControls()
		{	// Clears all controls and event handlers

			this.Controls.Clear();

			if (_valueUI != null)
			{
				_valueUI.ValueChanged -= new EventHandler(_valueUI_ValueChanged);
			}

			_valueUI = null;
		}

		public override void SetupControlsInternal(Object value)
		{	// Create controls and event handlers 

			// A null value stays null and leaves the control empty; a non-null value that is not a
			// Parameter throws on the cast.
			_value = (Parameter) value;

			ClearControls();

			// A null parameter leaves the control empty, with no editor.
			if (_value != null)
			{
                // _valueUI is passed by ref to be filled in, and the next line relies on it being
                // non-null.
                SetupValueControl(_value.Value, this, null, ref _valueUI);
				_valueUI.ValueChanged += new EventHandler(_valueUI_ValueChanged);

				ToolTipControl.SetToolTip((Control) _valueUI, GetToolTip());
			}
		}


		public override int MinimumWidth
		{
			get
			{
				// Zero when there is no editor, so an empty parameter takes no width.
				return (_valueUI != null) ? _valueUI.MinimumWidth : 0;
			}
		}

		public override void LayoutControls()
		{			
			if (_valueUI != null)
			{
				((Control) _valueUI).Left = 0;
				_valueUI.LayoutControls();

				// Because the child's Left is 0, its Right is its width; a child 80 wide makes
				// this control 80 wide.
				this.Width = ((Control) _valueUI).Right;
				this.Height = ((Control) _valueUI).Height;			
			}
		}

		private string GetToolTip()
		{
			string tip = (string) UIData.ToolTips[(int)ToolTipHelp.FunctionParamter];

			// Adds the newline only after a non-empty heading, so an empty table entry gives just
			// "name : type".
			if (tip.Length > 0)
			{
				tip += Environment.NewLine;
			}			
			tip = tip + _value.Name + " : ";

			// For a parameter named "count" whose type is named "Int32", the tip ends "count :
			// Int32". With a null type it ends "count : ".
			if (_value.Type != null)
			{
				tip += _value.Type.Name;
			}

			return tip;
		}

		#endregion
		#region Protected Methods

		/// <summary>
		/// Left empty so the child editor stays at the origin.
		/// </summary>
		protected override void SetStartingLocation(ref Point location)
		{
			// No label to offset for
		}
		#endregion

		public override DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			if (_value == null)
			{
				return null;
			}

			return new DisplayInfoRecord(_value.Type);
		}

		private void _valueUI_ValueChanged(object sender, EventArgs e)
		{				
			// Writes the new value into the parameter before raising the event, so listeners see
			// the updated parameter.
			_value.Value = (IValue) _valueUI.Value;				

			OnValueChanged(e);
		}
	}
}

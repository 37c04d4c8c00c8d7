using System.Collections;

namespace WelveTec.Envalidate.UI.DisplayInfo
{
	/// <summary>
	/// Summary description for ListDisplayPropertyItem.
	/// </summary>
	public class ListDisplayPropertyItem
	{
		private IList	_displayItems;
		private object	_value;
		/// <summary>
		/// A null text falls back to the value's ToString when it is read.
		/// </summary>
		private string	_text;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ListDisplayPropertyItem"/> class.
		/// </summary>
		public ListDisplayPropertyItem()
		{
			_displayItems = new ArrayList();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ListDisplayPropertyItem"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="text">The text.</param>
		public ListDisplayPropertyItem(object value, string text)
		{
			_displayItems = new ArrayList();
			_value = value;
			_text = text;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public object Value
		{
			get { return _value; }
			set 
			{ 
				_value = value; 
				// Setting a new value clears the text, so the next read takes the text from that
				// value.
				_text = null;
			}
		}

		/// <summary>
		/// Gets the display items.
		/// </summary>
		/// <value>The display items.</value>
		public IList DisplayItems
		{
			get { return _displayItems; }
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get 
			{
				if (_text == null)
				{
					if (Value != null)
					{
						_text = Value.ToString();
					}
					else
					{
						// A null value gives empty text, and that text is cached until a new value
						// is set.
						_text = "";
					}
				}
				return _text; 
			}
			set { _text = value; }
		}
		#endregion
	}
}

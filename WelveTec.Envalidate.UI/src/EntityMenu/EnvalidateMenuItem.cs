/*
 * Holds one menu entry: the label shown in the menu, the text written into the box when the entry
 * is chosen, an arbitrary data object used for matching, and optional child entries. Reading
 * SubItems raises GettingSubItems before returning the list, so a handler can fill the children on
 * demand through the setter.
 */
using System;
using System.Collections;

namespace WelveTec.Envalidate.UI.EntityMenu
{
	/// <summary>
	/// Summary description for EnvalidateMenuItem.
	/// </summary>
	public class EnvalidateMenuItem
	{
		private string _text = "";
		private string _resultText = "";
		private bool _hasSubItems;
		private IList _subItems;
		private object _data;
		public event EventHandler GettingSubItems;

		public EnvalidateMenuItem()
		{}

		public EnvalidateMenuItem(string text, string resultText)
			:this(text, resultText, null)
			{}

		public EnvalidateMenuItem(string text, string resultText, object data)
			:this(text, resultText, data, false)
			{}

		public EnvalidateMenuItem(string text, string resultText, object data,
			bool hasSubItems)
		{
			_text = text;
			_resultText = resultText;
			_data = data;
			// HasSubItems is its own flag and is not worked out from _subItems, so an entry can
			// show that it has children before any have been loaded.
			_hasSubItems = hasSubItems;
		}

		public string Text
		{
			get {return _text;}
			set {_text = value;}
		}

		public string ResultText
		{
			get {return _resultText;}
			set {_resultText = value;}
		}

		public IList SubItems
		{
			get
			{
				// The event fires on every read, so a handler that reloads the list runs each time
				// SubItems is read.
				OnGettingSubItems(new EventArgs());
				return _subItems;
			}
			set
			{
				_subItems = value;
			}
		}

		public bool HasSubItems
		{
			get {return _hasSubItems;}
			set {_hasSubItems = value;}
		}

		public object Data
		{
			get {return _data;}
			set {_data = value;}
		}

		/// <summary>
		/// Triggers the <see cref="GettingSubItems"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance.</param>
		protected void OnGettingSubItems(EventArgs e)
		{
			if(GettingSubItems != null)
				GettingSubItems(this, e);
		}
	}
}

using System;
using System.Reflection;

namespace WelveTec.Utilities.Undo
{
	/// <summary>
	/// Records the change of one property of an object, undone and redone by setting the property
	/// through reflection.
	/// </summary>
	public class PropertyChangeUndoItem : IUndoItem
	{
		private object _item;
		private object _oldValue;
		private object _newValue;
		private string _propertyName;
		private object _tag;

		/// <summary>
		/// Creates an item for the change of <paramref name="propertyName"/> on
		/// <paramref name="item"/> from <paramref name="oldValue"/> to <paramref name="newValue"/>.
		/// </summary>
		public PropertyChangeUndoItem(object item, object oldValue, object newValue, string propertyName)
		{
			_item = item;
			_oldValue = oldValue;
			_newValue = newValue;
			_propertyName = propertyName;
		}

		/// <summary>
		/// Gets the object whose property changed.
		/// </summary>
		public object Item
		{
			get { return _item; }
		}

		/// <summary>
		/// Gets or sets the value that Undo restores.
		/// </summary>
		public object OldValue
		{
			get { return _oldValue; }
			set { _oldValue = value; }
		}

		/// <summary>
		/// Gets or sets the value that Redo restores.
		/// </summary>
		public object NewValue
		{
			get { return _newValue; }
			set { _newValue = value; }
		}

		/// <summary>
		/// Gets the name of the changed property.
		/// </summary>
		public string PropertyName
		{
			get { return _propertyName; }
		}

		/// <summary>
		/// Gets or sets what the edit belongs to.
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Sets the property back to the old value.
		/// </summary>
		public void Undo()
		{
			SetValue(_oldValue);
		}

		/// <summary>
		/// Sets the property to the new value again.
		/// </summary>
		public void Redo()
		{
			SetValue(_newValue);
		}

		/// <summary>
		/// An item without an owner, or whose owner has no such writable property, changes
		/// nothing: the editor records such items when it cannot tell what held the value.
		/// </summary>
		private void SetValue(object value)
		{
			if (_item == null || _propertyName == null)
			{
				return;
			}

			PropertyInfo property = _item.GetType().GetProperty(_propertyName);
			if (property != null && property.CanWrite)
			{
				property.SetValue(_item, value, null);
			}
		}
	}
}

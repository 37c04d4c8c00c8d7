namespace WelveTec.Envalidate.UI.DisplayInfo
{
	using System;

	/// <summary>
	/// Used to give an environment type's properties more display information.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class DisplayInfoAttribute: Attribute
	{
		private Type _returnType;
		private Type _itemType;
		private string _displayName;
		private bool _isListDisplayProperty;

		/// <summary>
		/// Creates a new instance of DisplayInfoAttribute using default values.
		/// </summary>
		public DisplayInfoAttribute()
		{
		}

		/// <summary>
		/// Creates a new instance of DisplayInfoAttribute using the specified DisplayName.
		/// </summary>
		public DisplayInfoAttribute(string displayName)
		{
			_displayName = displayName;
		}

		/// <summary>
		/// Creates a new instance of DisplayInfoAttribute using the specified ReturnType.
		/// </summary>
		public DisplayInfoAttribute(Type returnType)
		{
			_returnType = returnType;
		}

		/// <summary>
		/// Creates a new instance of DisplayInfoAttribute using the specified DisplayName and
		/// ReturnType.
		/// </summary>
		public DisplayInfoAttribute(string displayName, Type returnType)
		{
			_displayName = displayName;
			_returnType = returnType;
		}

		/// <summary>
		/// Creates a new instance of DisplayInfoAttribute using the specified visibility flag.
		/// </summary>
		public DisplayInfoAttribute(bool visible)
		{
			_visible = visible;
		}

		/// <summary>
		/// Creates a new instance of DisplayInfoAttribute using the specified DisplayName,
		/// returnType, and visibility flag.
		/// </summary>
		public DisplayInfoAttribute(string displayName, Type returnType, bool visible)
		{
			_displayName = displayName;
			_returnType = returnType;
			_visible = visible;
		}

		/// <summary>
		/// Field initializers run before every constructor body, so Visible is true unless the bool
		/// constructors pass false; the parameterless, name-only and type-only forms all leave it
		/// visible.
		/// </summary>
		private bool _visible = true;

		public bool Visible
		{
			get { return _visible; }
		}

		/// <summary>
		/// Null when the constructor used takes no name.
		/// </summary>
		public string DisplayName
		{
			get { return _displayName; }
		}

		/// <summary>
		/// Null when the constructor used takes no Type, as with the parameterless, bool-only and
		/// name-only forms.
		/// </summary>
		public Type ReturnType
		{
			get { return _returnType; }
		}

		/// <summary>
		/// Not settable by any constructor, so it can only be given as a named argument, e.g.
		/// [DisplayInfo("Items", ItemType = typeof(string))].
		/// </summary>
		public Type ItemType
		{
			get { return _itemType; }
			set { _itemType = value; }
		}

		/// <summary>
		/// Indicates that a list display will use this property to display
		/// all the items in the list.
		/// </summary>
		public bool IsListDisplayProperty
		{
			get { return _isListDisplayProperty; }
			set { _isListDisplayProperty = value; }
		}
	}
}

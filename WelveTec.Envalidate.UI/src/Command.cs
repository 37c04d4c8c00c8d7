/*
 * Lets rule editor elements expose menu commands and opens their menu on a right click. A Command
 * carries its text, optional data and its enabled and checked flags, and Execute hands it back to
 * its owning IEnvalidateUI element. BindCommands records in a static table which element owns each
 * control and hooks that control's MouseDown. The handler then looks the element up, has it build
 * its command menu, and attaches that menu to the clicked control.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using WelveTec.Utilities;

namespace WelveTec.Envalidate.UI
{
	public class Command : ICommand
	{
		/// <summary>
		/// Menu texts for the commands; an owner that receives a command can match its Text against
		/// these.
		/// </summary>
		public const string AddComparison = "Add Comparison";
		public const string AddExpression = "Add Expression Term";
		public const string ChangeToLiteral = "Change to Literal";
		public const string ChangeToDataValue = "Change to Data Value";
		public const string ChangeToAggregateFunction = "Change to Aggregate Function";
		public const string ChangeToGlobalReference = "Change to Global";
		public const string AddCondition = "Add Condition";
		public const string RemoveCondition = "Remove Condition";
		public const string RemoveNestedRule = "Remove Nested Rule";
		public const string ChangeToNestedRule = "Change to Nested Rule";
		public const string ChangeToComparison = "Change to Comparison";
		public const string ChangeToConditionIterator = "Change to All/Any";
		public const string RemoveComparison = "Remove Comparison";
		public const string RemoveExpression = "Remove Expression Term";
		public const string AddNot = "Add Not";
		public const string RemoveNot = "Remove Not";
		public const string Clear = "Clear";
		public const string RemoveFunction = "Remove <Function>";
		public const string RemovePropertyValue = "Remove <Path>";
		public const string LiteralTypeDefault = "Default";
		public const string LiteralTypeString = "String";
		public const string LiteralTypeNumeric = "Numeric";
		public const string LiteralTypeDateTime = "Date/Time";
		public const string LiteralTypeBoolean = "Boolean";
		public const string LiteralTypeTimeSpan = "TimeSpan";
		public const string Group = "Group";
		public const string Ungroup = "Un-group";
		public const string MoveUp = "Move Up";
		public const string MoveDown = "Move Down";
		public const string MoveLeft = "Move Left";
		public const string MoveRight = "Move Right";
		#region Data Members
		/// <summary>
		/// Shared by every editor element, this maps each bound control to the element whose menu
		/// it shows. Rebinding a control replaces its entry, so the latest parent wins.
		/// </summary>
		private static IDictionary _boundCommandsControlList = new Hashtable();
		private IEnvalidateUI _owner;
		private object _data;
		private bool _checked;
		/// <summary>
		/// New commands start with empty text, enabled and unchecked.
		/// </summary>
		private string _text = "";
		private bool _enabled = true;
		#endregion
		#region Constructors
		public Command()
		{
		}
		public Command(string text, IEnvalidateUI owner) : this()
		{
			Text = text;
			Owner = owner;
		}
		#endregion Constructors
		#region ICommand Members
		/// <summary>
		/// Gets/sets the text of the command
		/// </summary>
		public string Text
		{
			get {return (_text);}
			set {_text = value;}
		}
		/// <summary>
		/// Gets/sets the owner of the command
		/// </summary>
		public IEnvalidateUI Owner
		{
			get {return _owner;}
			set {_owner = value;}
		}
		/// <summary>
		/// Gets/sets the data associated with the command
		/// </summary>
		public object Data
		{
			get {return _data;}
			set {_data = value;}
		}
		/// <summary>
		/// Gets/sets whether or not the command is enabled
		/// </summary>
		public bool Enabled
		{
			get {return _enabled;}
			set	{_enabled = value;}
		}
		/// <summary>
		/// Gets/sets whether or not the command is checked
		/// </summary>
		public bool Checked
		{
			get {return _checked;}
			set	{_checked = value;}
		}
		/// <summary>
		/// Executes the command
		/// </summary>
		public void Execute()
		{
			// With no owner, executing does nothing. Otherwise the owner is passed the command
			// itself and can read its Text and Data to decide what to do.
			if (_owner != null)
			{
				_owner.HandleCommand(this);
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Binds commands to a child control (usually a label) with a given data parent
		/// </summary>
		public static void BindCommands(Control child, IEnvalidateUI parent)
		{
			ExceptionHelper.ExceptionIfNull(child, "child");
			ExceptionHelper.ExceptionIfNull(parent, "parent");
			// Removing before adding leaves one handler however often the control is rebound, and
			// a disposed control drops its entry so the table does not keep it alive.
			child.MouseDown -= new MouseEventHandler(Control_MouseDown);
			child.MouseDown += new MouseEventHandler(Control_MouseDown);
			child.Disposed -= new EventHandler(Control_Disposed);
			child.Disposed += new EventHandler(Control_Disposed);
			// Hashtable.Add throws on an existing key, so any earlier binding is removed before
			// the new one is stored.
			if (_boundCommandsControlList.Contains(child))
			{
				_boundCommandsControlList.Remove(child);
			}
			_boundCommandsControlList.Add(child, parent);
		}
		#endregion Public Methods
		/// <summary>
		/// Right mouse down event which invokes the Command menu
		/// </summary>
		private static void Control_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				Control control = (Control) sender;
				// The parent is cast to EnvalidateUIBase, so only such elements may be bound; any
				// other IEnvalidateUI type makes this cast throw on a right click.
				EnvalidateUIBase uiParent = (EnvalidateUIBase) _boundCommandsControlList[control];
				// The menu is rebuilt on every right click before it is read, then attached during
				// mouse-down so Windows Forms shows it for this same click.
				uiParent.MakeCommandMenu();
				control.Focus();
				control.ContextMenu = uiParent.ContextMenu;
			}
		}
		/// <summary>
		/// Drops a disposed control from the table of bound controls
		/// </summary>
		private static void Control_Disposed(object sender, EventArgs e)
		{
			_boundCommandsControlList.Remove(sender);
		}
	}
}

using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Envalidate.UI.DisplayInfo;
using WelveTec.Envalidate;
using WelveTec.Envalidate.License;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.Functions;
using WelveTec.Utilities;
using WelveTec.Utilities.Undo;
using WelveTec.Envalidate.UI.License;

namespace WelveTec.Envalidate.UI
{
    /// <summary>
    /// Base class for the controls that display and edit rule elements.
    /// </summary>
    [LicenseProvider(typeof(EnvalidateUILicenseProvider))]
    public abstract class EnvalidateUIBase : UserControl, IEnvalidateUI
    {
        private const int RIGHT_MARGIN = 18;     
        private const int NEW_LINE_INDENT = 15;

        private static DisplayInfoHelper _displayInfoHelper = new DisplayInfoHelper(null);

        private EnvalidateUIData _UIData;         
        private IList _commands;                  
        private IDictionary _commandMap;                  
        private bool _highlighted;                
        private object _value;
        private bool _startingPointSet;
        private MenuHelper _menuHelper;
        private EntityMenuManager _entityMenuManager;                 
        private int _currentX;                    
        private int _currentTop;
        private int _currentHeight;
        private int _maxX;                        
        private int _maxY;
        private int _baseTop;
        private Control _lastLayoutControl;              
        private static EnvalidateLicense _license;    
        private bool _inEndLayout;    
        private int _newLineHeight;    
        private UndoChain _undoChain;

        private ToolTip _toolTipControl;

        /// <summary>
        /// Setup the controls based on the type of the object
        /// </summary>
        /// <param name="value">The object to display</param>
        public abstract void SetupControlsInternal(object value);

        /// <summary>
        /// Layout the controls based on the size of the parent
        /// </summary>
        public abstract void LayoutControls();

        /// <summary>
        /// Gets the minimum reccomended width for this control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public abstract int MinimumWidth { get; }

        public abstract DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child);

        private System.ComponentModel.Container components = null;

        bool _displayTypeInfo = true;
        bool _splitPascalCaseNames = true;
        bool _displayFunctions = true;
        bool _displayTypeMenu = true;
        bool _displayToolTips = true;

        protected EnvalidateUIBase()
        {
            InitializeComponent();

            _entityMenuManager = new EntityMenuManager(null, _displayInfoHelper, this);

            //Mouse events
            MouseDown += new MouseEventHandler(EnvalidateUIBase_MouseDown);

            //Control events
            Enter += new EventHandler(EnvalidateUIBase_Enter);
            Leave += new EventHandler(EnvalidateUIBase_Leave);

            //Layout events
            Resize += new EventHandler(EnvalidateUIBase_Resize);
        }

        internal void CheckLicense()
        {
            if (_license == null)
            {
                // The licence is static, so it is validated and any notice is shown once per
                // process, not once per control.
                _license = LicenseManager.Validate(GetType(), this) as EnvalidateLicense;
                if ((!_license.IsValid) || (!_license.IsCurrent))
                {
                    MessageBox.Show("This product is for evaluation purposes only. You may evaluate this software for 45 days, after that you must purchase a license or un-install the software. To view or edit license information select Help/License.", "WelveTec - Envalidate License", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
                }
                else if (_license.IsEvaluationLicense)
                {
                    MessageBox.Show(_license.EvaluationLicenseText, "WelveTec - Envalidate License", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
                }
            }
        }

        /// <summary>
        /// Clears a label control
        /// </summary>
        /// <param name="control"></param>
        protected void ClearControl(ref Label control)
        {
            if (control != null)
            {
                Controls.Remove(control);
                control = null;
            }
        }

        /// <summary>
        /// Clears a control     
        /// </summary>
        /// <param name="control"></param>
        protected void ClearControl(ref IEnvalidateUI control)
        {
            if (control != null)
            {
                Controls.Remove((Control)control);
                control = null;
            }
        }

        /// <summary>
        /// Clears a control     
        /// </summary>
        /// <param name="control"></param>
        protected void ClearControl(ref MenuTextBox control)
        {
            if (control != null)
            {
                Controls.Remove(control);
                control = null;
            }
        }

        /// <summary>
        /// Filters a list of operators based on the types of the values on either side of it
        /// </summary>
        /// <param name="menuTextBox"></param>
        /// <param name="leftValue"></param>
        /// <param name="rightValue"></param>
        protected void FilterOperators(MenuTextBox menuTextBox, IEnvalidateUI leftValue, IEnvalidateUI rightValue)
        {
            if (leftValue != null && rightValue != null)
            {
                // Filtering only happens when both operands exist. Operators whose operand types
                // are not valid for each other are collected first and removed afterwards, because
                // the collection cannot change while it is being enumerated.
                ExceptionHelper.ExceptionIfNull(menuTextBox, "menuTextBox");

                //get the return types
                DisplayInfoRecord info1 = leftValue.GetDisplayInfo(null);
                DisplayInfoRecord info2 = rightValue.GetDisplayInfo(null);
                if (info1 == null || info2 == null)
                {
                    return;
                }
                Type type1 = info1.ReturnType;
                Type type2 = info2.ReturnType;

                //make a list of operators to remove
                IList itemsToRemove = new ArrayList();

                //loop through the operators and remove the invalid operators
                foreach (EnvalidateMenuItem menuItem in menuTextBox.MenuItems)
                {
                    if (!UIData.IsOperatorValid((Type)menuItem.Data, type1, type2))
                    {
                        itemsToRemove.Add(menuItem);
                    }
                }

                //remove the invalid operators
                foreach (object menuItem in itemsToRemove)
                {
                    menuTextBox.MenuItems.Remove(menuItem);
                }
            }
        }

        /// <summary>
        /// Sets the tooltip for a member.
        /// </summary>
        /// <param name="defaultToolTip">The tooltip to display if there isn't one defined in the UIData.</param>
        protected void SetMemberToolTips(string defaultToolTip)
        {
            string toolTip = ToolTipControl.GetToolTip(this);
            // The default text is appended after a blank line, unless the existing tooltip already
            // contains it. An empty default leaves the existing tooltip unchanged.
            if (toolTip.Length > 0 && defaultToolTip.Length > 0)
            {
                if (toolTip.IndexOf(defaultToolTip) < 0)
                {
                    toolTip = toolTip + Environment.NewLine + Environment.NewLine + defaultToolTip;
                }
            }
            else if (defaultToolTip.Length > 0)
            {
                toolTip = defaultToolTip;
            }

            SetToolTip(this, toolTip);
        }

        /// <summary>
        /// Sets a tooltip for a control and all its children.
        /// </summary>
        /// <param name="parent">Control to recurse and set tooltip on</param>
        /// <param name="toolTip">Tooltip to set</param>
        private void SetToolTip(System.Windows.Forms.Control parent, string toolTip)
        {
            // An empty tooltip never clears the existing tips on this control or its children.
            if (toolTip.Length == 0)
            {
                return;
            }

            ToolTipControl.SetToolTip(parent, toolTip);

            foreach (System.Windows.Forms.Control control in parent.Controls)
            {
                SetToolTip(control, toolTip);
            }
        }

        /// <summary>
        /// Sets the initial size and colour of the control.
        /// </summary>
        private void InitializeComponent()
        {
            Size = new System.Drawing.Size(150, 24);
            BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region IEnvalidateUI Members

        /// <summary>
        /// Displays the control for an object
        /// </summary>
        /// <param name="value"></param>
        public void Display(object value)
        {
            bool valueChanged = false;

            // Change detection compares this value with the previous one. Conditions and values
            // use IsEquivalent, which compares content rather than references, so redisplaying an
            // equivalent object does not raise ValueChanged.
            if (value == null && _value == null)
            {
                valueChanged = false;
            }
            else if ((_value == null && value != null) || (value == null && _value != null))
            {
                valueChanged = true;
            }
            else if (value is ICondition)
            {
                valueChanged = !((ICondition)value).IsEquivalent(_value);
            }
            else if (value is IValue)
            {
                valueChanged = !((IValue)value).IsEquivalent(_value);
            }
            else
            {
                valueChanged = !value.Equals(_value);
            }

            // The controls are always rebuilt and laid out, even when the value is unchanged. Only
            // the event is conditional.
            SetupControls(value);
            LayoutControls();
            
            if (valueChanged)
            {
                OnValueChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Set up any controls without displaying the control
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetupControls(object value)
        {
            IEnvalidateUI parent = ParentUI;

            // The search starts at the grandparent. If any ancestor above the direct parent
            // already holds this same value instance, setup stops so a value that contains itself
            // does not create endless nested controls.
            while (parent != null)
            {
                parent = parent.ParentUI;
                if (parent != null && parent.Value == value)
                {
                    //don't want endless recursion
                    return;
                }
            }

            _value = value;

            SetupControlsInternal(value);

            // Handlers are removed before being added so that repeated SetupControls calls leave
            // exactly one subscription per control.
            KeyDown -= new KeyEventHandler(control_KeyDown);
            KeyUp -= new KeyEventHandler(control_KeyUp);

            KeyDown += new KeyEventHandler(control_KeyDown);
            KeyUp += new KeyEventHandler(control_KeyUp);

            foreach (Control control in Controls)
            {
                // Nested IEnvalidateUI children are skipped because they hook up their own key
                // handlers in their own SetupControls.
                if (!(control is IEnvalidateUI))
                {
                    control.KeyDown -= new KeyEventHandler(control_KeyDown);
                    control.KeyUp -= new KeyEventHandler(control_KeyUp);
                    control.KeyDown += new KeyEventHandler(control_KeyDown);
                    control.KeyUp += new KeyEventHandler(control_KeyUp);
                }
            }

            //Set Undo
            if (ParentUI != null)
            {
                UndoChain = GetRoot().UndoChain;
            }
        }

        /// <summary>
        /// Handles any commands raised by this control or any of its children. 
        /// By default this control will handle the expression term, Add Not and edit commands. 
        /// If the command is handled then return true otherwise return false.
        /// </summary>
        /// <param name="command">The command to handle</param>
        public virtual bool HandleCommand(ICommand command)
        {
            ExceptionHelper.ExceptionIfNull(command, "command");

            // The root and parent are captured before the edit, because the edit can remove this
            // control from the tree.
            IEnvalidateUI root = GetRoot();
            EnvalidateUIBase parent = (EnvalidateUIBase)ParentUI;

            //--Expression Items--

            if (command.Text == "Change to Literal")
            {
                parent.ReplaceValueOrChild(new Literal(""), this.Value);
            }
            else if (command.Text == "Change to Aggregate Function")
            {
                parent.ReplaceValueOrChild(new Sum(), this.Value);
            }
            else if (command.Text == "Change to Data Value")
            {
                parent.ReplaceValueOrChild(new DataValue(), this.Value);
            }
            else if (command.Text == "Change to Global")
            {
                parent.ReplaceValueOrChild(new GlobalReference(), this.Value);
            }
            else if (command.Text == "Remove Expression Term")
            {
                // Removing a term only makes sense inside an arithmetic operator, because the
                // operator collapses to its other operand. Otherwise the command is left for other
                // handlers.
                if (!(ParentUI.Value is BinaryArithmeticOperatorBase))
                {
                    return false;
                }

                parent.DeleteChild(this.Value);

            }
            else if (command.Text == "Add Expression Term")
            {
                // Inside an expression, the expression control adds the term itself. Elsewhere
                // this term is wrapped as the left side of an Add whose right side is an empty
                // literal.
                if (ParentUI is ExpressionUI)
                {
                    this.ParentUI.HandleCommand(command);
                }
                else
                {
                    parent.ReplaceValueOrChild(
                        new ArithmeticOperators.Add((IValue)Value, new Literal("")), 
                        this.Value);
                }
            }

            //--Logic Nots--
            else if (command.Text == "Add Not")
            {
                // When the parent can group the highlighted items, GroupItems applies the Not to
                // that group. Only if it cannot is this single condition wrapped in a LogicNot.
                GroupableControl groupableParent = parent as GroupableControl;
                if (groupableParent == null || !groupableParent.GroupItems(false, true))
                {
                    parent.ReplaceValueOrChild(new LogicNot(this.Value as ICondition), this.Value);
                }
            }

            //--Edit commands--

            else if (command.Text == "Copy" || command.Text == "Cut" || command.Text == "Paste")
            {
                HandleEditCommand(command);
            }
            else
            {
                return false;
            }

            //Handle any UI Layout changes
            root.LayoutControls();
            OnValueChanged(new EventArgs());

            // ParentUI being null with a captured parent means this control was detached by the
            // edit, so the former parent raises the change instead.
            if (ParentUI == null && parent != null)
            {
                parent.OnValueChanged(new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// Handles any edit commands
        /// </summary>
        /// <param name="command">The command to handle</param>
        protected void HandleEditCommand(ICommand command)
        {
            ExceptionHelper.ExceptionIfNull(command, "command");

            //--Edit commands--

            switch (command.Text)
            {
                case "Cut":
                    Cut();
                    break;
                case "Copy":
                    Copy();
                    break;
                case "Paste":
                    Paste();
                    break;
                case "Delete":
                    EditDelete();
                    break;
            }
        }

        /// <summary>
        /// Cut from the root then remove from the ui.         
        /// </summary>
        /// <returns></returns>
        public virtual bool Cut()
        {
            //Cut the ActiveControl from its IEnvalidateUI or remove the selected portion from 
            //the TextBox.
            if (ActiveControl is IEnvalidateUI)
            {
                return ((IEnvalidateUI)ActiveControl).Cut();
            }
            else if(ActiveControl is AutoBorderTextBox)
            {
                ((AutoBorderTextBox)ActiveControl).Cut();
            }

            return false;
        }
        /// <summary>
        /// Copy from the root         
        /// </summary>
        /// <returns></returns>
        public virtual bool Copy()
        {
            //Copy the ActiveControl from its IEnvalidateUI or the selected portion from 
            //the TextBox.
            if (ActiveControl is IEnvalidateUI)
            {
                return ((IEnvalidateUI)ActiveControl).Copy();
            }
            else if(ActiveControl is AutoBorderTextBox)
            {
                ((AutoBorderTextBox)ActiveControl).Copy();
            }

            return false;
        }
        /// <summary>
        /// Paste from both the root        
        /// </summary>
        /// <returns></returns>
        public virtual bool Paste()
        {
            //Paste into the ActiveControl from its IEnvalidateUI or the selected portion from
            //the TextBox.
            if (ActiveControl is IEnvalidateUI)
            {
                return ((IEnvalidateUI)ActiveControl).Paste();
            }
            else if(ActiveControl is AutoBorderTextBox && 
                !GroupableControl.ClipboardContainsEnvalidateFormat())
            {
                //Paste into the Autoborder TextBox.
                ((AutoBorderTextBox)ActiveControl).Paste();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Delete from both the root then remove from the ui        
        /// </summary>
        /// <returns></returns>
        public virtual bool EditDelete()
        {
            //Delete the ActiveControl from its IEnvalidateUI or the selected portion 
            //from the TextBox.
            if (ActiveControl is IEnvalidateUI)
            {
                return ((IEnvalidateUI)ActiveControl).EditDelete();
            }
            else if(ActiveControl is AutoBorderTextBox && 
                !GroupableControl.ClipboardContainsEnvalidateFormat())
            {
                //Delete the selected portion of the Autoborder TextBox.
                TextBox textBox = ((AutoBorderTextBox)ActiveControl).TextBox;

                Helpers.TextBoxDelete(textBox);

                return true;
            }

            return false;
        }
        /// <summary>
        /// Adds the Expression Term Commands to the command list
        /// </summary>
        protected void AddExpressionTermCommands()
        {
            // A control is never offered a change to its own kind.
            if (!(this is LiteralUI))
            {
                CommandsInternal.Add(
                    new Command("Change to Literal", this));

            }
            if (!(this is AggregateFunctionUI))
            {
                CommandsInternal.Add(
                    new Command("Change to Aggregate Function", this));

            }
            if (!(this is GlobalReferenceUI))
            {
                CommandsInternal.Add(
                    new Command("Change to Global", this));

            }
            if (!(this is DataValueUI))
            {
                CommandsInternal.Add(
                    new Command("Change to Data Value", this));

            }
        }
        /// <summary>
        /// Previews a command by highlighting the control it is targeted at.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public virtual bool PreviewCommand(ICommand command)
        {
            //--Logic Nots--
            //This will target the command at the highlighted node grouping.
            if (command.Text == "Add Not")
            {
                GroupableControl parent = ParentUI as GroupableControl;
                // For Add Not, the highlight goes to the grouping the command will act on rather
                // than to this control.
                if (parent != null && parent.GroupItems(true, true))
                {
                    return parent.PreviewCommand(command);
                }
            }

            // The whole tree is unhighlighted first so that only the command's target stays
            // highlighted.
            GetRoot().Highlighted = false;
            Highlighted = true;

            return true;
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this control is the target of the current command.
        /// Turns highlight on and off for this and all child controls
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Highlighted
        {
            get
            {
                return _highlighted;
            }
            set
            {
                _highlighted = value;

                foreach (Control control in Controls)
                {
                    if (control is IEnvalidateUI)
                    {
                        ((IEnvalidateUI)control).Highlighted = _highlighted;
                    }
                    else if (!(control is Panel))
                    {
                        if (_highlighted)
                        {
                            SetControlHighlightColour(control);
                        }
                        else
                        {
                            control.BackColor = SystemColors.Window;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sets the colour of a command indicator control
        /// </summary>
        /// <param name="control"></param>
        internal static void SetControlHighlightColour(Control control)
        {
            control.BackColor = HighlightColor;
        }

        /// <summary>
        /// Gets the highlight colour
        /// </summary>
        /// <returns></returns>
        public static Color HighlightColor
        {
            //this calculates a colour that is 1/3 highlight colour mixed with white
            get
            {
                const int lighten = 3;

                // Each channel is moved two thirds of the way towards 255. A highlight channel of
                // 0 becomes 255 - 255/3 = 170, and one of 120 becomes 255 - 45 = 210. Integer
                // division truncates.
                int red = 255 - ((255 - SystemColors.Highlight.R) / lighten);
                int green = 255 - ((255 - SystemColors.Highlight.G) / lighten);
                int blue = 255 - ((255 - SystemColors.Highlight.B) / lighten);

                return Color.FromArgb(red, green, blue);
            }
        }

        /// <summary>
        /// Ensures that the command list has been created
        /// </summary>
        protected IList CommandsInternal
        {
            get
            {
                if (_commands == null)
                {
                    _commands = new ArrayList();
                }
                return _commands;
            }
        }

        /// <summary>
        /// Gets a list of commands that are valid for this item and all its parents up to the root.
        /// </summary>                
        /// <returns></returns>
        public virtual IList GetCommands()
        {
            ArrayList commands = new ArrayList();

            // Commands are gathered from the root down, so a child's own commands come after its
            // ancestors'.
            if (!IsRoot)
            {
                //add commands from the next level up
                commands.AddRange(ParentUI.GetCommands());
            }
            else
            {
                Command addNot = null;

                //Remove the Add Not command from the other commands, 
                //it will be replaced by any other adds up the tree.
                foreach (Command command in CommandsInternal)
                {
                    if (command.Text == "Add Not")
                    {
                        addNot = command;
                        break;
                    }
                }
                if (addNot != null)
                {
                    CommandsInternal.Remove(addNot);
                }
            }

            commands.AddRange(CommandsInternal);

            return commands;
        }

        /// <summary>
        /// Shows the user a list of the commands that are available for them to perform
        /// </summary>
        /// <param name="location">Location to display the commands at</param>
        public virtual void ShowCommands(Point location)
        {
            MakeCommandMenu();
            Focus();
            ContextMenu.Show(this, location);
        }

        /// <summary>
        /// Makes the context menu using the commands for this object and its parent objects.
        /// </summary>
        protected internal virtual void MakeCommandMenu()
        {
            ContextMenu contextMenu = new ContextMenu();
            _commandMap = new Hashtable();
            ICommand prevCommand = null;

            //If there are more than one context menu commands with the same name, only take the uppermost one.
            foreach (ICommand command in GetCommands())
            {
                foreach (MenuItem menu in contextMenu.MenuItems)
                {
                    if (menu.Text == command.Text)
                    {
                        menu.Visible = false;
                    }
                }

                // A separator goes between groups of commands from different owners. Its position
                // is kept even when the command itself is hidden by UIData.
                if (prevCommand != null && prevCommand.Owner != command.Owner)
                {
                    contextMenu.MenuItems.Add("-");
                }

                if(!UIData.HiddenCommands.Contains(command.Text))
                {
                    MakeCommandMenuItem(command, contextMenu);                
                }
                prevCommand = command;
            }

            //Remove any unused entries
            for (int i = contextMenu.MenuItems.Count - 1; i >= 0; i--)
            {
                if (!contextMenu.MenuItems[i].Visible)
                {
                    contextMenu.MenuItems.RemoveAt(i);
                }
            }

            //Remove any duplicate separators
            for (int i = contextMenu.MenuItems.Count - 1; i > 0; i--)
            {
                if (contextMenu.MenuItems[i].Text == contextMenu.MenuItems[i - 1].Text)
                {
                    contextMenu.MenuItems.RemoveAt(i);
                }
            }

            //Remove seperators at the beginning and end of the list
            if (contextMenu.MenuItems.Count > 0 && contextMenu.MenuItems[0].Text == "-")
            {
                contextMenu.MenuItems.RemoveAt(0);
            }
            if (contextMenu.MenuItems.Count > 0 && contextMenu.MenuItems[contextMenu.MenuItems.Count - 1].Text == "-")
            {
                contextMenu.MenuItems.RemoveAt(contextMenu.MenuItems.Count - 1);
            }

            ContextMenu = contextMenu;

        }

        /// <summary>
        /// Makes a context menu item from a command and adds it to a menu
        /// </summary>
        /// <param name="command">Input command</param>
        /// <param name="menu">Menu to add the command item to</param>
        protected void MakeCommandMenuItem(ICommand command, Menu menu)
        {
            ExceptionHelper.ExceptionIfNull(command, "command");
            ExceptionHelper.ExceptionIfNull(menu, "menu");

            MenuItem menuItem = new MenuItem(command.Text);
            menuItem.Enabled = command.Enabled;
            menuItem.Checked = command.Checked;

            menu.MenuItems.Add(menuItem);

            // The menu item is mapped to its command so that the click and select handlers can
            // find it.
            _commandMap.Add(menuItem, command);

            menuItem.Click += new EventHandler(item_Click);
            menuItem.Select += new EventHandler(item_Select);
        }

        /// <summary>
        /// Gets or sets the value displayed by this control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                Display(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is the root node
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsRoot
        {
            get
            {
                if (Parent is IEnvalidateUI)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the root node for this control
        /// </summary>
        /// <returns>The root node</returns>
        public virtual IEnvalidateUI GetRoot()
        {
            if (IsRoot)
            {
                return this;
            }

            return ((IEnvalidateUI)Parent).GetRoot();
        }

        /// <summary>
        /// Gets or sets the EnvalidateUIData object for this UI must return the same UIData object as its parent
        /// except for the root object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual EnvalidateUIData UIData
        {
            get
            {
                // Only the root creates default UIData, copying its display flags into it. Child
                // controls without their own data read the root's.
                if (IsRoot && _UIData == null)
                {
                    _UIData = EnvalidateUIData.CreateDefaultUIData();
                    _UIData.DisplayTypeInformation = DisplayTypeInformation;
                    _UIData.SplitPascalCaseNames = SplitPascalCaseNames;
                    _UIData.DisplayFunctions = DisplayFunctions;
                    _UIData.DisplayTypeMenu = DisplayTypeMenu;
                    _UIData.DisplayToolTips = DisplayToolTips;
                }

                if (_UIData != null)
                {
                    return _UIData;
                }

                return GetRoot().UIData;
            }
            set
            {
                _UIData = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual IEnvalidateUI ParentUI
        {
            get
            {
                if (IsRoot)
                {
                    return null;
                }

                return (IEnvalidateUI)Parent;
            }
        }


        /// <summary>
        /// Sets up the control to correctly display the input value.         
        /// </summary>
        /// <param name="value">Object to display</param>
        /// <param name="parent">Parent control to add new control to</param>
        /// <param name="existingControl">Existing control that may be re-used inside the parent</param>
        /// <param name="reference">The input reference is assigned the new control.</param>
        /// <returns>The new control.</returns>
        public static IEnvalidateUI SetupValueControl(object value, Control parent, IEnvalidateUI existingControl, ref IEnvalidateUI reference)
        {
            ExceptionHelper.ExceptionIfNull(value, "value");
            ExceptionHelper.ExceptionIfNull(parent, "parent");

            IEnvalidateUI control = null;

            if (value is Literal)
            {
                control = new LiteralUI();
            }
            else if (value is BinaryArithmeticOperatorBase)
            {
                if (existingControl is ExpressionUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new ExpressionUI();
                }
            }
            else if (value is DataValue)
            {
                if (existingControl is DataValueUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new DataValueUI();
                }
            }
            else if (value is AggregateFunction)
            {
                if (existingControl is AggregateFunctionUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new AggregateFunctionUI();
                }
            }
            else if (value is GlobalReference)
            {
                if (existingControl is GlobalReferenceUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new GlobalReferenceUI();
                }
            }
            else if (value is FunctionValue)
            {
                if (existingControl is FunctionValueUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new FunctionValueUI();
                }
            }
            else if (value is PropertyValue)
            {
                if (existingControl is PropertyValueUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new PropertyValueUI();
                }
            }
            else if (value is Parameter)
            {
                if (existingControl is ParameterUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new ParameterUI();
                }
            }
            else if (value is ExpressionGroup)
            {
                if (existingControl is ExpressionGroupUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new ExpressionGroupUI();
                }
            }

            // The old control is removed before the new one is added. If the same control is being
            // reused, it is left in place.
            if (control != existingControl && parent is EnvalidateUIBase)
            {
                ((EnvalidateUIBase)parent).ClearControl(ref existingControl);
            }

            reference = control;

            if (control != null)
            {
                if (!parent.Controls.Contains((Control)control))
                {
                    parent.Controls.Add((Control)control);
                }

                // SetupControls is skipped only when the same control is reused and already shows
                // an equal value. This avoids rebuilding the child controls on every parent
                // layout.
                if(control != existingControl ||
                    value == null && existingControl.Value != null ||
                    !value.Equals(existingControl.Value))
                {
                    control.SetupControls(value);
                }
            }

            return control;
        }

        /// <summary>
        /// Sets up the control to correctly display the input value.         
        /// </summary>
        /// <param name="parent">Parent control to add new control to</param>
        /// <param name="existingControl">Existing control that may be re-used inside the parent</param>
        /// <param name="value">Object to display</param>
        /// <returns>The new control</returns>
        public static IEnvalidateUI SetupConditionControl(ICondition value, Control parent, IEnvalidateUI existingControl)
        {
            ExceptionHelper.ExceptionIfNull(value, "value");
            ExceptionHelper.ExceptionIfNull(parent, "parent");

            IEnvalidateUI control = null;

            if (value is ComparisonBase)
            {
                if (existingControl is ComparisonUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new ComparisonUI();
                }
            }
            else if (value is IBinaryCondition)
            {
                if (existingControl is ConditionUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new ConditionUI();
                }
            }
            else if (value is LogicNot)
            {
                if (existingControl is NotUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new NotUI();
                }
            }
            else if (value is ConditionGroup)
            {
                if (existingControl is ConditionGroupUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new ConditionGroupUI();
                }
            }
            else if (value is NestedRule)
            {
                if (existingControl is NestedRuleUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new NestedRuleUI();
                }
            }
            else if (value is ConditionIteratorBase)
            {
                if (existingControl is ConditionIteratorUI)
                {
                    control = existingControl;
                }
                else
                {
                    control = new ConditionIteratorUI();
                }
            }
            else if(value == null)
            {
                control = new ConditionUI();
            }

            if (control != null)
            {
                if (!parent.Controls.Contains((Control)control))
                {
                    parent.Controls.Add((Control)control);
                }

                if (control != existingControl || value == null && existingControl.Value != null ||
                    !value.Equals(existingControl.Value))
                {
                    control.SetupControls(value);
                }
            }

            // Unlike SetupValueControl, the replacement is added and set up before the old control
            // is removed.
            if (control != existingControl && parent is EnvalidateUIBase)
            {
                ((EnvalidateUIBase)parent).ClearControl(ref existingControl);
            }

            return control;
        }

        /// <summary>
        /// Adds a control to the control collection if it doesn't already exist
        /// </summary>
        /// <param name="control"></param>
        protected void AddControl(Control control)
        {
            if (!Controls.Contains(control))
            {
                Controls.Add(control);
            }
        }

        private void item_Click(object sender, EventArgs e)
        {
            ICommand command = (ICommand)_commandMap[sender];

            command.Execute();
        }

        private void item_Select(object sender, EventArgs e)
        {
            ICommand command = (ICommand)_commandMap[sender];

            IEnvalidateUI owner = command.Owner;

            // Hovering over a menu item highlights the part of the rule the command will act on.
            owner.PreviewCommand(command);
        }

        #region Root only code

        private void EnvalidateUIBase_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                MakeCommandMenu();
            }
        }

        private void EnvalidateUIBase_Enter(object sender, EventArgs e)
        {
            // Focus entering or leaving any control clears a command preview highlight.
            GetRoot().Highlighted = false;
        }

        private void EnvalidateUIBase_Leave(object sender, EventArgs e)
        {
            GetRoot().Highlighted = false;
        }

        #endregion

        /// <summary>
        /// Replace the value in the expression tree with a new value
        /// </summary>
        /// <param name="newValue">The new value</param>
        /// <param name="oldValue">The value to be replaced</param>
        internal virtual void ReplaceValueOrChild(object newValue, object oldValue)
        {
            // By default the value being edited is mutated in place and then redisplayed. newRoot
            // only changes when this whole value is being replaced.
            object newRoot = Value;
            string memberName = null;
            object memberOwner = _value;

            ICondition condition = newValue as ICondition;
            IValue expression = newValue as IValue;

            // With no value here and nothing to replace, the new value becomes this control's
            // Value. The undo item then records a change to the control's own Value property.
            if (_value == null && oldValue == null)
            {
                memberName= "Value";
                memberOwner = this;
                newRoot = newValue;
            }
            else if(_value == oldValue)
            {
                if(ParentUI == null)
                {
                    memberName = "Value";
                    memberOwner = this;
                    newRoot = newValue;
                }
                else
                {
                    ((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(newValue, _value);
                    return;
                }
            }
            else if (_value is IBinaryCondition)
            {
                IBinaryCondition binCond = (IBinaryCondition)_value;

                if (binCond.LeftValue == oldValue)
                {
                    // Condition slots take the new value cast as ICondition, and expression slots
                    // take it cast as IValue. A value of the wrong kind is assigned as null.
                    binCond.LeftValue = condition;
                    memberName = "LeftValue";
                }
                else if (binCond.RightValue == oldValue)
                {
                    binCond.RightValue = condition;
                    memberName = "RightValue";
                }
            }
            else if (_value is LogicNot)
            {
                LogicNot not = (LogicNot)_value;

                if (not.Condition == oldValue)
                {
                    not.Condition = condition;
                    memberName = "Condition";
                }
            }
            else if(_value is ConditionGroup)
            {
                ConditionGroup group = (ConditionGroup)_value;

                if(group.Condition == oldValue)
                {
                    group.Condition = condition;
                    memberName = "Condition";
                }
            }
            else if (_value is ComparisonBase)
            {
                ComparisonBase comp = (ComparisonBase)_value;

                if (comp.LeftValue == oldValue)
                {
                    comp.LeftValue = expression;
                    memberName = "LeftValue";
                }
                else if (comp.RightValue == oldValue)
                {
                    comp.RightValue = expression;
                    memberName = "RightValue";
                }
            }
            else if (_value is BinaryArithmeticOperatorBase)
            {
                BinaryArithmeticOperatorBase maths = (BinaryArithmeticOperatorBase)_value;

                if (maths.LeftValue == oldValue)
                {
                    maths.LeftValue = expression;
                    memberName = "LeftValue";
                }
                else if (maths.RightValue == oldValue)
                {
                    maths.RightValue = expression;
                    memberName = "RightValue";
                }
            }
            else if (_value is AggregateFunction)
            {
                AggregateFunction func = (AggregateFunction)_value;

                if (func.Collection == oldValue)
                {
                    func.Collection = expression;
                    memberName = "Collection";
                }
                else if (func.Field == oldValue)
                {
                    func.Field = expression;
                    memberName = "Field";
                }
                else if (func.Condition == oldValue)
                {
                    func.Condition = condition;
                    memberName = "Condition";
                }
            }
            else if (_value is ConditionIteratorBase)
            {
                ConditionIteratorBase iter = (ConditionIteratorBase)_value;

                if (iter.Collection == oldValue)
                {
                    iter.Collection = expression;
                    memberName = "Collection";
                }
                else if (iter.Condition == oldValue)
                {
                    iter.Condition = condition;
                    memberName = "Condition";
                }
            }
            else if (_value is FunctionValue || _value is PropertyValue)
            {
                ((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(newValue, _value);
                return;
            }
            else if (_value is Parameter)
            {
                ((Parameter)_value).Value = expression;
                memberName = "Value";
            }

            // An undo item is only recorded when a named member actually changed. Its tag is the
            // rule or rule set so undo items can be grouped by what they edit.
            if (memberName != null)
            {
                IUndoItem item = new PropertyChangeUndoItem(memberOwner, oldValue, newValue, memberName);
                item.Tag = GetUndoItemTag();
                UndoChain.AddUndoItem(item);
            }

            // Display runs before the root is laid out, so this control's children exist when
            // positions are calculated.
            Display(newRoot);
            GetRoot().LayoutControls();
        }

        /// <summary>
        /// Gets the tag for an undo item, 
        /// </summary>
        /// <returns></returns>
        protected object GetUndoItemTag()
        {
            if (UIData.ValidationRule != null)
            {
                return UIData.ValidationRule;
            }

            return UIData.RuleSet;
        }

        /// <summary>
        /// Replaces this node with one of its child nodes
        /// </summary>
        /// <param name="child">The node to replace this node with</param>
        internal virtual void DeleteChild(object child)
        {
            if (_value == null)
            {
                return;
            }

            EnvalidateUIBase parent = (EnvalidateUIBase)ParentUI;

            if (_value is IBinaryCondition)
            {
                IBinaryCondition bin = (IBinaryCondition)_value;

                if (bin.LeftValue == child)
                {
                    // Deleting one side of a binary condition promotes the other side into this
                    // node's place. At the root there is no parent slot, so the rule's member is
                    // recorded for undo and the remaining side is shown directly.
                    if (IsRoot)
                    {
                        CreateUndoItemForRootDelete(bin.RightValue);

                        Display(bin.RightValue);
                    }
                    else
                    {
                        parent.ReplaceValueOrChild(bin.RightValue, _value);
                    }
                }
                else if (bin.RightValue == child)
                {
                    if (IsRoot)
                    {
                        CreateUndoItemForRootDelete(bin.LeftValue);

                        Display(bin.LeftValue);
                    }
                    else
                    {
                        parent.ReplaceValueOrChild(bin.LeftValue, _value);
                    }
                }
            }

            else if (_value is LogicNot)
            {
                if (((LogicNot)_value).Condition == child)
                {
                    if (IsRoot)
                    {
                        CreateUndoItemForRootDelete(null);

                        Display(null);
                    }
                    else
                    {
                        parent.DeleteChild(_value);
                    }
                }
            }

            else if (_value is ComparisonBase)
            {
                // A comparison asked to delete itself removes itself entirely. Deleting one
                // operand leaves the other operand in its place in the parent.
                if (_value == child)
                {
                    if (IsRoot)
                    {
                        CreateUndoItemForRootDelete(null);

                        Display(null);
                    }
                    else
                    {
                        parent.DeleteChild(_value);
                    }
                }
                else
                {
                    ComparisonBase comp = (ComparisonBase)_value;

                    if (comp.LeftValue == child)
                    {
                        parent.ReplaceValueOrChild(comp.RightValue, _value);
                    }
                    else if (comp.RightValue == child)
                    {
                        parent.ReplaceValueOrChild(comp.LeftValue, _value);
                    }
                }
            }
            else if (_value is BinaryArithmeticOperatorBase)
            {
                BinaryArithmeticOperatorBase maths = (BinaryArithmeticOperatorBase)_value;

                if (maths.LeftValue == child)
                {
                    // An arithmetic node without a parent replaces its own value through the first
                    // branch of ReplaceValueOrChild.
                    if (parent == null)
                    {
                        ReplaceValueOrChild(maths.RightValue, _value);
                    }
                    else
                    {
                        parent.ReplaceValueOrChild(maths.RightValue, _value);
                    }
                }
                else if (maths.RightValue == child)
                {
                    if (parent == null)
                    {
                        ReplaceValueOrChild(maths.LeftValue, _value);
                    }
                    else
                    {
                        parent.ReplaceValueOrChild(maths.LeftValue, _value);
                    }
                }
            }
            else if (_value is NestedRule)
            {
                if (IsRoot)
                {
                    CreateUndoItemForRootDelete(null);

                    Display(null);
                }
            }

            // Redisplays whatever this control now holds. After a replacement upstream, this may
            // be a value the parent no longer shows.
            Display(_value);
        }

        private void CreateUndoItemForRootDelete(object newValue)
        {
            object memberOwner = null;
            string memberName = null;

            ValidationRule rule = (ValidationRule)UIData.ValidationRule;

            if (rule == null)
            {
                return;
            }

            // The rule member whose value is the one being removed is found so undo can restore
            // it. If none of them match, the item is recorded with no owner or name.
            if (rule.ActiveCondition == _value)
            {
                memberOwner = rule;
                memberName = "ActiveCondition";
            }
            else if (rule.ValidCondition == _value)
            {
                memberOwner = rule;
                memberName = "ValidCondition";
            }
            else if (rule.Message == _value)
            {
                memberOwner = rule;
                memberName = "Message";
            }

            PropertyChangeUndoItem item = new PropertyChangeUndoItem(memberOwner, _value, newValue, memberName);
            item.Tag = GetUndoItemTag();
            UndoChain.AddUndoItem(item);
        }


        #region Expression Editing Code

        /// <summary>
        /// Gets the MenuHelper object
        /// </summary>
        protected MenuHelper MenuHelper
        {
            get
            {
                if (_menuHelper == null)
                {
                    _menuHelper = new MenuHelper();
                    _menuHelper.SelectedItemChanged += new EventHandler(MenuHelper_SelectedItemChanged);
                }
                return _menuHelper;
            }
        }

        private void MenuHelper_SelectedItemChanged(object sender, EventArgs e)
        {
            MenuSelectedItemChanged();
        }

        /// <summary>
        /// Fires when the selected Item changes in the Menu Helper
        /// </summary>
        protected virtual void MenuSelectedItemChanged()
        {
        }

        #endregion

        #region Value Changed code

        /// <summary>
        /// Fires when the value of the control changes
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Fires the ValueChanged event
        /// </summary>
        /// <param name="e">Any event arguments</param>
        protected void OnValueChanged(EventArgs e)
        {
            // A root that is not yet placed on a form is still being built, so no change events
            // are raised. Otherwise the event bubbles up through every ancestor.
            if (((Control)GetRoot()).Parent == null)
            {
                //control is being set up, not being edited
                return;
            }
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
            if (ParentUI != null)
            {
                ((EnvalidateUIBase)ParentUI).OnValueChanged(e);
            }
        }

        #endregion

        #region Display Info

        /// <summary>
        /// Gets the Display Info Helper.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected internal DisplayInfoHelper DisplayInfoHelper
        {
            get
            {
                // The helper is static and shared by every control, so its UIData is set to this
                // control's data on each access before use.
                _displayInfoHelper.UIData = UIData;
                return _displayInfoHelper;
            }
        }

        #endregion

        /// <summary>
        /// Gets an Entity Menu Manager for building the menu items
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected internal EntityMenuManager EntityMenuManager
        {
            get
            {
                _entityMenuManager.UIData = UIData;
                _displayInfoHelper.UIData = UIData;
                return _entityMenuManager;
            }
        }

        /// <summary>
        /// Sets up a new comparison
        /// </summary>
        /// <returns></returns>
        protected ICondition NewComparison()
        {
            // A new comparison starts as an empty data value equal to an empty literal.
            return new Equals(new DataValue(), new Literal(""));
        }

        /// <summary>
        /// Gets a list of collection operator types applicable for teh current location in a rule.
        /// </summary>
        /// <returns></returns>
        protected internal IList GetAggregateCollectionTypes()
        {
            IList types = new ArrayList();

            IEnvalidateUI parent = ParentUI;

            // Walks the ancestors outward from the nearest one, collecting the item type of each
            // enclosing aggregate.
            while (parent != null)
            {

                AggregateFunctionUI aggregate = parent as AggregateFunctionUI;
                if (aggregate != null)
                {
                    types.Add(aggregate.GetCollectionItemType());
                }

                parent = parent.ParentUI;
            }

            return types;
        }


        /// <summary>
        /// Gets or sets a value indicating whether to display type information for expression elements.
        /// </summary>
        public bool DisplayTypeInformation
        {
            get
            {
                // Non-root controls read display flags from the root. Their own settings apply
                // only when they are the root, or when the root is of another type.
                if (IsRoot || !(GetRoot() is EnvalidateUIBase))
                {
                    return _displayTypeInfo;
                }
                else
                {
                    return ((EnvalidateUIBase)GetRoot()).DisplayTypeInformation;
                }
            }
            set
            {
                _displayTypeInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to split names at each capital letter
        /// for display such as changing DateOfBirth to Date Of Birth.
        /// </summary>
        public bool SplitPascalCaseNames
        {
            get
            {
                if (IsRoot || !(GetRoot() is EnvalidateUIBase))
                {
                    return _splitPascalCaseNames;
                }
                else
                {
                    return ((EnvalidateUIBase)GetRoot()).SplitPascalCaseNames;
                }
            }
            set
            {
                _splitPascalCaseNames = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display a list of functions when using the code generator.
        /// </summary>
        public bool DisplayFunctions
        {
            get
            {
                if (IsRoot || !(GetRoot() is EnvalidateUIBase))
                {
                    return _displayFunctions;
                }
                else
                {
                    return ((EnvalidateUIBase)GetRoot()).DisplayFunctions;
                }
            }
            set
            {
                _displayFunctions = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the type menu when using the code generator.
        /// </summary>
        public bool DisplayTypeMenu
        {
            get
            {
                if (IsRoot || !(GetRoot() is EnvalidateUIBase))
                {
                    return _displayTypeMenu;
                }
                else
                {
                    return ((EnvalidateUIBase)GetRoot()).DisplayTypeMenu;
                }
            }
            set
            {
                _displayTypeMenu = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display tool tips when using the code generator.
        /// </summary>
        public bool DisplayToolTips
        {
            get
            {
                if (IsRoot || !(GetRoot() is EnvalidateUIBase))
                {
                    return _displayToolTips;
                }
                else
                {
                    return ((EnvalidateUIBase)GetRoot()).DisplayToolTips;
                }
            }
            set
            {
                _displayToolTips = value;
            }
        }

        /// <summary>
        /// Gets or sets the tool tip control that is used when DisplayToolTips is true
        /// </summary>
        public ToolTip ToolTipControl
        {
            get
            {
                // All controls in one tree share the root's ToolTip so that there is one tooltip
                // owner.
                if (!IsRoot && GetRoot() is EnvalidateUIBase)
                {
                    //the controls on this envalidate ui need to use the same tooltip object as the parent.
                    //this is so that the tooltips will be remoted to a remote desktop.
                    return ((EnvalidateUIBase)GetRoot()).ToolTipControl;
                }

                if (_toolTipControl == null)
                {
                    _toolTipControl = new ToolTip();
                    // The times are in milliseconds: 2 s before showing, 30 s before hiding, and
                    // 0.6 s between tips.
                    _toolTipControl.InitialDelay = 2000;
                    _toolTipControl.AutoPopDelay = 30000;
                    _toolTipControl.ReshowDelay = 600;
                }

                return _toolTipControl;
            }
            set
            {
                _toolTipControl = value;
            }
        }

        /// <summary>
        /// Gets a list of tooltips to turn on or off. If no tooltips are present then all tooltips are on.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList ToolTips
        {
            get
            {
                return UIData.ToolTips;               
            }
        }

        #region Layout Code

        /// <summary>
        /// Gets the Left position of this control relative to the root control
        /// </summary>
        protected int BaseLeft
        {
            get
            {
                if (IsRoot)
                {
                    // The root counts from its scroll offset. Non-root controls add up the Left of
                    // each ancestor below the root.
                    return AutoScrollPosition.X;
                }

                int left = Left;
                IEnvalidateUI parent = ParentUI;

                while (parent != null && !parent.IsRoot)
                {
                    left += ((Control)parent).Left;
                    parent = parent.ParentUI;
                }

                return left;
            }
        }

        /// <summary>
        /// Gets the width of the base control.
        /// </summary>
        protected int BaseWidth
        {
            get
            {
                // The width left for layout is the root's width minus its minimum scroll width.
                return ((Control)GetRoot()).Width - AutoScrollMinSize.Width;
            }
        }

        /// <summary>
        /// Stores the location of the point
        /// </summary>
        /// <param name="location"></param>
        protected virtual void SetStartingLocation(ref Point location)
        {
            // A parent passes the x position it reached on its current line. The child continues
            // from there while its own location starts at x = 0, so a flowing child wraps along
            // with its parent's text.
            _startingPointSet = true;
            _currentX = location.X;
            location.X = 0;
        }

        /// <summary>
        /// Must call this at the begining of the layout function
        /// </summary>
        protected void BeginLayout()
        {
            // A starting point set by the parent is used once and then cleared. Otherwise layout
            // starts at x = 0.
            if (_startingPointSet)
            {
                _startingPointSet = false;
            }
            else
            {
                _currentX = 0;
            }
            _currentTop = 0;
            _newLineHeight = 0;
            _currentHeight = 0;
            _maxX = 0;
            _maxY = 0;
            _lastLayoutControl = null;

            if (IsRoot)
            {
                // Layout is suspended during the pass at the root and resumed in EndLayout.
                // Positions start at the scroll offset.
                SuspendLayout();

                _currentTop = AutoScrollPosition.Y;
                _baseTop = AutoScrollPosition.Y;
                _currentX = AutoScrollPosition.X;
            }
            else if (Left > 0 && CurrentHeight == 0 && ParentUI != null)
            {
                EnvalidateUIBase rootParent = (EnvalidateUIBase)ParentUI;

                while (rootParent.ParentUI != null && rootParent.CurrentHeight == 0)
                {
                    rootParent = (EnvalidateUIBase)rootParent.ParentUI;
                }

                _newLineHeight = rootParent.CurrentHeight;
            }
        }

        /// <summary>
        /// Must call this at the end of the layout function
        /// </summary>
        protected void EndLayout()
        {
            if (IsRoot)
            {
                ExtendLastControl();

                // Setting AutoScroll and scrollbars can resize the control. This flag stops the
                // Resize handler from starting another layout in the middle of this one.
                _inEndLayout = true;
                try
                {
                    AutoScroll = true;

                    if (!VScroll)
                    {
                        VScroll = true;
                    }

                    //Ensure that the focused control is still visible
                    EnsureInputPointVisible(null, Keys.None);

                    ResumeLayout();
                }
                finally
                {
                    _inEndLayout = false;
                }
            }
            else
            {
                // A child sizes itself to the furthest right and bottom edges its contents
                // reached. The extra pixel keeps the bottom edge inside the control.
                Width = _maxX;
                Height = _maxY + 1;

                ExtendLastControl();
            }
        }

        /// <summary>
        /// Ensures that the focused control is visible
        /// </summary>
        public void EnsureInputPointVisible(Control focusedControl, Keys key)
        {
            //--Auto scroll if the input point is below the bottom of the screen--

            Control inControl = focusedControl;

            if (inControl == null)
            {
                inControl = Helpers.FindFocusedControl(this);
            }

            if (inControl == null)
            {
                return;
            }

            // The focused control's top is converted to scrolled content coordinates. Its screen
            // position has the root's screen position subtracted and the negative scroll offset
            // added back.
            int top = inControl.PointToScreen(new Point(0, 0)).Y;
            top = top - AutoScrollPosition.Y - PointToScreen(new Point(0, 0)).Y ;

            //If this is an AutoBorderTextBox then use its textbox instead
            AutoBorderTextBox atb = inControl as AutoBorderTextBox;
            if (atb != null)
            {
                inControl = atb.TextBox;
            }

            TextBox textBox = inControl as TextBox;
            if (textBox != null)
            {
                //find where the cursor is on the textbox (x & y)
                int position = textBox.SelectionStart;

                string[] lines = textBox.Lines;
                int totalLength = 0;
                int yOffset = 0;
                Graphics graphics = textBox.CreateGraphics();
                foreach (string oline in lines)
                {
                    string line = oline;
                    // Only the part of the line before the caret is measured on the caret's line,
                    // so the offset stops at the caret rather than at the end of the line.
                    if(line.Length + totalLength > position)
                    {
                        line = line.Substring(0, position - totalLength);
                    }

                    // Each line counts as one row plus one more row for every full textbox width
                    // its measured text spans. A 250-pixel line in a 100-pixel-wide box adds 1 + 2
                    // = 3 rows.
                    int length = (int)graphics.MeasureString(line, textBox.Font).Width;
                    
                    yOffset++;
                    yOffset += length / textBox.Width;

                    // The 2 accounts for the carriage return and line feed that separate lines in
                    // the text. For lines "ab" and "cd", the second line starts at character index
                    // 4.
                    totalLength += oline.Length + 2;
                    if (totalLength >= position)
                    {
                        //add one more to the offset if the next line is moving down or up
                        if (key == Keys.Down && yOffset < lines.Length)
                        {
                            yOffset++;
                        }
                        else if (key == Keys.Up && yOffset > 0)
                        {
                            yOffset--;
                        }

                        break;
                    }
                }
                graphics.Dispose();

                // Rows are turned into pixels using the font height. Three rows at a 13-pixel font
                // give a 39-pixel offset below the top of the textbox.
                int inOffset = yOffset * textBox.Font.Height;

                top += inOffset;
            }

            //If Top is below the window then scroll down
            if (top > ClientSize.Height - AutoScrollPosition.Y - RIGHT_MARGIN)
            {
                //scroll down so that top is equal to the height of the screen
                int requiredMove = top + RIGHT_MARGIN + AutoScrollPosition.Y - ClientSize.Height;
                Console.WriteLine("Required Move " + requiredMove.ToString());
                // Setting AutoScrollPosition takes positive offsets even though reading it returns
                // negative ones, hence the sign flips.
                Point point = new Point(AutoScrollPosition.X * -1, AutoScrollPosition.Y * -1 + requiredMove);
                // The position is only assigned when it changes, which avoids a needless scroll
                // and relayout.
                if (AutoScrollPosition.Y * -1 != point.Y)
                {
                    AutoScrollPosition = point;
                }
            }
            else if (top < AutoScrollPosition.Y * -1 + RIGHT_MARGIN)
            {
                //scroll up so that top is equal to the height of the screen
                int requiredMove = AutoScrollPosition.Y * -1 - top + RIGHT_MARGIN;
                Point point = new Point(AutoScrollPosition.X * -1, AutoScrollPosition.Y * -1 - requiredMove);
                if (AutoScrollPosition.Y * -1 != point.Y)
                {
                    AutoScrollPosition = point;
                }
            }
        }

        /// <summary>
        /// Lays out a control in the flow of this control's lines.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="forceNewLine">true to force the control onto a new line</param>
        /// <param name="allowNewLine">true to allow the control to be moved onto a new line</param>
        /// <param name="forceWidth">A width value to lay out the control to</param>
        protected void LayoutControl(Control control, int forceWidth, bool forceNewLine, bool allowNewLine)
        {
            if (control == null || !Controls.Contains(control))
            {
                return;
            }

            ResetLayoutTrackingProperties(control);

            bool isNewLine = false;

            IEnvalidateUI uiControl = control as IEnvalidateUI;

            //don't allow a new line if this is the first item
            if (CurrentX == AutoScrollPosition.X)
            {
                allowNewLine = false;
            }
            if (uiControl != null)
            {
                // Nested editors are tested for wrapping against their minimum width, not their
                // current width, so they can shrink to fit on the line.
                isNewLine = CurrentX + uiControl.MinimumWidth + BaseLeft > (BaseWidth - RIGHT_MARGIN);
            }

            if (forceWidth > 0 && control.Width != forceWidth)
            {
                control.Width = forceWidth;
            }

            if (uiControl == null)
            {
                isNewLine = CurrentX + control.Width + BaseLeft > (BaseWidth - RIGHT_MARGIN);
            }

            if (forceNewLine || (allowNewLine && isNewLine))
            {
                StartNewLine(control);
            }
            else
            {
                Point location = new Point();

                location.X = CurrentX;
                // A control shorter than the current line is placed so its bottom lines up with
                // the bottom of the line.
                if (control.Height < CurrentHeight)
                {
                    //lay it out aligned to the bottom of the line
                    location.Y = CurrentTop + CurrentHeight - control.Height - _baseTop + AutoScrollPosition.Y;
                }
                else
                {
                    location.Y = CurrentTop - _baseTop + AutoScrollPosition.Y;
                }

                //Stop literals from moving into negative space
                EnvalidateUIBase euiBase = control as EnvalidateUIBase;

                // Nested editors are told the x position they continue from and are placed at x =
                // 0.
                if (uiControl != null)
                {
                    euiBase.SetStartingLocation(ref location);                    
                }

                if (control.Location != location)
                {
                    control.Location = location;
                }

                if (uiControl != null)
                {
                    // StartNewLine already laid out a control that wrapped, so only controls that
                    // stayed on the line are laid out here.
                    if (!forceNewLine && (!isNewLine || !allowNewLine))
                    {
                        uiControl.LayoutControls();
                    }
                }

                if (control.Height >= CurrentHeight)
                {
                    _currentHeight = control.Height;
                }
            }

            // The next control starts at this control's right edge. _maxY is the bottom of the
            // last control placed, not the largest bottom seen.
            _currentX = control.Right;
            _lastLayoutControl = control;

            _maxX = Math.Max(_maxX, CurrentX);
            _maxY = control.Bottom;
        }

        private static void ResetLayoutTrackingProperties(Control control)
        {
            // Width and anchor changes made by ExtendLastControl in an earlier pass are undone
            // first so they do not affect this pass's measurements.
            LiteralUI lui = control as LiteralUI;
            if(lui != null)
            {
                lui.NewLineWidth = 0;
            }

            //reset the anchor so that the control is no longer stretched to the right
            if (control.Anchor != (AnchorStyles.Top | AnchorStyles.Left ))
            {
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left ;
            }
        }

        private void StartNewLine(Control control)
        {
            ExtendLastControl();

            //--Start the control on a new line before displaying it.--
            if(control is LiteralUI)
            {
                //Stores the maximum width the literal control can be
                ((LiteralUI)control).NewLineWidth = BaseWidth - RIGHT_MARGIN - CurrentX;
            }

            // Continuation lines are indented 15 pixels, except inside ConditionUI.
            _currentX = AutoScrollPosition.X + GetNewLineIndent();
            Point location = new Point();
            location.X = CurrentX;

            //If current height is zero then use the new line height instead
            if (CurrentHeight == 0)
            {
                _currentHeight = _newLineHeight;
            }

            // The new line begins below the current one, so the current height is read before it
            // is replaced by the wrapped control's height.
            _currentTop = CurrentTop + CurrentHeight;

            location.Y = CurrentTop - _baseTop + AutoScrollPosition.Y;
            if (control.Location != location)
            {
                control.Location = location;
            }

            IEnvalidateUI UIControl = control as IEnvalidateUI;
            if (UIControl != null)
            {
                UIControl.LayoutControls();
            }
            _currentHeight = control.Height;
        }

        private void ExtendLastControl()
        {
            if (_lastLayoutControl == null)
            {
                return;
            }

            int extendOffset = 0;
            if (IsRoot)
            {
                // The root leaves 35 pixels on the right of its last control.
                extendOffset = 35;
            }

            // The last control on a line is stretched to the right edge and anchored there so it
            // follows later resizes. It is only widened, never narrowed.
            if (_lastLayoutControl is IEnvalidateUI)
            {
                if (ClientRectangle.Width - _lastLayoutControl.Left - extendOffset >= _lastLayoutControl.Width)
                {
                    _lastLayoutControl.Width = ClientRectangle.Width - _lastLayoutControl.Left - extendOffset;
                    _lastLayoutControl.Anchor |= AnchorStyles.Right;

                    //if it's a literal then make the text box inside it match its size
                    if (_lastLayoutControl is LiteralUI)
                    {
                        LiteralUI literal = (LiteralUI)_lastLayoutControl;
                        // Only an exact AutoBorderTextBox inner editor is widened to match the
                        // stretched literal.
                        if (literal.EditControl.GetType() == typeof(AutoBorderTextBox))
                        {
                            literal.EditControl.Width = literal.Width;
                            literal.EditControl.Anchor |= AnchorStyles.Right;
                        }
                    }
                }
            }

            _lastLayoutControl = null;
        }

        private int GetNewLineIndent()
        {
            //don't indent if it's an condition ui
            if(this is ConditionUI)
            {
                return 0;
            }

            return NEW_LINE_INDENT;
        }

        #endregion

        internal int CurrentX
        {
            get { return _currentX; }
        }

        internal int CurrentTop
        {
            get { return _currentTop; }
        }

        internal int CurrentHeight
        {
            get { return _currentHeight; }
        }

        /// <summary>
        /// Gets the undo chain
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public UndoChain UndoChain
        {
            get
            {
                if (IsRoot && _undoChain == null)
                {
                    // The root creates the shared chain on first use, holding at most 100 items.
                    // Non-root controls get the root's chain through SetupControls.
                    _undoChain = new UndoChain(100);

                    _undoChain.Undone += new UndoActionEventHandler(UndoChain_Undone);
                    _undoChain.Redone += new UndoActionEventHandler(UndoChain_Redone);
                }
                return _undoChain;
            }
            set
            {
                // Handlers move with the chain so that a control never responds to a chain it no
                // longer belongs to.
                if (_undoChain != value)
                {
                    if (_undoChain != null)
                    {
                        _undoChain.Undone -= new UndoActionEventHandler(UndoChain_Undone);
                        _undoChain.Redone -= new UndoActionEventHandler(UndoChain_Redone);
                    }

                    _undoChain = value;

                    if (_undoChain != null)
                    {
                        _undoChain.Undone += new UndoActionEventHandler(UndoChain_Undone);
                        _undoChain.Redone += new UndoActionEventHandler(UndoChain_Redone);
                    }
                }
            }
        }

        private void EnvalidateUIBase_Resize(object sender, EventArgs e)
        {
            if (_inEndLayout)
            {
                return;
            }

            Form myForm = FindForm();

            // Only a root on a form that is not minimized reflows. A minimized form would lay out
            // to a width near zero.
            if (myForm != null && IsRoot && myForm.WindowState != FormWindowState.Minimized)
            {
                LayoutControls();
            }
        }

        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            Control control = sender as Control;

            // The Apps key builds the menu and attaches it to the focused inner control, so the
            // key opens it from there.
            if (e.KeyCode == Keys.Apps)
            {
                MakeCommandMenu();
                control.ContextMenu = this.ContextMenu;
            }
            else if (e.KeyCode == Keys.Down && (ModifierKeys & Keys.Control) == Keys.Control &&
                (ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                ShowCommands(new Point(0, Height));
            }
            else if (e.Modifiers == Keys.Control)
            {
                // Clipboard, undo and redo shortcuts go to the root, which passes them on to the
                // active control. HandleKeyDown still runs afterwards for every key.
                if (e.KeyCode == Keys.X)
                {
                    //root cut
                    GetRoot().Cut();
                }
                else if (e.KeyCode == Keys.C)
                {
                    GetRoot().Copy();
                }
                else if (e.KeyCode == Keys.V)
                {
                    GetRoot().Paste();
                }
                else if (e.KeyCode == Keys.Z)
                {
                    GetRoot().UndoChain.Undo();
                }
                else if (e.KeyCode == Keys.Y)
                {
                    GetRoot().UndoChain.Redo();
                }
            }
            else if (e.KeyCode == Keys.Delete)
            {
                GetRoot().EditDelete();
            }
            else if (e.KeyCode == Keys.Tab)
            {
                ((EnvalidateUIBase)GetRoot()).EnsureInputPointVisible(control, Keys.Tab);
            }

            HandleKeyDown(e.KeyCode, e.Modifiers);

        }

        private void control_KeyUp(object sender, KeyEventArgs e)
        {
            HandleKeyUp(e.KeyCode, e.Modifiers);
        }

        /// <summary>
        /// Handles any keystroke down events not being previously handled
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="modifierKeys"></param>
        protected virtual void HandleKeyDown(Keys keyCode, Keys modifierKeys)
        {
        }

        /// <summary>
        /// Handles any keystroke up events not being previously handled
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="modifierKeys"></param>
        protected virtual void HandleKeyUp(Keys keyCode, Keys modifierKeys)
        {
        }

        private void UndoChain_Undone(object sender, UndoActionEventArgs e)
        {
            HandleUndoAction(e.UndoItem);
            HandleBatchItem(e.UndoItem);
        }

        private void UndoChain_Redone(object sender, UndoActionEventArgs e)
        {
            HandleUndoAction(e.UndoItem);
            HandleBatchItem(e.UndoItem);
        }

        /// <summary>
        /// Base class that is called when an undo item is encountered
        /// </summary>
        /// <param name="item"></param>
        protected virtual void HandleUndoAction(IUndoItem item)
        {
            if (Parent == null)
            {
                return;
            }

            //Override HandleUndoAction to act on inherited control items
            PropertyChangeUndoItem changeItem = item as PropertyChangeUndoItem;
            // Only the control that shows the changed object, or that owns the changed Value
            // property, redisplays itself.
            if (changeItem != null && (changeItem.Item == _value || changeItem.Item == this))
            {
                Display(this.Value);
                GetRoot().LayoutControls();
            }
        }

        private void HandleBatchItem(IUndoItem item)
        {
            BatchUndoItem items = item as BatchUndoItem;
            // Each sub-item of a batch is handled as well, so every affected control refreshes
            // after a batch undo.
            if (items != null)
            {
                foreach (IUndoItem subItem in items.SubItems)
                {
                    HandleUndoAction(subItem);
                }
            }
        }
    }
}

/*
 * Edits one node of a logic condition tree. A plain condition is shown in a single left child. A
 * binary condition gets a left child, an operator box and a right child, plus brackets when the
 * left child is itself a ConditionUI. SetupControlsInternal rebuilds the children from the value
 * and rewires their ValueChanged handlers. Child edits are written back into _condition and raised
 * again as this control's ValueChanged. Commands such as Add Comparison change the condition,
 * record an undo item, then HandleCommand clears the root highlight, lays out again from the root
 * and raises ValueChanged.
 */
namespace WelveTec.Envalidate.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using WelveTec.Utilities;
    using WelveTec.Envalidate.UI.License;
    using WelveTec.Envalidate.UI.EntityMenu;
    using WelveTec.Envalidate.UI.DisplayInfo;
    using WelveTec.Utilities.Undo;
    using WelveTec.Envalidate.LogicOperators;
    
    /// <summary>
    /// Summary description for ConditionUI.
    /// </summary>
    [ToolboxBitmap(typeof(ConditionUI), "Ticked0.ico")]
    [LicenseProvider(typeof(EnvalidateUILicenseProvider))]
    public class ConditionUI : GroupableControl
    {
        /// <summary>
        /// Holds no components, so Dispose only releases it when something has
        /// assigned it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The value being edited: a plain ICondition or an IBinaryCondition, or null, in which
        /// case every child is cleared.
        /// </summary>
        ICondition 	    _condition;

        /// <summary>
        /// Child editors for the operands; the right one exists only while the binary condition has
        /// a non-null RightValue.
        /// </summary>
        IEnvalidateUI 	_leftValue,
            _rightValue;
        /// <summary>
        /// Operator box shown between the operands, present only when there is a right value.
        /// </summary>
        MenuTextBox 	_logicOperator;
        /// <summary>
        /// Brackets wrap the left child only when that child is a nested ConditionUI.
        /// </summary>
        Label 		_leftBracket,
            _rightBracket;

        /// <summary>
        /// Kept in fields because GetCommands adds and removes them from CommandsInternal as the
        /// state changes.
        /// </summary>
        ICommand		_groupCommand,
            _unGroupCommand,
            _moveUpCommand,
            _moveDownCommand;

        public ConditionUI()
            : base()
        {
            // The license is checked before any children or commands are built.
            CheckLicense() ;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // These two commands stay in the list for the life of the control.
            CommandsInternal.Add (new Command ("Add Comparison", this));
            CommandsInternal.Add (new Command ("Add Not", this));

            _groupCommand  = new Command ("Group", this);
            _unGroupCommand  = new Command ("Un-group", this);
            _moveUpCommand  = new Command ("Move Up", this);
            _moveDownCommand  = new Command ("Move Down", this);

            // A right-click moves focus to the right child; for a plain condition there is none,
            // so nothing happens.
            this.MouseDown += new MouseEventHandler(ConditionUI_MouseDown);
        }

        #region UI Events

        /// <summary>
        /// The selected menu item's Data holds an operator Type, which is created with its
        /// parameterless constructor. Both operands are copied across, so changing And to Or keeps
        /// the same left and right subtrees. A nested control asks its parent to swap the old Value
        /// for the new condition; a root control displays the new condition itself.
        /// </summary>
        private void _logicOperator_SelectedItemChanged(object sender, EventArgs e)
        {
            IBinaryCondition    currentCondition;

            currentCondition = (IBinaryCondition)Activator.CreateInstance(_logicOperator.SelectedItem.Data as Type);
            
            IBinaryCondition    b = (IBinaryCondition)_condition;

            currentCondition.LeftValue = b.LeftValue;
            currentCondition.RightValue = b.RightValue;

            if (ParentUI != null)
            {
                ((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(currentCondition, Value);
            }
            else
                Display(currentCondition);

            OnValueChanged(new EventArgs());
        }

        /// <summary>
        /// For a plain condition the left child shows the whole value, so its new value replaces
        /// _condition outright.
        /// </summary>
        private void _leftValue_ValueChanged(object sender, EventArgs e) 
        {
            ICondition c = (ICondition)_leftValue.Value;

            if (_condition is IBinaryCondition) 
            {
                ((IBinaryCondition)_condition).LeftValue = c;
            }
            else
                _condition = c;

            OnValueChanged (e);
        }

        /// <summary>
        /// The right child exists only for a binary condition, so the cast holds whenever this
        /// handler is attached.
        /// </summary>
        private void _rightValue_ValueChanged(object sender, EventArgs e) 
        {
            ((IBinaryCondition)_condition).RightValue = (ICondition)_rightValue.Value;
            
            OnValueChanged (e);
        }

        private void ConditionUI_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Right) && (_rightValue != null))
            {
                ((Control)_rightValue).Focus();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Commands walk right-nested chains through these properties.
        /// </summary>
        public override IEnvalidateUI LeftValueControl
        {
            get { return _leftValue; }
        }

        public override IEnvalidateUI RightValueControl
        {
            get { return _rightValue; }
        }

        internal MenuTextBox LogicOperatorControl
        {
            get { return _logicOperator; }
        }

        #endregion
 
        #region Private Methods

        /// <summary>
        /// Default size 150 by 24 with the window background colour.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "ConditionUI";
            this.Size = new System.Drawing.Size(150, 24);

            this.BackColor = System.Drawing.SystemColors.Window;
        }
 
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Unhooks the child handlers so the removed children no longer write into _condition.
        /// Nulling the fields makes the next setup build new children.
        /// </summary>
        public void ClearControls()
        {
            this.Controls.Clear();

            if (_leftValue != null)
                _leftValue.ValueChanged -=new EventHandler (_leftValue_ValueChanged);
            if (_rightValue != null)
                _rightValue.ValueChanged -=new EventHandler (_rightValue_ValueChanged);

            _leftValue = null;
            _logicOperator = null;
            _rightValue = null;
            _leftBracket = null;
            _rightBracket = null;
        }

        #endregion

        #region Overriden Methods - Setup Control

        /// <summary>
        /// Handles three cases: a null value clears everything; a plain condition uses the left
        /// child only; a binary condition builds every part. Each child handler is removed before
        /// SetupConditionControl is given the current child and added again afterwards, so the
        /// returned child is subscribed exactly once.
        /// </summary>
        public override void SetupControlsInternal(object value)
        {
            IBinaryCondition    binaryCondition;
            _condition = (ICondition)value;
            
            if (_condition == null)
            {
                ClearControls();
                return;
            }

            // A plain condition needs no operator, right child or brackets, so these are removed.
            if (! (_condition is IBinaryCondition))
            {
                if (_leftValue != null)
                    _leftValue.ValueChanged -= new EventHandler (_leftValue_ValueChanged);
                _leftValue = SetupConditionControl (_condition, this, _leftValue);
                _leftValue.ValueChanged +=new EventHandler (_leftValue_ValueChanged);

                ClearControl (ref _logicOperator);

                if (_rightValue != null)
                    _rightValue.ValueChanged -= new EventHandler (_rightValue_ValueChanged);
                ClearControl (ref _rightValue);

                ClearControl (ref _leftBracket);
                ClearControl (ref _rightBracket);

                return;
            }

            // Type must be Binary Condition

            binaryCondition = (IBinaryCondition)_condition;

            // Left value
            if (_leftValue != null)
                _leftValue.ValueChanged -= new EventHandler(_leftValue_ValueChanged);
            _leftValue = EnvalidateUIBase.SetupConditionControl (binaryCondition.LeftValue, this, _leftValue);
            _leftValue.ValueChanged +=new EventHandler (_leftValue_ValueChanged);

            // Example: for (A or B) and C, the left operand A or B gets a nested ConditionUI, so
            // brackets are drawn around it.
            if (binaryCondition.LeftValue != null && _leftValue is ConditionUI)			//do we need brackets
            {
                if (_leftBracket == null)
                {
                    _leftBracket = new Label();
                    _leftBracket.Text = "(";
                    _leftBracket.AutoSize = true;
                    _leftBracket.BackColor = System.Drawing.SystemColors.Window;
                    AddControl(_leftBracket);
                }
                // Brought to front after the left child so it is not hidden by it.
                _leftBracket.BringToFront();

                if (_rightBracket == null)
                {
                    _rightBracket = new Label();
                    _rightBracket.Text = ")";
                    _rightBracket.AutoSize = true;
                    _rightBracket.BackColor = System.Drawing.SystemColors.Window;
                    AddControl(_rightBracket);
                }
            }
            else
            {
                ClearControl(ref _leftBracket);
                ClearControl(ref _rightBracket);
            }

            // setup right value
            if (binaryCondition.RightValue  != null)
            {
                // The operator box is recreated on every setup, so the new box gets its selection
                // handler once.
                ClearControl (ref _logicOperator);
                _logicOperator = new MenuTextBox();
                AddControl(_logicOperator);
                _logicOperator.BringToFront();
                _logicOperator.AddMenuItems(UIData.BinaryLogicOperators);
                // Selects the entry whose type matches the current condition, so the box shows the
                // active operator.
                _logicOperator.SetSelectedItem (_condition.GetType());
                _logicOperator.SelectedItemChanged +=new EventHandler(_logicOperator_SelectedItemChanged);
                
                // The enum value is cast to an index into the tooltip table.
                ToolTipControl.SetToolTip (_logicOperator.TextBox, (string)UIData.ToolTips [(int)ToolTipHelp.BinaryLogicOperator]);
                Command.BindCommands(_logicOperator, this);

                if (_rightValue != null)
                    _rightValue.ValueChanged -= new EventHandler (_rightValue_ValueChanged);
                _rightValue = SetupConditionControl (binaryCondition.RightValue, this, _rightValue);
                _rightValue.ValueChanged +=new EventHandler (_rightValue_ValueChanged);
            }
            else
            {
                // With no right value only the left side is shown.
                ClearControl (ref _logicOperator);

                if (_rightValue != null)
                    _rightValue.ValueChanged -= new EventHandler (_rightValue_ValueChanged);
                ClearControl (ref _rightValue);
            }
        }

        #endregion

        #region Overriden Methods - Layout Control

        /// <summary>
        /// Counts only the left child plus a visible left bracket. Example: a left child needing 80
        /// and a bracket 6 wide give 86; the operator and right side are not counted.
        /// </summary>
        public override int MinimumWidth
        {
            get { 
                int     minimum;

                minimum = 0;
                if (_leftValue != null)
                    minimum = _leftValue.MinimumWidth;

                if ((_leftBracket != null) && (_leftBracket.Visible))
                    minimum += _leftBracket.Width ;
                return minimum;
            }
        }

        /// <summary>
        /// The order of the LayoutControl calls sets the on-screen order: bracket, left child,
        /// bracket, operator (given 35), right child. EndLayout runs in finally, so layout is
        /// always closed even if a child throws.
        /// </summary>
        public override void LayoutControls() 
        {
            try {

            SetMemberToolTips ("");
            BeginLayout ();

            LayoutControl (_leftBracket, 		0, false, true);
            LayoutControl ((Control)_leftValue, 	0, false, true);
            LayoutControl (_rightBracket,		0, false, true);

            LayoutControl (_logicOperator,		35, true, true);

            LayoutControl ((Control)_rightValue, 	0, false, true);
            } finally {
                EndLayout ();
            }
        }

        #endregion

        #region Overriden - Commands
        /// <summary>
        /// Copy, Cut and Delete always go to the group edit path. Paste goes there only when the
        /// left child is active or the right child is not a nested ConditionUI. Any other command
        /// goes to the base first, then to this class's own handlers. An unknown command returns
        /// false without a relayout.
        /// </summary>
        public override bool HandleCommand(ICommand command)
        {
            ExceptionHelper.ExceptionIfNull(command, "command");

            IEnvalidateUI 		root = GetRoot();

            // Copy, Cut, Delete and Paste (when on left value or right value is not a condition) are 
            //		handled like group and un-group
            if (command.Text == "Copy" || command.Text == "Cut" || command.Text == "Delete")
                HandleGroupEditCommand (command);
            else if (command.Text == "Paste" && 
                        (this.ActiveControl == LeftValueControl || !(RightValueControl is ConditionUI)))
                HandleGroupEditCommand (command);
            else
            {
                // The base class gets first chance at the remaining commands; if it handles one,
                // this method returns at once.
                if (base.HandleCommand (command))
                    return true;

                if (command.Text == "Add Comparison")
                    HandleAddComparisonCommand();
                else if (command.Text == "Group")
                    HandleGroupCommand ();
                else if (command.Text == "Un-group")
                    HandleUngroupCommand ();
                else if (command.Text == "Move Up")
                    HandleMoveUpCommand();
                else if (command.Text == "Move Down")
                    HandleMoveDownCommand();
                else
                    return false;
            }

            // After a change the whole tree is relaid out from the root, since a new node can
            // shift every sibling.
            root.Highlighted = false ;
            root.LayoutControls ();
            OnValueChanged(new EventArgs());
            return true;
        }

        /// <summary>
        /// Where the new comparison goes: a null value becomes the comparison itself; a plain
        /// condition X becomes X And new; on the root with the left child not active, it is
        /// appended at the end of the right chain; otherwise it is placed next to the current right
        /// value.
        /// </summary>
        private void HandleAddComparisonCommand()
        {
            // Is value null?
            if (_condition == null)
            {
                ReplaceValueOrChild (NewComparison(), null);
                return;
            }

            // Is the value just a condition?
            if (! (_condition is IBinaryCondition))
            {
                ReplaceValueOrChild (new LogicAnd (_condition, NewComparison()), _condition);
                return;
            }

            // Was root condition selected?
            if (IsRoot && LeftValueControl != ActiveControl)
            {
                IBinaryCondition	newCondition, oldCondition;
                ConditionUI         current = this;

                // Follows right children to the last binary node. Example: in A and (B or (C and
                // D)) this reaches the C and D node, whose right value D becomes D And new.
                while (current.RightValueControl is ConditionUI)
                    current = (ConditionUI)current.RightValueControl;

                oldCondition = (IBinaryCondition)current.Value;
                newCondition = new LogicAnd (
                    oldCondition.RightValue, 
                    NewComparison());

                // Stores the old and new RightValue so an undo can restore the previous operand.
                PropertyChangeUndoItem		q = new PropertyChangeUndoItem (oldCondition, 
                    oldCondition.RightValue, newCondition, "RightValue");
                q.Tag = GetUndoItemTag ();
                UndoChain.AddUndoItem (q);

                oldCondition.RightValue =  newCondition;
                

                // Only the deepest node changed, so only it is redisplayed.
                current.Display(oldCondition);
                return;
            }

            // Is it a binary condition with a null right value?
            if (_condition is IBinaryCondition)
            {
                IBinaryCondition 	newCondition, oldCondition;

                oldCondition = (IBinaryCondition)_condition;
                // When the right child is active or absent, X op R becomes X op (R And new).
                // Otherwise the new comparison goes before R: X op (new And R).
                if (_rightValue == null || _rightValue == ActiveControl)
                {
                        newCondition = new LogicAnd (
                        oldCondition.RightValue, 
                        NewComparison());

                    PropertyChangeUndoItem		q = new PropertyChangeUndoItem (_condition, 
                        oldCondition.RightValue, newCondition, "RightValue");
                    q.Tag = GetUndoItemTag ();
                    UndoChain.AddUndoItem (q);


                    oldCondition.RightValue = newCondition;
                }
                else
                {
                    newCondition = new LogicAnd();
                    newCondition.LeftValue = NewComparison();
                    newCondition.RightValue = oldCondition.RightValue;

                    PropertyChangeUndoItem		q = new PropertyChangeUndoItem (_condition, 
                        oldCondition.RightValue, newCondition, "RightValue");
                    q.Tag = GetUndoItemTag ();
                    UndoChain.AddUndoItem (q);

                    oldCondition.RightValue = newCondition;
                }
                Display (_condition);
                return;
            }

            throw new EnvalidateUIException ("Command not handled");
        }

        /// <summary>
        /// Highlights what a command would affect and returns whether a preview was shown. Group
        /// and Add Not climb to the topmost ConditionUI and highlight it. Un-group highlights the
        /// top of the right-linked chain. Add Comparison on the root with the left child inactive
        /// shows no preview.
        /// </summary>
        public override bool PreviewCommand(ICommand command)
        {
            ExceptionHelper.ExceptionIfNull(command, "command");
            
            if (command.Text == "Group" || command.Text == "Add Not")
            {
                ConditionUI 		current = this;

                while (current.ParentUI is ConditionUI)
                    current = (ConditionUI)current.ParentUI;
                current.HighlightControls ();
                return true;
            }
            else if (command.Text == "Un-group")
            {
                ConditionUI 		current = this;

                // Climbs only while the current control is the parent's right value.
                while (current.ParentUI is ConditionUI && ((ConditionUI)current.ParentUI).RightValueControl == current)
                    current = (ConditionUI)current.ParentUI;
                current.Highlighted = true ;
                return true;
            }
            else if (command.Text == "Add Comparison" && (IsRoot && LeftValueControl != ActiveControl) )
                return false;
            else
            {
                // For this control's own commands, the right branch or the left branch is
                // highlighted depending on which side is active.
                foreach (Command c in CommandsInternal)
                {
                    if (command.Text == c.Text)
                    {
                        if (this.ActiveRight)
                        {
                            GetRoot().Highlighted = false;
                            RightValueControl.Highlighted = true;
                        }		
                        else
                        {
                            GetRoot().Highlighted = false;
                            HighlightLeftBranch();
                        }
                        return true;
                    }
                }
            }
            return base.PreviewCommand(command);
        }
        #endregion

        #region Overriden methods
        /// <summary>
        /// Rebuilds the dynamic part of the list before the base returns it. Group appears only
        /// while the control is Selected, Un-group only while IsGrouped holds, and Move Up and Move
        /// Down only for binary conditions. Those two are added and removed as a pair, so checking
        /// one of them is enough.
        /// </summary>
        public override System.Collections.IList GetCommands()
        {
            _groupCommand.Enabled = GroupItems (true, false);

            _unGroupCommand.Enabled = IsGrouped ();

            // Add or remove group command
            if (CommandsInternal.Contains (_groupCommand) && !Selected)
                CommandsInternal.Remove (_groupCommand);
            else if (!CommandsInternal.Contains (_groupCommand) && Selected)
                CommandsInternal.Add (_groupCommand);	

            if (CommandsInternal.Contains (_unGroupCommand) && !IsGrouped ())
                CommandsInternal.Remove (_unGroupCommand);
            else if (!CommandsInternal.Contains (_unGroupCommand) && IsGrouped ())
                CommandsInternal.Add (_unGroupCommand);	

            if (_condition is IBinaryCondition)
            {
                if (!CommandsInternal.Contains (_moveUpCommand))
                {
                    CommandsInternal.Add (_moveUpCommand);	
                    CommandsInternal.Add (_moveDownCommand);	
                }
            }
            else
            {
                if (CommandsInternal.Contains (_moveUpCommand))
                {
                    CommandsInternal.Remove (_moveUpCommand)	;
                    CommandsInternal.Remove (_moveDownCommand);	
                }
            }
    

            return base.GetCommands();
        }
        #endregion

        #region Overridden Methods -  DisplayInfo
        /// <summary>
        /// Returns no display info for any child.
        /// </summary>
        public override DisplayInfoRecord GetDisplayInfo (IEnvalidateUI child)
        {
            return null;
        }
        #endregion
    }
}

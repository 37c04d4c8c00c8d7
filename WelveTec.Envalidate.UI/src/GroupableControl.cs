#region Using

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Utilities;
using WelveTec.Utilities.Undo;
using Helpers=WelveTec.Utilities.Helpers;

#endregion

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Base class for business controls that may be grouped using 
	/// <see cref="ExpressionGroup"/> and/or <see cref="ConditionGroup"/>
	/// </summary>
	public abstract class GroupableControl : EnvalidateUIBase
	{
		#region Private Fields

		/// <summary>
		/// Everytime a control's prompt has been clicked the flag is toggled 
		/// to deterime whether it is been selected
		/// </summary>
		private bool _selected;

		/// <summary>
		/// Indicates our value is a condition and the right hand value is the 
		/// active selectable control
		/// </summary>
		private bool _selectedRight;

		/// <summary>
		/// Indicates our value is a condition and our right hand value is the
		/// active selectable control.
		/// </summary>
		private bool _activeRight;

		/// <summary>
		/// Used by our root grouping item to identify the most recent selected
		/// grouping control.  Examples include adding of new validatior lines.
		/// </summary>
		private GroupableControl _activeControl;

		/// <summary>
		/// Holds a reference to all grouping controls in order of being selected.  The most
		/// recently selected control is at the end of the collection.
		/// </summary>
		private static IList			_canditateControls = new ArrayList();

		#endregion

		#region Clipboard Support

		/// <summary>
		/// Constant holding clipboard name used to paste a <see cref="ConditionUI"/> to a 
		/// <see cref="ConditionUI"/>.
		/// </summary>
		private static readonly DataFormats.Format	_clipboardFormatConditionUI=DataFormats.GetFormat("WelveTec.Envalidate.UI.ConditionUI");

		/// <summary>
		/// Constant holding clipboard name used to paste a <see cref="ExpressionUI"/> to a 
		/// <see cref="ExpressionUI"/>.
		/// </summary>
		private static readonly DataFormats.Format	_clipboardFormatExpressionUI=DataFormats.GetFormat("WelveTec.Envalidate.UI.ExpressionUI");

		/// <summary>
		/// Determines whether the clipboard can be pasted into a <see cref="GroupableControl"/>.  In 
		/// other words it determines if the clipboard contains a validator line or a single value.
		/// </summary>
		public static bool ClipboardContainsEnvalidateFormat()
		{
			// True when the clipboard holds either the condition format or the expression format,
			// so a paste is possible; an empty clipboard may give no data object at all.
			IDataObject data=Clipboard.GetDataObject();

			if(data != null && (data.GetDataPresent(_clipboardFormatConditionUI.Name) || data.GetDataPresent(_clipboardFormatExpressionUI.Name)) )
			{
				return true;
			}

			return false;
		}

		#endregion

		#region Protected Constructor

		/// <summary>
		/// Base constructor for a predicate control
		/// </summary>
		protected GroupableControl()
		{
			//
			// Required designer variable.
			//
			components = null;

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		#endregion		
		
		#region Component Designer generated code
		
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components=new System.ComponentModel.Container();
			//
			// GroupableControl
			//

		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				_canditateControls.Remove(this);
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Public & Protected Properties

		/// <summary>
		/// Gets the left most <see cref="IEnvalidateUI"/> that represents a value
		/// </summary>
		[Browsable(false)]
		public abstract IEnvalidateUI LeftValueControl {get;}

		/// <summary>
		/// Gets the right most <see cref="IEnvalidateUI"/> that represents a value
		/// </summary>
		[Browsable(false)]
		public abstract IEnvalidateUI RightValueControl {get;}

		/// <summary>
		/// Gets/Sets a flag representing that the left portion of the current 
		/// business control has been selected.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected internal bool Selected
		{
			get {return _selected;}
			set {_selected = value;}
		}

		/// <summary>
		/// Gets/Sets a flag representing that the right portion of the current 
		/// business control has been selected
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected internal bool SelectedRight
		{
			get {return _selectedRight;}
			set {_selectedRight = value;}
		}

		/// <summary>
		/// Gets/Sets a field representing that the currently select business 
		/// control is a condition, and the active control is the right value group.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected internal bool ActiveRight
		{
			get {return _activeRight;}
			set {_activeRight = value;}
		}

		/// <summary>
		/// Get's and Sets the current control used to add new validator lines.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected internal GroupableControl ActiveSelectableControl
		{
			get
			{
				if(this==GroupingRoot)
				{
					return _activeControl;
				}
				else
				{
					return GroupingRoot.ActiveSelectableControl;
				}
			}
			set
			{
				// Stops here when nothing changes, so the setter does not walk the chain to the
				// root again for the same value.
				if(value==ActiveSelectableControl)
				{
					return;
				}

				if(this==GroupingRoot)
				{
					_activeControl=value;
				}
				else
				{
					GroupingRoot.ActiveSelectableControl=value;
				}
			}
		}

		/// <summary>
		/// Gets the topmost grouping control.  If ExpressinoUIs were nested in
		/// ConditionUIs and nested in ConditionUIs.... the topmost ConditionUI
		/// would be returned.
		/// </summary>
		private GroupableControl GroupingRoot
		{
			get
			{
				GroupableControl root=this;

				// Climbs only while the parent has the same control type and holds us as its right
				// value. A chain of right-nested conditions (or of expressions) therefore shares
				// one root and one active control, while a left-nested group starts its own chain.
				for(;root.ParentUI!=null && 
					root.ParentUI.GetType()==GetType() && 
					((GroupableControl)root.ParentUI).RightValueControl==root;
					root=(GroupableControl)root.ParentUI);
				
				return root;
			}
		}

		#endregion

		#region Initialization 

		/// <summary>
		/// Binds and configures <see cref="GroupableControl"/> and all of it's child controls.  
		/// Part of the control initialization chain.
		/// </summary>
		/// <param name="value">Value to bind control to.</param>
		public override void SetupControls(object value)
		{
			base.SetupControls(value);

			HookupAllMouseEvents(this);
		}
		#endregion

		#region Mouse Event Handling

		/// <summary>
		/// Recursively hookup mouse events for child controls.
		/// </summary>
		/// <param name="parent"><see cref="Control"/> to start recursive search.</param>
		internal void HookupAllMouseEvents(Control parent)
		{
			foreach(Control control in parent.Controls)
			{
				// Nested GroupableControls and everything below them are skipped, so clicks inside
				// a nested group reach that group's handlers and not this one's.
				if(!(control is GroupableControl))
				{
					HookupMouseEvents(control);	
					HookupAllMouseEvents(control);
				}
			}
		}

		/// <summary>
		/// Hookup required mouse events for a non <see cref="GroupableControl"/>
		/// </summary>
		public void HookupMouseEvents(Control control)
		{
			ExceptionHelper.ExceptionIfNull(control,"control");

			//remove first (don't want to double hook)
			control.MouseDown -= new MouseEventHandler(control_MouseDown);
			control.GotFocus -=new EventHandler(control_GotFocus);
			control.DragEnter -= new DragEventHandler(control_DragEnter);

			//now rehook
			control.MouseDown+=new MouseEventHandler(control_MouseDown);
			control.GotFocus +=new EventHandler(control_GotFocus);	
			control.DragEnter += new DragEventHandler(control_DragEnter);
		}

		/// <summary>
		/// Search all grouping parents for a control that has focus.
		/// </summary>
		internal GroupableControl SearchForActiveControlInParents()
		{
			if(ParentUI!=null)
			{
				if(ParentUI is GroupableControl)
				{
					GroupableControl parent=(GroupableControl)ParentUI;
					if(parent == ActiveSelectableControl)
					{
						return parent;
					}
					if(parent.ContainsChild(ActiveSelectableControl))
					{
						return parent;
					}
					else
					{
						return parent.SearchForActiveControlInParents();
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// Determines if this control is a child of child and 
		/// recursively select it's parents if true.
		/// </summary>
		/// <param name="child">Possible child to select</param>
		private bool SelectToChild(GroupableControl child)
		{
			if(this==child)
			{
				_selected=true;
				return true;
			}
			else if(RightValueControl==child)
			{
				// We hold the child directly as our right value, so the child is marked selected
				// too. Its right side is selected only when the right side is its active part.
				_selected=true;
				child._selected=true;
				if(child.ActiveRight)
				{
					child._selectedRight=true;
				}
				return true;
			}
			else if(LeftValueControl is GroupableControl &&
				  (LeftValueControl==child ||  ((GroupableControl)LeftValueControl).ContainsChild(child)))
			{
				_selected=true;
				return true;
			}
			else if( RightValueControl is GroupableControl && 
				   (RightValueControl==child || ((GroupableControl)RightValueControl).ContainsChild(child)))
			{
				this._selected=true;
				((GroupableControl)RightValueControl).SelectToChild(child);
				return true;
			}
			else
				return false;

		}

		/// <summary>
		/// Determines whether this business control is a parent of the child.
		/// </summary>
		/// <param name="child">Business control to see if part of our hierarchy</param>
		/// <returns>True if we are the parent of the child else false</returns>
		internal bool ContainsChild(GroupableControl child)
		{
			// Walks up from the child's parent, so a control never contains itself, and a child
			// without a parent gives false.
			for(IEnvalidateUI parents=child.ParentUI; parents!=null; parents=parents.ParentUI)
			{
				if(parents==this)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Highlights an the path down to the most recent selected control.
		/// </summary>
		public void SelectPathToActiveControl()
		{
			// If an enclosing group's active control was selected more recently, the whole path is
			// redrawn from that group instead, and this call returns without changing anything.
			int priority=GetActiveSelectableControlPriority();

			//find a more innermost control
			for(IEnvalidateUI parent=ParentUI; parent!=null; parent=parent.ParentUI)
			{
				if(parent is GroupableControl)
				{
					if(((GroupableControl)parent).GetActiveSelectableControlPriority() > priority)
					{
						((GroupableControl)parent).SelectPathToActiveControl();
						return;
					}
				}
			}

			//unselect all controls
			UnselectControls((Control)GetRoot());

			if(ActiveSelectableControl!=null && ActiveSelectableControl !=this)
			{
				//see if we contain the active child
				if(SelectToChild(ActiveSelectableControl))
				{
					//check for nested lhs/rhs
					CheckSelectRightBranch(ActiveSelectableControl);
				}
				else
				{
					//see if one of our parents is active
					GroupableControl parent=SearchForActiveControlInParents();

					if(parent!=null)
					{
						parent.SelectToChild(this);
						CheckSelectRightBranch(this);
					}

				}
			}
			else
			{
				// No other active control exists here. Focus on the right value selects the right
				// side, and the left side stays selected only when the right side was not the
				// active one.
				if(ActiveControl==RightValueControl)
				{
					_selectedRight=true;
					if(_activeRight)
					{
						_selected=false;
					}
					else
					{
						_selected=true;
					}
				}
				else
				{
					_selected=true;
					if(_activeRight)
					{
						_selectedRight=true;
					}
					else
					{
						_selectedRight=false;
					}
				}

			}


			// Highlighting starts at the grouping root, so every control in the shared
			// right-nested chain is repainted.
			GroupingRoot.HighlightControls();
		}

		/// <summary>
		/// Gets the relative priority of the most recently selected
		/// control. Last selected = highest priority
		/// </summary>
		/// <returns>Priority.  -1 if control is not selected.</returns>
		public int GetActiveSelectableControlPriority()
		{
			// The priority is the control's index in the static candidate list, shared by all
			// instances. It is -1 when the active control was never promoted or when there is no
			// active control.
			int priority=-1;
			if(_canditateControls.Contains(ActiveSelectableControl))
			{
				priority=_canditateControls.IndexOf(ActiveSelectableControl);
			}

			return priority;
		}

		/// <summary>
		/// Recursivley check on of the parent controls if their
		/// right hand side branch has any controls in it.  Not necessarly strait to the right
		/// </summary>
		/// <param name="control">The controls to check above in the hierarchy</param>
		private void CheckSelectRightBranch(GroupableControl control)
		{
			//if this is not a condition or the current node doesn't lead to the right
			if(!(control.RightValueControl is GroupableControl) && 
					control.ActiveControl==control.RightValueControl)
			{
				control.SelectedRight=true;
			}
		}

		/// <summary>
		/// Recursively unselect this control and it's children
		/// </summary>
		/// <param name="parent"><see cref="Control"/> to search for business controls</param>
		internal void UnselectControls(Control parent)
		{
			foreach(Control child in parent.Controls)
			{
				if(child is GroupableControl)
				{
					UnselectControls(child);
					GroupableControl business=(GroupableControl)child;
					business.Selected=false;
					business.SelectedRight=false;
				}
				else if(child is IEnvalidateUI)
				{
					UnselectControls(child);
				}
			}

			// The starting control is cleared last, after all of its descendants.
			if(parent is GroupableControl)
			{
				((GroupableControl)parent).Selected=false;
				((GroupableControl)parent).SelectedRight=false;
			}
		}

		/// <summary>
		/// Changes a business control's color if selectedRight, selected or
		/// parent is selected.
		/// </summary>
		internal void HighlightControls()
		{
			if(Selected)
			{
				HighlightLeftBranch();
			}
			if(SelectedRight)
			{
				if(RightValueControl!=null)
				{
					RightValueControl.Highlighted=true;
				}
			}

			// Clears this control's highlight only when neither side is selected. A highlight set
			// earlier by a parent's HighlightLeftBranch is left alone otherwise.
			if(!Selected && !SelectedRight)
			{
				Highlighted=false;
			}

			foreach(Control child in Controls)
			{
				if(child is GroupableControl)
				{
					GroupableControl business=(GroupableControl)child;

					// When this control is selected, its left child was already highlighted by
					// HighlightLeftBranch, so there is no recursion into that child.
					if(!(Selected && business == LeftValueControl))
					{
						business.HighlightControls();
					}
				}
			}
		}

		/// <summary>
		/// Determines is this control is part of a group.
		/// </summary>
		/// <returns>True if we are part of a group</returns>
		internal bool IsGrouped()
		{
			if(ParentUI!=null)
			{
				if(ParentUI is GroupableControl)
				{
					GroupableControl parent=(GroupableControl)ParentUI;
					// A control counts as grouped when it is a left value, or when any grouping
					// ancestor is grouped. Holding a right value alone does not count.
					if(parent.LeftValueControl==this || parent.IsGrouped() )
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Highlight the left branch' controls
		/// </summary>
		internal void HighlightLeftBranch()
		{
			foreach(Control child in Controls)
			{
				if(!(child is EnvalidateUIBase))
				{
					SetControlHighlightColour(child);
				}
			}

			if(LeftValueControl!=null)
			{
				LeftValueControl.Highlighted=true;
			}

		}

		#endregion

		#region Menu command event handling

		/// <summary>
		/// Move a logical piece of the <see cref="GroupableControl"/> up the hierarchy
		/// closer to the child value.
		/// </summary>
		protected void HandleMoveUpCommand()
		{
			try
			{
				// All replacements inside this try are one batch edit, so a single undo reverses
				// the whole move. The finally block closes the batch on every exit path.
				UndoChain.BeginBatchEdit();

				//right nested condition
				if(ActiveControl==RightValueControl)
				{
					SwapLeftAndRightValues();
				}
				//move down the conditions
				else if(ParentUI!=null && ParentUI.GetType()==GetType())
				{
					GroupableControl parent=(GroupableControl)ParentUI;

					//clone children for comparisons and dups issues
					object parentValue=Helpers.Clone(parent.Value);
					object thisValue=Helpers.Clone(Value);

					ReplaceRightValue(parentValue,GetRightValue(thisValue));
					ReplaceRightValue(thisValue, parentValue);
					
					parent.ReplaceValueOrChild(thisValue,parent.Value);
				}
			}
			finally
			{
				UndoChain.EndBatchEdit();
			}
		}

		/// <summary>
		/// Swaps the left and right values
		/// </summary>
		private void SwapLeftAndRightValues()
		{
			// The swap is built on a clone, and the original value is swapped out last. For
			// example, "A or B" becomes "B or A".
			object clone=Helpers.Clone(Value);
			object left=GetLeftValue(clone);
			ReplaceLeftValue(clone,GetRightValue(clone));
			ReplaceRightValue(clone,left);
			ReplaceValueOrChild(clone,Value);
		}

		/// <summary>
		/// Move a logical piece of the <see cref="GroupableControl"/> down the hierarchy
		/// closer to the leaf value.
		/// </summary>
		protected void HandleMoveDownCommand()
		{
			try
			{
				UndoChain.BeginBatchEdit();

				//move down the conditions
				if(RightValueControl!=null && RightValueControl.GetType()==GetType())
				{
					GroupableControl child=(GroupableControl)RightValueControl;
					child.HandleMoveUpCommand();
				}
				else if(ActiveControl==LeftValueControl)
				{
					SwapLeftAndRightValues();
				}
			
			}
			finally
			{
				UndoChain.EndBatchEdit();
			}
		}

		/// <summary>
		/// Adds a <see cref="ConditionGroup"/> of something like: condition And (newCondition)
		/// </summary>
		protected void HandleGroupCommand()
		{
			GroupItems(false,false);
		}
		
		/// <summary>
		/// Group the selected items.  So if only the current condition is select add a new condition
		/// between the current condition and your parent.  However if a parent and child are also selected
		/// add a new <see cref="ConditionUI"/> between them.  This work also for <see cref="ExpressionUI"/> 
		/// </summary>
		/// <param name="dryRun">True to just see if the grouping is possible false to actually do the work</param>
		/// <param name="addNot">True to add a <see cref="LogicNot"/></param>
		/// <returns>True if grouping is possible (and done if dryRun == false) false otherwise</returns>
		protected internal bool GroupItems(bool dryRun,bool addNot)
		{	
			// Grouping needs this control to be selected, even in a dry run.
			if(!Selected)
			{
				return false;
			}

			try
			{
				UndoChain.BeginBatchEdit();

				//find topmost grouping object
				GroupableControl parent=this;
				// The top of the selected run climbs through same-type parents while they are
				// selected. The bottom descends through selected same-type right values.
				while(parent.ParentUI!=null && parent.ParentUI.GetType()==GetType() && ((GroupableControl)parent.ParentUI).Selected)
				{
					parent=(GroupableControl)parent.ParentUI;
				}

				//find bottommost one
				object parentValue=parent.Value;
				GroupableControl child=this;
				while(child.RightValueControl!=null && child.RightValueControl.GetType()==GetType() && ((GroupableControl)child.RightValueControl).Selected)
				{
					child=(GroupableControl)child.RightValueControl;
				}

				GroupableControl uiParent=child.ParentUI as GroupableControl;
				// A group needs a grouping parent for the bottom control. Without one, nothing is
				// changed.
				if(uiParent==null)
				{
					return false;
				}

				// A negation applies only to conditions. Expressions cannot take a LogicNot.
				if(addNot && !(parentValue is ICondition))
				{
					return false;
				}

				object grandParentValue=uiParent.Value;
				object childValue=child.Value;

				//can't just group, there's nothing to the right... so group
				//the current node to what we are replaceing
				if(childValue==parentValue || child.RightValueControl==null || (!(child.RightValueControl is GroupableControl) && child.SelectedRight))
				{
					if(parentValue is ICondition)
					{
						if(!dryRun)
						{
							if(addNot)
							{
								parent.ReplaceValueOrChild(new LogicNot((ICondition)parentValue),parentValue);
							}
							else
							{
								parent.ReplaceValueOrChild(new ConditionGroup((ICondition)parentValue),parentValue);
							}
							
						}
						return true;
					}
					else if(parentValue is IValue)
					{
						if(!dryRun)
						{
							parent.ReplaceValueOrChild(new ExpressionGroup((IValue)parentValue),parentValue);
						}

						return true;
					}
				
					return false;
				}
				else
				{
					if(!dryRun)
					{
						// Splices the run out: the bottom's left value takes the run's old place
						// under its parent, then the run (possibly negated) becomes the bottom's
						// left value, and the bottom replaces the top.
						ReplaceRightValue(grandParentValue, GetLeftValue(childValue));
						if(addNot)
						{
							ReplaceLeftValue(childValue,new LogicNot((ICondition)parentValue));
						}
						else
						{
							ReplaceLeftValue(childValue,parentValue);
						}

						parent.ReplaceValueOrChild(childValue,parentValue);

					}

					return true;
				}
			}
			finally
			{
				UndoChain.EndBatchEdit();
			}
		}

		/// <summary>
		/// Ungroup the topmost and bottom most selected controls.
		/// </summary>
		protected void HandleUngroupCommand()
		{
			try
			{
				UndoChain.BeginBatchEdit();

				//find topmost grouping object
				GroupableControl parent=this;
				// Ungroup finds the top of the chain through parents that hold it as their right
				// value, without looking at the selection. It then descends through every
				// same-type right value.
				while(parent.ParentUI!=null && 
					parent.ParentUI.GetType()==GetType() && 
					((GroupableControl)parent.ParentUI).RightValueControl==parent  )
				{
					parent=(GroupableControl)parent.ParentUI;
				}

				//find bottommost one
				GroupableControl child=this;
				while(child.RightValueControl!=null && child.RightValueControl.GetType()==GetType())
				{
					child=(GroupableControl)child.RightValueControl;
				}

				// The top of the chain must have a grouping parent. The cast assumes one exists.
				GroupableControl uiParent=(GroupableControl)parent.ParentUI;
				object	parentValue=parent.Value;
				object	childValue=child.Value;
				object  uiParentValue=uiParent.Value;

				//grand parent's left value should now be our child when we get ungrouped.
				ReplaceLeftValue(uiParentValue, GetRightValue(childValue));
				//our bottom child 'owns' us.
				ReplaceRightValue(childValue,uiParentValue);
				//grandparent replaces our value
				uiParent.ReplaceValueOrChild(parentValue,uiParentValue);

			}
			finally
			{
				UndoChain.EndBatchEdit();
			}
		}

		#endregion

		#region Menu command edit handling

		/// <summary>
		/// Handle menu command for an edit command not handled else where
		/// </summary>
		/// <param name="command">Command to be processed</param>
		internal void HandleGroupEditCommand(ICommand command)
		{
			bool result=false;
			if(command.Text=="Paste")
			{
				// Paste is tried first. A successful paste, or any selection, routes the command
				// to this class; otherwise the base class handles it.
				result=Paste();
			}

			if(!(result || Selected))
			{
				HandleEditCommand(command);
			}
			else
			{
				//Edit menu commands 
				if(command.Text=="Cut")
				{
					Cut();
				}
				else if(command.Text=="Copy")
				{
					Copy();
				}
				else if(command.Text=="Delete")
				{
					EditDelete();
				}

			}
		}


		/// <summary>
		/// Cut a portion of a <see cref="GroupableControl"/>
		/// </summary>
		/// <returns>True if result was handled (doesn't mean success is possible)</returns>
		public override bool Cut()
		{
			// With nothing selected, Cut falls back to the base behaviour for the focused value.
			if(!Selected && !SelectedRight)
			{
				return base.Cut();
			}

			return Cut(true);
		}

		/// <summary>
		/// Cut a portion of a <see cref="GroupableControl"/>
		/// </summary>
		public override bool EditDelete()
		{
			if(!Selected && !SelectedRight)
			{
				return base.EditDelete();
			}

			return Cut(false);
		}

		/// <summary>
		/// Cut a portion of a <see cref="GroupableControl"/>
		/// </summary>
		/// <param name="toClipboard">Copy it to the clipboard</param>
		/// <returns>True if work was done</returns>
		private bool Cut(bool toClipboard)
		{
			try
			{
				UndoChain.BeginBatchEdit();

				//find topmost 
				GroupableControl uiParent=this;
				while(uiParent.ParentUI!=null && 
					uiParent.ParentUI.GetType()==GetType() && 
					((GroupableControl)uiParent.ParentUI).Selected)
				{
					uiParent=(GroupableControl)uiParent.ParentUI;
				}

				//find bottommost one
				GroupableControl child=this;
				while(child.RightValueControl!=null && child.RightValueControl.GetType()==GetType() && ((GroupableControl)child.RightValueControl).Selected)
				{
					child=(GroupableControl)child.RightValueControl;
				}

				GroupableControl grandParent=uiParent.ParentUI as GroupableControl;

				object	topParentValue=uiParent.Value;
				object	bottomChildValue=child.Value;

				// There are three cut cases: only the bottom's right value; a whole run together
				// with its right side, which removes it from the grandparent; or the same with no
				// grandparent, which empties the top.
				if( child.SelectedRight )
				{
					//cut just childs right value
					if(!child.Selected)
					{
						object childsLeftValue=child.LeftValueControl.Value;
						// The left value is cloned before the bottom is changed, and the clone
						// then replaces the bottom, so only the right side remains on the
						// clipboard.
						childsLeftValue=Helpers.Clone(childsLeftValue);
						ReplaceLeftValue(bottomChildValue,null);
						if(toClipboard)
						{
							CopyValueToClipboard(bottomChildValue);
						}
						child.ReplaceValueOrChild(childsLeftValue,child.Value);
					}
					else if(grandParent!=null)
					{
						object gp=Helpers.Clone(grandParent.Value);
						IEnvalidateUI remainingValue;
						//remaining is on left
						if(grandParent.LeftValueControl==uiParent)
						{
							remainingValue=grandParent.RightValueControl;
							ReplaceRightValue(gp,null);
						}
						//remaining is on right
						else
						{
							remainingValue=grandParent.LeftValueControl;
							ReplaceLeftValue(gp,null);
						}
						if(toClipboard)
						{
							CopyValueToClipboard(gp);
						}

						if(grandParent.ParentUI==null)
						{
							grandParent.ReplaceValueOrChild(remainingValue.Value,grandParent.Value);
						}
						else
						{
							((EnvalidateUIBase)grandParent.ParentUI).ReplaceValueOrChild(remainingValue.Value,grandParent.Value);
						}
					}
					else
					{
						if(toClipboard)
						{
							if(child is ConditionUI)
							{
								// A null left value marks the pasted item as a right-hand part
								// when it is pasted back.
								LogicAnd and=new LogicAnd(null,(ICondition)Helpers.Clone(uiParent.Value));
								CopyValueToClipboard(and);
							}
							else if (child is ExpressionUI)
							{
								Add add=new Add(null,(IValue)Helpers.Clone(uiParent.Value));
								CopyValueToClipboard(add);
							}
						}
						uiParent.ReplaceValueOrChild(null,uiParent.Value);
					}
				}
				else
				{
					object rightGrandPa=null;
					if(grandParent!=null)
					{
						rightGrandPa=Helpers.Clone(grandParent.Value);
					}
					// The bottom's right value is detached before copying, so the clipboard holds
					// only the selected run. That right value then takes the run's place.
					object rightRightValue=Helpers.Clone(GetRightValue(bottomChildValue));
					ReplaceRightValue(bottomChildValue,null);
					if(toClipboard)
					{
						CopyValueToClipboard(topParentValue);
					}
					if(rightGrandPa!=null)
					{
						ReplaceRightValue(rightGrandPa,rightRightValue);
						grandParent.ReplaceValueOrChild(rightGrandPa,grandParent.Value);
					}
					else
					{
						uiParent.ReplaceValueOrChild(rightRightValue,uiParent.Value);
					}
				}


				return true;
			}
			finally
			{
				UndoChain.EndBatchEdit();
			}
		}

		/// <summary>
		/// Copy a value the clip board
		/// </summary>
		public override bool Copy()
		{
			// Copy uses the same top and bottom search as Cut, but it ends with the tree in its
			// original shape.
			if(Selected || SelectedRight)
			{
				//find topmost
				GroupableControl uiParent=this;
				while(uiParent.ParentUI!=null && 
					uiParent.ParentUI.GetType()==GetType() && 
					((GroupableControl)uiParent.ParentUI).Selected)
				{
					uiParent=(GroupableControl)uiParent.ParentUI;
				}

				GroupableControl child=this;
				//find bottommost one
				while(child.RightValueControl!=null && child.RightValueControl.GetType()==GetType() && ((GroupableControl)child.RightValueControl).Selected)
				{
					child=(GroupableControl)child.RightValueControl;
				}

				object	parentValue=uiParent.Value;
				object	childValue=child.Value;

				if(child.SelectedRight )
				{
					object valueToCopy=null;

					if(child is ConditionUI)
					{
						if(child.Selected)
						{
							valueToCopy=new LogicAnd(null,(ICondition)parentValue);
						}
						else
						{
							valueToCopy=new LogicAnd(null,(ICondition)child.RightValueControl.Value);
						}
					}
					else if(child is ExpressionUI)
					{
						if(child.Selected)
						{
							valueToCopy=new Add(null,(IValue)parentValue);
						}
						else
						{
							valueToCopy=new Add(null,(IValue)(child.RightValueControl).Value);
						}
					}	
					
					if(valueToCopy!=null)
					{
						CopyValueToClipboard(valueToCopy);
					}
				}
				else
				{
					object rightValueValue=GetRightValue(childValue);
					// The right value is detached only while copying and then put back, even when
					// the clipboard throws, so the clipboard gets the selected run without its
					// tail; both changes are one undo step, which leaves the tree as it was.
					try
					{
						UndoChain.BeginBatchEdit();
						ReplaceRightValue(childValue,null);
						CopyValueToClipboard(parentValue);
					}
					finally
					{
						ReplaceRightValue(childValue,rightValueValue);
						UndoChain.EndBatchEdit();
					}
				}

				return true;
			}

			return base.Copy();
		}

		/// <summary>
		/// Adds a value to the system clip board data object.
		/// </summary>
		/// <param name="value">Value to place in the clip board</param>
		private void CopyValueToClipboard(object value)
		{
			//add result so the valid subtree can be pasted
			//as a value
			object newValue=value;

			// Single values are wrapped in a binary node with a null right value, so Paste always
			// receives a binary node to splice. The text format keeps the unwrapped value.
			if(newValue is ICondition && !(newValue is IBinaryCondition))
			{
				newValue= new LogicAnd((ICondition)newValue,null);
			}
			else if(newValue is IValue && !(newValue is BinaryArithmeticOperatorBase))
			{
				newValue= new Add((IValue)newValue,null);
			}

			// The clipboard is given a copy, taken now, so putting back a right value detached for
			// the copy, or a later edit, does not reach what is pasted.
			IDataObject dataObject=new DataObject();
			dataObject.SetData(GetClipboardFormat().Name,true,Helpers.Clone(newValue));
			dataObject.SetData(DataFormats.Text,true,EnvalidateUIData.GetSerializer().SerializeToString(value));
			// Passing true to SetDataObject keeps the data on the clipboard after the application
			// exits.
			Clipboard.SetDataObject(dataObject,true);
		}

		/// <summary>
		/// Gets a DataFormat (clip board data format) representing 
		/// our business object.
		/// </summary>
		/// <returns>A data format representing a business control</returns>
		private DataFormats.Format GetClipboardFormat()
		{
			// Only ConditionUI and ExpressionUI have a clipboard format. Any other subclass gets
			// null.
			if(this is ConditionUI)
			{
				return _clipboardFormatConditionUI;
			}
			else if(this is ExpressionUI)
			{
				return _clipboardFormatExpressionUI;
			}
			
			return null;
		}

		/// <summary>
		/// Paste an item from the clipboard
		/// </summary>
		/// <returns>True if able to paste else false</returns>
		public override bool Paste()
		{
			try
			{
				UndoChain.BeginBatchEdit();

				// The base paste is given the first chance. Only when it does nothing is the
				// grouping format read.
				if(base.Paste())
				{
					return true;
				}

				IDataObject dataObject=Clipboard.GetDataObject();

				if(dataObject != null && dataObject.GetDataPresent(GetClipboardFormat().Name))
				{
					object value=dataObject.GetData(GetClipboardFormat().Name);

					if(value==null)
					{
						return false;
					}

					object leftValue=null;
					// The current value becomes the host of the splice only when it has the same
					// type as the pasted node. Otherwise leftValue stays null, and the pasted node
					// is attached next to the current value.
					if(Value!=null && Value.GetType()==value.GetType())
					{
						leftValue=Value;
						leftValue=Helpers.Clone(leftValue);
					}

					//now tac on the child at the leaf
					object grandChildValue=value;
					object grandChild=value;
					//find bottommost one
					while(GetRightValue(grandChildValue)!=null && 
						GetRightValue(grandChildValue).GetType()==value.GetType())
					{
						grandChild=grandChildValue;
						grandChildValue=GetRightValue(grandChildValue);
					}

					//we're empty, in which case clean it up and just put it in
					if(Value==null)
					{
						if(GetRightValue(grandChildValue)==null)
						{
							if(grandChildValue!=value)
							{
								ReplaceRightValue(grandChild,GetLeftValue(grandChildValue));
								leftValue=value;
							}
							else
							{
								leftValue=GetLeftValue(grandChildValue);
							}
						}
						else
						{
							if(GetLeftValue(value)==null)
							{
								leftValue=GetRightValue(value);
							}
							else if(GetRightValue(value)==null)
							{
								leftValue=GetLeftValue(value);
							}
						}
					}
					else
					{
						//we're empty, in which case clean it up and just put it in
						if(leftValue==null)
						{
							if(GetRightValue(grandChildValue)==null)
							{
								ReplaceRightValue(grandChild,GetLeftValue(grandChildValue));
								if(grandChildValue!=value)
								{
									ReplaceRightValue(grandChildValue,value);
								}
								ReplaceLeftValue(grandChildValue,Value);
								leftValue=grandChildValue;
							}
							else
							{
								//we are to the right of the nested condition and need to
								//move the grand child to the left and put us to the right.
								if(GetLeftValue(value)==null)
								{
									ReplaceLeftValue(value,Value);
									leftValue=value;
								}
								else if(GetRightValue(value)==null)
								{
									ReplaceRightValue(value,GetLeftValue(value));
									ReplaceLeftValue(value,Value);
									leftValue=value;
								}
							}
						}
						//we're on the right, so grunt
						else if(ActiveControl==RightValueControl)
						{
							if(GetRightValue(grandChildValue)==null)
							{
								ReplaceRightValue(grandChild,GetLeftValue(grandChildValue));
								if(grandChildValue!=value)
								{
									ReplaceRightValue(grandChildValue,value);
								}
								
								ReplaceLeftValue(grandChildValue,GetRightValue(leftValue));
								ReplaceRightValue(leftValue,grandChildValue);
							}
							else
							{
								if(GetLeftValue(value)==null)
								{
									ReplaceLeftValue(value,GetRightValue(leftValue));
									ReplaceRightValue(leftValue,value);
								}
									//we have an and of two and's
								else if(GetRightValue(value)==null)
								{
									ReplaceRightValue(value,GetRightValue(leftValue));
									ReplaceRightValue(leftValue,value);
								}
							}
						}
						//there is a value to the right already
						else
						{
							// The pasted chain is placed as our right value, and it keeps our old
							// right value at its own right end.
							if(GetRightValue(grandChildValue)==null)
							{
								//save the value on the right
								ReplaceRightValue(grandChildValue,GetRightValue(leftValue));
								//place our new nested condition into the right
								ReplaceRightValue(leftValue,value);
							}
							else
							{
								if(GetLeftValue(value)==null)
								{
									object pastedRightValue=GetRightValue(value);
									ReplaceLeftValue(value,GetRightValue(grandChildValue));
									ReplaceRightValue(grandChildValue,value);
									ReplaceRightValue(value,GetRightValue(leftValue));
									ReplaceRightValue(leftValue,pastedRightValue);
								}
								else if(GetRightValue(value)==null)
								{
									//save the value on the right
									ReplaceRightValue(value,GetRightValue(leftValue));
									//place our new nested condition into the right
									ReplaceRightValue(leftValue,value);
								}
							}
						}

					}
					
					// All branches end here. The new tree replaces the current value in one step
					// inside the batch edit.
					ReplaceValueOrChild(leftValue,Value);

					return true;
				}

				return false;
			}
			finally
			{
				UndoChain.EndBatchEdit();
			}
		}

		#region Reflection Hacks
		/// <summary>
		/// Replaces the left nested item with a new value
		/// </summary>
		/// <param name="item"><see cref="ICondition"/> or <see cref="IValue"/></param>
		/// <param name="value">Value to replace it with</param>
		private void ReplaceLeftValue(object item, object value)
		{
			// The old value is read before the assignment, so undo restores it. An item that is
			// not a binary condition or operator is neither changed nor recorded.
			PropertyChangeUndoItem undoItem=new PropertyChangeUndoItem(item,null,value,"LeftValue");

			if(item is IBinaryCondition)
			{
				undoItem.OldValue=((IBinaryCondition)item).LeftValue;
				((IBinaryCondition)item).LeftValue=(ICondition)value;
				UndoChain.AddUndoItem(undoItem);
			}
			else if(item is BinaryArithmeticOperatorBase)
			{
				undoItem.OldValue=((BinaryArithmeticOperatorBase)item).LeftValue;
				((BinaryArithmeticOperatorBase)item).LeftValue=(IValue)value;
				UndoChain.AddUndoItem(undoItem);
			}
		}

		/// <summary>
		/// Replaces the right nested item with a new value
		/// </summary>
		/// <param name="item"><see cref="ICondition"/> or <see cref="IValue"/></param>
		/// <param name="value">Value to replace item with</param>
		private void ReplaceRightValue(object item, object value)
		{
			// Same rule as ReplaceLeftValue: the old right value is captured first, and items that
			// are not binary are ignored.
			PropertyChangeUndoItem undoItem=new PropertyChangeUndoItem(item,null,value,"RightValue");

			if(item is IBinaryCondition)
			{
				undoItem.OldValue=((IBinaryCondition)item).RightValue;
				((IBinaryCondition)item).RightValue=(ICondition)value;
				UndoChain.AddUndoItem(undoItem);
			}
			else if(item is BinaryArithmeticOperatorBase)
			{
				undoItem.OldValue=((BinaryArithmeticOperatorBase)item).RightValue;
				((BinaryArithmeticOperatorBase)item).RightValue=(IValue)value;
				UndoChain.AddUndoItem(undoItem);
			}
		}

		/// <summary>
		/// Gets the left most nested item
		/// </summary>
		/// <param name="item"><see cref="ICondition"/> or <see cref="IValue"/></param>
		/// <returns>The left nested item or null if not applicable</returns>
		private object GetLeftValue(object item)
		{
			if(item is IBinaryCondition)
			{
				return ((IBinaryCondition)item).LeftValue;
			}
			else if(item is BinaryArithmeticOperatorBase)
			{
				return ((BinaryArithmeticOperatorBase)item).LeftValue;
			}

			// Null means either "not a binary node" or an empty side. Callers cannot tell the two
			// apart.
			return null;
		}

		/// <summary>
		/// Gets the right most nested item
		/// </summary>
		/// <param name="item"><see cref="ICondition"/> or <see cref="IValue"/></param>
		/// <returns>The right nested item or null if not applicable</returns>
		private object GetRightValue(object item)
		{
			if(item is IBinaryCondition)
			{
				return ((IBinaryCondition)item).RightValue;
			}
			else if(item is BinaryArithmeticOperatorBase)
			{
				return ((BinaryArithmeticOperatorBase)item).RightValue;
			}

			return null;
		}
		#endregion

		#endregion
	
		#region Event Handling

		/// <summary>
		/// Handles a click on any contorls nested in a <see cref="ConditionUI"/>
		/// or <see cref="ExpressionUI"/>.  This event bubbles up the control hierarchy.
		/// </summary>
		private void control_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left)
			{
				// Only a left click with Shift extends the selection. Plain clicks are handled
				// through GotFocus.
				if((ModifierKeys & Keys.Shift)!=0)
				{
					//user has clicked us with shift key down
					SelectPathToActiveControl();
				}
			}
		}

		private void control_GotFocus(object sender, System.EventArgs e)
		{
			SetActiveSelectableControl();
		}
		/// <summary>
		/// Sets the current selectable control for adding new Envalidation logic comparisons
		/// </summary>
		public void SetActiveSelectableControl()
		{
			if( ActiveSelectableControl!=this )
			{
				SetActiveRight();
			}
		
			// While Shift is held, the active control does not change. A shift-click then extends
			// the selection through control_MouseDown instead of moving it.
			if((ModifierKeys & Keys.Shift)==0)
			{
				ActiveSelectableControl=this;

				//if there are parents with lower priority promote them as well!
				HandleCandidatesPromotions();
				SetActiveRight();

				// A right click keeps the current selection, so a context menu can act on it.
				if((MouseButtons & MouseButtons.Right) != MouseButtons.Right)
				{
					//unselect all controls
					UnselectControls((Control)GetRoot());
				}
			}
		}

		/// <summary>
		/// Rehighlights the candidate active selectable control so that it has the 
		/// highest relative priority.  Also recursivley rehighlights parents.
		/// </summary>
		private void HandleCandidatesPromotions()
		{
			//find top most parent promote it first so it get's def higher
			//precedence
			for(IEnvalidateUI current=this;current!=null;current=current.ParentUI)
			{
				GroupableControl uiParent=current.ParentUI as GroupableControl;
				if(uiParent!=null && uiParent.RightValueControl!=current)
				{
					uiParent.SetActiveSelectableControl();
					break;
				}
			}

			//if the active selectable is a candidate, make it as high priority as we can	
			if(_canditateControls.Contains(this))
			{
				_canditateControls.Remove(this);
			}
			_canditateControls.Add(this);

		}

		/// <summary>
		/// Determines if we have linkage (are the right node of a parent condition)
		/// to an item on the right and activates condition.
		/// </summary>
		/// <returns>True if we activate an right side condition</returns>
		private bool SetActiveRight()
		{
			// The right side is active only when the focused child is the right value control.
			if(ActiveControl==RightValueControl)
			{
				_activeRight=true;
			}
			else
			{
				_activeRight=false;
			}

			return _activeRight;
		}

		/// <summary>
		/// Handles the drag over event for a contained validate line control.
		/// </summary>
		private void control_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Dragging over a line redraws the selection path so the drop target is shown.
			SelectPathToActiveControl();
		}
		#endregion
	}
}

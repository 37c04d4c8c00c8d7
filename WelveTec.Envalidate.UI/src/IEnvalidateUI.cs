/*
 * Contract shared by the editor controls that each show part of a condition tree. A control gets
 * its value through Display or SetupControls, lays out its children and reports edits through
 * ValueChanged. Controls link through ParentUI up to GetRoot. A command is passed to
 * PreviewCommand for highlighting and to HandleCommand to carry it out. Edit operations share an
 * UndoChain.
 */
namespace WelveTec.Envalidate.UI
{
    using System;
    using System.Collections;

    using WelveTec.Envalidate.UI.DisplayInfo;
    using WelveTec.Utilities.Undo;

    /// <summary>
    /// Summary description for IEnvalidateUI.
    /// </summary>
    public interface IEnvalidateUI
    {
        #region UI Setup - Methods

        void Display(object value);
        void SetupControls(object value);
        void LayoutControls ();

        #endregion
     
        #region UI Setup - Properties

        int MinimumWidth { get; }

        #endregion

        #region Command - Methods

        IList GetCommands();
        /// <summary>
        /// ConditionUI returns false here for a command it does not recognise.
        /// </summary>
        bool HandleCommand(ICommand command);
        bool PreviewCommand(ICommand command);

        #endregion

        #region Highlight - Properties

        bool Highlighted { get ;set ; }       

        #endregion

        #region Misc Properties

        bool IsRoot { get; }
        IEnvalidateUI GetRoot();
        
        EnvalidateUIData UIData { get ; }
        IEnvalidateUI ParentUI { get ; }
        object Value { get ; }
        #endregion 

        #region Events

        event EventHandler ValueChanged;

        #endregion
        #region Display Info

        /// <summary>
        /// Lets a parent give layout details for one child; ConditionUI returns null.
        /// </summary>
        DisplayInfoRecord GetDisplayInfo (IEnvalidateUI child); 

        #endregion
        #region Edit Methods

        bool Cut();
        bool Copy();
        bool Paste();
        bool EditDelete();

        UndoChain UndoChain { get; set; }

        #endregion
    }
}

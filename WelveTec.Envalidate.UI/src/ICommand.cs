/*
 * Contract for a menu command tied to an owning IEnvalidateUI; ConditionUI dispatches by comparing
 * Text, so those strings act as keys.
 */
namespace WelveTec.Envalidate.UI
{
    /// <summary>
    /// Summary description for ICommand.
    /// </summary>
    public interface ICommand
    {
        string	Text { get ; set; } 
        IEnvalidateUI		Owner 	{ get; set ; }
        object	Data 	{ get ; set; }
        bool Enabled { get; set ; }
        bool Checked { get ; set ; }
        void Execute();
    }
}

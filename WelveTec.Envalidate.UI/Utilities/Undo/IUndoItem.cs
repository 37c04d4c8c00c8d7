namespace WelveTec.Utilities.Undo
{
	/// <summary>
	/// One reversible edit held by an <see cref="UndoChain"/>.
	/// </summary>
	public interface IUndoItem
	{
		/// <summary>
		/// Gets or sets what the edit belongs to, such as the rule being edited.
		/// </summary>
		object Tag { get; set; }

		/// <summary>
		/// Reverses the edit.
		/// </summary>
		void Undo();

		/// <summary>
		/// Applies the edit again after it was undone.
		/// </summary>
		void Redo();
	}
}

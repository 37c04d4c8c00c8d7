using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// Prints the text of a hidden <see cref="System.Windows.Forms.RichTextBox"/>, filled by the
	/// caller, in the box's font over as many pages as it needs.
	/// </summary>
	public class RichTextBoxPrinter : PrintDocument
	{
		private RichTextBox _richTextBox = new RichTextBox();
		/// <summary>
		/// Index of the first character not yet printed.
		/// </summary>
		private int _nextCharacter;

		#region Properties

		/// <summary>
		/// The box holding the text to print.
		/// </summary>
		public RichTextBox RichTextBox
		{
			get { return _richTextBox; }
		}

		#endregion

		#region Printing

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			_nextCharacter = 0;
		}

		/// <summary>
		/// Prints as much of the remaining text as fits within the margins.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			string text = _richTextBox.Text.Substring(_nextCharacter);
			int charactersFitted;
			int linesFilled;
			e.Graphics.MeasureString(text, _richTextBox.Font, e.MarginBounds.Size, StringFormat.GenericDefault, out charactersFitted, out linesFilled);
			e.Graphics.DrawString(text.Substring(0, charactersFitted), _richTextBox.Font, Brushes.Black, e.MarginBounds, StringFormat.GenericDefault);
			_nextCharacter += charactersFitted;
			e.HasMorePages = charactersFitted > 0 && _nextCharacter < _richTextBox.Text.Length;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_richTextBox.Dispose();
			base.Dispose(disposing);
		}
	}
}

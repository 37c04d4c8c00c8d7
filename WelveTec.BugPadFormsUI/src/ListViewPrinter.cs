using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// Prints a list view as shown: a title, then the visible columns in their screen order and
	/// proportions, with the header repeated on every page.
	/// </summary>
	public class ListViewPrinter : PrintDocument
	{
		private ListView _listView;
		private string _titleText = "";
		/// <summary>
		/// Index of the first list item not yet printed.
		/// </summary>
		private int _nextItem;

		/// <summary>
		/// Creates a printer for the given list view.
		/// </summary>
		/// <param name="listView">The list view to print.</param>
		public ListViewPrinter(ListView listView)
		{
			_listView = listView;
		}

		#region Properties

		/// <summary>
		/// The title printed at the top of every page.
		/// </summary>
		public string TitleText
		{
			get { return _titleText; }
			set { _titleText = value; }
		}

		#endregion

		#region Printing

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			_nextItem = 0;
		}

		/// <summary>
		/// Prints the title, the column headers and as many of the remaining items as fit.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			Graphics g = e.Graphics;
			Rectangle bounds = e.MarginBounds;
			float top = bounds.Top;
			using (Font titleFont = new Font(_listView.Font.FontFamily, _listView.Font.Size * 1.5f, FontStyle.Bold))
			{
				g.DrawString(_titleText, titleFont, Brushes.Black, bounds.Left, top);
				top += titleFont.GetHeight(g) * 1.5f;
			}

			// Columns in their on-screen order, widths scaled so that all of them fill the page.
			ColumnHeader[] columns = new ColumnHeader[_listView.Columns.Count];
			int totalWidth = 0;
			foreach (ColumnHeader column in _listView.Columns)
			{
				columns[column.DisplayIndex] = column;
				totalWidth += column.Width;
			}
			float scale = totalWidth > 0 ? (float)bounds.Width / totalWidth : 0;
			float rowHeight = _listView.Font.GetHeight(g) + 2;

			string[] texts = new string[columns.Length];
			for (int i = 0; i < columns.Length; i++)
				texts[i] = columns[i].Text;
			using (Font headerFont = new Font(_listView.Font, FontStyle.Bold))
				DrawRow(g, headerFont, columns, texts, scale, bounds.Left, top, rowHeight);
			top += rowHeight;
			g.DrawLine(Pens.Black, bounds.Left, top, bounds.Right, top);
			top += 2;

			while (_nextItem < _listView.Items.Count && top + rowHeight <= bounds.Bottom)
			{
				ListViewItem item = _listView.Items[_nextItem];
				for (int i = 0; i < columns.Length; i++)
					texts[i] = columns[i].Index < item.SubItems.Count ? item.SubItems[columns[i].Index].Text : "";
				DrawRow(g, _listView.Font, columns, texts, scale, bounds.Left, top, rowHeight);
				top += rowHeight;
				_nextItem++;
			}
			e.HasMorePages = _nextItem < _listView.Items.Count;
		}

		/// <summary>
		/// Draws one line of cells, each cut short to its column's width.
		/// </summary>
		private static void DrawRow(Graphics g, Font font, ColumnHeader[] columns, string[] texts, float scale, float left, float top, float height)
		{
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.Trimming = StringTrimming.EllipsisCharacter;
				for (int i = 0; i < columns.Length; i++)
				{
					float width = columns[i].Width * scale;
					g.DrawString(texts[i], font, Brushes.Black, new RectangleF(left, top, width, height), format);
					left += width;
				}
			}
		}

		#endregion
	}
}

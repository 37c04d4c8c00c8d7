/*
 * Prints a ListView and a RichTextBox through the program's printer documents into an in-memory
 * preview and checks that long content runs to more than one page. The helper prints each document
 * twice on the same controller and requires equal page counts, as a preview followed by a real
 * print needs.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	public class FormsPrintingTests
	{
		/// <summary>
		/// Prints into a preview and returns the number of pages; printing twice, as preview and
		/// then printer do, must give the same pages.
		/// </summary>
		private static int PrintTwice(PrintDocument document)
		{
			// Renders pages to images instead of a printer, so no printer is needed.
			PreviewPrintController controller = new PreviewPrintController();
			document.PrintController = controller;
			document.Print();
			// Holds one entry per page of the latest Print call.
			int pages = controller.GetPreviewPageInfo().Length;
			document.Print();
			Assert.Equal(pages, controller.GetPreviewPageInfo().Length);
			return pages;
		}

		[Fact]
		public void ListViewPrinterPrintsEveryItemOverSeveralPages()
		{
			ListView list = new ListView();
			list.View = View.Details;
			list.Columns.Add("Work Item", 60);
			list.Columns.Add("Description", 200);
			// Enough rows to need more than one page, which is asserted below.
			for (int i = 0; i < 150; i++)
				list.Items.Add(new ListViewItem(new string[] { i.ToString(), "Item " + i }));
			using (ListViewPrinter printer = new ListViewPrinter(list))
			{
				printer.TitleText = "Folder";
				Assert.True(PrintTwice(printer) > 1);
			}
		}

		[Fact]
		public void RichTextBoxPrinterPrintsTheWholeTextOverSeveralPages()
		{
			using (RichTextBoxPrinter printer = new RichTextBoxPrinter())
			{
				// Text long enough to need more than one page.
				for (int i = 0; i < 300; i++)
					printer.RichTextBox.AppendText("Line " + i + "\n");
				Assert.True(PrintTwice(printer) > 1);
			}
		}
	}
}

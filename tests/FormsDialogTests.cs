using System;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	// The preferences it sets are shared with the tests that log in.
	[Collection("LocalDataProvider")]
	public class FormsDialogTests
	{
		[Fact]
		public void SynchFileFormOffersChangesSinceTheLastExport()
		{
			DateTime lastExport = Preferences.Instance.LastSynchFileExport;
			try
			{
				Preferences.Instance.LastExportSynchFileName = "changes.xml";
				Preferences.Instance.LastSynchFileExport = new DateTime(2024, 5, 6, 7, 8, 9);
				using (SynchFileForm form = new SynchFileForm())
				{
					Assert.Equal("changes.xml", form.FileName);
					Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), form.FromDate);
					// Moving the offline store asks for a new file.
					form.MoveOfflineDatabase("store.sdf");
					Assert.Equal("", form.FileName);
				}
				// Never exported: everything goes into the file.
				Preferences.Instance.LastSynchFileExport = DateTime.MinValue;
				using (SynchFileForm form = new SynchFileForm())
					Assert.Equal(DateTime.MinValue, form.FromDate);
			}
			finally
			{
				Preferences.Instance.LastSynchFileExport = lastExport;
			}
		}
	}
}

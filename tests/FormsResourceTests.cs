using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	public class FormsResourceTests
	{
		[Fact]
		public void ConnectionIconsLoad()
		{
			Assert.NotNull(BugPadDetailsForm.GetIconFromResource("WelveTec.BugPadFormsUI.Icons.ConnectConnected.ico"));
			Assert.NotNull(BugPadDetailsForm.GetIconFromResource("WelveTec.BugPadFormsUI.Icons.ConnectDisconnect.ico"));
		}

		/// <summary>
		/// The designer code names every image of its image lists, which fails on a list with
		/// fewer images, and reads the icons as Icon.
		/// </summary>
		[Theory]
		[InlineData("BugPadMainForm", "workItemImageList.ImageStream", 7)]
		[InlineData("BugPadMainForm", "folderImageList.ImageStream", 3)]
		[InlineData("BugPadMainForm", "connectionImageList.ImageStream", 3)]
		[InlineData("PreferencesForm", "workItemImageList.ImageStream", 7)]
		public void FormImageListsHoldTheImagesTheirFormsName(string form, string key, int count)
		{
			ResourceManager resources = new ResourceManager("WelveTec.BugPadFormsUI." + form, typeof(SynchPolicy).Assembly);
			ImageList list = new ImageList();
			list.ImageStream = (ImageListStreamer)resources.GetObject(key);
			Assert.Equal(count, list.Images.Count);
			Assert.IsType<Icon>(resources.GetObject("$this.Icon"));
		}
	}
}

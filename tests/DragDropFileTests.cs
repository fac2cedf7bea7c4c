using System.Windows.Forms;
using NUnit.Framework;

namespace RFSExplorer
{
	/// <summary>
	/// Tests of the data object that a drag of the temporary copies carries.
	/// </summary>
	[TestFixture]
	public class DragDropFileTests
	{
		[Test]
		public void FileDrop_Test()
		{
			string[] fileNames = {"/tmp/File.txt", "/tmp/Docs"};
			IDataObject data = new DragDropFile(fileNames);

			Assert.IsTrue(data.GetDataPresent(DataFormats.FileDrop));
			Assert.AreEqual(fileNames, data.GetData(DataFormats.FileDrop));
			Assert.IsNull(data.GetData(DataFormats.Text));
			Assert.IsFalse(((IDataObject) new DragDropFile(new string[0])).GetDataPresent(DataFormats.FileDrop));
		}

		[Test]
		[ExpectedException(typeof(System.Exception))]
		public void SetData_Test()
		{
			new DragDropFile(new string[0]).SetData("read-only");
		}
	}
}

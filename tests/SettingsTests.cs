/*
 * Tests the Settings object against a fresh folder under the system temp path, which SetUp makes
 * and TearDown removes. One test writes every setting to config.xml in that folder, blanks them
 * and loads them back. Another walks the required-settings check through its failing and passing
 * cases. A third checks the start info built for rfstool.
 */
using System.IO;
using NUnit.Framework;

namespace RFSExplorer
{
	/// <summary>
	/// Tests of the XML settings file and the checks made before rfstool is run.
	/// </summary>
	[TestFixture]
	public class SettingsTests
	{
		private string folder;

		[SetUp]
		public void SetUp()
		{
			// Each test gets a new, randomly named folder, so config.xml and rfstool.exe from one
			// test are not seen by another.
			folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
		}

		[TearDown]
		public void TearDown()
		{
			// Recursive delete is needed because tests leave config.xml or rfstool.exe inside;
			// without it Directory.Delete throws on a non-empty folder.
			Directory.Delete(folder, true);
		}

		[Test]
		public void WriteThenLoadSettings_Test()
		{
			Settings settings = Settings.GetInstance();
			settings.SetConfigFile(Path.Combine(folder, "config.xml"));
			settings.RFSToolPath = "/opt/rfstool";
			settings.TemporaryDirectory = "/tmp/rfs";
			settings.MainForm_TreeView_Width = 201;
			settings.MainForm_ListView_LastMod_Width = 51;
			settings.MainForm_ListView_Perm_Width = 52;
			settings.MainForm_ListView_Name_Width = 53;
			settings.MainForm_ListView_Size_Width = 54;
			settings.MainForm_ListView_View = "Details";
			settings.WriteSettings();

			// Every value is blanked before loading, so the asserts can only pass if the values
			// came back from the file.
			settings.RFSToolPath = settings.TemporaryDirectory = settings.MainForm_ListView_View = "";
			settings.MainForm_TreeView_Width = settings.MainForm_ListView_LastMod_Width = 0;
			settings.MainForm_ListView_Perm_Width = settings.MainForm_ListView_Name_Width = settings.MainForm_ListView_Size_Width = 0;
			settings.LoadSettings(Path.Combine(folder, "config.xml"));

			Assert.AreEqual("/opt/rfstool", settings.RFSToolPath);
			Assert.AreEqual("/tmp/rfs", settings.TemporaryDirectory);
			Assert.AreEqual(201, settings.MainForm_TreeView_Width);
			Assert.AreEqual(51, settings.MainForm_ListView_LastMod_Width);
			Assert.AreEqual(52, settings.MainForm_ListView_Perm_Width);
			Assert.AreEqual(53, settings.MainForm_ListView_Name_Width);
			Assert.AreEqual(54, settings.MainForm_ListView_Size_Width);
			Assert.AreEqual("Details", settings.MainForm_ListView_View);
		}

		[Test]
		public void AreRequiredSettingsValid_Test()
		{
			Settings settings = Settings.GetInstance();
			string error;
			// The tool path is a folder with no rfstool.exe yet, while the temporary directory is
			// valid, so only the tool check can fail.
			settings.RFSToolPath = folder;
			settings.TemporaryDirectory = folder;
			Assert.IsFalse(settings.AreRequiredSettingsValid(out error));
			StringAssert.StartsWith("The RFS tool exe was not found", error);

			// An empty file named rfstool.exe is enough for the tool check; the temporary
			// directory then points at a folder that was never made.
			File.WriteAllText(Path.Combine(folder, "rfstool.exe"), "");
			settings.TemporaryDirectory = Path.Combine(folder, "missing");
			Assert.IsFalse(settings.AreRequiredSettingsValid(out error));
			StringAssert.StartsWith("The temporary directory does not exist", error);

			settings.TemporaryDirectory = folder;
			Assert.IsTrue(settings.AreRequiredSettingsValid(out error));
			Assert.AreEqual("", error);
		}

		[Test]
		public void GetRFSToolStartInfo_Test()
		{
			Settings settings = Settings.GetInstance();
			settings.RFSToolPath = "/opt/first";
			// The expected FileName is the tool folder, a backslash and rfstool.exe, so /opt/first
			// gives /opt/first\rfstool.exe.
			Assert.AreEqual(@"/opt/first\rfstool.exe", settings.GetRFSToolStartInfo().FileName);
			Assert.IsTrue(settings.GetRFSToolStartInfo().RedirectStandardOutput);

			// A changed path is taken up by the same start info.
			settings.RFSToolPath = "/opt/second";
			Assert.AreEqual(@"/opt/second\rfstool.exe", settings.GetRFSToolStartInfo().FileName);
		}
	}
}

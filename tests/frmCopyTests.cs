/*
 * Runs the copy dialog against rfstool. SetUp builds a partition folder for 1.0 holding
 * pub/File.txt and pub/Docs/Readme.txt, and makes an empty temporary directory. It then points
 * RFSTOOL_DISKS and the settings at these folders. Each test starts the form and pumps messages
 * with WaitFor until a status, the Close caption or an rfstool process appears. It then checks the
 * list statuses, the copied files, and what deleting the copies leaves behind. The tests that
 * block rfstool on a FIFO need mkfifo and /proc.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace RFSExplorer
{
	/// <summary>
	/// Tests of the copy dialog, run against the rfstool stand-in that the build puts beside the
	/// tests. The partition 1.0 is a folder made for each test.
	/// </summary>
	[TestFixture]
	public class frmCopyTests
	{
		private string folder;
		private string partition;
		private string temporaryDirectory;

		[SetUp]
		public void SetUp()
		{
			folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			// The field holds the pub folder, not the partition root: rfstool joins disks/1.0 with
			// a source such as /pub/File.txt to reach disks/1.0/pub/File.txt.
			partition = Path.Combine(folder, "disks/1.0/pub");
			temporaryDirectory = Path.Combine(folder, "temp");
			Directory.CreateDirectory(Path.Combine(partition, "Docs"));
			Directory.CreateDirectory(temporaryDirectory);
			File.WriteAllText(Path.Combine(partition, "File.txt"), "file");
			File.WriteAllText(Path.Combine(partition, "Docs/Readme.txt"), "readme");

			// rfstool processes started by the form inherit this variable and read the partitions
			// from this folder.
			Environment.SetEnvironmentVariable("RFSTOOL_DISKS", Path.Combine(folder, "disks"));
			Settings.GetInstance().RFSToolPath = AppDomain.CurrentDomain.BaseDirectory;
			Settings.GetInstance().TemporaryDirectory = temporaryDirectory;
		}

		[TearDown]
		public void TearDown()
		{
			Directory.Delete(folder, true);
		}

		[Test]
		public void Copy_Test()
		{
			frmCopy form = Start(new RFSObject(RFSObjectType.File, 1, 0, "File.txt", "File.txt", "/pub/File.txt"),
				new RFSObject(RFSObjectType.Directory, 1, 0, "Docs", "Docs", "/pub/Docs"));
			// The Cancel button reading "Close" is the sign that every object has been handled.
			WaitFor(delegate { return Find(form, "cmdCancel").Text == "Close"; });

			ListView list = (ListView) Find(form, "lvwMain");
			Assert.AreEqual("Finished", list.Items[0].SubItems[1].Text);
			Assert.AreEqual("Finished", list.Items[1].SubItems[1].Text);
			Assert.AreEqual("file", File.ReadAllText(Path.Combine(temporaryDirectory, "File.txt")));
			Assert.AreEqual("readme", File.ReadAllText(Path.Combine(temporaryDirectory, "Docs/Readme.txt")));

			Control panel = Find(form, "pnlFinished");
			Assert.IsTrue(panel.Visible);
			Click(form, "cmdHideFinishedPanel");
			Assert.IsFalse(panel.Visible);
			Click(form, "cmdHideFinishedPanel");
			Assert.IsTrue(panel.Visible);

			Click(form, "cmdCloseAndDeleteFiles");
			Assert.IsTrue(form.IsDisposed);
			Assert.IsEmpty(Directory.GetFileSystemEntries(temporaryDirectory));
		}

		[Test]
		public void Cancel_Test()
		{
			// Copying a FIFO blocks until rfstool is killed.
			Process.Start("mkfifo", Path.Combine(partition, "Pipe")).WaitForExit();
			frmCopy form = Start(new RFSObject(RFSObjectType.File, 1, 0, "File.txt", "File.txt", "/pub/File.txt"),
				new RFSObject(RFSObjectType.File, 1, 0, "Pipe", "Pipe", "/pub/Pipe"));
			ListView list = (ListView) Find(form, "lvwMain");
			// Waiting for the second item's status and a live rfstool means the cancel arrives
			// while rfstool is blocked on the FIFO.
			WaitFor(delegate { return list.Items[1].SubItems[1].Text == "rfstool is copying..." && RfstoolIsRunning(); });

			Click(form, "cmdCancel");
			WaitFor(delegate { return Find(form, "cmdCancel").Text == "Close"; });
			Assert.AreEqual("Process cancelled!", list.Items[1].SubItems[1].Text);
			WaitFor(delegate { return ! RfstoolIsRunning(); });
			// File.txt was copied before the cancel, so its copy stays until the form closes.
			Assert.IsTrue(File.Exists(Path.Combine(temporaryDirectory, "File.txt")));

			// The button now reads Close; pressing it disposes the form and removes the copies.
			Click(form, "cmdCancel");
			Assert.IsTrue(form.IsDisposed);
			Assert.IsEmpty(Directory.GetFileSystemEntries(temporaryDirectory));
		}

		[Test]
		public void CopyRoot_Test()
		{
			// The root has an empty name; its copy and its deletion stay inside the temporary directory.
			string other = Path.Combine(temporaryDirectory, "Other.txt");
			File.WriteAllText(other, "other");
			frmCopy form = Start(new RFSObject(RFSObjectType.Directory, 1, 0, "", "", "/"));
			WaitFor(delegate { return Find(form, "cmdCancel").Text == "Close"; });
			// The root's copy lands under a folder named "_" inside the temporary directory.
			Assert.AreEqual("file", File.ReadAllText(Path.Combine(temporaryDirectory, "_/pub/File.txt")));

			Click(form, "cmdCloseAndDeleteFiles");
			// Only the file that was already there survives, so the deletion removed just the
			// root's copy.
			Assert.AreEqual(new string[] {other}, Directory.GetFileSystemEntries(temporaryDirectory));
		}

		[Test]
		public void CloseWhileCopying_Test()
		{
			Process.Start("mkfifo", Path.Combine(partition, "Pipe")).WaitForExit();
			frmCopy form = Start(new RFSObject(RFSObjectType.File, 1, 0, "Pipe", "Pipe", "/pub/Pipe"));
			WaitFor(RfstoolIsRunning);

			// Closing the form while rfstool blocks must end the process and leave no copies.
			form.Close();
			WaitFor(delegate { return ! RfstoolIsRunning(); });
			Assert.IsEmpty(Directory.GetFileSystemEntries(temporaryDirectory));
		}

		private static frmCopy Start(params RFSObject[] objects)
		{
			frmCopy form = new frmCopy(new ArrayList(objects));
			form.Show();
			return form;
		}

		private static Control Find(Form form, string name)
		{
			return form.Controls.Find(name, true)[0];
		}

		private static void Click(Form form, string name)
		{
			((Button) Find(form, name)).PerformClick();
			// Runs queued messages so the click's effects are visible to the next assert.
			Application.DoEvents();
		}

		/// <summary>
		/// Whether an rfstool process copies into this test's temporary directory.
		/// </summary>
		private bool RfstoolIsRunning()
		{
			// Each process has a directory under /proc, and its cmdline holds its arguments, which
			// include the copy target inside the temporary directory.
			foreach (string process in Directory.GetDirectories("/proc"))
			{
				try
				{
					// Entries without a cmdline, or a process that exits mid-read, throw an
					// IOException and are skipped.
					if (File.ReadAllText(process + "/cmdline").Contains(temporaryDirectory))
					{
						return true;
					}
				}
				catch (IOException)
				{
				}
			}
			return false;
		}

		/// <summary>
		/// Pumps the form's messages until the condition holds, for 30 seconds at the most.
		/// </summary>
		private static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (! condition())
			{
				// Fails the test with "Timed out" once the 30-second deadline passes.
				Assert.Less(DateTime.Now, end, "Timed out");
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}
	}
}

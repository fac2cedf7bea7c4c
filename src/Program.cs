using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace RFSExplorer
{
	/// <summary>
	/// The start of the application.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Loads the settings, then copies the objects named on the command line or, with nothing
		/// to copy, shows the about box. The settings are saved when it ends.
		/// </summary>
		/// <param name="args">&lt;drive&gt;.&lt;partition&gt; &lt;path&gt; [&lt;path&gt;...], for example
		/// 1.0 /pub/File.txt /pub/Docs/. A path that ends in "/" is a directory.</param>
		[STAThread]
		static void Main(string[] args)
		{
			Settings settings = Settings.GetInstance();
			settings.LoadSettings(Path.Combine(Application.StartupPath, "config.xml"));

			if (args.Length < 2)
			{
				Application.Run(new frmAbout());
			}
			else
			{
				string error;
				if (! settings.AreRequiredSettingsValid(out error))
				{
					MessageBox.Show(error);
				}
				else
				{
					string[] driveAndPartition = args[0].Split('.');
					int driveNumber = int.Parse(driveAndPartition[0]);
					int partitionNumber = int.Parse(driveAndPartition[1]);

					ArrayList objectsToCopy = new ArrayList();
					for (int current = 1; current < args.Length; current++)
					{
						RFSObjectType objectType = args[current].EndsWith("/") ? RFSObjectType.Directory : RFSObjectType.File;
						string absolutePath = args[current].TrimEnd('/');
						string name = absolutePath.Substring(absolutePath.LastIndexOf('/') + 1);
						objectsToCopy.Add(new RFSObject(objectType, driveNumber, partitionNumber, name, name, absolutePath));
					}
					Application.Run(new frmCopy(objectsToCopy));
				}
			}

			settings.WriteSettings();
		}
	}
}

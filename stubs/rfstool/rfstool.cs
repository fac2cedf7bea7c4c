// Stand-in for rfstool, the command-line program that reads ReiserFS partitions off a Windows
// machine's disks; no machine here has one and no registry serves it. It does what frmCopy asks
// and nothing else: "cp -p<drive>.<partition> <source> <target>" copies the file, or the folder
// with all that is in it, at <source> to <target>. The partition <drive>.<partition> is the
// folder of that name under the folder that the environment variable RFSTOOL_DISKS names.
using System;
using System.IO;

namespace RFSTool
{
	/// <summary>
	/// The stand-in's start.
	/// </summary>
	public class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 4 || args[0] != "cp" || ! args[1].StartsWith("-p"))
			{
				Console.Error.WriteLine("Usage: rfstool cp -p<drive>.<partition> <source> <target>");
				return 1;
			}

			string partition = Path.Combine(Environment.GetEnvironmentVariable("RFSTOOL_DISKS") ?? "", args[1].Substring(2));
			string source = partition + "/" + args[2].TrimStart('/');
			if (File.Exists(source))
			{
				File.Copy(source, args[3], true);
			}
			else if (Directory.Exists(source))
			{
				CopyDirectory(source, args[3]);
			}
			else
			{
				Console.Error.WriteLine("No such file or directory: " + args[2]);
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Copies a folder with all that is in it.
		/// </summary>
		private static void CopyDirectory(string source, string target)
		{
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
			{
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
			}
			foreach (string directory in Directory.GetDirectories(source))
			{
				CopyDirectory(directory, Path.Combine(target, Path.GetFileName(directory)));
			}
		}
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Xml;
using Shell32;

namespace RFSExplorer
{
	/// <summary>
	/// This class is responsible for maintaining the application settings.
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// The lazy creation is not locked, so the first call should come from the UI thread.
		/// </summary>
		private static Settings onlyInstance = null;
		private string configFilename = "";

		/// <summary>
		/// Creates or gives the pointer to the one and only Settings object.
		/// </summary>
		/// <returns>Returns a Settings object.</returns>
		public static Settings GetInstance()
		{
			if (onlyInstance == null)
			{
				onlyInstance = new Settings();
			}
			return onlyInstance;
		}

		// Form Settings
		public bool ExpandNodesOnSelect = false;
		/// <summary>
		/// This is only the default. LoadSettings replaces it, and replaces it with an empty string
		/// when the node is missing.
		/// </summary>
		public string TemporaryDirectory = Path.GetTempPath();
		public int MainForm_TreeView_Width = 200;
		public int MainForm_ListView_LastMod_Width = 50;
		public int MainForm_ListView_Perm_Width = 50;
		public int MainForm_ListView_Name_Width = 50;
		public int MainForm_ListView_Size_Width = 50;
		public string MainForm_ListView_View = "LargeIcon";
		
		// RFSTool
		private string rfstoolPath = "";
		public string RFSToolPath
		{
			get
			{
				return rfstoolPath;
			}
			set
			{
				rfstoolPath = value;
			}
		}
		public string RFSToolExe
		{
			get
			{
				// The path is joined with a backslash. A path that already ends in a backslash
				// gives a doubled separator, which Windows accepts.
				return rfstoolPath + @"\rfstool.exe";
			}
		}

		//
		// StartInfo class for running the rfs tool with the needed arguments
		//
		private ProcessStartInfo rfsStartInfo = null;

		private Settings()
		{
		}

		public void SetConfigFile(string filePath)
		{
			configFilename = filePath;
		}

		/// <summary>
		/// Checks whether the RFS tool exe is available in the path specified in
		/// this.RFSToolPath. Also checks if the temporary directory exists.
		/// </summary>
		/// <param name="error">An out variable to be filled when there is an error</param>
		/// <returns>Bool indicating success (true) or failure (false)</returns>
		public bool AreRequiredSettingsValid(out string error)
		{
			error = "";
			// An empty RFSToolPath becomes the relative path "\rfstool.exe", which usually fails
			// this check.
			if (! File.Exists(this.RFSToolExe))
			{
				error = "The RFS tool exe was not found, please fix by going to " +
					"Tools -> Settings.";
				return false;
			}

			if (! Directory.Exists(this.TemporaryDirectory))
			{
				error = "The temporary directory does not exist, please fix by going "
					+ "to Tools -> Settings.";
				return false;
			}

			return true;
		}

		public ProcessStartInfo GetRFSToolStartInfo()
		{
			if (rfsStartInfo == null)
			{
				rfsStartInfo = new ProcessStartInfo(RFSToolExe);
				rfsStartInfo.RedirectStandardOutput = true;
				rfsStartInfo.CreateNoWindow = true;
				rfsStartInfo.UseShellExecute = false;
			}
			else
			{
				// When the settings have not been changed, we can reuse
				// this.rfsStartInfo and not have to create another instance
				if (rfsStartInfo.FileName != RFSToolExe)
				{
					rfsStartInfo.FileName = RFSToolExe;
				}
			}

			return rfsStartInfo;
		}

		public void LoadSettings(string fileName)
		{
			// This is stored before the existence check, so WriteSettings can create the file
			// later even when it is missing now.
			configFilename = fileName;
			if (!File.Exists(fileName))
			{
				return;
			}

			XmlDocument xmlDoc = new XmlDocument();
			// Setting the resolver to null stops the loader fetching external DTDs or entities.
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.Load(this.configFilename);
				
				RFSToolPath					= GetNodeText(xmlDoc, "/Config/RFSPath");
				TemporaryDirectory			= GetNodeText(xmlDoc, "/Config/TemporaryDirectory");

				// Form Settings
				MainForm_TreeView_Width		= int.Parse(GetNodeText(xmlDoc, "/Config/MainForm/TreeWidth"));
				MainForm_ListView_LastMod_Width = int.Parse(GetNodeText(xmlDoc, "/Config/MainForm/ListView/Column_LastModified_Width"));
				MainForm_ListView_Perm_Width = int.Parse(GetNodeText(xmlDoc, "/Config/MainForm/ListView/Column_Permissions_Width"));
				MainForm_ListView_Name_Width = int.Parse(GetNodeText(xmlDoc, "/Config/MainForm/ListView/Column_Name_Width"));
				MainForm_ListView_Size_Width = int.Parse(GetNodeText(xmlDoc, "/Config/MainForm/ListView/Column_Size_Width"));
				// The view is stored under the Column_View_Width tag. WriteSettings uses the same
				// name, so the two must change together.
				MainForm_ListView_View = GetNodeText(xmlDoc, "/Config/MainForm/ListView/Column_View_Width");
				
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// Returns the node text at the given XPath, if it does not exist it returns
		/// empty string
		/// </summary>
		private string GetNodeText(XmlDocument xmlDoc, string XPath)
		{
			XmlNode node = xmlDoc.SelectSingleNode(XPath);
			if (node == null)
			{
				return "";
			}

			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Text)
				{
					continue;
				}

				// Only the first text child is returned. CDATA content and other node types are
				// skipped.
				return child.Value;
			}

			return "";
		}

		public void WriteSettings()
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();

				//
				// Start off by creating root node
				//
				XmlElement rootNode = xmlDoc.CreateElement("Config");
				xmlDoc.AppendChild(rootNode);
				
				//<RFSPath>
				XmlElement rfsPathNode = xmlDoc.CreateElement("RFSPath");
				rfsPathNode.AppendChild(xmlDoc.CreateTextNode(RFSToolPath));
				rootNode.AppendChild(rfsPathNode);
				
				//<TemporaryDirectory>
				rfsPathNode = xmlDoc.CreateElement("TemporaryDirectory");
				rfsPathNode.AppendChild(xmlDoc.CreateTextNode(this.TemporaryDirectory));
				rootNode.AppendChild(rfsPathNode);
				
				//<MainForm>
				XmlElement mainFormNode = xmlDoc.CreateElement("MainForm");
				mainFormNode.AppendChild(CreateElement(xmlDoc, "TreeWidth", MainForm_TreeView_Width.ToString()));

				// <ListView>
				XmlElement listView = xmlDoc.CreateElement("ListView");
				listView.AppendChild(CreateElement(xmlDoc, "Column_LastModified_Width", MainForm_ListView_LastMod_Width.ToString()));
				listView.AppendChild(CreateElement(xmlDoc, "Column_Permissions_Width", MainForm_ListView_Perm_Width.ToString()));
				listView.AppendChild(CreateElement(xmlDoc, "Column_Name_Width", MainForm_ListView_Name_Width.ToString()));
				listView.AppendChild(CreateElement(xmlDoc, "Column_Size_Width", MainForm_ListView_Size_Width.ToString()));
				// This must stay the same tag name that LoadSettings reads.
				listView.AppendChild(CreateElement(xmlDoc, "Column_View_Width", MainForm_ListView_View));
				mainFormNode.AppendChild(listView);
				// </ListView>

				rootNode.AppendChild(mainFormNode);
				//</MainForm>

				xmlDoc.Save(this.configFilename);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		public XmlElement CreateElement(XmlDocument xmlDoc, string name, string nodeValue)
		{
			XmlElement tempElement = xmlDoc.CreateElement(name);
			tempElement.AppendChild(xmlDoc.CreateTextNode(nodeValue));

			return tempElement;
		}
	}
}

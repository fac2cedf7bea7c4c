/*
 * Copies each RFS object into the user's temporary directory by running one rfstool process per
 * object on a worker thread, then offers the resulting files for drag and drop. Load adds one list
 * row per object and starts the worker. The worker updates rows and the total bar by posting calls
 * to the UI thread with BeginInvoke, then shows the finished panel. The worker fills tempFiles one
 * path per object, and the drag and delete code reads it. Cancel and closing abort the worker,
 * whose handler kills a running rfstool; closing and the Close buttons delete the temporary files.
 */
namespace RFSExplorer
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Threading;

	/// <summary>
	/// Summary description for frmCopy.
	/// </summary>
	public class frmCopy : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lvwMain;
		private System.Windows.Forms.ColumnHeader colFileName;
		private System.Windows.Forms.ColumnHeader colProgress;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.ProgressBar pgbTotal;
		private System.Windows.Forms.Panel pnlFinished;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button cmdDrag;
		private System.Windows.Forms.Label lblTotalProgress;
		private System.Windows.Forms.Button cmdHideFinishedPanel;
		private System.Windows.Forms.Button cmdCloseAndDeleteFiles;
		/// <summary>
		/// Contains a list of RFSObjects that describe what to copy.
		/// </summary>
		public System.Collections.ArrayList ObjectsToCopy;
		/// <summary>
		/// One target path per entry of ObjectsToCopy at the same index; an entry stays null until
		/// the worker reaches that object, so DeleteTempFiles skips objects never started.
		/// </summary>
		private string[] tempFiles;
		private Settings settings = null;

		private Thread workerThread = null;
		private System.DateTime startInstance;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A new instance of the copy dialog will be returned that will copy the 
		/// specified files to a temporary directory specified by the user.
		/// </summary>
		/// <param name="objectsToCopy">A list of RFSObjects that describe what to copy.</param>
		public frmCopy(System.Collections.ArrayList objectsToCopy)
		{
			ObjectsToCopy = objectsToCopy;
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvwMain = new System.Windows.Forms.ListView();
			this.colFileName = new System.Windows.Forms.ColumnHeader();
			this.colProgress = new System.Windows.Forms.ColumnHeader();
			this.lblHeading = new System.Windows.Forms.Label();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.pgbTotal = new System.Windows.Forms.ProgressBar();
			this.pnlFinished = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.cmdDrag = new System.Windows.Forms.Button();
			this.cmdCloseAndDeleteFiles = new System.Windows.Forms.Button();
			this.lblTotalProgress = new System.Windows.Forms.Label();
			this.cmdHideFinishedPanel = new System.Windows.Forms.Button();
			this.pnlFinished.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvwMain
			// 
			this.lvwMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lvwMain.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.colFileName,
																					   this.colProgress});
			this.lvwMain.Location = new System.Drawing.Point(8, 64);
			this.lvwMain.Name = "lvwMain";
			this.lvwMain.Size = new System.Drawing.Size(584, 392);
			this.lvwMain.TabIndex = 0;
			this.lvwMain.View = System.Windows.Forms.View.Details;
			// 
			// colFileName
			// 
			this.colFileName.Text = "File / Directory";
			this.colFileName.Width = 295;
			// 
			// colProgress
			// 
			this.colProgress.Text = "Progress";
			this.colProgress.Width = 73;
			// 
			// lblHeading
			// 
			this.lblHeading.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblHeading.AutoSize = true;
			this.lblHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeading.Location = new System.Drawing.Point(230, 8);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(141, 25);
			this.lblHeading.TabIndex = 1;
			this.lblHeading.Text = "Copy Progress";
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.cmdCancel.Location = new System.Drawing.Point(8, 465);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(584, 23);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "&Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// pgbTotal
			// 
			this.pgbTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pgbTotal.Location = new System.Drawing.Point(96, 36);
			this.pgbTotal.Name = "pgbTotal";
			this.pgbTotal.Size = new System.Drawing.Size(496, 24);
			this.pgbTotal.TabIndex = 3;
			this.pgbTotal.Value = 40;
			// 
			// pnlFinished
			// 
			this.pnlFinished.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pnlFinished.Controls.Add(this.label1);
			this.pnlFinished.Controls.Add(this.cmdDrag);
			this.pnlFinished.Controls.Add(this.cmdCloseAndDeleteFiles);
			this.pnlFinished.Location = new System.Drawing.Point(112, 168);
			this.pnlFinished.Name = "pnlFinished";
			this.pnlFinished.Size = new System.Drawing.Size(408, 232);
			this.pnlFinished.TabIndex = 4;
			this.pnlFinished.Visible = false;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 48);
			this.label1.TabIndex = 1;
			this.label1.Text = "Finished creating temporary files. Please drag the button below to the target.";
			// 
			// cmdDrag
			// 
			this.cmdDrag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cmdDrag.Location = new System.Drawing.Point(16, 80);
			this.cmdDrag.Name = "cmdDrag";
			this.cmdDrag.Size = new System.Drawing.Size(376, 96);
			this.cmdDrag.TabIndex = 0;
			this.cmdDrag.Text = "Drag Me";
			this.cmdDrag.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmdDrag_MouseDown);
			// 
			// cmdCloseAndDeleteFiles
			// 
			this.cmdCloseAndDeleteFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cmdCloseAndDeleteFiles.Location = new System.Drawing.Point(16, 200);
			this.cmdCloseAndDeleteFiles.Name = "cmdCloseAndDeleteFiles";
			this.cmdCloseAndDeleteFiles.Size = new System.Drawing.Size(376, 24);
			this.cmdCloseAndDeleteFiles.TabIndex = 0;
			this.cmdCloseAndDeleteFiles.Text = "&Close";
			this.cmdCloseAndDeleteFiles.Click += new System.EventHandler(this.cmdCloseAndDeleteFiles_Click);
			// 
			// lblTotalProgress
			// 
			this.lblTotalProgress.AutoSize = true;
			this.lblTotalProgress.Location = new System.Drawing.Point(8, 40);
			this.lblTotalProgress.Name = "lblTotalProgress";
			this.lblTotalProgress.Size = new System.Drawing.Size(78, 16);
			this.lblTotalProgress.TabIndex = 5;
			this.lblTotalProgress.Text = "Total Progress";
			// 
			// cmdHideFinishedPanel
			// 
			this.cmdHideFinishedPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdHideFinishedPanel.Location = new System.Drawing.Point(512, 8);
			this.cmdHideFinishedPanel.Name = "cmdHideFinishedPanel";
			this.cmdHideFinishedPanel.Size = new System.Drawing.Size(72, 24);
			this.cmdHideFinishedPanel.TabIndex = 0;
			this.cmdHideFinishedPanel.Text = "&Hide";
			this.cmdHideFinishedPanel.Visible = false;
			this.cmdHideFinishedPanel.Click += new System.EventHandler(this.cmdHideFinishedPanel_Click);
			// 
			// frmCopy
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(600, 500);
			this.Controls.Add(this.pnlFinished);
			this.Controls.Add(this.lblTotalProgress);
			this.Controls.Add(this.pgbTotal);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.lvwMain);
			this.Controls.Add(this.cmdHideFinishedPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "frmCopy";
			this.Text = "Copy";
			this.Resize += new System.EventHandler(this.frmCopy_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmCopy_Closing);
			this.Load += new System.EventHandler(this.frmCopy_Load);
			this.pnlFinished.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmCopy_Resize(object sender, System.EventArgs e)
		{
			// Keeps the progress column fixed and gives the name column the rest less 5 pixels; a
			// 584-wide list and a 73-wide progress column leave 506.
			colFileName.Width = lvwMain.Width - colProgress.Width - 5;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// The text doubles as state: "&Cancel" while the worker runs, "Close" once
			// WorkerThreadExited has run, so a second click deletes the files and closes.
			if (cmdCancel.Text == "&Cancel")
			{
				// Abort raises ThreadAbortException in StartCopy, whose handler kills rfstool and
				// re-enables this button through WorkerThreadExited.
				workerThread.Abort();
				cmdCancel.Text = "Cancelling copy process, please wait...";
				cmdCancel.Enabled = false;
			}
			else
			{
				DeleteTempFiles();
				this.Close();
			}
		}

		private void frmCopy_Load(object sender, System.EventArgs e)
		{
			startInstance = System.DateTime.Now;

			settings = Settings.GetInstance();

			pgbTotal.Value = 0;

			// Rows follow ObjectsToCopy order, so a row index equals the list index
			// UpdateListItemStatus receives.
			foreach (RFSObject currentRfsObject in ObjectsToCopy)
			{
				ListViewItem item = lvwMain.Items.Add(currentRfsObject.AbsolutePath);
				item.SubItems.Add("Waiting...");
			}

			ThreadStart threadStart = new ThreadStart(this.StartCopy);
			workerThread = new Thread(threadStart);
			workerThread.Start();
		}

		private void StartCopy()
		{
			if (ObjectsToCopy == null || ObjectsToCopy.Count == 0)
			{
				throw (new Exception("frmCopy.ObjectsToCopy is null or doesn't have any items assigned."));
			}
			Process rfstoolProcess = null;

			int listItemIndex = 0;
			try
			{
				// Integer share of the bar per object: three objects give 33 each, 99 after the
				// loop, and the UpdateProgress(100) below fills the rest.
				int tempFileMoreFineGrainedProgress = (100)/(ObjectsToCopy.Count);

				tempFiles = new string[ObjectsToCopy.Count];

				int currentProgress = 0;
			
				for (listItemIndex = 0; listItemIndex < ObjectsToCopy.Count; listItemIndex++)
				{
					RFSObject currentRFSObject = (RFSObject)ObjectsToCopy[listItemIndex];
					// Quotes and slashes become underscores so the name stays one path component
					// inside the quoted argument; "a/b" becomes "a_b".
					string safeName = currentRFSObject.Name == null ? null : currentRFSObject.Name.Replace("\"", "_").Replace("/", "_").Replace("\\", "_");
					// An empty name, "." or ".." would name the temporary directory or its parent.
					if (safeName == null || safeName.Trim('.').Length == 0)
					{
						// Concatenating with null gives "_", while "." becomes "_." and ".."
						// becomes "_..".
						safeName = "_" + safeName;
					}
					string currentFile = settings.TemporaryDirectory + @"\" + safeName;

					// Stored before rfstool starts, so a copy cancelled midway still has its
					// partial output removed by DeleteTempFiles.
					tempFiles[listItemIndex] = currentFile;

					UpdateListItemStatus(listItemIndex, "rfstool is copying...");
					rfstoolProcess = new Process();
					
					rfstoolProcess.StartInfo = settings.GetRFSToolStartInfo();
					// Builds "cp -p<descriptor> "<path>"", quoting the target so paths with spaces
					// stay one argument.
					rfstoolProcess.StartInfo.Arguments = string.Format(" cp -p{0} \"{1}\"", currentRFSObject.Descriptor, currentFile);
					
					rfstoolProcess.Start();

					while (!rfstoolProcess.WaitForExit(500));
					rfstoolProcess.Dispose();
					// Cleared once this object is done, so an abort between objects does not kill
					// a disposed process.
					rfstoolProcess = null;
	
					UpdateListItemStatus(listItemIndex, "Finished");

					currentProgress = currentProgress + tempFileMoreFineGrainedProgress;
					UpdateProgress(currentProgress);
				}
				UpdateProgress(100);

				// Both calls post to the UI thread and run there in this order: panel first, then
				// the button turns into Close.
				FinishedCreatingTempFiles();
				WorkerThreadExited();
			}
			catch (ThreadAbortException)
			{
				// Only an abort that lands during a copy marks the row and kills rfstool; finished
				// rows keep "Finished".
				if (rfstoolProcess != null)
				{
					UpdateListItemStatus(listItemIndex, "Process cancelled!");
					rfstoolProcess.Kill();
				}
				WorkerThreadExited();
			}
		}

		private void WorkerThreadExited()
		{
			// Called from the worker; BeginInvoke reposts the call to the UI thread without
			// blocking, which lets Closing join the worker safely.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new VoidFunctionWithNoArgsDelegate(WorkerThreadExited));
				return;
			}
			cmdCancel.Enabled = true;
			cmdCancel.Text = "Close";
		}

		private void FinishedCreatingTempFiles()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new VoidFunctionWithNoArgsDelegate(FinishedCreatingTempFiles));
				return;
			}
			// Shrinks the form to its minimum and stretches the panel over the area from the
			// progress bar down.
			this.Size = this.MinimumSize;

			pnlFinished.Visible = true;
			cmdHideFinishedPanel.Visible = true;
			pnlFinished.Top = pgbTotal.Top;
			pnlFinished.Left = 0;
			pnlFinished.Width = this.Width;
			pnlFinished.Height = this.Height - 70;
		}

		/// <summary>
		/// Updates the status of the item currently being copied.
		/// </summary>
		/// <param name="itemIndex">The index of the item to be updated.</param>
		/// <param name="newStatus">The new status text of the item.</param>
		private void UpdateListItemStatus(int itemIndex, string newStatus)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new UpdateListItemStatusDelegate(UpdateListItemStatus), new object[] {itemIndex, newStatus});
				return;
			}
			// Subitem 1 is the progress text added in Load.
			lvwMain.Items[itemIndex].SubItems[1].Text = newStatus;
		}

		private void UpdateProgress(int percentDone)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new UpdateProgressDelegate(
					UpdateProgress), new object[] {percentDone});
				return;
			}
			pgbTotal.Value = percentDone;
		}

		private delegate void UpdateListItemStatusDelegate(int itemIndex, string newStatus);
		private delegate void UpdateProgressDelegate(int percentDone);
		private delegate void VoidFunctionWithNoArgsDelegate();

		private void InitiateDragDrop()
		{
			DragDropFile dragDropData = new DragDropFile(tempFiles);
			// Offers the temporary paths with Move as the only allowed effect.
			this.DoDragDrop(dragDropData, DragDropEffects.Move);
		}

		private void cmdDrag_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			InitiateDragDrop();
		}

		private void DeleteTempFiles()
		{
			if (tempFiles == null)
			{
				return;
			}
			// Bound by ObjectsToCopy.Count, the length tempFiles was created with.
			for (int current = 0; current < ObjectsToCopy.Count; current++)
			{
				if (tempFiles[current] != null)
				{
					RFSObject currentObject = (RFSObject)ObjectsToCopy[current];

					try
					{
						// Folders, and files not found at the path, fall through to a recursive
						// directory delete, which is skipped if no directory exists there.
						if (currentObject.ObjectType == RFSObjectType.File && System.IO.File.Exists(tempFiles[current]))
						{
							System.IO.File.Delete(tempFiles[current]);
						}
						else
						{
							if (System.IO.Directory.Exists(tempFiles[current]))
							{
								System.IO.Directory.Delete(tempFiles[current], true);
							}
						}
					}
					catch (Exception exc)
					{
						// A failure is shown per object and the loop goes on with the rest.
						MessageBox.Show(exc.ToString());
					}
				}
			}
		}

		private void cmdCloseAndDeleteFiles_Click(object sender, System.EventArgs e)
		{
			DeleteTempFiles();
			this.Close();
		}


		private void frmCopy_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (workerThread != null && workerThread.IsAlive)
			{
				// Join waits until the abort handler has killed rfstool before the files are
				// deleted.
				workerThread.Abort();
				workerThread.Join();
			}
			DeleteTempFiles();
		}

		private void cmdHideFinishedPanel_Click(object sender, System.EventArgs e)
		{
			// Toggles the panel so the row list under it can be seen again.
			if (pnlFinished.Visible)
			{
				pnlFinished.Hide();
			}
			else
			{
				pnlFinished.Show();
			}
		}
	}
}

/*
 * Shows a borderless about box whose shape and size come from its background image, with labels
 * placed on top of it. The constructor sizes the form to the image and treats the color of the
 * pixel at (1,1) as the see-through backdrop. The mouse handlers share isMouseDown and
 * mouseOffset, so a left-button drag anywhere on the form moves it. Each link label passes its
 * address to Process.Start, which hands it to the shell.
 */
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System;

namespace RFSExplorer
{
	/// <summary>
	/// The about box of the application.
	/// </summary>
	public partial class frmAbout : Form
	{
		/// <summary>
		/// Negated position of the press inside the form; while dragging it is added to the screen
		/// cursor position to place the form.
		/// </summary>
		private Point mouseOffset;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.LinkLabel lnkRenrevelGalvazoNet;
		private System.Windows.Forms.LinkLabel lnkGalsaniaZaldato;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.LinkLabel lnkEvdaRex;
		private System.Windows.Forms.Label lblVersion;
		private System.ComponentModel.IContainer components;
		private bool isMouseDown = false;

		public frmAbout()
		{
			InitializeComponent();

			
			// The image assigned in InitializeComponent is read back here, so InitializeComponent
			// must run first.
			Bitmap originalImage = (Bitmap) this.BackgroundImage;
			// 'Unblurry' the edges
			originalImage.MakeTransparent(originalImage.GetPixel(1, 1));

			// The form takes exactly the image's size, replacing the client size set by the
			// designer.
			this.Size = originalImage.Size;
 			this.BackgroundImage = originalImage;
			this.TransparencyKey = originalImage.GetPixel(1, 1);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmAbout));
			this.cmdOk = new System.Windows.Forms.Button();
			this.lnkRenrevelGalvazoNet = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lnkGalsaniaZaldato = new System.Windows.Forms.LinkLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lnkEvdaRex = new System.Windows.Forms.LinkLabel();
			this.label4 = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cmdOk
			// 
			this.cmdOk.Location = new System.Drawing.Point(304, 144);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(56, 24);
			this.cmdOk.TabIndex = 0;
			this.cmdOk.Text = "&Ok";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// lnkRenrevelGalvazoNet
			// 
			this.lnkRenrevelGalvazoNet.AutoSize = true;
			this.lnkRenrevelGalvazoNet.BackColor = System.Drawing.Color.Transparent;
			this.lnkRenrevelGalvazoNet.Location = new System.Drawing.Point(94, 104);
			this.lnkRenrevelGalvazoNet.Name = "lnkRenrevelGalvazoNet";
			this.lnkRenrevelGalvazoNet.Size = new System.Drawing.Size(82, 16);
			this.lnkRenrevelGalvazoNet.TabIndex = 2;
			this.lnkRenrevelGalvazoNet.TabStop = true;
			this.lnkRenrevelGalvazoNet.Text = "Jordan Blake.";
			this.toolTip.SetToolTip(this.lnkRenrevelGalvazoNet, "http://author.example");
			this.lnkRenrevelGalvazoNet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRenrevelGalvazoNet_LinkClicked);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(40, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Written by";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Location = new System.Drawing.Point(40, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(312, 32);
			this.label2.TabIndex = 3;
			this.label2.Text = "RFS Explorer is a tool for exploring ReiserFS partitions in Microsoft Windows.";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(40, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(247, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "Uses rfstool command line executable written by";
			// 
			// lnkGalsaniaZaldato
			// 
			this.lnkGalsaniaZaldato.AutoSize = true;
			this.lnkGalsaniaZaldato.BackColor = System.Drawing.Color.Transparent;
			this.lnkGalsaniaZaldato.Location = new System.Drawing.Point(282, 120);
			this.lnkGalsaniaZaldato.Name = "lnkGalsaniaZaldato";
			this.lnkGalsaniaZaldato.Size = new System.Drawing.Size(71, 16);
			this.lnkGalsaniaZaldato.TabIndex = 2;
			this.lnkGalsaniaZaldato.TabStop = true;
			this.lnkGalsaniaZaldato.Text = "Sam Porter.";
			this.toolTip.SetToolTip(this.lnkGalsaniaZaldato, "http://tools.example/download/rfstool.html");
			this.lnkGalsaniaZaldato.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkGalsaniaZaldato_LinkClicked);
			// 
			// lnkEvdaRex
			// 
			this.lnkEvdaRex.AutoSize = true;
			this.lnkEvdaRex.BackColor = System.Drawing.Color.Transparent;
			this.lnkEvdaRex.Location = new System.Drawing.Point(128, 136);
			this.lnkEvdaRex.Name = "lnkEvdaRex";
			this.lnkEvdaRex.Size = new System.Drawing.Size(54, 16);
			this.lnkEvdaRex.TabIndex = 2;
			this.lnkEvdaRex.TabStop = true;
			this.lnkEvdaRex.Text = "Lee Morgan.";
			this.toolTip.SetToolTip(this.lnkEvdaRex, "http://artist.example/gallery/");
			this.lnkEvdaRex.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEvdaRex_LinkClicked);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(40, 136);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(87, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "Icons created by";
			// 
			// lblVersion
			// 
			this.lblVersion.AutoSize = true;
			this.lblVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblVersion.Location = new System.Drawing.Point(112, 184);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(43, 16);
			this.lblVersion.TabIndex = 3;
			this.lblVersion.Text = "Version";
			// 
			// frmAbout
			// 
			this.AcceptButton = this.cmdOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(376, 448);
			this.ControlBox = false;
			this.Controls.Add(this.lnkGalsaniaZaldato);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lnkRenrevelGalvazoNet);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lnkEvdaRex);
			this.Controls.Add(this.lblVersion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmAbout";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About RFS Explorer";
			this.TransparencyKey = System.Drawing.Color.Red;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmAbout_MouseDown);
			this.Load += new System.EventHandler(this.frmAbout_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmAbout_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmAbout_MouseMove);
			this.ResumeLayout(false);

		}
		#endregion

		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void frmAbout_Load(object sender, System.EventArgs e)
		{
			// Filled on Load from the assembly's product version, replacing the placeholder text.
			lblVersion.Text = "Version: " + Application.ProductVersion;	
		}

		private void lnkRenrevelGalvazoNet_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://author.example");
		}

		private void lnkGalsaniaZaldato_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://tools.example/download/rfstool.html");
		}

		private void frmAbout_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (isMouseDown == true)
			{
				// Example: a press at (30, 20) inside the form gives an offset of (-30, -20); with
				// the cursor at screen (500, 400) the form moves to (470, 380), so the grabbed
				// point stays under the cursor.
				Point mousePos = Control.MousePosition;
				mousePos.Offset(mouseOffset.X, mouseOffset.Y);
				this.Location = mousePos;
			}
		}

		private void frmAbout_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only a left-button press starts the drag. The offset keeps the form where it is
			// relative to the cursor.
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				mouseOffset = new Point(-e.X, -e.Y);
				isMouseDown = true;
			}
		}

		private void frmAbout_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				isMouseDown = false;
			}	
		}

		private void lnkEvdaRex_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://artist.example/gallery/");
		}
	}
}

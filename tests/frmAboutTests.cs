/*
 * Tests the about box. One test checks that it loads its image and version label and closes on OK.
 * The other checks that it follows a mouse drag only when the left button was pressed.
 * MouseOnAbout calls the form's protected mouse handlers directly, so no real clicks are needed.
 */
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;

namespace RFSExplorer
{
	/// <summary>
	/// Tests of the about box.
	/// </summary>
	[TestFixture]
	public class frmAboutTests
	{
		/// <summary>
		/// Presses and moves the mouse on the about box as a user would.
		/// </summary>
		private class MouseOnAbout : frmAbout
		{
			public void Press(MouseButtons button, int x, int y)
			{
				// One click, with no wheel delta, at the given point on the form.
				OnMouseDown(new MouseEventArgs(button, 1, x, y, 0));
			}

			public void MoveMouse()
			{
				// The move's own coordinates are zero; the expected location comes from
				// Control.MousePosition instead.
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
			}
		}

		[Test]
		public void Load_Test()
		{
			frmAbout about = new frmAbout();
			about.Show();
			Application.DoEvents();

			Assert.AreEqual(new Size(376, 448), about.BackgroundImage.Size);
			Assert.AreEqual("Version: " + typeof(frmAbout).Assembly.GetName().Version.ToString(3), about.Controls.Find("lblVersion", true)[0].Text);
			((Button) about.Controls.Find("cmdOk", true)[0]).PerformClick();
			Assert.IsTrue(about.IsDisposed);
		}

		[Test]
		public void DragWithLeftButton_Test()
		{
			MouseOnAbout about = new MouseOnAbout();
			about.Show();
			Point start = about.Location;

			about.Press(MouseButtons.Right, 10, 20);
			about.MoveMouse();
			Assert.AreEqual(start, about.Location);

			about.Press(MouseButtons.Left, 10, 20);
			about.MoveMouse();
			// With the pointer at (500, 300) after a press at (10, 20), the form must sit at (490,
			// 280).
			Assert.AreEqual(new Point(Control.MousePosition.X - 10, Control.MousePosition.Y - 20), about.Location);
			about.Close();
		}
	}
}

/*
 * Exercises Form1 the way a user would, building it with command-line arguments as Main does and
 * reading its private fields by reflection to check what it loaded, laid out and painted. Each
 * test gets a fresh temporary folder of solid-colour JPEGs made by picture. The registry settings
 * are wiped before and after each test, so no test sees stored state. Events are raised through
 * the controls' protected On... methods or through menu PerformClick, so the form's own handlers
 * run without real input.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CRV.Tests
{
	/// <summary>
	/// Drives Form1 as Main does, from no stored settings, and removes the settings it stored.
	/// </summary>
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// Deleted with throwOnMissingSubKey false, so a key that was never written is not an
		/// error.
		/// </summary>
		private const string regKeyName = @"SOFTWARE\Example Author\CRV";
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own randomly named
		/// folder.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public Form1Tests()
		{
			Registry.CurrentUser.DeleteSubKeyTree(regKeyName, false);
			Directory.CreateDirectory(this.dir);
		}

		public void Dispose()
		{
			Registry.CurrentUser.DeleteSubKeyTree(regKeyName, false);
			Directory.Delete(this.dir, true);
		}

		/// <summary>
		/// Writes a width by height JPEG filled with one colour and returns its full path.
		/// </summary>
		private string picture(string name, int width, int height, Color color)
		{
			string path = Path.Combine(this.dir, name);
			using (Bitmap bmp = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(color);
				}
				bmp.Save(path, ImageFormat.Jpeg);
			}
			return path;
		}

		private static object field(Form1 form, string name)
		{
			// GetField returns null for a misspelt name, so a wrong name fails here with a
			// NullReferenceException.
			return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		// Raises a control's event through its protected On... method, so the form's own wiring runs.
		private static void raise(Control control, string onEvent, EventArgs e)
		{
			// A handler exception comes back wrapped in a TargetInvocationException.
			typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		[Fact]
		public void StartsWithAPictureFromTheCommandLineFittedToTheWindow()
		{
			using (Form1 form = new Form1(new string[] { this.picture("wide.JPG", 1800, 600, Color.Blue) }))
			{
				PictureBox box = (PictureBox)field(form, "pictureBox1");
				form.Show();
				Assert.NotNull(field(form, "imageToShow"));
				Assert.Equal(form.ClientSize.Width, box.Width);
				// The 1800 by 600 picture has a ratio of 3, so the box must keep 3:1 while filling
				// the client width; precision 1 allows for rounding of the height.
				Assert.Equal(3.0, (double)box.Width / box.Height, 1);
			}
			// The file is never created, so the form must start without a picture.
			using (Form1 form = new Form1(new string[] { Path.Combine(this.dir, "notes.txt") }))
			{
				Assert.Null(field(form, "imageToShow"));
			}
		}

		[Fact]
		public void SpiralSectionsOfAPictureFromTheCommandLineSplitAtPhi()
		{
			using (Form1 form = new Form1(new string[] { this.picture("spiral.jpg", 900, 600, Color.Blue) }))
			{
				int w = ((PictureBox)field(form, "pictureBox1")).Width;
				// (sqrt 5 - 1) / 2 is about 0.618, so a width of 900 would give W1L 556 and W1R
				// 344.
				Assert.Equal((int)(w * ((Math.Sqrt(5.0) - 1.0) / 2.0)), (int)field(form, "W1L"));
				Assert.Equal(w, (int)field(form, "W1L") + (int)field(form, "W1R"));
			}
		}

		[Fact]
		public void AboutShowsTheTitleAndClosesWithOkEachTime()
		{
			using (Form1 form = new Form1(new string[0]))
			{
				Form about = (Form)field(form, "aboutForm");
				Assert.Contains(about.Controls.OfType<Label>(), label => label.Text == form.Text);
				Button ok = about.Controls.OfType<Button>().Single();
				// ShowDialog blocks, so the OK click is posted to the message loop and runs once
				// the dialog is showing.
				about.VisibleChanged += (s, e) => { if (about.Visible) about.BeginInvoke(new Action(ok.PerformClick)); };
				form.Show();
				for (int i = 0; i < 2; i++)
				{
					((MenuItem)field(form, "menuAbout")).PerformClick();
					Assert.Equal(DialogResult.OK, about.DialogResult);
					Assert.False(about.Visible);
				}
			}
		}

		[Fact]
		public void ClickingACrosshairMarkerFillsItAndClickingAgainEmptiesIt()
		{
			using (Form1 form = new Form1(new string[] { this.picture("blue.jpg", 900, 600, Color.Blue) }))
			{
				PictureBox box = (PictureBox)field(form, "pictureBox1");
				// Markers sit at the thirds of the box, for example 300 and 600 across a width of
				// 900.
				int h = (int)(1.0 / 3.0 * box.Width), v = (int)(1.0 / 3.0 * box.Height);
				Point[] markers = { new Point(h, v), new Point(box.Width - h, v), new Point(box.Width - h, box.Height - v), new Point(h, box.Height - v) };
				Action<Point> click = p => raise(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
				// Inside the marker, clear of the two lines that cross at its centre.
				Func<Point, bool> filled = p =>
				{
					using (Bitmap bmp = new Bitmap(box.Width, box.Height))
					using (Graphics g = Graphics.FromImage(bmp))
					{
						raise(box, "OnPaint", new PaintEventArgs(g, box.ClientRectangle));
						// The 4-pixel offset samples inside the marker, off its crosshair lines.
						return bmp.GetPixel(p.X + 4, p.Y + 4).ToArgb() == Color.Orange.ToArgb();
					}
				};

				foreach (Point p in markers)
				{
					// Clicks 10 pixels right of each centre must miss, leaving every marker empty.
					click(new Point(p.X + 10, p.Y));
				}
				Assert.DoesNotContain(markers, p => filled(p));
				click(markers[0]);
				Assert.True(filled(markers[0]));
				click(markers[0]);
				Assert.False(filled(markers[0]));
			}
		}

		[Fact]
		public void APastedOrDroppedPictureOfTheSameSizeIsPaintedAtOnce()
		{
			using (Form1 form = new Form1(new string[] { this.picture("first.jpg", 900, 600, Color.Blue) }))
			{
				PictureBox box = (PictureBox)field(form, "pictureBox1");
				MenuItem paste = (MenuItem)field(form, "menuEditPaste");
				form.Show();
				// Runs the messages queued by Show before the Paint handler below starts
				// recording.
				Application.DoEvents();
				object first = field(form, "imageToShow"), painted = null;
				// Records the image that was current at each paint, so a later assert shows a
				// repaint followed the change.
				box.Paint += (s, e) => painted = field(form, "imageToShow");

				// Text on the clipboard, then an empty clipboard, must leave the picture
				// unchanged.
				Clipboard.SetText("not a picture");
				paste.PerformClick();
				Assert.Same(first, field(form, "imageToShow"));
				Clipboard.Clear();
				paste.PerformClick();
				Assert.Same(first, field(form, "imageToShow"));

				DataObject bitmap = new DataObject();
				// Same 900 by 600 size as the first picture.
				bitmap.SetData(new Bitmap(900, 600));
				Clipboard.SetDataObject(bitmap);
				paste.PerformClick();
				object pasted = field(form, "imageToShow");
				Assert.NotSame(first, pasted);
				Assert.Same(pasted, painted);

				DataObject drop = new DataObject(DataFormats.FileDrop, new string[] { this.picture("second.jpg", 900, 600, Color.Green) });
				raise(form, "OnDragDrop", new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
				Assert.NotSame(pasted, painted);
				Assert.Same(field(form, "imageToShow"), painted);

				// A .txt file is refused while dragging in, so Effect stays None.
				DragEventArgs text = new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { "notes.txt" }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
				raise(form, "OnDragEnter", text);
				Assert.Equal(DragDropEffects.None, text.Effect);
			}
		}
	} // end of public class Form1Tests
} // end of namespace CRV.Tests

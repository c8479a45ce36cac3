/*
 * Shows one image scaled to fit the window and paints a composition guide over it: a thirds grid,
 * a golden-mean grid, or a golden spiral in one of four orientations. Images arrive from the open
 * dialog, the command line, a dropped file or a clipboard bitmap. Each of these replaces
 * imageToShow and calls resizeImage, which sizes the picture box and recomputes the spiral section
 * sizes. pictureBox1_Paint picks the overlay from viewType and draws it with pens that
 * setLineWidth builds. Line width, line color and view type are saved under a current-user
 * registry key on every change and read back by the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace CRV
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Names the four grid intersections by corner. The locked one is painted as a filled disc,
        /// and none means every circle is drawn as an outline.
        /// </summary>
        private enum CrossHairs
        {
            NW = 0
            ,NE
            ,SW
            ,SE
            ,none
        }
		/// <summary>
		/// The overlay views. The int value is what is stored under "ViewType".
		/// </summary>
		private enum viewTypes
		{
			/// <summary>
			/// The numeric order is what the registry holds, so reordering or inserting members
			/// changes what a saved ViewType means on the next start.
			/// </summary>
			rot_crosshair
			,rot_nocrosshair
			,gm_crosshair
			,gm_nocrosshair
			,gs_crosshair
			,gs_nocrosshair
			,gsnw_nocrosshair
			,gsne_nocrosshair
			,gsse_nocrosshair
			,gssw_nocrosshair
		}
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFileOpen;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.MenuItem menuView;
		private System.Windows.Forms.MenuItem menuViewLineColor;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private Color lineColor= Color.Orange;
		private System.Windows.Forms.MenuItem menuViewLineWidth;
		private System.Windows.Forms.MenuItem menuViewLineWidthSmall;
		private System.Windows.Forms.MenuItem menuViewLineWidthMedium;
		private System.Windows.Forms.MenuItem menuViewLineWidthLarge;
        /// <summary>
        /// Pixel width of overlay lines; the menu offers 2, 5 and 7. It also sets the crosshair
        /// circle radius and the click hit radius.
        /// </summary>
        private int lineWidth;
        /// <summary>
        /// The intersection chosen by clicking; at most one is locked at a time.
        /// </summary>
        private CrossHairs lockedCrossHair = CrossHairs.none;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Drawing.Image imageToShow = null;
		/// <summary>
		/// linePen and circlePen are rebuilt together whenever the width or color changes, and
		/// lockedCirclePen refers to the same object as circlePen.
		/// </summary>
		private System.Drawing.Pen linePen;
        private Pen circlePen;
        private Pen lockedCirclePen;
		/// <summary>
		/// Registry path under the current user holding LineWidth as a string, LineColor as an ARGB
		/// int and ViewType as an int.
		/// </summary>
		private const string regKeyName = @"SOFTWARE\Example Author\CRV\";
		private About aboutForm;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuEditPaste;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuContextPaste;
		private System.Windows.Forms.MenuItem menuViewROT;
		private System.Windows.Forms.MenuItem menuViewSeparator;
		private System.Windows.Forms.MenuItem menuViewShowCrosshair;
		private System.Windows.Forms.MenuItem menuViewHideCrosshair;
		/// <summary>
		/// Current overlay as an int matching viewTypes. It drives painting, and it also picks
		/// which fraction mouse hit-testing uses.
		/// </summary>
		private int viewType=(int)viewTypes.rot_nocrosshair;
		private System.Windows.Forms.MenuItem menuViewSpiral;
		private System.Windows.Forms.MenuItem menuViewShowSpiralSections;
		private System.Windows.Forms.MenuItem menuViewHideSpiralSections;
		/// <summary>
		/// Reciprocal of the golden ratio, about 0.618, set in the constructor and zero before
		/// that.
		/// </summary>
		private double phi;
		private System.Windows.Forms.MenuItem menuViewGM;
		private System.Windows.Forms.MenuItem menuViewGMShowCrosshair;
		private System.Windows.Forms.MenuItem menuViewGMHideCrosshair;
		private System.Windows.Forms.MenuItem menuViewSpiralNW;
		private System.Windows.Forms.MenuItem menuViewSpiralNE;
		private System.Windows.Forms.MenuItem menuViewSpiralSE;
		private System.Windows.Forms.MenuItem menuViewSpiralSW;

		/// <summary>
		/// Golden spiral section sizes in pixels, filled by setGSvals from the displayed picture
		/// size and read by paintGS.
		/// </summary>
		private int W1L, W1R, H1B, H1T;
		private int W2R, W2L, H2T, H2B;
		private int W3L, W3R, H3B, H3T;
		private int W4R, W4L;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Applies defaults and overrides them from the registry. It then builds the pens through a
		/// width menu handler, so they pick up a stored color, and finally opens an image named on
		/// the command line.
		/// </summary>
		public Form1(string[] argv)
		{
            //
            // Required for Windows Form Designer support
            //
			InitializeComponent();

			openFileDialog1.Filter="Image files (*.gif;*.jpg;*.jpeg;*.bmp)|*.gif;*.jpg;*.jpeg;*.bmp";
			
			// default settings
			lineWidth=2;
			lineColor=Color.Orange;
			menuViewShowCrosshair.Checked=true;
			viewType=(int)viewTypes.rot_crosshair;
			
			RegistryKey rk=Registry.CurrentUser.OpenSubKey(regKeyName);
			if(rk!=null)
			{
				if(rk.GetValue("LineWidth")!=null)
				{
					// setLineWidth stores the width as a string, hence the cast followed by a
					// conversion.
					lineWidth			= Convert.ToInt32((string)rk.GetValue("LineWidth"));
				}
				if(rk.GetValue("LineColor")!=null)
				{
					// menuViewLineColor_Click stores the color as an ARGB int.
					lineColor			= Color.FromArgb( (int)rk.GetValue("LineColor") );
				}
				if(rk.GetValue("ViewType")!=null)
				{
					viewType			= (int)rk.GetValue("ViewType");

					// Clears the default thirds-with-crosshair check set above, so only the stored
					// view's item stays checked.
					unsetAllViews();

					switch (viewType)
					{
						case (int)viewTypes.rot_crosshair:
							menuViewShowCrosshair.Checked=true;
							break;
						case (int)viewTypes.rot_nocrosshair:
							menuViewHideCrosshair.Checked=true;
							break;
						case (int)viewTypes.gm_crosshair:
							menuViewGMShowCrosshair.Checked=true;
							break;
						case (int)viewTypes.gm_nocrosshair:
							menuViewGMHideCrosshair.Checked=true;
							break;
						case (int)viewTypes.gs_crosshair:
							menuViewShowSpiralSections.Checked=true;
							break;
						case (int)viewTypes.gs_nocrosshair:
							menuViewHideSpiralSections.Checked=true;
							break;
						case (int)viewTypes.gsnw_nocrosshair:
							menuViewSpiralNW.Checked=true;
							break;
						case (int)viewTypes.gsne_nocrosshair:
							menuViewSpiralNE.Checked=true;
							break;
						case (int)viewTypes.gsse_nocrosshair:
							menuViewSpiralSE.Checked=true;
							break;
						case (int)viewTypes.gssw_nocrosshair:
							menuViewSpiralSW.Checked=true;
							break;
					}

				} // end of testing for viewType
				rk.Close();
			} // end of testing whether the variable rk is configured
			// switch checkmarks to line widths
			switch(lineWidth)
			{
				// This switch runs after the registry read, so the width handler creates the pens
				// in the stored color. Each handler also writes the width back to the registry.
				case 2:
					menuViewLineWidthSmall_Click(this,new EventArgs());
					break;
				case 5:
					menuViewLineWidthMedium_Click(this,new EventArgs());
					break;
				case 7:
					menuViewLineWidthLarge_Click(this,new EventArgs());
					break;
			}// end of switching line width menuitem checkmarks to values obtained from registry

			// Initialize image with a zero-sized image.
			pictureBox1.Width = pictureBox1.Height = 0;

			aboutForm=new About(this.Text);

			// About 0.618; used for golden-mean grid positions and every spiral split.
			phi = (Math.Sqrt(5.0) - 1.0) / 2.0;

			if(argv.Length!=0)
			{
				// Only the first argument is tested; an unrecognised extension leaves the window
				// empty.
				string s=isImageFile(argv);
				if(s!=null)
				{
					doOpen(s);
				}
			} // end of testing for commandline parameters and loading image on startup
		} // end of public constructor

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileOpen = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuEditPaste = new System.Windows.Forms.MenuItem();
			this.menuView = new System.Windows.Forms.MenuItem();
			this.menuViewLineColor = new System.Windows.Forms.MenuItem();
			this.menuViewLineWidth = new System.Windows.Forms.MenuItem();
			this.menuViewLineWidthSmall = new System.Windows.Forms.MenuItem();
			this.menuViewLineWidthMedium = new System.Windows.Forms.MenuItem();
			this.menuViewLineWidthLarge = new System.Windows.Forms.MenuItem();
			this.menuViewSeparator = new System.Windows.Forms.MenuItem();
			this.menuViewROT = new System.Windows.Forms.MenuItem();
			this.menuViewShowCrosshair = new System.Windows.Forms.MenuItem();
			this.menuViewHideCrosshair = new System.Windows.Forms.MenuItem();
			this.menuViewGM = new System.Windows.Forms.MenuItem();
			this.menuViewGMShowCrosshair = new System.Windows.Forms.MenuItem();
			this.menuViewGMHideCrosshair = new System.Windows.Forms.MenuItem();
			this.menuViewSpiral = new System.Windows.Forms.MenuItem();
			this.menuViewShowSpiralSections = new System.Windows.Forms.MenuItem();
			this.menuViewHideSpiralSections = new System.Windows.Forms.MenuItem();
			this.menuViewSpiralNW = new System.Windows.Forms.MenuItem();
			this.menuViewSpiralNE = new System.Windows.Forms.MenuItem();
			this.menuViewSpiralSE = new System.Windows.Forms.MenuItem();
			this.menuViewSpiralSW = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuContextPaste = new System.Windows.Forms.MenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuEdit,
																					  this.menuView,
																					  this.menuAbout});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFileOpen});
			this.menuFile.Text = "&File";
			// 
			// menuFileOpen
			// 
			this.menuFileOpen.Index = 0;
			this.menuFileOpen.Shortcut = ((System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlO));
			this.menuFileOpen.Text = "&Open";
			this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuEditPaste});
			this.menuEdit.Text = "&Edit";
			// 
			// menuEditPaste
			// 
			this.menuEditPaste.Index = 0;
			this.menuEditPaste.Shortcut = ((System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlV));
			this.menuEditPaste.Text = "&Paste";
			this.menuEditPaste.Click += new System.EventHandler(this.menuEditPaste_Click);
			// 
			// menuView
			// 
			this.menuView.Index = 2;
			this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuViewLineColor,
																					  this.menuViewLineWidth,
																					  this.menuViewSeparator,
																					  this.menuViewROT,
																					  this.menuViewGM,
																					  this.menuViewSpiral});
			this.menuView.Text = "&View";
			// 
			// menuViewLineColor
			// 
			this.menuViewLineColor.Index = 0;
			this.menuViewLineColor.Text = "Line &Color...";
			this.menuViewLineColor.Click += new System.EventHandler(this.menuViewLineColor_Click);
			// 
			// menuViewLineWidth
			// 
			this.menuViewLineWidth.Index = 1;
			this.menuViewLineWidth.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuViewLineWidthSmall,
																							  this.menuViewLineWidthMedium,
																							  this.menuViewLineWidthLarge});
			this.menuViewLineWidth.Text = "Line &Width";
			// 
			// menuViewLineWidthSmall
			// 
			this.menuViewLineWidthSmall.Index = 0;
			this.menuViewLineWidthSmall.Text = "&Small";
			this.menuViewLineWidthSmall.Click += new System.EventHandler(this.menuViewLineWidthSmall_Click);
			// 
			// menuViewLineWidthMedium
			// 
			this.menuViewLineWidthMedium.Index = 1;
			this.menuViewLineWidthMedium.Text = "&Medium";
			this.menuViewLineWidthMedium.Click += new System.EventHandler(this.menuViewLineWidthMedium_Click);
			// 
			// menuViewLineWidthLarge
			// 
			this.menuViewLineWidthLarge.Index = 2;
			this.menuViewLineWidthLarge.Text = "&Large";
			this.menuViewLineWidthLarge.Click += new System.EventHandler(this.menuViewLineWidthLarge_Click);
			// 
			// menuViewSeparator
			// 
			this.menuViewSeparator.Index = 2;
			this.menuViewSeparator.Text = "-";
			// 
			// menuViewROT
			// 
			this.menuViewROT.Index = 3;
			this.menuViewROT.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuViewShowCrosshair,
																						this.menuViewHideCrosshair});
			this.menuViewROT.Text = "Rule of Thirds";
			// 
			// menuViewShowCrosshair
			// 
			this.menuViewShowCrosshair.Index = 0;
			this.menuViewShowCrosshair.Text = "With Crosshair";
			this.menuViewShowCrosshair.Click += new System.EventHandler(this.menuViewShowCrosshair_Click);
			// 
			// menuViewHideCrosshair
			// 
			this.menuViewHideCrosshair.Index = 1;
			this.menuViewHideCrosshair.Text = "Without Crosshair";
			this.menuViewHideCrosshair.Click += new System.EventHandler(this.menuViewHideCrosshair_Click);
			// 
			// menuViewGM
			// 
			this.menuViewGM.Index = 4;
			this.menuViewGM.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuViewGMShowCrosshair,
																					  this.menuViewGMHideCrosshair});
			this.menuViewGM.Text = "Golden Mean";
			// 
			// menuViewGMShowCrosshair
			// 
			this.menuViewGMShowCrosshair.Index = 0;
			this.menuViewGMShowCrosshair.Text = "With Crosshair";
			this.menuViewGMShowCrosshair.Click += new System.EventHandler(this.menuViewGMShowCrosshair_Click);
			// 
			// menuViewGMHideCrosshair
			// 
			this.menuViewGMHideCrosshair.Index = 1;
			this.menuViewGMHideCrosshair.Text = "Without Crosshair";
			this.menuViewGMHideCrosshair.Click += new System.EventHandler(this.menuViewGMHideCrosshair_Click);
			// 
			// menuViewSpiral
			// 
			this.menuViewSpiral.Index = 5;
			this.menuViewSpiral.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuViewShowSpiralSections,
																						   this.menuViewHideSpiralSections,
																						   this.menuViewSpiralNW,
																						   this.menuViewSpiralNE,
																						   this.menuViewSpiralSE,
																						   this.menuViewSpiralSW});
			this.menuViewSpiral.Text = "Golden Spiral";
			// 
			// menuViewShowSpiralSections
			// 
			this.menuViewShowSpiralSections.Index = 0;
			this.menuViewShowSpiralSections.Text = "With Sections";
			this.menuViewShowSpiralSections.Visible = false;
			this.menuViewShowSpiralSections.Click += new System.EventHandler(this.menuViewShowSpiralSections_Click);
			// 
			// menuViewHideSpiralSections
			// 
			this.menuViewHideSpiralSections.Index = 1;
			this.menuViewHideSpiralSections.Text = "Without Sections";
			this.menuViewHideSpiralSections.Visible = false;
			this.menuViewHideSpiralSections.Click += new System.EventHandler(this.menuViewHideSpiralSections_Click);
			// 
			// menuViewSpiralNW
			// 
			this.menuViewSpiralNW.Index = 2;
			this.menuViewSpiralNW.Text = "NW";
			this.menuViewSpiralNW.Click += new System.EventHandler(this.menuViewSpiralNW_Click);
			// 
			// menuViewSpiralNE
			// 
			this.menuViewSpiralNE.Index = 3;
			this.menuViewSpiralNE.Text = "NE";
			this.menuViewSpiralNE.Click += new System.EventHandler(this.menuViewSpiralNE_Click);
			// 
			// menuViewSpiralSE
			// 
			this.menuViewSpiralSE.Index = 4;
			this.menuViewSpiralSE.Text = "SE";
			this.menuViewSpiralSE.Click += new System.EventHandler(this.menuViewSpiralSE_Click);
			// 
			// menuViewSpiralSW
			// 
			this.menuViewSpiralSW.Index = 5;
			this.menuViewSpiralSW.Text = "SW";
			this.menuViewSpiralSW.Click += new System.EventHandler(this.menuViewSpiralSW_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 3;
			this.menuAbout.Text = "About";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.pictureBox1.ContextMenu = this.contextMenu1;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(8, 8);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuContextPaste});
			// 
			// menuContextPaste
			// 
			this.menuContextPaste.Index = 0;
			this.menuContextPaste.Text = "Paste";
			this.menuContextPaste.Click += new System.EventHandler(this.menuEditPaste_Click);
			// 
			// Form1
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(568, 497);
			this.ContextMenu = this.contextMenu1;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pictureBox1});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(200, 150);
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Composition Rules Visualizer ";
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.Load += new System.EventHandler(this.Form1_Resize);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A single-threaded apartment is needed for the clipboard access and OLE drag-drop this
		/// form uses.
		/// </summary>
		[STAThread]
		public static void Main(string[] argv)
		{
			Application.Run(new Form1(argv));
		}

        /// <summary>
        /// Scales the image down, never up, to fit the client area, keeping the aspect ratio by
        /// dividing both sides by the larger of the two ratios. For example, a 1200x600 image in a
        /// 600x500 client gives ratios 2 and 1.2, so it is shown at 600x300. A 300x200 image gives
        /// ratios 1 and 1 and keeps its size.
        /// </summary>
        private void resizeImage()
        {
            // [pre condition] imageToShow is *not* null

            // determine whether shrinking by height ratio or width ratio will
            // yield an image that appears *entirely* on the screen

            // determine whether to shrink by height or width ratio determined by
            // which ratio is largest, but never shrink by less than 1
            float widthRatio  = Math.Max(1,(float)this.imageToShow.Width  / this.ClientRectangle.Width );
            float heightRatio = Math.Max(1,(float)this.imageToShow.Height / this.ClientRectangle.Height);
            if( widthRatio < heightRatio )
            { // shrink width by height ratio
                pictureBox1.Width  = (int)(this.imageToShow.Width  / heightRatio);
                pictureBox1.Height = (int)(this.imageToShow.Height / heightRatio);
            }
            else
            { // shrink height by width ratio
                pictureBox1.Width  = (int)(this.imageToShow.Width  / widthRatio);
                pictureBox1.Height = (int)(this.imageToShow.Height / widthRatio);
            } // end of case deciding which ratio to use for shrinking

            // move to top, centered horizontally
            pictureBox1.Top  = 0;
            // Centers using the form's outer width, not the client width.
            pictureBox1.Left = ((this.Width-pictureBox1.Width)/2)-4;

			// Spiral sections must follow the displayed size, so they are recomputed on every
			// resize.
			setGSvals(pictureBox1.Width,pictureBox1.Height);
        } // end of resizeImage()

		/// <summary>
		/// Loads the new image before disposing the old one. If the load throws, the previous image
		/// stays shown.
		/// </summary>
		private void doOpen(string filename)
		{
			System.Drawing.Image previous = this.imageToShow;
			this.imageToShow = System.Drawing.Image.FromFile(filename);
			if(previous!=null) previous.Dispose();
			File.OpenRead(filename).Close();
			resizeImage();
		}

		private void menuFileOpen_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog()!=DialogResult.Cancel)
			{
				doOpen(openFileDialog1.FileName);
			} // end of testing for DialogResult.Cancel
			pictureBox1.Refresh();
		}

		/// <summary>
		/// Draws two horizontal and two vertical lines at a fraction from each edge: 1/3 for the
		/// thirds grid and phi otherwise. For a 600x300 picture, thirds gives v=100 and h=200, with
		/// lines at y 100 and 200 and x 200 and 400. Golden mean gives v=185 and h=370, with lines
		/// at y 185 and 115 and x 370 and 230.
		/// </summary>
		void paintROT_GM(PaintEventArgs e, bool ROT)
		{
			System.Drawing.Graphics g = e.Graphics;
			int v, h;
			if(ROT)
			{
				v=(int)( 1.0/3.0*pictureBox1.Height );
				h=(int)( 1.0/3.0*pictureBox1.Width  );
			}
			else
			{
				v=(int)( pictureBox1.Height*phi);
				h=(int)( pictureBox1.Width*phi );
			}
			g.DrawLine(linePen,0,v,pictureBox1.Width,v);
			g.DrawLine(linePen,0,pictureBox1.Height-v,pictureBox1.Width,pictureBox1.Height-v);
			g.DrawLine(linePen,h,0,h,pictureBox1.Height);
			g.DrawLine(linePen,pictureBox1.Width-h,0,pictureBox1.Width-h,pictureBox1.Height);

            // after lines are drawn, display crosshairs if necessary
            if(menuViewShowCrosshair.Checked || menuViewGMShowCrosshair.Checked)
            {
                // The circle's bounding box starts rad left of and above each intersection and is
                // 2*rad wide, so the circle is centered on it. The show test above reads the menu
                // checks, which unsetAllViews keeps in step with viewType.
                int rad = lineWidth+5;
                int offset=rad;
                Brush b = new SolidBrush(circlePen.Color);
                // The locked intersection gets a filled disc; the others get outlines.
                if(lockedCrossHair!=CrossHairs.NW)
                {
                    g.DrawEllipse(circlePen, h-offset,v-offset,     rad*2,rad*2);
                }
                else
                {
                    g.FillEllipse(b, h-offset,v-offset, rad*2,rad*2);
                }

                if(lockedCrossHair!=CrossHairs.NE)
                {
                    g.DrawEllipse(circlePen, pictureBox1.Width-h-offset,v-offset,   rad*2,rad*2);
                }
                else
                {
                    g.FillEllipse(b, pictureBox1.Width-h-offset,v-offset,   rad*2,rad*2);
                }

                if(lockedCrossHair!=CrossHairs.SE)
                {                
                    g.DrawEllipse(circlePen, pictureBox1.Width-h-offset,pictureBox1.Height-v-offset,   rad*2,rad*2);
                }
                else
                {                
                    g.FillEllipse(b, pictureBox1.Width-h-offset,pictureBox1.Height-v-offset,   rad*2,rad*2);
                }

                if(lockedCrossHair!=CrossHairs.SW)
                {
                    g.DrawEllipse(circlePen, h-offset,pictureBox1.Height-v-offset,   rad*2,rad*2);
                }
                else
                {
                    g.FillEllipse(b, h-offset,pictureBox1.Height-v-offset,   rad*2,rad*2);
                }
                // The brush is created on every paint, so it is disposed here.
                b.Dispose();
            } // end of testing whether or not last drawing operation should be to display
              // hotspots NW, NE, SE, and/or SW

		} // end of rule of thirds drawing fxn

		/// <summary>
		/// Draws seven quarter arcs in the NE layout, each inscribed in the next golden section
		/// rectangle from setGSvals. pictureBox1_Paint applies a transform for the other
		/// orientations. Half-pen-width offsets and pen-width size reductions pull the strokes in
		/// toward the picture. When the sections item is checked, the dividing lines between those
		/// rectangles are drawn too.
		/// </summary>
		void paintGS(System.Drawing.Graphics g, bool flip)
		{
			int offset=(int)(Math.Floor(.5*linePen.Width));
				g.DrawArc(linePen,offset,-pictureBox1.Height+offset,
					W1L*2-linePen.Width              ,pictureBox1.Height*2-linePen.Width,90,90);
				g.DrawArc(linePen,W1L-W1R+offset,H1T-H1B+offset,
					W1R*2-linePen.Width              ,H1B*2-linePen.Width         ,0 ,90);
				g.DrawArc(linePen,W1L+W2L-W2R-offset,0+offset,
					W2R*2-1,H1T*2  -linePen.Width                 ,270,90);
				g.DrawArc(linePen,W1L+linePen.Width,0+offset   ,
					W2L*2-linePen.Width              ,H2T*2-linePen.Width         ,180,90);
				g.DrawArc(linePen,W1L+linePen.Width,H2T-H2B+offset,
					W3L*2-linePen.Width              ,H2B*2-linePen.Width+1       ,90 ,90);
				g.DrawArc(linePen,W1L+W3L-W3R+linePen.Width,H1T-H3B*2,
					W3R*2-linePen.Width              ,H3B*2-offset                ,0 ,90);
				g.DrawArc(linePen,W1L+W3L+W4L-W4R+linePen.Width,H2T+linePen.Width,
					W4R*2-linePen.Width              ,H3T*2-linePen.Width         ,270,90);
				// that is seven segments total

			if(menuViewShowSpiralSections.Checked)
			{
				// top-left horiz (N-dim of rect)
				g.DrawLine(linePen,W1L+offset,0,
					W1L+offset,pictureBox1.Height);
				g.DrawLine(linePen,W1L,H1T+offset,
					pictureBox1.Width,H1T+offset);
				g.DrawLine(linePen,W1L+W2L+offset,0,
					W1L+W2L+offset,H1T);
				g.DrawLine(linePen,W1L,H2T+offset,
					W1L+W2L,H2T+offset);
				g.DrawLine(linePen,W1L+W3L+offset,H2T,
					W1L+W3L+offset,H2T+H2B);
				g.DrawLine(linePen,W1L+W3L+offset,H2T+H3T,
					W1L+W2L+offset,H2T+H3T);
			} // end of testing whether to show spiral sections or not
		} // end of paintGS()
		
		/// <summary>
		/// Draws the scaled image, then the overlay chosen by viewType. Spiral orientations reuse
		/// the NE layout through a transform. NW mirrors x to W-x, SW rotates 180 degrees so (x,y)
		/// becomes (W-x,H-y), and SE combines both, leaving a vertical flip to (x,H-y). Other
		/// values draw only the image.
		/// </summary>
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Graphics g = e.Graphics;
			g.DrawImage(this.imageToShow,0,0,pictureBox1.Width,pictureBox1.Height);
			System.Drawing.Drawing2D.Matrix mx =new System.Drawing.Drawing2D.Matrix(); 

			switch (viewType)
			{
				case (int)viewTypes.rot_nocrosshair:
				case (int)viewTypes.rot_crosshair:
					paintROT_GM(e,true);
					break;
				case (int)viewTypes.gm_nocrosshair:
				case (int)viewTypes.gm_crosshair:
					paintROT_GM(e,false);
					break;
				case (int)viewTypes.gsnw_nocrosshair:
					// The appended steps shift the center to x=0, negate x, then shift back. For
					// W=600, x=100 becomes -200, then 200, then 500.
					mx.Translate(-pictureBox1.Width/2f,0,System.Drawing.Drawing2D.MatrixOrder.Append);
					mx.Scale(-1,1,System.Drawing.Drawing2D.MatrixOrder.Append);
					mx.Translate(pictureBox1.Width/2f,0,System.Drawing.Drawing2D.MatrixOrder.Append);
					g.MultiplyTransform(mx);
					paintGS(g,true);
					break;
				case (int)viewTypes.gsne_nocrosshair:
					paintGS(g,false);
					break;
				case (int)viewTypes.gsse_nocrosshair:
					// Matrix calls prepend by default, so the translate by (-W,-H) applies first
					// and the rotation second, giving (W-x,H-y).
					mx.Rotate(180);
					mx.Translate(-pictureBox1.Width,-pictureBox1.Height);
					mx.Translate(-pictureBox1.Width/2f,0,System.Drawing.Drawing2D.MatrixOrder.Append);
					mx.Scale(-1,1,System.Drawing.Drawing2D.MatrixOrder.Append);
					mx.Translate(pictureBox1.Width/2f,0,System.Drawing.Drawing2D.MatrixOrder.Append);
					g.MultiplyTransform(mx);
					paintGS(g,true);
					break;
				case (int)viewTypes.gssw_nocrosshair:
					mx.Rotate(180);
					mx.Translate(-pictureBox1.Width,-pictureBox1.Height);
					g.MultiplyTransform(mx);
					paintGS(g,false);
					break;
			} // end multiple branch fork to call one of the overlay drawing procedures

			// Drops the overlay transform before the matrix is disposed.
			e.Graphics.ResetTransform();
			mx.Dispose();
		} // end of pictureBox1_Paint()

		/// <summary>
		/// Rebuilds both pens with the chosen color at the current width, saves the color and
		/// repaints.
		/// </summary>
		private void menuViewLineColor_Click(object sender, System.EventArgs e)
		{
			colorDialog1.AllowFullOpen=true;
			colorDialog1.Color=this.lineColor;

			if(colorDialog1.ShowDialog()!=DialogResult.Cancel)
			{ // begin testing for line color choose commands
				this.lineColor = colorDialog1.Color;
				if(this.linePen!=null) this.linePen.Dispose();
				if(this.circlePen!=null) this.circlePen.Dispose();
				this.linePen = new Pen(this.lineColor,this.lineWidth);
                // The circle stroke is floor(log2(width)): 2 gives 1, while 5 and 7 give 2.
                this.circlePen = new Pen(this.lineColor,(float)Math.Floor(Math.Log(this.lineWidth,2)));
                lockedCirclePen=circlePen;

				// A missing key is created, closed and reopened writable, because SetValue needs a
				// key opened for writing.
				RegistryKey rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
				if(rk==null)
				{
					Registry.CurrentUser.CreateSubKey(regKeyName).Close();
					rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
				}
				rk.SetValue("LineColor",this.lineColor.ToArgb());
				rk.Close();
				pictureBox1.Refresh();
			} // end of  line color choose commands
		} // end of menuViewLineColor_Click

		/// <summary>
		/// Sets the width, rebuilds both pens in the current color, saves the width as a string and
		/// repaints. The constructor relies on this call to create the pens the first time.
		/// </summary>
		private void setLineWidth(int val)
		{
			this.lineWidth = val;
			if(this.linePen!=null) this.linePen.Dispose();
			if(this.circlePen!=null) this.circlePen.Dispose();
			this.linePen   = new Pen(this.lineColor,this.lineWidth);
            this.circlePen = new Pen(this.lineColor,(float)Math.Floor(Math.Log(this.lineWidth,2)));
            lockedCirclePen=circlePen;

			RegistryKey rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
			if(rk==null)
			{
				Registry.CurrentUser.CreateSubKey(regKeyName).Close();
				rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
			}
			rk.SetValue("LineWidth",lineWidth.ToString());
			rk.Close();
			pictureBox1.Refresh();
		} // end of setLineWidth()

		/// <summary>
		/// Width checks stay exclusive because each width handler clears all three before checking
		/// one.
		/// </summary>
		private void clearLineWidthChecks()
		{
			menuViewLineWidthSmall.Checked=false;
			menuViewLineWidthMedium.Checked=false;
			menuViewLineWidthLarge.Checked=false;
		} // end of clearLineWidthChecks()

		private void menuViewLineWidthSmall_Click(object sender, System.EventArgs e)
		{
			this.clearLineWidthChecks();
			this.setLineWidth(2);
			menuViewLineWidthSmall.Checked=true;
		}

		private void menuViewLineWidthMedium_Click(object sender, System.EventArgs e)
		{
			this.clearLineWidthChecks();
			this.setLineWidth(5);
			menuViewLineWidthMedium.Checked=true;
		}

		private void menuViewLineWidthLarge_Click(object sender, System.EventArgs e)
		{
			this.clearLineWidthChecks();
			this.setLineWidth(7);
			menuViewLineWidthLarge.Checked=true;
		}

		/// <summary>
		/// Stores and persists the view, then repaints. setSpiralSections does the same for the
		/// spiral items.
		/// </summary>
		private void setCrosshair(int val)
		{
			this.viewType = val;
			RegistryKey rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
			if(rk==null)
			{
				Registry.CurrentUser.CreateSubKey(regKeyName).Close();
				rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
			}
			rk.SetValue("ViewType",val);
			rk.Close();
			pictureBox1.Refresh();
		}// end of setCrosshair()

		private void setSpiralSections(int val)
		{
			this.viewType = val;
			RegistryKey rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
			if(rk==null)
			{
				Registry.CurrentUser.CreateSubKey(regKeyName).Close();
				rk=Registry.CurrentUser.OpenSubKey(regKeyName,true); // open for writing
			}
			rk.SetValue("ViewType",val);
			rk.Close();
			pictureBox1.Refresh();
		}// end of setSpiralSections()

		/// <summary>
		/// Clears every view item. Each view handler calls it first, so exactly one item ends up
		/// checked; paintROT_GM and paintGS read these checks.
		/// </summary>
		private void unsetAllViews()
		{
			menuViewHideCrosshair.Checked        =
			menuViewShowCrosshair.Checked        =
			menuViewGMHideCrosshair.Checked      =
			menuViewGMShowCrosshair.Checked      =
			menuViewShowSpiralSections.Checked   =
			menuViewHideSpiralSections.Checked   =
			menuViewSpiralNW.Checked             =
			menuViewSpiralNE.Checked             =
			menuViewSpiralSE.Checked             =
			menuViewSpiralSW.Checked             =false;
		}

		private void menuViewShowCrosshair_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewShowCrosshair.Checked=true;
			setCrosshair((int)viewTypes.rot_crosshair);
		} // end of menuViewShowCrosshair_Click

		private void menuViewHideCrosshair_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewHideCrosshair.Checked=true;
			setCrosshair((int)viewTypes.rot_nocrosshair);
		} // end of menuViewHideCrosshair_Click

		private void menuViewGMShowCrosshair_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewGMShowCrosshair.Checked=true;
			setCrosshair((int)viewTypes.gm_crosshair);
		} // end of menuViewGMShowCrosshair_Click

		private void menuViewGMHideCrosshair_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewGMHideCrosshair.Checked=true;
			setCrosshair((int)viewTypes.gm_nocrosshair);
		} // end of menuViewGMHideCrosshair_Click

		private void menuViewShowSpiralSections_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewShowSpiralSections.Checked=true;
			setSpiralSections((int)viewTypes.gs_crosshair);
		} // end of menuViewShowSpiralSections_Click

		private void menuViewHideSpiralSections_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewHideSpiralSections.Checked=true;
			setSpiralSections((int)viewTypes.gs_nocrosshair);
		} // end of menuViewHideSpiralSections_Click

		private void menuViewSpiralNW_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewSpiralNW.Checked=true;
			setSpiralSections((int)viewTypes.gsnw_nocrosshair);
		}

		private void menuViewSpiralNE_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewSpiralNE.Checked=true;
			setSpiralSections((int)viewTypes.gsne_nocrosshair);
		}

		private void menuViewSpiralSE_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewSpiralSE.Checked=true;
			setSpiralSections((int)viewTypes.gsse_nocrosshair);
		}

		private void menuViewSpiralSW_Click(object sender, System.EventArgs e)
		{
			unsetAllViews();
			menuViewSpiralSW.Checked=true;
			setSpiralSections((int)viewTypes.gssw_nocrosshair);
		}


		/// <summary>
		/// Splits width and height by phi again and again, each time dividing the part left over by
		/// the previous split, and alternating between axes. With w=800 and h=600: W1L=494,
		/// W1R=306, H1B=370, H1T=230, W2R=189, W2L=117, H2T=142, H2B=88, W3L=72, W3R=45, H3B=54,
		/// H3T=34, W4R=27, W4L=18.
		/// </summary>
		void setGSvals(int w,int h)
		{
			W1L= (int)(w*phi);
			W1R= w-W1L;
			H1B= (int)(h*phi);
			H1T= h-H1B;
			W2R= (int)(W1R*phi);
			W2L= W1R-W2R;
			H2T= (int)(H1T*phi);
			H2B= H1T-H2T;
			W3L= (int)(W2L*phi);
			W3R= W2L-W3L;
			H3B= (int)(H2B*phi);
			H3T= H2B-H3B;
			W4R= (int)(W3R*phi);
			W4L= W3R-W4R;
		}

		/// <summary>
		/// Also wired to Load, so an image opened in the constructor is sized again once the form
		/// loads.
		/// </summary>
		private void Form1_Resize(object sender, System.EventArgs e)
		{
			if(imageToShow!=null) 
			{
				resizeImage();
			}
		}

		/// <summary>
		/// Takes an object because drag data arrives as one; it must be a string array. Only the
		/// first entry is tested, by lowercase extension, and the path is returned in its original
		/// case, or null if no extension matches. For example, Photo.JPG ends with .jpg after
		/// lowering, so Photo.JPG is returned. data[0] throws on an empty array, which is why the
		/// constructor checks the length first.
		/// </summary>
		string isImageFile(System.Object rawdata)
		{
			string[] data=(string[])rawdata;
			string val=data[0].ToLower();
			string ret=null;
			string[] exts={"jpg","jpeg","gif","bmp"};
			foreach (string ext in exts)
			{
				if(val.EndsWith("."+ext))
				{
					ret=data[0];
				}
			} // end of foreach allowed extension
			return ret;
		} // end of isImageFile()

		/// <summary>
		/// Opens the first dropped file when its extension is accepted.
		/// </summary>
		private void Form1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string f = isImageFile(e.Data.GetData(DataFormats.FileDrop));
			if(f!=null)
			{
				doOpen(f);
				pictureBox1.Refresh();
			}
		}

		/// <summary>
		/// Shows a copy cursor only for accepted files. With None, the drop is refused and DragDrop
		/// is not raised.
		/// </summary>
		private void Form1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop) && isImageFile(e.Data.GetData(DataFormats.FileDrop)) != null)
			{
				e.Effect=DragDropEffects.Copy;
			}
			else
			{
				e.Effect=DragDropEffects.None;
			}
			
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			aboutForm.ShowDialog(this);
		}

		// tests whether within circle centered at circleCenter with radius circleRadius
		private bool isPointWithinCircle(Point thePoint,Point circleCenter, System.Single circleRadius)
		{
			// Compares squared distances, adding 2 pixels of slack to the radius. With lineWidth
			// 2, the radius is 7 and the limit is 81, so a click 5 right of and 7 below the center
			// (25+49=74) hits.
			return Math.Pow(thePoint.X-circleCenter.X,2)+Math.Pow(thePoint.Y-circleCenter.Y,2)<=Math.Pow( circleRadius+2, 2);
		}

        /// <summary>
        /// Clicking the locked intersection unlocks it; clicking another one moves the lock there.
        /// </summary>
        private void testAndSet(CrossHairs val)
        {
            if(val==lockedCrossHair)
            { // if bit has been set, clear it
                lockedCrossHair=CrossHairs.none;
            }
            else
            { // if bit is not set, reset it
                lockedCrossHair=val;
            }
        } // end of testAndSet()

		/// <summary>
		/// Hit-tests the four intersections in NW, NE, SE, SW order, so the first match wins if
		/// circles overlap on a small picture. The fraction is phi only for the golden-mean view
		/// with crosshair and 1/3 otherwise. The lock is updated whatever view is shown.
		/// </summary>
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs mouseE)
		{
			if(imageToShow!=null)
			{
				// Hit testing uses the intersections that paintROT_GM draws for the selected view.
				double part=(viewType==(int)viewTypes.gm_crosshair) ? phi : 1.0/3.0;
				int v=(int)(part*pictureBox1.Height);
				int h=(int)(part*pictureBox1.Width );
				int dist = lineWidth+5; // distance of circle to detect mouse events from center
                                                    // of crosshairs

                if(isPointWithinCircle(new Point(mouseE.X,mouseE.Y),new Point(h,v),dist))
                {
                    testAndSet(CrossHairs.NW);
                }
                else
                if(isPointWithinCircle(new Point(mouseE.X,mouseE.Y),new Point(pictureBox1.Width-h,v),dist))
                                                                                        {
                    testAndSet(CrossHairs.NE);
                }
                else
                if(isPointWithinCircle(new Point(mouseE.X,mouseE.Y),new Point(pictureBox1.Width-h,pictureBox1.Height-v),dist))
                                                                                           {
                    testAndSet(CrossHairs.SE);
                }
                else
                if(isPointWithinCircle(new Point(mouseE.X,mouseE.Y),new Point(h,pictureBox1.Height-v),dist))
                                                                                       {
                    testAndSet(CrossHairs.SW);
                }
                
				// Repaints after every click so that a lock change shows.
				pictureBox1.Refresh();
			} // end of testing whether an image is loaded
		} // end of pictureBox1_MouseDown

		/// <summary>
		/// Takes a bitmap from the clipboard and is shared with the context menu's Paste. The old
		/// image is disposed only when the clipboard returned a different object.
		/// </summary>
		private void menuEditPaste_Click(object sender, System.EventArgs e)
		{
			IDataObject data = Clipboard.GetDataObject();
			if (data!=null && data.GetDataPresent(typeof(Bitmap)))
			{
				System.Drawing.Image previous = this.imageToShow;
				this.imageToShow = (System.Drawing.Image) data.GetData(typeof(Bitmap));
				if(previous!=null && previous!=this.imageToShow) previous.Dispose();
				resizeImage();
				pictureBox1.Refresh();
			}
		} // end of menuEditPaste_Click




	} // end of public class Form1


} // end of namespace CRV

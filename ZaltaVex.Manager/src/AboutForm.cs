/*
 * Shows an about window: a list of every loaded assembly, the machine ID and a scrolling block of
 * license text drawn into the form's background bitmap. The constructor builds the license text
 * from each non-built-in application component and fills the assembly list in sorted order. A
 * timer drives the scrolling. Its first tick renders the text once into an off-screen bitmap, and
 * later ticks repaint only a clipped viewport of the background. The timer starts in the
 * constructor under Terminal Services and otherwise after the fade-in ends.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

using ZaltaVex.AppDom.v3;	
using ZaltaVex.Licensing.v3;
using Elrora.Shared;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;

namespace ZaltaVex.Manager
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	internal class AboutForm : TransparentForm
	{
		private System.ComponentModel.IContainer components;
		
		#region Fields

		/// <summary>
		/// Each non-built-in component's name, then its license info if it has any, with a blank
		/// line between components; built when the form is created and reused for painting and for
		/// the clipboard.
		/// </summary>
		private string _licenseInfo;
		/// <summary>
		/// The untouched background image. The scroller copies from it to erase the previous frame,
		/// so it must stay unchanged.
		/// </summary>
		private System.Drawing.Bitmap _base;
        private ListView _assemblyList;
        private ColumnHeader _assemblyHeader;
        private ColumnHeader _versionHeader;
        private ColumnHeader _fileVersionHeader;
        private ColumnHeader _frameworkVersionHeader;
        private ColumnHeader _locationHeader;
        private ShadowLabel _machineId;
        private SkinnedButton _copy;
        private Timer _scrollTimer;
        /// <summary>
        /// Vertical pixel shift of the license bitmap inside the viewport; it goes down by one on
        /// each tick.
        /// </summary>
        private int _scrollOffset;
        /// <summary>
        /// Created lazily on the first timer tick. While it is null, hovering does not pause the
        /// timer, so the first render can still happen.
        /// </summary>
        private Bitmap _licBmp;

		#endregion

		public AboutForm()
		{
			InitializeComponent();

            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.Opaque | ControlStyles.OptimizedDoubleBuffer, false);

            _base = ResourceUtility.GetEmbeddedImage("Resources.Graphics.About.png", typeof(AboutForm)) as Bitmap;

            DropShadow shadow = new DropShadow();

            _machineId.Text = string.Format("Machine ID: {0}", MachineProfile.Profile.Hash);

            StringBuilder licTxt = new StringBuilder();
            foreach (ApplicationComponent component in DomApplication.Components)
            {
                if (component.BuiltIn)
                    continue;

                // The separator goes in only between entries, so the text never starts with a
                // blank line.
                if (licTxt.Length > 0)
                {
                    licTxt.Append(Environment.NewLine);
                    licTxt.Append(Environment.NewLine);
                }

                licTxt.Append(component.Name);

                string info = component.GetLicenseInfo();
                if (info != null)
                {
                    licTxt.Append(Environment.NewLine);
                    licTxt.Append(info);
                }
            }
            _licenseInfo = licTxt.ToString().Trim();

            _scrollTimer = new Timer();
            _scrollTimer.Tick += new EventHandler(_scrollTimer_Tick);
            _scrollTimer.Interval = 100;

            if (SettingsManager.IsTerminalServices)
            {
                this.BackgroundImage = _base;
                this.FadeInForm = false;
                _scrollTimer.Enabled = true;
            }
            else
            {
                this.BackgroundImage = _base;
                this.FadeInForm = true;
            }

            Assembly[] a = AppDomain.CurrentDomain.GetAssemblies();
            // Sorted by name, then version, then key pair presence, then code base (see
            // AssemblyComparer).
            Array.Sort(a, new AssemblyComparer());

            Font boldFont = new Font(this.Font, FontStyle.Bold);
            foreach (Assembly asm in a)
            {
                ListViewItem item = new ListViewItem();
                // Lets the first column use the bold font and the version column use gray text
                // separately from the rest of the row.
                item.UseItemStyleForSubItems = false;

                try
                {
                    AssemblyName name = asm.GetName();

                    item.Text = name.Name;
                    // Assemblies whose names do not start with these framework or host prefixes
                    // are shown in bold.
                    if (!item.Text.StartsWith("mscorlib") && !item.Text.StartsWith("System") && !item.Text.StartsWith("Microsoft.") && !item.Text.StartsWith("vshost"))
                        item.SubItems[0].Font = boldFont;

                    ParsedVersion pv = TypeHelper.GetAssemblyVersion(asm);

                    item.SubItems.Add(name.Version.ToString(), SystemColors.GrayText, Color.Empty, null);
                    item.SubItems.Add(pv.ToString());
                    item.SubItems.Add(pv.ToString("f"));

                    if (!(asm is System.Reflection.Emit.AssemblyBuilder))
                    {
                        if (asm.GlobalAssemblyCache)
                            item.SubItems.Add("GAC");
                        else if (string.Compare("file://", 0, asm.CodeBase, 0, 7, true, CultureInfo.InvariantCulture) == 0)
                            item.SubItems.Add(asm.Location);
                        else
                            item.SubItems.Add(asm.CodeBase);
                    }
                    else
                    {
                        item.SubItems.Add(SR.GetString("M_DynamicAssembly"), SystemColors.GrayText, Color.Empty, null);
                    }
                }
                catch (Exception ex)
                {
                    // An assembly that throws while being read still gets a row, showing the error
                    // in red.
                    item.Text = "ERROR: " + ex.Message;
                    item.ForeColor = Color.Red;
                }

                _assemblyList.Items.Add(item);
            }
            // In WinForms, -1 sizes a column to its longest item and -2 sizes it to fit its header
            // text.
            _assemblyHeader.Width = -1;
            _versionHeader.Width = -1;
            _fileVersionHeader.Width = -2;
            _locationHeader.Width = -1;
		}

        #region Cleanup 

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // The timer is stopped first so a tick cannot draw from the bitmaps disposed
                // below.
                _scrollTimer.Enabled = false;

				if(components != null)
				{
					components.Dispose();
				}

                if (_base != null)
                    _base.Dispose();

                if (_licBmp != null)
                    _licBmp.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
#pragma warning disable 1591

        private void InitializeComponent()
		{
            this._assemblyList = new System.Windows.Forms.ListView();
            this._assemblyHeader = new System.Windows.Forms.ColumnHeader();
            this._versionHeader = new System.Windows.Forms.ColumnHeader();
            this._fileVersionHeader = new System.Windows.Forms.ColumnHeader();
            this._frameworkVersionHeader = new System.Windows.Forms.ColumnHeader();
            this._locationHeader = new System.Windows.Forms.ColumnHeader();
            this._machineId = new Elrora.Shared.ShadowLabel();
            this._copy = new Elrora.Shared.SkinnedButton();
            this.SuspendLayout();
            // 
            // _assemblyList
            // 
            this._assemblyList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._assemblyList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._assemblyHeader,
            this._versionHeader,
            this._fileVersionHeader,
            this._frameworkVersionHeader,
            this._locationHeader});
            this._assemblyList.FullRowSelect = true;
            this._assemblyList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._assemblyList.Location = new System.Drawing.Point(415, 229);
            this._assemblyList.Name = "_assemblyList";
            this._assemblyList.Size = new System.Drawing.Size(311, 188);
            this._assemblyList.TabIndex = 1;
            this._assemblyList.UseCompatibleStateImageBehavior = false;
            this._assemblyList.View = System.Windows.Forms.View.Details;
            // 
            // _assemblyHeader
            // 
            this._assemblyHeader.Text = "Assembly";
            this._assemblyHeader.Width = 200;
            // 
            // _versionHeader
            // 
            this._versionHeader.Text = "Version";
            this._versionHeader.Width = 90;
            // 
            // _fileVersionHeader
            // 
            this._fileVersionHeader.Text = "File Version";
            this._fileVersionHeader.Width = 110;
            // 
            // _frameworkVersionHeader
            // 
            this._frameworkVersionHeader.Text = ".NET";
            this._frameworkVersionHeader.Width = 37;
            // 
            // _locationHeader
            // 
            this._locationHeader.Text = "Location";
            this._locationHeader.Width = 300;
            // 
            // _machineId
            // 
            this._machineId.BackColor = System.Drawing.Color.Transparent;
            this._machineId.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineId.ForeColor = System.Drawing.Color.White;
            this._machineId.Location = new System.Drawing.Point(412, 188);
            this._machineId.Name = "_machineId";
            this._machineId.Size = new System.Drawing.Size(314, 19);
            this._machineId.TabIndex = 2;
            this._machineId.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this._machineId.Url = null;
            // 
            // _copy
            // 
            this._copy.Image = global::ZaltaVex.Manager.Properties.Resources.Copy;
            this._copy.Location = new System.Drawing.Point(640, 119);
            this._copy.Name = "_copy";
            this._copy.Size = new System.Drawing.Size(112, 27);
            this._copy.TabIndex = 3;
            this._copy.Text = "Copy Details";
            this._copy.UseVisualStyleBackColor = true;
            this._copy.Click += new System.EventHandler(this._copy_Click);
            // 
            // AboutForm
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this._copy);
            this.Controls.Add(this._machineId);
            this.Controls.Add(this._assemblyList);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AboutForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AboutForm_KeyDown);
            this.Click += new System.EventHandler(this.AboutForm_Click);
            this.ResumeLayout(false);

        }
#pragma warning restore 1591
		#endregion

        #region Event Handlers 

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                // Adds an extended window style bit to the native window's creation parameters.
                param.ExStyle |= 0x80000;
                return param;
            }
        }

        protected override void OnFadeIn(EventArgs e)
        {
            base.OnFadeIn (e);

            _scrollTimer.Enabled = true;
        }


        void AboutForm_Click(object sender, EventArgs e)
        {
        	this.Close();
        }

        void AboutForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
                this.Close();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // The scroll pauses under the mouse only after the license bitmap exists. Leaving the
            // form restarts the timer; for a short bitmap, the next tick turns it off again.
            if (_licBmp != null)
                _scrollTimer.Enabled = false;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            _scrollTimer.Enabled = true;
        }

        void _scrollTimer_Tick(object sender, EventArgs e)
        {
            // First tick: the text is measured and drawn once into a 230-pixel-wide bitmap. The
            // timer is off while this runs and back on afterward.
            if (_licBmp == null)
            {
                _scrollTimer.Enabled = false;

                TextRenderingHint hint = TextRenderingHint.ClearTypeGridFit;
                SizeF size;

                Font f = new Font("Verdana", 8, FontStyle.Regular);
                try
                {
                    // Uses the form's own text rendering hint so the off-screen text looks like
                    // text drawn on screen.
                    using (Graphics tg = this.CreateGraphics())
                        hint = tg.TextRenderingHint;

                    using (Graphics tg = Graphics.FromImage(_base))
                    {
                        tg.TextRenderingHint = hint;
                        size = tg.MeasureString(_licenseInfo, f, 230, StringFormat.GenericDefault);
                    }


                    // The height is the measured text height rounded up, plus 5 pixels, which
                    // leaves room for the shadow drawn 2 pixels lower.
                    _licBmp = new Bitmap(230, (int)Math.Ceiling(size.Height) + 5, PixelFormat.Format32bppArgb);
                    using (Graphics tg = Graphics.FromImage(_licBmp))
                    {
                        tg.TextRenderingHint = hint;

                        tg.FillRectangle(Brushes.White, new Rectangle(0, 0, _licBmp.Width, _licBmp.Height));

                        using (Brush shadow = new SolidBrush(Color.FromArgb(32, 0, 0, 0)))
                        {
                            tg.DrawString(_licenseInfo, f, shadow, new RectangleF(2, 2, _licBmp.Width, _licBmp.Height), StringFormat.GenericDefault);
                            tg.DrawString(_licenseInfo, f, Brushes.Black, new RectangleF(0, 0, _licBmp.Width, _licBmp.Height), StringFormat.GenericDefault);
                        }
                    }
                }
                finally
                {
                    if (f != null)
                        f.Dispose();
                }

                _scrollTimer.Enabled = true;
            }
            else if (_licBmp.Height < 185)
            {
                _scrollTimer.Enabled = false;
                return;
            }

            Bitmap result;
            // The first frame creates a new bitmap the size of _base and clears BackgroundImage,
            // so the full background is copied in below. Later frames reuse that bitmap and only
            // redraw the viewport area from _base to erase the last frame.
            if (this.BackgroundImage == _base)
            {
                result = new Bitmap(_base.Width, _base.Height, _base.PixelFormat);
                this.BackgroundImage = null;
            }
            else
                result = (Bitmap)BackgroundImage;

            using (Graphics g = Graphics.FromImage(result))
            {
                if (this.BackgroundImage == null)
                    g.DrawImage(_base, 0, 0);
                else
                    g.DrawImage(_base, 170, 232, new Rectangle(170, 240, 230, 185), GraphicsUnit.Pixel);

                // Clipping keeps the moving text inside the 230x185 viewport at (170, 232).
                g.SetClip(new Rectangle(170, 232, 230, 185), CombineMode.Replace);

                g.DrawImage(_licBmp, 170, 232 + _scrollOffset);

                _scrollOffset--;

                // Worked example: with a 300-pixel bitmap, the offset runs from 0 to -301, then
                // resets to 300, so the text re-enters from below. At 100 ms per tick this is 10
                // pixels per second.
                if (_scrollOffset < -_licBmp.Height)
                    _scrollOffset = _licBmp.Height;
            }

            if (_licBmp.Height < 185)
                _scrollTimer.Enabled = false;

            this.BackgroundImage = result;
            // Hands the composed frame to the base form's UseBitmap at full opacity (255).
            this.UseBitmap(result, 255);
        }

        private void _copy_Click(object sender, EventArgs e)
        {
            // Copies the license text, a blank line, and the report from
            // SecureLicenseManager.MakeSystemReport.
            System.Windows.Forms.Clipboard.SetData(DataFormats.Text, _licenseInfo + "\r\n\r\n" + SecureLicenseManager.MakeSystemReport());
        }

 
        #endregion

        


        private class AssemblyComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Nulls sort first. Otherwise order is by name, then version, then key pair (without
            /// before with), then code base (null first).
            /// </summary>
            public int Compare(object x, object y)
            {
                if (x == null)
                {
                    if (y == null)
                        return 0;

                    return -1;
                }
                else if (y == null)
                    return 1;

                if (object.ReferenceEquals(x, y))
                    return 0;

                Assembly asmX = x as Assembly;
                Assembly asmY = y as Assembly;

                AssemblyName asmnX = asmX.GetName();
                AssemblyName asmnY = asmY.GetName();

                int result;
                result = asmnX.Name.CompareTo(asmnY.Name);
                if (result != 0)
                    return result;

                result = asmnX.Version.CompareTo(asmnY.Version);
                if (result != 0)
                    return result;

                // If both have a key pair or both lack one, the comparison falls through to the
                // code base.
                if (asmnX.KeyPair == null && asmnY.KeyPair != null)
                    return -1;
                else if (asmnX.KeyPair != null && asmnY.KeyPair == null)
                    return 1;

                string lX = asmnX.CodeBase;
                string lY = asmnY.CodeBase;
                if (lX == null)
                {
                    if (lY == null)
                        return 0;

                    return -1;
                }
                else if (lY == null)
                    return 1;
                else
                    return lX.CompareTo(lY);
            }
        }

	}
}

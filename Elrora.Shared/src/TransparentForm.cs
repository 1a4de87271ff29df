using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Borderless form drawn from its background bitmap, which can fade in when first shown.
	/// </summary>
	/// <remarks>
	/// The fade steps the form's Opacity up to full; when it ends FinishedFading turns true and
	/// OnFadeIn is called. Without fading the form counts as finished at once.
	/// </remarks>
	public class TransparentForm : Form
	{
		private const int WS_EX_LAYERED = 0x80000;
		private const int LWA_ALPHA = 0x2;

		private bool _fadeInForm;
		private bool _fadeDone;
		private Timer _fadeTimer;

		public TransparentForm()
		{
			this.FormBorderStyle = FormBorderStyle.None;
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Whether the form fades in when it is first shown.")]
		public bool FadeInForm
		{
			get { return _fadeInForm; }
			set { _fadeInForm = value; }
		}

		[Browsable(false)]
		public bool FinishedFading
		{
			get { return !_fadeInForm || _fadeDone; }
		}

		/// <summary>
		/// Shows the bitmap as the form's picture at the given opacity, 0 to 255.
		/// </summary>
		public void UseBitmap(Bitmap bitmap, int opacity)
		{
			if (this.BackgroundImage != bitmap)
				this.BackgroundImage = bitmap;
			// While fading, the fade owns the opacity.
			if (this.FinishedFading)
				this.Opacity = Math.Max(0, Math.Min(255, opacity)) / 255.0;
			this.Invalidate();
		}

		/// <summary>
		/// Called once the fade-in has ended.
		/// </summary>
		protected virtual void OnFadeIn(EventArgs e)
		{
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// A window given the layered style by a subclass stays invisible on Windows until its
			// alpha is set.
			if ((this.CreateParams.ExStyle & WS_EX_LAYERED) != 0 && Environment.OSVersion.Platform == PlatformID.Win32NT && Type.GetType("Mono.Runtime") == null)
			{
				try
				{
					SetLayeredWindowAttributes(this.Handle, 0, 255, LWA_ALPHA);
				}
				catch (Exception) { }
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (_fadeInForm && !_fadeDone && !this.DesignMode)
			{
				this.Opacity = 0;
				_fadeTimer = new Timer();
				_fadeTimer.Interval = 30;
				_fadeTimer.Tick += new EventHandler(_fadeTimer_Tick);
				_fadeTimer.Start();
			}
			base.OnLoad(e);
		}

		private void _fadeTimer_Tick(object sender, EventArgs e)
		{
			double opacity = this.Opacity + 0.1;
			if (opacity < 1.0)
			{
				this.Opacity = opacity;
				return;
			}
			this.Opacity = 1.0;
			_fadeTimer.Stop();
			_fadeTimer.Dispose();
			_fadeTimer = null;
			_fadeDone = true;
			OnFadeIn(EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _fadeTimer != null)
			{
				_fadeTimer.Dispose();
				_fadeTimer = null;
			}
			base.Dispose(disposing);
		}

		[DllImport("user32.dll")]
		private static extern bool SetLayeredWindowAttributes(IntPtr hwnd, int crKey, byte bAlpha, int dwFlags);
	}
}

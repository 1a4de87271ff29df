using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Elrora.Shared;
using ZaltaVex.AppDom.v3;
using System.Threading;
using Infragistics.Win;

namespace ZaltaVex.Manager
{
	public class SplashForm : TransparentForm
	{
		private Thread _thread;
		private static SplashForm _theForm;
		private bool _canClose;
		private System.ComponentModel.IContainer components;
		private Panel _componentList;
		private ShadowLabel _statusLabel;

		private class Starter
		{
			private Bitmap _bmp;
			private bool _doFade;
			public SplashForm Form;

			public Starter(Bitmap bmp, bool doFade)
			{
				_bmp = bmp;
				_doFade = doFade;
			}

			public void Start()
			{
				Form = new SplashForm();
				Form.BackgroundImage = _bmp;
				Form.FadeInForm = _doFade;
				Application.Run(Form);
			}
		}

		private delegate void SetStatusDelegate(string status);

		public SplashForm()
		{
			_thread = Thread.CurrentThread;
			_theForm = this;
			InitializeComponent();
			DomApplication.Components.Added += new CollectionEventHandler(Components_Added);
			DomApplication.Components.Adding += new CollectionEventHandler(Components_Adding);
		}

		public static SplashForm TheForm
		{
			get{ return _theForm; }
		}

		public bool CanClose
		{
			get{ return _canClose; }
			set{ _canClose = value; }
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			this.BackgroundImage = ResourceUtility.GetEmbeddedImage("Resources.Graphics.Splash.png", typeof(SplashForm));
			this.TopMost = true;
		}

		public void CloseSplash()
		{
			_canClose =  true;
			// A modal dialog of the main thread can leave the splash disabled (Mono), and a disabled
			// form ignores Close.
			this.Enabled = true;
			this.Close();
		}

		public void SetStatus(string status)
		{
			if (this.InvokeRequired)
			{
				// Moves the call onto the splash thread; Invoke blocks the caller until the label
				// has been updated.
				Invoke(new SetStatusDelegate(SetStatus), new object[]{status});

				return;
			}

			// Pumps messages until the fade-in ends, so the fade keeps running on this thread and
			// the status text only appears once it is done.
			while (!this.FinishedFading)
				Application.DoEvents();

			_statusLabel.Text = status;

			Application.DoEvents();

			this.Refresh();
		}

		public static void SetLoadStatus(string status)
		{
			if (SplashForm.TheForm != null)
				SplashForm.TheForm.SetStatus(status);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);

			// Any close the user attempts is cancelled; only CloseSplash sets the flag that lets
			// the form close, followed by a 300 ms pause.
			if (!_canClose)
				e.Cancel = true;
			else
				Thread.Sleep(300);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
			// Cleared on close, so SetLoadStatus then does nothing.
			_theForm = null;
			// The handle is gone with the splash thread: components added later must not Invoke on it.
			DomApplication.Components.Added -= new CollectionEventHandler(Components_Added);
			DomApplication.Components.Adding -= new CollectionEventHandler(Components_Adding);
		}

		private void Components_Adding(object sender, CollectionEventArgs e)
		{

			if (this.InvokeRequired)
			{
				Invoke(new CollectionEventHandler(Components_Adding), new object[]{sender, e});

				return;
			}


			// TopMost stays off from Adding until the matching Added restores it.
			this.TopMost = false;
		}
        private void Components_Added(object sender, CollectionEventArgs e)
		{

			if (this.InvokeRequired)
			{
				Invoke(new CollectionEventHandler(Components_Added), new object[]{sender, e});

				return;
			}

			this.TopMost = true;
			ApplicationComponent comp = e.Element as ApplicationComponent;
			
			// Built-in components are not listed.
			if (comp.BuiltIn)
			    return;

			TaskLink link = new TaskLink();
			link.Text = comp.Name;

			if (comp.Icon != null)
				link.Image = Icons.ResizeImage(comp.Icon.ToImage(), new Size(16,16));

			_componentList.Controls.Add(link);
			_componentList.Invalidate();
			this.Invalidate();
			this.Refresh();
			Application.DoEvents();
		}

		/// <summary>
		/// Runs the form with its own message loop on a background thread, so it never keeps the
		/// process alive. Polls every 100 ms until Starter has assigned the form.
		/// </summary>
		static public SplashForm ShowOnNewThread(Bitmap bmp, bool doFadeIn)
		{
			// The splash thread's message loop reads the X connection that the main thread's windows
			// share, and filters each event through the X input method while the main thread creates
			// its windows' input contexts; libX11 does not survive both at once (Mono crashed in
			// XFilterEvent on this thread). Mono opens no input method when told so before its first
			// window, which the splash is.
			Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
			Starter starter = new Starter(bmp, doFadeIn);
			Thread t = new Thread(new ThreadStart(starter.Start));
			t.Name = "Splash Thread";
			t.IsBackground = true;
			t.Start();

			// Wait until the form is created
			while (starter.Form == null)
				System.Threading.Thread.Sleep(100);

			return starter.Form;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
			_componentList = new System.Windows.Forms.Panel();
			_statusLabel = new Elrora.Shared.ShadowLabel();
			this.SuspendLayout();
			// 
			// _componentList
			// 
			_componentList.Location = new System.Drawing.Point(335, 78);
			_componentList.Name = "_componentList";
			_componentList.Size = new System.Drawing.Size(223, 94);
			_componentList.TabIndex = 5;
			// 
			// _statusLabel
			// 
			_statusLabel.BackColor = System.Drawing.Color.Transparent;
			_statusLabel.Cursor = System.Windows.Forms.Cursors.Default;
			_statusLabel.Location = new System.Drawing.Point(356, 175);
			_statusLabel.Name = "_statusLabel";
			_statusLabel.Size = new System.Drawing.Size(199, 27);
			_statusLabel.TabIndex = 6;
			_statusLabel.Url = null;
			// 
			// SplashForm
			// 
			this.ClientSize = new System.Drawing.Size(591, 292);
			this.Controls.Add(_statusLabel);
			this.Controls.Add(_componentList);
			this.ForeColor = System.Drawing.Color.Black;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SplashForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Starting Zaltavex...";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

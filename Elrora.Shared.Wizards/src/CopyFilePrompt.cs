/*
 * A modal Windows Forms dialog that asks whether to replace an existing file and returns a
 * FilePromptResult. The static Prompt method builds the form and sets Source, Destination,
 * ShowDatePrompt and AllEnabled in that order. It shows the form, reads PromptResult and disposes
 * the form. Each button click sets PromptResult, and that setter also sets DialogResult, which
 * ends ShowDialog. If the owner is a control on another thread, Prompt first re-invokes itself on
 * that control's thread.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// Summary description for CopyFilePrompt.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(true), System.ComponentModel.ToolboxItem(true)]
	public class CopyFilePrompt : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private SkinnedButton _no;
		private SkinnedButton _noToAll;
		private SkinnedButton _cancel;
		private SkinnedButton _yesToAll;
		private SkinnedButton _yes;
		private System.Windows.Forms.Label _message;
		private System.Windows.Forms.Label _newFile;
		private System.Windows.Forms.Label _existingLabel;
		private System.Windows.Forms.Label _oldFile;
		private System.ComponentModel.Container components;

		// PromptDelegate indicates the delegate type for displaying the form modally; it is used if the owner's main form is threaded (so InvokeRequired)
		private delegate FilePromptResult PromptDelegate(IWin32Window owner, string source, string destination, bool showDatePrompt, bool allEnabled);

		private string _source;
		private string _destination;
		private Line _line;
		private PictureBox _exclPicture;
		private Label label1;
		private PictureBox _existingPicture;
		private PictureBox _newPicture;
		private FilePromptResult _result = FilePromptResult.Nothing;


		/// <summary>
		/// Sequential layout with fixed 260 and 80 character buffers so the struct's size, passed
		/// as cbSizeFileInfo, matches what SHGetFileInfo writes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct SHFILEINFO 
		{
			public IntPtr hIcon;
			public IntPtr iIcon;
			
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
			public string szTypeName;
		};

		[DllImport("shell32.dll", EntryPoint="SHGetFileInfo", CharSet=CharSet.Auto)]
		private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags); 
		[DllImport("user32", EntryPoint="DestroyIcon")]
		private static extern int DestroyIcon(IntPtr hIcon);

		public CopyFilePrompt()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// InitializeComponent must run first, because it creates _exclPicture.
			_exclPicture.Image = ResourceUtility.GetEmbeddedImage("Excl.png", typeof (CopyFilePrompt));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this._line = new Elrora.Shared.Wizards.Line();
			this.panel1 = new System.Windows.Forms.Panel();
			this._yes = new Elrora.Shared.Wizards.SkinnedButton();
			this._yesToAll = new Elrora.Shared.Wizards.SkinnedButton();
			this._cancel = new Elrora.Shared.Wizards.SkinnedButton();
			this._noToAll = new Elrora.Shared.Wizards.SkinnedButton();
			this._no = new Elrora.Shared.Wizards.SkinnedButton();
			this._message = new System.Windows.Forms.Label();
			this._newFile = new System.Windows.Forms.Label();
			this._existingLabel = new System.Windows.Forms.Label();
			this._oldFile = new System.Windows.Forms.Label();
			this._exclPicture = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this._existingPicture = new System.Windows.Forms.PictureBox();
			this._newPicture = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._exclPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._existingPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._newPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// _line
			// 
			this._line.Beveled = true;
			this._line.Dock = System.Windows.Forms.DockStyle.Top;
			this._line.ForeColor = System.Drawing.SystemColors.ControlText;
			this._line.Highlight = System.Drawing.SystemColors.ControlLight;
			this._line.Location = new System.Drawing.Point(0, 0);
			this._line.Name = "_line";
			this._line.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this._line.Shadow = System.Drawing.SystemColors.ControlDark;
			this._line.Size = new System.Drawing.Size(490, 2);
			this._line.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._yes);
			this.panel1.Controls.Add(this._yesToAll);
			this.panel1.Controls.Add(this._cancel);
			this.panel1.Controls.Add(this._noToAll);
			this.panel1.Controls.Add(this._no);
			this.panel1.Controls.Add(this._line);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 248);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(490, 56);
			this.panel1.TabIndex = 1;
			// 
			// _yes
			// 
			this._yes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._yes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._yes.Location = new System.Drawing.Point(66, 16);
			this._yes.Name = "_yes";
			this._yes.Size = new System.Drawing.Size(75, 23);
			this._yes.TabIndex = 5;
			this._yes.Text = "&Yes";
			this._yes.Click += new System.EventHandler(_yes_Click);
			// 
			// _yesToAll
			// 
			this._yesToAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._yesToAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._yesToAll.Location = new System.Drawing.Point(146, 16);
			this._yesToAll.Name = "_yesToAll";
			this._yesToAll.Size = new System.Drawing.Size(75, 23);
			this._yesToAll.TabIndex = 4;
			this._yesToAll.Text = "Yes To &All";
			this._yesToAll.Click += new System.EventHandler(_yesToAll_Click);
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancel.Location = new System.Drawing.Point(402, 16);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 23);
			this._cancel.TabIndex = 3;
			this._cancel.Text = "&Cancel";
			this._cancel.Click += new System.EventHandler(_cancel_Click);
			// 
			// _noToAll
			// 
			this._noToAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._noToAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._noToAll.Location = new System.Drawing.Point(314, 16);
			this._noToAll.Name = "_noToAll";
			this._noToAll.Size = new System.Drawing.Size(75, 23);
			this._noToAll.TabIndex = 2;
			this._noToAll.Text = "No &To All";
			this._noToAll.Click += new System.EventHandler(_noToAll_Click);
			// 
			// _no
			// 
			this._no.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._no.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._no.Location = new System.Drawing.Point(234, 16);
			this._no.Name = "_no";
			this._no.Size = new System.Drawing.Size(75, 23);
			this._no.TabIndex = 1;
			this._no.Text = "&No";
			this._no.Click += new System.EventHandler(_no_Click);
			// 
			// _message
			// 
			this._message.Location = new System.Drawing.Point(80, 16);
			this._message.Name = "_message";
			this._message.Size = new System.Drawing.Size(384, 56);
			this._message.TabIndex = 2;
			// 
			// _newFile
			// 
			this._newFile.Location = new System.Drawing.Point(144, 104);
			this._newFile.Name = "_newFile";
			this._newFile.Size = new System.Drawing.Size(320, 32);
			this._newFile.TabIndex = 3;
			// 
			// _existingLabel
			// 
			this._existingLabel.Location = new System.Drawing.Point(80, 152);
			this._existingLabel.Name = "_existingLabel";
			this._existingLabel.Size = new System.Drawing.Size(100, 23);
			this._existingLabel.TabIndex = 4;
			this._existingLabel.Text = "with this one";
			// 
			// _oldFile
			// 
			this._oldFile.Location = new System.Drawing.Point(144, 184);
			this._oldFile.Name = "_oldFile";
			this._oldFile.Size = new System.Drawing.Size(320, 32);
			this._oldFile.TabIndex = 5;
			// 
			// _exclPicture
			// 
			this._exclPicture.Location = new System.Drawing.Point(16, 16);
			this._exclPicture.Name = "_exclPicture";
			this._exclPicture.Size = new System.Drawing.Size(56, 50);
			this._exclPicture.TabIndex = 6;
			this._exclPicture.TabStop = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(80, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 23);
			this.label1.TabIndex = 7;
			this.label1.Text = "Would you like to replace the existing file";
			// 
			// _existingPicture
			// 
			this._existingPicture.Location = new System.Drawing.Point(96, 104);
			this._existingPicture.Name = "_existingPicture";
			this._existingPicture.Size = new System.Drawing.Size(32, 32);
			this._existingPicture.TabIndex = 8;
			this._existingPicture.TabStop = false;
			// 
			// _newPicture
			// 
			this._newPicture.Location = new System.Drawing.Point(96, 184);
			this._newPicture.Name = "_newPicture";
			this._newPicture.Size = new System.Drawing.Size(32, 32);
			this._newPicture.TabIndex = 9;
			this._newPicture.TabStop = false;
			// 
			// CopyFilePrompt
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(490, 304);
			this.Controls.Add(this._newPicture);
			this.Controls.Add(this._existingPicture);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._exclPicture);
			this.Controls.Add(this._oldFile);
			this.Controls.Add(this._existingLabel);
			this.Controls.Add(this._newFile);
			this.Controls.Add(this._message);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CopyFilePrompt";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Confirm File Replace";
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._exclPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._existingPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._newPicture)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// source indicates the path to the source file
		/// </summary>
		public string Source
		{get{return _source;}set
			 {
				 _source = value;
				 // A null or empty path only stores the value and leaves the label and icon
				 // untouched.
				 if(_source!= null && _source != "")
				 {
					 // Shows the size in KB to one decimal and the last write time. For example,
					 // 1536 bytes gives 1536 / 1024 = "1.5 KB" and 512 bytes gives "0.5 KB".
					 // FileInfo.Length throws if the path names no existing file.
					 _oldFile.Text = String.Format("{0:#########0.0} KB\nmodified: {1}", ((double) new FileInfo(value).Length / 1024.0), File.GetLastWriteTime(value));
					 _existingPicture.Image = GetFileIcon(value).ToBitmap();
				 }
		}}

		/// <summary>
		/// destination indicates the path to the destination file
		/// </summary>
		public string Destination
		{get{return _destination;}set
			 {
				 _destination = value;
				 if(_destination != null && _destination != "")
				 {
					 // Same format as Source, so both files can be compared at a glance.
					 _newFile.Text = String.Format("{0:#########0.0} KB\nmodified: {1}", ((double) new FileInfo(value).Length / 1024.0), File.GetLastWriteTime(value));
					 _newPicture.Image = GetFileIcon(value).ToBitmap();
				 }
			 }}

		/// <summary>
		/// PromptResult returns the result when used in Modal mode.
		/// </summary>
		public FilePromptResult PromptResult
		{
			get {return _result;}
			set
			{
				// Setting DialogResult on a modal form closes it, so any button click ends
				// ShowDialog. Cancel maps to DialogResult.Cancel and every other value maps to OK.
				// Closing the window without a button leaves _result at its initial
				// FilePromptResult.Nothing.
				_result = value;
				if(_result == FilePromptResult.Cancel)
					DialogResult = System.Windows.Forms.DialogResult.Cancel;
				else
					DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}

		/// <summary>
		/// showDatePrompt indicates if the prompt should say that the new file is older then the existing file
		/// </summary>
		public bool ShowDatePrompt
		{
			// Derived from the message text rather than stored, so it is true only while the
			// message contains the word "newer".
			get{return _message.Text.IndexOf("newer") != -1;}
			set
			{
				// Reads Destination, so Destination must be set before this property or the file
				// name in the message is empty.
				if(value)
					_message.Text = String.Format("The destination folder already contains a file named '{0}' that is newer then the file being copied.", Path.GetFileName(Destination));
				else
					_message.Text = String.Format("The destination folder already contains a file named '{0}'.",Path.GetFileName(Destination));
			}
		}

		/// <summary>
		/// AllEnabled indicates if the Yes To All and No To All buttons are enabled
		/// </summary>
		public bool AllEnabled
		{
			// Both buttons are always set together, so reading one of them is enough.
			get { return _noToAll.Enabled; }
			set {_noToAll.Enabled = value; _yesToAll.Enabled = value;}
		}

		/// <summary>
		/// GetFileIcon returns the file icon for the given file
		/// </summary>
		private static System.Drawing.Icon GetFileIcon(string name)
		{
			SHFILEINFO shinfo = new SHFILEINFO();
			const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
			// With SHGFI_USEFILEATTRIBUTES and FILE_ATTRIBUTE_NORMAL, the shell picks the icon
			// from the name as if it were a normal file, without opening it.
			const uint SHGFI_USEFILEATTRIBUTES =	0x000000010;
			const uint SHGFI_ICON = 0x000000100;
			IntPtr hImgSmall = SHGetFileInfo(name, FILE_ATTRIBUTE_NORMAL, 
				ref shinfo, (uint) Marshal.SizeOf(shinfo), 
				SHGFI_ICON | SHGFI_USEFILEATTRIBUTES);

			// Icon.FromHandle does not own the native handle, so a clone is taken before the
			// handle is destroyed on the next line.
			System.Drawing.Icon icon = (System.Drawing.Icon) System.Drawing.Icon.FromHandle(shinfo.hIcon).Clone();
			// Releases the native icon the shell allocated for this call. The returned clone stays
			// usable.
			DestroyIcon(shinfo.hIcon);
			return icon;
			
		}

		#region Event Handlers
		/// <summary>
		/// Each handler only sets PromptResult, whose setter closes the dialog.
		/// </summary>
		private void _yes_Click(object sender, System.EventArgs e)
		{
			PromptResult = FilePromptResult.Yes;
		}

		private void _yesToAll_Click(object sender, System.EventArgs e)
		{
			PromptResult = FilePromptResult.YesToAll;
		}

		private void _no_Click(object sender, System.EventArgs e)
		{
			PromptResult = FilePromptResult.No;
		}

		private void _noToAll_Click(object sender, System.EventArgs e)
		{
			PromptResult = FilePromptResult.NoToAll;
		}

		private void _cancel_Click(object sender, System.EventArgs e)
		{
			PromptResult = FilePromptResult.Cancel;
		}
		#endregion

		#region Static Shortcut Methods
		/// <summary>
		/// Prompt prompts the user with a copy file dialog modally
		/// </summary>
		/// <param name="source">path to the source file</param>
		/// <param name="destination">path to the destination file</param>
		/// <param name="showDatePrompt">true if the prompt text should indicate that the source is older then the destination</param>
		/// <param name="allEnabled">true if the All buttons should be enabled</param>
		/// <returns>FilePromptResult indicating the user's response</returns>
		public static FilePromptResult Prompt(string source, string destination, bool showDatePrompt, bool allEnabled)
		{
			return Prompt(null, source, destination, showDatePrompt, allEnabled);
		}

		/// <summary>
		/// Prompt prompts the user with a copy file dialog modally
		/// </summary>
		/// <param name="owner">owner indicates the window that should be the form's owner...may be null</param>
		/// <param name="source">path to the source file</param>
		/// <param name="destination">path to the destination file</param>
		/// <param name="showDatePrompt">true if the prompt text should indicate that the source is older then the destination</param>
		/// <param name="allEnabled">true if the All buttons should be enabled</param>
		/// <returns>FilePromptResult indicating the user's response</returns>
		public static FilePromptResult Prompt(IWin32Window owner, string source, string destination, bool showDatePrompt, bool allEnabled)
		{
			// A null owner skips the thread check and shows the dialog without an owner.
			if(owner != null)
			{
				Control ownerCtrl = owner as Control;
				// When the owner control belongs to another thread, this same overload is run on
				// that thread through PromptDelegate. The boxed result from Invoke is cast back.
				if(ownerCtrl != null && ownerCtrl.InvokeRequired)
					return (FilePromptResult) ownerCtrl.Invoke(new PromptDelegate(Prompt), new object[]{owner, source, destination, showDatePrompt, allEnabled});
			}
			
			CopyFilePrompt thePrompt = new CopyFilePrompt();
			FilePromptResult result = FilePromptResult.Cancel;
			thePrompt.Source = source;
			thePrompt.Destination = destination;
			// Follows Destination because the message text uses the destination's file name.
			thePrompt.ShowDatePrompt = showDatePrompt;
			thePrompt.AllEnabled = allEnabled;
			// Blocks until a button sets DialogResult or the user closes the window.
			thePrompt.ShowDialog(owner);
			// Read before Dispose. If no button was pressed this is FilePromptResult.Nothing, not
			// the Cancel assigned above.
			result = thePrompt.PromptResult;
			thePrompt.Dispose();
			thePrompt = null;
			return result;
		}
		#endregion
	}
}

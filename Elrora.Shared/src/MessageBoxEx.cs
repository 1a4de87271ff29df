using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Media;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Elrora.Shared
{
	/// <summary>
	/// A message box that can also hold custom buttons and controls, remember the user's answer
	/// ("don't show this again"), show exception details, and copy, print or e-mail its text.
	/// </summary>
	/// <remarks>
	/// <para>A box with a message id may be localized and remembered. Unless
	/// <see cref="MessageBoxExOptions.NoAppLocalize"/> is given, the entry assembly's string
	/// tables are searched for a string named after the id, which then replaces the text. With
	/// <see cref="MessageBoxExOptions.AllowRememberChoice"/> (or any of its other names, such as
	/// DontShowAgain or DoNotAskAgain), the box shows a "Don't show this again" check box; when
	/// the user ticks it, the answer is written under <see cref="HistoryRegistryPath"/> in the
	/// current user's registry, and later showings of the same id return that answer without
	/// showing anything. <see cref="MessageBoxExOptions.DontUseHistory"/> (also ShowAlways and
	/// DoNotSaveResponse) turns that off.</para>
	/// <para>The static Show methods build a box and show it with <see cref="ShowDialogEx()"/>;
	/// ShowDialog on a MessageBoxEx does the same.</para>
	/// </remarks>
	public class MessageBoxEx : Form
	{
		#region Statics
		static string _historyRegistryPath = @"Software\Elrora\Shared\MessageBoxHistory";
		static string _defaultSupportEmailAddress;
		static bool _autoProcessExceptions;
		static IMessageBoxHelper _helper;

		/// <summary>
		/// The key, under HKEY_CURRENT_USER, where remembered answers are kept: one value per
		/// message id, holding the <see cref="DialogResult"/> as a number.
		/// </summary>
		public static string HistoryRegistryPath
		{
			get { return _historyRegistryPath; }
			set { _historyRegistryPath = value; }
		}

		/// <summary>The address the E-mail button of a box writes to.</summary>
		public static string DefaultSupportEmailAddress
		{
			get { return _defaultSupportEmailAddress; }
			set { _defaultSupportEmailAddress = value; }
		}

		/// <summary>
		/// When true, every exception shown with ShowException is also saved as an error report
		/// by <see cref="ExceptionManager"/>, and the box tells where.
		/// </summary>
		public static bool AutoProcessExceptions
		{
			get { return _autoProcessExceptions; }
			set { _autoProcessExceptions = value; }
		}

		/// <summary>Provides help for boxes with a Help button, and may hook the controls of each box.</summary>
		public static IMessageBoxHelper Helper
		{
			get { return _helper; }
			set { _helper = value; }
		}

		/// <summary>Forgets every remembered answer.</summary>
		public static void ClearHistory()
		{
			if (_historyRegistryPath == null || _historyRegistryPath.Length == 0)
				return;
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_historyRegistryPath, false))
				{
					if (key == null)
						return;
				}
				Registry.CurrentUser.DeleteSubKeyTree(_historyRegistryPath);
			}
			catch (Exception)
			{
				// Nothing remembered, or no right to the key: nothing to forget.
			}
		}

		/// <summary>Forgets the remembered answer of one message id.</summary>
		public static void ClearHistoricChoice(string messageId)
		{
			if (messageId == null || _historyRegistryPath == null)
				return;
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_historyRegistryPath, true))
				{
					if (key != null && key.GetValue(messageId) != null)
						key.DeleteValue(messageId, false);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>Returns the remembered answer of a message id, or null.</summary>
		public static DialogResult? GetHistoricChoice(string messageId)
		{
			if (messageId == null || _historyRegistryPath == null)
				return null;
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_historyRegistryPath, false))
				{
					if (key == null)
						return null;
					object value = key.GetValue(messageId);
					if (value == null)
						return null;
					return (DialogResult)Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		static void SaveHistoricChoice(string messageId, DialogResult result)
		{
			if (messageId == null || _historyRegistryPath == null)
				return;
			try
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_historyRegistryPath))
				{
					if (key != null)
						key.SetValue(messageId, (int)result, RegistryValueKind.DWord);
				}
			}
			catch (Exception)
			{
				// The answer just is not remembered.
			}
		}

		/// <summary>Plays a system sound.</summary>
		public static void Beep(SoundEvent sound)
		{
			// Without a sound device (as on a server or under Xvfb) there is nothing to play, and
			// Mono's player would only complain.
			if (Environment.OSVersion.Platform == PlatformID.Unix && !System.IO.Directory.Exists("/dev/snd"))
				return;
			try
			{
				switch (sound)
				{
					case SoundEvent.NotSet:
					case SoundEvent.NoSound:
						return;
					case SoundEvent.SystemAsterisk:
					case SoundEvent.SystemNotification:
						SystemSounds.Asterisk.Play();
						break;
					case SoundEvent.SystemExclamation:
						SystemSounds.Exclamation.Play();
						break;
					case SoundEvent.SystemHand:
					case SoundEvent.SystemExit:
						SystemSounds.Hand.Play();
						break;
					case SoundEvent.SystemQuestion:
						SystemSounds.Question.Play();
						break;
					default:
						SystemSounds.Beep.Play();
						break;
				}
			}
			catch (Exception)
			{
				// No sound device.
			}
		}
		#endregion

		#region Static Show
		/// <summary>Shows a message with a caption. When only a caption is given, it is shown as the message.</summary>
		public static DialogResult Show(string text, string caption)
		{
			return Show(null, null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message over a window.</summary>
		public static DialogResult Show(IWin32Window owner, string text, string caption)
		{
			return Show(owner, null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message with buttons and an icon.</summary>
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(null, null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message with buttons and an icon over a window.</summary>
		/// <param name="owner">The window that owns the box (an <see cref="IWin32Window"/>), or null.</param>
		/// <param name="text">The message.</param>
		/// <param name="caption">The title, or null for the application's name.</param>
		/// <param name="buttons">The buttons.</param>
		/// <param name="icon">The icon.</param>
		/// <remarks>The owner is typed object so that a null owner does not clash with the overload whose first argument is a message id.</remarks>
		public static DialogResult Show(object owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(owner as IWin32Window, null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message that has an id, with buttons and an icon.</summary>
		public static DialogResult Show(string messageId, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(null, messageId, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message that has an id over a window.</summary>
		public static DialogResult Show(IWin32Window owner, string messageId, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(owner, messageId, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message that has an id, with options.</summary>
		public static DialogResult Show(string messageId, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxExOptions options)
		{
			return Show(null, messageId, text, caption, buttons, icon, defaultButton, options);
		}

		/// <summary>Shows a message that has an id over a window, with options.</summary>
		/// <param name="owner">The window that owns the box, or null.</param>
		/// <param name="messageId">The id used to localize and remember the message, or null.</param>
		/// <param name="text">The message; a format string when arguments are given.</param>
		/// <param name="caption">The title, or null for the application's name.</param>
		/// <param name="buttons">The buttons.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="defaultButton">The button chosen by Enter.</param>
		/// <param name="options">The options.</param>
		/// <param name="args">Arguments for the message's format items.</param>
		public static DialogResult Show(IWin32Window owner, string messageId, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxExOptions options, params object[] args)
		{
			using (MessageBoxEx box = new MessageBoxEx(messageId, text, caption, buttons, icon, defaultButton, options, args))
				return box.ShowDialogEx(owner);
		}
		#endregion

		#region ShowException
		/// <summary>Shows an exception.</summary>
		public static DialogResult ShowException(Exception exception)
		{
			return ShowException(null, null, exception, null, MessageBoxExOptions.None);
		}

		/// <summary>Shows an exception over a window.</summary>
		public static DialogResult ShowException(IWin32Window owner, Exception exception)
		{
			return ShowException(owner, null, exception, null, MessageBoxExOptions.None);
		}

		/// <summary>Shows an exception with options, such as MoreDetails or ShowInnerMessages.</summary>
		public static DialogResult ShowException(Exception exception, string caption, MessageBoxExOptions options)
		{
			return ShowException(null, null, exception, caption, options);
		}

		/// <summary>Shows a message about an exception.</summary>
		public static DialogResult ShowException(string message, Exception exception, string caption)
		{
			return ShowException(null, message, exception, caption, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message about an exception over a window.</summary>
		public static DialogResult ShowException(IWin32Window owner, string message, Exception exception)
		{
			return ShowException(owner, message, exception, null, MessageBoxExOptions.None);
		}

		/// <summary>Shows a message about an exception over a window, with a caption.</summary>
		public static DialogResult ShowException(IWin32Window owner, string message, Exception exception, string caption)
		{
			return ShowException(owner, message, exception, caption, MessageBoxExOptions.None);
		}

		/// <summary>
		/// Shows a message about an exception: the message (or the exception's message), the
		/// messages of inner exceptions with ShowInnerMessages, and a Details button that shows
		/// the whole exception. With <see cref="AutoProcessExceptions"/>, the exception is saved
		/// as an error report first.
		/// </summary>
		public static DialogResult ShowException(IWin32Window owner, string message, Exception exception, string caption, MessageBoxExOptions options)
		{
			string report = null;
			if (_autoProcessExceptions && exception != null)
				report = ExceptionManager.SaveReport(exception, false, false);
			using (MessageBoxEx box = CreateExceptionBox(message, exception, caption, options, report))
				return box.ShowDialogEx(owner);
		}

		internal static MessageBoxEx CreateExceptionBox(string message, Exception exception, string caption, MessageBoxExOptions options, string reportPath)
		{
			StringBuilder text = new StringBuilder();
			if (message != null && message.Length > 0)
				text.Append(message);
			if (exception != null)
			{
				Exception shown = exception;
				// Reflection wraps the real cause; show that instead.
				while (shown is TargetInvocationException && shown.InnerException != null)
					shown = shown.InnerException;
				if (text.Length == 0)
					text.Append(shown.Message);
				else if (shown.Message != null && shown.Message.Length > 0 && text.ToString().IndexOf(shown.Message, StringComparison.Ordinal) < 0)
					text.Append("\r\n\r\n").Append(shown.Message);
				if ((options & MessageBoxExOptions.ShowInnerMessages) != 0)
				{
					for (Exception inner = shown.InnerException; inner != null; inner = inner.InnerException)
						text.Append("\r\n\r\n").Append(inner.Message);
				}
			}
			if (reportPath != null)
				text.Append("\r\n\r\n").Append(SR.GetString("M_ErrorReportSaved", reportPath));

			MessageBoxEx box = new MessageBoxEx(null, text.ToString(), caption == null ? SR.GetString("T_Error") : caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options | MessageBoxExOptions.NoAppLocalize | MessageBoxExOptions.DontUseHistory);
			box._exception = exception;
			return box;
		}
		#endregion

		#region Instance
		class ButtonInfo
		{
			public string Text;
			public DialogResult Result;
			public bool IsDefault;
			public bool IsCancel;
		}

		string _messageId;
		string _text;
		string _caption;
		MessageBoxButtons _buttons;
		MessageBoxIcon _icon;
		MessageBoxDefaultButton _defaultButton;
		MessageBoxExOptions _options;
		object[] _args;
		Image _image;
		Exception _exception;
		ArrayList _customButtons = new ArrayList();
		ArrayList _customControls = new ArrayList();
		bool _built;

		CheckBox _remember;
		TextBox _details;
		Control _messageControl;

		/// <summary>Creates a box with an OK button.</summary>
		public MessageBoxEx(string messageId, string text, string caption)
			: this(messageId, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None)
		{
		}

		/// <summary>Creates a box with buttons and an icon.</summary>
		public MessageBoxEx(string messageId, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
			: this(messageId, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, MessageBoxExOptions.None)
		{
		}

		/// <summary>Creates a box.</summary>
		/// <param name="messageId">The id used to localize and remember the message, or null.</param>
		/// <param name="text">The message; a format string when arguments are given.</param>
		/// <param name="caption">The title, or null for the application's name.</param>
		/// <param name="buttons">The buttons, unless buttons are added with <see cref="AddButton(string, DialogResult)"/>.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="defaultButton">The button chosen by Enter.</param>
		/// <param name="options">The options.</param>
		/// <param name="args">Arguments for the message's format items.</param>
		public MessageBoxEx(string messageId, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxExOptions options, params object[] args)
		{
			_messageId = messageId;
			_text = text;
			_caption = caption;
			_buttons = buttons;
			_icon = icon;
			_defaultButton = defaultButton;
			_options = options;
			_args = args;

			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ShowIcon = false;
			KeyPreview = true;
			AutoScaleMode = AutoScaleMode.Font;
			Font = SystemFonts.MessageBoxFont ?? Control.DefaultFont;
		}

		/// <summary>The message as shown: localized and formatted.</summary>
		public string Message
		{
			get { return ResolveText(); }
		}

		/// <summary>The options.</summary>
		public MessageBoxExOptions Options
		{
			get { return _options; }
		}

		/// <summary>The exception shown, or null.</summary>
		public Exception Exception
		{
			get { return _exception; }
		}

		/// <summary>Replaces the options.</summary>
		public void SetOptions(MessageBoxExOptions options)
		{
			_options = options;
		}

		/// <summary>Replaces the standard buttons.</summary>
		public void SetButtons(MessageBoxButtons buttons)
		{
			_buttons = buttons;
		}

		/// <summary>Sets a standard icon; it also picks the sound.</summary>
		public void SetIcon(MessageBoxIcon icon)
		{
			_icon = icon;
			_image = null;
		}

		/// <summary>Shows an image in place of the standard icon.</summary>
		public void SetIcon(Image image)
		{
			_image = image;
		}

		/// <summary>Adds a button; the added buttons replace the standard ones.</summary>
		public void AddButton(string text, DialogResult result)
		{
			AddButton(text, result, false, false);
		}

		/// <summary>Adds a button; the added buttons replace the standard ones.</summary>
		/// <param name="text">The button's text; an ampersand marks its access key.</param>
		/// <param name="result">The result of the box when the button is clicked.</param>
		/// <param name="isDefault">True for the button chosen by Enter.</param>
		/// <param name="isCancel">True for the button chosen by Escape.</param>
		public void AddButton(string text, DialogResult result, bool isDefault, bool isCancel)
		{
			ButtonInfo b = new ButtonInfo();
			b.Text = text;
			b.Result = result;
			b.IsDefault = isDefault;
			b.IsCancel = isCancel;
			_customButtons.Add(b);
		}

		/// <summary>Adds a control below the message; controls are stacked in the order added.</summary>
		public void AddCustomControl(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			_customControls.Add(control);
		}

		bool UsesHistory
		{
			get
			{
				return _messageId != null
					&& (_options & MessageBoxExOptions.AllowRememberChoice) != 0
					&& (_options & MessageBoxExOptions.DontUseHistory) == 0;
			}
		}

		/// <summary>Shows the box, unless an answer to its id is remembered, in which case that answer is returned.</summary>
		public DialogResult ShowDialogEx()
		{
			return ShowDialogEx(null);
		}

		/// <summary>Shows the box over a window, unless an answer to its id is remembered, in which case that answer is returned.</summary>
		public DialogResult ShowDialogEx(IWin32Window owner)
		{
			if (UsesHistory)
			{
				DialogResult? remembered = GetHistoricChoice(_messageId);
				if (remembered.HasValue)
					return remembered.Value;
			}
			EnsureBuilt();
			PlaySound();
			DialogResult result;
			if (owner == null)
				result = base.ShowDialog();
			else
				result = base.ShowDialog(owner);
			if (UsesHistory && _remember != null && _remember.Checked)
				SaveHistoricChoice(_messageId, result);
			return result;
		}

		/// <summary>Same as <see cref="ShowDialogEx()"/>.</summary>
		public new DialogResult ShowDialog()
		{
			return ShowDialogEx(null);
		}

		/// <summary>Same as <see cref="ShowDialogEx(IWin32Window)"/>.</summary>
		public new DialogResult ShowDialog(IWin32Window owner)
		{
			return ShowDialogEx(owner);
		}

		void PlaySound()
		{
			switch (_icon)
			{
				case MessageBoxIcon.Error: Beep(SoundEvent.SystemHand); break;
				case MessageBoxIcon.Warning: Beep(SoundEvent.SystemExclamation); break;
				case MessageBoxIcon.Question: Beep(SoundEvent.SystemQuestion); break;
				case MessageBoxIcon.Information: Beep(SoundEvent.SystemAsterisk); break;
			}
		}

		string ResolveText()
		{
			string text = _text;
			string caption = _caption;
			// A box given only a caption shows it as the message.
			if (text == null && caption != null)
				text = caption;
			if (_messageId != null && (_options & MessageBoxExOptions.NoAppLocalize) == 0)
			{
				string localized = StaticResources.FindString(Assembly.GetEntryAssembly(), _messageId);
				if (localized != null)
					text = localized;
			}
			if (text == null)
				text = "";
			if (_args != null && _args.Length > 0 && !(_args.Length == 1 && _args[0] == null))
			{
				try
				{
					text = string.Format(CultureInfo.CurrentCulture, text, _args);
				}
				catch (FormatException)
				{
				}
			}
			return text;
		}

		string ResolveCaption()
		{
			if (_text == null && _caption != null)
				return ApplicationTitle();
			if (_caption != null)
				return _caption;
			return ApplicationTitle();
		}

		static string ApplicationTitle()
		{
			try
			{
				Assembly entry = Assembly.GetEntryAssembly();
				if (entry != null)
				{
					AssemblyProductAttribute product = Attribute.GetCustomAttribute(entry, typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
					if (product != null && product.Product != null && product.Product.Length > 0)
						return product.Product;
					return entry.GetName().Name;
				}
			}
			catch (Exception)
			{
			}
			return "Message";
		}

		Image GetIconImage()
		{
			if (_image != null)
				return _image;
			try
			{
				switch (_icon)
				{
					case MessageBoxIcon.Error: return SystemIcons.Error.ToBitmap();
					case MessageBoxIcon.Warning: return SystemIcons.Warning.ToBitmap();
					case MessageBoxIcon.Question: return SystemIcons.Question.ToBitmap();
					case MessageBoxIcon.Information: return SystemIcons.Information.ToBitmap();
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		void EnsureBuilt()
		{
			if (_built)
				return;
			_built = true;
			BuildLayout();
		}

		void BuildLayout()
		{
			SuspendLayout();
			Text = ResolveCaption();

			TableLayoutPanel root = new TableLayoutPanel();
			root.Name = "_layout";
			root.AutoSize = true;
			root.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			root.ColumnCount = 2;
			root.Padding = new Padding(10);
			root.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			root.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			root.Location = new Point(0, 0);

			Image icon = GetIconImage();
			if (icon != null)
			{
				PictureBox pb = new PictureBox();
				pb.Name = "_icon";
				pb.Image = icon;
				pb.SizeMode = PictureBoxSizeMode.AutoSize;
				pb.Margin = new Padding(0, 0, 10, 0);
				root.Controls.Add(pb, 0, 0);
			}

			string message = ResolveText();
			if ((_options & MessageBoxExOptions.ScrollableMessage) != 0)
			{
				TextBox tb = new TextBox();
				tb.Multiline = true;
				tb.ReadOnly = true;
				tb.ScrollBars = ScrollBars.Vertical;
				tb.BorderStyle = BorderStyle.None;
				tb.BackColor = SystemColors.Control;
				tb.Text = message;
				tb.Size = new Size(420, 160);
				_messageControl = tb;
			}
			else
			{
				Label label = new Label();
				label.AutoSize = true;
				label.MaximumSize = new Size(460, 0);
				label.Text = message;
				label.UseMnemonic = false;
				_messageControl = label;
			}
			_messageControl.Name = "_message";
			root.Controls.Add(_messageControl, 1, 0);

			int row = 1;
			if (_customControls.Count > 0)
			{
				FlowLayoutPanel custom = new FlowLayoutPanel();
				custom.Name = "_custom";
				custom.FlowDirection = FlowDirection.TopDown;
				custom.WrapContents = false;
				custom.AutoSize = true;
				custom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				custom.Margin = new Padding(0, 8, 0, 0);
				foreach (Control c in _customControls)
					custom.Controls.Add(c);
				root.Controls.Add(custom, 1, row++);
			}

			if (_exception != null)
			{
				_details = new TextBox();
				_details.Name = "_details";
				_details.Multiline = true;
				_details.ReadOnly = true;
				_details.ScrollBars = ScrollBars.Both;
				_details.WordWrap = false;
				_details.Size = new Size(460, 160);
				_details.Text = _exception.ToString();
				_details.Visible = (_options & MessageBoxExOptions.MoreDetails) != 0;
				root.Controls.Add(_details, 1, row++);
			}

			if ((_options & MessageBoxExOptions.AllowRememberChoice) != 0 && (_options & MessageBoxExOptions.DontUseHistory) == 0 && _messageId != null)
			{
				_remember = new CheckBox();
				_remember.Name = "_remember";
				_remember.AutoSize = true;
				_remember.Text = ButtonCount() > 1 ? SR.GetString("T_DontAskAgain") : SR.GetString("T_DontShowAgain");
				_remember.Margin = new Padding(0, 8, 0, 0);
				root.Controls.Add(_remember, 1, row++);
			}

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Name = "_buttons";
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.WrapContents = false;
			buttons.AutoSize = true;
			buttons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttons.Dock = DockStyle.Fill;
			buttons.Margin = new Padding(0, 12, 0, 0);
			AddButtons(buttons);
			root.Controls.Add(buttons, 0, row);
			root.SetColumnSpan(buttons, 2);

			Controls.Add(root);
			// Custom controls are as wide as their text needs in the box's font, up to the message's
			// width; their height stays as the caller set it.
			foreach (Control c in _customControls)
				c.Width = Math.Max(c.Width, Math.Min(c.PreferredSize.Width, 460));
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			MinimumSize = new Size(280, 0);
			ResumeLayout(true);

			if (_helper != null)
			{
				ArrayList all = new ArrayList();
				CollectControls(this, all);
				try
				{
					_helper.AttachMessageBoxEvents((Control[])all.ToArray(typeof(Control)));
				}
				catch (Exception)
				{
				}
			}
		}

		static void CollectControls(Control parent, ArrayList list)
		{
			foreach (Control c in parent.Controls)
			{
				list.Add(c);
				CollectControls(c, list);
			}
		}

		int ButtonCount()
		{
			if (_customButtons.Count > 0)
				return _customButtons.Count;
			switch (_buttons)
			{
				case MessageBoxButtons.OK: return 1;
				case MessageBoxButtons.OKCancel:
				case MessageBoxButtons.YesNo:
				case MessageBoxButtons.RetryCancel: return 2;
				default: return 3;
			}
		}

		void AddButtons(FlowLayoutPanel panel)
		{
			ArrayList list = new ArrayList();
			if (_customButtons.Count > 0)
			{
				list.AddRange(_customButtons);
			}
			else
			{
				switch (_buttons)
				{
					case MessageBoxButtons.OK:
						list.Add(Standard("T_OK", DialogResult.OK));
						break;
					case MessageBoxButtons.OKCancel:
						list.Add(Standard("T_OK", DialogResult.OK));
						list.Add(Standard("T_Cancel", DialogResult.Cancel));
						break;
					case MessageBoxButtons.YesNo:
						list.Add(Standard("T_Yes", DialogResult.Yes));
						list.Add(Standard("T_No", DialogResult.No));
						break;
					case MessageBoxButtons.YesNoCancel:
						list.Add(Standard("T_Yes", DialogResult.Yes));
						list.Add(Standard("T_No", DialogResult.No));
						list.Add(Standard("T_Cancel", DialogResult.Cancel));
						break;
					case MessageBoxButtons.RetryCancel:
						list.Add(Standard("T_Retry", DialogResult.Retry));
						list.Add(Standard("T_Cancel", DialogResult.Cancel));
						break;
					case MessageBoxButtons.AbortRetryIgnore:
						list.Add(Standard("T_Abort", DialogResult.Abort));
						list.Add(Standard("T_Retry", DialogResult.Retry));
						list.Add(Standard("T_Ignore", DialogResult.Ignore));
						break;
				}
				int defaultIndex = _defaultButton == MessageBoxDefaultButton.Button2 ? 1 : _defaultButton == MessageBoxDefaultButton.Button3 ? 2 : 0;
				if (defaultIndex >= list.Count)
					defaultIndex = 0;
				((ButtonInfo)list[defaultIndex]).IsDefault = true;
				foreach (ButtonInfo b in list)
					if (b.Result == DialogResult.Cancel || (list.Count == 1 && b.Result == DialogResult.OK))
						b.IsCancel = true;
			}

			// RightToLeft flow: the last button goes in first.
			Button defaultButton = null;
			Button cancelButton = null;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				ButtonInfo info = (ButtonInfo)list[i];
				Button b = new Button();
				b.Name = "_button" + i;
				b.Text = info.Text;
				b.DialogResult = info.Result;
				b.AutoSize = true;
				b.MinimumSize = new Size(80, 0);
				panel.Controls.Add(b);
				if (info.IsDefault)
					defaultButton = b;
				if (info.IsCancel)
					cancelButton = b;
			}

			// Support buttons sit left of the answers.
			if ((_options & MessageBoxExOptions.HelpButton) != 0 && _helper != null && SafeCanHelp())
				panel.Controls.Add(CreateToolButton("_help", SR.GetString("T_Help"), Help_Click));
			if ((_options & MessageBoxExOptions.EmailButton) != 0)
				panel.Controls.Add(CreateToolButton("_email", SR.GetString("T_Email"), Email_Click));
			if ((_options & MessageBoxExOptions.PrintButton) != 0)
				panel.Controls.Add(CreateToolButton("_print", SR.GetString("T_Print"), Print_Click));
			if ((_options & MessageBoxExOptions.CopyButton) != 0)
				panel.Controls.Add(CreateToolButton("_copy", SR.GetString("T_Copy"), Copy_Click));
			if (_exception != null)
				panel.Controls.Add(CreateToolButton("_showDetails", SR.GetString("T_Details"), Details_Click));

			if (defaultButton == null && list.Count > 0)
				defaultButton = (Button)panel.Controls[list.Count - 1];
			AcceptButton = defaultButton;
			CancelButton = cancelButton;
			_focusButton = defaultButton;
		}

		Button _focusButton;

		/// <summary>Gives the focus to the default button once the box is on screen.</summary>
		protected override void OnShown(EventArgs e)
		{
			if (_focusButton != null && _focusButton.CanFocus)
				_focusButton.Focus();
			base.OnShown(e);
		}

		bool SafeCanHelp()
		{
			try
			{
				return _helper.CanProvideHelpForMessageBox(this);
			}
			catch (Exception)
			{
				return false;
			}
		}

		static ButtonInfo Standard(string textId, DialogResult result)
		{
			ButtonInfo b = new ButtonInfo();
			b.Text = SR.GetString(textId);
			b.Result = result;
			return b;
		}

		Button CreateToolButton(string name, string text, EventHandler click)
		{
			Button b = new Button();
			b.Name = name;
			b.Text = text;
			b.AutoSize = true;
			b.MinimumSize = new Size(60, 0);
			b.Click += click;
			return b;
		}

		string FullText()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Text).Append("\r\n\r\n").Append(ResolveText());
			if (_exception != null)
				sb.Append("\r\n\r\n").Append(_exception.ToString());
			return sb.ToString();
		}

		void Copy_Click(object sender, EventArgs e)
		{
			try
			{
				Clipboard.SetText(FullText());
			}
			catch (Exception)
			{
				// No clipboard: nothing is copied.
			}
		}

		void Print_Click(object sender, EventArgs e)
		{
			string text = FullText();
			try
			{
				using (PrintDocument doc = new PrintDocument())
				using (PrintDialog dialog = new PrintDialog())
				{
					dialog.Document = doc;
					dialog.UseEXDialog = true;
					if (dialog.ShowDialog(this) != DialogResult.OK)
						return;
					doc.PrintPage += delegate(object s, PrintPageEventArgs pe)
					{
						using (Font f = new Font(Font.FontFamily, 10))
							pe.Graphics.DrawString(text, f, Brushes.Black, pe.MarginBounds);
					};
					doc.Print();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		void Email_Click(object sender, EventArgs e)
		{
			string to = _defaultSupportEmailAddress == null ? "" : _defaultSupportEmailAddress;
			string url = "mailto:" + to + "?subject=" + Uri.EscapeDataString(Text) + "&body=" + Uri.EscapeDataString(FullText());
			Toolbox.OpenUrl(url, true);
		}

		void Help_Click(object sender, EventArgs e)
		{
			try
			{
				_helper.HelpRequested(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		void Details_Click(object sender, EventArgs e)
		{
			if (_details != null)
				_details.Visible = !_details.Visible;
		}

		/// <summary>Ctrl+C copies the message, as in the system's message box.</summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.C && !(ActiveControl is TextBoxBase))
			{
				Copy_Click(this, EventArgs.Empty);
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		/// <summary>Lays the box out before it is shown, for callers that show it as a plain form.</summary>
		protected override void OnLoad(EventArgs e)
		{
			EnsureBuilt();
			base.OnLoad(e);
		}
		#endregion
	}
}

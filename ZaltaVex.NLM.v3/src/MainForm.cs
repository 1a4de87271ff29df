/*
 * Runs a tray-resident window around a NetworkLicenseMonitor. The window starts monitoring as soon
 * as it is built, shows the monitor's sending and receiving state in a status picture and the tray
 * icon, and lists its log messages in a list view. Monitor events may arrive off the UI thread, so
 * the handlers marshal through Invoke. Log messages raised while the form is hidden are queued in
 * _delayedMessages and replayed when it is shown. _start.Enabled doubles as the "monitor stopped"
 * flag that UpdateSendReceive reads.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;
using System.Text;
using ZaltaVex.NLM.v3.Properties;
using System.Timers;
using System.Threading;
using Elrora.Shared;

namespace ZaltaVex.NLM.v3
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Tray icons are loaded once in the constructor, and UpdateSendReceive switches among
		/// them.
		/// </summary>
		readonly Icon _quietIcon;
		readonly Icon _sendIcon;
		readonly Icon _receiveIcon;
		readonly Icon _sendReceiveIcon;
		readonly Icon _offlineIcon;
		readonly NetworkLicenseMonitor _manager;
		/// <summary>
		/// The delegates are kept in fields so that OnClosed can unsubscribe the same instances it
		/// subscribed.
		/// </summary>
		readonly LogEventHandler _logHandler;
		readonly SendReceiveEventHandler _srHandler;
		/// <summary>
		/// Set after the first hide, so the "still running" balloon appears only once.
		/// </summary>
		bool _showOnce;
		/// <summary>
		/// Set by Exit so that OnClosing lets the close go through instead of hiding the form.
		/// </summary>
		bool _allowClose;
		/// <summary>
		/// Holds log events raised while the form is hidden; OnVisibleChanged replaces it with a
		/// new list when it replays them.
		/// </summary>
		ArrayList _delayedMessages = new ArrayList();
		
		public MainForm ()
		{
			InitializeComponent ();

			try
			{
				// InitializeComponent has already made the tray icon visible, so a failing monitor
				// constructor hides it before the exception propagates.
				_manager = new NetworkLicenseMonitor (Program.Instance.Sponsor, null);
			}
			catch
			{
				_trayIcon.Visible = false;
				throw;
			}

			Text = Program.Instance.Name;

			_quietIcon = new Icon (Elrora.Shared.ResourceUtility.GetEmbeddedResource ("Resources.Quiet.ico", typeof (MainForm)));
			_receiveIcon = new Icon (Elrora.Shared.ResourceUtility.GetEmbeddedResource ("Resources.Receive.ico", typeof (MainForm)));
			_sendIcon = new Icon (Elrora.Shared.ResourceUtility.GetEmbeddedResource ("Resources.Send.ico", typeof (MainForm)));
			_sendReceiveIcon = new Icon (Elrora.Shared.ResourceUtility.GetEmbeddedResource ("Resources.Send Receive.ico", typeof (MainForm)));
			_offlineIcon = new Icon (Elrora.Shared.ResourceUtility.GetEmbeddedResource ("Resources.Offline.ico", typeof (MainForm)));
			_trayIcon.Icon = _offlineIcon;
			_trayIcon.Text = Text;

			// Puts the form 10 pixels in from the bottom-right corner of the primary screen's
			// working area; the designer sets StartPosition to Manual so this placement holds.
			Location = new Point (Screen.PrimaryScreen.WorkingArea.Right - Width - 10, Screen.PrimaryScreen.WorkingArea.Bottom - Height - 10);

			_logHandler = new LogEventHandler (_manager_LogMessage);
			_srHandler = new SendReceiveEventHandler (_manager_SendReceive);
			
			_manager.LogMessage += _logHandler;
			_manager.SendReceive += _srHandler;

			// Opens the log file for appending with AutoFlush, so each line reaches the file as it
			// is written; it is closed in OnClosed.
			if (Settings.NLM.LogFile != null)
			{
				StreamWriter writer = new StreamWriter (Settings.NLM.LogFile, true, Encoding.UTF8);
				writer.AutoFlush = true;
				_manager.Logger = writer;
			}

			// The handlers are attached before starting, so start-up messages are captured; the
			// form is not visible yet, so they are queued.
			_start_Click (this, EventArgs.Empty);
			
			// We add the images here instead of the properties because we need to call EnableVisualStyles for a vertical gradient
			_startMenuItem.Image = Resources.MacroPlay;
			_stopMenuItem.Image = Resources.MacroRecorderStop;
			_openMenuItem.Image = Resources.Open;
			_exitMenuItem.Image = Resources.GroupMasterClose;
			

			_trayIcon.ShowBalloonTip (5000, Text, "Monitor is running.", ToolTipIcon.Info);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Closing only hides the form until Exit sets _allowClose or Windows ends the session.
			// The balloon tip appears just the first time.
			FormClosingEventArgs closingArgs = e as FormClosingEventArgs;
			// A CancelEventArgs that is not a FormClosingEventArgs counts as a user close and is
			// also cancelled.
			if (!_allowClose && (closingArgs == null || closingArgs.CloseReason != CloseReason.WindowsShutDown))
			{
				e.Cancel = true;
				Hide ();

				if (!_showOnce)
				{
					_showOnce = true;
					_trayIcon.ShowBalloonTip (5000, Text, "The network monitor is still running. Select Exit from the menu to close.", ToolTipIcon.Info);
				}				
			}

			base.OnClosing (e);
		}

		protected override void OnClosed(EventArgs e)
		{
			_trayIcon.Visible = false;

			// The monitor is stopped before the handlers are detached, so events raised while it
			// stops still reach the form.
			_manager.Stop (15000);

			_manager.SendReceive -= _srHandler;
			_manager.LogMessage -= _logHandler;

			if (_manager.Logger != null)
				_manager.Logger.Close ();

			base.OnClosed (e);

			Application.Exit ();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			
			// Minimizing is turned into hiding to the tray; restoring Normal first means a later
			// Show displays the full window.
			if (WindowState == FormWindowState.Minimized)
			{
				WindowState = FormWindowState.Normal;
				Hide ();
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);

			if (Visible)
			{
				// Force update of the graphic based on our current state
				_manager_SendReceive (_manager, new SendReceiveEventArgs (_manager.Sending, _manager.Receiving));

				// The queue is swapped out before replay, so the list being enumerated is no
				// longer the one _manager_LogMessage appends to.
				ArrayList delayedMessages = _delayedMessages;
				_delayedMessages = new ArrayList ();

				// BeginUpdate/EndUpdate batch the replay into one redraw.
				_log.BeginUpdate ();
				
				foreach (LogEventArgs args in delayedMessages)
					ProcessLogMessage (args);

				_log.EndUpdate ();
			}
		}

		private void _exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// _allowClose lets OnClosing pass this close through; it is cleared again after
			// Application.Exit.
			_allowClose = true;
			Close ();

            _manager.Stop(15000);
            if (_manager.Logger != null)
                _manager.Logger.Close();
            _manager.Dispose();

			Application.Exit ();

			_allowClose = false;
		}

		private void _openToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Show ();
			WindowState = FormWindowState.Normal;
		}

		private void _trayIcon_DoubleClick(object sender, EventArgs e)
		{
			Show ();
			WindowState = FormWindowState.Normal;
		}

		private void _trayIcon_Click(object sender, EventArgs e)
		{
			// Only a left click opens the window; a right click is left to the context menu.
			if (e is MouseEventArgs)
			{
				MouseEventArgs me = e as MouseEventArgs;
				if (me.Button == MouseButtons.Left)
				{
					Show ();
					WindowState = FormWindowState.Normal;
				}
			}
		}

		private void _start_Click(object sender, EventArgs e)
		{
			// When Start returns true, Start is disabled and Stop is enabled; when it returns
			// false, the reverse. UpdateSendReceive then shows offline or quiet depending on
			// _start.Enabled.
			_start.Enabled = !_manager.Start ();
			_startMenuItem.Enabled = _start.Enabled;
			_stop.Enabled = !_start.Enabled;
			_stopMenuItem.Enabled = _stop.Enabled;

			UpdateSendReceive (false, false);
		}

		private void _startMenuItem_Click(object sender, EventArgs e)
		{
			_start_Click (sender, e);
		}

		private void _stop_Click(object sender, EventArgs e)
		{
			// The Stop controls are disabled at once, but Start is re-enabled only in
			// StopCompleted, after the asynchronous stop ends.
			_stop.Enabled = false;
			_stopMenuItem.Enabled = false;
			_manager.BeginStop (10000, new AsyncCallback(StopCompleted), null);
		}

		/// <summary>
		/// May run on a worker thread; it re-enters itself on the UI thread through Invoke.
		/// Exceptions are swallowed because the form can be disposed between the checks.
		/// </summary>
		private void StopCompleted (IAsyncResult result)
		{
			if (IsDisposed)
				return;

			if (InvokeRequired)
			{
				Invoke (new AsyncCallback(StopCompleted), new object[] {result});
				return;
			}

			if (!IsDisposed && _start.InvokeRequired)
			{
				_start.Invoke (new AsyncCallback(StopCompleted), new object[] {result});
				return;
			}
			
			try
			{
				if (!IsDisposed)
				{
					_start.Enabled = true;
					_startMenuItem.Enabled = true;
					UpdateSendReceive (false, false);
				}
			}
			catch {}
		}

		private void _stopMenuItem_Click(object sender, EventArgs e)
		{
			_stop_Click (sender, e);
		}

		private void _manager_LogMessage(object sender, LogEventArgs e)
		{
			if (IsDisposed || _log.IsDisposed)
				return;

			// While hidden, messages are queued without marshalling and shown later by
			// OnVisibleChanged.
			if (!Visible)
			{
				_delayedMessages.Add (e);
				return;
			}

			if (InvokeRequired)
			{
				Invoke (new LogEventHandler (_manager_LogMessage), new object [] {sender, e});
				return;
			}

			ProcessLogMessage (e);
		}

		private void ProcessLogMessage(LogEventArgs e)
		{
			// The timestamp is taken here, so a queued message shows when it was displayed, not
			// when it was raised. Tabs are expanded so the tab-separated saved log keeps three
			// fields.
			string[] items = new string [] {e.Category, e.Message.Replace("\t", "    "), DateTime.Now.ToString()};

			ListViewItem item = new ListViewItem (items, -1);

			switch (e.Category)
			{
				case "WARNING":
					item.BackColor = Color.Yellow;
					item.ForeColor = Color.Black;
					break;
				case "ERROR":
					item.BackColor = Color.Red;
					item.ForeColor = Color.White;
					item.Font = new Font (item.Font, FontStyle.Bold);
					break;
				case "STATUS":
					item.ForeColor = SystemColors.GrayText;
					break;
			}

			// Checked before adding, so the list settles at 201 rows: at 201, one row is removed
			// and the new one brings it back to 201.
			if (_log.Items.Count > 200)
				_log.Items.RemoveAt (0);

			_log.Items.Add (item);

			if (Visible)
				item.EnsureVisible ();
		}

		private void _clearLog_Click(object sender, EventArgs e)
		{
			_log.Items.Clear ();
		}

		private void _saveLog_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog ())
			{
				dialog.Filter = "Log Files (*.log;*.txt)|*.log;*.txt";
				dialog.FileName = "Network License Monitor.log";

				if (dialog.ShowDialog (this) == DialogResult.OK)
				{
					using (StreamWriter writer = new StreamWriter (dialog.FileName))
					{
						for (int i = 0; i < _log.Items.Count; i++)
						{
							ListViewItem item = _log.Items[i];
							// Writes one line per row as timestamp, bracketed category and
							// message, separated by tabs.
							writer.WriteLine ("{0}\t[{1}]\t{2}", item.SubItems[2].Text, item.SubItems[0].Text, item.SubItems[1].Text);
						}
					}
				}
			}
		}
		
		private void _manager_SendReceive(object sender, SendReceiveEventArgs e)
		{
			if (e == null)
				Debugger.Break ();

			if (InvokeRequired)
			{
				Invoke (new SendReceiveEventHandler (_manager_SendReceive), new object[] {sender, e});
				return;
			}

			UpdateSendReceive (e.Sending, e.Receiving);

			if (Visible)
			{
				// Repaints the picture immediately rather than waiting for the next paint cycle.
				_statusPicture.Update();
			}
		}

		/// <summary>
		/// The status picture changes only while visible, because OnVisibleChanged redraws it on
		/// show; the tray icon and text always change.
		/// </summary>
		private void UpdateSendReceive(bool sending, bool receiving)
		{
			if (IsDisposed)
				return;

			if (_start.Enabled)
			{
				if (Visible)
				{
					_statusPicture.Image = Resources.Offline;
				}
				_trayIcon.Icon = _offlineIcon;
				_trayIcon.Text = SR.GetString ("M_OfflineStatus", Text);
			}
			else
			{
				_trayIcon.Text = Text;

				// Receiving and sending gives Send_Receive, receiving alone gives Receive, sending
				// alone gives Send, and neither gives Quiet.
				if (receiving)
				{
					if (sending)
					{
						if (Visible)
						{
							_statusPicture.Image = Resources.Send_Receive;
						}
						_trayIcon.Icon = _sendReceiveIcon;
					}
					else
					{
						if (Visible) {
							_statusPicture.Image = Resources.Receive;
						}
						_trayIcon.Icon = _receiveIcon;
					}
				}
				else if (sending)
				{
					if (Visible)
					{
						_statusPicture.Image = Resources.Send;
					}
					_trayIcon.Icon = _sendIcon;
				}
				else
				{
					if (Visible)
					{
						_statusPicture.Image = Resources.Quiet;
					}
					_trayIcon.Icon = _quietIcon;
				}
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// Keeps the seat counts of floating licenses. Programs that share a floating license ask the
	/// monitor for a seat on its port; it keeps a separate account for each isolation key, grants
	/// a seat while fewer machines than the license allows hold one, and frees the seat of a
	/// machine that releases it or has not renewed it within a FloatingLimit's default RemoteUseTimeout (60 seconds).
	/// </summary>
	/// <remarks>
	/// Requests and replies are single UDP datagrams of tab-separated UTF-8 text:
	/// "REQUEST key machine machines" is answered "GRANTED key used machines" or
	/// "DENIED key used machines"; "RELEASE key machine" is answered "RELEASED key used".
	/// </remarks>
	public class NetworkLicenseMonitor : IDisposable
	{
		/// <summary>The port listened on when no end point is given: a FloatingLimit's default Port.</summary>
		public const int DefaultPort = 8101;

		readonly string _sponsor;
		readonly IPEndPoint _endPoint;
		readonly Dictionary<string, Dictionary<string, DateTime>> _seats = new Dictionary<string, Dictionary<string, DateTime>>(StringComparer.OrdinalIgnoreCase);
		readonly object _sync = new object();
		UdpClient _client;
		Thread _thread;
		volatile bool _stopping;
		bool _sending;
		bool _receiving;
		TextWriter _logger;
		readonly TimeSpan _remoteUseTimeout = TimeSpan.FromSeconds(60);

		public event LogEventHandler LogMessage;
		public event SendReceiveEventHandler SendReceive;

		/// <summary>
		/// Creates a stopped monitor. A null end point listens on the loopback address at
		/// <see cref="DefaultPort"/>; give the machine's address to serve the network.
		/// </summary>
		/// <param name="sponsor">The name of whoever runs the monitor, written to the log at start.</param>
		public NetworkLicenseMonitor(string sponsor, IPEndPoint endPoint)
		{
			_sponsor = sponsor;
			_endPoint = endPoint ?? new IPEndPoint(IPAddress.Loopback, DefaultPort);
		}

		/// <summary>Receives a copy of every log entry when set.</summary>
		public TextWriter Logger
		{
			get { return _logger; }
			set { _logger = value; }
		}

		public bool Sending
		{
			get { return _sending; }
		}

		public bool Receiving
		{
			get { return _receiving; }
		}

		/// <summary>
		/// Starts listening. Returns true when the monitor is running, false when the port could
		/// not be opened (the reason is logged as an error).
		/// </summary>
		public bool Start()
		{
			lock (_sync)
			{
				if (_thread != null)
					return true;

				try
				{
					// Exclusive, so that a second monitor can't take the port too (Mono shares it otherwise).
					_client = new UdpClient(_endPoint.AddressFamily);
					_client.ExclusiveAddressUse = true;
					_client.Client.Bind(_endPoint);
					_client.Client.ReceiveTimeout = 500;
				}
				catch (SocketException e)
				{
					_client = null;
					Log("ERROR", string.Format("Could not listen on {0}: {1}", _endPoint, e.Message));
					return false;
				}

				_stopping = false;
				_seats.Clear();
				_thread = new Thread(Listen);
				_thread.IsBackground = true;
				_thread.Name = "Network License Monitor";
				_thread.Start();
			}

			Log("STATUS", _sponsor == null
				? string.Format("Monitoring license requests on {0}.", _endPoint)
				: string.Format("Monitoring license requests for {0} on {1}.", _sponsor, _endPoint));
			return true;
		}

		/// <summary>
		/// Stops listening and waits at most the given time for the listener to end. Returns
		/// false if it was still running when the time ran out.
		/// </summary>
		public bool Stop(int millisecondsTimeout)
		{
			Thread thread;
			lock (_sync)
			{
				thread = _thread;
				if (thread == null)
					return true;

				_stopping = true;
				_client.Close();
				_thread = null;
			}

			bool stopped = thread == Thread.CurrentThread || thread.Join(millisecondsTimeout);
			SetSendReceive(false, false);
			Log(stopped ? "STATUS" : "WARNING", stopped ? "Monitoring stopped." : "Monitoring stopped, but the listener did not end in time.");
			return stopped;
		}

		delegate bool StopHandler(int millisecondsTimeout);

		/// <summary>Stops on a pool thread and calls back when done.</summary>
		public IAsyncResult BeginStop(int millisecondsTimeout, AsyncCallback callback, object state)
		{
			return new StopHandler(Stop).BeginInvoke(millisecondsTimeout, callback, state);
		}

		public void Dispose()
		{
			Stop(5000);
		}

		void Listen()
		{
			UdpClient client = _client;
			while (!_stopping)
			{
				IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
				byte[] data;
				try
				{
					data = client.Receive(ref remote);
				}
				catch (SocketException e)
				{
					if (!_stopping && e.SocketErrorCode != SocketError.TimedOut && e.SocketErrorCode != SocketError.WouldBlock)
						Log("ERROR", "Receive failed: " + e.Message);
					continue;
				}
				catch (ObjectDisposedException)
				{
					break;
				}

				SetSendReceive(false, true);
				string reply = Answer(Encoding.UTF8.GetString(data), remote);
				if (reply != null && !_stopping)
				{
					SetSendReceive(true, true);
					try
					{
						byte[] bytes = Encoding.UTF8.GetBytes(reply);
						client.Send(bytes, bytes.Length, remote);
					}
					catch (Exception e)
					{
						if (!_stopping)
							Log("ERROR", string.Format("Could not answer {0}: {1}", remote, e.Message));
					}
				}
				if (!_stopping)
					SetSendReceive(false, false);
			}
		}

		/// <summary>Updates the seat accounts for one request and returns the reply.</summary>
		string Answer(string request, IPEndPoint remote)
		{
			string[] parts = request.TrimEnd('\r', '\n').Split('\t');
			int machines;
			if (parts.Length == 4 && parts[0] == "REQUEST" && int.TryParse(parts[3], out machines))
			{
				Dictionary<string, DateTime> account = GetAccount(parts[1]);
				bool granted = account.ContainsKey(parts[2]) || account.Count < machines;
				if (granted)
					account[parts[2]] = DateTime.UtcNow;
				if (granted)
					Log("INFO", string.Format("Seat granted to {0} ({1}) for key {2}: {3} of {4} in use.", parts[2], remote.Address, parts[1], account.Count, machines));
				else
					Log("WARNING", string.Format("Seat refused to {0} ({1}) for key {2}: all {3} in use.", parts[2], remote.Address, parts[1], machines));
				return string.Join("\t", new string[] { granted ? "GRANTED" : "DENIED", parts[1], account.Count.ToString(), machines.ToString() });
			}

			if (parts.Length == 3 && parts[0] == "RELEASE")
			{
				Dictionary<string, DateTime> account = GetAccount(parts[1]);
				account.Remove(parts[2]);
				Log("INFO", string.Format("Seat released by {0} ({1}) for key {2}: {3} in use.", parts[2], remote.Address, parts[1], account.Count));
				return string.Join("\t", new string[] { "RELEASED", parts[1], account.Count.ToString() });
			}

			Log("ERROR", string.Format("Unrecognized request from {0}.", remote));
			return null;
		}

		/// <summary>
		/// The account of an isolation key, without the seats that have timed out. Only the
		/// listener thread uses the accounts.
		/// </summary>
		Dictionary<string, DateTime> GetAccount(string isolationKey)
		{
			Dictionary<string, DateTime> account;
			if (!_seats.TryGetValue(isolationKey, out account))
				_seats[isolationKey] = account = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

			DateTime oldest = DateTime.UtcNow - _remoteUseTimeout;
			foreach (string machine in new List<string>(account.Keys))
			{
				if (account[machine] < oldest)
				{
					account.Remove(machine);
					Log("STATUS", string.Format("Seat of {0} for key {1} timed out.", machine, isolationKey));
				}
			}
			return account;
		}

		void SetSendReceive(bool sending, bool receiving)
		{
			_sending = sending;
			_receiving = receiving;
			SendReceiveEventHandler handler = SendReceive;
			if (handler != null)
			{
				try { handler(this, new SendReceiveEventArgs(sending, receiving)); }
				catch (Exception) { }
			}
		}

		void Log(string category, string message)
		{
			TextWriter logger = _logger;
			if (logger != null)
			{
				try
				{
					lock (logger)
						logger.WriteLine("{0}\t[{1}]\t{2}", DateTime.Now, category, message);
				}
				catch (ObjectDisposedException) { }
			}

			LogEventHandler handler = LogMessage;
			if (handler != null)
			{
				try { handler(this, new LogEventArgs(category, message)); }
				catch (Exception) { }
			}
		}
	}

	public delegate void LogEventHandler(object sender, LogEventArgs e);

	/// <summary>One log entry of the monitor: a category (STATUS, INFO, WARNING or ERROR) and the text.</summary>
	public class LogEventArgs : EventArgs
	{
		readonly string _category;
		readonly string _message;

		public LogEventArgs(string category, string message)
		{
			_category = category;
			_message = message;
		}

		public string Category
		{
			get { return _category; }
		}

		public string Message
		{
			get { return _message; }
		}
	}

	public delegate void SendReceiveEventHandler(object sender, SendReceiveEventArgs e);

	/// <summary>Whether the monitor is sending or receiving at the moment.</summary>
	public class SendReceiveEventArgs : EventArgs
	{
		readonly bool _sending;
		readonly bool _receiving;

		public SendReceiveEventArgs(bool sending, bool receiving)
		{
			_sending = sending;
			_receiving = receiving;
		}

		public bool Sending
		{
			get { return _sending; }
		}

		public bool Receiving
		{
			get { return _receiving; }
		}
	}
}

/*
 * Tests a UDP licence monitor on loopback. One monitor binds a free port and a second monitor then
 * fails to bind it. A client sends tab-separated REQUEST and RELEASE datagrams, and the replies
 * show the seats in use for each key. Log events are gathered from the LogMessage event, and the
 * Logger writer is checked for a bracketed category. After Stop, a new monitor binds the same
 * port, which shows the first one gave it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;
using ZaltaVex.Licensing.v3;

namespace Security.Tests
{
	/// <summary>Drives the network licence monitor with a client on loopback.</summary>
	public class NetworkMonitorTests
	{
		/// <summary>
		/// Sends the request as UTF-8 to the given port on loopback and blocks in Receive until one
		/// datagram comes back. A lost reply only ends through the caller's ReceiveTimeout, which
		/// throws instead of hanging. Receive fills in the sender's endpoint in from, but it is not
		/// used.
		/// </summary>
		static string Ask(UdpClient client, int port, string request)
		{
			byte[] data = Encoding.UTF8.GetBytes(request);
			client.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, port));
			IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
			return Encoding.UTF8.GetString(client.Receive(ref from));
		}

		[Fact]
		public void LoopbackRequestsChangeSeatCountAndAreLogged()
		{
			int port;
			// Binding to port 0 lets the system choose a free port; the probe is disposed right
			// away so the monitor can bind that port next.
			using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;

			List<LogEventArgs> log = new List<LogEventArgs>();
			StringWriter file = new StringWriter();
			using (NetworkLicenseMonitor monitor = new NetworkLicenseMonitor("Tests", new IPEndPoint(IPAddress.Loopback, port)))
			{
				monitor.Logger = file;
				// The handler and the checks at the end both lock the list, so entries added from
				// any thread are complete before they are read.
				monitor.LogMessage += delegate(object sender, LogEventArgs e) { lock (log) log.Add(e); };
				Assert.True(monitor.Start());
				// a second monitor can't take the port while the first holds it
				using (NetworkLicenseMonitor second = new NetworkLicenseMonitor("Second", new IPEndPoint(IPAddress.Loopback, port)))
				{
					second.LogMessage += delegate(object sender, LogEventArgs e) { lock (log) log.Add(e); };
					Assert.False(second.Start());
				}

				using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				{
					client.Client.ReceiveTimeout = 5000;
					// Key "key" has one seat: MACHINE-A takes it and MACHINE-B is denied. Key
					// "other" keeps its own count, so MACHINE-B is granted there.
					Assert.Equal("GRANTED\tkey\t1\t1", Ask(client, port, "REQUEST\tkey\tMACHINE-A\t1"));
					Assert.Equal("DENIED\tkey\t1\t1", Ask(client, port, "REQUEST\tkey\tMACHINE-B\t1"));
					Assert.Equal("GRANTED\tother\t1\t1", Ask(client, port, "REQUEST\tother\tMACHINE-B\t1"));
					// Releasing MACHINE-A's seat on "key" brings the count in the reply back to 0.
					Assert.Equal("RELEASED\tkey\t0", Ask(client, port, "RELEASE\tkey\tMACHINE-A"));
				}

				Assert.True(monitor.Stop(30000));
			}
			// stopped, the monitor has given the port back
			using (NetworkLicenseMonitor again = new NetworkLicenseMonitor("Tests", new IPEndPoint(IPAddress.Loopback, port)))
				Assert.True(again.Start());

			lock (log)
			{
				// The first event is a STATUS one, the refused second monitor logs an ERROR naming
				// the address and port, and the last event is the stop message.
				Assert.Equal("STATUS", log[0].Category);
				Assert.Contains(log, e => e.Category == "INFO" && e.Message.Contains("MACHINE-A") && e.Message.Contains("1 of 1 in use"));
				Assert.Contains(log, e => e.Category == "WARNING" && e.Message.Contains("MACHINE-B"));
				Assert.Contains(log, e => e.Category == "ERROR" && e.Message.StartsWith("Could not listen on 127.0.0.1:" + port));
				Assert.Equal("Monitoring stopped.", log[log.Count - 1].Message);
			}
			// Events also go to the Logger writer, with the category in square brackets.
			Assert.Contains("[WARNING]", file.ToString());
		}
	}
}

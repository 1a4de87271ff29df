using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>The arguments of a start of the application.</summary>
	public class StartupEventArgs : CancelEventArgs
	{
		string[] _arguments;

		/// <summary>Creates the arguments of a start.</summary>
		/// <param name="arguments">The command line arguments.</param>
		public StartupEventArgs(string[] arguments)
		{
			_arguments = arguments == null ? new string[0] : arguments;
		}

		/// <summary>The command line arguments.</summary>
		public string[] Arguments
		{
			get { return _arguments; }
		}
	}

	/// <summary>
	/// The start of an application, which may be kept to a single instance: a second start of a
	/// single-instance application hands its arguments to the first one and ends.
	/// </summary>
	/// <remarks>
	/// <para>Derive a class, override <see cref="Run(string[], bool)"/> and call
	/// <see cref="Run(string[], ApplicationInstance)"/> from Main. The first start is run with
	/// newInstance false; arguments handed over by later starts arrive in the running instance
	/// as another call with newInstance true, on the thread that started it, through one of its
	/// open forms, or on the listener's thread when no form is open. Every set of arguments is
	/// offered to <see cref="OnParseCommandLine"/> first, which may cancel it.</para>
	/// <para>The first instance listens on a loopback port derived from
	/// <see cref="ApplicationName"/> and the user's name; holding that port is what makes it the
	/// first. A later start that cannot reach it runs on its own.</para>
	/// </remarks>
	public abstract class ApplicationInstance
	{
		const string Greeting = "ELRORA-INSTANCE/1";

		TcpListener _listener;
		Thread _listenerThread;
		Thread _startingThread;
		volatile bool _stopping;

		/// <summary>True to keep the application to a single instance. False by default.</summary>
		public virtual bool SingleInstance
		{
			get { return false; }
		}

		/// <summary>The name that identifies the application's instances; by default the entry assembly's name.</summary>
		public virtual string ApplicationName
		{
			get
			{
				Assembly entry = Assembly.GetEntryAssembly();
				return entry == null ? GetType().FullName : entry.GetName().Name;
			}
		}

		/// <summary>Runs the application with a set of arguments.</summary>
		/// <param name="args">The command line arguments.</param>
		/// <param name="newInstance">False for the first start; true for arguments handed over by a later start.</param>
		/// <returns>True when the arguments were handled successfully.</returns>
		public abstract bool Run(string[] args, bool newInstance);

		/// <summary>Offers a set of arguments before it is run. Set Cancel to skip the run.</summary>
		protected virtual void OnParseCommandLine(StartupEventArgs e)
		{
		}

		/// <summary>
		/// Runs an application: a single-instance application whose first instance is running
		/// hands the arguments over and returns true; otherwise the arguments are parsed and run.
		/// </summary>
		/// <returns>False when the arguments were cancelled or the run failed.</returns>
		public static bool Run(string[] args, ApplicationInstance instance)
		{
			if (instance == null)
				throw new ArgumentNullException("instance");
			if (args == null)
				args = new string[0];
			instance._startingThread = Thread.CurrentThread;

			if (instance.SingleInstance)
			{
				if (!instance.StartListening())
				{
					if (SendToFirstInstance(instance.ApplicationName, args))
						return true;
					// The first instance cannot be reached: this one runs on its own.
				}
			}

			try
			{
				StartupEventArgs e = new StartupEventArgs(args);
				instance.OnParseCommandLine(e);
				if (e.Cancel)
					return false;
				return instance.Run(args, false);
			}
			finally
			{
				instance.StopListening();
			}
		}

		/// <summary>
		/// Handles the arguments handed over by a later start: they are parsed and run with
		/// newInstance true on the thread that started the instance, through one of its open forms.
		/// While only other threads' forms are open (a splash screen's), it waits for one; with no
		/// form open they run on the listener's thread.
		/// </summary>
		protected virtual void OnArgumentsReceived(string[] args)
		{
			ThreadStart run = delegate { RunHandedOver(args); };
			while (!_stopping)
			{
				ArrayList forms;
				try
				{
					forms = new ArrayList(Application.OpenForms);
				}
				catch (Exception)
				{
					forms = new ArrayList();
				}
				if (forms.Count == 0)
				{
					run();
					return;
				}
				foreach (Form form in forms)
				{
					if (IsOnStartingThread(form))
					{
						form.BeginInvoke(run);
						return;
					}
				}
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// True when the form belongs to the thread that started the instance; a form whose thread
		/// does not answer within a second counts as another thread's.
		/// </summary>
		bool IsOnStartingThread(Form form)
		{
			try
			{
				IAsyncResult result = form.BeginInvoke(new Func<Thread>(delegate { return Thread.CurrentThread; }));
				return result.AsyncWaitHandle.WaitOne(1000) && form.EndInvoke(result) == _startingThread;
			}
			catch (Exception)
			{
				return false;
			}
		}

		void RunHandedOver(string[] args)
		{
			StartupEventArgs e = new StartupEventArgs(args);
			OnParseCommandLine(e);
			if (!e.Cancel)
				Run(args, true);
		}

		#region Instance channel
		/// <summary>The loopback port of an application's first instance.</summary>
		internal static int GetPort(string applicationName)
		{
			string id = (applicationName == null ? "" : applicationName) + "|" + Environment.UserName;
			// FNV-1a, so the port is the same in every process and runtime.
			uint hash = 2166136261;
			foreach (char c in id.ToLowerInvariant())
			{
				hash ^= c;
				hash *= 16777619;
			}
			return 49152 + (int)(hash % 16000);
		}

		bool StartListening()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, GetPort(ApplicationName));
			try
			{
				listener.ExclusiveAddressUse = true;
			}
			catch (Exception)
			{
			}
			try
			{
				listener.Start();
			}
			catch (SocketException)
			{
				return false;
			}
			_listener = listener;
			_stopping = false;
			_listenerThread = new Thread(Listen);
			_listenerThread.IsBackground = true;
			_listenerThread.Name = "ApplicationInstance listener";
			_listenerThread.Start();
			return true;
		}

		void StopListening()
		{
			TcpListener listener = _listener;
			if (listener == null)
				return;
			_stopping = true;
			_listener = null;
			try
			{
				listener.Stop();
			}
			catch (Exception)
			{
			}
		}

		void Listen()
		{
			TcpListener listener = _listener;
			while (!_stopping && listener != null)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					// Stopped.
					return;
				}
				try
				{
					using (client)
					{
						client.ReceiveTimeout = 5000;
						client.SendTimeout = 5000;
						NetworkStream stream = client.GetStream();
						StreamReader reader = new StreamReader(stream, Encoding.UTF8);
						StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
						writer.AutoFlush = true;
						if (reader.ReadLine() != Greeting)
							continue;
						if (string.Compare(reader.ReadLine(), ApplicationName, StringComparison.OrdinalIgnoreCase) != 0)
							continue;
						int count = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
						string[] args = new string[count];
						for (int i = 0; i < count; i++)
							args[i] = Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadLine()));
						writer.WriteLine(Greeting);
						OnArgumentsReceived(args);
					}
				}
				catch (Exception)
				{
					// A broken hand-over is dropped; the listener goes on.
				}
			}
		}

		static bool SendToFirstInstance(string applicationName, string[] args)
		{
			try
			{
				using (TcpClient client = new TcpClient())
				{
					client.ReceiveTimeout = 5000;
					client.SendTimeout = 5000;
					client.Connect(IPAddress.Loopback, GetPort(applicationName));
					NetworkStream stream = client.GetStream();
					StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
					writer.AutoFlush = true;
					StreamReader reader = new StreamReader(stream, Encoding.UTF8);
					writer.WriteLine(Greeting);
					writer.WriteLine(applicationName);
					writer.WriteLine(args.Length.ToString(CultureInfo.InvariantCulture));
					foreach (string arg in args)
						writer.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(arg == null ? "" : arg)));
					return reader.ReadLine() == Greeting;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion
	}
}

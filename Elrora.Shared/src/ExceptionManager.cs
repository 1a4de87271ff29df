using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Elrora.Shared
{
	/// <summary>Handles <see cref="ExceptionManager.NeedAdditionalInfo"/>.</summary>
	public delegate void AdditionalInfoEventHandler(object sender, AdditionalInfoEventArgs e);

	/// <summary>
	/// Lets the application add facts and files to an error report before it is saved.
	/// </summary>
	public class AdditionalInfoEventArgs : EventArgs
	{
		Exception _exception;
		bool _isInteractive;
		NameValueCollection _additionalInfo;
		SecurePackageFileCollection _files;

		/// <summary>Creates the arguments for a report about an exception, or a system report when it is null.</summary>
		public AdditionalInfoEventArgs(Exception exception, bool isInteractive, NameValueCollection additionalInfo, SecurePackageFileCollection files)
		{
			_exception = exception;
			_isInteractive = isInteractive;
			_additionalInfo = additionalInfo == null ? new NameValueCollection() : additionalInfo;
			_files = files == null ? new SecurePackageFileCollection() : files;
		}

		/// <summary>The exception reported, or null for a system report.</summary>
		public Exception Exception { get { return _exception; } }

		/// <summary>True when a person is there to answer questions, so handlers may show dialogs.</summary>
		public bool IsInteractive { get { return _isInteractive; } }

		/// <summary>Named facts of the report; "SystemReport" is "true" for a system report.</summary>
		public NameValueCollection AdditionalInfo { get { return _additionalInfo; } }

		/// <summary>Files added to the report: give their data, or add a path to read the file when the report is saved.</summary>
		public SecurePackageFileCollection Files { get { return _files; } }
	}

	/// <summary>
	/// Turns exceptions into error reports: a <see cref="SecurePackage"/>, compressed and
	/// encrypted with the password "Elrora.Shared.ErrorReport", holding Report.xml (the exception, the
	/// machine and the application, and the facts handlers of <see cref="NeedAdditionalInfo"/>
	/// add) and the files those handlers add. Reports are saved in <see cref="ReportFolder"/>.
	/// </summary>
	public sealed class ExceptionManager
	{
		private ExceptionManager()
		{
		}

		static string _reportPassword = "Elrora.Shared.ErrorReport";
		[ThreadStatic]
		static bool _processing;

		/// <summary>Occurs while a report is made, so the application can add facts and files.</summary>
		public static event AdditionalInfoEventHandler NeedAdditionalInfo;

		/// <summary>
		/// The folder reports are saved in: "Elrora\ErrorReports" in the user's local application
		/// data.
		/// </summary>
		public static string ReportFolder
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Elrora"), "ErrorReports");
			}
		}

		/// <summary>
		/// True when errors are shown to a person: when the process is interactive, or when the
		/// program has a UI: its message loop runs, or it is a Windows program with forms open
		/// (Mono calls no process interactive, and calls the loop ended once a modal dialog has
		/// closed).
		/// </summary>
		public static bool IsInteractive
		{
			get { return Environment.UserInteractive || Application.MessageLoop || (Application.OpenForms.Count > 0 && IsWindowsProgram()); }
		}

		/// <summary>True when the program's PE header names the Windows GUI subsystem, not the console.</summary>
		static bool IsWindowsProgram()
		{
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry == null)
				return false;
			byte[] head = new byte[1024];
			using (FileStream file = File.OpenRead(entry.Location))
				file.Read(head, 0, head.Length);
			return BitConverter.ToUInt16(head, BitConverter.ToInt32(head, 0x3C) + 0x5C) == 2;
		}

		/// <summary>Reports an exception: saves a report, and shows the error when interactive.</summary>
		/// <returns>The report's file, or null when it could not be saved.</returns>
		public static string Process(Exception exception)
		{
			return Process(exception, false);
		}

		/// <summary>
		/// Reports an exception: saves a report, and when interactive shows the error with the
		/// report's location. A priority report, such as a licence failure, is marked so in the
		/// report.
		/// </summary>
		/// <returns>The report's file, or null when it could not be saved.</returns>
		public static string Process(Exception exception, bool priority)
		{
			if (exception == null)
				return null;
			// An error raised while reporting an error is not reported again.
			if (_processing)
				return null;
			_processing = true;
			try
			{
				bool interactive = IsInteractive;
				string path = SaveReport(exception, priority, interactive);
				if (interactive)
				{
					try
					{
						using (MessageBoxEx box = MessageBoxEx.CreateExceptionBox(null, exception, null, priority ? MessageBoxExOptions.MoreDetails : MessageBoxExOptions.None, path))
							box.ShowDialogEx(null);
					}
					catch (Exception)
					{
						// No display: the report is saved all the same.
					}
				}
				return path;
			}
			finally
			{
				_processing = false;
			}
		}

		/// <summary>
		/// Saves a report about the machine and the application with no exception; handlers see
		/// "SystemReport" set to "true".
		/// </summary>
		/// <returns>The report's file, or null when it could not be saved.</returns>
		public static string GenerateSystemReport()
		{
			bool interactive = IsInteractive;
			string path = SaveReport(null, false, interactive);
			if (interactive && path != null)
			{
				try
				{
					MessageBoxEx.Show(null, null, SR.GetString("M_SystemReportSaved", path), null, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxExOptions.CopyButton | MessageBoxExOptions.NoAppLocalize | MessageBoxExOptions.DontUseHistory);
				}
				catch (Exception)
				{
				}
			}
			return path;
		}

		/// <summary>Builds the report of an exception, or a system report when it is null.</summary>
		public static SecurePackage CreateReport(Exception exception, bool priority, bool interactive)
		{
			NameValueCollection info = new NameValueCollection();
			if (exception == null)
				info["SystemReport"] = "true";
			if (priority)
				info["Priority"] = "true";
			AddSystemInfo(info);

			SecurePackageFileCollection files = new SecurePackageFileCollection();
			AdditionalInfoEventArgs e = new AdditionalInfoEventArgs(exception, interactive, info, files);
			AdditionalInfoEventHandler handler = NeedAdditionalInfo;
			if (handler != null)
			{
				foreach (AdditionalInfoEventHandler h in handler.GetInvocationList())
				{
					try
					{
						h(null, e);
					}
					catch (Exception ex)
					{
						info["Error In " + h.Method.DeclaringType + "." + h.Method.Name] = ex.ToString();
					}
				}
			}

			ArrayList attached = new ArrayList();
			foreach (SecurePackageFile file in files)
			{
				// A file that is gone by now is noted rather than failing the report.
				if (file.Data == null && file.SourcePath != null && !File.Exists(file.SourcePath))
				{
					info["Missing File " + file.SourcePath] = "not found";
					continue;
				}
				attached.Add(file);
			}

			SecurePackage package = new SecurePackage();
			SecurePackageFile report = new SecurePackageFile();
			report.Path = "Report.xml";
			report.Data = Encoding.UTF8.GetBytes(WriteReportXml(exception, priority, info));
			package.Files.Add(report);
			foreach (SecurePackageFile file in attached)
				package.Files.Add(file);
			return package;
		}

		/// <summary>Builds and saves a report; returns its file, or null when it could not be saved.</summary>
		internal static string SaveReport(Exception exception, bool priority, bool interactive)
		{
			try
			{
				SecurePackage package = CreateReport(exception, priority, interactive);
				string folder = ReportFolder;
				Directory.CreateDirectory(folder);
				string name = string.Format(CultureInfo.InvariantCulture, "ErrorReport-{0:yyyyMMdd-HHmmss-fff}{1}.report", DateTime.Now, exception == null ? "-System" : "");
				string path = Path.Combine(folder, name);
				package.Save(path, _reportPassword);
				return path;
			}
			catch (Exception)
			{
				return null;
			}
		}

		static void AddSystemInfo(NameValueCollection info)
		{
			Set(info, "Date", DateTime.Now.ToString("u", CultureInfo.InvariantCulture));
			Set(info, "Machine", SafeString(delegate { return Environment.MachineName; }));
			Set(info, "User", SafeString(delegate { return Environment.UserName; }));
			Set(info, "Operating System", SafeString(delegate { return Environment.OSVersion.ToString(); }));
			Set(info, "Runtime", SafeString(delegate { return (Type.GetType("Mono.Runtime") != null ? "Mono " : ".NET ") + Environment.Version; }));
			Set(info, "64-bit Process", SafeString(delegate { return (IntPtr.Size == 8).ToString(); }));
			Set(info, "Culture", SafeString(delegate { return CultureInfo.CurrentCulture.Name + " / " + CultureInfo.CurrentUICulture.Name; }));
			Set(info, "Command Line", SafeString(delegate { return Environment.CommandLine; }));
			Set(info, "Working Set", SafeString(delegate { return Environment.WorkingSet.ToString(CultureInfo.InvariantCulture); }));
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null)
			{
				Set(info, "Application", SafeString(delegate { return entry.GetName().Name; }));
				Set(info, "Application Version", SafeString(delegate { return TypeHelper.GetAssemblyVersion(entry).ToString("f"); }));
			}
			StringBuilder sb = new StringBuilder();
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					sb.Append(asm.FullName).Append("\r\n");
				}
				catch (Exception)
				{
				}
			}
			Set(info, "Loaded Assemblies", sb.ToString());
		}

		delegate string StringGetter();

		static string SafeString(StringGetter getter)
		{
			try
			{
				return getter();
			}
			catch (Exception ex)
			{
				return "(" + ex.GetType().Name + ")";
			}
		}

		static void Set(NameValueCollection info, string name, string value)
		{
			if (info[name] == null)
				info[name] = value;
		}

		static string WriteReportXml(Exception exception, bool priority, NameValueCollection info)
		{
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = false;
			using (XmlWriter w = XmlWriter.Create(new StringWriter(sb, CultureInfo.InvariantCulture), settings))
			{
				w.WriteStartElement("ErrorReport");
				w.WriteAttributeString("date", XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.RoundtripKind));
				w.WriteAttributeString("priority", XmlConvert.ToString(priority));
				for (Exception ex = exception; ex != null; ex = ex.InnerException)
				{
					w.WriteStartElement("Exception");
					w.WriteAttributeString("type", ex.GetType().FullName);
					w.WriteElementString("Message", ex.Message);
					w.WriteElementString("Source", ex.Source);
					w.WriteElementString("StackTrace", ex.StackTrace);
					w.WriteEndElement();
				}
				foreach (string key in info.AllKeys)
				{
					w.WriteStartElement("Info");
					w.WriteAttributeString("name", key);
					w.WriteString(info[key]);
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			return sb.ToString();
		}
	}
}

using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// The LICENSE document: its live data is a LicenseFile, its data the bytes of the .lic file.
	/// </summary>
	public class LicenseDocument : Document
	{
		public LicenseDocument(DocumentType type) : base(type) {}

		public LicenseFile LicenseFile
		{
			get { return LiveData as LicenseFile; }
			set { LiveData = value; }
		}

		/// <summary>
		/// The license selected in the active license editor.
		/// </summary>
		public SecureLicense SelectedLicense
		{
			get
			{
				LicenseDocumentEditor editor = ActiveEditor as LicenseDocumentEditor;
				return editor == null ? null : editor.SelectedLicense;
			}
			set
			{
				LicenseDocumentEditor editor = ActiveEditor as LicenseDocumentEditor;
				if (editor != null)
					editor.SelectedLicense = value;
			}
		}

		/// <summary>
		/// A new file holds one default license.
		/// </summary>
		public override bool InitializeDefaults()
		{
			if (!base.InitializeDefaults())
				return false;
			LicenseFile = new LicenseFile();
			AddLicense();
			IsDirty = false;
			return true;
		}

		/// <summary>
		/// The editor of the style the user picks in LicenseEditorFirstTimeForm for a new file while
		/// PickEditorType is set; otherwise, and for a file that is opened, of the default style.
		/// </summary>
		public override DocumentEditor CreateEditor()
		{
			bool advanced = Settings.EldeVan.AdvancedEditorIsDefault;
			if (Settings.EldeVan.PickEditorType && Path == null)
			{
				using (LicenseEditorFirstTimeForm form = new LicenseEditorFirstTimeForm())
				{
					form.UseAdvanced = advanced;
					form.ShowDialog(DocumentEditor.ActiveHostControl);
					advanced = form.UseAdvanced;
				}
			}
			return advanced ? new AdvancedLicenseDocumentEditor() : new LicenseDocumentEditor();
		}

		public override void UpdateDataFromLive()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				LicenseFile.Save(stream, false);
				Data = stream.ToArray();
			}
		}

		public override void UpdateLiveFromData()
		{
			if (Data == null)
			{
				InitializeDefaults();
				return;
			}
			LicenseFile file = new LicenseFile();
			using (MemoryStream stream = new MemoryStream(Data))
				file.Load(stream);
			LicenseFile = file;
		}

		protected override void OnLiveDataChanging(PropertyChangeEventArgs e)
		{
			if (LicenseFile != null)
				LicenseFile.Changed -= LicenseFile_Changed;
			base.OnLiveDataChanging(e);
		}

		protected override void OnLiveDataChanged(PropertyChangeEventArgs e)
		{
			if (LicenseFile != null)
				LicenseFile.Changed += LicenseFile_Changed;
			base.OnLiveDataChanged(e);
		}

		void LicenseFile_Changed(object sender, ChangeEventArgs e)
		{
			IsDirty = true;
		}

		/// <summary>
		/// Signs every license of the file with its keys, asking for keys where needed. False when
		/// the user cancels.
		/// </summary>
		public bool Sign()
		{
			return KeyManager.SignLicenseFile(LicenseFile, true, false);
		}

		/// <summary>
		/// Adds a license made from the file's template license, or a default one, and selects it.
		/// </summary>
		public SecureLicense AddLicense()
		{
			SecureLicense license = CreateNewLicense(LicenseFile.TemplateLicense, null, null);
			LicenseFile.Licenses.Add(license);
			SelectedLicense = license;
			return license;
		}

		/// <summary>
		/// Makes a new license: a copy of template with a new id, or a default license that unlocks
		/// by serial number with a trial limit when template is null.
		/// </summary>
		public SecureLicense CreateNewLicense(SecureLicense template, string type, string prefix)
		{
			SecureLicense license;
			if (template != null)
			{
				// A license outside a file (the template license) is cloned through a file of its own.
				LicenseFile owner = template.LicenseFile;
				bool own = owner == null;
				if (own)
				{
					owner = new LicenseFile();
					owner.Licenses.Add(template);
				}
				int index = owner.Licenses.IndexOf(template);
				LicenseFile copy = (LicenseFile)owner.Clone();
				if (own)
					owner.Licenses.Remove(template);
				license = copy.Licenses[index];
				copy.Licenses.Remove(license);
				license.Signature = null;
				license.IsTemplate = false;
				license.LicenseId = null;
			}
			else
			{
				license = new SecureLicense();
				license.Type = "Trial";
				license.CanUnlockBySerial = true;
				TrialLimit trial = new TrialLimit();
				trial.Limits.Add(new TimeLimit());
				license.Limits.Add(trial);
			}
			if (type != null)
				license.Type = type;
			if (prefix != null)
				license.SerialNumberInfo.Prefix = prefix;
			GenerateLicenseId(license);
			return license;
		}

		/// <summary>
		/// Gives the license a new id, led by its serial number prefix when it has one.
		/// </summary>
		public void GenerateLicenseId(SecureLicense license)
		{
			string prefix = license.SerialNumberInfo.Prefix;
			string id = Guid.NewGuid().ToString();
			license.LicenseId = prefix == null || prefix.Length == 0 ? id : prefix + "-" + id;
		}

		public Limit DuplicateLimit(Limit limit)
		{
			return limit == null ? null : (Limit)limit.Clone();
		}

		/// <summary>
		/// Readies a limit to be added to a license of this document: it and its child limits get
		/// new ids.
		/// </summary>
		public Limit CreateDefaultLimit(Limit limit)
		{
			if (limit == null)
				return null;
			limit.LimitId = Guid.NewGuid().ToString("N");
			foreach (Limit child in limit.Limits)
				CreateDefaultLimit(child);
			return limit;
		}

		/// <summary>
		/// True when every license unlocked by serial number has a prefix of the same length and
		/// format.
		/// </summary>
		public bool CheckAllPrefixes()
		{
			return CheckAllPrefixes(null, null);
		}

		/// <summary>
		/// As CheckAllPrefixes(), with license taken to have the given prefix.
		/// </summary>
		public bool CheckAllPrefixes(SecureLicense license, string prefix)
		{
			string shape = null;
			foreach (SecureLicense lic in LicenseFile.Licenses)
			{
				if (lic.IsStillEncrypted || !lic.CanUnlockBySerial)
					continue;
				string p = lic == license ? prefix : lic.SerialNumberInfo.Prefix;
				string s = PrefixShape(p);
				if (shape == null)
					shape = s;
				else if (shape != s)
					return false;
			}
			return true;
		}

		static string PrefixShape(string prefix)
		{
			StringBuilder sb = new StringBuilder();
			if (prefix != null)
				foreach (char c in prefix)
					sb.Append(char.IsLetter(c) ? 'A' : char.IsDigit(c) ? '9' : c);
			return sb.ToString();
		}

		/// <summary>
		/// Sets the serial number masks of the license's registration and upgrade limits from the
		/// form of its serial numbers: the prefix as written, then a C for each code character.
		/// </summary>
		public void RecalculateMasks(SecureLicense license)
		{
			if (license == null || license.IsStillEncrypted)
				return;
			string mask = MakeSerialMask(license.SerialNumberInfo, license);
			foreach (Limit limit in license.Limits.FindLimitsByType(typeof(RegistrationLimit), true) ?? new Limit[0])
				((RegistrationLimit)limit).SerialNumberMask = mask;
			foreach (Limit limit in license.Limits.FindLimitsByType(typeof(UpgradeLimit), true) ?? new Limit[0])
			{
				UpgradeLimit upgrade = (UpgradeLimit)limit;
				upgrade.SerialNumberMask = MakeSerialMask(upgrade.SerialNumberInfo, license);
			}
		}

		public void RecalculateAllMasks()
		{
			foreach (SecureLicense license in LicenseFile.Licenses)
				RecalculateMasks(license);
		}

		/// <summary>
		/// The mask of a serial number made with the license's keys from the largest seed; null when
		/// the keys are not at hand.
		/// </summary>
		string MakeSerialMask(SerialNumberInfo info, SecureLicense license)
		{
			LicenseKey key = KeyManager.SelectKeys(license, false);
			if (key == null || !key.HasPrivateKey)
				return null;
			string serial = key.MakeSerialNumber(info.Prefix, info.MaxSeed, SerialNumberFlags.None, -1, 0, -1, 0, null, info.CharacterSet, info.Algorithm);
			int start = info.Prefix == null || info.Prefix.Length == 0 ? 0 : info.Prefix.Length + 1;
			StringBuilder sb = new StringBuilder(serial.Substring(0, start));
			for (int i = start; i < serial.Length; i++)
				sb.Append(serial[i] == '-' ? '-' : 'C');
			return sb.ToString();
		}

		/// <summary>
		/// With no form, asks for the monitor's details through a CreateNetworkMonitorForm; with one,
		/// writes the network monitor project for the floating limit into its output folder.
		/// </summary>
		public bool CreateNetworkMonitor(FloatingLimit limit, CreateNetworkMonitorForm form)
		{
			if (limit == null)
				return false;
			if (form == null)
			{
				using (CreateNetworkMonitorForm frm = new CreateNetworkMonitorForm(this, limit))
				{
					SecureLicense license = SelectedLicense;
					if (license != null)
						frm.TheProductName = license.Type;
					return frm.ShowDialog(ActiveEditor == null ? null : ActiveEditor.HostControl) == DialogResult.OK;
				}
			}

			try
			{
				string ext = form.ProjectIsVb ? ".vb" : ".cs";
				string name = MakeIdentifier(form.TheProductName) + "NetworkMonitor";
				Directory.CreateDirectory(form.OutputFolder);
				bool vb = form.ProjectIsVb;
				string source = vb ? MonitorSourceVb : MonitorSourceCs;
				source = source.Replace("{NAME}", name)
					.Replace("{PRODUCT}", Escape(form.TheProductName, vb))
					.Replace("{COMPANY}", Escape(form.TheCompanyName, vb))
					.Replace("{EMAIL}", Escape(form.Email, vb))
					.Replace("{PHONE}", Escape(form.Phone, vb))
					.Replace("{WEBSITE}", Escape(form.Website, vb))
					.Replace("{SERVERS}", Escape(form.ServerAddressList, vb))
					.Replace("{PORT}", limit.Port.ToString())
					.Replace("{ISOLATIONKEY}", Escape(limit.IsolationKey, vb));
				File.WriteAllText(System.IO.Path.Combine(form.OutputFolder, "Program" + ext), source, Encoding.UTF8);
				string project = MonitorProject
					.Replace("{NAME}", name)
					.Replace("{SOURCE}", "Program" + ext)
					.Replace("{LIBRARY}", typeof(FloatingLimit).Assembly.Location);
				File.WriteAllText(System.IO.Path.Combine(form.OutputFolder, name + (form.ProjectIsVb ? ".vbproj" : ".csproj")), project, Encoding.UTF8);
				return true;
			}
			catch (Exception ex)
			{
				MessageBoxEx.ShowException(ex);
				return false;
			}
		}

		static string MakeIdentifier(string text)
		{
			StringBuilder sb = new StringBuilder();
			if (text != null)
				foreach (char c in text)
					if (char.IsLetterOrDigit(c))
						sb.Append(c);
			if (sb.Length == 0 || char.IsDigit(sb[0]))
				sb.Insert(0, "Product");
			return sb.ToString();
		}

		/// <summary>
		/// Text made safe inside a string literal and on one line of the written source.
		/// </summary>
		static string Escape(string text, bool vb)
		{
			if (text == null)
				return "";
			text = text.Replace("\r", " ").Replace("\n", " ");
			return vb ? text.Replace("\"", "\"\"") : text.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		const string MonitorSourceCs =
@"using System;
using System.Net;
using ZaltaVex.Licensing.v3;

// Network licence monitor for {PRODUCT} by {COMPANY} ({EMAIL}, {PHONE}, {WEBSITE}).
// License servers: {SERVERS}
// Isolation key: {ISOLATIONKEY}
static class {NAME}
{
	static void Main()
	{
		using (NetworkLicenseMonitor monitor = new NetworkLicenseMonitor(""{PRODUCT}"", new IPEndPoint(IPAddress.Any, {PORT})))
		{
			monitor.Logger = Console.Out;
			monitor.Start();
			Console.WriteLine(""{PRODUCT} network monitor is running. Press Enter to stop."");
			Console.ReadLine();
			monitor.Stop(5000);
		}
	}
}
";

		const string MonitorSourceVb =
@"Imports System
Imports System.Net
Imports ZaltaVex.Licensing.v3

' Network licence monitor for {PRODUCT} by {COMPANY} ({EMAIL}, {PHONE}, {WEBSITE}).
' License servers: {SERVERS}
' Isolation key: {ISOLATIONKEY}
Module {NAME}
	Sub Main()
		Using monitor As New NetworkLicenseMonitor(""{PRODUCT}"", New IPEndPoint(IPAddress.Any, {PORT}))
			monitor.Logger = Console.Out
			monitor.Start()
			Console.WriteLine(""{PRODUCT} network monitor is running. Press Enter to stop."")
			Console.ReadLine()
			monitor.Stop(5000)
		End Using
	End Sub
End Module
";

		const string MonitorProject =
@"<Project Sdk=""Microsoft.NET.Sdk"">
  <PropertyGroup>
    <OutputType>Exe</OutputType>
    <TargetFramework>net48</TargetFramework>
    <AssemblyName>{NAME}</AssemblyName>
    <EnableDefaultCompileItems>false</EnableDefaultCompileItems>
  </PropertyGroup>
  <ItemGroup>
    <Compile Include=""{SOURCE}"" />
    <Reference Include=""ZaltaVex.Licensing.v3""><HintPath>{LIBRARY}</HintPath></Reference>
  </ItemGroup>
</Project>
";
	}
}

/*
 * Builds a fingerprint of the current machine and compares such fingerprints. A MachineProfile
 * holds a list of MachineProfileEntry items that name which hardware kinds count.
 * GetComparableHash reads each kind afresh through Read and hashes every value to 16 bits. It
 * packs those with a version byte, a laptop flag and a check byte, then encodes the bytes as text.
 * Parse undoes that encoding and rejects malformed text. CompareHash lines two parsed hashes up
 * kind by kind, adding an entry's Weight when no instance matches and its PartialMatchWeight when
 * only some do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// These numbers are written into hashes as the kind byte and looked up again by CompareHash,
	/// so renumbering a kind makes hashes made earlier no longer line up with it.
	/// </summary>
	public enum MachineProfileEntryType { MachineName = 1, Cpu = 2, Memory = 3, HardDisk = 4, NetworkAdapter = 5, MachineId = 6, OperatingSystem = 7 }

	/// <summary>
	/// One kind of hardware in a machine profile, with how much a difference in it counts.
	/// </summary>
	public class MachineProfileEntry : ChangeItem, ICloneable
	{
		MachineProfileEntryType _type;
		/// <summary>
		/// The parameterless constructor leaves both weights at 1 and the type at its zero value,
		/// and each setter below calls OnChanged with the property name.
		/// </summary>
		int _weight = 1, _partialMatchWeight = 1, _fileMovedWeight;

		public MachineProfileEntry() { }

		public MachineProfileEntry(MachineProfileEntryType type, int weight, int partialMatchWeight)
		{
			_type = type;
			_weight = weight;
			_partialMatchWeight = partialMatchWeight;
		}

		public MachineProfileEntryType Type { get { return _type; } set { _type = value; OnChanged("Type"); } }
		public int Weight { get { return _weight; } set { _weight = value; OnChanged("Weight"); } }
		/// <summary>Counted when only some instances of this hardware match.</summary>
		public int PartialMatchWeight { get { return _partialMatchWeight; } set { _partialMatchWeight = value; OnChanged("PartialMatchWeight"); } }
		public int FileMovedWeight { get { return _fileMovedWeight; } set { _fileMovedWeight = value; OnChanged("FileMovedWeight"); } }

		/// <summary>
		/// Every field declared here is a value type, so the clone's type and weights can be
		/// changed without touching the original.
		/// </summary>
		public object Clone() { return MemberwiseClone(); }
		public override string ToString() { return _type.ToString(); }
	}

	public class MachineProfileEntryCollection : ChangeList<MachineProfileEntry> { }

	/// <summary>
	/// The hardware of this machine, read from what the runtime can see, and its hash. A hash is
	/// text in HashCharacterSet of: version, flags (1 = laptop), then per hardware kind its type,
	/// instance count and a 16-bit hash per instance, then a check byte.
	/// </summary>
	public class MachineProfile
	{
		/// <summary>
		/// Passed to both SharedToolbox.ByteToString and StringToByte, so changing it changes the
		/// text of every new hash and how existing ones are read.
		/// </summary>
		const string HashCharacterSet = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";
		/// <summary>
		/// ORed into a kind's number in CompareHash's differences to mark a partial match; kind
		/// numbers are small, so the bit can be tested and masked off to get the kind back.
		/// </summary>
		const int PartialFlag = 0x40000000;
		/// <summary>
		/// Filled on the first read of Profile and reused after that; it holds only the entry list,
		/// because hardware is read again each time a hash is made.
		/// </summary>
		static MachineProfile _profile;

		readonly MachineProfileEntryCollection _hardwareList = new MachineProfileEntryCollection();

		/// <summary>
		/// Copies the references, so later adds or removes on the given sequence don't alter this
		/// profile; every item must be a MachineProfileEntry or the foreach cast throws.
		/// </summary>
		public MachineProfile(IEnumerable hardwareList)
		{
			foreach (MachineProfileEntry entry in hardwareList)
				_hardwareList.Add(entry);
		}

		public MachineProfileEntryCollection HardwareList { get { return _hardwareList; } }

		/// <summary>The default profile of this machine.</summary>
		public static MachineProfile Profile
		{
			get
			{
				if (_profile == null) _profile = GetDefaultProfile();
				return _profile;
			}
		}

		public string Hash { get { return GetComparableHash(false); } }

		public static MachineProfile GetDefaultProfile()
		{
			return new MachineProfile(DefaultHardwareList());
		}

		/// <summary>
		/// With these weights a changed machine id alone adds 2 to CompareHash's total, against 1
		/// for each other kind; OperatingSystem is not in the default list.
		/// </summary>
		internal static MachineProfileEntry[] DefaultHardwareList()
		{
			return new MachineProfileEntry[] {
				new MachineProfileEntry(MachineProfileEntryType.MachineName, 1, 1),
				new MachineProfileEntry(MachineProfileEntryType.Cpu, 1, 1),
				new MachineProfileEntry(MachineProfileEntryType.Memory, 1, 1),
				new MachineProfileEntry(MachineProfileEntryType.HardDisk, 1, 1),
				new MachineProfileEntry(MachineProfileEntryType.NetworkAdapter, 1, 1),
				new MachineProfileEntry(MachineProfileEntryType.MachineId, 2, 1),
			};
		}

		/// <summary>The hash of this machine; with firstOnly only the first of each hardware kind counts.</summary>
		public string GetComparableHash(bool firstOnly)
		{
			// For a profile with only network adapters and two of them, the bytes run 3, flag, 5,
			// 2, then two bytes per adapter and the check byte last; the leading 3 must match the
			// version test in Parse.
			List<byte> bytes = new List<byte>();
			bytes.Add(3);
			bytes.Add((byte)(IsLaptop() ? 1 : 0));
			foreach (MachineProfileEntry entry in _hardwareList)
			{
				List<string> values = Read(entry.Type);
				// firstOnly keeps one value, and the 255 cap keeps the count within the single
				// byte written for it.
				if (firstOnly && values.Count > 1) values.RemoveRange(1, values.Count - 1);
				if (values.Count > 255) values.RemoveRange(255, values.Count - 255);
				bytes.Add((byte)entry.Type);
				bytes.Add((byte)values.Count);
				foreach (string value in values)
				{
					int h = ZaltaVex.Licensing.v3.CommandLineManager.Toolbox.GetHashCode(value);
					// Folds the 32-bit hash into two bytes, low byte first. For h = 0x12345678
					// these are 0x78 ^ 0x34 = 0x4C and 0x56 ^ 0x12 = 0x44, which Parse reads back
					// as 0x444C.
					bytes.Add((byte)(h ^ (h >> 16)));
					bytes.Add((byte)((h >> 8) ^ (h >> 24)));
				}
			}
			// The check byte covers every byte before it, version and flags included.
			bytes.Add(CheckByte(bytes, bytes.Count));
			return SharedToolbox.ByteToString(bytes.ToArray(), HashCharacterSet);
		}

		/// <summary>
		/// Rolling sum modulo 256 seeded with 0x5A. For the bytes 3, 0 it gives (90 × 31 + 3) &amp;
		/// 255 = 233, then (233 × 31 + 0) &amp; 255 = 55.
		/// </summary>
		static byte CheckByte(IList<byte> bytes, int count)
		{
			int sum = 0x5A;
			for (int i = 0; i < count; i++) sum = (sum * 31 + bytes[i]) & 0xFF;
			return (byte)sum;
		}

		static Dictionary<int, List<int>> Parse(string hash)
		{
			// Trimmed and uppercased first, so lowercase or padded text reads the same as the
			// original.
			byte[] bytes = SharedToolbox.StringToByte(hash == null ? null : hash.Trim().ToUpperInvariant(), HashCharacterSet);
			// Three bytes is the least a hash can have: version, flags and the check byte, with no
			// hardware kinds.
			if (bytes == null || bytes.Length < 3 || bytes[0] != 3 || CheckByte(bytes, bytes.Length - 1) != bytes[bytes.Length - 1]) return null;
			Dictionary<int, List<int>> entries = new Dictionary<int, List<int>>();
			int i = 2;
			while (i < bytes.Length - 1)
			{
				// Each kind needs its type and count bytes, then two bytes per instance, all
				// before the check byte; a record that runs into the check byte makes the whole
				// hash invalid and gives null.
				if (i + 2 > bytes.Length - 1) return null;
				int type = bytes[i], count = bytes[i + 1];
				i += 2;
				if (i + count * 2 > bytes.Length - 1) return null;
				List<int> values = new List<int>();
				for (int j = 0; j < count; j++, i += 2) values.Add(bytes[i] | (bytes[i + 1] << 8));
				// A kind that appears twice keeps only its later list.
				entries[type] = values;
			}
			// Key -1 holds the flags byte; it can't clash with a kind, because kinds come from
			// single bytes (0 to 255).
			entries[-1] = new List<int>(new int[] { bytes[1] });
			return entries;
		}

		public static bool IsHashValid(string hash)
		{
			return Parse(hash) != null;
		}

		public static bool IsLaptopHash(string hash)
		{
			Dictionary<int, List<int>> entries = Parse(hash);
			// The low bit of the flags is set by GetComparableHash when IsLaptop is true.
			return entries != null && (entries[-1][0] & 1) != 0;
		}

		/// <summary>
		/// Compares two hashes over the hardware list (all kinds in the hashes when null). Gives the
		/// total weight of the differences; differences lists the kinds that differ, with 0x40000000
		/// added for a partial match. With firstOnly only the first instance of each kind is compared.
		/// </summary>
		public static int CompareHash(string hash1, string hash2, bool firstOnly, MachineProfileEntryCollection hardware, out MachineProfileEntryType[] differences)
		{
			Dictionary<int, List<int>> a = Parse(hash1), b = Parse(hash2);
			if (a == null || b == null) throw new ArgumentException("The machine hash is not valid.");
			// Without a hardware list, every kind found in hash1 counts with weight 1; kinds only
			// in hash2 are not compared, and the type > 0 test skips key -1 and 0.
			if (hardware == null)
			{
				hardware = new MachineProfileEntryCollection();
				foreach (int type in a.Keys)
					if (type > 0) hardware.Add(new MachineProfileEntry((MachineProfileEntryType)type, 1, 1));
			}
			List<MachineProfileEntryType> diff = new List<MachineProfileEntryType>();
			int total = 0;
			foreach (MachineProfileEntry entry in hardware)
			{
				List<int> va, vb;
				a.TryGetValue((int)entry.Type, out va);
				b.TryGetValue((int)entry.Type, out vb);
				// A kind missing from a hash compares as an empty list, so it differs fully from
				// any non-empty list, while two empty lists match.
				va = va ?? new List<int>();
				vb = vb ?? new List<int>();
				if (firstOnly)
				{
					if (va.Count > 1) va = va.GetRange(0, 1);
					if (vb.Count > 1) vb = vb.GetRange(0, 1);
				}
				int common = 0;
				// Example: hash1 has A, B and hash2 has A, C, so common is 1. That equals neither
				// count, so the kind is partial and adds PartialMatchWeight. With A against B,
				// common is 0 and Weight is added.
				foreach (int v in va) if (vb.Contains(v)) common++;
				if (common == va.Count && common == vb.Count) continue;
				if (common > 0)
				{
					total += entry.PartialMatchWeight;
					diff.Add((MachineProfileEntryType)((int)entry.Type | PartialFlag));
				}
				else
				{
					total += entry.Weight;
					diff.Add(entry.Type);
				}
			}
			differences = diff.ToArray();
			return total;
		}

		/// <summary>
		/// Linux power supply folders whose names start with BAT count as a battery first.
		/// Otherwise the Windows Forms power status is used, and a system with no battery or an
		/// unknown status is not a laptop. Any exception gives false.
		/// </summary>
		static bool IsLaptop()
		{
			try
			{
				if (Directory.Exists("/sys/class/power_supply"))
					foreach (string dir in Directory.GetDirectories("/sys/class/power_supply"))
						if (Path.GetFileName(dir).StartsWith("BAT")) return true;
				return System.Windows.Forms.SystemInformation.PowerStatus.BatteryChargeStatus != System.Windows.Forms.BatteryChargeStatus.NoSystemBattery
					&& System.Windows.Forms.SystemInformation.PowerStatus.BatteryChargeStatus != System.Windows.Forms.BatteryChargeStatus.Unknown;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>The values of one kind of hardware on this machine; empty when it can't be read.</summary>
		static List<string> Read(MachineProfileEntryType type)
		{
			// Values added before a failure stay in the list that is returned.
			List<string> values = new List<string>();
			try
			{
				switch (type)
				{
					case MachineProfileEntryType.MachineName:
						// Uppercased so that a change only in the case of the name gives the same
						// hash.
						values.Add(Environment.MachineName.ToUpperInvariant());
						break;
					case MachineProfileEntryType.Cpu:
						string cpu = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
						if (cpu == null && File.Exists("/proc/cpuinfo"))
							foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
								if (line.StartsWith("model name")) { cpu = line.Substring(line.IndexOf(':') + 1).Trim(); break; }
						// The processor count is appended, so the same model with a different
						// count hashes differently; with no model name found, the value looks like
						// "cpu/8".
						values.Add((cpu ?? "cpu") + "/" + Environment.ProcessorCount);
						break;
					case MachineProfileEntryType.Memory:
						if (File.Exists("/proc/meminfo"))
						{
							string line = File.ReadAllLines("/proc/meminfo")[0];
							// The first line's second field is taken as kilobytes; for example,
							// 8,000,000 kB / 262,144 = 30.
							long kb = long.Parse(line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
							values.Add((kb / (256 * 1024)).ToString()); // in quarter gigabytes, so small changes don't count
						}
						break;
					// Fixed, ready drives are counted by name plus size in whole gibibytes; for
					// example, 500,107,862,016 bytes >> 30 = 465.
					case MachineProfileEntryType.HardDisk:
						foreach (DriveInfo drive in DriveInfo.GetDrives())
							if (drive.DriveType == DriveType.Fixed && drive.IsReady && drive.TotalSize > 0)
								values.Add(drive.Name + "/" + (drive.TotalSize >> 30));
						break;
					case MachineProfileEntryType.NetworkAdapter:
						foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
						{
							if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
							string mac = ni.GetPhysicalAddress().ToString();
							// Empty and all-zero addresses are skipped and duplicates dropped. The
							// sort after the loop makes the order, and with firstOnly the one
							// value kept, independent of the order in which interfaces are listed.
							if (mac.Length > 0 && mac.Trim('0').Length > 0 && !values.Contains(mac)) values.Add(mac);
						}
						values.Sort();
						break;
					// Only the first of the two files that exists is read.
					case MachineProfileEntryType.MachineId:
						foreach (string path in new string[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
							if (File.Exists(path)) { values.Add(File.ReadAllText(path).Trim()); break; }
						break;
					case MachineProfileEntryType.OperatingSystem:
						values.Add(Environment.OSVersion.VersionString);
						break;
				}
			}
			catch
			{
				// hardware that can't be read counts as none
			}
			return values;
		}
	}
}

/*
 * Runs a console tool that fills this object's properties from command-line switches and then
 * performs one licensing operation. The operations are creating or exporting keys, signing or
 * validating licenses, attaching resources, and producing serial numbers, extension codes, machine
 * profile hashes or activation codes. Main creates a Program and calls Go, which parses the
 * arguments, prints the banner, runs the first requested command in a fixed order, and lets
 * CommandLine print errors or usage and supply the exit code. Most commands need /key and call
 * ParseLicenseOption to load the file named by /license and resolve which license to use, where
 * ordinal -1 means every license. Errors are collected through CommandLine.ReportError rather than
 * thrown, so one run can report several.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Elrora.Shared;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.v3.CommandLineManager
{
  /// <summary>
  /// Serves both as the target that CommandLine.Parse fills through the Argument attributes on its
  /// properties and as the runner of the chosen command.
  /// </summary>
  class Program
  {
    
    /// <summary>
    /// Clipboard access through Windows Forms needs a single-threaded apartment, which this
    /// attribute gives the main thread.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
      // Starts at 1 so that an exception escaping Go still ends the process with a non-zero exit
      // code.
      int result = 1;
      try
      {
        result = new Program().Go(args);
      }
      catch(Exception ex)
      {
        // Anything thrown outside Go's own handler, such as during parsing or the license
        // assertion, lands here and is printed in full.
        Console.WriteLine(ex);
        Console.WriteLine("Done, with errors.");
      }
      return result;
    }

    /// <summary>
    /// Group headings passed as the Group of the Argument attributes below, sorting the switches
    /// into sections.
    /// </summary>
    const string GROUP_KEY_OPTIONS = "KEY COMMANDS & OPTIONS";
    const string GROUP_MISC_OPTIONS = "MISC OPTIONS";
    const string GROUP_LICENSE_OPTIONS = "LICENSE COMMANDS & OPTIONS";
    const string GROUP_CODE_OPTIONS = "LICENSE CODE COMMANDS";
    const string GROUP_ACTIVATION_OPTIONS = "ACTIVATION COMMANDS";

    /// <summary>
    /// Path of the key file; nearly every command reports M_NeedKey without it, and /g and /p use
    /// it as the output path.
    /// </summary>
    string _keyFile;
    [Argument(ArgumentOptions.Unique, ValueName="keyFile", Name="key", ShortName="k", Group=GROUP_KEY_OPTIONS, HelpText="The path to a key file to use.")]
    public string KeyFile
    {
      get { return _keyFile; }
      set { _keyFile = value; }
    }

    /// <summary>
    /// /g takes one optional value; when the size is omitted, entry 0 is null and Go falls back to
    /// 1024.
    /// </summary>
    string[] _generateKey;
    [Argument(ValueName="size", Name="g", Group=GROUP_KEY_OPTIONS, HelpText="Generates a new set of keys of the given <size>. <size> if not provided defaults to 1024.", Parameters=1, RequiredParameters=0, ShortName="")]
    public string[] GenerateKey
    {
      get { return _generateKey; }
      set { _generateKey = value; }
    }

    /// <summary>
    /// Source key file for /p; the output path comes from /key or, failing that, from this path
    /// with its extension changed.
    /// </summary>
    string _public;
    [Argument(Name="p", ValueName="path", Group=GROUP_KEY_OPTIONS, HelpText="Export the public keys from the key file at <path>. Use /key to specify the destination file.")]
    public string Public
    {
      get { return _public; }
      set { _public = value; }
    }

    bool _exportCSharp;
    [Argument(ArgumentOptions.Command, Name="ecs", ShortName="", ValueName="file", Group=GROUP_KEY_OPTIONS, HelpText="Write the public key in <keyFile> to the console in C# syntax. Use /cb to copy to clipboard instead.")]
    public bool ExportCSharp
    {
      get { return _exportCSharp; }
      set { _exportCSharp = value; }
    }

    bool _exportVB;
    [Argument(ArgumentOptions.Command, Name="evb", ShortName="", ValueName="file", Group=GROUP_KEY_OPTIONS, HelpText="Write the public key in <keyFile> to the console in VB syntax. Use /cb to copy to clipboard instead.")]
    public bool ExportVB
    {
      get { return _exportVB; }
      set { _exportVB = value; }
    }

    /// <summary>
    /// Entry 0 is the license file path and entry 1, when given, is the license ordinal or id;
    /// ParseLicenseOption reads both.
    /// </summary>
    string[] _license;
    [Argument(ArgumentOptions.Unique | ArgumentOptions.Response, Group=GROUP_LICENSE_OPTIONS, ShortName="l", Name="license", ValueName="licenseFile,license", Parameters=2, RequiredParameters=1, HelpText="Identifies the <license> in the license file identified by <licenseFile> for processing by other commands. <license> can be either the license id or the ordinal of the license to sign, or if not specified, all licenses in the file will be used.")]
    public string[] License
    {
      get { return _license; }
      set { _license = value; }
    }

    bool _signLicense = false;
    [Argument(ArgumentOptions.Unique | ArgumentOptions.Command, Group=GROUP_LICENSE_OPTIONS, ShortName="s", Name="sign", HelpText="Signs a license.")]
    public bool SignLicense
    {
      get { return _signLicense; }
      set { _signLicense = value; }
    }

    bool _validateLicense = false;
    [Argument(ArgumentOptions.Command, Group=GROUP_LICENSE_OPTIONS, ShortName="v", Name="validate", HelpText="Validates a license signature.")]
    public bool ValidateLicense
    {
      get { return _validateLicense; }
      set { _validateLicense = value; }
    }

    string _addResource;
    [Argument(ArgumentOptions.Response, Group=GROUP_LICENSE_OPTIONS, ShortName="", Name="addres", ValueName="resource", HelpText="Adds a <resource> to a license or license file.")]
    public string AddResource
    {
      get { return _addResource; }
      set { _addResource = value; }
    }

    /// <summary>
    /// Up to three optional values: boolean text for firstOnly, a limit id or ordinal, and a
    /// profile index; each non-null entry changes what /mp hashes.
    /// </summary>
    string[] _machineProfile;
    [Argument(Group=GROUP_ACTIVATION_OPTIONS, ShortName="mp", ValueName="firstOnly,limitId,profile", RequiredParameters=0, Parameters=3, HelpText="Displays the machine profile for this machine. If <firstOnly> is provided indicates if the profile should have only the first of each hardware type, or all instances. To generate a hash for a specific profile you must specify a license and pass <limitId> to indicate the limit containing the index of <profile>. ")]
    public string[] MachineProfile
    {
      get { return _machineProfile; }
      set { _machineProfile = value; }
    }

    /// <summary>
    /// Entry 0 is the hash, entry 1 the integer reference and entry 2 the optional serial number,
    /// all passed on to MakeActivationCode.
    /// </summary>
    string[] _machineUnlockCode;
    [Argument(ShortName="muc", Name="machineunlockcode", ValueName="hash,refid,serialNumber", Parameters=3, RequiredParameters=2, HelpText="Makes a code that can unlock an activation limit for the given <hash> and <refid> and license optional <serialNumber>.")]
    public string[] MachineUnlockCode
    {
      get { return _machineUnlockCode; }
      set { _machineUnlockCode = value; }
    }

    /// <summary>
    /// Entry 0 is the starting seed, in decimal or 0x-prefixed hex, and entry 1 is the count, which
    /// defaults to 1.
    /// </summary>
    string[] _makeSerialNumber;
    [Argument(Group=GROUP_CODE_OPTIONS, ShortName="sn", Name="serialnumber", ValueName="seed,count", Parameters=3, RequiredParameters=1, HelpText="Makes <count> serial numbers starting at <seed>.")]
    public string[] MakeSerialNumber
    {
      get { return _makeSerialNumber; }
      set { _makeSerialNumber = value; }
    }

    /// <summary>
    /// Flag names, each resolved against the chosen license's FlagNames list when serial numbers
    /// are made.
    /// </summary>
    string[] _serialNumberFlags;
    [Argument(Group=GROUP_CODE_OPTIONS, ShortName="ucf", ValueName="flag1,flag2,flag3,flag4,flag5,flag6,flag7,flag8", Parameters=8, RequiredParameters=0, HelpText="Set of flags to include in the serial number. To set a flag include the name of the flag as specified in the license.")]
    public string[] SerialNumberFlags
    {
      get { return _serialNumberFlags; }
      set { _serialNumberFlags = value; }
    }

    /// <summary>
    /// Go always reads entries 0 and 1, and reads entries 2 and 3 only when the array is longer
    /// than two.
    /// </summary>
    int[] _serialNumberInitValue;
    [Argument(Group=GROUP_CODE_OPTIONS, ShortName="ucv", ValueName="limitIndex,initValue", Parameters=2, RequiredParameters=2, HelpText="Encodes an <initValue> for an extendable limit at <limitIndex>. Used to be able to set license lease lengths, runs, etc within a serial number.")]
    public int[] SerialNumberInitValue
    {
      get { return _serialNumberInitValue; }
      set { _serialNumberInitValue = value; }
    }

    string _checkSerialNumber;
    [Argument(ShortName="cs", Name="checkserial", ValueName="serialnumber", Group=GROUP_CODE_OPTIONS, HelpText="Checks the given serial number to see if it is a valid.")]
    public string CheckSerialNumber
    {
      get { return _checkSerialNumber; }
      set { _checkSerialNumber = value; }
    }

    /// <summary>
    /// Entry 0 names the limit by id or by type, entry 1 is the integer amount, and entry 2 is the
    /// optional expiry date or day count.
    /// </summary>
    string[] _extendLicense;
    [Argument(Group=GROUP_CODE_OPTIONS, ShortName="ex", Name="extend", ValueName="limit,amount,expires", Parameters=3, RequiredParameters=2, HelpText="Creates a license extension code for the license identified by /license. <limit> is either the id of the limit in the license to modify, or the type of the limit. <amount> is the amount to extend. <expires> if present specifies the date when the code can no longer be used, it may also be the number of days from the current date.")]
    public string[] ExtendLicense
    {
      get { return _extendLicense; }
      set { _extendLicense = value; }
    }

    bool _developerMode;
    [Argument(ArgumentOptions.Hidden | ArgumentOptions.Command, ShortName="dm", Name="developermode", HelpText="")]
    public bool DeveloperMode
    {
      get { return _developerMode; }
      set { _developerMode = value; }
    }
    
    bool _noLogo;
    [Argument(Group=GROUP_MISC_OPTIONS, ShortName="", HelpText="Indicates if the copyright message should not be printed.")]
    public bool NoLogo
    {
      get { return _noLogo; }
      set { _noLogo = value; }
    }

    bool _quiet = false;
    [Argument(Group=GROUP_MISC_OPTIONS, ShortName="", HelpText="Indicates if status messages should be displayed. If true only errors will be displayed.")]
    public bool Quiet
    {
      get { return _quiet; }
      set { _quiet = value; }
    }

    bool _help;
    [Argument(ArgumentOptions.Command, Group=GROUP_MISC_OPTIONS, ShortName="?", HelpText="Display this help text.")]
    public bool Help
    {
      get { return _help; }
      set { _help = value; }
    }

    /// <summary>
    /// When set, Go redirects Console output into a StringWriter and copies the trimmed text to the
    /// clipboard at the end.
    /// </summary>
    bool _clipboard = false;
    [Argument(ArgumentOptions.Command, Group=GROUP_MISC_OPTIONS, ShortName="CB", HelpText="Redirect the output to the clipboard.")]
    public bool Clipboard
    {
      get { return _clipboard; }
      set { _clipboard = value; }
    }

    private const string Copyright = "\r\nZaltaVex Licensing Command Line Manager v{0}\r\nCopyright (C) 2002-2007 Example Software Inc. All rights reserved.\r\n";

    /// <summary>
    /// Returns the exit code from CommandLine.ShowErrorOrUsage, which also prints errors or usage.
    /// Because of the else-if chain, only the first requested command runs, in this order: key
    /// generation, public export, code export, sign, validate, add resource, extend, serial
    /// numbers, serial check, machine profile, unlock code, developer mode.
    /// </summary>
    public int Go(string[] args)
    {
      // Parse the command line
      _help = _help || !CommandLine.Parse(this, args);

      // load the apps license
      SecureLicense appLicense = LicenseKey.AssertLicense(null);

      // log header
      if (!_noLogo)
      {
        Console.WriteLine(Copyright, Elrora.Shared.TypeHelper.GetAssemblyVersion(typeof(Program).Assembly));
        // appLicense can be null, and then the licensee block is skipped; otherwise it lists
        // whichever of user name and organization are present, followed by the type.
        if (appLicense != null)
        {
          Console.WriteLine("Licensed To:");
          if (appLicense.Username != null)
            Console.WriteLine(appLicense.Username);
          if (appLicense.Organization != null)
            Console.WriteLine(appLicense.Organization);
          Console.WriteLine(appLicense.Type);
          Console.WriteLine("");
        }
      }
      try
      {
        // When help was requested or parsing failed, every command is skipped and ShowErrorOrUsage
        // prints usage.
        if (!_help)
        {
          IDataObject clipboardData = null;
          StringWriter sw = null;
          // The redirect happens before any command runs, so its status lines and results all go
          // into the buffer instead of the console.
          if (_clipboard)
          {
            sw = new StringWriter();
            Console.SetOut(sw);
          }
          // do operations
          if (_generateKey != null)
          {
            // Without /key there is nowhere to write the new keys, so the error is reported and
            // nothing is generated.
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              if (!_quiet)
                Console.WriteLine(SR.GetString("M_GeneratingKeys"));

              int keySize;
              // For example, /g alone leaves entry 0 null and gives 1024, /g 2048 gives 2048, and
              // non-numeric text throws into the outer catch.
              if (_generateKey[0] != null)
                keySize = int.Parse(_generateKey[0]);
              else
                keySize = 1024;

              LicenseKey newKey = LicenseKey.CreateKey(keySize, null);
              newKey.Save(_keyFile, true);

              if (!_quiet)
                Console.WriteLine(SR.GetString("M_WroteKeys", Path.GetFileName(newKey.Location)));
            }
          }
          else if (_public != null)
          {
            string generatedKeyFile = _keyFile;
            // With /p keys.lsk and no /key, the output file is keys.plsk.
            if (generatedKeyFile == null)
              generatedKeyFile = Path.ChangeExtension(_public, ".plsk");

            // The key at the /p path is loaded and saved to the output file.
            LicenseKey privateKey = new LicenseKey(_public);
            privateKey.Save(generatedKeyFile, false);
            if (!_quiet)
              Console.WriteLine(SR.GetString("M_WrotePublicKeys", Path.GetFileName(privateKey.Location)));
          }
          else if (_exportCSharp || _exportVB)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else 
            {
              LicenseKey key = new LicenseKey(_keyFile);
              // The flag passed is _exportVB, so giving both /ecs and /evb makes the same call as
              // /evb alone.
              Console.Write(key.MakeZaltaVexKeys(_exportVB));
            }
          }
          else if (_signLicense)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              LicenseKey key = new LicenseKey(_keyFile);

              int ordinal = -1;
              LicenseFile licenses;
              if (ParseLicenseOption(out licenses, out ordinal))
              {
                // Ordinal -1 means no license was picked, so every license in the file is signed
                // before the file is saved once.
                if (ordinal == -1)
                {
                  foreach(SecureLicense license2 in licenses.Licenses)
                    key.SignLicense(license2);
                  licenses.Save((string)null, false, LicenseSaveType.Embedded);
                }
                else
                {
                  SecureLicense license2 = licenses.Licenses[ordinal];
                  key.SignLicense(license2);
                  licenses.Save((string)null, false, LicenseSaveType.Embedded);
                }
              }
            }
          }
          else if (_validateLicense)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              int ordinal = -1;
              LicenseKey key = new LicenseKey(_keyFile);
              LicenseFile licenses;
              if (ParseLicenseOption(out licenses, out ordinal))
              {
                if (ordinal == -1)
                {
                  // Each license gets one line; only VerifySignatureResult.ValidKey counts as
                  // valid, and any other result prints the not-valid text.
                  foreach(SecureLicense license2 in licenses.Licenses)
                    Console.WriteLine(SR.GetString("M_LicenseValidFormat", key.ValidateSignature(license2) == VerifySignatureResult.ValidKey ? SR.GetString("M_valid") : SR.GetString("M_NOTVALID")));
                }
                else
                {
                  SecureLicense license2 = licenses.Licenses[ordinal];
                  Console.WriteLine(SR.GetString("M_LicenseValidFormat", key.ValidateSignature(license2) == VerifySignatureResult.ValidKey ? SR.GetString("M_valid") : SR.GetString("M_NOTVALID")));
                }
                // The file's LocationState is printed once, after the per-license results.
                Console.WriteLine(SR.GetString("M_LicenseState", licenses.LocationState));
              }
            }
          }
          else if (_addResource != null)
          {
            // Both checks report without stopping, so one run can show a missing resource file and
            // a missing key together; HasErrors then keeps the license file from being loaded.
            if (!File.Exists(_addResource))
              CommandLine.ReportError(SR.GetString("M_MissingFile", _addResource), "addres");
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"), "addres");
            int ordinal;
            LicenseFile licensesFile;
            if (!CommandLine.HasErrors && ParseLicenseOption(out licensesFile, out ordinal))
            {
              using(FileStream stream = new FileStream(_addResource, FileMode.Open, FileAccess.Read, FileShare.Read))
              {
                // The whole resource file is read into memory and stored under its file name
                // alone, so C:\data\logo.png is stored as logo.png.
                byte[] buf = new byte[stream.Length];
                stream.Read(buf, 0, buf.Length);

                // For a specific license, the license is decrypted, given the resource and then
                // re-signed after the change; with no license picked, the resource goes into the
                // license file's own resources instead.
                if (ordinal != -1)
                {
                  SecureLicense license = licensesFile.Licenses[ordinal];
                  if (license == null)
                    CommandLine.ReportError(SR.GetString("M_MissingLicense"), "addres");
                  else
                  {
                    LicenseKey key = new LicenseKey(_keyFile);
                    key.DecryptLicense(license);
                    license.Resources.SetBinary(Path.GetFileName(_addResource), buf);
                    key.SignLicense(license);
                  }
                }
                else
                {
                  licensesFile.Resources.SetBinary(Path.GetFileName(_addResource), buf);
                }
              }
              // The file is saved only when nothing above reported an error.
              if (!CommandLine.HasErrors)
                licensesFile.Save(false);
            }
          }
          else if (_extendLicense != null)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              LicenseKey key = new LicenseKey(_keyFile);
              int ordinal = -1;
              LicenseFile licenses;
              if (ParseLicenseOption(out licenses, out ordinal))
              {
                // amount must be an integer; a bad value throws to the outer catch and becomes a
                // reported error.
                int amount = int.Parse(_extendLicense[1]);
                DateTime expires;
                // Expiry text is tried as a date first, and text that DateTime.Parse rejects is
                // read as a day count from the current UTC time; if 30 is rejected as a date, the
                // code expires 30 days out. A missing value gives DateTime.MinValue.
                if (_extendLicense[2] != null)
                {
                  try
                  {
                    expires = DateTime.Parse(_extendLicense[2]);
                  }
                  catch
                  {
                    expires = DateTime.UtcNow.AddDays(int.Parse(_extendLicense[2]));
                  }
                }
                else
                  expires = DateTime.MinValue;
                if (ordinal == -1)
                {
                  foreach(SecureLicense license in licenses.Licenses)
                  {
                    // A license that is still encrypted is decrypted with the key before its
                    // limits and serial number info are read.
                    if (license.IsStillEncrypted)
                      key.DecryptLicense(license);
                    // The limit is looked up by the given text first; if that fails, the text is
                    // treated as a limit type name and the license's limit of that type is used.
                    Limit limit = license.Limits[_extendLicense[0]];
                    if (limit == null)
                    {
                      limit = Limit.CreateLimitFromName(_extendLicense[0]);
                      if (limit != null)
                        limit = license.Limits[limit.GetType()];
                      // A missing limit is reported, but the loop goes on, so the other licenses
                      // still get codes.
                      if (limit == null)
                        CommandLine.ReportError(SR.GetString("M_MissingLimit", _extendLicense[0]));
                    }
                    // The limit is cast to IExtendableLimit for its code algorithm, and the code
                    // combines the license's serial prefix, the limit id, the serial number, the
                    // amount and the expiry.
                    if (limit != null)
                      Console.WriteLine(key.MakeLicenseExtension(license.SerialNumberInfo.Prefix, limit.LimitId, license.SerialNumber, amount, expires, license.SerialNumberInfo.CharacterSet, ((IExtendableLimit)limit).CodeAlgorithm));
                  }
                }
                else
                {
                  // A specific license goes through the same decrypt and limit lookup as the loop
                  // above.
                  SecureLicense license = licenses.Licenses[ordinal];
                  if (license.IsStillEncrypted)
                    key.DecryptLicense(license);
                  Limit limit = license.Limits[_extendLicense[0]];
                  if (limit == null)
                  {
                    limit = Limit.CreateLimitFromName(_extendLicense[0]);
                    if (limit != null)
                      limit = license.Limits[limit.GetType()];
                    if (limit == null)
                      CommandLine.ReportError(SR.GetString("M_MissingLimit", _extendLicense[0]));
                  }
                  
                  if (limit != null)
                    Console.WriteLine(key.MakeLicenseExtension(license.SerialNumberInfo.Prefix, limit.LimitId, license.SerialNumber, amount, expires, license.SerialNumberInfo.CharacterSet, ((IExtendableLimit)limit).CodeAlgorithm));
                }
              }
            }
          }
          else if (_makeSerialNumber != null)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              LicenseKey key = new LicenseKey(_keyFile);

              int ordinal = -1;
              LicenseFile licenses;
              if (ParseLicenseOption(out licenses, out ordinal))
              {
                int start;
                // A 0x prefix marks the seed as hex, so 0x1F gives 31; otherwise the seed is read
                // as decimal.
                if (_makeSerialNumber[0].StartsWith("0x"))
                  start = int.Parse(_makeSerialNumber[0].Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                  start = int.Parse(_makeSerialNumber[0]);
                int count = 1;
                int step = 1;
                if (_makeSerialNumber[1] != null)
                  count = int.Parse(_makeSerialNumber[1]);

                for (int i = 0 ; i < licenses.Licenses.Count ; i++)
                {
                  // With ordinal -1, every license gets its own list, and each list starts again
                  // at the same seed.
                  if (i == ordinal || ordinal == -1)
                  {
                    SecureLicense license = licenses.Licenses[i];
                    if (license.IsStillEncrypted)
                      key.DecryptLicense(license);
                  
                    // Each flag named in /ucf is matched against the license's flag names, and the
                    // bit at its index in that list is ORed into the flags value.
                    SerialNumberFlags flags = 0;
                    // A flag at index 2 in FlagNames sets bit 4; unknown names are reported, but
                    // the remaining flags and serials are still processed.
                    if (_serialNumberFlags != null)
                    {
                      foreach(string flagName in _serialNumberFlags)
                      {
                        if (flagName != null)
                        {
                          int flagIndex = license.SerialNumberInfo.FlagNames.IndexOf(flagName);
                          if (flagIndex == -1)
                            CommandLine.ReportError(SR.GetString("M_UnknownFlag", flagName));
                          else
                            flags |= (SerialNumberFlags)(1 << flagIndex);
                        }
                      }
                    }
                    // The -1 defaults mark the extra values as unset, which decides below which
                    // MakeSerialNumber call is used.
                    int serialNumValue = -1;
                    int serialNumBits = -1;
                    int serialNumFlags = 0;
                    int serialNumId = 0;
                    // Entry 0 goes into serialNumValue and entry 1 into serialNumFlags; entries 2
                    // and 3 fill serialNumBits and serialNumId only for a longer array.
                    if (_serialNumberInitValue != null)
                    {
                      serialNumValue = _serialNumberInitValue[0];
                      serialNumFlags = _serialNumberInitValue[1];
                      if (_serialNumberInitValue.Length > 2)
                      {
                        serialNumBits = _serialNumberInitValue[2];
                        serialNumId = _serialNumberInitValue[3];
                      }
                    }

                    // The heading is printed before the seed check, so a rejected license still
                    // shows its id.
                    Console.WriteLine("Serials for {0}:", license.LicenseId);
                    int value = start;
                    step = license.SerialNumberInfo.Step;
                    // The seed must lie within MinSeed..MaxSeed and be a whole number of steps
                    // from MinSeed. With MinSeed 100 and Step 5, 112 is rejected because 12 % 5 is
                    // 2, but 110 is accepted, and a count of 3 then yields 110, 115 and 120.
                    if (start < license.SerialNumberInfo.MinSeed || start > license.SerialNumberInfo.MaxSeed || (start - license.SerialNumberInfo.MinSeed) % license.SerialNumberInfo.Step != 0)
                    {
                      Console.WriteLine(SR.GetString("E_InvalidSerialNumberCodeSeed"));
                      // An invalid seed skips only this license; the others are still processed.
                      continue;
                    }
                    for (int x = 0 ; x < count ; x++)
                    {
                      // The longer call is used when flags or init values were given; otherwise
                      // the shorter call passes nulls for the extra data.
                      if (_serialNumberFlags != null || serialNumValue != -1 || serialNumBits != -1)
                        Console.WriteLine(key.MakeSerialNumber(license.SerialNumberInfo.Prefix, value, flags, serialNumValue, serialNumFlags, serialNumBits, serialNumId, null, license.SerialNumberInfo.CharacterSet, license.SerialNumberInfo.Algorithm));
                      else
                        Console.WriteLine(key.MakeSerialNumber(license.SerialNumberInfo.Prefix, value, null, null, license.SerialNumberInfo.CharacterSet, license.SerialNumberInfo.Algorithm));
                      value += step;
                    }
                  }
                }
              }
            }
          }
          else if (_checkSerialNumber != null)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              LicenseKey key = new LicenseKey(_keyFile);
              int ordinal = -1;
              LicenseFile licenses;
              if (ParseLicenseOption(out licenses, out ordinal))
              {
                int value = -1;
                byte[] data = null;
                if (ordinal == -1)
                {
                  foreach(SecureLicense license in licenses.Licenses)
                  {
                    if (license.IsStillEncrypted)
                      key.DecryptLicense(license);
                    // With no license chosen, the serial is checked against each license's prefix,
                    // character set and algorithm, giving one line per license.
                    Console.WriteLine("Serial number {0}: {1}", _checkSerialNumber, key.CheckSerialNumber(_checkSerialNumber, license.SerialNumberInfo.Prefix, out value, out data, license.SerialNumberInfo.CharacterSet, license.SerialNumberInfo.Algorithm) ? "Valid" : "INVALID");
                  }
                }
                else
                {
                  SecureLicense license = licenses.Licenses[ordinal];
                  if (license.IsStillEncrypted)
                    key.DecryptLicense(license);
                  Console.WriteLine("Serial number {0}: {1}", _checkSerialNumber, key.CheckSerialNumber(_checkSerialNumber, license.SerialNumberInfo.Prefix, out value, out data, license.SerialNumberInfo.CharacterSet, license.SerialNumberInfo.Algorithm) ? "Valid" : "INVALID");                  
                }
              }
            }
          }
          else if (_machineProfile != null)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              bool firstOnly = false;
              if (_machineProfile[0] != null)
                firstOnly = System.Xml.XmlConvert.ToBoolean(_machineProfile[0]);

              LicenseKey key = new LicenseKey(_keyFile);
              int ordinal = -1;
              LicenseFile licenses;
              // A license is optional here, so whatever ParseLicenseOption reported is cleared,
              // while useLicense still records its result.
              bool useLicense = ParseLicenseOption(out licenses, out ordinal);
              CommandLine.ClearErrors();
              MachineProfile profile = null;
              // A limit id without a license is an error, a license hashes the stored profiles of
              // its activation limits, and with neither the hash of this machine's default profile
              // is printed.
              if (_machineProfile[1] != null || useLicense)
              {
                if (useLicense)
                {
                  int limitId = -1;
                  int profileIndex = -1;
                  // A limit id that isn't numeric leaves limitId at -1, so entry 1 is then used as
                  // a limit id string rather than as an ordinal.
                  if (_machineProfile[1] != null)
                  {
                    try
                    {
                      limitId = int.Parse(_machineProfile[1]);
                    }
                    catch {}
                  }
                  // A missing or non-numeric profile index stays -1, which prints every profile of
                  // the limit.
                  if (_machineProfile[2] != null)
                  {
                    try
                    {
                      profileIndex = int.Parse(_machineProfile[2]);
                    }
                    catch {}
                  }

                  for (int i = 0 ; i < licenses.Licenses.Count ; i++)
                  {
                    if (ordinal == -1 || ordinal == i)
                    {
                      SecureLicense license = licenses.Licenses[i];
                      ActivationLimit actLimit = null;
                      if (license.IsStillEncrypted)
                        key.DecryptLicense(license);
                      // Numeric entry 1 selects the limit by ordinal, text selects it by id, and
                      // no entry takes the license's ActivationLimit found by type; a limit that
                      // isn't an ActivationLimit becomes null and prints nothing.
                      if (_machineProfile[1] != null)
                      {
                        if (limitId == -1)
                          actLimit = license.Limits[_machineProfile[1]] as ActivationLimit;
                        else
                          actLimit = license.Limits.FindLimitByOrdinal(limitId) as ActivationLimit;
                      }
                      else
                        actLimit = license.Limits[typeof(ActivationLimit)] as ActivationLimit;
                      if (actLimit != null)
                      {
                        Console.WriteLine("License: {0} Limit: {1}", license.LicenseId, actLimit.LimitId);
                        for (int j = 0 ; j < actLimit.Profiles.Count ; j++)
                        {
                          if (profileIndex == -1 || profileIndex == j)
                            Console.WriteLine("\t{0}: {1}", j, actLimit.Profiles[j].MakeMachineProfile().GetComparableHash(firstOnly));
                        }
                      }
                    }
                  }
                }
                else
                  CommandLine.ReportError(SR.GetString("M_MissingLicense"), "mp");
              }
              else
              {
                profile = ZaltaVex.Licensing.v3.MachineProfile.GetDefaultProfile();
                Console.WriteLine(profile.GetComparableHash(firstOnly));
              }
            }
          }
          else if (_machineUnlockCode != null)
          {
            if (_keyFile == null)
              CommandLine.ReportError(SR.GetString("M_NeedKey"));
            else
            {
              LicenseKey key = new LicenseKey(_keyFile);

              LicenseFile licenses;
              int ordinal;
              if (ParseLicenseOption(out licenses, out ordinal))
              {
                // Unlock codes need one specific license, so a license file given without an
                // ordinal or id is an error.
                if (ordinal == -1)
                  CommandLine.ReportError(SR.GetString("M_NeedLicense"));
                else
                {
                  SecureLicense license = licenses.Licenses[ordinal];
                  // A license that can unlock by serial requires the third value.
                  if (license.CanUnlockBySerial && _machineUnlockCode[2] == null)
                    CommandLine.ReportError(SR.GetString("M_NeedSerialNumber"));
                  else
                  {
                    // The reference must be an integer; a bad value throws to the outer catch.
                    int reference = int.Parse(_machineUnlockCode[1]);

                    if (license.IsStillEncrypted)
                      key.DecryptLicense(license);
                    // One activation code is printed for each ActivationLimit found, each using
                    // that limit's own code algorithm and DateTime.MinValue as expiry.
                    Limit[] limits = license.Limits.FindLimitsByType(typeof(ActivationLimit), true);
                    foreach(Limit limit in limits)
                    {
                      ActivationLimit actLimit = (ActivationLimit)limit;
                      Console.WriteLine(key.MakeActivationCode(license.SerialNumberInfo.Prefix, _machineUnlockCode[2], _machineUnlockCode[0], reference, DateTime.MinValue, license.SerialNumberInfo.CharacterSet, actLimit.CodeAlgorithm));
                    }
                  }
                }
              }
            }
          }
          else if (_developerMode)
          {
            // Prints a sample configuration whose developerMode attribute carries an encoded
            // expiry.
            string text = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
<configuration>
  <!-- Modiy configSections to contain licenseManagement -->
  <configSections>
    <section name=""licenseManagement"" 
             type=""ZaltaVex.Licensing.Management.v3.LicensingSectionHandler,ZaltaVex.Licensing.Management.v3"" />
  </configSections>

  <!-- Add or modify licenseManagement entry to contain the developerMode attribute -->
  <licenseManagement developerMode=""{0}"" />
</configuration>";
            // The value is the tick count of local time five days ahead, turned into bytes by
            // BitConverter and encoded by ByteToString with the given character set.
            DateTime expires = DateTime.Now;
            expires = expires.AddDays(5);
            Console.WriteLine(text, SharedToolbox.ByteToString(BitConverter.GetBytes(expires.Ticks), "U9VWT2FG3Q7RS0AC1DEYMNX6P8HJ4KL5")); // don't localize
          }
          else
            _help = true;

          // When no command matched, _help was set and nothing is copied; otherwise the buffered
          // output becomes the clipboard text.
          if (!_help)
          {
            if (_clipboard)
            {
              clipboardData = new DataObject(DataFormats.Text, sw.ToString().Trim());
              // Passing true keeps the data on the clipboard after the process exits.
              System.Windows.Forms.Clipboard.SetDataObject(clipboardData, true);
            }
          }
        }
      }
      catch(Exception ex)
      {
        // Any exception from a command becomes a reported error, so ShowErrorOrUsage still prints
        // it and decides the exit code.
        CommandLine.ReportError(ex.ToString());
      }

      // return errors
      return CommandLine.ShowErrorOrUsage(this, _help, 80, UsageFormat.Full);
    }

    /// <summary>
    /// Loads the file named by /license and resolves entry 1 to a zero-based index, leaving -1 when
    /// no license was named. It returns false after reporting an error when the option or file is
    /// missing, the id is unknown, or the index is too large. With three licenses, 1 picks the
    /// second, 3 is rejected, and a non-numeric value is looked up as a license id.
    /// </summary>
    private bool ParseLicenseOption(out LicenseFile licenseFile, out int ordinal)
    {
      licenseFile = null;
      ordinal = -1;
      if (_license == null || _license[0] == null)
      {
        CommandLine.ReportError(SR.GetString("M_NeedLicense"));
        return false;
      }
      if (!File.Exists(_license[0]))
      {
        CommandLine.ReportError(SR.GetString("M_LicenseDoesNotExist", _license[0]));
        return false;
      }
      licenseFile = new LicenseFile();
      licenseFile.Load(_license[0]);
      
      // Ordinal resolution runs only when no error has been recorded so far.
      if (!CommandLine.HasErrors)
      {
        if (_license[1] != null)
        {
          try
          {
            ordinal = int.Parse(_license[1]);
          }
          catch
          {
            ordinal = licenseFile.Licenses.IndexOf(_license[1]);
            if (ordinal == -1)
            {
              CommandLine.ReportError(SR.GetString("M_MissingLicense"));
              return false;
            }
          }
          if (ordinal >= licenseFile.Licenses.Count)
          {
            CommandLine.ReportError(SR.GetString("M_LicenseDoesNotExist", _license[1]));
            return false;
          }
        }
      }
      return true;
    }
  }
}

/*
 * Defines the concrete limit types a license can hold. Each is a Limit or ExtendableLimit subclass
 * that keeps plain settings in fields with default values. Each setter stores the value unchecked
 * and then calls OnChanged with the property's name. Owned collections and objects are created in
 * the constructor, passed through Watch with the name of the property that exposes them, and held
 * in readonly fields, so callers edit their contents in place and never replace them. Several
 * types override SummaryText to build a short text from their main setting.
 */
using System;
using System.ComponentModel;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// Every limit type here carries this attribute with an editor name, an embedded icon resource
	/// path and a group name. The groups used are General, Network and Activation.
	/// </summary>
	[LimitEditor("ActivationLimitEditor", "ZaltaVex.Licensing.v3.Icons.Activation.png", "Activation")]
	public class ActivationLimit : Limit, IServerLimit
	{
		bool _canActivateByCode = true;
		/// <summary>
		/// The name passed to OnChanged is a literal that matches the property, so renaming a
		/// property means changing this string too. The same holds for every setter below.
		/// </summary>
		public bool CanActivateByCode { get { return _canActivateByCode; } set { _canActivateByCode = value; OnChanged("CanActivateByCode"); } }
		bool _canDeactivate = true;
		public bool CanDeactivate { get { return _canDeactivate; } set { _canDeactivate = value; OnChanged("CanDeactivate"); } }
		CodeAlgorithm _codeAlgorithm;
		public CodeAlgorithm CodeAlgorithm { get { return _codeAlgorithm; } set { _codeAlgorithm = value; OnChanged("CodeAlgorithm"); } }
		string _logoResource;
		public string LogoResource { get { return _logoResource; } set { _logoResource = value; OnChanged("LogoResource"); } }
		string _customForm;
		public string CustomForm { get { return _customForm; } set { _customForm = value; OnChanged("CustomForm"); } }

		readonly UriCollection _servers;
		readonly ActivationProfileCollection _profiles;
		/// <summary>
		/// Both collections are made here, not in field initializers, and passed to Watch under the
		/// names Servers and Profiles. The readonly fields keep those same instances for the life
		/// of the limit.
		/// </summary>
		public ActivationLimit() { _servers = Watch(new UriCollection(), "Servers"); _profiles = Watch(new ActivationProfileCollection(), "Profiles"); }
		public UriCollection Servers { get { return _servers; } }
		public ActivationProfileCollection Profiles { get { return _profiles; } }
		/// <summary>
		/// Counts profiles only, so two profiles give "2 profile(s)". Servers do not appear in the
		/// summary.
		/// </summary>
		public override string SummaryText { get { return _profiles.Count + " profile(s)"; } }
	}

	[LimitEditor("ApplicationLimitEditor", "ZaltaVex.Licensing.v3.Icons.Application.png", "General")]
	public class ApplicationLimit : Limit
	{
		/// <summary>
		/// A new limit allows one instance. SummaryText shows just this number, for example "1".
		/// </summary>
		int _allowedInstances = 1;
		public int AllowedInstances { get { return _allowedInstances; } set { _allowedInstances = value; OnChanged("AllowedInstances"); } }

		public override string SummaryText { get { return AllowedInstances.ToString(); } }
	}

	[LimitEditor("BetaLimitEditor", "ZaltaVex.Licensing.v3.Icons.Beta.png", "General")]
	public class BetaLimit : Limit
	{
		/// <summary>
		/// Computed when each instance is created. DateTime.Today has no time part, so a limit made
		/// today expires at midnight 90 days from now.
		/// </summary>
		DateTime _expires = DateTime.Today.AddDays(90);
		public DateTime Expires { get { return _expires; } set { _expires = value; OnChanged("Expires"); } }
		bool _browseUpdate = true;
		public bool BrowseUpdate { get { return _browseUpdate; } set { _browseUpdate = value; OnChanged("BrowseUpdate"); } }
		string _message;
		public string Message { get { return _message; } set { _message = value; OnChanged("Message"); } }
		bool _shouldShowForm = true;
		public bool ShouldShowForm { get { return _shouldShowForm; } set { _shouldShowForm = value; OnChanged("ShouldShowForm"); } }
		string _updateUrl;
		public string UpdateUrl { get { return _updateUrl; } set { _updateUrl = value; OnChanged("UpdateUrl"); } }
		string _logoResource;
		public string LogoResource { get { return _logoResource; } set { _logoResource = value; OnChanged("LogoResource"); } }
		string _customForm;
		public string CustomForm { get { return _customForm; } set { _customForm = value; OnChanged("CustomForm"); } }

	}

	[LimitEditor("DesignOrRuntimeLimitEditor", "ZaltaVex.Licensing.v3.Icons.DesignOrRuntime.png", "General")]
	public class DesignOrRuntimeLimit : Limit
	{
		bool _dotNetCommandIsHost = false;
		public bool DotNetCommandIsHost { get { return _dotNetCommandIsHost; } set { _dotNetCommandIsHost = value; OnChanged("DotNetCommandIsHost"); } }

		readonly UriCollection _hostNames;
		/// <summary>
		/// Same pattern as ActivationLimit: the collection is created here and passed to Watch
		/// under "HostNames".
		/// </summary>
		public DesignOrRuntimeLimit() { _hostNames = Watch(new UriCollection(), "HostNames"); }
		public UriCollection HostNames { get { return _hostNames; } }
	}

	[LimitEditor("DomainNameLimitEditor", "ZaltaVex.Licensing.v3.Icons.DomainName.png", "General")]
	public class DomainNameLimit : Limit
	{

		readonly UriCollection _domains;
		public DomainNameLimit() { _domains = Watch(new UriCollection(), "Domains"); }
		public UriCollection Domains { get { return _domains; } }
		/// <summary>
		/// The summary is whatever UriCollection.ToString returns for the domain list.
		/// </summary>
		public override string SummaryText { get { return _domains.ToString(); } }
	}

	[LimitEditor("FloatingLimitEditor", "ZaltaVex.Licensing.v3.Icons.Floating.png", "Network")]
	public class FloatingLimit : Limit
	{
		/// <summary>
		/// With the default of one machine, SummaryText reads "1 machine(s)".
		/// </summary>
		int _machines = 1;
		public int Machines { get { return _machines; } set { _machines = value; OnChanged("Machines"); } }
		int _port = 8101;
		public int Port { get { return _port; } set { _port = value; OnChanged("Port"); } }
		int _checkTimeout = 30;
		public int CheckTimeout { get { return _checkTimeout; } set { _checkTimeout = value; OnChanged("CheckTimeout"); } }
		bool _delayValidation = false;
		public bool DelayValidation { get { return _delayValidation; } set { _delayValidation = value; OnChanged("DelayValidation"); } }
		bool _isolateBySerialNumber = false;
		public bool IsolateBySerialNumber { get { return _isolateBySerialNumber; } set { _isolateBySerialNumber = value; OnChanged("IsolateBySerialNumber"); } }
		string _isolationKey;
		public string IsolationKey { get { return _isolationKey; } set { _isolationKey = value; OnChanged("IsolationKey"); } }
		int _remoteUseTimout = 60;
		public int RemoteUseTimout { get { return _remoteUseTimout; } set { _remoteUseTimout = value; OnChanged("RemoteUseTimout"); } }
		bool _skipDelayedIfPending = false;
		public bool SkipDelayedIfPending { get { return _skipDelayedIfPending; } set { _skipDelayedIfPending = value; OnChanged("SkipDelayedIfPending"); } }

		public override string SummaryText { get { return Machines + " machine(s)"; } }
	}

	[LimitEditor("HtmlLimitEditor", "ZaltaVex.Licensing.v3.Icons.HtmlBranded.png", "General")]
	public class HtmlBrandedLimit : Limit
	{
		string _html;
		/// <summary>
		/// Html and HtmlLocation are independent; setting one leaves the other untouched.
		/// </summary>
		public string Html { get { return _html; } set { _html = value; OnChanged("Html"); } }
		string _htmlLocation;
		public string HtmlLocation { get { return _htmlLocation; } set { _htmlLocation = value; OnChanged("HtmlLocation"); } }

		/// <summary>The names of the variables an HTML template can use.</summary>
		public static readonly string[] TemplateVariables = new string[] { "LicenseId", "SerialNumber", "Type", "Username", "Organization", "BaseUrl" };

		/// <summary>
		/// The values of TemplateVariables for the license of context.
		/// </summary>
		public string[] MakeTemplateVariables(SecureLicenseContext context, string baseUrl, bool htmlEncode)
		{
			// A null context and a context without a license both take the first branch.
			SecureLicense license = context == null ? null : context.License;
			// Without a license, only the last slot, BaseUrl, gets a value and the five license
			// slots stay null. The array length always matches TemplateVariables.
			string[] values = license == null ? new string[] { null, null, null, null, null, baseUrl }
				: new string[] { license.LicenseId, license.SerialNumber, license.Type, license.Username, license.Organization, baseUrl };
			// Encoding replaces the values in this new array, baseUrl included. Nothing outside
			// the returned array is touched.
			if (htmlEncode)
				for (int i = 0; i < values.Length; i++) values[i] = System.Web.HttpUtility.HtmlEncode(values[i]);
			return values;
		}
	}

	[LimitEditor("IPAddressLimitEditor", "ZaltaVex.Licensing.v3.Icons.IPAddress.png", "Network")]
	public class IPAddressLimit : Limit
	{

		readonly IPRangeCollection _ranges;
		public IPAddressLimit() { _ranges = Watch(new IPRangeCollection(), "Ranges"); }
		public IPRangeCollection Ranges { get { return _ranges; } }
	}

	/// <summary>
	/// Like ActivationLimit and RegistrationLimit, this type implements IServerLimit and exposes
	/// its own Servers list.
	/// </summary>
	[LimitEditor("LicenseServerLimitEditor", "ZaltaVex.Licensing.v3.Icons.LicenseServer.png", "Network")]
	public class LicenseServerLimit : Limit, IServerLimit
	{
		int _allowedFailures = 0;
		public int AllowedFailures { get { return _allowedFailures; } set { _allowedFailures = value; OnChanged("AllowedFailures"); } }
		int _cachePeriodLength = 0;
		public int CachePeriodLength { get { return _cachePeriodLength; } set { _cachePeriodLength = value; OnChanged("CachePeriodLength"); } }
		bool _delayValidation = false;
		public bool DelayValidation { get { return _delayValidation; } set { _delayValidation = value; OnChanged("DelayValidation"); } }
		bool _isPeriodic = false;
		public bool IsPeriodic { get { return _isPeriodic; } set { _isPeriodic = value; OnChanged("IsPeriodic"); } }
		bool _skipDelayedIfPending = false;
		public bool SkipDelayedIfPending { get { return _skipDelayedIfPending; } set { _skipDelayedIfPending = value; OnChanged("SkipDelayedIfPending"); } }

		readonly UriCollection _servers;
		public LicenseServerLimit() { _servers = Watch(new UriCollection(), "Servers"); }
		public UriCollection Servers { get { return _servers; } }
		/// <summary>
		/// The summary is whatever UriCollection.ToString returns for the server list.
		/// </summary>
		public override string SummaryText { get { return _servers.ToString(); } }
	}

	[LimitEditor("OrLimitEditor", "ZaltaVex.Licensing.v3.Icons.Or.png", "General")]
	public class OrLimit : Limit
	{
		/// <summary>
		/// OrLimit adds no collection of its own. Its alternatives sit in the Limits collection
		/// that every limit carries, which LimitCollection walks for lookups.
		/// </summary>
		bool _checkLastValidFirst = false;
		public bool CheckLastValidFirst { get { return _checkLastValidFirst; } set { _checkLastValidFirst = value; OnChanged("CheckLastValidFirst"); } }

	}

	[LimitEditor("OSLimitEditor", "ZaltaVex.Licensing.v3.Icons.OS.png", "General")]
	public class OSLimit : Limit
	{

		readonly OSRecordCollection _allowed, _restricted;
		/// <summary>
		/// Two separate lists of the same type, each passed to Watch under its own property name.
		/// </summary>
		public OSLimit() { _allowed = Watch(new OSRecordCollection(), "AllowedOSList"); _restricted = Watch(new OSRecordCollection(), "RestrictedOSList"); }
		public OSRecordCollection AllowedOSList { get { return _allowed; } }
		public OSRecordCollection RestrictedOSList { get { return _restricted; } }
	}

	[LimitEditor("PublisherLimitEditor", "ZaltaVex.Licensing.v3.Icons.Publisher.png", "General")]
	public class PublisherLimit : Limit
	{
		bool _checkOnce = true;
		public bool CheckOnce { get { return _checkOnce; } set { _checkOnce = value; OnChanged("CheckOnce"); } }
		bool _forceStrongNameVerification = false;
		public bool ForceStrongNameVerification { get { return _forceStrongNameVerification; } set { _forceStrongNameVerification = value; OnChanged("ForceStrongNameVerification"); } }
		string _publicKeyToken;
		/// <summary>
		/// Kept as a plain string. The setter does no format check.
		/// </summary>
		public string PublicKeyToken { get { return _publicKeyToken; } set { _publicKeyToken = value; OnChanged("PublicKeyToken"); } }
		string _publisherName;
		public string PublisherName { get { return _publisherName; } set { _publisherName = value; OnChanged("PublisherName"); } }

	}

	[LimitEditor("RegistrationLimitEditor", "ZaltaVex.Licensing.v3.Icons.Registration.png", "General")]
	public class RegistrationLimit : Limit, IServerLimit
	{
		/// <summary>
		/// A new registration limit shows its form automatically but is not mandatory and cannot
		/// skip the server.
		/// </summary>
		bool _autoShowForm = true;
		public bool AutoShowForm { get { return _autoShowForm; } set { _autoShowForm = value; OnChanged("AutoShowForm"); } }
		bool _canSkipServer = false;
		public bool CanSkipServer { get { return _canSkipServer; } set { _canSkipServer = value; OnChanged("CanSkipServer"); } }
		string _followUpUrl;
		public string FollowUpUrl { get { return _followUpUrl; } set { _followUpUrl = value; OnChanged("FollowUpUrl"); } }
		bool _isMandatory = false;
		public bool IsMandatory { get { return _isMandatory; } set { _isMandatory = value; OnChanged("IsMandatory"); } }
		bool _isRegistered = false;
		public bool IsRegistered { get { return _isRegistered; } set { _isRegistered = value; OnChanged("IsRegistered"); } }
		/// <summary>
		/// MinValue is the starting reminder time and lies before any real date.
		/// </summary>
		DateTime _nextReminder = DateTime.MinValue;
		public DateTime NextReminder { get { return _nextReminder; } set { _nextReminder = value; OnChanged("NextReminder"); } }
		string _privacyPolicyAddress;
		public string PrivacyPolicyAddress { get { return _privacyPolicyAddress; } set { _privacyPolicyAddress = value; OnChanged("PrivacyPolicyAddress"); } }
		string _purchaseUrl;
		public string PurchaseUrl { get { return _purchaseUrl; } set { _purchaseUrl = value; OnChanged("PurchaseUrl"); } }
		int _reminderPeriod = 7;
		public int ReminderPeriod { get { return _reminderPeriod; } set { _reminderPeriod = value; OnChanged("ReminderPeriod"); } }
		string _serialNumberMask;
		public string SerialNumberMask { get { return _serialNumberMask; } set { _serialNumberMask = value; OnChanged("SerialNumberMask"); } }
		bool _showActivationOption = false;
		public bool ShowActivationOption { get { return _showActivationOption; } set { _showActivationOption = value; OnChanged("ShowActivationOption"); } }
		string _logoResource;
		public string LogoResource { get { return _logoResource; } set { _logoResource = value; OnChanged("LogoResource"); } }
		string _customForm;
		public string CustomForm { get { return _customForm; } set { _customForm = value; OnChanged("CustomForm"); } }

		readonly UriCollection _servers;
		readonly CustomRegistrationFieldCollection _customFields;
		readonly UriCollection _requiredFields;
		/// <summary>
		/// Three owned collections: the server list, the custom field definitions and the required
		/// field names. The required names are held in a UriCollection, like the servers.
		/// </summary>
		public RegistrationLimit() { _servers = Watch(new UriCollection(), "Servers"); _customFields = Watch(new CustomRegistrationFieldCollection(), "CustomFields"); _requiredFields = Watch(new UriCollection(), "RequiredFields"); }
		public UriCollection Servers { get { return _servers; } }
		public CustomRegistrationFieldCollection CustomFields { get { return _customFields; } }
		/// <summary>The names of the fields the user must fill in.</summary>
		public UriCollection RequiredFields { get { return _requiredFields; } }
	}

	[LimitEditor("ScriptLimitEditor", "ZaltaVex.Licensing.v3.Icons.Script.png", "General")]
	public class ScriptLimit : Limit
	{
		/// <summary>
		/// A new script limit starts with Language "C#" and with ShouldPreCompile set to true.
		/// </summary>
		string _language = "C#";
		public string Language { get { return _language; } set { _language = value; OnChanged("Language"); } }
		string _validateScript;
		public string ValidateScript { get { return _validateScript; } set { _validateScript = value; OnChanged("ValidateScript"); } }
		string _grantedScript;
		public string GrantedScript { get { return _grantedScript; } set { _grantedScript = value; OnChanged("GrantedScript"); } }
		bool _shouldPreCompile = true;
		public bool ShouldPreCompile { get { return _shouldPreCompile; } set { _shouldPreCompile = value; OnChanged("ShouldPreCompile"); } }

		readonly Bag _properties;
		/// <summary>
		/// The Bag is passed to Watch just like the collections of other limits.
		/// </summary>
		public ScriptLimit() { _properties = Watch(new Bag(), "Properties"); }
		public Bag Properties { get { return _properties; } }
	}

	[LimitEditor("ServiceLimitEditor", "ZaltaVex.Licensing.v3.Icons.Service.png", "General")]
	public class ServiceLimit : Limit
	{
		/// <summary>
		/// Here Allowed is a bool, while SessionsLimit.Allowed below is an int count. The same
		/// property name carries different types.
		/// </summary>
		bool _allowed = true;
		public bool Allowed { get { return _allowed; } set { _allowed = value; OnChanged("Allowed"); } }

		readonly UriCollection _serviceNames;
		public ServiceLimit() { _serviceNames = Watch(new UriCollection(), "ServiceNames"); }
		public UriCollection ServiceNames { get { return _serviceNames; } }
	}

	[LimitEditor("SessionsLimitEditor", "ZaltaVex.Licensing.v3.Icons.Sessions.png", "Network")]
	public class SessionsLimit : Limit
	{
		int _allowed = 1;
		public int Allowed { get { return _allowed; } set { _allowed = value; OnChanged("Allowed"); } }
		int _timeout = 20;
		public int Timeout { get { return _timeout; } set { _timeout = value; OnChanged("Timeout"); } }

		/// <summary>
		/// Shows only the allowed count, "1" for a new limit. Timeout does not appear.
		/// </summary>
		public override string SummaryText { get { return Allowed.ToString(); } }
	}

	[LimitEditor("SplashLimitEditor", "ZaltaVex.Licensing.v3.Icons.Splash.png", "General")]
	public class SplashLimit : Limit
	{
		/// <summary>
		/// A new splash limit has no continue delay and shows once.
		/// </summary>
		int _continueDelay = 0;
		public int ContinueDelay { get { return _continueDelay; } set { _continueDelay = value; OnChanged("ContinueDelay"); } }
		bool _showFirstTimeOnly = false;
		public bool ShowFirstTimeOnly { get { return _showFirstTimeOnly; } set { _showFirstTimeOnly = value; OnChanged("ShowFirstTimeOnly"); } }
		bool _showOnce = true;
		public bool ShowOnce { get { return _showOnce; } set { _showOnce = value; OnChanged("ShowOnce"); } }
		string _splashResource;
		public string SplashResource { get { return _splashResource; } set { _splashResource = value; OnChanged("SplashResource"); } }
		string _logoResource;
		public string LogoResource { get { return _logoResource; } set { _logoResource = value; OnChanged("LogoResource"); } }
		string _customForm;
		public string CustomForm { get { return _customForm; } set { _customForm = value; OnChanged("CustomForm"); } }

	}

	[LimitEditor("TimeLimitEditor", "ZaltaVex.Licensing.v3.Icons.Time.png", "General")]
	public class TimeLimit : ExtendableLimit
	{
		/// <summary>
		/// Until set, this is Days, the first TimeLimitType member.
		/// </summary>
		TimeLimitType _timeLimitType;
		public TimeLimitType TimeLimitType { get { return _timeLimitType; } set { _timeLimitType = value; OnChanged("TimeLimitType"); } }
		/// <summary>
		/// Like BetaLimit.Expires, this is fixed when the instance is created: today plus 30 days.
		/// </summary>
		DateTime _absoluteDate = DateTime.Today.AddDays(30);
		public DateTime AbsoluteDate { get { return _absoluteDate; } set { _absoluteDate = value; OnChanged("AbsoluteDate"); } }
		/// <summary>
		/// Stored in seconds, as TimeInDays shows by dividing by 86400. The default 30 * 86400 =
		/// 2592000 reads back as 30 days.
		/// </summary>
		int _time = 30 * 86400;
		public int Time { get { return _time; } set { _time = value; OnChanged("Time"); } }
		int _maxTime = 0;
		public int MaxTime { get { return _maxTime; } set { _maxTime = value; OnChanged("MaxTime"); } }

		/// <summary>Time in whole days.</summary>
		[System.Xml.Serialization.XmlIgnore]
		public int TimeInDays { get { return Time / 86400; } set { Time = value * 86400; } }
		/// <summary>
		/// Only AbsoluteDate shows a date; Days and Session both show whole days from TimeInDays.
		/// Integer division truncates, so Time 100000 shows "1 day(s)". The TimeInDays setter
		/// multiplies by 86400 as an int, so values above 24855 days do not fit.
		/// </summary>
		public override string SummaryText { get { return TimeLimitType == TimeLimitType.AbsoluteDate ? AbsoluteDate.ToShortDateString() : TimeInDays + " day(s)"; } }
	}

	[LimitEditor("TimeServerLimitEditor", "ZaltaVex.Licensing.v3.Icons.TimeServer.png", "Network")]
	public class TimeServerLimit : Limit
	{
		int _allowedDifference = 86400;
		public int AllowedDifference { get { return _allowedDifference; } set { _allowedDifference = value; OnChanged("AllowedDifference"); } }

		readonly UriCollection _addresses;
		/// <summary>
		/// Same pattern: the address list is created here and passed to Watch under "Addresses".
		/// </summary>
		public TimeServerLimit() { _addresses = Watch(new UriCollection(), "Addresses"); }
		public UriCollection Addresses { get { return _addresses; } }
	}

	[LimitEditor("TrialLimitEditor", "ZaltaVex.Licensing.v3.Icons.Trial.png", "General")]
	public class TrialLimit : ExtendableLimit
	{
		/// <summary>
		/// TrialLimit shares the ExtendableLimit base with TimeLimit and UseLimit.
		/// </summary>
		string _bitmapResource;
		public string BitmapResource { get { return _bitmapResource; } set { _bitmapResource = value; OnChanged("BitmapResource"); } }
		int _continueDelay = 0;
		public int ContinueDelay { get { return _continueDelay; } set { _continueDelay = value; OnChanged("ContinueDelay"); } }
		bool _dontShowIfFormAlreadyShown = false;
		public bool DontShowIfFormAlreadyShown { get { return _dontShowIfFormAlreadyShown; } set { _dontShowIfFormAlreadyShown = value; OnChanged("DontShowIfFormAlreadyShown"); } }
		bool _hideExtendButton = false;
		public bool HideExtendButton { get { return _hideExtendButton; } set { _hideExtendButton = value; OnChanged("HideExtendButton"); } }
		string _infoResource;
		public string InfoResource { get { return _infoResource; } set { _infoResource = value; OnChanged("InfoResource"); } }
		string _purchaseUrl;
		public string PurchaseUrl { get { return _purchaseUrl; } set { _purchaseUrl = value; OnChanged("PurchaseUrl"); } }
		bool _shouldShowForm = true;
		public bool ShouldShowForm { get { return _shouldShowForm; } set { _shouldShowForm = value; OnChanged("ShouldShowForm"); } }
		/// <summary>
		/// ShowOnce starts false here, whereas SplashLimit.ShowOnce starts true.
		/// </summary>
		bool _showOnce = false;
		public bool ShowOnce { get { return _showOnce; } set { _showOnce = value; OnChanged("ShowOnce"); } }
		bool _showRegisterIfAvailable = true;
		public bool ShowRegisterIfAvailable { get { return _showRegisterIfAvailable; } set { _showRegisterIfAvailable = value; OnChanged("ShowRegisterIfAvailable"); } }
		string _terms;
		public string Terms { get { return _terms; } set { _terms = value; OnChanged("Terms"); } }
		string _logoResource;
		public string LogoResource { get { return _logoResource; } set { _logoResource = value; OnChanged("LogoResource"); } }
		string _customForm;
		public string CustomForm { get { return _customForm; } set { _customForm = value; OnChanged("CustomForm"); } }
	}

	[LimitEditor("UpgradeLimitEditor", "ZaltaVex.Licensing.v3.Icons.Upgrade.png", "General")]
	public class UpgradeLimit : Limit
	{
		bool _originalUsedExtensions = false;
		public bool OriginalUsedExtensions { get { return _originalUsedExtensions; } set { _originalUsedExtensions = value; OnChanged("OriginalUsedExtensions"); } }
		string _serialNumber;
		public string SerialNumber { get { return _serialNumber; } set { _serialNumber = value; OnChanged("SerialNumber"); } }
		string _serialNumberMask;
		public string SerialNumberMask { get { return _serialNumberMask; } set { _serialNumberMask = value; OnChanged("SerialNumberMask"); } }

		readonly SerialNumberInfo _serialNumberInfo;
		/// <summary>
		/// SerialNumberInfo is created once and passed to Watch like a collection. The property has
		/// no setter, so its contents are edited in place.
		/// </summary>
		public UpgradeLimit() { _serialNumberInfo = Watch(new SerialNumberInfo(), "SerialNumberInfo"); }
		/// <summary>The serial number rules of the license being upgraded from.</summary>
		public SerialNumberInfo SerialNumberInfo { get { return _serialNumberInfo; } }
	}

	[LimitEditor("UseLimitEditor", "ZaltaVex.Licensing.v3.Icons.Use.png", "General")]
	public class UseLimit : ExtendableLimit
	{
		UseLimitType _useLimitType;
		/// <summary>
		/// Until set, this is Runs, the first UseLimitType member.
		/// </summary>
		public UseLimitType UseLimitType { get { return _useLimitType; } set { _useLimitType = value; OnChanged("UseLimitType"); } }
		int _maxUses = 10;
		public int MaxUses { get { return _maxUses; } set { _maxUses = value; OnChanged("MaxUses"); } }
		int _uses = 0;
		/// <summary>
		/// Uses starts at 0 and is stored like any other setting; nothing here compares it with
		/// MaxUses.
		/// </summary>
		public int Uses { get { return _uses; } set { _uses = value; OnChanged("Uses"); } }
		bool _allowUseRemove = false;
		public bool AllowUseRemove { get { return _allowUseRemove; } set { _allowUseRemove = value; OnChanged("AllowUseRemove"); } }
		bool _autoUseOnValidate = true;
		public bool AutoUseOnValidate { get { return _autoUseOnValidate; } set { _autoUseOnValidate = value; OnChanged("AutoUseOnValidate"); } }
		bool _autoUseOncePerSession = true;
		public bool AutoUseOncePerSession { get { return _autoUseOncePerSession; } set { _autoUseOncePerSession = value; OnChanged("AutoUseOncePerSession"); } }

		/// <summary>
		/// Shows the cap, not what is used or left: MaxUses 10 gives "10 use(s)" whatever Uses
		/// holds.
		/// </summary>
		public override string SummaryText { get { return MaxUses + " use(s)"; } }
	}

	[LimitEditor("VersionLimitEditor", "ZaltaVex.Licensing.v3.Icons.Version.png", "General")]
	public class VersionLimit : Limit
	{
		string _minimum;
		public string Minimum { get { return _minimum; } set { _minimum = value; OnChanged("Minimum"); } }
		string _maximum;
		public string Maximum { get { return _maximum; } set { _maximum = value; OnChanged("Maximum"); } }

		/// <summary>
		/// Only null becomes "*". Minimum "1.0" with a null Maximum gives "1.0 - *", while an empty
		/// string stays empty and gives "1.0 - ". The versions are strings and are not parsed here.
		/// </summary>
		public override string SummaryText { get { return (Minimum ?? "*") + " - " + (Maximum ?? "*"); } }
	}

}

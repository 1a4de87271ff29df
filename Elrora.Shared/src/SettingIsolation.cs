using System;

namespace Elrora.Shared
{
	/// <summary>
	/// The levels at which a setting can be stored. Values are single bits, so several levels can
	/// be combined and tested with a mask.
	/// </summary>
	[Flags]
	public enum SettingIsolation
	{
		/// <summary>No level is known; a retrieved setting then takes its source's level.</summary>
		Unknown = 0,
		/// <summary>No level at all. Lookups reject it, since it can match nothing.</summary>
		None = 0,
		/// <summary>The defaults written in the settings schema.</summary>
		BuiltIn = 0x0001,
		/// <summary>The application's configuration file.</summary>
		Config = 0x0002,
		/// <summary>Settings shared by the whole application installation.</summary>
		Application = 0x0004,
		/// <summary>Settings shared by all users of the machine.</summary>
		AllUsers = 0x0008,
		/// <summary>Settings of the current user on this machine.</summary>
		User = 0x0010,
		/// <summary>Settings of the current user that follow the user between machines.</summary>
		Roaming = 0x0020,
		/// <summary>Settings given when the application starts, such as on its command line.</summary>
		ApplicationStartup = 0x0040,
		/// <summary>Every level.</summary>
		All = BuiltIn | Config | Application | AllUsers | User | Roaming | ApplicationStartup
	}
}

/*
 * Exposes application settings as static properties backed by SettingsManager.Application, caching
 * each value after its first read. The outer class's static constructor turns on ThrowOnError and
 * PersistChanges and merges this assembly's settings, and the nested Shared class makes that run
 * before it reads any setting. A SourceChanged event clears the cached values, so the next get
 * reads them again.
 */
using System;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using System.Security;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;

namespace Elrora.Shared
{
	public class Settings
	{
		static Settings()
		{
			Elrora.Shared.Settings.ThrowOnError = true;
			Elrora.Shared.Settings.PersistChanges = true;
			SettingsManager.Application.Merge(typeof(Settings).Assembly);
			SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
		}

		public class Shared
		{
			static Shared()
			{
				// -1 marks a value not yet read; after a read, only 1 counts as true.
				_logFolder = -1;
				// Calling a static method runs the static constructor of Settings first, so the
				// merge and the flags are in place.
				Settings._Touch();
				SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
			}

			private static void HandleSourceChanged(object sender, EventArgs e)
			{
				_logFolder = -1;
				_key = null;
			}

			private static int _logFolder;
			public static bool LogFolder
			{
				get
				{
					if (_logFolder == -1)
					{
						_logFolder = SettingsManager.Application.GetBooleanAsInt("Shared\\@logFolder", null);
					}
					return _logFolder == 1;
				}

				set
				{
					Monitor.Enter(typeof(Settings));
					try
					{
						_logFolder = SettingsManager.Application.SetBooleanAsInt("Shared\\@logFolder", null, value, Elrora.Shared.Settings.ThrowOnError, Elrora.Shared.Settings.PersistChanges);
					}
					finally
					{
						Monitor.Exit(typeof(Settings));
					}
				}
			}

			private static string _key;
			public static string Key
			{
				get
				{
					if (_key == null)
					{
						_key = (string)SettingsManager.Application.GetSetting("Shared\\@key", null);
					}
					return _key;
				}

				set
				{
					// Setters take a lock on typeof(Settings). The cached value always changes,
					// but it is written through only when PersistChanges is set.
					Monitor.Enter(typeof(Settings));
					try
					{
						_key = value;
						if (Elrora.Shared.Settings.PersistChanges)
						{
							SettingsManager.Application.SetSetting("Shared\\@key", null, value, Elrora.Shared.Settings.ThrowOnError);
						}
					}
					finally
					{
						Monitor.Exit(typeof(Settings));
					}
				}
			}

		}

		public static bool ThrowOnError;

		public static bool PersistChanges;

		static void _Touch()
		{
		}

		private static void HandleSourceChanged(object sender, EventArgs e)
		{
		}
	}
}

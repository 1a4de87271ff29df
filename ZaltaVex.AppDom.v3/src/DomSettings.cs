using System;
using System.ComponentModel;

using Elrora.Shared;

namespace ZaltaVex.AppDom.v3 {
	/// <summary>
	/// Type-safe wrapper around the DomSettings.config embedded resource.
	/// </summary>
	public class DomSettings {
		public static bool ThrowOnError = true;
		public static bool PersistChanges = true;

		/// <summary>
		/// Merges this assembly's embedded settings into the application settings before any nested
		/// type reads them; the nested static constructors call _Touch so this runs first.
		/// </summary>
		static DomSettings() {
			SettingsManager.Application.Merge(typeof(DomSettings).Assembly);
			SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
		}

		private static void HandleSourceChanged(object sender, EventArgs e) {
		}

		private static void _Touch() { 
		}

		public class Dom {
			private static ComponentsWrapper _Components;
			static Dom() {
				_Components = new ComponentsWrapper();
				// Calling into the outer class forces its static constructor, so the embedded
				// settings are merged before Components is first used.
				DomSettings._Touch();
				SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
			}

			private static void HandleSourceChanged(object sender, EventArgs e) {
			}

			/// <summary>
			/// The Components collection contains all of the Component elements. To access named members, 
			/// use the indexer syntax:
			/// <code>
			/// string value = DomSettings.Dom.Components["name"];
			/// </code>
			/// To enumerate available members, use the foreach operator:
			/// <code>
			/// foreach (string name in DomSettings.Dom.Components) {
			///		Console.WriteLine(name);
			/// }
			/// </code>
			/// To add a new member, use the overloaded Add method. To remove a member, use the standard loop 
			/// syntax with the overloaded Remove method:
			/// <code>
			/// DomSettings.Dom.Components.Add("name", value);
			/// foreach (string name in DomSettings.Dom.Components) {
			///		if (name == "name") {
			///			DomSettings.Dom.Components.Remove(name);
			///		}
			///	}
			/// </code>
			/// </summary>
			public static ComponentsWrapper Components {
				get {
					return _Components;
				}
			}

			public class Component {
				private string __key;

				/// <summary>
				/// The type string is the key for every lookup below; each property reads the
				/// attribute of the Component element whose key matches.
				/// </summary>
				public Component(string type) {
					__key = type;
					DomSettings._Touch();
				}
	
				string _path;
				/// <summary>
				/// Path.
				/// </summary>
				public string Path {
					get {
						// A null field means not yet read, so a setting that is absent or null is
						// fetched again on every get.
						if (_path == null) {
							_path = (string)SettingsManager.Application.GetSetting("Dom\\Component\\@path", __key);
						}
						return _path;
					}
					set {
						// The cached field changes even when PersistChanges is false; the value
						// then lives only in this instance and is lost when it is re-created.
						lock (typeof(DomSettings)) {
							_path = value;
							if (PersistChanges)
								SettingsManager.Application.SetSetting("Dom\\Component\\@path", __key, value, ThrowOnError);
						}
					}
				}

				/// <summary>
				/// Tri-state cache: -1 means not yet read, 1 means true, any other value means
				/// false.
				/// </summary>
				int _initialized = -1;
				/// <summary>
				/// Initialize.
				/// If set, component will Initialize() in each domain.
				/// </summary>
				public bool Initialized {
					get {
						if (_initialized == -1)
							_initialized = SettingsManager.Application.GetBooleanAsInt("Dom\\Component\\@initialized", __key);
						return _initialized == 1;
					}
					set {
						lock (typeof(DomSettings)) {
							// The cache takes whatever SetBooleanAsInt returns rather than the
							// value passed in, so the getter reports what the settings layer
							// recorded.
							_initialized = SettingsManager.Application.SetBooleanAsInt("Dom\\Component\\@initialized", __key, value, ThrowOnError, PersistChanges);
						}
					}
				}

				int _load = -1;
				/// <summary>
				/// Load.
				/// If true, component will be loaded in each domain.
				/// </summary>
				public bool Load {
					get {
						if (_load == -1)
							_load = SettingsManager.Application.GetBooleanAsInt("Dom\\Component\\@load", __key);
						return _load == 1;
					}
					set {
						lock (typeof(DomSettings)) {
							_load = SettingsManager.Application.SetBooleanAsInt("Dom\\Component\\@load", __key, value, ThrowOnError, PersistChanges);
						}
					}
				}

				/// <summary>
				/// Type.
				/// Type is the typename for the component to be loaded in each domain.
				/// </summary>
				string _type;
				public string Type {
					get {
						if (_type == null) {
							_type = (string)SettingsManager.Application.GetSetting("Dom\\Component\\@type", __key);
						}
						return _type;
					}
					set {
						lock (typeof(DomSettings)) {
							_type = value;
							if (PersistChanges)
								SettingsManager.Application.SetSetting("Dom\\Component\\@type", __key, value, ThrowOnError);
						}
					}
				}

				int _builtIn = -1;
				/// <summary>
				/// BuiltIn.
				/// Designates component as built-in.
				/// </summary>
				public bool BuiltIn {
					get {
						if (_builtIn == -1)
							_builtIn = SettingsManager.Application.GetBooleanAsInt("Dom\\Component\\@builtIn", __key);
						return _builtIn == 1;
					}
					set {
						lock (typeof(DomSettings)) {
							_builtIn = SettingsManager.Application.SetBooleanAsInt("Dom\\Component\\@builtIn", __key, value, ThrowOnError, PersistChanges);
						}
					}
				}

				/// <summary>
				/// Name.
				/// </summary>
				string _name;
				public string Name {
					get {
						if (_name == null) {
							_name = (string)SettingsManager.Application.GetSetting("Dom\\Component\\@name", __key);
						}
						return _name;
					}
					set {
						lock (typeof(DomSettings)) {
							_name = value;
							if (PersistChanges)
								SettingsManager.Application.SetSetting("Dom\\Component\\@name", __key, value, ThrowOnError);
						}
					}
				}

				/// <summary>
				/// Description.
				/// </summary>
				string _description;
				public string Description {
					get {
						if (_description == null) {
							_description = (string)SettingsManager.Application.GetSetting("Dom\\Component\\@description", __key);
						}
						return _description;
					}
					set {
						lock (typeof(DomSettings)) {
							_description = value;
							if (PersistChanges)
								SettingsManager.Application.SetSetting("Dom\\Component\\@description", __key, value, ThrowOnError);
						}
					}
				}

			}

			/// <summary>
			/// Hidden from the editor because callers reach it only through
			/// DomSettings.Dom.Components.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public class ComponentsWrapper : KeyedWrapper {
				public ComponentsWrapper() : base("Dom\\Component", typeof(Component)) {}

				public new Component this[string type] {
					get {
						return (Component)GetObject(type);
					}
				}

				public Component Add(string type) {
					// Returns the object that SetObject hands back, cast to Component;
					// ThrowOnError decides whether a failed write throws.
					return (Component)SetObject(type, new Component(type), ThrowOnError);
				}

				public void Delete(string type) {
					// Setting the entry to null is how a component is deleted; the key is passed
					// to SetObject exactly as given.
					SetObject(type, null, ThrowOnError);
				}

			}
		}

	}
}

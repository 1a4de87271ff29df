using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Reads one assembly's string table: the embedded resource named "<c>name</c>.resources"
	/// (in a project, a .resx file embedded with that logical name), with its satellite
	/// translations.
	/// </summary>
	/// <remarks>
	/// The table is looked for first in the assembly that created this object, then in every
	/// loaded assembly. Each assembly keeps a small static <c>SR</c> class around one instance.
	/// </remarks>
	public class StaticResources
	{
		string _name;
		Assembly _assembly;
		ResourceManager _manager;
		bool _searched;

		/// <summary>Creates the reader of the string table with the given base name.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StaticResources(string name)
			: this(name, Assembly.GetCallingAssembly())
		{
		}

		/// <summary>Creates the reader of a string table held by the given assembly.</summary>
		public StaticResources(string name, Assembly assembly)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			_name = name;
			_assembly = assembly;
		}

		/// <summary>The base name of the table.</summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>The resource manager of the table, or null when no assembly holds it.</summary>
		public ResourceManager ResourceManager
		{
			get
			{
				if (!_searched)
				{
					lock (this)
					{
						if (!_searched)
						{
							Assembly holder = FindHolder(_name, _assembly);
							if (holder != null)
								_manager = new ResourceManager(_name, holder);
							_searched = true;
						}
					}
				}
				return _manager;
			}
		}

		static Assembly FindHolder(string name, Assembly first)
		{
			string resource = name + ".resources";
			if (first != null && HasResource(first, resource))
				return first;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm is System.Reflection.Emit.AssemblyBuilder)
					continue;
				if (HasResource(asm, resource))
					return asm;
			}
			return null;
		}

		static bool HasResource(Assembly asm, string resource)
		{
			try
			{
				foreach (string n in asm.GetManifestResourceNames())
					if (string.Compare(n, resource, StringComparison.OrdinalIgnoreCase) == 0)
						return true;
			}
			catch
			{
				// Some assemblies cannot list their resources; they hold no table then.
			}
			return false;
		}

		/// <summary>
		/// Returns the string of a name, formatted with the arguments when there are any.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <param name="nameIfMissing">True to return the name itself when the table has no such string; false to return null.</param>
		/// <param name="args">The format arguments.</param>
		public string GetString(string name, bool nameIfMissing, params object[] args)
		{
			if (name == null)
				return null;
			string text = null;
			ResourceManager rm = ResourceManager;
			if (rm != null)
			{
				try
				{
					text = rm.GetString(name, CultureInfo.CurrentUICulture);
				}
				catch (MissingManifestResourceException)
				{
					text = null;
				}
			}
			if (text == null)
			{
				if (!nameIfMissing)
					return null;
				return name;
			}
			if (args != null && args.Length > 0)
			{
				try
				{
					text = string.Format(CultureInfo.CurrentCulture, text, args);
				}
				catch (FormatException)
				{
					// A string whose placeholders do not fit the arguments is shown as written.
				}
			}
			return text;
		}

		/// <summary>
		/// Replaces the writable string properties of an object with the strings named
		/// "<c>Name.Property</c>", where Name is the object's Name property (or its type's name),
		/// such as "_okButton.Text". With includeChildren, objects held in its collection
		/// properties are localized the same way. Properties without a string are left alone.
		/// </summary>
		public void LocalizeObject(object root, bool nameIfMissing, bool includeChildren, params object[] args)
		{
			LocalizeObject(root, includeChildren, args, new Hashtable());
		}

		void LocalizeObject(object root, bool includeChildren, object[] args, Hashtable seen)
		{
			if (root == null || seen.ContainsKey(root))
				return;
			seen[root] = null;

			string prefix = GetObjectName(root);
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(root))
			{
				if (pd.PropertyType == typeof(string) && !pd.IsReadOnly && pd.Name != "Name")
				{
					string text = GetString(prefix + "." + pd.Name, false, args);
					if (text != null)
						pd.SetValue(root, text);
				}
				else if (includeChildren && typeof(IEnumerable).IsAssignableFrom(pd.PropertyType) && pd.PropertyType != typeof(string))
				{
					object value;
					try
					{
						value = pd.GetValue(root);
					}
					catch
					{
						continue;
					}
					IEnumerable items = value as IEnumerable;
					if (items == null)
						continue;
					foreach (object item in items)
						if (item != null && !(item is string) && !item.GetType().IsPrimitive)
							LocalizeObject(item, includeChildren, args, seen);
				}
			}
		}

		static string GetObjectName(object obj)
		{
			Control c = obj as Control;
			if (c != null && c.Name != null && c.Name.Length > 0)
				return c.Name;
			Component comp = obj as Component;
			if (comp != null && comp.Site != null && comp.Site.Name != null)
				return comp.Site.Name;
			PropertyInfo pi = obj.GetType().GetProperty("Name", BindingFlags.Instance | BindingFlags.Public, null, typeof(string), Type.EmptyTypes, null);
			if (pi != null)
			{
				try
				{
					string n = pi.GetValue(obj, null) as string;
					if (n != null && n.Length > 0)
						return n;
				}
				catch
				{
				}
			}
			return obj.GetType().Name;
		}

		/// <summary>
		/// Replaces a control's Text, and with includeChildren its children's, with the strings
		/// named "<c>ControlName.Text</c>"; a form's own text is named after its type, as
		/// "<c>FormType.Text</c>". Controls without a string keep their text.
		/// </summary>
		public void LocalizeControl(Control root, bool nameIfMissing, bool includeChildren, params object[] args)
		{
			if (root == null)
				return;
			string name = root is Form || root.Name == null || root.Name.Length == 0 ? root.GetType().Name : root.Name;
			string text = GetString(name + ".Text", false, args);
			if (text != null)
				root.Text = text;
			if (includeChildren)
			{
				foreach (Control child in root.Controls)
					LocalizeControl(child, nameIfMissing, true, args);
			}
		}

		/// <summary>
		/// Looks a string up in every string table embedded in an assembly; returns null when
		/// none has it.
		/// </summary>
		public static string FindString(Assembly assembly, string name)
		{
			if (assembly == null || name == null)
				return null;
			string[] resources;
			try
			{
				resources = assembly.GetManifestResourceNames();
			}
			catch
			{
				return null;
			}
			foreach (string resource in resources)
			{
				if (!resource.EndsWith(".resources", StringComparison.OrdinalIgnoreCase))
					continue;
				try
				{
					ResourceManager rm = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly);
					string s = rm.GetString(name, CultureInfo.CurrentUICulture);
					if (s != null)
						return s;
				}
				catch
				{
					// Tables that hold other kinds of resources are skipped.
				}
			}
			return null;
		}
	}
}

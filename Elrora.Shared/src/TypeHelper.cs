using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

namespace Elrora.Shared
{
	/// <summary>Helpers for loading assemblies, finding types and reading assembly versions.</summary>
	public sealed class TypeHelper
	{
		private TypeHelper()
		{
		}

		/// <summary>
		/// C# keyword names accepted in place of the framework names, so a schema may say "int"
		/// or "string".
		/// </summary>
		static readonly Hashtable _aliases = CreateAliases();

		static Hashtable CreateAliases()
		{
			Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
			h["bool"] = typeof(bool);
			h["byte"] = typeof(byte);
			h["sbyte"] = typeof(sbyte);
			h["char"] = typeof(char);
			h["short"] = typeof(short);
			h["ushort"] = typeof(ushort);
			h["int"] = typeof(int);
			h["uint"] = typeof(uint);
			h["long"] = typeof(long);
			h["ulong"] = typeof(ulong);
			h["float"] = typeof(float);
			h["double"] = typeof(double);
			h["decimal"] = typeof(decimal);
			h["string"] = typeof(string);
			h["object"] = typeof(object);
			return h;
		}

		/// <summary>Loads an assembly given its file name or path, as Assembly.LoadFrom does.</summary>
		public static Assembly LoadAssemblyFrom(string path)
		{
			return Assembly.LoadFrom(path);
		}

		/// <summary>
		/// Finds a type by its name, which may be a full name, an assembly-qualified name or a
		/// C# keyword such as "int".
		/// </summary>
		/// <param name="typeName">The name of the type.</param>
		/// <param name="throwOnError">True to throw a <see cref="TypeLoadException"/> when the type cannot be found.</param>
		/// <returns>The type, or null when it is not found and throwOnError is false.</returns>
		public static Type FindType(string typeName, bool throwOnError)
		{
			return FindType(typeName, throwOnError, null);
		}

		/// <summary>
		/// Finds a type by its name. A name that is not found as given is also tried in the default
		/// assembly, both as written and prefixed with the assembly's name as a namespace, so
		/// "Int32" with the default "System" finds System.Int32 and "TriBool" with the default
		/// "Elrora.Shared" finds Elrora.Shared.TriBool. Then every loaded assembly is searched.
		/// </summary>
		/// <param name="typeName">The name of the type.</param>
		/// <param name="throwOnError">True to throw a <see cref="TypeLoadException"/> when the type cannot be found.</param>
		/// <param name="defaultAssembly">The simple name of the assembly, and namespace, to try; may be null.</param>
		/// <returns>The type, or null when it is not found and throwOnError is false.</returns>
		public static Type FindType(string typeName, bool throwOnError, string defaultAssembly)
		{
			if (typeName == null)
			{
				if (throwOnError)
					throw new ArgumentNullException("typeName");
				return null;
			}
			typeName = typeName.Trim();

			Type type = FindTypeCore(typeName, defaultAssembly);
			if (type == null && typeName.EndsWith("[]"))
			{
				// Arrays of aliases or of short names: find the element type, then make the array.
				Type element = FindTypeCore(typeName.Substring(0, typeName.Length - 2).Trim(), defaultAssembly);
				if (element != null)
					type = element.MakeArrayType();
			}

			if (type == null && throwOnError)
				throw new TypeLoadException(string.Format("The type '{0}' could not be found.", typeName));
			return type;
		}

		static Type FindTypeCore(string typeName, string defaultAssembly)
		{
			if (typeName.Length == 0)
				return null;

			Type type = _aliases[typeName] as Type;
			if (type != null)
				return type;

			type = GetTypeSafe(typeName);
			if (type != null)
				return type;

			// An assembly-qualified name whose assembly cannot be found by the loader may still
			// name an assembly that was loaded from another folder.
			string assemblyPart = null;
			string namePart = SplitTypeName(typeName, out assemblyPart);
			if (assemblyPart != null)
			{
				Assembly asm = FindLoadedAssembly(new ParsedAssemblyName(assemblyPart).Name);
				if (asm == null)
				{
					try
					{
						asm = Assembly.Load(assemblyPart);
					}
					catch
					{
						asm = null;
					}
				}
				if (asm != null)
				{
					type = asm.GetType(namePart, false, true);
					if (type != null)
						return type;
				}
				return null;
			}

			if (defaultAssembly != null && defaultAssembly.Length > 0)
			{
				string prefixed = defaultAssembly + "." + typeName;
				foreach (Assembly asm in GetDefaultAssemblies(defaultAssembly))
				{
					type = asm.GetType(typeName, false, true);
					if (type == null)
						type = asm.GetType(prefixed, false, true);
					if (type != null)
						return type;
				}
				type = GetTypeSafe(prefixed);
				if (type != null)
					return type;
			}

			// Last, any loaded assembly that holds a type of that full name.
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (IsDynamic(asm))
					continue;
				try
				{
					type = asm.GetType(typeName, false, true);
				}
				catch
				{
					type = null;
				}
				if (type != null)
					return type;
			}
			return null;
		}

		static bool IsDynamic(Assembly asm)
		{
			return asm is System.Reflection.Emit.AssemblyBuilder;
		}

		static Type GetTypeSafe(string name)
		{
			try
			{
				return Type.GetType(name, false, true);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Splits "Namespace.Type, Assembly, Version=..." into the type name and the assembly
		/// part, keeping commas that belong to generic arguments with the type name.
		/// </summary>
		static string SplitTypeName(string typeName, out string assemblyPart)
		{
			int depth = 0;
			for (int i = 0; i < typeName.Length; i++)
			{
				char c = typeName[i];
				if (c == '[')
					depth++;
				else if (c == ']')
					depth--;
				else if (c == ',' && depth == 0)
				{
					assemblyPart = typeName.Substring(i + 1).Trim();
					return typeName.Substring(0, i).Trim();
				}
			}
			assemblyPart = null;
			return typeName;
		}

		static ArrayList GetDefaultAssemblies(string name)
		{
			ArrayList list = new ArrayList();
			if (string.Compare(name, "System", true) == 0)
			{
				// The System namespace lives mostly in mscorlib, and partly in System.dll.
				list.Add(typeof(object).Assembly);
				list.Add(typeof(System.ComponentModel.TypeConverter).Assembly);
			}
			Assembly asm = FindLoadedAssembly(name);
			if (asm == null)
			{
				try
				{
					asm = Assembly.Load(name);
				}
				catch
				{
					asm = null;
				}
			}
			if (asm != null && !list.Contains(asm))
				list.Add(asm);
			return list;
		}

		static Assembly FindLoadedAssembly(string simpleName)
		{
			if (simpleName == null)
				return null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (string.Compare(asm.GetName().Name, simpleName, true) == 0)
					return asm;
			}
			return null;
		}

		/// <summary>
		/// Returns the product version of an assembly: its informational version when it has one
		/// that can be parsed, otherwise its file version, otherwise its assembly version.
		/// </summary>
		public static ParsedVersion GetAssemblyVersion(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			try
			{
				AssemblyInformationalVersionAttribute info = Attribute.GetCustomAttribute(assembly, typeof(AssemblyInformationalVersionAttribute), false) as AssemblyInformationalVersionAttribute;
				if (info != null && info.InformationalVersion != null)
				{
					ParsedVersion pv;
					if (ParsedVersion.TryParse(info.InformationalVersion, out pv))
						return pv;
				}
				AssemblyFileVersionAttribute file = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute), false) as AssemblyFileVersionAttribute;
				if (file != null && file.Version != null)
				{
					ParsedVersion pv;
					if (ParsedVersion.TryParse(file.Version, out pv))
						return pv;
				}
			}
			catch
			{
				// Attributes of an assembly that cannot be inspected: fall back to its name.
			}
			return new ParsedVersion(assembly.GetName().Version);
		}

		/// <summary>
		/// Returns "Namespace.Type, AssemblyName": the assembly-qualified name without version,
		/// culture or public key, so it keeps naming the type when the assembly is updated.
		/// </summary>
		public static string GetNonVersionedAssemblyQualifiedName(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}
	}
}

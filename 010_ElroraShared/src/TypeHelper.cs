using System;
using System.Reflection;

namespace Elrora.Shared
{
	/// <summary>Helpers for loading assemblies and finding types.</summary>
	public sealed class TypeHelper
	{
		private TypeHelper()
		{
		}

		/// <summary>Loads an assembly given its file name or path, as Assembly.LoadFrom does.</summary>
		public static Assembly LoadAssemblyFrom(string path)
		{
			return Assembly.LoadFrom(path);
		}
	}
}

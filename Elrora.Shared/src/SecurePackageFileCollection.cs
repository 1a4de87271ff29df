/*
 * Lists package entries and lets callers find or add them by path; lookups compare Path
 * case-insensitively and return the first match.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Elrora.Shared
{
	public class SecurePackageFileCollection : List<SecurePackageFile>
	{
		public SecurePackageFile this[string path]
		{
			get
			{
				int i = IndexOf(path);
				if (i == -1)
				{
					return null;
				}
				return this[i];
			}
		}

		public int IndexOf(string path)
		{
			int i = 0;
			foreach (SecurePackageFile file in this)
			{
				if (string.Compare(file.Path, path, true) == 0)
				{
					return i;
				}
				i++;
			}
			return -1;
		}

		/// <summary>
		/// Sets only SourcePath, so the entry's Path comes from the source file until a path is
		/// assigned.
		/// </summary>
		public SecurePackageFile Add(string path)
		{
			SecurePackageFile file = new SecurePackageFile();
			file.SourcePath = path;
			Add(file);
			return file;
		}
	}
}

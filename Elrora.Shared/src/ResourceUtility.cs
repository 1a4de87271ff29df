/*
 * Finds an assembly manifest resource by trying the scope type's namespace prefixes one at a time,
 * then returns it as a raw stream, a GDI+ image or text. The image and text helpers both go
 * through the same lookup and return null when no candidate name matches.
 */
using System;
using System.Text;
using System.IO;
using System.Resources;
using System.Drawing;

namespace Elrora.Shared
{
	public class ResourceUtility
	{
		/// <summary>
		/// Tries the name under each prefix of scopeType.FullName, shortest first, and returns the
		/// first stream found or null. For Elrora.Shared.ResourceUtility and "img.2x.png" it tries
		/// ".img._2x.png", "Elrora.img._2x.png", "Elrora.Shared.img._2x.png", then
		/// "Elrora.Shared.ResourceUtility.img._2x.png".
		/// </summary>
		public static Stream GetEmbeddedResource(string resourceName, Type scopeType)
		{
			string NamespaceQualifier = null;

			string[] Parts = scopeType.FullName.Split('.');
			resourceName = FixupName(resourceName);
			for (int i = 0; i <= Parts.Length; i++)
			{
				if (NamespaceQualifier != null)
				{
					NamespaceQualifier += ".";
				}
				if (i > 0)
				{
					NamespaceQualifier += Parts[i - 1];
				}

				Stream s = scopeType.Assembly.GetManifestResourceStream(NamespaceQualifier + "." + resourceName);
				if (s != null)
				{
					return s;
				}
			}

			return null;
		}

		/// <summary>
		/// Puts '_' in front of every dot-separated segment that starts with a digit; empty
		/// segments are kept as they are.
		/// </summary>
		private static string FixupName(string resourceName)
		{
			StringBuilder sb = new StringBuilder(resourceName.Length);

			string[] Parts = resourceName.Split('.');
			foreach (string Part in Parts)
			{
				if (sb.Length > 0)
				{
					sb.Append('.');
				}

				if (Part.Length > 0 && (Part[0] >= '0' && Part[0] <= '9'))
				{
					sb.Append('_');
				}

				sb.Append(Part);
			}

			return sb.ToString();
		}

		public static Image GetEmbeddedImage(string resourceName, Type scopeType)
		{
			Image img = null;
			using (Stream s = GetEmbeddedResource(resourceName, scopeType))
			{
				if (s == null)
				{
					return null;
				}
				// The copy is not disposed because Image.FromStream needs its stream to stay open
				// for the image's lifetime, while the resource stream closes with the using block.
				MemoryStream ms = new MemoryStream();
				s.CopyTo(ms);
				ms.Position = 0;
				img = Image.FromStream(ms, true);
			}
			return img;
		}

		public static string GetEmbeddedText(string resourceName, Type scopeType)
		{
			using (Stream s = GetEmbeddedResource(resourceName, scopeType))
			{
				if (s == null)
				{
					return null;
				}
				StreamReader sr = new StreamReader(s);
				try
				{
					return sr.ReadToEnd();
				}
				finally
				{
					if (sr != null)
					{
						sr.Dispose();
					}
				}
			}
		}
	}
}

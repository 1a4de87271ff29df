using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;

namespace Elrora.Shared
{
	/// <summary>
	/// Describes one available update, as read from an update information file, and holds its
	/// download once fetched.
	/// </summary>
	/// <remarks>
	/// The file is plain XML, one element per member, all optional; addresses may be relative to
	/// the file's own address:
	/// <code>
	/// &lt;Update&gt;
	///   &lt;Title&gt;Security 3.1&lt;/Title&gt;
	///   &lt;Description&gt;Fixes and new limits.&lt;/Description&gt;
	///   &lt;Version&gt;3.1.0.0&lt;/Version&gt;
	///   &lt;Size&gt;2.4 MB&lt;/Size&gt;
	///   &lt;ReleaseDate&gt;2008-05-01&lt;/ReleaseDate&gt;
	///   &lt;ChangeLog&gt;changes.html&lt;/ChangeLog&gt;
	///   &lt;ImageUrl&gt;update.png&lt;/ImageUrl&gt;
	///   &lt;DownloadUrl&gt;setup.exe&lt;/DownloadUrl&gt;
	///   &lt;FileName&gt;setup.exe&lt;/FileName&gt;
	///   &lt;BrowseDownload&gt;false&lt;/BrowseDownload&gt;
	/// &lt;/Update&gt;
	/// </code>
	/// </remarks>
	public class UpdateInfo
	{
		private string _title;
		private string _description;
		private Version _version;
		private string _size;
		private string _releaseDate;
		private string _changeLog;
		private string _imageUrl;
		private string _downloadUrl;
		private string _fileName;
		private bool _browseDownload;
		private Image _downloadedImage;
		private byte[] _download;

		public string Title { get { return _title; } set { _title = value; } }
		public string Description { get { return _description; } set { _description = value; } }
		/// <summary>Version of the update; null when the file gives none.</summary>
		public Version Version { get { return _version; } set { _version = value; } }
		public string Size { get { return _size; } set { _size = value; } }
		public string ReleaseDate { get { return _releaseDate; } set { _releaseDate = value; } }
		/// <summary>Address of a page listing the changes.</summary>
		public string ChangeLog { get { return _changeLog; } set { _changeLog = value; } }
		/// <summary>Address of a picture shown with the update.</summary>
		public string ImageUrl { get { return _imageUrl; } set { _imageUrl = value; } }
		public string DownloadUrl { get { return _downloadUrl; } set { _downloadUrl = value; } }
		/// <summary>File name to save the download under.</summary>
		public string FileName { get { return _fileName; } set { _fileName = value; } }
		/// <summary>When true the download address is shown in a browser instead of fetched.</summary>
		public bool BrowseDownload { get { return _browseDownload; } set { _browseDownload = value; } }
		/// <summary>The picture once fetched from ImageUrl.</summary>
		public Image DownloadedImage { get { return _downloadedImage; } set { _downloadedImage = value; } }
		/// <summary>The downloaded update; null until downloaded.</summary>
		public byte[] Download { get { return _download; } set { _download = value; } }

		/// <summary>
		/// True when this update is newer than the given version, or when either version is
		/// unknown. Only the leading dotted numbers of the given text count; a missing build or
		/// revision counts as 0.
		/// </summary>
		public bool CheckIsNewer(string currentVersion)
		{
			if (_version == null || currentVersion == null)
				return true;
			Match m = Regex.Match(currentVersion, @"\d+(\.\d+){0,3}");
			if (!m.Success)
				return true;
			return new ParsedVersion(_version).CompareTo(new ParsedVersion(m.Value)) > 0;
		}

		/// <summary>
		/// Reads update information from the document; relative addresses are resolved against
		/// baseAddress.
		/// </summary>
		public static UpdateInfo FromXml(XmlDocument document, Uri baseAddress)
		{
			XmlElement root = document.DocumentElement;
			if (root == null)
				throw new FormatException("The update information is empty.");
			UpdateInfo info = new UpdateInfo();
			info._title = Value(root, "Title");
			info._description = Value(root, "Description");
			string version = Value(root, "Version");
			if (version != null)
				info._version = new Version(version);
			info._size = Value(root, "Size");
			info._releaseDate = Value(root, "ReleaseDate");
			info._changeLog = Address(baseAddress, Value(root, "ChangeLog"));
			info._imageUrl = Address(baseAddress, Value(root, "ImageUrl"));
			info._downloadUrl = Address(baseAddress, Value(root, "DownloadUrl"));
			info._fileName = Value(root, "FileName");
			if (info._fileName == null && info._downloadUrl != null)
				info._fileName = System.IO.Path.GetFileName(new Uri(info._downloadUrl).LocalPath);
			string browse = Value(root, "BrowseDownload");
			info._browseDownload = browse != null && XmlConvert.ToBoolean(browse.ToLowerInvariant());
			return info;
		}

		private static string Value(XmlElement root, string name)
		{
			XmlElement e = root[name];
			if (e == null)
				return null;
			string text = e.InnerText.Trim();
			return text.Length == 0 ? null : text;
		}

		private static string Address(Uri baseAddress, string address)
		{
			if (address == null || baseAddress == null)
				return address;
			return new Uri(baseAddress, address).AbsoluteUri;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// The colors, images and text properties a SuperForm is drawn with. Colors derive from one
	/// base color; images are kept as addresses (and loaded when read) or as images set directly.
	/// </summary>
	public class SuperFormTheme : IChange
	{
		public static readonly Color DefaultBaseColor = Color.FromArgb(0x3A, 0x6E, 0xA5);

		readonly ThemeColors _colors;
		readonly ThemeImages _images;
		readonly ThemeProperties _properties;
		int _updating;
		bool _changedWhileUpdating;

		public event ChangeEventHandler Changed;

		public SuperFormTheme(Color baseColor)
		{
			_colors = new ThemeColors(this);
			_images = new ThemeImages(this);
			_properties = new ThemeProperties(this);
			_updating++;
			_colors.SetBaseColor(baseColor, true);
			_updating--;
		}

		/// <summary>The license file the theme belongs to, whose resources licres://licensefile/ addresses name.</summary>
		internal LicenseFile LicenseFile;

		public ThemeColors Colors { get { return _colors; } }
		public ThemeImages Images { get { return _images; } }
		public ThemeProperties Properties { get { return _properties; } }

		/// <summary>Holds back Changed until the matching EndUpdate.</summary>
		public void BeginUpdate() { _updating++; }

		public void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0 && _changedWhileUpdating)
			{
				_changedWhileUpdating = false;
				OnChanged(null);
			}
		}

		internal void OnChanged(string name)
		{
			if (_updating > 0)
			{
				_changedWhileUpdating = true;
				return;
			}
			if (Changed != null)
				Changed(this, new ChangeEventArgs(name, this));
		}
	}

	/// <summary>
	/// Named theme colors. Reading a missing name gives Color.Empty; setting Color.Empty removes it.
	/// </summary>
	public class ThemeColors : Bag
	{
		static readonly string[] LightNames = { "BaseLight", "BaseLightLight", "Panel", "PanelFade", "SidePanel", "SideFade", "Header", "HeaderFade" };
		static readonly string[] HighNames = { "BaseHigh", "BaseHighHigh", "BaseHighHighHigh", "BaseHighlight", "SideSplitter", "SideSplitterFade", "HeaderSplitter", "HeaderSplitterFade", "SupportLabel", "SupportLabelFade" };
		static readonly string[] DarkNames = { "BaseDark", "BaseDarkDark", "Footer", "FooterFade" };
		static readonly string[] TextNames = { "Text", "GlassPanelText", "HeaderText" };
		static readonly string[] LightTextNames = { "GlassPanelHighlightText", "FooterText", "FooterLinkText" };

		readonly SuperFormTheme _owner;

		internal ThemeColors(SuperFormTheme owner) { _owner = owner; }

		public new Color this[string name]
		{
			get { object value = Dictionary[name]; return value == null ? Color.Empty : (Color)value; }
			set
			{
				if (value.IsEmpty)
					Dictionary.Remove(name);
				else
					Dictionary[name] = value;
				_owner.OnChanged("Colors");
			}
		}

		/// <summary>
		/// Sets Base and derives the standard colors from it. With overwrite false, standard colors
		/// already set are kept.
		/// </summary>
		public void SetBaseColor(Color baseColor, bool overwrite)
		{
			Dictionary["Base"] = baseColor;
			Derive(LightNames, ControlPaint.Light(baseColor), overwrite);
			Derive(HighNames, ControlPaint.LightLight(baseColor), overwrite);
			Derive(DarkNames, ControlPaint.Dark(baseColor), overwrite);
			Derive(TextNames, ControlPaint.DarkDark(baseColor), overwrite);
			Derive(LightTextNames, Color.White, overwrite);
			_owner.OnChanged("Colors");
		}

		void Derive(string[] names, Color color, bool overwrite)
		{
			foreach (string name in names)
				if (overwrite || !Dictionary.Contains(name))
					Dictionary[name] = color;
		}
	}

	/// <summary>
	/// Named theme images. A value is either an Image or the address (string) it is loaded from.
	/// </summary>
	public class ThemeImages
	{
		readonly SuperFormTheme _owner;
		readonly OrderedDictionary _dictionary = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

		internal ThemeImages(SuperFormTheme owner) { _owner = owner; }

		public OrderedDictionary Dictionary { get { return _dictionary; } }

		/// <summary>The image for name, loading it from its address; null when missing or unreadable.</summary>
		public Image this[string name]
		{
			get
			{
				object value = _dictionary[name];
				if (value is Image)
					return (Image)value;
				string url = value as string;
				if (url == null)
					return null;
				try
				{
					if (url.StartsWith("licres://licensefile/", StringComparison.OrdinalIgnoreCase))
					{
						LicenseResource resource = _owner.LicenseFile == null ? null : _owner.LicenseFile.Resources[url.Substring(21)];
						return resource == null || resource.Data == null ? null : Image.FromStream(new System.IO.MemoryStream(resource.Data));
					}
					Uri uri;
					if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile)
						return null;
					return Image.FromFile(uri != null ? uri.LocalPath : url);
				}
				catch (Exception)
				{
					return null;
				}
			}
			set
			{
				if (value == null)
					_dictionary.Remove(name);
				else
					_dictionary[name] = value;
				_owner.OnChanged("Images");
			}
		}

		/// <summary>Sets name to be loaded from url.</summary>
		public void AddExternalImage(string name, string url)
		{
			_dictionary[name] = url;
			_owner.OnChanged("Images");
		}

		/// <summary>The address name is loaded from, or null when it is embedded or missing.</summary>
		public string GetValueUrl(string name)
		{
			return _dictionary[name] as string;
		}
	}

	/// <summary>
	/// Named theme texts. Setting null removes the name.
	/// </summary>
	public class ThemeProperties
	{
		readonly SuperFormTheme _owner;
		readonly OrderedDictionary _dictionary = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

		internal ThemeProperties(SuperFormTheme owner) { _owner = owner; }

		public OrderedDictionary Dictionary { get { return _dictionary; } }

		public string this[string name]
		{
			get { return _dictionary[name] as string; }
			set
			{
				if (value == null)
					_dictionary.Remove(name);
				else
					_dictionary[name] = value;
				_owner.OnChanged("Properties");
			}
		}
	}
}

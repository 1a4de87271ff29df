using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using IeStandIn;

namespace Elrora.Shared
{
	/// <summary>
	/// Small embedded page view used for start pages, help panes and previews.
	/// </summary>
	/// <remarks>
	/// Navigate takes an address, "about:blank", or "html://" followed by the page's HTML text.
	/// Every navigation, including a followed link, is first offered to the registered custom
	/// protocols: the one whose Scheme matches the address and that accepts it (else the first
	/// that accepts it) handles the address, and a protocol whose Navigate is true has its stream
	/// shown as the page. Other addresses are left to the browser.
	/// </remarks>
	public class SmallIe : Control, ISupportInitialize
	{
		public delegate void TextChangedHandler(object sender, string text);
		public delegate void ProgressChangedHandler(object sender, int progress, int max);

		private const string HtmlPrefix = "html://";
		private static readonly List<KeyValuePair<string, ICustomProtocol>> _protocols = new List<KeyValuePair<string, ICustomProtocol>>();

		private readonly IeStandInView _browser;
		private AxHost.State _ocxState;
		private string _title;

		public event TextChangedHandler TitleChanged;
		public event TextChangedHandler StatusTextChanged;
		public event ProgressChangedHandler ProgressChanged;

		public SmallIe()
		{
			_browser = new IeStandInView();
			_browser.Dock = DockStyle.Fill;
			_browser.BeforeNavigate += new IeNavigatingEventHandler(Browser_BeforeNavigate);
			_browser.DocumentCompleted += new EventHandler(Browser_DocumentCompleted);
			this.Controls.Add(_browser);
		}

		/// <summary>
		/// Registers a protocol under a name; registering again under the same name replaces it.
		/// </summary>
		public static void RegisterCustomProtocol(string name, ICustomProtocol protocol)
		{
			lock (_protocols)
			{
				_protocols.RemoveAll(delegate(KeyValuePair<string, ICustomProtocol> p) { return p.Key == name; });
				if (protocol != null)
					_protocols.Add(new KeyValuePair<string, ICustomProtocol>(name, protocol));
			}
		}

		/// <summary>
		/// Saved state of the former ActiveX browser, kept so the designer code can set it.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public AxHost.State OcxState
		{
			get { return _ocxState; }
			set { _ocxState = value; }
		}

		public void Navigate(string url)
		{
			if (string.IsNullOrEmpty(url))
				url = "about:blank";
			OnProgressChanged(0, 100);
			OnStatusTextChanged("Opening " + (url.StartsWith(HtmlPrefix) ? "page" : url) + "...");
			_browser.Navigate(url);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		private void Browser_BeforeNavigate(object sender, IeNavigatingEventArgs e)
		{
			string url = e.Url ?? string.Empty;
			if (url.StartsWith(HtmlPrefix, StringComparison.OrdinalIgnoreCase))
			{
				e.Cancel = true;
				_browser.ShowDocument("about:blank", url.Substring(HtmlPrefix.Length));
				return;
			}

			Uri uri;
			ICustomProtocol protocol = FindProtocol(url, out uri);
			if (protocol == null)
				return;
			e.Cancel = true;
			try
			{
				using (Stream stream = protocol.GetResourceStream(uri))
				{
					if (protocol.Navigate && stream != null)
					{
						using (StreamReader reader = new StreamReader(stream, true))
							_browser.ShowDocument(url, reader.ReadToEnd());
						return;
					}
				}
			}
			catch (Exception ex)
			{
				OnStatusTextChanged(ex.Message);
			}
			OnProgressChanged(100, 100);
		}

		private static ICustomProtocol FindProtocol(string url, out Uri uri)
		{
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
				return null;
			lock (_protocols)
			{
				foreach (KeyValuePair<string, ICustomProtocol> p in _protocols)
				{
					if (string.Compare(p.Value.Scheme, uri.Scheme, StringComparison.OrdinalIgnoreCase) == 0 && Accepts(p.Value, uri))
						return p.Value;
				}
				foreach (KeyValuePair<string, ICustomProtocol> p in _protocols)
				{
					if (Accepts(p.Value, uri))
						return p.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// A protocol that fails on an address it does not expect (such as one without a query)
		/// does not accept it.
		/// </summary>
		private static bool Accepts(ICustomProtocol protocol, Uri uri)
		{
			try
			{
				return protocol.CanProcessUri(uri);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void Browser_DocumentCompleted(object sender, EventArgs e)
		{
			string title = _browser.DocumentTitle ?? _browser.Url;
			if (title != _title)
			{
				_title = title;
				if (TitleChanged != null)
					TitleChanged(this, title);
			}
			OnProgressChanged(100, 100);
			OnStatusTextChanged("Done");
		}

		private void OnProgressChanged(int progress, int max)
		{
			if (ProgressChanged != null)
				ProgressChanged(this, progress, max);
		}

		private void OnStatusTextChanged(string text)
		{
			if (StatusTextChanged != null)
				StatusTextChanged(this, text);
		}
	}
}

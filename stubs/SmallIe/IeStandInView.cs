// Stand-in for Internet Explorer (the SHDocVw WebBrowser ActiveX control) that SmallIe hosted.
// Internet Explorer can't be had here, so this plain control shows a page as its text, with its
// links as clickable links. Every navigation, including a clicked link, first raises
// BeforeNavigate, which is where SmallIe's own code handles html:// pages and custom schemes.
// It runs no scripts and draws no styles, but a page whose script opens an address in its own window
// (window.open(address, '_self')) goes on to it shortly after it is shown, as a redirect page does in
// Internet Explorer. File and web addresses are read with WebClient.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace IeStandIn
{
	public class IeNavigatingEventArgs : CancelEventArgs
	{
		private readonly string _url;

		public IeNavigatingEventArgs(string url)
		{
			_url = url;
		}

		public string Url
		{
			get { return _url; }
		}
	}

	public delegate void IeNavigatingEventHandler(object sender, IeNavigatingEventArgs e);

	public class IeStandInView : Panel
	{
		private readonly LinkLabel _page;
		private readonly List<string> _links = new List<string>();
		private string _url;
		private string _documentText;
		private string _documentTitle;

		public event IeNavigatingEventHandler BeforeNavigate;
		public event EventHandler DocumentCompleted;

		public IeStandInView()
		{
			this.AutoScroll = true;
			this.BackColor = Color.White;
			// A page's text has its own colour, not the host form's.
			this.ForeColor = SystemColors.WindowText;
			_page = new LinkLabel();
			_page.AutoSize = true;
			_page.Location = new Point(4, 4);
			_page.UseMnemonic = false;
			_page.LinkClicked += new LinkLabelLinkClickedEventHandler(Page_LinkClicked);
			this.Controls.Add(_page);
		}

		public string Url
		{
			get { return _url; }
		}

		public string DocumentTitle
		{
			get { return _documentTitle; }
		}

		public void Navigate(string url)
		{
			IeNavigatingEventArgs e = new IeNavigatingEventArgs(url);
			if (BeforeNavigate != null)
				BeforeNavigate(this, e);
			// An address in the page (#name) keeps the page, as a browser does.
			if (e.Cancel || (url != null && url.StartsWith("#")))
				return;
			string html;
			if (url == null || url.StartsWith("about:", StringComparison.OrdinalIgnoreCase))
				html = string.Empty;
			else
			{
				try
				{
					using (WebClient client = new WebClient())
					{
						client.Encoding = Encoding.UTF8;
						html = client.DownloadString(url);
					}
				}
				catch (Exception ex)
				{
					html = "<title>Cannot display the page</title><p>Cannot display " + WebUtility.HtmlEncode(url) + "</p><p>" + WebUtility.HtmlEncode(ex.Message) + "</p>";
				}
			}
			ShowDocument(url, html);
		}

		/// <summary>Shows the HTML text as the page at the address.</summary>
		public void ShowDocument(string url, string html)
		{
			_url = url;
			_documentText = html ?? string.Empty;
			Match title = Regex.Match(_documentText, @"<title[^>]*>(.*?)</title\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			_documentTitle = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : null;
			Render(_documentText);
			if (DocumentCompleted != null)
				DocumentCompleted(this, EventArgs.Empty);
			Match open = Regex.Match(_documentText, @"<script[^>]*>.*?window\.open\(\s*'([^']*)'\s*,\s*'_self'", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (open.Success)
			{
				Timer redirect = new Timer();
				redirect.Interval = 100;
				redirect.Tick += delegate { redirect.Dispose(); if (!IsDisposed) Navigate(Resolve(open.Groups[1].Value)); };
				redirect.Start();
			}
		}

		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			_page.MaximumSize = new Size(Math.Max(20, this.ClientSize.Width - 24), 0);
		}

		private void Render(string html)
		{
			string s = Regex.Replace(html, @"<(script|style|head|title)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			s = Regex.Replace(s, @"<!--.*?-->", string.Empty, RegexOptions.Singleline);
			s = Regex.Replace(s, @"\s+", " ");
			s = Regex.Replace(s, @"<(br|/p|p|/div|/tr|/h[1-6]|/li|/table)(\s[^>]*)?/?>", "\n", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"( *\n *){3,}", "\n\n");

			StringBuilder text = new StringBuilder();
			List<LinkArea> areas = new List<LinkArea>();
			_links.Clear();
			int last = 0;
			// A link left open ends where the next starts or where its table cell ends, as browsers end it.
			foreach (Match a in Regex.Matches(s, @"<a\s[^>]*?href\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))[^>]*>(.*?)(?:</a\s*>|(?=<a\s|</td))", RegexOptions.IgnoreCase | RegexOptions.Singleline))
			{
				text.Append(Plain(s.Substring(last, a.Index - last)));
				string label = Plain(a.Groups[4].Value);
				string href = WebUtility.HtmlDecode(a.Groups[1].Success ? a.Groups[1].Value : a.Groups[2].Success ? a.Groups[2].Value : a.Groups[3].Value);
				if (label.Trim().Length == 0)
					label = href;
				areas.Add(new LinkArea(text.Length, label.Length));
				_links.Add(href);
				text.Append(label);
				last = a.Index + a.Length;
			}
			text.Append(Plain(s.Substring(last)));
			// Blank lines at the ends are dropped; the link areas move with the leading ones.
			int lead = 0;
			while (lead < text.Length && (text[lead] == '\n' || text[lead] == ' '))
				lead++;
			text.Remove(0, lead);
			for (int i = 0; i < areas.Count; i++)
				areas[i] = new LinkArea(Math.Max(0, areas[i].Start - lead), areas[i].Length);
			string pageText = text.ToString().TrimEnd();

			// Mono's LinkLabel keeps the index of its focused link when its links change, and later
			// fails on it when it has fewer: the index goes with the links.
			FieldInfo focused = typeof(LinkLabel).GetField("focused_index", BindingFlags.NonPublic | BindingFlags.Instance);
			if (focused != null)
				focused.SetValue(_page, -1);
			_page.Links.Clear();
			_page.Text = pageText;
			for (int i = 0; i < areas.Count; i++)
				_page.Links.Add(areas[i].Start, Math.Min(areas[i].Length, pageText.Length - areas[i].Start), i);
			if (areas.Count == 0)
				_page.LinkArea = new LinkArea(0, 0);
		}

		private static string Plain(string html)
		{
			string s = Regex.Replace(html, @"<[^>]*>", string.Empty);
			s = WebUtility.HtmlDecode(s);
			s = Regex.Replace(s, @" *\n *", "\n");
			return s;
		}

		/// <summary>Relative links are read against the page's file or web address.</summary>
		private string Resolve(string href)
		{
			Uri baseUri, resolved;
			if (_url == null || Regex.IsMatch(href, @"^[a-zA-Z][\w+.-]*:") || !Uri.TryCreate(_url, UriKind.Absolute, out baseUri))
				return href;
			if ((baseUri.IsFile || baseUri.Scheme.StartsWith("http")) && Uri.TryCreate(baseUri, href, out resolved))
				return resolved.AbsoluteUri;
			return href;
		}

		private void Page_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Navigate(Resolve(_links[(int)e.Link.LinkData]));
		}
	}
}

using System;

namespace Elrora.Shared
{
	/// <summary>
	/// Handles a request to show an address.
	/// </summary>
	public delegate void UrlEventHandler(object sender, UrlEventArgs e);

	/// <summary>
	/// Carries the address a request wants shown.
	/// </summary>
	public class UrlEventArgs : EventArgs
	{
		private readonly string _url;

		public UrlEventArgs(string url)
		{
			_url = url;
		}

		public string Url
		{
			get { return _url; }
		}
	}
}

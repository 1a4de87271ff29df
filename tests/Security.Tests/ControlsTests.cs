/*
 * Drives real WinForms controls without a modal loop: the update form with an update file and
 * download read from local file URIs, the small HTML view with custom link schemes, and the
 * message box with a custom control. Pump processes messages until a condition holds or 20 seconds
 * pass. Tests read private controls by name through Find and invoke protected handlers by
 * reflection. Custom schemes are registered statically, so they are removed again in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Elrora.Shared;
using Xunit;

namespace Security.Tests
{
	/// <summary>The update form against a local update file, and custom link schemes in a SmallIe page.</summary>
	public class ControlsTests
	{
		/// <summary>Shows the form as UpdateManager.CheckForUpdates does, without its modal loop.</summary>
		static UpdateForm Check(string url, string version)
		{
			UpdateForm form = new UpdateForm(url, version);
			form.Show();
			form.StartChecks();
			// Waits until the check has left its initial status or shown the found panel; either
			// one ends the check.
			Pump(delegate { return Find<Label>(form, "_statusLabel").Text != "Checking for updates..."
				|| Find<Panel>(form, "_updateFoundGroup").Visible; });
			return form;
		}

		[Fact]
		public void UpdateFormFindsAndDownloadsNewerUpdate()
		{
			string folder = ProgramTests.NewFolder();
			byte[] setup = new byte[300000];
			// A fixed seed gives the same 300000 bytes on each run, compared byte for byte after
			// the download.
			new Random(4).NextBytes(setup);
			File.WriteAllBytes(Path.Combine(folder, "setup.bin"), setup);
			File.WriteAllText(Path.Combine(folder, "update.xml"), "<Update><Title>Security 3.1</Title><Description>New limits.</Description>" +
				"<Version>3.1.0.0</Version><Size>293 KB</Size><ReleaseDate>2008-05-01</ReleaseDate><DownloadUrl>setup.bin</DownloadUrl></Update>");
			// A file URI, so both the update description and its relative download address are
			// read from disk.
			string url = new Uri(Path.Combine(folder, "update.xml")).AbsoluteUri;

			using (UpdateForm form = Check(url, "3.0.0.0"))
			{
				Assert.True(Find<Panel>(form, "_updateFoundGroup").Visible);
				Assert.Equal("Security 3.1", Find<Label>(form, "_updateTitle").Text);
				Assert.Equal("3.1.0.0", Find<Label>(form, "_versionLabel").Text);
				Assert.Equal("293 KB", Find<Label>(form, "_sizeLabel").Text);

				Button download = Find<Button>(form, "_downloadInstall");
				Assert.Equal("&Download", download.Text);
				download.PerformClick();
				// The button turns into Install once the download has completed.
				Pump(delegate { return download.Text == "&Install"; });

				Assert.Equal("&Install", download.Text);
				Assert.Equal("Select Install or Save.", Find<Label>(form, "_downloadStatus").Text);
				ProgressBar progress = Find<ProgressBar>(form, "_downloadProgress");
				// The progress bar's range is the file's byte count and it ends full.
				Assert.Equal(setup.Length, progress.Maximum);
				Assert.Equal(setup.Length, progress.Value);
				// A fresh GetUpdateInfo on the same URL returns the downloaded bytes and the file
				// name taken from DownloadUrl.
				UpdateInfo update = UpdateManager.GetUpdateInfo(url);
				Assert.Equal(setup, update.Download);
				Assert.Equal("setup.bin", update.FileName);

				Find<Button>(form, "_cancel").PerformClick();
				// Cancel hides the form; the using block disposes it afterwards.
				Assert.False(form.Visible);
			}
		}

		[Fact]
		public void UpdateFormReportsNoUpdateAndUnreachableAddress()
		{
			string folder = ProgramTests.NewFolder();
			File.WriteAllText(Path.Combine(folder, "update.xml"), "<Update><Title>Security 3.1</Title><Version>3.1.0.0</Version></Update>");

			// the installed "3.1" is the update's 3.1.0.0: missing parts count as 0
			using (UpdateForm form = Check(new Uri(Path.Combine(folder, "update.xml")).AbsoluteUri, "3.1"))
			{
				Assert.Equal("No new updates.", Find<Label>(form, "_statusLabel").Text);
				Assert.Equal("Finished", Find<Button>(form, "_cancel").Text);
				Assert.False(Find<Panel>(form, "_updateFoundGroup").Visible);
			}

			using (UpdateForm form = Check(new Uri(Path.Combine(folder, "missing.xml")).AbsoluteUri, "3.0"))
			{
				// An address that cannot be read is named in the status, the button reads Close,
				// and LastError stays null.
				Assert.Contains("missing.xml", Find<Label>(form, "_statusLabel").Text);
				Assert.Equal("Close", Find<Button>(form, "_cancel").Text);
				Assert.False(Find<Panel>(form, "_updateFoundGroup").Visible);
				Assert.Null(UpdateManager.LastError);
			}
		}

		class Protocol : ICustomProtocol
		{
			public string Name, Page, Followed;
			/// <summary>
			/// A protocol with a page navigates to it; one without a page only records the address
			/// it was given.
			/// </summary>
			public bool Navigate { get { return Page != null; } }
			public string Scheme { get { return Name; } }
			public bool CanProcessUri(Uri uri) { return uri.Scheme == Name; }
			public Stream GetResourceStream(Uri uri)
			{
				Followed = uri.OriginalString;
				// Returns a null stream for a scheme that only acts, otherwise the page text as
				// UTF-8.
				return Page == null ? null : new MemoryStream(Encoding.UTF8.GetBytes(Page));
			}
		}

		[Fact]
		public void SmallIeLinksRaiseCustomSchemesAndEndWhereTheNextStarts()
		{
			Protocol act = new Protocol { Name = "garrovel" };
			Protocol page = new Protocol { Name = "dls", Page = "<title>Script</title><p>Script page</p>" };
			// Registration is static, and registering null in finally removes both schemes.
			SmallIe.RegisterCustomProtocol("garrovel", act);
			SmallIe.RegisterCustomProtocol("dls", page);
			try
			{
				using (Form host = new Form())
				{
					SmallIe ie = new SmallIe();
					ie.Dock = DockStyle.Fill;
					host.Controls.Add(ie);
					string title = null;
					ie.TitleChanged += delegate(object sender, string text) { title = text; };
					host.Show();
					// The first link is left open, as the Manager's "Buy Now" is: it ends where the next starts.
					ie.Navigate("html://<html><head><title>Start</title></head><body><p>The Use Limit</p>" +
						"<table><tr><td><a href='garrovel:DomApplication.ShowHelp(\"limits/use\")'>Reference</td><td><a href=\"dls:script/x\">Script</a></td></tr></table><a href='#Top'>Top</a></body></html>");
					Application.DoEvents();
					// The page is shown as a LinkLabel two levels inside the view, and its links
					// are checked by the text each one covers.
					LinkLabel view = (LinkLabel)ie.Controls[0].Controls[0];
					Assert.Equal("Start", title);
					Assert.Equal(new[] { "Reference", "Script", "Top" }, view.Links.Cast<LinkLabel.Link>().Select(l => view.Text.Substring(l.Start, l.Length)));

					// A scheme that only acts leaves the page as it was.
					Click(view, 0);
					Assert.Equal("garrovel:DomApplication.ShowHelp(\"limits/use\")", act.Followed);
					Assert.StartsWith("The Use Limit", view.Text);
					Assert.Null(page.Followed);

					// An address in the page keeps the page, as a browser does.
					Click(view, 2);
					// The "#Top" link stays on the same page.
					Assert.StartsWith("The Use Limit", view.Text);

					// A scheme that navigates shows its stream as the page, here a page with no links, while a link has the focus.
					view.Focus();
					Click(view, 1);
					Assert.Equal("dls:script/x", page.Followed);
					Assert.Equal("Script page", view.Text);
					Assert.Equal("Script", title);
					TextBox next = new TextBox();
					host.Controls.Add(next);
					next.Focus();
					// Focus can still move to another control after the page was replaced while
					// one of its links held it.
					Assert.True(next.Focused);
				}
			}
			finally
			{
				SmallIe.RegisterCustomProtocol("garrovel", null);
				SmallIe.RegisterCustomProtocol("dls", null);
			}
		}

		[Fact]
		public void MessageBoxExShowsTheWholeTextOfItsCustomControls()
		{
			LinkLabel link = new LinkLabel();
			link.Text = "http://www.examplesoft.example";
			using (MessageBoxEx box = new MessageBoxEx(null, "No licensed components could be found.", "No Licenses"))
			{
				box.AddCustomControl(link);
				box.Show();
				Application.DoEvents();
				// The box must size its custom control to at least its preferred width, so the
				// link text is not cut off.
				Assert.True(link.Width >= link.PreferredSize.Width, link.Width + " < " + link.PreferredSize.Width);
			}
		}

		/// <summary>Clicks a link of the page: the link control raises LinkClicked as a mouse click on the link does.</summary>
		static void Click(LinkLabel view, int link)
		{
			// OnLinkClicked is protected, so reflection raises LinkClicked without a mouse event.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new LinkLabelLinkClickedEventArgs(view.Links[link]) });
		}

		internal static void Pump(Func<bool> done)
		{
			// Gives up after 20 seconds without failing, so the caller's assertions report what
			// did not happen.
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			// One last DoEvents handles messages posted by the step that met the condition.
			Application.DoEvents();
		}

		static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches all descendants; with no match, [0] throws.
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}

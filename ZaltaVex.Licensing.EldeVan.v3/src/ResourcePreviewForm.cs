/*
 * Previews a license resource in a dialog: it draws the resource directly when it decodes as an
 * image, and otherwise loads its address in an embedded browser through a custom "licres"
 * protocol. While the form is alive, the global resolve context is swapped for one built from the
 * license, and Dispose restores the saved one. All forms share one static protocol handler. Each
 * form registers its license under a per-instance id sent as the URI query, so the handler can
 * resolve each request under the right license.
 */
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ResourcePreviewForm : ZaltaVex.AppDom.v3.BaseDialog
	{
		static LicResProtocol _licResProtocol;
		BufferedPictureBox _imagePreview;
		SecureLicenseContext _context;
		SkinnedButton _close;
		string _instanceId = Guid.NewGuid().ToString("N");
		ShadowPanel _shadowPanel;
		SmallIe _previewBrowser;
		Label _noPreviewLabel;
		
		public ResourcePreviewForm(Image image)
		{
			InitializeComponent();
			InitializeFromImage(image);
		}

		void InitializeFromImage(Image image)
		{
			if (image == null)
			{
				_noPreviewLabel.Visible = true;
				return;
			}

			_imagePreview = new BufferedPictureBox();
			_imagePreview.Image = image;
			_imagePreview.BackColor = Color.White;
			_imagePreview.Size = image.Size;
			Panel cont = new Panel();
			cont.BackColor = Color.White;
			cont.AutoScroll = true;
			cont.Dock = DockStyle.Fill;
			cont.Controls.Add(_imagePreview);
			_shadowPanel.Controls.Add(cont);

			// Example: with padding 10 on every side, a 37-pixel footer and a 100x80 image, this
			// gives 120x139, which the minimums below raise to 250x200.
			Size size = new Size(_shadowPanel.Padding.Left + _shadowPanel.Padding.Right + image.Width, _shadowPanel.Padding.Bottom + _shadowPanel.Padding.Top + Footer.Height + image.Height + 2); //the 2 is the border on the shadow panel
			if (size.Width < 250) size.Width = 250;
			if (size.Height < 200) size.Height = 200;

			Screen screen = Screen.FromControl(this);
			if (screen != null)
			{
				// The size is capped at three quarters of the screen's working area, for example
				// 1440 on a 1920-wide screen; larger images scroll inside the AutoScroll panel.
				int maxWidth = screen.WorkingArea.Width * 3 / 4;
				int maxHeight = screen.WorkingArea.Height * 3 / 4;

				if (size.Width > maxWidth) size.Width = maxWidth;
				if (size.Height > maxHeight) size.Height = maxHeight;
			}

			this.ClientSize = size;		
		}

		public ResourcePreviewForm(SecureLicense license, string resource)
		{
			InitializeComponent();

			// The previous context is kept so Dispose can put it back.
			_context = SecureLicenseContext.ResolveContext;
			SecureLicenseContext.ResolveContext = SecureLicenseContext.CreateResolveContext(license);

			bool showBrowser = false;

			if (license != null)
			{
				// GetResource takes the address by ref, so the browser path below navigates to the
				// updated value.
				using (Stream resourceStream = SecureLicense.GetResource(ref resource))
				{
					if (resourceStream != null)
					{
						try
						{
							Image image = Image.FromStream(resourceStream);
							InitializeFromImage(image);
							// Returning here skips the browser setup; the swapped context still
							// stays in place until Dispose.
							return;
						}
						catch
						{
							// A stream that Image.FromStream rejects is handed to the browser
							// instead, so the handler must be able to find this license by the
							// form's id.
							_licResProtocol.AddLicense(_instanceId, license);
							showBrowser = true;
						}
					}
				}
			}

			if (showBrowser)
			{
				// The form id becomes the URI query, which LicResProtocol strips of its leading
				// '?' to look the license up.
				if (resource.StartsWith("licres://"))
					resource += "?" + _instanceId;
				_previewBrowser.Visible = showBrowser;
				_shadowPanel.ContentBorderColor = Color.Transparent;

				// This page shows a loading message and redirects itself to the resource after 100
				// ms; braces are doubled because the text goes through string.Format.
				string html = "html://" + string.Format(@"<html>
<head>
	<script language=""JavaScript"">
		setTimeout('Redirect()',100);
		function Redirect()
		{{
			window.open( '{0}', '_self', null, true );
			
		}}
	</script>
</head>
<body style=""border:none;font:messagebox"">
	<table width=""100%"" height=""100%""><tr><td valign=""middle"" align=""center"" style=""border:none;font:messagebox""><b>Loading preview...</b></td></tr></table>
</body>
</html>", resource);
				_previewBrowser.Navigate(html);
			}
			else
			{
				_noPreviewLabel.Visible = true;
			}
		}

		/// <summary>
		/// Runs once per process, so a single handler serves every open preview form.
		/// </summary>
		static ResourcePreviewForm()
		{
			_licResProtocol = new LicResProtocol();
			SmallIe.RegisterCustomProtocol("ResourcePreviewFormLicRes", _licResProtocol);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourcePreviewForm));
			this._close = new Elrora.Shared.SkinnedButton();
			this._shadowPanel = new Elrora.Shared.ShadowPanel();
			this._noPreviewLabel = new System.Windows.Forms.Label();
			this._previewBrowser = new Elrora.Shared.SmallIe();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			this._shadowPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._previewBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._close);
			this.Footer.Location = new System.Drawing.Point(0, 444);
			this.Footer.Size = new System.Drawing.Size(665, 37);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._shadowPanel);
			this.Body.Size = new System.Drawing.Size(665, 442);
			// 
			// _close
			// 
			this._close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._close.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._close.Location = new System.Drawing.Point(557, 6);
			this._close.Name = "_close";
			this._close.Size = new System.Drawing.Size(100, 25);
			this._close.TabIndex = 0;
			this._close.Text = "&Close";
			this._close.UseVisualStyleBackColor = false;
			// 
			// _shadowPanel
			// 
			this._shadowPanel.BackColor = System.Drawing.Color.Transparent;
			this._shadowPanel.Controls.Add(this._noPreviewLabel);
			this._shadowPanel.Controls.Add(this._previewBrowser);
			this._shadowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._shadowPanel.Location = new System.Drawing.Point(0, 0);
			this._shadowPanel.Name = "_shadowPanel";
			this._shadowPanel.ShadowBackColor = System.Drawing.Color.Transparent;
			this._shadowPanel.Size = new System.Drawing.Size(665, 442);
			this._shadowPanel.TabIndex = 1;
			// 
			// _noPreviewLabel
			// 
			this._noPreviewLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._noPreviewLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(182)))), ((int)(((byte)(221)))));
			this._noPreviewLabel.Location = new System.Drawing.Point(84, 10);
			this._noPreviewLabel.Name = "_noPreviewLabel";
			this._noPreviewLabel.Size = new System.Drawing.Size(490, 422);
			this._noPreviewLabel.TabIndex = 2;
			this._noPreviewLabel.Text = "The resource could not be found. This may be because the address contains replaca" +
				"ble variables that cannot be resolved until the license is validated.";
			this._noPreviewLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this._noPreviewLabel.Visible = false;
			// 
			// _previewBrowser
			// 
			this._previewBrowser.BackColor = System.Drawing.Color.White;
			this._previewBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this._previewBrowser.Enabled = true;
			this._previewBrowser.Location = new System.Drawing.Point(10, 10);
			this._previewBrowser.Name = "_previewBrowser";
			this._previewBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_previewBrowser.OcxState")));
			this._previewBrowser.Size = new System.Drawing.Size(645, 422);
			this._previewBrowser.TabIndex = 1;
			this._previewBrowser.Text = "label1";
			this._previewBrowser.Visible = false;
			// 
			// ResourcePreviewForm
			// 
			this.AcceptButton = this._close;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this._close;
			this.ClientSize = new System.Drawing.Size(665, 481);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Name = "ResourcePreviewForm";
			this.Text = "Resource Preview";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			this._shadowPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._previewBrowser)).EndInit();
			this.ResumeLayout(false);
		}


		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Dictionary.Remove does nothing for an id that was never added, as in the image path.
			_licResProtocol.RemoveLicense(_instanceId);

			if (_context != null)
			{
				SecureLicenseContext.ResolveContext = _context;
				_context = null;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			if (_imagePreview != null)
			{
				// The image is centred while it is smaller than the available area; otherwise it
				// is pinned at 0 so scrolling starts at its edge.
				if (_imagePreview.Width < this.ClientSize.Width - _shadowPanel.Padding.Left - _shadowPanel.Padding.Right)
					_imagePreview.Left = (_imagePreview.Parent.Width - _imagePreview.Width)/2;
				else
					_imagePreview.Left = 0;

				if (_imagePreview.Height < _shadowPanel.ClientRectangle.Height)
					_imagePreview.Top = (_imagePreview.Parent.Height - _imagePreview.Height) / 2;
				else
					_imagePreview.Top = 0;
			}
		}




	}


	public class LicResProtocol : ICustomProtocol
	{
		/// <summary>
		/// Maps a form's instance id to the license whose resources it may load.
		/// </summary>
		Dictionary<string, SecureLicense> _licenses = new Dictionary<string, SecureLicense>();

	
		public LicResProtocol()
		{

		}

		#region ICustomProtocol Members

		public bool Navigate
		{
			get { return true; }
		}

		public string Scheme
		{
			get { return "licres"; }
		}

		public void AddLicense(string browserId, SecureLicense license)
		{
			_licenses[browserId] = license;
		}

		public void RemoveLicense(string browserId)
		{
			_licenses.Remove(browserId);
		}

		public bool CanProcessUri(Uri uri)
		{
			SecureLicense license;
			// The query is read without its leading '?', matching the id appended in
			// ResourcePreviewForm.
			_licenses.TryGetValue(uri.Query.Substring(1), out license);

			if (license == null)
				return false;

			return string.Compare(uri.Scheme, "licres", true) == 0;
		}

		public Stream GetResourceStream(Uri uri)
		{
			SecureLicense license;
			_licenses.TryGetValue(uri.Query.Substring(1), out license);

			if (license == null)
				return null;

			string address = uri.ToString();
			// The current context is saved and restored in finally, so it comes back even if
			// GetResource throws.
			SecureLicenseContext context = SecureLicenseContext.ResolveContext;
			try
			{
				SecureLicenseContext.ResolveContext = SecureLicenseContext.CreateResolveContext(license);
				return SecureLicense.GetResource(ref address);
			}
			finally
			{
				SecureLicenseContext.ResolveContext = context;
			}
	
		}
		#endregion
	}
	
}

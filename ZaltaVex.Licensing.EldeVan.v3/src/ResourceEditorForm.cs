/*
 * A Windows Forms dialog that edits one license resource as plain text, as an image, or as a file
 * that is embedded, read from a local path, or referenced by an address. The constructor picks the
 * starting tab and option from the resource's existing state. The browse handlers load file bytes
 * into _importedData and update the size label, while the image tab previews a chosen path. On OK,
 * the selected tab decides which fields of the held resource are overwritten, and the caller then
 * reads the edited object from LicenseResource.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinEditors;
using Elrora.Shared;
using Elrora.Shared.Wizards;
using SkinnedButton = Elrora.Shared.SkinnedButton;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ResourceEditorForm : BaseDialog
	{
		/// <summary>
		/// Path last chosen on the image tab; reload and save use it. It stays null when the
		/// preview came from the resource's own Data.
		/// </summary>
		string _importedImageLocation;
		/// <summary>
		/// Bytes from the last file browsed on the file tab, or the resource's original Data when
		/// the dialog opens on the embed option; written to the resource when OK is pressed with
		/// embed selected.
		/// </summary>
		byte[] _importedData;
		/// <summary>
		/// Passed on to UriCollectionEditor when the remote address list is edited.
		/// </summary>
		LicenseFile _licenseFile;
		
		private SkinnedButton _ok;
		private TextBox _text;
		private ShadowPanel _imagePreviewPanel;
		private BufferedPictureBox _imagePreview;
		private SkinnedButton _reloadImage;
		private SkinnedButton _browseForImage;
		private SkinnedButton _saveImage;
		private RadioButton _localFileOption;
		private UltraTextEditor _remoteFileText;
		private UltraTextEditor _localFileText;
		private RadioButton _remoteFileOption;
		private SkinnedButton _browseEmbeddedFile;
		private RadioButton _embedFileOption;
		private Label _sizeLabel;
		private Label _imageReferenceNote;
		private TabControl _tabs;
		private TabPage _textPage;
		private TabPage _imagePage;
		private TabPage _filePage;
		private SkinnedButton _cancel;

		/// <summary>
		/// A null resource is replaced by a new one, so LicenseResource is never null after
		/// construction and OK edits that object in place.
		/// </summary>
		public ResourceEditorForm(LicenseFile licenseFile, LicenseResource resource)
		{
			InitializeComponent();

            ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Resource%20Editor%20Form.html";

			if (resource == null)
				resource = new LicenseResource();
			
			_licenseResource = resource;
			_licenseFile = licenseFile;
			_browseForImage.Image = Icons.GetIconAt(CommonIconIndex.OpenFolder);
			_reloadImage.Image = Icons.GetIconAt(CommonIconIndex.HotRefresh);
			_saveImage.Image = Icons.GetIconAt(CommonIconIndex.DiskDrive);
            _browseEmbeddedFile.Image = Icons.GetIconAt(CommonIconIndex.OpenFolder);
            _localFileText.ButtonsLeft[0].Appearance.Image = Icons.GetIconAt(CommonIconIndex.OpenFolder);
			_remoteFileText.ButtonsLeft[0].Appearance.Image = Icons.GetIconAt(CommonIconIndex.MapNetworkDrive);

            // Each check returns, so the order is a priority: text wins over Source, Source over
            // Address, Address over Data. A resource holding both a Source and an Address opens on
            // the local-file option.
            if (resource.IsText)
            {
                _tabs.SelectedTab = _textPage;
                _text.Text = resource.Text;
                return;
            }

            if (resource.Source != null)
            {
                _localFileOption.Checked = true;
                _localFileText.Text = resource.Source;
                _tabs.SelectedTab = _filePage;
                return;
            }

            if (resource.Address != null)
            {
                _remoteFileOption.Checked = true;
                _remoteFileText.Text = resource.Address;
                _tabs.SelectedTab = _filePage;
                return;
            }

            // Decoding errors are swallowed on purpose. Data that is not an image falls through to
            // the embed option instead of failing the dialog.
            Image img = null;
            try
            {
                if (resource.Data != null)
                    using (MemoryStream ms = new MemoryStream(resource.Data))
                        img = Image.FromStream(ms);
            }
            catch { }

            if (img != null)
            {
                _imagePreview.Image = img;
                _tabs.SelectedTab = _imagePage;
                _saveImage.Enabled = true;
                return;
            }

            // Keeps non-image data so that pressing OK with embed still selected writes the same
            // bytes back. With null Data, the designer's "No data embedded" label stays.
            _importedData = resource.Data;
            if (resource.Data != null)
                _sizeLabel.Text = String.Format("Size: {0} KB", resource.Data.Length / 1024);
            _embedFileOption.Checked = true;
            _tabs.SelectedTab = _filePage;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Elrora.Shared.PowerTip.PowerTipInfo textTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo imagePreviewTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo browseForImageTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo reloadImageTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo saveImageTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Infragistics.Win.UltraWinEditors.EditorButton localFileButton = new Infragistics.Win.UltraWinEditors.EditorButton("Edit");
            Elrora.Shared.PowerTip.PowerTipInfo localFileTextTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Infragistics.Win.UltraWinEditors.EditorButton remoteFileButton = new Infragistics.Win.UltraWinEditors.EditorButton("Edit");
            Elrora.Shared.PowerTip.PowerTipInfo remoteFileTextTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo browseEmbeddedFileTip = new Elrora.Shared.PowerTip.PowerTipInfo();
            _text = new System.Windows.Forms.TextBox();
            _imagePreview = new Elrora.Shared.BufferedPictureBox();
            _browseForImage = new Elrora.Shared.SkinnedButton();
            _reloadImage = new Elrora.Shared.SkinnedButton();
            _saveImage = new Elrora.Shared.SkinnedButton();
            _localFileText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _remoteFileText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _browseEmbeddedFile = new Elrora.Shared.SkinnedButton();
            _cancel = new Elrora.Shared.SkinnedButton();
            _ok = new Elrora.Shared.SkinnedButton();
            _imagePreviewPanel = new Elrora.Shared.ShadowPanel();
            _localFileOption = new System.Windows.Forms.RadioButton();
            _remoteFileOption = new System.Windows.Forms.RadioButton();
            _embedFileOption = new System.Windows.Forms.RadioButton();
            _sizeLabel = new System.Windows.Forms.Label();
            _imageReferenceNote = new System.Windows.Forms.Label();
            _tabs = new System.Windows.Forms.TabControl();
            _textPage = new Elrora.Shared.BufferedTabPage();
            _imagePage = new Elrora.Shared.BufferedTabPage();
            _filePage = new Elrora.Shared.BufferedTabPage();
            Footer.SuspendLayout();
            Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_imagePreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_localFileText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_remoteFileText)).BeginInit();
            _imagePreviewPanel.SuspendLayout();
            _tabs.SuspendLayout();
            _textPage.SuspendLayout();
            _imagePage.SuspendLayout();
            _filePage.SuspendLayout();
            this.SuspendLayout();
            // 
            // Footer
            // 
            Footer.Controls.Add(this._ok);
            Footer.Controls.Add(this._cancel);
            Footer.Location = new System.Drawing.Point(0, 308);
            Footer.Size = new System.Drawing.Size(462, 37);
            // 
            // Body
            // 
            Body.Controls.Add(this._tabs);
            Body.Location = new System.Drawing.Point(0, 53);
            Body.Size = new System.Drawing.Size(462, 254);
            // 
            // _text
            // 
            _text.AcceptsReturn = true;
            _text.AcceptsTab = true;
            _text.Dock = System.Windows.Forms.DockStyle.Fill;
            _text.Location = new System.Drawing.Point(3, 3);
            _text.Multiline = true;
            _text.Name = "_text";
            textTip.Control = _text;
            textTip.Tip = "Text to embed as the resource.";
            this.InfoTip.SetPowerTip(_text, textTip);
            _text.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            _text.Size = new System.Drawing.Size(431, 205);
            _text.TabIndex = 0;
            // 
            // _imagePreview
            // 
            _imagePreview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            _imagePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            _imagePreview.Location = new System.Drawing.Point(10, 10);
            _imagePreview.Name = "_imagePreview";
            _imagePreview.OffsetBackgroundImage = false;
            imagePreviewTip.Control = _imagePreview;
            imagePreviewTip.Tip = "Preview of the selected image.";
            this.InfoTip.SetPowerTip(_imagePreview, imagePreviewTip);
            _imagePreview.Size = new System.Drawing.Size(299, 179);
            _imagePreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            _imagePreview.TabIndex = 0;
            _imagePreview.TabStop = false;
            // 
            // _browseForImage
            // 
            _browseForImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            _browseForImage.Location = new System.Drawing.Point(331, 16);
            _browseForImage.Name = "_browseForImage";
            browseForImageTip.Control = _browseForImage;
            browseForImageTip.Tip = "Browse for an image located on this machine or the network and import it into the" +
                    " license.";
            this.InfoTip.SetPowerTip(_browseForImage, browseForImageTip);
            _browseForImage.Size = new System.Drawing.Size(100, 25);
            _browseForImage.TabIndex = 0;
            _browseForImage.Text = "Import...";
            _browseForImage.UseVisualStyleBackColor = true;
            _browseForImage.Click += new System.EventHandler(this._browseForImage_Click);
            // 
            // _reloadImage
            // 
            _reloadImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            _reloadImage.Enabled = false;
            _reloadImage.Location = new System.Drawing.Point(331, 47);
            _reloadImage.Name = "_reloadImage";
            reloadImageTip.Control = _reloadImage;
            reloadImageTip.Tip = "Reloads the image previously Imported.";
            this.InfoTip.SetPowerTip(_reloadImage, reloadImageTip);
            _reloadImage.Size = new System.Drawing.Size(100, 25);
            _reloadImage.TabIndex = 0;
            _reloadImage.Text = "&Reload";
            _reloadImage.UseVisualStyleBackColor = true;
            _reloadImage.Click += new System.EventHandler(this._reloadImage_Click);
            // 
            // _saveImage
            // 
            _saveImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            _saveImage.Enabled = false;
            _saveImage.Location = new System.Drawing.Point(331, 109);
            _saveImage.Name = "_saveImage";
            saveImageTip.Control = _saveImage;
            saveImageTip.Tip = "Save the embeded image to disk.";
            this.InfoTip.SetPowerTip(_saveImage, saveImageTip);
            _saveImage.Size = new System.Drawing.Size(100, 25);
            _saveImage.TabIndex = 0;
            _saveImage.Text = "Save...";
            _saveImage.UseVisualStyleBackColor = true;
            _saveImage.Click += new System.EventHandler(this._saveImage_Click);
            // 
            // _localFileText
            // 
            _localFileText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            localFileButton.Key = "Edit";
            localFileButton.Text = "";
            localFileButton.Width = 24;
            _localFileText.ButtonsLeft.Add(localFileButton);
            _localFileText.Location = new System.Drawing.Point(34, 98);
            _localFileText.Name = "_localFileText";
            localFileTextTip.Control = _localFileText;
            localFileTextTip.Tip = "The latest version of the file will automatically be embedded in the license each" +
                    " time it is saved.";
            this.InfoTip.SetPowerTip(_localFileText, localFileTextTip);
            _localFileText.Size = new System.Drawing.Size(384, 25);
            _localFileText.TabIndex = 4;
            _localFileText.TextChanged += new System.EventHandler(this._localFileText_TextChanged);
            _localFileText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._localFileText_EditorButtonClick);
            // 
            // _remoteFileText
            // 
            _remoteFileText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            remoteFileButton.Key = "Edit";
            remoteFileButton.Text = "";
            remoteFileButton.Width = 24;
            _remoteFileText.ButtonsLeft.Add(remoteFileButton);
            _remoteFileText.Location = new System.Drawing.Point(34, 155);
            _remoteFileText.Name = "_remoteFileText";
            remoteFileTextTip.Control = _remoteFileText;
            remoteFileTextTip.Tip = "The actual file will be resolved at runtime when the license is validated.";
            this.InfoTip.SetPowerTip(_remoteFileText, remoteFileTextTip);
            _remoteFileText.Size = new System.Drawing.Size(384, 25);
            _remoteFileText.TabIndex = 4;
            _remoteFileText.Validating += new System.ComponentModel.CancelEventHandler(this._remoteFileText_Validating);
            _remoteFileText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._remoteFileText_EditorButtonClick);
            _remoteFileText.TextChanged += new System.EventHandler(this._remoteFileText_TextChanged);
            // 
            // _browseEmbeddedFile
            // 
            _browseEmbeddedFile.Location = new System.Drawing.Point(34, 42);
            _browseEmbeddedFile.Name = "_browseEmbeddedFile";
            browseEmbeddedFileTip.Control = _browseEmbeddedFile;
            browseEmbeddedFileTip.Tip = "Browse for a file that will be embedded directly into the license file.";
            this.InfoTip.SetPowerTip(_browseEmbeddedFile, browseEmbeddedFileTip);
            _browseEmbeddedFile.Size = new System.Drawing.Size(100, 25);
            _browseEmbeddedFile.TabIndex = 0;
            _browseEmbeddedFile.Text = "Browse...";
            _browseEmbeddedFile.UseVisualStyleBackColor = true;
            _browseEmbeddedFile.Click += new System.EventHandler(this._browseEmbeddedFile_Click);
            // 
            // _cancel
            // 
            _cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            _cancel.CausesValidation = false;
            _cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancel.Location = new System.Drawing.Point(350, 5);
            _cancel.Name = "_cancel";
            _cancel.Size = new System.Drawing.Size(100, 25);
            _cancel.TabIndex = 0;
            _cancel.Text = "&Cancel";
            _cancel.UseVisualStyleBackColor = true;
            // 
            // _ok
            // 
            _ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            _ok.Location = new System.Drawing.Point(247, 5);
            _ok.Name = "_ok";
            _ok.Size = new System.Drawing.Size(100, 25);
            _ok.TabIndex = 0;
            _ok.Text = "O&K";
            _ok.UseVisualStyleBackColor = true;
            _ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // _imagePreviewPanel
            // 
            _imagePreviewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            _imagePreviewPanel.BackColor = System.Drawing.SystemColors.Window;
            _imagePreviewPanel.Controls.Add(this._imagePreview);
            _imagePreviewPanel.Location = new System.Drawing.Point(6, 6);
            _imagePreviewPanel.Name = "_imagePreviewPanel";
            _imagePreviewPanel.Size = new System.Drawing.Size(319, 199);
            _imagePreviewPanel.TabIndex = 0;
            // 
            // _localFileOption
            // 
            _localFileOption.AutoSize = true;
            _localFileOption.ForeColor = System.Drawing.SystemColors.ControlText;
            _localFileOption.Location = new System.Drawing.Point(15, 73);
            _localFileOption.Name = "_localFileOption";
            _localFileOption.Size = new System.Drawing.Size(176, 19);
            _localFileOption.TabIndex = 0;
            _localFileOption.TabStop = true;
            _localFileOption.Text = "File located on this machine";
            // 
            // _remoteFileOption
            // 
            _remoteFileOption.AutoSize = true;
            _remoteFileOption.ForeColor = System.Drawing.SystemColors.ControlText;
            _remoteFileOption.Location = new System.Drawing.Point(15, 130);
            _remoteFileOption.Name = "_remoteFileOption";
            _remoteFileOption.Size = new System.Drawing.Size(280, 19);
            _remoteFileOption.TabIndex = 0;
            _remoteFileOption.TabStop = true;
            _remoteFileOption.Text = "File located on an web server or client\'s machine";
            // 
            // _embedFileOption
            // 
            _embedFileOption.AutoSize = true;
            _embedFileOption.ForeColor = System.Drawing.SystemColors.ControlText;
            _embedFileOption.Location = new System.Drawing.Point(15, 17);
            _embedFileOption.Name = "_embedFileOption";
            _embedFileOption.Size = new System.Drawing.Size(226, 19);
            _embedFileOption.TabIndex = 0;
            _embedFileOption.TabStop = true;
            _embedFileOption.Text = "Embed the file directly into the license";
            // 
            // _sizeLabel
            // 
            _sizeLabel.AutoSize = true;
            _sizeLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            _sizeLabel.Location = new System.Drawing.Point(140, 47);
            _sizeLabel.Name = "_sizeLabel";
            _sizeLabel.Size = new System.Drawing.Size(143, 15);
            _sizeLabel.TabIndex = 5;
            _sizeLabel.Text = "Size: (No data embedded)";
            // 
            // _imageReferenceNote
            // 
            _imageReferenceNote.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            _imageReferenceNote.ForeColor = System.Drawing.SystemColors.GrayText;
            _imageReferenceNote.Location = new System.Drawing.Point(331, 139);
            _imageReferenceNote.Name = "_imageReferenceNote";
            _imageReferenceNote.Size = new System.Drawing.Size(100, 66);
            _imageReferenceNote.TabIndex = 1;
            _imageReferenceNote.Text = "Use the \"File\" tab to reference an external image";
            // 
            // _tabs
            // 
            _tabs.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            _tabs.Controls.Add(_textPage);
            _tabs.Controls.Add(_imagePage);
            _tabs.Controls.Add(_filePage);
            _tabs.Location = new System.Drawing.Point(8, 6);
            _tabs.Name = "_tabs";
            _tabs.SelectedIndex = 0;
            _tabs.Size = new System.Drawing.Size(445, 239);
            _tabs.TabIndex = 2;
            // 
            // _textPage
            // 
            _textPage.Controls.Add(_text);
            _textPage.Location = new System.Drawing.Point(4, 24);
            _textPage.Name = "_textPage";
            _textPage.Padding = new System.Windows.Forms.Padding(3);
            _textPage.Size = new System.Drawing.Size(437, 211);
            _textPage.TabIndex = 0;
            _textPage.Text = "Text";
            _textPage.UseVisualStyleBackColor = true;
            // 
            // _imagePage
            // 
            _imagePage.Controls.Add(_imageReferenceNote);
            _imagePage.Controls.Add(_imagePreviewPanel);
            _imagePage.Controls.Add(_saveImage);
            _imagePage.Controls.Add(_browseForImage);
            _imagePage.Controls.Add(_reloadImage);
            _imagePage.Location = new System.Drawing.Point(4, 24);
            _imagePage.Name = "_imagePage";
            _imagePage.Padding = new System.Windows.Forms.Padding(3);
            _imagePage.Size = new System.Drawing.Size(437, 211);
            _imagePage.TabIndex = 1;
            _imagePage.Text = "Image";
            _imagePage.UseVisualStyleBackColor = true;
            // 
            // _filePage
            // 
            _filePage.Controls.Add(_sizeLabel);
            _filePage.Controls.Add(_localFileText);
            _filePage.Controls.Add(_browseEmbeddedFile);
            _filePage.Controls.Add(_localFileOption);
            _filePage.Controls.Add(_remoteFileText);
            _filePage.Controls.Add(_embedFileOption);
            _filePage.Controls.Add(_remoteFileOption);
            _filePage.Location = new System.Drawing.Point(4, 24);
            _filePage.Name = "_filePage";
            _filePage.Size = new System.Drawing.Size(437, 211);
            _filePage.TabIndex = 3;
            _filePage.Text = "File";
            _filePage.UseVisualStyleBackColor = true;
            // 
            // ResourceEditorForm
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(462, 345);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "ResourceEditorForm";
            this.SubTitle = "Select the resource type and import or edit the data";
            this.Title = "Resource Editor";
            Footer.ResumeLayout(false);
            Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_imagePreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_localFileText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_remoteFileText)).EndInit();
            _imagePreviewPanel.ResumeLayout(false);
            _tabs.ResumeLayout(false);
            _textPage.ResumeLayout(false);
            _textPage.PerformLayout();
            _imagePage.ResumeLayout(false);
            _filePage.ResumeLayout(false);
            _filePage.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

        LicenseResource _licenseResource;
		/// <summary>
		/// The same instance passed to the constructor, or the one created there, holding whatever
		/// OK wrote into it.
		/// </summary>
		public LicenseResource LicenseResource
		{
			get
			{
				return _licenseResource;
            }
        }

		private void _ok_Click(object sender, System.EventArgs e)
		{
            byte[] importedData = null;

            // These strings must match the Name values set in InitializeComponent. Other resource
            // fields are left as they were, so only the active tab's data is written.
            switch (_tabs.SelectedTab.Name)
            {
                case "_textPage":
                    _licenseResource.Text = _text.Text;
                    break;
				case "_imagePage":
					// The previewed image is re-encoded in its original format to get bytes. With
					// no image, Data is set to null below.
					if (_imagePreview.Image != null)
                    {
						using (MemoryStream ms = new MemoryStream())
						{
							_imagePreview.Image.Save(ms, _imagePreview.Image.RawFormat);
							ms.Flush();
							importedData = ms.ToArray();

							// A name is taken from the file only when the resource has none and
							// the preview was loaded from a path. Images decoded from Data in the
							// constructor have no ImageLocation.
							if (_imagePreview.ImageLocation != null && _imagePreview.ImageLocation.Length > 0 && _licenseResource.Name == null)
								_licenseResource.Name = Path.GetFileName(_imagePreview.ImageLocation);

						}
					}

					_licenseResource.IsText = false;
					_licenseResource.Data = importedData;
					break;
                case "_filePage":
                    if (_embedFileOption.Checked)
                        _licenseResource.Data = _importedData;
                    else if (_localFileOption.Checked)
                    {
                        // Data is cleared first, so a failed read leaves it null rather than
                        // holding stale bytes. Source and Name are still recorded after the
                        // swallowed error.
                        _licenseResource.Data = null;
                        try
                        {
                            using (FileStream fs = new FileStream(_localFileText.Text, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                            {
                                _importedData = new byte[fs.Length];
                                fs.Read(_importedData, 0, _importedData.Length);
                                _licenseResource.Data = _importedData;
                            }
                        }
                        catch { }
                        _licenseResource.Source = _localFileText.Text;
                        if (_licenseResource.Name == null && _licenseResource.Source != null)
                            _licenseResource.Name = Path.GetFileName(_licenseResource.Source);
                    }
                    else if (_remoteFileOption.Checked)
                    {
                        // An address-based resource carries no data. For example, if the resolved
                        // Uri's LocalPath is "/files/logo.png", the name becomes "logo.png".
                        _licenseResource.Data = null;
                        _licenseResource.Address = _remoteFileText.Text;
                        if (_licenseResource.Name == null)
                        {
                            Uri uri = SharedToolbox.ResolveUrl(_remoteFileText.Text, (SupportInfo)null, (SecureLicense)null, (Type)null);
                            if (uri != null)
                                _licenseResource.Name = Path.GetFileName(uri.LocalPath);
                        }
                    }
                    _licenseResource.IsText = false;
                    break;
            }
            // Setting DialogResult closes the modal dialog with OK.
            this.DialogResult = DialogResult.OK;
		}

        #region Controls
		
        /// <summary>
        /// The file is read at once so its size can be shown. The path is set even when the read
        /// fails, and that assignment selects the local option through TextChanged.
        /// </summary>
        private void _localFileText_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "All Files (*.*)|*.*";
                dialog.Title = "Locate Resource";

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
						using (Stream stream = dialog.OpenFile())
						{
							_importedData = new byte[stream.Length];
							stream.Read(_importedData, 0, _importedData.Length);
							_sizeLabel.Text = String.Format("Size: {0} KB", _importedData.Length / 1024);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxEx.ShowException(this, ex);
                    }
                    _localFileText.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// The editor's returned list replaces the field text, which in turn selects the remote
        /// option through TextChanged.
        /// </summary>
        private void _remoteFileText_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            using (UriCollectionEditor dialog = new UriCollectionEditor(_licenseFile, _remoteFileText.Text, false, true, null))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _remoteFileText.Text = dialog.GetList();
                }
            }
        }

        /// <summary>
        /// The embed option is checked only after a successful read. On failure the previous
        /// _importedData is kept unless the failure came after it was reassigned.
        /// </summary>
        private void _browseEmbeddedFile_Click(object sender, System.EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "All Files (*.*)|*.*";
                dialog.Title = "Locate Resource";

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        using (Stream stream = dialog.OpenFile())
                        {
                            _importedData = new byte[stream.Length];
                            stream.Read(_importedData, 0, _importedData.Length);
                            _sizeLabel.Text = String.Format("Size: {0} KB", _importedData.Length / 1024);
                        }
                        _embedFileOption.Checked = true;
                    }
                    catch(Exception ex)
                    {
                        MessageBoxEx.ShowException(this, ex);
                    }
                }
            }
        }

		/// <summary>
		/// Only the path is stored here; the picture box loads it through ImageLocation. The bytes
		/// are captured later, in _ok_Click, by re-encoding.
		/// </summary>
		private void _browseForImage_Click(object sender, System.EventArgs e)
		{
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Image Files (*.png;*.bmp;*.jpg;*.gif)|*.png;*.bmp;*.jpg;*.gif|All Files (*.*)|*.*";
                dialog.Title = "Locate Image";

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
					_importedImageLocation = dialog.FileName;
					_imagePreview.ImageLocation = dialog.FileName;
					_saveImage.Enabled = true;
					_reloadImage.Enabled = true;

                }
			}
        }

        /// <summary>
        /// The save dialog is prefilled with the imported path, which is null when the preview came
        /// from the resource's own data.
        /// </summary>
        private void _saveImage_Click(object sender, System.EventArgs e)
        {
            if (_imagePreview.Image != null)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = "Image Files (*.png;*.bmp;*.jpg;*.gif)|*.png;*.bmp;*.jpg;*.gif|All Files (*.*)|*.*";
                    dialog.Title = "Save Image";
                    dialog.FileName = _importedImageLocation;

                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
						_imagePreview.Image.Save(dialog.FileName);

                    }
                }
            }
        }
	
        private void _reloadImage_Click(object sender, System.EventArgs e)
        {
			// Clearing first makes the second assignment a change of value, so the picture box
			// loads the file again from disk.
			if (_importedImageLocation != null)
			{
				_imagePreview.ImageLocation = null;
				_imagePreview.ImageLocation = _importedImageLocation;
			}
        }
		
        #endregion



        /// <summary>
        /// Typing a path, or the constructor or browse handler setting one, selects the matching
        /// radio option.
        /// </summary>
        private void _localFileText_TextChanged(object sender, EventArgs e)
        {
            _localFileOption.Checked = true;
        }

        private void _remoteFileText_TextChanged(object sender, EventArgs e)
        {
            _remoteFileOption.Checked = true;
        }

        /// <summary>
        /// A URL that fails validation cancels the focus change and shows the error beside the
        /// field. The Cancel button has CausesValidation off, so the dialog can still be dismissed.
        /// </summary>
        private void _remoteFileText_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                SharedToolbox.ValidateUrl(_remoteFileText.Text, true);
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                ShowError(_remoteFileText, ex);
            }
        }
    }
}

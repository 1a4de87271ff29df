/*
 * A dialog that edits, in place, the Super Form theme held by a license file. LoadTheme fills
 * three grids (colors, images and properties) from the theme and binds the summary-page controls
 * to it through an object mapper. Grid edits flow back through per-collection Validate,
 * BeforeEdit, AfterEdit and AfterRemove handlers. Each grid keeps the key of the row being edited
 * in its own field, so a rename or delete can clear the old theme entry. The theme's Changed event
 * calls LoadTheme again, and the _updating flag suppresses that reload while a cell-button action
 * is running. UpdateThemeImagePreview keeps the preview pane in step with the selected tab and
 * row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;
using Infragistics.Win.UltraWinGrid;
using Toolbox = ZaltaVex.AppDom.v3.Toolbox;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Footer, Body, InfoTip, ErrorProvider, ErrorTips, Confirm and ValidateControl are not
	/// declared here and come from the base dialog; the handlers below write to
	/// _licenseFile.SuperFormTheme directly rather than to a copy.
	/// </summary>
	public class ThemeEditorForm : BaseDialog
	{
		/// <summary>
		/// licenseFile must be non-null, because LoadTheme and the event subscription below
		/// dereference it straight away.
		/// </summary>
		public ThemeEditorForm(LicenseFile licenseFile)
		{
			InitializeComponent();

			this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Theme%20Editor%20Form.html";

			_licenseFile = licenseFile;

			_themePreviewForm.Image = Icons.GetIconAt(CommonIconIndex.Application_AddNew);

			// LoadTheme runs before the subscription because it replaces a missing theme with a
			// default one; subscribing first would dereference a null SuperFormTheme.
			this.LoadTheme();

			// Any change to the theme, including changes made by this form's own handlers, reloads
			// the grids unless _updating is set.
			_licenseFile.SuperFormTheme.Changed += new ZaltaVex.Licensing.v3.ChangeEventHandler(SuperFormTheme_Changed);
		}

		/// <summary>
		/// The preview-form button field is disposed after the base dispose and then set to null,
		/// so a second Dispose call skips it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (_themePreviewForm != null)
			{
				_themePreviewForm.Dispose();
				_themePreviewForm = null;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Each grid is bound to a CollectionMapper whose two virtual columns (Key/Color,
		/// Key/Address, Key/Value) define the object[] rows the handlers index. Two ObjectMapper
		/// entries bind the base-color picker to the "Base" entry of SuperFormTheme.Colors and the
		/// footer URL text to the "CompanyUrl" entry of SuperFormTheme.Properties.
		/// </summary>
		private void InitializeComponent()
		{
			Elrora.Shared.ObjectMapper.MapInfo _themeColorSelectMapperInfo = new Elrora.Shared.ObjectMapper.MapInfo();
			Elrora.Shared.ObjectMapper.MapInfo _themeFooterLogoUrlMapperInfo = new Elrora.Shared.ObjectMapper.MapInfo();
			Infragistics.Win.UltraWinGrid.UltraGridBand _colorsCollection_Band_0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_colorsCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn _colorsCollection_Band_0_Column_0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
			Infragistics.Win.UltraWinGrid.UltraGridColumn _colorsCollection_Band_0_Column_1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Color");
			Infragistics.Win.Appearance _themeColorsList_ActiveCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themeColorsList_ActiveRowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themeColorsList_SelectedCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themeColorsList_SelectedRowAppearance = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty _colorsCollection_Property_0 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _colorsCollection_Property_1 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Infragistics.Win.UltraWinGrid.UltraGridBand _imagesCollection_Band_0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_imagesCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn _imagesCollection_Band_0_Column_0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
			Infragistics.Win.UltraWinGrid.UltraGridColumn _imagesCollection_Band_0_Column_1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Address");
			Infragistics.Win.Appearance _themeImagesList_ActiveCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themeImagesList_ActiveRowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themeImagesList_SelectedCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themeImagesList_SelectedRowAppearance = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty _imagesCollection_Property_0 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _imagesCollection_Property_1 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Infragistics.Win.UltraWinGrid.UltraGridBand _propertiesCollection_Band_0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_propertiesCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn _propertiesCollection_Band_0_Column_0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
			Infragistics.Win.UltraWinGrid.UltraGridColumn _propertiesCollection_Band_0_Column_1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Value");
			Infragistics.Win.Appearance _themePropertiesList_ActiveCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themePropertiesList_ActiveRowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themePropertiesList_SelectedCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _themePropertiesList_SelectedRowAppearance = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty _propertiesCollection_Property_0 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _propertiesCollection_Property_1 = new Elrora.Shared.CollectionMapper.MappedProperty();
			_close = new Elrora.Shared.SkinnedButton();
			_themeTabs = new System.Windows.Forms.TabControl();
			_summaryPage = new Elrora.Shared.BufferedTabPage();
			_themeDefaultIconsGroup = new System.Windows.Forms.GroupBox();
			_themePickInfo = new Elrora.Shared.SkinnedButton();
			_themePickWarningIcon = new Elrora.Shared.SkinnedButton();
			_themePickDefaultIcon = new Elrora.Shared.SkinnedButton();
			_themeFooterLogoGroup = new System.Windows.Forms.GroupBox();
			_themeFooterLogoUrlLabel = new System.Windows.Forms.Label();
			_themePickFooterLogo = new Elrora.Shared.SkinnedButton();
			_themeFooterLogoUrlText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_themeReset = new Elrora.Shared.SkinnedButton();
			_themeLoadDefaultColors = new Elrora.Shared.SkinnedButton();
			_themeBaseColorLabel = new System.Windows.Forms.Label();
			_themeBaseColorSelect = new Infragistics.Win.UltraWinEditors.UltraColorPicker();
			_themeColorsPage = new Elrora.Shared.BufferedTabPage();
			_themeLoadColorDefaults = new Elrora.Shared.SkinnedButton();
			_themeColorsList = new ZaltaVex.AppDom.v3.Grid();
			_colorsCollection = new Elrora.Shared.CollectionMapper();
			_themeImagesPage = new Elrora.Shared.BufferedTabPage();
			_themeImagesList = new ZaltaVex.AppDom.v3.Grid();
			_imagesCollection = new Elrora.Shared.CollectionMapper();
			_themePropertiesPage = new Elrora.Shared.BufferedTabPage();
			_themePropertiesList = new ZaltaVex.AppDom.v3.Grid();
			_propertiesCollection = new Elrora.Shared.CollectionMapper();
			_themePreviewPanel = new Elrora.Shared.ShadowPanel();
			_themePreviewPicture = new Elrora.Shared.BufferedPictureBox();
			_themePreviewExamine = new Elrora.Shared.SkinnedButton();
			_themePreviewLabel = new System.Windows.Forms.Label();
			_themePreviewForm = new Elrora.Shared.SkinnedButton();
			_themeMapper = new Elrora.Shared.ObjectMapper();
			Footer.SuspendLayout();
			Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			_themeTabs.SuspendLayout();
			_summaryPage.SuspendLayout();
			_themeDefaultIconsGroup.SuspendLayout();
			_themeFooterLogoGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_themeFooterLogoUrlText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_themeBaseColorSelect)).BeginInit();
			_themeColorsPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_themeColorsList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_colorsCollection)).BeginInit();
			_themeImagesPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_themeImagesList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_imagesCollection)).BeginInit();
			_themePropertiesPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_themePropertiesList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_propertiesCollection)).BeginInit();
			_themePreviewPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_themePreviewPicture)).BeginInit();
			_themePreviewPicture.SuspendLayout();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._close);
			this.Footer.Location = new System.Drawing.Point(0, 324);
			this.Footer.Size = new System.Drawing.Size(756, 37);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._themeTabs);
			this.Body.Controls.Add(_themePreviewPanel);
			this.Body.Controls.Add(_themePreviewForm);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(756, 270);
			// 
			// _close
			// 
			this._close.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._close.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._close.Location = new System.Drawing.Point(648, 6);
			this._close.Name = "_close";
			this._close.Size = new System.Drawing.Size(100, 25);
			this._close.TabIndex = 0;
			this._close.Text = "&Close";
			this._close.UseVisualStyleBackColor = false;
			// 
			// _themeTabs
			// 
			this._themeTabs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._themeTabs.Controls.Add(_summaryPage);
			this._themeTabs.Controls.Add(_themeColorsPage);
			this._themeTabs.Controls.Add(_themeImagesPage);
			this._themeTabs.Controls.Add(_themePropertiesPage);
			this._themeTabs.Location = new System.Drawing.Point(18, 15);
			this._themeTabs.Name = "_themeTabs";
			this._themeTabs.SelectedIndex = 0;
			this._themeTabs.Size = new System.Drawing.Size(503, 237);
			this._themeTabs.TabIndex = 15;
			this._themeTabs.SelectedIndexChanged += new System.EventHandler(this._themeTabs_SelectedIndexChanged);
			// 
			// _summaryPage
			// 
			this._summaryPage.Controls.Add(_themeDefaultIconsGroup);
			this._summaryPage.Controls.Add(_themeFooterLogoGroup);
			this._summaryPage.Controls.Add(_themeReset);
			this._summaryPage.Controls.Add(_themeLoadDefaultColors);
			this._summaryPage.Controls.Add(this._themeBaseColorSelect);
			this._summaryPage.Controls.Add(this._themeBaseColorLabel);
			this._summaryPage.ForeColor = System.Drawing.SystemColors.ControlText;
			this._summaryPage.Location = new System.Drawing.Point(4, 24);
			this._summaryPage.Name = "_summaryPage";
			this._summaryPage.Size = new System.Drawing.Size(495, 209);
			this._summaryPage.TabIndex = 3;
			this._summaryPage.Text = "Summary";
			this._summaryPage.UseVisualStyleBackColor = true;
			// 
			// _themeDefaultIconsGroup
			// 
			this._themeDefaultIconsGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._themeDefaultIconsGroup.Controls.Add(this._themePickInfo);
			this._themeDefaultIconsGroup.Controls.Add(this._themePickWarningIcon);
			this._themeDefaultIconsGroup.Controls.Add(this._themePickDefaultIcon);
			this._themeDefaultIconsGroup.Location = new System.Drawing.Point(336, 73);
			this._themeDefaultIconsGroup.Name = "_themeDefaultIconsGroup";
			this._themeDefaultIconsGroup.Size = new System.Drawing.Size(145, 114);
			this._themeDefaultIconsGroup.TabIndex = 29;
			this._themeDefaultIconsGroup.TabStop = false;
			this._themeDefaultIconsGroup.Text = "Default Icons";
			// 
			// _themePickInfo
			// 
			this._themePickInfo.Location = new System.Drawing.Point(6, 81);
			this._themePickInfo.Name = "_themePickInfo";
			this._themePickInfo.Size = new System.Drawing.Size(133, 25);
			this._themePickInfo.TabIndex = 27;
			this._themePickInfo.Text = "Info...";
			this._themePickInfo.UseVisualStyleBackColor = true;
			this._themePickInfo.Click += new System.EventHandler(this._themePickInfo_Click);
			// 
			// _themePickWarningIcon
			// 
			this._themePickWarningIcon.Location = new System.Drawing.Point(6, 50);
			this._themePickWarningIcon.Name = "_themePickWarningIcon";
			this._themePickWarningIcon.Size = new System.Drawing.Size(133, 25);
			this._themePickWarningIcon.TabIndex = 27;
			this._themePickWarningIcon.Text = "Warning...";
			this._themePickWarningIcon.UseVisualStyleBackColor = true;
			this._themePickWarningIcon.Click += new System.EventHandler(this._themePickWarningIcon_Click);
			// 
			// _themePickDefaultIcon
			// 
			this._themePickDefaultIcon.Location = new System.Drawing.Point(6, 19);
			this._themePickDefaultIcon.Name = "_themePickDefaultIcon";
			this._themePickDefaultIcon.Size = new System.Drawing.Size(133, 25);
			this._themePickDefaultIcon.TabIndex = 27;
			this._themePickDefaultIcon.Text = "Default...";
			this._themePickDefaultIcon.UseVisualStyleBackColor = true;
			this._themePickDefaultIcon.Click += new System.EventHandler(this._themePickDefaultIcon_Click);
			// 
			// _themeFooterLogoGroup
			// 
			this._themeFooterLogoGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._themeFooterLogoGroup.Controls.Add(this._themeFooterLogoUrlLabel);
			this._themeFooterLogoGroup.Controls.Add(this._themePickFooterLogo);
			this._themeFooterLogoGroup.Controls.Add(this._themeFooterLogoUrlText);
			this._themeFooterLogoGroup.Location = new System.Drawing.Point(8, 73);
			this._themeFooterLogoGroup.Name = "_themeFooterLogoGroup";
			this._themeFooterLogoGroup.Size = new System.Drawing.Size(322, 114);
			this._themeFooterLogoGroup.TabIndex = 28;
			this._themeFooterLogoGroup.TabStop = false;
			this._themeFooterLogoGroup.Text = "Footer Logo";
			// 
			// _themeFooterLogoUrlLabel
			// 
			this._themeFooterLogoUrlLabel.AutoSize = true;
			this._themeFooterLogoUrlLabel.Location = new System.Drawing.Point(6, 24);
			this._themeFooterLogoUrlLabel.Name = "_themeFooterLogoUrlLabel";
			this._themeFooterLogoUrlLabel.Size = new System.Drawing.Size(28, 15);
			this._themeFooterLogoUrlLabel.TabIndex = 1;
			this._themeFooterLogoUrlLabel.Text = "URL";
			// 
			// _themePickFooterLogo
			// 
			this._themePickFooterLogo.Location = new System.Drawing.Point(54, 49);
			this._themePickFooterLogo.Name = "_themePickFooterLogo";
			this._themePickFooterLogo.Size = new System.Drawing.Size(133, 25);
			this._themePickFooterLogo.TabIndex = 27;
			this._themePickFooterLogo.Text = "Pick Image...";
			this._themePickFooterLogo.UseVisualStyleBackColor = true;
			this._themePickFooterLogo.Click += new System.EventHandler(this._themePickFooterLogo_Click);
			// 
			// _themeFooterLogoUrlText
			// 
			this._themeFooterLogoUrlText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._themeFooterLogoUrlText.AutoSize = false;
			this._themeFooterLogoUrlText.Location = new System.Drawing.Point(56, 19);
			this._themeFooterLogoUrlText.Name = "_themeFooterLogoUrlText";
			_themeFooterLogoUrlMapperInfo.Key = "CompanyUrl";
			_themeFooterLogoUrlMapperInfo.SourceProperty = "SuperFormTheme.Properties";
			_themeMapper.SetObjectMapping(_themeFooterLogoUrlText, _themeFooterLogoUrlMapperInfo);
			this._themeFooterLogoUrlText.Size = new System.Drawing.Size(254, 24);
			this._themeFooterLogoUrlText.TabIndex = 26;
			// 
			// _themeReset
			// 
			this._themeReset.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._themeReset.Image = Icons.GetIconAt(CommonIconIndex.Refresh);
			this._themeReset.Location = new System.Drawing.Point(342, 20);
			this._themeReset.Name = "_themeReset";
			this._themeReset.Size = new System.Drawing.Size(133, 25);
			this._themeReset.TabIndex = 27;
			this._themeReset.Text = "Theme Defaults";
			this._themeReset.UseVisualStyleBackColor = true;
			this._themeReset.Click += new System.EventHandler(this._themeReset_Click);
			// 
			// _themeLoadDefaultColors
			// 
			this._themeLoadDefaultColors.Image = Icons.GetIconAt(CommonIconIndex.Refresh);
			this._themeLoadDefaultColors.Location = new System.Drawing.Point(158, 36);
			this._themeLoadDefaultColors.Name = "_themeLoadDefaultColors";
			this._themeLoadDefaultColors.Size = new System.Drawing.Size(106, 25);
			this._themeLoadDefaultColors.TabIndex = 27;
			this._themeLoadDefaultColors.Text = "Default Colors";
			this._themeLoadDefaultColors.UseVisualStyleBackColor = true;
			this._themeLoadDefaultColors.Click += new System.EventHandler(this._themeLoadColorDefaults_Click);
			// 
			// _themeBaseColorLabel
			// 
			this._themeBaseColorLabel.AutoSize = true;
			this._themeBaseColorLabel.Location = new System.Drawing.Point(5, 20);
			this._themeBaseColorLabel.Name = "_themeBaseColorLabel";
			this._themeBaseColorLabel.Size = new System.Drawing.Size(63, 15);
			this._themeBaseColorLabel.TabIndex = 1;
			this._themeBaseColorLabel.Text = "Base Color";
			// 
			// _themeBaseColorSelect
			// 
			this._themeBaseColorSelect.Location = new System.Drawing.Point(8, 36);
			this._themeBaseColorSelect.Name = "_themeBaseColorSelect";
			_themeColorSelectMapperInfo.ControlProperty = "Color";
			_themeColorSelectMapperInfo.Key = "Base";
			_themeColorSelectMapperInfo.SourceProperty = "SuperFormTheme.Colors";
			_themeMapper.SetObjectMapping(_themeBaseColorSelect, _themeColorSelectMapperInfo);
			this._themeBaseColorSelect.Size = new System.Drawing.Size(144, 25);
			this._themeBaseColorSelect.TabIndex = 0;
			this._themeBaseColorSelect.Text = "Control";
			this._themeBaseColorSelect.ColorChanged += new System.EventHandler(this._themeBaseColorSelect_ColorChanged);
			this._themeBaseColorSelect.ValueChanged += new System.EventHandler(this._themeBaseColorSelect_ValueChanged);
			// 
			// _themeColorsPage
			// 
			this._themeColorsPage.Controls.Add(_themeLoadColorDefaults);
			this._themeColorsPage.Controls.Add(_themeColorsList);
			this._themeColorsPage.Location = new System.Drawing.Point(4, 24);
			this._themeColorsPage.Name = "_themeColorsPage";
			this._themeColorsPage.Padding = new System.Windows.Forms.Padding(3);
			this._themeColorsPage.Size = new System.Drawing.Size(423, 209);
			this._themeColorsPage.TabIndex = 0;
			this._themeColorsPage.Text = "Colors";
			this._themeColorsPage.UseVisualStyleBackColor = true;
			// 
			// _themeLoadColorDefaults
			// 
			this._themeLoadColorDefaults.Image = Icons.GetIconAt(CommonIconIndex.Refresh);
			this._themeLoadColorDefaults.Location = new System.Drawing.Point(345, 8);
			this._themeLoadColorDefaults.Name = "_themeLoadColorDefaults";
			this._themeLoadColorDefaults.Size = new System.Drawing.Size(96, 25);
			this._themeLoadColorDefaults.TabIndex = 12;
			this._themeLoadColorDefaults.Text = "Defaults";
			this._themeLoadColorDefaults.UseVisualStyleBackColor = true;
			this._themeLoadColorDefaults.Click += new System.EventHandler(this._themeLoadColorDefaults_Click);
			// 
			// _themeColorsList
			// 
			this._themeColorsList.AutoDelete = true;
			this._themeColorsList.DataSource = this._colorsCollection;
			_colorsCollection_Band_0_Column_0.Header.VisiblePosition = 0;
			_colorsCollection_Band_0_Column_1.Header.VisiblePosition = 1;
			_colorsCollection_Band_0.Columns.AddRange(new object[] {
            _colorsCollection_Band_0_Column_0,
            _colorsCollection_Band_0_Column_1});
			this._themeColorsList.DisplayLayout.BandsSerializer.Add(_colorsCollection_Band_0);
			_themeColorsList_ActiveCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._themeColorsList.DisplayLayout.Override.ActiveCellAppearance = _themeColorsList_ActiveCellAppearance;
			_themeColorsList_ActiveRowAppearance.BackColor = System.Drawing.Color.FromArgb(10, 170, 170, 170);
			_themeColorsList_ActiveRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(48, 170, 170, 170);
			_themeColorsList_ActiveRowAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 170, 170, 170);
			this._themeColorsList.DisplayLayout.Override.ActiveRowAppearance = _themeColorsList_ActiveRowAppearance;
			_themeColorsList_SelectedCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._themeColorsList.DisplayLayout.Override.SelectedCellAppearance = _themeColorsList_SelectedCellAppearance;
			_themeColorsList_SelectedRowAppearance.BackColor = System.Drawing.Color.FromArgb(10, 170, 170, 170);
			_themeColorsList_SelectedRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(48, 170, 170, 170);
			_themeColorsList_SelectedRowAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 170, 170, 170);
			this._themeColorsList.DisplayLayout.Override.SelectedRowAppearance = _themeColorsList_SelectedRowAppearance;
			this._themeColorsList.DisplayLayout.Override.TemplateAddRowPrompt = "New Color...";
			this._themeColorsList.Location = new System.Drawing.Point(8, 8);
			this._themeColorsList.Name = "_themeColorsList";
			this._themeColorsList.NewPrompt = "New Color...";
			this._themeColorsList.Size = new System.Drawing.Size(331, 192);
			this._themeColorsList.TabIndex = 18;
			this._themeColorsList.UseAppStyling = false;
			this._themeColorsList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._themeColorsList_InitializeLayout);
			this._themeColorsList.AfterRowActivate += new EventHandler(this._themeColorsList_AfterRowActivate);
			// 
			// _colorsCollection
			// 
			this._colorsCollection.Name = "_colorsCollection";
			_colorsCollection_Property_0.Name = "Key";
			_colorsCollection_Property_0.VirtualType = "System.String";
			_colorsCollection_Property_1.Name = "Color";
			_colorsCollection_Property_1.VirtualType = "System.Drawing.Color";
			this._colorsCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            _colorsCollection_Property_0,
            _colorsCollection_Property_1});
			this._colorsCollection.AfterRemove += new Elrora.Shared.CollectionMapperEventHandler(this._colorsCollection_AfterRemove);
			this._colorsCollection.AfterAddNew += new Elrora.Shared.CollectionMapperEventHandler(this._colorsCollection_AfterAddNew);
			this._colorsCollection.AfterEdit += new Elrora.Shared.CollectionMapperEventHandler(this._colorsCollection_AfterEdit);
			this._colorsCollection.BeforeEdit += new Elrora.Shared.CollectionMapperEventHandler(this._colorsCollection_BeforeEdit);
			this._colorsCollection.Validate += new Elrora.Shared.CollectionMapperEventHandler(this._colorsCollection_Validate);
			// 
			// _themeImagesPage
			// 
			this._themeImagesPage.Controls.Add(_themeImagesList);
			this._themeImagesPage.Location = new System.Drawing.Point(4, 24);
			this._themeImagesPage.Name = "_themeImagesPage";
			this._themeImagesPage.Padding = new System.Windows.Forms.Padding(3);
			this._themeImagesPage.Size = new System.Drawing.Size(423, 209);
			this._themeImagesPage.TabIndex = 1;
			this._themeImagesPage.Text = "Images";
			this._themeImagesPage.UseVisualStyleBackColor = true;
			// 
			// _themeImagesList
			// 
			this._themeImagesList.AutoDelete = true;
			this._themeImagesList.DataSource = this._imagesCollection;
			_imagesCollection_Band_0_Column_0.Header.VisiblePosition = 0;
			_imagesCollection_Band_0_Column_1.Header.VisiblePosition = 1;
			_imagesCollection_Band_0.Columns.AddRange(new object[] {
            _imagesCollection_Band_0_Column_0,
            _imagesCollection_Band_0_Column_1});
			this._themeImagesList.DisplayLayout.BandsSerializer.Add(_imagesCollection_Band_0);
			_themeImagesList_ActiveCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._themeImagesList.DisplayLayout.Override.ActiveCellAppearance = _themeImagesList_ActiveCellAppearance;
			_themeImagesList_ActiveRowAppearance.BackColor = System.Drawing.Color.FromArgb(10, 170, 170, 170);
			_themeImagesList_ActiveRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(48, 170, 170, 170);
			_themeImagesList_ActiveRowAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 170, 170, 170);
			this._themeImagesList.DisplayLayout.Override.ActiveRowAppearance = _themeImagesList_ActiveRowAppearance;
			_themeImagesList_SelectedCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._themeImagesList.DisplayLayout.Override.SelectedCellAppearance = _themeImagesList_SelectedCellAppearance;
			_themeImagesList_SelectedRowAppearance.BackColor = System.Drawing.Color.FromArgb(10, 170, 170, 170);
			_themeImagesList_SelectedRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(48, 170, 170, 170);
			_themeImagesList_SelectedRowAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 170, 170, 170);
			this._themeImagesList.DisplayLayout.Override.SelectedRowAppearance = _themeImagesList_SelectedRowAppearance;
			this._themeImagesList.DisplayLayout.Override.TemplateAddRowPrompt = "New Image...";
			this._themeImagesList.Location = new System.Drawing.Point(8, 8);
			this._themeImagesList.Name = "_themeImagesList";
			this._themeImagesList.NewPrompt = "New Image...";
			this._themeImagesList.Size = new System.Drawing.Size(481, 195);
			this._themeImagesList.TabIndex = 19;
			this._themeImagesList.UseAppStyling = false;
			this._themeImagesList.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._themeImagesList_InitializeRow);
			this._themeImagesList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._themeImagesList_InitializeLayout);
			this._themeImagesList.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._themeImagesList_ClickCellButton);
			this._themeImagesList.AfterRowActivate += new EventHandler(this._themeImagesList_AfterRowActivate);
			// 
			// _imagesCollection
			// 
			this._imagesCollection.Name = "_imagesCollection";
			_imagesCollection_Property_0.Name = "Key";
			_imagesCollection_Property_0.VirtualType = "System.String";
			_imagesCollection_Property_1.Name = "Address";
			_imagesCollection_Property_1.VirtualType = "System.String";
			this._imagesCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            _imagesCollection_Property_0,
            _imagesCollection_Property_1});
			this._imagesCollection.AfterRemove += new Elrora.Shared.CollectionMapperEventHandler(this._imagesCollection_AfterRemove);
			this._imagesCollection.BeforeAddNew += new Elrora.Shared.CollectionMapperEventHandler(this._imagesCollection_BeforeAddNew);
			this._imagesCollection.AfterEdit += new Elrora.Shared.CollectionMapperEventHandler(this._imagesCollection_AfterEdit);
			this._imagesCollection.BeforeEdit += new Elrora.Shared.CollectionMapperEventHandler(this._imagesCollection_BeforeEdit);
			this._imagesCollection.Validate += new Elrora.Shared.CollectionMapperEventHandler(this._imagesCollection_Validate);
			// 
			// _themePropertiesPage
			// 
			this._themePropertiesPage.Controls.Add(_themePropertiesList);
			this._themePropertiesPage.Location = new System.Drawing.Point(4, 24);
			this._themePropertiesPage.Name = "_themePropertiesPage";
			this._themePropertiesPage.Size = new System.Drawing.Size(423, 209);
			this._themePropertiesPage.TabIndex = 2;
			this._themePropertiesPage.Text = "Properties";
			this._themePropertiesPage.UseVisualStyleBackColor = true;
			// 
			// _themePropertiesList
			// 
			this._themePropertiesList.DataSource = this._propertiesCollection;
			_propertiesCollection_Band_0_Column_0.Header.VisiblePosition = 0;
			_propertiesCollection_Band_0_Column_1.Header.VisiblePosition = 1;
			_propertiesCollection_Band_0.Columns.AddRange(new object[] {
            _propertiesCollection_Band_0_Column_0,
            _propertiesCollection_Band_0_Column_1});
			this._themePropertiesList.DisplayLayout.BandsSerializer.Add(_propertiesCollection_Band_0);
			_themePropertiesList_ActiveCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._themePropertiesList.DisplayLayout.Override.ActiveCellAppearance = _themePropertiesList_ActiveCellAppearance;
			_themePropertiesList_ActiveRowAppearance.BackColor = System.Drawing.Color.FromArgb(10, 170, 170, 170);
			_themePropertiesList_ActiveRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(48, 170, 170, 170);
			_themePropertiesList_ActiveRowAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 170, 170, 170);
			this._themePropertiesList.DisplayLayout.Override.ActiveRowAppearance = _themePropertiesList_ActiveRowAppearance;
			_themePropertiesList_SelectedCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._themePropertiesList.DisplayLayout.Override.SelectedCellAppearance = _themePropertiesList_SelectedCellAppearance;
			_themePropertiesList_SelectedRowAppearance.BackColor = System.Drawing.Color.FromArgb(10, 170, 170, 170);
			_themePropertiesList_SelectedRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(48, 170, 170, 170);
			_themePropertiesList_SelectedRowAppearance.BorderColor = System.Drawing.Color.FromArgb(80, 170, 170, 170);
			this._themePropertiesList.DisplayLayout.Override.SelectedRowAppearance = _themePropertiesList_SelectedRowAppearance;
			this._themePropertiesList.Location = new System.Drawing.Point(8, 8);
			this._themePropertiesList.Name = "_themePropertiesList";
			this._themePropertiesList.Size = new System.Drawing.Size(331, 192);
			this._themePropertiesList.TabIndex = 19;
			this._themePropertiesList.UseAppStyling = false;
			// 
			// _propertiesCollection
			// 
			this._propertiesCollection.Name = "_propertiesCollection";
			_propertiesCollection_Property_0.Name = "Key";
			_propertiesCollection_Property_0.VirtualType = "System.String";
			_propertiesCollection_Property_1.Name = "Value";
			_propertiesCollection_Property_1.VirtualType = "System.String";
			this._propertiesCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            _propertiesCollection_Property_0,
            _propertiesCollection_Property_1});
			this._propertiesCollection.AfterRemove += new Elrora.Shared.CollectionMapperEventHandler(this._propertiesCollection_AfterRemove);
			this._propertiesCollection.AfterEdit += new Elrora.Shared.CollectionMapperEventHandler(this._propertiesCollection_AfterEdit);
			this._propertiesCollection.BeforeEdit += new Elrora.Shared.CollectionMapperEventHandler(this._propertiesCollection_BeforeEdit);
			this._propertiesCollection.Validate += new Elrora.Shared.CollectionMapperEventHandler(this._propertiesCollection_Validate);
			// 
			// _themePreviewPanel
			// 
			this._themePreviewPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._themePreviewPanel.BackColor = System.Drawing.Color.Transparent;
			this._themePreviewPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._themePreviewPanel.ContentBorderColor = System.Drawing.Color.White;
			this._themePreviewPanel.Controls.Add(this._themePreviewPicture);
			this._themePreviewPanel.Controls.Add(this._themePreviewLabel);
			this._themePreviewPanel.Location = new System.Drawing.Point(527, 66);
			this._themePreviewPanel.Name = "_themePreviewPanel";
			this._themePreviewPanel.ShadowBackColor = System.Drawing.Color.Transparent;
			this._themePreviewPanel.Size = new System.Drawing.Size(220, 194);
			this._themePreviewPanel.TabIndex = 17;
			// 
			// _themePreviewPicture
			// 
			this._themePreviewPicture.BackColor = System.Drawing.Color.White;
			this._themePreviewPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._themePreviewPicture.Controls.Add(this._themePreviewExamine);
			this._themePreviewPicture.Dock = System.Windows.Forms.DockStyle.Fill;
			this._themePreviewPicture.Location = new System.Drawing.Point(10, 10);
			this._themePreviewPicture.Name = "_themePreviewPicture";
			this._themePreviewPicture.OffsetBackgroundImage = false;
			this._themePreviewPicture.Size = new System.Drawing.Size(200, 174);
			this._themePreviewPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this._themePreviewPicture.TabIndex = 1;
			this._themePreviewPicture.TabStop = false;
			// 
			// _themePreviewExamine
			// 
			this._themePreviewExamine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._themePreviewExamine.Image = Icons.GetIconAt(CommonIconIndex.Application_AddNew);
			this._themePreviewExamine.Location = new System.Drawing.Point(173, 147);
			this._themePreviewExamine.Name = "_themePreviewExamine";
			this._themePreviewExamine.ShouldDrawFocus = false;
			this._themePreviewExamine.Size = new System.Drawing.Size(24, 24);
			this._themePreviewExamine.TabIndex = 2;
			this._themePreviewExamine.UseVisualStyleBackColor = true;
			this._themePreviewExamine.Visible = false;
			this._themePreviewExamine.Click += new System.EventHandler(this._themePreviewExamine_Click);
			// 
			// _themePreviewLabel
			// 
			this._themePreviewLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._themePreviewLabel.ForeColor = System.Drawing.Color.FromArgb(46, 118, 171);
			this._themePreviewLabel.Location = new System.Drawing.Point(10, 10);
			this._themePreviewLabel.Name = "_themePreviewLabel";
			this._themePreviewLabel.Size = new System.Drawing.Size(200, 174);
			this._themePreviewLabel.TabIndex = 0;
			this._themePreviewLabel.Text = "Preview";
			this._themePreviewLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _themePreviewForm
			// 
			this._themePreviewForm.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._themePreviewForm.Location = new System.Drawing.Point(534, 35);
			this._themePreviewForm.Name = "_themePreviewForm";
			this._themePreviewForm.Size = new System.Drawing.Size(203, 25);
			this._themePreviewForm.TabIndex = 16;
			this._themePreviewForm.Text = "Preview Form...";
			this._themePreviewForm.UseVisualStyleBackColor = false;
			this._themePreviewForm.Click += new System.EventHandler(this._themePreviewForm_Click);
			// 
			// _themeMapper
			// 
			this._themeMapper.ObjectInstance = null;
			this._themeMapper.ObjectSource = typeof(ZaltaVex.Licensing.v3.LicenseFile);
			this._themeMapper.ValidateMode = Elrora.Shared.ValidateMode.ShowDescendents;
			this._themeMapper.WrapperType = typeof(DataChangeWrapper);
			// 
			// ThemeEditorForm
			// 
			this.AcceptButton = this._close;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this._close;
			this.ClientSize = new System.Drawing.Size(756, 361);
			this.Name = "ThemeEditorForm";
			this.SubTitle = "Customize the Super Form theme ";
			this.Text = "Theme Editor";
			this.Title = "Theme Editor";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			_themeTabs.ResumeLayout(false);
			_summaryPage.ResumeLayout(false);
			_summaryPage.PerformLayout();
			_themeDefaultIconsGroup.ResumeLayout(false);
			_themeFooterLogoGroup.ResumeLayout(false);
			_themeFooterLogoGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_themeFooterLogoUrlText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_themeBaseColorSelect)).EndInit();
			_themeColorsPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_themeColorsList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_colorsCollection)).EndInit();
			_themeImagesPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_themeImagesList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_imagesCollection)).EndInit();
			_themePropertiesPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_themePropertiesList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_propertiesCollection)).EndInit();
			_themePreviewPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_themePreviewPicture)).EndInit();
			_themePreviewPicture.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Form Code

		/// <summary>
		/// Set only while the images-grid cell-button handler runs; while it is true, LoadTheme
		/// returns at once, so Changed events raised by that handler leave the grids as they are.
		/// </summary>
		bool _updating;

		/// <summary>
		/// Assigned once in the constructor; every handler reads and writes this file's
		/// SuperFormTheme and Resources.
		/// </summary>
		LicenseFile _licenseFile;

		private TabControl _themeTabs;
		private Elrora.Shared.BufferedTabPage _summaryPage;
		private System.Windows.Forms.GroupBox _themeDefaultIconsGroup;
		private Elrora.Shared.SkinnedButton _themePickInfo;
		private Elrora.Shared.SkinnedButton _themePickWarningIcon;
		private Elrora.Shared.SkinnedButton _themePickDefaultIcon;
		private System.Windows.Forms.GroupBox _themeFooterLogoGroup;
		private System.Windows.Forms.Label _themeFooterLogoUrlLabel;
		private Elrora.Shared.SkinnedButton _themePickFooterLogo;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _themeFooterLogoUrlText;
		private Elrora.Shared.SkinnedButton _themeReset;
		private Elrora.Shared.SkinnedButton _themeLoadDefaultColors;
		private System.Windows.Forms.Label _themeBaseColorLabel;
		private Infragistics.Win.UltraWinEditors.UltraColorPicker _themeBaseColorSelect;
		private Elrora.Shared.BufferedTabPage _themeColorsPage;
		private ZaltaVex.AppDom.v3.Grid _themeColorsList;
		private Elrora.Shared.SkinnedButton _themeLoadColorDefaults;
		private Elrora.Shared.BufferedTabPage _themeImagesPage;
		private ZaltaVex.AppDom.v3.Grid _themeImagesList;
		private Elrora.Shared.BufferedTabPage _themePropertiesPage;
		private ZaltaVex.AppDom.v3.Grid _themePropertiesList;
		private Elrora.Shared.ShadowPanel _themePreviewPanel;
		private Elrora.Shared.BufferedPictureBox _themePreviewPicture;
		private Elrora.Shared.SkinnedButton _themePreviewExamine;
		private Label _themePreviewLabel;
		private Elrora.Shared.SkinnedButton _themePreviewForm;
		/// <summary>
		/// Each of the three mappers holds one object[] per row in the declared column order, so
		/// array[0] is always the key and array[1] the color, address or value.
		/// </summary>
		private Elrora.Shared.CollectionMapper _colorsCollection;
		private Elrora.Shared.CollectionMapper _imagesCollection;
		private Elrora.Shared.CollectionMapper _propertiesCollection;
		private Elrora.Shared.SkinnedButton _close;
		/// <summary>
		/// ObjectInstance starts null and is replaced with a new DataChangeWrapper around the
		/// license file on each LoadTheme.
		/// </summary>
		private Elrora.Shared.ObjectMapper _themeMapper;

		/// <summary>
		/// The reset, default-color and pick-image buttons write to the theme without calling
		/// LoadTheme, so their changes reach the grids only through this handler.
		/// </summary>
		private void SuperFormTheme_Changed(object sender, ZaltaVex.Licensing.v3.ChangeEventArgs e)
		{
			this.LoadTheme();
		}

		/// <summary>
		/// Restricts color keys to this fixed list of names by using a drop-down list.
		/// </summary>
		void _themeColorsList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{			
			Infragistics.Win.ValueList list = new Infragistics.Win.ValueList();
			
			list.ValueListItems.Add("Base");
			list.ValueListItems.Add("Panel");
			list.ValueListItems.Add("PanelFade");
			list.ValueListItems.Add("Text");
			list.ValueListItems.Add("GlassPanelText");
			list.ValueListItems.Add("BaseLight");
			list.ValueListItems.Add("BaseLightLight");
			list.ValueListItems.Add("BaseHigh");
			list.ValueListItems.Add("BaseHighHigh");
			list.ValueListItems.Add("BaseHighHighHigh");
			list.ValueListItems.Add("BaseDark");
			list.ValueListItems.Add("BaseDarkDark");
			list.ValueListItems.Add("BaseHighlight");
			list.ValueListItems.Add("GlassPanelHighlightText");
			list.ValueListItems.Add("FooterText");
			list.ValueListItems.Add("Footer");
			list.ValueListItems.Add("FooterFade");
			list.ValueListItems.Add("FooterLinkText");
			list.ValueListItems.Add("SidePanel");
			list.ValueListItems.Add("SideFade");
			list.ValueListItems.Add("SideSplitter");
			list.ValueListItems.Add("SideSplitterFade");
			list.ValueListItems.Add("Header");
			list.ValueListItems.Add("HeaderFade");
			list.ValueListItems.Add("HeaderSplitter");
			list.ValueListItems.Add("HeaderSplitterFade");
			list.ValueListItems.Add("HeaderText");
			list.ValueListItems.Add("SupportLabel");
			list.ValueListItems.Add("SupportLabelFade");
			list.ValueListItems.Add("SupportPanel");
			list.ValueListItems.Add("SupportPanelFade");
			list.ValueListItems.Add("SubTitleText");
			list.ValueListItems.Add("SupportTitleText");
			list.ValueListItems.Add("SupportLabelText");
			list.ValueListItems.Add("WebBase");
			list.ValueListItems.Add("WebPanel");
			list.ValueListItems.Add("WebSide");
			list.ValueListItems.Add("WebText");
			list.ValueListItems.Add("WebSideText");
			list.ValueListItems.Add("WebSideLinkText");
			list.ValueListItems.Add("WebSideSplitterFadeText");
			list.ValueListItems.Add("WebSupportTitleText");
			list.ValueListItems.Add("WebHeader");
			list.ValueListItems.Add("WebHeaderText");

			// Band 0 is the single band, holding the Key and Color columns declared in
			// InitializeComponent.
			UltraGridColumn column = e.Layout.Bands[0].Columns["Key"];
			column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
			column.ValueList = list;
		}

		/// <summary>
		/// Each case sets CancelReason only when the value fails; a value that passes leaves it
		/// untouched.
		/// </summary>
		private void _colorsCollection_Validate(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			switch (e.Property)
			{
				case "Key":
					string key = e.Value as string;
					if(key == null || key.Length == 0)
						e.CancelReason = "Colors must have a name.";
					break;
				case "Color":
					// The cast relies on the Color column's declared type System.Drawing.Color; a
					// cell with no color chosen compares equal to Color.Empty and is refused.
					Color color = (Color)e.Value;
					if (color == Color.Empty)
						e.CancelReason = "A color must be selected.";
					break;
			}
		}

		/// <summary>
		/// Key of the color row being edited, captured in BeforeEdit. A rename or delete uses it to
		/// clear the old entry, because the row array already holds the new values by then.
		/// </summary>
		string _currentColorKey;
		/// <summary>
		/// A new row is written to the theme only if its Color element is already set; a row added
		/// with just a name adds nothing here, and its color is stored later by AfterEdit.
		/// </summary>
		private void _colorsCollection_AfterAddNew(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			object[] array = e.RootInstance as object[];
			if (array != null && array[1] != null)
			{
				_licenseFile.SuperFormTheme.Colors[array[0] as string] = (Color)array[1];
			}
		}
		
		/// <summary>
		/// Mirrors a grid edit into the theme colors. Renaming clears the color under the old key
		/// and rewrites it under the new one. A "Base" color goes through SetBaseColor and then
		/// reloads the grid, since that call can change the colors shown in the other rows.
		/// </summary>
		private void _colorsCollection_AfterEdit(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			object[] array = e.RootInstance as object[];
			switch (e.Property)
			{
				// Example: a row "Panel" holding blue is renamed to "Header". BeforeEdit captured
				// "Panel", so Colors["Panel"] becomes Color.Empty and Colors["Header"] receives
				// blue.
				case "Key":
					if (_currentColorKey != null)
						_licenseFile.SuperFormTheme.Colors[_currentColorKey] = Color.Empty;
					// From here on, a Color edit or a delete on the same row targets the new name.
					_currentColorKey = e.Value as string;
					if (array != null && array[1] is Color)
						_licenseFile.SuperFormTheme.Colors[_currentColorKey] = (Color)array[1];
					break;
				case "Color":
					// The Color cell cannot be stored without a key, so the edit is refused until
					// the row has a name.
					if (_currentColorKey == null)
					{
						e.CancelReason = "Please name the color before selecting value.";
						return;
					}

					if (array != null && array[1] is Color)
					{
						// Compared case-insensitively, so "base", "Base" and "BASE" all take the
						// base-color path.
						if (String.Compare(_currentColorKey, "Base", true) == 0)
						{
							_licenseFile.SuperFormTheme.Colors.SetBaseColor((Color)array[1], false);
							// _updating is not set on this path, so this reload always runs while
							// the edit handler is still active.
							this.LoadTheme();
						}
						else
							_licenseFile.SuperFormTheme.Colors[_currentColorKey] = (Color)array[1];
					}

					break;
			}
		}

		/// <summary>
		/// Property is null only when a whole row begins editing, and that is the point where the
		/// row's original key is captured.
		/// </summary>
		private void _colorsCollection_BeforeEdit(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			// The cast assumes RootInstance is the row's object[]; element 0 is the key column.
			if (e.Property == null)
				_currentColorKey = ((object[])e.RootInstance)[0] as string;
		}

		/// <summary>
		/// Removing a row clears the theme entry for the key captured when the row was selected,
		/// then forgets that key.
		/// </summary>
		private void _colorsCollection_AfterRemove(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			// Clearing writes Color.Empty under the key, the same value the rename path uses; with
			// no captured key, the theme is left untouched.
			if (_currentColorKey != null)
				_licenseFile.SuperFormTheme.Colors[_currentColorKey] = Color.Empty;
			_currentColorKey = null;
		}

		/// <summary>
		/// Wired to both the Colors-page and the Summary-page default buttons. Clearing the bag
		/// first drops custom keys that SetBaseColor would not overwrite.
		/// </summary>
		private void _themeLoadColorDefaults_Click(object sender, EventArgs e)
		{
			if (Confirm("ThemeColors", "You will loose all custom color choices. Continue?"))
			{
				// The handler refreshes only the preview, not the grid; the colors grid is rebuilt
				// only if the theme raises Changed for these calls.
				_licenseFile.SuperFormTheme.Colors.Dictionary.Clear();
				_licenseFile.SuperFormTheme.Colors.SetBaseColor(SuperFormTheme.DefaultBaseColor, true);
				UpdateThemeImagePreview();
			}
		}

		/// <summary>
		/// Restricts image keys to a fixed list, gives Address an edit button that opens the URI
		/// editor, and adds an "Add Resource" button column for embedding a file.
		/// </summary>
		void _themeImagesList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{
			Infragistics.Win.ValueList list = new Infragistics.Win.ValueList();
			list.ValueListItems.Add("Panel");
			list.ValueListItems.Add("Side");
			list.ValueListItems.Add("Header");
			list.ValueListItems.Add("Footer");
			list.ValueListItems.Add("FooterLogo");
			list.ValueListItems.Add("Support");
			list.ValueListItems.Add("SupportHeader");
			list.ValueListItems.Add("SupportLabel");
			list.ValueListItems.Add("SideBrand");
			list.ValueListItems.Add("DefaultIcon");
			list.ValueListItems.Add("DefaultInfoIcon");
			list.ValueListItems.Add("DefaultWarningIcon");

			UltraGridColumn column = e.Layout.Bands[0].Columns["Key"];
			column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
			column.ValueList = list;

			column = e.Layout.Bands[0].Columns["Address"];
			column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;

			// ClickCellButton recognizes this button column by its key, "Add Resource".
			column = Toolbox.AddDeleteColumn(e.Layout, false, "Add Resource", 2);
			column.CellAppearance.Image = Icons.GetIconAt(CommonIconIndex.EmbedData);
			column.CellButtonAppearance.Image = Icons.GetIconAt(CommonIconIndex.EmbedData);
		}

		/// <summary>
		/// Rows that show "(Embedded)" have a disabled, plain-edit Address cell, so no URI editor
		/// button is offered for data that has no address. Other rows go back to the column's
		/// edit-button style.
		/// </summary>
		void _themeImagesList_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
		{
			UltraGridCell cell = e.Row.Cells["Address"];
			// "(Embedded)" is the marker LoadTheme writes for images that have no URL.
			// IgnoreRowColActivation lets the cell's own Disabled activation override the row and
			// column settings.
			if (cell.Value as string == "(Embedded)")
			{
				cell.Activation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
				cell.IgnoreRowColActivation = true;
				cell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Edit;
			}
			else
			{
				// Both settings are restored for unmarked rows, because the same row can be
				// initialized again after its Address changes.
				cell.IgnoreRowColActivation = false;
				cell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Default;
			}
		}

		/// <summary>
		/// Handles the cell buttons on the images grid. A row with no key is ignored, because the
		/// embedded resource name and the theme entry are both derived from the key. _updating
		/// blocks theme reloads until the handler returns.
		/// </summary>
		private void _themeImagesList_ClickCellButton(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
		{
			// GetRealObject maps the grid row's list object back to the object[] row that
			// _imagesCollection holds.
			object[] rootInstance = _imagesCollection.GetRealObject(e.Cell.Row.ListObject) as object[];
			if (rootInstance == null)
				return;
			if (rootInstance[0] == null)
				return;

			// The flag is set only after the row checks and is cleared in finally, so the early
			// returns for embedded rows and for Cancel still reset it.
			_updating = true;

			try
			{
				switch (e.Cell.Column.Key)
				{
					case "Preview":
						// The image shown is looked up by _currentImageKey, not by the clicked
						// row's key; nothing opens if the theme has no image under that key.
						if (_currentImageKey != null)
						{
							Image image = _licenseFile.SuperFormTheme.Images[_currentImageKey];
							if (image == null)
								break;
							using (ResourcePreviewForm preview = new ResourcePreviewForm(image))
							{
								preview.ShowDialog(this);
							}
						}
						break;
					case "Address":
						// Embedded images have no address to edit.
						if (rootInstance[1] as string == "(Embedded)")
							return;
						// The editor starts from the row's current address. On OK the cell takes
						// editor.GetList() and its text selection is cleared; any other result
						// leaves the cell as it was.
						using (UriCollectionEditor editor = new UriCollectionEditor
							(
							_licenseFile, 
							rootInstance[1] as string, 
							false, 
							true,
							null
							))
						{
							if (editor.ShowDialog(this) == DialogResult.OK)
							{
								e.Cell.Value = editor.GetList();
								_themeImagesList.PerformAction(UltraGridAction.TextDeselectAll);
							}
						}
						break;
					case "Add Resource":
						using (OpenFileDialog open = new OpenFileDialog())
						{
							open.Title = "Browse for Image";
							open.Filter = "Image Files (*.png;*.jpg;*.gif;*.bmp)|*.png;*.jpg;*.gif;*.bmp|All Files (*.*)|*.*";
							if (open.ShowDialog(this) == DialogResult.OK)
							{
								// The resource name is "Auto" plus the image key, so choosing a
								// file again for the same key replaces the same resource. For
								// example, key "Header" gives "AutoHeader".
								LicenseResource lr = new LicenseResource("Auto" + rootInstance[0].ToString(), null);
								// Button2 is the default, so pressing Enter chooses No and embeds
								// the file's bytes once; the "EmbedOrLinkResource" key goes with
								// the don't-ask-again option.
								switch(MessageBoxEx.Show(this, "EmbedOrLinkResource", "Would you like to automatically embed this resource each time the license is signed? Select No to embed it just this time.", null, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxExOptions.ShowDontAskAgain, null))
								{
									// Yes stores only the file path, so the file is read again
									// each time the license is signed. No copies the bytes into
									// the license now.
									case DialogResult.Yes:
										lr.Source = open.FileName;
										break;
									case DialogResult.No:
										using (Stream stream = open.OpenFile())
										{
											// The whole file is buffered in memory, sized by
											// stream.Length, so the license grows by the file's
											// size.
											byte[] data = new byte[stream.Length];
											stream.Read(data, 0, data.Length);
											lr.Data = data;
										}
										break;
									case DialogResult.Cancel:
										return;
								}

								// The address is written and the row committed before the resource
								// is set. The AfterEdit handler then registers the licres URL for
								// the current key.
								e.Cell.Row.Cells["Address"].Value = "licres://licensefile/" + lr.Name;
								e.Cell.Row.Update();
								_licenseFile.Resources.Set(lr);
								UpdateThemeImagePreview();
							}
						}
						break;
				}
			}
			finally
			{
				_updating = false;
			}
		}

		/// <summary>
		/// Activating a row does not change _currentImageKey; the preview follows the key that
		/// BeforeEdit or AfterEdit captured.
		/// </summary>
		void _themeImagesList_AfterRowActivate(object sender, EventArgs e)
		{
			UpdateThemeImagePreview();
		}

		/// <summary>
		/// Updates the preview pane for the selected tab. On the Images tab it shows the image for
		/// the current key, with the examine button only when the image is larger than the pane. On
		/// the Colors tab it fills the pane with the active row's color, on the Summary tab with
		/// the base color, and on any other tab with white.
		/// </summary>
		void UpdateThemeImagePreview()
		{
			// The examine button is hidden first, so every early return leaves it hidden unless an
			// oversized image is shown below.
			_themePreviewExamine.Visible = false;
			if (_themeTabs.SelectedTab == _themeImagesPage)
			{
				_themePreviewPicture.BackColor = Color.White;
				if (_themeImagesList.ActiveRow == null || _currentImageKey == null)
				{
					_themePreviewPicture.Image = null;
					return;
				}

				Image image = _licenseFile.SuperFormTheme.Images[_currentImageKey];
				if (image == null)
				{
					_themePreviewPicture.Image = image;
					return;
				}
				_themePreviewPicture.Image = image;
				// Example at the designed pane size of 200 by 174: a 300 by 100 image is wider, so
				// the examine button appears; a 150 by 150 image does not show it.
				if (image.Width > _themePreviewPicture.Width || image.Height > _themePreviewPicture.Height)
					_themePreviewExamine.Visible = true;
				return;
			}

			// Off the Images tab no picture is shown, so the pane displays only its BackColor.
			_themePreviewPicture.Image = null;

			if (_themeTabs.SelectedTab == _themeColorsPage)
			{
				if (_themeColorsList.ActiveRow == null || _currentColorKey == null)
				{
					_themePreviewPicture.BackColor = Color.White;
					return;
				}

				// Cells[1] is the Color column; its value is unboxed as a Color.
				_themePreviewPicture.BackColor = (Color)_themeColorsList.ActiveRow.Cells[1].Value;
				return;
			}

			if (_themeTabs.SelectedTab == _summaryPage)
			{
				// Reads the theme's "Base" entry, which is the same entry the summary-page color
				// picker is mapped to.
				_themePreviewPicture.BackColor = _licenseFile.SuperFormTheme.Colors["Base"];
				return;
			}

			_themePreviewPicture.BackColor = Color.White;

		}

		/// <summary>
		/// Key of the images row being edited. BeforeEdit captures it and BeforeAddNew and
		/// AfterRemove reset it, and it also chooses which image the preview pane shows.
		/// </summary>
		string _currentImageKey;
		/// <summary>
		/// Mirrors image grid edits into the theme. A rename clears the old key and adds the
		/// current address under the new key. Each edit ends by refreshing the preview.
		/// </summary>
		private void _imagesCollection_AfterEdit(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			object[] array = e.RootInstance as object[];
			switch (e.Property)
			{
				// Example: a row "Header" with address U is renamed to "Side". Images["Header"] is
				// set to null and AddExternalImage("Side", U) records the address under the new
				// key.
				case "Key":
					if (_currentImageKey != null)
						_licenseFile.SuperFormTheme.Images[_currentImageKey] = null;
					_currentImageKey = e.Value as string;
					if (array != null && array[1] is string)
						_licenseFile.SuperFormTheme.Images.AddExternalImage(_currentImageKey, array[1] as string);
					break;
				case "Address":
					// Embedded rows return before the preview refresh at the end of the method.
					if (array[1] as string == "(Embedded)")
						return;
					if (_currentImageKey == null)
					{
						e.CancelReason = "Please name the image before selecting the address.";
						return;
					}

					if (array != null && array[1] is string)
						_licenseFile.SuperFormTheme.Images.AddExternalImage(_currentImageKey, array[1] as string);
					break;
			}
			this.UpdateThemeImagePreview();
		}

		private void _imagesCollection_AfterRemove(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			// A removal with no captured key does nothing, not even a preview refresh.
			if (_currentImageKey != null)
			{
				_licenseFile.SuperFormTheme.Images[_currentImageKey] = null;
				_currentImageKey = null;
				this.UpdateThemeImagePreview();
			}
		}

		private void _imagesCollection_BeforeEdit(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			// The same capture as in the colors grid: a whole-row edit start records element 0 as
			// the key the row had before any change.
			if (e.Property == null)
				_currentImageKey = ((object[])e.RootInstance)[0] as string;
		}

		private void _imagesCollection_Validate(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			switch (e.Property)
			{
				case "Key":
					string key = e.Value as string;
					if(key == null || key.Length == 0)
						e.CancelReason = "Images must have a name.";
					break;
				// The "(Embedded)" marker skips URL validation. Any other value must be non-empty
				// and pass ValidateUrl, and the last failure message wins.
				case "Address":
					if (e.Value as string == "(Embedded)")
						return;
					if (e.Value == null || (e.Value as string).Length == 0)
					{
						e.CancelReason = "An image address must be provided.";
					}
					try
					{
						SharedToolbox.ValidateUrl(e.Value as string, true);
					}
					catch (Exception ex)
					{
						e.CancelReason = ex.Message;
					}
					break;
			}
		}

		/// <summary>
		/// A new row has no prior key, so a later rename must not clear an existing image.
		/// </summary>
		private void _imagesCollection_BeforeAddNew(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			_currentImageKey = null;
		}

		/// <summary>
		/// The button is shown only when UpdateThemeImagePreview found an image larger than the
		/// pane, and it opens the image currently displayed.
		/// </summary>
		private void _themePreviewExamine_Click(object sender, EventArgs e)
		{
			if (_themePreviewPicture.Image != null)
			{
				using (ResourcePreviewForm preview = new ResourcePreviewForm(_themePreviewPicture.Image))
				{
					preview.ShowDialog(this);
				}
			}
		}

		/// <summary>
		/// Same role as _currentColorKey, but for rows of the properties grid.
		/// </summary>
		string _currentPropertyKey;		
		/// <summary>
		/// The properties collection has no add-new handlers, so a new row reaches the theme only
		/// through these Key and Value edits, once it has a name.
		/// </summary>
		private void _propertiesCollection_AfterEdit(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			object[] array = e.RootInstance as object[];
			switch (e.Property)
			{
				case "Key":
					if (_currentPropertyKey != null)
						_licenseFile.SuperFormTheme.Properties[_currentPropertyKey] = null;
					_currentPropertyKey = e.Value as string;
					if (array != null && array[1] is string)
						_licenseFile.SuperFormTheme.Properties[_currentPropertyKey] = (string)array[1];
					break;
				// Example: editing the value of a "CompanyUrl" row writes
				// Properties["CompanyUrl"], which is also the entry the footer-logo URL box on the
				// summary page is bound to.
				case "Value":
					if (_currentPropertyKey == null)
					{
						e.CancelReason = "Please name the property before entering a value.";
						return;
					}

					if (array != null && array[1] is string)
					{
						_licenseFile.SuperFormTheme.Properties[_currentPropertyKey] = (string)array[1];
					}

					break;
			}
		}

		private void _propertiesCollection_AfterRemove(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			// Removal writes null under the captured key; this is the only way a property is
			// cleared, because Validate refuses an empty value.
			if (_currentPropertyKey != null)
				_licenseFile.SuperFormTheme.Properties[_currentPropertyKey] = null;
			_currentPropertyKey = null;
		}

		private void _propertiesCollection_BeforeEdit(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			// The key is captured only when a whole row begins editing (Property is null), as in
			// the other two grids.
			if (e.Property == null)
				_currentPropertyKey = ((object[])e.RootInstance)[0] as string;
		}

		private void _propertiesCollection_Validate(object sender, Elrora.Shared.CollectionMapperEventArgs e)
		{
			switch (e.Property)
			{
				case "Key":
					string key = e.Value as string;
					if(key == null || key.Length == 0)
						e.CancelReason = "Properties must have a name.";
					break;
				case "Value":
					// The value is cast directly to string, matching the column's declared
					// System.String type.
					if (e.Value == null || ((string)e.Value).Length == 0)
					{
						e.CancelReason = "A value must be provided.";
					}
					break;
			}
		}

		/// <summary>
		/// Keeps a single preview window. A new one is created only when none exists or the last
		/// one was closed, and it shares the theme object, not a copy.
		/// </summary>
		private void _themePreviewForm_Click(object sender, EventArgs e)
		{
			if (_previewForm == null || _previewForm.IsDisposed)
			{
				_previewForm = new SuperForm(ZaltaVex.Licensing.v3.SecureLicenseContext.ResolveContext);
				_previewForm.Theme = _licenseFile.SuperFormTheme;
				_previewForm.Show(this);
				_previewForm.ShowPreviewPanel(new PreviewPanel());
			}
			else
				_previewForm.BringToFront();
		}

		/// <summary>
		/// Holds the open preview window, or null before the first click; the IsDisposed check
		/// covers a window the user has closed.
		/// </summary>
		SuperForm _previewForm;

		private void _themeBaseColorSelect_ValueChanged(object sender, EventArgs e)
		{
			// Runs the dialog's validation for the picker on each value change; the separate
			// ColorChanged handler only refreshes the preview.
			this.ValidateControl(_themeBaseColorSelect);
		}

		private void _themePickFooterLogo_Click(object sender, EventArgs e)
		{
			this.PickThemeImage("FooterLogo", "Footer Logo Image");
		}

		private void _themePickInfo_Click(object sender, EventArgs e)
		{
			this.PickThemeImage("InfoIcon", "Info Icon Image");
		}

		private void _themePickWarningIcon_Click(object sender, EventArgs e)
		{
			this.PickThemeImage("WarningIcon", "Warning Icon Image");
		}

		private void _themePickDefaultIcon_Click(object sender, EventArgs e)
		{
			this.PickThemeImage("DefaultIcon", "Default Icon Image");
		}

		public void PickThemeImage(string key, string title)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Image Files (*.png;*.bmp;*.jpg;*.gif)|*.png;*.bmp;*.jpg;*.gif";
				dlg.Title = "Pick " + title;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						String name = "Auto" + key;
						Byte[] data;
						using (System.IO.Stream inStream = dlg.OpenFile())
						{
							data = new byte[inStream.Length];
							inStream.Read(data, 0, data.Length);
						}
						// A resource of the same name is overwritten with SetBinary rather than
						// added a second time, so picking again for a key replaces its bytes.
						if (!_licenseFile.Resources.Contains(name))
							_licenseFile.Resources.Add(name, data);
						else
							_licenseFile.Resources.SetBinary(name, data);
						_licenseFile.SuperFormTheme.Images.AddExternalImage(key, "licres://licensefile/" + name);
					}
					catch (Exception ex)
					{
						MessageBoxEx.ShowException(this, ex);
					}
				}
			}
		}

		private void _themeReset_Click(object sender, EventArgs e)
		{
			// Unlike the default-color buttons, this clears images and properties as well;
			// resources already embedded in the license file are left in place.
			if (Confirm("Theme", "You will lose all custom theme changes. Continue?"))
			{
				// Batching the clears inside BeginUpdate/EndUpdate groups the reset into one
				// update of the theme.
				_licenseFile.SuperFormTheme.BeginUpdate();
				_licenseFile.SuperFormTheme.Colors.Dictionary.Clear();
				_licenseFile.SuperFormTheme.Colors.SetBaseColor(SuperFormTheme.DefaultBaseColor, true);
				_licenseFile.SuperFormTheme.Images.Dictionary.Clear();
				_licenseFile.SuperFormTheme.Properties.Dictionary.Clear();
				_licenseFile.SuperFormTheme.EndUpdate();
				this.UpdateThemeImagePreview();
			}
		}

		/// <summary>
		/// Rebuilds all three grids from the license file's theme and rebinds the summary-page
		/// mapper. Skipped while _updating is set, so a theme Changed event raised by a cell-button
		/// action does not clear the grid under the row being edited.
		/// </summary>
		private void LoadTheme()
		{
			if (_updating)
				return;

			// A missing theme is replaced with one built from the default base color, so every
			// later access to SuperFormTheme can assume a non-null value.
			if (_licenseFile.SuperFormTheme == null)
				_licenseFile.SuperFormTheme = new SuperFormTheme(SuperFormTheme.DefaultBaseColor);

			// Each collection is cleared and refilled between BeginUpdate and EndUpdate, so
			// existing rows are discarded rather than merged with the theme's entries.
			_colorsCollection.BeginUpdate();
			_colorsCollection.Clear();
			SuperFormTheme theme = _licenseFile.SuperFormTheme;
			ArrayList allKeys = new ArrayList(theme.Colors.Dictionary.Keys);
			// ArrayList.Sort uses the default string comparer; for example, keys Panel, Footer and
			// Header sort to Footer, Header and Panel before the base row is moved.
			allKeys.Sort();
			// The base color is moved to the first row after sorting; only an entry whose key is
			// exactly "base" is moved, since Remove matches case-sensitively.
			allKeys.Remove("base");
			allKeys.Insert(0, "base");
			foreach (String key in allKeys)
				_colorsCollection.Add(new object[] { key, theme.Colors[key] });
			_colorsCollection.EndUpdate();

			_propertiesCollection.BeginUpdate();
			_propertiesCollection.Clear();
			// Properties and images keep the dictionaries' enumeration order and are not sorted.
			foreach (DictionaryEntry entry in theme.Properties.Dictionary)
				_propertiesCollection.Add(new object[] { entry.Key, entry.Value });
			_propertiesCollection.EndUpdate();

			_imagesCollection.BeginUpdate();
			_imagesCollection.Clear();
			foreach (String key in theme.Images.Dictionary.Keys)
			{
				String value = theme.Images.GetValueUrl(key);
				// An image key with no URL from GetValueUrl is shown as "(Embedded)"; the image
				// handlers treat that text as a marker and never write it back as an address.
				_imagesCollection.Add(new object[] { key, value == null ? "(Embedded)" : value });
			}
			_imagesCollection.EndUpdate();

			// A fresh wrapper is assigned on every reload so the summary-page controls rebind to
			// the current theme collections.
			_themeMapper.ObjectInstance = new DataChangeWrapper(_licenseFile);

		}

		private void _themeTabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Switching tabs changes which rule UpdateThemeImagePreview applies, so the pane is
			// redrawn for the new tab.
			this.UpdateThemeImagePreview();
		}

		private void _themeColorsList_AfterRowActivate(object sender, EventArgs e)
		{
			UpdateThemeImagePreview();
		}

		private void _themeBaseColorSelect_ColorChanged(object sender, EventArgs e)
		{
			// On the Summary tab the pane shows the theme's "Base" entry, so it reflects the
			// picker only once that entry has been updated.
			UpdateThemeImagePreview();
		}

		#endregion
	}
}

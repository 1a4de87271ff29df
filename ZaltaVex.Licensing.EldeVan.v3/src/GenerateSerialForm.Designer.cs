namespace ZaltaVex.Licensing.EldeVan.v3
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using Infragistics.Win.UltraWinTree;
  using Infragistics.Win.UltraWinEditors;

  using Elrora.Shared;

  public partial class GenerateSerialForm : ZaltaVex.AppDom.v3.BaseDialog
  {
    #region Fields
    private SkinnedButton _cancel;


    private SkinnedButton _ok;


    private GroupBox _serialSeedGroup;
    private Label _serialStartLabel;
    private NumericUpDown _serialSeedText;
    private GroupBox _initialGroup1;
    private Label _serialCountLabel;
    private NumericUpDown _serialCountText;
    private ZaltaVex.AppDom.v3.Grid _flagsList;
    private CollectionMapper _flagsCollection;
    private UseLimitEditorControl _initialUse1;
    private TimeLimitEditorControl _initialTime1;
    private NumericUpDown _initialValue1;
    private CheckBox _copyToClipboardOption;
    private RadioButton _outputToFileOption;
    private RadioButton _outputToScreenOption;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _outputText;
    private Label _algorithmLabel;
    private Label _prefixLabel;
    private UltraTree _selectLimitTree;
    private SkinnedButton _selectLimit1;
    private GroupBox _initialGroup2;
    private SkinnedButton _selectLimit2;
    private UseLimitEditorControl _initialUse2;
    private TimeLimitEditorControl _initialTime2;
    private NumericUpDown _initialValue2;
    private Label _prefixText;
    private Label _algorithmText;


    private Elrora.Shared.SkinnedPanel _optionsGroup;


    private Elrora.Shared.SkinnedPanel _dataGroup;
    private Elrora.Shared.SkinnedButton _pickKeys;
    private Elrora.Shared.ShadowLabel _needKeysNotice;
    private Elrora.Shared.BufferedPictureBox _needKeysIcon;
    private Elrora.Shared.BufferedPanel _noKeysPanel;
    private Elrora.Shared.BufferedPanel _keysPanel;
    private Elrora.Shared.ShadowLabel _keysLabel;
    private Elrora.Shared.ShadowLabel _keysHeaderLabel;
    private CheckBox _plainOption;

    private IContainer components;
    #endregion

    #region Methods

    #region Protected Methods

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Protected Methods

    #region Private Methods

    private void InitializeComponent()
    {
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton("Browse");
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo3 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo4 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo5 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo6 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo7 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_keysCollection", -1);
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Set");
      Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Flag");
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo8 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
      Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo9 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo10 = new Elrora.Shared.PowerTip.PowerTipInfo();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenerateSerialForm));
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo11 = new Elrora.Shared.PowerTip.PowerTipInfo();
      this._serialSeedText = new System.Windows.Forms.NumericUpDown();
      this._serialCountText = new System.Windows.Forms.NumericUpDown();
      this._outputText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this._copyToClipboardOption = new System.Windows.Forms.CheckBox();
      this._outputToFileOption = new System.Windows.Forms.RadioButton();
      this._outputToScreenOption = new System.Windows.Forms.RadioButton();
      this._initialValue1 = new System.Windows.Forms.NumericUpDown();
      this._flagsList = new ZaltaVex.AppDom.v3.Grid();
      this._flagsCollection = new Elrora.Shared.CollectionMapper();
      this._initialUse1 = new ZaltaVex.Licensing.EldeVan.v3.UseLimitEditorControl();
      this._initialTime1 = new ZaltaVex.Licensing.EldeVan.v3.TimeLimitEditorControl();
      this._selectLimitTree = new Infragistics.Win.UltraWinTree.UltraTree();
      this._ok = new Elrora.Shared.SkinnedButton();
      this._cancel = new Elrora.Shared.SkinnedButton();
      this._algorithmLabel = new System.Windows.Forms.Label();
      this._initialGroup1 = new System.Windows.Forms.GroupBox();
      this._selectLimit1 = new Elrora.Shared.SkinnedButton();
      this._serialSeedGroup = new System.Windows.Forms.GroupBox();
      this._serialCountLabel = new System.Windows.Forms.Label();
      this._serialStartLabel = new System.Windows.Forms.Label();
      this._prefixLabel = new System.Windows.Forms.Label();
      this._prefixText = new System.Windows.Forms.Label();
      this._algorithmText = new System.Windows.Forms.Label();
      this._initialGroup2 = new System.Windows.Forms.GroupBox();
      this._selectLimit2 = new Elrora.Shared.SkinnedButton();
      this._initialValue2 = new System.Windows.Forms.NumericUpDown();
      this._initialUse2 = new ZaltaVex.Licensing.EldeVan.v3.UseLimitEditorControl();
      this._initialTime2 = new ZaltaVex.Licensing.EldeVan.v3.TimeLimitEditorControl();
      this._optionsGroup = new Elrora.Shared.SkinnedPanel();
      this._needKeysNotice = new Elrora.Shared.ShadowLabel();
      this._needKeysIcon = new Elrora.Shared.BufferedPictureBox();
      this._pickKeys = new Elrora.Shared.SkinnedButton();
      this._dataGroup = new Elrora.Shared.SkinnedPanel();
      this._noKeysPanel = new Elrora.Shared.BufferedPanel();
      this._keysPanel = new Elrora.Shared.BufferedPanel();
      this._keysLabel = new Elrora.Shared.ShadowLabel();
      this._keysHeaderLabel = new Elrora.Shared.ShadowLabel();
      this._plainOption = new System.Windows.Forms.CheckBox();
      this.Footer.SuspendLayout();
      this.Body.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._serialSeedText)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._serialCountText)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._outputText)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._initialValue1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._flagsList)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._flagsCollection)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._selectLimitTree)).BeginInit();
      this._initialGroup1.SuspendLayout();
      this._serialSeedGroup.SuspendLayout();
      this._initialGroup2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._initialValue2)).BeginInit();
      this._optionsGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._needKeysIcon)).BeginInit();
      this._dataGroup.SuspendLayout();
      this._noKeysPanel.SuspendLayout();
      this._keysPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // Footer
      // 
      this.Footer.Controls.Add(this._cancel);
      this.Footer.Controls.Add(this._ok);
      this.Footer.Location = new System.Drawing.Point(0, 407);
      this.Footer.Size = new System.Drawing.Size(723, 37);
      this.Footer.TabIndex = 1;
      this.Footer.Controls.SetChildIndex(this._ok, 0);
      this.Footer.Controls.SetChildIndex(this._cancel, 0);
      // 
      // Body
      // 
      this.Body.Controls.Add(this._keysPanel);
      this.Body.Controls.Add(this._noKeysPanel);
      this.Body.Controls.Add(this._dataGroup);
      this.Body.Controls.Add(this._outputText);
      this.Body.Controls.Add(this._optionsGroup);
      this.Body.Controls.Add(this._outputToScreenOption);
      this.Body.Controls.Add(this._plainOption);
      this.Body.Controls.Add(this._copyToClipboardOption);
      this.Body.Controls.Add(this._outputToFileOption);
      this.Body.Location = new System.Drawing.Point(0, 53);
      this.Body.Size = new System.Drawing.Size(723, 353);
      this.Body.TabIndex = 0;
      // 
      // serialSeedText
      // 
      this._serialSeedText.Location = new System.Drawing.Point(12, 40);
      this._serialSeedText.Maximum = new decimal(new int[] {
            16777215,
            0,
            0,
            0});
      this._serialSeedText.Name = "_serialSeedText";
      powerTipInfo1.Control = this._serialSeedText;
      powerTipInfo1.Hint = null;
      powerTipInfo1.Tip = "The starting seed value. Must be between the minimum and maximum seed values for " +
              "the target license.";
      this.InfoTip.SetPowerTip(this._serialSeedText, powerTipInfo1);
      this._serialSeedText.Size = new System.Drawing.Size(82, 23);
      this._serialSeedText.TabIndex = 1;
      this._serialSeedText.ValueChanged += new System.EventHandler(this._serialSeedText_ValueChanged);
      // 
      // serialCountText
      // 
      this._serialCountText.Location = new System.Drawing.Point(104, 40);
      this._serialCountText.Maximum = new decimal(new int[] {
            16777215,
            0,
            0,
            0});
      this._serialCountText.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._serialCountText.Name = "_serialCountText";
      powerTipInfo2.Control = this._serialCountText;
      powerTipInfo2.Hint = null;
      powerTipInfo2.Tip = "The number of serial numbers to generate at once.";
      this.InfoTip.SetPowerTip(this._serialCountText, powerTipInfo2);
      this._serialCountText.Size = new System.Drawing.Size(82, 23);
      this._serialCountText.TabIndex = 5;
      this._serialCountText.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._serialCountText.ValueChanged += new System.EventHandler(this._serialSeedText_ValueChanged);
      // 
      // outputText
      // 
      editorButton1.Key = "Browse";
      editorButton1.Width = 24;
      this._outputText.ButtonsLeft.Add(editorButton1);
      this._outputText.Location = new System.Drawing.Point(298, 307);
      this._outputText.Name = "_outputText";
      powerTipInfo3.Control = this._outputText;
      powerTipInfo3.Hint = null;
      powerTipInfo3.Tip = "The path to the file where the generated serial numbers should be saved.";
      this.InfoTip.SetPowerTip(this._outputText, powerTipInfo3);
      this._outputText.Size = new System.Drawing.Size(404, 25);
      this._outputText.TabIndex = 17;
      this._outputText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._outputText_EditorButtonClick);
      // 
      // copyToClipboardOption
      // 
      this._copyToClipboardOption.AutoSize = true;
      this._copyToClipboardOption.BackColor = System.Drawing.Color.Transparent;
      this._copyToClipboardOption.Location = new System.Drawing.Point(298, 257);
      this._copyToClipboardOption.Name = "_copyToClipboardOption";
      powerTipInfo4.Control = this._copyToClipboardOption;
      powerTipInfo4.Hint = null;
      powerTipInfo4.Tip = "The generated serial numbers will be copied to the clipboard.";
      this.InfoTip.SetPowerTip(this._copyToClipboardOption, powerTipInfo4);
      this._copyToClipboardOption.Size = new System.Drawing.Size(141, 19);
      this._copyToClipboardOption.TabIndex = 13;
      this._copyToClipboardOption.Text = "Copy to the clipboard";
      this._copyToClipboardOption.UseVisualStyleBackColor = false;
      // 
      // outputToFileOption
      // 
      this._outputToFileOption.AutoSize = true;
      this._outputToFileOption.BackColor = System.Drawing.Color.Transparent;
      this._outputToFileOption.Location = new System.Drawing.Point(279, 282);
      this._outputToFileOption.Name = "_outputToFileOption";
      powerTipInfo5.Control = this._outputToFileOption;
      powerTipInfo5.Hint = null;
      powerTipInfo5.Tip = "The generated serial numbers will be saved directly to an external file.";
      this.InfoTip.SetPowerTip(this._outputToFileOption, powerTipInfo5);
      this._outputToFileOption.Size = new System.Drawing.Size(196, 19);
      this._outputToFileOption.TabIndex = 12;
      this._outputToFileOption.Text = "Output generated serials to a file";
      this._outputToFileOption.UseVisualStyleBackColor = false;
      // 
      // outputToScreenOption
      // 
      this._outputToScreenOption.AutoSize = true;
      this._outputToScreenOption.BackColor = System.Drawing.Color.Transparent;
      this._outputToScreenOption.Checked = true;
      this._outputToScreenOption.Location = new System.Drawing.Point(279, 232);
      this._outputToScreenOption.Name = "_outputToScreenOption";
      powerTipInfo6.Control = this._outputToScreenOption;
      powerTipInfo6.Hint = null;
      powerTipInfo6.Tip = "After the serial numbers are generated they will displayed in a text box for addi" +
              "tional processing.";
      this.InfoTip.SetPowerTip(this._outputToScreenOption, powerTipInfo6);
      this._outputToScreenOption.Size = new System.Drawing.Size(165, 19);
      this._outputToScreenOption.TabIndex = 12;
      this._outputToScreenOption.TabStop = true;
      this._outputToScreenOption.Text = "Show the generated serials";
      this._outputToScreenOption.UseVisualStyleBackColor = false;
      this._outputToScreenOption.CheckedChanged += new System.EventHandler(this._outputToScreenOption_CheckedChanged);
      // 
      // initialValue1
      // 
      this._initialValue1.Location = new System.Drawing.Point(6, 50);
      this._initialValue1.Maximum = new decimal(new int[] {
            8388607,
            0,
            0,
            0});
      this._initialValue1.Name = "_initialValue1";
      powerTipInfo7.Control = this._initialValue1;
      powerTipInfo7.Hint = null;
      powerTipInfo7.Tip = "Value to initialize the limit with when the user unlocks the license with the seri" +
              "al number.";
      this.InfoTip.SetPowerTip(this._initialValue1, powerTipInfo7);
      this._initialValue1.Size = new System.Drawing.Size(144, 23);
      this._initialValue1.TabIndex = 17;
      this._initialValue1.Visible = false;
      // 
      // flagsList
      // 
      this._flagsList.DataSource = this._flagsCollection;
      ultraGridColumn1.Header.VisiblePosition = 0;
      ultraGridColumn2.Header.VisiblePosition = 1;
      ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
      this._flagsList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
      appearance1.BackColor = System.Drawing.SystemColors.Window;
      this._flagsList.DisplayLayout.Override.ActiveCellAppearance = appearance1;
      appearance2.BackColor = System.Drawing.SystemColors.Window;
      this._flagsList.DisplayLayout.Override.SelectedCellAppearance = appearance2;
      appearance3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
      appearance3.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
      appearance3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
      this._flagsList.DisplayLayout.Override.SelectedRowAppearance = appearance3;
      this._flagsList.ListMode = true;
      this._flagsList.Location = new System.Drawing.Point(17, 32);
      this._flagsList.Name = "_flagsList";
      powerTipInfo8.Control = this._flagsList;
      powerTipInfo8.Hint = null;
      powerTipInfo8.Tip = "Select the flags to set in the serial number.";
      this.InfoTip.SetPowerTip(this._flagsList, powerTipInfo8);
      this._flagsList.Size = new System.Drawing.Size(250, 155);
      this._flagsList.TabIndex = 0;
      this._flagsList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._flagsList_InitializeLayout);
      // 
      // flagsCollection
      // 
      this._flagsCollection.AllowNew = false;
      this._flagsCollection.AllowRemove = false;
      this._flagsCollection.Name = "_keysCollection";
      mappedProperty1.Name = "Set";
      mappedProperty1.VirtualType = "System.Boolean";
      mappedProperty2.Name = "Flag";
      mappedProperty2.VirtualType = "System.String";
      this._flagsCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2});
      // 
      // initialUse1
      // 
      this._initialUse1.Location = new System.Drawing.Point(6, 50);
      this._initialUse1.Name = "_initialUse1";
      powerTipInfo9.Control = this._initialUse1;
      powerTipInfo9.Hint = null;
      powerTipInfo9.Tip = "The number of users to initialize the license with when the user unlocks the lice" +
              "nse with the serial number.";
      this.InfoTip.SetPowerTip(this._initialUse1, powerTipInfo9);
      this._initialUse1.ShowExtensions = false;
      this._initialUse1.Size = new System.Drawing.Size(144, 23);
      this._initialUse1.TabIndex = 15;
      this._initialUse1.Visible = false;
      // 
      // initialTime1
      // 
      this._initialTime1.Location = new System.Drawing.Point(6, 50);
      this._initialTime1.Name = "_initialTime1";
      powerTipInfo10.Control = this._initialTime1;
      powerTipInfo10.Hint = null;
      powerTipInfo10.Tip = "The time limit to initialize the license with when the user unlocks the license w" +
              "ith the serial number.";
      this.InfoTip.SetPowerTip(this._initialTime1, powerTipInfo10);
      this._initialTime1.ShowExtensions = false;
      this._initialTime1.Size = new System.Drawing.Size(144, 23);
      this._initialTime1.TabIndex = 14;
      this._initialTime1.Visible = false;
      // 
      // selectLimitTree
      // 
      this._selectLimitTree.Location = new System.Drawing.Point(80, 35);
      this._selectLimitTree.Name = "_selectLimitTree";
      this._selectLimitTree.Size = new System.Drawing.Size(300, 150);
      this._selectLimitTree.TabIndex = 8;
      this._selectLimitTree.Visible = false;
      this._selectLimitTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this._selectLimitTree_AfterSelect);
      // 
      // ok
      // 
      this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._ok.Location = new System.Drawing.Point(510, 7);
      this._ok.Name = "_ok";
      this._ok.Size = new System.Drawing.Size(100, 25);
      this._ok.TabIndex = 0;
      this._ok.Text = "&Generate";
      this._ok.UseVisualStyleBackColor = true;
      this._ok.Click += new System.EventHandler(this._ok_Click);
      // 
      // cancel
      // 
      this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._cancel.CausesValidation = false;
      this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancel.Location = new System.Drawing.Point(616, 7);
      this._cancel.Name = "_cancel";
      this._cancel.Size = new System.Drawing.Size(100, 25);
      this._cancel.TabIndex = 1;
      this._cancel.Text = "&Cancel";
      this._cancel.UseVisualStyleBackColor = true;
      // 
      // algorithmLabel
      // 
      this._algorithmLabel.AutoSize = true;
      this._algorithmLabel.Location = new System.Drawing.Point(25, 120);
      this._algorithmLabel.Name = "_algorithmLabel";
      this._algorithmLabel.Size = new System.Drawing.Size(61, 15);
      this._algorithmLabel.TabIndex = 16;
      this._algorithmLabel.Text = "Algorithm";
      // 
      // initialGroup1
      // 
      this._initialGroup1.Controls.Add(this._selectLimit1);
      this._initialGroup1.Controls.Add(this._initialValue1);
      this._initialGroup1.Controls.Add(this._initialUse1);
      this._initialGroup1.Controls.Add(this._initialTime1);
      this._initialGroup1.Location = new System.Drawing.Point(270, 13);
      this._initialGroup1.Name = "_initialGroup1";
      this._initialGroup1.Size = new System.Drawing.Size(157, 83);
      this._initialGroup1.TabIndex = 7;
      this._initialGroup1.TabStop = false;
      this._initialGroup1.Text = "Initialize...";
      // 
      // select1
      // 
      this._selectLimit1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this._selectLimit1.Image = global::ZaltaVex.Licensing.EldeVan.v3.Properties.Resources._0050_expand;
      this._selectLimit1.Location = new System.Drawing.Point(6, 19);
      this._selectLimit1.Name = "_selectLimit1";
      this._selectLimit1.ShouldDrawFocus = false;
      this._selectLimit1.Size = new System.Drawing.Size(144, 25);
      this._selectLimit1.TabIndex = 18;
      this._selectLimit1.Text = "Select Limit...";
      this._selectLimit1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this._selectLimit1.UseVisualStyleBackColor = true;
      this._selectLimit1.Click += new System.EventHandler(this._selectLimit1_Click);
      // 
      // serialSeedGroup
      // 
      this._serialSeedGroup.Controls.Add(this._serialCountText);
      this._serialSeedGroup.Controls.Add(this._serialSeedText);
      this._serialSeedGroup.Controls.Add(this._serialCountLabel);
      this._serialSeedGroup.Controls.Add(this._serialStartLabel);
      this._serialSeedGroup.Location = new System.Drawing.Point(13, 35);
      this._serialSeedGroup.Name = "_serialSeedGroup";
      this._serialSeedGroup.Size = new System.Drawing.Size(206, 76);
      this._serialSeedGroup.TabIndex = 7;
      this._serialSeedGroup.TabStop = false;
      this._serialSeedGroup.Text = "Serial Numbers";
      // 
      // serialCountLabel
      // 
      this._serialCountLabel.AutoSize = true;
      this._serialCountLabel.Location = new System.Drawing.Point(101, 22);
      this._serialCountLabel.Name = "_serialCountLabel";
      this._serialCountLabel.Size = new System.Drawing.Size(40, 15);
      this._serialCountLabel.TabIndex = 4;
      this._serialCountLabel.Text = "Count";
      // 
      // serialStartLabel
      // 
      this._serialStartLabel.AutoSize = true;
      this._serialStartLabel.Location = new System.Drawing.Point(9, 22);
      this._serialStartLabel.Name = "_serialStartLabel";
      this._serialStartLabel.Size = new System.Drawing.Size(76, 15);
      this._serialStartLabel.TabIndex = 0;
      this._serialStartLabel.Text = "Starting Seed";
      // 
      // prefixLabel
      // 
      this._prefixLabel.AutoSize = true;
      this._prefixLabel.Location = new System.Drawing.Point(25, 149);
      this._prefixLabel.Name = "_prefixLabel";
      this._prefixLabel.Size = new System.Drawing.Size(36, 15);
      this._prefixLabel.TabIndex = 18;
      this._prefixLabel.Text = "Prefix";
      // 
      // prefixText
      // 
      this._prefixText.AutoSize = true;
      this._prefixText.Location = new System.Drawing.Point(98, 149);
      this._prefixText.Name = "_prefixText";
      this._prefixText.Size = new System.Drawing.Size(0, 15);
      this._prefixText.TabIndex = 16;
      // 
      // algorithmText
      // 
      this._algorithmText.AutoSize = true;
      this._algorithmText.Location = new System.Drawing.Point(98, 120);
      this._algorithmText.Name = "_algorithmText";
      this._algorithmText.Size = new System.Drawing.Size(0, 15);
      this._algorithmText.TabIndex = 16;
      // 
      // initialGroup2
      // 
      this._initialGroup2.Controls.Add(this._selectLimit2);
      this._initialGroup2.Controls.Add(this._initialValue2);
      this._initialGroup2.Controls.Add(this._initialUse2);
      this._initialGroup2.Controls.Add(this._initialTime2);
      this._initialGroup2.Location = new System.Drawing.Point(273, 102);
      this._initialGroup2.Name = "_initialGroup2";
      this._initialGroup2.Size = new System.Drawing.Size(157, 83);
      this._initialGroup2.TabIndex = 7;
      this._initialGroup2.TabStop = false;
      this._initialGroup2.Text = "Initialize...";
      // 
      // select2
      // 
      this._selectLimit2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this._selectLimit2.Image = global::ZaltaVex.Licensing.EldeVan.v3.Properties.Resources._0050_expand;
      this._selectLimit2.Location = new System.Drawing.Point(6, 19);
      this._selectLimit2.Name = "_selectLimit2";
      this._selectLimit2.ShouldDrawFocus = false;
      this._selectLimit2.Size = new System.Drawing.Size(144, 25);
      this._selectLimit2.TabIndex = 18;
      this._selectLimit2.Text = "Select Limit...";
      this._selectLimit2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this._selectLimit2.UseVisualStyleBackColor = true;
      this._selectLimit2.Click += new System.EventHandler(this._selectLimit1_Click);
      // 
      // initialValue2
      // 
      this._initialValue2.Location = new System.Drawing.Point(6, 50);
      this._initialValue2.Maximum = new decimal(new int[] {
            8388607,
            0,
            0,
            0});
      this._initialValue2.Name = "_initialValue2";
      this._initialValue2.Size = new System.Drawing.Size(144, 23);
      this._initialValue2.TabIndex = 17;
      this._initialValue2.Visible = false;
      // 
      // initialUse2
      // 
      this._initialUse2.Location = new System.Drawing.Point(6, 50);
      this._initialUse2.Name = "_initialUse2";
      this._initialUse2.ShowExtensions = false;
      this._initialUse2.Size = new System.Drawing.Size(144, 23);
      this._initialUse2.TabIndex = 15;
      this._initialUse2.Visible = false;
      // 
      // initialTime2
      // 
      this._initialTime2.Location = new System.Drawing.Point(6, 50);
      this._initialTime2.Name = "_initialTime2";
      this._initialTime2.ShowExtensions = false;
      this._initialTime2.Size = new System.Drawing.Size(144, 23);
      this._initialTime2.TabIndex = 14;
      this._initialTime2.Visible = false;
      // 
      // optionsGroup
      // 
      this._optionsGroup.BackColor = System.Drawing.Color.Transparent;
      this._optionsGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this._optionsGroup.Controls.Add(this._algorithmLabel);
      this._optionsGroup.Controls.Add(this._algorithmText);
      this._optionsGroup.Controls.Add(this._prefixLabel);
      this._optionsGroup.Controls.Add(this._prefixText);
      this._optionsGroup.Controls.Add(this._serialSeedGroup);
      this._optionsGroup.Location = new System.Drawing.Point(11, 11);
      this._optionsGroup.Name = "_optionsGroup";
      this._optionsGroup.Size = new System.Drawing.Size(245, 208);
      this._optionsGroup.TabIndex = 4;
      this._optionsGroup.Text = "Generating Options";
      // 
      // needKeysNotice
      // 
      this._needKeysNotice.BackColor = System.Drawing.Color.Transparent;
      this._needKeysNotice.Cursor = System.Windows.Forms.Cursors.Default;
      this._needKeysNotice.Location = new System.Drawing.Point(24, 0);
      this._needKeysNotice.Name = "_needKeysNotice";
      this._needKeysNotice.Size = new System.Drawing.Size(216, 49);
      this._needKeysNotice.TabIndex = 19;
      this._needKeysNotice.Text = "No keys have been selected . You must sign the license and select keys before yo" +
          "u can generate serial numbers.";
      this._needKeysNotice.Url = null;
      // 
      // needKeysIcon
      // 
      this._needKeysIcon.BackColor = System.Drawing.Color.Transparent;
      this._needKeysIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this._needKeysIcon.Image = ((System.Drawing.Image)(resources.GetObject("_needKeysIcon.Image")));
      this._needKeysIcon.Location = new System.Drawing.Point(0, 0);
      this._needKeysIcon.Name = "_needKeysIcon";
      this._needKeysIcon.OffsetBackgroundImage = false;
      this._needKeysIcon.Size = new System.Drawing.Size(16, 16);
      this._needKeysIcon.TabIndex = 20;
      this._needKeysIcon.TabStop = false;
      // 
      // pickKeys
      // 
      this._pickKeys.Location = new System.Drawing.Point(20, 54);
      this._pickKeys.Name = "_pickKeys";
      this._pickKeys.Size = new System.Drawing.Size(100, 25);
      this._pickKeys.TabIndex = 21;
      this._pickKeys.Text = "Pick Keys...";
      this._pickKeys.UseVisualStyleBackColor = true;
      this._pickKeys.Click += new System.EventHandler(this._pickKeys_Click);
      // 
      // dataGroup
      // 
      this._dataGroup.BackColor = System.Drawing.Color.Transparent;
      this._dataGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this._dataGroup.Controls.Add(this._flagsList);
      this._dataGroup.Controls.Add(this._initialGroup2);
      this._dataGroup.Controls.Add(this._initialGroup1);
      this._dataGroup.Controls.Add(this._selectLimitTree);
      this._dataGroup.Location = new System.Drawing.Point(262, 11);
      this._dataGroup.Name = "_dataGroup";
      this._dataGroup.Size = new System.Drawing.Size(450, 208);
      this._dataGroup.TabIndex = 18;
      this._dataGroup.Text = "Embeded Data";
      // 
      // noKeysPanel
      // 
      this._noKeysPanel.BackColor = System.Drawing.Color.Transparent;
      this._noKeysPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this._noKeysPanel.Controls.Add(this._needKeysNotice);
      this._noKeysPanel.Controls.Add(this._pickKeys);
      this._noKeysPanel.Controls.Add(this._needKeysIcon);
      this._noKeysPanel.Location = new System.Drawing.Point(13, 232);
      this._noKeysPanel.Name = "_noKeysPanel";
      this._noKeysPanel.Size = new System.Drawing.Size(243, 100);
      this._noKeysPanel.TabIndex = 22;
      // 
      // keysPanel
      // 
      this._keysPanel.BackColor = System.Drawing.Color.Transparent;
      this._keysPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this._keysPanel.Controls.Add(this._keysLabel);
      this._keysPanel.Controls.Add(this._keysHeaderLabel);
      this._keysPanel.Location = new System.Drawing.Point(16, 229);
      this._keysPanel.Name = "_keysPanel";
      this._keysPanel.Size = new System.Drawing.Size(232, 100);
      this._keysPanel.TabIndex = 23;
      // 
      // keysLabel
      // 
      this._keysLabel.BackColor = System.Drawing.Color.Transparent;
      this._keysLabel.Cursor = System.Windows.Forms.Cursors.Default;
      this._keysLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._keysLabel.Location = new System.Drawing.Point(0, 20);
      this._keysLabel.Name = "_keysLabel";
      this._keysLabel.Size = new System.Drawing.Size(232, 80);
      this._keysLabel.TabIndex = 19;
      this._keysLabel.Text = "Keys:";
      this._keysLabel.Url = null;
      // 
      // keysHeaderLabel
      // 
      this._keysHeaderLabel.BackColor = System.Drawing.Color.Transparent;
      this._keysHeaderLabel.Cursor = System.Windows.Forms.Cursors.Default;
      this._keysHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
      this._keysHeaderLabel.Location = new System.Drawing.Point(0, 0);
      this._keysHeaderLabel.Name = "_keysHeaderLabel";
      this._keysHeaderLabel.Size = new System.Drawing.Size(232, 20);
      this._keysHeaderLabel.TabIndex = 19;
      this._keysHeaderLabel.Text = "Keys:";
      this._keysHeaderLabel.Url = null;
      // 
      // plainOption
      // 
      this._plainOption.AutoSize = true;
      this._plainOption.BackColor = System.Drawing.Color.Transparent;
      this._plainOption.Location = new System.Drawing.Point(445, 257);
      this._plainOption.Name = "_plainOption";
      powerTipInfo11.Control = this._plainOption;
      powerTipInfo11.Hint = null;
      powerTipInfo11.Tip = "When selected the output will contain only a list of serial numbers, one per line" +
              ". No other information is included in the output.";
      this.InfoTip.SetPowerTip(this._plainOption, powerTipInfo11);
      this._plainOption.Size = new System.Drawing.Size(141, 19);
      this._plainOption.TabIndex = 13;
      this._plainOption.Text = "Generate plain output";
      this._plainOption.UseVisualStyleBackColor = false;
      // 
      // GenerateSerialForm
      // 
      this.AcceptButton = this._ok;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.CancelButton = this._cancel;
      this.ClientSize = new System.Drawing.Size(723, 444);
      this.Name = "GenerateSerialForm";
      this.SubTitle = "Generate serial numbers for unlocking end user licenses";
      this.Text = "Generate Serial Numbers";
      this.Title = "Generate Serial Numbers";
      this.Footer.ResumeLayout(false);
      this.Body.ResumeLayout(false);
      this.Body.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._serialSeedText)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._serialCountText)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._outputText)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._initialValue1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._flagsList)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._flagsCollection)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._selectLimitTree)).EndInit();
      this._initialGroup1.ResumeLayout(false);
      this._serialSeedGroup.ResumeLayout(false);
      this._serialSeedGroup.PerformLayout();
      this._initialGroup2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._initialValue2)).EndInit();
      this._optionsGroup.ResumeLayout(false);
      this._optionsGroup.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._needKeysIcon)).EndInit();
      this._dataGroup.ResumeLayout(false);
      this._noKeysPanel.ResumeLayout(false);
      this._keysPanel.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion Private Methods


    #endregion Methods
  }
}

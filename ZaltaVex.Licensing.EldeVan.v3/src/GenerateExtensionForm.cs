/*
 * Builds a dialog that turns a limit code into an extension code for one license, signed with the
 * key returned by KeyManager.SelectKeys. The constructor fills the form from the license: prefix,
 * serial number and mask, a tree of its limits, and a key panel. The user picks a limit from a
 * popup tree, enters a limit code and a base value, and may contact the limit's servers first.
 * CheckState runs after most changes and enables Generate only when a limit, a key and a code are
 * present. _ok_Click decodes the limit code and passes the computed value to MakeLicenseExtension.
 */
using System;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;
using System.IO;
using System.Drawing;
using ZaltaVex.AppDom.v3;
using Infragistics.Win.UltraWinTree;
using Infragistics.Shared;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3 {
  public class GenerateExtensionForm : ZaltaVex.AppDom.v3.BaseDialog {

    /// <summary>
    /// May be null; then the algorithm label is hidden, the limit tree stays empty and CheckState
    /// skips its extendable-limit test.
    /// </summary>
    private SecureLicense _license;
    private System.ComponentModel.IContainer components;
    private SkinnedButton _cancel;
    private SkinnedButton _ok;
    private SkinnedPanel _optionsGroup;
    private SkinnedPanel _dataGroup;
    private SkinnedButton _pickKeys;
    private ShadowLabel _needKeysNotice;
    private BufferedPictureBox _needKeysIcon;
    private BufferedPanel _noKeysPanel;
    private BufferedPanel _keysPanel;
    private ShadowLabel _keysLabel;
    private ShadowLabel _keysHeaderLabel;
    private LicenseCodeTextBox _serialNumberText;
    private ShadowLabel _serialNumberLabel;
    private ShadowLabel _limitCodeLabel;
    private ShadowLabel _prefixLabel;
    private ShadowLabel _algorithmLabel;
    private DateTimePicker _codeExpiresSelect;
    private ShadowLabel _codeExpiresLabel;
    private string _selectedCharacterSet;
    private SkinnedPanel _resultGroup;
    private TextBox _resultText;
    private ShadowLabel _algorithmTextLabel;
    private ShadowLabel _prefixTextLabel;
    private TextBox _limitCodeText;
    private GroupBox _initialGroup1;
    private SkinnedButton _selectLimit1;
    private NumericUpDown _initialValue1;
    private TimeLimitEditorControl _initialTime1;
    private UltraTree _selectLimitTree;
    /// <summary>
    /// Created on the first limit-button click and reused afterwards; it takes ownership of
    /// _selectLimitTree as its only child.
    /// </summary>
    private PickForm _pickForm;
    /// <summary>
    /// Set while the tree selection is cleared in code, so the AfterSelect handler does not reset
    /// the limit button.
    /// </summary>
    private bool _skipSet;
    private CheckBox _connectToServer;
    private RadioButton _addOption;
    private RadioButton _absoluteOption;

    /// <summary>
    /// InitializeComponent must run first, because InitializeForm reads and writes the controls it
    /// creates.
    /// </summary>
    public GenerateExtensionForm(SecureLicense license) {
      _license = license;
      InitializeComponent();
      ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Generate%20Extension%20Code%20Form.html";
      InitializeForm();
      _keysLabel.Font = BoldFont;
      _serialNumberText.Font = FixedFont;
      _resultText.Font = FixedFont;
    }

    protected void InitializeForm() {
      InitializeKeys();
      if (_license != null) {
        _selectedCharacterSet = this._license.SerialNumberInfo.CharacterSet;
        _prefixTextLabel.Text = _license.SerialNumberInfo.Prefix;
        _prefixTextLabel.Font = BoldFont;
        _algorithmTextLabel.Font = BoldFont;
        _serialNumberText.Text = _license.SerialNumber;
        _serialNumberText.Enabled = _license.CanUnlockBySerial;
        // For a license that unlocks by serial, the mask is taken from the first sibling license
        // in the same file that does not unlock by serial and has a RegistrationLimit; if none is
        // found, the mask is left as it is.
        if (_license.CanUnlockBySerial == true) {
          RegistrationLimit limit = null;
          foreach (SecureLicense lic in _license.LicenseFile.Licenses) {
            if (lic.CanUnlockBySerial == false) {
              limit = lic.Limits[typeof(RegistrationLimit)] as RegistrationLimit;
              if (limit != null) { break; }
            }
          }
          if (limit != null) {
            _serialNumberText.Mask = limit.SerialNumberMask;
          }
        }
        _serialNumberText.CharacterSet = this._license.SerialNumberInfo.CharacterSet;
        // Kept off here; CheckState enables it once the chosen limit has servers.
        _connectToServer.Enabled = false;
      } else {
        _algorithmTextLabel.Visible = false;
      }
      InitializeLimits();
      // The code expiry defaults to three days after today, as returned by SharedToolbox.GetToday.
      _codeExpiresSelect.Value = SharedToolbox.GetToday(false).AddDays(3);
      CheckState(false);
    }

    /// <summary>
    /// Shows the key file name when a key is found, otherwise the panel with the Pick Keys button;
    /// it then rechecks the Generate button.
    /// </summary>
    protected void InitializeKeys() {
      LicenseKey key = KeyManager.SelectKeys(_license, false);
      if (key == null) {
        _keysPanel.Visible = false;
        _noKeysPanel.Visible = true;
      } else {
        _keysPanel.Visible = true;
        _noKeysPanel.Visible = false;
        _keysLabel.Text = Path.GetFileNameWithoutExtension(key.Location);
      }
      CheckState(false);
    }

    protected void InitializeLimits() {
      _selectLimitTree.Nodes.Clear();
      if (_license != null) { AddLimits(_license.Limits, _selectLimitTree.Nodes); }
    }

    /// <summary>
    /// Adds one node per limit, recursing into child limits. Node.Tag holds the Limit for the
    /// AfterSelect handler, and limits that can be extended by code are shown in bold.
    /// </summary>
    private void AddLimits(LimitCollection limits, TreeNodesCollection nodes) {
      foreach (Limit limit in limits) {
        UltraTreeNode node = nodes.Add(limit.LimitId, limit.NameAndSummary);
        IExtendableLimit extendableLimit = limit as IExtendableLimit;
        if ((extendableLimit != null) && (extendableLimit.CanExtend == true) && (extendableLimit.CanExtendByCode == true)) {
          node.Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
        }
        node.Tag = limit;
        System.Drawing.Image icon = LimitEditorAttribute.GetIcon(limit);
        if (icon == null) { icon = Icons.GetIconAt(CommonIconIndex.Limit_16); }
        node.LeftImages.Add(icon);
        if (limit.HasChildLimits) { AddLimits(limit.Limits, node.Nodes); }
        node.ExpandAll();
      }
    }

    /// <summary>
    /// Returns true only when every check passes. The finally block sets the Generate button on
    /// every path, including the catch path, so the button always matches the result. showNotice
    /// decides whether a missing limit or code is flagged on its control.
    /// </summary>
    protected bool CheckState(bool showNotice) {
      bool success = true;
      try {
        if (_license != null) {
          if (_license.Limits[typeof(IExtendableLimit)] == null) {
            _dataGroup.Enabled = false;
            success = false;
            return false;
          } else {
            _dataGroup.Enabled = true;
          }
        }

        if (_selectLimit1.Tag == null) {
          if (showNotice == true) { ShowError(_selectLimit1, "Please select a limit to extend."); }
          success = false;
          return false;
        }
        IExtendableLimit limit1 = _selectLimit1.Tag as IExtendableLimit;
        _connectToServer.Enabled = ((IServerLimit)limit1).Servers.Count > 0;
        // The Tag marks that the box was ticked once by default, so a later untick by the user is
        // not overridden on the next check.
        if ((_connectToServer.Tag == null) && (_connectToServer.Enabled == true)) {
          _connectToServer.Checked = true;
          _connectToServer.Tag = true;
        }
        LicenseKey key = KeyManager.SelectKeys(_license, false);
        // A missing key fails without a notice; the no-keys panel already shows it.
        if (key == null) { success = false; return false; }
        if (_limitCodeText.Text.Length == 0) {
          if (showNotice == true) { ShowError(_limitCodeText, "Please enter a limit code."); }
          success = false;
          return false;
        }

        return success;
      } catch (Exception exc) {
        success = false;
        MessageBoxEx.ShowException(exc);
        return false;
      } finally {
        _ok.Enabled = success;
      }
    }

    private void _pickKeys_Click(object sender, EventArgs e) {
      KeyManager.SelectKeys(_license, true);
      InitializeKeys();
    }

    private void _ok_Click(object sender, EventArgs e) {
      ErrorProvider.Clear();
      // Trimming before CheckState means text made only of spaces counts as an empty code.
      _serialNumberText.Text = _serialNumberText.Text.Trim();
      _limitCodeText.Text = _limitCodeText.Text.Trim();
      if (CheckState(true) == false) { return; }
      LicenseKey key = KeyManager.SelectKeys(_license);
      byte[] limitCodeBytes = SharedToolbox.StringToByte(_limitCodeText.Text, this._license.SerialNumberInfo.CharacterSet);
      // The code must decode to exactly four bytes in the license's character set.
      if ((limitCodeBytes == null) || (limitCodeBytes.Length != 4)) {
        ShowError(_limitCodeText, "Invalid limit code.");
        return;
      }
      if ((_connectToServer.Enabled == true) && (_connectToServer.Checked == true)) {
        if (MessageBoxEx.Show(this, "ExtendCodeServerNotice", "You have selected to contact the server. This will automatically submit a request to the server as if the user has made the request from their machine so that the request can be stored in the database.", "Contacting Server", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxExOptions.CustomChoices) == DialogResult.Cancel) {
          MessageBoxEx.ClearHistoricChoice("ExtendCodeServerNotice");
          return;
        }
        bool serverSuccess = false;
        Exception exc = null;
        // Works on a clone of the license file, so decrypting it and setting the serial number
        // leave the edited license untouched.
        LicenseFile file = _license.LicenseFile.Clone() as LicenseFile;
        SecureLicense cloneLicense = file.Licenses[_license.LicenseId];
        key.DecryptLicense(cloneLicense);
        if (_serialNumberText.Enabled == true) { cloneLicense.SerialNumber = _serialNumberText.Text; }
        IExtendableLimit limit = cloneLicense.Limits[((Limit)_selectLimit1.Tag).LimitId] as IExtendableLimit;
        this.Cursor = Cursors.WaitCursor;
        // Tries servers in order and stops at the first success; only the first failure's
        // exception is kept for the error box.
        foreach (string server in ((IServerLimit)limit).Servers) {
          LicenseValuesDictionary values = new LicenseValuesDictionary();
          ServerResult result = LicenseServer.CallServer("EXTEND", server, null, limit as Limit, null, values);
          if (result.Success == true) {
            serverSuccess = true;
            break;
          } else if (exc == null) {
            exc = result.Exception;
          }
        }
        this.Cursor = Cursors.Default;
        if (serverSuccess == false) {
          MessageBoxEx.ShowException(exc, null, MessageBoxExOptions.ShowInnerMessages);
          return;
        }
      }
      // Example on a little-endian machine: decoded bytes 85 55 55 55 (hex) become 85 00 00 00
      // after the XOR, byte 0 masked with 7F gives 05, so amount is 5.
      byte terminus = 0x55;
      limitCodeBytes[1] = (byte)(limitCodeBytes[1] ^ terminus);
      limitCodeBytes[2] = (byte)(limitCodeBytes[2] ^ terminus);
      limitCodeBytes[3] = (byte)(limitCodeBytes[3] ^ terminus);
      limitCodeBytes[0] = (byte)((int)limitCodeBytes[0] & 0x7F); 
      int amount = BitConverter.ToInt32(limitCodeBytes, 0);
      IExtendableLimit limit1 = _selectLimit1.Tag as IExtendableLimit;
      int initialValue = 0;
      // The base value comes from the time editor for a TimeLimit, otherwise from the numeric box.
      if (limit1 is TimeLimit) {
        TimeLimit tl = _initialTime1.Mapper.ObjectInstance.RealObject as TimeLimit;
        initialValue = tl.Time;
      } else {
        initialValue = Convert.ToInt32(_initialValue1.Value);
      }
      // With Add, a base of 30 and an amount of 5 give 35; with Absolute, the base value is used
      // unchanged.
      if (_addOption.Checked == true) { // add to the existing value
        initialValue += amount;
      }
      _resultText.Text = key.MakeLicenseExtension(_license.SerialNumberInfo.Prefix, ((Limit)limit1).LimitId, _serialNumberText.Text, initialValue, _codeExpiresSelect.Value, this._license.SerialNumberInfo.CharacterSet, limit1.CodeAlgorithm);
    }

    /// <summary>
    /// A second click while the popup is visible only hides it; otherwise the popup opens just
    /// below the button and has the same size as the tree.
    /// </summary>
    private void _selectLimit1_Click(object sender, EventArgs e) {
      if ((_pickForm != null) && (_pickForm.Visible == true)) {
        _pickForm.Hide();
        return;
      }
      if (_pickForm == null) {
        _pickForm = new PickForm();
        _pickForm.Controls.Add(this._selectLimitTree);
        this._selectLimitTree.Location = Point.Empty;
        this._selectLimitTree.Visible = true;
      }
      Control currentButton = sender as Control;
      Point location = currentButton.PointToScreen(Point.Empty);
      location.Y += currentButton.Height;
      // Clearing the selection raises AfterSelect; the flag makes that handler only hide the
      // popup.
      _skipSet = true;
      this._selectLimitTree.SelectedNodes.Clear();
      _skipSet = false;
      // The button is stored so AfterSelect knows which button and group to update.
      this._pickForm.Tag = sender;
      this._pickForm.SetBounds(location.X, location.Y, this._selectLimitTree.Width, this._selectLimitTree.Height);
      this._pickForm.Show(this);
      this._pickForm.Activate();
      this._pickForm.Select();
    }

    /// <summary>
    /// Hides the popup on every selection. A limit that is not IExtendableLimit is rejected with an
    /// error on the group, and the button returns to its "Select Limit..." state.
    /// </summary>
    private void _selectLimitTree_AfterSelect(object sender, SelectEventArgs e) {
      _pickForm.Hide();
      if (_skipSet == true) { return; }
      SkinnedButton bt = _pickForm.Tag as SkinnedButton;
      GroupBox group = bt.Parent as GroupBox;
      Limit limit = null;
      if (_selectLimitTree.SelectedNodes.Count > 0) {
        limit = _selectLimitTree.SelectedNodes[0].Tag as Limit;
        bt.Tag = limit;
        if (limit is IExtendableLimit) {
          bt.Text = limit.Name;
          bt.Image = LimitEditorAttribute.GetIcon(limit);
          if (bt.Image == null) { bt.Image = Icons.GetIconAt(CommonIconIndex.Limit_16); }
          this.ShowError(group, null);
        } else if (limit != null) {
          limit = null; // clear it
          this.ShowError(group, "Only limits that implement IExtendableLimit can be extended.");
        }
      }
      if (limit == null) {
        bt.Text = "Select Limit...";
        bt.Image = Icons.GetIconAt(CommonIconIndex.Limit_Expand);
        bt.Tag = null;
        _algorithmTextLabel.Text = null;
      } else {
        _algorithmTextLabel.Text = ((IExtendableLimit)limit).CodeAlgorithm.ToString();
      }
      // Every control in the group except the button is hidden, then only the editor that fits the
      // limit type is shown, filled with the limit's ExtensionAmount.
      foreach (Control ctl in group.Controls) {
        if (ctl != bt) {
          ctl.Enabled = limit != null;
          ctl.Visible = false;
        }
        if (limit != null) {
          if (limit is TimeLimit) {
            if (ctl is TimeLimitEditorControl) {
              TimeLimitEditorControl titCtl = ctl as TimeLimitEditorControl;
              // The time editor is bound to a clone, so editing it does not change the limit in
              // the license.
              TimeLimit held = limit.Clone() as TimeLimit;
              held.Time = ((IExtendableLimit)limit).ExtensionAmount;
              titCtl.Mapper.ObjectInstance = new DataChangeWrapper(held);
              titCtl.Visible = true;
            }
          } else if (ctl is NumericUpDown) {
            ctl.Visible = true;
            ctl.Text = ((IExtendableLimit)limit).ExtensionAmount.ToString();
          }
        }
      }
      CheckState(false);
    }

    /// <summary>
    /// Rechecks on each change without notices, so Generate turns on once a code is typed.
    /// </summary>
    private void _limitCodeText_TextChanged(object sender, EventArgs e) {
      CheckState(false);
    }

    /// <summary>
    /// Disposes designer components only on an explicit dispose, then lets the base dialog release
    /// its own resources.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. _selectLimitTree starts hidden in Body and is moved into the popup form on
    /// the first pick; Add is checked by default.
    /// </summary>
    private void InitializeComponent() {
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo3 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo4 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo5 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo6 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo7 = new Elrora.Shared.PowerTip.PowerTipInfo();
      Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo8 = new Elrora.Shared.PowerTip.PowerTipInfo();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenerateExtensionForm));
      this._initialValue1 = new NumericUpDown();
      this._initialTime1 = new TimeLimitEditorControl();
      this._codeExpiresSelect = new DateTimePicker();
      this._limitCodeText = new TextBox();
      this._serialNumberText = new LicenseCodeTextBox();
      this._connectToServer = new CheckBox();
      this._absoluteOption = new RadioButton();
      this._addOption = new RadioButton();
      this._ok = new SkinnedButton();
      this._cancel = new SkinnedButton();
      this._optionsGroup = new SkinnedPanel();
      this._algorithmTextLabel = new ShadowLabel();
      this._algorithmLabel = new ShadowLabel();
      this._prefixTextLabel = new ShadowLabel();
      this._prefixLabel = new ShadowLabel();
      this._needKeysNotice = new ShadowLabel();
      this._needKeysIcon = new BufferedPictureBox();
      this._pickKeys = new SkinnedButton();
      this._dataGroup = new SkinnedPanel();
      this._initialGroup1 = new GroupBox();
      this._selectLimit1 = new SkinnedButton();
      this._serialNumberLabel = new ShadowLabel();
      this._codeExpiresLabel = new ShadowLabel();
      this._limitCodeLabel = new ShadowLabel();
      this._noKeysPanel = new BufferedPanel();
      this._keysPanel = new BufferedPanel();
      this._keysLabel = new ShadowLabel();
      this._keysHeaderLabel = new ShadowLabel();
      this._resultGroup = new SkinnedPanel();
      this._resultText = new TextBox();
      this._selectLimitTree = new UltraTree();
      this.Footer.SuspendLayout();
      this.Body.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._initialValue1)).BeginInit();
      this._optionsGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._needKeysIcon)).BeginInit();
      this._dataGroup.SuspendLayout();
      this._initialGroup1.SuspendLayout();
      this._noKeysPanel.SuspendLayout();
      this._keysPanel.SuspendLayout();
      this._resultGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._selectLimitTree)).BeginInit();
      this.SuspendLayout();
      // 
      // Footer
      // 
      this.Footer.Controls.Add(this._connectToServer);
      this.Footer.Controls.Add(this._cancel);
      this.Footer.Controls.Add(this._ok);
      this.Footer.Location = new Point(0, 377);
      this.Footer.Size = new Size(723, 37);
      this.Footer.TabIndex = 1;
      this.Footer.Controls.SetChildIndex(this._ok, 0);
      this.Footer.Controls.SetChildIndex(this._cancel, 0);
      this.Footer.Controls.SetChildIndex(this._connectToServer, 0);
      // 
      // Body
      // 
      this.Body.Controls.Add(this._selectLimitTree);
      this.Body.Controls.Add(this._resultGroup);
      this.Body.Controls.Add(this._keysPanel);
      this.Body.Controls.Add(this._dataGroup);
      this.Body.Controls.Add(this._optionsGroup);
      this.Body.Controls.Add(this._noKeysPanel);
      this.Body.Location = new Point(0, 53);
      this.Body.Size = new Size(723, 321);
      this.Body.TabIndex = 0;
      // 
      // _initialValue1
      // 
      this._initialValue1.Location = new Point(6, 50);
      this._initialValue1.Maximum = new decimal(new int[] { 8388607, 0, 0, 0 });
      this._initialValue1.Name = "_initialValue1";
      powerTipInfo1.Control = this._initialValue1;
      powerTipInfo1.Hint = null;
      powerTipInfo1.Tip = "Value to initialize the limit with when the user unlocks the license with the serial number.";
      this.InfoTip.SetPowerTip(this._initialValue1, powerTipInfo1);
      this._initialValue1.Size = new Size(144, 23);
      this._initialValue1.TabIndex = 17;
      this._initialValue1.Visible = false;
      // 
      // _initialTime1
      // 
      this._initialTime1.Location = new Point(6, 50);
      this._initialTime1.Name = "_initialTime1";
      powerTipInfo2.Control = this._initialTime1;
      powerTipInfo2.Hint = null;
      powerTipInfo2.Tip = "The time limit to initialize the license with when the user unlocks the license with the serial number.";
      this.InfoTip.SetPowerTip(this._initialTime1, powerTipInfo2);
      this._initialTime1.ShowExtensions = false;
      this._initialTime1.Size = new Size(144, 23);
      this._initialTime1.TabIndex = 14;
      this._initialTime1.Visible = false;
      // 
      // _codeExpiresSelect
      // 
      this._codeExpiresSelect.CustomFormat = "MMMM dd, yyyy";
      this._codeExpiresSelect.Format = DateTimePickerFormat.Custom;
      this._codeExpiresSelect.Location = new Point(102, 123);
      this._codeExpiresSelect.Name = "_codeExpiresSelect";
      powerTipInfo3.Control = this._codeExpiresSelect;
      powerTipInfo3.Hint = null;
      powerTipInfo3.Tip = "The date when the code can no longer be used to extend the license. ";
      this.InfoTip.SetPowerTip(this._codeExpiresSelect, powerTipInfo3);
      this._codeExpiresSelect.Size = new Size(158, 23);
      this._codeExpiresSelect.TabIndex = 8;
      // 
      // _limitCodeText
      // 
      this._limitCodeText.CharacterCasing = CharacterCasing.Upper;
      this._limitCodeText.Location = new Point(102, 94);
      this._limitCodeText.Name = "_limitCodeText";
      powerTipInfo4.Control = this._limitCodeText;
      powerTipInfo4.Hint = null;
      powerTipInfo4.Tip = "The limit code is generated on the client machine and is displayed in the limit extension dialog.";
      this.InfoTip.SetPowerTip(this._limitCodeText, powerTipInfo4);
      this._limitCodeText.Size = new Size(158, 23);
      this._limitCodeText.TabIndex = 19;
      this._limitCodeText.TextChanged += new EventHandler(this._limitCodeText_TextChanged);
      // 
      // _serialNumberText
      // 
      this._serialNumberText.CharacterSet = null;
      this._serialNumberText.Location = new Point(24, 55);
      this._serialNumberText.Mask = null;
      this._serialNumberText.Name = "_serialNumberText";
      powerTipInfo5.Control = this._serialNumberText;
      powerTipInfo5.Hint = null;
      powerTipInfo5.Tip = "The serial number of the license to extend.";
      this.InfoTip.SetPowerTip(this._serialNumberText, powerTipInfo5);
      this._serialNumberText.Prompt = null;
      this._serialNumberText.Size = new Size(399, 23);
      this._serialNumberText.TabIndex = 1;
      // 
      // _connectToServer
      // 
      this._connectToServer.AutoSize = true;
      this._connectToServer.BackColor = Color.Transparent;
      this._connectToServer.Location = new Point(346, 11);
      this._connectToServer.Name = "_connectToServer";
      powerTipInfo6.Control = this._connectToServer;
      powerTipInfo6.Hint = null;
      powerTipInfo6.Tip = "Indicates if the license server configured in the license should be used to generate the extension code. When true, the license server can track extensions entered manually and online.";
      this.InfoTip.SetPowerTip(this._connectToServer, powerTipInfo6);
      this._connectToServer.Size = new Size(158, 19);
      this._connectToServer.TabIndex = 10;
      this._connectToServer.Text = "Connect to license server";
      this._connectToServer.UseVisualStyleBackColor = false;
      // 
      // _absoluteOption
      // 
      this._absoluteOption.AutoSize = true;
      this._absoluteOption.Location = new Point(188, 152);
      this._absoluteOption.Name = "_absoluteOption";
      powerTipInfo7.Control = this._absoluteOption;
      powerTipInfo7.Hint = null;
      powerTipInfo7.Tip = "When selected the extension value represents the new absolute maximum value of the limit.";
      this.InfoTip.SetPowerTip(this._absoluteOption, powerTipInfo7);
      this._absoluteOption.Size = new Size(72, 19);
      this._absoluteOption.TabIndex = 19;
      this._absoluteOption.Text = "&Absolute";
      this._absoluteOption.UseVisualStyleBackColor = true;
      // 
      // _addOption
      // 
      this._addOption.AutoSize = true;
      this._addOption.Checked = true;
      this._addOption.Location = new Point(135, 152);
      this._addOption.Name = "_addOption";
      powerTipInfo8.Control = this._addOption;
      powerTipInfo8.Hint = null;
      powerTipInfo8.Tip = "When selected, the extension amount is added to the client's current value.";
      this.InfoTip.SetPowerTip(this._addOption, powerTipInfo8);
      this._addOption.Size = new Size(47, 19);
      this._addOption.TabIndex = 19;
      this._addOption.TabStop = true;
      this._addOption.Text = "A&dd";
      this._addOption.UseVisualStyleBackColor = true;
      // 
      // _ok
      // 
      this._ok.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this._ok.Location = new Point(510, 7);
      this._ok.Name = "_ok";
      this._ok.Size = new Size(100, 25);
      this._ok.TabIndex = 0;
      this._ok.Text = "&Generate";
      this._ok.UseVisualStyleBackColor = true;
      this._ok.Click += new EventHandler(this._ok_Click);
      // 
      // _cancel
      // 
      this._cancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this._cancel.CausesValidation = false;
      this._cancel.DialogResult = DialogResult.Cancel;
      this._cancel.Location = new Point(616, 7);
      this._cancel.Name = "_cancel";
      this._cancel.Size = new Size(100, 25);
      this._cancel.TabIndex = 1;
      this._cancel.Text = "&Close";
      this._cancel.UseVisualStyleBackColor = true;
      // 
      // _optionsGroup
      // 
      this._optionsGroup.BackColor = Color.Transparent;
      this._optionsGroup.BackgroundImageLayout = ImageLayout.None;
      this._optionsGroup.Controls.Add(this._algorithmTextLabel);
      this._optionsGroup.Controls.Add(this._algorithmLabel);
      this._optionsGroup.Controls.Add(this._prefixTextLabel);
      this._optionsGroup.Controls.Add(this._prefixLabel);
      this._optionsGroup.Location = new Point(11, 11);
      this._optionsGroup.Name = "_optionsGroup";
      this._optionsGroup.Size = new Size(245, 110);
      this._optionsGroup.TabIndex = 4;
      this._optionsGroup.Text = "Generating Options";
      // 
      // _algorithmTextLabel
      // 
      this._algorithmTextLabel.AutoSize = true;
      this._algorithmTextLabel.Cursor = Cursors.Default;
      this._algorithmTextLabel.Location = new Point(98, 65);
      this._algorithmTextLabel.Name = "_algorithmTextLabel";
      this._algorithmTextLabel.Size = new Size(0, 15);
      this._algorithmTextLabel.TabIndex = 0;
      this._algorithmTextLabel.Url = null;
      // 
      // _algorithmLabel
      // 
      this._algorithmLabel.AutoSize = true;
      this._algorithmLabel.Cursor = Cursors.Default;
      this._algorithmLabel.Location = new Point(19, 65);
      this._algorithmLabel.Name = "_algorithmLabel";
      this._algorithmLabel.Size = new Size(56, 16);
      this._algorithmLabel.TabIndex = 0;
      this._algorithmLabel.Text = "Algorithm";
      this._algorithmLabel.Url = null;
      // 
      // _prefixTextLabel
      // 
      this._prefixTextLabel.AutoSize = true;
      this._prefixTextLabel.Cursor = Cursors.Default;
      this._prefixTextLabel.Location = new Point(98, 36);
      this._prefixTextLabel.Name = "_prefixTextLabel";
      this._prefixTextLabel.Size = new Size(0, 15);
      this._prefixTextLabel.TabIndex = 0;
      this._prefixTextLabel.Url = null;
      // 
      // _prefixLabel
      // 
      this._prefixLabel.AutoSize = true;
      this._prefixLabel.Cursor = Cursors.Default;
      this._prefixLabel.Location = new Point(19, 36);
      this._prefixLabel.Name = "_prefixLabel";
      this._prefixLabel.Size = new Size(32, 16);
      this._prefixLabel.TabIndex = 0;
      this._prefixLabel.Text = "Prefix";
      this._prefixLabel.Url = null;
      // 
      // _needKeysNotice
      // 
      this._needKeysNotice.BackColor = Color.Transparent;
      this._needKeysNotice.Cursor = Cursors.Default;
      this._needKeysNotice.Location = new Point(24, 0);
      this._needKeysNotice.Name = "_needKeysNotice";
      this._needKeysNotice.Size = new Size(216, 36);
      this._needKeysNotice.TabIndex = 19;
      this._needKeysNotice.Text = "The license must be signed before you can generate activation codes.";
      this._needKeysNotice.Url = null;
      // 
      // _needKeysIcon
      // 
      this._needKeysIcon.BackColor = Color.Transparent;
      this._needKeysIcon.BackgroundImageLayout = ImageLayout.None;
      this._needKeysIcon.Image = ((Image)(resources.GetObject("_needKeysIcon.Image")));
      this._needKeysIcon.Location = new Point(0, 0);
      this._needKeysIcon.Name = "_needKeysIcon";
      this._needKeysIcon.OffsetBackgroundImage = false;
      this._needKeysIcon.Size = new Size(16, 16);
      this._needKeysIcon.TabIndex = 20;
      this._needKeysIcon.TabStop = false;
      // 
      // _pickKeys
      // 
      this._pickKeys.Location = new Point(20, 39);
      this._pickKeys.Name = "_pickKeys";
      this._pickKeys.Size = new Size(100, 25);
      this._pickKeys.TabIndex = 21;
      this._pickKeys.Text = "Pick Keys...";
      this._pickKeys.UseVisualStyleBackColor = true;
      this._pickKeys.Click += new EventHandler(this._pickKeys_Click);
      // 
      // _dataGroup
      // 
      this._dataGroup.BackColor = Color.Transparent;
      this._dataGroup.BackgroundImageLayout = ImageLayout.None;
      this._dataGroup.Controls.Add(this._addOption);
      this._dataGroup.Controls.Add(this._absoluteOption);
      this._dataGroup.Controls.Add(this._initialGroup1);
      this._dataGroup.Controls.Add(this._codeExpiresSelect);
      this._dataGroup.Controls.Add(this._limitCodeText);
      this._dataGroup.Controls.Add(this._serialNumberText);
      this._dataGroup.Controls.Add(this._serialNumberLabel);
      this._dataGroup.Controls.Add(this._codeExpiresLabel);
      this._dataGroup.Controls.Add(this._limitCodeLabel);
      this._dataGroup.Location = new Point(262, 11);
      this._dataGroup.Name = "_dataGroup";
      this._dataGroup.Size = new Size(450, 200);
      this._dataGroup.TabIndex = 18;
      this._dataGroup.Text = "Extension Data";
      // 
      // _initialGroup1
      // 
      this._initialGroup1.Controls.Add(this._selectLimit1);
      this._initialGroup1.Controls.Add(this._initialValue1);
      this._initialGroup1.Controls.Add(this._initialTime1);
      this._initialGroup1.Location = new Point(266, 84);
      this._initialGroup1.Name = "_initialGroup1";
      this._initialGroup1.Size = new Size(157, 87);
      this._initialGroup1.TabIndex = 20;
      this._initialGroup1.TabStop = false;
      this._initialGroup1.Text = "Extension";
      // 
      // _selectLimit1
      // 
      this._selectLimit1.FlatStyle = FlatStyle.Flat;
      this._selectLimit1.Image = ZaltaVex.Licensing.EldeVan.v3.Properties.Resources._0050_expand;
      this._selectLimit1.Location = new Point(6, 19);
      this._selectLimit1.Name = "_selectLimit1";
      this._selectLimit1.ShouldDrawFocus = false;
      this._selectLimit1.Size = new Size(144, 25);
      this._selectLimit1.TabIndex = 18;
      this._selectLimit1.Text = "Select Limit...";
      this._selectLimit1.TextAlign = ContentAlignment.TopLeft;
      this._selectLimit1.UseVisualStyleBackColor = true;
      this._selectLimit1.Click += new EventHandler(this._selectLimit1_Click);
      // 
      // _serialNumberLabel
      // 
      this._serialNumberLabel.AutoSize = true;
      this._serialNumberLabel.Cursor = Cursors.Default;
      this._serialNumberLabel.Location = new Point(25, 36);
      this._serialNumberLabel.Name = "_serialNumberLabel";
      this._serialNumberLabel.Size = new Size(78, 16);
      this._serialNumberLabel.TabIndex = 0;
      this._serialNumberLabel.Text = "Serial Number";
      this._serialNumberLabel.Url = null;
      // 
      // _codeExpiresLabel
      // 
      this._codeExpiresLabel.AutoSize = true;
      this._codeExpiresLabel.Cursor = Cursors.Default;
      this._codeExpiresLabel.Location = new Point(25, 127);
      this._codeExpiresLabel.Name = "_codeExpiresLabel";
      this._codeExpiresLabel.Size = new Size(71, 16);
      this._codeExpiresLabel.TabIndex = 0;
      this._codeExpiresLabel.Text = "Code Expires";
      this._codeExpiresLabel.Url = null;
      // 
      // _limitCodeLabel
      // 
      this._limitCodeLabel.AutoSize = true;
      this._limitCodeLabel.Cursor = Cursors.Default;
      this._limitCodeLabel.Location = new Point(25, 97);
      this._limitCodeLabel.Name = "_limitCodeLabel";
      this._limitCodeLabel.Size = new Size(59, 16);
      this._limitCodeLabel.TabIndex = 0;
      this._limitCodeLabel.Text = "Limit Code";
      this._limitCodeLabel.Url = null;
      // 
      // _noKeysPanel
      // 
      this._noKeysPanel.BackColor = Color.Transparent;
      this._noKeysPanel.BackgroundImageLayout = ImageLayout.None;
      this._noKeysPanel.Controls.Add(this._needKeysNotice);
      this._noKeysPanel.Controls.Add(this._pickKeys);
      this._noKeysPanel.Controls.Add(this._needKeysIcon);
      this._noKeysPanel.Location = new Point(13, 128);
      this._noKeysPanel.Name = "_noKeysPanel";
      this._noKeysPanel.Size = new Size(243, 74);
      this._noKeysPanel.TabIndex = 22;
      // 
      // _keysPanel
      // 
      this._keysPanel.BackColor = Color.Transparent;
      this._keysPanel.BackgroundImageLayout = ImageLayout.None;
      this._keysPanel.Controls.Add(this._keysLabel);
      this._keysPanel.Controls.Add(this._keysHeaderLabel);
      this._keysPanel.Location = new Point(24, 125);
      this._keysPanel.Name = "_keysPanel";
      this._keysPanel.Size = new Size(224, 77);
      this._keysPanel.TabIndex = 23;
      // 
      // _keysLabel
      // 
      this._keysLabel.BackColor = Color.Transparent;
      this._keysLabel.Cursor = Cursors.Default;
      this._keysLabel.Dock = DockStyle.Fill;
      this._keysLabel.Location = new Point(0, 20);
      this._keysLabel.Name = "_keysLabel";
      this._keysLabel.Size = new Size(224, 57);
      this._keysLabel.TabIndex = 19;
      this._keysLabel.Text = "Keys:";
      this._keysLabel.Url = null;
      // 
      // _keysHeaderLabel
      // 
      this._keysHeaderLabel.BackColor = Color.Transparent;
      this._keysHeaderLabel.Cursor = Cursors.Default;
      this._keysHeaderLabel.Dock = DockStyle.Top;
      this._keysHeaderLabel.Location = new Point(0, 0);
      this._keysHeaderLabel.Name = "_keysHeaderLabel";
      this._keysHeaderLabel.Size = new Size(224, 20);
      this._keysHeaderLabel.TabIndex = 19;
      this._keysHeaderLabel.Text = "Keys:";
      this._keysHeaderLabel.Url = null;
      // 
      // _resultGroup
      // 
      this._resultGroup.BackColor = Color.Transparent;
      this._resultGroup.BackgroundImageLayout = ImageLayout.None;
      this._resultGroup.Controls.Add(this._resultText);
      this._resultGroup.Location = new Point(266, 217);
      this._resultGroup.Name = "_resultGroup";
      this._resultGroup.Size = new Size(450, 92);
      this._resultGroup.TabIndex = 24;
      this._resultGroup.Text = "Result";
      // 
      // _resultText
      // 
      this._resultText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this._resultText.BackColor = SystemColors.Window;
      this._resultText.Location = new Point(20, 36);
      this._resultText.Name = "_resultText";
      this._resultText.ReadOnly = true;
      this._resultText.Size = new Size(403, 23);
      this._resultText.TabIndex = 19;
      // 
      // _selectLimitTree
      // 
      this._selectLimitTree.Location = new Point(24, 296);
      this._selectLimitTree.Name = "_selectLimitTree";
      this._selectLimitTree.Size = new Size(300, 150);
      this._selectLimitTree.TabIndex = 21;
      this._selectLimitTree.Visible = false;
      this._selectLimitTree.AfterSelect += new AfterNodeSelectEventHandler(this._selectLimitTree_AfterSelect);
      // 
      // GenerateExtensionForm
      // 
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.BackgroundImageLayout = ImageLayout.Stretch;
      this.ClientSize = new Size(723, 414);
      this.Name = "GenerateExtensionForm";
      this.SubTitle = "Generate an extension code to renew or extend a license";
      this.Text = "Generate Extension Code";
      this.Title = "Generate Extension Code";
      this.Footer.ResumeLayout(false);
      this.Footer.PerformLayout();
      this.Body.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._initialValue1)).EndInit();
      this._optionsGroup.ResumeLayout(false);
      this._optionsGroup.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._needKeysIcon)).EndInit();
      this._dataGroup.ResumeLayout(false);
      this._dataGroup.PerformLayout();
      this._initialGroup1.ResumeLayout(false);
      this._noKeysPanel.ResumeLayout(false);
      this._keysPanel.ResumeLayout(false);
      this._resultGroup.ResumeLayout(false);
      this._resultGroup.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._selectLimitTree)).EndInit();
      this.ResumeLayout(false);
    }
  }
}

/*
 * Generates a batch of serial numbers for one SecureLicense in a dialog. The constructor stores
 * the license, builds the controls, then fills the flag grid, the algorithm and prefix labels, the
 * seed defaults and the limit tree. CheckState sets whether Generate is enabled, and it runs again
 * whenever the seed, count or output choice changes. Each limit button opens a shared popup tree;
 * the chosen limit goes into that button's Tag, and the matching editor in the button's group is
 * shown. _ok_Click reads those Tags, editors and flags, calls MakeSerialNumber once per seed,
 * writes the text to a file or a viewer, and saves the count and starting seed under the license
 * id.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
  using System;
  using System.IO;
  using System.Text;
  using System.Drawing;
  using System.Web;
  using System.Data;
  using System.Windows.Forms;
  using System.Drawing.Imaging;

  using Infragistics.Win;
  using Infragistics.Win.UltraWinGrid;
  using Infragistics.Win.UltraWinTree;
  using Infragistics.Win.UltraWinEditors;
  using static Elrora.Shared.PowerTip;
  using Elrora.Shared;

  using ZaltaVex.Licensing.v3;
  using ZaltaVex.Licensing.Management.v3;
  using ZaltaVex.AppDom.v3;

  public partial class GenerateSerialForm : BaseDialog
  {
    /// <summary>
    /// Assigned once in the constructor; every method except InitializeLimits dereferences it
    /// without a null check.
    /// </summary>
    private SecureLicense _license;

    public GenerateSerialForm(SecureLicense license)
    {
      // Must be set before InitializeForm, because the seed and count assignments there raise
      // ValueChanged, which runs CheckState against this license.
      _license = license;

      InitializeComponent();

      this.ContextHelpAddress = @"ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Generate%20Serial%20Numbers%20Form.html";

      InitializeForm();

      // Index 0 is the Browse editor button that InitializeComponent adds to ButtonsLeft.
      this._outputText.ButtonsLeft[0].Appearance.Image = Icons.GetIconAt(CommonIconIndex.Open16);

      _keysLabel.Font = base.BoldFont;

    }
    
    /// <summary>
    /// Always creates exactly eight flag rows, one per flag bit. A row takes its name from
    /// FlagNames when one exists, otherwise "F" plus the index; with three names, rows 3 to 7
    /// become F3 to F7.
    /// </summary>
    protected void InitializeForm()
    {
      InitializeLimits();
      InitializeKeys();

      _flagsCollection.BeginUpdate();
      _flagsCollection.Clear();
      for (int i = 0; i < 8; i++)
        _flagsCollection.Add(new object[] { false, (_license.SerialNumberInfo.FlagNames.Count > i ? _license.SerialNumberInfo.FlagNames[i] : "F" + i) });
      _flagsCollection.EndUpdate();

      this._algorithmText.Text = _license.SerialNumberInfo.Algorithm.ToString();
      _prefixText.Text = _license.SerialNumberInfo.Prefix;

      _algorithmText.Font = BoldFont;
      _prefixText.Font = BoldFont;

      // A saved entry resumes after the previous batch: LastSeed 100, Step 5 and Count 10 give a
      // start of 150.
      Settings.EldeVan.State.SerialSeed seedInfo = Settings.EldeVan.State.SerialSeeds[_license.LicenseId];
      if (seedInfo != null)
      {
        _serialSeedText.Value = seedInfo.LastSeed + (_license.SerialNumberInfo.Step * seedInfo.Count);
        _serialCountText.Value = seedInfo.Count;
      }
      else
      {
        _serialSeedText.Value = _license.SerialNumberInfo.MinSeed;
        _serialCountText.Value = 1;
      }

      // Increment equal to Step makes the spin arrows move from one valid seed to the next.
      this._serialSeedText.Minimum = _license.SerialNumberInfo.MinSeed;
      this._serialSeedText.Maximum = _license.SerialNumberInfo.MaxSeed;
      this._serialSeedText.Increment = _license.SerialNumberInfo.Step;

      // The count cap is the number of steps in the seed range, for example (1000 - 0) / 10 = 100.
      // CheckState still checks the chosen start against MaxSeed.
      this._serialCountText.Maximum = (_license.SerialNumberInfo.MaxSeed - _license.SerialNumberInfo.MinSeed) / _license.SerialNumberInfo.Step;
    }

    protected void InitializeKeys()
    {
      // Called with false here, and with true from the Pick Keys handler.
      LicenseKey key = KeyManager.SelectKeys(_license, false);

      if (key == null)
      {
        // Exactly one of the two panels is visible: the notice with the Pick Keys button, or the
        // key name.
        _keysPanel.Visible = false;
        _noKeysPanel.Visible = true;
      }
      else
      {
        _keysPanel.Visible = true;
        _noKeysPanel.Visible = false;

        _keysLabel.Text = System.IO.Path.GetFileNameWithoutExtension(key.Location);
      }

      // Passes false so the Generate button is refreshed without showing any error.
      CheckState(false);
    }

    protected void InitializeLimits()
    {
      _selectLimitTree.Nodes.Clear();
      if (_license != null)
      {
        AddLimits(_license.Limits, _selectLimitTree.Nodes);
      }
    }

    /// <summary>
    /// Builds the tree recursively, using LimitId as the node key. The Tag holds the Limit, which
    /// _selectLimitTree_AfterSelect reads back. Bold marks limits that can be extended by code, and
    /// the shared map icon is used when the limit has no icon of its own.
    /// </summary>
    private void AddLimits(LimitCollection limits, TreeNodesCollection nodes)
    {
      foreach (Limit limit in limits)
      {
        UltraTreeNode node = nodes.Add(limit.LimitId, limit.NameAndSummary);

        IExtendableLimit ext = limit as IExtendableLimit;

        if (ext != null && ext.CanExtend && ext.CanExtendByCode)
          node.Override.NodeAppearance.FontData.Bold = DefaultableBoolean.True;

        node.Tag = limit;

        Image icon = LimitEditorAttribute.GetIcon(limit);
        if (icon == null)
          icon = Icons.GetIconAt(CommonIconIndex.LicenseMapItem);

        node.LeftImages.Add(icon);

        if (limit.HasChildLimits)
          AddLimits(limit.Limits, node.Nodes);


        node.ExpandAll();
      }
    }


    /// <summary>
    /// Returns true only when every check passes. The finally block copies the result to the
    /// Generate button on every path, including exceptions. When showNotice is false, failures
    /// disable the button without calling ShowError.
    /// </summary>
    protected bool CheckState(bool showNotice)
    {
      bool state = true;

      try
      {
        // must be a public key and private key
        if (!_license.CanUnlockBySerial)
        {
          // state is cleared before each return so that the finally block disables Generate.
          state = false;
          return false;
        }

        LicenseKey key = KeyManager.SelectKeys(_license, false);

        if (key == null)
        {
          state = false;
          return false;
        }

        Int32 count = (Int32)_serialCountText.Value;
        Int32 seed = (Int32)_serialSeedText.Value;

        // Seed 980, count 3 and Step 10 give 980 + 30 = 1010, which is over a MaxSeed of 1000, so
        // this is rejected.
        if (seed + (count * _license.SerialNumberInfo.Step) > _license.SerialNumberInfo.MaxSeed)
        {
          if (showNotice)
            ShowError(_serialCountText, string.Format("Not enough seeds left to generate {0} serials.", count));

          state = false;
          return false;
        }

        // A path is needed only for file output; screen output never checks it.
        if (_outputToFileOption.Checked && _outputText.Text.Length == 0)
        {
          if (showNotice)
            ShowError(_outputText, "Please select an output path.");

          state = false;
          return false;
        }

        return state;
      }
      catch (Exception ex)
      {
        state = false;
        MessageBoxEx.ShowException(ex);
        return false;
      }
      finally
      {
        _ok.Enabled = state;
      }
    }

    private void _pickKeys_Click(object sender, System.EventArgs e)
    {
      KeyManager.SelectKeys(_license, true);
      InitializeKeys();
    }

    /// <summary>
    /// _skipSet is raised while _selectLimit1_Click clears the tree's selection, so the AfterSelect
    /// raised by that clear only hides the popup. _pickForm is created on first use and hosts the
    /// tree; its Tag holds the button that opened it.
    /// </summary>
    bool _skipSet = false;
    Form _pickForm = null;

    /// <summary>
    /// Applies the picked limit to the group that holds the button stored in _pickForm.Tag. A limit
    /// that does not implement IExtendableLimit is rejected with an error and handled like no
    /// selection.
    /// </summary>
    private void _selectLimitTree_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
    {
      _pickForm.Hide();

      if (_skipSet)
        return;

      SkinnedButton button = _pickForm.Tag as SkinnedButton;
      GroupBox group = button.Parent as GroupBox;

      Limit limit = null;
      if (_selectLimitTree.SelectedNodes.Count > 0)
      {
        limit = _selectLimitTree.SelectedNodes[0].Tag as Limit;

        button.Tag = limit;

        if (limit is IExtendableLimit)
        {
          button.Text = limit.Name;
          button.Image = LimitEditorAttribute.GetIcon(limit);
          if (button.Image == null)
            button.Image = Icons.GetIconAt(CommonIconIndex.LicenseMapItem);

          ShowError(group, null);
        }
        else
        {
          limit = null;
          ShowError(group, "Only limits that implement IExtendableLimit can be initialized with a serial number.");
        }
      }

      if (limit == null)
      {
        button.Text = "Select Limit...";
        button.Image = Icons.GetIconAt(CommonIconIndex.Browse);
        button.Tag = null;
      }

      // Hides every control other than the button, then shows only the editor that matches the
      // limit: the time editor, the use editor, or the plain number box for any other extendable
      // limit. Each editor is bound to the limit's Clone wrapped in DataChangeWrapper.
      foreach (Control control in group.Controls)
      {
        if (control != button)
        {
          control.Enabled = (limit != null);
          control.Visible = false;
        }

        if (limit != null)
        {
          if (limit is TimeLimit)
          {
            if (control is TimeLimitEditorControl)
            {
              TimeLimitEditorControl time = (control as TimeLimitEditorControl);
              time.Mapper.ObjectInstance = new DataChangeWrapper((limit as ICloneable).Clone() as IChange);
              time.Visible = true;
            }
          }
          else if (limit is UseLimit)
          {
            if (control is UseLimitEditorControl)
            {
              UseLimitEditorControl uses = (control as UseLimitEditorControl);
              uses.Mapper.ObjectInstance = new DataChangeWrapper((limit as ICloneable).Clone() as IChange);
              uses.Visible = true;
            }
          }
          else
          {
            if (control is NumericUpDown)
            {
              control.Visible = true;
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles both limit buttons, because both Click events are wired to this method. A click
    /// while the popup is visible only closes it.
    /// </summary>
    private void _selectLimit1_Click(object sender, System.EventArgs e)
    {
      if (_pickForm != null && _pickForm.Visible)
      {
        _pickForm.Hide();
        return;
      }

      if (_pickForm == null)
      {
        _pickForm = new PickForm();
        // Adding the tree to the popup's Controls moves it out of _dataGroup; this happens once,
        // when the popup is created.
        _pickForm.Controls.Add(_selectLimitTree);

        _selectLimitTree.Location = System.Drawing.Point.Empty;
        _selectLimitTree.Visible = true;
      }

      Control anchor = sender as Control;


      // Places the popup directly under the clicked button, in screen coordinates.
      Point loc = anchor.PointToScreen(Point.Empty);
      loc.Y += anchor.Height;

      _skipSet = true;
      _selectLimitTree.SelectedNodes.Clear();
      _skipSet = false;

      // Records which button opened the popup so that AfterSelect updates that button's group.
      _pickForm.Tag = sender;
      _pickForm.SetBounds(loc.X, loc.Y, _selectLimitTree.Width, _selectLimitTree.Height);
      _pickForm.Show(this);
      _pickForm.Activate();
      _pickForm.Select();
    }

    private void _flagsList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
    {
      // Turns Set into a 24-pixel, editable checkbox column with no caption.
      UltraGridColumn column = e.Layout.Bands[0].Columns["Set"];
      column.Header.Caption = "";
      column.MinWidth = 24;
      column.MaxWidth = 24;
      column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.CheckBox;
      column.CellActivation = Activation.AllowEdit;

      column = e.Layout.Bands[0].Columns["Flag"];

      e.Layout.Bands[0].Override.RowSelectors = DefaultableBoolean.False;
      e.Layout.Bands[0].Override.MinRowHeight = 20;

      e.Layout.Bands[0].Override.CellClickAction = CellClickAction.EditAndSelectText;
    }

    private void _outputToScreenOption_CheckedChanged(object sender, System.EventArgs e)
    {
      // The clipboard copy applies only to screen output.
      _copyToClipboardOption.Enabled = _outputToScreenOption.Checked;
      CheckState(false);
    }


    private void _outputText_EditorButtonClick(object sender, EditorButtonEventArgs e)
    {
      using (SaveFileDialog d = new SaveFileDialog())
      {
        d.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
        d.Title = "Save Serial Numbers";

        if (d.ShowDialog(this) == DialogResult.OK)
        {
          // Choosing a file also switches the output to file.
          _outputToFileOption.Checked = true;
          _outputText.Text = d.FileName;
        }
      }
    }

    private void _serialSeedText_ValueChanged(object sender, System.EventArgs e)
    {
      // Wired to both the seed and the count boxes, so either change shows range errors at once.
      CheckState(true);
    }

    private void _ok_Click(object sender, System.EventArgs e)
    {
      if (!CheckState(true))
        return;

      // set and lit stay -1 when their button has no limit. After the fallbacks below, a value
      // chosen for either one turns the other from -1 into 0.
      SerialNumberFlags flags = 0;
      Int32 set = -1;
      Int32 lit = -1;

      Int32 setUses = 0;
      Int32 litUses = 0;

      Limit setLimit = _selectLimit1.Tag as Limit;
      Limit setAsLimit = null;

      Limit litLimit = _selectLimit2.Tag as Limit;
      Limit litAsLimit = null;

      if (setLimit != null)
      {
        set = setLimit.GetOrdinal();

        if (setLimit is TimeLimit)
        {
          TimeLimit time = ((TimeLimit)_initialTime1.Mapper.ObjectInstance.RealObject);
          setUses = time.Time;
          setAsLimit = time;
        }
        else if (setLimit is UseLimit)
        {
          UseLimit uses = (UseLimit)_initialUse1.Mapper.ObjectInstance.RealObject;
          setUses = uses.Uses;
          setAsLimit = uses;
        }
        else
          setUses = Convert.ToInt32(_initialValue1.Value);
      }

      if (litLimit != null)
      {
        lit = litLimit.GetOrdinal();

        if (litLimit is TimeLimit)
        {
          TimeLimit time = ((TimeLimit)_initialTime2.Mapper.ObjectInstance.RealObject);
          litAsLimit = time;
          litUses = time.Time;
        }
        else if (litLimit is UseLimit)
        {
          UseLimit uses = (UseLimit)_initialUse2.Mapper.ObjectInstance.RealObject;
          litAsLimit = uses;
          litUses = uses.Uses;
        }
        else
          litUses = Convert.ToInt32(_initialValue2.Value);
      }

      // With neither limit chosen, both become 0 when any license in the file can be unlocked by
      // serial and has a limit extendable by code. The break leaves only the inner loop.
      if (set == -1 && lit == -1)
      {
        foreach (SecureLicense child in _license.LicenseFile.Licenses)
        {
          if (child.CanUnlockBySerial)
          {
            Limit[] extended = child.Limits.FindExtendableLimits();
            if (extended != null)
            {
              foreach (Limit limit in extended)
              {
                IExtendableLimit ext = (IExtendableLimit)limit;

                if (ext.CanExtend && ext.CanExtendByCode)
                {
                  set = 0;
                  lit = 0;
                  break;
                }
              }
            }
          }
        }
      }

      if (lit == -1 && set != -1)
        lit = 0;
      if (set == -1 && lit != -1)
        set = 0;

      // Row i sets bit 1 << i. Checking rows 0 and 2 gives 1 | 4 = 5, and the names are joined
      // with ", ".
      Int32 flag = 1;

      StringBuilder flagNames = new StringBuilder();

      object[] values;
      for (int i = 0; i < 8; i++)
      {
        values = _flagsCollection.GetRealObject(_flagsCollection[i]) as object[];
        if ((bool)values[0])
        {
          flags |= (SerialNumberFlags)flag;

          if (flagNames.Length > 0)
            flagNames.Append(", ");

          flagNames.Append(values[1]);
        }
        flag <<= 1;
      }

      // One serial per count. With start 100, Step 5 and count 3, the seeds are 100, 105 and 110;
      // the loop leaves serial at 115, and subtracting Step gives the last seed, 110, for the
      // header.
      String[] serials = new String[Convert.ToInt32(_serialCountText.Value)];

      Int32 serial = Convert.ToInt32(_serialSeedText.Value);

      Int32 serialStart = serial;


      LicenseKey key = KeyManager.SelectKeys(_license);

      // If no key is returned, nothing is generated or saved and the dialog stays open.
      if (key == null)
        return;

      for (int i = 0; i < serials.Length; i++)
      {
        serials[i] = key.MakeSerialNumber(_license.SerialNumberInfo.Prefix, serial, flags, set, setUses, lit, litUses, null, _license.SerialNumberInfo.CharacterSet, _license.SerialNumberInfo.Algorithm);
        serial += _license.SerialNumberInfo.Step;
      }

      serial -= _license.SerialNumberInfo.Step;

      StringBuilder sb = new StringBuilder();

      // Plain output holds only the serials, one per line. Otherwise a header comes first (type,
      // id, time, flags, each initialized limit and the seed range), and each line is the seed
      // left-aligned in ten characters, a tab, then the serial.
      if (!_plainOption.Checked)
      {
        sb.AppendFormat("Generated Serial Numbers\r\n{0} ({1})\r\n{2}\r\n\r\n", _license.Type, _license.LicenseId, DateTime.Now);

        if (flags != 0)
          sb.AppendFormat("Flags: {0}\r\n", flagNames);

        if (setLimit != null)
          sb.AppendFormat("Initialized Limit: {0} ({1}) @ {2} = {3}" + "\r\n", setLimit.Name, setLimit.LimitId, set, (setAsLimit == null ? setUses.ToString() : setAsLimit.SummaryText));

        if (litLimit != null)
          sb.AppendFormat("Initialized Limit: {0} ({1}) @ {2} = {3}" + "\r\n", litLimit.Name, litLimit.LimitId, lit, (litAsLimit == null ? litUses.ToString() : litAsLimit.SummaryText));

        sb.AppendFormat("\r\n{0} Serials, from {1} to {2}\r\n\r\n", serials.Length, serialStart, serial);
      }

      // The seed is rewound so that each output line can show its own seed.
      serial = serialStart;
      for (int i = 0; i < serials.Length; i++)
      {
        if (_plainOption.Checked)
          sb.AppendFormat(@"{0}" + "\r\n", serials[i]);
        else
          sb.AppendFormat("{0,-10}\t{1}" + "\r\n", serial, serials[i]);

        serial += _license.SerialNumberInfo.Step;
      }

      serial -= _license.SerialNumberInfo.Step;


      // save output
      if (_outputToFileOption.Checked)
      {
        // Creates any missing folders and overwrites the file as ASCII. On failure it returns
        // before the seed state is saved, leaving the dialog open.
        try
        {
          String outputPath = Path.GetFullPath(_outputText.Text);
          String folder = Path.GetDirectoryName(outputPath);
          if (!Directory.Exists(folder))
            Directory.CreateDirectory(folder);

          using (StreamWriter writer = new StreamWriter(outputPath, false, Encoding.ASCII))
          {
            writer.Write(sb.ToString());
            writer.Flush();
          }
        }
        catch (Exception ex)
        {
          MessageBoxEx.ShowException(ex);
          return;
        }
      }
      else
      {
        using (GenerateResultViewerForm results = new GenerateResultViewerForm(sb.ToString()))
        {
          results.Title = "Generated Serial Numbers";
          results.SubTitle = "View the list of generated serial numbers or save the output to disk";
          
          // The clipboard receives the same text before the viewer opens.
          if (_copyToClipboardOption.Checked)
            Clipboard.SetData(DataFormats.Text, sb.ToString());

          results.ShowDialog(this);
        }
      }

      // Stores the batch's starting seed as LastSeed along with the count; the next InitializeForm
      // starts at LastSeed + Step * Count.
      Settings.EldeVan.State.SerialSeed seedInfo = Settings.EldeVan.State.SerialSeeds[_license.LicenseId];
      if (seedInfo == null)
        seedInfo = Settings.EldeVan.State.SerialSeeds.Add(_license.LicenseId);

      seedInfo.Count = Convert.ToInt32(_serialCountText.Value);
      seedInfo.LastSeed = Convert.ToInt32(_serialSeedText.Value);


      this.DialogResult = DialogResult.OK;
    }
  }
}

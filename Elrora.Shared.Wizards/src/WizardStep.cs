/*
 * Implements one page of a wizard as a UserControl that carries its navigation keys, title texts,
 * finish flag and a Group of stages. The owning Wizard drives it through OnShowStep, OnResetStep
 * and OnCommitStep; each does its own bookkeeping and then raises the matching public event. The
 * Wizard property must be set, and the step must be in that wizard's Steps, before it is shown,
 * because showing reads the wizard's style, data and step keys. Bold, medium and fixed fonts are
 * built on demand and cached unless set explicitly.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Elrora.Shared.Wizards {
  /// <summary>
  /// Represents a step in a wizard control.
  /// </summary>
  public partial class WizardStep : UserControl {
    /// <summary>
    /// Sentinel key; PreviousStep starts with this value, while NextStep starts as null.
    /// </summary>
    public const String AutoStep = "AUTO";

    private Wizard _wizard;
    private String _nextStep;
    private bool _isFinish;
    private String _title;
    private String _subTitle;
    public PowerTip InfoTip;
    public PowerTip ErrorTips;
    public ErrorProvider ErrorProvider;
    private IContainer components;

    #region Event Handlers

    /// <summary>
    /// Fires when the target for the next step is changed.
    /// </summary>
    [Category("Wizard")]
    [Description("Fired when the target for the next step is changed.")]
    public event EventHandler NextStepChanged;
    /// <summary>
    /// Fires when the target for the previous step is changed.
    /// </summary>
    [Category("Wizard")]
    [Description("Fired when the target for the previous step is changed.")]
    public event EventHandler PreviousStepChanged;
    /// <summary>
    /// Fires when the step is shown in the wizard.
    /// </summary>
    [Category("Wizard")]
    [Description("Fired when the step is shown in the wizard.")]
    public event EventHandler ShowStep;
    /// <summary>
    /// Fires when the step should reset it's data and state.
    /// </summary>
    [Category("Wizard")]
    [Description("Fired when the step should reset it's data and state.")]
    public event EventHandler ResetStep;
    /// <summary>
    /// Fires when the step is committed.
    /// </summary>
    [Category("Wizard")]
    [Description("Fired when the step is shown in the wizard.")]
    public event CancelEventHandler CommitStep;
    /// <summary>
    /// Fires when the title changes.
    /// </summary>
    [Category("Wizard")]
    [Description("Fired when the title changes.")]
    public event EventHandler TitleChanged;
    /// <summary>
    /// Fires when the sub title changes.
    /// </summary>
    [Category("Wizard")]
    [Description("Fired when the sub title changes.")]
    public event EventHandler SubTitleChanged;
    protected virtual void OnNextStepChanged(EventArgs e) {
      if (NextStepChanged != null)
        NextStepChanged(this, e);
    }
    private String _previousStep = AutoStep;

    protected virtual void OnPreviousStepChanged(EventArgs e) {
      if (PreviousStepChanged != null)
        PreviousStepChanged(this, e);
    }
    /// <summary>
    /// Forces the standard style and then adds this step's Group to the wizard data under the
    /// step's key in Wizard.Steps. The Contains check means showing a step again does not add its
    /// group a second time.
    /// </summary>
    protected internal virtual void OnShowStep(EventArgs e) {
      Wizard.WizardStyle = WizardStyle.Standard;
      if (!Wizard.WizardData.Groups.Contains(Group)) {
        Wizard.WizardData.Groups.Add(Wizard.Steps.KeyOf(this), Group);
      }
      if (ShowStep != null)
        ShowStep(this, e);
    }
    protected internal virtual void OnResetStep(EventArgs e) {
      if (ResetStep != null)
        ResetStep(this, e);
    }
    /// <summary>
    /// Stages are cleared before handlers run, so each commit starts from an empty group and
    /// repeated commits do not pile up stages. A handler can set e.Cancel to refuse the commit.
    /// </summary>
    protected internal virtual void OnCommitStep(CancelEventArgs e) {
      Group.Stages.Clear();
      if (CommitStep != null)
        CommitStep(this, e);
    }
    protected virtual void OnTitleChanged(EventArgs e) {
      if (TitleChanged != null)
        TitleChanged(this, e);
    }
    protected virtual void OnSubTitleChanged(EventArgs e) {
      if (SubTitleChanged != null)
        SubTitleChanged(this, e);
    }

    #endregion

    /// <summary>
    /// AutoScaleMode and Font are set before InitializeComponent runs. The group is created once
    /// here and lives until Dispose.
    /// </summary>
    public WizardStep() : base() {
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Font = SystemFonts.MessageBoxFont;
      InitializeComponent();
      _group = new Group(this.Title);
    }

    /// <summary>
    /// The group is released only on an explicit dispose, and the field is nulled so a second call
    /// skips it.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (_group != null) _group.Dispose();
        _group = null;
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardStep));
      this.InfoTip = new PowerTip();
      this.ErrorTips = new PowerTip();
      this.ErrorProvider = new ErrorProvider(this.components);
      ((ISupportInitialize)(this.InfoTip)).BeginInit();
      ((ISupportInitialize)(this.ErrorTips)).BeginInit();
      ((ISupportInitialize)(this.ErrorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // InfoTip
      // 
      this.InfoTip.BorderColor = Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(182)))), ((int)(((byte)(22)))));
      this.InfoTip.Color = Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(182)))), ((int)(((byte)(22)))));
      this.InfoTip.ForeColor = Color.Black;
      this.InfoTip.GradientColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
      this.InfoTip.InitialDelay = 1000;
      this.InfoTip.Style = Elrora.Shared.PowerTipStyle.BalloonLoose;
      // 
      // ErrorTips
      // 
      this.ErrorTips.BorderColor = Color.DarkRed;
      this.ErrorTips.Color = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
      this.ErrorTips.Footer = "Validation Error";
      this.ErrorTips.ForeColor = Color.Black;
      this.ErrorTips.GradientColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
      this.ErrorTips.InitialDelay = 0;
      this.ErrorTips.InterceptContainer = this;
      this.ErrorTips.InterceptSystemTooltips = true;
      this.ErrorTips.StandardFooterIcon = Elrora.Shared.PowerTipIcon.Error;
      // 
      // ErrorProvider
      // 
      this.ErrorProvider.ContainerControl = this;
      this.ErrorProvider.Icon = ((System.Drawing.Icon)(resources.GetObject("ErrorProvider.Icon")));
      // 
      // WizardStep
      // 
      this.Name = "WizardStep";
      this.Size = new System.Drawing.Size(513, 252);
      ((ISupportInitialize)(this.InfoTip)).EndInit();
      ((ISupportInitialize)(this.ErrorTips)).EndInit();
      ((ISupportInitialize)(this.ErrorProvider)).EndInit();
      this.ResumeLayout(false);
    }

    private Font _boldFont;
    private Font _autoBoldFont;
    private Font _mediumFont;
    private Font _autoMediumFont;
    private Font _fixedFont;
    private Font _autoFixedFont;

    /// <summary>
    /// An explicitly set font wins; otherwise a bold copy of Font is built once and cached. Setting
    /// the property disposes that cache, so clearing it back to null rebuilds from the current Font
    /// on the next read.
    /// </summary>
    public Font BoldFont {
      get {
        if (_boldFont == null) {
          if (_autoBoldFont == null) {
            _autoBoldFont = new Font(this.Font, FontStyle.Bold);
          }
          return _autoBoldFont;
        } else return _boldFont;
      }
      set {
        _boldFont = value;
        if (_autoBoldFont != null) {
          _autoBoldFont.Dispose();
          _autoBoldFont = null;
        }
      }
    }
    /// <summary>
    /// Same caching scheme as BoldFont, one size unit larger in the same family and style; a
    /// 9-point Font gives 10-point.
    /// </summary>
    public Font MediumFont {
      get {
        if (_mediumFont == null) {
          if (_autoMediumFont == null) {
            _autoMediumFont = new Font(this.Font.FontFamily, this.Font.Size + 1, this.Font.Style);
          }
          return _autoMediumFont;
        } else return _mediumFont;
      }
      set {
        _mediumFont = value;
        if (_autoMediumFont != null) {
          _autoMediumFont.Dispose();
          _autoMediumFont = null;
        }
      }
    }

    /// <summary>
    /// Tries a 12-point Consolas and falls back to the generic monospace family if creating the
    /// family throws. Unlike the other two fonts, setting this one leaves the cached automatic font
    /// in place.
    /// </summary>
    public Font FixedFont {
      get {
        if (_fixedFont == null) {
          if (_autoFixedFont == null) {
            try {
              FontFamily fam = new FontFamily("Consolas");
              _autoFixedFont = new Font(fam, 12, FontStyle.Regular);
            } catch {
              _autoFixedFont = new Font(FontFamily.GenericMonospace, 12, FontStyle.Regular);
            }
          }
          return _autoFixedFont;
        } else return _fixedFont;
      }
      set {
        _fixedFont = value;
      }
    }
    /// <summary>
    /// Designer hooks: only an explicitly set font that is not the cached automatic one is written
    /// out, and resetting returns to the automatic font.
    /// </summary>
    private bool ShouldSerializeFixedFont() {
      return _fixedFont != null && _fixedFont != _autoFixedFont;
    }
    private void ResetFixedFont() {
      _fixedFont = null;
    }

    /// <summary>
    /// Gets or sets the title of the step.
    /// </summary>
    [Category("Wizard")]
    [Description("The title of the current step.")]
    public String Title {
      get { return _title; }
      set {
        _title = value;
        OnTitleChanged(EventArgs.Empty);
      }
    }

    [Category("Wizard")]
    [Description("The sub title of the current step.")]
    public String SubTitle {
      get { return _subTitle; }
      set {
        _subTitle = value;
        OnSubTitleChanged(EventArgs.Empty);
      }
    }

    [Browsable(false)]
    public Wizard Wizard {
      get { return _wizard; }
      // A null wizard throws. If the step was already in the old wizard's Steps, it is removed
      // there and added to the new wizard under the same key; otherwise only the reference
      // changes.
      set {
        String w = null;
        if (value == null) throw new ArgumentNullException("Wizard");
        if (_wizard != null && _wizard.Steps.Contains(this)) {
          w = _wizard.Steps.KeyOf(this);
          _wizard.Steps.Remove(this);
        }
        _wizard = value;
        if (w != null) _wizard.Steps.Add(w, this);
      }
    }
    [Category("Wizard")]
    [Description("The key for the target of the next step.")]
    public String NextStep {
      get { return _nextStep; }
      set {
        _nextStep = value;
        OnNextStepChanged(new StepEventArgs(this));
      }
    }

    [Category("Wizard")]
    [Description("The key for the target of the previous step. If set to the special value 'AUTO' the Wizard will automatically assign a value to this property.")]
    public String PreviousStep {
      get { return _previousStep; }
      set {
        _previousStep = value;
        OnPreviousStepChanged(new StepEventArgs(this));
      }
    }
    [Category("Wizard")]
    [Description("IUndicates if this step is a \"Finish\" step. Proceeding from this step will close the wizard.")]
    public bool IsFinish {
      // At run time a step is a finish step when flagged or when NextStep is null or empty. At
      // design time only the stored flag counts, so the designer shows what was set.
      get { return DesignMode ? _isFinish : (_isFinish || NextStep == null || NextStep == ""); }
      set {
        _isFinish = value;
      }
    }

    public Group Group {
      get { return _group; }
    }
    Group _group;

    /// <summary>
    /// Forwards to the owning wizard, so reading it before Wizard is set throws a
    /// NullReferenceException.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public WizardData WizardData {
      get { return Wizard.WizardData; }
    }

    private String _key;
    public String Key {
      get { return _key; }
      set { _key = value; }
    }

    /// <summary>
    /// The ErrorProvider is handed to ErrorTips along with the control and error.
    /// </summary>
    public virtual void ShowError(Control control, Object error) {
      ErrorTips.ShowError(control, error, ErrorProvider);
    }

    /// <summary>
    /// Any open error notice is closed each time the step's parent changes.
    /// </summary>
    protected override void OnParentChanged(EventArgs e) {
      base.OnParentChanged(e);
      ErrorTips.CloseNotice();
    }
  }
}

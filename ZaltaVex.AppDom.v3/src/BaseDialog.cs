/*
 * A WinForms dialog base that builds a fixed layout: a gradient header with title and subtitle
 * that starts hidden, a body panel filling the middle, and a footer holding a Help button, plus an
 * ErrorProvider and two PowerTip popups for validation errors and info tips. Setting Title or
 * SubTitle, and each time the form becomes visible, feeds SetHeaderVisible, which shows or hides
 * the header, grows or shrinks the window by its height, and switches the body's glass off while
 * the header is shown. ShowError picks the error icon's side by looking at neighbouring controls,
 * then shows the text both as an icon and as an inline notice. F1 and the Help button both go
 * through ShowContextHelp, which acts only when ContextHelpAddress is set.
 */
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// ZaltaVex common base dialog class. This class contains all the functionality ZaltaVex requires 
    /// from a common dialog box but it does not alter the appearance of the dialog box and can easily 
    /// be used as a base class for custom dialog boxes.
    /// </summary>
    public class BaseDialog : Form, IErrorAndTips
    {
        private GradientPanel _footerHighlight;
        /// <summary>Bottom area containing buttons</summary>
        protected GradientPanel Footer;
        private Label _subtitleLabel;
        /// <summary>Panel used for the main area of the dialog box</summary>
        protected StyledGradientPanel Body;

        private ShadowLabel _titleLabel;
        /// <summary>Control used to popup informational tips</summary>
        public PowerTip InfoTip;
        /// <summary>Displays error icons and is used in validation</summary>
        public ErrorProvider ErrorProvider;
        private System.ComponentModel.IContainer components = null;
        private GradientPanel _headerHighlight;
        /// <summary>Control used to display inline errors</summary>
        public PowerTip ErrorTips;
        private SkinnedButton _help;
        private GradientPanel _headerPanel;
        /// <summary>
        /// Explicit font overrides set through the font properties; while one is null, its matching
        /// _auto font is built on first read and cached.
        /// </summary>
        private Font _boldFont = null;
        private Font _autoBoldFont = null;
        private Font _mediumFont = null;
        private Font _autoMediumFont = null;
        private Font _fixedFont = null;
        private Font _autoFixedFont = null;
        /// <summary>
        /// Help topic handed to DomApplication.ShowHelp; a null value hides the Help button each
        /// time the form becomes visible.
        /// </summary>
        private string _contextHelpAddress = null;

        /// <summary>
        /// Initializes a new instance of the <b>BaseDialog</b> class.
        /// </summary>
        public BaseDialog()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Font = SystemFonts.MessageBoxFont;
            InitializeComponent();
            // The PowerTips exist only after InitializeComponent has run, so they are given the
            // form here and not before.
            this.ErrorTips.SupplyForm(this);
            this.InfoTip.SupplyForm(this);
            // The title is 2 points larger than the form font, so a 9pt message box font gives an
            // 11pt title.
            _titleLabel.Font = new Font(this.Font.FontFamily, this.Font.Size + 2, FontStyle.Regular);
            _help.Image = Icons.GetIconAt(CommonIconIndex.StatusHelp);
            this.Body.OverlayImage = Elrora.Shared.Toolbox.GetImage(new Uri("asmres://ZaltaVex.AppDom.Resources.v3/Highlights.png"));
        }

        /// <summary>
        /// Controls are added with Body first; WinForms docks the last-added control first, so the
        /// header takes the top 52px, the footer the bottom 37px, the two highlight strips sit
        /// inside them, and Body fills the remaining 371px.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseDialog));
            this.ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._headerHighlight = new GradientPanel();
            this._footerHighlight = new GradientPanel();
            this.Footer = new GradientPanel();
            this._help = new SkinnedButton();
            this._headerPanel = new GradientPanel();
            this._titleLabel = new ShadowLabel();
            this._subtitleLabel = new System.Windows.Forms.Label();
            this.InfoTip = new PowerTip();
            this.ErrorTips = new PowerTip();
            this.Body = new StyledGradientPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.Footer.SuspendLayout();
            this._headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            this.SuspendLayout();
            // 
            // ErrorProvider
            // 
            this.ErrorProvider.ContainerControl = this;
            this.ErrorProvider.Icon = ((System.Drawing.Icon)(resources.GetObject("ErrorProvider.Icon")));
            // 
            // _headerHighlight
            // 
            this._headerHighlight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(159)))), ((int)(((byte)(218)))));
            this._headerHighlight.BackColor2 = System.Drawing.Color.White;
            this._headerHighlight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._headerHighlight.Dock = System.Windows.Forms.DockStyle.Top;
            this._headerHighlight.GradientStyle = Elrora.Shared.GradientStyle.Vertical;
            this._headerHighlight.ImageOffset = new System.Drawing.Point(0, 0);
            this._headerHighlight.Location = new System.Drawing.Point(0, 52);
            this._headerHighlight.Name = "_headerHighlight";
            this._headerHighlight.Size = new System.Drawing.Size(684, 1);
            this._headerHighlight.TabIndex = 17;
            // 
            // _footerHighlight
            // 
            this._footerHighlight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this._footerHighlight.BackColor2 = System.Drawing.Color.White;
            this._footerHighlight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._footerHighlight.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._footerHighlight.GradientAngle = -90F;
            this._footerHighlight.ImageOffset = new System.Drawing.Point(0, 0);
            this._footerHighlight.Location = new System.Drawing.Point(0, 424);
            this._footerHighlight.Name = "_footerHighlight";
            this._footerHighlight.Size = new System.Drawing.Size(684, 3);
            this._footerHighlight.TabIndex = 16;
            // 
            // Footer
            // 
            this.Footer.BackColor = System.Drawing.Color.White;
            this.Footer.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.Footer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Footer.Controls.Add(this._help);
            this.Footer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Footer.GlassAlpha = 1F;
            this.Footer.GradientAngle = 90F;
            this.Footer.GradientStyle = Elrora.Shared.GradientStyle.Vertical;
            this.Footer.ImageOffset = new System.Drawing.Point(0, 0);
            this.Footer.Location = new System.Drawing.Point(0, 427);
            this.Footer.Name = "Footer";
            this.Footer.RenderGlass = true;
            this.Footer.Size = new System.Drawing.Size(684, 37);
            this.Footer.TabIndex = 14;
            // 
            // _help
            // 
            this._help.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._help.Location = new System.Drawing.Point(5, 6);
            this._help.Name = "_help";
            this._help.ShouldDrawFocus = false;
            this._help.Size = new System.Drawing.Size(60, 25);
            this._help.TabIndex = 2;
            this._help.Text = "&Help";
            this._help.UseVisualStyleBackColor = true;
            this._help.Click += new System.EventHandler(this._help_Click);
            // 
            // _headerPanel
            // 
            this._headerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(159)))), ((int)(((byte)(218)))));
            this._headerPanel.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(77)))), ((int)(((byte)(129)))));
            this._headerPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._headerPanel.Controls.Add(this._titleLabel);
            this._headerPanel.Controls.Add(this._subtitleLabel);
            this._headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._headerPanel.GlassAlpha = 0.3F;
            this._headerPanel.GradientAngle = -90F;
            this._headerPanel.ImageOffset = new System.Drawing.Point(-80, -20);
            this._headerPanel.Location = new System.Drawing.Point(0, 0);
            this._headerPanel.Name = "_headerPanel";
            this._headerPanel.RenderGlass = true;
            this._headerPanel.Size = new System.Drawing.Size(684, 52);
            this._headerPanel.TabIndex = 13;
            this._headerPanel.Visible = false;
            // 
            // _titleLabel
            // 
            this._titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._titleLabel.BackColor = System.Drawing.Color.Transparent;
            this._titleLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._titleLabel.ForeColor = System.Drawing.Color.White;
            this._titleLabel.Location = new System.Drawing.Point(11, 7);
            this._titleLabel.Name = "_titleLabel";
            this._titleLabel.Size = new System.Drawing.Size(652, 21);
            this._titleLabel.TabIndex = 0;
            this._titleLabel.Url = null;
            this._titleLabel.UseCompatibleTextRendering = true;
            // 
            // _subtitleLabel
            // 
            this._subtitleLabel.AutoSize = true;
            this._subtitleLabel.BackColor = System.Drawing.Color.Transparent;
            this._subtitleLabel.ForeColor = System.Drawing.Color.White;
            this._subtitleLabel.Location = new System.Drawing.Point(21, 28);
            this._subtitleLabel.Name = "_subtitleLabel";
            this._subtitleLabel.Size = new System.Drawing.Size(0, 13);
            this._subtitleLabel.TabIndex = 1;
            // 
            // InfoTip
            // 
            this.InfoTip.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(182)))), ((int)(((byte)(22)))));
            this.InfoTip.Color = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(182)))), ((int)(((byte)(22)))));
            this.InfoTip.ForeColor = System.Drawing.Color.Black;
            this.InfoTip.GradientColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.InfoTip.InitialDelay = 1000;
            this.InfoTip.Style = Elrora.Shared.PowerTipStyle.Toast;
            // 
            // ErrorTips
            // 
            this.ErrorTips.AutoPopDelay = 10000;
            this.ErrorTips.BorderColor = System.Drawing.Color.Maroon;
            this.ErrorTips.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.ErrorTips.Footer = "Validation Error";
            this.ErrorTips.ForeColor = System.Drawing.Color.Black;
            this.ErrorTips.GradientColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.ErrorTips.InitialDelay = 0;
            this.ErrorTips.InterceptSystemTooltips = true;
            this.ErrorTips.StandardFooterIcon = Elrora.Shared.PowerTipIcon.Warning;
            this.ErrorTips.StandardIcon = Elrora.Shared.PowerTipIcon.Danger;
            // 
            // _body
            // 
            this.Body.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(77)))), ((int)(((byte)(129)))));
            this.Body.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(159)))), ((int)(((byte)(218)))));
            this.Body.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Body.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Body.ForeColor = System.Drawing.Color.White;
            this.Body.GlassAlpha = 0.3F;
            this.Body.GlassCoverage = 0.4F;
            this.Body.GradientAngle = -90F;
            this.Body.ImageOffset = new System.Drawing.Point(0, 0);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Name = "Body";
            this.Body.Size = new System.Drawing.Size(684, 371);
            this.Body.StyledColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(182)))), ((int)(((byte)(209)))));
            this.Body.TabIndex = 15;
            // 
            // BaseDialog
            // 
            this.ClientSize = new System.Drawing.Size(684, 464);
            this.Controls.Add(this.Body);
            this.Controls.Add(this._headerHighlight);
            this.Controls.Add(this._footerHighlight);
            this.Controls.Add(this.Footer);
            this.Controls.Add(this._headerPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.Footer.ResumeLayout(false);
            this._headerPanel.ResumeLayout(false);
            this._headerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the cached auto bold font is released here, after the base form has been
            // disposed.
            base.Dispose(disposing);
            
            if (_autoBoldFont != null) 
            {
                _autoBoldFont.Dispose();
                _autoBoldFont = null;
            }
        }

        /// <summary>Title Text</summary>
        [DefaultValue((string)null)]
        public string Title
        {
            get { return _titleLabel.Text; }
            set
            {
                _titleLabel.Text = value;
                // The window caption changes only for a non-empty title, so clearing the title
                // leaves the previous caption in place.
                if(value != null && value.Length > 0)
                    this.Text = value;
                SetHeaderVisible(Title.Length > 0 || SubTitle.Length > 0);
            }
        }

        /// <summary>
        /// The panel and window height change only when the state actually differs and the form is
        /// already shown; for example, showing the 52px header on a 464px-high client adds 52 to
        /// Height so Body keeps its size. While the form is hidden only Body.RenderGlass changes,
        /// and OnVisibleChanged applies the header when the form appears.
        /// </summary>
        private void SetHeaderVisible(bool visible)
        {
            if (_headerPanel.Visible != visible && this.Visible)
            {
                if (visible)
                {
                    _headerPanel.Visible = true;
                    this.Height += _headerPanel.Height;
                }
                else
                {
                    _headerPanel.Visible = false;
                    this.Height -= _headerPanel.Height;
                }
            }
            Body.RenderGlass = !visible;
        }

        /// <summary>Subtitle Text</summary>
        [DefaultValue((string)null)]
        public string SubTitle
        {
            get { return _subtitleLabel.Text; }
            // Like Title, this updates the header through SetHeaderVisible, so the window height
            // follows the header visibility.
            set { this._subtitleLabel.Text = value; SetHeaderVisible(Title.Length > 0 || SubTitle.Length > 0); }
        }

        /// <summary>Bold font based off of the control's current font.</summary>
        public Font BoldFont
        {
            // Returns the explicit font if one was set; otherwise it makes a bold copy of the form
            // font on first use and keeps it, so it stays based on the font that was current at
            // that time.
            get
            {
                if (_boldFont == null)
                {
                    if (_autoBoldFont == null)
                    {
                        _autoBoldFont = new Font(this.Font, FontStyle.Bold);
                    }
                    return _autoBoldFont;
                }
                return _boldFont;
            }
            // Setting a value drops the cached auto font, so setting null later regenerates it
            // from the form font current at that point.
            set
            {
                this._boldFont = value;
                if (_autoBoldFont != null)
                {
                    _autoBoldFont.Dispose();
                    _autoBoldFont = null;
                }
            }
        }

        /// <summary>
        /// Font one size larger that current font
        /// </summary>
        public Font MediumFont
        {
            // Same lazy pattern as BoldFont, one point larger with the same style; a 9pt regular
            // form font gives 10pt regular.
            get
            {
                if (_mediumFont == null)
                {
                    if (_autoMediumFont == null)
                    {
                        _autoMediumFont = new Font(
                            this.Font.FontFamily,
                            this.Font.Size + 1,
                            this.Font.Style
                            );
                    }
                    return _autoMediumFont;
                }
                return _mediumFont;
            }
            set
            {
                this._mediumFont = value;
                if (_autoMediumFont != null)
                {
                    _autoMediumFont.Dispose();
                    _autoMediumFont = null;
                }
            }
        }

        /// <summary>Fixed font</summary>
        public Font FixedFont
        {
            // The default is 12pt Consolas; if constructing that family throws, for example
            // because it is not installed, a generic monospace family at 12pt is used instead.
            get
            {
                if (_fixedFont == null)
                {
                    if (_autoFixedFont == null)
                    {
                        try
                        {
                            FontFamily fam = new FontFamily("Consolas");
                            _autoFixedFont = new Font(
                                fam,
                                12,
                                FontStyle.Regular
                                );
                        }
                        catch
                        {
                            _autoFixedFont = new Font(
                                FontFamily.GenericMonospace,
                                12,
                                FontStyle.Regular
                                );
                        }
                    }
                    return _autoFixedFont;
                }
                return this._fixedFont;
            }
            // Unlike BoldFont and MediumFont, setting this keeps the cached auto font.
            set
            {
                this._fixedFont = value;
            }
        }

        /// <summary>
        /// Designer serialization hook for FixedFont, found by the ShouldSerialize naming
        /// convention; only an explicit font that is not the cached auto font is written.
        /// </summary>
        private bool ShouldSerializeFixedFont()
        {
            return this._fixedFont != null && this._fixedFont != this._autoFixedFont;
        }

        /// <summary>
        /// Designer reset hook; clearing the override makes the getter fall back to the auto font.
        /// </summary>
        private void ResetFixedFont()
        {
            this._fixedFont = null;
        }

        /// URL to Help topic
        public virtual string ContextHelpAddress
        {
            get
            {
                return _contextHelpAddress;
            }
            set
            {
                 _contextHelpAddress = value;
            }
        }

        /// <summary>Whether the help button is visible</summary>
        public bool ShowHelp
        {
            get { return _help.Visible; }
            // OnVisibleChanged overwrites this each time the form is shown, based on
            // ContextHelpAddress.
            set { _help.Visible = value; }
        }

        /// <summary>Shows a generic error message that is normally triggered by FormValidate events</summary>
        public virtual void ShowError(Control control, object error)
        {
            // The side is recomputed only while the icon is right-aligned, and then for all
            // controls except check boxes and radio buttons that are not right-anchored. Left is
            // the default choice. A control near the left edge with room on the right goes right:
            // Left=10, Right=200 in a 400-wide parent gives MiddleRight. Otherwise a preceding
            // control in tab order on the same row within 20px to the left pushes it right, and a
            // following one within 20px to the right, or less than 20px to the parent's edge,
            // pulls it back left. A stored MiddleLeft skips this block on later calls.
            ErrorIconAlignment alignment = ErrorProvider.GetIconAlignment(control);
            if (alignment == System.Windows.Forms.ErrorIconAlignment.MiddleRight && ((control is CheckBox || control is RadioButton) == false || (control.Anchor & System.Windows.Forms.AnchorStyles.Right) != 0)) // Align to the left if there's no room to the right
            {
                alignment = System.Windows.Forms.ErrorIconAlignment.MiddleLeft;
                if (control.Left < 20 && control.Parent != null && control.Right < control.Parent.Width - 20)
                {
                    alignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
                }
                else
                {
                    Form form = this.FindForm();
                    if (form != null)
                    {
                        Control next;
                        next = this.GetNextControl(control, false);
                        if (next != null && next.Parent == control.Parent && next.Right > control.Left - 20 &&
                            next.Bottom > control.Top && next.Top < control.Bottom)
                        {
                            alignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
                            next = this.GetNextControl(control, true);
                            if (next != null && next.Parent == control.Parent && next.Left < control.Right + 20 &&
                                next.Bottom > control.Top && next.Top < control.Bottom)
                            {
                                alignment = System.Windows.Forms.ErrorIconAlignment.MiddleLeft;
                            }
                            if (control.Parent != null && control.Right + 20 > control.Parent.Width)
                            {
                                alignment = System.Windows.Forms.ErrorIconAlignment.MiddleLeft;
                            }
                        }
                    }
                }
                ErrorProvider.SetIconAlignment(control, alignment);
            }
            // Leaves 4px between the icon and the control.
            ErrorProvider.SetIconPadding(control, 4);

            // The error may be an Exception, whose Message is used, or a string; any other type or
            // null gives null text, which clears the error. Non-null text is passed through
            // SR.GetString before it is shown.
            string text = error is Exception ? ((Exception)error).Message : error as string;
            if (text != null)
            {
                text = SR.GetString(text);
            }

            // The error is cleared first, so null text leaves the control with no icon.
            ErrorProvider.SetError(control, null);
            if (text != null)
            {
                ErrorProvider.SetError(control, text);
            }
            if (text == null)
            {
                ErrorTips.CloseNotice();
            }
            else
            {
                // The icon is set regardless, but the inline notice appears only for a visible
                // control.
                if(control.Visible)
                    ErrorTips.ShowNotice(control, text);
            }
        }

        /// <summary>Hides the current error notice</summary>
        public void HideErrorNotice()
        {
            ErrorTips.CloseNotice();
            ErrorTips.CloseNotice();
        }

        /// <summary>Sets a power tip that is displayed for given control</summary>
        public void SetTip(Control control, string tip)
        {
            InfoTip.SetPowerTip(control, tip);
        }

        /// <summary>Validates a control</summary>
        public bool ValidateControl(Control ctrl)
        {
            // Moving focus forward from the control and then selecting it again raises its
            // validation events, where handlers can call ShowError. It returns true only if the
            // ErrorProvider holds empty error text afterwards; a null control returns false.
            if (ctrl == null)
                return false;
            this.SelectNextControl(ctrl, true, true, true, true);
            ctrl.Select();
            return this.ErrorProvider.GetError(ctrl) == "";
        }

        /// <summary>Prompts for a yes and no answer</summary>
        protected bool Confirm(string id, string text)
        {
            // The id is prefixed with "Change" and passed to MessageBoxEx with the group check box
            // option. The second button, No, is the default, so pressing Enter declines; only Yes
            // returns true.
            return MessageBoxEx.Show(this, "Change" + id, text, "Continue?", MessageBoxButtons.YesNo,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2, MessageBoxExOptions.GroupCheckBox, null) == DialogResult.Yes;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // A form closed without an explicit result reports Cancel to callers that read
            // DialogResult afterwards.
            if (DialogResult == DialogResult.None)
                DialogResult = DialogResult.Cancel;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // SetHeaderVisible makes no layout change while the form is hidden, so the header
            // height and Help button are applied here each time the form appears.
            if (this.Visible)
            {
                SetHeaderVisible(Title.Length > 0 || SubTitle.Length > 0);
                _help.Visible = (this.ContextHelpAddress != null);
            }
        }

        /// <summary>
        /// Returns whether help was shown; with no address nothing happens and false is returned.
        /// </summary>
        protected virtual bool ShowContextHelp()
        {
            if (this.ContextHelpAddress != null)
            {
                DomApplication.ShowHelp(this.ContextHelpAddress, null);
                return true;
            }
            return false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F1 never reaches base.ProcessCmdKey. Returning false when there is no address leaves
            // the key unhandled, so normal key processing continues.
            if (keyData == Keys.F1)
            {
                return ShowContextHelp();
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The Help button uses the same path as F1 and ignores the result.
        /// </summary>
        private void _help_Click(object sender, EventArgs e)
        {
            ShowContextHelp();
        }
    }
}

/*
 * Provides a modal dialog for editing a translation document's target assembly path and
 * strong-name key path. The constructor copies both values from the document into text boxes. Each
 * box's browse button fills it from a file picker, and only the OK handler writes the text back,
 * so cancelling leaves the document unchanged.
 */
using System;
using System.Xml.XPath;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win;
using System.Drawing;
using ZaltaVex.AppDom.v3.Properties;
using Infragistics.Win.UltraWinGrid;

namespace ZaltaVex.AppDom.v3
{
    public class TranslationProjectOptionsForm : BaseDialog
    {
        private TranslationDocument _document;
        private Elrora.Shared.SkinnedButton _ok;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _targetAssemblyText;
        private Elrora.Shared.ShadowLabel _targetAssemblyLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _strongNameKeysText;
        private Elrora.Shared.ShadowLabel _strongNameKeysLabel;
        private Elrora.Shared.SkinnedButton _cancel;

        public TranslationProjectOptionsForm(TranslationDocument document)
        {
            InitializeComponent();
            _document = document;

            _targetAssemblyText.Text = document.TargetAssembly;
            _strongNameKeysText.Text = document.StrongNameKeys;
        }

        /// <summary>
        /// Body holds the two labelled path boxes and Footer holds OK and Cancel. Each box's
        /// right-side button is wired to its browse handler.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo19 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Infragistics.Win.UltraWinEditors.EditorButton editorButton2 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo23 = new Elrora.Shared.PowerTip.PowerTipInfo();
            this._targetAssemblyText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._strongNameKeysText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._cancel = new Elrora.Shared.SkinnedButton();
            this._ok = new Elrora.Shared.SkinnedButton();
            this._targetAssemblyLabel = new Elrora.Shared.ShadowLabel();
            this._strongNameKeysLabel = new Elrora.Shared.ShadowLabel();
            base.Footer.SuspendLayout();
            base.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._targetAssemblyText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._strongNameKeysText)).BeginInit();
            this.SuspendLayout();
            //
            // Footer
            //
            this.Footer.Controls.Add(this._ok);
            this.Footer.Controls.Add(this._cancel);
            this.Footer.Location = new System.Drawing.Point(0, 193);
            this.Footer.Size = new System.Drawing.Size(473, 37);
            this.Footer.Controls.SetChildIndex(this._cancel, 0);
            this.Footer.Controls.SetChildIndex(this._ok, 0);
            //
            // Body
            //
            this.Body.Controls.Add(this._strongNameKeysText);
            this.Body.Controls.Add(this._targetAssemblyText);
            this.Body.Controls.Add(this._strongNameKeysLabel);
            this.Body.Controls.Add(this._targetAssemblyLabel);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(473, 139);
            //
            // _targetAssemblyText
            //
            appearance30.Image = global::ZaltaVex.AppDom.v3.Properties.Resources.FileOpen;
            appearance30.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance30.ImageVAlign = Infragistics.Win.VAlign.Middle;
            editorButton1.Appearance = appearance30;
            editorButton1.Width = 24;
            this._targetAssemblyText.ButtonsRight.Add(editorButton1);
            this._targetAssemblyText.Location = new System.Drawing.Point(11, 37);
            this._targetAssemblyText.Name = "_targetAssemblyText";
            powerTipInfo19.Control = this._targetAssemblyText;
            powerTipInfo19.Hint = null;
            powerTipInfo19.Tip = "Path to the assembly that will use the translated resources.";
            this.InfoTip.SetPowerTip(this._targetAssemblyText, powerTipInfo19);
            this._targetAssemblyText.Size = new System.Drawing.Size(450, 25);
            this._targetAssemblyText.TabIndex = 1;
            this._targetAssemblyText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._targetAssemblyText_EditorButtonClick);
            //
            // _strongNameKeysText
            //
            appearance32.Image = global::ZaltaVex.AppDom.v3.Properties.Resources.FileOpen;
            appearance32.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance32.ImageVAlign = Infragistics.Win.VAlign.Middle;
            editorButton2.Appearance = appearance32;
            editorButton2.Width = 24;
            this._strongNameKeysText.ButtonsRight.Add(editorButton2);
            this._strongNameKeysText.Location = new System.Drawing.Point(11, 97);
            this._strongNameKeysText.Name = "_strongNameKeysText";
            powerTipInfo23.Control = this._strongNameKeysText;
            powerTipInfo23.Hint = null;
            powerTipInfo23.Tip = "Path to the strong name keys to use when signing the translated assemblies. ";
            this.InfoTip.SetPowerTip(this._strongNameKeysText, powerTipInfo23);
            this._strongNameKeysText.Size = new System.Drawing.Size(450, 25);
            this._strongNameKeysText.TabIndex = 1;
            this._strongNameKeysText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._strongNameKeysText_EditorButtonClick);
            //
            // _cancel
            //
            this._cancel.DialogResult = DialogResult.Cancel;
            this._cancel.Location = new Point(381, 5);
            this._cancel.Name = "_cancel";
            this._cancel.ShouldDrawFocus = false;
            this._cancel.Size = new System.Drawing.Size(80, 27);
            this._cancel.TabIndex = 3;
            this._cancel.Text = "&Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            //
            // _ok
            //
            this._ok.Location = new Point(295, 5);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(80, 27);
            this._ok.TabIndex = 3;
            this._ok.Text = "O&K";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new EventHandler(_ok_Click);
            //
            // _targetAssemblyLabel
            //
            this._targetAssemblyLabel.AutoSize = true;
            this._targetAssemblyLabel.BackColor = Color.Transparent;
            this._targetAssemblyLabel.Cursor = Cursors.Default;
            this._targetAssemblyLabel.Location = new System.Drawing.Point(12, 18);
            this._targetAssemblyLabel.Name = "_targetAssemblyLabel";
            this._targetAssemblyLabel.Size = new System.Drawing.Size(90, 16);
            this._targetAssemblyLabel.TabIndex = 0;
            this._targetAssemblyLabel.Text = "Target Assembly";
            this._targetAssemblyLabel.Url = null;
            //
            // _strongNameKeysLabel
            //
            this._strongNameKeysLabel.AutoSize = true;
            this._strongNameKeysLabel.BackColor = Color.Transparent;
            this._strongNameKeysLabel.Cursor = Cursors.Default;
            this._strongNameKeysLabel.Location = new System.Drawing.Point(12, 78);
            this._strongNameKeysLabel.Name = "_strongNameKeysLabel";
            this._strongNameKeysLabel.Size = new System.Drawing.Size(100, 16);
            this._strongNameKeysLabel.TabIndex = 0;
            this._strongNameKeysLabel.Text = "Strong Name Keys";
            this._strongNameKeysLabel.Url = null;
            //
            // TranslationProjectOptionsForm
            //
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(473, 230);
            this.Name = "TranslationProjectOptionsForm";
            this.Text = "Translation Project Options";
            this.Title = "Translation Project Options";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            this.Body.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._targetAssemblyText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._strongNameKeysText)).EndInit();
            this.ResumeLayout(false);

        }

        private void _ok_Click(object sender, EventArgs e)
        {
            // Text is written back as typed, with no check that the files exist.
            _document.TargetAssembly = _targetAssemblyText.Text;
            _document.StrongNameKeys = _strongNameKeysText.Text;

            // Setting DialogResult closes the modal dialog with OK; Cancel closes it through its
            // own DialogResult.
            DialogResult = DialogResult.OK;
        }

        private void _targetAssemblyText_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Select Target Assembly";
                dlg.Filter = "Assembly Files (*.dll;*.exe)|*.dll;*.exe";
                // A cancelled picker leaves the current text unchanged.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    _targetAssemblyText.Text = dlg.FileName;
            }
        }

        private void _strongNameKeysText_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Select Strong Name Keys";
                dlg.Filter = "Strong Name Key Files (*.snk)|*.snk";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    _strongNameKeysText.Text = dlg.FileName;
            }
        }
    }
}

/*
 * Builds a split panel that previews the current theme's colors and images. InitializeComponent
 * adds a description label, a toggle button and a skinned panel holding two sample labels, and
 * InitializePanel shows the header and adds a footer button and link. ShowHeader sets or clears
 * the header and records the result in _headerVisible, which the click handler negates on each
 * press.
 */
using System;
using ZaltaVex.Licensing.v3;
using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    public class PreviewPanel : SplitPanel
    {
        public PreviewPanel()
            : base(null)
        {
            InitializeComponent();
        }

        protected override void InitializePanel()
        {
            ShowHeader(true);

            // Footer sample link uses Url "#" and a transparent background so the theme shows
            // through.
            AddBottomButton("Sample Button");
            ShadowLabel sample = new ShadowLabel();
            sample.Text = "Sample footer link";
            sample.Url = "#";
            sample.Height = 22;
            sample.BackColor = System.Drawing.Color.Transparent;
            AddBottomControl(sample);
        }

        public void ShowHeader(bool show)
        {
            if (show)
                SetHeader("Preview", "This form contains a preview of the colors and images selected by the current theme.");
            else
            {
                // Only the hide path calls Invalidate, so the area the header occupied is
                // repainted.
                SetHeader(null, null);
                Invalidate();
            }
            // Records the state after the header change so the toggle button always flips relative
            // to what is shown, starting from true set in InitializePanel.
            _headerVisible = show;
        }
        private SkinnedButton _toggleHeader;
        private SkinnedPanel skinnedPanel1;
        private ShadowLabel shadowLabel2;
        private ShadowLabel _machineCode;
        private ShadowLabel shadowLabel1;
        /// <summary>
        /// False until ShowHeader first runs, so the first click would show the header if it were
        /// not already shown.
        /// </summary>
        private bool _headerVisible;

        /// <summary>
        /// Suspends layout on the body panel, the inner panel and this control before adding
        /// children, then resumes all three without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.shadowLabel1 = new Elrora.Shared.ShadowLabel();
            this._toggleHeader = new Elrora.Shared.SkinnedButton();
            this.skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
            this._machineCode = new Elrora.Shared.ShadowLabel();
            this.shadowLabel2 = new Elrora.Shared.ShadowLabel();
            this.BodyPanel.SuspendLayout();
            this.skinnedPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BodyPanel
            // 
            this.BodyPanel.Controls.Add(this.skinnedPanel1);
            this.BodyPanel.Controls.Add(this._toggleHeader);
            this.BodyPanel.Controls.Add(this.shadowLabel1);
            // 
            // shadowLabel1
            // 
            this.shadowLabel1.BackColor = System.Drawing.Color.Transparent;
            this.shadowLabel1.Location = new System.Drawing.Point(19, 20);
            this.shadowLabel1.Name = "shadowLabel1";
            this.shadowLabel1.Size = new System.Drawing.Size(476, 55);
            this.shadowLabel1.TabIndex = 0;
            this.shadowLabel1.Text = "This form demonstrates the colors and images that will be used with the currently" +
                " selected theme.";
            this.shadowLabel1.UseMediumFont = true;
            // 
            // _toggleHeader
            // 
            this._toggleHeader.Location = new System.Drawing.Point(22, 97);
            this._toggleHeader.Name = "_toggleHeader";
            this._toggleHeader.Size = new System.Drawing.Size(118, 25);
            this._toggleHeader.TabIndex = 1;
            this._toggleHeader.Text = "Toggle Header";
            this._toggleHeader.UseVisualStyleBackColor = true;
            this._toggleHeader.Click += new System.EventHandler(this._toggleHeader_Click);
            // 
            // skinnedPanel1
            // 
            this.skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.skinnedPanel1.Controls.Add(this._machineCode);
            this.skinnedPanel1.Controls.Add(this.shadowLabel2);
            this.skinnedPanel1.Location = new System.Drawing.Point(22, 151);
            this.skinnedPanel1.Name = "skinnedPanel1";
            this.skinnedPanel1.PaintFakeBackground = true;
            this.skinnedPanel1.Size = new System.Drawing.Size(473, 153);
            this.skinnedPanel1.TabIndex = 2;
            // 
            // _machineCode
            // 
            this._machineCode.BackColor = System.Drawing.Color.Transparent;
            this._machineCode.Cursor = System.Windows.Forms.Cursors.Default;
            this._machineCode.Font = new System.Drawing.Font("Lucida Console", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._machineCode.Location = new System.Drawing.Point(32, 46);
            this._machineCode.Name = "_machineCodeText";
            this._machineCode.Size = new System.Drawing.Size(414, 19);
            this._machineCode.TabIndex = 5;
            this._machineCode.Text = "GlassPanelHighlightText";
            this._machineCode.ThemeColor = new string[] {
        "GlassPanelHighlightText",
        "GlassPanelText"};
            // 
            // shadowLabel2
            // 
            this.shadowLabel2.BackColor = System.Drawing.Color.Transparent;
            this.shadowLabel2.Location = new System.Drawing.Point(16, 23);
            this.shadowLabel2.Name = "shadowLabel2";
            this.shadowLabel2.Size = new System.Drawing.Size(100, 23);
            this.shadowLabel2.TabIndex = 0;
            this.shadowLabel2.Text = "GlassPanelText";
            // 
            // PreviewPanel
            // 
            this.Name = "PreviewPanel";
            this.BodyPanel.ResumeLayout(false);
            this.skinnedPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void _toggleHeader_Click(object sender, EventArgs e)
        {
            // Each click inverts the last requested state.
            ShowHeader(!_headerVisible);
        }
    }
}

namespace ZaltaVex.NLM.v3
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo3 = new Elrora.Shared.PowerTip.PowerTipInfo();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this._stop = new Elrora.Shared.SkinnedButton();
            this._start = new Elrora.Shared.SkinnedButton();
            this._trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this._iconMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._startMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._stopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._tip = new Elrora.Shared.PowerTip();
            this._backgroundPanel = new Elrora.Shared.StyledGradientPanel();
            this._log = new System.Windows.Forms.ListView();
            this._categoryColumn = new System.Windows.Forms.ColumnHeader();
            this._messageColumn = new System.Windows.Forms.ColumnHeader();
            this._timestampColumn = new System.Windows.Forms.ColumnHeader();
            this._saveLog = new Elrora.Shared.SkinnedButton();
            this._clearLog = new Elrora.Shared.SkinnedButton();
            this._statusPicture = new System.Windows.Forms.PictureBox();
            this._iconMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tip)).BeginInit();
            this._backgroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._statusPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // _stop
            // 
            this._stop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._stop.Enabled = false;
            this._stop.Image = global::ZaltaVex.NLM.v3.Properties.Resources.MacroRecorderStop;
            this._stop.Location = new System.Drawing.Point(665, 45);
            this._stop.Name = "_stop";
            powerTipInfo1.Control = this._stop;
            powerTipInfo1.Hint = null;
            powerTipInfo1.Tip = "Stop monitoring network requests. All licensed software will stop working.";
            this._tip.SetPowerTip(this._stop, powerTipInfo1);
            this._stop.Size = new System.Drawing.Size(113, 27);
            this._stop.TabIndex = 2;
            this._stop.Text = "&Stop";
            this._stop.UseVisualStyleBackColor = true;
            this._stop.Click += new System.EventHandler(this._stop_Click);
            // 
            // _start
            // 
            this._start.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._start.Enabled = false;
            this._start.Image = global::ZaltaVex.NLM.v3.Properties.Resources.MacroPlay;
            this._start.Location = new System.Drawing.Point(665, 12);
            this._start.Name = "_start";
            powerTipInfo2.Control = this._start;
            powerTipInfo2.Hint = null;
            powerTipInfo2.Tip = "Start monitoring network requests.";
            this._tip.SetPowerTip(this._start, powerTipInfo2);
            this._start.Size = new System.Drawing.Size(113, 27);
            this._start.TabIndex = 2;
            this._start.Text = "&Start";
            this._start.UseVisualStyleBackColor = true;
            this._start.Click += new System.EventHandler(this._start_Click);
            // 
            // _trayIcon
            // 
            this._trayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this._trayIcon.BalloonTipText = "2 Used Licenses, 4 Remaining";
            this._trayIcon.BalloonTipTitle = "ZaltaVex Network License Monitor";
            this._trayIcon.ContextMenuStrip = this._iconMenu;
            this._trayIcon.Text = "ZaltaVex Network License Monitor";
            this._trayIcon.Visible = true;
            this._trayIcon.Click += new System.EventHandler(this._trayIcon_Click);
            this._trayIcon.DoubleClick += new System.EventHandler(this._trayIcon_DoubleClick);
            // 
            // _iconMenu
            // 
            this._iconMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._openMenuItem,
            this.toolStripSeparator1,
            this._startMenuItem,
            this._stopMenuItem,
            this._toolStripSeparator1,
            this._exitMenuItem});
            this._iconMenu.Name = "_iconMenu";
            this._iconMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this._iconMenu.Size = new System.Drawing.Size(240, 104);
            // 
            // _openMenuItem
            // 
            this._openMenuItem.Name = "_openMenuItem";
            this._openMenuItem.Size = new System.Drawing.Size(239, 22);
            this._openMenuItem.Text = "&Open Network License Monitor";
            this._openMenuItem.Click += new System.EventHandler(this._openToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(236, 6);
            // 
            // _startMenuItem
            // 
            this._startMenuItem.Name = "_startMenuItem";
            this._startMenuItem.Size = new System.Drawing.Size(239, 22);
            this._startMenuItem.Text = "Start Monitoring";
            this._startMenuItem.Click += new System.EventHandler(this._startMenuItem_Click);
            // 
            // _stopMenuItem
            // 
            this._stopMenuItem.Name = "_stopMenuItem";
            this._stopMenuItem.Size = new System.Drawing.Size(239, 22);
            this._stopMenuItem.Text = "Stop Monitoring";
            this._stopMenuItem.Click += new System.EventHandler(this._stopMenuItem_Click);
            // 
            // _toolStripSeparator1
            // 
            this._toolStripSeparator1.Name = "_toolStripSeparator1";
            this._toolStripSeparator1.Size = new System.Drawing.Size(236, 6);
            // 
            // _exitMenuItem
            // 
            this._exitMenuItem.Name = "_exitMenuItem";
            this._exitMenuItem.Size = new System.Drawing.Size(239, 22);
            this._exitMenuItem.Text = "&Exit";
            this._exitMenuItem.Click += new System.EventHandler(this._exitToolStripMenuItem_Click);
            // 
            // _tip
            // 
            this._tip.InterceptContainer = this._backgroundPanel;
            this._tip.Style = Elrora.Shared.PowerTipStyle.ColorTable_CustomApplication;
            // 
            // _backgroundPanel
            // 
            this._backgroundPanel.AutoSize = true;
            this._backgroundPanel.BackColor = System.Drawing.Color.FromArgb(48, 77, 129);
            this._backgroundPanel.BackColor2 = System.Drawing.Color.FromArgb(0, 102, 204);
            this._backgroundPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._backgroundPanel.Controls.Add(this._log);
            this._backgroundPanel.Controls.Add(this._saveLog);
            this._backgroundPanel.Controls.Add(this._clearLog);
            this._backgroundPanel.Controls.Add(this._stop);
            this._backgroundPanel.Controls.Add(this._start);
            this._backgroundPanel.Controls.Add(this._statusPicture);
            this._backgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._backgroundPanel.GlassAlpha = 0.3F;
            this._backgroundPanel.GlassCoverage = 0.3F;
            this._backgroundPanel.GradientAngle = -90F;
            this._backgroundPanel.Image = global::ZaltaVex.NLM.v3.Properties.Resources.Blocks_Medium;
            this._backgroundPanel.ImageOffset = new System.Drawing.Point(-50, -20);
            this._backgroundPanel.Location = new System.Drawing.Point(0, 0);
            this._backgroundPanel.Name = "_backgroundPanel";
            this._backgroundPanel.RenderGlass = true;
            this._backgroundPanel.Size = new System.Drawing.Size(794, 200);
            this._backgroundPanel.TabIndex = 0;
            this._backgroundPanel.Text = "label1";
            // 
            // _log
            // 
            this._log.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._log.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._categoryColumn,
            this._messageColumn,
            this._timestampColumn});
            this._log.FullRowSelect = true;
            this._log.GridLines = true;
            this._log.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._log.Location = new System.Drawing.Point(115, 12);
            this._log.Name = "_log";
            this._log.Size = new System.Drawing.Size(544, 176);
            this._log.TabIndex = 3;
            this._log.UseCompatibleStateImageBehavior = false;
            this._log.View = System.Windows.Forms.View.Details;
            // 
            // _categoryColumn
            // 
            this._categoryColumn.Text = "Category";
            this._categoryColumn.Width = 72;
            // 
            // _messageColumn
            // 
            this._messageColumn.Text = "Message";
            this._messageColumn.Width = 480;
            // 
            // _timestampColumn
            // 
            this._timestampColumn.Text = "Timestamp";
            this._timestampColumn.Width = 150;
            // 
            // _saveLog
            // 
            this._saveLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._saveLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._saveLog.Image = global::ZaltaVex.NLM.v3.Properties.Resources.FileSave;
            this._saveLog.Location = new System.Drawing.Point(694, 156);
            this._saveLog.Name = "_saveLog";
            this._saveLog.ShouldDrawFocus = false;
            this._saveLog.Size = new System.Drawing.Size(27, 27);
            this._saveLog.TabIndex = 2;
            this._saveLog.UseVisualStyleBackColor = true;
            this._saveLog.Click += new System.EventHandler(this._saveLog_Click);
            // 
            // _clearLog
            // 
            this._clearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._clearLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._clearLog.Image = global::ZaltaVex.NLM.v3.Properties.Resources.Clear;
            this._clearLog.Location = new System.Drawing.Point(665, 156);
            this._clearLog.Name = "_clearLog";
            this._clearLog.ShouldDrawFocus = false;
            this._clearLog.Size = new System.Drawing.Size(27, 27);
            this._clearLog.TabIndex = 2;
            this._clearLog.UseVisualStyleBackColor = true;
            this._clearLog.Click += new System.EventHandler(this._clearLog_Click);
            // 
            // _statusPicture
            // 
            this._statusPicture.BackColor = System.Drawing.Color.Transparent;
            this._statusPicture.Image = global::ZaltaVex.NLM.v3.Properties.Resources.Offline;
            this._statusPicture.Location = new System.Drawing.Point(32, 122);
            this._statusPicture.Name = "_statusPicture";
            this._statusPicture.Size = new System.Drawing.Size(75, 61);
            this._statusPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._statusPicture.TabIndex = 0;
            this._statusPicture.TabStop = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 200);
            this.Controls.Add(this._backgroundPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ZaltaVex Network License Monitor";
            this._iconMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._tip)).EndInit();
            this._backgroundPanel.ResumeLayout(false);
            this._backgroundPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._statusPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Elrora.Shared.StyledGradientPanel _backgroundPanel;
        private System.Windows.Forms.NotifyIcon _trayIcon;
        private System.Windows.Forms.ContextMenuStrip _iconMenu;
        private System.Windows.Forms.ToolStripMenuItem _openMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _exitMenuItem;
        private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
        private System.Windows.Forms.PictureBox _statusPicture;
        private Elrora.Shared.SkinnedButton _clearLog;
        private Elrora.Shared.SkinnedButton _stop;
        private Elrora.Shared.SkinnedButton _start;
        private Elrora.Shared.SkinnedButton _saveLog;
        private Elrora.Shared.PowerTip _tip;
        private System.Windows.Forms.ColumnHeader _categoryColumn;
        private System.Windows.Forms.ColumnHeader _messageColumn;
        private System.Windows.Forms.ColumnHeader _timestampColumn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem _startMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _stopMenuItem;
        private System.Windows.Forms.ListView _log;




    }
}

using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Xsl;

namespace ZaltaVex.Manager
{
    partial class PickTypeForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
            this._assemblyDescription = new Elrora.Shared.ShadowLabel();
            this._assemblyTitle = new Elrora.Shared.ShadowLabel();
            this._none = new Elrora.Shared.SkinnedButton();
            this._all = new Elrora.Shared.SkinnedButton();
            this._ok = new Elrora.Shared.SkinnedButton();
            this._cancel = new Elrora.Shared.SkinnedButton();
            this._typeList = new System.Windows.Forms.ListView();
            this._descriptionHeader = new System.Windows.Forms.ColumnHeader();
            this._typeHeader = new System.Windows.Forms.ColumnHeader();
            this._namespaceHeader = new System.Windows.Forms.ColumnHeader();
            this._browseAssembly = new Elrora.Shared.SkinnedButton();
            this._assembly = new System.Windows.Forms.TextBox();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            this.skinnedPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._cancel);
            this.Footer.Controls.Add(this._ok);
            this.Footer.Location = new System.Drawing.Point(0, 386);
            this.Footer.Size = new System.Drawing.Size(589, 37);
            this.Footer.Controls.SetChildIndex(this._ok, 0);
            this.Footer.Controls.SetChildIndex(this._cancel, 0);
            // 
            // Body
            // 
            this.Body.Controls.Add(this.skinnedPanel1);
            this.Body.Controls.Add(this._typeList);
            this.Body.Controls.Add(this._none);
            this.Body.Controls.Add(this._all);
            this.Body.Controls.Add(this._browseAssembly);
            this.Body.Controls.Add(this._assembly);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(589, 332);
            // 
            // skinnedPanel1
            // 
            this.skinnedPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.skinnedPanel1.BackColor = System.Drawing.Color.Transparent;
            this.skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.skinnedPanel1.Controls.Add(this._assemblyDescription);
            this.skinnedPanel1.Controls.Add(this._assemblyTitle);
            this.skinnedPanel1.Location = new System.Drawing.Point(8, 45);
            this.skinnedPanel1.Name = "skinnedPanel1";
            this.skinnedPanel1.Size = new System.Drawing.Size(572, 76);
            this.skinnedPanel1.TabIndex = 14;
            // 
            // _assemblyDescription
            // 
            this._assemblyDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._assemblyDescription.BackColor = System.Drawing.Color.Transparent;
            this._assemblyDescription.Cursor = System.Windows.Forms.Cursors.Default;
            this._assemblyDescription.Location = new System.Drawing.Point(17, 31);
            this._assemblyDescription.Name = "_assemblyDescription";
            this._assemblyDescription.Size = new System.Drawing.Size(538, 30);
            this._assemblyDescription.TabIndex = 1;
            this._assemblyDescription.Url = null;
            // 
            // _assemblyTitle
            // 
            this._assemblyTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._assemblyTitle.BackColor = System.Drawing.Color.Transparent;
            this._assemblyTitle.Cursor = System.Windows.Forms.Cursors.Default;
            this._assemblyTitle.Location = new System.Drawing.Point(16, 14);
            this._assemblyTitle.Name = "_assemblyTitle";
            this._assemblyTitle.Size = new System.Drawing.Size(539, 23);
            this._assemblyTitle.TabIndex = 0;
            this._assemblyTitle.Url = null;
            // 
            // _none
            // 
            this._none.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._none.Enabled = false;
            this._none.Location = new System.Drawing.Point(66, 296);
            this._none.Name = "_none";
            this._none.Size = new System.Drawing.Size(49, 25);
            this._none.TabIndex = 12;
            this._none.Text = "&None";
            this._none.UseVisualStyleBackColor = true;
            this._none.Click += new System.EventHandler(this._none_Click);
            // 
            // _all
            // 
            this._all.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._all.Enabled = false;
            this._all.Location = new System.Drawing.Point(11, 296);
            this._all.Name = "_all";
            this._all.Size = new System.Drawing.Size(49, 25);
            this._all.TabIndex = 13;
            this._all.Text = "&All";
            this._all.UseVisualStyleBackColor = true;
            this._all.Click += new System.EventHandler(this._all_Click);
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Location = new System.Drawing.Point(369, 6);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 25);
            this._ok.TabIndex = 11;
            this._ok.Text = "&OK";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(475, 6);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(100, 25);
            this._cancel.TabIndex = 10;
            this._cancel.Text = "&Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _typeList
            // 
            this._typeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._typeList.CheckBoxes = true;
            this._typeList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._descriptionHeader,
            this._typeHeader,
            this._namespaceHeader});
            this._typeList.Enabled = false;
            this._typeList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._typeList.Location = new System.Drawing.Point(13, 127);
            this._typeList.Name = "_typeList";
            this._typeList.Size = new System.Drawing.Size(562, 163);
            this._typeList.TabIndex = 9;
            this._typeList.UseCompatibleStateImageBehavior = false;
            this._typeList.View = System.Windows.Forms.View.Details;
            // 
            // _descriptionHeader
            // 
            this._descriptionHeader.Text = "Description";
            this._descriptionHeader.Width = 250;
            // 
            // _typeHeader
            // 
            this._typeHeader.Text = "Type";
            this._typeHeader.Width = 150;
            // 
            // _namespaceHeader
            // 
            this._namespaceHeader.Text = "Namespace";
            this._namespaceHeader.Width = 215;
            // 
            // _browseAssembly
            // 
            this._browseAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._browseAssembly.Location = new System.Drawing.Point(548, 12);
            this._browseAssembly.Name = "_browseAssembly";
            this._browseAssembly.Size = new System.Drawing.Size(27, 23);
            this._browseAssembly.TabIndex = 8;
            this._browseAssembly.Text = "...";
            this._browseAssembly.UseVisualStyleBackColor = true;
            this._browseAssembly.Click += new System.EventHandler(this._browseAssembly_Click);
            // 
            // _assembly
            // 
            this._assembly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._assembly.Location = new System.Drawing.Point(13, 12);
            this._assembly.Name = "_assembly";
            this._assembly.ReadOnly = true;
            this._assembly.Size = new System.Drawing.Size(529, 23);
            this._assembly.TabIndex = 7;
            this._assembly.Text = "Select assembly...";
            // 
            // PickTypeForm
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(589, 423);
            this.Name = "PickTypeForm";
            this.ShowHelp = true;
            this.SubTitle = "Select the components from the assembly to load";
            this.Text = "Pick Type";
            this.Title = "Pick Component";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            this.Body.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            this.skinnedPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Elrora.Shared.SkinnedButton _cancel;
        private Elrora.Shared.SkinnedButton _none;
        private Elrora.Shared.SkinnedButton _ok;
        private Elrora.Shared.SkinnedButton _all;
        private Elrora.Shared.SkinnedPanel skinnedPanel1;
        private Elrora.Shared.ShadowLabel _assemblyDescription;
        private Elrora.Shared.ShadowLabel _assemblyTitle;
        private System.Windows.Forms.ListView _typeList;
        private System.Windows.Forms.ColumnHeader _descriptionHeader;
        private System.Windows.Forms.ColumnHeader _typeHeader;
        private System.Windows.Forms.ColumnHeader _namespaceHeader;
        private Elrora.Shared.SkinnedButton _browseAssembly;
        private System.Windows.Forms.TextBox _assembly;
    }
}

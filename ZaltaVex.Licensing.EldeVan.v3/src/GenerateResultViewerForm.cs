/*
 * Shows a results string in a resizable dialog with a fixed-width, non-wrapping multiline text box
 * and lets the user save it to a file. The Save handler writes whatever the box holds when
 * clicked, including any edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elrora.Shared;


namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class GenerateResultViewerForm : ZaltaVex.AppDom.v3.BaseDialog
	{
		private IContainer components = null;

		private Elrora.Shared.CollectionMapper _uris;
		private Elrora.Shared.SkinnedButton _ok;
		private Elrora.Shared.SkinnedButton _save;
		private TextBox _resultsText;

		public GenerateResultViewerForm (string results)
		{
			this.InitializeComponent();

			this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Generate%20Result%20Form.html";
		
			_resultsText.Font = this.FixedFont;
			_resultsText.Text = results;
			// Leaves the caret at the start with nothing selected.
			_resultsText.SelectionStart = 0;
			_resultsText.SelectionLength = 0;
		}

		private void _save_Click (object sender, EventArgs e)
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
				// Nothing is written if the user cancels; StreamWriter encodes as UTF-8 by
				// default.
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					using (var stream = dlg.OpenFile())
					using (var writer = new System.IO.StreamWriter(stream))
					{
						writer.Write(_resultsText.Text);
						writer.Flush();
					}
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// AcceptButton and CancelButton both point at _ok, so Enter and Escape each close the
		/// dialog with DialogResult.OK.
		/// </summary>
		private void InitializeComponent()
		{
			Elrora.Shared.CollectionMapper.MappedProperty _scheme = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _host = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _path = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _query = new Elrora.Shared.CollectionMapper.MappedProperty();
			this._ok = new Elrora.Shared.SkinnedButton();
			this._uris = new Elrora.Shared.CollectionMapper();
			this._resultsText = new System.Windows.Forms.TextBox();
			this._save = new Elrora.Shared.SkinnedButton();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._uris)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._ok);
			this.Footer.Controls.Add(this._save);
			this.Footer.Location = new System.Drawing.Point(0, 311);
			this.Footer.Size = new System.Drawing.Size(733, 37);
			this.Footer.TabIndex = 1;
			this.Footer.Controls.SetChildIndex(this._save, 0);
			this.Footer.Controls.SetChildIndex(this._ok, 0);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._resultsText);
			this.Body.RenderGlass = true;
			this.Body.Size = new System.Drawing.Size(733, 309);
			this.Body.TabIndex = 0;
			// 
			// _ok
			// 
			this._ok.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._ok.Location = new System.Drawing.Point(627, 6);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(100, 25);
			this._ok.TabIndex = 0;
			this._ok.Text = "O&K";
			this._ok.UseVisualStyleBackColor = true;
			// 
			// _uris
			// 
			this._uris.CollectionType = typeof(System.UriBuilder);
			this._uris.Name = "_uris";
			_scheme.SourceProperty = "Scheme";
			_host.SourceProperty = "Host";
			_path.SourceProperty = "Path";
			_query.SourceProperty = "Query";
			this._uris.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            _scheme,
            _host,
            _path,
            _query});
			this._uris.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
			// 
			// _resultsText
			// 
			this._resultsText.AcceptsReturn = true;
			this._resultsText.AcceptsTab = true;
			this._resultsText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this._resultsText.Location = new System.Drawing.Point(7, 6);
			this._resultsText.Multiline = true;
			this._resultsText.Name = "_resultsText";
			this._resultsText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._resultsText.Size = new System.Drawing.Size(719, 296);
			this._resultsText.TabIndex = 6;
			this._resultsText.WordWrap = false;
			// 
			// _save
			// 
			this._save.Location = new System.Drawing.Point(521, 6);
			this._save.Name = "_save";
			this._save.Size = new System.Drawing.Size(100, 25);
			this._save.TabIndex = 0;
			this._save.Text = "&Save...";
			this._save.UseVisualStyleBackColor = true;
			this._save.Click += new System.EventHandler(this._save_Click);
			// 
			// GenerateResultViewerForm
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this._ok;
			this.ClientSize = new System.Drawing.Size(733, 348);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.Name = "GenerateResultViewerForm";
			this.ShowHelp = true;
			this.Text = "Generation Results";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			this.Body.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._uris)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}

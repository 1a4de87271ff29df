/*
 * Hosts one DocumentEditor for one Document in its own window and keeps the window in step with
 * both. The constructor makes the form the editor's host, loads the editor from the document, and
 * subscribes to the document's Changed and Editors.Changed events, which both feed UpdateTitle.
 * Window activation and visibility are copied onto the IsSelected and IsVisible flags of the
 * document and the editor. Closing is handed to the editor, which can refuse it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinTabbedMdi;

namespace ZaltaVex.Manager
{
	public class DocumentForm : Form
	{
		Document _document = null;
		DocumentEditor _editor = null;
		/// <summary>
		/// Set only while OnClosing waits on Editor.Close, so a nested closing request returns at
		/// once.
		/// </summary>
		bool _closing = false;
		private System.ComponentModel.IContainer components;

		public DocumentForm(Document doc, DocumentEditor editor, Size size)
		{
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(size.Width, size.Height);

			_document = doc;
			_editor = editor;
			_editor.HostControl = this;
			_editor.AddToHost();
			// Passes true when the document has LiveData and false when it is null.
			editor.LoadFromDocument(doc.LiveData != null);

			doc.Editors.Changed += new Elrora.Shared.CollectionEventHandler(Editors_Changed);
			doc.Changed += new PropertyChangeEventHandler(doc_Changed);
			UpdateTitle();
		}

		public Document Document
		{
			get { return _document; }
		}

		public DocumentEditor Editor
		{
			get { return _editor; }
		}

		protected override void WndProc(ref Message m)
		{
			// For either of these two message numbers the editor is told closing has begun, and
			// validation lets focus move while the message is handled. Afterwards the editor is
			// told closing has ended, and validation goes back to EnablePreventFocusChange, a
			// fixed value rather than the one held before.
			if (m.Msg == 16 || m.Msg == 61536)
			{
				this.Editor.BeginHostClosing();
				this.AutoValidate = AutoValidate.EnableAllowFocusChange;
			}
			base.WndProc(ref m);
			if (m.Msg == 16 || m.Msg == 61536)
			{
				this.Editor.EndHostClosing();
				this.AutoValidate = AutoValidate.EnablePreventFocusChange;
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (_closing)
				return;
			base.OnClosing(e);
			_closing = true;
			// Editor.Close returning false cancels the close and keeps the window open.
			e.Cancel = !Editor.Close();
			_closing = false;
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		private void doc_Changed(object sender, PropertyChangeEventArgs e)
		{
			// Only these three properties change the title; others are ignored.
			switch (e.Property)
			{
				case "Name":
				case "Path":
				case "IsDirty":
					UpdateTitle();
					break;
			}
		}

		void Editors_Changed(object sender, Elrora.Shared.CollectionEventArgs e)
		{
			UpdateTitle();
		}

		private void UpdateTitle()
		{
			// Builds name, a '*' when dirty, and a one-based view tag when the document has more
			// than one editor; a dirty "Report" whose second editor is named "Design" gets
			// "Report* [2:Design]".
			StringBuilder title = new StringBuilder();
			title.Append(this.Document.Name);
			if (this.Document.IsDirty)
				title.Append('*');
			// Append view number if there is more than one
			if (this.Document.Editors.Count > 1)
			{
				title.Append(" [");
				title.Append(this.Document.Editors.IndexOf(_editor) + 1);
				title.Append(':');
				title.Append(_editor.Name);
				title.Append(']');
			}
			this.Text = title.ToString();
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			_document.IsSelected = true;
			_editor.IsSelected = true;
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			_document.IsSelected = false;
			_editor.IsSelected = false;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Each flag is written only when it differs, so unchanged visibility sets nothing.
			if (_editor.IsVisible != this.Visible)
				_editor.IsVisible = this.Visible;
			if (_document.IsVisible != this.Visible)
				_document.IsVisible = this.Visible;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.SuspendLayout();
			// 
			// DocumentForm
			// 
			this.ClientSize = new System.Drawing.Size(284, 264);
			this.Name = "DocumentForm";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

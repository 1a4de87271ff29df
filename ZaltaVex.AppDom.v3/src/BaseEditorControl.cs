using System;
using System.Drawing;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Base of the controls that document editors place in their host: it knows its editor and
	/// document, and offers the error and tip display that dialogs have.
	/// </summary>
	public class BaseEditorControl : UserControl, IErrorAndTips
	{
		DocumentEditor _editor;
		Document _document;
		Font _mediumFont;
		Font _fixedFont;

		/// <summary>Displays error icons and is used in validation</summary>
		public ErrorProvider ErrorProvider;
		/// <summary>Control used to display inline errors</summary>
		public PowerTip ErrorTips;
		/// <summary>Control used to popup informational tips</summary>
		public PowerTip InfoTip;

		/// <summary>
		/// Designer support only.
		/// </summary>
		public BaseEditorControl() : this(null) {}

		public BaseEditorControl(DocumentEditor editor)
		{
			_editor = editor;
			this.Font = SystemFonts.MessageBoxFont;
			ErrorProvider = new ErrorProvider();
			ErrorProvider.ContainerControl = this;
			ErrorTips = new PowerTip();
			ErrorTips.Footer = "Validation Error";
			ErrorTips.StandardIcon = PowerTipIcon.Danger;
			InfoTip = new PowerTip();
		}

		public DocumentEditor Editor
		{
			get {return _editor;}
		}

		/// <summary>
		/// The document the control edits; setting it attaches the change handlers.
		/// </summary>
		public Document Document
		{
			get {return _document != null ? _document : (_editor != null ? _editor.Document : null);}
			set
			{
				_document = value;
				if (value != null)
					AttachChangeHandlers();
			}
		}

		/// <summary>Font one size larger than the control's font.</summary>
		public Font MediumFont
		{
			get
			{
				if (_mediumFont == null)
					_mediumFont = new Font(this.Font.FontFamily, this.Font.Size + 1, this.Font.Style);
				return _mediumFont;
			}
		}

		/// <summary>Fixed-width font.</summary>
		public Font FixedFont
		{
			get
			{
				if (_fixedFont == null)
					_fixedFont = new Font(FontFamily.GenericMonospace, 10, FontStyle.Regular);
				return _fixedFont;
			}
		}

		/// <summary>
		/// Attaches handlers for changes of the document; called when the document is set.
		/// </summary>
		public virtual void AttachChangeHandlers() {}

		/// <summary>
		/// Shows the document's content; returns false when it could not.
		/// </summary>
		public virtual bool LoadFromDocument()
		{
			return true;
		}

		/// <summary>
		/// Validates the controls; returns false when any has an error.
		/// </summary>
		public virtual bool CheckValues()
		{
			return ValidateChildren();
		}

		public virtual bool ShowContextHelp()
		{
			return false;
		}

		/// <summary>Shows an error (an exception or a string) for a control; null clears it.</summary>
		public virtual void ShowError(Control control, object error)
		{
			string text = error is Exception ? ((Exception)error).Message : error as string;
			if (text != null)
				text = SR.GetString(text);
			ErrorProvider.SetError(control, text);
			if (text == null)
				ErrorTips.CloseNotice();
			else if (control.Visible)
				ErrorTips.ShowNotice(control, text);
		}

		public void HideErrorNotice()
		{
			ErrorTips.CloseNotice();
		}

		public void SetTip(Control control, string tip)
		{
			InfoTip.SetPowerTip(control, tip);
		}

		/// <summary>Validates a control; true when no error is left on it.</summary>
		public bool ValidateControl(Control ctrl)
		{
			if (ctrl == null)
				return false;
			this.SelectNextControl(ctrl, true, true, true, true);
			ctrl.Select();
			return this.ErrorProvider.GetError(ctrl) == "";
		}

		/// <summary>Prompts for a yes or no answer, with No as the default.</summary>
		protected bool Confirm(string id, string text)
		{
			return MessageBoxEx.Show(this, "Change" + id, text, "Continue?", MessageBoxButtons.YesNo,
				MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2, MessageBoxExOptions.GroupCheckBox, null) == DialogResult.Yes;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ErrorProvider.Dispose();
				ErrorTips.Dispose();
				InfoTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

/*
 * Provides a base user control for editing a Limit inside a DocumentEditor, which is supplied at
 * construction and exposed read-only. Assigning a different Limit object raises LimitChanged so
 * hosts can refresh. The bold, medium and fixed fonts are built lazily from the control's own Font
 * or from fixed defaults unless a caller sets them explicitly. FindErrorContainer walks up the
 * parent chain to find where errors and tips are shown.
 */
using System;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using Infragistics.Win.UltraWinGrid;
using Elrora.Shared;
using System.Drawing;
using ZaltaVex.AppDom.v3;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class LimitEditor : UserControl
	{
		protected LimitEditor() { }
		public LimitEditor(DocumentEditor documentEditor)
		{
			AutoScaleMode = AutoScaleMode.Dpi;

			_documentEditor = documentEditor;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// LimitEditor
			// 
			this.Name = "LimitEditor";
			this.Size = new System.Drawing.Size(419, 287);
			this.ResumeLayout(false);

		}

		public event EventHandler LimitChanged;
		protected virtual void OnLimitChanged(EventArgs e)
		{
			if (LimitChanged != null)
				LimitChanged(this, e);
		}

		Limit _limit;
		public Limit Limit
		{
			get { return _limit; }
			set
			{
				// The casts force a reference comparison that ignores any operators Limit
				// overloads, so assigning the same instance twice raises the event once.
				if ((object)value != (object)_limit)
				{
					_limit = value;

					OnLimitChanged(EventArgs.Empty);
				}
			}
		}

		PowerTip _errorTips;
		public PowerTip ErrorTips { get { return _errorTips; } set { _errorTips = value; } }


		System.Drawing.Font _boldFont;
		System.Drawing.Font _autoBoldFont;
		public System.Drawing.Font BoldFont
		{
			get 
			{
				// With no explicit font, a bold copy of the current Font is created once and
				// cached.
				if (_boldFont == null)
				{
					if (_autoBoldFont == null)
					{
						_autoBoldFont = new System.Drawing.Font(Font, FontStyle.Bold);
					}

					return _autoBoldFont;

				}

				return _boldFont;
			}
			set
			{
				_boldFont = value;

				// Disposing the cached copy means that setting null later rebuilds it from the
				// then-current Font.
				if (_autoBoldFont != null)
				{
					_autoBoldFont.Dispose();
					_autoBoldFont = null;
				}
			}
		}


		System.Drawing.Font _mediumFont;
		System.Drawing.Font _autoMediumFont;
		public System.Drawing.Font MediumFont
		{
			get
			{
				if (_mediumFont == null)
				{
					if (_autoMediumFont == null)
					{
						// The medium font is three points larger than Font, so 8.25pt becomes
						// 11.25pt in the same family and style.
						_autoMediumFont = new System.Drawing.Font(Font.FontFamily, Font.Size + 3, Font.Style);
					}

					return _autoMediumFont;

				}

				return _mediumFont;
			}
			set
			{
				_mediumFont = value;

				if (_autoMediumFont != null)
				{
					_autoMediumFont.Dispose();
					_autoMediumFont = null;
				}
			}
		}

		DocumentEditor _documentEditor;
		public DocumentEditor DocumentEditor { get { return _documentEditor; } }

		System.Drawing.Font _fixedFont;
		System.Drawing.Font _autoFixedFont;
		public System.Drawing.Font FixedFont
		{
			get
			{
				if (_fixedFont == null)
				{
					if (_autoFixedFont == null)
					{
						// Consolas may not be installed; if building the family throws, the
						// generic monospace family at 10pt is used instead.
						try
						{
							FontFamily family = new FontFamily("Consolas");
							_autoFixedFont = new System.Drawing.Font(family, 10, FontStyle.Regular);
						}
						catch
						{
							_autoFixedFont = new System.Drawing.Font(FontFamily.GenericMonospace, 10, FontStyle.Regular);
						}
					}

					return _autoFixedFont;
				}
				
				return _fixedFont;
			}
			set { _fixedFont = value; }
		}
		/// <summary>
		/// Follows the designer's ShouldSerialize and Reset naming pattern, so only an explicitly
		/// set font is persisted.
		/// </summary>
		bool ShouldSerializeFixedFont()
		{
			return _fixedFont != null && (object)_fixedFont != (object)_autoFixedFont;
		}

		void ResetFixedFont() { _fixedFont = null; }


		string _contextHelp;
		public string ContextHelp { get { return _contextHelp; } set { _contextHelp = value; } }

		string _referenceHelp;
		public string ReferenceHelp { get { return _referenceHelp; } set { _referenceHelp = value; } }
		/// <summary>
		/// Returns the nearest ancestor implementing IErrorAndTips, or null when there is none or
		/// the control has no parent.
		/// </summary>
		public IErrorAndTips FindErrorContainer()
		{
			for (Control parent = Parent; parent != null; parent = parent.Parent)
			{
				IErrorAndTips ep = parent as IErrorAndTips;
				if (ep != null)
				{
					return ep;
				}
			}

			return null;
		}
	}
}

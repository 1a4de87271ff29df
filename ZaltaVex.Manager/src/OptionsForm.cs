/*
 * Shows the application's option sets as a tree and displays one editor at a time in a panel. The
 * constructor builds the tree with AddOptions. AfterSelect puts the chosen set's editor into
 * _optionsGroup, loads it once per dialog instance and records it in _shownEditors. BeforeSelect
 * validates the current editor and blocks leaving it while errors remain. OK validates every shown
 * editor through CheckOptions and then saves each one. ErrorCollector sets the shared _hasErrors
 * flag, so callers reset it before each ValidateOptions call and read it afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using System.Diagnostics;
using ZaltaVex.AppDom.v3;
using Elrora.Shared;

namespace ZaltaVex.Manager
{
	public class OptionsForm : ZaltaVex.AppDom.v3.BaseDialog
	{
		/// <summary>
		/// Each form gets a new braced GUID. Editors are stamped with it, so LoadOptions runs only
		/// the first time an editor is shown in this dialog, while a later dialog reloads the same
		/// editor.
		/// </summary>
		string _sessionId = Guid.NewGuid().ToString("B");
		private bool _hasErrors = false;
		/// <summary>
		/// Holds only the editors loaded in this dialog; OK validates and saves just these.
		/// </summary>
		private List<ZaltaVex.AppDom.v3.OptionEditor> _shownEditors = new List<OptionEditor>();

		public OptionsForm()
		{
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Font = SystemFonts.MessageBoxFont;

			this.InitializeComponent();

			AddOptions(DomApplication.OptionSets, _optionsList.Nodes);

			// Selecting the first node raises AfterSelect, so a page is already shown when the
			// dialog opens.
			if (_optionsList.Nodes.Count > 0)
			{
				_optionsList.Nodes[0].Expanded = true;
				_optionsList.Nodes[0].Selected = true;
			}
		}

		public ZaltaVex.AppDom.v3.OptionSet SelectedSet
		{
			get
			{
				if (_optionsList.SelectedNodes.Count > 0)
					return _optionsList.SelectedNodes[0].Tag as ZaltaVex.AppDom.v3.OptionSet;

				return null;
			}
			set
			{
				SelectSet(value, _optionsList.Nodes);
			}
		}

		/// <summary>
		/// Searches depth-first, comparing each node's Tag by reference, and stops at the first
		/// match; it returns false if no node holds the set.
		/// </summary>
		private bool SelectSet(ZaltaVex.AppDom.v3.OptionSet value, Infragistics.Win.UltraWinTree.TreeNodesCollection nodes)
		{
			foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in nodes)
			{
				if (node.Tag == value)
				{
					node.Selected = true;
					node.BringIntoView();
					return true;
				}

				if (this.SelectSet(value, node.Nodes))
					return true;
			}

			return false;
		}

		public override string ContextHelpAddress
		{
			get
			{
				if (this._optionsGroup != null && this._optionsGroup.Controls.Count > 0)
				{
					ZaltaVex.AppDom.v3.OptionEditor eu = this._optionsGroup.Controls[0] as ZaltaVex.AppDom.v3.OptionEditor;
					if (eu != null && eu.ContextHelpAddress != null)
						return eu.ContextHelpAddress;
				}

				return "ms-help://ZaltaVex/DLXS/3/html/Manager/Reference/UI/Options Form.html";
			}
		}

		/// <summary>
		/// Removes the editors from the panel before closing, so none stays parented to this form.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			_cancel.Focus();
			_cancel.Select();

			//Remove the panels. Just in case there may be references.
			_optionsGroup.Controls.Clear();

			base.OnClosing(e);
		}

		/// <summary>
		/// Skips sets that have neither an editor nor sub-options. A set with sub-options still
		/// gets a node even if all of its children are skipped. The set's Name is used as both the
		/// node key and its text.
		/// </summary>
		private void AddOptions(ZaltaVex.AppDom.v3.OptionSetCollection options, Infragistics.Win.UltraWinTree.TreeNodesCollection nodes)
		{
			Infragistics.Win.UltraWinTree.UltraTreeNode n;
			foreach (ZaltaVex.AppDom.v3.OptionSet option in options)
			{
				if (option.Editor != null || option.SubOptions.Count > 0)
				{
					n = nodes.Add(option.Name, option.Name);
					n.Tag = option;
					AddOptions(option.SubOptions, n.Nodes);
				}
			}
		}

		/// <summary>
		/// If one save throws, the remaining editors are still saved and the dialog stays open.
		/// </summary>
		void _ok_Click(object sender, EventArgs e)
		{
			//Check to see if there are any errors. If so, show the bad set and exit
			if (!CheckOptions(_optionsList.Nodes)) return;

			bool hasErrors = false;
			foreach (ZaltaVex.AppDom.v3.OptionEditor oe in _shownEditors)
			{
				try
				{
					oe.SaveOptions();
				}
				catch (Exception ex)
				{
					hasErrors = true;
					ExceptionManager.Process(ex);
				}
			}

			if (!hasErrors)
			{
				_optionsGroup.Controls.Clear();
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Walks the nodes in pre-order. At the first failing editor it puts that editor into the
		/// panel and stops, without changing the tree selection.
		/// </summary>
		private bool CheckOptions(Infragistics.Win.UltraWinTree.TreeNodesCollection nodes)
		{
			foreach (Infragistics.Win.UltraWinTree.UltraTreeNode n in nodes)
			{
				OptionSet os = n.Tag as OptionSet;

				this._hasErrors = false;
				if (os.Editor != null && _shownEditors.Contains(os.Editor))
				{
					os.Editor.ValidateOptions(new ErrorReporter(this.ErrorCollector));
					if (_hasErrors)
					{
						_optionsGroup.Controls.Clear();
						_optionsGroup.Controls.Add(os.Editor);
						return false;
					}
				}

				if (!CheckOptions(n.Nodes))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Only the first reported control gets focus, but every message is passed to ShowError.
		/// </summary>
		private void ErrorCollector(Control control, Control label, string message)
		{
			if (!_hasErrors && control != null)
			{
				control.Select();
			}

			ShowError(control, message);
			this._hasErrors = true;
		}

		/// <summary>
		/// A set with no editor of its own shows the first editor found among its descendants.
		/// </summary>
		private void _optionsList_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
		{
			OptionSet os = e.NewSelections[0].Tag as OptionSet;

			ZaltaVex.AppDom.v3.OptionEditor eu;
			if (os.Editor != null)
			{
				eu = os.Editor;
			}
			else
			{
				eu = GetFirstEditor(os);
			}

			_optionsList.Select();

			if (eu != null)
			{
				try
				{
					// Adding first and then removing index 0 leaves the new editor at index 0,
					// which ContextHelpAddress, BeforeSelect and reset read as the current page.
					_optionsGroup.Controls.Add(eu);
					if (_optionsGroup.Controls.Count > 1)
						_optionsGroup.Controls.RemoveAt(0);

					if (eu.SessionId != this._sessionId)
					{
						eu.LoadOptions();
						eu.SessionId = _sessionId;
						if (!_shownEditors.Contains(eu))
							_shownEditors.Add(eu);
					}
				}
				catch (Exception ex)
				{
					ExceptionManager.Process(ex);
					_optionsGroup.Controls.Clear();
					_optionsGroup.Controls.Add(new OptionErrorControl(ex.Message));
				}
			}
			else
			{
				_optionsGroup.Controls.Clear();
			}
		}

		/// <summary>
		/// Searches depth-first, checking each sub-option's own editor before its children. For
		/// sub-options [A (no editor, child B with editor), C (with editor)], it returns B's
		/// editor.
		/// </summary>
		static ZaltaVex.AppDom.v3.OptionEditor GetFirstEditor(ZaltaVex.AppDom.v3.OptionSet os)
		{
			ZaltaVex.AppDom.v3.OptionEditor eu = null;
			foreach (ZaltaVex.AppDom.v3.OptionSet item in os.SubOptions)
			{
				if (item.Editor != null)
				{
					eu = item.Editor;
					break;
				}

				eu = GetFirstEditor(item);
				if (eu != null)
					return eu;
			}

			return eu;
		}

		private void _optionsList_BeforeSelect(object sender, Infragistics.Win.UltraWinTree.BeforeSelectEventArgs e)
		{
			if (_optionsGroup.Controls.Count > 0)
			{
				ZaltaVex.AppDom.v3.OptionEditor eu = this._optionsGroup.Controls[0] as ZaltaVex.AppDom.v3.OptionEditor;

				this._hasErrors = false;
				if (eu != null)
				{
					eu.ValidateOptions(new ErrorReporter(this.ErrorCollector));
					// Cancelling the selection keeps the user on the invalid page.
					e.Cancel = this._hasErrors;
				}
			}
		}

		/// <summary>
		/// Reloads only the current page, dropping its unsaved edits.
		/// </summary>
		private void _reset_Click(object sender, EventArgs e)
		{
			if (_optionsGroup.Controls.Count > 0)
			{
				ZaltaVex.AppDom.v3.OptionEditor eu = this._optionsGroup.Controls[0] as ZaltaVex.AppDom.v3.OptionEditor;
				if (eu != null)
					eu.LoadOptions();
			}
		}

		#region Windows Form Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			// Clearing the panel first means the editors are not disposed along with the form's
			// controls, so a later dialog can show them again.
			if (disposing)
				_optionsGroup.Controls.Clear();

			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		private Infragistics.Win.UltraWinTree.UltraTree _optionsList;
		private Elrora.Shared.SkinnedButton _cancel;
		private Elrora.Shared.SkinnedButton _ok;
		private Elrora.Shared.SkinnedButton _reset;
		private Elrora.Shared.BufferedPanel _optionsGroup;

		private void InitializeComponent()
		{
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			this._reset = new Elrora.Shared.SkinnedButton();
			this._optionsList = new Infragistics.Win.UltraWinTree.UltraTree();
			this._ok = new Elrora.Shared.SkinnedButton();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this._optionsGroup = new Elrora.Shared.BufferedPanel();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._optionsList)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._reset);
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Controls.Add(this._ok);
			this.Footer.Location = new System.Drawing.Point(0, 377);
			this.Footer.Size = new System.Drawing.Size(628, 37);
			this.Footer.Controls.SetChildIndex(this._ok, 0);
			this.Footer.Controls.SetChildIndex(this._cancel, 0);
			this.Footer.Controls.SetChildIndex(this._reset, 0);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._optionsGroup);
			this.Body.Controls.Add(this._optionsList);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(628, 323);
			// 
			// _reset
			// 
			this._reset.Location = new System.Drawing.Point(181, 5);
			this._reset.Name = "_reset";
			powerTipInfo1.Control = this._reset;
			powerTipInfo1.Hint = null;
			powerTipInfo1.Tip = "Resets the current page to it\'s original values.";
			this.InfoTip.SetPowerTip(this._reset, powerTipInfo1);
			this._reset.Size = new System.Drawing.Size(100, 27);
			this._reset.TabIndex = 3;
			this._reset.Text = "&Reset Options";
			this._reset.UseVisualStyleBackColor = true;
			this._reset.Click += new System.EventHandler(this._reset_Click);
			// 
			// _optionsList
			// 
			appearance1.BackColor = System.Drawing.Color.Transparent;
			appearance1.BorderColor = System.Drawing.Color.White;
			appearance1.ForeColor = System.Drawing.Color.White;
			appearance1.ForegroundAlpha = Infragistics.Win.Alpha.Transparent;
			this._optionsList.Appearance = appearance1;
			this._optionsList.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this._optionsList.Location = new System.Drawing.Point(8, 7);
			this._optionsList.Name = "_optionsList";
			this._optionsList.Size = new System.Drawing.Size(163, 305);
			this._optionsList.TabIndex = 0;
			this._optionsList.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this._optionsList_AfterSelect);
			this._optionsList.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this._optionsList_BeforeSelect);
			// 
			// _ok
			// 
			this._ok.Location = new System.Drawing.Point(450, 5);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(80, 27);
			this._ok.TabIndex = 1;
			this._ok.Text = "O&K";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this._ok_Click);
			// 
			// _cancel
			// 
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(536, 5);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(80, 27);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _optionsGroup
			// 
			this._optionsGroup.AutoScroll = true;
			this._optionsGroup.AutoScrollMinSize = new System.Drawing.Size(438, 305);
			this._optionsGroup.BackColor = System.Drawing.Color.Transparent;
			this._optionsGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._optionsGroup.Location = new System.Drawing.Point(181, 7);
			this._optionsGroup.Name = "_optionsGroup";
			this._optionsGroup.Size = new System.Drawing.Size(438, 305);
			this._optionsGroup.TabIndex = 1;
			// 
			// OptionsForm
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(628, 414);
			this.Name = "OptionsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.SubTitle = "Configure ZaltaVex settings";
			this.Text = "ZaltaVex Options";
			this.Title = "ZaltaVex Options";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._optionsList)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}

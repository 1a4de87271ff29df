/*
 * Provides the license document editors: AddToHost builds a simple or advanced editor control,
 * binds it to the document and hooks the host form's Activated event. Once the control has a form,
 * each activation installs a resolve context for the file's license. The AttachedToLive flag is
 * shared by AttachDocument and OnChanged, so change handlers are attached once for each live-data
 * object. Saving signs the document, writes the license file into Data and sets _skipNextLoad, so
 * the next LoadFromDocument call returns without reloading. Setting SelectedLicense refreshes
 * which license commands are enabled.
 */
using System;
using ZaltaVex.AppDom.v3;
using System.IO;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.Management.v3;
using DE = System.ComponentModel.Design.DesignerTransaction;
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;
using Elrora.Shared;
using Elrora.Shared.Wizards;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class LicenseDocumentEditor : DocumentEditor
	{
		private ZaltaVex.Licensing.v3.SecureLicense _selectedLicense;
		
		public LicenseDocumentEditor()
		{
		}
		
		public override string Name
		{
			get
			{
				return "License Editor";
			}
		}
		
		public SecureLicense SelectedLicense
		{
			get
			{
				return _selectedLicense;
			}
			set
			{
				// Only a real change raises the notification and recomputes command states, so
				// setting the same license again does nothing.
				if (_selectedLicense != value)
				{
					_selectedLicense = value;
					this.OnChanged("SelectedLicense");
					this.UpdateStateFromLicense();
				}
			}
		}
		
		public void UpdateStateFromLicense()
		{
			SecureLicense selected = _selectedLicense;
			// An encrypted license returns before any command is touched, so commands keep the
			// enabled states from the previous selection.
			if (selected != null && selected.IsStillEncrypted)
				return;
				
			bool enable = selected != null;
			// Activation, deactivation-check and hash-compare commands all depend on the license
			// containing an ActivationLimit.
			bool activate = selected != null && !selected.IsStillEncrypted && selected.Limits[typeof(ActivationLimit)] != null;
			bool extend = false;
			if (selected != null)
			{
				// Extension is enabled as soon as one extendable limit allows extending by code;
				// the loop stops at the first match.
				Limit[] limits = selected.Limits.FindExtendableLimits();
				if (limits != null)
				{
					foreach (Limit limit in limits)
					{
						IExtendableLimit extended = (IExtendableLimit)limit;
						if (extended.CanExtend && extended.CanExtendByCode)
						{
							extend = true;
							break;
						}
					}
				}
			}
			
			// The limit remove and move commands are updated only when this is the advanced
			// editor.
			if (this is AdvancedLicenseDocumentEditor)
			{
				DomApplication.Commands["LicenseRemoveLimit"].IsEnabled = enable;
				DomApplication.Commands["LicenseLimitMoveLeft"].IsEnabled = enable;
				DomApplication.Commands["LicenseLimitMoveRight"].IsEnabled = enable;
			}
			
			DomApplication.Commands["LicenseResources"].IsEnabled = enable;
			DomApplication.Commands["LicenseGenerateSerials"].IsEnabled = (selected != null && !selected.IsStillEncrypted && selected.CanUnlockBySerial);
			DomApplication.Commands["LicenseGenerateActivation"].IsEnabled = activate;
			DomApplication.Commands["LicenseCheckDeactivationConfirmation"].IsEnabled = activate;
			DomApplication.Commands["LicenseCompareMachineHashes"].IsEnabled = activate;
			DomApplication.Commands["LicenseGenerateExtension"].IsEnabled = extend;
			
		}
		
		public override void AddToHost()
		{
			BaseEditorControl editor = new SimpleLicenseEditorControl(this);
			editor.Dock = DockStyle.Fill;
			editor.Document = this.Document as LicenseDocument;
			this.EditorControl = editor;
			this.AttachDocument();
			this.HostControl.Controls.Add(editor);
			this.AttachFormEvents();
		}
		
		private void frm_Activated(object sender, EventArgs e)
		{
			LicenseFile file = this.Document.LiveData as LicenseFile;
			if (file != null)
			{
				// Falls back to the first license when the file has no template; with neither, no
				// context is set.
				SecureLicense template = file.TemplateLicense;
				if (template == null && file.Licenses.Count > 0)
					template = file.Licenses[0];
				if (template == null)
					return;
					
				// The context is rebuilt and stored in the static ResolveContext on every form
				// activation, so the active editor's license decides resolution.
				SecureLicenseContext context = SecureLicenseContext.CreateResolveContext(template);
				
				SupportInfo info = context.SupportInfo;
				info.Company = "Company Name";
				info.Email = "support@company.com";
				info.Website = "www.company.com";
				info.Phone = "(999) 555-1234";

				SecureLicenseContext.ResolveContext = context;
			}
		}
		
		protected void AttachFormEvents()
		{
			// Before the host is placed on a form, FindForm returns null, so hooking waits for
			// ParentChanged.
			Form frm = this.HostControl.FindForm();
			
			if (frm != null)
			{
				frm.Activated += frm_Activated;
			}
			else
				this.HostControl.ParentChanged += HostControl_ParentChanged;
		}
		
		void HostControl_ParentChanged(object sender, EventArgs e)
		{
			Form frm = this.HostControl.FindForm();
			if (frm != null)
			{
				frm.Activated += frm_Activated;
				// Unsubscribing after the form is found keeps later parent changes from adding
				// Activated handlers again.
				this.HostControl.ParentChanged -= HostControl_ParentChanged;
			}
		}
		
		protected void AttachDocument()
		{
			if (this.Document.LiveData != null && !AttachedToLive)
			{
				AttachedToLive = true;
				this.EditorControl.AttachChangeHandlers();
			}
		}
		
		public override bool LoadFromDocument(bool liveOk)
		{
			// Skips the reload that follows this editor's own save, since the control already
			// shows that state.
			if (_skipNextLoad)
			{
				_skipNextLoad = false;
				return true;
			}
			
			if (!liveOk)
			{
				// When live data is not usable, it is rebuilt from the stored data inside an
				// update block before the control reads it.
				this.Document.BeginUpdate();
				this.Document.UpdateLiveFromData();
				this.Document.EndUpdate();
			}
			return this.EditorControl.LoadFromDocument();
		}
		
		private bool _skipNextLoad;
		
		public override bool SaveToDocument(bool liveOk)
		{
			// IsSaving stays true during the whole save and is reset in the finally block, even on
			// the early returns.
			this.IsSaving = true;
			try
			{
				if (liveOk)
					return true;
				
				if (!this.EditorControl.CheckValues())
					return false;
				
				using (MemoryStream liveStream = new MemoryStream())
				{
					LicenseDocument doc;
					doc = this.Document as LicenseDocument;
					// Failed value checks or failed signing return false, and Data is left
					// unchanged.
					if (!doc.Sign())
						return false;
					doc.LicenseFile.Save(liveStream, false);
					// The flag is set before Data is assigned, so the LoadFromDocument call that
					// follows is skipped.
					_skipNextLoad = true;
					doc.Data = liveStream.ToArray();
				}
				
				return true;
			}
			finally
			{
				this.IsSaving = false;
			}
		}
		
		private bool AttachedToLive = false;
		
		protected override void OnChanged(PropertyChangeEventArgs e)
		{
			base.OnChanged(e);
			
			// New live data needs fresh handlers, so the flag is cleared; the check below then
			// attaches them if the control exists.
			if (e.Property == "LiveData")
				AttachedToLive = false;
			if (this.EditorControl != null && !AttachedToLive && this.Document != null && this.Document.LiveData != null)
			{
				AttachedToLive = true;
				this.EditorControl.AttachChangeHandlers();
			}
		}
	}
	
	/// <summary>
	/// Same flow as the base editor, but it hosts the advanced control, which also turns on the
	/// limit remove and move commands.
	/// </summary>
	public class AdvancedLicenseDocumentEditor : LicenseDocumentEditor
	{
		public AdvancedLicenseDocumentEditor()
		{
		}
		
		public override string Name
		{
			get
			{
				return "Advanced License Editor";
			}
		}
		
		public override void AddToHost()
		{
			BaseEditorControl editor = new AdvancedLicenseEditorControl(this);
			editor.Dock = DockStyle.Fill;
			editor.Document = this.Document as LicenseDocument;
			this.EditorControl = editor;
			this.AttachDocument();
			this.HostControl.Controls.Add(editor);
			AttachFormEvents();
		}
	}
}
